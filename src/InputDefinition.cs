/*
 * Holds one input as an IOSpec and shows it to the grid in two ways. One is the whole spec as a
 * single string. The other is a device field, with an optional " Level " suffix, next to a
 * separate IO field. Each setter writes back into the same IOSpec and traces the result.
 * IOSpecShort is an IOSpec whose text form keeps only the IO part once a device has been resolved.
 */
using System;
using System.Diagnostics;

namespace TallyConsoleApplication {
	public class InputDefinition : TableEntry, ITableEntry
	{
		IOSpec _deviceInput = new IOSpec();

		PrimaryKeyType    _pkType = PrimaryKeyType.NAME;
		public InputDefinition() {}

		override public void CopyTo(TableEntry e) {
			base.CopyTo(e);
			((InputDefinition)e)._deviceInput = _deviceInput;
			((InputDefinition)e)._pkType = _pkType;
		}

		public string GetFallbackName() {
			return Name;
		}

		[TabDisplay ( Visible=false )]
		override public string PrimaryKey {
			get { return Name;}
			set { Name = value;}
		}

		[TabDisplay ( Visible=false )]
		public PrimaryKeyType PrimaryKeyType {
			get { return _pkType;}
		}

		[TabDisplay ( Visible=false )]
		public string DeviceInput {
			get { return _deviceInput.ToString(); }
			set { _deviceInput.SetIOSpec(value);}
		}

		[TabDisplay(AllowNew=true, Description="Device", Editor_Type=typeof(ListBoxEditor), TypeConverter=typeof(InterfaceSelectDropDownEditor), Index=0)]
		public string AvailableDeviceName {
			get {
				string name = _deviceInput.ResourceDevice;
				string level = _deviceInput.Level;

				// The level is shown only when there is a device. For example, device "Mixer" with
				// level "2" gives "Mixer Level 2", device "Mixer" with no level gives "Mixer", and
				// an empty device gives "" even if a level is set.
				if (!string.IsNullOrEmpty(name))
				{
					if (!string.IsNullOrEmpty(level))
						return name + " Level " + level;
					return name;
				}
				return "";
			}
			set {
				if (value != null)
				{
					// This splits the text back into device and level. For "Mixer Level 2" the
					// index is 5, so the name is "Mixer" and the level starts 7 characters later,
					// which is the length of " Level ", giving "2". An index of 0 or -1 leaves the
					// whole text as the name with an empty level.
					int levelindex=value.IndexOf(" Level ");
					string namex = value;string levelx = "";
					if (levelindex>0) {
						namex = value.Substring(0,levelindex);
						levelx = value.Substring(levelindex+7);
					}
					else {
						namex = value;
					}
					// The current IO is passed back in, so changing the device or level keeps the
					// chosen input.
					_deviceInput.SetIOSpec(namex, _deviceInput.IO, levelx);
				}
				else
					_deviceInput.SetIOSpec("");

				Trace.Write("Input device set to " + _deviceInput);
			}
		}


		[TabDisplay(AllowNew=true, Description="Input", Editor_Type=typeof(ListBoxEditor), TypeConverter=typeof(InterfaceSelectDropDownEditor), Index=1)]
		public string AvailableDeviceIO {
			get {
				return _deviceInput.IO;
			}
			set {
				_deviceInput.IO = value;
				Trace.Write("Input device set to " + _deviceInput);
			}
		}

		public override string ToString()
		{
			if(Name != null) return Name.ToString(); else return "";
		}

		public override string EntryInfo {
			get {return String.Format("{0}\r\nDevice: {1}\r\nDevice Input: {2}\r\n", base.EntryInfo, AvailableDeviceName, AvailableDeviceIO); }
		}
	}

	internal class IOSpecShort : IOSpec {
		public IOSpecShort() {
			// A spec built with no string is marked not valid.
			_valid = false;
		}

		public IOSpecShort(string iospec) {
			this._originalString = iospec;
			SetIOSpec(iospec);
		}

		public override string ToString() {
			// Once a resource device is known, only the IO part is returned. Otherwise the text it
			// was built from is echoed back.
			if(_resourceDevice != null) {
				return _io;
			}
			else
				return _originalString;
		}			
	}

}
