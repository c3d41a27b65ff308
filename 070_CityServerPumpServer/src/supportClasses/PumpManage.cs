using CityServer.Lawer.Data;

namespace CityServer.PumpServer.supportClasses
{
    /// <summary>
    /// 泵站: a station as it is managed (GetPumps, AddPump, UpdatePump). Written from the
    /// contract; the columns of PUMP_INFO carry the same names.
    /// </summary>
    public class PumpInfo : BasePump
    {
        /// <summary>泵站函数库 (PUMP_PROLIB)</summary>
        public int proLibID { get; set; }
        /// <summary>重点监控</summary>
        public bool isFocusMonitor { get; set; }
        public string mark { get; set; }
        public string createBy { get; set; }
        public string createOn { get; set; }
        public string updateBy { get; set; }
        public string updateOn { get; set; }
    }

    /// <summary>
    /// 泵站机组: one unit of a station, with up to six pumps and six frequency converters (the
    /// slots PumpJZRealTimeData holds).
    /// </summary>
    public class PumpJZInfo
    {
        public int id { get; set; }
        public int pumpID { get; set; }
        public string jzName { get; set; }
        /// <summary>供水分区 (低区、高区...)</summary>
        public string jzArea { get; set; }
        public int pumpNum { get; set; }
        public int bianPinQiNum { get; set; }
        public string mark { get; set; }
    }

    /// <summary>泵站文件: a document kept for a station or one of its units.</summary>
    public class PumpFile
    {
        public int id { get; set; }
        public int pumpID { get; set; }
        public int pumpJZID { get; set; }
        public string fileName { get; set; }
        public string fileType { get; set; }
        public string filePath { get; set; }
        public string createBy { get; set; }
        public string createOn { get; set; }
    }

    /// <summary>泵站函数库: the library a station's data is read with.</summary>
    public class PumpProLib
    {
        public int id { get; set; }
        public string libName { get; set; }
        public string mark { get; set; }
    }

    /// <summary>A DTU of the PandaDTU table, as SCADAServer's DTUEntity reads it.</summary>
    public class DTUInfo
    {
        public string dtuCode { get; set; }
        public string factor { get; set; }
        public string model { get; set; }
        public string workWay { get; set; }
        public bool isOnLine { get; set; }
    }

    /// <summary>泵站报警: status 0 未处理, 1 已处理.</summary>
    public class PumpAlarm
    {
        public int id { get; set; }
        public int pumpID { get; set; }
        public string pumpName { get; set; }
        public int pumpJZID { get; set; }
        public string alarmTime { get; set; }
        public string alarmContent { get; set; }
        public int status { get; set; }
        public string dealTime { get; set; }
    }
}
