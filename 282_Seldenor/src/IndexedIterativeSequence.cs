/*
 * Reads a stored list of serializable items lazily from an input stream. At StartOffset lies a
 * 24-byte header holding a magic number, a level of 1 or 2, the position of an index, and the item
 * count; the index is a run of 8-byte positions, one per item. The first use of Count, the indexer
 * or MoveNext runs Initialize, which validates the header and loads every position into an array.
 * After that, each item is read by seeking the shared stream to its position and deserializing a
 * new T. MoveNext and Current walk that indexer forward from index -1.
 */
namespace Seldenor
{
    using System;
    using System.Collections.Generic;

    internal class IndexedIterativeSequenceHeader
    {
        public const int ISEQ_MAGINC_NUMBER = 0x49534551; // = 1230194001

        public int MagicNumber;
        public int SequenceLevel;
        public long IndexOffset;
        public long ItemCount;

        public IndexedIterativeSequenceHeader()
        {
            MagicNumber = ISEQ_MAGINC_NUMBER;
            SequenceLevel = 0;
            IndexOffset = 0;
            ItemCount = 0;
        }

        public void Write(SeldenorWriter writer)
        {
            writer.Write(MagicNumber);
            writer.Write(SequenceLevel);
            writer.Write(IndexOffset);
            writer.Write(ItemCount);
        }

        public void Read(SeldenorReader reader)
        {
            MagicNumber = reader.ReadInt32();
            SequenceLevel = reader.ReadInt32();
            IndexOffset = reader.ReadInt64();
            ItemCount = reader.ReadInt64();
        }

        public bool Check()
        {
            if (MagicNumber != ISEQ_MAGINC_NUMBER)
            {
                return false;
            }
            if (SequenceLevel <= 0 || SequenceLevel > 2)
            {
                return false;
            }
            // IndexOffset must be either 0 or at least 24, the size of two ints and two longs.
            if (IndexOffset < sizeof(int) * 2 + sizeof(long) * 2 && IndexOffset != 0)
            {
                return false;
            }
            if (ItemCount < 0)
            {
                return false;
            }
            return true;
        }

        public long WriteLength
        {
            get { return 4 + 4 + 8 + 8; }
        }
    }

    public class IndexedIterativeSequence<T> : IIndexedIterativeSequence<T> where T : ISeldenorSerializable, new()
    {
        public IndexedIterativeSequence()
        {
            m_StartOffset = 0;
            m_CurrentIndex = -1;
            m_Initialized = false;
            m_IndexHeader = new IndexedIterativeSequenceHeader();
        }

        public IndexedIterativeSequence(IInputStream stream, long offset)
        {
            m_InputStream = stream;
            m_StartOffset = offset;
            m_CurrentIndex = -1;
            m_Initialized = false;
            m_IndexHeader = new IndexedIterativeSequenceHeader();
        }

        /// <summary>
        /// Runs its work once. A missing stream or a header that fails Check throws
        /// InvalidDataException and leaves m_Initialized false, so the next access tries again.
        /// </summary>
        private void Initialize()
        {
            if (m_Initialized)
            {
                return;
            }
            if (m_InputStream == null)
            {
                throw new System.IO.InvalidDataException();
            }

            m_InputStream.Position = m_StartOffset;

            // The header is read into a 24-byte buffer and parsed from memory, so the stream
            // reader below handles only the index.
            byte[] headerBuf = new byte[m_IndexHeader.WriteLength];
            m_InputStream.Read(headerBuf, 0, (int)m_IndexHeader.WriteLength);
            MemoryInputStream bucketInput = new MemoryInputStream(headerBuf, 0, (int)m_IndexHeader.WriteLength);
            SeldenorReader reader = new SeldenorReader(bucketInput);

            m_IndexHeader.Read(reader);
            if (!m_IndexHeader.Check())
            {
                throw new System.IO.InvalidDataException();
            }

            // Set offset into buffer
            if(m_IndexHeader.ItemCount > 0)
            {
                // Grow the offset table as entries are actually read from the stream
                List<long> offsets = new List<long>((int)Math.Min(m_IndexHeader.ItemCount, INITIAL_OFFSET_CAPACITY));
                // IndexOffset is used directly as a stream position and is not added to
                // StartOffset.
                m_InputStream.Position = m_IndexHeader.IndexOffset;
                SeldenorReader indexReader = new SeldenorReader(m_InputStream);
                // Reads ItemCount 8-byte positions; for example, a count of 3 consumes 24 bytes
                // and fills m_CacheOffset[0..2]. With a count of 0 the table stays null, but the
                // indexer's bounds check throws before it would be used.
                for(long i = 0; i < m_IndexHeader.ItemCount; i++)
                {
                    offsets.Add(indexReader.ReadInt64());
                }
                m_CacheOffset = offsets.ToArray();
            }

            m_Initialized = true;
        }

        /// <summary>
        /// Setting the stream or offset after the first access does not reload the header, because
        /// Initialize does not run again.
        /// </summary>
        public IInputStream InputStream
        {
            get { return m_InputStream; }
            set { m_InputStream = value; }
        }

        public long StartOffset
        {
            get { return m_StartOffset; }
            set { m_StartOffset = value; }
        }

        public long Count
        {
            get
            {
                if(!m_Initialized)
                {
                    Initialize();
                }
                return m_IndexHeader.ItemCount;
            }
        }

        public T this[long index]
        {
            get
            {
                if (!m_Initialized)
                {
                    Initialize();
                }

                // Example: with ItemCount 3, indexes 0 to 2 are valid, and -1 or 3 throw
                // IndexOutOfRangeException.
                if (index < 0 || index >= m_IndexHeader.ItemCount)
                {
                    throw new IndexOutOfRangeException();
                }

                long offset = m_CacheOffset[index];
                // Each access reseeks the shared stream and builds a new T, so reading one index
                // twice deserializes it twice and moves the position any other user of
                // m_InputStream sees.
                m_InputStream.Position = offset;

                T item = new T();
                SeldenorReader reader = new SeldenorReader(m_InputStream, false);

                reader.Read(item);

                return item;
            }
        }

        public bool MoveNext()
        {
            if (!m_Initialized)
            {
                Initialize();
            }

            // Advances from -1; with ItemCount 3 it returns true three times, for indexes 0, 1 and
            // 2, and false after that.
            if (m_CurrentIndex + 1 < m_IndexHeader.ItemCount)
            {
                ++m_CurrentIndex;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Before the first MoveNext the index is -1, so Current throws IndexOutOfRangeException.
        /// </summary>
        public T Current
        {
            get
            {
                return this[m_CurrentIndex];
            }
        }

        private long m_StartOffset;
        private IInputStream m_InputStream;
        private long m_CurrentIndex;
        private bool m_Initialized;

        private IndexedIterativeSequenceHeader m_IndexHeader;
        private long[] m_CacheOffset;

        private const long INITIAL_OFFSET_CAPACITY = 1024;
    }
}
