using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsole.Tests
{
    /// <summary>
    /// Reaches the form's own (private) steps that the menus and handlers run.
    /// </summary>
    internal static class Private
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static object Call(object target, string method, params object[] args)
        {
            Type t = target as Type ?? target.GetType();
            foreach (MethodInfo m in t.GetMethods(Any))
            {
                if (m.Name == method && m.GetParameters().Length == args.Length)
                {
                    try { return m.Invoke(target is Type ? null : target, args); }
                    catch (TargetInvocationException e) { throw new Exception(method + ": " + e.InnerException.Message, e.InnerException); }
                }
            }
            throw new MissingMethodException(t.Name, method);
        }

        public static T Get<T>(object target, string field)
        {
            Type t = target as Type ?? target.GetType();
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Any);
                if (f != null) return (T)f.GetValue(target is Type ? null : target);
            }
            throw new MissingFieldException(field);
        }

        /// <summary>
        /// Clicks a menu item of the form as the user does: the Edit and Insert items are first
        /// enabled or disabled for the current table and cell, as the menu timer does.
        /// </summary>
        public static void Click(object form, string menuItem)
        {
            Call(form, "UpdateEditMenu");
            ToolStripItem item = Get<ToolStripItem>(form, menuItem);
            Assert.True(item.Enabled, menuItem + " is disabled");
            item.PerformClick();
        }

        /// <summary>A setting of the program's (internal) Config.</summary>
        public static object Config(string field)
        {
            return ConfigField(field).GetValue(null);
        }

        public static void Config(string field, object value)
        {
            ConfigField(field).SetValue(null, value);
        }

        private static FieldInfo ConfigField(string field)
        {
            return typeof(frmTallySystem).Assembly.GetType("TallyConsoleApplication.Config").GetField(field, Any);
        }
    }

    /// <summary>
    /// Session files as the program opens and saves them: a new session (ClearSessionData), the
    /// open (LoadSession on a worker thread, as File - Open queues it) and the save (Session.SaveSession
    /// after the grids have ended their edits, as File - Save does).
    /// </summary>
    internal static class Sessions
    {
        public static string Example { get { return Find("examples/example.tc2"); } }

        public static string Data(string name) { return Find("tests/TallyConsole.Tests/Data/" + name); }

        private static readonly string TempFolder = Path.Combine(Path.GetTempPath(), "TallyConsoleTests-" + System.Diagnostics.Process.GetCurrentProcess().Id);

        /// <summary>A file in a folder of this test run, removed at its end (RemoveTemp).</summary>
        public static string Temp(string name)
        {
            Directory.CreateDirectory(TempFolder);
            return Path.Combine(TempFolder, name);
        }

        public static void RemoveTemp()
        {
            if (Directory.Exists(TempFolder))
                Directory.Delete(TempFolder, true);
        }

        private static string Find(string relative)
        {
            for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, relative);
                if (File.Exists(p)) return p;
            }
            throw new FileNotFoundException(relative);
        }

        public static void New(MainForm ui)
        {
            ui.Run(() => Private.Call(ui.Form, "ClearSessionData"));
        }

        public static void Open(MainForm ui, string path)
        {
            New(ui);
            Exception error = null;
            Thread t = new Thread(() =>
            {
                try { Private.Call(ui.Form, "LoadSession", (object)path); }
                catch (Exception e) { error = e; }
            });
            t.IsBackground = true;
            t.Start();
            Assert.True(t.Join(TimeSpan.FromSeconds(60)), "the load of " + path + " did not end");
            if (error != null) throw error;
            ui.Run(() => { });
        }

        public static void Save(MainForm ui, string path)
        {
            ui.Run(() =>
            {
                foreach (DynamicTableGridView g in frmTallySystem.GetGridViewList())
                    g.CurrentCell = null;
                Exception ex = null;
                Assert.True(new TallyConsoleApplication.Session(ui.Form).SaveSession(path, ref ex), "save failed: " + ex);
            });
        }
    }

    internal static class Poll
    {
        /// <summary>Waits until the condition holds (what another thread does); false on timeout.</summary>
        public static bool Until(Func<bool> condition, int seconds = 10)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < until)
                Thread.Sleep(100);
            return condition();
        }
    }

    /// <summary>
    /// The user's mouse and keys on a control of the window.
    /// </summary>
    internal static class User
    {
        /// <summary>
        /// Runs the action with the Control key held down, as Mono's X11 keyboard sees it (the
        /// state Control.ModifierKeys reads).
        /// </summary>
        public static void HoldingCtrl(Action action)
        {
            object keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
                .GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
            const int VK_CONTROL = 0x11;
            keys[VK_CONTROL] |= 0x80;
            try { action(); }
            finally { keys[VK_CONTROL] &= 0x7F; }
        }

        public static void Click(Control control, Point p)
        {
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
            Private.Call(control, "OnMouseDown", e);
            Private.Call(control, "OnMouseUp", e);
            Private.Call(control, "OnMouseClick", e);
        }

        public static void Click(TreeNode node)
        {
            Click(node.TreeView, new Point(node.Bounds.X + node.Bounds.Width / 2, node.Bounds.Y + node.Bounds.Height / 2));
        }

        public static void Key(Control control, Keys key)
        {
            Private.Call(control, "OnKeyDown", new KeyEventArgs(key));
        }
    }

    /// <summary>
    /// Drags tree nodes onto a control as the trees do (a List of TreeNode), with the mouse at
    /// the drop point.
    /// </summary>
    internal static class Drag
    {
        /// <summary>The node of the tree that stands for the named object of the given source.</summary>
        public static TreeNode Node(TreeView tree, string source, string name)
        {
            TreeNode found = Find(tree.Nodes, source, name);
            Assert.True(found != null, tree.Name + " has no " + source + " node " + name);
            return found;
        }

        private static TreeNode Find(TreeNodeCollection nodes, string source, string name)
        {
            foreach (TreeNode n in nodes)
            {
                NodeName.NodeNameStruct ns = NodeName.Read(n.Name);
                if (ns.source == source && ns.destNodeName == name) return n;
                TreeNode child = Find(n.Nodes, source, name);
                if (child != null) return child;
            }
            return null;
        }

        /// <summary>Drops on the middle of a grid cell, which must be on screen.</summary>
        public static void DropOnCell(DataGridView grid, int column, int row, params TreeNode[] nodes)
        {
            Rectangle r = grid.GetCellDisplayRectangle(column, row, false);
            Assert.False(r.IsEmpty, grid.Name + " does not show cell " + column + "," + row);
            Drop(grid, new Point(r.X + r.Width / 2, r.Y + r.Height / 2), nodes);
        }

        public static void Drop(Control target, Point client, params TreeNode[] nodes)
        {
            Point screen = target.PointToScreen(client);
            Cursor.Position = screen;
            DataObject data = new DataObject(new List<TreeNode>(nodes));
            DragEventArgs e = new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy);
            Private.Call(target, "OnDragEnter", e);
            Private.Call(target, "OnDragOver", e);
            Private.Call(target, "OnDragDrop", e);
        }
    }
}
