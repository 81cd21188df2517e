/*
 * Stream wrapper that forwards every read, write, seek and property to an inner stream and runs a
 * callback on disposal. This lets objects the inner stream depends on close together with it.
 */
using System;
using System.IO;

namespace FenveZa.DeviceSupport
{
    internal class OnDisposeStream : Stream
    {
        private readonly Action _onDispose;
        private readonly Stream _stream;

        public OnDisposeStream(Stream stream, Action onDispose)
        {
            _stream = stream;
            _onDispose = onDispose;
        }

        public override bool CanRead => _stream.CanRead;

        public override bool CanSeek => _stream.CanSeek;

        public override bool CanWrite => _stream.CanWrite;

        public override long Length => _stream.Length;

        public override long Position
        {
            get => _stream.Position;

            set => _stream.Position = value;
        }

        /// <summary>
        /// The inner stream is not disposed here, so the callback owns all cleanup. It runs on
        /// every Dispose call whatever the disposing flag, so disposing twice runs it twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _onDispose();
        }

        public override void Flush() => _stream.Flush();

        public override int Read(byte[] buffer, int offset, int count) => _stream.Read(buffer, offset, count);

        public override long Seek(long offset, SeekOrigin origin) => _stream.Seek(offset, origin);

        public override void SetLength(long value) => _stream.SetLength(value);

        public override void Write(byte[] buffer, int offset, int count) => _stream.Write(buffer, offset, count);
    }
}
