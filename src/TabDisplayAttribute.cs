using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Describes how a row property is shown as a column of a table tab: its heading, position,
    /// width, visibility, whether it can be edited or given on a new row, and the editor and
    /// converter of its cells.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TabDisplayAttribute : Attribute
    {
        public string Description { get; set; }
        public int Index { get; set; }
        public int Width { get; set; }
        public string DisplayName { get; set; }
        public Type Editor_Type { get; set; }
        public Type TypeConverter { get; set; }
        public bool Visible { get; set; } = true;
        public bool AllowEdit { get; set; } = true;
        public bool AllowNew { get; set; }
    }

    /// <summary>
    /// Cell editor that picks a value from a list.
    /// </summary>
    public class ListBoxEditor : UITypeEditor
    {
    }

    /// <summary>
    /// Converter of a cell that picks a resource device or one of its I/Os.
    /// </summary>
    public class InterfaceSelectDropDownEditor : TypeConverter
    {
    }

    /// <summary>
    /// Cell editor that picks a parallel interface unit.
    /// </summary>
    public class UnitEditor : UITypeEditor
    {
    }
}
