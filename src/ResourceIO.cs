using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;


namespace TallyConsoleApplication
{
	internal class ResourceIO
	{
		#region Public Types

		/// <summary>
		/// Specs are stored boxed, so changing fields on a returned copy leaves the table as it
		/// was. The arrays and hashtables are still shared with it.
		/// </summary>
		public struct ResourceIOSpec
		{
			public int DeviceIndex;
			public string DeviceID;
			public string Name;
			public string Inputs;
			public string Outputs;
			public string ReEntries;
			public string[] InputList;
			public string[] OutputList;
			public string[] ReEntryList;
			public Hashtable InputListLookupTable;
			public Hashtable OutputListLookupTable;
			public Hashtable ReEntryListLookupTable;
		}
		#endregion

		#region Private Members
		static private Hashtable RIOListLookup;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public ResourceIO()
		{
			// The table is static, so creating another instance discards every spec loaded so far.
			RIOListLookup = new Hashtable();
		}

		/// <summary>
		/// Returns the resource spec for the specified resource device
		/// </summary>
		/// <param name="resourceDeviceID">Specified resource device ID</param>
		/// <returns></returns>
        static public ResourceIOSpec GetResourceIOSpec(string resourceDeviceID)
        {
            // The null check is needed because Hashtable.ContainsKey throws on a null key.
            if (!string.IsNullOrEmpty(resourceDeviceID) && RIOListLookup.ContainsKey(resourceDeviceID))
				return (ResourceIOSpec)RIOListLookup[resourceDeviceID];
			// An unknown device yields null lists, which IsValidInputOutputName treats as
			// accepting any name.
			return new ResourceIOSpec();
		}

		/// <summary>
		/// Verifies that the specified input/output is in the list of valid names or matches an indexing pattern
		/// </summary>
		/// <param name="io"></param>
		/// <param name="ioList"></param>
		/// <returns></returns>
		public static bool IsValidIO(string io, ArrayList ioList)
		{
			// Every item must be a string, or ToArray throws InvalidCastException.
			string[] list = (string[])ioList.ToArray(typeof(string));
			return IsValidIO(io, list);
		}

		/// <summary>
		/// Returns true if the specified I/O matches a pattern in the specified list, false otherwise.
		/// </summary>
		static bool MatchNumericPattern(string[] ioList, string io)
		{
			Regex numericRangeExpr = new Regex(@"[a-zA-Z0-9]*[[0-9]+-[0-9]+]$");

			string baseName = "";
			int resourceIndex = -1;
			int endIndex = -1;
			int beginIndex = -1;

			// Walk back over trailing digits, re-parsing the growing suffix each time: "Out12"
			// gives baseName "Out" and index 12. An all-digit name keeps baseName "" and matches
			// only specs with an empty prefix, such as "[1-8]". A name without trailing digits
			// keeps index -1, so no range is checked.
			for (int i = io.Length - 1; i >= 0; i--)
			{
				if (io[i] < '0' || io[i] > '9')
				{
					baseName = io.Substring(0, i + 1);
					break;
				}
				resourceIndex = Convert.ToInt32(io.Substring(i));
			}

			if (resourceIndex >= 0)
			{
				foreach (string spec in ioList)
				{
					if (numericRangeExpr.IsMatch(spec))
					{
						int lBracketIndex = spec.IndexOf("[");
						int dashIndex = spec.IndexOf("-");
						string prefix = spec.Substring(0, lBracketIndex);
						if (prefix == baseName)
						{
							try
							{
								beginIndex = Convert.ToInt32(spec.Substring(lBracketIndex + 1, dashIndex - lBracketIndex - 1));
								// The end bound runs from after the first dash up to the last
								// character, which is taken to be the closing bracket: "Out[1-5]"
								// has bracket 3 and dash 5, giving prefix "Out", begin "1" and end
								// "5".
								endIndex = Convert.ToInt32(spec.Substring(dashIndex + 1, spec.Length - dashIndex - 2));
								if (resourceIndex >= beginIndex && resourceIndex <= endIndex)
								{
									return true;
								}
							}
							catch { }
						}
					}
				}
			}
			return false;
		}

        static bool MatchNumericInput(string[] ioList, int val, string range)
		{
			int minIndex = -1;
			int maxIndex = -1;
			if (val >= 0)
			{
                string[] parts = range.Split(new char[] { '-' });
				if (int.TryParse(parts[0], out minIndex) && int.TryParse(parts[1], out maxIndex))
				{
					if (val >= minIndex && val <= maxIndex)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true if the specified resource I/O device Input name is valid, false otherwise. This function identifies resource I/O
		/// device name patters (e.g. foo_Out[1-5]) and tests for a match.
		/// </summary>
		public static bool IsValidInputOutputName(ResourceIOSpec deviceSpecifications, string io)
        {
            // This test uses the input list even when an output name is passed in; a device with
            // no inputs accepts every name.
            if (deviceSpecifications.InputList == null || deviceSpecifications.InputList.Length == 0)     // device has no specificaiion lists
				return true;

            if (string.IsNullOrEmpty(io))     // empty name means disconnected
				return true;


			// check if input/output name is in the expected list of names
            if (!string.IsNullOrEmpty(deviceSpecifications.Name) && deviceSpecifications.InputListLookupTable.Contains(io))
				return true;

			// check if input/output name matches a pattern
			bool isValidIO = false;
			bool isNumericInput = false;
			int inputNumber = -1;
            string[] prefix = new string[] { "" };
            // Only the first input entry sets the pattern: "Out[1-5]" splits into "Out", "1-5" and
            // "".
            if (!string.IsNullOrEmpty(deviceSpecifications.InputList[0]))
                prefix = deviceSpecifications.InputList[0].Split(new char[] { '[', ']' });

            if (int.TryParse(io, out inputNumber))        // none-embedded pure number input name
                isNumericInput = true;
            if (!string.IsNullOrEmpty(prefix[0]) && !isNumericInput)
            {
                // This splits at the first occurrence of the prefix anywhere in the name, keeping
                // at most two pieces: "Out12" with prefix "Out" gives "" and "12".
                string[] ss = io.Split(new string[] { prefix[0] }, 2, StringSplitOptions.None);
                if (ss.Length > 1)
                {
                    if (int.TryParse(ss[1], out inputNumber))
                        isNumericInput = true;
                }
            }

			// A number matches only a range; a first entry without one ("PGM") has no pattern.
			if (isNumericInput && prefix.Length > 1)
			{
                // A first entry written as "Out[-]" accepts any number after the prefix.
                if (prefix[1] == "-")			// any-number-match input symbology
					isValidIO = true;
				else
                    isValidIO = MatchNumericInput(deviceSpecifications.InputList, inputNumber, prefix[1]);
			}
			else
			{
                // A name that is neither listed nor numeric passes only when the device has a
                // single input entry.
                if (deviceSpecifications.InputList.Length <= 1)						// pure any-chars input pattern
					isValidIO = true;
			}
            return isValidIO;
		}

		/// <summary>
		/// Verifies that the specified input/output is in the list of valid names or matches an indexing pattern
		/// </summary>
		/// <param name="io"></param>
		/// <param name="ioList"></param>
		/// <returns></returns>
		public static bool IsValidIO(string io, string[] ioList)
		{
			Regex numericRangeExpr = new Regex(@"[a-zA-Z0-9]*[[0-9]+-[0-9]+]$");

			string baseName = "";
			int resourceIndex = -1;

			// fast lookup by literal string: if the specified io matches one of the ios in the list, return true
			foreach (string specifiedIO in ioList)
			{
				if (specifiedIO == io)
					return true;
			}

			// parse the trailing index of the specified io, then check if it is within a listed range
			for (int i = io.Length - 1; i >= 0; i--)
			{
				if (io[i] < '0' || io[i] > '9')
				{
					baseName = io.Substring(0, i + 1);
					break;
				}
				resourceIndex = Convert.ToInt32(io.Substring(i));
			}

			if (resourceIndex >= 0)
			{
				foreach (string spec in ioList)
				{
					if (numericRangeExpr.IsMatch(spec))
					{
						int lBracketIndex = spec.IndexOf("[");
						int dashIndex = spec.IndexOf("-");
						string prefix = spec.Substring(0, lBracketIndex);
						if (prefix == baseName)
						{
							try
							{
								int beginIndex = Convert.ToInt32(spec.Substring(lBracketIndex + 1, dashIndex - lBracketIndex - 1));
								int endIndex = Convert.ToInt32(spec.Substring(dashIndex + 1, spec.Length - dashIndex - 2));
								if (resourceIndex >= beginIndex && resourceIndex <= endIndex)
								{
									return true;
								}
							}
							catch { }
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Initializes this module from the specified XML file. The XML format is as follows:
		/// <para>
		/// &lt;DeviceIOList&gt;
		/// <br/>
		/// &lt;device&gt;
		/// <br/>
		/// &lt;device_id&gt; <i>8-digit hex DeviceID</i> &lt;/device_id&gt;
		/// <br/>
		/// &lt;device_index&gt; <i>device index #</i> &lt;/device_index&gt;
		/// <br/>
		/// &lt;name&gt; <i>device name string</i> &lt;/name&gt;
		/// <br/>
		/// &lt;inputs&gt; <i>comma-separated list of input names</i> &lt;/inputs&gt;
		/// <br/>
		/// &lt;outputs&gt; <i>comma-separated list of output names</i> &lt;/outputs&gt;
		/// <br/>
		/// &lt;/device&gt;
		/// <br/>
		/// &lt;/DeviceIOList&gt;
		/// </para>
		/// </summary>
		/// <param name="resourceFile">Full path name to specified XML file to load</param>
		/// <remarks>
		/// Loading again adds to the existing entries; entries with the same device ID are overwritten.
		/// </remarks>
		/// <returns></returns>
		public LoadDefinitionResult LoadXMLDefinition(string resourceFile)
		{
			FileInfo fileInfo;
			LoadDefinitionResult result;
			ResourceIOSpec resourceSpec;
			string prefix = "";
			string minRange, maxRange;
			XmlTextReader reader = null;

			try
			{
				fileInfo = new FileInfo(resourceFile);          // fully qualified file name  
				if (fileInfo.Exists)
				{
					//open the file
					reader = new XmlTextReader(resourceFile);
					reader.XmlResolver = null;
					// Whitespace is suppressed so the device loop below sees element and
					// end-element nodes directly.
					reader.WhitespaceHandling = WhitespaceHandling.None;

					// skip XML decl.node
					reader.MoveToContent();
					reader.ReadStartElement("DeviceIOList");

					// Looping stops at the closing DeviceIOList tag, because its name is not
					// "device".
					while (!reader.EOF && reader.Name == "device")           // <device> tag
					{
						reader.ReadStartElement("device");

						// we've got a device, so new it
						resourceSpec = new ResourceIOSpec();
						do
						{
							if (reader.NodeType == XmlNodeType.Element)	// Process element of a <device>
							{
								// Element names are compared in lower case, but the tag is read
								// using its own spelling.
								string elemName = reader.Name.ToLower();
								reader.ReadStartElement(reader.Name);
								switch (elemName)
								{
									case "device_id":			// Device ID
										resourceSpec.DeviceID = reader.ReadString();
										break;
									case "device_index":		// Device index
									case "legacy_device_index":
										// Both tags set the same field, and the later one in the
										// file wins.
										resourceSpec.DeviceIndex = Convert.ToInt32(reader.ReadString());
										break;
									case "name":				// Resource device name
										resourceSpec.Name = reader.ReadString();
										break;
                                    case "input_range":
                                        // The children must appear as prefix, minrange and
                                        // maxrange, in that order. Values "Out", "1" and "5"
                                        // append "Out[1-5]".
                                        reader.ReadStartElement("prefix");
										prefix = reader.ReadString();
										reader.ReadEndElement();
										reader.ReadStartElement("minrange");
										minRange = reader.ReadString();
										reader.ReadEndElement();
										reader.ReadStartElement("maxrange");
										maxRange = reader.ReadString();
										reader.ReadEndElement();
										// Ranges and plain lists append to one comma-separated
										// string in file order, so the first element in the file
										// decides InputList[0], which drives pattern matching.
										if (!string.IsNullOrEmpty(resourceSpec.Inputs))
											resourceSpec.Inputs += ",";
										resourceSpec.Inputs += prefix + "[" + minRange + "-" + maxRange + "]";
										break;
									case "output_range":
										reader.ReadStartElement("prefix");
										prefix = reader.ReadString();
										reader.ReadEndElement();
										reader.ReadStartElement("minrange");
										minRange = reader.ReadString();
										reader.ReadEndElement();
										reader.ReadStartElement("maxrange");
										maxRange = reader.ReadString();
										reader.ReadEndElement();
										if (!string.IsNullOrEmpty(resourceSpec.Outputs))
											resourceSpec.Outputs += ",";
										resourceSpec.Outputs += prefix + "[" + minRange + "-" + maxRange + "]";
										break;
									case "inputs":				// Resource device input list
										// A blank list is ignored so no empty entry is added.
										string theseInputs = reader.ReadString().Trim();
										if(theseInputs.Length > 0)
										{
											if (!string.IsNullOrEmpty(resourceSpec.Inputs))
												resourceSpec.Inputs += ",";
											resourceSpec.Inputs += theseInputs;
										}
										break;
									case "outputs":				// Resource device output list
										string theseOutputs = reader.ReadString().Trim();
										if(theseOutputs.Length > 0)
										{
											if (!string.IsNullOrEmpty(resourceSpec.Outputs))
												resourceSpec.Outputs += ",";
											resourceSpec.Outputs += theseOutputs;
										}
										break;
									case "reentries":			// Resource device reentry list
										string theseReEntries = reader.ReadString().Trim();
										if(theseReEntries.Length > 0)
										{
											if (!string.IsNullOrEmpty(resourceSpec.ReEntries))
												resourceSpec.ReEntries += ",";
											resourceSpec.ReEntries += theseReEntries;
										}
										break;
								}
								reader.ReadEndElement();
							}
							else if (reader.NodeType == XmlNodeType.EndElement)			// Check for end of device node
							{
								if (reader.Name == "device")
								{
									// create a map between the device name and the rio spec we just parsed
									resourceSpec.InputListLookupTable = new Hashtable();
									resourceSpec.OutputListLookupTable = new Hashtable();
									resourceSpec.ReEntryListLookupTable = new Hashtable();

                                    if (!string.IsNullOrEmpty(resourceSpec.Inputs))
									{
										// Split does not trim, so "A, B" stores " B", and that
										// entry matches only a name with a leading space. A
										// duplicate entry simply overwrites the same key.
										resourceSpec.InputList = resourceSpec.Inputs.Split(new char[] { ',' });
										foreach (string spec in resourceSpec.InputList)
											resourceSpec.InputListLookupTable[spec] = spec;
									}
                                    if (!string.IsNullOrEmpty(resourceSpec.Outputs))
									{
										resourceSpec.OutputList = resourceSpec.Outputs.Split(new char[] { ',' });
										foreach (string spec in resourceSpec.OutputList)
											resourceSpec.OutputListLookupTable[spec] = spec;
									}
                                    if (!string.IsNullOrEmpty(resourceSpec.ReEntries))
									{
										resourceSpec.ReEntryList = resourceSpec.ReEntries.Split(new char[] { ',' });
										foreach (string spec in resourceSpec.ReEntryList)
											resourceSpec.ReEntryListLookupTable[spec] = spec;
									}

									// A device without device_id gives a null key, which Hashtable
									// rejects, so the load ends as PARSE_ERROR. A repeated ID
									// replaces the earlier spec.
									RIOListLookup[resourceSpec.DeviceID] = resourceSpec;
									Trace.Write("ResourceIO: Added IO specs for device index " + resourceSpec.DeviceIndex + "  name: " + resourceSpec.Name);
									reader.ReadEndElement();
									break;
								}
							}
							else
								reader.Read();
						} while (!reader.EOF);
					}
					reader.Close();
					result = LoadDefinitionResult.OK;
				}
				else
				{
					// A missing file leaves the table unchanged and shows no message.
					result = LoadDefinitionResult.FILE_MISSING;
				}
			}
			catch (Exception ex)
			{
				if (reader!=null)
					reader.Close();

				MessageBox.Show("Problem encountered while reading DeviceIOList definition file: DeviceIOList.xml",
								"Device definition XML parse error",
								MessageBoxButtons.OK,
								MessageBoxIcon.Error);
                Trace.WriteException(ex);
				// Devices stored before the failure stay in the table.
				result = LoadDefinitionResult.PARSE_ERROR;
			}
			return result;
		}
	}
}
