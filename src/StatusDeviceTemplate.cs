/*
 * Reads device definitions from an XML template file into a table keyed by device ID and into
 * three static lists, chosen by each device's port type. The lookup methods then scan that table.
 * LoadXMLDefinition must run before the lookups can find anything, and its result tells the caller
 * whether the file was missing, failed to parse, or loaded. The constructor creates an empty table
 * and replaces the static lists, so creating another instance empties those lists for every user.
 * The static helpers map legacy display types to their screen types and remove a section suffix
 * from display names.
 */
using System;
using System.Collections;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
	public class StatusDeviceTemplate
	{
		#region Structs

		/// <summary>
		/// Base holder class for device properties defined in the XML template
		/// </summary>
		public class StatusDeviceInfo : DeviceTemplateInfo
		{
			#region Class Fields

			public bool Visible;						// flag indicating whether this device should appear in the UI, welcome screen, etc
			public string DeviceType;					// Device type string, e.g. "VARITEL"

			public bool UseGroupName;					// flag indicating if this device (device group) will or will not use the group name value to make up its displayed name
			public bool UsePortPrefixInName;			// flag indicating whether this device (device group) will or will not use a displayed port type in its name
			public bool UseSectionAsName;				// flag indicating whether a device group will have its sections named after each section start display only
			public int SerialPaddingValue;				// Number of zeros to pad a serial number to (displayed only) - 0 indicates no padding required

			/// <summary>
			/// Filled from device_attrib name/value pairs, keyed by the name text exactly as it
			/// appears in the template.
			/// </summary>
			public Dictionary<String, String> DeviceAttribList = new Dictionary<String, String>();		// attributes

			// Display device items
			public bool IsScreenDevice;					// flag indicating if this device is a screen device
			public string DynamicDisplayID;				// The (possibly) unique ID for this display, specifically for n-motion serial numbers
			public bool IsAssociatedWithScreenDevice;	// flag indicating whether this device is actually associated with a screen device

			public int MaxSections;						// maximum sections if multi-section options are available (sections 2 and 3)

			// Additional IDs that are this device's GPI outputs
			public string GPIOutputDeviceID;			// e.g. IMAGE_VIDEO_RCP_COM selecting this device will also select a displayID-specific GPI output too

			public bool UseGroupedACCodes;              // uses grouped codes - which is not used by any list control

			/// <summary>
			/// Keys are the integer values of ControlText.ColourStyle and values are Color entries;
			/// the template's live_display_umd_colour attributes overwrite the defaults set in the
			/// constructor.
			/// </summary>
			public Hashtable TallyColourTable = new Hashtable();	// colours to use for this device;

			public bool SerialnoIsIpaddress;            // indicates whether the serial no should display as the device ip address

			#endregion

			/// <summary>
			/// Any property whose element the template leaves out keeps the value set here, because
			/// each device parsed gets a new instance.
			/// </summary>
			public StatusDeviceInfo()
			{
				Visible = true;
				MaxSections = 3;
				UseGroupedACCodes = false;
				SerialnoIsIpaddress = false;
				// Keys are stored as int, the same cast the parser uses when it overrides a
				// style's colour, so both sides refer to the same entry.
				TallyColourTable[(int)ControlText.ColourStyle.NONE] = Color.Transparent;
				TallyColourTable[(int)ControlText.ColourStyle.ON_AIR] = Color.Red;
				TallyColourTable[(int)ControlText.ColourStyle.NORMAL] = Color.Lime;
				TallyColourTable[(int)ControlText.ColourStyle.NEXT_TO_AIR] = Color.Gold;
			}
		}

		#endregion

		#region Class Fields

		/// <summary>
		/// Static and therefore shared by all instances; it holds UMD-type devices that are not
		/// associated with a screen device, in the order they appear in the template.
		/// </summary>
		public static List<StatusDeviceInfo> umdDeviceList;
		public static List<StatusDeviceInfo> parallelInterfaceList;		// List of StatusDeviceInfo items for devices in the template that use the serial port for GPI COM1
		public static List<StatusDeviceInfo> otherDevicesList;				// list of StatusDeviceInfo items for all other devices outside of teh above types

		private Hashtable _statusDevicesTable;		// hashtable of status devices by type

		public const string KAYAK_ACOS_ID = "KAYAK_ACOS_PROTOCOL";

		public const string PARALLEL_4211_ID = "4211_PARALLEL_INTERFACE";			
		public const string PARALLEL_4212_ID = "PARALLEL_INTERFACE";				
		public const string VIRTUAL_GPI_RCVR_ID = "VIRTUAL_GPI_RCVR";			
		public const string VIRTUAL_GPI_SERIAL = "4211_VIRTUAL_GPI_OUTPUT_COM";	// used when u use serial port for GPI Tx

		public const string IV_RCP_ID = "IMAGE_VIDEO_RCP_COM";

		#endregion

		/// <summary>
		/// Besides creating the instance's table, this reassigns the three static lists, so lists
		/// filled by an earlier instance are dropped for every caller.
		/// </summary>
		public StatusDeviceTemplate()
		{
			_statusDevicesTable = new Hashtable();
			umdDeviceList = new List<StatusDeviceInfo>();
			parallelInterfaceList = new List<StatusDeviceInfo>();
			otherDevicesList = new List<StatusDeviceInfo>();
		}

		#region Class Methods

		/// <summary>
		/// Returns hashtable for status deivces detailed in the XML template file
		/// </summary>
		public Hashtable GetStatusDeviceTable()
		{
			// Returns the instance's own table rather than a copy, so changes a caller makes are
			// seen by the lookup methods.
			return _statusDevicesTable;
		}

		/// <summary>
		/// Returns the specified device info using the device's ID field
		/// </summary>
		/// <param name="deviceID">ID string value</param>
		/// <returns></returns>
		public StatusDeviceInfo GetStatusDeviceInfoByDeviceID(string deviceID)
		{
			// A linear scan over the table's values; because the table is keyed by DeviceID, it
			// finds the same entry a direct key lookup would, and returns null when none matches.
			IDictionaryEnumerator de = _statusDevicesTable.GetEnumerator();

			while (de.MoveNext())
			{
				StatusDeviceInfo dInfo = (StatusDeviceInfo)de.Value;
				if (dInfo.DeviceID == deviceID)
					return dInfo;
			}

			return null;
		}

		#region GetStatusDeviceInfoByAlias

		/// <summary>
		/// Returns the specified device info using the device alias name
		/// </summary>
		/// <param name="deviceAlias">alias string value</param>
		/// <returns>StatusDeviceInfo</returns>
		public StatusDeviceInfo GetStatusDeviceInfoByAlias(string deviceAlias)
		{
			IDictionaryEnumerator de = _statusDevicesTable.GetEnumerator();
			while (de.MoveNext())
			{
				StatusDeviceInfo dInfo = (StatusDeviceInfo)de.Value;
				// The first device whose RelatedProtocolNames contains the alias wins; Hashtable
				// enumeration order is not defined, so if several devices list the same alias,
				// which one is returned is not fixed.
				if (dInfo.RelatedProtocolNames.Contains(deviceAlias))
					return dInfo;
			}

			return null;
		}

		#endregion

		#region GetStatusDeviceInfoByGPIOutDevID

		/// <summary>
		/// Returns the specified device info using the device gpi output ID name
		/// </summary>
		/// <param name="gpiOutDevID">device gpioutname string value</param>
		/// <returns>StatusDeviceInfo</returns>
		public StatusDeviceInfo GetStatusDeviceInfoByGPIOutDevID(string gpiOutDevID)
		{
			IDictionaryEnumerator de = _statusDevicesTable.GetEnumerator();
			while (de.MoveNext())
			{
				StatusDeviceInfo dInfo = (StatusDeviceInfo)de.Value;
				// The comparison is against DeviceID, so for the same string this returns the same
				// device as GetStatusDeviceInfoByDeviceID.
				if (dInfo.DeviceID == gpiOutDevID)
					return dInfo;
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Returns the specified device info if it was syncd to the same legacy index as the type specified
		/// </summary>
		/// <param name="sdType"></param>
		/// <returns></returns>
		public StatusDeviceInfo GetStatusDeviceInfo(StatusDeviceTypes sdType)
		{
			IDictionaryEnumerator de = _statusDevicesTable.GetEnumerator();
			while (de.MoveNext())
			{
				StatusDeviceInfo dInfo = (StatusDeviceInfo)de.Value;
				// Compares the enum's integer value with LegacyDeviceIndex, which the parser sets
				// from device_index or legacy_device_index; devices without either keep whatever
				// LegacyDeviceIndex the base class starts with.
				if (dInfo.LegacyDeviceIndex == (int)sdType)
					return dInfo;
			}

			return null;
		}

		/// <summary>
		/// Returns true if the deviceIndex type specified is a legacy display device type
		/// </summary>
		/// <param name="deviceIndex"></param>
		/// <returns></returns>
		public static bool IsLegacyDisplayDevice(StatusDeviceTypes deviceIndex)
		{
			// Devices that have an option of screen owner
			if (deviceIndex == StatusDeviceTypes.UT_DVXV || deviceIndex == StatusDeviceTypes.UT_DBH ||
				deviceIndex == StatusDeviceTypes.UT_DK2 || deviceIndex == StatusDeviceTypes.UT_DAL ||
				deviceIndex == StatusDeviceTypes.UT_DMVP)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns the lower index legacy screen device type that defines the screen type for the specified legacy display device
		/// </summary>
		/// <param name="displayDevice">The display device</param>
		/// <returns>associated screen type</returns>
		public static StatusDeviceTypes GetAssociatedLegacyScreenType(StatusDeviceTypes displayDevice)
		{
			// For the five legacy display types, the result is the enum value one lower; for
			// example, a display type with value 6 yields the type with value 5. Any other type is
			// returned unchanged.
			if (IsLegacyDisplayDevice(displayDevice))
				return ((StatusDeviceTypes)(int)displayDevice-1);
			else
				return displayDevice;	// return the device type passed in
		}

		/// <summary>
		/// Reads the status device definitions from the XML template file
		/// </summary>
		/// <param name="templateFile"></param>
		public LoadDefinitionResult LoadXMLDefinition(string templateFile)
		{
			FileInfo fi;
			StatusDeviceInfo newDevice;
			string tempStr;
			int version = 0;
			string tempTypeString;
			string tempNetworkProtocol;
			ControlText.ColourStyle tempCS;

			// Declared outside the try so the catch block can report the reader's current line
			// number and close the file.
			XmlTextReader reader = null;

			try
			{
				// A missing file returns FILE_MISSING with no message; every exception thrown
				// later, including the explicit ones for bad version or type, ends in the catch
				// and returns PARSE_ERROR.
				fi = new FileInfo(templateFile);
				if (fi.Exists)
				{
					reader = new XmlTextReader(templateFile);

					// A null XmlResolver stops the reader from fetching external resources, such
					// as a DTD, that the template refers to.
					reader.XmlResolver = null;

					// Whitespace-only nodes are dropped, so the Name and NodeType checks below do
					// not have to step over the spacing between elements.
					reader.WhitespaceHandling = WhitespaceHandling.None;

					// Moves past any XML declaration so the reader starts on the StatusDevices
					// root element.
					reader.MoveToContent();

					// Read the document and add status devices
					reader.ReadStartElement("StatusDevices");

					// The root must open with a version element holding an integer; only version 1
					// is accepted, and any other value throws, so the load returns PARSE_ERROR.
					reader.ReadStartElement("version");
					version = reader.ReadContentAsInt();
					reader.ReadEndElement();

					if (version != 1)
						throw new Exception("Unrecognized/unsupported version " + version.ToString());

					// Each pass reads one device element; the loop stops at the first sibling that
					// is not named device, such as the closing StatusDevices tag, and leaves it
					// unread.
					while (!reader.EOF && reader.Name == "device")
					{
						reader.ReadStartElement("device");

						newDevice = new StatusDeviceInfo();

						newDevice.Port = new PortUsage();

                        #region Read Device properties

                        // Walks the children of the current device one node at a time; the loop is
                        // left through the break at the device's end tag, or when the reader
                        // reaches end of file.
                        do
                        {
                            // Only element nodes are treated as properties; text, comments and
                            // other nodes fall to the final else branch and are stepped over with
                            // Read.
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                // Lower-casing lets the case labels match element names whatever
                                // their case in the template, while ReadStartElement below still
                                // uses the name as written.
                                tempStr = reader.Name.ToLower();
                                // Each attribute's name picks a colour and its value picks the
                                // style it applies to; for example, R="1" makes ON_AIR red and
                                // A="3" makes NEXT_TO_AIR gold. An unknown value maps to NORMAL
                                // and an unknown name to lime.
                                if (tempStr == "live_display_umd_colour")
                                {
                                    if (reader.HasAttributes)
                                    {
                                        for (int i = 0; i < reader.AttributeCount; i++)
                                        {
                                            // Steps through the attributes in order; the loop
                                            // count limits it to AttributeCount moves, one for
                                            // each attribute.
                                            reader.MoveToNextAttribute();
                                            if (reader.Value == "0")
                                                tempCS = ControlText.ColourStyle.NONE;
                                            else if (reader.Value == "1")
                                                tempCS = ControlText.ColourStyle.ON_AIR;
                                            else if (reader.Value == "2")
                                                tempCS = ControlText.ColourStyle.NORMAL;
                                            else if (reader.Value == "3")
                                                tempCS = ControlText.ColourStyle.NEXT_TO_AIR;
                                            else
                                                tempCS = ControlText.ColourStyle.NORMAL;

                                            // Store the colour desired
                                            // Transparent = OFF
                                            if (reader.Name.Equals("B", StringComparison.OrdinalIgnoreCase))
                                                newDevice.TallyColourTable[(int)tempCS] = Color.Transparent;
                                            else if (reader.Name.Equals("R", StringComparison.OrdinalIgnoreCase))
                                                newDevice.TallyColourTable[(int)tempCS] = Color.Red;
                                            else if (reader.Name.Equals("G", StringComparison.OrdinalIgnoreCase))
                                                newDevice.TallyColourTable[(int)tempCS] = Color.Lime;
                                            else if (reader.Name.Equals("A", StringComparison.OrdinalIgnoreCase))
                                                newDevice.TallyColourTable[(int)tempCS] = Color.Gold;
                                            else if (reader.Name.Equals("W", StringComparison.OrdinalIgnoreCase))
                                                newDevice.TallyColourTable[(int)tempCS] = Color.White;
                                            else
                                                newDevice.TallyColourTable[(int)tempCS] = Color.Lime;
                                        }
                                    }
                                    // Moves past the whole element, including any content, once
                                    // its attributes are read.
                                    reader.MoveToElement();
                                    reader.Skip();
                                }
                                else
                                {
                                    // Captured before ReadStartElement, because after that call
                                    // the reader has moved on and can no longer tell whether the
                                    // element had a separate end tag.
                                    bool emptyElement = reader.IsEmptyElement;
                                    // Consumes the start tag so that each case below begins on the
                                    // element's content.
                                    reader.ReadStartElement(reader.Name);

                                    switch (tempStr)
                                    {
                                        case "device_id":
                                            newDevice.DeviceID = reader.ReadString();
                                            break;
                                        case "is_screen_device":
                                            newDevice.IsScreenDevice = reader.ReadContentAsBoolean();
                                            break;
                                        case "associated_with_screen_device":
                                            newDevice.IsAssociatedWithScreenDevice = reader.ReadContentAsBoolean();
                                            break;
                                        case "dynamic_display_id":
                                            newDevice.DynamicDisplayID = reader.ReadString();
                                            break;
                                        case "device_index":
                                        // Both names are handled the same way, and each also
                                        // copies its value into TSIDeviceIndex, so a
                                        // tsi_device_index element only takes effect when it
                                        // appears after them in the device.
                                        case "legacy_device_index":
                                            newDevice.LegacyDeviceIndex = reader.ReadContentAsInt();
                                            newDevice.TSIDeviceIndex = newDevice.LegacyDeviceIndex;
                                            break;
                                        case "tsi_device_index":
                                            newDevice.TSIDeviceIndex = reader.ReadContentAsInt();
                                            break;
                                        case "tcp_device_index":
                                            newDevice.TCPDeviceIndex = reader.ReadContentAsInt();
                                            break;
                                        case "gpio_device_index":
                                            newDevice.GPIODeviceIndex = reader.ReadContentAsInt();
                                            break;
                                        case "name":
                                            newDevice.ProtocolName = reader.ReadString();
                                            break;
                                        case "use_tcpip":
                                            newDevice.Port.UseTCPIP = reader.ReadContentAsBoolean();
                                            break;
                                        case "use_secondary_ip":
                                            newDevice.Port.UseSecondaryTCPIP = reader.ReadContentAsBoolean();
                                            break;
                                        case "use_comport":
                                            newDevice.Port.UseComm = reader.ReadContentAsBoolean();
                                            break;
                                        case "use_secondary_comport":
                                            newDevice.Port.UseSecondaryComm = reader.ReadContentAsBoolean();
                                            break;
                                        case "use_device_address":
                                            newDevice.Port.UseDeviceAddress = reader.ReadContentAsBoolean();
                                            break;
                                        case "primary_ip_port_field":
                                            // Matching ignores case because of ToLower; any text
                                            // other than required gives OPTIONAL, and the
                                            // secondary field below follows the same rule.
                                            tempTypeString = reader.ReadString().ToLower();
                                            if (tempTypeString == "required")
                                                newDevice.Port.PrimaryIPPortValueState = PortUsage.PortValueState.REQUIRED;
                                            else
                                                newDevice.Port.PrimaryIPPortValueState = PortUsage.PortValueState.OPTIONAL;
                                            break;
                                        case "secondary_ip_port_field":
                                            tempTypeString = reader.ReadString().ToLower();
                                            if (tempTypeString == "required")
                                                newDevice.Port.SecondaryIPPortValueState = PortUsage.PortValueState.REQUIRED;
                                            else
                                                newDevice.Port.SecondaryIPPortValueState = PortUsage.PortValueState.OPTIONAL;
                                            break;
                                        case "primary_ip_field_enable":
                                            newDevice.Port.PrimaryIPFieldEnable = reader.ReadContentAsBoolean();
                                            break;
                                        case "secondary_ip_field_enable":
                                            newDevice.Port.SecondaryIPFieldEnable = reader.ReadContentAsBoolean();
                                            break;
                                        case "default_primary_network_port":
                                            newDevice.Port.DefaultPrimaryNetworkPort = reader.ReadContentAsInt();
                                            break;
                                        case "default_secondary_network_port":
                                            newDevice.Port.DefaultSecondaryNetworkPort = reader.ReadContentAsInt();
                                            break;
                                        case "allow_primary_network_port_override":
                                            newDevice.Port.AllowPrimaryPortOverride = reader.ReadContentAsBoolean();
                                            break;
                                        case "allow_secondary_network_port_override":
                                            newDevice.Port.AllowSecondaryPortOverride = reader.ReadContentAsBoolean();
                                            break;
                                        case "network_protocol":
                                            // Only tcp or udp, in any case, selects a protocol;
                                            // any other text gives NONE.
                                            tempNetworkProtocol = reader.ReadString().ToLower();
                                            if (tempNetworkProtocol == "tcp")
                                                newDevice.Port.SupportedNetworkProtocol = PortUsage.NetworkProtocol.TCP;
                                            else if (tempNetworkProtocol == "udp")
                                                newDevice.Port.SupportedNetworkProtocol = PortUsage.NetworkProtocol.UDP;
                                            else
                                                newDevice.Port.SupportedNetworkProtocol = PortUsage.NetworkProtocol.NONE;
                                            break;
                                        case "type":
                                            // Unlike the other text fields, an unrecognised type
                                            // aborts the whole load: the exception reaches the
                                            // catch, which shows a message and returns
                                            // PARSE_ERROR. The value gpi maps to PARALLEL_4211.
                                            tempTypeString = reader.ReadString().ToLower();

                                            if (tempTypeString == "umd")
                                                newDevice.Type = PortDeviceType.UMD;
                                            else if (tempTypeString == "gpi")
                                                newDevice.Type = PortDeviceType.PARALLEL_4211;
                                            else
                                                throw new Exception("Unrecognized port device type: " + tempTypeString);

                                            break;
                                        case "device_type":
                                            newDevice.DeviceType = reader.ReadString();
                                            break;
                                        case "default_comm_settings":
                                            // The children are read in a fixed order: baud, then
                                            // startbits or databits (either name fills
                                            // DefaultDataBits), then parity, then stopbits. A
                                            // different order or a missing child makes one of
                                            // these reads throw and fails the load.
                                            reader.ReadStartElement("baud");
                                            newDevice.Port.DefaultBaudRate = reader.ReadContentAsInt();
                                            reader.ReadEndElement();
                                            if (reader.Name == "startbits" || reader.Name == "databits")
                                                reader.ReadStartElement(reader.Name);
                                            newDevice.Port.DefaultDataBits = reader.ReadContentAsInt();
                                            reader.ReadEndElement();
                                            reader.ReadStartElement("parity");
                                            newDevice.Port.DefaultParity = reader.ReadString();
                                            reader.ReadEndElement();
                                            reader.ReadStartElement("stopbits");
                                            newDevice.Port.DefaultStopBits = reader.ReadContentAsInt();
                                            reader.ReadEndElement();
                                            // Set only after all four values have been read
                                            // without an exception, so it marks a complete set of
                                            // serial settings taken from the template.
                                            newDevice.Port.PreDefinedComSettings = true;
                                            break;
                                        case "visible":
                                            newDevice.Visible = reader.ReadContentAsBoolean();
                                            break;
                                        // For colour_code_type and single_section, the content is
                                        // read only to move past it; the value is discarded and
                                        // the device is not changed.
                                        case "colour_code_type":
                                            reader.ReadString();
                                            break;
                                        case "single_section":
                                            reader.ReadContentAsBoolean();
                                            break;
                                        case "max_sections":
                                            newDevice.MaxSections = reader.ReadContentAsInt();
                                            break;
                                        case "use_group_name":
                                            newDevice.UseGroupName = reader.ReadContentAsBoolean();
                                            break;
                                        case "use_port_prefix_in_name":
                                            newDevice.UsePortPrefixInName = reader.ReadContentAsBoolean();
                                            break;
                                        case "use_section_as_name":
                                            newDevice.UseSectionAsName = reader.ReadContentAsBoolean();
                                            break;
                                        case "serial_num_padding":
                                            newDevice.SerialPaddingValue = reader.ReadContentAsInt();
                                            break;
                                        case "gpi_output_device_id":
                                            newDevice.GPIOutputDeviceID = reader.ReadString();
                                            break;
                                        case "grouped_ac_codes":
                                            newDevice.UseGroupedACCodes = reader.ReadContentAsBoolean();
                                            break;
                                        case "serialno_is_ipaddress":
                                            newDevice.SerialnoIsIpaddress = reader.ReadContentAsBoolean();
                                            break;
                                        case "device_attrib":
                                            {
                                                reader.ReadStartElement("name");
                                                string namestr = reader.ReadString();
                                                reader.ReadEndElement();

                                                reader.ReadStartElement("value");
                                                string valuestr = reader.ReadString();
                                                reader.ReadEndElement();

                                                // Dictionary.Add throws if this device already has
                                                // an attribute with the same name, which turns a
                                                // repeated name into a parse error for the whole
                                                // template.
                                                newDevice.DeviceAttribList.Add(namestr, valuestr);
                                                break;
                                            }
                                        default:
                                            // In a do-while, continue jumps to the !reader.EOF
                                            // test and skips the ReadEndElement after the switch;
                                            // that is needed here because an empty unknown element
                                            // has no end tag, and ReadStartElement has already
                                            // moved past it.
                                            if (emptyElement)
                                                continue;
                                            // For an unknown element with content, Skip moves over
                                            // each child subtree until the reader reaches the
                                            // element's own end tag, which the ReadEndElement
                                            // after the switch then consumes.
                                            while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
                                                reader.Skip();
                                            break;
                                    }
                                    // Each case leaves the reader on the property's end tag, and
                                    // this call consumes it, so the next pass of the loop sees the
                                    // next sibling property or the device's end tag.
                                    reader.ReadEndElement();
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                // Only the device's own end tag finishes the device; end tags of
                                // other elements are stepped over with Read.
                                if (reader.Name == "device")
                                {
                                    // Keyed by DeviceID; a later device with the same ID replaces
                                    // the earlier one in the table, while the static list below
                                    // keeps both.
                                    _statusDevicesTable[newDevice.DeviceID] = newDevice;

                                    //end of status device element
                                    if (newDevice.Type == PortDeviceType.UMD)
                                    {
                                        // UMD devices marked as associated with a screen device
                                        // still go into the table but are left out of
                                        // umdDeviceList.
                                        if (!newDevice.IsAssociatedWithScreenDevice)
                                            umdDeviceList.Add(newDevice);
                                    }
                                    else if (newDevice.Type == PortDeviceType.PARALLEL_4211)
                                        parallelInterfaceList.Add(newDevice);
                                    else
                                        otherDevicesList.Add(newDevice);

                                    Trace.Write("StatusDevice: Added display ID: " + newDevice.DeviceID + "  Protocol: " + newDevice.ProtocolName + "  Uses TCP/IP? " + newDevice.Port.UseTCPIP);

                                    // Consumes the device end tag so the outer while sees the next
                                    // sibling's name; the break then leaves the property loop.
                                    reader.ReadEndElement();
                                    break;
                                }
                                else
                                    reader.Read();
                            }
                            else
                                reader.Read();
                        }
                        while (!reader.EOF);
                        #endregion
                    }

					// On success the file is closed here; on failure the catch block closes it. OK
					// is also returned when the template lists no device elements after the
					// version.
					reader.Close();

					return LoadDefinitionResult.OK;
				}

				return LoadDefinitionResult.FILE_MISSING;
			}
			catch (Exception e)
			{
                // The reader's line number helps locate the element that failed; "?" appears when
                // the exception occurred before the reader was created.
                MessageBox.Show("Problem encountered while reading definition file: " + templateFile + "\nLine #: " + ((reader != null) ? reader.LineNumber.ToString() : "?") + "\nException: " + e.Message,
                                "Device definition XML parse error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                Trace.WriteException(e);

				// close the file if its open
				if (reader != null)
					reader.Close();
			}

			// Reached only after the catch block has run, because both non-error paths return
			// earlier.
			return LoadDefinitionResult.PARSE_ERROR;
		}

		/// <summary>
		/// Returns the device name without the section section display if any.  e.g. for 8043::Section 1, returns 8043  
		/// </summary>
		/// <param name="displayUnitName">Native device name string</param>
		/// <returns></returns>
		public static string GetScreenDeviceName(string displayUnitName)
		{
			// Cuts at the first "::", so "Display A::Section 2" gives "Display A". A name with no
			// "::", or one that starts with it (index 0), is returned whole, and a null name
			// throws NullReferenceException.
			int loc = displayUnitName.IndexOf("::");
			if (loc > 0)
				return displayUnitName.Substring(0, loc);
			else
				return displayUnitName;
		}

		#endregion
	};
}
