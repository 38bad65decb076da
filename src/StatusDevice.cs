/*
 * Loads a catalogue of status device types from an XML definition file and answers lookups on it.
 * LoadXMLDefinition parses each device element into a StatusDeviceInfo and stores it in a
 * Hashtable keyed by its device ID. It also sorts each device into one of three static picker
 * lists by port device type. The lookup methods scan that table's values linearly, so they find
 * nothing until a load has run. The constructor replaces the static lists, so every instance
 * shares them, and they reflect the most recently constructed instance plus whatever it has
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

using TallyConsoleApplication;

namespace TallyConsoleApplication
{
    public class StatusDevice
    {
        // Device status IDs used in the XML definition file
        public const string KAYAK_ACOS_ID = "KAYAK_ACOS_PROTOCOL";
        public const string PARALLEL_4211_ID = "4211_PARALLEL_INTERFACE";
        public const string PARALLEL_4212_ID = "PARALLEL_INTERFACE";
        public const string VIRTUAL_GPI_RCVR_ID = "VIRTUAL_GPI_RCVR";
        public const string VIRTUAL_GPI_SERIAL = "4211_VIRTUAL_GPI_OUTPUT_COM";
        public const string IV_RCP_ID = "IMAGE_VIDEO_RCP_COM";

        /// <summary>
        /// Keyed by DeviceID, so a later device with the same ID replaces the earlier one here,
        /// though both are still added to the picker lists. Created empty in the constructor and
        /// filled only by LoadXMLDefinition.
        /// </summary>
        private Hashtable _statusDevicesTable = null;

        // These are special lookups for device pickers in the UMD menu
        public static List<StatusDeviceInfo> umdDeviceList;
        /// <summary>
        /// Holds devices whose type element was "gpi"; umdDeviceList holds "umd" devices not
        /// associated with a screen device, and otherDevicesList gets any device whose Type is
        /// neither. These are static, so all instances share them, and each constructor call
        /// replaces them with new empty lists.
        /// </summary>
        public static List<StatusDeviceInfo> parallelInterfaceList;
        public static List<StatusDeviceInfo> otherDevicesList;

        /// <summary>
        /// Describes one device type as read from the definition file; port settings live in the
        /// inherited Port member, which the loader creates fresh for each device.
        /// </summary>
        public class StatusDeviceInfo : DeviceTemplateInfo
        {
            /// <summary>
            /// Maps a tally state index to the Color shown for it. The constructor seeds int keys 0
            /// to 3, and live_display_umd_colour attributes overwrite entries keyed by
            /// (int)ControlText.ColourStyle.
            /// </summary>
            public Hashtable TallyColourTable = new Hashtable();
            public bool Visible;
            public string DeviceType;
            public bool UseGroupName;
            public bool UsePortPrefixInName;
            public bool UseSectionAsName;
            public int SerialPaddingValue;
            public bool IsScreenDevice;
            public string DynamicDisplayID;
            public bool IsAssociatedWithScreenDevice;
            public int MaxSections;
            public string GPIOutputDeviceID;

            /// <summary>
            /// These defaults hold for any property a device element leaves out: visible, three
            /// sections, and the four seeded tally colours.
            /// </summary>
            public StatusDeviceInfo()
                : base()
            {
                Visible = true;
                MaxSections = 3;
                TallyColourTable[0] = Color.Transparent;
                TallyColourTable[1] = Color.Red;
                TallyColourTable[2] = Color.Lime;
                TallyColourTable[3] = Color.Gold;
            }
        }


        public StatusDevice()
        {
            // Resets the shared static picker lists, so constructing a second instance empties the
            // lists the first one had filled.
            _statusDevicesTable = new Hashtable();

            umdDeviceList = new List<StatusDeviceInfo>();
            parallelInterfaceList = new List<StatusDeviceInfo>();
            otherDevicesList = new List<StatusDeviceInfo>();
        }

        /// <summary>
        /// Returns the live table rather than a copy, so changes made by callers are seen by every
        /// lookup below.
        /// </summary>
        public Hashtable GetStatusDeviceTable()
        {
            return _statusDevicesTable;
        }

        /// <summary>
        /// Scans values instead of indexing by key; because the loader keys the table by DeviceID,
        /// at most one entry can match. Returns null when the ID is absent or nothing has been
        /// loaded.
        /// </summary>
        public StatusDeviceInfo GetStatusDeviceInfoByDeviceID(string deviceID)
        {
            IDictionaryEnumerator dEnumerator = _statusDevicesTable.GetEnumerator();

            while (dEnumerator.MoveNext())
            {
                StatusDeviceInfo statusDeviceInfo = (StatusDeviceInfo)dEnumerator.Value;

                if (statusDeviceInfo.DeviceID == deviceID)
                    return statusDeviceInfo;
            }

            return null;
        }

        /// <summary>
        /// Matches on ProtocolName, which the loader fills from the name element. If several
        /// devices share a name, whichever the Hashtable enumerates first is returned, and that
        /// order is not defined.
        /// </summary>
        public StatusDeviceInfo GetStatusDeviceInfoByAlias(string deviceAlias)
        {
            IDictionaryEnumerator dEnumerator = _statusDevicesTable.GetEnumerator();

            while (dEnumerator.MoveNext())
            {
                StatusDeviceInfo statusDeviceInfo = (StatusDeviceInfo)dEnumerator.Value;

                if (statusDeviceInfo.ProtocolName == deviceAlias)

                    return statusDeviceInfo;
            }

            return null;
        }

        /// <summary>
        /// Compares the argument with DeviceID, the same test as GetStatusDeviceInfoByDeviceID, so
        /// a value taken from some device's GPIOutputDeviceID finds the device whose device_id
        /// equals it.
        /// </summary>
        public StatusDeviceInfo GetStatusDeviceInfoByGPIOutDevID(string gpiOutDevID)
        {
            IDictionaryEnumerator dEnumerator = _statusDevicesTable.GetEnumerator();

            while (dEnumerator.MoveNext())
            {
                StatusDeviceInfo statusDeviceInfo = (StatusDeviceInfo)dEnumerator.Value;

                if (statusDeviceInfo.DeviceID == gpiOutDevID)
                    return statusDeviceInfo;
            }

            return null;
        }

        /// <summary>
        /// Compares the enum's integer value with LegacyDeviceIndex, which comes from the
        /// device_index or legacy_device_index element. Returns null if no loaded device carries
        /// that index.
        /// </summary>
        public StatusDeviceInfo GetStatusDeviceInfo(StatusDeviceTypes sdType)
        {
            IDictionaryEnumerator dEnumerator = _statusDevicesTable.GetEnumerator();

            while (dEnumerator.MoveNext())
            {
                StatusDeviceInfo statusDeviceInfo = (StatusDeviceInfo)dEnumerator.Value;

                if (statusDeviceInfo.LegacyDeviceIndex == (int)sdType)
                    return statusDeviceInfo;
            }

            return null;
        }

        /// <summary>
        /// Checks if the specified device is a legacy-style display device.
        /// </summary>
        /// <param name="deviceIndex">Display device to check</param>
        public static bool IsLegacyDisplayDevice(StatusDeviceTypes deviceIndex)
        {
            switch (deviceIndex)
            {
                case StatusDeviceTypes.UT_DVXV:
                case StatusDeviceTypes.UT_DBH:
                case StatusDeviceTypes.UT_DK2:
                case StatusDeviceTypes.UT_DAL:
                case StatusDeviceTypes.UT_DMVP:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// This function returns the associated legacy-style screen type for
        /// a given display device.  (For example, the corresponding legacy-style
        /// screen type for the DMVP display device is MVP.)
        /// </summary>
        public static StatusDeviceTypes GetAssociatedLegacyScreenType(StatusDeviceTypes displayDevice)
        {
            // Relies on each legacy screen type sitting directly before its display device in
            // StatusDeviceTypes, so the result is the enum member one below the argument. Any
            // other type, including a screen type itself, is returned unchanged.
            if (IsLegacyDisplayDevice(displayDevice))
                return (StatusDeviceTypes)(displayDevice - 1);
            else
                return displayDevice;
        }

        /// <summary>
        /// Returns FILE_MISSING without opening anything when the path does not exist, and OK once
        /// the device elements have been read. Any exception instead ends in PARSE_ERROR after it
        /// is shown in a message box and traced; it is not rethrown. Devices read before a failure
        /// stay in the table and lists.
        /// </summary>
        public LoadDefinitionResult LoadXMLDefinition(string templateFile)
        {
            int version = 0;
            XmlTextReader reader = null;

            try
            {
                FileInfo fi = new FileInfo(templateFile);

                if (fi.Exists == false)
                    return LoadDefinitionResult.FILE_MISSING;

                reader = new XmlTextReader(templateFile);

                reader.WhitespaceHandling = WhitespaceHandling.None;
                // Skips the XML declaration and any comments so that ReadStartElement lands on the
                // root element. Whitespace nodes are already suppressed, so the name checks below
                // see elements directly.
                reader.MoveToContent();

                // Read StatusDevices start element
                reader.ReadStartElement("StatusDevices");

                // Ensure the portdefs version is supported
                reader.ReadStartElement("version");
                // The version element must be the first child of StatusDevices; a missing element
                // or a non-numeric value throws and ends in PARSE_ERROR.
                version = reader.ReadContentAsInt();
                reader.ReadEndElement();

                // Only know "version 1"
                if (version != 1)
                    throw new Exception("Unrecognized/unsupported version " + version.ToString());

                // Loops while the reader sits on a device start tag. Once the closing
                // StatusDevices tag or any other element is reached, loading stops and still
                // returns OK, so a file with no device elements loads as empty.
                while (reader.EOF == false && reader.Name == "device")
                {
                    reader.ReadStartElement("device");

                    // A new info object for each device means any element a device omits keeps the
                    // constructor default rather than the previous device's value. A device with
                    // no device_id element keeps a null DeviceID, which the Hashtable rejects as a
                    // key when the device is stored, ending the load with PARSE_ERROR.
                    StatusDeviceInfo sdDevice = new StatusDeviceInfo();
                    sdDevice.Port = new PortUsage();

                    // Walks the child nodes of one device; the loop is left through the break once
                    // the closing device tag has been consumed.
                    do
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string elementName = reader.Name.ToLower();

                            // Read from attributes, not content: each attribute's value picks the
                            // tally state and its name picks the colour. For R="1" G="2", the
                            // entry for ON_AIR becomes Red and the entry for NORMAL becomes Lime.
                            // An unrecognised value falls back to NORMAL and an unrecognised name
                            // falls back to Lime.
                            if (elementName == "live_display_umd_colour")
                            {
                                // Read colour element
                                if (reader.HasAttributes == true)
                                {
                                    for (int counter = 0; counter < reader.AttributeCount; counter++)
                                    {
                                        reader.MoveToNextAttribute();

                                        ControlText.ColourStyle cst;

                                        if (reader.Value == "0")
                                            cst = ControlText.ColourStyle.NONE;
                                        else if (reader.Value == "1")
                                            cst = ControlText.ColourStyle.ON_AIR;
                                        else if (reader.Value == "2")
                                            cst = ControlText.ColourStyle.NORMAL;
                                        else if (reader.Value == "3")
                                            cst = ControlText.ColourStyle.NEXT_TO_AIR;
                                        else
                                            cst = ControlText.ColourStyle.NORMAL;

                                        if (reader.Name.Equals("B", StringComparison.OrdinalIgnoreCase))
                                            sdDevice.TallyColourTable[(int)cst] = Color.Transparent;
                                        else if (reader.Name.Equals("R", StringComparison.OrdinalIgnoreCase))
                                            sdDevice.TallyColourTable[(int)cst] = Color.Red;
                                        else if (reader.Name.Equals("G", StringComparison.OrdinalIgnoreCase))
                                            sdDevice.TallyColourTable[(int)cst] = Color.Lime;
                                        else if (reader.Name.Equals("A", StringComparison.OrdinalIgnoreCase))
                                            sdDevice.TallyColourTable[(int)cst] = Color.Gold;
                                        else if (reader.Name.Equals("W", StringComparison.OrdinalIgnoreCase))
                                            sdDevice.TallyColourTable[(int)cst] = Color.White;
                                        else
                                            sdDevice.TallyColourTable[(int)cst] = Color.Lime;
                                    }
                                }

                                // Moves past the colour element after its attributes are read.
                                reader.Read();
                            }
                            else
                            {
                                // Read device properties
                                reader.ReadStartElement(reader.Name);

                                // Each case reads the element's content, which leaves the reader
                                // on the closing tag that ReadEndElement consumes after the
                                // switch. For unknown elements, the node after the start tag is
                                // skipped so that the same ReadEndElement still applies.
                                switch (elementName)
                                {
                                    case "device_id":
                                        sdDevice.DeviceID = reader.ReadString();
                                        break;

                                    case "is_screen_device":
                                        sdDevice.IsScreenDevice = reader.ReadContentAsBoolean();
                                        break;

                                    case "associated_with_screen_device":
                                        sdDevice.IsAssociatedWithScreenDevice = reader.ReadContentAsBoolean();
                                        break;

                                    case "dynamic_display_id":
                                        sdDevice.DynamicDisplayID = reader.ReadString();
                                        break;

                                    case "device_index":
                                    case "legacy_device_index":
                                        // Both tag names set the same field. The TSI index is
                                        // reset to the legacy index here, so a tsi_device_index
                                        // element only takes effect if it comes after this element
                                        // within the device.
                                        sdDevice.LegacyDeviceIndex = reader.ReadContentAsInt();
                                        sdDevice.TSIDeviceIndex = sdDevice.LegacyDeviceIndex;   // default to legacy device ID number
                                        break;

                                    case "tsi_device_index":
                                        sdDevice.TSIDeviceIndex = reader.ReadContentAsInt();
                                        break;

                                    case "gpio_device_index":
                                        sdDevice.GPIODeviceIndex = reader.ReadContentAsInt();
                                        break;

                                    case "name":
                                        sdDevice.ProtocolName = reader.ReadString();
                                        break;

                                    case "use_tcpip":
                                        sdDevice.Port.UseTCPIP = reader.ReadContentAsBoolean();
                                        break;

                                    case "use_secondary_ip":
                                        sdDevice.Port.UseSecondaryTCPIP = reader.ReadContentAsBoolean();
                                        break;                                    

                                    case "use_comport":
                                        sdDevice.Port.UseComm = reader.ReadContentAsBoolean();
                                        break;

                                    case "use_secondary_comport":
                                        sdDevice.Port.UseSecondaryComm = reader.ReadContentAsBoolean();
                                        break;

                                    case "use_device_address":
                                        sdDevice.Port.UseDeviceAddress = reader.ReadContentAsBoolean();
                                        break;

                                    case "primary_ip_port_field":
                                        // Any text other than "required", compared without regard
                                        // to case, makes the field optional; the secondary field
                                        // below follows the same rule.
                                        if (reader.ReadString().ToLower() == "required")
                                            sdDevice.Port.PrimaryIPPortValueState = PortUsage.PortValueState.REQUIRED;
                                        else
                                            sdDevice.Port.PrimaryIPPortValueState = PortUsage.PortValueState.OPTIONAL;

                                        break;

                                    case "secondary_ip_port_field":
                                        if (reader.ReadString().ToLower() == "required")
                                            sdDevice.Port.SecondaryIPPortValueState = PortUsage.PortValueState.REQUIRED;
                                        else
                                            sdDevice.Port.SecondaryIPPortValueState = PortUsage.PortValueState.OPTIONAL;

                                        break;

                                    case "primary_ip_field_enable":
                                        sdDevice.Port.PrimaryIPFieldEnable = reader.ReadContentAsBoolean();
                                        break;

                                    case "secondary_ip_field_enable":
                                        sdDevice.Port.SecondaryIPFieldEnable = reader.ReadContentAsBoolean();
                                        break;

                                    case "default_primary_network_port":
                                        sdDevice.Port.DefaultPrimaryNetworkPort = reader.ReadContentAsInt();
                                        break;

                                    case "default_secondary_network_port":
                                        sdDevice.Port.DefaultSecondaryNetworkPort = reader.ReadContentAsInt();
                                        break;

                                    case "allow_primary_network_port_override":
                                        sdDevice.Port.AllowPrimaryPortOverride = reader.ReadContentAsBoolean();
                                        break;

                                    case "allow_secondary_network_port_override":
                                        sdDevice.Port.AllowSecondaryPortOverride = reader.ReadContentAsBoolean();
                                        break;

                                    case "network_protocol":
                                        // Lower-cased first, so "TCP" and "tcp" both match; any
                                        // value other than tcp or udp means no network protocol.
                                        string networkProtocol = reader.ReadString().ToLower();

                                        if (networkProtocol == "tcp")
                                            sdDevice.Port.SupportedNetworkProtocol = PortUsage.NetworkProtocol.TCP;
                                        else if (networkProtocol == "udp")
                                            sdDevice.Port.SupportedNetworkProtocol = PortUsage.NetworkProtocol.UDP;
                                        else
                                            sdDevice.Port.SupportedNetworkProtocol = PortUsage.NetworkProtocol.NONE;

                                        break;

                                    case "type":
                                        // Only umd and gpi are accepted, and any other value
                                        // throws, which abandons the whole load with PARSE_ERROR.
                                        // This field decides which picker list the device joins.
                                        string deviceType = reader.ReadString().ToLower();

                                        if (deviceType == "umd")
                                        {
                                            sdDevice.Type = PortDeviceType.UMD;
                                        }
                                        else if (deviceType == "gpi")
                                        {
                                            sdDevice.Type = PortDeviceType.PARALLEL_4211;
                                        }
                                        else
                                        {
                                            throw new Exception("Unrecognized port device type: " + deviceType);
                                        }

                                        break;

                                    case "device_type":
                                        sdDevice.DeviceType = reader.ReadString();
                                        break;

                                    case "default_comm_settings":
                                        // Expects its child elements in a fixed order: baud, then
                                        // startbits or databits, then parity, then stopbits.
                                        // ReadStartElement throws if baud, parity or stopbits is
                                        // missing or out of place.
                                        reader.ReadStartElement("baud");
                                        sdDevice.Port.DefaultBaudRate = reader.ReadContentAsInt();
                                        reader.ReadEndElement();

                                        // Either "startbits" or "databits" is accepted here
                                        if (reader.Name == "startbits" || reader.Name == "databits")
                                            reader.ReadStartElement(reader.Name);

                                        // Whichever of the two accepted names was used, the value
                                        // fills the data bits setting.
                                        sdDevice.Port.DefaultDataBits = reader.ReadContentAsInt();
                                        reader.ReadEndElement();

                                        reader.ReadStartElement("parity");
                                        sdDevice.Port.DefaultParity = reader.ReadString();
                                        reader.ReadEndElement();

                                        reader.ReadStartElement("stopbits");
                                        sdDevice.Port.DefaultStopBits = reader.ReadContentAsInt();
                                        reader.ReadEndElement();

                                        // Set only after all four values have been read, so it
                                        // marks devices whose serial defaults come from the file.
                                        sdDevice.Port.PreDefinedComSettings = true;

                                        break;

                                    case "visible":
                                        sdDevice.Visible = reader.ReadContentAsBoolean();
                                        break;

                                    case "colour_code_type":
                                        reader.ReadString();
                                        break;

                                    case "single_section":
                                        reader.ReadContentAsBoolean();
                                        break;

                                    case "max_sections":
                                        sdDevice.MaxSections = reader.ReadContentAsInt();
                                        break;

                                    case "use_group_name":
                                        sdDevice.UseGroupName = reader.ReadContentAsBoolean();
                                        break;

                                    case "use_port_prefix_in_name":
                                        sdDevice.UsePortPrefixInName = reader.ReadContentAsBoolean();
                                        break;

                                    case "use_section_as_name":
                                        sdDevice.UseSectionAsName = reader.ReadContentAsBoolean();
                                        break;

                                    case "serial_num_padding":
                                        sdDevice.SerialPaddingValue = reader.ReadContentAsInt();
                                        break;

                                    case "gpi_output_device_id":
                                        sdDevice.GPIOutputDeviceID = reader.ReadString();
                                        break;

                                    default:
                                        reader.Skip();
                                        break;
                                }

                                // Consumes the property's closing tag, so the next pass of the do
                                // loop starts on the following sibling.
                                reader.ReadEndElement();
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "device")
                        {
                            // Add device to hash table
                            _statusDevicesTable[sdDevice.DeviceID] = sdDevice;

                            // Only UMDs that are not associated with a screen device are offered
                            // in the UMD picker; associated ones can still be reached through the
                            // table.
                            if (sdDevice.Type == PortDeviceType.UMD)
                            {
                                if (sdDevice.IsAssociatedWithScreenDevice == false)
                                    umdDeviceList.Add(sdDevice);
                            }
                            else if (sdDevice.Type == PortDeviceType.PARALLEL_4211)
                            {
                                parallelInterfaceList.Add(sdDevice);
                            }
                            else
                            {// We're a generic device
                                otherDevicesList.Add(sdDevice);
                            }

                            Trace.Write("StatusDevice: Added display ID: " + sdDevice.DeviceID +
                                "  Protocol: " + sdDevice.ProtocolName + "  Uses TCP/IP? " + sdDevice.Port.UseTCPIP.ToString());

                            // Consumes the closing device tag. The break then hands control back
                            // to the outer while, which checks whether the next node is another
                            // device.
                            reader.ReadEndElement();
                            break;
                        }
                    } while (reader.EOF == false);
                }

                reader.Close();

                return LoadDefinitionResult.OK;
            }
            catch (Exception ex)
            {
                // The reader is still null if the failure happened before or while it was being
                // constructed.
                if (reader != null)
                    reader.Close();

                // Reports the failure to the user in a modal box, so callers see only the
                // PARSE_ERROR result and not the exception.
                MessageBox.Show("Problem encountered while reading definition file: " +
                    templateFile + "\nException: " + ex.Message, "Device definition XML parse error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                Trace.WriteException(ex);
            }

            return LoadDefinitionResult.PARSE_ERROR;
        }

        // Extracts the specified display's Screen name (i.e 'G6' if display is 'G6::MVP::13-24')
        public static string GetScreenDeviceName(string displayUnitName)
        {
            // For 'G6::MVP::13-24' the first separator is at index 2, which gives 'G6'. A name
            // without '::', or one starting with it at index 0, is returned whole; a null name
            // throws.
            int separatorIndex = displayUnitName.IndexOf("::");

            if (separatorIndex > 0)
                return displayUnitName.Substring(0, separatorIndex);
            else
                return displayUnitName;
        }
    }
}
