using TelnoDex;

namespace CityServer.Maintenance.Zallato.DAL
{
    /// <summary>
    /// 事件信息，在基础事件项上扩展区域、任务状态等字段
    /// </summary>
    public class EventItemInfo : EventItem
    {
        // 区域
        public string area;
        // 任务状态
        public string taskState;
        // 情况
        public string qinagkuang;
        // 流程日志
        public string flowLog;
    }
}
