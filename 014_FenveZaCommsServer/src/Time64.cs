using System;
using System.Diagnostics;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// An object to hold a timestamp.
    /// </summary>
    [DebuggerDisplay("{Seconds}s {NanoSeconds}ns")]
    public struct Time64
    {
        /// <summary>
        /// Seconds of the timestamp.
        /// </summary>
        public uint Seconds;

        /// <summary>
        /// Nanoseconds of the timestamp.
        /// </summary>
        public uint NanoSeconds;

        /// <summary>
        /// Time64 consturctor.
        /// </summary>
        /// <param name="seconds">Seconds.</param>
        /// <param name="nanoSeconds">Nano seconds.</param>
        public Time64(uint seconds, uint nanoSeconds)
        {
            Seconds = seconds;
            NanoSeconds = nanoSeconds;
        }

        /// <summary>
        /// Converts milliseconds to a Time64.
        /// </summary>
        /// <param name="milliseconds"></param>
        /// <returns></returns>
        public static Time64 FromMilliseconds(uint milliseconds)
        {
            // Integer division drops the remainder, which becomes the nanosecond part. Example:
            // 2500 ms gives 2 s and 500 * 1000000 = 500000000 ns.
            uint seconds = milliseconds / 1000;
            // The remainder is below 1000, so the product stays under 1e9 and fits in a uint.
            return new Time64(seconds, (milliseconds - (seconds * 1000)) * 1000000);
        }

        /// <summary>
        /// Converts microseconds to a Time64.
        /// </summary>
        /// <param name="microseconds"></param>
        /// <returns></returns>
        public static Time64 FromMicroseconds(uint microseconds)
        {
            uint seconds = microseconds / 1000000;
            // Example: 1500000 us gives 1 s and 500000 * 1000 = 500000000 ns.
            return new Time64(seconds, (microseconds - (seconds * 1000000)) * 1000);
        }

        /// <summary>
        /// Converts data at specified offset to a Time64
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static Time64 FromBytes(byte[] data, int offset)
        {
            uint seconds;
            uint nanoSeconds;
            // Reads eight bytes in the machine's byte order, so the offset must leave at least
            // eight bytes in the array.
            ByteManipulators.FromTime64(BitConverter.ToUInt64(data, offset), out seconds, out nanoSeconds);
            return new Time64(seconds, nanoSeconds);
        }

        /// <summary>
        /// Convert Time64 to a byte array.
        /// </summary>
        /// <returns></returns>
        public byte[] ToBytes()
        {
            // The result is eight bytes in machine byte order, which matches what FromBytes reads
            // back.
            return BitConverter.GetBytes(ByteManipulators.ToTime64(Seconds, NanoSeconds));
        }

        /// <summary>
        /// Converts this Time64 to a text string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"{Seconds}s, {NanoSeconds}ns";
        }
    }
}
