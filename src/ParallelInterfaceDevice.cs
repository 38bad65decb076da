/*
 * Abstract base for table entries that represent a device attached to a parallel interface. It
 * holds port, size, address, DIP switch and related text, and subclasses supply the
 * connection-specific properties. Setting Size or Address recomputes the physical address range
 * through CalculateRanges. The logical range properties shift that range up by one unless
 * Config.GPIInputBeginAtZero is set. The class creates and exposes a list of GPI input definitions
 * plus two hashtables for lookup by primary key and by name; GetGPIInputAlias searches the list
 * itself. CopyTo copies fields into another entry and shares the definition collections by
 * reference.
 */
using System;
using System.Collections.Generic;

namespace TallyConsoleApplication
{
    /// <summary>
    /// ParallelInterfaceDevice - Base Class for an device that can be attached to a parallel interface
    /// </summary>
    public abstract class ParallelInterfaceDevice : TableEntry, ITableEntry
    {

        #region Protected Data Members
        protected ParallelInterfaceDeviceType _deviceType;
        protected PortDevice _port;
        protected string _protocol;
        protected string _size;
        protected string _dipSwitch;
        protected string _address;
        protected string _serial;
        /// <summary>
        /// Physical range, recomputed by CalculateRanges from Address and Size.
        /// </summary>
        protected int _minRange;
        protected int _maxRange;
        /// <summary>
        /// Copied by CopyTo; the LogicalMinRange and LogicalMaxRange properties compute from
        /// _minRange and Size instead of reading these.
        /// </summary>
        protected int _logicalMinRange;
        protected int _logicalMaxRange;

        /* Protected to allow display in Program Panel Tables */
        protected string _selectedColor; // Default off color
        #endregion

        #region Abstract Properties


        public abstract string Serial
        {

            get;

            set;

        }

        public abstract string PortName
        {

            get;

            set;

        }

        public abstract string ParallelIPAddress
        {

            get;

            set;

        }

        public abstract string ParallelTXIType
        {

            get;

            set;

        }

        public abstract bool IsTCP
        {

            get;

            set;

        }

        #endregion

        #region Protected Data Members
        protected LiveStatus _triggerLiveUpdate;
        #endregion

        /// <summary>
        /// Starts as NAME; this class has no setter, so only CopyTo changes it, by copying another
        /// entry's value.
        /// </summary>
        private PrimaryKeyType _pkType = PrimaryKeyType.NAME;

        /// <summary>
        /// One definition per GPI input, plus two lookups over the same definitions: by primary key
        /// (GPIInputDefinition.PrimaryKey, the name) and by name.
        /// </summary>
        protected SortableBindingList<GPIInputDefinition> _gpiInputDefinitions;
        // Key = primary key (the name), Value = GPIVInput definition
        protected System.Collections.Hashtable _pkGPIInputDefHash;
        // Key = name, Value = GPIVInput definition
        protected System.Collections.Hashtable _nameGPIInputDefHash;


        public ParallelInterfaceDevice()
        {

            // All three collections start empty; filling them is left to other code.
            _gpiInputDefinitions = new SortableBindingList<GPIInputDefinition>();
            _pkGPIInputDefHash = new System.Collections.Hashtable();
            _nameGPIInputDefHash = new System.Collections.Hashtable();
        }

        #region Public Methods
        /// <summary>
        /// e must be a ParallelInterfaceDevice or the casts throw. The definition list and both
        /// hashtables are assigned by reference, so both entries afterwards share the same
        /// collections. _selectedColor and _triggerLiveUpdate are not copied.
        /// </summary>
        public override void CopyTo(TableEntry e)
        {
            base.CopyTo(e);

            ((ParallelInterfaceDevice)e)._deviceType = this._deviceType;
            ((ParallelInterfaceDevice)e)._port = this._port;
            ((ParallelInterfaceDevice)e)._protocol = this._protocol;
            ((ParallelInterfaceDevice)e)._size = this._size;
            ((ParallelInterfaceDevice)e)._dipSwitch = this._dipSwitch;
            ((ParallelInterfaceDevice)e)._address = this._address;
            ((ParallelInterfaceDevice)e)._serial = this._serial;
            ((ParallelInterfaceDevice)e)._minRange = this._minRange;
            ((ParallelInterfaceDevice)e)._maxRange = this._maxRange;
            ((ParallelInterfaceDevice)e)._logicalMinRange = this._logicalMinRange;
            ((ParallelInterfaceDevice)e)._logicalMaxRange = this._logicalMaxRange;
            ((ParallelInterfaceDevice)e)._gpiInputDefinitions = this._gpiInputDefinitions;
            ((ParallelInterfaceDevice)e)._pkGPIInputDefHash = this._pkGPIInputDefHash;
            ((ParallelInterfaceDevice)e)._nameGPIInputDefHash = this._nameGPIInputDefHash;
            ((ParallelInterfaceDevice)e)._pkType = this._pkType;
        }

        #endregion

        #region Public Properties



        public virtual ParallelInterfaceDeviceType DeviceType
        {
            get
            {
                return this._deviceType;
            }
        }



        /// <summary>
        /// The primary key is the Name itself; setting it renames the entry.
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                return this.Name;
            }
            set
            {
                Name = value;
            }
        }

        public PrimaryKeyType PrimaryKeyType
        {
            get
            {
                return _pkType;
            }
        }

        public virtual PortDevice Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }

        /// <summary>
        /// The range is recomputed only if Port is already set. Setting Port later does not
        /// recompute, so ranges stay as they were until Size or Address is set again.
        /// </summary>
        public virtual string Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
                CalculateRanges();
            }
        }

        /// <summary>
        /// Stores the DIP switch number.
        ///   Switch = 0 : No switch
        ///   Switch = 1 : Off (4, 8, 16, 32, 64)
        ///   Switch = 2 : On  (3, 7, 15, 31, 63)
        /// </summary>
        public virtual string DIPSwitch
        {
            get
            {
                return _dipSwitch;
            }
            set
            {
                _dipSwitch = value;
            }
        }

        public virtual string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                CalculateRanges();
            }
        }

        public virtual int MinAddressRange
        {
            get
            {
                return this._minRange;
            }
        }

        public virtual int MaxAddressRange
        {
            get
            {
                return this._maxRange;
            }
        }
        /// <summary>
        /// For example, _minRange 16 with GPIInputBeginAtZero false gives 17.
        /// </summary>
        public virtual int LogicalMinRange
        {
            get
            {
                return this._minRange + (Config.GPIInputBeginAtZero == true ? 0 : 1);
            }
        }

        /// <summary>
        /// Continuing with Size "8": 17 + 8 - 1 = 24. A non-numeric Size throws FormatException; a
        /// null Size converts to 0, giving a maximum one below the minimum.
        /// </summary>
        public virtual int LogicalMaxRange
        {
            get
            {
                return this.LogicalMinRange + Convert.ToInt32(Size) - 1;
            }
        }
        #endregion

        /// <summary>
        /// Calulates the address ranges based on Address field and Size
        /// </summary>
        protected void CalculateRanges()
        {
            // Example: Address "16" and Size "8" give 16 to 23. A non-numeric value throws inside
            // the try and is swallowed, so both ranges keep their previous values.
            try
            {
                if (_port != null && !string.IsNullOrEmpty(_size))
                {
                    // An empty address is stored back as "0", but only when a port and a size are
                    // present.
                    if ((_address == null) || (_address == ""))
                        _address = "0";

                    int add = Convert.ToInt32(_address);
                    int sz = Convert.ToInt32(_size);
                    _minRange = add;
                    _maxRange = _minRange + sz - 1;
                }
            }
            catch
            {
                ; //do nothing
            }
        }

        /// <summary>
        /// Returns the live table, so changes made through it affect this entry and any entry it
        /// was copied to.
        /// </summary>
        public System.Collections.Hashtable GetGPIInputDefHash()
        {
            return _pkGPIInputDefHash;
        }

        public System.Collections.Hashtable GetGPIInputDefNameHash()
        {
            return _nameGPIInputDefHash;
        }

		/// <summary>
		/// _gpiInputDefinitions contains the GPIVInputDefinition table. It contains one entry for
		/// each GPI Input. The table is keyed off the gpi input name.
		/// </summary>
		public SortableBindingList<GPIInputDefinition> GPIInputDefTable
		{
			get
			{
				return _gpiInputDefinitions;
			}
			set
			{
				_gpiInputDefinitions = value;
			}
		}

		/// <summary>
		/// Matches by string comparison: 5 becomes "5", which matches an Address of "5" but not
		/// "05". Returns the first matching name, or null when none matches.
		/// </summary>
		public string GetGPIInputAlias(int gpiInputAddress)
		{
			string address = gpiInputAddress.ToString();
			string gpiInputAlias = null;

			foreach (GPIInputDefinition gpiInputDef in _gpiInputDefinitions)
			{
				if (gpiInputDef.Address == address)
				{
					gpiInputAlias = gpiInputDef.Name;
					break;
				}
			}
			return gpiInputAlias;
		}
	

        #region Public Properties
        public LiveStatus TriggerLiveUpdate
        {
            set
            {
                _triggerLiveUpdate = value;
            }
            get
            {
                return _triggerLiveUpdate;
            }
        }

        public string SelectedColor
        {
            set
            {
                _selectedColor = value;
            }
            get
            {
                return _selectedColor;
            }
        }

        #endregion

        #region Public Overrides
        /// <summary>
        /// List controls and bindings show the entry by its Name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Each value sits on its own CRLF-terminated line after the base entry info.
        /// </summary>
        public override string EntryInfo
        {
            get
            {
                return string.Format("{0}\r\n" + "Port: {1}\r\n" + "Size: {2}\r\n" + "Address: {3}\r\n", base.EntryInfo, PortName, Size, Address, SelectedColor);
            }
        }
        #endregion
    }
}
