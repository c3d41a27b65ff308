/*
 * Defines the binary wire structures for the Seldenor serializer. Each class implements
 * ISeldenorSerializable through three members that must stay in lockstep. Write emits the fields
 * in a fixed order. Read consumes them in that same order and with the same types. WriteLength
 * sums SeldenorWriter.LengthOf over the same fields. The abstract classes at the end each hold one
 * byte constant, 0 through 18, which tags a variant value type.
 */
using Seldenor;

namespace MELRIMEX
{
    /// <summary>
    /// Holds connection settings. They are serialized as five strings, a bool, two ints, two
    /// shorts, two ints, two strings, a bool and three ints, in declaration order.
    /// </summary>
    public class BrkConnectionOption : ISeldenorSerializable
    {
        public string UserName;

        public string Password;

        public string ApplicationName;

        public string ClientName;

        public string CallbackProxy;

        public bool NetUserFlag;

        public int NetworkTimeout;

        public int ConnectionFlags;

        public short NetCommMode;

        public short ChannelIndex;

        /// <summary>
        /// The reserved fields are still written and read, so they take up space in the stream.
        /// Removing one would shift every field after it.
        /// </summary>
        public int Reserved1;

        public int Reserved2;

        public string Reserved3;

        public string Reserved4;

        public bool bLogonLicMode;

        public int nWindowsVersion;

        public int nIEVersion;

        public int ClientType;
        /// <summary>
        /// The order of these calls is the wire format. Inserting, removing or reordering a call
        /// changes where every later field lands for any reader that still uses the old order.
        /// </summary>
        public void Write(SeldenorWriter seldenorWriter)
        {
            seldenorWriter.Write(UserName);
            seldenorWriter.Write(Password);
            seldenorWriter.Write(ApplicationName);
            seldenorWriter.Write(ClientName);
            seldenorWriter.Write(CallbackProxy);
            seldenorWriter.Write(NetUserFlag);
            seldenorWriter.Write(NetworkTimeout);
            seldenorWriter.Write(ConnectionFlags);
            seldenorWriter.Write(NetCommMode);
            seldenorWriter.Write(ChannelIndex);
            seldenorWriter.Write(Reserved1);
            seldenorWriter.Write(Reserved2);
            seldenorWriter.Write(Reserved3);
            seldenorWriter.Write(Reserved4);
            seldenorWriter.Write(bLogonLicMode);
            seldenorWriter.Write(nWindowsVersion);
            seldenorWriter.Write(nIEVersion);
            seldenorWriter.Write(ClientType);
        }
        /// <summary>
        /// This must mirror Write call for call. For example, NetCommMode and ChannelIndex are read
        /// with ReadInt16 because they are shorts. Reading them with ReadInt32 would consume too
        /// many bytes and misread every field from Reserved1 onward.
        /// </summary>
        public void Read(SeldenorReader seldenorReader)
        {
            UserName = seldenorReader.ReadString();
            Password = seldenorReader.ReadString();
            ApplicationName = seldenorReader.ReadString();
            ClientName = seldenorReader.ReadString();
            CallbackProxy = seldenorReader.ReadString();
            NetUserFlag = seldenorReader.ReadBoolean();
            NetworkTimeout = seldenorReader.ReadInt32();
            ConnectionFlags = seldenorReader.ReadInt32();
            NetCommMode = seldenorReader.ReadInt16();
            ChannelIndex = seldenorReader.ReadInt16();
            Reserved1 = seldenorReader.ReadInt32();
            Reserved2 = seldenorReader.ReadInt32();
            Reserved3 = seldenorReader.ReadString();
            Reserved4 = seldenorReader.ReadString();
            bLogonLicMode = seldenorReader.ReadBoolean();
            nWindowsVersion = seldenorReader.ReadInt32();
            nIEVersion = seldenorReader.ReadInt32();
            ClientType = seldenorReader.ReadInt32();
        }
        /// <summary>
        /// The total is recomputed on every get from the current field values, so it reflects
        /// string contents at the moment of the call. Any field added to Write must also be added
        /// here, or the reported size will not match what Write produces.
        /// </summary>
        public long WriteLength
        {
            get
            {
                long _writeLength = 0;
                _writeLength += SeldenorWriter.LengthOf(UserName);
                _writeLength += SeldenorWriter.LengthOf(Password);
                _writeLength += SeldenorWriter.LengthOf(ApplicationName);
                _writeLength += SeldenorWriter.LengthOf(ClientName);
                _writeLength += SeldenorWriter.LengthOf(CallbackProxy);
                _writeLength += SeldenorWriter.LengthOf(NetUserFlag);
                _writeLength += SeldenorWriter.LengthOf(NetworkTimeout);
                _writeLength += SeldenorWriter.LengthOf(ConnectionFlags);
                _writeLength += SeldenorWriter.LengthOf(NetCommMode);
                _writeLength += SeldenorWriter.LengthOf(ChannelIndex);
                _writeLength += SeldenorWriter.LengthOf(Reserved1);
                _writeLength += SeldenorWriter.LengthOf(Reserved2);
                _writeLength += SeldenorWriter.LengthOf(Reserved3);
                _writeLength += SeldenorWriter.LengthOf(Reserved4);
                _writeLength += SeldenorWriter.LengthOf(bLogonLicMode);
                _writeLength += SeldenorWriter.LengthOf(nWindowsVersion);
                _writeLength += SeldenorWriter.LengthOf(nIEVersion);
                _writeLength += SeldenorWriter.LengthOf(ClientType);
                return _writeLength;
            }
        }
    }

    /// <summary>
    /// Seldenor serializable structure BrkTimeStamp.
    /// </summary>
    public class BrkTimeStamp : ISeldenorSerializable
    {
        /// <summary>
        /// This field and Millisecs are serialized as an Int32 followed by an Int16, with Seconds
        /// first.
        /// </summary>
        public int Seconds;

        public short Millisecs;
        /// <summary>
        /// Seconds is written before Millisecs. Read depends on this order.
        /// </summary>
        public void Write(SeldenorWriter seldenorWriter)
        {
            seldenorWriter.Write(Seconds);
            seldenorWriter.Write(Millisecs);
        }
        /// <summary>
        /// Reads back in Write's order and with matching widths. Reading Millisecs as anything
        /// other than Int16 would misalign whatever follows this structure in the stream.
        /// </summary>
        public void Read(SeldenorReader seldenorReader)
        {
            Seconds = seldenorReader.ReadInt32();
            Millisecs = seldenorReader.ReadInt16();
        }
        /// <summary>
        /// This is the sum of the serialized sizes of one int and one short, taken in the same
        /// order as Write.
        /// </summary>
        public long WriteLength
        {
            get
            {
                long _writeLength = 0;
                _writeLength += SeldenorWriter.LengthOf(Seconds);
                _writeLength += SeldenorWriter.LengthOf(Millisecs);
                return _writeLength;
            }
        }
    }

    /// <summary>
    /// Seldenor serializable structure BrkFileTime.
    /// </summary>
    public class BrkFileTime : ISeldenorSerializable
    {
        /// <summary>
        /// Low and High are two separate Int32 fields. Low is always written and read before High.
        /// </summary>
        public int Low;

        public int High;
        /// <summary>
        /// Writes Low first and then High. Swapping the order would exchange the two values for any
        /// reader that uses Read.
        /// </summary>
        public void Write(SeldenorWriter seldenorWriter)
        {
            seldenorWriter.Write(Low);
            seldenorWriter.Write(High);
        }
        /// <summary>
        /// Reads two Int32 values in Write's order: Low first, then High.
        /// </summary>
        public void Read(SeldenorReader seldenorReader)
        {
            Low = seldenorReader.ReadInt32();
            High = seldenorReader.ReadInt32();
        }
        /// <summary>
        /// This is the sum of the serialized sizes of the two Int32 fields.
        /// </summary>
        public long WriteLength
        {
            get
            {
                long _writeLength = 0;
                _writeLength += SeldenorWriter.LengthOf(Low);
                _writeLength += SeldenorWriter.LengthOf(High);
                return _writeLength;
            }
        }
    }

    #region Variant value types

    /// <summary>
    /// Seldenor serialized EMPTY type.
    /// </summary>
    public abstract class VALUE_TYPE_EMPTY
    {
        /// <summary>
        /// Each tag class is abstract, so it cannot be instantiated and serves only to hold its
        /// constant. Because value is a const, its number is compiled into any code that references
        /// it. Changing a tag requires rebuilding that code, and tags must stay distinct so readers
        /// can tell the types apart.
        /// </summary>
        public const byte value = (byte)0;
    }

    /// <summary>
    /// Seldenor serialized BOOL type.
    /// </summary>
    public abstract class VALUE_TYPE_BOOL
    {
        public const byte value = (byte)1;
    }

    /// <summary>
    /// Seldenor serialized I1 type.
    /// </summary>
    public abstract class VALUE_TYPE_I1
    {
        /// <summary>
        /// The tags run in sequence from 0 here through 18 for DECIMAL. Each class holds exactly
        /// one distinct value.
        /// </summary>
        public const byte value = (byte)2;
    }

    /// <summary>
    /// Seldenor serialized UI1 type.
    /// </summary>
    public abstract class VALUE_TYPE_UI1
    {
        public const byte value = (byte)3;
    }

    /// <summary>
    /// Seldenor serialized I2 type.
    /// </summary>
    public abstract class VALUE_TYPE_I2
    {
        public const byte value = (byte)4;
    }

    /// <summary>
    /// Seldenor serialized UI2 type.
    /// </summary>
    public abstract class VALUE_TYPE_UI2
    {
        public const byte value = (byte)5;
    }

    /// <summary>
    /// Seldenor serialized I4 type.
    /// </summary>
    public abstract class VALUE_TYPE_I4
    {
        public const byte value = (byte)6;
    }

    /// <summary>
    /// Seldenor serialized UI4 type.
    /// </summary>
    public abstract class VALUE_TYPE_UI4
    {
        public const byte value = (byte)7;
    }

    /// <summary>
    /// Seldenor serialized I8 type.
    /// </summary>
    public abstract class VALUE_TYPE_I8
    {
        public const byte value = (byte)8;
    }

    /// <summary>
    /// Seldenor serialized UI8 type.
    /// </summary>
    public abstract class VALUE_TYPE_UI8
    {
        public const byte value = (byte)9;
    }

    /// <summary>
    /// Seldenor serialized R4 type.
    /// </summary>
    public abstract class VALUE_TYPE_R4
    {
        public const byte value = (byte)10;
    }

    /// <summary>
    /// Seldenor serialized R8 type.
    /// </summary>
    public abstract class VALUE_TYPE_R8
    {
        public const byte value = (byte)11;
    }

    /// <summary>
    /// Seldenor serialized STR type.
    /// </summary>
    public abstract class VALUE_TYPE_STR
    {
        /// <summary>
        /// STR and WSTR have separate tags, 12 and 13, so the tag byte alone distinguishes the two
        /// string kinds.
        /// </summary>
        public const byte value = (byte)12;
    }

    /// <summary>
    /// Seldenor serialized WSTR type.
    /// </summary>
    public abstract class VALUE_TYPE_WSTR
    {
        public const byte value = (byte)13;
    }

    /// <summary>
    /// Seldenor serialized TIMESTAMP type.
    /// </summary>
    public abstract class VALUE_TYPE_TIMESTAMP
    {
        /// <summary>
        /// TIMESTAMP is tag 14. FILETIME is tag 17, further down.
        /// </summary>
        public const byte value = (byte)14;
    }

    /// <summary>
    /// Seldenor serialized BLOB type.
    /// </summary>
    public abstract class VALUE_TYPE_BLOB
    {
        public const byte value = (byte)15;
    }

    /// <summary>
    /// Seldenor serialized VARIANT type.
    /// </summary>
    public abstract class VALUE_TYPE_VARIANT
    {
        /// <summary>
        /// VARIANT has its own tag, 16, alongside the scalar, string, time and BLOB tags.
        /// </summary>
        public const byte value = (byte)16;
    }

    /// <summary>
    /// Seldenor serialized FILETIME type.
    /// </summary>
    public abstract class VALUE_TYPE_FILETIME
    {
        public const byte value = (byte)17;
    }

    /// <summary>
    /// Seldenor serialized DECIMAL type.
    /// </summary>
    public abstract class VALUE_TYPE_DECIMAL
    {
        /// <summary>
        /// DECIMAL is 18, the highest tag defined here. A new tag would need a value not already
        /// used by the classes above.
        /// </summary>
        public const byte value = (byte)18;
    }

    #endregion
}
