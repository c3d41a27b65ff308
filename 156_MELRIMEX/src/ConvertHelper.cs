using System;
using System.Text;
using System.Collections.Generic;
using Seldenor.Serialization;

namespace MELRIMEX
{
    public abstract class ConvertHelper
    {
        /// <summary>
        /// FILETIME count of 100-ns ticks from 1601-01-01 to the Unix epoch, so subtracting it
        /// turns a FILETIME into a span since 1970-01-01 UTC.
        /// </summary>
        public const long TIME_EPOCH_BIAS = 116444736000000000; //100-ns
        public const long ONE_MILLISECOND_IN_100NS = 10000; //100-ns
        public const long ONE_SECOND_IN_100NS = 10000000; //100-ns
        public const long ONE_MINUTE_IN_100NS = 600000000; //100-ns
        public const long ONE_HOUR_IN_100NS = 36000000000; //100-ns
        public const long ONE_DAY_IN_100NS = 864000000000; //100-ns
        public const long ONE_WEEK_IN_100NS = 6048000000000; //100-ns
        public const long MIN_TIMESTAMP = 116444736000000000; //1970-1-1
        public const long MAX_TIMESTAMP = 159394408959990000; //2106-2-7
        
        /// <summary>
        /// Maps an exact runtime type to its BrkType code. BrkValueFromObject uses it both to
        /// reject unsupported values and to choose its switch case; it is filled once by the static
        /// constructor.
        /// </summary>
        private static Dictionary<Type, Byte> brkValueTypeMap;

        /// <summary>
        /// 将BrkTimeStamp对象转化为.net中的DateTime对象
        /// </summary>
        public static DateTime BrkTimeStampToDateTime(BrkTimeStamp timestamp)
        {
            if (timestamp == null)
                throw new ArgumentNullException();

            // Builds a UTC FILETIME from seconds and milliseconds since 1970. For example,
            // Seconds=1 and Millisecs=500 give 10,000,000 + 5,000,000 + bias, which is 1970-01-01
            // 00:00:01.5 UTC. The result has DateTimeKind.Utc.
            Int64 filetimeInt64 = timestamp.Seconds * (Int64)ONE_SECOND_IN_100NS + timestamp.Millisecs * (Int64)ONE_MILLISECOND_IN_100NS + (Int64)TIME_EPOCH_BIAS;
            return DateTime.FromFileTimeUtc(filetimeInt64);
        }

        /// <summary>
        /// 将.net中的DateTime对象转化为BrkTimeStamp对象
        /// </summary>
        public static BrkTimeStamp BrkTimeStampFromDateTime(DateTime datetime)
        {
            Int64 filetimeInt64 = datetime.ToFileTimeUtc();
            // Values before 1970 or after MAX_TIMESTAMP are rejected. ToFileTimeUtc shifts
            // Local-kind values to UTC before this check.
            if (filetimeInt64 > (Int64)MAX_TIMESTAMP || filetimeInt64 < (Int64)TIME_EPOCH_BIAS)
                throw new ArgumentOutOfRangeException();

            filetimeInt64 -= (Int64)TIME_EPOCH_BIAS;
            BrkTimeStamp timestamp = new BrkTimeStamp();
            timestamp.Seconds = (Int32)(filetimeInt64 / (Int64)ONE_SECOND_IN_100NS);
            // Sub-millisecond ticks are truncated, not rounded. For example, 15,678,000 ticks past
            // the epoch give Seconds=1 and Millisecs=567.
            timestamp.Millisecs = (Int16)((filetimeInt64 % (Int64)ONE_SECOND_IN_100NS) / (Int64)ONE_MILLISECOND_IN_100NS);
            return timestamp;
        }

        /// <summary>
        /// 将BrkFileTime对象转化为.net中的DateTime对象
        /// </summary>
        public static DateTime BrkFileTimeToDateTime(BrkFileTime filetime)
        {
            if (filetime == null)
                throw new ArgumentNullException();

            // Low is widened through UInt32 so that a negative Low does not sign-extend over the
            // High half. For example, High=1 and Low=-1 give 0x1_FFFFFFFF rather than -1.
            Int64 filetimeInt64 = ((Int64)filetime.High << 32) | (UInt32)filetime.Low;
            return DateTime.FromFileTimeUtc(filetimeInt64);
        }

        /// <summary>
        /// 将.net中的DateTime对象转化为BrkFileTime对象
        /// </summary>
        public static BrkFileTime BrkFileTimeFromDateTime(DateTime datetime)
        {
            Int64 filetimeInt64 = datetime.ToFileTimeUtc();
            Int32 filetimeHigh = (Int32)(filetimeInt64 >> 32);
            // The masked low 32 bits are reinterpreted as Int32, so Low may be negative.
            // BrkFileTimeToDateTime undoes this by reading Low back through UInt32.
            Int32 filetimeLow = (Int32)(filetimeInt64 & 0xFFFFFFFF);
            BrkFileTime filetime = new BrkFileTime();
            filetime.High = filetimeHigh;
            filetime.Low = filetimeLow;
            return filetime;
        }

        /// <summary>
        /// 将BrkValue对象转化为.net中的对象
        /// </summary>
        public static Object BrkValueToObject(BrkValue val)
        {
            if (val == null)
                throw new ArgumentNullException();

            // Dispatches on the stored type tag and reads the matching field. Unsigned kinds are
            // kept in signed fields and cast back here. For example, a ui2Val of -1 returns UInt16
            // 65535. Any other tag, including DECIMAL, throws InvalidCastException.
            switch ((UInt16)val.Type)
            {
                case (UInt16)BrkType.Empty:
                    return null;
                case (UInt16)BrkType.Bit:
                    return val.bitVal;
                case (UInt16)BrkType.I1:
                    return (SByte)val.i1Val;
                case (UInt16)BrkType.UI1:
                    return val.ui1Val;
                case (UInt16)BrkType.I2:
                    return val.i2Val;
                case (UInt16)BrkType.UI2:
                    return (UInt16)val.ui2Val;
                case (UInt16)BrkType.I4:
                    return val.i4Val;
                case (UInt16)BrkType.UI4:
                    return (UInt32)val.ui4Val;
                case (UInt16)BrkType.I8:
                    return val.i8Val;
                case (UInt16)BrkType.UI8:
                    return (UInt64)val.ui8Val;
                case (UInt16)BrkType.R4:
                    return val.r4Val;
                case (UInt16)BrkType.R8:
                    return val.r8Val;
                case (UInt16)BrkType.STR:
                    // Narrow strings are decoded with the platform default code page, so the
                    // result depends on the host's encoding settings.
                    return Encoding.Default.GetString(val.strVal);
                case (UInt16)BrkType.WSTR:
                    return val.wstrVal;
                case (UInt16)BrkType.TIMESTAMP:
                    return BrkTimeStampToDateTime(val.tsVal);
                case (UInt16)BrkType.BLOB:
                    // ToArray hands back a new array, so changes by the caller do not reach
                    // val.blobVal.
                    return val.blobVal.ToArray();
                case (UInt16)BrkType.FILETIME:
                    return BrkFileTimeToDateTime(val.ftVal);
                default:
                    throw new InvalidCastException();
            }
        }
        
        /// <summary>
        /// Registers the supported exact types. Boxed enums and subclasses have different runtime
        /// types, so they are not matched. String maps to WSTR and DateTime to FILETIME, so STR and
        /// TIMESTAMP are never produced from objects.
        /// </summary>
        static ConvertHelper()
        {
            brkValueTypeMap = new Dictionary<Type,Byte>();
            brkValueTypeMap.Add(typeof(Boolean), (Byte)BrkType.Bit);
            brkValueTypeMap.Add(typeof(SByte), (Byte)BrkType.I1);
            brkValueTypeMap.Add(typeof(Byte), (Byte)BrkType.UI1);
            brkValueTypeMap.Add(typeof(Int16), (Byte)BrkType.I2);
            brkValueTypeMap.Add(typeof(UInt16), (Byte)BrkType.UI2);
            brkValueTypeMap.Add(typeof(Int32), (Byte)BrkType.I4);
            brkValueTypeMap.Add(typeof(UInt32), (Byte)BrkType.UI4);
            brkValueTypeMap.Add(typeof(Int64), (Byte)BrkType.I8);
            brkValueTypeMap.Add(typeof(UInt64), (Byte)BrkType.UI8);
            brkValueTypeMap.Add(typeof(Single), (Byte)BrkType.R4);
            brkValueTypeMap.Add(typeof(Double), (Byte)BrkType.R8);
            brkValueTypeMap.Add(typeof(String), (Byte)BrkType.WSTR);
            brkValueTypeMap.Add(typeof(Byte[]), (Byte)BrkType.BLOB);
            brkValueTypeMap.Add(typeof(List<Byte>), (Byte)BrkType.BLOB);
            brkValueTypeMap.Add(typeof(DateTime), (Byte)BrkType.FILETIME);
            brkValueTypeMap.Add(typeof(Decimal), (Byte)BrkType.DECIMAL);
        }
        /// <summary>
        /// 将.net中的对象转化为BrkValue对象
        /// </summary>
        public static BrkValue BrkValueFromObject(Object val)
        {
            BrkValue brkVal = new BrkValue();
            // A null value becomes an Empty BrkValue, which BrkValueToObject turns back into null.
            if (val == null)
            {
                brkVal.emptyVal = 0;
                return brkVal;
            }
            Type valType = val.GetType();
            // Lookup uses the exact runtime type, so an Int32 passed where a long is expected
            // still becomes I4, not I8.
            if (!brkValueTypeMap.ContainsKey(valType))
                throw new InvalidCastException();
            switch (brkValueTypeMap[valType])
            {
                case (Byte)BrkType.Bit:
                    brkVal.bitVal = (Boolean)val;
                    break;
                case (Byte)BrkType.I1:
                    // The SByte is stored bit-for-bit in a byte field. For example, -1 becomes
                    // 255, and BrkValueToObject casts it back to -1.
                    brkVal.i1Val = (Byte)(SByte)val;
                    break;
                case (Byte)BrkType.UI1:
                    brkVal.ui1Val = (Byte)val;
                    break;
                case (Byte)BrkType.I2:
                    brkVal.i2Val = (Int16)val;
                    break;
                case (Byte)BrkType.UI2:
                    // Unsigned values are reinterpreted into the signed field. For example, UInt16
                    // 65535 is stored as Int16 -1. The same pattern applies to UI4 and UI8 below.
                    brkVal.ui2Val = (Int16)(UInt16)val;
                    break;
                case (Byte)BrkType.I4:
                    brkVal.i4Val = (Int32)val;
                    break;
                case (Byte)BrkType.UI4:
                    brkVal.ui4Val = (Int32)(UInt32)val;
                    break;
                case (Byte)BrkType.I8:
                    brkVal.i8Val = (Int64)val;
                    break;
                case (Byte)BrkType.UI8:
                    brkVal.ui8Val = (Int64)(UInt64)val;
                    break;
                case (Byte)BrkType.R4:
                    brkVal.r4Val = (Single)val;
                    break;
                case (Byte)BrkType.R8:
                    brkVal.r8Val = (Double)val;
                    break;
                case (Byte)BrkType.WSTR:
                    brkVal.wstrVal = (String)val;
                    break;
                case (Byte)BrkType.BLOB:
                    // A byte array is copied into a new list. A List<Byte> is stored as the same
                    // instance, so later changes by the caller show up in the BrkValue.
                    if (valType == typeof(Byte[]))
                        brkVal.blobVal = new List<Byte>((Byte[])val);
                    else if (valType == typeof(List<Byte>))
                        brkVal.blobVal = val as List<Byte>;
                    else
                        throw new InvalidCastException();
                    break;
                case (Byte)BrkType.FILETIME:
                    // DateTime is always encoded as a 64-bit FILETIME rather than a TIMESTAMP,
                    // which keeps precision below a millisecond and dates before 1970. Reading it
                    // back yields a UTC DateTime.
                    brkVal.ftVal = BrkFileTimeFromDateTime((DateTime)val);
                    break;
                default:
                    throw new InvalidCastException();
            }
            return brkVal;
        }
    }
}
