/*
 * Computes a 16-bit CRC over a byte buffer using a 256-entry lookup table built from polynomial
 * 0xC0C1. Calculate builds the table on first use, then folds each byte into a running value that
 * starts at 0 and has no final XOR applied.
 */
using System;
using System.Net.Sockets;

namespace TallyConsoleApplication
{
    public class CRC16
    {

        /// <summary>
        /// Holds 512 bytes, two per entry: entry n keeps its low byte at index 2n and its high byte
        /// at 2n+1. It stays null until GenerateCRCTable runs.
        /// </summary>
        private static byte[] crcTable = null;
        const ushort CRC_WIDTH = 16;
        const ushort CRC_SIZE = 16;
        const ushort CRC_TOPBIT = (1 << (CRC_WIDTH - 1));
        const ushort CRC_MASK = ((1 << CRC_SIZE) - 1);
        const ushort CRC_POLYNOMIAL = 0xC0C1;

        //***********************************************************************************************
        // init the crc calc
        //***********************************************************************************************
        public static void GenerateCRCTable()
        {
            crcTable = new byte[256 * 2];

            // i advances by two for each dividend. For example, dividend 1 starts as 0x0100 and
            // reaches 0x8000 after seven shifts; the eighth shift gives 0xC0C1, which is stored as
            // 0xC1 then 0xC0.
            for (ushort divident = 0, i = 0; divident < 256; divident++, i += 2)
            {
                ushort currByte = (ushort)((divident << (CRC_WIDTH - 8)) & CRC_MASK);
                for (var bit = 8; bit > 0; bit--)
                {
                    if ((currByte & CRC_TOPBIT) > 0)
                    {
                        currByte = (ushort)((currByte << 1) & CRC_MASK ^ CRC_POLYNOMIAL);
                    }
                    else
                    {
                        currByte = (ushort)((currByte << 1) & CRC_MASK);
                    }
                }
                crcTable[i] = (byte)(currByte & 0xff);
                crcTable[i + 1] = (byte)(currByte >> 8);
            }
        }

        //***********************************************************************************************
        // do a crc calc
        //***********************************************************************************************
        public static UInt16 Calculate(byte[] data, int numBytes)
        {
            if (crcTable == null)
                GenerateCRCTable();

            UInt16 crc = 0;
            UInt16 tmp = 0;

            for (int byteCtr = 0; byteCtr < numBytes; ++byteCtr)
            {
                // The table index is doubled because each entry takes two bytes. numBytes must not
                // exceed data.Length, and a numBytes of 0 returns 0.
                int j = ((tmp ^ data[byteCtr]) & 0xff) << 1;
                // Shift binds tighter than XOR, so this is (tmp >> 8) XOR the table entry. A
                // single input byte 0x01 gives 0xC0C1.
                tmp = (ushort)(tmp >> 8 ^ (ushort)(crcTable[j + 1] << 8 | crcTable[j]));
            }
            crc = (ushort)tmp;

            return (crc);
        }
    }
}
