/*
 * Counts SCADA sensors whose latest reading fails a database range check, and defines plain
 * data-holder classes plus forgiving conversion extensions. Notification.GetMyNotification runs
 * one fixed SQL query joining realtime readings with their sensor, station, station type, sensor
 * type and data kind, and stores only the row count on the supplied TipMessage. QuickConvert wraps
 * the Convert methods so that a failed conversion yields a default instead of an exception.
 * BrkValueKing copies a MELRIMEX.BrkValue into its own properties.
 */
using Robot;
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;

namespace CityServer.SCADAServer
{
    public class Notification : INewTaskNotification, INewTaskWriteCacheNotification
    {
        /// <summary>
        /// Every call reports success, and the TipMessage is updated in place rather than returned,
        /// so callers read tip.Count afterwards.
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string strExceptionMsg = "";
            // Rows are kept only where dbo.func_checkValue returns nonzero. ifDelay is -1 when the
            // sensor has no Delay, 1 when the minutes since LastTime reach Delay, and otherwise 0:
            // with Delay 10 and a reading 12 minutes old it is 1. digit falls back to 2 when
            // DecimalPoint is NULL.
            string sql = string.Format(@"select 
	                                            a.sensorID,a.lastValue,b.Name sensorName,Uplimit,lowlimit,
	                                            dbo.func_checkValue(lastValue,lastTime,lowlimit,Uplimit,NULL,NULL,0) as flag,	                                            
	                                            a.lastTime,c.ID stationID,c.Name stationName,d.Name stationTypeName,c.x,c.y,
                                                ISNULL(f.DecimalPoint,2) digit,f.Name sensorTypeName,g.Format,
                                                case when (b.Delay is null) then -1 else (case when DATEDIFF(minute,a.LastTime,getdate()) >= b.Delay then 1 else 0 end) end ifDelay
                                            from sensorrealtime a,sensor b,Station c,StationType d,sensorType f,DataKind g
                                            where dbo.func_checkValue(lastValue,lastTime,lowlimit,Uplimit,NULL,NULL,0) != 0
                                            and b.stationID = c.id 
                                            and c.stationTypeID = d.ID
                                            and a.sensorID = b.id
                                            and b.sensorTypeID = f.ID
                                            and f.DataKindID = g.ID");
            // Only the number of matching rows reaches the tip, and none of the selected columns
            // are read here.
            tip.Count = DataBaseHelper.GetRecordCount(sql, ConnectionStringManager.SCADAConnectionString, out strExceptionMsg);
            return true;
        }

        /// <summary>
        /// Accepts write-cache notifications without acting on them and reports success.
        /// </summary>
        public bool WriteCacheNotification(string moduleType, int menuID, string pMenuName, string menuName, string desc, string tag)
        {
            return true;
        }
    }

    /// <summary>
    /// children holds nodes of the same type, so instances can form a tree of process entries.
    /// </summary>
    public class ProcessData
    {
        public int id;
        public string name;
        public string url;
        public string tags;
        public int groupId;
        public string stationID;
        public List<ProcessData> children;

    }

    public static class QuickConvert
    {
        /// <summary>
        /// Convert.ToInt16 already maps null to 0, so def covers only thrown cases. "40000"
        /// overflows Int16 and gives def, and DBNull.Value throws InvalidCastException and gives
        /// def.
        /// </summary>
        public static Int16 ToInt16(this object o, Int16 def = 0)
        {
            try
            {
                return Convert.ToInt16(o);
            }
            catch { return def; }
        }

        /// <summary>
        /// A numeric object is rounded by Convert, so 3.7 gives 4, but the string "3.7" throws
        /// FormatException and gives def.
        /// </summary>
        public static Int32 ToInt32(this object o, Int32 def = 0)
        {
            try
            {
                return Convert.ToInt32(o);
            }
            catch { return def; }
        }
        public static Int64 ToInt64(this object o, Int64 def = 0)
        {
            try
            {
                return Convert.ToInt64(o);
            }
            catch { return def; }
        }
        public static float ToSingle(this object o, float def = 0)
        {
            try
            {
                return Convert.ToSingle(o);
            }
            catch { return def; }
        }
        public static double ToDouble(this object o, double def = 0)
        {
            try
            {
                return Convert.ToDouble(o);
            }
            catch { return def; }

        }
        /// <summary>
        /// Convert.ToString maps null to an empty string itself, so def is returned only when the
        /// object's own conversion throws.
        /// </summary>
        public static string ToStringSafe(this object o, string def = "")
        {
            try
            {
                return Convert.ToString(o);
            }
            catch { return def; }
        }
        /// <summary>
        /// Null and unconvertible input both end up as DateTime.MinValue, so callers cannot tell
        /// them apart.
        /// </summary>
        public static DateTime ToDateTime(this object o)
        {
            try
            {
                return Convert.ToDateTime(o);
            }
            catch { return DateTime.MinValue; }
        }
        /// <summary>
        /// Same as the overload above, but a failed conversion returns the caller's def; null still
        /// gives DateTime.MinValue through Convert.
        /// </summary>
        public static DateTime ToDateTime(this object o,DateTime def)
        {
            try
            {
                return Convert.ToDateTime(o);
            }
            catch { return def; }
        }
        /// <summary>
        /// Pads a one-digit number to two characters for date strings: "7" gives "07". "12", "0"
        /// and non-numeric text such as "abc" come back unchanged.
        /// </summary>
        public static string ToMonthString(this string o)
        {
            try
            {
                int day = Convert.ToInt16(o);
                if (day > 0 & day < 10)
                {
                    return "0" + o;
                }
                else
                {
                    return o;
                }
            }
            catch { return o; }
        }
    }

    public class OptionData
    {
        public string id;
        public string name;
        public string time;
        public double x;
        public double y;
    }

    public class RealtimeData
    {
        public string id;
        public string name;
        public string value;
        public string label;
        public string style;
        public int state = 0; //0:正常 ,1:超上限，-1：超下限
        public string time;
        public string unit;
        public string datakind;
        public string uplimitValue;
        public string lowlimitValue;
    }

    /// <summary>
    /// Both lists start empty, so callers can add entries without null checks.
    /// </summary>
    public class ScadaState {
        public List<NameValue> stationStates = new List<NameValue>();
        public List<NameValue> sensorStates = new List<NameValue>();
    }
    public class NameValue {
        public string name;
        public string value;
    }
    public class StationVO
    {
        public string stationID;
        public string stationName;
        public string areaName;
        public string stationNO;
        public double x;
        public double y;
    }

    public class BrkTagDataKing
    {
        public string strTagValue;
        public MELRIMEX.BrkFileTime TimeStamp;
        public string dateTime;
    }
    public class BrkValueKing
    {
        public BrkValueKing() { }
        /// <summary>
        /// Copies each member of the source value. WriteLength and HasInitialized have no setter,
        /// so only this constructor can give them values, and the parameterless one leaves them 0
        /// and false.
        /// </summary>
        public BrkValueKing(MELRIMEX.BrkValue value)
        {
            this.i4Val = value.i4Val;
            this.ftVal = value.ftVal;
            this.wstrVal = value.wstrVal;
            this.r8Val = value.r8Val;
            this.r4Val = value.r4Val;
            this.ui8Val = value.ui8Val;
            this.i8Val = value.i8Val;
            this.ui4Val = value.ui4Val;
            this.WriteLength = value.WriteLength;
            this.ui2Val = value.ui2Val;
            this.i2Val = value.i2Val;
            this.bitVal = value.bitVal;
            this.HasInitialized = value.HasInitialized;
            this.tsVal = value.tsVal;
        }
        public Int32 i4Val { set; get; }
        /// <summary>
        /// BrkFileTime
        /// </summary>
        public MELRIMEX.BrkFileTime ftVal { set; get; }
        /// <summary>
        /// string
        /// </summary>
        public string wstrVal { set; get; }
        /// <summary>
        /// Double
        /// </summary>
        public double r8Val { set; get; }
        /// <summary>
        /// float
        /// </summary>
        public float r4Val { set; get; }
        /// <summary>
        /// Int64
        /// </summary>
        public Int64 ui8Val { set; get; }
        /// <summary>
        /// Int64
        /// </summary>
        public Int64 i8Val { set; get; }
        /// <summary>
        /// Int32
        /// </summary>
        public Int32 ui4Val { set; get; }
        /// <summary>
        /// Read-only once constructed, and filled only from a source BrkValue.
        /// </summary>
        public Int64 WriteLength
        {
            get;
        }
        /// <summary>
        /// Int16
        /// </summary>
        public Int16 ui2Val { set; get; }
        /// <summary>
        /// Int16
        /// </summary>
        public Int16 i2Val { set; get; }
        /// <summary>
        /// bool
        /// </summary>
        public bool bitVal { set; get; }
        /// <summary>
        /// 是否已经初始化
        /// </summary>
        public bool HasInitialized
        {
            get;
        }
        /// <summary>
        /// BrkTimeStamp
        /// </summary>
        public MELRIMEX.BrkTimeStamp tsVal { set; get; }

    }
}
