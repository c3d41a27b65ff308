/*
 * Every public method in these static classes is an expression-bodied throw of a
 * WebFaultException, so none of them returns a value or reads its arguments. Each class keeps its
 * own private Pending factory. Under WCF's web HTTP stack, the thrown fault becomes the response's
 * HTTP status.
 */
namespace CitySvr_Biz_MiveLor.Module
{
    using System.Collections.Generic;
    using System.Net;
    using System.ServiceModel.Web;
    using CityServer.Lawer;
    using CitySvr_Biz_MiveLor.Entity;

    /// <summary>
    /// The repair orders' modules that MiveLorRest and WaitGDList call and no file holds: the orders
    /// dispatched, their closing (销单) and its approval, the query, the repairers, the state changes and
    /// counts, the dispatchers' check, a new order and the void orders. Neither their tables' columns nor
    /// the procedures they run are named by any file, so they answer 501 (README.md, 098's row).
    /// </summary>
    public static class HasDispactGD
    {
        /// <summary>
        /// Pending returns the exception rather than throwing it, so each member throws a freshly
        /// built instance with its own stack trace.
        /// </summary>
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        /// <summary>
        /// A throw in expression position lets this member declare ResultDataTable yet never
        /// return.
        /// </summary>
        public static ResultDataTable FetchAllHasDisPactGDList(string level, int uid) => throw Pending();
        public static ResultDataTable FetchAllHasDisPactGDTaskPointList(int GDID, string level, int uid) => throw Pending();
    }

    /// <summary>
    /// GDOperate repeats the private Pending factory because it cannot call HasDispactGD's private
    /// member.
    /// </summary>
    public static class GDOperate
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static ResultDataTable ModifyState(OperateGDEntity wgd) => throw Pending();
        public static ResultDataTable FetchGDNum(string role, int level, string departCode, int uid) => throw Pending();
        public static ResultDataTable FetchSomeGDAllPositionXY(int GDID) => throw Pending();
        /// <summary>
        /// Callers receive the fault, never an empty list, so a null or empty check placed after
        /// this call is never reached.
        /// </summary>
        public static List<string> GetNextUndertakeman(string ID0) => throw Pending();
    }

    public static class OffGD
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static ResultDataTable FetchAllApplyXDGDList(string level, string uid) => throw Pending();
        /// <summary>
        /// SetUp and SetDown fault the same way whether fbList is null or full, since neither
        /// method reads it.
        /// </summary>
        public static ResultWithoutData SetUp(List<FeedBack> fbList) => throw Pending();
        public static ResultWithoutData SetDown(List<FeedBack> fbList) => throw Pending();
        public static ResultDataTable ReportToPGY(string caseNo) => throw Pending();
        public static string PDA2CaseFinish(int uid, int GDID, string meto) => throw Pending();
    }

    public static class QueryGD
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        /// <summary>
        /// None of the twelve filter strings is checked or parsed, so blank or malformed dates
        /// raise the same fault as valid ones.
        /// </summary>
        public static ResultDataTable Query(string role, string level, string taskNo, string hotLineNo, string address, string startTime, string endTime, string handLevel, string eventSource, string area, string menu, string reflectType) => throw Pending();
    }

    public static class RepairUserGD
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static RepairUserList FetchRepairUserList(int uid) => throw Pending();
    }

    public static class PGCheck
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static ResultDataTable FetchPGCheckList(string level, string uid, string role, string GDState) => throw Pending();
    }

    public static class NewGDModule
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static ResultWithoutData NewGD(GDEntity gd) => throw Pending();
    }

    public static class InvalidGD
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);
        public static ResultDataTable FetchInvalidGDList(string level, string uid, string role, string GDState) => throw Pending();
        /// <summary>
        /// caseno1 and caseno2 are never read, so equal, null or swapped case numbers all give the
        /// same fault.
        /// </summary>
        public static ResultWithoutData HandInvalidGD(string caseno1, string caseno2) => throw Pending();
    }
}
