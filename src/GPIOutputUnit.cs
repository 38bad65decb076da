/*
 * Groups the GPI outputs of one parallel interface device into a single table entry that a grid
 * can edit, with the device as owner. Rows live in a sortable binding list that allows edit, add
 * and remove, and each new row is built with this unit as its parent. The entry's name and primary
 * key are both read through from the device, so they change whenever the device name changes.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace TallyConsoleApplication {
	public class GPIOutputUnit : TableEntry, ITableEntry
	{
		SortableBindingList<GPIOutput>			_gpiOutputTable;
		ParallelInterfaceDevice         _unit;
		public Hashtable                pkGPIOutputHash;
		public Hashtable				nameGPIOutputHash;

		private PrimaryKeyType          _pkType = PrimaryKeyType.NAME;

		public GPIOutputUnit(ParallelInterfaceDevice unit)
		{
			pkGPIOutputHash = new Hashtable();
			nameGPIOutputHash = new Hashtable();
			_gpiOutputTable = new SortableBindingList<GPIOutput>();
			_gpiOutputTable.AllowEdit = true;
			_gpiOutputTable.AllowNew = true;
			_gpiOutputTable.AllowRemove = true;
			// Without this handler the binding list would try to build a GPIOutput itself, and the
			// new row would have no owning unit.
			_gpiOutputTable.AddingNew += new AddingNewEventHandler(_gpiOutputTable_AddingNew);
			this.InterfaceUnit = unit;

		}

		/// <summary>
		/// A row added in the grid is an output of this unit.
		/// </summary>
		private void _gpiOutputTable_AddingNew(object sender, AddingNewEventArgs e)
		{
			e.NewObject = new GPIOutput(this);
		}

		/// <summary>
		/// The list and both hash tables are passed by reference, so the source and the target
		/// share the same instances and an edit through either one shows in both.
		/// </summary>
		override public void CopyTo(TableEntry e) {
			base.CopyTo(e);
			((GPIOutputUnit)e)._gpiOutputTable = _gpiOutputTable;
			((GPIOutputUnit)e)._unit = _unit;
			((GPIOutputUnit)e).pkGPIOutputHash = pkGPIOutputHash;
			((GPIOutputUnit)e).nameGPIOutputHash = nameGPIOutputHash;
			((GPIOutputUnit)e)._pkType = _pkType;
		}

		override public string PrimaryKey {
			get {
				return this.Name;
			}
			// The assigned value is discarded, because the key always follows the device name.
			set { }
		}

		public override string Name
		{
			get { return _unit.Name; }
		}

		public PrimaryKeyType PrimaryKeyType {
			get { return _pkType; }
		}

		[TabDisplay(Description="Output", Index=0, Width=100, DisplayName="Output")]
		public SortableBindingList<GPIOutput> GPIOutput
		{
			get { return _gpiOutputTable; }
		}

		[TabDisplay(Editor_Type = typeof(UnitEditor), Visible=false, AllowEdit = false, AllowNew = false)]
		public ParallelInterfaceDevice InterfaceUnit {
			get	{return _unit;}
			set	{_unit = value;}
		}

	}



}
