/*
 * Reads a sequence of elements of type T from a binary stream whose header holds a tag, a version
 * byte and an element count. The constructor consumes the header, and the first Read passes the
 * stored version to InitializeReader. Each Read then has DoRead decode one element, while a
 * counter stops reading past Count. TryPeek reuses Read and rewinds both the stream and the
 * counter. Disposing the reader disposes the stream it was given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Serialization;
using ByteConverter = Brimeto.Rw.Core.Serialization.ByteConverter;

namespace Brimeto.Rw.IO.BinaryStreams
{
    public abstract class StreamReaderBase<T> : IDisposable
    {
        /// <summary>
        /// Version byte returned by the tag check, kept until the first Read hands it to
        /// InitializeReader.
        /// </summary>
        private readonly byte serializerVersion;

        private bool readerIsInitialized;
        private readonly Stream stream;
        private readonly long count;
        private long position;

        #region Constructor & Inherit

        protected StreamReaderBase(Stream stream, string tag)
        {
            this.stream = stream ?? throw new ArgumentNullException("stream");

            // Check for tag
            var sTag = ByteConverter.ConvertSerializerTag(tag);

            // Read tag if existing and check it
            byte version = ByteConverter.ReadSerializerTag(stream, sTag);

            // Store the version
            serializerVersion = version;

            // Store number of elements
            var elementCount = new byte[8];
            stream.ReadFully(elementCount, 0, 8);
            // The count is the 8 bytes after the tag data, decoded as Int64 in the machine's byte
            // order by BitConverter.
            count = BitConverter.ToInt64(elementCount, 0);

            // Initialize position
            Position = 0;
        }

        protected abstract void InitializeReader(byte version);

        protected abstract T DoRead(Stream stream);

        #endregion

        #region Properties

        protected Stream Stream
        {
            get
            {
                return this.stream;
            }
        }

        public long Count
        {
            get
            {
                return this.count;
            }
        }

        /// <summary>
        /// Position of the next element after Read is called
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

        #endregion

        #region Read

        public T Read()
        {
            // Initialize the first element if needed
            if (readerIsInitialized == false)
            {
                // Initialization waits for the first Read, so subclasses set up version-specific
                // state once, and only if something is read.
                InitializeReader(serializerVersion);
                readerIsInitialized = true;
            }

            // Position counts elements already read: with Count 3, reads at Position 0, 1 and 2
            // succeed and a fourth throws.
            if (Position >= Count)
                throw new InvalidOperationException(String.Format("Cannot read behind end of stream (Position: {0}, Count: {1}).", Position, Count));

            T value = DoRead(Stream);
            Position++;

            return value;
        }

        /// <summary>
        /// Peeks the next element without advancing the position (only if the stream can seek)
        /// </summary>
        protected internal bool TryPeek(out T element)
        {
            if (Stream.CanSeek)
            {
                if (Position < Count)
                {
                    var position = Stream.Position;
                    element = Read();
                    Stream.Position = position;
                    var id = Position;
                    // Read advanced Position by one, so it is stepped back: peeking at Position 2
                    // reads the element, moves to 3, then returns to 2.
                    Position = id - 1;
                    return true;
                }

                throw new InvalidOperationException(String.Format("Cannot read behind end of stream (Position: {0}, Count: {1}).", Position, Count));
            }

            // A stream that cannot seek cannot be rewound, so nothing is read and false is
            // returned with a default element.
            element = default(T);
            return false;
        }

        /// <summary>
        /// Runs lazily, so nothing is read until the sequence is enumerated, and each step goes
        /// through Read and its bounds check.
        /// </summary>
        public IEnumerable<T> ReadAll()
        {
            for (int i = 0; i < Count; i++)
                yield return Read();
        }

        #endregion

        #region Don't Need IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            Stream.Dispose();
        }

        #endregion
    }
}
