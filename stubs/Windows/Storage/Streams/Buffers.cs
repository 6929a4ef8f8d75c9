// Stand-in for the WinRT Windows.Storage.Streams buffer API that HelperLibrary calls; buffers
// are plain byte arrays, read with DataReader and built with DataWriter.
using System;
using System.Collections.Generic;

namespace Windows.Storage.Streams
{
    /// <summary>
    /// A block of bytes. The only implementation is the stand-in's own byte buffer.
    /// </summary>
    public interface IBuffer
    {
    }

    /// <summary>
    /// IBuffer over a copy of a byte array.
    /// </summary>
    internal sealed class ByteBuffer : IBuffer
    {
        private readonly byte[] mBytes;

        internal ByteBuffer(byte[] bytes)
        {
            mBytes = (byte[])bytes.Clone();
        }

        /// <summary>
        /// A copy of the bytes of a buffer made by this stand-in.
        /// </summary>
        internal static byte[] ToArray(IBuffer buffer)
        {
            if (buffer == null)
                throw new ArgumentNullException(nameof(buffer));
            if (!(buffer is ByteBuffer byteBuffer))
                throw new ArgumentException("The buffer was not created by this stand-in.", nameof(buffer));
            return (byte[])byteBuffer.mBytes.Clone();
        }
    }

    /// <summary>
    /// Reads bytes from a buffer, front to back.
    /// </summary>
    public sealed class DataReader
    {
        private readonly byte[] mBytes;
        private int mPosition;

        private DataReader(byte[] bytes)
        {
            mBytes = bytes;
        }

        public static DataReader FromBuffer(IBuffer buffer)
        {
            return new DataReader(ByteBuffer.ToArray(buffer));
        }

        /// <summary>
        /// Number of bytes not read yet.
        /// </summary>
        public uint UnconsumedBufferLength => (uint)(mBytes.Length - mPosition);

        /// <summary>
        /// Fills the whole array with the next bytes; throws if fewer bytes are left.
        /// </summary>
        public void ReadBytes(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            if (value.Length > UnconsumedBufferLength)
                throw new InvalidOperationException("Not enough unread bytes in the buffer.");
            Array.Copy(mBytes, mPosition, value, 0, value.Length);
            mPosition += value.Length;
        }
    }

    /// <summary>
    /// Collects bytes and hands them out as a buffer.
    /// </summary>
    public sealed class DataWriter
    {
        private readonly List<byte> mBytes = new List<byte>();

        public void WriteBytes(byte[] value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            mBytes.AddRange(value);
        }

        /// <summary>
        /// Returns the bytes written so far as a buffer and leaves the writer empty.
        /// </summary>
        public IBuffer DetachBuffer()
        {
            var buffer = new ByteBuffer(mBytes.ToArray());
            mBytes.Clear();
            return buffer;
        }
    }
}
