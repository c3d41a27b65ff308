/*
 * A tagged union that holds one value of one of several kinds, serialized by Seldenor as a type
 * byte followed by that kind's payload. The value is kept boxed in _object, _type records its
 * code, and _unionInit says whether a value has been set. Every setter clears the union, stores
 * the new value and sets its own code, so setting one property replaces whatever another property
 * had stored. Getters cast _object back to their type. Write and WriteLength switch on _type to
 * pick the matching getter, while Read takes the type byte first and then the payload that code
 * selects.
 */
using System;
using System.Collections.Generic;

using Seldenor;

namespace MELRIMEX
{
    public sealed class BrkValue : ISeldenorSerializable 
    {
        // 联合体定义
        object _object = null;

        /// <summary>
        /// False until a setter or Read runs; every getter, Write and WriteLength throw a
        /// SeldenorException while it is false.
        /// </summary>
        bool _unionInit = false;
        /// <summary>
        /// Resets to the unset state, and every setter calls it first. _type is not reset here, so
        /// it keeps its old code until a setter or Read replaces it.
        /// </summary>
        private void _UnionClear() { _unionInit = false; _object = null; }
        /// <summary>
        /// The exception message is the decimal text of the given number.
        /// </summary>
        private void _UnionCheck() { if (!_unionInit) throw new SeldenorException(536871943.ToString()); }
        /// <summary>
        /// Lets a caller check for a value before a getter, Write or WriteLength would throw.
        /// </summary>
        public bool HasInitialized { get { return _unionInit; } }
        /// <summary>
        /// _type is the union's code, set by each setter and by Read. The value itself is in
        /// _object, and its runtime type follows the last setter or Read case.
        /// </summary>
        byte _type;
        /// <summary>
        /// This setter changes only the code, leaving _object and _unionInit as they were. For
        /// example, after i4Val = 5, setting Type to 0x8 makes Write call the i8Val getter. That
        /// getter then throws InvalidCastException, because a boxed Int32 cannot be unboxed as
        /// Int64.
        /// </summary>
        public byte Type { get { return _type; } set { _type = value; } }
        /// <summary>
        /// Code 0, holding a byte. i1Val and ui1Val also box a byte, so any of these three getters
        /// reads a value set through the other two.
        /// </summary>
        public byte emptyVal
        { 
            get
            {
                _UnionCheck();
                return (byte)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0x0;
            }
        }
        /// <summary>
        /// Code 1. The getter throws InvalidCastException if the stored value is not a bool.
        /// </summary>
        public bool bitVal
        { 
            get
            {
                _UnionCheck();
                return (bool)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0x1;
            }
        }
        public byte i1Val
        { 
            get
            {
                _UnionCheck();
                return (byte)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0x2;
            }
        }
        public byte ui1Val
        { 
            get
            {
                _UnionCheck();
                return (byte)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0x3;
            }
        }
        public Int16 i2Val
        { 
            get
            {
                _UnionCheck();
                return (Int16)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0x4;
            }
        }
        /// <summary>
        /// Stored as Int16, just like i2Val; the two differ only in code 5 versus 4. Either getter
        /// reads a value set through the other.
        /// </summary>
        public Int16 ui2Val
        { 
            get
            {
                _UnionCheck();
                return (Int16)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0x5;
            }
        }
        /// <summary>
        /// For example, i4Val = 5 sets _type to 6 and boxes an Int32. A later ui4Val = 5 clears
        /// that and sets _type to 7. The i4Val getter still returns 5, because both properties
        /// unbox an Int32.
        /// </summary>
        public Int32 i4Val
        { 
            get
            {
                _UnionCheck();
                return (Int32)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0x6;
            }
        }
        public Int32 ui4Val
        { 
            get
            {
                _UnionCheck();
                return (Int32)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0x7;
            }
        }
        public Int64 i8Val
        { 
            get
            {
                _UnionCheck();
                return (Int64)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0x8;
            }
        }
        /// <summary>
        /// Shares Int64 storage with i8Val and differs from it only in code 9. Read takes both with
        /// ReadInt64.
        /// </summary>
        public Int64 ui8Val
        { 
            get
            {
                _UnionCheck();
                return (Int64)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0x9;
            }
        }
        /// <summary>
        /// Codes 10 and 11 map to ReadSingle and ReadDouble in Read. The stored object must be a
        /// float or a double exactly, because unboxing does not convert between them.
        /// </summary>
        public float r4Val
        { 
            get
            {
                _UnionCheck();
                return (float)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0xa;
            }
        }
        public double r8Val
        { 
            get
            {
                _UnionCheck();
                return (double)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0xb;
            }
        }
        /// <summary>
        /// Byte array with code 0xc; Read fills it through ReadStringA, so its write and read must
        /// stay symmetric in the Seldenor layer.
        /// </summary>
        public byte[] strVal
        { 
            get
            {
                _UnionCheck();
                return (byte[])_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0xc;
            }
        }
        /// <summary>
        /// Code 0xd. Read fills this one with ReadString, whereas strVal uses ReadStringA.
        /// </summary>
        public string wstrVal
        { 
            get
            {
                _UnionCheck();
                return (string)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0xd;
            }
        }
        /// <summary>
        /// Code 0xf. Read builds a new List&lt;byte&gt; and fills it through seldenorReader.Read.
        /// No property uses code 0x10.
        /// </summary>
        public List<byte> blobVal
        { 
            get
            {
                _UnionCheck();
                return (List<byte>)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0xf;
            }
        }
        /// <summary>
        /// Code 0x11 (17), the highest code that any switch handles. Read creates a fresh
        /// BrkFileTime and fills it.
        /// </summary>
        public BrkFileTime ftVal
        { 
            get
            {
                _UnionCheck();
                return (BrkFileTime)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0x11;
            }
        }
        /// <summary>
        /// Code 0xe (14), which is out of step with its place among these properties. The switches
        /// in Write, Read and WriteLength handle it as case 14.
        /// </summary>
        public BrkTimeStamp tsVal
        { 
            get
            {
                _UnionCheck();
                return (BrkTimeStamp)_object;
            } 
            set
            {
                 _UnionClear();
                _object = value;
                _unionInit = true;
                _type = 0xe;
            }
        }        // 序列化和长度计算
        /// <summary>
        /// The type byte is written before the payload so that Read can choose the payload reader.
        /// The payload is fetched through the getter that matches _type, and that getter throws if
        /// _object's runtime type does not fit. A _type with no case, such as 16, writes only the
        /// type byte.
        /// </summary>
        public void Write( SeldenorWriter seldenorWriter )
        {
            _UnionCheck();
            seldenorWriter.Write( _type ); // 写入联合类型
            switch( _type )
            {
            case 0:
                seldenorWriter.Write( emptyVal );
                break;
            case 1:
                seldenorWriter.Write( bitVal );
                break;
            case 2:
                seldenorWriter.Write( i1Val );
                break;
            case 3:
                seldenorWriter.Write( ui1Val );
                break;
            case 4:
                seldenorWriter.Write( i2Val );
                break;
            case 5:
                seldenorWriter.Write( ui2Val );
                break;
            case 6:
                seldenorWriter.Write( i4Val );
                break;
            case 7:
                seldenorWriter.Write( ui4Val );
                break;
            case 8:
                seldenorWriter.Write( i8Val );
                break;
            case 9:
                seldenorWriter.Write( ui8Val );
                break;
            case 10:
                seldenorWriter.Write( r4Val );
                break;
            case 11:
                seldenorWriter.Write( r8Val );
                break;
            case 12:
                seldenorWriter.Write( strVal );
                break;
            case 13:
                seldenorWriter.Write( wstrVal );
                break;
            case 14:
                seldenorWriter.Write( tsVal );
                break;
            case 15:
                seldenorWriter.Write( blobVal );
                break;
            case 17:
                seldenorWriter.Write( ftVal );
                break;
            }
        }
        /// <summary>
        /// Marks the union as set before reading the payload. After a code with no case (16 or
        /// above 17), the instance therefore counts as set while _object stays null. Cases 14, 15
        /// and 17 each allocate a new object and fill it, so an object held before is not reused.
        /// </summary>
        public void Read( SeldenorReader seldenorReader )
        {
            _UnionClear();
            _unionInit = true;
            // The type byte comes first and decides which reader the switch calls next.
            _type = seldenorReader.ReadByte(); // 读取联合类型
            switch( _type )
            {
            case 0:
                // Codes 0, 2 and 3 all read one byte, matching the byte their setters store.
                _object = seldenorReader.ReadByte();
                break;
            case 1:
                _object = seldenorReader.ReadBoolean();
                break;
            case 2:
                _object = seldenorReader.ReadByte();
                break;
            case 3:
                _object = seldenorReader.ReadByte();
                break;
            case 4:
                _object = seldenorReader.ReadInt16();
                break;
            case 5:
                _object = seldenorReader.ReadInt16();
                break;
            case 6:
                _object = seldenorReader.ReadInt32();
                break;
            case 7:
                _object = seldenorReader.ReadInt32();
                break;
            case 8:
                _object = seldenorReader.ReadInt64();
                break;
            case 9:
                _object = seldenorReader.ReadInt64();
                break;
            case 10:
                _object = seldenorReader.ReadSingle();
                break;
            case 11:
                _object = seldenorReader.ReadDouble();
                break;
            case 12:
                _object = seldenorReader.ReadStringA();
                break;
            case 13:
                _object = seldenorReader.ReadString();
                break;
            case 14:
                {
                    BrkTimeStamp o = new BrkTimeStamp();
                    seldenorReader.Read( o );
                    _object = o;
                }
                break;
            case 15:
                {
                    List<byte> o = new List<byte>();
                    seldenorReader.Read(o);
                    _object = o;
                }
                break;
            case 17:
                {
                    BrkFileTime o = new BrkFileTime();
                    seldenorReader.Read( o );
                    _object = o;
                }
                break;
            }
        }
        /// <summary>
        /// Uses the same switch as Write, so the size counts the type byte plus the current kind's
        /// payload. When a kind is added, Write, Read and this switch must each gain a case for it.
        /// </summary>
        public long WriteLength   // 在序列化之前得到
        {
            get
            {
                Int64 _Ret = 0;
                _UnionCheck();
                // The type byte is counted even for a code with no case, matching Write, which
                // writes it before the switch.
                _Ret += SeldenorWriter.LengthOf( _type );
                switch( _type )
                {
                case 0:
                    _Ret += SeldenorWriter.LengthOf( emptyVal );
                    break;
                case 1:
                    _Ret += SeldenorWriter.LengthOf( bitVal );
                    break;
                case 2:
                    _Ret += SeldenorWriter.LengthOf( i1Val );
                    break;
                case 3:
                    _Ret += SeldenorWriter.LengthOf( ui1Val );
                    break;
                case 4:
                    _Ret += SeldenorWriter.LengthOf( i2Val );
                    break;
                case 5:
                    _Ret += SeldenorWriter.LengthOf( ui2Val );
                    break;
                case 6:
                    _Ret += SeldenorWriter.LengthOf( i4Val );
                    break;
                case 7:
                    _Ret += SeldenorWriter.LengthOf( ui4Val );
                    break;
                case 8:
                    _Ret += SeldenorWriter.LengthOf( i8Val );
                    break;
                case 9:
                    _Ret += SeldenorWriter.LengthOf( ui8Val );
                    break;
                case 10:
                    _Ret += SeldenorWriter.LengthOf( r4Val );
                    break;
                case 11:
                    _Ret += SeldenorWriter.LengthOf( r8Val );
                    break;
                case 12:
                    _Ret += SeldenorWriter.LengthOf( strVal );
                    break;
                case 13:
                    _Ret += SeldenorWriter.LengthOf( wstrVal );
                    break;
                case 14:
                    _Ret += SeldenorWriter.LengthOf( tsVal );
                    break;
                case 15:
                    _Ret += SeldenorWriter.LengthOf(blobVal);
                    break;
                case 17:
                    _Ret += SeldenorWriter.LengthOf( ftVal );
                    break;
                }
                return _Ret;
            }
        }
    }
}
