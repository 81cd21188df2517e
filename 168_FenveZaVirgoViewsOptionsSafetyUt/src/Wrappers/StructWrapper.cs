using System;
using System.Runtime.InteropServices;


namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers
{
    /// <summary>
    /// Base for wrappers that turn a marshalled struct into bytes and back; T's layout decides the
    /// byte size and order.
    /// </summary>
    public abstract class StructWrapper<T> where T : struct
    {
        internal T Content;

        protected StructWrapper()
        {
        }

        protected StructWrapper(byte[] bytes)
        {
            this.Content = ConvertBytesToStruct(bytes);
        }

        /// <summary>
        /// Size of the unmanaged layout, which can differ from the managed size for fields such as
        /// fixed arrays.
        /// </summary>
        public static int GetContentSize()
        {
            return Marshal.SizeOf(typeof (T));
        }

        /// <summary>
        /// Converts the content of this Wrapper instance into a byte array
        /// </summary>
        public byte[] ToBytes()
        {
            return ConvertStructToBytes(this.Content);
        }

        /// <summary>
        /// Static utility method that converts a byte array into the generic structure
        /// </summary>
        internal static T ConvertBytesToStruct(byte[] bytes)
        {
            // Input shorter than the struct is copied only in part, and the rest of the unmanaged
            // block is not cleared, so the tail fields take whatever was in that memory. Longer
            // input is cut to the struct size. Null input throws.
            IntPtr ptr = Marshal.AllocHGlobal(GetContentSize());
            Marshal.Copy(bytes, 0, ptr, Math.Min(bytes.Length, GetContentSize()));
            T item = (T) Marshal.PtrToStructure(ptr, typeof(T));
            // Not in a finally block, so if the copy or marshal throws, this memory is never
            // freed.
            Marshal.FreeHGlobal(ptr);
            return item;
        }

        /// <summary>
        /// Static utility method that converts a generic structure into a byte array
        /// </summary>
        internal static byte[] ConvertStructToBytes(T item)
        {
            int structSize = GetContentSize();
            byte[] bytes = new byte[structSize];
            IntPtr ptr = Marshal.AllocHGlobal(structSize);

            // With fDeleteOld set to true, the marshaller tries to free what it takes to be old
            // content in the new, uninitialised block.
            Marshal.StructureToPtr(item, ptr, true);
            Marshal.Copy(ptr, bytes, 0, structSize);
            Marshal.FreeHGlobal(ptr);
            return bytes;
        }
    }
}
