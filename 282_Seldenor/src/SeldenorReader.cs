/*
 * Decodes a little-endian binary format from an IInputStream: fixed-width integers and floats,
 * size-prefixed strings, blobs, lists nested up to five levels, and objects that implement
 * ISeldenorSerializable by calling back into the reader. Every byte passes through ReadFromStream,
 * which reads in chunks of at most 65536 bytes. While an indexed iterative sequence is being read,
 * ReadFromStream also copies what it read into a shared in-memory top stream. Counts and lengths
 * come from ReadSize, whose first byte either is the value itself or says whether a 4- or 8-byte
 * integer follows. With indexing on, an iterative sequence is read eagerly into the top stream
 * together with a header and an index of item offsets; with indexing off it is only wrapped at the
 * current stream position and nothing is consumed.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Seldenor
{
    /// <summary>
    /// This component reads Seldenor serialized data from an <see cref="IInputStream"/>.
    /// </summary>
    public class SeldenorReader : IDisposable
    {
        #region Members

        /// <summary>
        /// Source of every byte; Dispose sets it to null.
        /// </summary>
        private IInputStream m_stream;
        /// <summary>
        /// Scratch space for FillBuffer; the widest fixed-width read is 8 bytes, so 16 is enough.
        /// </summary>
        private byte[] m_buffer;
        /// <summary>
        /// When true, Read&lt;T&gt;(out IIterativeSequence&lt;T&gt;) consumes the whole sequence
        /// and builds an in-memory index. When false it only records the start offset on m_stream.
        /// </summary>
        private bool m_iterseqIndexing;
        /// <summary>
        /// Current nesting depth of indexed iterative sequences: 0 outside any, 1 in the top-level
        /// sequence, 2 in a sequence read from inside a top-level item. Anything deeper throws
        /// NotSupportedException.
        /// </summary>
        private int m_iterseqLevel;
        /// <summary>
        /// Number of top-level sequences this reader has started; a second one throws
        /// NotSupportedException.
        /// </summary>
        private int m_iterseqTopCount;
        /// <summary>
        /// Created when the top-level sequence starts. From then on ReadFromStream appends every
        /// byte it reads to it, and headers and indexes are written into it, so it becomes the data
        /// behind the returned sequence.
        /// </summary>
        private BlobOutputStream m_iterseqTopStream;

        #endregion // Members

        #region Construction/Destruction

        /// <summary>
        /// Constructs a new instance of this component with the specified input stream and
        /// iterative sequence setting.
        /// </summary>
        /// <param name="underlyingStream">An unterlying <see cref="IInputStream"/> object.</param>
        /// <param name="iterseqIndexing">False if iterative sequences does not need to be indexed on reading;
        /// otherwise true.</param>
        public SeldenorReader(IInputStream underlyingStream, bool iterseqIndexing)
        {
            // The null check runs before any field is set, so a failed construction leaves nothing
            // half-initialised.
            if (underlyingStream == null)
            {
                throw new ArgumentNullException("underlyingStream");
            }

            m_stream = underlyingStream;
            m_buffer = new byte[16];
            m_iterseqIndexing = iterseqIndexing;
            // Start outside any iterative sequence with no top stream, so ReadFromStream mirrors
            // nothing until the first indexed sequence begins.
            m_iterseqLevel = 0;
            m_iterseqTopCount = 0;
            m_iterseqTopStream = null;
        }

        /// <summary>
        /// Constructs a new instance of this component with the specified input stream and
        /// default iterative sequence setting of true.
        /// </summary>
        /// <param name="underlyingStream">An unterlying <see cref="IInputStream"/> object.</param>
        public SeldenorReader(IInputStream underlyingStream)
            : this(underlyingStream, true)
        { }

        #endregion // Construction/Destruction

        #region Open & Close Methods

        /// <summary>
        /// Gets the underlying <see cref="IInputStream"/> object.
        /// </summary>
        /// <returns>The underlying <see cref="IInputStream"/> object.</returns>
        public IInputStream InputStream
        {
            get { return m_stream; }
        }

        /// <summary>
        /// Closes the underlying stream; cleans up any unmanaged resources.
        /// </summary>
        public void Close()
        {
            // Close and Dispose take the same path; both close the stream through Dispose(true).
            Dispose(true);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        /// <param name="disposing">Is it being disposed from a call to Dispose()?</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit dispose closes the stream. The fields are nulled either way, so any
            // later read on this instance finds no stream and no buffer.
            if (disposing)
            {
                // dispose any managed resources
                if (m_stream != null)
                {
                    m_stream.Close();
                }
            }
            m_stream = null;
            m_buffer = null;
        }

        /// <summary>
        /// Closes the underlying stream; Cleans up any unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        #endregion // Open & Close Methods

        #region Exception handling.

        /// <summary>
        /// The function is called when SeldenorReader generates an exception.
        /// </summary>
        /// <param name="e">Exception generated.</param>
        /// <example>
        /// Example of using a derived class to overload the OnException method:
        /// <code>
        /// public class CSeldenorReader : SeldenorReader
        /// {
        ///     protected override void OnException(System.Exception e)
        ///     {
        ///         try
        ///         {
        ///             System.Diagnostics.Debug.Assert(false, e.Message);
        ///         }
        ///         finally
        ///         {
        ///             throw e;
        ///         }
        ///     }
        /// }
        /// </code>
        /// </example>
        protected virtual void OnException(System.Exception e)
        {
            // By default the given exception is wrapped in UnmarshalOutOfBoundsException; derived
            // classes may override this to assert, log or rethrow.
            throw new UnmarshalOutOfBoundsException(e);
        }

        #endregion   // Exception handling.

        #region Miscellaneous Methods

        /// <summary>
        /// Reads block from the input stream.
        /// </summary>
        /// <param name="dataBuffer">A buffer containing data bytes read from the stream.</param>
        /// <param name="bytesToRead">Number of bytes to be read.</param>
        /// <param name="exactLength">True if number of bytes to be read must be the same as
        /// <paramref name="bytesToRead"/>; otherwise false.</param>
        /// <returns>The number of bytes read.</returns>
        public int ReadFromStream(byte[] dataBuffer, int bytesToRead, bool exactLength)
        {
            // Fills dataBuffer from offset 0 using calls of at most 65536 bytes. TryRead may
            // return fewer bytes than asked, so the loop keeps going until the count is met or
            // TryRead returns 0. Example: bytesToRead 100000 first asks for 65536, then for the
            // remaining 34464, or more passes if reads come back short.
            int numBytesToRead = bytesToRead;
            int bytePos = 0;
            int actualNumRead = 0;
            int readSize = 0;
            int numRead = 0;

            while (numBytesToRead > 0)
            {
                readSize = (numBytesToRead > 65536) ? 65536 : numBytesToRead;
                numRead = m_stream.TryRead(dataBuffer, bytePos, readSize);
                // A zero read is taken as end of stream; the shortfall is only an error when
                // exactLength is set.
                if (numRead == 0)
                {
                    break;
                }
                bytePos += numRead;
                numBytesToRead -= numRead;
                actualNumRead += numRead;

                // During an indexed sequence, the bytes just read (the last numRead bytes ending
                // at bytePos) are mirrored into the top stream, so its contents follow the input
                // byte for byte.
                if (m_iterseqIndexing && m_iterseqTopStream != null)
                {
                    m_iterseqTopStream.Write(dataBuffer, bytePos - numRead, numRead);
                }
            }

            // With exactLength, a short read throws UnmarshalOutOfBoundsException; without it, the
            // caller gets the smaller count and must check it.
            if (exactLength && (actualNumRead != bytesToRead))
            {
                throw new UnmarshalOutOfBoundsException();
            }

            return actualNumRead;
        }

        /// <summary>
        /// Reads iterative sequence item.
        /// </summary>
        /// <param name="length">The number of bytes to be read from the stream.</param>
        private void ReadIterSeqStream(long length)
        {
            // Consumes length bytes of an item whose size is known, in chunks of 65536, without
            // decoding them. The data is thrown away here and survives only through the mirroring
            // in ReadFromStream. Example: length 70000 reads 65536 bytes, then 4464.
            long numBytesToRead = length;
            byte[] dataBuffer = new byte[65536];
            int readSize = 0;
            while (numBytesToRead > 0)
            {
                if (numBytesToRead > 65536)
                {
                    readSize = 65536;
                }
                else
                {
                    readSize = (int)numBytesToRead;
                }
                // Exact reads make a truncated item throw instead of counting down bytes that
                // never arrived.
                ReadFromStream(dataBuffer, readSize, true);
                numBytesToRead -= readSize;
            }
        }

        /// <summary>
        /// Fills the underlying buffer with numBytes or returns a UnmarshalOutOfBoundsException.
        /// </summary>
        /// <param name="numBytes">The number of bytes to read.</param>
        /// <exception cref="UnmarshalOutOfBoundsException">If it cannot fill the buffer with numBytes</exception>
        private void FillBuffer(int numBytes)
        {
            // Every fixed-width read goes through here, so it is mirrored as well when indexing.
            // numBytes must not exceed the 16 bytes of m_buffer.
            ReadFromStream(m_buffer, numBytes, true);
        }

        /// <summary>
        /// Reads the raw bytes from the underlying stream.
        /// </summary>
        /// <param name="numBytes">The number of bytes to read.</param>
        /// <returns>Array of bytes if succeed; otherwise, null.</returns>
        /// <exception cref="UnmarshalOutOfBoundsException">If it cannot read numBytes</exception>
        public byte[] ReadRawBytes(int numBytes)
        {
            // A new array sized exactly numBytes is made for each call. A short stream throws, so
            // the array that comes back is always fully filled.
            byte[] rawBytes = new byte[numBytes];
            ReadFromStream(rawBytes, numBytes, true);
            return rawBytes;
        }

        /// <summary>
        /// Reads the size from the underlying stream. An InvalidDataException exception
        /// is thrown if the parameter <paramref name="Check"/> is true and the next
        /// value is not a size. Check is used to determine the end of an iterative sequence.
        /// </summary>
        /// <param name="Check">True if need to check that the next value is indeed size; otherwise, false.</param>
        /// <returns>The extracted size.</returns>
        /// <exception cref="UnmarshalOutOfBoundsException">If it cannot read size</exception>
        /// <exception cref="InvalidDataException">
        /// If Check is true and the next value is not indeed a size.
        /// </exception>
        public long ReadSize(bool Check)
        {
            // The first byte selects the encoding: 0xFF is the end marker (-1), 0xFE means an
            // Int64 follows, 0xFD means an Int32 follows, and any other byte from 0 to 0xFC is the
            // size itself. Example: 0x10 gives 16; FD 00 01 00 00 gives 256.
            byte num = ReadByte();
            
            if (num == 0xFF)
            {
                // Check is for places where a size is mandatory. With Check false the caller sees
                // -1, which the iterative sequence reader takes to mean an item of unknown length.
                if (Check)
                {
                    throw new InvalidDataException();
                }

                return -1L;
            }
            else if (num == 0xFE)
            {
                return ReadInt64();
            }
            else if (num == 0xFD)
            {
                // The 4-byte form is signed, so a value with its top bit set comes back negative;
                // callers that test size <= 0 treat it as empty.
                return ReadInt32();
            }
            else
            {
                return (long)num;
            }
        }

        /// <summary>
        /// Reads the size from the underlying stream.
        /// </summary>
        /// <returns>The extracted size.</returns>
        /// <exception cref="UnmarshalOutOfBoundsException">If it cannot read size</exception>
        public int ReadSize()
        {
            // Uses the checked form, so the 0xFF marker throws InvalidDataException here. A value
            // above Int32.MaxValue, which only the 8-byte form can carry, throws
            // NotSupportedException.
            long size = ReadSize(true);
            if (size > Int32.MaxValue)
            {
                throw new System.NotSupportedException();
            }

            return (int)size;
        }        

        #endregion // Miscellaneous Methods

        #region ReadValue Methods

        /// <summary>
        /// Extracts a boolean from the underlying input stream.
        /// </summary>
        /// <returns>The extracted boolean</returns>
        /// <exception cref="UnmarshalOutOfBoundsException">If size to be read is different than
        /// the actual number of bytes read.</exception>
        public bool ReadBoolean()
        {
            // Any nonzero byte counts as true, not only 1.
            return ((ReadByte() == 0) ? false : true);
        }

        /// <summary>
        /// Extracts an unsigned byte from the underlying input stream.
        /// </summary>
        /// <returns>The extracted unsigned byte</returns>
        public byte ReadByte()
        {
            FillBuffer(1);
            return m_buffer[0];
        }

        /// <summary>
        /// Extracts a 16 bit unsigned integer from the underlying input stream.
        /// </summary>
        /// <returns>The extracted 16 bit unsigned integer</returns>
        public UInt16 ReadUInt16()
        {
            FillBuffer(2);
            // Little-endian: the first byte read is the low byte. Example: bytes 34 12 give
            // 0x1234.
            return (UInt16)((m_buffer[1] << 8) | m_buffer[0]);
        }

        /// <summary>
        /// Extracts a 16 bit signed integer from the underlying input stream.
        /// </summary>
        /// <returns>The extracted 16 bit signed integer</returns>
        public Int16 ReadInt16() { return (Int16)ReadUInt16(); }

        /// <summary>
        /// Extracts a 32 bit unsigned integer from the underlying input stream.
        /// </summary>
        /// <returns>The extracted 32 bit unsigned integer</returns>
        public UInt32 ReadUInt32()
        {
            FillBuffer(4);
            // Same little-endian order over four bytes. Casting to UInt32 before shifting keeps
            // m_buffer[3] << 24 from becoming a negative int.
            return (((UInt32)m_buffer[3]) << 24) |
                   (((UInt32)m_buffer[2]) << 16) |
                   (((UInt32)m_buffer[1]) << 8) |
                   m_buffer[0];
        }

        /// <summary>
        /// Extracts a 32 bit signed integer from the underlying input stream.
        /// </summary>
        /// <returns>The extracted 32 bit signed integer</returns>
        public Int32 ReadInt32() { return (Int32)ReadUInt32(); }

        /// <summary>
        /// Extracts a 64 bit unsigned integer from the underlying input stream.
        /// </summary>
        /// <returns>The extracted 64 bit unsigned integer</returns>
        public UInt64 ReadUInt64()
        {
            FillBuffer(8);
            // Each byte is widened to UInt64 before shifting, because an int shift by 32 or more
            // would wrap its shift count instead of moving the bits.
            return (((System.UInt64)m_buffer[7]) << 56) |
                   (((System.UInt64)m_buffer[6]) << 48) |
                   (((System.UInt64)m_buffer[5]) << 40) |
                   (((System.UInt64)m_buffer[4]) << 32) |
                   (((System.UInt64)m_buffer[3]) << 24) |
                   (((System.UInt64)m_buffer[2]) << 16) |
                   (((System.UInt64)m_buffer[1]) << 8) |
                   m_buffer[0];
        }

        /// <summary>
        /// Extracts a 64 bit signed integer from the underlying input stream.
        /// </summary>
        /// <returns>The extracted 64 bit signed integer</returns>
        public Int64 ReadInt64() { return (Int64)ReadUInt64(); }

        /// <summary>
        /// Extracts a singel-precision floating point number from the underlying input stream.
        /// </summary>
        /// <returns>The extracted singel-precision floating point number</returns>
        public unsafe Single ReadSingle()
        {
            // Reinterprets the four raw bits as an IEEE 754 single instead of converting the
            // integer value; the assembly must allow unsafe code.
            UInt32 intVal = ReadUInt32();
            return *((float*)&intVal);
        }

        /// <summary>
        /// Extracts a double-precision floating point number from the underlying input stream.
        /// </summary>
        /// <returns>The extracted double-precision floating point number</returns>
        public unsafe Double ReadDouble()
        {
            // Same bit reinterpretation as ReadSingle, over eight bytes as an IEEE 754 double.
            UInt64 intVal = ReadUInt64();
            return *((double*)&intVal);
        }

        /// <summary>
        /// Extracts a character from the underlying input stream.
        /// </summary>
        /// <returns>The extracted character</returns>
        public Char ReadChar() { return (Char)ReadUInt16(); }

        /// <summary>
        /// Extracts a string from the underlying input stream.
        /// </summary>
        /// <returns>The extracted string</returns>
        public String ReadString()
        {
            // The size counts UTF-16 code units, so twice that many bytes follow. A size of 0, or
            // a negative 4-byte size, returns null rather than an empty string.
            int size = ReadSize();
            if (size <= 0)
            {
                return null;
            }
            byte[] bytes = ReadRawBytes(size * 2);
            char[] data = new char[size];
            // BlockCopy moves the bytes into the char array in memory order, so each pair becomes
            // one char in the machine's byte order; on little-endian machines this matches the
            // integer reads above. Example: size 2 with bytes 41 00 42 00 gives "AB".
            System.Buffer.BlockCopy(bytes, 0, data, 0, size * 2);
            return new System.String(data);
        }

        /// <summary>
        /// Extracts a 8-bit UTF string from the underlying input stream.
        /// </summary>
        /// <returns>The extracted 8-bit UTF string.</returns>
        public byte[] ReadStringA()
        {
            // Returns the bytes undecoded; unlike ReadString, a size of 0 yields an empty array,
            // never null.
            int size = this.ReadSize();
            if (size <= 0)
            {
                return new byte[0];
            }

            byte[] data = this.ReadRawBytes(size);
            return data;
        }

        /// <summary>
        /// Extracts a serializable object from the underlying input stream.
        /// </summary>
        /// <param name="serializableObject">An extracted serializable object.</param>
        public void Read(ISeldenorSerializable serializableObject)
        {
            // Decoding is handed to the object, which calls back into this reader for its fields,
            // so the stream advances by whatever the object reads.
            if (serializableObject == null)
            {
                throw new ArgumentNullException("serializableObject");
            }
            serializableObject.Read(this);
        }

        /// <summary>
        /// Extracts a blob's data from the underlying input stream.
        /// </summary>
        /// <param name="blobValue">A reference to a <see cref="BlobStream"/> object into
        /// which the data is extracted to.</param>
        public void Read(BlobStream blobValue)
        {
            if (blobValue == null)
            {
                throw new ArgumentNullException("blobValue");
            }

            // The blob is emptied first, so a zero or negative size leaves it empty instead of
            // holding old data.
            blobValue.Clear();

            // The checked form makes the 0xFF marker throw. Sizes across the Int64 range are
            // accepted here, unlike ReadSize().
            long size = ReadSize(true);
            if (size <= 0)
            {
                return;
            }

            const int BUFFER_SIZE = 65536;
            // The length is set to the full size up front. The data is then copied through a
            // buffer of min(size, 65536) bytes. Example: size 100000 gives a 65536-byte buffer
            // that is filled twice, with 65536 and then 34464 bytes.
            blobValue.SetLength(size);
            int readSize = 0;
            byte[] buffer = new byte[(size > BUFFER_SIZE) ? BUFFER_SIZE : (int)size];
            while (size > 0)
            {
                readSize = (size > BUFFER_SIZE) ? BUFFER_SIZE : (int)size;
                // Exact reads make a truncated blob throw partway, after the earlier chunks have
                // already been written to blobValue.
                ReadFromStream(buffer, readSize, true);
                blobValue.Write(buffer, 0, (int)readSize);
                size -= readSize;
            }
        }

        /// <summary>
        /// Reads an iterative sequence from the underlying stream.
        /// </summary>
        /// <typeparam name="T">The type of iterative sequence element.</typeparam>
        /// <param name="v">An instance of IIterativeSequence.</param>
        public void Read<T>(out IIterativeSequence<T> v)
            where T : ISeldenorSerializable, new()
        {
            // Only the top-level indexed call and the non-indexed path assign a sequence. A
            // level-2 call leaves v null, because its data lives inside the top stream.
            v = null;
            byte control;
            long itemSize;

            if (m_iterseqIndexing)
            {
                control = 0;
                itemSize = 0;
                // blobStream collects this sequence's index: one Int64 offset per item, then the
                // index's own start offset. It is appended to the top stream after the items.
                BlobStream blobStream = new BlobStream();
                SeldenorWriter seldenorWriter = new SeldenorWriter(new BlobOutputStream(blobStream));
                IndexedIterativeSequenceHeader hdr = new IndexedIterativeSequenceHeader();
                // The level rises on entry and falls at the end. A top-level item whose Read calls
                // this method again therefore runs at level 2.
                m_iterseqLevel++;
                if (m_iterseqLevel > 2)
                {
                    throw new System.NotSupportedException("Iterative sequence cannot be nested for depth greater than 2.");
                }
                hdr.SequenceLevel = m_iterseqLevel;
                hdr.ItemCount = 0;

                // Only the top level creates the top stream; a level-2 call must find one already
                // there, otherwise the input is treated as invalid.
                if (m_iterseqLevel == 1)
                {
                    m_iterseqTopCount++;
                    if (m_iterseqTopCount > 1)
                    {
                        throw new System.NotSupportedException("Cannot have more than one top level iterative sequence.");
                    }

                    // The top stream is created before any control byte is read, so every byte
                    // consumed from here on, including the markers below, is mirrored into it
                    // right after the header.
                    m_iterseqTopStream = new BlobOutputStream(new BlobStream());
                }
                else if (m_iterseqTopStream == null)
                {
                    throw new InvalidDataException();
                }

                long hdrStartPos = 0;
                long indexStartPos = 0;
                long indexPtr = 0;

                // store the starting position
                hdrStartPos = m_iterseqTopStream.Position;
                // hdrWriter writes straight into the top stream at hdrStartPos, which is where the
                // returned sequence will start.
                var hdrWriter = new SeldenorWriter(m_iterseqTopStream);

                // write a placeholder header, re-written once the index is known
                hdr.Write(hdrWriter);

                // The sequence must open with the control byte 83; any other byte throws
                // UnmarshalOutOfBoundsException.
                control = ReadByte();
                if (control != 83)
                {
                    throw new UnmarshalOutOfBoundsException();
                }

                while (true)
                {
                    // Each item is introduced by 69 and the sequence ends with 70; any other byte
                    // is malformed input.
                    control = ReadByte();
                    if (control != 70 &&
                        control != 69)
                    {
                        throw new UnmarshalOutOfBoundsException();
                    }

                    if (control == 70)
                    {
                        break;
                    }

                    // get item size
                    itemSize = ReadSize(false);

                    // store the index for the current item
                    indexPtr = m_iterseqTopStream.Position;
                    // The offset is taken after the control byte and size prefix have been
                    // mirrored but before the body is, so each index entry points at the start of
                    // that item's body in the top stream.
                    seldenorWriter.Write(indexPtr);

                    // A negative size, as from the 0xFF marker, means the length is not known in
                    // advance, so a T is decoded just to consume its bytes; otherwise exactly
                    // itemSize bytes are skipped. Either way the bytes reach the top stream
                    // through ReadFromStream.
                    if (itemSize < 0)
                    {
                        var tmp = new T();
                        // If T's Read reads a nested iterative sequence, that call runs at level 2
                        // and writes its own header and index into the same top stream.
                        Read(tmp);
                    }
                    else
                    {
                        ReadIterSeqStream(itemSize);
                    }
                    
                    hdr.ItemCount++;
                }

                // An empty sequence gets no index, and its header keeps ItemCount 0 and the
                // placeholder's IndexOffset.
                if (hdr.ItemCount > 0)
                {
                    // The index goes right after the last mirrored byte, which is the 70 end
                    // marker. Example: items whose bodies start at offsets 20 and 45, with the end
                    // marker ending at 60, give index entries 20, 45 and 60, placed at offset 60.
                    indexStartPos = m_iterseqTopStream.Position;
                    seldenorWriter.Write(indexStartPos);
                    seldenorWriter.WriteEnd();
                    hdr.IndexOffset = indexStartPos;

                    // re-write header
                    m_iterseqTopStream.Position = hdrStartPos;
                    // The header is overwritten in place at hdrStartPos, so the final header must
                    // take the same number of bytes as the placeholder or it would overwrite the
                    // item data after it.
                    hdr.Write(hdrWriter);

                    // copy blob stream to top stream
                    m_iterseqTopStream.Position = indexStartPos;

                    // The index blob is rewound and copied in chunks of 65536 bytes to
                    // indexStartPos, because the header rewrite moved the position back. This copy
                    // is what makes IndexOffset point at real data.
                    blobStream.Seek(0, SeekOrigin.Begin);
                    long blobStrmLength = blobStream.Length;
                    long numBytesToRead = blobStrmLength;
                    int readSize = 0;
                    int numReadBytes = 0;
                    byte[] tmpBuffer = new byte[65536];
                    while (numBytesToRead > 0)
                    {
                        readSize = 65536;
                        if (numBytesToRead < readSize)
                        {
                            readSize = (int)numBytesToRead;
                        }
                        // The count Read actually returns is what gets written and subtracted, so
                        // a short read just takes another pass.
                        numReadBytes = blobStream.Read(tmpBuffer, 0, readSize);
                        m_iterseqTopStream.Write(tmpBuffer, 0, numReadBytes);
                        numBytesToRead -= numReadBytes;
                    }
                }

                // Only the outermost call finishes the top stream and hands out the sequence. The
                // sequence reads back from the same blob the top stream wrote to, starting at the
                // level-1 header.
                if (m_iterseqLevel == 1)
                {
                    m_iterseqTopStream.WriteEnd();
                    var iterseq = new IndexedIterativeSequence<T>();
                    iterseq.InputStream = new BlobInputStream(m_iterseqTopStream.BaseStream);
                    iterseq.StartOffset = hdrStartPos;
                    v = iterseq;
                }

                m_iterseqLevel--;
            }
            else
            {
                // Without indexing no bytes are consumed here. The returned sequence shares
                // m_stream and starts at its current position, so later reads through this reader
                // move the same stream.
                long startOffset = m_stream.Position;

                // create an iterative sequence over the underlying stream
                var iterseq = new IndexedIterativeSequence<T>();
                iterseq.InputStream = m_stream;
                iterseq.StartOffset = startOffset;
                v = iterseq;
            }         
        }

        #region Std::Vector methods

        /// <summary>
        /// Reads a std::vector&lt;bool&gt; from the underlying stream.
        /// </summary>
        /// <param name="v">An instance of std::vector&lt;bool&gt; from which to read from.</param>
        public void Read(List<bool> v)
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            // The list is cleared before the count is read, so a zero count leaves it empty rather
            // than holding old elements.
            v.Clear();

            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            // Capacity is preset from the count so the adds do not reallocate. Each element is
            // then one byte, where nonzero means true.
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                v.Add(ReadBoolean());
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;byte&gt; from the underlying stream.
        /// </summary>
        /// <param name="v">An instance of std::vector&lt;byte&gt; from which to read from.</param>
        public void Read(List<byte> v)
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                // Each element is a separate one-byte read through FillBuffer and ReadFromStream.
                v.Add(ReadByte());
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;short&gt; from the underlying stream.
        /// </summary>
        /// <param name="v">An instance of std::vector&lt;short&gt; from which to read from.</param>
        public void Read(List<Int16> v)
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                // Each element is two little-endian bytes.
                v.Add(ReadInt16());
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;int&gt; from the underlying stream.
        /// </summary>
        /// <param name="v">An instance of std::vector&lt;int&gt; from which to read from.</param>
        public void Read(List<Int32> v)
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                // Each element is four little-endian bytes.
                v.Add(ReadInt32());
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;long&gt; from the underlying stream.
        /// </summary>
        /// <param name="v">An instance of std::vector&lt;long&gt; from which to read from.</param>
        public void Read(List<Int64> v)
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                // Each element is eight little-endian bytes.
                v.Add(ReadInt64());
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;float&gt; from the underlying stream.
        /// </summary>
        /// <param name="v">An instance of std::vector&lt;float&gt; from which to read from.</param>
        public void Read(List<Single> v)
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                // Each element is the bit pattern of a 4-byte single.
                v.Add(ReadSingle());
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;double&gt; from the underlying stream.
        /// </summary>
        /// <param name="v">An instance of std::vector&lt;double&gt; from which to read from.</param>
        public void Read(List<Double> v)
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                // Each element is the bit pattern of an 8-byte double.
                v.Add(ReadDouble());
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;string&gt; from the underlying stream.
        /// </summary>
        /// <param name="v">An instance of std::vector&lt;string&gt; from which to read from.</param>
        public void Read(List<String> v)
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                // Each element carries its own size prefix, so an element with size 0 is added as
                // null.
                v.Add(ReadString());
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;T&gt; from the underlying stream.
        /// </summary>
        /// <typeparam name="T">Type of each element in the vector.</typeparam>
        /// <param name="v">An instance of std::vector&lt;T&gt; from which to read from.</param>
        /// <exception cref="System.NotSupportedException">If vector element type does not implement
        /// <see cref="ISeldenorSerializable"/> interface.</exception>
        public void Read<T>(List<T> v)
            where T : new()
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                // Elements are created with new T() and must implement ISeldenorSerializable. This
                // is only checked at run time, so another type throws NotSupportedException on the
                // first element and leaves the list empty.
                T value = new T();
                ISeldenorSerializable val = value as ISeldenorSerializable;
                if (val == null)
                {
                    throw new System.NotSupportedException();
                }
                // The element decodes itself from this reader and is added only after its read
                // succeeds.
                val.Read(this);
                v.Add(value);
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;std::vector&lt;T&gt;&gt; from the underlying stream.
        /// </summary>
        /// <typeparam name="T">Type of each element in the vector.</typeparam>
        /// <param name="v">An instance of std::vector&lt;std::vector&lt;T&gt;&gt; from which to read from.</param>
        public void Read<T>(List<List<T>> v)
            where T : new()
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            // Each level reads its own count and then reads one inner list per entry. Example:
            // sizes 02, then 01 followed by one T, then 00, give two inner lists: the first holds
            // one element and the second is empty.
            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }

            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                List<T> v2 = new List<T>();
                // The explicit type argument selects the generic Read<T>(List<T>) rather than the
                // primitive overloads, so T must implement ISeldenorSerializable even when it is a
                // built-in type such as int.
                this.Read<T>(v2);
                v.Add(v2);
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;std::vector&lt;std::vector&lt;T&gt;&gt;&gt; from the underlying stream.
        /// </summary>
        /// <typeparam name="T">Type of each element in the vector.</typeparam>
        /// <param name="v">An instance of std::vector&lt;std::vector&lt;std::vector&lt;T&gt;&gt;&gt; from which to read from.</param>
        public void Read<T>(List<List<List<T>>> v)
            where T : new()
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            // Same pattern one level deeper: a count, followed by that many two-level lists.
            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                List<List<T>> v2 = new List<List<T>>();
                // Recurses through Read<T>(List<List<T>>), which reads the inner count and inner
                // lists.
                this.Read<T>(v2);
                v.Add(v2);
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;std::vector&lt;std::vector&lt;std::vector&lt;T&gt;&gt;&gt;&gt; from the underlying stream.
        /// </summary>
        /// <typeparam name="T">Type of each element in the vector.</typeparam>
        /// <param name="v">An instance of std::vector&lt;std::vector&lt;std::vector&lt;std::vector&lt;T&gt;&gt;&gt;&gt; from which to read from.</param>
        public void Read<T>(List<List<List<List<T>>>> v)
            where T : new()
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            // Same pattern again: a count, followed by that many three-level lists.
            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                List<List<List<T>>> v2 = new List<List<List<T>>>();
                // Recurses through Read<T>(List<List<List<T>>>).
                this.Read<T>(v2);
                v.Add(v2);
            }
        }

        /// <summary>
        /// Reads a std::vector&lt;std::vector&lt;std::vector&lt;std::vector&lt;std::vector&lt;T&gt;&gt;&gt;&gt;&gt; from the underlying stream.
        /// </summary>
        /// <typeparam name="T">Type of each element in the vector.</typeparam>
        /// <param name="v">An instance of std::vector&lt;std::vector&lt;std::vector&lt;std::vector&lt;std::vector&lt;T&gt;&gt;&gt;&gt;&gt; from which to read from.</param>
        public void Read<T>(List<List<List<List<List<T>>>>> v)
            where T : new()
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }
            v.Clear();

            // Outermost supported depth: a count, followed by that many four-level lists.
            int size = ReadSize();
            if (size <= 0)
            {
                return;
            }
            v.Capacity = size;
            for (int i = 0; i < size; ++i)
            {
                List<List<List<List<T>>>> v2 = new List<List<List<List<T>>>>();
                // Recurses through Read<T>(List<List<List<List<T>>>>), which reaches the innermost
                // elements after three more levels.
                this.Read<T>(v2);
                v.Add(v2);
            }
        }

        #endregion   // Std::Vector methods.

        #endregion  // ReadValue Methods
    }
}
