using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;

namespace CityServer.DorleLix.DAL.EventManage
{
    /// <summary>
    /// The members of EventManageOper_GH that the service calls and no file of the part holds: the hand-dispatched
    /// events' voiding and recovery, a station's users, a touch-pass event's flow, an event's case number, the task list,
    /// the tasks' examination and state update. No file of the part shows which tables, columns and rules they read or
    /// write: each answers 501 Not Implemented.
    /// </summary>
    partial class EventManageOper_GH
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public void InvalidTouchPass(string eventCode, string invalidReason, out string statusCode, out string errMsg) => throw Pending();
        public void EventRecovery(string eventCode, out string statusCode, out string errMsg) => throw Pending();
        public List<string> GetStationUserName(string station, out string statusCode, out string errMsg) => throw Pending();
        public List<TouchPassEventFlowInfo> GetTouchPassEventFlowInfo(string eventName, string eventCode, string flowName, int userId, out string statusCode, out string errMsg) => throw Pending();
        public List<string> GetCaseNO(string eventCode, out string statusCode, out string errMsg) => throw Pending();
        public List<TaskInfoNew> FetchTasklist(int pageIndex, int pageSize, string sortFields, string direction, string myUser, string type, string name, string regName,
            string filter, string cycleName, string dateFrom, string dateTo, string station, string description, string creator, string patroler, string checkState,
            string sqlWhere, string team, string patrolType, string patrolState, string sysType, string isSend, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public void TaskExamination(List<string> models, out string statusCode, out string errMsg) => throw Pending();
        public void UpdateTaskState(out string statusCode, out string errMsg) => throw Pending();
    }
}
