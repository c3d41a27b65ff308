/*
 * Static helpers around the workflow model's function codes, which are tasks keyed by an event
 * code and an activity id. The helpers read and save task records through
 * SysObjects.ModelEntityObject and turn an event code and activity into a page URL. Page URLs come
 * from CacheBlock.WorkFlowTaskCache under the key "EventCode.ActiveID". GetWorkPage appends the
 * parameters built by CreateSendString and merges them into any query string the cached page
 * already has. CreatePageParamStu reads the same parameter names back from a request. The class is
 * abstract and has only static members.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;

using MelveTec.UI.Common;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowModel.Entity;

namespace MelveTec.EgovInterface
{
    /// <summary>
    /// 功能代码控制类！
    /// </summary>
    public abstract class FunctionCodeLibCtrl
    {
        public static int GetFirstEventCodeByActiveID(
            long ActivityID
            )
        {

            // The activity id is narrowed to int for the model call.
            return SysObjects.ModelEntityObject.GetFirstTaskIdByActiveId((int)ActivityID);
        }

        public static string GetEventNameByEventCode(long EventCode, long ActivityID)
        {
            // A missing task for this code and activity gives null instead of a name.
            MwFlowFunCodeLib FCL = SysObjects.ModelEntityObject.GetTaskById(EventCode, ActivityID);
            if (FCL != null)
                return FCL.EventName;
            else
                return null;
        }

        public static MwFlowFunCodeLib GetEventInfo(long EventCode, long ActivityID)
        {
            MwFlowFunCodeLib FCL = SysObjects.ModelEntityObject.GetTaskById(EventCode, ActivityID);
            return FCL;
        }
        public static MwFlowFunCodeLib[] GetFunCodeInfosByActiveID(long ActivityID)
        {
            return SysObjects.ModelEntityObject.GetTaskByActivityId((int)ActivityID);
        }

        /// <summary>
        /// 获取活动下所有功能代码，若不存在，返回null
        /// </summary>
        /// <param name="ActivityID"></param>
        /// <returns></returns>
        public static long[] GetFunctionIDsByActivityID(long ActivityID)
        {
            // When the model returns no tasks the result is null, not an empty array.
            MwFlowFunCodeLib[] FClibs = SysObjects.ModelEntityObject.GetTaskByActivityId((int)ActivityID);
            if (FClibs != null && FClibs.Length > 0)
            {
                long[] EventCodes = new long[FClibs.Length];
                int index = 0;
                foreach (MwFlowFunCodeLib FCL in FClibs)
                {
                    // Event codes are copied in the order the model returned the tasks.
                    EventCodes[index] = FCL.EventCode;
                    index++;
                }
                return EventCodes;
            }
            else
                return null;
        }

        /// <summary>
        /// 保存一个新的功能代码库信息。
        /// </summary>
        /// <param name="ActivityID">功能库所属活动</param>
        /// <param name="EventCode">此次事件的功能代码。</param>
        /// <param name="EventName">此次事件的名称。</param>
        /// <param name="Url">打开的页面地址</param>
        /// <param name="PageToolCode">工具条按钮代码列表。</param>
        public static bool SaveFunctionCodeLibInfo(int ActivityID
                                        , int EventCode
                                        , string EventName
                                        , string Url
                                        , string[] PageToolCode)
        {
            MwFlowFunCodeLib oFunCodeLib = null;

            // 读取功能代码库中此种代码是否存在
            oFunCodeLib = SysObjects.ModelEntityObject.GetTaskById(Convert.ToInt64(EventCode), (long)ActivityID);
            // 不存在就创建新的
            if (oFunCodeLib == null)
                oFunCodeLib = new MwFlowFunCodeLib();

            // Every property is overwritten whether the record was found or newly created, so this
            // one path serves both insert and update.
            oFunCodeLib.EventCode = EventCode;
            // For example, " pages\case\edit.aspx " is stored as "pages/case/edit.aspx".
            oFunCodeLib.Url = FormatToCorrectUrl(Url);
            oFunCodeLib.EventName = EventName;
            oFunCodeLib.ActiveID = ActivityID;
            oFunCodeLib.PageToolsList = PageToolCode;
            SysObjects.ModelEntityObject.SaveData(oFunCodeLib);

            // The result is true whenever SaveData returns without throwing.
            return (true);
        }
        /// <summary>
        /// 生成一个新的代码库代码
        /// </summary>
        /// <returns></returns>
        public static long GetNewEventCode()
        {
            // This is the same handler expression that SysObjects.CreateDbHandler returns.
            ZalraVia.QuickDataBase.IDataBaseHandler OHandle = ZalraVia.DbConfiguration.DbConfigInfo.Instance.DataBaseContext.Handler;
            return WorkflowModelObjects.CreateFlowActivityTask(OHandle).CreateNewTaskId();
        }
        /// <summary>
        /// 页面列表
        /// </summary>
        /// <returns></returns>
        public static Hashtable FillPageFunctionList()
        {
            return SysObjects.ModelEntityObject.FillTaskHash();
        }
        /// <summary>
        /// 获取功能url，若不存在，返回空字符串“”
        /// </summary>
        /// <param name="ActivityID"></param>
        /// <param name="FunctionID"></param>
        /// <returns></returns>
        public static string GetFunctionUrl(long ActivityID, long FunctionID)
        {
            Hashtable OHast = CacheBlock.WorkFlowTaskCache;
            if (OHast != null)
                return getPageFromList(OHast, FunctionID + "." + ActivityID);
            else
                return string.Empty;
        }

        public static string GetFunctionUrlWithParameter(SendWorkFlowPageParams paras)
        {
            Hashtable OHast = CacheBlock.WorkFlowTaskCache;
            if (OHast != null)
                return GetWorkPage(paras, OHast);
            else
                return string.Empty;
        }
        /// <summary>
        /// 根据代码在hash表里找页面。
        /// </summary>
        /// <param name="paras" >页面参数</param>
        /// <param name="CodePagelist">Hash表</param>
        /// <returns></returns>
        public static string GetWorkPage(SendWorkFlowPageParams paras, Hashtable CodePagelist)
        {
            // For example, EventCode 3 and ActiveID 12 look up "3.12". An unknown key returns ""
            // before any parameters are built.
            string PageName = getPageFromList(CodePagelist, paras.EventCode.ToString() + "." + paras.ActiveID.ToString());
            if (string.IsNullOrEmpty(PageName))
                return "";

            // 不为空则创建一个Url
            string SendString = CreateSendString(paras);
            int pos = PageName.IndexOf('?');
            // A page without '?' just gets the full parameter string appended after a new '?'.
            if (pos == -1)
            {
                PageName = PageName + "?" + SendString;
            }
            else
            {
                // SendString is passed first, so its values win over the page's own parameters
                // with the same name, ignoring case. For example, "edit.aspx?CaseNo=A&Mode=1"
                // keeps Mode=1 but takes CaseNo from SendString.
                string newParas = EgovInterface.Utility.URLHelper.CombineQueryString(SendString, PageName);
                // Keeps the page path up to and including '?', then appends the merged query.
                PageName = PageName.Substring(0, pos + 1);
                PageName += newParas;
            }

            return PageName;
        }

        public static string CreateSendString(
            SendWorkFlowPageParams paras
                )
        {
            // Builds seven parameters in a fixed order. Each value is URL-encoded with
            // Environal.RequestEncoding, and the numbers are formatted with the current culture. A
            // null CaseNo or Casepotion becomes an empty value.
            return "EventCode=" + HttpUtility.UrlEncode(paras.EventCode.ToString(System.Globalization.CultureInfo.CurrentCulture), Environal.RequestEncoding) +
                                         "&IndexID0=" + HttpUtility.UrlEncode(paras.IndexID0.ToString(System.Globalization.CultureInfo.CurrentCulture), Environal.RequestEncoding) +
                                         "&CaseNo=" + HttpUtility.UrlEncode(paras.CaseNo, Environal.RequestEncoding) +
                                         "&UndertakeMan=" + HttpUtility.UrlEncode(paras.UnderTakeMan.ToString(System.Globalization.CultureInfo.CurrentCulture), Environal.RequestEncoding) +
                                         "&FlowID=" + HttpUtility.UrlEncode(paras.FlowID.ToString(System.Globalization.CultureInfo.CurrentCulture), Environal.RequestEncoding) +
                                         "&Casepotion=" + HttpUtility.UrlEncode(paras.Casepotion, Environal.RequestEncoding) +
                                         "&ActiveID=" + HttpUtility.UrlEncode(paras.ActiveID.ToString(System.Globalization.CultureInfo.CurrentCulture), Environal.RequestEncoding);
        }
        /// <summary>
        /// 将Page参数打包成WorkFlowPageParams
        /// </summary>
        /// <param name="_Page"></param>
        /// <returns></returns>
        public static SendWorkFlowPageParams CreatePageParamStu(System.Web.UI.Page _Page)
        {
            if (_Page == null)
                throw new ArgumentNullException("_Page");
            // A missing parameter reads as null, which Convert.ToInt32 turns into 0. Non-numeric
            // text throws FormatException. Casepotion is not read back.
            string indexid0 = _Page.Request.QueryString["IndexID0"];
            string caseno = _Page.Request.QueryString["CaseNo"];
            string flowid = _Page.Request.QueryString["FlowID"];
            string activeid = _Page.Request.QueryString["ActiveID"];
            string UnderTakeman = _Page.Request.QueryString["UndertakeMan"];
            string EventCode = _Page.Request.QueryString["EventCode"];
            return new SendWorkFlowPageParams()
            {
                ActiveID = Convert.ToInt32(activeid),
                CaseNo = caseno,
                EventCode = Convert.ToInt32(EventCode),
                FlowID = Convert.ToInt32(flowid),
                IndexID0 = Convert.ToInt32(indexid0),
                UnderTakeMan = Convert.ToInt32(UnderTakeman)
            };

        }

        static string getPageFromList(Hashtable CodePagelist, string key)
        {
            // A null table or an absent key both give an empty string, never null.
            if (CodePagelist == null)
                return "";
            object o = CodePagelist[key];

            if (o != null)
            {
                return o.ToString();
            }
            else
                return "";
        }


        static string FormatToCorrectUrl(string strUrl)
        {

            // Null or empty input gives "". Otherwise the text is trimmed and its backslashes
            // become forward slashes.
            if (strUrl == null || strUrl == "")
                return "";
            strUrl = strUrl.Trim();
            strUrl = strUrl.Replace(@"\", @"/");

            return strUrl;
        }
        [Obsolete("本方法已经过时，请使用QueryString的内置取值方法")]
        public static string MyQueryString(HttpRequest request, string paraname)
        {
            if (request == null)
                throw new ArgumentNullException("request");
            // GetValues returns every value of a repeated parameter, and only the first one is
            // used; an absent parameter gives null.
            String[] paravalue = request.QueryString.GetValues(paraname);
            if (paravalue != null && paravalue.Length > 0)
                return paravalue[0];
            return null;
        }
    }
}
