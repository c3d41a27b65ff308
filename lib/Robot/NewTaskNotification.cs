using System.Collections.Generic;

namespace Robot
{
    /// <summary>
    /// A menu's new-task notice: the menu (its parent and root), the count and the ids counted, how
    /// it was read (from the cache table or online) and what the client shows or plays.
    /// </summary>
    public class TipMessage
    {
        public string ParentName { get; set; } = "";
        public string ModuleName { get; set; } = "";
        public string RootName { get; set; } = "";
        public int Count { get; set; }
        public List<string> UidList { get; set; } = new List<string>();
        public string Desc { get; set; } = "";
        public string VoiceRule { get; set; } = "";
        public string AudioTipFileName { get; set; } = "";
        public string CallBackMsg { get; set; } = "";
        public string[] MenuParamArr { get; set; } = new string[0];
        public string Mode { get; set; } = "";
        public string Client { get; set; } = "";
    }

    /// <summary>
    /// A plug that counts a user's new tasks of one menu (318's NewNotificationREST loads it by the
    /// DLL and Class of the menu's entry in NotificationModules.xml).
    /// </summary>
    public interface INewTaskNotification
    {
        bool GetMyNotification(int userID, string tag, TipMessage tip);
    }

    /// <summary>
    /// A plug that writes the counts of one menu into the cache table 工单用户工单数量缓存表.
    /// </summary>
    public interface INewTaskWriteCacheNotification
    {
        bool WriteCacheNotification(string moduleType, int menuID, string pMenuName, string menuName, string desc, string tag);
    }

    /// <summary>
    /// The status of a call (code "0000" for success and the message).
    /// </summary>
    public class StatusEx
    {
        public string statusCode { get; set; } = "0000";
        public string errMsg { get; set; } = "";
    }

    /// <summary>
    /// A call's status and its list of results.
    /// </summary>
    public class ResultsEx<T>
    {
        public StatusEx say { get; set; } = new StatusEx();
        public List<T> getMe { get; set; } = new List<T>();
        /// <summary>The page answered and the count of all records (181's paged lists).</summary>
        public int currentPageIndex { get; set; }
        public int totalRcdNum { get; set; }
    }

    /// <summary>
    /// A call's result code, message and rows (the form of CityServer.Lawer.ResultData) with the
    /// count of all the rows that match, of which DataList holds one page.
    /// </summary>
    public class ResultTableData<T> : CityServer.Lawer.ResultData<T>
    {
        public int Total;
    }
}
