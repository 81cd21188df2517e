/*
 * Holds non-volatile RAM contents as four arrays, one per parameter width of 1, 8, 16 or 32 bits.
 * Read and Write choose the array by width and index it by location. An array may be null when its
 * width is absent; Has reports which widths exist. Clone copies another instance, and
 * AreArraysSameSize checks that two instances share a layout.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace FenveZa.DeviceSupport.Devices.NvStorage
{
    internal class NvRamData
    {
        public bool[] Data1Bit;
        public byte[] Data8Bit;
        public UInt16[] Data16Bit;
        public UInt32[] Data32Bit;

        public UInt32 Read(int size, int location)
        {
            if (size == 1)
            {
                return Data1Bit[location] ? 1u : 0u;
            }
            if (size == 8)
            {
                return Data8Bit[location];
            }
            if (size == 16)
            {
                return Data16Bit[location];
            }
            if (size == 32)
            {
                return Data32Bit[location];
            }
            // Widths other than 1, 8, 16 or 32 throw here; an out-of-range location throws from
            // the array index instead.
            throw new ArgumentOutOfRangeException("size");
        }

        public void Write(int size, int location, UInt64 value)
        {
            if (size == 1)
            {
                // Any nonzero value stores true. Wider widths keep only the low bits, so 0x1FF
                // written at width 8 reads back as 0xFF.
                Data1Bit[location] = value != 0;
            }
            else if (size == 8)
            {
                Data8Bit[location] = (byte)value;
            }
            else if (size == 16)
            {
                Data16Bit[location] = (ushort)value;
            }
            else if (size == 32)
            {
                Data32Bit[location] = (uint)value;
            }
            else
            {
                throw new ArgumentOutOfRangeException("size");
            }
        }

        public void Clone(NvRamData other)
        {
            // ToArray gives this instance its own arrays, so later writes here do not reach other;
            // a null array stays null.
            Data1Bit = other.Data1Bit?.ToArray();
            Data8Bit = other.Data8Bit?.ToArray();
            Data16Bit = other.Data16Bit?.ToArray();
            Data32Bit = other.Data32Bit?.ToArray();
        }

        public bool Has(int size)
        {
            if (size == 1 && Data1Bit != null)
            {
                return true;
            }
            if (size == 8 && Data8Bit != null)
            {
                return true;
            }
            if (size == 16 && Data16Bit != null)
            {
                return true;
            }
            if (size == 32 && Data32Bit != null)
            {
                return true;
            }
            return false;
        }

        public bool AreArraysSameSize(NvRamData other)
        {
            // A null length equals only another null, so a missing array and an empty one count as
            // different sizes.
            return Data1Bit?.Length == other.Data1Bit?.Length
                && Data8Bit?.Length == other.Data8Bit?.Length
                && Data16Bit?.Length == other.Data16Bit?.Length
                && Data32Bit?.Length == other.Data32Bit?.Length;
        }
    }
}
