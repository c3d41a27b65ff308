using System.Collections.Generic;

namespace CityServer.SCADAServer.supportClasses
{
    /// <summary>
    /// 基本泵站信息
    /// </summary>
    public class BasePumpStation
    {
        /// <summary>
        /// 前置机编号
        /// </summary>
        public string dtuCode { get; set; }
        /// <summary>
        /// 泵站名称
        /// </summary>
        public string pumpName { get; set; }
        /// <summary>
        /// 上线状态
        /// </summary>
        public string isOnLine { get; set; }
    }

    /// <summary>
    /// Shares dtuCode and isOnLine with BasePumpStation by name only; it does not inherit from it,
    /// so one cannot stand in for the other.
    /// </summary>
    public class DTUEntity
    {
        public string dtuCode { get; set; }
        public string factor { get; set; }
        public string model { get; set; }
        public string workWay { get; set; }
        /// <summary>
        /// The online state is text, not a bool, so any comparison must match the exact stored
        /// string.
        /// </summary>
        public string isOnLine { get; set; }
    }

    /// <summary>
    /// 主控单元数据
    /// </summary>
    public class MainPumpStation : BasePumpStation
    {
        /// <summary>
        /// 自定义名称
        /// </summary>
        public string zdyName { get; set; }
        /// <summary>
        /// 采集频率
        /// </summary>
        public string collectFreq { get; set; }
        /// <summary>
        /// 短信模块号码
        /// </summary>
        public string phoneNumber { get; set; }
        /// <summary>
        /// 数据长度
        /// </summary>
        public string dataLength { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string equipType { get; set; }
        /// <summary>
        /// 运行泵个数
        /// </summary>
        public string runPumpNumber { get; set; }
        /// <summary>
        /// 辅助泵个数
        /// </summary>
        public string auxPumpNumber { get; set; }
        /// <summary>
        /// 疏水泵个数
        /// </summary>
        public string drainPumpNumber { get; set; }
        /// <summary>
        /// 读取方式
        /// </summary>
        public string readMode { get; set; }
        /// <summary>
        /// 一键监控
        /// </summary>
        public string keyMonitor { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string customerName { get; set; }
        /// <summary>
        /// 省份
        /// </summary>
        public string province { get; set; }
        /// <summary>
        /// 城市
        /// </summary>
        public string city { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 限制人数
        /// </summary>
        public string limitPersonNumber { get; set; }
        /// <summary>
        /// 短信提醒
        /// </summary>
        public string messageRemind { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 维修人员
        /// </summary>
        public List<PumpUser> repairMan { get; set; }
        /// <summary>
        /// 短信提醒人员
        /// </summary>
        public List<PumpUser> messageMan { get; set; }
        /// <summary>
        /// 预留1
        /// </summary>
        public string reserve1 { get; set; }
        /// <summary>
        /// 预留2
        /// </summary>
        public string reserve2 { get; set; }
        /// <summary>
        /// 预留3
        /// </summary>
        public string reserve3 { get; set; }
        /// <summary>
        /// 预留4
        /// </summary>
        public string reserve4 { get; set; }
        /// <summary>
        /// Both person lists start empty, so a station with no staff serializes them as empty
        /// arrays. Every other property starts null, including the pump counts, which are held as
        /// text; QuickConvert.ToInt32 turns a blank or malformed count into 0.
        /// </summary>
        public MainPumpStation() {
            this.repairMan = new List<PumpUser>();
            this.messageMan = new List<PumpUser>();
        }
    }

    /// <summary>
    /// 泵站维修人/短信提醒人
    /// </summary>
    public class PumpUser
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userID { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 部门
        /// </summary>
        public string userDepart { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string userPhone { get; set; }
    }

    /// <summary>
    /// 泵站运行数据
    /// </summary>
    public class PumpRunData
    {
        /// <summary>
        /// Every field is text, the run time and status included.
        /// </summary>
        public string bumpID { get; set; }
        public string bumpStatus { get; set; }
        public string roll { get; set; }
        public string runTime { get; set; }
    }

    /// <summary>
    /// A single sample: a numeric value with its time kept as text.
    /// </summary>
    public class PumpValueData
    {
        public double value { get; set; }
        public string valueTime { get; set; }
    }

    public class PumpStationRunBaseInfoData
    {
        /// <summary>
        /// pumpGroup starts empty so pumps can be added without a null check; the pressures stay as
        /// text.
        /// </summary>
        public PumpStationRunBaseInfoData() {
            this.pumpGroup = new List<PumpRunData>();
        }
        /// <summary>
        /// 前置机编号（pump系统泵站唯一编号）
        /// </summary>
        public string dtuCode { get; set; }
        /// <summary>
        /// 泵站名称
        /// </summary>
        public string pumpName { get; set; }
        /// <summary>
        /// 运行时间
        /// </summary>
        public string runTime { get; set; }
        /// <summary>
        /// 泵组
        /// </summary>
        public List<PumpRunData> pumpGroup { get; set; }
        /// <summary>
        /// 进口压力值
        /// </summary>
        public string inPiezometer { get; set; }
        /// <summary>
        /// 出口压力值
        /// </summary>
        public string outPiezometer { get; set; }
    }

    /// <summary>
    /// One cell of a table row, held as a name and a text value.
    /// </summary>
    public class PumpSensorTableColumn
    {
        public string fieldName { get; set; }
        public string fieldValue { get; set; }
    }

    public class PumpSensorTableRow
    {
        /// <summary>
        /// tRow starts empty, and cells keep the order in which they are added.
        /// </summary>
        public PumpSensorTableRow() {
            this.tRow = new List<PumpSensorTableColumn>();
        }
        public List<PumpSensorTableColumn> tRow { get; set; }
    }

    /// <summary>
    /// One historical sample pairing outlet and inlet pressure at a shared time.
    /// </summary>
    public class PumpOutAndInPressHistoryItem 
    {
        /// <summary>
        /// 采样时间
        /// </summary>
        public string pt{ get; set; }
        /// <summary>
        /// 出口压力值
        /// </summary>
        public double outPv{ get; set; }
        /// <summary>
        /// 进口压力值
        /// </summary>
        public double inPv { get; set; }
    }
}
