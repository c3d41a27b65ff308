/*
 * Serves an ASP.NET endpoint that reads a "method" request value and hands the request to one
 * action for patrolmen, handset phones, departments, people, new cases or patrolman state lists.
 * Each action reads its own request fields and creates a data-access or manager object for a
 * single call. It then writes the result as text/plain in one of three shapes: a JSON array of
 * rows, a JSON object whose "Say" member holds StatusCode and Message, or a bare integer. The
 * paging fields are filled from the posted form before dispatch, and only the new-case listing
 * reads them. A fresh handler is used per request, so those fields never carry over between calls.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using NetServ.Net.Json;
using MapgisCity.PatrolManager;
using System.Xml.Linq;
using RalveNia.Utility;
using System.IO;
using RalveNia.DatabaseDAL;

using MelveTec.EgovInterface;
using MapgisCity.WorkFlow;
using MapgisCity.UserManager;

namespace CityPatrol.PatrolManager
{
    /// <summary>
    /// DataPatrolMan 的摘要说明
    /// </summary>
    public class DataPatrolMan : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Filled by GetAllNewCase with the filtered case count and written as the "total" member
        /// next to the page rows.
        /// </summary>
        protected int nTotalNum = 0;
        /// <summary>
        /// One-based page number taken from the "page" form field, defaulting to 1. It is converted
        /// to a zero-based index when passed on, so page=3 becomes index 2.
        /// </summary>
        protected int nPageNum = 1;
        /// <summary>
        /// Rows per page taken from the "rows" form field, defaulting to 10 when the field is
        /// absent or empty.
        /// </summary>
        protected int nPageSize = 10;
        /// <summary>
        /// Form field names for page number and page size. They are looked up only in Request.Form,
        /// so values sent in the query string are ignored.
        /// </summary>
        protected string strPageKeyName = "page";
        protected string strPageSizeKeyName = "rows";
        /// <summary>
        /// Returning false makes ASP.NET build a new handler for every request, which keeps the
        /// paging fields set in ProcessRequest from leaking into another request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Paging values are parsed first, then "method" picks the action. An empty or whitespace
        /// method, or a name with no case, returns with an empty response body.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // A non-empty "page" value must be an integer string, because int.Parse throws
            // otherwise and the request fails before any action runs.
            if (context.Request.Form[strPageKeyName] != null)
            {
                // 获取第几页
                if (!string.IsNullOrEmpty(context.Request.Form[strPageKeyName].ToString()))
                {
                    nPageNum = int.Parse(context.Request.Form[strPageKeyName]);
                }
            }
            // The same rule applies to "rows": empty keeps the default of 10, and a non-numeric
            // value makes int.Parse throw.
            if (context.Request.Form[strPageSizeKeyName] != null)
            {
                // 获取每页大小
                if (!string.IsNullOrEmpty(context.Request.Form[strPageSizeKeyName].ToString()))
                {
                    nPageSize = int.Parse(context.Request.Form[strPageSizeKeyName]);
                }
            }
            // Unlike the paging fields, the method name is read through the general Request
            // indexer, so it may arrive in the query string or in the form.
            string strMethod = context.Request["method"];
            if (string.IsNullOrWhiteSpace(strMethod))
                return;
            switch (strMethod)
            {
                case "ActivePatrolman":
                    ActivePatrolman(context);
                    break;
                case "ActivePatrolUser":
                    ActivePatrolUser(context);
                    break;
                case "GetAllPatrolMan":
                    GetAllPatrolMan(context);
                    break;
                case "RelatePhone":
                    RelatePhone(context);
                    break;
                case "DeletePatrolman":
                    DeletePatrolman(context);
                    break;
                case "DeletePatrolUser":
                    DeletePatrolUser(context);
                    break;
                case "DelRelatePhone":
                    DelRelatePhone(context);
                    break;
                case "FrozenUser":
                    FrozenUser(context);
                    break;
                case "FrozenPatrolman":
                    FrozenPatrolman(context);
                    break;
                case "FrozenPatrolUser":
                    FrozenPatrolUser(context);
                    break;
                case "GetCommonUserByDept":
                    GetCommonUserByDept(context);
                    break;
                case "UpdatePatrolUser":
                    UpdatePatrolUser(context);
                    break;
                case "UpdateRelatePhone":
                    UpdateRelatePhone(context);
                    break;
                case "GetNousedPhone":
                    GetNousedPhone(context);
                    break;
                case "GetALLPartment":
                    GetALLPartment(context);
                    break;
                case "GetPersonByPartment":
                    GetPersonByPartment(context);
                    break;
                case "GetPersonByDepartment":
                    GetPersonByDepartment(context);
                    break;
                case "GetAllNewCase":
                    GetAllNewCase(context);
                    break;
                case "UpdatePatrolmanState":
                    UpdatePatrolmanState(context);
                    break;
                // The public name GetPatrolmanStateList is served by GetPatrolmanStateList2, which
                // builds the list from a frozen entry, a normal entry and the user states in the
                // database.
                case "GetPatrolmanStateList":
                    GetPatrolmanStateList2(context);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Turns every row of the patrolman table into a JSON object and writes the array. STATE is
        /// exposed as PATROLSTATE and EXIST as frozen. A null or empty table writes "[]". Each
        /// named column must exist in the table, or the row indexer throws.
        /// </summary>
        protected void GetAllPatrolMan(HttpContext context)
        {
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            DataTable dtPatrolMan = objPatrolDb.GetALLPATROLMAN();
            JsonWriter jw = new JsonWriter();
            JsonArray ja = new JsonArray();
            if (dtPatrolMan != null && dtPatrolMan.Rows.Count > 0)
            {
                for (int i = 0; i < dtPatrolMan.Rows.Count; i++)
                {
                    JsonObject jo = new JsonObject();
                    jo.Add("userid", dtPatrolMan.Rows[i]["USERID"].ToString());
                    jo.Add("phoneid", dtPatrolMan.Rows[i]["PHONE_ID"].ToString());
                    jo.Add("PATROLSTATE", dtPatrolMan.Rows[i]["STATE"].ToString());//巡检状态
                    jo.Add("NAME", dtPatrolMan.Rows[i]["名称"].ToString());
                    jo.Add("DEPARTMENT", dtPatrolMan.Rows[i]["partment"].ToString());
                    jo.Add("PHONE", dtPatrolMan.Rows[i]["PHONE_NUMBER"].ToString());
                    jo.Add("PATROLCONTENT", dtPatrolMan.Rows[i]["备注"].ToString());
                    jo.Add("frozen", dtPatrolMan.Rows[i]["EXIST"].ToString());
                    ja.Add(jo);
                }
            }
            ja.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// 获取巡检员列表 包含未被删除病不存在人员的巡检员
        /// </summary>
        /// <param name="context"></param>
        protected void GetAllPatrolMan2(HttpContext context)
        {
            // Same output as GetAllPatrolMan except PATROLSTATE, which comes from the LEAVETYPEID
            // column instead of STATE.
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            DataTable dtPatrolMan = objPatrolDb.GetAllPatrolman2();
            JsonWriter jw = new JsonWriter();
            JsonArray ja = new JsonArray();
            if (dtPatrolMan != null && dtPatrolMan.Rows.Count > 0)
            {
                for (int i = 0; i < dtPatrolMan.Rows.Count; i++)
                {
                    JsonObject jo = new JsonObject();
                    jo.Add("userid", dtPatrolMan.Rows[i]["USERID"].ToString());
                    jo.Add("phoneid", dtPatrolMan.Rows[i]["PHONE_ID"].ToString());
                    jo.Add("NAME", dtPatrolMan.Rows[i]["名称"].ToString());
                    jo.Add("DEPARTMENT", dtPatrolMan.Rows[i]["partment"].ToString());
                    jo.Add("PHONE", dtPatrolMan.Rows[i]["PHONE_NUMBER"].ToString());
                    jo.Add("PATROLCONTENT", dtPatrolMan.Rows[i]["备注"].ToString());
                    // A database null converts to an empty string through ToString, so a patrolman
                    // with no leave type is reported with PATROLSTATE "0". A row with LEAVETYPEID
                    // 3 is reported as "3".
                    if (!string.IsNullOrWhiteSpace(dtPatrolMan.Rows[i]["LEAVETYPEID"].ToString()))
                    {
                        jo.Add("PATROLSTATE", dtPatrolMan.Rows[i]["LEAVETYPEID"].ToString());
                    }
                    else
                    {
                        jo.Add("PATROLSTATE", "0");
                    }
                    ja.Add(jo);
                }
            }
            ja.Write(jw);
            context.Response.Write(jw.ToString());
        }
        protected void FrozenPatrolman(HttpContext context)
        {
            string userid = context.Request["userid"];
            string phoneid = context.Request["phoneid"];
            string strErrorMsg = "";
            // Both branches after the call overwrite this value, so the response carries "0000"
            // when the data layer returns true and "1003" when it returns false.
            string strStatus = "0001";
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            // userid and phoneid go to the data layer as raw request strings, null included. Any
            // error text the call returns through its out parameter becomes the Message member.
            bool bSucess = objPatrolDb.FrozenPatrolman(userid, phoneid, out strErrorMsg);
            if (bSucess)
            {
                strStatus = "0000";
            }
            else
            {
                strStatus = "1003";
            }
            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            // The inner object, named ja but a JsonObject, is nested under "Say", giving
            // {"Say":{"StatusCode":"...","Message":"..."}}. The other status-style actions write
            // the same shape.
            JsonObject ja = new JsonObject();
            ja.Add("StatusCode", strStatus);
            ja.Add("Message", strErrorMsg);

            jo.Add("Say", ja);
            jo.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// Mirrors FrozenPatrolman: the same request fields, the same "0000"/"1003" mapping and the
        /// same "Say" response, but it calls the data layer's ActivePatrolman.
        /// </summary>
        protected void ActivePatrolman(HttpContext context)
        {
            string userid = context.Request["userid"];
            string phoneid = context.Request["phoneid"];
            string strErrorMsg = "";
            string strStatus = "0001";
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            bool bSucess = objPatrolDb.ActivePatrolman(userid, phoneid, out strErrorMsg);
            if (bSucess)
            {
                strStatus = "0000";
            }
            else
            {
                strStatus = "1003";
            }
            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            JsonObject ja = new JsonObject();
            ja.Add("StatusCode", strStatus);
            ja.Add("Message", strErrorMsg);

            jo.Add("Say", ja);
            jo.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// Same pattern as FrozenPatrolman, calling DeletePatrolman on the data layer with the raw
        /// userid and phoneid strings.
        /// </summary>
        protected void DeletePatrolman(HttpContext context)
        {
            string userid = context.Request["userid"];
            string phoneid = context.Request["phoneid"];
            string strErrorMsg = "";
            string strStatus = "0001";
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            bool bSucess = objPatrolDb.DeletePatrolman(userid, phoneid, out strErrorMsg);
            if (bSucess)
            {
                strStatus = "0000";
            }
            else
            {
                strStatus = "1003";
            }
            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            JsonObject ja = new JsonObject();
            ja.Add("StatusCode", strStatus);
            ja.Add("Message", strErrorMsg);

            jo.Add("Say", ja);
            jo.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// Same pattern as FrozenPatrolman, calling the data layer's FrozenUser with the raw userid
        /// and phoneid strings.
        /// </summary>
        protected void FrozenUser(HttpContext context)
        {
            string userid = context.Request["userid"];
            string phoneid = context.Request["phoneid"];
            string strErrorMsg = "";
            string strStatus = "0001";
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            bool bSucess = objPatrolDb.FrozenUser(userid, phoneid, out strErrorMsg);
            if (bSucess)
            {
                strStatus = "0000";
            }
            else
            {
                strStatus = "1003";
            }
            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            JsonObject ja = new JsonObject();
            ja.Add("StatusCode", strStatus);
            ja.Add("Message", strErrorMsg);

            jo.Add("Say", ja);
            jo.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// Writes the integer returned by the data layer directly as the body, with no JSON
        /// wrapper, so the client reads a bare number such as 1 or 0.
        /// </summary>
        protected void RelatePhone(HttpContext context)
        {
            string userid = context.Request["userid"];
            string phoneid = context.Request["phoneid"];
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            int bSucess = objPatrolDb.RelatePhone(userid, phoneid);
            context.Response.Write(bSucess);
        }
        /// <summary>
        /// Like RelatePhone, this writes the data layer's integer result as plain text and leaves
        /// the ids unparsed.
        /// </summary>
        protected void DelRelatePhone(HttpContext context)
        {
            string userid = context.Request["userid"];
            string phoneid = context.Request["phoneid"];
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            int bSucess = objPatrolDb.DelRelatePhone(userid, phoneid);
            context.Response.Write(bSucess);
        }
        /// <summary>
        /// Writes 0 without touching the database unless both phone ids parse as integers. On
        /// success it writes the data layer's integer result. The original strings, not parsed
        /// numbers, are what get passed on.
        /// </summary>
        protected void UpdateRelatePhone(HttpContext context)
        {
            string userid = context.Request["userid"];
            string oldphoneid = context.Request["oldphoneid"];
            string newphoneid = context.Request["newphoneid"];
            string strExtent = context.Request["extent"];
            int iNewPhoneID = 0;
            int iResult = 0;
            // Both TryParse calls write into iNewPhoneID, and only the combined boolean is used.
            // Because of the short-circuit &&, a failed newphoneid skips parsing oldphoneid. For
            // example, newphoneid "12" with oldphoneid "" gives false and writes 0.
            bool dResult = int.TryParse(newphoneid, out iNewPhoneID);
            dResult = dResult && int.TryParse(oldphoneid, out iNewPhoneID);
            if (dResult)
            {
                PatrolManagerDb objPatrolDb = new PatrolManagerDb();
                iResult = objPatrolDb.UpdateRelatePhone(userid, oldphoneid, newphoneid, strExtent);
            }
            context.Response.Write(iResult);
        }
        /// <summary>
        /// Lists the phones the data layer returns from GetNousedPhone as objects with id
        /// (PHONE_ID) and phonenumber (PHONE_NUMBER). It writes "[]" when there are none.
        /// </summary>
        protected void GetNousedPhone(HttpContext context)
        {
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            DataTable dtPatrolMan = objPatrolDb.GetNousedPhone();
            JsonWriter jw = new JsonWriter();
            JsonArray ja = new JsonArray();
            if (dtPatrolMan != null && dtPatrolMan.Rows.Count > 0)
            {
                for (int i = 0; i < dtPatrolMan.Rows.Count; i++)
                {
                    JsonObject jo = new JsonObject();
                    jo.Add("id", dtPatrolMan.Rows[i]["PHONE_ID"].ToString());
                    jo.Add("phonenumber", dtPatrolMan.Rows[i]["PHONE_NUMBER"].ToString());
                    ja.Add(jo);
                }
            }
            ja.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// A success response is an empty body. The failure text is written only when the data
        /// layer reports zero or fewer affected rows.
        /// </summary>
        protected void UpdatePatrolmanState(HttpContext context)
        {
            string strRet = "";
            string strUserID = context.Request["userid"];
            string strState = context.Request["state"];
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            if (objPatrolDb.UpdatePatrolmanState(strUserID, strState) <= 0)
            {
                strRet = "修改巡检员状态失败";
            }
            // The text contains no backslash escapes, so Regex.Unescape returns it unchanged.
            context.Response.Write(Regex.Unescape(strRet));
        }
        /// <summary>
        /// 获取所有的机构
        /// </summary>
        /// <param name="context"></param>
        protected void GetALLPartment(HttpContext context)
        {
            // Each department row maps 机构ID to id and 名称 to departmentname. A null or empty table
            // yields "[]".
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            DataTable dtPatrolMan = objPatrolDb.GetALLPartment();
            JsonWriter jw = new JsonWriter();
            JsonArray ja = new JsonArray();
            if (dtPatrolMan != null && dtPatrolMan.Rows.Count > 0)
            {
                for (int i = 0; i < dtPatrolMan.Rows.Count; i++)
                {
                    JsonObject jo = new JsonObject();
                    jo.Add("id", dtPatrolMan.Rows[i]["机构ID"].ToString());
                    jo.Add("departmentname", dtPatrolMan.Rows[i]["名称"].ToString());
                    ja.Add(jo);
                }
            }
            ja.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// 获取指定机构的人员
        /// </summary>
        /// <param name="context"></param>
        protected void GetPersonByPartment(HttpContext context)
        {
            // The PartmentID request value is passed through as a string, and each person maps
            // 用户ID to id and 名称 to username.
            string strPartmentID = context.Request["PartmentID"];
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            DataTable dtPerson = objPatrolDb.GetPersonByPartment(strPartmentID);
            JsonWriter jw = new JsonWriter();
            JsonArray ja = new JsonArray();
            if (dtPerson != null && dtPerson.Rows.Count > 0)
            {
                for (int i = 0; i < dtPerson.Rows.Count; i++)
                {
                    JsonObject jo = new JsonObject();
                    jo.Add("id", dtPerson.Rows[i]["用户ID"].ToString());
                    jo.Add("username", dtPerson.Rows[i]["名称"].ToString());
                    ja.Add(jo);
                }
            }
            ja.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// 获取指定机构和下属机构的人员
        /// </summary>
        /// <param name="context"></param>
        protected void GetPersonByDepartment(HttpContext context)
        {
            // Produces the same id/username array as GetPersonByPartment. The rows come from the
            // data layer's GetPersonByDepartment instead.
            string strPartmentID = context.Request["PartmentID"];
            PatrolManagerDb objPatrolDb = new PatrolManagerDb();
            DataTable dtPerson = objPatrolDb.GetPersonByDepartment(strPartmentID);
            JsonWriter jw = new JsonWriter();
            JsonArray ja = new JsonArray();
            if (dtPerson != null && dtPerson.Rows.Count > 0)
            {
                for (int i = 0; i < dtPerson.Rows.Count; i++)
                {
                    JsonObject jo = new JsonObject();
                    jo.Add("id", dtPerson.Rows[i]["用户ID"].ToString());
                    jo.Add("username", dtPerson.Rows[i]["名称"].ToString());
                    ja.Add(jo);
                }
            }
            ja.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// 获取新案件列表
        /// </summary>
        /// <param name="context"></param>
        protected void GetAllNewCase(HttpContext context)
        {
            // Builds an optional filter from FlowCode, fetches one page of the user's new cases
            // plus the total count under that same filter, and writes {"total":n,"rows":[...]}.
            string strCondition = "";
            MelveTec.EgovInterface.NewBox objNewBox = new MelveTec.EgovInterface.NewBox();
            if (context.Request["FlowCode"] != null)
            {
                string strFlowCode = context.Request["FlowCode"].ToString();
                if (!string.IsNullOrEmpty(strFlowCode))
                {
                    // The code is turned into a numeric flow id before filtering. Because nFlowID
                    // is an int, the condition becomes text such as "流程ID = 5".
                    int nFlowID = MelveTec.EgovInterface.FlowManage.GetFlowIDByCode(strFlowCode);
                    strCondition = "流程ID = " + nFlowID;
                }
                else
                {
                    // A missing or empty FlowCode leaves the condition empty, so every new case is
                    // included.
                    strCondition = "";
                }
            }
            else
            {
                strCondition = "";
            }
            // Cases are sorted by 承办时间 using the false flag. The page index is zero-based, so
            // page=2 with rows=20 requests index 1 at size 20.
            DataTable dtCase = objNewBox.GetUserNewCase(new Page(), strCondition, nPageSize, nPageNum - 1, "承办时间", false);
            // The count takes the same condition as the page query, so "total" matches the
            // filtered set and not just the rows returned.
            nTotalNum = objNewBox.GetUserNewCaseNum(new Page(), strCondition);
            JsonWriter jw = new JsonWriter();
            JsonArray ja = new JsonArray();
            if (dtCase != null && dtCase.Rows.Count > 0)
            {
                for (int i = 0; i < dtCase.Rows.Count; i++)
                {
                    JsonObject jo = new JsonObject();
                    jo.Add("ID0", dtCase.Rows[i]["ID0"].ToString());
                    jo.Add("caseno", dtCase.Rows[i]["案件编号"].ToString());
                    jo.Add("cstate", dtCase.Rows[i]["案件状态"].ToString());
                    jo.Add("fname", dtCase.Rows[i]["流程名称"].ToString());
                    jo.Add("cname", dtCase.Rows[i]["案件名称"].ToString());
                    jo.Add("cdate", dtCase.Rows[i]["承办时间"].ToString());
                    jo.Add("curstate", dtCase.Rows[i]["活动名称"].ToString());
                    jo.Add("fid", dtCase.Rows[i]["流程ID"].ToString());
                    jo.Add("person", dtCase.Rows[i]["承办人"].ToString());
                    ja.Add(jo);
                }
            }
            // The wrapper pairs the total with the page rows. An empty page still writes "rows":[]
            // together with the full count.
            JsonObject JO = new JsonObject();
            JO.Add("total", nTotalNum);
            JO.Add("rows", ja);
            JO.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// 获取巡检状态列表 从配置文件中读取
        /// </summary>
        /// <param name="context"></param>
        protected void GetPatrolmanStateList(HttpContext context)
        {
            // Starts with three fixed states (-1, 0 and 1) and a default icon. It then reads
            // CityPatrol.xml under the application base directory for extra states and icons.
            JsonWriter jw = new JsonWriter();
            JsonObject joRoot = new JsonObject();
            JsonObject joSay = new JsonObject();
            JsonArray jaMe = new JsonArray();
            joSay.Add("StatusCode", "0001");
            joSay.Add("Message", "");
            JsonObject joFrozen = new JsonObject();
            joFrozen.Add("PState", "冻结");
            joFrozen.Add("PStateCode", -1);
            joFrozen.Add("PIcon", "../css/images/ren.gif");
            jaMe.Add(joFrozen);
            JsonObject joOffline = new JsonObject();
            joOffline.Add("PState", "离线");
            joOffline.Add("PStateCode", 0);
            joOffline.Add("PIcon", "../css/images/ren.gif");
            jaMe.Add(joOffline);
            JsonObject joOnline = new JsonObject();
            joOnline.Add("PState", "在线");
            joOnline.Add("PStateCode", 1);
            joOnline.Add("PIcon", "../css/images/ren.gif");
            jaMe.Add(joOnline);
            try
            {
                // When the file is absent, only the three fixed entries are returned. A missing
                // element makes Element return null, so .Value throws and the outer catch records
                // the message.
                string strFileName = AppDomain.CurrentDomain.BaseDirectory + "CityPatrol\\xml\\CityPatrol.xml";
                if (File.Exists(strFileName))
                {
                    XElement Root = XElement.Load(strFileName);

                    string strSateList = Root.Element("PatrolmanState").Value;
                    string strStateCode = Root.Element("PatrolStateCode").Value;
                    string strIconList = Root.Element("PatrolmanIcon").Value;
                    string[] arySate = strSateList.Split(',');
                    string[] aryCode = strStateCode.Split(',');
                    string[] aryIcon = strIconList.Split(',');
                    // The first three icons replace the fixed icons in order: frozen, offline,
                    // online. A list shorter than three throws here, and the outer catch keeps the
                    // entries already added.
                    if (!string.IsNullOrWhiteSpace(aryIcon[0]))
                    {
                        JsonString js = new JsonString(aryIcon[0]);
                        joFrozen["PIcon"] = js;
                    }
                    if (!string.IsNullOrWhiteSpace(aryIcon[1]))
                    {
                        JsonString js = new JsonString(aryIcon[1]);
                        joOffline["PIcon"] = js;
                    }
                    if (!string.IsNullOrWhiteSpace(aryIcon[2]))
                    {
                        JsonString js = new JsonString(aryIcon[2]);
                        joOnline["PIcon"] = js;
                    }
                    // State i takes code i and icon i+3. With states "A,B", codes "2,3" and icons
                    // "f,o,n,a,b", entry B gets code 3 and icon "b".
                    for (int i = 0; i < arySate.Length; i++)
                    {
                        try
                        {
                            JsonObject jo = new JsonObject();
                            jo.Add("PState", arySate[i]);
                            jo.Add("PStateCode", Convert.ToInt32(aryCode[i]));
                            jo.Add("PIcon", aryIcon[i + 3]);
                            jaMe.Add(jo);
                        }
                        catch (Exception ex)
                        {
                            JsonString js = new JsonString(ex.Message);
                            joSay["Message"] = js;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JsonString js = new JsonString(ex.Message);
                joSay["Message"] = js;
            }
            // StatusCode is set to "0000" even when an exception was caught. Any error appears
            // only in Message, and the "GetMe" array holds the entries added before the error.
            JsonString jsSate = new JsonString("0000");
            joSay["StatusCode"] = jsSate;
            joRoot.Add("Say", joSay);
            joRoot.Add("GetMe", jaMe);
            joRoot.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// 获取巡视状态列表
        /// </summary>
        /// <param name="context"></param>
        protected void GetPatrolmanStateList2(HttpContext context)
        {
            // Starts with two fixed states, frozen (-1) and normal (0). It then adds the user
            // states from the database, but only when the config file exists, since that lookup
            // sits inside the file check.
            JsonWriter jw = new JsonWriter();
            JsonObject joRoot = new JsonObject();
            JsonObject joSay = new JsonObject();
            JsonArray jaMe = new JsonArray();
            // These receive GetUserState's out results. Database rows are used only when the code
            // comes back "0000" with an empty message.
            string strErr = "0001";
            string strErrMsg = "";
            joSay.Add("StatusCode", "0001");
            joSay.Add("Message", "");
            JsonObject joFrozen = new JsonObject();
            joFrozen.Add("PState", "冻结");
            joFrozen.Add("PStateCode", -1);
            joFrozen.Add("PIcon", "../css/images/ren.gif");
            jaMe.Add(joFrozen);
            JsonObject joNormal = new JsonObject();
            joNormal.Add("PState", "正常");
            joNormal.Add("PStateCode", 0);
            joNormal.Add("PIcon", "../css/images/x_yh.gif");
            jaMe.Add(joNormal);
            try
            {
                string strFileName = AppDomain.CurrentDomain.BaseDirectory + "CityPatrol\\xml\\CityPatrol.xml";
                if (File.Exists(strFileName))
                {
                    XElement Root = XElement.Load(strFileName);

                    string strSateList = Root.Element("PatrolmanState").Value;
                    string strStateCode = Root.Element("PatrolStateCode").Value;
                    string strIconList = Root.Element("PatrolmanIcon").Value;
                    string[] arySate = strSateList.Split(',');
                    string[] aryCode = strStateCode.Split(',');
                    string[] aryIcon = strIconList.Split(',');
                    // Split always returns at least one element, so this guard ensures index 1
                    // exists before the two fixed icons are overridden.
                    if (aryIcon.Length > 1)
                    {
                        if (!string.IsNullOrWhiteSpace(aryIcon[0]))
                        {
                            JsonString js = new JsonString(aryIcon[0]);
                            joFrozen["PIcon"] = js;
                        }
                        if (!string.IsNullOrWhiteSpace(aryIcon[1]))
                        {
                            JsonString js = new JsonString(aryIcon[1]);
                            joNormal["PIcon"] = js;
                        }
                    }

                    UserManagerDB objUserDB = new UserManagerDB();
                    DataTable dtState = objUserDB.GetUserState(out strErr, out strErrMsg);
                    if (dtState != null && strErr == "0000" && strErrMsg == "")
                    {
                        for (int i = 0; i < dtState.Rows.Count; i++)
                        {
                            JsonObject jo = new JsonObject();
                            // PStateCode here holds the TYPEID text as a string, while the two
                            // fixed entries hold integers.
                            jo.Add("PState", dtState.Rows[i]["TYPENAME"].ToString());
                            jo.Add("PStateCode", dtState.Rows[i]["TYPEID"].ToString());
                            // Database state i uses icon i+2 and falls back to the last icon when
                            // the list runs out. With icons "a,b,c,d" and four states, they get c,
                            // d, d and d.
                            if ((i + 2) < aryIcon.Length)
                            {
                                jo.Add("PIcon", aryIcon[i + 2]);
                            }
                            else
                            {
                                jo.Add("PIcon", aryIcon[aryIcon.Length - 1]);
                            }
                            jaMe.Add(jo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                JsonString js = new JsonString(ex.Message);
                joSay["Message"] = js;
            }
            // As in GetPatrolmanStateList, StatusCode ends as "0000" whatever happened, and the
            // caught exception text is the only sign of failure.
            JsonString jsSate = new JsonString("0000");
            joSay["StatusCode"] = jsSate;
            joRoot.Add("Say", joSay);
            joRoot.Add("GetMe", jaMe);
            joRoot.Write(jw);
            context.Response.Write(jw.ToString());
        }
        /// <summary>
        /// 更新巡检员所属类别
        /// </summary>
        /// <param name="context"></param>
        protected void UpdatePatrolUser(HttpContext context)
        {
            // userid, phoneid and usertype are all required. A blank one throws a coded message,
            // which the catch turns into StatusCode "0001" with that text.
            string strUserID = context.Request["userid"];
            string strPhoneID = context.Request["phoneid"];
            string strUserType = context.Request["usertype"];
            string strErrMsg = "";
            string strErrCode = "0001";

            try
            {
                if (string.IsNullOrWhiteSpace(strUserID))
                {
                    throw new Exception("EX13001:不明确的用户,刷新页面后再尝试该操作");
                }
                if (string.IsNullOrWhiteSpace(strPhoneID))
                {
                    throw new Exception("EX23001:不明确的手持信息,刷新页面后再尝试该操作");
                }
                if (string.IsNullOrWhiteSpace(strUserType))
                {
                    throw new Exception("EX33001:不明确的用户类型,刷新页面后再尝试该操作");
                }
                // Convert.ToInt32 throws on non-numeric or out-of-range text, such as "abc". The
                // catch reports that with "0001" and the exception message.
                int iUserID = Convert.ToInt32(strUserID);
                int iPhoneID = Convert.ToInt32(strPhoneID);
                int iUserType = Convert.ToInt32(strUserType);

                PatrolUserManager objPatrolUserManager = new PatrolUserManager();
                // On a normal return, the manager's out code and message become the response
                // unchanged.
                objPatrolUserManager.UpdatePatrolUser(iUserID, iPhoneID, iUserType, out strErrCode, out strErrMsg);
            }
            catch (Exception ex)
            {
                strErrCode = "0001";
                strErrMsg = ex.Message;
            }

            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            JsonObject ja = new JsonObject();
            ja.Add("StatusCode", strErrCode);
            ja.Add("Message", strErrMsg);

            jo.Add("Say", ja);
            jo.Write(jw);
            context.Response.Write(jw.ToString());

        }
        /// <summary>
        /// 刪除巡检员
        /// </summary>
        /// <param name="context"></param>
        protected void DeletePatrolUser(HttpContext context)
        {
            // Checks the same three fields as UpdatePatrolUser. The user and phone ids are
            // converted only as a check: the manager receives the original strings plus the parsed
            // user type.
            string strUserID = context.Request["userid"];
            string strPhoneID = context.Request["phoneid"];
            string strUserType = context.Request["usertype"];
            string strErrMsg = "";
            string strErrCode = "0001";

            try
            {
                if (string.IsNullOrWhiteSpace(strUserID))
                {
                    throw new Exception("EX13001:不明确的用户,刷新页面后再尝试该操作");
                }
                if (string.IsNullOrWhiteSpace(strPhoneID))
                {
                    throw new Exception("EX23001:不明确的手持信息,刷新页面后再尝试该操作");
                }
                if (string.IsNullOrWhiteSpace(strUserType))
                {
                    throw new Exception("EX33001:不明确的用户类型,刷新页面后再尝试该操作");
                }
                // A non-numeric userid or phoneid still fails here with StatusCode "0001", even
                // though only the parsed user type is passed to the manager.
                int iUserID = Convert.ToInt32(strUserID);
                int iPhoneID = Convert.ToInt32(strPhoneID);
                int iUserType = Convert.ToInt32(strUserType);

                PatrolUserManager objPatrolUserManager = new PatrolUserManager();
                objPatrolUserManager.DeletePatrolUser(strUserID, strPhoneID, iUserType, out strErrCode, out strErrMsg);
            }
            catch (Exception ex)
            {
                strErrCode = "0001";
                strErrMsg = ex.Message;
            }

            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            JsonObject ja = new JsonObject();
            ja.Add("StatusCode", strErrCode);
            ja.Add("Message", strErrMsg);

            jo.Add("Say", ja);
            jo.Write(jw);
            context.Response.Write(jw.ToString());

        }
        /// <summary>
        /// 冻结巡检员
        /// </summary>
        /// <param name="context"></param>
        protected void FrozenPatrolUser(HttpContext context)
        {
            // usertype must be present and numeric for this request to proceed, even though the
            // manager call takes only the user and phone id strings.
            string strUserID = context.Request["userid"];
            string strPhoneID = context.Request["phoneid"];
            string strUserType = context.Request["usertype"];
            string strErrMsg = "";
            string strErrCode = "0001";

            try
            {
                if (string.IsNullOrWhiteSpace(strUserID))
                {
                    throw new Exception("EX13001:不明确的用户,刷新页面后再尝试该操作");
                }
                if (string.IsNullOrWhiteSpace(strPhoneID))
                {
                    throw new Exception("EX23001:不明确的手持信息,刷新页面后再尝试该操作");
                }
                if (string.IsNullOrWhiteSpace(strUserType))
                {
                    throw new Exception("EX33001:不明确的用户类型,刷新页面后再尝试该操作");
                }
                int iUserID = Convert.ToInt32(strUserID);
                int iPhoneID = Convert.ToInt32(strPhoneID);
                int iUserType = Convert.ToInt32(strUserType);

                PatrolUserManager objPatrolUserManager = new PatrolUserManager();
                // The manager's out code and message are returned as-is unless an exception
                // occurred, in which case the catch sets "0001".
                objPatrolUserManager.FrozenPatrolUser(strUserID, strPhoneID, out strErrCode, out strErrMsg);
            }
            catch (Exception ex)
            {
                strErrCode = "0001";
                strErrMsg = ex.Message;
            }

            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            JsonObject ja = new JsonObject();
            ja.Add("StatusCode", strErrCode);
            ja.Add("Message", strErrMsg);

            jo.Add("Say", ja);
            jo.Write(jw);
            context.Response.Write(jw.ToString());

        }
        /// <summary>
        /// 激活巡检员
        /// </summary>
        /// <param name="context"></param>
        protected void ActivePatrolUser(HttpContext context)
        {
            // Uses the same validation and "Say" response as FrozenPatrolUser, but calls the
            // manager's ActivePatrolUser with the user and phone id strings.
            string strUserID = context.Request["userid"];
            string strPhoneID = context.Request["phoneid"];
            string strUserType = context.Request["usertype"];
            string strErrMsg = "";
            string strErrCode = "0001";

            try
            {
                if (string.IsNullOrWhiteSpace(strUserID))
                {
                    throw new Exception("EX13001:不明确的用户,刷新页面后再尝试该操作");
                }
                if (string.IsNullOrWhiteSpace(strPhoneID))
                {
                    throw new Exception("EX23001:不明确的手持信息,刷新页面后再尝试该操作");
                }
                if (string.IsNullOrWhiteSpace(strUserType))
                {
                    throw new Exception("EX33001:不明确的用户类型,刷新页面后再尝试该操作");
                }
                int iUserID = Convert.ToInt32(strUserID);
                int iPhoneID = Convert.ToInt32(strPhoneID);
                int iUserType = Convert.ToInt32(strUserType);

                PatrolUserManager objPatrolUserManager = new PatrolUserManager();
                objPatrolUserManager.ActivePatrolUser(strUserID, strPhoneID, out strErrCode, out strErrMsg);
            }
            catch (Exception ex)
            {
                strErrCode = "0001";
                strErrMsg = ex.Message;
            }

            JsonWriter jw = new JsonWriter();
            JsonObject jo = new JsonObject();
            JsonObject ja = new JsonObject();
            ja.Add("StatusCode", strErrCode);
            ja.Add("Message", strErrMsg);

            jo.Add("Say", ja);
            jo.Write(jw);
            context.Response.Write(jw.ToString());

        }

        /// <summary>
        /// 获取指定机构人员列表
        /// </summary>
        /// <param name="context"></param>
        protected void GetCommonUserByDept(HttpContext context)
        {
            // Reads the department from "deptid", not "PartmentID", and returns the id/username
            // array.
            string strDeptID = context.Request["deptid"];
            string strErr = "";
            PatrolUserManager objPatrolUser = new PatrolUserManager();
            // The out error text from the manager is not written to the response. The client sees
            // only the array, which is "[]" when the table is null or empty.
            DataTable dtUser = objPatrolUser.GetPersonByDepartment(strDeptID, out strErr);
            JsonWriter jw = new JsonWriter();
            JsonArray ja = new JsonArray();
            if (dtUser != null && dtUser.Rows.Count > 0)
            {
                for (int i = 0; i < dtUser.Rows.Count; i++)
                {
                    JsonObject jo = new JsonObject();
                    jo.Add("id", dtUser.Rows[i]["用户ID"].ToString());
                    jo.Add("username", dtUser.Rows[i]["名称"].ToString());
                    ja.Add(jo);
                }
            }
            ja.Write(jw);
            context.Response.Write(jw.ToString());
        }
    }
}
