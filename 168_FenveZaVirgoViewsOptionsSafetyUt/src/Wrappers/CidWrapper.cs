#region Using Directives

using System;
using System.Collections.Generic;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;

#endregion

// ReSharper disable once CheckNamespace
namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers
{
    /// <summary>
    /// Class enabling easier management of a command id (cid) object created by the <see cref="SafetyComponent"/>.
    /// </summary>
    public class CidWrapper : StructWrapper<CidBlock>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        internal CidWrapper() { }

        /// <summary>
        /// Initialises a new instance of the <see cref="CidWrapper"/> class from the given byte array.
        /// </summary>
        /// <param name="bytes">Array of bytes that have been previously obtained from the <see cref="StructWrapper{T}.ToBytes"/> method.</param>
        /// <remarks>
        /// As there is no length check, the method expects the byte count to be exactly equal
        /// to the length of the command structure.
        /// </remarks>
        public CidWrapper(byte[] bytes) : base(bytes) { }

        /// <summary>
        /// Splits the serialised command block into 32-bit integers in machine byte order. Four
        /// bytes make one integer, so a 16-byte block gives 4 values; a length that is not a
        /// multiple of 4 throws on the final partial read.
        /// </summary>
        public uint[] CreateMessageIntegers()
        {
            var output = new List<UInt32>();
            var byteArray = ToBytes();
            
            for(int i = 0; i < byteArray.Length; i += 4)
            {
                UInt32 result = BitConverter.ToUInt32(byteArray, i);
                output.Add(result);
            }
            return output.ToArray();
        }
    }
}
