/*
 * Serves the case, event and short-message screens of the patrol web client through one HTTP
 * handler. ProcessRequest reads paging values from the posted form and requires both a `method`
 * parameter and a session UserID. It then dispatches to one private method per operation. Each
 * operation reads request or session values, calls the workflow, patrol-plan and message data
 * classes, and writes JSON text, a bare string or a number back to the response. The fields
 * nPageNum and nPageSize are set at the top of ProcessRequest, and each list query fills
 * nTotalNum. Several operations reload CityPatrol.xml under the application base directory to read
 * the ShowAllPlan and allMsgAuthorization switches.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using NetServ.Net.Json;
using System.Data;
using MelveTec.EgovInterface;
using System.Configuration;
using MelveTec.WorkFlowDotNet;
using MapgisCity.WorkFlow;
using MelveTec.WorkFlowDotNet.Utility;
using System.Xml.Linq;
using System.IO;
using System.Text.RegularExpressions;
using MapgisCity.PatrolManager;
using RalveNia.PatrolPlan;
using MelveTec.WorkFlowModel.Entity;
using MapgisCity.LogManager;

namespace CityPatrol.PatrolManager
{
    /// <summary>
    /// Implementing IRequiresSessionState makes context.Session available, which every operation
    /// needs because all of them read Session["UserID"]. The paging fields below are per-instance
    /// state: ProcessRequest writes them and the list methods read them.
    /// </summary>
    public class CaseData : IHttpHandler, IRequiresSessionState
    {
        //总记录数
        private int nTotalNum = 0;
        //当前页码
        private int nPageNum = 1;

        //每一页的记录数
        private int nPageSize = 10;
        //获取EasyUi框架传过来的pageNum的关键字常量
        string strPageKeyName = "page";
        /// <summary>
        /// Both key names are looked up only in Request.Form. Paging values sent in the query
        /// string are ignored, and the defaults of page 1 and 10 rows stay in force.
        /// </summary>
        string strPageSizeKeyName = "rows";

        /// <summary>
        /// Fills the paging fields first, then checks for the method and the session user, and only
        /// then dispatches. A missing method or user id ends the request with an empty body and no
        /// error code.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            //提交返回文本
            context.Response.ContentType = "text/plain";

            // When the key is absent or blank, nPageNum keeps its default of 1. Methods that
            // subtract one then query page index 0.
            if (context.Request.Form[strPageKeyName] != null)
            {
                string pageNum = context.Request.Form[strPageKeyName].ToString();
                if (!String.IsNullOrEmpty(pageNum))
                {
                    // int.Parse throws FormatException on non-numeric text such as "abc". There is
                    // no range check, so page=0 reaches the methods that subtract one as page
                    // index -1.
                    this.nPageNum = int.Parse(pageNum);
                }
            }
            if (context.Request.Form[strPageSizeKeyName] != null) 
            {
                string pageNum = context.Request.Form[strPageSizeKeyName].ToString();
                if (!String.IsNullOrEmpty(pageNum))
                {
                    // rows=20 sets nPageSize to 20. The list methods pass this value straight to
                    // their data calls as the page length.
                    this.nPageSize = int.Parse(pageNum);
                }
            }
            // HttpRequest's indexer searches QueryString, Form, Cookies and ServerVariables in
            // turn, so the method name may come from either the URL or the posted body.
            string method = context.Request["method"];
            if (string.IsNullOrWhiteSpace(method))
            {
                return;
            }
            // A session without UserID is turned into an empty string, so the whitespace check
            // below catches both the missing and the blank case before any operation runs.
            string userid = context.Session["UserID"] == null ? "" : context.Session["UserID"].ToString();
            if (string.IsNullOrWhiteSpace(userid))
            {
                return;
            }
            // The string switch compares case-sensitively: "getalLnewcase" matches nothing and
            // falls to the default branch, which writes no body. The name "GetTip" is routed to
            // GetTipByConfig.
            switch (method)
            {
                case "CaseDoneDesc":
                    this.CaseDoneDesc(context);
                    break;
                case "CaseDoneDrowBack":
                    this.CaseDoneDrowBack(context);
                    break;
                // 创建新案件
                case "CreateCase":
                    CreateCase(context);
                    break;
                // 删除未办案件
                case "DeleteCase":
                    DeleteCase(context);
                    break;
                // 删除事件
                case "DeleteEvent":
                    DeleteEvent(context);
                    break;
                // 删除短信
                case "DeleteMsgByID":
                    DeleteMsgByID(context);
                    break;
                // 取得我的新案件
                case "GetAllNewCase":
                    GetAllNewCase(context);
                    break;
                // 根据条件取得所有的案件
                case "GetCaseByC":
                    GetCaseByC(context);
                    break;
                case "GetCaseCountByConf":
                    GetCaseCountByConf(context);
                    break;
                // 获取我的在办案件
                case "GetCaseDoing":
                    GetCaseDoing(context);
                    break;
                // 获取我的在办案件2
                case "GetCaseDoing2":
                    GetCaseDoing2(context);
                    break;
                // 获取我的已办案件
                case "GetCaseDone":
                    GetCaseDone(context);
                    break;
                // 获取我的已办案件2
                case "GetCaseDone2":
                    GetCaseDone2(context);
                    break;
                // 根据案件编号+开始时间+结束时间获取办结案件的列表
                case "GetCaseOver":
                    GetCaseOver(context);
                    break;
                // 根据配置键，取得值
                case "GetConfValueByKey":
                    GetConfValueByKey(context);
                    break;
                // 根据Sql语句，从数据库中取得数据表
                case "GetDataTableBySql":
                    GetDataTableBySql(context);
                    break;
                case "GetDispatchTree":
                    this.GetDispatchTree(context);
                    break;
                //  取得事件类型
                case "GetETypeBySource":
                    GetETypeBySource(context);
                    break;
                // 查询事件信息
                case "GetEventByC":
                    GetEventByC(context);
                    break;
                // 获取事件详细
                case "GetEventDesc":
                    GetEventDesc(context);
                    break;
                case "GetEventInfoByCaseNO":
                    GetEventInfoByCaseNO(context);
                    break;
                // 获取事件来源
                case "GetEventSource":
                    GetEventSource(context);
                    break;
                // 从系统配置获取事件来源
                case "GetEventSourceFromConf":
                    GetEventSourceFromConf(context);
                    break;
                // 获取事件的历史轨迹
                case "GetEventTrail":
                    GetEventTrail(context);
                    break;
                // 获取子系统的上报URL
                case "GetEventURL":
                    GetEventURL(context);
                    break;
                // 获取子系统2的上报URL
                case "GetEventURL2":
                    GetEventURL2(context);
                    break;
                // 获取案件的轨迹
                case "GetFlowMapByCaseNO":
                    GetFlowMapByCaseNO(context);
                    break;
                // 根据案件编号获取流程节点及流程事件信息
                case "GetFlowNodesByCaseNo":
                    GetFlowNodesByCaseNo(context);
                    break;
                // 取得短信首页
                case "GetMessageURL":
                    GetMessageURL(context);
                    break;
                // 获取新案件的数量
                case "GetNewCaseNum":
                    GetNewCaseNum(context);
                    break;
                // 获取短信列表
                case "GetShortMsgByC":
                    GetShortMsgByC(context);
                    break;
                // 取得短信列表
                case "GetShortMsgByC2":
                    this.GetShortMsgByC2(context);
                    break;
                case "GetTip":
                    this.GetTipByConfig(context);
                    break;
                //  取得用户当前可以新创建的流程类别
                case "GetUserCanCreateCaseFlow":
                    GetUserCanCreateCaseFlow(context);
                    break;
                //  获取当前部门或角色下的用户列表
                case "GetUsers":
                    GetUsers(context);
                    break;
                // 取得机构人员树
                case "GetUserTree":
                    GetUserTree(context);
                    break;
                case "HandOverCase":
                    HandOverCase(context);
                    break;
                // 插入事件信息
                case "InsertEventInfo":
                    InsertEventInfo(context);
                    break;
                case "IsAdmin":
                    IsAdmin(context);
                    break;
                case "SendMsg":
                    SendMsg(context);
                    break;
                case "SetCaseFinish":
                    SetCaseFinish(context);
                    break;
                // 设置短信已读
                case "SetMsgRead":
                    SetMsgRead(context);
                    break;
                case "GetLogMessage":
                    GetLogMessage(context);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// ASP.NET reads this to decide whether one handler instance can serve several requests.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                // Returning false makes ASP.NET create a new instance for every request. nPageNum,
                // nPageSize and nTotalNum therefore start from their initial values each time, and
                // counts from one request cannot leak into another.
                return false;
            }
        }

        /// <summary>
        /// 取得我的新案件
        /// </summary>
        /// <param name="context"></param>
        private void GetAllNewCase(HttpContext context)
        {
            //前台传递Sql新的条件
            string strWhere = "";
            
            //从前台传过过来的值，确定要取得的流程
            NewBox newBox = new NewBox();

            //从页面传递过来的流程编码，查询出对应的流程
            if (context.Request["FlowCode"] != null)
            {
                // A FlowCode restricts the list to that one flow, for example "流程ID = 12" when the
                // code maps to id 12. Without it, the planWorkFlow setting's flow is excluded
                // instead, giving "流程ID!=7" if that flow's id is 7.
                string strFlow = context.Request["FlowCode"].ToString();
                if (!String.IsNullOrEmpty(strFlow))
                {
                    int nFlowId = FlowManage.GetFlowIDByCode(strFlow);
                    strWhere = strWhere + "流程ID = " + nFlowId;
                }
            }

            if (strWhere == "")
            {
                // The planWorkFlow app setting must exist. Calling ToString on a missing setting
                // throws before any query runs.
                string strFlow = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
                int nFlowId = FlowManage.GetFlowIDByCode(strFlow);
                strWhere = strWhere + "流程ID!=" + nFlowId;                
            }
            // The box takes a zero-based page index, hence nPageNum - 1: page 3 with 10 rows per
            // page is passed as index 2. Rows are ordered by the 承办时间 column.
            System.Data.DataTable data = newBox.GetUserNewCase(new System.Web.UI.Page(), strWhere, nPageSize, nPageNum - 1, "承办时间", false);
            // The total is counted with the same filter as the page query, so the client's pager
            // total matches the rows it can page through.
            nTotalNum = newBox.GetUserNewCaseNum(new System.Web.UI.Page(), strWhere);

            //将数据库表返回给页面
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();

            // An empty or null result still produces {"total":n,"rows":[]}, so the grid always
            // gets the same object shape.
            if (data != null && data.Rows.Count > 0)
            {
                for (var i = 0; i < data.Rows.Count; i++)
                {
                    //新建Json,存储属性及其属性值
                    var json = new JsonObject();
                    // This list uses the key "ID0" for the workflow row id. GetCaseDone uses "id"
                    // and the "2" variants use "id0", so client code must read the key that
                    // matches each list.
                    json.Add("ID0", data.Rows[i]["ID0"].ToString());
                    json.Add("caseno", data.Rows[i]["案件编号"].ToString());
                    json.Add("cstate", data.Rows[i]["案件状态"].ToString());
                    json.Add("fname", data.Rows[i]["流程名称"].ToString());
                    json.Add("cname", data.Rows[i]["案件名称"].ToString());
                    json.Add("cdate", data.Rows[i]["承办时间"].ToString());
                    json.Add("curstate", data.Rows[i]["活动名称"].ToString());
                    json.Add("fid", data.Rows[i]["流程ID"].ToString());
                    json.Add("person", data.Rows[i]["承办人"].ToString());
                    array.Add(json);
                }
            }            
            JsonObject JsonTotalAndRow = new JsonObject();
            JsonTotalAndRow.Add("total", nTotalNum);
            JsonTotalAndRow.Add("rows", array);
            JsonTotalAndRow.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// 删除未办案件
        /// </summary>
        /// <param name="context"></param>
        private void DeleteCase(HttpContext context)
        {
            // The caseno parameter is required here; ToString on a missing value throws. Several
            // case numbers may be sent as one comma-separated string.
            string strCaseNo = context.Request["caseno"].ToString();
            PatrolPlanDb ppd = new PatrolPlanDb();
            // Quotes are doubled before commas are expanded, so the quotes added around each id
            // are not doubled again. For example, A1,B'2 becomes 'A1','B''2', a list of two quoted
            // literals handed to DelPlanUndone.
            strCaseNo = "'" + strCaseNo.Replace("'", "''").Replace(",", "','") + "'";
            int nResult = ppd.DelPlanUndone(strCaseNo);
            // The integer returned by DelPlanUndone is written as plain text, not JSON.
            context.Response.Write(nResult);
        }

        /// <summary>
        /// 创建新案件
        /// </summary>
        /// <param name="context"></param>
        private void CreateCase(HttpContext context)
        {
            //回复给页面的值
            JsonObject json = new JsonObject();            
            JsonWriter writer = new JsonWriter();
            // A missing casename becomes "" and a missing fid becomes 0. Either one triggers the
            // failure reply below before any case is created. A non-numeric fid makes
            // Convert.ToInt32 throw.
            string caseName = (context.Request["casename"] == null) ? "" : context.Request["casename"].ToString();
            int flowID = (context.Request["fid"] == null) ? 0 : Convert.ToInt32(context.Request["fid"].ToString());
            string strEventId = context.Request["eventid"];
            if (caseName == "" || flowID <= 0)
            {
                json.Add("success", false);
                json.Add("msg", "创建案件失败");
                //写结果
                json.Write(writer);
                context.Response.Write(writer.ToString());
                return;
            }
            WorkFlowDb work = new WorkFlowDb();
            //新建案件
            WorkFlowOper Oper = new WorkFlowOper();
            // The user id was already checked non-blank by ProcessRequest. It becomes the creator
            // of the new plan case.
            string userid = context.Session["UserID"].ToString();
            // CreatePlanCase creates the case under the given flow and returns its case number.
            // That number is then used to look up the workflow row whose ID0 drives the handover
            // tree.
            string strCaseNo = Oper.CreatePlanCase(userid, caseName, flowID, "新增案件");
            //查询案件的工作流ID
            System.Data.DataTable dt = work.GetFlowInfoByCaseNo(strCaseNo);
            string id0 = string.Empty;
            // A row whose ID0 is empty ends the request with "没有查询到此案卷". The case has already been
            // created at this point.
            if (dt.Rows.Count > 0)
            {
                id0 = dt.Rows[0]["ID0"].ToString();
                if (id0.Length <= 0)
                {
                    json.Add("success", false);
                    json.Add("msg", "没有查询到此案卷");
                    //写结果
                    json.Write(writer);
                    context.Response.Write(writer.ToString());
                    return;
                }
            }

            // Linking to an event is optional. It happens only when the client sent a non-blank
            // eventid, and it uses the newly created case number.
            if (!string.IsNullOrWhiteSpace(strEventId))
            {
                work.RelateCase(strEventId, strCaseNo);
            }
            //获取案件人员树
            TreeNodeSerializable tree = Oper.GetStepHandoverToUsers(Convert.ToInt64(id0), HandoverDirection.parallel, true, "计划分派", -1);
            // GetUserDeptCode returns the user's organisation code and fills nodecode and usercode
            // through ref. The three values together decide below whether the tree is filtered.
            string nodecode = "";
            string usercode="";
            PatrolPlanDb patrolplan=new PatrolPlanDb();
            string strdept=patrolplan.GetUserDeptCode(userid, ref nodecode, ref usercode);
            // 1 means "show everything". It stays in force when the config file is missing,
            // unreadable, lacks ShowAllPlan or holds a non-number, because the catch below
            // swallows all of those.
            int ShowAllPlan = 1;
            try
            {
                string strAppPath = "..\\xml\\CityPatrol.xml";
                // Only this absolute path under the application base directory is read; the
                // relative path assigned just before is overwritten.
                strAppPath = AppDomain.CurrentDomain.BaseDirectory + "CityPatrol\\xml\\CityPatrol.xml";
                if (File.Exists(strAppPath))
                {
                    var xdocOld = XElement.Load(strAppPath);
                    string strShowAllPlanOld = xdocOld.Element("ShowAllPlan").Value;
                    ShowAllPlan = Convert.ToInt32(strShowAllPlanOld);
                }
            }
            catch (Exception ex)
            {
            }
            //只有普通用户才过滤树
            if (strdept != "" && usercode == "" && nodecode == "0000")
            {
                // The filtered tree is returned only when the user has an organisation code, an
                // empty usercode and a nodecode of "0000". In every other case the reply is
                // success false with an empty caseno and a null tree, even though CreatePlanCase
                // has already run.
                JsonArray arraytree = getTreeChild(tree.ChildNodes, tree, strdept, 1, ShowAllPlan);
                json.Add("success", true);
                json.Add("caseno", strCaseNo);
                json.Add("tree", arraytree);
            }
            else
            {
                json.Add("success", false);
                json.Add("caseno", "");
                json.Add("tree", (string)null);
            }

            //写结果
            json.Write(writer);
            context.Response.Write(writer.ToString());
        }
        /// <summary>
        /// 取得案件流转
        /// </summary>
        /// <param name="context"></param>
        private void HandOverCase(HttpContext context)
        {
            WorkFlowOper work = new WorkFlowOper();
            string caseno = context.Request["caseno"];
            string undertakemanid = context.Request["undertakemanid"];
            string undertakeman = context.Request["undertakeman"];
            string oper = context.Request["desc"];
            // A missing flowid becomes 0 and is passed through unchanged. Session UserTrueName
            // must exist, because ToString is called on it.
            int flowid = (context.Request["flowid"] == null) ? 0 : Convert.ToInt32(context.Request["flowid"].ToString());            
            string strResult = "";
            string strUserID = context.Session["UserID"].ToString();
            string strUserName = context.Session["UserTrueName"].ToString();
            
            
            // Splitting on commas lets one request hand over several cases at once. "C1,C2" sends
            // both to undertakemanid, with the desc text as the operation note.
            strResult = work.HandOverUndoCaseMul(strUserID, strUserName, flowid, caseno.Split(','), undertakemanid, oper);

            JsonWriter writer = new JsonWriter();
            JsonObject json = new JsonObject();
            // Only a null result counts as success. Any returned string, including an empty one,
            // becomes success false with that string as msg.
            if (((string)null) == strResult)
            {
                json.Add("success", true);
            }
            else
            {
                json.Add("success", false);
                json.Add("msg", strResult);
            }
            
            json.Write(writer);
            context.Response.Write(writer.ToString());
        }

        //先设置为1 表示显示所有 显示所有时不用递归
        //－1代表都不显示   0代表显示子机构 1代表显示机构、和子机构都可以浏览。
        private int IsShowThisNode(string CurDeptCode, string DeptCode)
        {
            // Unlike IsShowThisNodeV2, this version rereads CityPatrol.xml on every call. It falls
            // back to 1 (show everything) when the file or the ShowAllPlan element is missing or
            // unreadable.
            int result = 1;
            try
            {
                string strAppPath = "..\\xml\\CityPatrol.xml";
                strAppPath = AppDomain.CurrentDomain.BaseDirectory + "CityPatrol\\xml\\CityPatrol.xml";
                if (File.Exists(strAppPath))
                {
                    var xdocOld = XElement.Load(strAppPath);
                    string strShowAllPlanOld = xdocOld.Element("ShowAllPlan").Value;
                    result = Convert.ToInt32(strShowAllPlanOld);
                }
            }
            catch (Exception ex)
            {
            }
            if (result == 1)
            {
                return 1;
            }
            // The test is prefix matching on codes. With a current code of 01-02, node 01-02-03
            // returns 1 (at or below the user's organisation), node 01 returns 0 (an ancestor),
            // and node 01-05 returns -1 (unrelated).
            if (DeptCode.IndexOf(CurDeptCode) == 0)
            {
                return 1;
            }
            else if (CurDeptCode.IndexOf(DeptCode) == 0)
            {
                return 0;
            }
            else
                return -1;
        }

        /// <summary>
        /// Applies the same prefix rule as IsShowThisNode, but the caller passes the ShowAllPlan
        /// switch in, so a whole tree walk reads the config file once. An empty CurDeptCode always
        /// yields 1, because IndexOf of an empty string returns 0.
        /// </summary>
        private int IsShowThisNodeV2(string CurDeptCode, string DeptCode, int ShowAllPlan=1)
        {
            if (ShowAllPlan == 1)
            {
                return 1;
            }
            if (DeptCode.IndexOf(CurDeptCode) == 0)
            {
                return 1;
            }
            else if (CurDeptCode.IndexOf(DeptCode) == 0)
            {
                return 0;
            }
            else
                return -1;
        }

        /// <summary>
        /// Converts the workflow handover tree into JSON nodes recursively. Every kept node gets
        /// id, text, state "open", checked and a children array, which may be empty. The visibility
        /// code of an organisation node is passed down as NodeType for its children.
        /// </summary>
        private JsonArray getTreeChild(TreeNodeSerializable[] children, TreeNodeSerializable treeNode, string CurDeptCode="", int NodeType=1, int ShowAllPlan=1)
        {
            JsonArray array = new JsonArray();
            for (var i = 0; i < children.Length; i++)
            {
                //新建json树节点
                JsonObject item = new JsonObject();
                item.Add("id", children[i].Value);
                item.Add("text", children[i].Text);
                item.Add("state", "open");
                item.Add("checked", children[i].Checked);
                // Nodes whose value has neither a '-' nor a '/' after the first character keep 1
                // here, so their children are treated as if they sat under a visible organisation.
                int BelongDept=1;
                //如果是机构节点才进行过滤
                string strChildID = children[i].Value;
                //判断是不是机构节点
                if (strChildID.IndexOf('-') > 0)
                {
                    // A '-' after the first character marks an organisation code. It is dropped
                    // when it is unrelated to the current organisation (-1). It is kept when it is
                    // an ancestor (0) or at or below the user's organisation (1), and that result
                    // becomes its children's NodeType.
                    BelongDept = IsShowThisNodeV2(CurDeptCode, strChildID, ShowAllPlan);
                    if (BelongDept < 0)
                        continue;                    
                }
                else if (strChildID.IndexOf('/') > 0)
                {
                    // Values containing '/' are kept only under a node whose NodeType is 1. For a
                    // user in 01-02 and a tree 01 → [01-02, 01-05, x/y]: 01 gets 0 and x/y is
                    // skipped, 01-02 is kept, and 01-05 is dropped.
                    if (NodeType != 1)
                        continue;
                }
                
                //判定为需要显示该节点
                item.Add("children", getTreeChild(children[i].ChildNodes, children[i], CurDeptCode,BelongDept, ShowAllPlan));
                array.Add(item);
            }
            return array;
        }

        /// <summary>
        /// Returns the parallel handover tree for an existing case step, using the same
        /// organisation filter and ShowAllPlan switch as CreateCase. Unlike CreateCase, it creates
        /// nothing and returns no caseno.
        /// </summary>
        private void GetDispatchTree(HttpContext context) 
        {
            // ID0 may carry several ids separated by commas, but only the first is used: "15,16"
            // builds the tree for row 15. A missing or non-numeric ID0 throws.
            string id0 = context.Request["ID0"];
            //取得用户所能执行案件的分派范围
            long caseDoingID = Convert.ToInt64(id0.Split(',')[0]);
            WorkFlowOper Oper = new WorkFlowOper();
            // The arguments false, "" and 0 differ from those CreateCase passes (true, "计划分派",
            // -1). The returned tree is for the step identified by caseDoingID.
            TreeNodeSerializable tree = Oper.GetStepHandoverToUsers(caseDoingID, HandoverDirection.parallel, false, "", 0);

            JsonObject json = new JsonObject();
            JsonWriter writer = new JsonWriter();
            //区分普通用户还是调度室用户
            string nodecode = "";
            string usercode = "";
            //只有机构节点才过滤树否则全显示
            string userid = context.Session["UserID"].ToString();
            PatrolPlanDb ppd = new PatrolPlanDb();
            string strdept = ppd.GetUserDeptCode(userid, ref nodecode, ref usercode);
            int ShowAllPlan = 1;
            try
            {
                string strAppPath = "..\\xml\\CityPatrol.xml";
                strAppPath = AppDomain.CurrentDomain.BaseDirectory + "CityPatrol\\xml\\CityPatrol.xml";
                if (File.Exists(strAppPath))
                {
                    var xdocOld = XElement.Load(strAppPath);
                    string strShowAllPlanOld = xdocOld.Element("ShowAllPlan").Value;
                    ShowAllPlan = Convert.ToInt32(strShowAllPlanOld);
                }
            }
            catch (Exception ex)
            {
            }
            //只有普通用户才过滤树
            if (strdept != "" && usercode == "" && nodecode == "0000")
            {
                // Filtering is limited to the same organisation/usercode/nodecode combination as
                // in CreateCase. Any other user gets success false and a null tree.
                JsonArray arraytree = getTreeChild(tree.ChildNodes, tree, strdept, 1, ShowAllPlan);
                json.Add("success", true);
                json.Add("tree", arraytree);
            }
            else
            {
                json.Add("success", false);
                json.Add("tree", (string)null);
            }
            //写结果
            json.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// 获取已办案件
        /// </summary>
        /// <param name="context"></param>
        private void GetCaseDone(HttpContext context)
        {
            // The filter is built exactly as in GetAllNewCase: the requested flow when FlowCode is
            // given, otherwise every flow except the one named by planWorkFlow.
            string strWhere = "";
            
            //从页面传递过来的流程编码，查询出对应的流程
            if (context.Request["FlowCode"] != null)
            {
                string strFlow = context.Request["FlowCode"].ToString();
                if (!String.IsNullOrEmpty(strFlow))
                {
                    int nFlowId = FlowManage.GetFlowIDByCode(strFlow);
                    strWhere = strWhere + "流程ID = " + nFlowId;
                }
            }            

            //若不是规划类型则判断是否是计划类业务 20160702
            if (strWhere == "")
            {
                string strFlow = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
                int nFlowId = FlowManage.GetFlowIDByCode(strFlow);
                strWhere = strWhere + "流程ID!=" + nFlowId;                
            }
            DoneBox done = new DoneBox();            
            // The count is taken with the same filter as the page below. Its two false flags must
            // stay aligned with the first two false flags of the list call so that the total and
            // the rows describe the same set.
            nTotalNum = done.GetUserDoneCaseNum(new System.Web.UI.Page(), strWhere, false, false);
            
            // Zero-based page index again: page 2 with 10 rows asks for index 1, ordered by 承办时间.
            System.Data.DataTable data = done.GetUserDoneCaseList(new System.Web.UI.Page(), strWhere, nPageSize, nPageNum-1, "承办时间", false,false,false);
            
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();

            if (data != null && data.Rows.Count > 0)
            {
                for (var i = 0; i < data.Rows.Count; i++)
                {                    
                    JsonObject json = new JsonObject();
                    json.Add("id", data.Rows[i]["ID0"].ToString());
                    json.Add("caseno", data.Rows[i]["案件编号"].ToString());
                    json.Add("cstate", data.Rows[i]["案件状态"].ToString());
                    json.Add("cname", data.Rows[i]["案件名称"].ToString());
                    json.Add("cdate", data.Rows[i]["承办时间"].ToString());
                    // This list reports 主承办人 under the key "preperson", while GetCaseDoing fills
                    // the same key from 前承办人.
                    json.Add("preperson", data.Rows[i]["主承办人"].ToString());
                    json.Add("fid", data.Rows[i]["流程ID"].ToString());
                    array.Add(json);
                }
            }
            
            JsonObject JsonTotalAndRow = new JsonObject();
            JsonTotalAndRow.Add("total", nTotalNum);
            JsonTotalAndRow.Add("rows", array);
            JsonTotalAndRow.Write(writer);
            context.Response.Write(writer.ToString());
        }

        // 取得已办案件的描述信息
        public void CaseDoneDesc(HttpContext context)
        {

            //取得参数
            string caseno = context.Request["caseno"].ToString();

            //查询案件流程的详细信息
            WorkFlowDb wfd = new WorkFlowDb();
            // Only the first row of the flow lookup is used. The response is a JSON array with
            // zero or one object, so a client can test its length for "not found".
            System.Data.DataTable CaseDataTable = wfd.GetFlowInfoByCaseNo(caseno);

            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();
            if (CaseDataTable != null && CaseDataTable.Rows.Count > 0)
            {
                var json = new JsonObject();
                json.Add("cname", CaseDataTable.Rows[0]["案件名称"].ToString());
                json.Add("cno", CaseDataTable.Rows[0]["案件编号"].ToString());
                json.Add("pperson", CaseDataTable.Rows[0]["承办人"].ToString());
                json.Add("pfwname", CaseDataTable.Rows[0]["流程名称"].ToString());
                json.Add("actname", CaseDataTable.Rows[0]["活动名称"].ToString());
                json.Add("cbyj", CaseDataTable.Rows[0]["承办意见"].ToString());
                json.Add("cbsj", CaseDataTable.Rows[0]["承办时间"].ToString());
                json.Add("ycsj", CaseDataTable.Rows[0]["延迟时间"].ToString());
                json.Add("ajzt", CaseDataTable.Rows[0]["案件状态"].ToString());
                json.Add("qhd", CaseDataTable.Rows[0]["前活动"].ToString());
                json.Add("qcbr", CaseDataTable.Rows[0]["前承办人"].ToString());
                array.Add(json);
            }
                        
            array.Write(writer);
            context.Response.Write(writer.ToString());
        }

        // 已办案件取回
        private void CaseDoneDrowBack(HttpContext context)
        {
            string sID = context.Request["id"];
            WorkFlowOper wo = new WorkFlowOper();
            
            // The id must be numeric, or Convert.ToInt64 throws. Only the string returned by
            // HandDrowBack is written back to the client, as plain text.
            string strResult = wo.HandDrowBack(Convert.ToInt64(sID));
            JsonWriter writer = new JsonWriter();
            JsonObject json = new JsonObject();
            JsonObject jsonSay = new JsonObject();
            if (!string.IsNullOrWhiteSpace(strResult))
            {
                jsonSay.Add("StateCode", "0000");
                jsonSay.Add("Message", "");
            }
            else
            {
                jsonSay.Add("StateCode", "0001");
                jsonSay.Add("Message", strResult);
            }
            json.Add("Say", jsonSay);
            context.Response.Write(strResult);
        }

        //在办案件
        private void GetCaseDoing(HttpContext context)
        {
            string strWhere = "";

            //从页面传递过来的流程编码，查询出对应的流程
            if (context.Request["FlowCode"] != null)
            {
                string strFlow = context.Request["FlowCode"].ToString();
                if (!String.IsNullOrEmpty(strFlow))
                {
                    int nFlowId = FlowManage.GetFlowIDByCode(strFlow);
                    strWhere = strWhere + "流程ID = " + nFlowId;
                }
            }
            //若不是规划类型则判断是否是计划类业务 20160702
            if (strWhere == "")
            {
                string strFlow = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
                int nFlowId = FlowManage.GetFlowIDByCode(strFlow);
                strWhere = strWhere + "流程ID!=" + nFlowId;
            }
            DoingBox Doing = new DoingBox();
            // Counts before listing with the same strWhere, so the total shown in the grid matches
            // the filtered set.
            nTotalNum = Doing.GetUserDoingCaseNum(new System.Web.UI.Page(), strWhere);

            // The doing box returns a DataSet. Only its first table is read, and a null set or a
            // set without tables gives an empty rows array.
            DataSet dsTmpDoing = Doing.GetUserDoingCaseList(new System.Web.UI.Page(), strWhere, nPageSize, nPageNum - 1, "承办时间", false);
            DataTable data;
            if (dsTmpDoing != null && dsTmpDoing.Tables.Count > 0)
            {
                data = dsTmpDoing.Tables[0];
            }
            else
            {
                data = null;
            }

            //将数据库表返回给页面
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();

            if (data != null && data.Rows.Count > 0)
            {
                for (var i = 0; i < data.Rows.Count; i++)
                {
                    //新建Json
                    var json = new JsonObject();
                    json.Add("id", data.Rows[i]["ID0"].ToString());
                    json.Add("caseno", data.Rows[i]["案件编号"].ToString());
                    json.Add("cstate", data.Rows[i]["案件状态"].ToString());
                    json.Add("fname", data.Rows[i]["流程名称"].ToString());
                    json.Add("cname", data.Rows[i]["案件名称"].ToString());
                    json.Add("prenode", data.Rows[i]["前活动"].ToString());
                    json.Add("cdate", data.Rows[i]["承办时间"].ToString());
                    json.Add("preperson", data.Rows[i]["前承办人"].ToString());
                    json.Add("curstate", data.Rows[i]["活动名称"].ToString());
                    json.Add("fid", data.Rows[i]["流程ID"].ToString());                    
                    json.Add("person", data.Rows[i]["承办人"].ToString());

                    //判断节点的个数
                    if (!string.IsNullOrWhiteSpace(data.Rows[i]["案件编号"].ToString()))
                    {
                        // Each row triggers its own flow lookup and, when that row has an
                        // activity, a GetNextActives call. A page of 10 cases therefore makes up
                        // to 20 extra calls.
                        WorkFlowDb wd = new WorkFlowDb();
                        DataTable dt = wd.GetFlowInfoByCaseNo(data.Rows[i]["案件编号"].ToString());
                        string id0 = string.Empty;
                        string activeid = string.Empty;
                        if (dt.Rows.Count > 0)
                        {
                            id0 = dt.Rows[0]["ID0"].ToString();
                            activeid = dt.Rows[0]["活动ID"].ToString();
                            // isLast is 1 only when the current activity has no following
                            // activity. It is 0 when there is a next activity or when ID0 or 活动ID
                            // is empty.
                            if (id0.Length <= 0 || activeid.Length <= 0)
                            {
                                json.Add("isLast", 0);
                                json.Add("id0", id0);
                            }
                            else
                            {
                                // The activity id is parsed as a long; the length check above
                                // guarantees it is not empty.
                                MwFlowNode[] nextNods = FlowManage.GetNextActives(Convert.ToInt64(activeid));
                                if (nextNods == null || nextNods.Length == 0)
                                {
                                    json.Add("isLast", 1);
                                    json.Add("id0", id0);
                                }
                                else
                                {
                                    json.Add("isLast", 0);
                                    json.Add("id0", id0);
                                }
                            }
                        }
                        else
                        {
                            // A case number that has no flow row is reported as isLast -1 with an
                            // empty id0.
                            json.Add("isLast", -1);//没有查询到
                            json.Add("id0", id0);
                        }
                    }
                    else 
                    {
                        // A blank case number gives the number -1 as id0, while the other branches
                        // give the ID0 text, so the client must accept both types.
                        json.Add("isLast", 0);
                        json.Add("id0", -1);
                    }
                                        
                    array.Add(json);
                }
            }
            JsonObject JsonTotalAndRow = new JsonObject();
            JsonTotalAndRow.Add("total", nTotalNum);
            JsonTotalAndRow.Add("rows", array);
            JsonTotalAndRow.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// 根据案件编号+开始时间+结束时间获取办结案件的列表
        /// </summary>
        /// <param name="context"></param>
        private void GetCaseOver(HttpContext context)
        {
            string strWhere = "";

            //从页面传递过来的流程编码，查询出对应的流程
            if (context.Request["FlowCode"] != null)
            {
                string strFlow = context.Request["FlowCode"].ToString();
                if (!String.IsNullOrEmpty(strFlow))
                {
                    int nFlowId = FlowManage.GetFlowIDByCode(strFlow);
                    strWhere = strWhere + "流程ID = " + nFlowId;
                }
            }

            //若不是规划类型则判断是否是计划类业务 20160702
            if (strWhere == "")
            {
                string strFlow = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
                int nFlowId = FlowManage.GetFlowIDByCode(strFlow);
                strWhere = strWhere + "流程ID!=" + nFlowId;
            }

            if (!string.IsNullOrWhiteSpace(context.Request["casename"]))
            {
                // The case number is matched exactly, with single quotes doubled: A'1 becomes
                // 案件编号='A''1'. Despite the parameter name casename, it filters on the case number.
                strWhere += " and 案件编号='" + context.Request["casename"].Replace("'", "''") + "'";
            }

            if (!string.IsNullOrWhiteSpace(context.Request["sttime"]))
            {
                // The range is half-open: 办结时间 >= sttime and < endtime. A case closed exactly at
                // endtime is left out.
                strWhere += " and 办结时间>='" + context.Request["sttime"].Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(context.Request["endtime"]))
            {
                strWhere += " and 办结时间<'" + context.Request["endtime"].Replace("'", "''") + "'";
            }
            int nOverNum = 0;
            // Total and rows both come from one call; the total is returned through nOverNum. The
            // page index is zero-based and rows are sorted by 办结时间.
            DataSet dsTmpDone = CaseManage.GetCaseDonelist(out nOverNum, strWhere, nPageSize, nPageNum-1, "办结时间", false);
            DataTable data;
            if (dsTmpDone != null && dsTmpDone.Tables.Count > 0)
            {
                data = dsTmpDone.Tables[0];
            }
            else 
            {
                data = null;
            }
            //将数据库表返回给页面
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();

            if (data != null && data.Rows.Count > 0)
            {
                for (var i = 0; i < data.Rows.Count; i++)
                {
                    //新建Json
                    var json = new JsonObject();
                    json.Add("caseno", data.Rows[i]["案件编号"].ToString());
                    json.Add("casename", data.Rows[i]["案件名称"].ToString());                    
                    json.Add("fid", data.Rows[i]["流程ID"].ToString());
                    json.Add("starttime", data.Rows[i]["开始时间"].ToString());
                    json.Add("overtime", data.Rows[i]["办结时间"].ToString());
                    json.Add("timelimit", data.Rows[i]["案件时限"].ToString());
                    json.Add("hisflag", data.Rows[i]["历史标志"].ToString());
                    json.Add("stateflag", data.Rows[i]["状态标志"].ToString());
                    json.Add("backtimes", data.Rows[i]["回退总次数"].ToString());
                    json.Add("maxtimes", data.Rows[i]["环节回退最大次数"].ToString());
                    json.Add("hangup", data.Rows[i]["挂起次数"].ToString());
                    json.Add("times", data.Rows[i]["会办次数"].ToString());
                    json.Add("dept", data.Rows[i]["申请单位"].ToString());
                    json.Add("tel", data.Rows[i]["联系方式"].ToString());
                    array.Add(json);
                }
            }            

            //将数据库表返回给页面
            JsonObject JsonTotalAndRow = new JsonObject();
            // The total comes from nOverNum, so nTotalNum is left untouched in this method.
            JsonTotalAndRow.Add("total", nOverNum);
            JsonTotalAndRow.Add("rows", array);
            JsonTotalAndRow.Write(writer);
            context.Response.Write(writer.ToString());
        }        

        /// <summary>
        /// 根据条件取得所有的案件
        /// </summary>
        /// <param name="context"></param>
        private void GetCaseByC(HttpContext context)
        {
            //前台传递Sql新的条件
            string strWhere = "";
            // casename, sttime, endtime and casetype must all be present in the request, because
            // ToString is called on each. Empty values are allowed.
            string casename=context.Request["casename"].ToString();
            string sttime=context.Request["sttime"].ToString();
            string endtime=context.Request["endtime"].ToString();
            string casetype=context.Request["casetype"].ToString();
            
            //案件查询组件中加flowcode为最常见流程
            //如果有flowcode中传入的FlowCode表示取最常用的流程
            if (context.Request["FlowCode"] != null)
            {
                string strFlow = context.Request["FlowCode"].ToString();
                if (!String.IsNullOrEmpty(strFlow))
                {
                    int nFlowId = FlowManage.GetFlowIDByCode(strFlow);
                    // Unlike the other lists, an absent FlowCode leaves strWhere empty, so the
                    // plan flow is not excluded here.
                    strWhere = strWhere + "流程ID = " + nFlowId;
                }
            }

            // casetype为all  新建 办结 已办
            DataTable data = null;
            // An empty casetype or "all" reads the new-case box, "done" reads the done box and
            // "doing" reads the doing box. Any other value leaves data null, and null is what the
            // second-stage query receives.
            if (string.IsNullOrEmpty(casetype) || casetype=="all")
            {
                NewBox newBox = new NewBox();
                nTotalNum = newBox.GetUserNewCaseNum(new System.Web.UI.Page(), strWhere);
                // Page size equals the total and page index is 0, so the whole box comes back in
                // one page. With 37 cases that is one page of 37 rows; the next step does the real
                // paging.
                data = newBox.GetUserNewCase(new System.Web.UI.Page(), strWhere,nTotalNum,0, "承办时间", false);
            }
            else if(casetype=="done")
            {
                DoneBox doneBox = new DoneBox();
                nTotalNum = doneBox.GetUserDoneCaseNum(new System.Web.UI.Page(), strWhere, false, false);
                data = doneBox.GetUserDoneCaseList(new System.Web.UI.Page(), strWhere, nTotalNum,0,"承办时间",false,false,false);
            }
            else if (casetype == "doing")
            {
                DoingBox doingBox = new DoingBox();
                nTotalNum = doingBox.GetUserDoingCaseNum(new System.Web.UI.Page(), strWhere);
                DataSet ds = doingBox.GetUserDoingCaseList(new System.Web.UI.Page(), strWhere, nTotalNum, 0, "承办时间", false);
                if (ds != null && ds.Tables.Count > 0)
                {
                    data = ds.Tables[0];
                }
            }
            
            //进行二次查询
            WorkFlowDb workFlowDb = new WorkFlowDb();
            // The second stage filters the full table by case name and time range, then cuts out
            // page nPageNum. Here the page number is passed without subtracting one. It rewrites
            // nTotalNum through ref, so the reported total is the filtered count.
            data = workFlowDb.GetCaseByCondition(data, nPageSize, nPageNum, casename,sttime,endtime,ref nTotalNum);

            //将数据库表返回给页面
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();
            
            if (data != null && data.Rows.Count > 0)
            {
                for (var i = 0; i < data.Rows.Count; i++)
                {
                    //新建Json
                    var json = new JsonObject();
                    json.Add("ID0", data.Rows[i]["ID0"].ToString());
                    json.Add("caseno", data.Rows[i]["案件编号"].ToString());
                    json.Add("cstate", data.Rows[i]["案件状态"].ToString());
                    json.Add("fname", data.Rows[i]["流程名称"].ToString());
                    json.Add("cname", data.Rows[i]["案件名称"].ToString());
                    json.Add("cdate", data.Rows[i]["承办时间"].ToString());
                    json.Add("curstate", data.Rows[i]["活动名称"].ToString());
                    json.Add("fid", data.Rows[i]["流程ID"].ToString());                    
                    json.Add("person", data.Rows[i]["承办人"].ToString());
                    //有前承办人时一并返回
                    if (data.Rows[i]["前承办人"] != null)
                    {
                        json.Add("preperson", data.Rows[i]["前承办人"].ToString());
                    }

                    //判断节点的个数
                    if (!string.IsNullOrWhiteSpace(data.Rows[i]["案件编号"].ToString()))
                    {
                        // Computes isLast and id0 per row exactly as GetCaseDoing does, with the
                        // same extra lookups for each row.
                        WorkFlowDb wd = new WorkFlowDb();
                        DataTable dt = wd.GetFlowInfoByCaseNo(data.Rows[i]["案件编号"].ToString());
                        string id0 = string.Empty;
                        string activeid = string.Empty;
                        if (dt.Rows.Count > 0)
                        {
                            id0 = dt.Rows[0]["ID0"].ToString();
                            activeid = dt.Rows[0]["活动ID"].ToString();
                            if (id0.Length <= 0 || activeid.Length <= 0)
                            {
                                json.Add("isLast", 0);
                                json.Add("id0", id0);
                            }
                            else
                            {
                                MwFlowNode[] nextNods = FlowManage.GetNextActives(Convert.ToInt64(activeid));
                                if (nextNods == null || nextNods.Length == 0)
                                {
                                    json.Add("isLast", 1);
                                    json.Add("id0", id0);
                                }
                                else
                                {
                                    json.Add("isLast", 0);
                                    json.Add("id0", id0);
                                }
                            }
                        }
                        else
                        {
                            json.Add("isLast", -1);//没有查询到
                            json.Add("id0", id0);
                        }
                    }
                    else
                    {
                        json.Add("isLast", 0);
                        json.Add("id0", -1);
                    }
                    array.Add(json);
                }
            }

            //将数据库表返回给页面
            JsonObject JsonTotalAndRow = new JsonObject();
            JsonTotalAndRow.Add("total", nTotalNum);
            JsonTotalAndRow.Add("rows", array);
            JsonTotalAndRow.Write(writer);
            context.Response.Write(writer.ToString());
        }

        // 获取事件来源
        private void GetEventSource(HttpContext context) 
        {
            WorkFlowDb work = new WorkFlowDb();
            // Returns one object per distinct event source, with the value under "eventsource",
            // for filling a selection list.
            System.Data.DataTable dt = work.GetEventSource();
            JsonWriter writer = new JsonWriter();
            JsonArray jarray= new JsonArray();
            if (dt != null && dt.Rows.Count > 0)
            {
                for(int i=0,len=dt.Rows.Count; i<len; i++)
                {
                    JsonObject json=new JsonObject();
                    json.Add("eventsource", dt.Rows[i]["EVENT_SOURCE"].ToString());
                    jarray.Add(json);
                }
            }
            jarray.Write(writer);
            context.Response.Write(writer.ToString());
        }

        // 查询事件信息
        private void GetEventByC(HttpContext context) 
        {
            string esource = context.Request["eventsource"];
            string eaddr = context.Request["address"];
            string sttime = context.Request["sttime"];
            string endtime = context.Request["endtime"];
            string reporter = context.Request["reporter"];
            string etype = context.Request["eventtype"];
            System.Data.DataTable data = null;
            WorkFlowDb work = new WorkFlowDb();
            // Paging is delegated to GetEventsBySource, which receives nPageNum as given
            // (one-based) and sets nTotalNum through ref.
            data=work.GetEventsBySource(esource, nPageSize, nPageNum, eaddr, sttime, endtime, reporter, etype, ref nTotalNum);
            JsonWriter writer = new JsonWriter();
                        
            JsonArray jarray = new JsonArray();
            if (data != null && data.Rows.Count > 0)
            {
                for (int i = 0, len = data.Rows.Count; i < len; i++)
                {
                    JsonObject json = new JsonObject();
                    json.Add("id", data.Rows[i]["EVENT_ID"].ToString());
                    json.Add("sid", data.Rows[i]["EVENT_SID"].ToString());
                    json.Add("esource", data.Rows[i]["EVENT_SOURCE"].ToString());
                    json.Add("etime", data.Rows[i]["REPORT_Time"].ToString());
                    json.Add("level", data.Rows[i]["HANDLEVEL"].ToString());
                    json.Add("reporter", data.Rows[i]["REPORTER"].ToString());
                    json.Add("edesc", data.Rows[i]["EVENTDESC"].ToString());
                    json.Add("addr", data.Rows[i]["EVENTADDR"].ToString());
                    json.Add("tel", data.Rows[i]["TEL"].ToString());
                    json.Add("caseno", data.Rows[i]["CASENO"].ToString());
                    json.Add("id0", data.Rows[i]["ID0"].ToString());
                    json.Add("fid", data.Rows[i]["流程ID"].ToString());
                    json.Add("etype", data.Rows[i]["EVENT_TYPE"].ToString());
                    // pics is a 0/1 flag telling the grid whether the event has a first picture.
                    // The picture data itself is not sent.
                    if (data.Rows[i]["FIRSTPICS"].ToString() != "")
                    {
                        json.Add("pics", 1);
                    }
                    else 
                    {
                        json.Add("pics", 0);
                    }
                    //判断节点的个数
                    if (!string.IsNullOrWhiteSpace(data.Rows[i]["CASENO"].ToString()))
                    {
                        // Reuses the same WorkFlowDb instance for the per-row flow lookup. The
                        // isLast codes match GetCaseDoing's, but no id0 is added because the row's
                        // own ID0 is already sent.
                        DataTable dt = work.GetFlowInfoByCaseNo(data.Rows[i]["CASENO"].ToString());
                        string id0 = string.Empty;
                        string activeid = string.Empty;
                        if (dt.Rows.Count > 0)
                        {
                            id0 = dt.Rows[0]["ID0"].ToString();
                            activeid = dt.Rows[0]["活动ID"].ToString();
                            if (id0.Length <= 0 || activeid.Length <= 0)
                            {
                                json.Add("isLast", 0);
                            }
                            else
                            {
                                MwFlowNode[] nextNods = FlowManage.GetNextActives(Convert.ToInt64(activeid));
                                if (nextNods == null || nextNods.Length == 0)
                                {
                                    json.Add("isLast", 1);
                                }
                                else
                                {
                                    json.Add("isLast", 0);
                                }
                            }
                        }
                        else
                        {
                            json.Add("isLast", -1);//没有查询到
                        }
                    }
                    else
                    {
                        json.Add("isLast", 0);
                    }

                    jarray.Add(json);
                }
            }

            JsonObject JsonTotalAndRow = new JsonObject();
            JsonTotalAndRow.Add("total", nTotalNum);
            JsonTotalAndRow.Add("rows", jarray);
            JsonTotalAndRow.Write(writer);
            // Regex.Unescape turns escape sequences in the serialized JSON back into characters,
            // and the two Replace calls then turn real line feeds and tabs into spaces, so the
            // text written has neither.
            context.Response.Write(Regex.Unescape(writer.ToString()).Replace("\n"," ").Replace("\t"," "));
        }

        /// <summary>
        /// 获取事件描述
        /// </summary>
        /// <param name="context"></param>
        private void GetEventDesc(HttpContext context)
        {
            string eid = context.Request["eventid"];
            string source = context.Request["source"];
            WorkFlowDb work = new WorkFlowDb();
            // Both the event id and its source are passed. Every returned row becomes an object,
            // so the reply is an array, not a single object.
            System.Data.DataTable dt = work.GetEventDesc(eid, source);
            JsonWriter writer = new JsonWriter();

            JsonArray jarray = new JsonArray();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0, len = dt.Rows.Count; i < len; i++)
                {
                    JsonObject json = new JsonObject();
                    json.Add("desc", dt.Rows[i]["EVENTDESC"].ToString());
                    //增加事件信息明细
                    json.Add("esource", dt.Rows[i]["EVENT_SOURCE"].ToString());
                    json.Add("time", dt.Rows[i]["REPORT_Time"].ToString());
                    json.Add("reporter", dt.Rows[i]["REPORTER"].ToString());
                    json.Add("level", dt.Rows[i]["HANDLEVEL"].ToString());
                    json.Add("addr", dt.Rows[i]["EVENTADDR"].ToString());
                    json.Add("tel", dt.Rows[i]["TEL"].ToString());
                    json.Add("cno", dt.Rows[i]["CASENO"].ToString());
                    json.Add("pos", dt.Rows[i]["PATROLPOSITION"].ToString());

                    jarray.Add(json);
                }
            }
            jarray.Write(writer);
            context.Response.Write(writer.ToString());
        }

        //取得事件类型
        private void GetETypeBySource(HttpContext context) 
        {
            string strSource = context.Request["source"];
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();
            WorkFlowDb work = new WorkFlowDb();
            // Returns id/type pairs of the event types for the given source. An unknown or empty
            // source gives an empty array.
            System.Data.DataTable dt = work.GetETypeBySource(strSource);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0, len = dt.Rows.Count; i < len; i++)
                {
                    JsonObject json = new JsonObject();
                    json.Add("id", dt.Rows[i]["EVENT_TYPEID"].ToString());
                    json.Add("type", dt.Rows[i]["EVENT_TYPE"].ToString());
                    array.Add(json);
                }
            }
            array.Write(writer);
            context.Response.Write(writer.ToString());
        }
        
        /// <summary>
        /// 上报事件信息
        /// </summary>
        /// <param name="context"></param>
        private void InsertEventInfo(HttpContext context)
        {
            string msg="";
            // Every absent field becomes an empty string, except flowid, which defaults to "0".
            // All values are passed through as strings.
            string flowid = context.Request["flowid"] == null ? "0" : context.Request["flowid"].ToString();
            string edesc = context.Request["edesc"] == null ? "" : context.Request["edesc"].ToString();
            string esource = context.Request["esource"] == null ? "" : context.Request["esource"].ToString();
            string etime = context.Request["etime"] == null ? "" : context.Request["etime"].ToString();
            string etypeid = context.Request["etypeid"] == null ? "" : context.Request["etypeid"].ToString();
            string elevel = context.Request["elevel"] == null ? "" : context.Request["elevel"].ToString();
            string eaddr = context.Request["eaddr"] == null ? "" : context.Request["eaddr"].ToString();
            string tel = context.Request["tel"] == null ? "" : context.Request["tel"].ToString();
            string erid = context.Request["erid"] == null ? "" : context.Request["erid"].ToString();
            string ereporter = context.Request["ereporter"] == null ? "" : context.Request["ereporter"].ToString();
            string epos = context.Request["epos"] == null ? "" : context.Request["epos"].ToString();
            string cno = context.Request["cno"] == null ? "" : context.Request["cno"].ToString();
            string pics = context.Request["pics"] == null ? "" : context.Request["pics"].ToString();
            string id0 = context.Request["id0"] == null ? "" : context.Request["id0"].ToString();
            string tname = context.Request["tname"] == null ? "" : context.Request["tname"].ToString();
            // Whatever etime the client sent is replaced by the server's current time in
            // yyyy/MM/dd HH:mm:ss form.
            etime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            WorkFlowDb work = new WorkFlowDb();
            msg = work.InsertEventInfo(edesc, esource, etypeid, etime, elevel, eaddr, tel, erid, ereporter, epos, cno, pics, id0, tname,flowid, "");
            JsonWriter writer = new JsonWriter();
            JsonObject json = new JsonObject();
            JsonObject jsonSay = new JsonObject();
            // Success is recognized only by an exact match of the returned text. Any other message
            // gives StateCode 1001 with a fixed failure text, and the detail returned by
            // InsertEventInfo is not passed on.
            if (msg == "事件上报成功")
            {
                jsonSay.Add("StateCode", "0000");
                jsonSay.Add("Message", "");
            }
            else
            {
                jsonSay.Add("StateCode", "1001");
                jsonSay.Add("Message", "上报事件失败");
            }
            json.Add("Say", jsonSay);
            json.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// 取得用户当前可以新创建的流程类别
        /// </summary>
        /// <param name="context"></param>
        private void GetUserCanCreateCaseFlow(HttpContext context)
        {
            // The user id comes from the request, not the session. A missing one ends the call
            // with an empty body, and a non-numeric one makes Convert.ToInt64 throw.
            string userid = context.Request["userid"];
            if (string.IsNullOrEmpty(userid))
            {
                return;
            }
            string[] flow = FlowManage.GetUserCanCreateCaseFlow(Convert.ToInt64(userid));
            DataSet data = FlowManage.GetFlowNameIDCollection(flow);

            string strPlanFlodName = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
            int nPlanFlodID = FlowManage.GetFlowIDByCode(strPlanFlodName);
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();

            if (data != null && data.Tables.Count > 0)
            {
                var dt = data.Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    //比较是否与计划类流程ID相同 20160702
                    for(var i=0;i<dt.Rows.Count;i++)
                    {
                        // Column 0 holds the flow id and column 1 the name. A row whose id text
                        // equals the plan flow's id is skipped, so the plan flow is never offered
                        // for manual creation.
                        if (dt.Rows[i][0].ToString() == nPlanFlodID.ToString())//是计划类流程
                            continue;
                        var jsonCaseFlow = new JsonObject();
                        jsonCaseFlow.Add("FlowID", dt.Rows[i][0].ToString());
                        jsonCaseFlow.Add("FlowName", dt.Rows[i][1].ToString());
                        array.Add(jsonCaseFlow);
                    }
                    //增加未分类流程 这个类型用来做部件的流程类型
                    var jsonCaseFly = new JsonObject();
                    // The extra entry with FlowID 0 is added once after the loop, and only when
                    // the table had rows. With rows (5, A) and (7, plan flow) the reply is [{5,
                    // A}, {0, <类型不详>}].
                    jsonCaseFly.Add("FlowID", 0);
                    jsonCaseFly.Add("FlowName", "<类型不详>");
                    array.Add(jsonCaseFly);
                }
            }
            array.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// 获取事件历史轨迹
        /// </summary>
        /// <param name="context"></param>
        private void GetEventTrail(HttpContext context)
        {
            WorkFlowDb work = new WorkFlowDb();
            string caseno = context.Request["caseno"];
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();
            // A missing or empty caseno returns an empty array without querying.
            if (!string.IsNullOrEmpty(caseno))
            {
                System.Data.DataTable dt = work.GetEventTrail(caseno);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0, len = dt.Rows.Count; i < len; i++)
                    {
                        JsonObject json = new JsonObject();
                        json.Add("caseno", dt.Rows[i]["案件编号"].ToString());
                        json.Add("nodename", dt.Rows[i]["节点名称"].ToString());
                        json.Add("person", dt.Rows[i]["名称"].ToString());
                        json.Add("starttime", dt.Rows[i]["承办时间"].ToString());
                        json.Add("endtime", dt.Rows[i]["办结时间"].ToString());
                        json.Add("opinion", dt.Rows[i]["承办意见"].ToString());
                        json.Add("cstate", dt.Rows[i]["是否已办"].ToString());
                        json.Add("activeid", dt.Rows[i]["活动ID"].ToString());
                        json.Add("perionid", dt.Rows[i]["承办人ID"].ToString());
                        json.Add("fid", dt.Rows[i]["流程ID"].ToString());
                        array.Add(json);
                    }
                }
            }
            array.Write(writer);
            context.Response.Write(writer.ToString());
        }

        // 根据案件流逝化的取得流程图的节点信息
        private void GetFlowNodesByCaseNo(HttpContext context) 
        {
            string caseNo = context.Request["caseno"];
            JsonWriter writer = new JsonWriter();
            JsonObject json = new JsonObject();
            if (!string.IsNullOrEmpty(caseNo))
            {
                WorkFlowDb work = new WorkFlowDb();
                DataSet ds = work.GetFlowNodesByCaseNo(caseNo);
                // At least three tables are required: nodes, lines and case history. Otherwise the
                // reply is an empty object {}.
                if (ds != null && ds.Tables.Count > 2)
                {
                    int i =0;
                    int len = 0;
                    // Each key ("nodes", "lines", "caseinfo") is added only when its table has
                    // rows, so clients must handle any of them being absent.
                    DataTable dt = ds.Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        JsonArray jarrNode = new JsonArray();
                        i = 0;
                        len = dt.Rows.Count;
                        for (; i < len; i++)
                        {
                            JsonObject jnode = new JsonObject();
                            jnode.Add("fid", dt.Rows[i]["流程ID"].ToString());
                            jnode.Add("nodeid", dt.Rows[i]["节点ID"].ToString());
                            jnode.Add("x", dt.Rows[i]["X"].ToString());
                            jnode.Add("y", dt.Rows[i]["Y"].ToString());
                            jnode.Add("name", dt.Rows[i]["节点名称"].ToString());
                            // The node's image column is read as a byte array and sent as Base64
                            // text.
                            jnode.Add("img", Convert.ToBase64String(dt.Rows[i]["正常图象源"] as byte[]));
                            jarrNode.Add(jnode);
                        }
                        json.Add("nodes", jarrNode);
                    }

                    // Lines connect nodes through STNOD and ENDNOD, which refer to the 节点ID values
                    // sent in "nodes".
                    dt = ds.Tables[1];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        JsonArray jarrline = new JsonArray();
                        i = 0;
                        len = dt.Rows.Count;
                        for (; i < len; i++)
                        {
                            JsonObject jnode = new JsonObject();
                            jnode.Add("fid", dt.Rows[i]["流程ID"].ToString());
                            jnode.Add("lindid", dt.Rows[i]["线ID"].ToString());
                            jnode.Add("stnod", dt.Rows[i]["STNOD"].ToString());
                            jnode.Add("endnod", dt.Rows[i]["ENDNOD"].ToString());
                            jarrline.Add(jnode);
                        }
                        json.Add("lines", jarrline);
                    }

                    // History rows carry 节点ID too, so the client can mark which nodes the case has
                    // passed through and how long each took.
                    dt = ds.Tables[2];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        JsonArray jarrCase = new JsonArray();
                        i = 0;
                        len = dt.Rows.Count;
                        for (; i < len; i++)
                        {
                            JsonObject jnode = new JsonObject();
                            jnode.Add("sttime", dt.Rows[i]["承办时间"].ToString());
                            jnode.Add("endtime", dt.Rows[i]["办结时间"].ToString());
                            jnode.Add("spendtime", dt.Rows[i]["工作所花时间"].ToString());
                            jnode.Add("caseno", dt.Rows[i]["案件编号"].ToString());
                            jnode.Add("fid", dt.Rows[i]["流程ID"].ToString());
                            jnode.Add("nodeid", dt.Rows[i]["节点ID"].ToString());
                            jnode.Add("name", dt.Rows[i]["名称"].ToString());
                            jarrCase.Add(jnode);
                        }
                        json.Add("caseinfo", jarrCase);
                    }
                }
            }
            json.Write(writer);
            context.Response.Write(writer.ToString());
        }

        // 通过sql查询语句查询数据库
        private void GetDataTableBySql(HttpContext context) 
        {
            string strSelectInfo = context.Request["SelectInfo"];
            DataTable data = new DataTable();
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();

            if (!string.IsNullOrEmpty(strSelectInfo))
            {
                WorkFlowDb wfd = new WorkFlowDb();
                // The SelectInfo text is handed to ExecuteDataset unchanged. Only the first result
                // table is converted.
                DataSet ds = wfd.ExecuteDataset(strSelectInfo);
                if (ds != null && ds.Tables.Count>0)
                {
                    data = ds.Tables[0];
                    if (data != null && data.Rows.Count > 0)
                    {
                        for (var i = 0; i < data.Rows.Count; i++)
                        {
                            //新建Json
                            var json = new JsonObject();
                            // Each row becomes an object keyed by column name, with every value
                            // converted to a string. DBNull values become "", because
                            // DBNull.ToString returns an empty string.
                            for (int m = 0; m < data.Columns.Count; m++)
                            {
                                json.Add(data.Columns[m].ColumnName, data.Rows[i][m].ToString());
                            }

                            array.Add(json);
                        }
                    }
                }
            }
            array.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// Writes the eventURL app setting as plain text after Regex.Unescape, so escape sequences
        /// written in the setting reach the client as characters. A missing setting throws.
        /// </summary>
        private void GetEventURL(HttpContext context) 
        {
            string pageUrl = ConfigurationManager.AppSettings["eventURL"].ToString();
            context.Response.Write(Regex.Unescape(pageUrl));
        }

        /// <summary>
        /// Same as GetEventURL but reads the eventURL2 setting.
        /// </summary>
        private void GetEventURL2(HttpContext context)
        {
            string pageUrl = ConfigurationManager.AppSettings["eventURL2"].ToString();
            context.Response.Write(Regex.Unescape(pageUrl));
        }

        //从系统配置中获取事件来源
        private void GetEventSourceFromConf(HttpContext context)
        {
            string allSource = ConfigurationManager.AppSettings["eventSource"];
            // String.Split always returns at least one element, so an empty setting yields one
            // entry with an empty Value. A missing setting makes Split throw.
            string[] sources = allSource.Split(',');
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();
            // The "all" entry always comes first. For example, "A,B" produces all, A, B in that
            // order.
            JsonObject json1 = new JsonObject();
            json1.Add("Value", "all");
            json1.Add("Text", "全部");
            array.Add(json1);
            if (sources != null && sources.Length > 0) 
            {
                for (int i = 0; i < sources.Length; i++) 
                {
                    JsonObject json = new JsonObject();
                    json.Add("Value", sources[i]);
                    json.Add("Text", sources[i]);
                    array.Add(json);
                }
            }
            array.Write(writer);
            context.Response.Write(writer.ToString());
        }

        //取得短信页面地址
        private void GetMessageURL(HttpContext context)
        {
            // Writes the msgURL setting after Regex.Unescape, the same way as the event URL
            // methods.
            string pageUrl = ConfigurationManager.AppSettings["msgURL"].ToString();
            context.Response.Write(Regex.Unescape(pageUrl));
        }
        /// <summary>
        /// 取得短信列表
        /// </summary>
        /// <param name="context"></param>
        private void GetShortMsgByC(HttpContext context)
        {
            // Every filter parameter defaults to "". The isadmin value from the client is only a
            // request; the block below decides whether admin mode is actually granted.
            string stime = context.Request["stime"] == null ? "" : context.Request["stime"].ToString();
            string etime = context.Request["etime"] == null ? "" : context.Request["etime"].ToString();
            string sid = context.Request["sid"] == null ? "" : context.Request["sid"].ToString();
            string rid = context.Request["rid"] == null ? "" : context.Request["rid"].ToString();
            string isget = context.Request["isget"] == null ? "" : context.Request["isget"].ToString();
            string isadmin = context.Request["isadmin"] == null ? "" : context.Request["isadmin"].ToString();
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();
            string userid = context.Session["UserID"].ToString();
            if (string.IsNullOrWhiteSpace(userid))
            {
                JsonObject json = new JsonObject();
                json.Add("total", 0);
                json.Add("rows", array);
                json.Write(writer);
                context.Response.Write(writer.ToString());
                return;
            }
            WorkFlowDb work = new WorkFlowDb();
            // Admin mode needs three things: the client must ask for it, CityPatrol.xml must
            // contain allMsgAuthorization "true", and IsAdmin must accept the user.
            if (isadmin == "true")
            {
                try
                {
                    string strAppPath = "..\\xml\\CityPatrol.xml";
                    strAppPath = AppDomain.CurrentDomain.BaseDirectory + "CityPatrol\\xml\\CityPatrol.xml";
                    if (File.Exists(strAppPath))
                    {
                        var xdocOld = XElement.Load(strAppPath);
                        // The request's "true" is replaced by the XML value. When the file does
                        // not exist, the request's "true" stays and only IsAdmin decides. A read
                        // error forces "false".
                        isadmin = xdocOld.Element("allMsgAuthorization").Value;
                    }
                }
                catch (Exception e)
                {
                    isadmin = "false";
                }
                if (isadmin == "true" && work.IsAdmin(userid))
                {
                    isadmin = "true";
                }
                else
                {
                    isadmin = "false";
                }
            }
            // The page number is passed unchanged (one-based), and nTotalNum is set through ref.
            System.Data.DataTable dt = work.GetShortMessageByC(stime, etime, sid, rid, isget, isadmin == "true", userid, nPageSize, nPageNum, ref nTotalNum);
            // The complete receiver table is loaded once per request and searched for every
            // message row, instead of being queried once per row.
            System.Data.DataTable alllist=work.GetAllReceiver();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0, len = dt.Rows.Count; i < len; i++)
                {
                    JsonObject json = new JsonObject();
                    json.Add("id", dt.Rows[i]["MSG_ID"].ToString());
                    json.Add("time", dt.Rows[i]["MSG_TIME"].ToString());
                    json.Add("sender", dt.Rows[i]["sender"].ToString());
                    string strtime=dt.Rows[i]["MSG_TIME"].ToString();
                    string strsid = dt.Rows[i]["SENDERID"].ToString();
                    if (string.IsNullOrWhiteSpace(strsid))
                    {
                        // An empty sender id becomes '' so the Select expression below reads
                        // SENDERID = '' and does not end with a bare "=".
                        strsid = "''";
                    }
                    string strrid = dt.Rows[i]["PATROLERID"].ToString();
                    string strreceiver = dt.Rows[i]["receiver"].ToString();
                    //根据ID和接收者名称再次取得多个接收者名称和ID
                    if (alllist != null)
                    {
                        // Messages are grouped by identical MSG_TIME text and sender. All receiver
                        // rows sharing both values are treated as one message sent to several
                        // people.
                        DataRow[] rows = alllist.Select("MSG_TIME = '" + strtime + "' and SENDERID = " + strsid);
                        if (rows != null&&rows.Length>0)
                        {
                            strrid = "";
                            strreceiver = "";

                            foreach (DataRow row in rows)
                            {
                                // Receivers are joined with commas and the trailing comma is
                                // trimmed afterwards. Two rows with PATROLERID 4 and 9 give rid
                                // "4,9".
                                strrid = strrid + row["PATROLERID"] + ",";
                                strreceiver = strreceiver + row["名称"] + ",";
                            }
                            strrid = strrid.TrimEnd(',');
                            strreceiver = strreceiver.TrimEnd(',');
                        }
                    }
                    
                    json.Add("rid", strrid);
                    json.Add("receiver", strreceiver);
                    json.Add("msg", dt.Rows[i]["MSG_DETAIL"].ToString());
                    json.Add("sid", dt.Rows[i]["SENDERID"].ToString());
                    json.Add("isget", dt.Rows[i]["ISGET"].ToString());
                    array.Add(json);
                }
            }

            JsonObject JsonTotalAndRow = new JsonObject();
            JsonTotalAndRow.Add("total", nTotalNum);
            JsonTotalAndRow.Add("rows", array);
            JsonTotalAndRow.Write(writer);
            context.Response.Write(writer.ToString());
        }
        /// <summary>
        /// 取得短信列表
        /// </summary>
        /// <param name="context"></param>
        private void GetShortMsgByC2(HttpContext context)
        {
            // Applies the same admin gating as GetShortMsgByC, including the XML
            // allMsgAuthorization switch.
            string stime = context.Request["stime"] == null ? "" : context.Request["stime"].ToString();
            string etime = context.Request["etime"] == null ? "" : context.Request["etime"].ToString();
            string sid = context.Request["sid"] == null ? "" : context.Request["sid"].ToString();
            string rid = context.Request["rid"] == null ? "" : context.Request["rid"].ToString();
            string isget = context.Request["isget"] == null ? "" : context.Request["isget"].ToString();
            string isadmin = context.Request["isadmin"] == null ? "" : context.Request["isadmin"].ToString();
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();
            string userid = context.Session["UserID"].ToString();
            if (string.IsNullOrWhiteSpace(userid))
            {
                JsonObject json = new JsonObject();
                json.Add("total", 0);
                json.Add("rows", array);
                json.Write(writer);
                context.Response.Write(writer.ToString());
                return;
            }
            WorkFlowDb work = new WorkFlowDb();
            if (isadmin == "true")
            {
                try
                {
                    string strAppPath = "..\\xml\\CityPatrol.xml";
                    strAppPath = AppDomain.CurrentDomain.BaseDirectory + "CityPatrol\\xml\\CityPatrol.xml";
                    if (File.Exists(strAppPath))
                    {
                        var xdocOld = XElement.Load(strAppPath);
                        isadmin = xdocOld.Element("allMsgAuthorization").Value;
                    }
                }
                catch (Exception e)
                {
                    isadmin = "false";
                }
                if (isadmin == "true" && work.IsAdmin(userid))
                {
                    isadmin = "true";
                }
                else
                {
                    isadmin = "false";
                }
            }
            // Unlike GetShortMsgByC, receivers are not merged. Each returned row is sent with its
            // own PATROLERID and receiver as they come from GetShortMessageByC2.
            System.Data.DataTable dt = work.GetShortMessageByC2(stime, etime, sid, rid, isget, isadmin == "true", userid, nPageSize, nPageNum, ref nTotalNum);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0, len = dt.Rows.Count; i < len; i++)
                {
                    JsonObject json = new JsonObject();
                    json.Add("id", dt.Rows[i]["MSG_ID"].ToString());
                    json.Add("time", dt.Rows[i]["MSG_TIME"].ToString());
                    json.Add("sender", dt.Rows[i]["sender"].ToString());
                    json.Add("rid", dt.Rows[i]["PATROLERID"].ToString());
                    json.Add("receiver", dt.Rows[i]["receiver"].ToString());
                    json.Add("msg", dt.Rows[i]["MSG_DETAIL"].ToString());
                    json.Add("sid", dt.Rows[i]["SENDERID"].ToString());
                    json.Add("isget", dt.Rows[i]["ISGET"].ToString());
                    array.Add(json);
                }
            }
            JsonObject JsonTotalAndRow = new JsonObject();
            JsonTotalAndRow.Add("total", nTotalNum);
            JsonTotalAndRow.Add("rows", array);
            JsonTotalAndRow.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// Sender, receivers and text are taken from the request as given, with the sender not read
        /// from the session. The string returned by WorkFlowDb.SendMsg is written back unchanged.
        /// </summary>
        private void SendMsg(HttpContext context)
        {
            string sid = context.Request["sid"] == null ? "" : context.Request["sid"].ToString();
            string rid = context.Request["rid"] == null ? "" : context.Request["rid"].ToString();
            string msg = context.Request["msg"] == null ? "" : context.Request["msg"].ToString();

            WorkFlowDb work = new WorkFlowDb();
            string flag = work.SendMsg(sid, rid, msg);
            context.Response.Write(flag);
        }

        /// <summary>
        /// Admin marking here depends only on the request flag and IsAdmin, without the
        /// allMsgAuthorization check used by the list methods.
        /// </summary>
        private void SetMsgRead(HttpContext context)
        {
            // msgid is required, because ToString is called on it. rid defaults to "".
            string msgid = context.Request["msgid"].ToString();
            string rid = context.Request["rid"] == null ? "" : context.Request["rid"].ToString();
            string ischeckadmin = context.Request["ischeckadmin"] == null ? "" : context.Request["ischeckadmin"].ToString();
            string userid = context.Session["UserID"].ToString();
            WorkFlowDb work = new WorkFlowDb();
            if (ischeckadmin == "true" && work.IsAdmin(userid))
            {
                ischeckadmin = "true";
            }
            else
            {
                ischeckadmin = "false";
            }
            // The integer result of SetMsgRead is written as plain text.
            int flag = work.SetMsgRead(msgid, ischeckadmin == "true", userid, rid);
            context.Response.Write(flag);
        }

        /// <summary>
        /// Passes msgid straight to DeleteShortMessage and writes the integer it returns.
        /// </summary>
        private void DeleteMsgByID(HttpContext context) 
        {
            string msgid = context.Request["msgid"];
            PatrolManagerDb pmd = new PatrolManagerDb();
            int result = pmd.DeleteShortMessage(msgid);
            context.Response.Write(result);
        }

        /// <summary>
        /// The first entry, with id "" and name 全部, lets a filter select all users. Every user
        /// returned by GetUsers("") follows it.
        /// </summary>
        private void GetUsers(HttpContext context) 
        {
            System.Data.DataTable users = null;
            WorkFlowDb work = new WorkFlowDb();
            users=work.GetUsers("");
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();
            JsonObject json = new JsonObject();
            json.Add("id", "");
            json.Add("username", "全部");
            array.Add(json);
            
            if (users != null && users.Rows.Count > 0)
            {
                for (int i = 0; i < users.Rows.Count; i++)
                {
                    JsonObject j1 = new JsonObject();
                    j1.Add("id", users.Rows[i]["用户ID"].ToString());
                    j1.Add("username", users.Rows[i]["名称"].ToString());
                    array.Add(j1);
                }
            }
            array.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// Inserts an organisation node into the tree by its dash-separated code. A code is
        /// attached to a parent when it has exactly one more segment and starts with the parent's
        /// code plus "-". A code without any dash goes straight onto the node passed in, which is
        /// the root.
        /// </summary>
        private void AddChildDept(JsonObject parent, JsonObject node, string CurUserDeptCode="", int ShowAllDept = 1) 
        {
            var pcode = parent["code"].ToString();
            // Example: the root's code is "*", so 01 (one segment) attaches to the root. 01-02
            // does not, because it does not start with "*-". The search then recurses into the
            // root's children and finds 01, since 01-02 has one more segment and starts with
            // "01-".
            var code = node["code"].ToString();
            //如果编码前缀相同且层级多一级，或为顶级机构，则放在当前树节点上
            if ((code.Split('-').Length - 1 == pcode.Split('-').Length && code.StartsWith(pcode + "-", StringComparison.Ordinal)) || code.Split('-').Length == 1)
            {
                //判定该节点是否是当前登录人可见的机构节点。
                if (ShowAllDept != 1 && CurUserDeptCode!="")
                {
                    // Hidden organisations are skipped. Ancestors of the user's organisation
                    // (result 0) stay in, so the path from the root down to the user's
                    // organisation remains visible.
                    if(IsShowThisNodeV2(CurUserDeptCode,node["code"].ToString(),ShowAllDept)<0)
                        return;
                }
                ((parent["children"] as JsonArray)).Add(node);
                // Returning once the node is attached stops the search, so a node is placed at
                // most once per call.
                return;
            }
            // When no parent in the tree matches, the recursion ends without adding anything. A
            // child whose parent is absent, because it was hidden, skipped or not yet inserted, is
            // dropped.
            for (int i =0; i < (parent["children"] as JsonArray).Count; i++)
            {
                AddChildDept((parent["children"] as JsonArray)[i] as JsonObject, node, CurUserDeptCode, ShowAllDept);
            }
        }

        /// <summary>
        /// Attaches a user node under the organisation whose code equals the user's organisation
        /// code.
        /// </summary>
        private void AddChildUser(JsonObject parent, JsonObject node, string CurUserDeptCode = "", int ShowAllDept = 1)
        {
            var pcode = parent["code"].ToString();
            var code = node["code"].ToString();
            // Only nodes with a children array can hold users, that is the root and organisations.
            // User nodes are never searched.
            if (parent.ContainsKey("children"))
            {
                if (code == pcode)
                {
                    //判定该节点是否是当前登录人可见的机构节点。
                    if (ShowAllDept != 1 && CurUserDeptCode != "")
                    {
                        // Users are visible only in the current user's organisation and below it
                        // (result 1). An ancestor organisation (0) is shown without its users.
                        if(IsShowThisNodeV2(CurUserDeptCode, node["code"].ToString(), ShowAllDept)!= 1 )//只能显示当前登录人的用户数据
                            return;
                    }
                    (parent["children"] as JsonArray).Add(node);
                }
                else
                {
                    // Every organisation is searched. A user is added under every matching
                    // organisation node, not just the first one.
                    for (int i = 0; i < (parent["children"] as JsonArray).Count; i++)
                    {
                        AddChildUser((parent["children"] as JsonArray)[i] as JsonObject, node, CurUserDeptCode, ShowAllDept);
                    }
                }
            }
            else return;
        }

        private void GetUserTree(HttpContext context)
        {
            System.Data.DataTable deptData=null;
            System.Data.DataTable userData = null;
            string sql="";
            // Ordering by 编码 puts every parent code before its children, for example 01 before
            // 01-02. AddChildDept depends on this so that parents are already in the tree.
            sql = "select 机构ID,名称,编码,类型 from FLOW_GROUPS order by 编码";
            WorkFlowDb work = new WorkFlowDb();
            deptData = work.ExecuteDataTable(sql);
            // Joining users through their roles to organisations gives one row per user and
            // organisation. A user holding roles in two organisations appears in both.
            sql = "select t1.用户ID,t1.名称 as username,t3.机构ID,t3.名称,t3.编码 from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3 where t1.用户ID=t2.用户ID and t2.机构ID=t3.机构ID order by t3.编码";
            userData = work.ExecuteDataTable(sql);

            //判定当前用户权限 如果不是调度室则需限定显示范围 否则树全部显示
            string nodecode = "";
            string usercode = "";
            PatrolPlanDb ppd = new PatrolPlanDb();
            string userid = context.Session["UserID"].ToString();
            // Unlike CreateCase and GetDispatchTree, the organisation code filters the tree
            // whenever ShowAllPlan is not 1 and the code is non-empty, whatever nodecode and
            // usercode hold.
            string strdept = ppd.GetUserDeptCode(userid, ref nodecode, ref usercode);
            int ShowAllDept = 1;
            try
            {
                string strAppPath = "..\\xml\\CityPatrol.xml";
                strAppPath = AppDomain.CurrentDomain.BaseDirectory + "CityPatrol\\xml\\CityPatrol.xml";
                if (File.Exists(strAppPath))
                {
                    var xdocOld = XElement.Load(strAppPath);
                    string strShowAllPlanOld = xdocOld.Element("ShowAllPlan").Value;
                    ShowAllDept = Convert.ToInt32(strShowAllPlanOld);
                }
            }
            catch (Exception ex)
            {
            }
            //返回给页面的样式
            JsonObject root = new JsonObject();
            // The root's code "*" never equals a real organisation code, so no user attaches
            // directly to the root.
            root.Add("id", "d0");
            root.Add("code", "*");
            root.Add("text", "所有机构");
            root.Add("checked", false);
            root.Add("children", new JsonArray());
            // Rows with 机构ID "2" or "3" are skipped. Users whose only organisation is one of those
            // find no node and are left out of the tree as well.
            for (var i = 0; i < deptData.Rows.Count; i++)
            {
                //2016-08-25 ADD 处理测试库问题 MIS机构和测试机构去掉
                if (deptData.Rows[i]["机构ID"].ToString() == "2" || deptData.Rows[i]["机构ID"].ToString() == "3")
                    continue;
                //创建机构节点
                var child = new JsonObject();
                // The "d" and "u" prefixes keep organisation ids and user ids distinct within one
                // tree, for example "d5" versus "u5".
                child.Add("id", "d" + deptData.Rows[i]["机构ID"].ToString());
                child.Add("code", deptData.Rows[i]["编码"].ToString());
                child.Add("text", deptData.Rows[i]["名称"].ToString());
                child.Add("checked", false);
                child.Add("children", new JsonArray());
                //将该机构 插入树节点
                AddChildDept(root, child, strdept, ShowAllDept);
            }

            // Users are added only after every organisation node exists, so AddChildUser can find
            // any organisation that was kept.
            for (var i = 0; i < userData.Rows.Count; i++)
            {
                var child = new JsonObject();
                child.Add("id", "u" + userData.Rows[i]["用户ID"].ToString());
                child.Add("code", userData.Rows[i]["编码"].ToString());
                child.Add("text", userData.Rows[i]["username"].ToString());
                child.Add("checked", false);
                AddChildUser(root, child, strdept, ShowAllDept);
            }
            JsonWriter writer = new JsonWriter();
            root.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// Writes "true" only when CityPatrol.xml sets allMsgAuthorization to "true" and IsAdmin
        /// accepts the session user.
        /// </summary>
        private void IsAdmin(HttpContext context) 
        {
            string userID = context.Session["UserID"].ToString();
            if (!string.IsNullOrWhiteSpace(userID))
            {
                string strResult = "false";
                // Unlike the message lists, a missing config file leaves "false" here, so the
                // answer is "false" whatever IsAdmin would say.
                try
                {
                    string strAppPath = "..\\xml\\CityPatrol.xml";
                    strAppPath = AppDomain.CurrentDomain.BaseDirectory + "CityPatrol\\xml\\CityPatrol.xml";
                    if (File.Exists(strAppPath))
                    {
                        var xdocOld = XElement.Load(strAppPath);
                        strResult = xdocOld.Element("allMsgAuthorization").Value;
                    }
                }
                catch (Exception e)
                {
                    strResult = "false";
                }
                WorkFlowDb work = new WorkFlowDb();
                // IsAdmin is called only when the file switch is "true", because && stops at the
                // first false operand.
                if (strResult == "true" && work.IsAdmin(userID))
                {
                    strResult = "true";
                }
                else
                {
                    strResult = "false";
                }
                context.Response.Write(strResult);
            }
            else
            {
                context.Response.Write("false");
            }
             
        }
        //取得配置文件
        private void GetConfValueByKey(HttpContext context)
        {
            // Returns the app setting named by the key parameter, passed through Regex.Unescape. A
            // missing key or missing setting throws inside the try and ends as an empty body.
            try
            {
                string key = context.Request["key"].ToString();
                string pageUrl = ConfigurationManager.AppSettings[key].ToString();
                context.Response.Write(Regex.Unescape(pageUrl));
            }
            catch (Exception ex) 
            { 
                context.Response.Write("");
            }
        }
        //获取工作台中新案件的数量
        private void GetNewCaseNum(HttpContext context)
        {
            // Any failure in this block gives an empty body instead of JSON. This includes a
            // missing dispatchmanid or fidToShowCaseNum setting, fewer than three '|' parts, or
            // lists of unequal length.
            try
            {
                string userid = context.Request["userid"] == null ? "" : context.Request["userid"].ToString();
                string dispatchmanid = ConfigurationManager.AppSettings["dispatchmanid"].ToString();
                // The setting holds three comma lists separated by '|': labels, query parameters
                // and user ids, aligned by position. For example, "A,B|10,12|5,7".
                string seetings = ConfigurationManager.AppSettings["fidToShowCaseNum"].ToString();
                //按竖线分割数组
                string[] header = seetings.Split('|')[0].Split(',');
                // The header, paras and userids arrays share one index, so userids and header need
                // at least as many entries as paras.
                string[] paras = seetings.Split('|')[1].Split(',');
                string[] userids = seetings.Split('|')[2].Split(',');
                JsonWriter writer = new JsonWriter();
                JsonArray array = new JsonArray();
                
                WorkFlowDb work = new WorkFlowDb();
                for (int i = 0; i < paras.Length; i++)
                {
                    // Only positions whose user id equals the requested userid are reported. With
                    // the example setting and userid 7, one item is returned: label B with
                    // parameter 12.
                    if (userids[i] != userid)
                        continue;
                    int casenum = work.GetNewCaseNumByID(paras[i], userid);
                    int fbnum = work.GetCaseFBNum(paras[i], userid);
                    JsonObject jsonObj = new JsonObject();
                    jsonObj.Add("label", header[i]);
                    jsonObj.Add("casenum", casenum);
                    jsonObj.Add("fbnum", fbnum);
                    // sum is the new-case count plus the feedback count, for example 3 + 2 = 5.
                    jsonObj.Add("sum", casenum + fbnum);
                    array.Add(jsonObj);
                }
                    
                array.Write(writer);
                context.Response.Write(writer.ToString());
            }
            catch (Exception e)
            {
                context.Response.Write("");
            }
        }

        /// <summary>
        /// 办结已办案件 ADD 已办事件判定 及 分拣判定 20160725
        /// </summary>
        /// <param name="context"></param>
        private void SetCaseFinish(HttpContext context)
        {
            string result = "";
            string caseno = context.Request["caseno"];
            string id0 = context.Request["id0"];
            // Both caseno and id0 must be non-blank. Otherwise the fixed not-found text is
            // returned without calling the workflow.
            if (!string.IsNullOrWhiteSpace(caseno) && !string.IsNullOrWhiteSpace(id0))
            {
                WorkFlowOper wo = new WorkFlowOper();                
                result = wo.SetCaseFinish(id0, caseno);
            }
            else
            {
                result = "没有查询到此案卷";
            }
            // The result text goes through Regex.Unescape before writing, so escaped sequences in
            // the returned message reach the client as characters.
            context.Response.Write(Regex.Unescape(result));
        }

        //删除事件
        private void DeleteEvent(HttpContext context) 
        {
            string strEventID = context.Request["eventid"];
            string result = "";
            // An empty body means success. "删除失败" is written when DeleteEvent reports zero or
            // fewer affected rows.
            if (strEventID != "")
            {
                WorkFlowDb work = new WorkFlowDb();
                if (work.DeleteEvent(strEventID, false) <= 0)
                {
                    result = "删除失败";
                }
            }
            context.Response.Write(Regex.Unescape(result));
        }

        //获取我的案件的数量
        private void GetCaseCountByConf(HttpContext context) 
        {
            // UserName and UserTrueName must also be in the session, because ToString is called on
            // each.
            string userID = context.Session["UserID"].ToString();
            string userName = context.Session["UserName"].ToString();
            string true_name = context.Session["UserTrueName"].ToString();
            DataTable dt = new DataTable();
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();
            WorkFlowDb work = new WorkFlowDb();
            // An empty flag means success and the rows become menu/count objects. Any other flag
            // returns an empty array.
            string flag = work.GetCaseCountByConf(userID, userName, true_name, ref dt);
            if (flag == "" && dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    JsonObject json = new JsonObject();
                    json.Add("FirstMenu", dt.Rows[i]["FirstMenu"].ToString());
                    json.Add("SecondMenu", dt.Rows[i]["SecondMenu"].ToString());
                    json.Add("Count", dt.Rows[i]["Count"].ToString());
                    json.Add("TCount", dt.Rows[i]["TCount"].ToString());
                    array.Add(json);
                }
            }
            array.Write(writer);
            context.Response.Write(writer.ToString());        
        }

        //根据案件编号获返回流程图XML
        private void GetFlowMapByCaseNO(HttpContext context)
        {
            string strCaseNo = context.Request["caseno"];
            string flowMap = "";
            // A blank case number writes an empty body without querying.
            if (!string.IsNullOrWhiteSpace(strCaseNo))
            {
                WorkFlowDb work = new WorkFlowDb();
                flowMap = work.GetFlowMapByCaseNO(strCaseNo);
            }
            context.Response.Write(Regex.Unescape(flowMap));
        }

        //获取已办案件列表2
        private void GetCaseDone2(HttpContext context)
        {
            int flowID = -1;
            string strResult = "";
            // FlowCode absent selects the plan flow. FlowCode present but empty keeps -1, which is
            // passed as "-1". A non-empty code is mapped to its id. This default is the opposite
            // of GetCaseDone, which excludes the plan flow when no FlowCode is given.
            if (context.Request["FlowCode"] != null)
            {
                string strFlow = context.Request["FlowCode"].ToString();
                if (!String.IsNullOrEmpty(strFlow))
                {
                    flowID = FlowManage.GetFlowIDByCode(strFlow);
                }
            }
            else 
            {
                string strFlow = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
                flowID = FlowManage.GetFlowIDByCode(strFlow);
            }
            string stime = "";
            string etime = "";
            // The start and end times are passed on as raw text. Blank values become "".
            if (!string.IsNullOrWhiteSpace(context.Request["stime"])) 
            {
                stime = context.Request["stime"];
            }
            if (!string.IsNullOrWhiteSpace(context.Request["etime"]))
            {
                etime = context.Request["etime"];
            }
            WorkFlowDb work = new WorkFlowDb();
            System.Data.DataTable dt = null;
            string userid = context.Session["UserID"].ToString();
            // The page number is one-based here, and both the total and the table come back
            // through ref.
            strResult = work.GetCaseDone(userid, flowID.ToString(), false, nPageSize, nPageNum, stime, etime, false, false, ref nTotalNum, ref dt);
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();

            if (strResult == ""&& dt != null && dt.Rows.Count > 0)
            {
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    var json = new JsonObject();
                    json.Add("id0", dt.Rows[i]["ID0"].ToString());
                    json.Add("caseno", dt.Rows[i]["案件编号"].ToString());
                    json.Add("cstate", dt.Rows[i]["案件状态"].ToString());
                    json.Add("cname", dt.Rows[i]["案件名称"].ToString());
                    json.Add("aid", dt.Rows[i]["活动ID"].ToString());
                    json.Add("cdate", dt.Rows[i]["承办时间"].ToString());
                    json.Add("handtime", dt.Rows[i]["办结时间"].ToString());
                    json.Add("opinion", dt.Rows[i]["承办意见"].ToString());
                    json.Add("curstate", dt.Rows[i]["节点名称"].ToString());
                    json.Add("fid", dt.Rows[i]["流程ID"].ToString());
                    json.Add("person", dt.Rows[i]["后承办人"].ToString());
                    // canback is "0" when the row is historical, its 现状标志 is not "1", it already
                    // has an 已办事件, or its 分组ID is positive. Only rows that pass all four checks
                    // can be taken back.
                    if (dt.Rows[i]["历史标志"].ToString() == "1" || dt.Rows[i]["现状标志"].ToString() != "1" || !string.IsNullOrWhiteSpace(dt.Rows[i]["已办事件"].ToString())
                        || Convert.ToInt32(dt.Rows[i]["分组ID"]) > 0)
                    {
                        json.Add("canback", "0");
                    }
                    else
                    {
                        json.Add("canback", "1");
                    }
                    array.Add(json);
                }
            }
            JsonObject JsonTotalAndRow = new JsonObject();
            JsonTotalAndRow.Add("total", nTotalNum);
            JsonTotalAndRow.Add("rows", array);
            JsonTotalAndRow.Write(writer);
            context.Response.Write(writer.ToString());
        }

        //获取在办案件列表2
        private void GetCaseDoing2(HttpContext context)
        {
            int flowID = -1;
            string strResult = "";
            string strFlow = "";
            // A whitespace FlowCode counts as absent here and falls back to the plan flow, so
            // flowID is -1 only when the planWorkFlow setting is blank as well.
            if (!string.IsNullOrWhiteSpace(context.Request["FlowCode"]))
            {
                strFlow = context.Request["FlowCode"].ToString();
            }
            else
            {
                strFlow = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
            }
            if (!string.IsNullOrWhiteSpace(strFlow))
            {
                flowID = FlowManage.GetFlowIDByCode(strFlow);
            }
            string stime = "";
            string etime = "";
            if (!string.IsNullOrWhiteSpace(context.Request["stime"]))
            {
                stime = context.Request["stime"];
            }
            if (!string.IsNullOrWhiteSpace(context.Request["etime"]))
            {
                etime = context.Request["etime"];
            }
            WorkFlowDb work = new WorkFlowDb();
            System.Data.DataTable dt = null;
            string userid = context.Session["UserID"].ToString();
            // The first boolean argument is false, as in GetCaseDone2. Paging is one-based and the
            // results return through ref.
            strResult = work.GetCaseDoing(userid, flowID.ToString(), false, nPageSize, nPageNum, stime, etime, ref nTotalNum, ref dt);
            JsonWriter writer = new JsonWriter();
            JsonArray array = new JsonArray();
            
            if (strResult == "" && dt != null && dt.Rows.Count > 0)
            {
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    var json = new JsonObject();
                    json.Add("id0", dt.Rows[i]["ID0"].ToString());
                    json.Add("caseno", dt.Rows[i]["案件编号"].ToString());
                    json.Add("cname",  dt.Rows[i]["案件名称"].ToString());
                    json.Add("cstate", dt.Rows[i]["案件状态"].ToString());
                    json.Add("person", dt.Rows[i]["承办人"].ToString());
                    json.Add("pid", dt.Rows[i]["承办人ID"].ToString());
                    json.Add("cdate",  dt.Rows[i]["承办时间"].ToString());
                    json.Add("opinion", dt.Rows[i]["承办意见"].ToString());
                    json.Add("preperson", dt.Rows[i]["前承办人"].ToString());
                    json.Add("aid", dt.Rows[i]["活动ID"].ToString());
                    json.Add("aname", dt.Rows[i]["活动名称"].ToString());
                    json.Add("fid", dt.Rows[i]["流程ID"].ToString());
                    json.Add("fname", dt.Rows[i]["流程名称"].ToString());
                    // Unlike GetCaseDoing, which looks up following activities, islast here is
                    // derived from the node type column alone. The key is also lowercase "islast".
                    if (dt.Rows[i]["节点类型"].ToString() == "2")//1：开始节点、2：结束节点、3：中间节点
                    {
                        json.Add("islast", 1);
                    }
                    else
                    {
                        json.Add("islast", 0);
                    }
                    array.Add(json);
                }
            }
            JsonObject JsonTotalAndRow = new JsonObject();
            JsonTotalAndRow.Add("total", nTotalNum);
            JsonTotalAndRow.Add("rows", array);
            JsonTotalAndRow.Write(writer);
            context.Response.Write(writer.ToString());

        }

        //根据案件编号取得事件信息
        private void GetEventInfoByCaseNO(HttpContext context)
        {
            // The case number is read from the "cno" parameter.
            string caseNo = context.Request["cno"];
            DataTable dt = null;
            
            string msg = "";
            string code = "";
            WorkFlowDb work = new WorkFlowDb();
            // Returns a status code and fills the table and message through ref.
            code = work.GetEventInfoByCaseNO(caseNo, ref dt, ref msg);

            JsonWriter writer = new JsonWriter();
            JsonObject json = new JsonObject();
            JsonObject jsonSay = new JsonObject();
            JsonArray jarray = new JsonArray();
            // Rows are sent only when the code is "0000". Otherwise "GetMe" is an empty array.
            if (code == "0000" && dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0, len = dt.Rows.Count; i < len; i++)
                {
                    JsonObject jitem = new JsonObject();
                    jitem.Add("desc", dt.Rows[i]["EVENTDESC"].ToString());
                    //增加事件信息明细
                    jitem.Add("esource", dt.Rows[i]["EVENT_SOURCE"].ToString());
                    jitem.Add("time", dt.Rows[i]["REPORT_Time"].ToString());
                    jitem.Add("reporter", dt.Rows[i]["REPORTER"].ToString());
                    jitem.Add("level", dt.Rows[i]["HANDLEVEL"].ToString());
                    jitem.Add("addr", dt.Rows[i]["EVENTADDR"].ToString());
                    jitem.Add("tel", dt.Rows[i]["TEL"].ToString());
                    jitem.Add("cno", dt.Rows[i]["CASENO"].ToString());
                    jitem.Add("pos", dt.Rows[i]["PATROLPOSITION"].ToString());

                    jarray.Add(jitem);
                }
            }

            // Status mapping: code "0000" with no message gives 0000. A code not starting with '0'
            // together with a message is passed through, for example 1002 with its text. A
            // non-zero code starting with '0', such as 0003, and every other combination becomes
            // 0001 with a fixed text.
            if (msg == "" && code == "0000")
            {
                jsonSay.Add("StateCode", "0000");
                jsonSay.Add("Message", "");
            }
            else if(msg != "" && code != "0000")
            {
                if (code[0] != '0')
                {
                    jsonSay.Add("StateCode", code);
                    jsonSay.Add("Message", msg);
                }
                else 
                {
                    jsonSay.Add("StateCode", "0001");
                    jsonSay.Add("Message", "获取事件详情失败");
                }
            }
            else
            {
                jsonSay.Add("StateCode", "0001");
                jsonSay.Add("Message", "获取事件详情失败");
            }

            json.Add("Say", jsonSay);
            json.Add("GetMe", jarray);
            json.Write(writer);
            context.Response.Write(writer.ToString());
        }

        /// <summary>
        /// Returns the tip counts from GetTipCountByConfig that are marked for display. The status
        /// key here is "StatusCode", not the "StateCode" used by the other replies.
        /// </summary>
        private void GetTipByConfig(HttpContext context)
        {
            string userID = context.Session["UserID"].ToString();
            string userName = context.Session["UserName"].ToString();
            string true_name = context.Session["UserTrueName"].ToString();
            string strStatus = "";
            string strMsg = "";
            DataTable dt = new DataTable();
            JsonWriter writer = new JsonWriter();
            JsonObject json = new JsonObject();
            JsonObject jsonSay = new JsonObject();
            JsonArray array = new JsonArray();
            dt=PatrolManagerDb.GetTipCountByConfig(userID, userName, true_name, ref strStatus, ref strMsg);
            // Rows are used only when there is no message, the status is "0000" and the table has
            // rows. The status and message are still sent in every case.
            if (strMsg == ""&&dt!=null&&dt.Rows.Count>0&&strStatus=="0000")
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Only rows whose Show column is "1" reach the client, each as a page URL with
                    // its count.
                    if (dt.Rows[i]["Show"].ToString() == "1")
                    {
                        var jsonValue = new JsonObject();
                        jsonValue.Add("PageUrl", dt.Rows[i]["PageUrl"].ToString());
                        jsonValue.Add("Count", dt.Rows[i]["Count"].ToString());
                        array.Add(jsonValue);
                    }
                }
            }
            jsonSay.Add("StatusCode", strStatus);
            jsonSay.Add("Message", strMsg);
            json.Add("Say", jsonSay);
            json.Add("GetMe", array);
            json.Write(writer);
            context.Response.Write(writer.ToString());
        }
        //获取日志
        private void GetLogMessage(HttpContext context)
        {
            // The day and the start and end times come from the short parameter names d, st and
            // end.
            string day = context.Request["d"];
            string stime = context.Request["st"];
            string etime = context.Request["end"];
            // The handler writes no response body itself, so the client receives an empty reply
            // whatever the log call does.
            LogManager.GetLogMessage(day, stime, etime);
        }
    }
}
