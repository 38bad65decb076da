/*
 * An input or output resource item that holds its owning device and its direction, and sets
 * default styles when constructed. GetFallbackName tries the long name, then the short name, then
 * builds a device config name from the device's object name, level and Name. It matches that name
 * against the shared input definition table or destination table, chosen by direction, and
 * otherwise falls back to Name.
 */
#region Using Directives

using System;


#endregion //Using Directives

namespace TallyConsoleApplication
{
	public class ResourceItemIO : ResourceItem, ICloneable, ITableEntry
	{
		#region Fields

        private string _priority;
		private ResourceItemType _ioType;
		private ResourceDevice _resourceDevice;

		#endregion //Fields

		#region Methods

        /// <summary>
        /// Forwards to the typed virtual Clone, so a subclass override also applies through
        /// ICloneable.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

		public ResourceItemIO()
		{
		    Initialize();
		}

		public ResourceItemIO( ResourceDevice resourceDevice )
		{
		    // Defaults are set first; this constructor then only adds the device.
		    Initialize();
			_resourceDevice = resourceDevice;
		}

		private void Initialize()
		{
		    StyleA = Constants.STYLEA_TYPES[Config.StyleADefaultIdx];
		    StyleB = Constants.STYLEB_TYPES[Config.StyleBDefaultIdx];
		    RedirectStyle = Constants.REDIRECT_TYPES[0];
		    InputType = Constants.INPUT_TYPES[0];
		}

		public virtual ResourceItemIO Clone()
		{
			// The copy is shallow, so the clone shares the same ResourceDevice instance.
			return (ResourceItemIO) MemberwiseClone();
		}

		#endregion //Methods

		#region Properties

        public ResourceDevice ResourceDevice
		{
			get { return _resourceDevice; }
			set { _resourceDevice = value; }
		}

        public override string GetFallbackName()
        {
            if( !String.IsNullOrEmpty( LongName ) )
                return LongName;
            if( !String.IsNullOrEmpty( ShortName ) )
                return ShortName;

            if( _resourceDevice != null )
            {
                var deviceConfigName = Utils.MakeSwitcherRouterName( _resourceDevice.ResourceDeviceObject.Name,
                                                                     _resourceDevice.Level,
                                                                     Name,
                                                                     false );

                // Loop through the input/destination lists to find a
                // matching name and return it.

                if( _ioType == ResourceItemType.INPUT )
                {
                    // Linear search in which the first matching entry wins.
                    for( var i = 0; i < Tables.inputDefinitionList.Count; i++ )
                    {
                        if( Tables.inputDefinitionList[i].DeviceInput == deviceConfigName )
                        {
                            return Tables.inputDefinitionList[i].Name;
                        }
                    }
                }
                else
                {
                    // Any IOType other than INPUT searches the destination list.
                    for( var i = 0; i < Tables.destList.Count; i++ )
                    {
                        if( Tables.destList[i].DeviceOutput == deviceConfigName )
                        {
                            return Tables.destList[i].Name;
                        }
                    }
                }
            }

            // Reached when there is no device or no table entry matches.
            return Name;
        }

        public string Priority
		{
			get { return _priority; }
			set { _priority = value; }
		}

		public ResourceItemType IOType
		{
			get { return _ioType; }
			set { _ioType = value; }
		}

		#endregion //Properties
	}
}
