using System.Collections.Generic;

namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 巡线管理 巡线与关键点到位反馈信息类
    /// </summary>
    public class PatrolAndKeyPointArriveInfo
    {
        /// <summary>
        /// 到位人员
        /// </summary>
        public string ArriveMan { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// 地图编码
        /// </summary>
        public string GISNo { get; set; }

        /// <summary>
        /// 地图类型
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// 地图位置
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 到位时间
        /// </summary>
        public string ArriveTime { get; set; }
    }

    /// <summary>
    /// 巡线管理 巡线与关键点统计信息类
    /// </summary>
    public class PatrolAndKeyPointArriveStatic
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public PatrolAndKeyPointArriveStatic()
        {
            // Counts and lengths start as numeric text ("0", "0.0") so a report row with no data
            // still shows a parsable zero rather than an empty cell; names and states start empty
            // instead.
            TaskID = "0";
            TaskName = "";
            UserNames = "";
            Station = "";
            TaskState = "";
            ArriveNum = "0";
            ArriveTotalNum = "0";
            FeedbackNum = "0";
            FeedbackTotalNum = "0";
            // The two coverage lengths default to "0.0" rather than "0", so readers that format
            // lengths as decimals see the same shape whether or not a value was set.
            CoverLineLength = "0.0";
            CoverLineTotalLength = "0.0";

            // These four check counts also default to "0". The rate properties below (ArriveRate,
            // FeedbackRate, CoverLineRate and the rest) and StartTime/EndTime are not set here and
            // stay null until filled.
            QualifyFectificationNum = "0";
            FectificationNum = "0";
            CheckNum = "0";
            CheckIntactNum = "0";

            // planCreator is the one lower-case property in this class; the name is kept as it
            // stands because serialized output uses the property name as written.
            planCreator = "";
        }

        /// <summary>
        /// 巡线任务ID
        /// </summary>
        public string TaskID { get; set; }

        /// <summary>
        /// 巡线任务名称
        /// </summary>
        public string TaskName { get; set; }

        /// <summary>
        /// 执行人员
        /// </summary>
        public string UserNames { get; set; }

        /// <summary>
        /// 计划提交人
        /// </summary>
        public string planCreator { get; set; }

        /// <summary>
        /// 站室
        /// </summary>
        public string Station { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public string TaskState { get; set; }

        /// <summary>
        /// 到位的条数
        /// </summary>
        public string ArriveNum { get; set; }

        /// <summary>
        /// 总条数
        /// </summary>
        public string ArriveTotalNum { get; set; }

        /// <summary>
        /// 反馈的条数
        /// </summary>
        public string FeedbackNum { get; set; }

        /// <summary>
        /// 总条数
        /// </summary>
        public string FeedbackTotalNum { get; set; }

        /// <summary>
        /// 覆盖的里程
        /// </summary>
        public string CoverLineLength { get; set; }

        /// <summary>
        /// 全部的里程
        /// </summary>
        public string CoverLineTotalLength { get; set; }

        /// <summary>
        /// 设备完好数
        /// </summary>
        public string QualifyFectificationNum { get; set; }

        /// <summary>
        /// 检查的设备数
        /// </summary>
        public string FectificationNum { get; set; }

        /// <summary>
        /// 检查隐患数
        /// </summary>
        public string CheckNum { get; set; }

        /// <summary>
        /// 隐患消除数
        /// </summary>
        public string CheckIntactNum { get; set; }

        /// <summary>
        /// 交接班开始时间
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// 交接班结束时间
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// 到位率
        /// </summary>
        public string ArriveRate { get; set; }

        /// <summary>
        /// 反馈率
        /// </summary>
        public string FeedbackRate { get; set; }

        /// <summary>
        /// 覆盖率
        /// </summary>
        public string CoverLineRate { get; set; }

        /// <summary>
        /// 隐患消除率
        /// </summary>
        public string CheckIntactRate { get; set; }

        /// <summary>
        /// 设备完好率
        /// </summary>
        public string IntactRate { get; set; }

        /// <summary>
        /// 设备完好率
        /// </summary>
        public string EquipmentGoodRate { get; set; }

        /// <summary>
        /// 检查率
        /// </summary>
        public string CheckRate { get; set; }
    }

    /// <summary>
    /// 巡线管理 巡线与关键点反馈及统计类
    /// </summary>
    public class PatrolAndKeyPointFeedbackInfo
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public PatrolAndKeyPointFeedbackInfo()
        {
            // Every string field starts empty, so a feedback row built without data serializes
            // with blank values instead of nulls.
            FeedbackMan = "";
            Company = "";
            ID = "";
            GISNo = "";
            Remark1 = "";
            LayerName = "";
            Position = "";
            Address = "";
            FeedbackTime = "";
            IsCheck = "";
            AreaName = "";
            // WebRow starts as an empty list, so callers can add columns right away without a null
            // check; an empty list means no extra columns.
            WebRow = new List<TelnoDex.TableColumn>();
        }

        /// <summary>
        /// 反馈人员
        /// </summary>
        public string FeedbackMan { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// 反馈的ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 地图编码
        /// </summary>
        public string GISNo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark1 { get; set; }

        /// <summary>
        /// 地图类型
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// 地图位置
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 反馈时间
        /// </summary>
        public string FeedbackTime { get; set; }

        /// <summary>
        /// 是否保存
        /// </summary>
        public string IsCheck { get; set; }

        /// <summary>
        /// 站室
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 附加辅助属性
        /// </summary>
        public List<TelnoDex.TableColumn>
            WebRow { get; set; }
    }
}
