/*
 * Builds the byte messages exchanged with TSI interface units, such as session and console
 * registration, configuration uploads of resource devices, names, interconnects, status devices,
 * GPI outputs, tally areas and port definitions, and date/time commands. Each public builder
 * starts from an empty byte array, appends an ASCII command code and its fields through ArrayOps,
 * and most finish with AddETX so the message ends in a 0x03 byte. Most builders skip read-only
 * entries unless Config.TransmitReadOnlyEntries is set, and return an empty array in that case.
 * Exceptions are logged through Trace.WriteException instead of being thrown, so a caller may
 * receive an empty or partly built array. The class keeps no state between calls beyond constants
 * and the prefix table.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;

namespace TallyConsoleApplication.Communication
{
	/// <summary>
	/// An instance holds only the outputNamespacePrefix table, and every other value is a constant,
	/// so one instance can build any number of messages in any order.
	/// </summary>
	internal class TSIProtocol
	{
		// Tally Protocol Strings
		const byte ETX = 3;     // \x03
		/// <summary>
		/// The *_PREFIX constants index outputNamespacePrefix; UMD_PREFIX (1), for example, selects
		/// "UMD~". Reordering either the constants or the array changes which prefix each builder
		/// writes.
		/// </summary>
		const int GPI_PREFIX = 0;
		const int UMD_PREFIX = 1;
		const int RCP_PREFIX = 2;
		const int TXI_PREFIX = 3;
		/// <summary>
		/// The properties version is written as "02" in ConsoleCapability, through {0:d2}, and as a
		/// single "2" after "PRR" in UpdatePropertiesRouter.
		/// </summary>
		const int PROPERTIES_MESSAGE_VER = 2;
		/// <summary>
		/// These values are bit flags that IOPropertiesInfo combines. IO_PROP_REENTRY is also used
		/// as a shift count in UpdatePropertiesRouter, where 1 &lt;&lt; 2 gives 4.
		/// </summary>
		const int IO_PROP_NONE = 0;
		const int IO_PROP_REDIRECT = 1;
		const int IO_PROP_REENTRY = 2;
		const int IO_PROP_RESERVED = 4;
		/// <summary>
		/// This caps each interconnect message in UpdateInterconnect. Once the running size would
		/// reach 320, the remaining values spill into further messages.
		/// </summary>
		const int MAX_MESSAGE_LENGTH = 320;
		const int NULL_CHAR_LENGTH = 1;
		/// <summary>
		/// When Config.AddStatusDevicePrefix is set, one of these is prepended to a status device
		/// name: "UMD~" for display units and static variables, "GPI~" or "RCP~" for 4211-form
		/// outputs, and "TXI~" for 4212 and virtual GPI definitions.
		/// </summary>
		string[] outputNamespacePrefix = new string[] {"GPI~", "UMD~", "RCP~", "TXI~"};

		/// <summary>
		/// Flag set whose numeric value UpdatePropertiesIO writes as a single decimal digit after
		/// "PRI" or "PRO". CONTAINS_BOTH is 1 | 2 = 3.
		/// </summary>
		private enum IOPropertiesInfo
		{
			NONE						= IO_PROP_NONE,
			CONTAINS_REDIRECT			= IO_PROP_REDIRECT,
			CONTAINS_REENTRY			= IO_PROP_REENTRY,
			CONTAINS_BOTH				= IO_PROP_REDIRECT | IO_PROP_REENTRY,
			RESERVED					= IO_PROP_RESERVED,
		}

		public TSIProtocol()
		{

		}

		/// <summary>
		/// Terminates a message by replacing the caller's array with a copy one byte longer whose
		/// last byte is ETX, so {0x5A, 0x51} becomes {0x5A, 0x51, 0x03}. The ref parameter is
		/// needed because an array cannot grow in place.
		/// </summary>
		public static void AddETX(ref byte[] s)
		{
			byte[] word = new byte[s.Length + 1];
			s.CopyTo(word, 0);

			word[s.Length] = ETX;

			s = word;
		}

		/// <summary>
		/// Appends the session ID as unpadded decimal text, so 42 adds "42". It builds into a fresh
		/// array and reassigns through ref, the same way AddETX does.
		/// </summary>
		private void AddSessionID(ref byte[] s, int sessionID)
		{
			byte[] word = new byte[0];

			ArrayOps.ByteAppend(ref word, s);
			ArrayOps.ByteAppend(ref word, sessionID.ToString());

			s = word;
		}

		/// <summary>
		/// Build a PING request.
		/// </summary>
		/// <returns></returns>
		public byte[] Ping()
		{
			// Encoding.Default only affects non-ASCII characters, and this literal is plain ASCII,
			// so the bytes are the same on any platform.
			byte[] s = System.Text.Encoding.Default.GetBytes("ZPING1".ToCharArray());

			AddETX(ref s);

			return s;
		}

		/// <summary>
		/// Build a Starter data configuration string.
		/// </summary>
		/// <returns></returns>
		public byte[] StartUpload(string cmdData)
		{
            // An empty array, not null, is returned when open/close messages are disabled in
            // Config or cmdData is empty. Callers therefore see a zero-length result rather than a
            // bare ETX.
            byte[] s = new byte[0];
		    if (Config.ConfigOpenCloseMsgs && !string.IsNullOrEmpty(cmdData))
		    {
		        s = System.Text.Encoding.Default.GetBytes(cmdData.ToCharArray());
                AddETX(ref s);
		        Trace.Write("Start Upload: Sending ZCFG:START");
            }

			return s;
		}

		/// <summary>
		/// Build an End of Data notification string.
		/// </summary>
		/// <returns></returns>
		public byte[] StopUpload(string cmdData)
		{
            // Uses the same gating as StartUpload. The caller supplies the whole command text, and
            // only the ETX is added here.
            byte[] s = new byte[0];
            if (Config.ConfigOpenCloseMsgs && !string.IsNullOrEmpty(cmdData))
            {
                s = System.Text.Encoding.Default.GetBytes(cmdData.ToCharArray());
                AddETX(ref s);
                Trace.Write("End Upload: Sending ZCFG:END");
            }

			return s;
		}

		/// <summary>
		/// Build a Register string for a specified session ID.
		/// </summary>
		/// <param name="sessionID">Session Identifier</param>
		/// <returns></returns>
		public byte[] RegisterID(int sessionID)
		{
			// Example: sessionID 42 yields "ZZREG142" followed by ETX. The ID is unpadded decimal,
			// so the message length varies with it.
			byte[] s = System.Text.Encoding.Default.GetBytes( ("ZZREG1" + sessionID.ToString()).ToCharArray() );

			AddETX(ref s);

			return s;
		}

		/// <summary>
		/// Build a Unregister string for a specified session ID.
		/// </summary>
		/// <param name="sessionID">Session Identifier</param>
		/// <returns></returns>
		public byte[] UnRegisterID(int sessionID)
		{
			// Mirrors RegisterID, with "0" in place of "1" after "ZZREG", so session 42 gives
			// "ZZREG042".
			byte[] s = System.Text.Encoding.Default.GetBytes( ("ZZREG0" + sessionID.ToString()).ToCharArray() );

			AddETX(ref s);

			return s;
		}

		/// <summary>
		/// Build a Console Register string.
		/// </summary>
		/// <returns></returns>
		public byte[] RegisterConsole()
		{
			// The console registration pair differs only in the final digit: "1" registers and "0"
			// unregisters.
			byte[] s = System.Text.Encoding.Default.GetBytes("ZCONSOL1");

			AddETX(ref s);

			return s;
		}

		/// <summary>
		/// Build a Console Unregister string.
		/// </summary>
		/// <returns></returns>
		public byte[] UnRegisterConsole()
		{
			byte[] s = System.Text.Encoding.Default.GetBytes("ZCONSOL0");

			AddETX(ref s);

			return s;
		}

		/// <summary>
		/// Packs the console value into hex nibbles after "ZCONV:2" and the two-digit properties
		/// version. With console = 3, the nibbles taken from bits 0-3, 4-7, 8-11 and 16-19 are 3,
		/// 0, 0 and 0, giving "ZCONV:202;3000" plus ETX. Each {n:x} field is one lowercase hex
		/// digit because it is masked to 0-15.
		/// </summary>
		public byte[] ConsoleCapability()
		{
			byte[] s = new byte[0];
			uint console = 3;

			ArrayOps.ByteAppend(ref s, string.Format("ZCONV:2{0:d2};{1:x}{2:x}{3:x}{4:x}", PROPERTIES_MESSAGE_VER,
				console & 0xF, ((console >> 4) & 0xF), ((console >> 8) & 0xF), ((console >> 16) & 0xF)));
			AddETX(ref s);
			return s;
		}

		/// <summary>
		/// Build a priority request string.
		/// </summary>
		/// <param name="umd"></param>
		/// <returns></returns>
		public byte[] GetStatusRequest(UMDDevice umd)
		{
			byte[] s = new byte[0];

			// GenerateDisplayUnitPreamble returns "" when the port or TSI system is missing or it
			// logs an error. In that case the message is "ZSRQ", an empty ByteAppendSZ field and
			// ETX.
			ArrayOps.ByteAppendSZ(ref s, string.Format("ZSRQ{0}", GenerateDisplayUnitPreamble(umd, umd.Section)));
			AddETX(ref s);

			return s;
		}

		/// <summary>
		/// Appends a "DR" resource device definition to s without ETX, so that UpdateResourceDevice
		/// can terminate it. The layout is interface ID and hex port index, an address block chosen
		/// by the port mode, legacy device index and input/output counts, device name, then a
		/// settings string. Nothing is appended for a read-only port without the config override or
		/// for a port with no resource info. Exceptions are logged here and leave s partly built.
		/// </summary>
		public void BuildResourceDeviceRequest(ref byte[] s, string deviceName, PortDevice port, int maxInputs, int maxOutputs)
		{
			// These stay false except in the two-IP branch below. For serial, secondary-COM and
			// device-address ports, the settings field is therefore always port.CommSettings.
			bool ip1HasPort = false;
			bool ip2HasPort = false;

			try
			{
				if ((!port.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					ResourceDeviceTemplate.ResourceDeviceInfo resource = port.GetResourceDeviceInfo();
					if (resource != null)
					{
                        int portIndex;
					    if (resource.Port.UseComm && (port.PrimaryCOMPort != null))
					    {
					        // The number is taken from after the first three characters of the
					        // port name, so "COM3" gives "3" and index 2 into
					        // TSCTables.PortIndexList. A name that does not convert makes
					        // Convert.ToInt32 throw, and the catch logs it.
					        portIndex = Convert.ToInt32(port.PrimaryCOMPort.Substring(3)) - 1;
					    }
					    else
					    {
					        portIndex = 0;
					    }
                        // InterfaceNumber is a 1-based string, so "1" maps to InterfaceIDList[0].
                        // An interface number of "0" gives index -1, which throws
                        // IndexOutOfRangeException, and the catch logs it.
                        int tsiIndex = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;

						char interfaceID = TSCTables.InterfaceIDList[tsiIndex];

                        // {1:X} writes the port index entry in hex with no padding, so the width
                        // of this field depends on the value.
                        ArrayOps.ByteAppend(ref s, string.Format("DR{0}{1:X}", interfaceID, TSCTables.PortIndexList[portIndex]));

					    string settingsSettings;
                        // For dual-serial ports, the second COM index is written as eight hex
                        // digits followed by "00000000". A missing secondary port is written as
                        // -1, which {0:X8} renders as "FFFFFFFF".
                        if (resource.Port.UseSecondaryComm)
						{
                            if (!string.IsNullOrEmpty(port.SecondaryCOMPort))
                            {
						        int secondPortIndex = Convert.ToInt32(port.SecondaryCOMPort.Substring(3)) - 1;
                                ArrayOps.ByteAppend(ref s, string.Format("{0:X8}", TSCTables.PortIndexList[secondPortIndex]));
                            }
                            else
                            {
                                ArrayOps.ByteAppend(ref s, string.Format("{0:X8}", (-1)));
                            }
                            ArrayOps.ByteAppend(ref s, "00000000");
                        }
						else if (resource.Port.UseDeviceAddress)
						{
                            // In device-address mode, a TCP/IP port sends its first IP in hex and
                            // then the address. A serial port sends the address as eight hex
                            // digits padded with "00000000", so DeviceAddress "26" gives
                            // "0000001A".
                            if (resource.Port.UseTCPIP)
                            {
                                ArrayOps.ByteAppend(ref s, port.GetIPAddress1().Hex);
                                ArrayOps.ByteAppend(ref s, string.Format("{0:X8}", Convert.ToInt32(port.DeviceAddress)));
                            }
                            else
                            {
                                ArrayOps.ByteAppend(ref s, string.Format("{0:X8}", Convert.ToInt32(port.DeviceAddress)));
                                ArrayOps.ByteAppend(ref s, "00000000");
                            }
						}
                        else
						{
                            // This is the only branch that sends both IP addresses. Here HasPort
                            // decides whether port overrides replace the serial settings field
                            // below.
                            ip1HasPort = port.GetIPAddress1().HasPort();
                            ip2HasPort = port.GetIPAddress2().HasPort();
                            ArrayOps.ByteAppend(ref s, port.GetIPAddress1().Hex);
                            ArrayOps.ByteAppend(ref s, port.GetIPAddress2().Hex);
						}
                        // Example: legacy index 4 with the 2048/2048 limits from
                        // UpdateResourceDevice gives "04800800". X2 and X3 are minimum widths, so
                        // a larger value is written in full rather than truncated.
                        ArrayOps.ByteAppend(ref s, string.Format("{0:X2}{1:X3}{2:X3}", resource.LegacyDeviceIndex, maxInputs, maxOutputs));

						ArrayOps.ByteAppendSZ(ref s, deviceName);

						// Following values indicate 
						// 1)Baud rate 
						// 2)Parity Bit 
						// 3)Data Bits,
						// 4)Stop bits
						// 5)(Protocol)
                        settingsSettings = "";
                        // With no IP ports, the serial settings string is sent unchanged.
                        // Otherwise the field becomes ":primary:secondary", and each part is
                        // filled only when that address has a port and its override flag is set,
                        // so an override on the primary alone with port 5000 gives ":5000:".
                        if (!ip1HasPort && !ip2HasPort)
                            settingsSettings = port.CommSettings;
                        else
                        {
                            settingsSettings += ":";
                            if (port.OverridePrimaryIPPort && ip1HasPort)
                                settingsSettings += port.GetIPAddress1().PortValue;
                            settingsSettings += ":";
                            if (port.OverrideSecondaryIPPort && ip2HasPort)
                                settingsSettings += port.GetIPAddress2().PortValue;
                        }
                        ArrayOps.ByteAppendSZ(ref s, settingsSettings);
                    }
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
		}

		/// <summary>
		/// Passes 2048 as both the maximum input and output count. BuildResourceDeviceRequest logs
		/// its own exceptions, so this catch only covers AddETX and tracing.
		/// </summary>
		public byte[] UpdateResourceDevice(PortDevice portDevice)
		{
			byte[] s = new byte[0];

			try
			{
					BuildResourceDeviceRequest(ref s, portDevice.Name, portDevice, 2048, 2048);
					AddETX(ref s);

					Trace.Write("Sending Resource Device ->");
					Trace.WriteBytes(s);
			}
			catch (Exception ex) { Trace.WriteException(ex); }

			return s;
		}

		/// <summary>
		/// Builds an "SN" (input) or "DN" (output) name message: device name, item name with an
		/// optional "[level]", two-digit hex priority, one hex style field each for style A and B,
		/// short name and long name, then ETX. An empty array means the item was filtered out: it
		/// was read-only, name upload was disabled in Config, or it was a source with neither short
		/// nor long name while Config.SendOnlySrcWithShortLongName is set.
		/// </summary>
		public byte[] UpdateResourceItemName(ResourceItemIO item, ResourceItemType ioType, string deviceName, string level)
		{
			byte[] s = new byte[0];

			try
			{
				if ((!item.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					string blockOut;

					if (ioType == ResourceItemType.INPUT)
					{
						// Inputs of the device named "*_DA" always produce "SN" messages, whatever
						// Config.uploadInputNames says.
						if (deviceName == "*_DA")
						{
							blockOut = "SN";
						}
						else
						{
							if (Config.uploadInputNames)
							{
								blockOut = "SN";
							}
							else
							{
								return s;
							}
						}
					}
					else if (ioType == ResourceItemType.OUTPUT)
					{
						if (Config.uploadOutputNames)
						{
							blockOut = "DN";
						}
						else
						{
							return s;
						}
					}
					else
					{
						// Any other item type throws here; the catch logs it, and the empty array
						// is returned.
						throw new Exception("Unrecognized resource item type");
					}

					// conditionally skip the names if they are empty
					if ((blockOut == "SN") && Config.SendOnlySrcWithShortLongName)
					{
						if (string.IsNullOrEmpty(item.ShortName) && string.IsNullOrEmpty(item.LongName))
						{
							return s;
						}
					}

					ArrayOps.ByteAppend(ref s, blockOut);
					ArrayOps.ByteAppendSZ(ref s, deviceName);

					// Example: item "IN5" with level "V" is written as "IN5[V]". An empty or null
					// level leaves the name unchanged.
					string outputText = item.Name;
					if (!string.IsNullOrEmpty(level))
						outputText += "[" + level + "]";

					ArrayOps.ByteAppendSZ(ref s, outputText);
					// Priority goes through Convert.ToInt32, so priority 12 is written as "0C". A
					// value that cannot convert throws into the catch.
					ArrayOps.ByteAppend(ref s, string.Format("{0:X2}", Convert.ToInt32(item.Priority)));

					// {0:X} on a byte gives one hex digit for styles 0-15 and two digits from 16
					// upward, so each style field is one or two characters wide.
					byte styleAByte = (byte)ResourceItem.GetItemStyle(item.StyleA);
					byte styleBByte = (byte)ResourceItem.GetItemStyle(item.StyleB);
					ArrayOps.ByteAppend(ref s, string.Format("{0:X}", styleAByte));
					ArrayOps.ByteAppend(ref s, string.Format("{0:X}", styleBByte));

					ArrayOps.ByteAppendSZ(ref s, item.ShortName);
					ArrayOps.ByteAppendSZ(ref s, item.LongName);

					AddETX(ref s);

					Trace.Write("Sending Resource Name ->");
					Trace.WriteBytes(s);
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}

		/// <summary>
		/// Update the Interconnect source-destination for the specified Switcher Input.
		/// </summary>
		/// <param name="signal"></param>
		/// <returns>ByteArray</returns>
		public List<byte[]> UpdateInterconnect(Interconnect signal)
		{
			// Returns one "DS" message per chunk of interconnect values. The list is empty when
			// the signal is read-only without the override or an exception was logged. It is null
			// when the origin is on Session.DADeviceName and Tables has no source entry for the IO
			// name.
			List<byte[]> s = new List<byte[]>();
			/*
			DSS [InterconnectOutName] [IndicatorCount] [IndicatorType] [IndicatorDevice] [IndicatorOutput][config]...
			IndicatorDevice (variable length)
			IndicatorOutput (variable length)
			*/
			DynamicTableGridView itemTable;
			int numValues = 0;
            int lineLength = 0;
			try
			{
				if ((!signal.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					string switcherDeviceName = "";
					string levelDesignator = "";
					string IOName = "";
					// Splits signal.OriginName into device, level and IO name. The loop below
					// reuses these ref variables for each value column, which is why the header
					// values are copied into deviceName and outputName first.
					Utils.ReadSwitcherRouterName(signal.OriginName, ref switcherDeviceName, ref levelDesignator, ref IOName);

					DynamicTableGridView interconnectTable = frmTallySystem.GetGridView(GridType.SIGNALS);
					DynamicTableGridView sourceTable = frmTallySystem.GetGridView(GridType.SOURCE);

					// For a signal whose origin device is Session.DADeviceName, values are counted
					// on its referenced source row in the source grid; any other signal is counted
					// on its own row in the signals grid. Such a signal with no referencedSource
					// keeps numValues at 0.
					if (switcherDeviceName == Session.DADeviceName)
					{
						if (signal.referencedSource != null)
							numValues = sourceTable.GetValueCount(signal.referencedSource.UniqueID);
					}
					else
						numValues = interconnectTable.GetValueCount(signal.UniqueID);

					SignalUsageType	usageType = SignalUsageType.SIGNAL_NORMAL;
					string deviceName = switcherDeviceName;
					string outputName = IOName;
					
					if ((levelDesignator != null) && (levelDesignator != ""))
						outputName += "[" + levelDesignator + "]";

					// tableKey must belong to the grid chosen as itemTable. The
					// Session.DADeviceName case reads the source grid by the source's PrimaryKey,
					// and other signals read the signals grid by the signal's PrimaryKey.
					string tableKey;
					if (switcherDeviceName == Session.DADeviceName)
					{
						Source source = Tables.GetSourceEntry(IOName);
						if (source == null)
							return null;

						itemTable = sourceTable;
						tableKey = source.PrimaryKey;
					}
					else
					{
						itemTable = interconnectTable;
						tableKey = signal.PrimaryKey;
					}

					int	totalValuesSent   = 0;
					int	valuesSent        = 0;
					int valueColIdx = 0;
					string signalName = String.Empty;

                    // Estimates the fixed header: "DS", the signal name, four characters for the
                    // usage and three-digit count field, the device and output names, and three
                    // more bytes. For signal "CAM1", device "SW" and output "IN5[V]", this is
                    // 2+4+4+2+6+3 = 21.
                    lineLength += "DS".Length + signal.Name.Length + 4 + deviceName.Length + outputName.Length+3;
					// Each pass builds one message, starting at valueColIdx. The loop stops when
					// every counted value has been sent or the dynamic columns run out.
					while ((totalValuesSent < numValues) && (valueColIdx < itemTable.DynamicColumnCount))
					{
						byte[] block = new byte[0];
						byte[] interconnect = new byte[0];

						// check for column overflow
						for (int colIdx = valueColIdx; colIdx < itemTable.DynamicColumnCount; colIdx++)
						{
							string colName = (string)itemTable.Columns[itemTable.DynamicColumnIndex + colIdx].Name;
							DynamicColumnInfo dci = itemTable.FindDynamicColumnName(colName);
							object value = itemTable.GetValue(tableKey, dci.Name);
							// Only non-empty cells count as values. Each one adds the column
							// target's device name and the cell text, with "[level]" taken from
							// that target, as two ByteAppendSZ fields.
							if (value != null && value.ToString() != "")
							{
								byte[] interconnectTemp = new byte[0];

								string propValueSrc = value.ToString();
								Utils.ReadSwitcherRouterName(dci.Target, ref switcherDeviceName, ref levelDesignator, ref IOName);
								if (!string.IsNullOrEmpty(levelDesignator))
									propValueSrc += "[" + levelDesignator + "]";

								ArrayOps.ByteAppendSZ(ref interconnectTemp, switcherDeviceName);
								ArrayOps.ByteAppendSZ(ref interconnectTemp, propValueSrc);

                                // If this value would bring the header, the values so far and
                                // three more bytes to 320 or more, its column is recorded in
                                // valueColIdx and the value starts the next message. Example: a
                                // header of 21, 280 bytes of values and a 20-byte value give 324,
                                // so that value moves on.
                                if ((lineLength + interconnect.Length + interconnectTemp.Length + 3) >= MAX_MESSAGE_LENGTH)
								{
									valueColIdx = colIdx;
									break;
								}

								ArrayOps.ByteAppend(ref interconnect, interconnectTemp);

								valuesSent++;
							}
						}

						ArrayOps.ByteAppend(ref block, "DS");

					    // The first message uses the signal name unchanged. Later chunks append
					    // "_1", "_2" and so on from the list count, so "CAM1" is followed by
					    // "CAM1_1".
					    if (s.Count == 0)
					        signalName = signal.Name;
					    else
					        signalName = signal.Name + "_" + s.Count;

                        ArrayOps.ByteAppendSZ(ref block, signalName);
						// valuesSent counts only the values in this chunk and is written as three
						// hex digits. It is added to totalValuesSent and reset after each message.
						ArrayOps.ByteAppend(ref block, string.Format("{0}{1:X3}", (int)usageType, valuesSent));
						ArrayOps.ByteAppendSZ(ref block, deviceName);
						ArrayOps.ByteAppendSZ(ref block, outputName);
						ArrayOps.ByteAppend(ref block, interconnect);
						AddETX(ref block);

						Trace.Write("Sending Interconnect ->");
					    Trace.WriteBytes(block);
                        s.Add(block);

						totalValuesSent += valuesSent;
						valuesSent = 0;
					}

                    // Edge case where you need to send
                    // at least one message with the defn so it clears out the interconnect
			 	    if (numValues <= 0)
				    {
                        // This message always uses the plain signal name, because when numValues
                        // is 0 the while loop above builds nothing and the list is still empty.
                        byte[] block = new byte[0];
                        ArrayOps.ByteAppend(ref block, "DS");
                        ArrayOps.ByteAppendSZ(ref block, signal.Name);
                        ArrayOps.ByteAppend(ref block, string.Format("{0}{1:X3}", (int)usageType, 0));
                        ArrayOps.ByteAppendSZ(ref block, deviceName);
                        ArrayOps.ByteAppendSZ(ref block, outputName);
                        ArrayOps.ByteAppend(ref block, new byte[0]);
                        AddETX(ref block);

                        Trace.Write("Sending Interconnect ->");
                        Trace.WriteBytes(block);
                        s.Add(block);
    
                        totalValuesSent += valuesSent;
                    }
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}
		/// <summary>
		/// Update the switcher-output control for the specified destination.
		/// </summary>
		/// <param name="dest"></param>
		/// <returns>ByteArray</returns>
		public byte[] UpdateResourceOutputControl(Destination dest)
		{
			byte[] s = new byte[0];

			try
			{
				if ((!dest.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					// The message is built for a destination whose text contains "*_DA" or that
					// has a control style name. A destination without a control style name is sent
					// only when Config.uploadDestinationDef is set.
					if (dest.ToString().Contains("*_DA") || (dest.ControlStyleName != null) || ((dest.ControlStyleName == null) && Config.uploadDestinationDef))
					{
						ArrayOps.ByteAppend(ref s, "OC");

						string deviceName = "";
						string outputName = "";
						string levelDesignator = "";
						// DeviceOutput is split the same way as interconnect origins. Device "SW",
						// output "OUT2" and level "A" give the fields "SW" and "OUT2[A]", followed
						// by the raw expression.
						Utils.ReadSwitcherRouterName(dest.DeviceOutput, ref deviceName, ref levelDesignator, ref outputName);
						if ((levelDesignator != null) && (levelDesignator != ""))
							outputName += "[" + levelDesignator + "]";

						ArrayOps.ByteAppendSZ(ref s, deviceName);
						ArrayOps.ByteAppendSZ(ref s, outputName);
						ArrayOps.ByteAppendSZ(ref s, dest.RawExpression);
						AddETX(ref s);

						Trace.Write("Sending Resource Output Control ->");
						Trace.WriteBytes(s);
					}
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}

			return s;
		}

		/// <summary>
		/// Returns the addressing text for a display unit: interface ID, hex port index, the unit's
		/// serial number on the TSI, and a section part. It returns "" when displayUnit is null,
		/// its UMD port or TSI system is missing, the interface number is below 1, or an exception
		/// is logged.
		/// </summary>
		private string GenerateDisplayUnitPreamble(UMDDevice displayUnit, int section)
		{
			string s = "";
			
			try
			{
				if (displayUnit != null)
				{
					PortDevice port = PortDeviceList.GetPortDevice(displayUnit.PortName, PortDeviceType.UMD);
					if ((port != null) && (port.TSISystem != null))
					{
						StatusDeviceTemplate.StatusDeviceInfo statusInfo = port.GetStatusDeviceInfo();
						int tsiNumber = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;

						if (tsiNumber >= 0)
						{
							char interfaceID = TSCTables.InterfaceIDList[tsiNumber];
							int portIndex;
						    // Without a COM port, the port index defaults to 1 here, whereas the
						    // resource and direct-display builders default to 0.
						    if (port.PortUsage.UseComm && (port.PrimaryCOMPort != null))
						        portIndex = Convert.ToInt32(port.PrimaryCOMPort.Substring(3)) - 1;
						    else
						        portIndex = 1;

						    s += string.Format("{0}{1:X}", interfaceID, TSCTables.PortIndexList[portIndex]);
							s += displayUnit.SerialNumberOnTSI;
							// Devices whose legacy index is 22 or 13 always get section "1"; all
							// others get displayUnit.SectionString.
							if ((statusInfo.LegacyDeviceIndex == 22) || (statusInfo.LegacyDeviceIndex == 13))
								s += "1";
							else
								s += displayUnit.SectionString;
						}
					}
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}

			return s;
		}

		/// <summary>
		/// Writes the command code and then the preamble as one ByteAppendSZ field, so the "SD",
		/// "SC" and "SA" display-unit messages share the same addressing prefix.
		/// </summary>
		private void DisplayUnitPreamble(ref byte[] s, string command, UMDDevice displayUnit, int section)
		{
			ArrayOps.ByteAppend(ref s, command);
			ArrayOps.ByteAppendSZ(ref s, GenerateDisplayUnitPreamble(displayUnit, section));
		}

		/// <summary>
		/// Update the Switch Count of the specified display unit.
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public byte[] UpdateDisplayUnit(UMDDevice displayUnit, bool removeDevice, bool sendAsScreenDevice)
		{
			string statusDeviceName;
			byte[] s = new byte[0];

			try
			{
				// Builds an "SD" display-unit definition: preamble, a one-character TSI device
				// index, section start and width as two hex digits each, and the device name with
				// an optional "UMD~" prefix. For an index of 36 or more, the index follows as two
				// hex digits. removeDevice sends width 00, so start 2 and width 16 give "0210", or
				// "0200" on removal.
				if ((!displayUnit.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					PortDevice port = PortDeviceList.GetPortDevice(displayUnit.PortName, PortDeviceType.UMD);
					int tsiNumber = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;
			
					if (tsiNumber >= 0)
					{
						// The cast expects port.deviceInfo to hold status device info. A null
						// value reaches the explicit exception below, and the catch logs it.
						StatusDeviceTemplate.StatusDeviceInfo statusInfo = (StatusDeviceTemplate.StatusDeviceInfo) port.deviceInfo;

						if (statusInfo != null)
						{
							if (!sendAsScreenDevice)
							{
								// When the unit is not sent as a screen device, screen-device info
								// is replaced by the table entry keyed by its DynamicDisplayID.
								// The device ID and TSI index then come from that entry.
								if (statusInfo.IsScreenDevice == true)
									statusInfo = (StatusDeviceTemplate.StatusDeviceInfo) frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[(object) statusInfo.DynamicDisplayID];
							}

							if (statusInfo.LegacyDeviceIndex != 13)
								DisplayUnitPreamble(ref s, "SD", displayUnit, displayUnit.Section);
							else
								DisplayUnitPreamble(ref s, "SD", displayUnit, 1);
						
                            byte TSIIndex;
                            // Packs the TSI device index into one character: 0-9 become '0'-'9'
                            // and 10-35 become 'A'-'Z', so 12 gives 'C'. An index of 36 or more
                            // becomes '/', and the real index is appended after the name as two
                            // hex digits, so 40 gives '/' and then "28".
                            if (statusInfo.TSIDeviceIndex < 10)
							    TSIIndex = (byte)('0' + statusInfo.TSIDeviceIndex);
						    else if (statusInfo.TSIDeviceIndex < 36)
							    TSIIndex = (byte)('A' + (statusInfo.TSIDeviceIndex - 10));
						    else
						    {
						        TSIIndex = (byte) '/';
						    }

						    ArrayOps.ByteAppend(ref s, TSIIndex);
							ArrayOps.ByteAppend(ref s, string.Format("{0:X2}{1:X2}", displayUnit.SectionStart, (removeDevice == true) ? 0 : displayUnit.SectionWidth));
							// A screen device is sent under the unit's own name. Otherwise
							// FormatStatusDeviceNameOnTSI derives the name from the status device
							// ID.
							if (sendAsScreenDevice)
								statusDeviceName = displayUnit.Name;
							else
							{
								statusDeviceName = displayUnit.FormatStatusDeviceNameOnTSI(statusInfo.DeviceID);
							}

							ArrayOps.ByteAppendSZ(ref s, (Config.AddStatusDevicePrefix ? outputNamespacePrefix[UMD_PREFIX] : "") + statusDeviceName);
                            if (TSIIndex == '/')
                            {
                                ArrayOps.ByteAppend(ref s, string.Format("{0:X2}", statusInfo.TSIDeviceIndex));
                            }
                            AddETX(ref s);

							Trace.Write("Sending Display Unit [section " + displayUnit.Section + "] ->");
							Trace.WriteBytes(s);
						}
						else
							throw new Exception("Exception! Status Device ID is null ");
					}
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}

			return s;

		}

		/// <summary>
		/// Update the Switch Count of the specified display unit with an IP address for the TSI to connect to.
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public byte[] UpdateDisplayUnitIP(UMDDevice displayUnit, bool removeDevice, IPAddress ip, bool sendAsScreenDevice)
		{
			string statusDeviceName;
			byte[] s = new byte[0];

			try
			{
				if ((!displayUnit.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					PortDevice port = PortDeviceList.GetPortDevice(displayUnit.PortName, PortDeviceType.UMD);
					int tsiNumber = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;
			
					if (tsiNumber >= 0)
					{
						// Unlike UpdateDisplayUnit, the preamble always uses displayUnit.Section
						// and is written before the status info is read.
						DisplayUnitPreamble(ref s, "SD", displayUnit, displayUnit.Section);

						StatusDeviceTemplate.StatusDeviceInfo statusInfo = (StatusDeviceTemplate.StatusDeviceInfo) port.deviceInfo;

						if (statusInfo != null)
						{
							if (!sendAsScreenDevice)
							{
								if (statusInfo.IsScreenDevice == true)
									statusInfo = (StatusDeviceTemplate.StatusDeviceInfo) frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[(object) statusInfo.DynamicDisplayID];
                            }

                            byte TSIIndex;
                            if (statusInfo.TSIDeviceIndex < 10)
							    TSIIndex = (byte)('0' + statusInfo.TSIDeviceIndex);
						    else if (statusInfo.TSIDeviceIndex < 36)
							    TSIIndex = (byte)('A' + (statusInfo.TSIDeviceIndex - 10));
						    else
						    {
						        TSIIndex = (byte) '/';
						    }
						    ArrayOps.ByteAppend(ref s, TSIIndex);
							ArrayOps.ByteAppend(ref s, string.Format("{0:X2}{1:X2}", displayUnit.SectionStart, (removeDevice == true) ? 0 : displayUnit.SectionWidth));
							// The IP's hex form follows the section fields directly, with no
							// separator.
							ArrayOps.ByteAppend(ref s, ip.Hex);
							
							// add port only if its different than the default.
                            if (ip.HasPort())
                            {
                                // Without a port override, ":" and the port in hex are added only
                                // when the IP has a port that differs from the port's default
                                // network port; an address using the default port gets no suffix.
                                // With the override, any non-empty port value is added.
                                if (!port.OverridePrimaryIPPort)
                                {
                                    if (!string.IsNullOrEmpty(ip.PortValue))
                                    {
                                        if (port.PortUsage.DefaultPrimaryNetworkPort.ToString() != ip.PortValue)
                                            ArrayOps.ByteAppend(ref s, ":" + ip.PortValueHex);
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(ip.PortValue))
                                    {
                                        ArrayOps.ByteAppend(ref s, ":" + ip.PortValueHex);
                                    }
                                }
                            }

                            if (sendAsScreenDevice)
								statusDeviceName = displayUnit.Name;
							else
							{
								statusDeviceName = displayUnit.FormatStatusDeviceNameOnTSI(statusInfo.DeviceID);
							}

							ArrayOps.ByteAppendSZ(ref s, (Config.AddStatusDevicePrefix ? outputNamespacePrefix[UMD_PREFIX] : "") + statusDeviceName);
                            if (TSIIndex == '/')
                            {
                                ArrayOps.ByteAppend(ref s, string.Format("{0:X2}", statusInfo.TSIDeviceIndex));
                            }
                            AddETX(ref s);

							Trace.Write("Sending Display Unit (w/IP) [section " + displayUnit.Section + "] ->");
							Trace.WriteBytes(s);
						}
					}
				}
			}
			catch (Exception ex) 
			{
				Trace.WriteException(ex);
			}

			return s;

		}

		/// <summary>
		/// Builds an "SC" control message for a display unit: preamble, the unit's raw expression,
		/// then anchor and edit positions as four hex digits each, so anchor 5 and edit 12 give
		/// "0005000C". Here screen-device info is always replaced by its table entry, since there
		/// is no sendAsScreenDevice option.
		/// </summary>
		public byte[] UpdateDisplayUnitDeviceControl(UMDDevice displayUnit, StatusDeviceControlSelection statusSelection)
		{
			byte[] s = new byte[0];

			try
			{
				if ((!displayUnit.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					PortDevice port = PortDeviceList.GetPortDevice(displayUnit.PortName, PortDeviceType.UMD);
					int tsiNumber = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;
			
					if (tsiNumber >= 0)
					{
						StatusDeviceTemplate.StatusDeviceInfo statusInfo = (StatusDeviceTemplate.StatusDeviceInfo) port.deviceInfo;

						if (statusInfo != null)
						{
							if (statusInfo.IsScreenDevice == true)
								statusInfo = (StatusDeviceTemplate.StatusDeviceInfo) frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[(object) statusInfo.DynamicDisplayID];

							if (statusInfo.LegacyDeviceIndex != 13)
								DisplayUnitPreamble(ref s, "SC", displayUnit, displayUnit.Section);
							else
								DisplayUnitPreamble(ref s, "SC", displayUnit, 1);
						
							ArrayOps.ByteAppendSZ(ref s, displayUnit.RawExpression);
							ArrayOps.ByteAppend(ref s, string.Format("{0:X4}{1:X4}", statusSelection.AnchorPosition, statusSelection.EditPosition));
							AddETX(ref s);

							Trace.Write("Sending Display Unit Control [section " + displayUnit.Section + "] ->");
							Trace.WriteBytes(s);
						}
					}
				}
			}
			catch (Exception ex) { Trace.WriteException(ex); }

			return s;

		}

		/// <summary>
		/// Builds an "SA" attribute message whose attribute field is fixed. The format always
		/// produces "000 0 0 0 ", which is two zero hex digits, then zeros separated by spaces, and
		/// an empty last item.
		/// </summary>
		public byte[] UpdateDisplayUnitDeviceAttribute(UMDDevice displayUnit)
		{
			byte[] s = new byte[0];

			try
			{
				if ((!displayUnit.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					PortDevice port = PortDeviceList.GetPortDevice(displayUnit.PortName, PortDeviceType.UMD);
					int tsiNumber = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;
			
					if (tsiNumber >= 0)
					{
						StatusDeviceTemplate.StatusDeviceInfo statusInfo = (StatusDeviceTemplate.StatusDeviceInfo) port.deviceInfo;

						if (statusInfo != null)
						{
							if (statusInfo.IsScreenDevice == true)
								statusInfo = (StatusDeviceTemplate.StatusDeviceInfo) frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[(object) statusInfo.DynamicDisplayID];

							if (statusInfo.LegacyDeviceIndex != 13)
								DisplayUnitPreamble(ref s, "SA", displayUnit, displayUnit.Section);
							else
								DisplayUnitPreamble(ref s, "SA", displayUnit, 1);
						
							ArrayOps.ByteAppendSZ(ref s, string.Format("{0:X2}{1} {2} {3} {4} {5}", 0, 0, 0, 0, 0, ""));
							AddETX(ref s);

							Trace.Write("Sending Display Unit Attribute [section " + displayUnit.Section + "] ->");
							Trace.WriteBytes(s);
						}
					}
				}
			}
			catch (Exception ex) { Trace.WriteException(ex); }

			return s;
		}

		/// <summary>
		/// Appends the parallel-device addressing used by 4211-form outputs: command, interface ID,
		/// hex port index, then a three-digit hex address relative to the port's GPI base. Base
		/// 768, device address 776 and output address 3 give 11, written as "00B". A missing COM
		/// port uses index 0, and errors are logged and leave s partly built.
		/// </summary>
		private void GPIOutputPreamble(ref byte[] s, string command, StatusIndicatorOutputs statusOutput, ParallelInterfaceDevice device)
		{
			try
			{
				int tsiNumber = Convert.ToInt32(device.Port.TSISystem.InterfaceNumber) - 1;
			
				if (tsiNumber >= 0)
				{
					char interfaceID = TSCTables.InterfaceIDList[tsiNumber];
					int portIndex;
				    if (device.Port.PrimaryCOMPort != null)
				        portIndex = Convert.ToInt32(device.Port.PrimaryCOMPort.Substring(3)) - 1;
				    else
				        portIndex = 0;
                    int portBase = Convert.ToInt32(device.Port.GPIBaseAddress);
					int deviceAddress = Convert.ToInt32(device.Address);
					int statusAddress = Convert.ToInt32(statusOutput.Address);
					
					
					ArrayOps.ByteAppend(ref s, string.Format("{0}{1}{2:X}", command, interfaceID, TSCTables.PortIndexList[portIndex]));
					ArrayOps.ByteAppendSZ(ref s, string.Format("{0:X3}", deviceAddress - portBase + statusAddress));
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
		}

		/// <summary>
		/// Builds an "SD" definition for one GPI output or RCP LED. Nothing is built unless the
		/// output, device, port, TSI system and address mapper are all present and the output
		/// passes the read-only check. The base index character encodes the TSI index as in
		/// UpdateDisplayUnit, with '/' and a two-hex-digit index after the name for 36 or more.
		/// </summary>
		public byte[] UpdateGPIOutput(StatusIndicatorOutputs statusOutput, bool removeDevice, ParallelInterfaceDevice device, PortAddressMapper startPortAddress)
		{
			byte[] s = new byte[0];

			char interfaceID;
			char deviceType = 'S';
			// numberOfEntries is never changed, so its two-digit field is always "00".
			int numberOfEntries = 0;
			byte baseIndex;
			int tsiDiviceIndex = -1;

			try
			{
				if ((statusOutput != null) && ((!statusOutput.ReadOnly) || (Config.TransmitReadOnlyEntries)) &&
					(device != null) && (device.Port != null) && (device.Port.TSISystem != null) && (startPortAddress != null))
				{
					int tsiNumber = Convert.ToInt32(device.Port.TSISystem.InterfaceNumber) - 1;

					if (tsiNumber >= 0)
					{
						// 4211 uses a GPI device, 4212 uses a Virtual GPI device whend the def is uploaded
                        if ((device.Port.Type == PortDeviceType.ROUTER) || 
							(device.Port.Type == PortDeviceType.NONE) ||
							(device.Port.Type == PortDeviceType.RCP))
						{
							// Router, NONE and RCP ports take the index from resource device info;
							// every other port type takes it from status device info.
							ResourceDeviceTemplate.ResourceDeviceInfo resource = device.Port.GetResourceDeviceInfo();
							tsiDiviceIndex = resource.TSIDeviceIndex;
						}
						else
						{
							StatusDeviceTemplate.StatusDeviceInfo status = device.Port.GetStatusDeviceInfo();
							tsiDiviceIndex = status.TSIDeviceIndex;
						}

                        // Use ID A-Z for values <= 35, else use a number
					    if (tsiDiviceIndex < 10)
						    baseIndex = (byte) ('0' + tsiDiviceIndex);
					    else if (tsiDiviceIndex < 36)
						    baseIndex = (byte)('A' + (tsiDiviceIndex - 10));
					    else
						    baseIndex = (byte) '/';

						// 4211, RCP and virtual serial GPI devices use GPIOutputPreamble
						// addressing and the "RCP~" or "GPI~" prefix. All other devices use the
						// four-digit 4212 address form with the "TXI~" prefix.
						if ((device.DeviceType == ParallelInterfaceDeviceType.PARALLEL_4211) ||
							(device.DeviceType == ParallelInterfaceDeviceType.RCP) ||
							(device.Port.Type == PortDeviceType.VIRTUAL_GPI_SERIAL))
						{
							GPIOutputPreamble(ref s, "SD", statusOutput, device);
							ArrayOps.ByteAppend(ref s, baseIndex);
							ArrayOps.ByteAppendSZ(ref s, string.Format("{0:X2}{1:X2}{2}", numberOfEntries, (removeDevice == true) ? 0 :  Convert.ToInt32(statusOutput.Size), 
								((Config.AddStatusDevicePrefix) ? (device.DeviceType == ParallelInterfaceDeviceType.RCP ? outputNamespacePrefix[RCP_PREFIX] : outputNamespacePrefix[GPI_PREFIX]) : "") + statusOutput.Name));
						}
						else
						{
							// New in the WF, there is a new 4212 GPI device.
							interfaceID = TSCTables.InterfaceIDList[tsiNumber];
							// portBase comes from the mapper for this TSI and primary port, so the
							// written address is relative: device 20 plus output 3 minus base 16
							// gives 7, written as "0007".
							int portBase = startPortAddress.GetBaseAddress(device.Port.TSIName, device.Port.PrimaryPortIdx);
							int deviceAddress = Convert.ToInt32(device.Address);
							int statusAddress = Convert.ToInt32(statusOutput.Address);

							ArrayOps.ByteAppendSZ(ref s, string.Format("SD{0}0{1}{2:X4}", interfaceID, deviceType, 
								(deviceAddress - portBase + statusAddress)));
							
							// get base index
							StatusDeviceTemplate.StatusDeviceInfo statusInfo = device.Port.GetStatusDeviceInfo();
							// In the 4212 form, the base index is replaced by the one from the
							// matching GPI output device entry, using its TCP index for TCP
							// devices. Without a GPIOutputDeviceID, the earlier index is kept and
							// a trace line is written.
							if (!string.IsNullOrEmpty(statusInfo.GPIOutputDeviceID))
							{
								statusInfo = frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceInfoByGPIOutDevID(statusInfo.GPIOutputDeviceID);
								tsiDiviceIndex = (device.IsTCP == true) ? statusInfo.TCPDeviceIndex : statusInfo.TSIDeviceIndex;
							    if (tsiDiviceIndex < 10)
							        baseIndex = (byte)('0' + tsiDiviceIndex);
                                else if (tsiDiviceIndex < 36)
							        baseIndex = (byte)('A' + (tsiDiviceIndex - 10));
							    else
							        baseIndex = (byte) '/';
							}
							else
								Trace.Write("No corresponding GPI Output Device ID was found for status device " + device.PortName + ". Check StatusDevice.dev file.");

							ArrayOps.ByteAppend(ref s, baseIndex);
							ArrayOps.ByteAppendSZ(ref s, string.Format("{0:X2}{1:X2}{2}", numberOfEntries, (removeDevice == true) ? 0 : Convert.ToInt32(statusOutput.Size), 
								((Config.AddStatusDevicePrefix) ? outputNamespacePrefix[TXI_PREFIX] : "") + statusOutput.Name));
						}

						if (baseIndex == '/')
						{
							ArrayOps.ByteAppend(ref s, string.Format("{0:X2}", tsiDiviceIndex));
						}

						AddETX(ref s);

						Trace.Write("Sending GPI Output/RCP LED define ->");
						Trace.WriteBytes(s);
					}
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}

		/// <summary>
		/// Builds an "SC" control message that carries the output's raw expression, with the same
		/// guards as UpdateGPIOutput. 4212 and virtual TCP/IP GPI devices use "SC", the interface,
		/// "0S" and a four-hex-digit relative address, then "00000000". Other devices use
		/// GPIOutputPreamble and a trailing 65535 pair, which {0:X2} writes in full as "FFFFFFFF".
		/// </summary>
		public byte[] UpdateGPIOutputControl(StatusIndicatorOutputs statusOutput, ParallelInterfaceDevice device, PortAddressMapper startPortAddress)
		{
			byte[] s = new byte[0];

			char interfaceID;
			char deviceType = 'S';

			try
			{
				if ((statusOutput != null) && ((!statusOutput.ReadOnly) || (Config.TransmitReadOnlyEntries)) &&
					(device != null) && (device.Port != null) && (device.Port.TSISystem != null) && (startPortAddress != null))
				{
					int tsiNumber = Convert.ToInt32(device.Port.TSISystem.InterfaceNumber) - 1;

					if (tsiNumber >= 0)
					{
						if ((device.DeviceType == ParallelInterfaceDeviceType.PARALLEL_4212) ||
							(device.Port.Type == PortDeviceType.VIRTUAL_GPI_TCPIP))
						{
							// New in the WF, there is a new 4212 GPI device.
							interfaceID = TSCTables.InterfaceIDList[tsiNumber];
							int portBase = startPortAddress.GetBaseAddress(device.Port.TSIName, device.Port.PrimaryPortIdx);
							int deviceAddress = Convert.ToInt32(device.Address);
							int statusAddress = Convert.ToInt32(statusOutput.Address);

							ArrayOps.ByteAppendSZ(ref s, string.Format("SC{0}0{1}{2:X4}", interfaceID, deviceType, 
								(deviceAddress - portBase + statusAddress)));
							ArrayOps.ByteAppendSZ(ref s, statusOutput.RawExpression);

							ArrayOps.ByteAppend(ref s, string.Format("{0:X4}{1:X4}", 0, 0));
						}
						else
						{
							GPIOutputPreamble(ref s, "SC", statusOutput, device);
							ArrayOps.ByteAppendSZ(ref s, statusOutput.RawExpression);
							ArrayOps.ByteAppend(ref s, string.Format("{0:X2}{1:X2}", 65535, 65535));
						}

						AddETX(ref s);

						Trace.Write("Sending GPI Out control ->");
						Trace.WriteBytes(s);
					}
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}

			return s;
		}

		// See "In1944_StatusDevices_4212_Tally_Protocol_Change_v3.doc"
		public byte[] UpdateParallel4212Device(ParallelInterfaceDevice device, PortAddressMapper startPortAddress)
		{
			byte[] s = new byte[0];
            // Builds the "SD" definition of a 4212 parallel device: "SD", interface ID, "0R", the
            // address relative to the mapper base in four hex digits, the base index, then "00",
            // the size in two hex digits, the device IP in hex and the name with an optional
            // "TXI~" prefix. TCP devices take the base index from the status info's TCP index.
            const char deviceType = 'R';
			char interfaceID;
			try
			{
                if ((!device.ReadOnly) || (Config.TransmitReadOnlyEntries))
                {
                    byte baseIndex;
                    PortDevice port = device.Port;
                    int portBase = startPortAddress.GetBaseAddress(port.TSIName, port.PrimaryPortIdx);
                    int deviceAddress = Convert.ToInt32(device.Address);
                    int tsiNumber = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;
                    if (tsiNumber >= 0)
                    {
                        StatusDeviceTemplate.StatusDeviceInfo status = port.GetStatusDeviceInfo();
                        int tsiDiviceIndex = (device.IsTCP) ? status.TCPDeviceIndex : status.TSIDeviceIndex;

                        // Use ID A-Z for values <= 35, else use a number
                        if (tsiDiviceIndex < 10)
                            baseIndex = (byte)('0' + tsiDiviceIndex);
                        else if (tsiDiviceIndex < 36)
                            baseIndex = (byte)('A' + (tsiDiviceIndex - 10));
                        else
                        {
                            baseIndex = (byte)'/';
                        }

                        interfaceID = TSCTables.InterfaceIDList[tsiNumber];
                        // Example: device address 40 and base 32 give "0008". This device-level
                        // address has no per-output offset, unlike the GPI output messages.
                        ArrayOps.ByteAppendSZ(ref s, string.Format("SD{0}0{1}{2:X4}", interfaceID, deviceType, (deviceAddress - portBase)));

                        IPAddress ip = new IPAddress(device.ParallelIPAddress);

                        ArrayOps.ByteAppend(ref s, baseIndex);
                        ArrayOps.ByteAppendSZ(ref s, string.Format("00{0:X2}{1}{2}", Convert.ToInt32(device.Size), ip.Hex, ((Config.AddStatusDevicePrefix) ? outputNamespacePrefix[TXI_PREFIX] : "") + device.Name));
                        if (baseIndex == '/')
                        {
                            ArrayOps.ByteAppend(ref s, string.Format("{0:X2}", tsiDiviceIndex));
                        }
                        AddETX(ref s);
                    }

                    Trace.Write("Sending 4212 device definition ->");
                    Trace.WriteBytes(s);
                }
			}
			catch (Exception ex) { Trace.WriteException(ex); }

			return s;
		}

		/// <summary>
		/// Builds a virtual GPI device definition. The port index is fixed at 1 and the device
		/// letter is 'a' + deviceIdx, so deviceIdx 0 and 2 give 'a' and 'c'. The size field is
		/// always "01", and the TCP index is never used.
		/// </summary>
		public byte[] UpdateVirtualGPIDevice(ParallelInterfaceDevice device, int deviceIdx, PortAddressMapper startPortAddress)
		{
			byte[] s = new byte[0];

			try
			{
                if ((!device.ReadOnly) || (Config.TransmitReadOnlyEntries))
                {
                    char interfaceID;
                    byte baseIndex;
                    PortDevice port = device.Port;
                    int portBase = startPortAddress.GetBaseAddress(port.TSIName, port.PrimaryPortIdx);
                    int deviceAddress = Convert.ToInt32(device.Address);
                    int tsiNumber = Convert.ToInt32(port.TSISystem.InterfaceNumber) - 1;
                    if (tsiNumber >= 0)
                    {
                        StatusDeviceTemplate.StatusDeviceInfo status = port.GetStatusDeviceInfo();
                        int tsiDiviceIndex = status.TSIDeviceIndex;

                        // Use ID A-Z for values <= 35, else use a number
                        if (tsiDiviceIndex < 10)
                            baseIndex = (byte)('0' + tsiDiviceIndex);
                        else if (tsiDiviceIndex < 36)
                            baseIndex = (byte)('A' + (tsiDiviceIndex - 10));
                        else
                        {
                            baseIndex = (byte)'/';
                        }

                        interfaceID = TSCTables.InterfaceIDList[tsiNumber];

                        // In old protocol, the 1st port device was '3' and subsequent devices were 'a', 'b', 'c', ..
                        int portIndex = 1;

                        ArrayOps.ByteAppendSZ(ref s, string.Format("SD{0}{1:X}{2}{3:X4}", interfaceID, TSCTables.PortIndexList[portIndex], (char)('a' + deviceIdx), (deviceAddress - portBase)));

                        IPAddress ip = new IPAddress(device.ParallelIPAddress);

                        ArrayOps.ByteAppend(ref s, baseIndex);
                        ArrayOps.ByteAppendSZ(ref s, string.Format("00{0:X2}{1}{2}", 1, ip.Hex, ((Config.AddStatusDevicePrefix) ? outputNamespacePrefix[TXI_PREFIX] : "") + device.Name));
                        if (baseIndex == '/')
                            ArrayOps.ByteAppend(ref s, string.Format("{0:X2}", status.TSIDeviceIndex));
                        AddETX(ref s);
                    }

                    Trace.Write("Sending Virtual GPI device definition ->");
                    Trace.WriteBytes(s);
                }
			}
			catch (Exception ex) { Trace.WriteException(ex); }

			return s;
		}

		/// <summary>
		/// Builds "DG" address maps, one per TSI in virtualMap.TSIMap, concatenated in a single
		/// array; each section ends with its own ByteAppendSZ(null) field and ETX. Each entry is
		/// the decimal port key converted to unpadded hex, then its base address in four hex
		/// digits, so key "2" with address 768 gives "20300". TSI names missing from TSISystemList
		/// are skipped, and a null or empty map gives an empty array.
		/// </summary>
		public byte[] UpdateParallelPortAddresses(PortAddressMapper virtualMap)
		{
			int tsiNumber = 0;
			char interfaceID;
			byte[] s = new byte[0];
			try
			{
				if ((virtualMap != null) && (virtualMap.TSIMap.Count > 0))
				{
					IDictionaryEnumerator tsiEnum = virtualMap.TSIMap.GetEnumerator();

					while (tsiEnum.MoveNext())
					{
						TSISystem tsiSystem = TSISystemList.GetTSISystem((string)tsiEnum.Key);
						if (tsiSystem != null)
						{
							tsiNumber = Convert.ToInt32(tsiSystem.InterfaceNumber) - 1;
							interfaceID = TSCTables.InterfaceIDList[tsiNumber];
							ArrayOps.ByteAppend(ref s, string.Format("DG{0}", interfaceID));

							Hashtable addressTable = (Hashtable)tsiEnum.Value;
							IDictionaryEnumerator addressEnum = addressTable.GetEnumerator();
							// Entries follow Hashtable enumeration order, which is not sorted by
							// key.
							while (addressEnum.MoveNext())
							{
								ArrayOps.ByteAppend(ref s, string.Format("{0:X}{1:X4}", Convert.ToInt32((string)addressEnum.Key), (int)addressEnum.Value));
							}
							ArrayOps.ByteAppendSZ(ref s, null);

							AddETX(ref s);
						}
					}

					Trace.Write("Sending parallel interface address ->");
					Trace.WriteBytes(s);
				}
			}
			catch (Exception ex) { Trace.WriteException(ex); }

			return s;
		}

		/// <summary>
		/// Builds a "VS" static-variable message: variable name, value, then one field made of the
		/// interface ID, 'S' and the device name with an optional "UMD~" prefix, followed by the
		/// display-unit preamble. Screen devices are replaced by their table entry first. The
		/// result is empty for a read-only unit without the override, a missing port or TSI system,
		/// null status info, or a logged exception.
		/// </summary>
		private byte[] BuildStaticVariableRequest(UMDDevice umd, string variableName, string value)
		{
			char deviceType = 'S';
			byte[] s = new byte[0];

			try
			{
				if (((!umd.ReadOnly) || (Config.TransmitReadOnlyEntries)) && (umd.Port != null) && (umd.Port.TSISystem != null))
				{
					int tsiNumber = Convert.ToInt32(umd.Port.TSISystem.InterfaceNumber) - 1;
					char interfaceID = TSCTables.InterfaceIDList[tsiNumber];

					ArrayOps.ByteAppend(ref s, "VS");
					ArrayOps.ByteAppendSZ(ref s, variableName);
					ArrayOps.ByteAppendSZ(ref s, value); // expr
					
					StatusDeviceTemplate.StatusDeviceInfo statusInfo = (StatusDeviceTemplate.StatusDeviceInfo) umd.Port.deviceInfo;

					if (statusInfo != null)
					{
						if (statusInfo.IsScreenDevice == true)
							statusInfo = (StatusDeviceTemplate.StatusDeviceInfo) frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()[(object) statusInfo.DynamicDisplayID];

						string statusDeviceName = umd.FormatStatusDeviceNameOnTSI(statusInfo.DeviceID);

						ArrayOps.ByteAppendSZ(ref s, string.Format("{0}{1}{2}", interfaceID, deviceType, ((Config.AddStatusDevicePrefix) ? outputNamespacePrefix[UMD_PREFIX] : "") + statusDeviceName));
						ArrayOps.ByteAppendSZ(ref s, GenerateDisplayUnitPreamble(umd, umd.Section));

						AddETX(ref s);
					}
				}
			}
			catch (Exception ex) { Trace.WriteException(ex);}

			return s;
		}

		/// <summary>
		/// Update the Status Device Override for this unit
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public byte[] UpdateStatusDeviceOverride(UMDDevice umd)
		{
			// The override text is sent as the static variable named "__TEXT", through the same
			// builder as any other static variable.
			byte[] s = BuildStaticVariableRequest(umd, "__TEXT", umd.ControlOverride);

			Trace.Write("Sending Status Device __TEXT override ->");
			Trace.WriteBytes(s);

			return s;

		}

		/// <summary>
		/// Update the Status Device Static Variable for this unit
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public byte[] UpdateStatusDeviceStaticVariable(UMDDevice umd, string variableName, string value)
		{
			// Only adds tracing around BuildStaticVariableRequest, so an empty result is traced as
			// well.
			byte[] s = BuildStaticVariableRequest(umd, variableName, value);

			Trace.Write("Sending Status Device Static Variable ->");
			Trace.WriteBytes(s);

			return s;

		}

		/// <summary>
		/// Clear the Destination for the specified destination key.
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public byte[] ClearTallyDestination(Destination dest, TallyTypeIndex tallyTypeIndex)
		{
			// Builds a "DS" message that clears a destination: its name, then the usage digit
			// followed by "000" with an empty device name, then an empty attribute field. Program
			// tally maps to SIGNAL_ONAIR, preset to SIGNAL_NEXTAIR, and any other index to
			// SIGNAL_NORMAL.
			byte[] s = new byte[0];

			try
			{
				if ((!dest.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					ArrayOps.ByteAppend(ref s, "DS");
					ArrayOps.ByteAppendSZ(ref s, dest.Name);
					SignalUsageType	usageType = SignalUsageType.SIGNAL_NORMAL;
					if (tallyTypeIndex == TallyTypeIndex.PROGRAM_IDX)
					{
						usageType = SignalUsageType.SIGNAL_ONAIR;
					}
					else if (tallyTypeIndex == TallyTypeIndex.PRESET_IDX)
					{
						usageType = SignalUsageType.SIGNAL_NEXTAIR;
					}

					ArrayOps.ByteAppendSZ(ref s, string.Format("{0}000{1}", (int)usageType,""));
					ArrayOps.ByteAppendSZ(ref s, "");
					AddETX(ref s);

					Trace.Write("Sending Clear Tally Destination ->");
					Trace.WriteBytes(s);
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}

			return s;
		}

		/// <summary>
		/// Update the Tally Destination for the specified Switcher device and input.
		/// </summary>
		/// <param name="switcher"></param>
		/// <param name="input"></param>
		/// <returns>ByteArray</returns>
		public byte[] UpdateTallyDestination(Destination dest, string signalName, TallyTypeIndex tallyTypeIndex)
		{
			// Builds a "DS" tally destination for signalName, with the usage type chosen as in
			// ClearTallyDestination. Unlike most builders, "DS" and the name are appended before
			// the read-only check.
			byte[] s = new byte[0];

			try
			{
				ArrayOps.ByteAppend(ref s, "DS");
				ArrayOps.ByteAppendSZ(ref s, signalName);
				SignalUsageType	usageType = SignalUsageType.SIGNAL_NORMAL;
				if (tallyTypeIndex == TallyTypeIndex.PROGRAM_IDX)
				{
					usageType = SignalUsageType.SIGNAL_ONAIR;
				}
				else if (tallyTypeIndex == TallyTypeIndex.PRESET_IDX)
				{
					usageType = SignalUsageType.SIGNAL_NEXTAIR;
				}

				// Null dest will remove device definition from the unit.
				if (dest != null)
				{
					if ((!dest.ReadOnly) || (Config.TransmitReadOnlyEntries))
					{
						// Ref doc for info on how the DSS sz field is built
						IOSpec signalSpec = new IOSpec(dest.DeviceOutput);
						// Example: IO "OUT2" with level "A" gives "OUT2[A]". It is written after a
						// field made of the usage digit, "000" and the resource device.
						string formattedAttributes = signalSpec.IO;
						if (!string.IsNullOrEmpty(signalSpec.Level))
							formattedAttributes += "[" + signalSpec.Level + "]";

						ArrayOps.ByteAppendSZ(ref s, string.Format("{0}000{1}", (int)usageType, signalSpec.ResourceDevice));
						ArrayOps.ByteAppendSZ(ref s, formattedAttributes);
						// A skipped read-only destination yields an empty array.
						AddETX(ref s);
					}
					else
					{
						// A read-only destination discards the "DS" and name already appended, so
						// the caller receives an empty array.
						s = new byte[0];
					}
				}
				else
				{
					// These are the same empty fields that ClearTallyDestination sends, with the
					// name taken from signalName.
					ArrayOps.ByteAppendSZ(ref s, string.Format("{0}000{1}", (int)usageType,""));
					ArrayOps.ByteAppendSZ(ref s, "");
					AddETX(ref s);
				}

				Trace.Write("Sending Tally Destination ->");
				Trace.WriteBytes(s);
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}

			return s;

		}

		/// <summary>
		/// Update the Tally Destinations for the specified Switcher device and input.
		/// </summary>
		/// <param name="switcher"></param>
		/// <param name="input"></param>
		/// <returns>ByteArray</returns>
		public byte[] UpdateTallyArea(TSISystem tsiSystem, int tallyAreaIdx, int tallyTypeIdx, TallyArea tallyArea, bool clearFlag)
		{
			// Builds a "TA" tally area message: interface ID, then area index, tally type and
			// destination count as two lowercase hex digits each, then each non-null destination's
			// DeviceOutput. tallyTypeIdx is 1-based for the _entryTable lookup. clearFlag sends
			// type 00 with no destinations; without a tally area and without clearFlag, or for a
			// read-only entry without the override, nothing is built.
			byte[] s = new byte[0];
			List<Destination> destList = null;

			try
			{
				if (tallyArea != null)
				{
					TallyAreaEntry entry = tallyArea._entryTable[tallyTypeIdx - 1];
					if ((!entry.ReadOnly) || (Config.TransmitReadOnlyEntries))
					{
						if (clearFlag)
						{
							destList = new List<Destination>();
							tallyTypeIdx = 0;
						}
						else
							destList = entry._destinationList;
					}
				}
				else
				{
					if (clearFlag)
					{
						destList = new List<Destination>();
						tallyTypeIdx = 0;
					}
				}

				if (destList != null)
				{
					int tsiNumber = Convert.ToInt32(tsiSystem.InterfaceNumber) - 1;
					
					if (tsiNumber >= 0)
					{
						char interfaceID = TSCTables.InterfaceIDList[tsiNumber];
						int destCount = 0;

						// Nulls are skipped both when counting and when writing, so the count
						// matches the number of DeviceOutput fields. Area 5, type 2 and three
						// destinations give "TA", the ID, and "050203".
						foreach (Destination dest in destList)
						{
							if (dest != null)
								destCount++;
						}

						ArrayOps.ByteAppend(ref s, string.Format("TA{0}{1:x2}{2:x2}{3:x2}", interfaceID, tallyAreaIdx, tallyTypeIdx, destCount));
						foreach (Destination dest in destList)
						{
							if (dest != null)
								ArrayOps.ByteAppendSZ(ref s, dest.DeviceOutput);
						}

						AddETX(ref s);

						Trace.Write("Sending Tally Area ->");
						Trace.WriteBytes(s);
					}
				}
			}
			catch (Exception ex) { Trace.WriteException(ex); }

			return s;

		}


		/// <summary>
		/// Builds a "VC" message from the global variable's name and expression, subject to the
		/// read-only rule.
		/// </summary>
		public byte[] UpdateGlobalExpressions(GlobalExpression variable)
		{
			byte[] s = new byte[0];

			try
			{
				if ((!variable.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					ArrayOps.ByteAppend(ref s, "VC");
					ArrayOps.ByteAppendSZ(ref s, variable.Name);
					ArrayOps.ByteAppendSZ(ref s, variable.Expression);
					AddETX(ref s);

					Trace.Write("Sending Variable Control ->");
					Trace.WriteBytes(s);
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}

		/// <summary>
		/// Builds a "PRR" router properties message: version digit, delete flag, router name, then
		/// five single digits. These are 3 and 4 when enabled (0 and 0 otherwise), then 1 or 0 for
		/// create-all-inputs, create-all-outputs and non-volatile crosspoints. Enabled, not
		/// deleting, with every option on gives "PRR20", the name, and "34111".
		/// </summary>
		public byte[] UpdatePropertiesRouter(PortDevice routerPort, bool delete, bool enable, bool createsAllInputs, bool createsAllOutputs, bool NonVolatileXpt)
		{

			byte[] s = new byte[0];
			try
			{
				if ((!routerPort.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					ArrayOps.ByteAppend(ref s, string.Format("PRR{0}{1}", PROPERTIES_MESSAGE_VER, delete ? "1" : "0"));//Tells TSI to delete the device or not
					ArrayOps.ByteAppendSZ(ref s, routerPort.Name);
					ArrayOps.ByteAppend(ref s, string.Format("{0}{1}{2}{3}{4}", 
						enable ? 3 : 0, //RDR_DEVICE
						enable ? (1<<IO_PROP_REENTRY) : 0, //RDR_DEVICE
						createsAllInputs ? 1 : 0, // Have to match numeric value of bitfield
						createsAllOutputs ? 1 : 0, // Have to match numeric value of bitfield
						NonVolatileXpt ? 1 : 0 /* Have to match numeric value of bitfield. 
						                        * Need to keep this at the end so that it doesn't disturb the FSMP code, which starts the parsing off the last character after the timestamps 
						                        */
						));
					AddETX(ref s);

					Trace.Write("Sending Properties (Router) ->");
					Trace.WriteBytes(s);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteException(ex);
			}
			return s;
		}

		/// <summary>
		/// Builds a "PRI" (input) or "PRO" (output) properties message: the property mask digit and
		/// delete flag, device name, item name with an optional "[level]", short and long names,
		/// then the redirect style, reentry style and input type as digits.
		/// </summary>
		public byte[] UpdatePropertiesIO(ResourceItemIO item, ResourceItemType ioType, string deviceName, string level, bool delete)
		{
			byte[] s = new byte[0];
		
			try
			{
				if ((!item.ReadOnly) || (Config.TransmitReadOnlyEntries))
				{
					// prevent a possible error scenario by unsetting redirection modification flag..
					RedirectItemStyle propRedirect = ResourceItem.GetRedirectStyle(item.RedirectStyle);
					RedirectItemStyle redirectStyle;
					RedirectItemStyle reentryStyle;

					int ioPropMask = (int)IOPropertiesInfo.NONE;

					// The item's redirect style is split into two fields: SHORT_NAME sets only the
					// redirect style, LONG_NAME only the reentry style, NONE or UNKNOWN sets
					// neither, and any other value sets both. LONG_NAME, for example, is sent as
					// NONE followed by LONG_NAME.
					if ((propRedirect == RedirectItemStyle.NONE) || (propRedirect == RedirectItemStyle.UNKNOWN))
					{
						redirectStyle = RedirectItemStyle.NONE;
						reentryStyle = RedirectItemStyle.NONE;
					}
					else if (propRedirect == RedirectItemStyle.SHORT_NAME)
					{
						redirectStyle = RedirectItemStyle.SHORT_NAME;
						reentryStyle = RedirectItemStyle.NONE;
					}
					else if (propRedirect == RedirectItemStyle.LONG_NAME)
					{
						redirectStyle = RedirectItemStyle.NONE;
						reentryStyle = RedirectItemStyle.LONG_NAME;
					}
					else
					{
						redirectStyle = RedirectItemStyle.SHORT_NAME;
						reentryStyle = RedirectItemStyle.LONG_NAME;
					}

					// The mask records what changed. Bit 1 marks a modified redirect for any item
					// and bit 2 a modified reentry for inputs only, so an input with both modified
					// and delete false writes "30".
					if (item.RedirectModified == true)
						ioPropMask |= (int) IOPropertiesInfo.CONTAINS_REDIRECT;

					if (item.IOType == ResourceItemType.INPUT)
					{
						if (item.ReentryModified == true)
							ioPropMask |= (int) IOPropertiesInfo.CONTAINS_REENTRY;
							
						ArrayOps.ByteAppend(ref s, "PRI");
					}
					else
					{
                        ArrayOps.ByteAppend(ref s, "PRO");
					}

					ArrayOps.ByteAppend(ref s, string.Format("{0}{1}", ioPropMask, delete ? "1" : "0")); //Tells TSI to delete the device or not. 1 = delete, 0 = update
					ArrayOps.ByteAppendSZ(ref s, deviceName);

					string outputText = item.Name;
					if (!string.IsNullOrEmpty(level))
						outputText += "[" + level + "]";
					ArrayOps.ByteAppendSZ(ref s, outputText);

					ArrayOps.ByteAppendSZ(ref s, item.ShortName);
					ArrayOps.ByteAppendSZ(ref s, item.LongName);

					int inputType = 0;

					// Input type is 1 only for reentry inputs and 0 otherwise, which includes
					// every output.
					if (ResourceItem.GetInputType(item.InputType) == ItemInputType.REENTRY)
						inputType = 1;

					// make sure redirect and reentry styles are properly combined.. i.e. if a redirect style is none, but reentry has a long name,
					// the redirect should have a long name set to full correspondence..
					ArrayOps.ByteAppend(ref s, string.Format("{0}{1}{2}", 
						(int) redirectStyle, // Have to match numeric value of bitfield
						(int) reentryStyle, // Have to match numeric value of bitfield
						inputType // Have to match numeric value of bitfield
						));

					AddETX(ref s);

					Trace.Write("Sending Properties (Inputs) ->");
					Trace.WriteBytes(s);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteException(ex);
			}

			return s;
		}

		// PD Command
		public byte[] UpdatePortDefinition(PortDevice pd, int portIndex)
		{
			// Builds a "PD" port definition as tagged fields, with each tag and its value written
			// as separate ByteAppendSZ fields. IP, serial and port tags are numbered by how many
			// of that kind come before them, so a port using only the secondary TCP/IP address
			// still labels it "IP1".
			byte[] s = new byte[0];
			try
			{
				int tsiNumber = Convert.ToInt32(pd.TSISystem.InterfaceNumber) - 1;
				if (tsiNumber >= 0)
				{
					char interfaceID = TSCTables.InterfaceIDList[tsiNumber];
					// The port index is looked up in InterfaceIDList, the same table used for the
					// interface ID, so port index 0 gives the same character as interface number
					// 1.
					char iPortID = TSCTables.InterfaceIDList[portIndex]; //In WF, the index specified is the array index of the ports (even though the name is a number)

					ArrayOps.ByteAppend(ref s, "PD");

					// Interface and Port IDs
					ArrayOps.ByteAppendSZ(ref s, string.Format("{0}{1}{2}", interfaceID, iPortID, pd.Name));

					int addrVar = 0;
					// Add up to two IP addresses.
					if (pd.PortUsage.UseTCPIP)
					{
						addrVar++;
						ArrayOps.ByteAppendSZ(ref s, "IP" + addrVar.ToString());
						ArrayOps.ByteAppendSZ(ref s, pd.GetIPAddress1().Hex);
					}
					if (pd.PortUsage.UseSecondaryTCPIP)
					{
						addrVar++;
						ArrayOps.ByteAppendSZ(ref s, "IP" + addrVar.ToString());
						ArrayOps.ByteAppendSZ(ref s, pd.GetIPAddress2().Hex);
					}

                    int serialVar = 0;
                    if (pd.PortUsage.UseComm)
                    {
                        serialVar++;
                        //Add serial settings
                        string primaryComm = pd.PrimaryCOMPort.Substring(3);
                        ArrayOps.ByteAppendSZ(ref s, "SP" + serialVar.ToString());
                        // Example: COM4 at 9600 baud with parity "None", 8 data bits and 1 stop
                        // bit gives "49600N81", since only the first character of Parity is sent.
                        // The secondary serial entry reuses the same baud, parity and bit
                        // settings.
                        ArrayOps.ByteAppendSZ(ref s, string.Format("{0}{1}{2}{3}{4}", primaryComm, pd.BaudRate, pd.Parity[0], pd.DataBits, pd.StopBits));
                    }

					if (pd.PortUsage.UseSecondaryComm)
					{
						serialVar++;
						//Add second serial settings
						string secondaryComm = pd.SecondaryCOMPort.Substring(3);
						ArrayOps.ByteAppendSZ(ref s, "SP" + serialVar.ToString());
						ArrayOps.ByteAppendSZ(ref s, string.Format("{0}{1}{2}{3}{4}", secondaryComm, pd.BaudRate, pd.Parity[0], pd.DataBits, pd.StopBits));
					}

					int portVar = 0;
					if (pd.PortUsage.UseTCPIP)
					{
						portVar++;
						// Port numbers follow the same numbering as the IP fields ("PT1", then
						// "PT2") and are sent as their stored text.
						ArrayOps.ByteAppendSZ(ref s, "PT" + portVar.ToString());
						ArrayOps.ByteAppendSZ(ref s, pd.PrimaryIPPort);
					}
					if (pd.PortUsage.UseSecondaryTCPIP)
					{
						portVar++;
						ArrayOps.ByteAppendSZ(ref s, "PT" + portVar.ToString());
						ArrayOps.ByteAppendSZ(ref s, pd.SecondaryIPPort);
					}

					// The protocol and property tags always carry index 0, giving "PR0" and "PC0".
					int protocolVar = 0;
					// Add protocol
					ArrayOps.ByteAppendSZ(ref s, "PR" + protocolVar.ToString());
					ArrayOps.ByteAppendSZ(ref s, pd.Protocol);

					int propertyVar = 0;
					// Add properties
					ArrayOps.ByteAppendSZ(ref s, "PC" + propertyVar.ToString());
					string propStr = "";

					// The port type is reduced to one letter: "R" for routers and switchers, "D"
					// for UMD, "G" for 4211, 4212 and RCP, and "V" for anything else.
					if ((pd.Type == PortDeviceType.ROUTER) || (pd.Type == PortDeviceType.SWITCHER))
						propStr = "R";
					else if (pd.Type == PortDeviceType.UMD)
						propStr = "D";
					else if ((pd.Type == PortDeviceType.PARALLEL_4211) ||
							 (pd.Type == PortDeviceType.PARALLEL_4212) ||
							 (pd.Type == PortDeviceType.RCP))
					{
						propStr = "G";
					}
					else
						propStr = "V";

					ArrayOps.ByteAppendSZ(ref s, propStr);

					AddETX(ref s);
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}

		public byte[] UpdateTCPIP(int interfaceNumber, IPAddress currentIP, IPAddress newIP)
		{
			byte[] s = new byte[0];
			try
			{
				int tsiNumber = interfaceNumber - 1;
				if (tsiNumber >= 0)
				{
					char interfaceID = TSCTables.InterfaceIDList[tsiNumber];

					ArrayOps.ByteAppend(ref s, "DI");
					ArrayOps.ByteAppend(ref s, interfaceID.ToString()); //should print character instead of value

					IPAddress actualCurrentIP;
					IPAddress actualNewIP;
					if (currentIP == null)
						actualCurrentIP = new IPAddress("0.0.0.0");
					else
						actualCurrentIP = currentIP;

					if (newIP == null)
						actualNewIP = new IPAddress("0.0.0.0");
					else
						actualNewIP = newIP;

					ArrayOps.ByteAppend(ref s, string.Format("{0}{1}",actualCurrentIP.Hex, actualNewIP.Hex));

					AddETX(ref s);
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}

		/// <summary>
		/// Builds an "XD" direct-display message: interface ID and hex port index, the unit's
		/// serial number and section as one field, then the text and a 0 byte. text must be a byte
		/// or a string; any other type fails the string cast, and the catch logs it.
		/// </summary>
		public byte[] UpdateDirectDisplay(UMDDevice umd, object text)
		{
			byte[] s = new byte[0];

			try
			{
				int tsiNumber = Convert.ToInt32(umd.Port.TSISystem.InterfaceNumber) - 1;
				
				if (tsiNumber >= 0)
				{
					char interfaceID = TSCTables.InterfaceIDList[tsiNumber];

					int portIndex;
				    if (umd.Port.PortUsage.UseComm && (umd.Port.PrimaryCOMPort != null))
				        portIndex = Convert.ToInt32(umd.Port.PrimaryCOMPort.Substring(3)) - 1;
				    else
				        portIndex = 0;
					ArrayOps.ByteAppend(ref s, "XD");
					ArrayOps.ByteAppend(ref s, string.Format("{0}{1:X}", interfaceID, TSCTables.PortIndexList[portIndex]));
					ArrayOps.ByteAppendSZ(ref s, string.Format("{0}{1}", umd.SerialNumberOnTSI, umd.Section.ToString()));
					if (text is byte)
						ArrayOps.ByteAppend(ref s, (byte)text);
					else
						ArrayOps.ByteAppend(ref s, (string)text);
					ArrayOps.ByteAppend(ref s, (byte)0);
					
				}
				AddETX(ref s);

				Trace.Write("Sending Direct Display Device Message ->");
				Trace.WriteBytes(s);
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}

		/// <summary>
		/// Builds one "DT" device-type message. For each device with a TSI system and a usable
		/// port, it lists the port index in hex and the GPIO device index in four hex digits. With
		/// Config.LegacyGPIDTSpec, the global GPI port list is used and pdList is ignored.
		/// </summary>
		public byte[] UpdateDeviceType(List<PortDevice> pdList)
		{
			int tsiDeviceIndex = -1;
			int devicePortIndex = -1;
			bool noDevices = false;
			byte[] s = new byte[0];
			byte[] devData = new byte[0];

			try
			{
				char interfaceID = ' ';
				List<PortDevice> devices = new List<PortDevice>();

				if (Config.LegacyGPIDTSpec)
				{
					foreach (PortDevice pd in PortDeviceList.gpiPortDeviceList)
					{
						devices.Add(pd);
					}
				}
				else
				{
					if (pdList != null)
					{
						devices = pdList;
					}
				}

				foreach (PortDevice pd in devices)
				{
					if ((pd.TSISystem == null) || (string.IsNullOrEmpty(pd.TSISystem.InterfaceNumber)))
						continue;

					int currentTSINumber = Convert.ToInt32(pd.TSISystem.InterfaceNumber) - 1;
					interfaceID = TSCTables.InterfaceIDList[currentTSINumber];
					
					devicePortIndex = -1;
					// TCP/IP ports use port index 12; serial ports derive it from the COM name, so
					// "COM2" gives 1. Ports with neither are skipped.
					if (pd.PortUsage.UseTCPIP)
						devicePortIndex = 12;
					else if (pd.PortUsage.UseComm)
					{
					    if (pd.PortUsage.UseComm && (pd.PrimaryCOMPort != null))
					        devicePortIndex = Convert.ToInt32(pd.PrimaryCOMPort.Substring(3)) - 1;
					    else
					        devicePortIndex = 0;
					}

					if (devicePortIndex >= 0)
					{
						if (pd.Type == PortDeviceType.RCP)
						{
							// RCP devices read the index from the status device table entry
							// "IMAGE_VIDEO_RCP_COM". 4212 devices read it from the matching entry
							// in Tables.interfaceDevice4212List, using 5 for TCP, and all other
							// devices read it from their own deviceInfo.
							DeviceTemplateInfo info = (DeviceTemplateInfo)frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceTable()["IMAGE_VIDEO_RCP_COM"];
							tsiDeviceIndex = info.GPIODeviceIndex;
						}
						else if (pd.Type == PortDeviceType.PARALLEL_4212)
						{
							foreach (Parallel4212Device inf in Tables.interfaceDevice4212List)
							{
								if (inf.Port == pd)
								{
									if (inf.IsTCP == true)
									{
										tsiDeviceIndex = 5; // TCP Device
									}
									else
									{
										tsiDeviceIndex = pd.deviceInfo.GPIODeviceIndex;
									}
								}
							}
						}
						else
						{
							tsiDeviceIndex = pd.deviceInfo.GPIODeviceIndex;
						}

						// Example: port index 1 and device index 7 give "10007". noDevices becomes
						// true once any entry is written, and the message is built only in that
						// case.
						ArrayOps.ByteAppend(ref devData, string.Format("{0:X}{1:X4}", (int)devicePortIndex, (int)tsiDeviceIndex));
						noDevices = true;
					}
				}

				// The device list is closed with a 0 byte before ETX, and the "DT" header uses the
				// interface ID of the last device processed.
				ArrayOps.ByteAppend(ref devData, (byte)0);

				if (noDevices)
				{
					ArrayOps.ByteAppend(ref s, "DT");
					ArrayOps.ByteAppend(ref s, string.Format("{0}", interfaceID));

					ArrayOps.ByteAppend(ref s, devData);
					AddETX(ref s);

					Trace.Write("Sending Device Type Message ->");
					Trace.WriteBytes(s);
				}
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}

		/// <summary>
		/// "QY" followed by ETX, with no parameters.
		/// </summary>
		public byte[] QueryTSIDate()
		{
			byte[] s = new byte[0];
			try
			{
				ArrayOps.ByteAppend(ref s, "QY");
				AddETX(ref s);

				Trace.Write("Sending Query TSI Date ->");
				Trace.WriteBytes(s);
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}

		/// <summary>
		/// "QT" followed by ETX, with no parameters.
		/// </summary>
		public byte[] QueryTSITime()
		{
			byte[] s = new byte[0];
			try
			{
				ArrayOps.ByteAppend(ref s, "QT");
				AddETX(ref s);

				Trace.Write("Sending Query TSI Time ->");
				Trace.WriteBytes(s);
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}

		/// <summary>
		/// Builds "YS": the mode as unpadded uppercase hex (mode 10 gives "A"), then a four-digit
		/// year, two-digit month and day, and the day of week plus 1, so Sunday is 1 and Saturday
		/// is 7.
		/// </summary>
		public byte[] SetTSIDate(int mode, DateTime date)
		{
			byte[] s = new byte[0];
			try
			{
				ArrayOps.ByteAppend(ref s, "YS");
				ArrayOps.ByteAppend(ref s, mode.ToString("X"));
				ArrayOps.ByteAppend(ref s, string.Format("{0:d4}{1:d2}{2:d2}{3}", date.Year, date.Month, date.Day, (int)(date.DayOfWeek) + 1));
				AddETX(ref s);
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}

			return s;
		}

		/// <summary>
		/// Same "YS" header, with nine spaces standing in for the four-digit year, the two-digit
		/// month and day, and the one-digit weekday.
		/// </summary>
		public byte[] SetTSIDate(int mode)
		{
			byte[] s = new byte[0];
			try
			{
				ArrayOps.ByteAppend(ref s, "YS");
				ArrayOps.ByteAppend(ref s, mode.ToString("X"));
				ArrayOps.ByteAppend(ref s, "         ");
				AddETX(ref s);
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}

		/// <summary>
		/// Builds "TS": the mode in hex, then hours, minutes, seconds and frames as two decimal
		/// digits each, and the frame rate minus one, so 30 fps is sent as "29" and 25 fps as "24".
		/// </summary>
		public byte[] SetTSITime(int mode, int hours, int mins, int secs, int frames, int fps)
		{
			byte[] s = new byte[0];
			try
			{
				ArrayOps.ByteAppend(ref s, "TS");
				ArrayOps.ByteAppend(ref s, mode.ToString("X"));
				ArrayOps.ByteAppend(ref s, string.Format("{0:d2}{1:d2}{2:d2}{3:d2}{4:d2}", hours, mins, secs, frames, fps - 1));
				AddETX(ref s);
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}
		/// <summary>
		/// Eight spaces stand in for the hours, minutes, seconds and frames fields, followed by fps
		/// minus one as in the full form.
		/// </summary>
		public byte[] SetTSITime(int mode, int fps)
		{
			byte[] s = new byte[0];
			try
			{
				ArrayOps.ByteAppend(ref s, "TS");
				ArrayOps.ByteAppend(ref s, mode.ToString("X"));
				ArrayOps.ByteAppend(ref s, string.Format("        {0:d2}",fps - 1));
				AddETX(ref s);
			}
			catch (Exception ex) 
			{ 
				Trace.WriteException(ex);
			}
			return s;
		}
	}
}
