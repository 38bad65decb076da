/*
 * Holds one tally map entry in a layout table: its inputs, two lookup hash tables, a linked map
 * control, one default control-expression style for each of four output kinds, the profile panel
 * state and the input and output axis fonts. The font setters check each name against the
 * installed fonts and clamp each size, falling back to Arial at 9 points. Only a change to the
 * profile panel state marks the session modified. TallyMapInputParameterObject wraps a single
 * input so that expressions can be evaluated through it, returning an empty string when it holds
 * none.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace TallyConsoleApplication
{
    public class TallyMap: TallyConsoleApplication.LayoutTable
    {
        /// <summary>
        /// Searched in order by FindTallyMapInput and returned as is by GetTallyMapInputs, so
        /// callers edit this list directly.
        /// </summary>
        private SortableBindingList<TallyMapInput> _tallyMapInputs = new SortableBindingList<TallyMapInput>();

        private System.Collections.Hashtable _tallyMapHashTable;

        public System.Collections.Hashtable nameTallyMapHash;

        private TallyMapControl _mainTallyMapControl;

        private ControlExpression _defaultUMDTallyMapStyle;
        private ControlExpression _defaultGPITallyMapStyle;
        private ControlExpression _defaultLEDTallyMapStyle;
        private ControlExpression _defaultOpCtlTallyMapStyle;

        private bool _profilePanelCollapsed;

        private string _inputAxisFontName;
        private string _outputAxisFontName;
        private int _inputAxisFontSize;
        private int _outputAxisFontSize;

        /// <summary>
        /// The axis defaults go through the properties, so they pass the same font and size checks
        /// as later values.
        /// </summary>
        public TallyMap()
            : base()
        {
            _tallyMapHashTable = new System.Collections.Hashtable();
            nameTallyMapHash = new System.Collections.Hashtable();
            // Set on the field: the property marks the session modified, also while a session
            // loads.
            _profilePanelCollapsed = true;
            InputAxisFontName = "Arial";
            OutputAxisFontName = "Arial";
            InputAxisFontSize = 9;
            OutputAxisFontSize = 9;
        }

        /// <summary>
        /// Assigns each field to the target directly and builds no new objects, so both entries end
        /// up sharing the same hash table. Throws InvalidCastException if e is not a TallyMap.
        /// </summary>
        public override void CopyTo(TallyConsoleApplication.TableEntry e)
        {
            base.CopyTo(e);
            ((TallyMap)e)._tallyMapInputs = _tallyMapInputs;
            ((TallyMap)e)._tallyMapHashTable = _tallyMapHashTable;
            ((TallyMap)e)._mainTallyMapControl = _mainTallyMapControl;
            ((TallyMap)e)._defaultUMDTallyMapStyle = _defaultUMDTallyMapStyle;
            ((TallyMap)e)._defaultGPITallyMapStyle = _defaultGPITallyMapStyle;
            ((TallyMap)e)._defaultLEDTallyMapStyle = _defaultLEDTallyMapStyle;
            ((TallyMap)e)._defaultOpCtlTallyMapStyle = _defaultOpCtlTallyMapStyle;
            ((TallyMap)e)._profilePanelCollapsed = _profilePanelCollapsed;
            ((TallyMap)e)._inputAxisFontName = _inputAxisFontName;
            ((TallyMap)e)._inputAxisFontSize = _inputAxisFontSize;
            ((TallyMap)e)._outputAxisFontName = _outputAxisFontName;
            ((TallyMap)e)._outputAxisFontSize = _outputAxisFontSize;
        }

        #region Properties

        public string InputAxisFontName
        {
            get { return _inputAxisFontName; }
            set 
            {
                // When the family is not installed, GDI+ substitutes another family, so the font's
                // Name differs from the requested one; a name such as "NoSuchFont" therefore
                // stores "Arial". The match is case-sensitive.
                System.Drawing.Font testfont = new System.Drawing.Font(value, 9.0F);
                if (testfont.Name == value) _inputAxisFontName = testfont.Name;
                else
                {
                    _inputAxisFontName = "Arial";
                }
                // Only the name is kept, so the font is disposed at once to free its GDI+ handle.
                testfont.Dispose();
            }
        }

        public string OutputAxisFontName
        {
            get { return _outputAxisFontName; }
            set 
            {
                // Same check as InputAxisFontName: an unknown family yields a different Name and
                // falls back to "Arial".
                System.Drawing.Font testfont = new System.Drawing.Font(value, 9.0F);
                if (testfont.Name == value) _outputAxisFontName = testfont.Name;
                else
                {
                    _outputAxisFontName = "Arial";
                }
                testfont.Dispose();
            }
        }

        public int InputAxisFontSize
        {
            get { return _inputAxisFontSize; }
            set 
            {
                // The range 8 to 16 is inclusive and anything outside it becomes 9, not the
                // nearest limit: 20 stores 9, and 8 stays 8.
                if (value < 8 || value > 16) _inputAxisFontSize = 9;
                else _inputAxisFontSize = value;
            }
        }

        public int OutputAxisFontSize
        {
            get { return _outputAxisFontSize; }
            set 
            {
                // Same clamping as InputAxisFontSize: 7 stores 9, and 16 stays 16.
                if (value < 8 || value > 16) _outputAxisFontSize = 9;
                else _outputAxisFontSize = value;
            }
        }

        public SortableBindingList<TallyMapInput> GetTallyMapInputs()
        {
            return _tallyMapInputs;
        }
        
        public System.Collections.Hashtable pkTallyMapHash
        {
            get { return _tallyMapHashTable; }
            // Replaces the whole table; entries filled by CopyTo share the old table and keep it.
            set { _tallyMapHashTable = value; }
        }

        #endregion

        /// <summary>
        /// Linear search that returns the first input matching both name (ordinal, case-sensitive)
        /// and output device type. The same name with another device type does not match, and no
        /// match returns null.
        /// </summary>
        public TallyMapInput FindTallyMapInput(string tallyMapInputName, TallyMapInput.OPDeviceType outputDeviceType)
        {
            foreach ( TallyMapInput tallyMapInput in _tallyMapInputs )
            {
                if (tallyMapInput.Name == tallyMapInputName && tallyMapInput.GetOutputDeviceType() == outputDeviceType)
                    return tallyMapInput;
            }

            return (TallyMapInput)null;
        }

        public void AssociateTallyMapControl(TallyMapControl tallyMapControl)
        {
            // Holds one control only, so a later call replaces the earlier one; GetTallyMapControl
            // returns null until this is called.
            _mainTallyMapControl = tallyMapControl;
        }

        public TallyMapControl GetTallyMapControl()
        {
            return _mainTallyMapControl;
        }

        #region ControlExpression Default Methods

        public ControlExpression DefaultUMDTallyMapStyle
        {
            get { return _defaultUMDTallyMapStyle; }
            set
            {
                // These four style setters store the value and nothing more: unlike
                // ProfilePanelCollapsed, a change does not mark the session modified.
                if (_defaultUMDTallyMapStyle != value)
                {
                    _defaultUMDTallyMapStyle = value;
                }
            }
        }
        public ControlExpression DefaultGPITallyMapStyle
        {
            get { return _defaultGPITallyMapStyle; }
            set
            {
                if (_defaultGPITallyMapStyle != value)
                {
                    _defaultGPITallyMapStyle = value;
                }
            }
        }

        public ControlExpression DefaultLEDTallyMapStyle
        {
            get { return _defaultLEDTallyMapStyle; }
            set
            {
                if (_defaultLEDTallyMapStyle != value)
                {
                    _defaultLEDTallyMapStyle = value;
                }
            }
        }
        public ControlExpression DefaultOpCtlTallyMapStyle
        {
            get { return _defaultOpCtlTallyMapStyle; }
            set
            {
                if (_defaultOpCtlTallyMapStyle != value)
                {
                    _defaultOpCtlTallyMapStyle = value;
                }
            }
        }
        #endregion

        public bool ProfilePanelCollapsed
        {
            get { return _profilePanelCollapsed; }
            set
            {
                // Assigning the current value leaves the session's modified state as it is; only a
                // real change sets it.
                if (_profilePanelCollapsed != value)
                {
                    _profilePanelCollapsed = value;
                    frmTallySystem.SetModifiedSession(true);
                }
            }
        }
    }

    // This object is passed to protocol to evaluate expressions, so we don't need to have the protocols know about the tallymapinput object.
    public class TallyMapInputParameterObject
    {
        private TallyMapInput _tallyMapInput = null;

        public TallyMapInputParameterObject(TallyMapInput mapInput)
        {
            _tallyMapInput = mapInput;
        }

        public TallyMapInput TallyMapInput
        {
            get { return _tallyMapInput; }
        }

        /// <summary>
        /// evaluatedResult is passed on by ref for the input to set. With no input, the result is
        /// an empty string and evaluatedResult keeps the value the caller gave it.
        /// </summary>
        public string EvaluateExpression(DescriptiveExpression de, ref bool evaluatedResult)
        {
            if (_tallyMapInput != null)
            {
                return _tallyMapInput.EvaluateRawExpression(de, ref evaluatedResult);
            }
            return "";
        }

        public override string ToString()
        {
            // Shows the wrapped input's raw expression, or an empty string when there is no input.
            if (_tallyMapInput != null)
                return _tallyMapInput.RawExpression;
            else
                return "";
        }
    }
}
