namespace CityServer.DataCollection.Model
{
    /// <summary>
    /// 一类工单事件的归档情况：有上报数据的历史年份（逗号分隔）和已归档成功的年份
    /// </summary>
    public class FlowEventModal
    {
        /// <summary>事件名称</summary>
        public string eventName = "";
        /// <summary>事件主表中有上报数据的历史年份</summary>
        public string timeList = "";
        /// <summary>数据归档操作记录表中已归档成功的年份</summary>
        public string isArchived = "";
    }

    /// <summary>
    /// 一条数据归档操作记录（数据归档操作记录表）
    /// </summary>
    public class ArchivedList
    {
        /// <summary>归档数据</summary>
        public string archivedName = "";
        /// <summary>归档数据所在时间</summary>
        public string archivedTime = "";
        /// <summary>归档说明</summary>
        public string remark = "";
        /// <summary>归档人</summary>
        public string operateMan = "";
        /// <summary>归档操作时间</summary>
        public string operateTime = "";
    }

    /// <summary>
    /// 事件绑定的工单类型：事件的流程（工单事件流程配置表）
    /// </summary>
    public class EventTypeList
    {
        /// <summary>事件名称</summary>
        public string eventName = "";
        /// <summary>流程名称</summary>
        public string flowName = "";
    }
}
