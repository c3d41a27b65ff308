using System.Collections.Generic;
using System.Web;
using CityServer.DataTypes;


namespace CityServer.IntegratedServer
{
    // The PeltaTra data shapes and the district alarms, within PeltaTra (the service's gas class of that name).
    public static partial class PeltaTra
    {
    /// <summary>
    /// 数据接口
    /// </summary>
    public class PeltaTraData
    {
        /// <summary>
        /// Container class; the data shapes are nested inside it and are referenced as
        /// PeltaTraData.X.
        /// </summary>
        public PeltaTraData()
        { }
        /// <summary>
        /// 用气年数据
        /// </summary>
        public class YearData
        {
            /// <summary>
            /// One year of usage, with one value per calendar month.
            /// </summary>
            public int year;
            public MonthData data;
        }
        /// <summary>
        /// 月份数据
        /// </summary>
        public class MonthData
        {
            /// <summary>
            /// Each month defaults to 0, so a month with no data reads as zero usage, not as
            /// missing.
            /// </summary>
            public double Jan = 0;
            public double Feb = 0;
            public double Mar = 0;
            public double Apr = 0;
            public double May = 0;
            public double June = 0;
            public double July = 0;
            public double Aug = 0;
            public double Sept = 0;
            public double Oct = 0;
            public double Nov = 0;
            public double Dec = 0;
        }
        /// <summary>
        /// 单户漏气数据对象
        /// </summary>
        public class UserAirData
        {
            /// <summary>
            /// Usage for one household in a single year and month.
            /// </summary>
            public string userName;
            public string userID;
            public int year;
            public int month;
            public double airNum;
        }
        /// <summary>
        /// 单户漏气告警对象
        /// 比平均用气量份数：ave_rate，
        /// 比同期增长比例：tb_rate，
        /// 比上月增长比例：hb_rate，
        /// 是否上涨：isRise
        /// </summary>
        public class WarnData
        {
            /// <summary>
            /// One household alarm record. The rate fields are doubles as supplied; this class does
            /// not compute them.
            /// </summary>
            public string ID;
            /// <summary>
            /// 用户ID
            /// </summary>
            public string userID;
            /// <summary>
            /// 用户名称
            /// </summary>
            public string userName;
            /// <summary>
            /// 用户地址
            /// </summary>
            public string userAddr;
            /// <summary>
            /// 日期
            /// </summary>
            public string time;
            /// <summary>
            /// 漏气量
            /// </summary>
            public string airNum;
            /// <summary>
            /// 是否处理
            /// </summary>
            public string isDeal;
            /// <summary>
            /// 漏气位置坐标
            /// </summary>
            public string position;
            /// <summary>
            /// 是否上涨
            /// </summary>
            public string isRise;
            /// <summary>
            /// 比同期增长比
            /// </summary>
            public double tb_rate;
            /// <summary>
            /// 比上月增长比
            /// </summary>
            public double hb_rate;
            /// <summary>
            /// 以往平均增长比
            /// </summary>
            public double ave_rate;
            /// <summary>
            /// 燃气类型
            /// </summary>
            public string changeType;
            /// <summary>
            /// 中文小区名字
            /// </summary>
            public string community;
            /// <summary>
            /// 抄表时间
            /// </summary>
            public string real_read_date;
            /// <summary>
            /// 抄表员姓名
            /// </summary>
            public string staff_name;
            /// <summary>
            /// 抄表员工号
            /// </summary>
            public string staff_no;
            /// <summary>
            /// 流量
            /// </summary>
            public double cz;
            /// <summary>
            /// 单价
            /// </summary>
            public double dj;
          
            /// <summary>
            /// 单价限制
            /// </summary>
            public string DJLimt;

            /// <summary>
            /// 气量类型
            /// </summary>
            public string QLType;
            /// <summary>
            /// 机构名称
            /// </summary>
            public string dept_name;
            /// <summary>
            /// plan_no
            /// </summary>
            public string mr_plan_no;
            /// <summary>
            /// plan_name
            /// </summary>
            public string mr_plan_name;
            /// <summary>
            /// 抄表顺序
            /// </summary>
            public string read_order;
            /// <summary>
            /// 用户类型名称
            /// </summary>
            public string cust_type_name;
            /// <summary>
            /// 表类型名称
            /// </summary>
            public string cust_subtype_name;
            /// <summary>
            /// 手机号码
            /// </summary>
            public string cust_mobile;
            /// <summary>
            /// 抄表周期
            /// </summary>
            public string read_period;
            /// <summary>
            /// 抄表方式
            /// </summary>
            public string meter_type;
            /// <summary>
            /// The three stop-gas amounts are floats, while the other quantities here are doubles,
            /// so they keep less precision.
            /// </summary>
            public string pro_name;
            /// <summary>
            /// 基础停气量
            /// </summary>
            public float jlql;
            /// <summary>
            /// 插输停气量
            /// </summary>
            public float jsql;
            /// <summary>
            /// 合计停气量
            /// </summary>
            public float tjql;
            /// <summary>
            /// 抄表方式
            /// </summary>
            public string read_way;
        }
        /// <summary>
        /// 单户停气告警对
        /// </summary>
        public class WarnData_xiaoqu
        {
            /// <summary>
            /// Community-level alarm with the same rate fields as WarnData, but exposed as
            /// properties rather than fields.
            /// </summary>
            public int ID { get; set; }
            /// <summary>
            /// 小区名字
            /// </summary>
            public string community { get; set; }
            /// <summary>
            /// 员工姓名
            /// </summary>
            public string staff_name { get; set; }
            /// <summary>
            /// //员工号
            /// </summary>
            public string staff_no { get; set; }
            /// <summary>
            /// 停气开始时间
            /// </summary>
            public string real_read_date { get; set; }
            /// <summary>
            /// ql is a double quantity; the record gives it no unit.
            /// </summary>
            public double ql { get; set; }
            /// <summary>
            /// 停气预警时间
            /// </summary>
            public string alarmDate { get; set; }
            /// <summary>
            /// 是否上涨
            /// </summary>
            public string isRise { get; set; }
            /// <summary>
            /// 比同期增长比
            /// </summary>
            public double tb_rate { get; set; }
            /// <summary>
            /// 比上月增长比
            /// </summary>
            public double hb_rate { get; set; }
            /// <summary>
            /// 以往平均增长比
            /// </summary>
            public double ave_rate { get; set; }

            /// <summary>
            /// 所属街道
            /// </summary>
            public string street { get; set; }
            /// <summary>
            /// 所属城市部件
            /// </summary>
            public string rings { get; set; }
        }
        /// <summary>
        /// 单户终端对象
        /// </summary>
        public class UserData
        {
            /// <summary>
            /// 设备ID
            /// </summary>
            public string ID;
            /// <summary>
            /// 用户ID
            /// </summary>
            public string userID;
            /// <summary>
            /// 用户名称
            /// </summary>
            public string userName;
            /// <summary>
            /// 用户地址
            /// </summary>
            public string userDZ;
            /// <summary>
            /// 安装位置Gps
            /// </summary>
            public string position;



            /// <summary>
            /// 机构代码
            /// </summary>
            public string dpid;
            /// <summary>
            /// 分公司名字
            /// </summary>
            public string fgs;
        }
        /// <summary>
        /// 单户漏气对比数据
        /// </summary>
        public class UserAirComparedData
        {
            /// <summary>
            /// Compares usage for one household: userAirData holds its day-level points, which are
            /// not initialized here.
            /// </summary>
            public string userName;
            public string userID;
            public int year;
            public int month;
            public string type;
            public List<UserAirTimeData> userAirData;
        }

        /// <summary>
        /// 单户漏气数据
        /// </summary>
        public class UserAirTimeData
        {
            /// <summary>
            /// One daily reading; year, month and day are kept as separate ints, not as a DateTime.
            /// </summary>
            public int year;
            public int month;
            public int day;
            public double airNum;
        }
        /// <summary>
        /// Monitoring device record. xy holds both coordinates in one string.
        /// </summary>
        public class MonitorData
        {
            public string ID;
            public string num;
            public string type;
            public string state;
            public string address;
            public string xy;
            /// <summary>
            /// 供水站点ID
            /// </summary>
            public string stationID;
        }
        /// <summary>
        /// Device and user details for a report. The location appears as both gps and position
        /// strings.
        /// </summary>
        public class Information
        {
            public string useType;
            public string equipNumber;//设备号
            public string address;//用气地址
            public string factory;//厂家
            public string time;//上传时间
            public string userNo;//用户编号
            public string userName;//用户姓名
            public string mobile;//联系电话
            public string img;//图片
            public string reportTime;//上报时间
            public string reportman;//上报人
            public string reportDept;//上报部门
            public string gps;//点位
            public string position;
            public string status;
        }
        /// <summary>
        /// Device counts by state, held as strings, so summing them requires parsing.
        /// </summary>
        public class MonitorNum
        {
            public string allNum;
            public string normal;
            public string alarm;
            public string offline;
            public string breakdown;
        }
        /// <summary>
        /// SCADA监测站点
        /// </summary>
        public class ScadaMonitorItemPds
        {
            /// <summary>
            /// 站点编号  
            /// </summary>
            public string stationID;
            /// <summary>
            /// 站点名称   
            /// </summary>
            public string stationName;
            /// <summary>
            /// 站点显示名称   
            /// </summary>
            public string shortStationName;
            /// <summary>
            /// 站点类型名称  SCADA站点:水厂进水口，水厂出水口，管网压力站，管网液位站
            ///                       GIS站点:水池液位监测，水厂液位监测，二次供水压力监测，管网中途压力监测，管网液位监测
            ///                                    制高点压力监测，远程阀门控制，远程微表压力监测，远程微表控制，环翠水厂原水流量监测
            ///                                 流量站点：流量监测
            /// </summary>
            public string stationTypeName;
            /// <summary>
            /// X坐标   
            /// </summary>
            public string x;
            /// <summary>
            /// Y坐标    
            /// </summary>
            public string y;
            /// <summary>
            /// Z坐标    
            /// </summary>
            public string Z;
            /// <summary>
            /// 所属经营区域     
            /// </summary>
            public string area;
            /// <summary>
            /// 地址    
            /// </summary>
            public string address;
            /// <summary>
            /// 网络节点编号   
            /// </summary>
            public string stationNo;
            /// <summary>
            /// 站点曾用名 
            /// </summary>
            public string stationAliasName;
            /// <summary>
            /// 站点传感器列表，共有中文和英文两组标识集合       
            /// </summary>
            public Dictionary<string, List<CityServer.DataTypes.SensorInfo>> sensorItems;
            /// <summary>
            /// 经度  
            /// </summary>
            public string lon;
            /// <summary>
            /// 纬度 
            /// </summary>
            public string lat;
            /// <summary>
            /// 站点状态  
            /// </summary>
            public string status;
            /// <summary>
            /// GIS中站点类型  可选值为：综合GIS监测  一般监测
            /// </summary>
            public string useType;
            /// <summary>
            /// sensorItems starts empty. It is keyed by label set (Chinese and English, per its
            /// description), and each key maps to its own sensor list.
            /// </summary>
            public ScadaMonitorItemPds()
            {
                sensorItems = new Dictionary<string, List<CityServer.DataTypes.SensorInfo>>();
            }
        }
        /// <summary>
        /// 告警记录
        /// </summary>
        public class AlarmList
        {
            /// <summary>
            /// 告警编号 
            /// </summary>
            public string alarmId;
            /// <summary>
            /// 站点类型名称 SCADA站点:水厂进水口，水厂出水口，管网压力站，管网液位站
            ///                       GIS站点:水池液位监测，水厂液位监测，二次供水压力监测，管网中途压力监测，管网液位监测
            ///                                    制高点压力监测，远程阀门控制，远程微表压力监测，远程微表控制，环翠水厂原水流量监测
            ///                                 流量站点：流量监测
            /// </summary>
            public string stationTypeName;
            /// <summary>
            /// 站点名称 
            /// </summary>
            public string stationName;
            /// <summary>
            /// 站点所属区域 
            /// </summary>
            public string areaName;
            /// <summary>
            /// 站点短名称
            /// </summary>
            public string shortStationName;
            /// <summary>
            /// 站点编号 
            /// </summary>
            public string stationID;
            /// <summary>
            /// 传感器编号 
            /// </summary>
            public string sensorID;
            /// <summary>
            /// 传感器名称 
            /// </summary>
            public string sensorName;
            /// <summary>
            /// 传感器显示名称 
            /// </summary>
            public string shortSensorName;
            /// <summary>
            /// 传感器是否告警 
            /// </summary>
            public int alarm;
            /// <summary>
            /// 时段内的最后一个实时值 
            /// </summary>
            public string lastValue;
            /// <summary>
            /// 告警起始时间 
            /// </summary>
            public string startTime;
            /// <summary>
            /// 数据格式化后的值 
            /// </summary>
            public string formatValue;
            /// <summary>
            /// X坐标 
            /// </summary>
            public double stationX;
            /// <summary>
            /// Y坐标 
            /// </summary>
            public double stationY;
            /// <summary>
            /// 站点状态 
            /// </summary>
            public string status;
            /// <summary>
            /// 传感器的报警原因 
            /// </summary>
            public string alarmReason;
            /// <summary>
            /// 传感器类型名称 
            /// </summary>
            public string sensorTypeName;
            /// <summary>
            /// 上限 
            /// </summary>
            public string uplimit;
            /// <summary>
            /// 下限 
            /// </summary>
            public string lowlimit;
            /// <summary>
            /// 报警状态（0-未处理，1-已处理，2-处置中）
            /// </summary>
            public string alarmState;
            /// <summary>
            /// 是否作为预警短信 
            /// </summary>
            public string isReceive;
            /// <summary>
            /// 在GIS中的站点类型 
            /// </summary>
            public string useType;
            /// <summary>
            /// 站点网络节点编号 
            /// </summary>
            public string stationNo;
            /// <summary>
            /// 站点地址 
            /// </summary>
            public string address;
            /// <summary>
            /// 站点对应用户编号 
            /// </summary>
            public string userNo;
            /// <summary>
            /// 用户姓名 
            /// </summary>
            public string userName;
            /// <summary>
            /// 用户电话 
            /// </summary>
            public string mobile;
            /// <summary>
            /// 工况类别
            /// </summary>
            public string EventCode;
            /// <summary>
            /// 工单编号
            /// </summary>
            public string CaseNo;
            /// <summary>
            /// 工单流程模板 
            /// </summary>
            public string FlowName;
            /// <summary>
            /// 工单步骤名称 
            /// </summary>
            public string ActiveName;

        }
    }
}
}
