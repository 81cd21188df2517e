using System;
using System.Collections.Generic;
using CidBlock = FenveZa.Virgo.Views.Options.SafetyUtilities.Structures.CidBlock;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers
{
    /// <summary>
    /// A wrapper of cidblock
    /// provid an overload of the constructor
    /// try to acsess the bytes of the content of the cidblock
    /// </summary>
    public class CidWrapper : StructWrapper<CidBlock>
    {
        internal CidWrapper()
        {
        }

        public CidWrapper(byte[] bytes) : base(bytes)
        {
        }

        /// <summary>
        /// The block bytes are read as consecutive 4-byte unsigned integers in machine byte order.
        /// A length that is not a multiple of 4 throws on the last partial group.
        /// </summary>
        public uint[] CreateMessageIntegers()
        {
            var result = new List<uint>();

            var bytes = ToBytes();
            for (int i = 0; i < bytes.Length; i += 4)
            {
                var integer = BitConverter.ToUInt32(bytes, i);

                result.Add(integer);
            }

            return result.ToArray();
        }
    }
}
