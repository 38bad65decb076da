using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace TallyConsoleApplication
{
	/// <summary>
	/// This class contains the definitions for the TallyArea in Tables. It Inherits from TableEntry
	/// and implements the ITableEntry interface.
	/// </summary>
	public class TallyArea : TableEntry, ICloneable, ITableEntry
	{
		/// CopyTo
		/// 
		/// This method copies all the members of a TallyArea to another TableEntry
		/// making them clones of each other.
		/// <param name="e"> A  TableEntry</param>	
		
		public override void CopyTo(TableEntry e)
		{
			// Unlike Clone, this hands over the same list, table and hash instances, so both areas
			// change together afterwards.
			base.CopyTo (e);

			((TallyArea)e)._associatedTallyTypes	= _associatedTallyTypes;
			((TallyArea)e)._entryTable				= _entryTable;
			((TallyArea)e).pkTallyTypesHash		= pkTallyTypesHash;
			((TallyArea)e).nameTallyTypesHash		= nameTallyTypesHash;
			((TallyArea)e)._pkType					= _pkType;
			
		}

		
		/// Clone
		/// 
		/// This method acts as a copy constructor returning a copy of the specified TallyArea
		/// The return value is of type TallyArea
		
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// Clone
		/// 
		/// This method constructs a copy of a TallyArea, which willnot point to the same items
		/// The return value is of type TallyArea

		public virtual TallyArea Clone()
		{
			TallyArea	TallyAreaItem  = (TallyArea)this.MemberwiseClone();

			// The new area gets its own lists and table, so adding or removing on the copy leaves
			// this area unchanged.
			TallyAreaItem._associatedTallyTypes = new List<TallyType>();
			TallyAreaItem._entryTable = new SortableBindingList<TallyAreaEntry>();
			TallyAreaItem.pkTallyTypesHash = new Hashtable();
			TallyAreaItem.nameTallyTypesHash = new Hashtable(nameTallyTypesHash);

			foreach(TallyType obj in _associatedTallyTypes )
				TallyAreaItem._associatedTallyTypes.Add(obj);
			// Entries are cloned one by one, so each copy has its own destination lists; the
			// TallyType items themselves are still shared.
			foreach(TallyAreaEntry obj in _entryTable )
				TallyAreaItem._entryTable.Add(obj.Clone());
			
			// The key table is rebuilt here; nameTallyTypesHash was copied into its own
			// instance above.
			IDictionaryEnumerator item = pkTallyTypesHash.GetEnumerator();
			while(item.MoveNext())
				TallyAreaItem.pkTallyTypesHash[item.Key] = item.Value;

			return TallyAreaItem;
		}


		/// PrimaryKey is a property of type Object. It retrieves or Sets the Primary key for
		/// the TallyArea
		/// 

		public override string PrimaryKey
		{
			// The key is the area name, so setting PrimaryKey renames the area.
			get { return Name; }

			set { Name = (string)value; }

		}

		

		/// PrimaryKeyType is a property of type PrimaryKeyType. Retrieves the primary key type
		/// for the TallyArea

		public PrimaryKeyType PrimaryKeyType
		{
			get { return _pkType; }

		}
		/// <summary>
		/// This method adds tt to the list of TallyTypes associated with this source
		/// </summary>
		/// <param name="tt">Tallytype </param>
		/// 

		public void AddTallyType(TallyType tt)
		{	
			// Null and repeated items are ignored, so the list stays free of duplicates as far as
			// Contains can tell.
			if ( (tt != null) && (!_associatedTallyTypes.Contains(tt) ) )
				_associatedTallyTypes.Add(tt);
		}

		/// <summary>
		/// This method removes tt from the list of TallyTypes associated with this source
		/// </summary>
		/// <param name="tt">Tallytype </param>
		/// 

		public void RemoveTallyType(TallyType tt)
		{
			if (tt != null)
				_associatedTallyTypes.Remove(tt);
		}

		/// <summary>
		/// This method returns all Tallytypes associated with this source 
		/// </summary>
		/// 

		public List<TallyType> GetAssociatedTallyTypes()
		{
			// The list is rebuilt from the entry table on every call, so anything added earlier
			// through AddTallyType alone is lost here.
			_associatedTallyTypes.Clear();

			foreach(TallyAreaEntry entry in _entryTable)
			{
				if (!String.IsNullOrEmpty(entry.TallyTypeName))
				{
					// Each call makes a new TallyType, so the Contains check in AddTallyType
					// removes duplicates only if TallyType defines equality.
					AddTallyType(new TallyType(entry.TallyTypeName));
				}
			}
			return _associatedTallyTypes;
		}

		/// ToString
		/// This overrides the method defined in Object class. It returns a string conatining the primary key
		/// of the TallyArea

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// This method retrieves the entry for the specified Tallytype
		/// </summary>
		/// <param name="tallyTypeName">Tallytype name</param>
		/// <returns>Returns the entry for the specified tallytype, 
		/// otherwise null is retured if the tallytype is not present
		/// </returns>

		public TallyAreaEntry GetTallyType(string tallyTypeName)
		{
			// This is a linear search with an exact, case-sensitive match; with two entries of the
			// same name, the first one wins.
			foreach(TallyAreaEntry ttae in _entryTable)
			{ if(ttae.TallyTypeName == tallyTypeName)
				  return ttae;
			}

			return null;
		}

		
		/// <summary>
		/// This property contains information about the TallyArea and its tally types/destinations
		/// </summary>

		public override string EntryInfo
		{
			get
			{
				string info;
				info = string.Format("{0}\r\n", base.EntryInfo);
				info += "Tally Types / Destinations:\r\n";

				foreach(TallyAreaEntry ttae in _entryTable)
				{
					info += ttae.TallyTypeName + ": ";
					// Destinations are joined with commas and no trailing one, e.g. "Red: A,B";
					// backup destinations are not listed.
					for (int i = 0; i < ttae._destinationList.Count; i++)
						info += ttae._destinationList[i] + ((i+1) == ttae._destinationList.Count ? "" : ",");
					
					info += "\r\n";
				}
				return info;
			}
		}

		private List<TallyType>	    _associatedTallyTypes	= new List<TallyType>();
		public SortableBindingList<TallyAreaEntry>	_entryTable				= new SortableBindingList<TallyAreaEntry>();
		
		/// <summary>
		///  pkTallyTypesHash is hash table of the TallyType items added using pk to key the item (switch)
		/// </summary>
		public Hashtable		   pkTallyTypesHash			= new Hashtable();
		
		/// <summary>
		///  nameTallyTypesHash is hash table of the TallyType items added using its name to key the item
		/// </summary>

		public Hashtable			nameTallyTypesHash		= new Hashtable();
		
		private PrimaryKeyType	   _pkType					= PrimaryKeyType.NAME;
		
	}
}
