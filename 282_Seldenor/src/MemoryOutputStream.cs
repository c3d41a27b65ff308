using System;

namespace Seldenor
{
    //
    // A byte-buffer backed outputstream, implements IOutputStream interface.
    // 
    // Warning: this is not a general purpose interface to manage a buffer as 
    // a stream, it is only suitable to serialize Seldenor types, you should not
    // create or manage the buffer other than that. Writing past the end of
    // the buffer does not extend it, it raises an exception.
    //
    public class MemoryOutputStream : IOutputStream
    {
        /// <summary>
        /// Get the current write posisiton
        /// </summary>
        public long Position
        {
            get
            {
                // Positions are relative to the offset given to the constructor, not to the start
                // of the array.
                return m_position - m_offset;
            }
            set
            {
                // A position equal to the window length is allowed and marks the end, where
                // nothing more fits. After Close the length is 0, so only 0 is accepted.
                if (value > m_length || value < 0)
                    // positions are indexed base 0
                    throw new ArgumentOutOfRangeException("Position");   
                m_position = m_offset + (int)value;
            }
        }

        public long UnderlyingPosition
        {
            get
            {
                return m_position - m_offset;
            }
        }


        public bool CanSeek
        {
            get
            {
                return true;
            }
        }

        public void Close()
        {
            // Dropping the buffer makes every later Write throw ObjectDisposedException.
            m_buffer = null;
            m_length = 0;
        }

        public void Write(byte[] buffer, int offset, int bytesToWrite)
        {
            if (m_buffer == null)
                throw new ObjectDisposedException("m_buffer");

            if (buffer == null)
                throw new ArgumentNullException("buffer");

            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");

            if (bytesToWrite < 0)
                throw new ArgumentOutOfRangeException("bytesToWrite");

            // The source range offset to offset + bytesToWrite must lie inside the source array.
            if (buffer.Length - offset < bytesToWrite)
                throw new ArgumentException("offset");

            // Bytes left between the write position and the end of the window. For offset 4 and
            // count 10 with three bytes written, 10 - 3 = 7 more bytes fit. The buffer never
            // grows, so a larger write fails before any byte is copied.
            int index = m_length-(m_position-m_offset);
            if (bytesToWrite > index)
                throw new MarshalOutOfBoundsException();

            Buffer.BlockCopy(buffer, offset, m_buffer, m_position, bytesToWrite);

            m_position += bytesToWrite;
        }


        public void WriteEnd()
        {
            //
            // NO OP
            //
        }

        //
        // Constructor, buffer backs the stream.
        //
        public MemoryOutputStream(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            if (offset < 0 || offset > buffer.Length)
                throw new ArgumentOutOfRangeException("offset");

            if (count < 0 || (offset + count) > buffer.Length)
                throw new ArgumentOutOfRangeException("count");

            m_buffer = buffer;
            m_offset = offset;
            m_length = count;
            m_position = offset;
        }

        private byte[] m_buffer;
        private int m_offset;
        private int m_length;
        private int m_position;
    }
}
