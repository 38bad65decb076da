using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
	public class TallyAreaEntry : TableEntry, ICloneable, ITableEntry
	{
		private TallyArea		_tallyArea				= null;
		 public List<Destination>	_destinationList		= new List<Destination>();
		 public List<Destination>	_backupDestList			= new List<Destination>();
		private PrimaryKeyType	_pkType					= PrimaryKeyType.NAME;

		public TallyAreaEntry() { }

		public TallyAreaEntry(string ttName,TallyArea ta)
		{
			TallyTypeName	= ttName;
			TallyArea		= ta;
		}

		/// Clone
		/// 
		/// This method acts as a copy constructor returning a copy of the specified TallyAreaEntry
		/// The return value is of type TallyAreaEntry

		object ICloneable.Clone()
		{
			return Clone();
		}

		/// Clone
		/// 
		/// This method constructs a copy of a TallyAreaEntry, which willnot point to the same items
		/// The return value is of type TallyAreaEntry

		public virtual TallyAreaEntry Clone()
		{
			TallyAreaEntry	AreaItem  = (TallyAreaEntry)this.MemberwiseClone();

			// Fresh lists keep the copy separate, but the Destination items are still shared and
			// _tallyArea still points to the same area.
			AreaItem._destinationList = new List<Destination>();
			AreaItem._backupDestList = new List<Destination>();

			foreach(Destination dest in this._destinationList )
				AreaItem._destinationList.Add(dest);
			foreach(Destination dest in this._backupDestList )
				AreaItem._backupDestList.Add(dest);

			return AreaItem;
		}

		/// CopyTo
		/// 
		/// This method copies all the members of a TallyAreaEntry to another TableEntry
		/// making them clones of each other.
		/// <param name="e"> A  TableEntry</param>	
		
		public override void CopyTo(TableEntry e)
		{
			// Both lists are handed over as the same instances, so the target and this entry share
			// them afterwards.
			base.CopyTo (e);

			((TallyAreaEntry)e)._tallyArea			= _tallyArea;
			((TallyAreaEntry)e)._destinationList	= _destinationList;
			((TallyAreaEntry)e)._backupDestList	= _backupDestList;
			((TallyAreaEntry)e)._pkType				= _pkType;
			
		}

		/// TallyTypeName 
		/// TallyTypeName is a property of type string. This is used to retrieve or set the TallyType
		/// name of the TallyAreaEntry
		/// 
		public string TallyTypeName
		{
			// The tally type name is stored as the entry's Name, so it is also the primary key.
			get { return Name; }
			set { Name = (string)value; }
		}

		/// PrimaryKey is a property of type Object. It retrieves or Sets the Primary key for
		/// the TallyAreaEntry
		/// 
		public override string PrimaryKey
		{
			get { return TallyTypeName; }
			set { TallyTypeName = (string)value; }
		}

		/// PrimaryKeyType is a property of type PrimaryKeyType. Retrieves the primary key type
		/// for the TallyAreaEntry
		public PrimaryKeyType PrimaryKeyType
		{
			get { return _pkType; }
		}

		public TallyArea TallyArea
		{
      get
      {
        return this._tallyArea;
      }
      set
      {
        this._tallyArea = value;
      }
    }
	}

	public class TallyAreaSpec
	{
		private TallyType _tallyType;
		private Destination _destination;
		private bool _valid;

		public TallyAreaSpec(TallyType tallyType, Destination dest)
		{
			_tallyType = tallyType;
			_destination = dest;
			// The spec is valid only when both parts are given, the tally type is found by name in
			// Tables, and the destination is in Tables.destList.
			if(_tallyType != null && _destination != null)
			{
				TallyType tt = Tables.GetTallyType(_tallyType.Name);
				if(tt != null)
				{
					if(Tables.destList.Contains(dest))
						_valid = true;
					else
						_valid = false;
				}
				else
					_valid = false;
			}
			else _valid = false;
		}

		public Destination Destination
		{
			get
			{
				if(_destination != null)
					return _destination;
				else
					return null;
			}
		}

		public TallyType TallyType
		{
			get
			{
				if(_tallyType != null)
					return _tallyType;
				else
					return null;
			}
		}

		public override string ToString()
		{
			string retStr = "";
			// Missing parts are left out, e.g. "Red::Studio1", just "Red", or an empty string when
			// both are null.
			if(_tallyType != null)
				retStr += _tallyType.Name;
			if(_destination != null)
				retStr += "::" + _destination.Name;

			return retStr;
		}
	}
}
