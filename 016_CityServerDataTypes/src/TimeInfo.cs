using System;
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class TimeInfo
    {
        /// <summary>
        /// These are the allowed values for timeIntervalUnits and defaultTimeIntervalUnits. Both
        /// properties are unvalidated strings.
        /// </summary>
        public const string UNIT_CENTURIES = "civTimeUnitsCenturies";
        public const string UNIT_DAYS = "civTimeUnitsDays";
        public const string UNIT_DECADES = "civTimeUnitsDecades";
        public const string UNIT_HOURS = "civTimeUnitsHours";
        public const string UNIT_MILLISECONDS = "civTimeUnitsMilliseconds";
        public const string UNIT_MINUTES = "civTimeUnitsMinutes";
        public const string UNIT_MONTHS = "civTimeUnitsMonths";
        public const string UNIT_SECONDS = "civTimeUnitsSeconds";
        public const string UNIT_WEEKS = "civTimeUnitsWeeks";
        public const string UNIT_YEARS = "civTimeUnitsYears";
        public const string UNIT_UNKNOWN = "civTimeUnitsUnknown";

        /// <summary>
        /// Type:String
        /// 时间戳允许存储到图层数据表中的最早启用时间的字段的名称。
        /// </summary>
        [DataMember]
        public string startTimeField { get; set; }
        /// <summary>
        /// Type:String 
        /// 时间戳允许存储到图层数据表中的要素禁用时间的字段的名称。
        /// </summary>
        [DataMember]
        public string endTimeField { get; set; }
        /// <summary>
        /// Type:String
        /// 时间戳允许存储到数据表中的在特定历史时期前存储的完整要素集的名称。
        /// </summary>
        [DataMember]
        public string trackIdField { get; set; }
        /// <summary>
        /// Type:Array
        /// [start, end] timeExtent 时间数组。
        /// </summary>
        [DataMember]
        public long[] timeExtent { get; set; }
        /// <summary>
        /// Type:TimeReference
        /// 参照系统。
        /// </summary>
        [DataMember]
        public TimeReference timeReference { get; set; }
        /// <summary>
        /// Type:Number(Float)
        /// 时间间隔值。
        /// </summary>
        [DataMember]
        public double timeInterval { get; set; }
        /// <summary>
        /// Type:String
        /// 时间间隔值的单位。
        /// 可能的值：
        /// civTimeUnitsCenturies
        /// civTimeUnitsDays
        /// civTimeUnitsDecades
        /// civTimeUnitsHours
        /// civTimeUnitsMilliseconds
        /// civTimeUnitsMinutes
        /// civTimeUnitsMonths
        /// civTimeUnitsSeconds
        /// civTimeUnitsWeeks
        /// civTimeUnitsYears
        /// civTimeUnitsUnknown
        /// </summary>
        [DataMember]
        public string timeIntervalUnits { get; set; }
        /// <summary>
        /// Type:Object
        /// 包含有导出选项：{ useTime: [true, false] }
        /// </summary>
        [DataMember]
        public LayerTimeOptions exportOptions { get; set; }
        /// <summary>
        /// Type:Number(Float)
        /// 默认的时间间隔值。 
        /// 默认值：1
        /// </summary>
        [DataMember]
        public double defaultTimeInterval { get; set; }
        /// <summary>
        /// Type:String
        /// 默认的时间间隔值单位。 
        /// 默认值： civTimeUnitsUnknown
        //可能的值：
        //civTimeUnitsCenturies
        //civTimeUnitsDays
        //civTimeUnitsDecades
        //civTimeUnitsHours
        //civTimeUnitsMilliseconds
        //civTimeUnitsMinutes
        //civTimeUnitsMonths
        //civTimeUnitsSeconds
        //civTimeUnitsWeeks
        //civTimeUnitsYears
        //civTimeUnitsUnknown
        /// </summary>
        [DataMember]
        public string defaultTimeIntervalUnits { get; set; }
        /// <summary>
        /// Type:Number(Float)
        /// 要素显示的时间窗口。
        /// 默认值：-1
        /// </summary>
        [DataMember]
        public double defaultTimeWindow { get; set; }
        /// <summary>
        /// Type:String
        /// 数据表中时间间隔值和时间范围的数字小于，等于或大于时间窗口值之间的关系。
        /// 默认值： enclose or overlap
        /// 可能的值：
        /// enclose：要素实例的时间间隔必须包含显示间隔。
        /// overlap：要素实例的时间间隔必须在显示间隔期间内的至少一个 I 点。
        /// </summary>
        [DataMember]
        public string timeRelation { get; set; }
        /// <summary>
        /// Type:Boolean
        /// 如果时间信息来自实时数据，则设置为 true，否则设置为 false。单表的时间选项卡上的时间复选框必须选中，时间数据才能可视化。
        /// 默认值： false
        /// </summary>
        [DataMember]
        public bool hasLiveData { get; set; }

        /// <summary>
        /// Deep copy. timeExtent is copied into a new array, and timeReference and exportOptions
        /// are cloned when they are non-null.
        /// </summary>
        public TimeInfo Clone()
        {
            TimeInfo timeInfo = new TimeInfo();
            timeInfo.startTimeField = this.startTimeField;
            timeInfo.endTimeField = this.endTimeField;
            timeInfo.trackIdField = this.trackIdField;
            // A new array is made so the copy does not share the extent. Any length is copied,
            // including an empty array.
            if (this.timeExtent != null)
            {
                timeInfo.timeExtent = new long[this.timeExtent.Length];
                for (int i = 0; i < this.timeExtent.Length; i++)
                {
                    timeInfo.timeExtent[i] = this.timeExtent[i];
                }
            }
            // A null timeReference or a null exportOptions is left null in the copy.
            if (this.timeReference != null) timeInfo.timeReference = this.timeReference.Clone();
            timeInfo.timeInterval = this.timeInterval;
            timeInfo.timeIntervalUnits = this.timeIntervalUnits;
            if (this.exportOptions != null) timeInfo.exportOptions = this.exportOptions.Clone();
            timeInfo.defaultTimeInterval = this.defaultTimeInterval;
            timeInfo.defaultTimeIntervalUnits = this.defaultTimeIntervalUnits;
            timeInfo.defaultTimeWindow = this.defaultTimeWindow;
            timeInfo.timeRelation = this.timeRelation;
            timeInfo.hasLiveData = this.hasLiveData;
            return timeInfo;
        }
    }
}
