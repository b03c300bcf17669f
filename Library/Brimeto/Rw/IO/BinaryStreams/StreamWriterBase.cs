/*
 * Writes a sequence of elements of type T to a stream behind a header of tag bytes, one version
 * byte and an 8-byte element count. The constructor writes the header with a count of -1. Write
 * hands each element to DoWrite and counts it. Dispose goes back to overwrite the count with the
 * number written, then flushes and disposes the writer and its stream.
 */
using System;
using System.IO;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.IO.BinaryStreams
{
    public abstract class StreamWriterBase<T> : IDisposable
    {
        // Constant offset of the element count
        private readonly long elementCountOffset;

        private readonly BinaryWriter writer;
        private long position;

        protected StreamWriterBase(Stream stream, string tag, byte version)
        {
            if (stream == null)
            {
                throw new ArgumentNullException();
            }

            // Start with a suitable binary writer
            writer = new BinaryWriter(stream);

            // Initialize position = start of stream + write tag
            Position = 0;

            // Write tag
            var sTag = ByteConverter.ConvertSerializerTag(tag);
            stream.Write(sTag, 0, sTag.Length);

            // Write serializer version
            stream.WriteByte(version);

            // Store the offset where to write the element count
            elementCountOffset = stream.Position;

            // Write ElementCount uninitialized
            PatchCount(-1);
        }

        protected BinaryWriter BinaryWriter
        {
            get { return writer; }
        }

        /// <summary>
        /// Position of the next element after Write
        /// </summary>
        public long Position
        {
            get
            {
                return this.position;
            }
            private set
            {
                this.position = value;
            }
        }

        public void Write(T element)
        {
            DoWrite(BinaryWriter, element);
            // Position is the number of elements written so far and becomes the final count.
            Position++;
        }

        protected abstract void DoWrite(BinaryWriter writer, T element);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (BinaryWriter != null)
                {
                    // Writing three elements leaves Position at 3, which replaces the -1
                    // placeholder.
                    PatchCount(Position);
                    BinaryWriter.Flush();
                    BinaryWriter.Dispose();
                }
            }
        }

        internal void PatchCount(long count)
        {
            var writer = BinaryWriter;
            if (writer != null)
            {
                // Seeking to the recorded offset needs a seekable stream, and it leaves the stream
                // just after the count, where any further elements would be written.
                writer.BaseStream.Position = elementCountOffset;
                var elementCounts = BitConverter.GetBytes(count);
                writer.Write(elementCounts);
            }
        }
    }
}
