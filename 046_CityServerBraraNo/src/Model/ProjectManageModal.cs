using System.Collections.Generic;
using CityServer.Lawer;
using TelnoDex;
using TelnoDex.Model;
using TelnoDex.Model.ProjectManage;

namespace CityServer.BraraNo.Model
{
    /// <summary>
    /// 项目进展查询 --项目流程数据魔方
    /// </summary>
    public class ProjectFlowModal : ProjectFlowDataModal
    {
        /// <summary>
        /// 包含的内容
        /// </summary>
        public List<OtherModal> otherModalList;
        /// <summary>
        /// 是否正在处理--指示流程图的显示
        /// </summary>
        public bool isDoing;

        /// <summary>
        /// Initialised so it serialises as an empty list rather than null when no nodes are added.
        /// </summary>
        public List<FlowNodeMeta> feedList = new List<FlowNodeMeta>();
    }

    /// <summary>
    /// 综合事件查询内容
    /// </summary>
    public class ProjcetCaseItem:CaseItem
    {
        /// <summary>
        /// Extra fields returned by the case overview query on top of CaseItem.
        /// </summary>
        public string nodeNames;
        public string jgTime;
    }

    /// <summary>
    /// 用户基本信息
    /// </summary>    
    public class UserInfo {
        /// <summary>
        /// 用户ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 站点机构ID
        /// </summary>
        public int StationID { get; set; }

        /// <summary>
        /// 站点名称
        /// </summary>
        public string StationName { get; set; }
    }

    /// <summary>
    /// 区域信息
    /// </summary>    
    public class AreaInfo
    {
        /// <summary>
        /// 上级机构ID
        /// </summary>
        public string ParentID;
        /// <summary>
        /// Name of the station the area belongs to, used when areas are looked up by the user's
        /// station.
        /// </summary>
        public string StationName;
        /// <summary>
        /// 区域ID
        /// </summary>
        public string ID;
        /// <summary>
        /// 区域名称
        /// </summary>
        public string Name;
    }

    /// <summary>
    /// 第三方施工记录点击弹框
    /// </summary>
    public class ThirdConstructionRecordNew:ThirdConstructionRecord
    {
        /// <summary>
        /// Station of the record, used by the station filter and the list output.
        /// </summary>
        public string station;
    }

    /// <summary>
    /// 暂定任务制作
    /// </summary>    
    public class TaskMakerList {
        /// <summary>
        /// 参数
        /// </summary>
        public TentativeScheduleTask schedule;

        /// <summary>
        /// 是否传入任务开始、结束时间；true表示传入，falsh则认为任务是默认时间
        /// </summary>
        public bool flag { get; set; }


        /// <summary>
        /// 用户
        /// </summary>
        public string userID { get; set; }
        /// <summary>
        /// 业务
        /// </summary>
        public string bizName { get; set; }
        /// <summary>
        /// 站点
        /// </summary>
        public string station { get; set; }
        /// <summary>
        /// 区域
        /// </summary>
        public string area { get; set; }
        /// <summary>
        /// 计划筛选
        /// </summary>
        public string planStatus { get; set; }
        /// <summary>
        /// 查询开始时间
        /// </summary>
        public string dateFrom { get; set; }
        /// <summary>
        /// 查询结束时间
        /// </summary>
        public string dateTo { get; set; }
        /// <summary>
        /// 任务信息
        /// </summary>
        public string taskInfo { get; set; }
        /// <summary>
        /// 阀门类型
        /// </summary>
        public string typeValve { get; set; }
        /// <summary>
        /// 设备状态
        /// </summary>
        public string equipStatus { get; set; }
        /// <summary>
        /// GIS状态
        /// </summary>
        public string gisStatus { get; set; }
    }
}
