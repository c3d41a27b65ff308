// The models that 041's contract and its classes name and no file held, written from their use: the members
// are those the code reads or sets (the columns of the SQL that fills them). A model the contract alone names
// (its operation answers 501, README's 041 row says why) is held empty.
using System.Collections.Generic;
using CityServer.DataTypes;
using TelnoDex;

namespace CityServer.RenmeVex.Model
{
    /// <summary>
    /// 普查问题（设施故障）工单：FaultByDept、PcExportEventBoxInfo 的查询列
    /// </summary>
    public class PCFaultModal
    {
        /// <summary>
        /// Every member is a string, so any date, size or state is carried as text, and readers
        /// parse it themselves.
        /// </summary>
        public string caseNo;//工单号
        public string gisNo;//GIS编号
        public string adress;//设施故障地址
        public string type;//设施类别
        public string assignTime;//派工时间
        public string content;//维护内容
        public string type1;//故障类型
        public string caliber;//口径
        public string equipNo;//设施编号
        public string dealResult;//处理结果
        public string caseStatus;//工单状态
        public string responseTime;//回复时间
        public string checkedPerson;//检查人员
        public string remark;//备注
        public string equipCoordinate;//设备选择
        public string roadName;//所属道路
        public string otherProblem;//其他问题上报
        public string reportMan;//现场普查人员
    }

    /// <summary>
    /// 普查问题批量分派：事件编号、发起人、处理人及保存的节点数据
    /// </summary>
    public class PcEventMultModal
    {
        /// <summary>
        /// One model holds a list of event codes but only a single userID, userids and tableValue,
        /// so every event in the batch shares the same initiator, handlers and node data.
        /// </summary>
        public List<string> eventCodes;
        public string userID;
        public string userids;
        public FlowNodeMeta tableValue;
    }

    /// <summary>
    /// 普查事件箱的一项：事件箱项加故障
    /// </summary>
    public class PCEventItem : EventItem
    {
        /// <summary>
        /// Adds only this string to the members inherited from EventItem.
        /// </summary>
        public string fault;//故障
    }

    /// <summary>
    /// 普查统计：全部区域的合计及每个区域的数
    /// </summary>
    public class PCStatisticsModel : OneAreaPCStatisticsModel
    {
        /// <summary>
        /// The inherited counters hold the totals over all areas, and each single area goes into
        /// datas. The list starts empty, so a result with no areas serializes as an empty array
        /// rather than null.
        /// </summary>
        public List<OneAreaPCStatisticsModel> datas = new List<OneAreaPCStatisticsModel>();
    }

    /// <summary>
    /// 一个巡检区域的普查统计
    /// </summary>
    public class OneAreaPCStatisticsModel
    {
        public string areaName;
        /// <summary>
        /// The counters come in three groups: all facilities, then valves, then hydrants. Each
        /// group has a planned, a finished and an unfinished count, held as separate int fields.
        /// </summary>
        public int planNum;
        public int finishNum;
        public int unfinishNum;
        public int valveNum;
        public int finishValveNum;
        public int unfinishValveNum;
        public int hydrantNum;
        public int finishHydrantNum;
        public int unfinishHydrantNum;
    }

    /// <summary>
    /// 阀门记录是否推送：GIS编号与是否有到场记录
    /// </summary>
    public class TabPushTestCase
    {
        public string gisNode;
        /// <summary>
        /// Held as an int, not a bool, so it carries whatever number is stored for the record.
        /// </summary>
        public int isPush;
    }

    /// <summary>
    /// 区域内的事件
    /// </summary>
    public class RegionAnalysisCase
    {
        public string caseName;//事件名称
        public string caseNo;//事件编号
        public string location;//坐标位置
        public string startTime;//开始时间
        public string endTime;//结束时间
    }

    /// <summary>
    /// 消防栓养护记录（设备养护消防栓记录表）
    /// </summary>
    public class HydrantsMaintenanceRecords
    {
        public int ID;
        /// <summary>
        /// Member names are the column names as they stand. Keeping them identical is what lets
        /// name-based binding and the JSON output line up with the table, so renaming a member
        /// breaks that match.
        /// </summary>
        public string 消防栓是否完好;
        public string 放水量;
        public string 使用状态;
        public string 到场拍照;
        public string 结束拍照;
        public string 维护耗材;
        public string GIS图层;
        public string GIS编号;
        public string 备注;
        public string 到场时间;
        public string 反馈坐标;
        public string 余氯;
        public string 浊度;
        public string PH;
        public string 片区管网管理员;
        public string 任务编号;
        public string 压力;
        public string 管网所;
        public string 消防栓具体位置;
        public string 形式;
        public string 有无消防闸门;
        public string 发现问题;
        public string 消防使用性质;
        public string 放水时间;
        public string 与GIS吻合情况;
    }

    /// <summary>
    /// 登录用户信息（FLOW_USERS 及其部门、角色、区域）
    /// </summary>
    public class UserInfoLogin
    {
        /// <summary>
        /// depart is a single DepartRole, while roles and regions are lists. The lists have no
        /// initializer, so they stay null until something sets them.
        /// </summary>
        public int OID;
        public string loginName;
        public string fullName;
        public string Email;
        public string Phone;
        public string UserImge;
        public string WXid;
        public string DDid;
        public string Mark;
        public string pwdSafety;
        public DepartRole depart;
        public List<DepartRole> roles;
        public List<RegionPower> regions;
    }

    /// <summary>漏点（仅契约名之，其操作未写）</summary>
    public class LeakPoint { }
    /// <summary>月度考核（仅契约名之，其操作未写）</summary>
    public class MonthlyEvaluation { }
    /// <summary>月度效率（仅契约名之，其操作未写）</summary>
    public class MonthlyEfficiency { }
    /// <summary>公司月度考核（仅契约名之，其操作未写）</summary>
    public class CompanyMonEvaluation { }
    /// <summary>普查任务详情（仅契约名之，其操作未写）</summary>
    public class PCTaskDetailModal { }
    /// <summary>上传内容（仅契约名之，其操作未写）</summary>
    public class UploadModal { }
    /// <summary>网站配置：rest/services.svc/GetWebSiteConfig（074）所答的一个网站（其设置、地图与菜单），成员原样保留</summary>
    public class WebSiteConfig
    {
        /// <summary>
        /// JsonExtensionData makes Newtonsoft put every JSON property that has no matching member
        /// into values, and write them back out when serializing. A configuration therefore passes
        /// through whole, whatever properties it holds. The initializer keeps the dictionary
        /// non-null for deserialization to fill.
        /// </summary>
        [Newtonsoft.Json.JsonExtensionData]
        public IDictionary<string, Newtonsoft.Json.Linq.JToken> values = new Dictionary<string, Newtonsoft.Json.Linq.JToken>();
    }
}

