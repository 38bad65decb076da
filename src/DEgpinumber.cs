/*
 * Wraps a list of GPI specs as an expression object. The indexer returns a one-spec wrapper, or
 * null when out of range. The text form joins physical addresses with commas: addresses 4 and 7
 * give "4,7", and an empty list gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace TallyConsoleApplication
{
	public class DEgpinumber : DEobject
	{
		private List<GPISpec> _gpiList = null;
		public DEgpinumber (List<GPISpec> gpiList)
		{
			_gpiList = gpiList;
		}
		public DEgpinumber (GPISpec gpispec)
		{
			_gpiList = new List<GPISpec>() ;
			_gpiList.Add (gpispec) ;
		}
		public override DEobject this [int idx]
		{
			get
			{
				if (idx >= 0 && idx < _gpiList.Count)
				{
					return new DEgpinumber (_gpiList[idx]);
				}
				else
					return null ;
			}
		}
		public override string ToString()
		{
			string rc = "" ;
			foreach (GPISpec gpi in _gpiList)
			{
				if (rc.Length > 0)
					rc += "," ;
				rc += gpi.PhysicalAddress.ToString() ;
			}
			return rc ;
		}
		public override string DefaultEvaluation { get { return this.ToString() ; } }
	}

	
}
