using Newtonsoft.Json;
using System.Collections.Generic;

namespace CityServer.TELBETRA.Model
{
    /// <summary>
    /// 新养护任务model
    /// </summary>
    public class DetialList
    {
        /// <summary>
        /// 任务位置
        /// </summary>
        public string Position;
        /// <summary>
        /// 任务编码
        /// </summary>
        public string TaskCode;
        /// <summary>
        /// 图层名
        /// </summary>
        public string GisLayer;
        /// <summary>
        /// 编码
        /// </summary>
        public string GisCode;
        /// <summary>
        /// 计划ID
        /// </summary>
        public string PlanID;
        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime;
        /// <summary>
        /// 养护人
        /// </summary>
        public string 养护人;
        /// <summary>
        /// 区域名称
        /// </summary>
        public string 区域名称;
        /// <summary>
        /// 计划类型
        /// </summary>
        public string 计划类型;
        /// <summary>
        /// 账簿表表名
        /// </summary>
        public string BizAccountTable;
    }

    /// <summary>
    /// 排放数据model
    /// </summary>
    public class Emissions
    {
        /// <summary>
        /// 序号ID
        /// </summary>
        public string ID;
        /// <summary>
        /// 坐标点
        /// </summary>
        public string XY;
        /// <summary>
        /// 编码
        /// </summary>
        public string GisCode;
        /// <summary>
        /// 排放类型
        /// </summary>
        public string DischargeType;
        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime;
        /// <summary>
        /// 道路
        /// </summary>
        public string Road;
        /// <summary>
        /// 排放人
        /// </summary>
        public string DischargeName;
        /// <summary>
        /// 排放时间
        /// </summary>
        public string DischargeTime;
        /// <summary>
        /// 排放详细字段
        /// </summary>
        public string DischargeDetail;
        /// <summary>
        /// 备注字段
        /// </summary>
        public string comment;
        /// <summary>
        /// 排放详细表数据列表
        /// </summary>
        public List<detialList> detialLists;
    }


    /// <summary>
    /// 反馈任务
    /// </summary>
    public class ScheduleTask
    {
        /// <summary>
        /// 是否反馈
        /// </summary>
        public string IsFeedBack;

        /// <summary>
        /// 反馈类型
        /// </summary>
        public string FeedBackType;

        /// <summary>
        /// Every string starts empty, every flag and ID starts at zero, and both view column lists
        /// start as empty lists. A task built here can therefore be read or have columns added
        /// without null checks. PreCodeFormat, FbId and EquipmentType are not set and stay null.
        /// The int flags HasMaterial, HasConsumable, HasCaiGouOrder and HasDelay stay at zero by
        /// default.
        /// </summary>
        public ScheduleTask()
        {
            // Zero stands for a task that has no ID yet.
            this.ID = 0;
            this.UserID = "";
            this.UserName = "";
            this.BizName = "";
            this.GisCode = "";
            this.GisLayer = "";
            this.DeviceCode = "";
            this.Position = "";
            this.BizAccountTable = "";
            this.AccountFields = "";
            this.BizTaskTable = "";
            this.TaskFields = "";
            this.BizFeedBackTable = "";
            this.TaskCode = "";
            // The flags IsDelay, IsDrawBack, IsAreaShow and IsSynData are ints rather than bools,
            // so they serialize as numbers. Any value other than zero must be treated consistently
            // by whoever reads them.
            this.IsDelay = 0;
            this.DelayTime = "";
            this.IsDrawBack = 0;
            this.Area = "";
            this.PlanCureType = "";
            this.RelateEvent = "";
            this.TaskState = "";
            this.isAbnormal = false;
            // The web and mobile column lists are separate instances, so adding a column to one
            // never changes the other.
            this.WebRow = new List<TelnoDex.TableColumn>();
            this.MobileRow = new List<TelnoDex.TableColumn>();
            this.IsAreaShow = 0;
            this.IsSynData = 0;
            this.PlanID = 0;
        }
        /// <summary>
        /// 任务ID
        /// </summary>
        [JsonProperty("ID")]
        public int ID
        {
            get;
            set;
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty("UserID")]
        public string UserID
        {
            get;
            set;
        }

        /// <summary>
        /// 用户名
        /// </summary>
        [JsonProperty("UserName")]
        public string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// 业务类型简称（如雨水）
        /// </summary>
        [JsonProperty("BizName")]
        public string BizName
        {
            get;
            set;
        }

        /// <summary>
        /// 设备GIS编码
        /// </summary>
        [JsonProperty("GisCode")]
        public string GisCode
        {
            get;
            set;
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        [JsonProperty("DeviceCode")]
        public string DeviceCode
        {
            get;
            set;
        }

        /// <summary>
        /// 任务位置
        /// </summary>
        [JsonProperty("Position")]
        public string Position
        {
            get;
            set;
        }

        /// <summary>
        /// 台账表表名
        /// </summary>
        [JsonProperty("BizAccountTable")]
        public string BizAccountTable
        {
            get;
            set;
        }

        /// <summary>
        ///台账表字段串
        /// </summary>
        [JsonProperty("AccountFields")]
        public string AccountFields
        {
            get;
            set;
        }

        /// <summary>
        /// 任务表表名
        /// </summary>
        [JsonProperty("BizTaskTable")]
        public string BizTaskTable
        {
            get;
            set;
        }

        /// <summary>
        /// 任务表字段串
        /// </summary>
        [JsonProperty("TaskFields")]
        public string TaskFields
        {
            get;
            set;
        }

        /// <summary>
        /// 反馈表表名
        /// </summary>
        [JsonProperty("BizFeedBackTable")]
        public string BizFeedBackTable
        {
            get;
            set;
        }

        /// <summary>
        /// 任务编码
        /// </summary>
        [JsonProperty("TaskCode")]
        public string TaskCode
        {
            get;
            set;
        }
        /// <summary>
        /// 是否延单
        /// </summary>
        [JsonProperty("IsDelay")]
        public int IsDelay
        {
            get;
            set;
        }

        /// <summary>
        /// 延单至
        /// </summary>
        [JsonProperty("DelayTime")]
        public string DelayTime
        {
            get;
            set;
        }
        /// <summary>
        /// 是否退单
        /// </summary>
        [JsonProperty("IsDrawBack")]
        public int IsDrawBack
        {
            get;
            set;
        }

        /// <summary>
        /// 所属区域
        /// </summary>
        [JsonProperty("Area")]
        public string Area
        {
            get;
            set;
        }

        /// <summary>
        /// 网页端关联视图 TableColumn列
        /// </summary>
        [JsonProperty("WebRow")]
        public List<TelnoDex.TableColumn> WebRow
        {
            get;
            set;
        }

        /// <summary>
        /// 手机端关联视图 TableColumn列
        /// </summary>
        [JsonProperty("MobileRow")]
        public List<TelnoDex.TableColumn> MobileRow
        {
            get;
            set;
        }

        /// <summary>
        /// 计划养护类型
        /// </summary>
        [JsonProperty("PlanCureType")]
        public string PlanCureType
        {
            get;
            set;
        }

        /// <summary>
        /// 任务前缀
        /// </summary>
        [JsonProperty("PreCodeFormat")]
        public string PreCodeFormat
        {
            get;
            set;
        }

        /// <summary>
        /// GIS图层名
        /// </summary>
        [JsonProperty("GisLayer")]
        public string GisLayer
        {
            get;
            set;
        }

        /// <summary>
        /// 反馈ID
        /// </summary>
        public string FbId
        {
            get;
            set;
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string EquipmentType
        {
            get;
            set;
        }

        /// <summary>
        /// 是否有材料
        /// </summary>
        public int HasMaterial
        {
            get;
            set;
        }

        /// <summary>
        /// 是否有消耗品
        /// </summary>
        public int HasConsumable
        {
            get;
            set;
        }

        /// <summary>
        /// 是否有采购单
        /// </summary>
        public int HasCaiGouOrder
        {
            get;
            set;
        }

        /// <summary>
        /// 是否申请延单
        /// </summary>
        public int HasDelay
        {
            get;
            set;
        }

        /// <summary>
        /// 关联事件
        /// </summary>
        public string RelateEvent
        {
            get;
            set;
        }

        /// <summary>
        /// 任务状态
        /// </summary>
        public string TaskState
        {
            get;
            set;
        }

        /// <summary>
        /// 是否有隐患
        /// </summary>
        public bool isAbnormal
        {
            get;
            set;
        }

        /// <summary>
        /// 是否面片展示图形
        /// </summary>
        public int IsAreaShow
        {
            get;
            set;
        }

        /// <summary>
        /// 是否为模拟数据
        /// </summary>
        public int IsSynData
        {
            get;
            set;
        }

        /// <summary>
        /// 计划ID
        /// </summary>
        public int PlanID
        {
            get;
            set;
        }
    }


    /// <summary>
    /// Detail row of a discharge record, held in Emissions.detialLists. The Chinese field names are
    /// the JSON keys and column names as they stand, so renaming a field changes the serialized
    /// output. All values, including distance and volume, are strings, and an absent value arrives
    /// as null.
    /// </summary>
    public class detialList
    {
        /// <summary>
        /// GIS图层
        /// </summary>
        public string GIS图层;
        /// <summary>
        /// GIS编码属性
        /// </summary>
        public string GIS编号;
        /// <summary>
        /// GIS坐标
        /// </summary>
        public string GIS坐标;
        /// <summary>
        /// 所属道路
        /// </summary>
        public string 所属道路;
        /// <summary>
        /// 反馈坐标
        /// </summary>
        public string 反馈坐标;
        /// <summary>
        /// 反馈距离
        /// </summary>
        public string 反馈距离;
        /// <summary>
        /// 排水历时
        /// </summary>
        public string 排水历时;
        /// <summary>
        /// 排水量
        /// </summary>
        public string 排水量;
        /// <summary>
        /// 是否完好
        /// </summary>
        public string 是否完好;
        /// <summary>
        /// 状态
        /// </summary>
        public string 状态;
        /// <summary>
        /// 备注
        /// </summary>
        public string 备注;
        /// <summary>
        /// 拍照
        /// </summary>
        public string 拍照;
        /// <summary>
        /// 详细地址
        /// </summary>
        public string 详细地址;
        /// <summary>
        /// 部门
        /// </summary>
        public string 部门;
        /// <summary>
        /// 排放人
        /// </summary>
        public string 排放人;
        /// <summary>
        /// 排放时间
        /// </summary>
        public string 排放时间;
        /// <summary>
        /// 排放情况
        /// </summary>
        public string 排放情况;
    }
}
