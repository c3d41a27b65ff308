using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
using TelnoDex;

namespace CityServer.CalneRo.DAL
{
    /// <summary>
    /// The event box of 004's service, written from its calls: 302's event management (EventManageOper) with the event
    /// definitions (事件定义: the 事件名称 of 工单事件配置表 under an event class, its 业务类型) as one more filter, eventDef
    /// (comma-separated names) narrowing the events' names (eventName) as 302's filter takes them.
    /// </summary>
    public class EventManage
    {
        private readonly EventManageOper oper = new EventManageOper();

        /// <summary>The event definitions (事件名称) of the event class, in their order of display.</summary>
        public List<string> GetEventDef(string eventType)
        {
            System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable("select 事件名称 from 工单事件配置表 where 业务类型 = @type order by 显示顺序, ID",
                DbPara.New("type", eventType ?? ""));
            return dt.Rows.Cast<System.Data.DataRow>().Select(r => DBTool.ToString(r["事件名称"])).ToList();
        }

        /// <summary>
        /// The names both filters let through: those of eventDef when no eventName is given, those of eventName when
        /// no eventDef is, else those in both (none in both: a name no event has).
        /// </summary>
        private static string Names(string eventName, string eventDef)
        {
            if (string.IsNullOrWhiteSpace(eventDef)) return eventName;
            if (string.IsNullOrWhiteSpace(eventName)) return eventDef;
            string[] defs = eventDef.Split(',');
            string both = string.Join(",", eventName.Split(',').Where(n => defs.Contains(n)));
            return both == "" ? "\u0001" : both;
        }

        public List<EventItem> GetEventOverviewWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType,
            string eventState, string eventName, string eventInfo, string eventDef, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType,
            out int totalNum, out string statusCode, out string errMsg)
        {
            return oper.GetEventOverviewWithPaging(pageSize, pageNum, sortFields, direction, userID, station, businessType, eventState, Names(eventName, eventDef), eventInfo,
                reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, out totalNum, out statusCode, out errMsg);
        }

        public List<EventItemState> GetEventOverviewStateNum(string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo,
            string eventDef, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, out string statusCode, out string errMsg)
        {
            return oper.GetEventOverviewStateNum(userID, sysType, station, businessType, eventState, Names(eventName, eventDef), eventInfo, reportDepart, reporter,
                dateFrom, dateTo, sameStation, out statusCode, out errMsg);
        }

        public List<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName,
            string eventInfo, string eventDef, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType,
            out string statusCode, out string errMsg)
        {
            return oper.ExportEventBoxInfoByType(sortFields, direction, userID, sysType, businessType, eventState, Names(eventName, eventDef), eventInfo, station, reportDepart,
                reporter, dateFrom, dateTo, exludeStates, area, timeType, out statusCode, out errMsg);
        }

        /// <summary>
        /// 任务结束后将缓存表中的数据转至历史数据: no file shows which history table a cache table's rows go to,
        /// so the job answers 501 (see README).
        /// </summary>
        public Status InsertCacheDataToHistroyData(string tableName)
        {
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.StatusCode = System.Net.HttpStatusCode.NotImplemented;
            return new Status("501", "缓存表的数据转入哪个历史表，未见于任何文件");
        }
    }
}
