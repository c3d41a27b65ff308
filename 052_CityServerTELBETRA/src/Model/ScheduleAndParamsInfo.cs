/*
 * Carries the inputs for saving an emission-station schedule. flag marks an insert, and userID,
 * station, area, plan status, date range, task content and point/line type are auto-properties.
 * The schedule field holds the TentativeScheduleTask to save. The REST layer passes this object
 * unchanged to CollectOper.MultiTentativeInfoSaveInfo, and all dates stay strings, so that
 * operation does any parsing or validation.
 */
namespace CityServer.TELBETRA.Model
{
    public class ScheduleAndParamsInfo
    {
        /// <summary>
        /// 是否是新增操作
        /// </summary>
        public bool flag { set; get; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userID { set; get; }
        /// <summary>
        /// 排放站
        /// </summary>
        public string bizName { set; get; }
        /// <summary>
        ///  排放站
        /// </summary>
        public string station { set; get; }
        /// <summary>
        ///  作业区
        /// </summary>
        public string area { set; get; }
        /// <summary>
        ///  计划状态：已计划/已入库
        /// </summary>
        public string planStatus { set; get; }
        /// <summary>
        ///  计划开始时间
        /// </summary>
        public string dateFrom { set; get; }
        /// <summary>
        ///  计划结束时间
        /// </summary>
        public string dateTo { set; get; }
        /// <summary>
        ///  巡检内容：未知/养护保养/巡回检视
        /// </summary>
        public string taskInfo { set; get; }
        /// <summary>
        ///   点/线：点/线
        /// </summary>
        public string pointLineType { set; get; }
        /// <summary>
        ///计划集合对象
        /// </summary> 
        public TentativeScheduleTask schedule;
    }
}
