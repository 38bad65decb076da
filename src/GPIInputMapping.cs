/*
 * Tracks which GPI input addresses are taken, using a byte array in which 1 marks an occupied
 * address. AddBlock claims a range only if no part of it is taken, growing the array as needed,
 * and Clear drops all claims.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Diagnostics;


namespace TallyConsoleApplication
{
    internal class GPIInputMapping
    {
        byte[] addressSpace;
        public GPIInputMapping()
        {
            addressSpace = new byte[0];
        }

        private void EnlargeAddressSpaceBy(int amount)
        {
            byte[] newaddresspace = new byte[addressSpace.Length + amount];
            Array.Copy(addressSpace, newaddresspace, addressSpace.Length);
            addressSpace = newaddresspace;
        }

        private void EnlargeAddressSpaceTo(int amount)
        {
            if (amount > addressSpace.Length)
            {
                byte[] newaddresspace = new byte[amount];
                Array.Copy(addressSpace, newaddresspace, addressSpace.Length);
                addressSpace = newaddresspace;
            }
        }

        public void Clear()
        {
            addressSpace = new byte[0];
        }

        /// <summary>
        /// A conflicting block is ignored apart from the trace message. On an empty map,
        /// AddBlock(4, 3) grows the array to 7 and marks addresses 4 to 6; a later AddBlock(6, 2)
        /// hits address 6 and adds nothing.
        /// </summary>
        public void AddBlock(int startAddress, int length)
        {
            if (!BlockConflicts(startAddress, length))
            {
                if (startAddress + length > addressSpace.Length)
                    EnlargeAddressSpaceTo(startAddress + length);
                for (int i = startAddress; i < startAddress + length; i++)
                    addressSpace[i] = 1;
            }
        }

        private bool BlockConflicts(int startAddress, int length)
        {
            // Addresses past the current array end count as free, so only the part that overlaps
            // existing storage is checked.
            for (int i = startAddress; i < addressSpace.Length && i < (startAddress + length); i++)
            {
                if (addressSpace[i] == 1)
                {
                    Trace.Write("GPI Input block conflict from address " + startAddress.ToString() + " with length " + length.ToString());
                    return true;
                }
            }
            return false;
        }
    }
}
