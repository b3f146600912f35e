/*
 * Computes an 8-bit CRC of a character span by table lookup. The static constructor precomputes
 * eight shift-and-XOR steps with POLY for each byte value, and ToCrc8 folds in one character per
 * lookup, starting from 0.
 */
using System;
using System.Collections.Generic;

namespace Jallalio
{
    public static class Crc8
    {
        private const byte POLY = 213;
        private static IReadOnlyList<byte> Table { get; }

        static Crc8()
        {
            var table = new byte[256];
            for (var d = 0; d < 256; d++)
            {
                var r = d;
                for (var i = 0; i < 8; i++)
                {
                    if ((r & 0x80) != 0)
                    {
                        r = (r << 1) ^ POLY;
                    }
                    else
                    {
                        r <<= 1;
                    }
                }
                // Bits shifted above bit 7 never reach the tested bit again, and this cast drops
                // them.
                table[d] = (byte)r;
            }
            Table = table;
        }

        public static byte ToCrc8(this ReadOnlySpan<char> @this)
        {
            byte sum = 0;
            foreach (var ch in @this)
            {
                // Only the low byte of each char counts, so 'A' and U+0141 feed the same byte. An
                // empty span gives 0.
                var b = (byte)ch;
                sum = Table[sum ^ b];
            }
            return sum;
        }
    }
}
