/*
 * Computes a 16-bit CRC over a byte array by feeding each byte through a 16-entry lookup table as
 * two 4-bit halves; the public method only delegates.
 */
using System;

namespace Seldenor
{
    //
    // Crc16 computation
    //
    public class CrcChecker
    {
        //
        // Wrap the static member computation method
        //
        public static UInt16 Crc16Check(byte[] buffer)
        {
            return ComputeCRC(buffer);
        }

        //
        // Crc16 computation
        //
        private static UInt16 ComputeCRC(byte[] buffer)
        {
            // The register starts at 0xFFFF, so an empty buffer returns 0xFFFF.
            UInt16 wReturnValue = 0xFFFF;
            Int32 datalength = buffer.Length;

            for (int i = 0; i < datalength; i++)
            {
                UInt16 temp = buffer[i];
                // Low nibble first: XOR it with the register's low 4 bits to choose a table entry,
                // then XOR in the register shifted right by 4.
                wReturnValue = (UInt16)(wCRCTalbeAbs[(temp ^ wReturnValue) & 0x000F]
                                        ^ (wReturnValue >> 4));
                // Same step for the high nibble, so each byte takes two lookups.
                wReturnValue = (UInt16)(wCRCTalbeAbs[((temp >> 4) ^ wReturnValue) & 0x000F]
                                        ^ (wReturnValue >> 4));
            }

            return wReturnValue;
        }

        // The crc16 table
        private static UInt16[] wCRCTalbeAbs =
        {
            0x0000, 0xCC01, 0xD801, 0x1400, 0xF001, 0x3C00, 0x2800, 0xE401, 
            0xA001, 0x6C00, 0x7800, 0xB401, 0x5000, 0x9C01, 0x8801, 0x4400
        };
    }
}
