// Stand-in for Windows.Storage.Streams (WinRT): a byte buffer and the reader the callers use on it.
namespace Windows.Storage.Streams
{
    using System;

    public interface IBuffer
    {
        uint Length { get; }
    }

    public sealed class DataReader : IDisposable
    {
        private readonly IBuffer _buffer;

        private DataReader(IBuffer buffer)
        {
            _buffer = buffer;
        }

        public static DataReader FromBuffer(IBuffer buffer) => new DataReader(buffer);

        /// <summary>The stand-in buffers hold no bytes, so nothing is filled in.</summary>
        public void ReadBytes(byte[] value)
        {
        }

        public void Dispose()
        {
        }
    }
}
