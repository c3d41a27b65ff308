using System.Data;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CitySvr_Biz_BRARILIN.Entity;

namespace CitySvr_Biz_BRARILIN.Module
{
    /// <summary>
    /// The long-distance patrol plans and tasks of a user (GetPlanBRARILIN, GetTaskStateBRARILIN), which
    /// no file holds: no file names where a plan's areas, paths and devices or a task's state counts
    /// are kept, so these answer 501 (README.md, 097's row).
    /// </summary>
    public static class PlanTaskManager
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);

        public static ResultData<PatrolTask> GetPlan(string userId) => throw Pending();
        public static DataTable GetTaskStateBRARILIN(string userId) => throw Pending();
    }

    /// <summary>
    /// The probe and pressure test projects and their test stages (TouchPassEntity, TouchPassTestEntity),
    /// which no file holds: no file names where they are kept, so these answer 501 (README.md, 097's row).
    /// </summary>
    public static class TouchPassManager
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);

        public static ResultWithoutData CloseTouchEvent(int touchid) => throw Pending();
        public static ResultWithoutData ReportTouchPassEvent(TouchPassEntity entity) => throw Pending();
        public static ResultData<TouchPassDetailEntity> FetchTouchPassList(string departID, string userID, string state, string key, string startTime, string endTime) => throw Pending();
        public static ResultData<TouchPassEntity> FetchTouchTestList(int uid, int startIndex, int endIndex) => throw Pending();
        public static ResultData<TouchPassEntity> QueryTouchTestList(int startIndex, int endIndex, string key) => throw Pending();
        public static ResultData<TouchPassTestEntity> GetLastTestInfo(int touchID, int type) => throw Pending();
        public static ResultWithoutData TestReport(TouchPassTestEntity testEntity) => throw Pending();
        public static ResultData<string> GetTestType(int touchID) => throw Pending();
        public static TouchPassDetailResult GetTouchPassDetaiByID(string id) => throw Pending();
        public static ResultWithoutData InvalidTouchPass(int touchID, string invalidReason) => throw Pending();
        public static ResultWithoutData RollBackTouchPass(int touchID) => throw Pending();
        public static ResultWithoutData ReportEXTouchPassEvent(TouchPassEntity entity) => throw Pending();
    }
}
