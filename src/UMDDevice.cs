/*
 * Models one section of a UMD display attached to a port. It holds the port, serial ID, section
 * number, tally area and a style (a MonitorControl) whose expression and parameters produce the
 * text sent to the device. Its key is the string port/serial/section, which the static helpers
 * split back into parts. Setting the tally area or the style name reruns
 * ApplyPredefinedObjectParameters, so the %TA, %DT, %DS, %ID and %THIS parameters follow this
 * device's current values. UpdateRawExpression copies the style's expression into the raw
 * expression unless a user raw command is set. A style backup can be taken and restored, and
 * several read-only properties build the serial number and name shown in the TSI log from the
 * port's status device info.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using System.Xml;
namespace TallyConsoleApplication
{
    /// <summary>
    /// Rows are keyed by UniqueID, which PrimaryName returns. It is rebuilt on every read from
    /// Port, SerialID and Section, so changing any of them changes the device's key.
    /// </summary>
    public class UMDDevice : TableEntry, ICloneable, IPortDevice, ITableEntry, IMonitorControl, IRawExpression
    {
    /// <summary>
    /// Used for saving for real-time window display
    /// </summary>
        public class UMDDeviceLiveDisplayObject
        {
            /// <summary>
            /// Pairs a device with the text shown for it in the live display window; the
            /// constructor and both setters accept any value, null included.
            /// </summary>
            private UMDDevice _umdReference = null;
            private string _displayText = "";
            
            public UMDDeviceLiveDisplayObject (UMDDevice umd, string displayText)
        {
                _umdReference = umd;
                _displayText = displayText;
            }
            public UMDDevice UMDDevice { get { return _umdReference; } set { _umdReference = value; } }
            public string DisplayText { get { return _displayText; } set { _displayText = value; } }
         }

        private PortDevice _port;
        private TallyArea _tallyArea;
        private string _serialID;
        private int _totalSections;
        /// <summary>
        /// _section is 1-based: the constructor and SectionString both fall back to 1, and the TSI
        /// suffix letter maps section 1 to 'A'.
        /// </summary>
        private int _section;
        private int _sectionWidth;
        private int _sectionStart;
        private string _override;
        /// <summary>
        /// _rawControl is the user's plain-text raw command; when it is empty, UpdateRawExpression
        /// fills _rawExpression from the style instead.
        /// </summary>
        private string _rawControl;
        private UMDDeviceLiveDisplayObject _liveDisplayContent;
        /// <summary>
        /// Holds either the user raw command or a copy of the style expression together with the
        /// style's parameter table, and is what RawExpression reports.
        /// </summary>
        private DescriptiveExpression _rawExpression;
        /// <summary>
        /// The live style: its name, description, expression and parameter tables are read and
        /// written through this object, and the delegate lets it look style names up in the
        /// filtered UMD control table.
        /// </summary>
        private MonitorControl monitorControl = new MonitorControl(new MonitorControl.SearchTableDelegate( Tables.GetUMDControlExpressionFromFilteredTable) );
        /// <summary>
        /// Single-line rich edit box that keeps the raw command as RTF; its Text gives the plain
        /// version stored in _rawControl.
        /// </summary>
        private RichEdit50 userRawControlRTF = new RichEdit50();
        /// <summary>
        /// Only set here and copied in CopyTo, so every device reports UNIQUE_ID.
        /// </summary>
        private PrimaryKeyType _pkType = PrimaryKeyType.UNIQUE_ID;
        /// <summary>
        /// Style backup used by RestoreStyleParameters; it is the same object as monitorControl
        /// until BackupStyleParameters stores a separate clone.
        /// </summary>
        private MonitorControl originalStyleControl;
        private object lockUMDName;
        /// <summary>
        /// Defaults describe section 1 of a single-section display 160 wide. The style backup
        /// starts as the live style object itself, and Clone checks that identity by reference.
        /// </summary>
        public UMDDevice() 
        {
            _port = new PortDevice();
            _rawExpression = new DescriptiveExpression();
            _totalSections = 1;
            _section = 1;
            _sectionWidth = 160;
            originalStyleControl = monitorControl;
            userRawControlRTF.Font = new Font("Tahoma", 9);
            userRawControlRTF.Multiline = false;
            this.lockUMDName = new object();
        }
        object ICloneable.Clone() { return this.Clone(); }
        public virtual UMDDevice Clone()
        {
            // MemberwiseClone alone shared monitorControl, originalStyleControl and
            // userRawControlRTF with the source: a style dropped on the second section of a
            // monitor-wall display, or a raw control typed in that section's row, showed on the
            // first section too. So those get their own copies, as do the port, the raw
            // expression and the tally area.
            UMDDevice device = (UMDDevice) this.MemberwiseClone();
            // The new box receives the source's RTF, so the clone starts with the same raw command
            // text in a box of its own.
            device.userRawControlRTF = new RichEdit50 { Font = userRawControlRTF.Font, Multiline = false, Rtf = userRawControlRTF.Rtf };
            device._port = _port.Clone();
            device._rawExpression = _rawExpression.Clone();
            device.monitorControl = monitorControl.Clone();
            // Keeps the backup tied to the live style when no separate backup was taken; a
            // separate backup made by BackupStyleParameters stays shared between source and clone.
            device.originalStyleControl = (originalStyleControl == monitorControl) ? device.monitorControl : originalStyleControl;
            if (this._tallyArea != null)
                device._tallyArea = this._tallyArea.Clone();
            else
                device._tallyArea = null;
            return device;
        }
        /// <summary>
        /// Unlike Clone, this copies field references. After the call the target shares port, tally
        /// area, style, raw expression and rich edit box with this device, so edits to one show in
        /// the other. The cast throws InvalidCastException if e is not a UMDDevice.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);
            UMDDevice device = (UMDDevice) e;
            device._port = _port;
            device._tallyArea = _tallyArea;
            device._serialID = _serialID;
            device._totalSections = _totalSections;
            device._section = _section;
            device._sectionWidth = _sectionWidth;
            device._sectionStart = _sectionStart;
            device._override = _override;
            device._rawControl = _rawControl;
            device._liveDisplayContent = _liveDisplayContent;
            device._rawExpression = _rawExpression;
            device.monitorControl = monitorControl;
            device.originalStyleControl = originalStyleControl;
            device.userRawControlRTF = userRawControlRTF;
            device._pkType = _pkType;
        }
        [XmlIgnore]
        public PrimaryKeyType PrimaryKeyType
        {
            get
            {
                return _pkType;
            } 
        }
        [XmlIgnore]
        public override string PrimaryName
        {
            get
            {
                return this.UniqueID;
            }
        }  
        [XmlElement]
        public override string UniqueID
        {
            get
            {
                try
                {
                    // Example: port 'P1', serial '123' and section 2 give 'P1/123/2'. Without a
                    // port the key starts with the separator, as in '/123/2', and a null SerialID
                    // leaves nothing between the separators.
                    if ( _port != null )
                        return _port.Name + "/" + SerialID + "/" + Section.ToString();
                    else
                        return "/" + SerialID + "/" + Section.ToString();
                }
                catch ( System.Exception )
                {
                    return "";
                }
            }
        }

        [XmlElement]
        public int SectionCount
        {
            get
            {
                return _totalSections;
            }
            set
            {
                _totalSections = value;
            }
        }
        [XmlIgnore]
        public int Section
        {
            get
            {
                return _section;
            }
            set
            {
                _section = value;
            }
        }
        /// <summary>
        /// Section is stored in XML as text through this property. Null, empty or non-numeric text
        /// such as 'x', and numbers outside the int range, set section 1; '3' sets 3.
        /// </summary>
        [XmlElement("Section")]
        public string SectionString
        {
            get
            {
                return _section.ToString();
            }
            set
            {
                try
                {
                    if ( value == null || value == "" )
                        _section = 1;
                    else
                        _section = Convert.ToInt32(value);
                }
                catch ( Exception )
                { _section = 1; }
            } 
        }
        /// <summary>
        /// Not serialized, so a loaded device keeps the constructor's width of 160 until it is set
        /// again.
        /// </summary>
        [XmlIgnore]
        public int SectionWidth
        {
            get
            {
                return _sectionWidth;
            }
            set
            {
                _sectionWidth = value;
            }
        }

        [XmlElement]
        public int SectionStart
        {
            get
            {
                return _sectionStart;
            }
            set
            {
                _sectionStart = value;
            }
        }

        [XmlIgnore]
        public PortDevice Port 
        {
            get
            {
                return this._port;
            }
            set
            {
                this._port = value;
            }
        }

        [XmlElement("Port")]
        public string PortName
        {
            // Reading re-resolves _port from PortDeviceList by its current name among UMD ports
            // and stores the result. A read therefore refreshes the reference, and when the lookup
            // gives null it leaves the device without a port and UniqueID without a port name.
            get
            {
                if (_port != null) 
                {
                    _port = PortDeviceList.GetPortDevice (_port.Name, PortDeviceType.UMD );
                    if (_port != null)
                       return _port.Name;
                }
                return null;
            }
            set
            {
                // The port is looked up by name among UMD ports rather than built, so Port
                // afterwards holds whatever PortDeviceList returns for that name.
                _port = PortDeviceList.GetPortDevice(value, PortDeviceType.UMD);
            }
        }
        [XmlElement]
        public string TallyArea
        {
            get
            {
                if ( _tallyArea != null )
                    return _tallyArea.Name;
                else
                    return null;
            }
            set
            {
                // The tally area is resolved by name. Reapplying parameters points %TA at the new
                // object, and propagating pushes the refreshed values through the style's
                // expressions.
                this._tallyArea = Tables.GetMultiCRTallyArea(value);
                // apply parameters after the new tally area is set
                ApplyPredefinedObjectParameters(monitorControl);
                monitorControl.PropagateExpressionParameters();
            }
        }
        [XmlElement]
        public string SerialID
        {
            get
            {
                return _serialID;
            }
            set
            {
                _serialID = value;
            }
        }
        
        [XmlIgnore]
        public bool IsSerialID_IPAdrs
        {
            get
            {
                // False when there is no port or the port has no status device info; otherwise the
                // info's SerialnoIsIpaddress flag decides.
                bool val = false;
              if ( Port != null )
              {
                                    StatusDeviceTemplate.StatusDeviceInfo infoStatusDevice = Port.GetStatusDeviceInfo();
                                    if (infoStatusDevice != null)
                                        val = infoStatusDevice.SerialnoIsIpaddress;
              }
                return val;
            }
        }

       
        /// <summary>
        /// Not serialized. Because Clone and CopyTo copy this reference, a copied device points at
        /// the same live display object as its source.
        /// </summary>
        [XmlIgnore]
        public UMDDeviceLiveDisplayObject LiveDisplayContent
        {
            get
            {
                return _liveDisplayContent;
            }
            set
            {
                _liveDisplayContent = value;
            }
        }
        [XmlElement]
        public string ControlOverride
        {
            get
            {
                return _override;
            }
            set
            {
                _override = value;
            }
        }
        [XmlElement("ControlName")]
        public string ControlStyleName
        {
            get
            {
                return monitorControl.ControlStyleName;
            }
            set
            {
                // only reassign the style name if it really changed
                if ( monitorControl.ControlStyleName != value )
                    monitorControl.ControlStyleName = value;
                // Parameters are reapplied and propagated even when the name is unchanged, so
                // assigning the same name still refreshes %DS, %ID and the other predefined
                // values.
                ApplyPredefinedObjectParameters( monitorControl );
                monitorControl.PropagateExpressionParameters();
            }
        }

        [XmlElement]
        public string ControlDescription
        {
            get
            {
                return monitorControl.ControlDescription;
            }
            set
            {
                monitorControl.ControlDescription = value;
            }
        }

        [Browsable(false), XmlIgnore]
        public string ControlExpression
        {
            // Write-only: the text goes into the style's control expression object first, and only
            // then is the monitor control asked to update from it.
            set
            {
                monitorControl.GetControlExpressionObject().Expression = value;
                monitorControl.UpdateExpressionObject();
            }
        }

        [Browsable(false)]
        public MonitorControl GetMonitorControl()
        {
           return monitorControl;
        }

        [ReadOnly(true), Browsable(false)]
        public ControlExpression GetControlExpression()
        {
            return monitorControl.GetControlExpressionObject();
        }

        /// <summary>
        /// For 1st stage description
        /// Will contain list of all the parameters defined in the description and expressions as 
        /// variables in a flat list without input parameters
        /// </summary>
        [Browsable(false)]
        public DescriptiveExpression GetSecondaryDescriptionLevelParameters()
        {
            return monitorControl.GetSecondaryDescriptionLevelParameters();
        }

        [Browsable(false)]
        public DescriptiveExpression GetDescriptionLevelParameters()
        {

            return monitorControl.GetDescriptionLevelParameters();
        }

        /// <summary>
        /// User defined parameters are needed for 
        /// Expression
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public DescriptiveExpression GetExpressionLevelParameters()
        {
            return monitorControl.GetExpressionLevelParameters();
        }

        
        /// <summary>
        /// User defined parameters are needed For TallyMap Input Label
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public DescriptiveExpression GetTallyMapInputLabelParameters()
        {
            return monitorControl.GetTallyMapInputLabelParameters();
        }

        /// <summary>
        /// The display's name, as the parameter manager lists the objects of a row.
        /// </summary>
        public override string ToString()
        {
            // A null Name yields an empty string, so callers get text rather than null.
            if (Name != null)
                return Name;
            else
                return "";
        }

        /// <summary>
        /// Binds five predefined input parameters in mc's expression-level table: %TA to the tally
        /// area, %DT to the port's device type, %DS to the section, %ID to the serial ID and %THIS
        /// to this device. An existing entry is updated in place, so anything already holding that
        /// InputParameter sees the new value; a missing entry is added through ReassignParameter.
        /// </summary>
        public void ApplyPredefinedObjectParameters(MonitorControl mc)
        {

            DescriptiveExpression expLevelParameters = mc.GetExpressionLevelParameters();
            StatusDeviceTemplate.StatusDeviceInfo infoStatusDevice = null;
            // infoStatusDevice stays null without a port or without status info, and then %DT
            // keeps whatever value it had before.
            if ( _port != null )
              infoStatusDevice = _port.GetStatusDeviceInfo();

            // Add the associated TA, this object, and serial ID 
            // Used to substitute any input param values in the description or in expressions
            if (expLevelParameters.GetParameterHashTable().ContainsKey("%TA"))
            {
                InputParameter inputParm = (InputParameter)expLevelParameters.GetParameterHashTable()["%TA"];
                // %TA is bound to null when no tally area is set.
                inputParm.objectReference = _tallyArea;
                inputParm.objectType = "TallyArea";
            }
            else
            expLevelParameters.ReassignParameter("%TA", new InputParameter(_tallyArea, "TallyArea"), true);
            if (infoStatusDevice != null)
            {
                if (expLevelParameters.GetParameterHashTable().ContainsKey("%DT"))
                {
                    InputParameter inputParm = (InputParameter)expLevelParameters.GetParameterHashTable()["%DT"];
                    inputParm.objectReference = infoStatusDevice.DeviceType;
                    inputParm.objectType = "Generic";
                }
                else
                 expLevelParameters.ReassignParameter("%DT", new InputParameter(infoStatusDevice.DeviceType, "Generic"), true);
            }
            if (expLevelParameters.GetParameterHashTable().ContainsKey("%DS"))
            {
                InputParameter inputParm = (InputParameter)expLevelParameters.GetParameterHashTable()["%DS"];
                // The current Section is stored as a boxed copy, so a later change of Section
                // shows up only after this method runs again.
                inputParm.objectReference = Section;
                inputParm.objectType = "Generic";
            }
            else
                expLevelParameters.ReassignParameter("%DS", new InputParameter(Section, "Generic"), true);
            if (expLevelParameters.GetParameterHashTable().ContainsKey("%ID"))
            {
                InputParameter inputParm = (InputParameter)expLevelParameters.GetParameterHashTable()["%ID"];
                inputParm.objectReference = SerialID; 
                inputParm.objectType = "Generic";
            }
            else
                expLevelParameters.ReassignParameter("%ID", new InputParameter(SerialID, "Generic"), true);

            if (expLevelParameters.GetParameterHashTable().ContainsKey("%THIS"))
            {
                InputParameter inputParm = (InputParameter)expLevelParameters.GetParameterHashTable()["%THIS"];
                inputParm.objectReference = this;
                inputParm.objectType = "UMD";
            }
            else
            expLevelParameters.ReassignParameter("%THIS", new InputParameter(this, "UMD"), true);
        }

        /// <summary>
        /// Will evaluate the raw expression based on the mode of the UMD
        /// so that the parameters added will be automatic and 
        /// user will not have to go thru the process of manually defining them
        /// </summary>
        public void UpdateRawExpression()
        {
            // Only do this if the user defined raw control is NULL
            if ( String.IsNullOrEmpty( UserDefinedRawControl )  )
            {
                // With no user raw command, the raw expression takes the style's expression text.
                // Next, each expression-level parameter is reassigned by name to its input
                // parameter. Last, the parameter table is replaced by a copy of the style's table.
                if (monitorControl.GetControlExpressionObject() != null)
                {
                    _rawExpression.SetExpression(monitorControl.GetControlExpressionObject().Expression);

                    foreach (ParameterStructure ps in monitorControl.GetExpressionLevelParameters().GetParameterList())
                        _rawExpression.ReassignParameter(ps.ParameterName, ps.GetAssociatedInputParameter(), false);
                    // Hashtable.Clone is shallow: the copy has its own set of keys, so adding or
                    // removing style parameters later does not change it, but the parameter
                    // objects themselves are shared with the style.
                    Hashtable clone_ht = (Hashtable) monitorControl.GetExpressionLevelParameters().GetParameterHashTable().Clone();
                    _rawExpression.SetParameterHashTable( clone_ht );
                }
                else
                {
                    // A style without a control expression leaves the raw expression empty.
                    _rawExpression.SetExpression( null );
                }
            }
        }

        // Will give the string that will be added to the RawText of the port
        [XmlIgnore]
        public string RawExpression
        {
            get
            {
                // Built by GetDescription from whichever expression UpdateRawExpression or the raw
                // command setters left in place.
                return _rawExpression.GetDescription();
            }
        }

        [XmlElement("RawCommand")]
        public string UserDefinedRawControl
        {
            get
            {
                return _rawControl;
            }
            set
            {
                // _rawControl is set before UpdateRawExpression because that method checks it. A
                // non-empty command keeps the expression set here, while null or empty text lets
                // the style's expression replace it. The text is mirrored into the rich edit box
                // so RTFUserDefinedRawControl reads the same command.
                _rawExpression.SetExpression(value);
                _rawControl = value;
                userRawControlRTF.Text = value;
                UpdateRawExpression();
            }
        }

        [XmlIgnore]
        public string RTFUserDefinedRawControl
        {
            get
            {
                return userRawControlRTF.Rtf;
            }
            set
            {
                // The rich edit box turns the RTF into plain text, and that text, not the RTF,
                // becomes the raw command and the expression; the formatting survives only in the
                // box.
                userRawControlRTF.Rtf = value;
                _rawExpression.SetExpression(userRawControlRTF.Text);
                _rawControl = userRawControlRTF.Text;
                UpdateRawExpression();

            }
        }

        /// <summary>
        /// Takes everything before the first '/' as the port name, e.g. 'P1' from 'P1/123/2', or
        /// the whole string when there is no '/'. A key starting with '/' passes an empty port name
        /// to the lookup. Null or empty input returns null.
        /// </summary>
        public static PortDevice GetPortFromUniqueID( string uniqueID )
        {
            if ( String.IsNullOrEmpty( uniqueID ) )
                return null;
            else
            {
                string portname;
                int i = uniqueID.IndexOf( '/' );
                if (i >= 0)
                    portname = uniqueID.Substring(0, i);
                else
                    portname = uniqueID;

                return PortDeviceList.GetPortDevice( portname, PortDeviceType.UMD );           
            }
        }

        
        /// <summary>
        /// Collects the characters between the first and second '/', e.g. '123' from 'P1/123/2' or
        /// from '/123/2', and up to the end when there is no second '/', as in 'P1/123'. Input with
        /// no '/', null or empty gives an empty string.
        /// </summary>
        public static string GetSerialFromUniqueID(string uniqueID)
        {
            string serial = "";
            if (String.IsNullOrEmpty( uniqueID ))
                return "";
            else
            {
                int i = uniqueID.IndexOf('/');
                if (i >= 0)
                {
                  for ( int counter = i + 1; counter < uniqueID.Length; counter++ )
                  {
                      if ( uniqueID[counter] != '/' )
                        serial += uniqueID[counter];
                      else break;
                  }
                }
                return serial;
            }
        }
        /// <summary>
        /// Parses the trimmed text after the second '/', e.g. 2 from 'P1/123/2'. Returns 0 for null
        /// or empty input, for fewer than two '/', for a key ending right after the first '/', or
        /// when the tail is not an integer, since every parse exception is swallowed.
        /// </summary>
        public static int GetSectionFromUniqueID(string uniqueID)
        {
            int section = 0;
            if ( String.IsNullOrEmpty( uniqueID ))
                return 0;
            else
            {
                int i = uniqueID.IndexOf('/');
                if (i >=0 && uniqueID.Length > i + 1)
                {
                    int j = uniqueID.IndexOf('/',i+1);
                    if ( j > 0 )
                    {
                        string sectionstr = uniqueID.Substring(j + 1).Trim() ;
                        try
                        {
                            section = Convert.ToInt32(sectionstr);
                        }
                        catch( FormatException )
                        { 
                        }
                        catch( Exception )
                        {
                        }
                    }
                }
            }
            return section;
        }

        /// <summary>
        /// Prepends zeros until the string reaches length, e.g. '123' with length 5 gives '00123'.
        /// Strings already that long come back unchanged, and so does any string when length is
        /// zero or negative.
        /// </summary>
        private string PadLeadingZeros(string serialID, int length)
        {
            if (serialID.Length >= length)
                return serialID;
            while (serialID.Length < length)
                serialID = "0" + serialID;
            return serialID;
        }

        /// <summary>
        /// Null without a port; otherwise the port's UniqueIndex, which SerialNumberOnTSI uses as
        /// the port letter or prefix.
        /// </summary>
        private string GetUniqueUMDPortIndex()
        {
            if ( Port != null )
                return Port.UniqueIndex;
            return null;
        }

        // Returns a display name with the right format to be displayed on the TSI log
        [XmlIgnore]
        public string SerialNumberOnTSI
        {
            get
            {
                // Builds a prefix chosen by the port's status device info, then appends the serial
                // ID left-padded to SerialPaddingValue, plus a section letter for legacy index 22.
                // Without a port the result is empty.
                string serialNumber = "";
                string serialID = this.SerialID;
                if (this.Port != null)
                {
                    // the first letter on all the TriCaster screens is "E"
                    StatusDeviceTemplate.StatusDeviceInfo statusDevice = this.Port.GetStatusDeviceInfo();
                    if (statusDevice.LegacyDeviceIndex == 1000)
                    {
                        serialNumber += "E";
                    }

                    else if (statusDevice.LegacyDeviceIndex == 26 || statusDevice.LegacyDeviceIndex == 23)
                    {
                        // the second digit is the port letter and the rest of the digits are the umd number (max of 4 digits, Left padded with zeros)
                        // in this case we want to remove the 'E' if it already exists in the serial number (eg E123456)
                        string portLetter = "";
                        // Falls back to 'A' when the port has no index. Example: index 'B',
                        // SerialID 'E123' and padding 4 give 'EB' and then '0123', so 'EB0123';
                        // SerialID '123' gives 'B0123'.
                        string portIndex1 = GetUniqueUMDPortIndex();
                        if (!String.IsNullOrEmpty(portIndex1))
                            portLetter = portIndex1;
                        else
                            portLetter = "A";
                        if (!String.IsNullOrEmpty(this.SerialID) && this.SerialID[0] == 'E')
                        {
                            string SerialIDWithoutE = "";
                            // A SerialID of just 'E' leaves an empty serial, which the padding
                            // turns into all zeros, e.g. '0000' for padding 4.
                            if (this.SerialID.Length > 1)
                                SerialIDWithoutE = this.SerialID.Substring(1);
                            serialID = SerialIDWithoutE;
                            serialNumber += String.Format("E{0}", portLetter);
                        }
                        else
                        {
                            serialNumber += String.Format("{0}", portLetter);
                        }

                    }
                    else if (statusDevice.IsScreenDevice || statusDevice.UsePortPrefixInName)
                    {
                        // Screen devices and devices using a port prefix put the port index in
                        // front of the padded serial.
                        serialNumber += GetUniqueUMDPortIndex();
                    }
                    

                    // do the padding
                    serialNumber += PadLeadingZeros(serialID, statusDevice.SerialPaddingValue);

                    if( statusDevice.LegacyDeviceIndex == 22)
                    {
                        // 65 is the character code of 'A', so section 1 appends 'A', section 2
                        // appends 'B' and so on.
                        string suffixLetter = ((Char)(65 + (this.Section - 1))).ToString();
                        serialNumber += suffixLetter;
                    }


                }
                return serialNumber;
            }
        }



        public class StatusDeviceNameOnTSIInfo
        {
            /// <summary>
            /// Records how the most recent TSI name was built. preFixLength counts the prefix
            /// characters added, and components lists the parts used, such as 'GroupName, ' or
            /// 'UMDName '.
            /// </summary>
            public int preFixLength;
            public String components;
            public StatusDeviceNameOnTSIInfo()
            {
                this.preFixLength = 0;
                this.components = "";
            }
            public void Append(string s)
            {
                this.components += s;
            }
        }
        /// <summary>
        /// Replaced by a new instance on each FormatStatusDeviceNameOnTSI call, so it describes
        /// only the latest name built; it is null until the first call.
        /// </summary>
        public StatusDeviceNameOnTSIInfo InfoStatusDeviceNameOnTSI;
        // returns the Name to be displayed on the Log output on the TSI (at the top [eg on,white,think: 'UMD01(GName2-SNAME0001-1890121)']
        [XmlIgnore]
        public string StatusDeviceNameOnTSI
        {
            get
            {
             if ( this.Port != null )
            {
                // Returns null without a port or without status device info. Screen devices are
                // named after the status device found in the library table under their
                // DynamicDisplayID; all other devices use their own DeviceID.
                var statusDeviceInfo = (StatusDeviceTemplate.StatusDeviceInfo)this.Port.deviceInfo;
                if (null != statusDeviceInfo)
                {
                    string s;
                    if (statusDeviceInfo.IsScreenDevice)
                    {
                        StatusDeviceTemplate.StatusDeviceInfo sdi = (StatusDeviceTemplate.StatusDeviceInfo)(frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[statusDeviceInfo.DynamicDisplayID]);
                        s = this.FormatStatusDeviceNameOnTSI(sdi.DeviceID);
                    }
                    else
                    {
                        // This call must come before the prefix counts below, because it replaces
                        // InfoStatusDeviceNameOnTSI with a new instance and would drop anything
                        // added earlier.
                        s = this.FormatStatusDeviceNameOnTSI(statusDeviceInfo.DeviceID); 
                        var statusDevice = ((StatusDeviceTemplate.StatusDeviceInfo)this.Port.deviceInfo).Port;
                        if (statusDevice.UseTCPIP)
                        {
                            // For TCP/IP ports, the hex form of the port's first IP address goes
                            // in front of the name. When a non-default network port is in use, ':'
                            // and the hex port are added too, and preFixLength grows by the
                            // matching amount.
                            IPAddress pad_ip = new IPAddress(this.Port.IPAddress1);
                            // Maximum network port (0xFFFF) can be represented with 16+1 characters
                                // if the port is not at default
                                if (!String.IsNullOrEmpty(pad_ip.PortValueHex) && !this.Port.IsUsingDefaultPrimaryNetworkPort)
                                {
                                    s = pad_ip.Hex + ":" + pad_ip.PortValueHex + s;
                                    this.InfoStatusDeviceNameOnTSI.preFixLength += 13;
                                }
                                else
                                {
                                    s = pad_ip.Hex + s;
                                    this.InfoStatusDeviceNameOnTSI.preFixLength += 8;
                                }
                        }
                    }
                    return s;
                }
            }
            return null;
            }
        }
        
        /// <summary>
        /// Returns a prefix followed by either the two-digit section or the device name. It falls
        /// back to plain Name, recording 'UMDName ', when there is no port, no ID, no matching
        /// library entry or no usable prefix. The prefix type comes from the port's own status
        /// device info, while the section-or-name choice comes from the library entry for
        /// statusDeviceID.
        /// </summary>
        public string FormatStatusDeviceNameOnTSI(String statusDeviceID)
        {
            string preFix = null;
            this.InfoStatusDeviceNameOnTSI = new StatusDeviceNameOnTSIInfo();
            try
            {
                var threadCurrentId = Thread.CurrentThread.ManagedThreadId.ToString();

                if (this.Port == null)
                {
                    this.InfoStatusDeviceNameOnTSI.Append("UMDName ");
                    return this.Name;
                }
                if (statusDeviceID == null)
                {
                    this.InfoStatusDeviceNameOnTSI.Append("UMDName ");
                    return this.Name;
                }
                StatusDeviceTemplate.StatusDeviceInfo statusDevice = (StatusDeviceTemplate.StatusDeviceInfo)frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[statusDeviceID];
                if (statusDevice == null)
                {
                    this.InfoStatusDeviceNameOnTSI.Append("UMDName ");
                    return this.Name;
                }
                if (this.Port.GetStatusDeviceInfo().UseGroupName == true)
                {
                    // Use the group name
                    if (!String.IsNullOrEmpty(this.Port.VIPGroupName))
                    {
                        // Example: group 'G1' with section 3 and UseSectionAsName gives 'G1::03';
                        // without UseSectionAsName and with Name 'Cam' it gives 'G1::Cam'.
                        preFix = this.Port.VIPGroupName + "::";
                        this.InfoStatusDeviceNameOnTSI.preFixLength += 2;
                        this.InfoStatusDeviceNameOnTSI.Append("GroupName, ");
                    }
                    else
                    {
                        this.InfoStatusDeviceNameOnTSI.Append("UMDName ");
                        return this.Name;
                    }
                }
                else if (this.Port.GetStatusDeviceInfo().UsePortPrefixInName == true || statusDevice.IsAssociatedWithScreenDevice == true)
                {
                    // Use the port name
                    preFix = this.PortName + "::";
                    // Reading PortName here also re-resolves _port from PortDeviceList.
                    this.InfoStatusDeviceNameOnTSI.preFixLength += 2;
                    this.InfoStatusDeviceNameOnTSI.Append("PortName, ");
                }
                else
                {
                    this.InfoStatusDeviceNameOnTSI.Append("UMDName ");
                    return this.Name;
                }

                // The d2 format pads to at least two digits: 3 becomes '03', while 123 stays
                // '123'.
                if (statusDevice.UseSectionAsName == true)
                {
                    // Use the section name
                    preFix += String.Format("{0:d2}", this.Section);
                    this.InfoStatusDeviceNameOnTSI.preFixLength += 2;
                }
                else
                {
                    this.InfoStatusDeviceNameOnTSI.Append("UMDName ");
                    preFix += this.Name;
                }

                return preFix;
            }
            catch (Exception x)
            {
                // On any failure the exception is logged and plain Name is returned, with whatever
                // InfoStatusDeviceNameOnTSI had collected so far.
                Trace.WriteException(x);
                return this.Name;
            }

        }

        public void BackupStyleParameters()
        {
            // Storing a clone means later edits to the live style leave the backup intact until
            // RestoreStyleParameters or ResetOriginalStyleControl.
            originalStyleControl = monitorControl.Clone();
        }
        public void RestoreStyleParameters()
        {
            // Looks the backed-up style name up in the filtered UMD table. If it still exists, its
            // name and the backup's expression-level parameters are put back on the live style;
            // otherwise the live style name is cleared. The raw expression is then rebuilt and the
            // TSI configuration for this device refreshed.
            ControlExpression ce = Tables.GetUMDControlExpressionFromFilteredTable(originalStyleControl.ControlStyleName);
            if (ce != null)
            {
                monitorControl.AssignStyleNameAndParameters(ce.Name,
                    originalStyleControl.GetExpressionLevelParameters().GetParameterList(),
                    originalStyleControl.GetExpressionLevelParameters().GetParameterHashTable());
            }
            else
                monitorControl.ControlStyleName = null;
            UpdateRawExpression();
            frmTallySystem.mainFormControl.UpdateTSIConfiguration(this);
        }
        public MonitorControl GetOriginalStyleControl()
        {
            return originalStyleControl;
        }

        public void ResetOriginalStyleControl()
        {
            // Makes the backup the live style itself, so a later restore reapplies the current
            // parameters and Clone gives the clone its own copy as backup.
            originalStyleControl = monitorControl;
        }

        [Browsable(false), XmlIgnore]
        public override string EntryInfo
        {
            get
            {
                // Each field gets one 'Label: value' line ending in CRLF after the base entry
                // info. Reading PortName here can change _port, just as its getter does elsewhere.
                return String.Format(
                    "{0}\r\n" +
                    "Port: {1}\r\n" +
                    "Serial #: {2}\r\n" +
                    "Section #: {3}\r\n" +
                    "Style: {4}\r\n" +
                    "Description: {5}\r\n" +
                    "Text Override: {6}\r\n" +
                    "Tally Area: {7}\r\n" +
                    "Raw Control: {8}\r\n" +
                    "Raw Expression: {9}\r\n",
                    base.EntryInfo,
                    this.PortName,
                    this.SerialID,
                    this.Section,
                    this.ControlStyleName,
                    this.ControlDescription,
                    this.ControlOverride,
                    this.TallyArea,
                    UserDefinedRawControl,
                    RawExpression);
            }
        }
    }
}
