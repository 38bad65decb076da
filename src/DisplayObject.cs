/*
 * Base for layout objects that show a UMD with one to three sections. It keeps a section-reference
 * array whose slot n-1 holds the device entry for section n. Subclasses supply MaxSections, the
 * overlay layers and each section's rectangle; size, text position and tally font settings set
 * here are pushed to those overlays. Drag handlers find the section under the pointer from the
 * rectangles' horizontal extent and highlight it while dragging. On drop they either bind a whole
 * display unit to the slots, or set a control style or expression parameters on that section's
 * device entry, creating a cloned entry when needed.
 */
using System;
using System.Linq;
using System.Drawing;

namespace TallyConsoleApplication
{
    public abstract class DisplayObject : LayoutObject
    {
        public const int DEFAULT_4x3_WIDTH_UNITS = 12;
        public const int DEFAULT_4x3_HEIGHT_UNITS = 9;
        public const int DEFAULT_16x9_WIDTH_UNITS = 16;
        public const int DEFAULT_16x9_HEIGHT_UNITS = 9;
        public enum TallySize
        {
            NORMAL = 0,
            LARGER = 1,
            LARGEST = 2,
            ENTIRE_DISPLAY = 3
        }
        protected DisplayOverlay _displayOverlay;
        protected UMDTextOverlay _textOverlay;
        protected UMDInfoOverlay _infoOverlay;
        protected bool _textIsBelow;
        /// <summary>
        /// Indexed by section number minus one. ClearSectionReferences and the drop code use the
        /// first MaxSections slots, so the array must be at least that long.
        /// </summary>
        protected object[] _sectionReference;
        protected TallySize _tallySize;
        protected int _customFontSize;

        protected int _selectedSection;
        public abstract void InitializeLayers();
        public abstract int MaxSections { get; }

        public DisplayObject()
        {
            Resizable = true;
            Selectable = true;
            DragSelectable = true;
        }
        /// <summary>
        /// Setting the size also sets every overlay layer to the same value, so the layers always
        /// match the object.
        /// </summary>
        public override int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                _area.Height = value;
                foreach (ObjectOverlay o in _layers)
                    o.Height = value;
            }
        }
        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                _area.Width = value;
                foreach (ObjectOverlay o in _layers)
                    o.Width = value;
            }
        }
        /// <summary>
        /// A value outside 1 to 3, or above MaxSections, becomes 0, meaning no section is selected.
        /// For example, 3 on a two-section display gives 0.
        /// </summary>
        public virtual int SelectedSection
        {
            get
            {
                return _selectedSection;
            }
            set
            {
                if (value <= MaxSections && value >= 1 && value <= 3)
                    _selectedSection = value;
                else
                    _selectedSection = 0;
            }
        }
        /// <summary>
        /// Highlights the section under the point and returns its number, or 0 for none.
        /// </summary>
        public int GetSelectedSection(Point mousePosition)
        {
            this.SelectedSection = GetSectionUnderMouse(mousePosition);
            return this.SelectedSection;
        }
        /// <summary>
        /// Deselecting also clears the section highlight before the base setter runs.
        /// </summary>
        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                if (!value) SelectedSection = 0;
                base.Selected = value; ;
            }
        }
        public virtual object[] SectionReference
        {
            get
            {
                return _sectionReference;
            }
            set
            {
                _sectionReference = value;
            }
        }
        /// <summary>
        /// A section beyond MaxSections is always written as empty text, so a single-section
        /// display ignores text for sections 2 and 3.
        /// </summary>
        public string Section1Text
        {
            get
            {
                return _textOverlay.Section1Text;
            }
            set
            {
                if (MaxSections >= 1)
                    _textOverlay.Section1Text = value;
                else
                    _textOverlay.Section1Text = "";
            }
        }
        public string Section2Text
        {
            get
            {
                return _textOverlay.Section2Text;
            }
            set
            {
                if (MaxSections >= 2)
                    _textOverlay.Section2Text = value;
                else
                    _textOverlay.Section2Text = "";
            }
        }
        public string Section3Text
        {
            get
            {
                return _textOverlay.Section3Text;
            }
            set
            {
                if (MaxSections >= 3)
                    _textOverlay.Section3Text = value;
                else
                    _textOverlay.Section3Text = "";
            }
        }
        /// <summary>
        /// Section numbers other than 1, 2 or 3 are ignored.
        /// </summary>
        public void SetSectionText(int section, string text)
        {
            if (section == 1) Section1Text = text;
            else if (section == 2) Section2Text = text;
            else if (section == 3) Section3Text = text;
        }
        /// <summary>
        /// The default rectangles are empty, so Contains is false for them. A subclass that does
        /// not override one never reports that section under the mouse.
        /// </summary>
        public virtual Rectangle Section1Area
        {
            get
            {
                return new Rectangle();
            }
        }
        public virtual Rectangle Section2Area
        {
            get
            {
                return new Rectangle();
            }
        }
        public virtual Rectangle Section3Area
        {
            get
            {
                return new Rectangle();
            }
        }
        /// <summary>
        /// The display overlay and the text overlay are anchored to opposite edges. Text below puts
        /// the display at the top and the text at the bottom.
        /// </summary>
        public virtual bool TextIsBelow
        {
            get
            {
                return _textIsBelow;
            }
            set
            {
                _textIsBelow = value;
                if (_displayOverlay != null)
                    _displayOverlay.Anchor = value ? Anchor.TOP : Anchor.BOTTOM;
                if (_textOverlay != null)
                    _textOverlay.Anchor = value ? Anchor.BOTTOM : Anchor.TOP;
            }
        }
        /// <summary>
        /// The size and the custom font size are always passed to the text overlay together, so
        /// changing either one re-applies the pair.
        /// </summary>
        public virtual TallySize TallyTextSize
        {
            get
            {
                return _tallySize;
            }
            set
            {
                _tallySize = value;
                if (_textOverlay != null)
                    _textOverlay.SetTallyTextSize(_tallySize, _customFontSize);
            }
        }
        public virtual int CustomFontSize
        {
            get
            {
                return _customFontSize;
            }
            set
            {
                _customFontSize = value;
                if (_textOverlay != null)
                    _textOverlay.SetTallyTextSize(_tallySize, _customFontSize);
            }
        }
        /// <summary>
        /// Clears only the slots this display can use.
        /// </summary>
        public virtual void ClearSectionReferences()
        {
            for (int i = 0; i < MaxSections; i++)
                _sectionReference[i] = null;
        }
        /// <summary>
        /// Maps a section count to a layout type: 1 to single 16x9, 2 to dual 4x3, 3 to triple 4x3.
        /// Any other count falls back to single 16x9.
        /// </summary>
        public static LayoutObjectType GetDisplayObjectType(int maxSections)
        {
            if (maxSections == 1)
                return LayoutObjectType.UMD_SINGLE_16x9;
            else if (maxSections == 2)
                return LayoutObjectType.UMD_DUAL_4x3;
            else if (maxSections == 3)
                return LayoutObjectType.UMD_TRIPLE_4x3;
            else
                return LayoutObjectType.UMD_SINGLE_16x9;
        }
        public override void OnDragLeave(object sender, int x, int y)
        {
            SelectedSection = 0;
        }
        /// <summary>
        /// Each section rectangle keeps its horizontal extent but is stretched to the object's full
        /// top and height, so only the x position decides the section. Sections are tested in order
        /// 1, 2, 3, so an overlap goes to the lower number.
        /// </summary>
        private int GetSectionUnderMouse(Point position)
        {
            Rectangle section1Area = Section1Area;
            Rectangle section2Area = Section2Area;
            Rectangle section3Area = Section3Area;
            section1Area.Y = Top;
            section1Area.Height = Height;
            section2Area.Y = Top;
            section2Area.Height = Height;
            section3Area.Y = Top;
            section3Area.Height = Height;
            if (section1Area.Contains(position))
                return 1;
            else if (section2Area.Contains(position))
                return 2;
            else if (section3Area.Contains(position))
                return 3;
            else
                return 0;
        }
        /// <summary>
        /// Acts only when at least one item is being dragged. Any type but a display unit
        /// highlights the section under the pointer; a display unit instead adds this object to the
        /// grid's selection.
        /// </summary>
        public override void OnDragOver(object sender, int x, int y, DragDropObject ddObject)
        {
            Point position = new Point(x, y);
            if (ddObject.ObjectCount > 0)
            {
                if (ddObject.Reference[0].type != DragDropObjectType.DISPLAY_UNIT)
                {
                    Rectangle section1Area = Section1Area;
                    Rectangle section2Area = Section2Area;
                    Rectangle section3Area = Section3Area;
                    section1Area.Y = Top;
                    section1Area.Height = Height;
                    section2Area.Y = Top;
                    section2Area.Height = Height;
                    section3Area.Y = Top;
                    section3Area.Height = Height;
                    SelectedSection = GetSectionUnderMouse(position);
                }
                else
                {
					Trace.Write("Setting selected to true inside displayobject");
                    ParentGrid.AddToSelectedObjects(this);
                }
            }
        }
        /// <summary>
        /// The branch is chosen by the type of the first dragged item. True means the drop was
        /// handled or ignored, and false follows an error message. updateObject receives the device
        /// entry that was changed or created.
        /// </summary>
        public override bool OnDragDrop(object sender, int x, int y, DragDropObject ddObject, ref object updateObject)
        {
            // Display-unit drop: after the base handler runs, the slots are cleared and refilled
            // from the unit then held in ReferencedObject.
            if (ddObject.Reference[0].type == DragDropObjectType.DISPLAY_UNIT)
            {
                base.OnDragDrop(sender, x, y, ddObject, ref updateObject);
                ClearSectionReferences();
                UMDDevice umdRef = (UMDDevice)ReferencedObject;
                if (umdRef != null)
                {
                    // For a UT_D3CH port, the single device entry goes into section 1.
                    if (umdRef.Port != null && (StatusDeviceTypes)umdRef.Port.GetStatusDeviceInfo().LegacyDeviceIndex == StatusDeviceTypes.UT_D3CH)
                    {
                        SectionReference[0] = umdRef;
					}
					else
					{
	                    // Otherwise each table entry with the same port and serial fills the slot
	                    // for its own section, and entries above MaxSections are skipped. For
	                    // example, entries for sections 1 and 2 on a triple display fill slots 0
	                    // and 1 and leave slot 2 empty.
	                    for (int i = 0; i < Tables.umdDeviceList.Count; i++)
	                    { 
	                        if (Tables.umdDeviceList[i].Port == umdRef.Port && Tables.umdDeviceList[i].SerialID == umdRef.SerialID)
	                        {
	                            if (Tables.umdDeviceList[i].Section <= MaxSections)
	                            {
	                                SectionReference[(Tables.umdDeviceList[i].Section - 1)] = Tables.umdDeviceList[i];
	                            }
	                        }
	                    }
					}
                }
            }
            else if (ddObject.Reference[0].type == DragDropObjectType.UMD_EXPRESSION)
            {
                // Control-expression drop: needs an assigned unit that has a port.
                if (ReferencedObject == null)
                {
                    System.Windows.Forms.MessageBox.Show("Unable to set the expression because no display unit has been assigned to this UMD.",
                        "Set UMD Expression Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return false;
                }
                int section = GetSectionUnderMouse(new System.Drawing.Point(x, y));
                // A drop outside every section changes nothing and still returns true.
                if (section > 0)
                {
                    UMDDevice umdTemp = (UMDDevice)ReferencedObject;
                    if (umdTemp.Port == null)
                    {
                        System.Windows.Forms.MessageBox.Show("Unable to set the expression because display unit does not have the port assigned.",
                            "Set UMD Expression Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        return false;
                    }
                    StatusDeviceTypes st = (StatusDeviceTypes)umdTemp.Port.GetStatusDeviceInfo().LegacyDeviceIndex;
                    // If the section is within the count Tables reports for this serial, the
                    // existing entry is edited. A UT_D3CH unit keeps the referenced entry; other
                    // units look it up by port, serial number on TSI and section.
                    if (section <= Tables.GetMaxSectionsInUMDDevice(umdTemp.SerialID))
                    {
                        if (st != StatusDeviceTypes.UT_D3CH)
                            umdTemp = Tables.GetUMDDevice(umdTemp.Port, umdTemp.SerialNumberOnTSI, section);
                        if (umdTemp != null)
                        {
                            // Read-only entries are refused. Otherwise the dragged expression's
                            // name becomes the control style, and the raw expression is rebuilt
                            // from it.
                            if (!umdTemp.ReadOnly)
                            {
                                umdTemp.ControlStyleName = ((StatusDeviceControlExpression)ddObject.Reference[0].reference).Name;
                                umdTemp.UpdateRawExpression();
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("Cannot set the control style for " + umdTemp.Name +
                                    " because this entry is read-only.", "Set UMD Expression Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                return false;
                            }
                            updateObject = umdTemp;
                        }
                    }
                    else
                    {
                        // For a section past that count, a copy of the referenced entry is made
                        // for the new section, given the style, added to the table and put in its
                        // slot.
                        UMDDevice newUMD = umdTemp.Clone();
                        newUMD.ControlStyleName = ((StatusDeviceControlExpression)ddObject.Reference[0].reference).Name;
                        newUMD.Section = section;
                        newUMD.UpdateRawExpression();
                        Tables.Add(Tables.umdDeviceList, newUMD);
                        SectionReference[(section - 1)] = newUMD;
                        updateObject = newUMD;
                    }
                }
            }
            else
            {
                // Any other dragged type: the section's entry is resolved or created the same way,
                // then the type's default expression is applied and the dragged items are added as
                // parameters.
                if (ReferencedObject == null)
                {
                    System.Windows.Forms.MessageBox.Show("Unable to set the expression because no display unit has been assigned to this UMD.",
                        "Set UMD Expression Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return false;
                }
                int section = GetSectionUnderMouse(new System.Drawing.Point(x, y));
                UMDDevice umdTemp = (UMDDevice)ReferencedObject;
                if (umdTemp.Port == null)
                {
                    System.Windows.Forms.MessageBox.Show("Unable to set the expression because display unit does not have the port assigned.",
                        "Set UMD Expression Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return false;
                }
                StatusDeviceTypes st = (StatusDeviceTypes)umdTemp.Port.GetStatusDeviceInfo().LegacyDeviceIndex;
                // With section 0, nothing is changed and true is returned.
                if (section > 0)
                {
                    if (section <= Tables.GetMaxSectionsInUMDDevice(umdTemp.SerialID))
                    {
                        if (st != StatusDeviceTypes.UT_D3CH)
                            umdTemp = Tables.GetUMDDevice(umdTemp.Port, umdTemp.SerialNumberOnTSI, section);
                        if (umdTemp != null)
                            updateObject = umdTemp;
                    }
                    else
                    {
                        UMDDevice newUMD = umdTemp.Clone();
                        newUMD.Section = section;
                        Tables.Add(Tables.umdDeviceList, newUMD);
                        SectionReference[(section - 1)]= newUMD;
                        umdTemp = newUMD;
                        updateObject = newUMD;
                    }
                    // If the lookup finds no entry there is nothing to edit, and the drop still
                    // returns true.
                    if (umdTemp != null)
                    {
                        if (!umdTemp.ReadOnly)
                        {
                            // With no default expression for the dragged type, the drop fails only
                            // when the entry has no style yet. With one, the default replaces the
                            // style when the config asks for it or the entry has none, and the
                            // original style control is then reset.
                            StatusDeviceControlExpression exp = Tables.GetDefaultUMDExpression(ddObject.Reference[0].type);
                            if (exp == null)
                            {
                                if (String.IsNullOrEmpty(umdTemp.ControlStyleName))
                                {
                                    System.Windows.Forms.MessageBox.Show("Unable to associate UMD with dragged object because no control expression was selected or no control expression with Default field set was found.",
                                        "Set UMD Expression Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    return false;
                                }
                            }
                            else
                            {
                                if (Config.SelectDefaultStyleOnDragDrop || String.IsNullOrEmpty(umdTemp.ControlStyleName))
                                {
                                    umdTemp.ControlStyleName = exp.Name;
                                    umdTemp.ResetOriginalStyleControl();
                                }
                            }
                            // Each dragged item is added as a parameter under its node type, and
                            // the raw expression is rebuilt after every addition.
                            for (int i = 0; i < ddObject.ObjectCount; i++)
                            {
                                umdTemp.GetExpressionLevelParameters().AddParameter(ddObject.Reference[i], NodeName.ConvertFromDragDropType(ddObject.Reference[i].type));
                                umdTemp.UpdateRawExpression();
                            }
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Unable to associate UMD with dragged object for " + umdTemp.Name +
                                " because this entry is read-only.", "Set UMD Expression Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Fills slots from table entries that match the unit's port and serial, as the
        /// display-unit drop does, but without clearing first, so unmatched slots keep their old
        /// references.
        /// </summary>
        public void AssignDisplaySectionReferences(UMDDevice umd)
        { 
            foreach (UMDDevice tempUMD in Tables.umdDeviceList)
            {
                if (tempUMD.Port == umd.Port && tempUMD.SerialID == umd.SerialID)
                {
                    if (tempUMD.Section <= MaxSections)
                        SectionReference[tempUMD.Section - 1] = tempUMD;
                }
            }
        }
        /// <summary>
        /// Matches by port name and serial, not by the port object. It checks slots 1 to
        /// MaxSections, skips empty slots and slots that hold something other than a UMDDevice, and
        /// returns on the first match.
        /// </summary>
        public override bool HasUMDDeviceReference(UMDDevice umdDevice)
        {
            for (int i = 1; i <= MaxSections; i++)
            {
                if (SectionReference[i - 1] != null && SectionReference[i - 1] is UMDDevice)
                {
                    UMDDevice umdTemp = (UMDDevice)SectionReference[i - 1];
                    if (umdTemp.PortName == umdDevice.PortName && umdTemp.SerialID == umdDevice.SerialID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
