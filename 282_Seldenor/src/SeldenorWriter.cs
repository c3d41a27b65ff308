/*
 * Serializes primitive values, strings, arrays, lists, blobs and objects into a compact binary
 * layout and passes the bytes to an IOutputStream. Fixed-width numbers go out little-endian
 * through one shared 16-byte scratch buffer, and variable-length items start with a size prefix
 * from WriteSize, whose byte cost LengthOfSize reports. The static LengthOf overloads mirror the
 * Write overloads byte for byte, so a caller can learn an item's encoded length before writing it.
 * The iterative-sequence writer relies on this to prefix each entry, and it keeps nesting counters
 * on the writer across calls. After Close, writes that reach the stream or the buffer fail,
 * because both references are gone.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Seldenor
{
    /// <summary>
    /// Instances keep state across calls: each scalar write overwrites the scratch buffer and the
    /// sequence counters persist, so one writer serves one output in order and calls on it must not
    /// overlap.
    /// </summary>
    public class SeldenorWriter : IDisposable
    {
        /// <summary>
        /// Destination for every byte written. Close sets it to null, after which OutputStream also
        /// returns null.
        /// </summary>
        private IOutputStream m_stream;
        /// <summary>
        /// Scratch space for scalar encodings. Only the first 8 bytes are ever used, and each
        /// scalar write refills it before handing it to the stream.
        /// </summary>
        private byte[] m_buffer;

        /// <summary>
        /// Depth of Write(IIterativeSequence) calls in progress: 0 outside any sequence, 1 inside a
        /// top-level one, and 2 inside a sequence written by an entry of a top-level one. A third
        /// level throws.
        /// </summary>
        private int m_iterseqLevel;
        /// <summary>
        /// Number of top-level sequences started over the writer's lifetime. It is never
        /// decremented, so a second top-level sequence throws even after the first has finished.
        /// </summary>
        private int m_iterseqTopCount;

        #region Constructors

        /// <summary>
        /// A null stream is rejected here so that later writes can use m_stream without checks; the
        /// buffer is allocated once and reused for the writer's whole life.
        /// </summary>
        public SeldenorWriter(IOutputStream outStream)
        {
            if (outStream == null)
            {
                throw new ArgumentNullException("outStream");
            }

            m_stream = outStream;
            m_buffer = new byte[16];
            m_iterseqLevel = 0;
            m_iterseqTopCount = 0;
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Disposing does nothing to the stream itself, because Close only drops references;
        /// WriteEnd is not called on this path.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        #endregion

        public IOutputStream OutputStream
        {
            get { return m_stream; }
        }

        /// <summary>
        /// Every write path funnels through here, and caller-owned arrays are passed on as they
        /// are.
        /// </summary>
        private void WriteToStream(byte[] buffer, int offset, int bytesToWrite)
        {
            m_stream.Write(buffer, offset, bytesToWrite);
        }

        /// <summary>
        /// Forwards to the stream's own WriteEnd. It is independent of Close, which does not call
        /// it.
        /// </summary>
        public void WriteEnd()
        {
            m_stream.WriteEnd();
        }

        /// <summary>
        /// Drops both references without touching the stream. Any later write that reaches
        /// WriteToStream or the scratch buffer throws NullReferenceException.
        /// </summary>
        public void Close()
        {
            m_stream = null;
            m_buffer = null;
        }

        /// <summary>
        /// Writes a variable-width size prefix. Values 0 to 252 take one byte holding the value,
        /// 253 to int.MaxValue take 0xfd plus a 4-byte int, and larger values take 0xfe plus an
        /// 8-byte long. For example, 300 becomes FD 2C 01 00 00, while 252 is the single byte FC.
        /// </summary>
        public void WriteSize(long size)
        {
            // Every negative size writes the same lone byte with no value after it, so the actual
            // number is lost. LengthOfSize counts this case as 1.
            if (size < 0)
            {
                Write((byte)0xff);
                return;
            }

            if (size > int.MaxValue)
            {
                Write((byte)0xfe);
                Write((long)size);
                return;
            }

            // Because plain sizes stop at 252, a one-byte size can never be confused with the
            // 0xfd, 0xfe or 0xff markers.
            if (size > 252)
            {
                Write((byte)0xfd);
                Write((int)size);
                return;
            }

            // This line is only reached for 0 to 252, so the mask leaves the value unchanged.
            Write((byte)(size & 0xff));
        }

        #region Scalar Writing Support

        /// <summary>
        /// True is written as byte 1 and false as byte 0.
        /// </summary>
        public void Write(bool v)
        {
            Write(Convert.ToByte(v == true ? 0x01 : 0x00));
        }

        /// <summary>
        /// All scalar writers follow this pattern: fill the first bytes of m_buffer, then write
        /// them in a single call.
        /// </summary>
        public void Write(byte v)
        {
            m_buffer[0] = (v);
            WriteToStream(m_buffer, 0, 1);
        }

        /// <summary>
        /// The cast keeps the two's-complement bits, so -1 goes out as 0xFF.
        /// </summary>
        public void Write(sbyte v)
        {
            Write((byte)v);
        }

        /// <summary>
        /// Little-endian, low byte first: 0x1234 goes out as 34 12. The signed and unsigned
        /// overloads emit identical bytes for the same bit pattern.
        /// </summary>
        public void Write(short v)
        {
            m_buffer[0] = (byte)v;
            m_buffer[1] = (byte)(v >> (1 * 8));
            WriteToStream(m_buffer, 0, 2);
        }

        public void Write(ushort v)
        {
            m_buffer[0] = (byte)v;
            m_buffer[1] = (byte)(v >> (1 * 8));
            WriteToStream(m_buffer, 0, 2);
        }

        public void Write(int v)
        {
            m_buffer[0] = (byte)v;
            m_buffer[1] = (byte)(v >> (1 * 8));
            m_buffer[2] = (byte)(v >> (2 * 8));
            m_buffer[3] = (byte)(v >> (3 * 8));
            WriteToStream(m_buffer, 0, 4);
        }

        public void Write(uint v)
        {
            m_buffer[0] = (byte)v;
            m_buffer[1] = (byte)(v >> (1 * 8));
            m_buffer[2] = (byte)(v >> (2 * 8));
            m_buffer[3] = (byte)(v >> (3 * 8));
            WriteToStream(m_buffer, 0, 4);
        }

        /// <summary>
        /// Right shifts of a negative long are arithmetic, but each byte cast keeps only the low 8
        /// bits. The written bytes are therefore exactly the two's-complement pattern.
        /// </summary>
        public void Write(long v)
        {
            m_buffer[0] = (byte)v;
            m_buffer[1] = (byte)(v >> (1 * 8));
            m_buffer[2] = (byte)(v >> (2 * 8));
            m_buffer[3] = (byte)(v >> (3 * 8));
            m_buffer[4] = (byte)(v >> (4 * 8));
            m_buffer[5] = (byte)(v >> (5 * 8));
            m_buffer[6] = (byte)(v >> (6 * 8));
            m_buffer[7] = (byte)(v >> (7 * 8));
            WriteToStream(m_buffer, 0, 8);
        }

        public void Write(ulong v)
        {
            m_buffer[0] = (byte)v;
            m_buffer[1] = (byte)(v >> (1 * 8));
            m_buffer[2] = (byte)(v >> (2 * 8));
            m_buffer[3] = (byte)(v >> (3 * 8));
            m_buffer[4] = (byte)(v >> (4 * 8));
            m_buffer[5] = (byte)(v >> (5 * 8));
            m_buffer[6] = (byte)(v >> (6 * 8));
            m_buffer[7] = (byte)(v >> (7 * 8));
            WriteToStream(m_buffer, 0, 8);
        }

        /// <summary>
        /// Reinterprets the float's IEEE 754 bits as a uint through a pointer, with no numeric
        /// conversion, then writes them little-endian; the project must allow unsafe code for this.
        /// For example, 1.0f has bits 0x3F800000 and goes out as 00 00 80 3F.
        /// </summary>
        public unsafe void Write(float v)
        {
            uint vv = *(uint*)(&v);

            m_buffer[0] = (byte)vv;
            m_buffer[1] = (byte)(vv >> (1 * 8));
            m_buffer[2] = (byte)(vv >> (2 * 8));
            m_buffer[3] = (byte)(vv >> (3 * 8));
            WriteToStream(m_buffer, 0, 4);
        }

        /// <summary>
        /// Applies the same bit reinterpretation as the float overload, over 8 bytes.
        /// </summary>
        public unsafe void Write(double v)
        {
            ulong vv = *(ulong*)(&v);

            m_buffer[0] = (byte)vv;
            m_buffer[1] = (byte)(vv >> (1 * 8));
            m_buffer[2] = (byte)(vv >> (2 * 8));
            m_buffer[3] = (byte)(vv >> (3 * 8));
            m_buffer[4] = (byte)(vv >> (4 * 8));
            m_buffer[5] = (byte)(vv >> (5 * 8));
            m_buffer[6] = (byte)(vv >> (6 * 8));
            m_buffer[7] = (byte)(vv >> (7 * 8));
            WriteToStream(m_buffer, 0, 8);
        }

        /// <summary>
        /// A string is written as its UTF-16 code units with a count prefix, not as encoded text.
        /// Null and empty both produce the single size byte 0, so the output does not distinguish
        /// them.
        /// </summary>
        public void Write(string data)
        {
            if (String.IsNullOrEmpty(data))
            {
                WriteSize(0);
                return;
            }

            // The char[] overload writes the length in chars, then 2 bytes per char. For example,
            // "abc" becomes 03 61 00 62 00 63 00.
            Write(data.ToCharArray());
        }

        #endregion

        #region Array Writing Support

        /// <summary>
        /// Raw passthrough with no size prefix, so the length has to be known by other means when
        /// reading. offset and bytesToWrite are not checked here.
        /// </summary>
        public void WriteEncoded(byte[] buffer, int offset, int bytesToWrite)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            WriteToStream(buffer, offset, bytesToWrite);
        }

        public void WriteEncoded(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            WriteEncoded(data, 0, data.Length);
        }

        /// <summary>
        /// Copies the blob's content with no size prefix, in chunks of at most 65536 bytes read
        /// into one buffer. For example, 150000 bytes go out as 65536, 65536 and 18928 when every
        /// Read is full.
        /// </summary>
        public void WriteEncoded(BlobStream stream)
        {
            // Unlike Write(BlobStream), an empty blob is rejected here, and it is reported as
            // ArgumentNullException.
            if (stream == null || stream.Length == 0)
            {
                throw new ArgumentNullException("stream");
            }

            long dataSize = stream.Length;
            // The buffer takes the smaller of the blob length and 64 KiB, so small blobs do not
            // allocate a full chunk.
            int bytesToRead = (dataSize >= (1 << 16)) ? (1 << 16) : (int)dataSize;
            byte[] buffer = new byte[bytesToRead];

            while (dataSize > 0)
            {
                bytesToRead = (dataSize >= (1 << 16)) ? (1 << 16) : (int)dataSize;
                // The loop counts down by the bytes actually read, so short reads are handled by
                // going around again.
                int bytesRead = stream.Read(buffer, 0, bytesToRead);
                // A Read that returns 0 before Length bytes have arrived means the blob ends
                // early. Throwing stops the loop from spinning forever, since dataSize would never
                // reach zero.
                if (bytesRead <= 0)
                {
                    throw new EndOfStreamException();
                }
                WriteToStream(buffer, 0, bytesRead);
                dataSize -= bytesRead;
            }
        }

        /// <summary>
        /// Writes the size prefix, then all the bytes in one call.
        /// </summary>
        public void Write(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Length);
            WriteToStream(data, 0, data.Length);
        }

        /// <summary>
        /// Each char goes out as its 2-byte UTF-16 code unit, with no conversion and no surrogate
        /// handling, so the size counts code units rather than characters.
        /// </summary>
        public void Write(char[] data)
        {
            if (data == null || data.Length == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Length);
            foreach (char v in data)
            {
                Write((ushort)v);
            }
        }

        /// <summary>
        /// Each bool takes one byte, matching LengthOf(bool[]): the prefix plus one byte per
        /// element.
        /// </summary>
        public void Write(bool[] data)
        {
            if (data == null || data.Length == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Length);
            foreach (bool v in data)
            {
                Write(v);
            }
        }

        public void Write(short[] data)
        {
            if (data == null || data.Length == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Length);
            foreach (short v in data)
            {
                Write(v);
            }
        }

        public void Write(int[] data)
        {
            if (data == null || data.Length == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Length);
            foreach (int v in data)
            {
                Write(v);
            }
        }

        public void Write(long[] data)
        {
            if (data == null || data.Length == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Length);
            foreach (long v in data)
            {
                Write(v);
            }
        }

        public void Write(float[] data)
        {
            if (data == null || data.Length == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Length);
            foreach (float v in data)
            {
                Write((float)v);
            }
        }

        public void Write(double[] data)
        {
            if (data == null || data.Length == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Length);
            foreach (double v in data)
            {
                Write((double)v);
            }
        }

        /// <summary>
        /// Each element goes through Write(string), so a null or empty element becomes a lone 0
        /// size byte inside the outer count.
        /// </summary>
        public void Write(string[] data)
        {
            if (data == null || data.Length == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Length);
            foreach (string v in data)
            {
                Write(v);
            }
        }

        #endregion

        #region List Writing Support

        /// <summary>
        /// The list overloads emit the same bytes as the matching array overloads; Count simply
        /// takes the place of Length.
        /// </summary>
        public void Write(List<byte> data)
        {
            if (data == null || data.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Count);
            foreach (byte v in data)
            {
                Write((byte)v);
            }
        }

        public void Write(List<char> data)
        {
            if (data == null || data.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Count);
            foreach (char v in data)
            {
                Write((ushort)v);
            }
        }

        public void Write(List<bool> data)
        {
            if (data == null || data.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Count);
            foreach (bool v in data)
            {
                Write(v);
            }
        }

        public void Write(List<short> data)
        {
            if (data == null || data.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Count);
            foreach (short v in data)
            {
                Write(v);
            }
        }

        public void Write(List<int> data)
        {
            if (data == null || data.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Count);
            foreach (int v in data)
            {
                Write(v);
            }
        }

        public void Write(List<long> data)
        {
            if (data == null || data.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Count);
            foreach (long v in data)
            {
                Write(v);
            }
        }

        public void Write(List<float> data)
        {
            if (data == null || data.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Count);
            foreach (float v in data)
            {
                Write((float)v);
            }
        }

        public void Write(List<double> data)
        {
            if (data == null || data.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Count);
            foreach (double v in data)
            {
                Write((double)v);
            }
        }

        public void Write(List<string> data)
        {
            if (data == null || data.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(data.Count);
            foreach (string v in data)
            {
                Write(v);
            }
        }

        #endregion

        #region Object Writing Support

        /// <summary>
        /// The object lays out its own bytes, and this writer adds nothing before or after them.
        /// Whatever a reader needs to find the object's end must come from the object itself.
        /// </summary>
        public void Write(ISeldenorSerializable serializableObject)
        {
            if (serializableObject == null)
            {
                throw new ArgumentNullException("serializableObject");
            }
            serializableObject.Write(this);
        }

        /// <summary>
        /// Writes the blob's Length as the size prefix, then copies that many bytes. Null and empty
        /// both give the single 0 size byte.
        /// </summary>
        public void Write(BlobStream blobValue)
        {
            if (blobValue == null || blobValue.Length == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(blobValue.Length);

            long dataSize = blobValue.Length;
            int bytesToRead = (dataSize >= (1 << 16)) ? (1 << 16) : (int)dataSize;
            byte[] buffer = new byte[bytesToRead];

            while (dataSize > 0)
            {
                bytesToRead = (dataSize >= (1 << 16)) ? (1 << 16) : (int)dataSize;
                int bytesRead = blobValue.Read(buffer, 0, bytesToRead);
                // The prefix has already promised Length bytes, so a blob that ends early would
                // leave a truncated entry. The exception surfaces this instead of returning
                // normally.
                if (bytesRead <= 0)
                {
                    throw new EndOfStreamException();
                }
                WriteToStream(buffer, 0, bytesRead);
                dataSize -= bytesRead;
            }
        }

        /// <summary>
        /// Dispatches on the static type T, not on the runtime type. Reference types are accepted
        /// only as ISeldenorSerializable, string or BlobStream, and value types are picked by
        /// TypeCode. For example, Write&lt;object&gt;(5) takes the reference branch, matches
        /// nothing for the boxed int, and throws InvalidDataException.
        /// </summary>
        public void Write<T>(T data)
        {
            Type t = typeof(T);
            if (t.IsClass == true || t.IsInterface == true)
            {
                // A null value matches none of these is tests, so a null string, blob or object
                // throws InvalidDataException here, unlike Write(string), which writes size 0.
                if (data is ISeldenorSerializable)
                {
                    Write((ISeldenorSerializable)data);
                }
                else if (data is string)
                {
                    Write((string)(object)data);
                }
                else if (data is BlobStream)
                {
                    Write((BlobStream)(object)data);
                }
                else
                {
                    throw new InvalidDataException();
                }
            }
            else if (t.IsValueType == true)
            {
                // Enums report their underlying type's TypeCode, so an int-backed enum is written
                // as 4 bytes. SByte, UInt16, UInt32, UInt64, Decimal, DateTime, other structs and
                // nullable types fall to the default and throw, even where a non-generic overload
                // exists.
                switch (Type.GetTypeCode(t))
                {
                    case TypeCode.Boolean:
                        Write(Convert.ToBoolean(data));
                        break;
                    case TypeCode.Byte:
                        Write(Convert.ToByte(data));
                        break;
                    case TypeCode.Int16:
                        Write(Convert.ToInt16(data));
                        break;
                    case TypeCode.Int32:
                        Write(Convert.ToInt32(data));
                        break;
                    case TypeCode.Int64:
                        Write(Convert.ToInt64(data));
                        break;
                    case TypeCode.Single:
                        Write(Convert.ToSingle(data));
                        break;
                    case TypeCode.Double:
                        Write(Convert.ToDouble(data));
                        break;
                    // A char is written as its 2-byte UTF-16 code unit, the same as inside a char
                    // array.
                    case TypeCode.Char:
                        Write((ushort)Convert.ToChar(data));
                        break;
                    default:
                        throw new InvalidDataException();
                }
            }
            else
            {
                throw new InvalidDataException();
            }
        }

        #endregion

        #region Iterative Sequences

        /// <summary>
        /// Writes a start marker byte, then for each item an entry marker, the item's length and
        /// the item itself, and finally an end marker. The length comes from LengthOf&lt;T&gt;,
        /// which for a class item returns its WriteLength, so that value must match what the item's
        /// Write emits.
        /// </summary>
        public void Write<T>(IIterativeSequence<T> v)
            where T : ISeldenorSerializable, new()
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }

            // The level rises before the checks and falls only after the end marker, so an entry
            // whose own Write writes another sequence is seen as nested.
            m_iterseqLevel++;
            if (m_iterseqLevel > 2)
            {
                throw new NotSupportedException("Iterative sequence cannot be nested for depth greater than 2.");
            }
            // Only level 1 counts as top level, so entries may write any number of second-level
            // sequences.
            if (m_iterseqLevel == 1)
            {
                m_iterseqTopCount++;
                if (m_iterseqTopCount > 1)
                {
                    throw new NotSupportedException("Cannot have more than one top level iterative sequence.");
                }
            }

            Write( ((byte)(0x53)) );
            while (v.MoveNext() == true)
            {
                T value = v.Current;

                Write( ((byte)(0x45)) );

                // LENGTH OF ENTRY
                long length = LengthOf(value);
                WriteSize(length);

                // Goes through Write<T>, which for a class T reaches Write(ISeldenorSerializable),
                // so the item writes itself.
                Write(value);
            }
            Write( ((byte)(0x46)) );
            m_iterseqLevel--;
        }

        /// <summary>
        /// Writes a count prefix, then each sequence in order. At top level the second sequence
        /// trips the one-top-level check, so a list of two or more works only when written from
        /// inside an entry of a top-level sequence, where each sequence runs at level 2.
        /// </summary>
        public void Write<T>(List<IIterativeSequence<T>> v)
            where T : ISeldenorSerializable, new()
        {
            if (v == null || v.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(v.Count);
            foreach (IIterativeSequence<T> vv in v)
            {
                Write(vv);
            }
        }

        #endregion

        #region Nested List Sequences

        // forward iteration
        public void Write<T>(List<List<List<List<List<T>>>>> v)
        {
            // Each nested-list overload peels off one level: it writes the outer count, then calls
            // the overload for one level less, down to Write<T>(List<T>). A null or empty list at
            // any depth gives the single 0 size byte.
            if (v == null || v.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(v.Count);
            foreach (var e2 in v)
            {
                // This call binds at compile time to the next shallower List overload, which is
                // more specific than Write<T>(T).
                Write(e2);
            }
        }

        // forward iteration
        public void Write<T>(List<List<List<List<T>>>> v)
        {
            if (v == null || v.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(v.Count);
            foreach (var e2 in v)
            {
                Write(e2);
            }
        }

        // forward iteration
        public void Write<T>(List<List<List<T>>> v)
        {
            if (v == null || v.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(v.Count);
            foreach (var e1 in v)
            {
                Write(e1);
            }
        }

        // forward iteration
        public void Write<T>(List<List<T>> v)
        {
            if (v == null || v.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(v.Count);
            foreach (var e0 in v)
            {
                Write(e0);
            }
        }


        // forward iteration
        public void Write<T>(List<T> v)
        {
            // Leaves go through the generic Write<T>(T) rather than the typed list overloads. A
            // null string leaf therefore throws InvalidDataException here, while
            // Write(List<string>) writes size 0 for it.
            if (v == null || v.Count == 0)
            {
                WriteSize(0);
                return;
            }

            WriteSize(v.Count);
            foreach (var e0 in v)
            {
                Write<T>(((T)e0));
            }
        }
        #endregion

        #region static Methods

        /// <summary>
        /// Returns the byte cost of the WriteSize prefix for the same value: 1, 5 or 9. Negatives
        /// return 1, matching the lone 0xff byte. For example, 252 costs 1 and 253 costs 5.
        /// </summary>
        public static int LengthOfSize(long size)
        {
            if (size > int.MaxValue)
            {
                return 9; //(1 + 8)
            }
            if (size > 252)
            {
                return 5; //(1 + 4)
            }
            return 1;
        }

        #region Scalar Lengths

        public static int LengthOf(bool data)
        {
            return 1;
        }

        public static int LengthOf(byte data)
        {
            return 1;
        }

        public static int LengthOf(char data)
        {
            return 2;
        }

        public static int LengthOf(short data)
        {
            return 2;
        }

        public static int LengthOf(int data)
        {
            return 4;
        }

        public static int LengthOf(long data)
        {
            return 8;
        }

        public static int LengthOf(float data)
        {
            return 4;
        }

        public static int LengthOf(double data)
        {
            return 8;
        }

        /// <summary>
        /// Mirrors Write(string): the char-count prefix plus 2 bytes per char. For example, "abc"
        /// costs 1 + 6 = 7, and a 300-char string costs 5 + 600 = 605.
        /// </summary>
        public static long LengthOf(string data)
        {
            if (data == null || data.Length == 0)
            {
                return 1; // (just the size)
            }

            // The 2L literal makes the product a long, so a very long length cannot overflow int
            // during the multiplication.
            return LengthOfSize(data.Length) + data.Length * 2L;
        }

        #endregion

        #region Array Lengths

        public static long LengthOf(bool[] data)
        {
            if (data == null || data.Length == 0)
            {
                return 1; // (just the size)
            }

            return (long)(LengthOfSize(data.Length)) + (long)(data.Length);
        }

        public static long LengthOf(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return 1; // (just the size)
            }

            return (long)(LengthOfSize(data.Length)) + (long)(data.Length);
        }


        public static long LengthOf(sbyte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return 1;
            }

            return (long)(LengthOfSize(data.Length)) + (long)(data.Length);
        }

        public static long LengthOf(char[] data)
        {
            if (data == null || data.Length == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Length) + data.Length * 2L;
        }

        public static long LengthOf(short[] data)
        {
            if (data == null || data.Length == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Length) + data.Length * 2L;
        }

        public static long LengthOf(int[] data)
        {
            if (data == null || data.Length == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Length) + data.Length * 4L;
        }

        public static long LengthOf(long[] data)
        {
            if (data == null || data.Length == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Length) + data.Length * 8L;
        }

        public static long LengthOf(float[] data)
        {
            if (data == null || data.Length == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Length) + data.Length * 4L;
        }

        public static long LengthOf(double[] data)
        {
            if (data == null || data.Length == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Length) + data.Length * 8L;
        }

        /// <summary>
        /// Adds each element's own string length to the count prefix, mirroring Write(string[]),
        /// where a null element costs 1.
        /// </summary>
        public static long LengthOf(string[] data)
        {
            if (data == null || data.Length == 0)
            {
                return 1;
            }

            long sz = LengthOfSize(data.Length);
            foreach (string v in data)
            {
                sz += LengthOf(v);
            }
            return sz;
        }


        #endregion

        #region List Lengths

        public static long LengthOf(List<bool> data)
        {
            if (data == null || data.Count == 0)
            {
                return 1; // (just the size)
            }

            return (long)(LengthOfSize(data.Count)) + (long)(data.Count);
        }


        /// <summary>
        /// An empty list still comes out as 1, since LengthOfSize(0) is 1 and no elements are
        /// added.
        /// </summary>
        public static long LengthOf(List<byte> data)
        {
            if (data == null)
            {
                return 1; // (just the size)
            }

            return (long)(LengthOfSize(data.Count)) + (long)(data.Count);
        }

        public static long LengthOf(List<sbyte> data)
        {
            if (data == null || data.Count == 0)
            {
                return 1;
            }

            return (long)(LengthOfSize(data.Count)) + (long)(data.Count);
        }

        public static long LengthOf(List<char> data)
        {
            if (data == null || data.Count == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Count) + data.Count * 2L;
        }

        public static long LengthOf(List<short> data)
        {
            if (data == null || data.Count == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Count) + data.Count * 2L;
        }

        public static long LengthOf(List<int> data)
        {
            if (data == null || data.Count == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Count) + data.Count * 4L;
        }

        public static long LengthOf(List<long> data)
        {
            if (data == null || data.Count == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Count) + data.Count * 8L;
        }

        public static long LengthOf(List<float> data)
        {
            if (data == null || data.Count == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Count) + data.Count * 4L;
        }

        public static long LengthOf(List<double> data)
        {
            if (data == null || data.Count == 0)
            {
                return 1;
            }

            return LengthOfSize(data.Count) + data.Count * 8L;
        }

        public static long LengthOf(List<string> data)
        {
            if (data == null || data.Count == 0)
            {
                return 1;
            }

            long sz = LengthOfSize(data.Count);
            foreach (string v in data)
            {
                sz += LengthOf(v);
            }
            return sz;
        }

        #endregion

        #region Objects Lengths

        /// <summary>
        /// Matches Write(BlobStream): the prefix plus the content. An empty blob gives 1 + 0, the
        /// same single size byte that Write emits.
        /// </summary>
        public static long LengthOf(BlobStream blob)
        {
            long sz = blob.Length;
            return LengthOfSize(sz) + sz;
        }

        /// <summary>
        /// Uses the same static-T dispatch as Write&lt;T&gt;(T) and returns the byte count that
        /// call would produce for the same value. Class-typed nulls throw explicitly here.
        /// </summary>
        public static long LengthOf<T>(T data)
        {
            Type t = typeof(T);

            if (t.IsClass == true || t.IsInterface == true)
            {
                if (data == null)
                {
                    throw new InvalidDataException();
                }

                if (data is ISeldenorSerializable)
                {
                    return LengthOf((ISeldenorSerializable)data);
                }
                else if (data is string)
                {
                    return LengthOf((string)(object)data);
                }
                else if (data is BlobStream)
                {
                    return LengthOf((BlobStream)(object)data);
                }
                else
                {
                    throw new InvalidDataException();
                }
            }
            else if (t.IsValueType == true)
            {
                // Char maps to 2 through LengthOf(char), matching the ushort that Write<T> emits.
                // Enums use their underlying type's size.
                switch (Type.GetTypeCode(t))
                {
                    case TypeCode.Boolean:
                        return LengthOf(Convert.ToBoolean(data));
                    case TypeCode.Byte:
                        return LengthOf(Convert.ToByte(data));
                    case TypeCode.Int16:
                        return LengthOf(Convert.ToInt16(data));
                    case TypeCode.Int32:
                        return LengthOf(Convert.ToInt32(data));
                    case TypeCode.Int64:
                        return LengthOf(Convert.ToInt64(data));
                    case TypeCode.Single:
                        return LengthOf(Convert.ToSingle(data));
                    case TypeCode.Double:
                        return LengthOf(Convert.ToDouble(data));
                    case TypeCode.Char:
                        return LengthOf(Convert.ToChar(data));
                    default:
                        throw new InvalidDataException();
                }
            }
            else
            {
                throw new InvalidDataException();
            }
        }

        #endregion

        #region Nested List Sequences

        // forward iteration
        public static long LengthOf<T>(List<T> v)
        {
            // Sums the prefix and each element's LengthOf<T>(T). A negative element length ends
            // the walk with -1, so callers must check for it before using the total.
            if (v == null || v.Count == 0)
            {
                return 1;
            }

            long sz = LengthOfSize(v.Count);
            long vsz = 0;
            foreach (var e0 in v)
            {
                vsz = LengthOf(((T)e0));
                // LengthOf<T>(T) throws rather than returning a negative value, so a negative
                // value here can only come from an object's WriteLength.
                if (vsz < 0)
                {
                    return -1;
                }
                sz += vsz;
            }
            return sz;
        }

        // forward iteration
        public static long LengthOf<T>(List<List<T>> v)
        {
            if (v == null || v.Count == 0)
            {
                return 1;
            }

            long sz = LengthOfSize(v.Count);
            long vsz = 0;
            foreach (var e0 in v)
            {
                // This call binds to the overload one level down, and any -1 it returns is passed
                // straight up.
                vsz = LengthOf(e0);
                if (vsz < 0)
                {
                    return -1;
                }
                sz += vsz;
            }
            return sz;
        }

        // forward iteration
        public static long LengthOf<T>(List<List<List<T>>> v)
        {
            if (v == null || v.Count == 0)
            {
                return 1;
            }

            long sz = LengthOfSize(v.Count);
            long vsz = 0;
            foreach (var e1 in v)
            {
                vsz = LengthOf(e1);
                if (vsz < 0)
                {
                    return -1;
                }
                sz += vsz;
            }
            return sz;
        }

        // forward iteration
        public static long LengthOf<T>(List<List<List<List<T>>>> v)
        {
            if (v == null || v.Count == 0)
            {
                return 1;
            }

            long sz = LengthOfSize(v.Count);
            long vsz = 0;
            foreach (var e2 in v)
            {
                vsz = LengthOf(e2);
                if (vsz < 0)
                {
                    return -1;
                }
                sz += vsz;
            }
            return sz;
        }

        // forward iteration
        public static long LengthOf<T>(List<List<List<List<List<T>>>>> v)
        {
            if (v == null || v.Count == 0)
            {
                return 1;
            }

            long sz = LengthOfSize(v.Count);
            long vsz = 0;
            foreach (var e2 in v)
            {
                vsz = LengthOf(e2);
                if (vsz < 0)
                {
                    return -1;
                }
                sz += vsz;
            }
            return sz;
        }
        #endregion

        /// <summary>
        /// The object reports its own size. The iterative-sequence writer uses this value as the
        /// entry's length prefix, so it must equal the bytes the object's Write emits.
        /// </summary>
        public static long LengthOf(ISeldenorSerializable serializableObject)
        {
            if (serializableObject == null)
            {
                throw new ArgumentNullException("serializableObject");
            }
            return serializableObject.WriteLength;
        }


        /// <summary>
        /// Returns -1 without reading the sequence, so a sequence cannot be sized in advance
        /// through this method.
        /// </summary>
        public static long LengthOf<T>(IIterativeSequence<T> itersequence) 
            where T : ISeldenorSerializable, new()
        {
            return -1;
        }

        /// <summary>
        /// Also returns -1, regardless of the list's count or contents.
        /// </summary>
        public static long LengthOf<T>(List<IIterativeSequence<T>> v)
            where T : ISeldenorSerializable, new()
        {
            return -1;
        }

        #endregion
    }
}
