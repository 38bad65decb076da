/*
 * Upgrades a GPI input target string saved in the session 1.0 format, logging the old and new
 * value through Trace.
 */
using System;
using System.Diagnostics;

namespace TallyConsoleApplication
{
	public class SessionPatch
	{
		/// <summary>
		/// Only GPI_INPUTS targets of the form name::a|b with a non-empty name change. The device
		/// is looked up as PARALLEL_4211, then PARALLEL_4212, then RCP. Only the component at index
		/// 0 has ParallelAddressBlock subtracted, and non-numeric components are dropped. For
		/// example, Dev::17|18 with block 16 becomes Dev::1|18. If no device is found, the target
		/// is returned unchanged.
		/// </summary>
		public static string Patch_1_0_GPIInputObject(string target, DragDropObjectType ddType)
		{
			string original = target;
			if (ddType == DragDropObjectType.GPI_INPUTS)
			{
				int string_index = target.IndexOf("::");
				if (string_index > 0)
				{
					string inputs = target.Substring(string_index + 2);
					string[] components = inputs.Split(new char[] { '|' });
					string updated_inputs = "";

					string name = target.Substring(0, string_index);
					PortDevice device = PortDeviceList.GetPortDevice(name, PortDeviceType.PARALLEL_4211);
					if (device == null)
					{
						device = PortDeviceList.GetPortDevice(name, PortDeviceType.PARALLEL_4212);
						if (device == null)
							device = PortDeviceList.GetPortDevice(name, PortDeviceType.RCP);
					}

					if (device != null)
					{
						for (int i = 0; i < components.Length; i++)
						{
							if (Utils.IsNumeric(components[i]))
							{
								if (!String.IsNullOrEmpty(updated_inputs))
									updated_inputs += "|";

								// Subtract the parallel paddress offset from the first
								// input bit (assumed to be the starting input)

								if (i == 0)
								{
									int val = Convert.ToInt32(components[i]);
									int val_int = val - Convert.ToInt32(device.ParallelAddressBlock);
									updated_inputs += val_int.ToString();
								}
								else
								{
									updated_inputs += Convert.ToInt32(components[i]);
								}
							}
						}

						// The name is rebuilt from device.Name instead of the text before the
						// separator.
						target = device.Name + "::" + updated_inputs;
					}
					else
					{
						Trace.Write("Unable to patch from session 1.0 - GPI Input object fix:  Cannot find port device " + name);
					}
				}

				Trace.Write("Patching from session 1.0 - GPI Input object fix:  original=" + original + "     fixed=" + target);
			}

			return target;
		}
	}
}
