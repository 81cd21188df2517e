/*
 * Declares the writer that the V3 index classes write through. It offers BinaryWriter-style
 * primitive writes plus a settable offset width. Those classes read BaseStream.Position to record
 * where each block starts, and add SizeOfOffsetValues to an entry's data size when they write an
 * index header.
 */
namespace FenveZa.KeypadSupport.StringDatabase
{
    using System.IO;

    internal interface IStringDatabaseWriter
    {
        /// <summary>
        /// Byte width of a stored offset. Each index adds this to its entries' fixed size to get
        /// the entry size byte in its header.
        /// </summary>
        int SizeOfOffsetValues { get; set; }

        void Write(short value);

        void Write(int value);

        void Write(long value);

        void Write(ushort value);

        void Write(uint value);

        void Write(ulong value);

        void Write(double value);

        void Write(float value);

        void Write(decimal value);

        bool IsLittleEndian { get; }

        Stream BaseStream { get; }

        void Close();

        void Flush();

        long Seek(int offset, SeekOrigin origin);

        void Write(bool value);

        void Write(byte value);

        void Write(sbyte value);

        void Write(byte[] buffer);

        void Write(byte[] buffer, int index, int count);

        void Write(char ch);

        void Write(char[] chars);

        void Write(char[] chars, int index, int count);

        void Write(string value);
    }
}
