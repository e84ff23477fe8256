using System;
using System.IO;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// A stream that hands every call to the stream it wraps, and lets go of it when disposed, so a
    /// consumer that keeps a reference to the stream (a BitmapImage's StreamSource) does not keep
    /// the data alive. The wrapped stream itself is not closed.
    /// </summary>
    public class WrappingStream : Stream
    {
        private Stream _objStream;

        public WrappingStream(Stream objStream)
        {
            if (objStream == null)
                throw new ArgumentNullException("objStream");

            _objStream = objStream;
        }

        public override bool CanRead
        {
            get { return _objStream != null && _objStream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return _objStream != null && _objStream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return _objStream != null && _objStream.CanWrite; }
        }

        public override long Length
        {
            get { return WrappedStream.Length; }
        }

        public override long Position
        {
            get { return WrappedStream.Position; }
            set { WrappedStream.Position = value; }
        }

        public override void Flush()
        {
            WrappedStream.Flush();
        }

        public override int Read(byte[] arrBuffer, int iOffset, int iCount)
        {
            return WrappedStream.Read(arrBuffer, iOffset, iCount);
        }

        public override long Seek(long lOffset, SeekOrigin enumOrigin)
        {
            return WrappedStream.Seek(lOffset, enumOrigin);
        }

        public override void SetLength(long lValue)
        {
            WrappedStream.SetLength(lValue);
        }

        public override void Write(byte[] arrBuffer, int iOffset, int iCount)
        {
            WrappedStream.Write(arrBuffer, iOffset, iCount);
        }

        protected override void Dispose(bool bDisposing)
        {
            _objStream = null;
            base.Dispose(bDisposing);
        }

        private Stream WrappedStream
        {
            get
            {
                if (_objStream == null)
                    throw new ObjectDisposedException(GetType().Name);
                return _objStream;
            }
        }
    }
}
