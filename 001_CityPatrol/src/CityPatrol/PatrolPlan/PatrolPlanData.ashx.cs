/*
 * Serves the patrol-plan pages over HTTP from one handler. A request carries either an uploaded
 * file or a "method" value. An upload is stored under a fresh GUID folder and its server path is
 * returned. A method value picks one private action, which reads its arguments from the request or
 * session, calls the plan, patrol-manager or workflow data classes, and writes JSON text or a bare
 * integer. Grid actions share the paging fields: ProcessRequest fills them from the posted "page"
 * and "rows" values before dispatch, and the data calls overwrite the total count by reference.
 * Department and user trees follow the ShowAllPlan setting in CityPatrol.xml, which is read again
 * on each request that needs it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using RalveNia.PatrolPlan;
using System.Data;
using MapgisCity.PatrolManager;
using NetServ.Net.Json;
using MelveTec.EgovInterface;
using System.Xml.Linq;
using MapgisCity.WorkFlow;
using System.Configuration;
using Robot;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowDotNet;
using Newtonsoft.Json;
using JsonWriter = NetServ.Net.Json.JsonWriter;
using System.Text.RegularExpressions;
using System.IO;
using MapgisCity.Environment;
using System.Web.UI;
using CityPatrol.ELNOTO;


namespace CityPatrol.PatrolPlan
{
    /// <summary>
    /// PatrolPlanData 的摘要说明
    /// </summary>
    public class PatrolPlanData : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Total row count for the current grid query. Data methods receive it by reference and
        /// overwrite it, and every grid reply echoes it as "total". Actions that write no grid
        /// leave it untouched at 0.
        /// </summary>
        int totalnum = 0;
        /// <summary>
        /// One-based page number and page size, defaulting to page 1 of 10 rows when the request
        /// posts no paging values. The workflow box calls take a zero-based page index, so the
        /// methods that use them pass pageNumber - 1.
        /// </summary>
        int pageNumber = 1;
        int pageSize = 10;
        /// <summary>
        /// Form keys the grid posts its paging under. Only Request.Form is read for these, so
        /// paging values sent in the query string are ignored.
        /// </summary>
        string pageKeyName = "page";
        string pageSizeKeyName = "rows";

        /// <summary>
        /// Entry point for every request. An uploaded FileData part takes priority, and when it is
        /// present the method value is never looked at. Otherwise the method value chooses one
        /// action; a missing, blank or unknown value ends the request with an empty body.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            // Every reply, including JSON, goes out as text/plain, so clients parse the body
            // themselves.
            context.Response.ContentType = "text/plain";

            // int.Parse throws FormatException for non-numeric text, so the grid must post digits;
            // an empty value keeps the default. For example, page=3 and rows=20 leave pageNumber 3
            // and pageSize 20 for whichever action runs next.
            if (context.Request.Form[pageKeyName] != null)
            {
                if (!string.IsNullOrEmpty(context.Request.Form[pageKeyName].ToString()))
                { pageNumber = int.Parse(context.Request.Form[pageKeyName]); }
            }
            if (context.Request.Form[pageSizeKeyName] != null)
            {
                if (!string.IsNullOrEmpty(context.Request.Form[pageSizeKeyName].ToString()))
                { pageSize = int.Parse(context.Request.Form[pageSizeKeyName]); }
            }

            // Upload path: each file goes into its own folder, named by a new GUID, under the
            // configured upload path plus ImportPlanForELNOTO. Two uploads with the same file name
            // therefore never land in the same folder.
            HttpPostedFile file = context.Request.Files["FileData"];
            if (file != null)
            {
                string updir = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesUploadPath + "ImportPlanForELNOTO\\" + Guid.NewGuid() + "\\";
                // Directory.CreateDirectory also creates any missing parent folders, so the base
                // upload path needs no ImportPlanForELNOTO folder in advance.
                if (!Directory.Exists(updir)) Directory.CreateDirectory(updir);
                // Path.GetFileName keeps only the last segment of the posted name, so a browser
                // that sends a full client path such as C:\docs\plan.xls still yields plan.xls
                // inside the GUID folder.
                string serverpath = updir + Path.GetFileName(file.FileName);
                file.SaveAs(serverpath);
                // The reply is written only when the saved file exists; otherwise the request ends
                // with an empty body. The msg field holds the full server path of the saved file.
                if (File.Exists(serverpath))
                {
                    JsonObject robj = new JsonObject();
                    JsonWriter writer = new JsonWriter();
                    robj.Add("success", true);
                    robj.Add("msg", serverpath);
                    robj.Write(writer);
                    // Regex.Unescape turns escape sequences in the serialized text back into the
                    // characters they stand for, so the doubled backslashes of the Windows path
                    // come out single.
                    context.Response.Write(Regex.Unescape(writer + ""));
                }
            }
            else
            {
                // Request[...] searches the query string, form, cookies and server variables in
                // turn, so the action name can arrive by GET or POST.
                string methodName = context.Request["method"];
                if (string.IsNullOrWhiteSpace(methodName))
                    return;
                // Each case writes its whole response itself, and nothing is written after the
                // switch. Most actions follow one pattern: read arguments, call a data class, map
                // its rows to JSON.
                switch (methodName)
                {
                    case "GetAllPlan":
                        //获取计划
                        GetAllPlan(context);
                        break;
                    case "GetPatrolPlanByUsers":
                        //按用户获取巡检计划，用于巡检计划的查看
                        GetPatrolPlanByUsers(context);
                        break;
                    case "GetPatrolPlanByFilter":
                        //按条件查询计划，查询使用时限 and prptitemkey.isaction=1
                        GetPatrolPlanByFilter(context);
                        break;
                    case "GetPatrolPlanByFilter2":
                        //按条件查询计划,查询使用时限 and prptitemkey.isaction=0
                        GetPatrolPlanByFilter2(context);
                        break;
                    case "DeletePlanById":
                        //删除计划
                        DeletePlanById(context);
                        break;
                    case "CreatePlanCase":
                        //生成计划任务
                        CreatePlanCase(context);
                        break;
                    case "DispatchPlan":
                        //计划任务分配
                        DispatchPlan(context);
                        break;
                    case "GetDispatchTree":
                        //获取分配人
                        GetDispatchTree(context);
                        break;
                    case "InsertPlanCycle":
                        //新增巡检计划周期
                        InsertPlanCycle(context);
                        break;
                    case "UpdatePlanCycle":
                        //更新巡检计划周期
                        UpdatePlanCycle(context);
                        break;
                    case "DelPlanCycle":
                        //删除巡检计划周期
                        DelPlanCycle(context);
                        break;
                    case "GetPlanCycle":
                        //获取巡检计划周期
                        GetPlanCycle(context);
                        break;
                    case "InsertPlanType":
                        //插入巡检计划类型
                        InsertPlanType(context);
                        break;
                    case "UpdatePlanType":
                        //更新巡检计划类型
                        UpdatePlanType(context);
                        break;
                    case "DelPlanType":
                        //删除巡检计划类型
                        DelPlanType(context);
                        break;
                    case "GetPlanType":
                        //获取巡检计划类型
                        GetPlanType(context);
                        break;
                    case "GetPtype":
                        //获取上级计划类型
                        GetPtype(context);
                        break;
                    case "GetPlanDone":
                        //获取巡检计划已办
                        GetPlanDone(context);
                        break;
                    case "GetPlanDoneByC":
                        //按条件查询巡检计划已办
                        GetPlanDoneByC(context);
                        break;
                    case "PlanDoneDrowBack":
                        //巡检计划已办取回
                        PlanDoneDrowBack(context);
                        break;
                    case "PlanDoneDesc":
                        //巡检计划已办详细
                        PlanDoneDesc(context);
                        break;
                    case "GetFBItemByTypeID":
                        //按反馈类型获取反馈项目
                        GetFBItemByTypeID(context);
                        break;
                    case "GetPlanUndone":
                        //获取巡检计划待办
                        GetPlanUndone(context);
                        break;
                    case "DelPlanUndone":
                        //删除巡检计划待办
                        DelPlanUndone(context);
                        break;
                    case "HandOverCase":
                        //移交待办
                        HandOverCase(context);
                        break;
                    case "GetPlanTodone":
                        //获取巡检计划在办
                        GetPlanTodone(context);
                        break;
                    case "InsertFeedback":
                        //提交反馈信息
                        InsertFeedbackInfo(context);
                        break;
                    case "GetFbEvent":
                        //反馈处置方式
                        GetFbEventInfo(context);
                        break;
                    case "GetFBSetNumByType":
                        //根据反馈的类型ID获取已被设置的次数
                        GetFBSetNumByType(context);
                        break;
                    case "GetPatrolPlanByC":
                        GetPatrolPlanByC(context);
                        break;
                    case "GetPatrolPlanCycle":
                        GetPatrolPlanCycle(context);
                        break;
                    case "GetPatrolPlanType":
                        GetPatrolPlanType(context);
                        break;
                    case "GetPatrolPlanArea":
                        GetPatrolPlanArea(context);
                        break;
                    case "GetPatrolDepartment":
                        GetPatrolDepartment(context);
                        break;
                    case "ImportPatrolPlan":
                        //导入巡检计划
                        ImportPatrolPlan(context);
                        break;
                    case "GetDept":
                        GetDept(context);
                        break;
                    case "GetPatrolmanByDept":
                        GetPatrolmanByDept(context);
                        break;
                    case "GetUserByDept":
                        GetUserByDeptExcludePatrolman(context);
                        break;
                    case "UpdatePlanName":
                        //更新巡检计划名称
                        UpdatePlanName(context);
                        break;
                    case "GetPatrolPType":
                        //获取上级计划类型
                        GetPatrolPType(context);
                        break;
                    case "GetPatrolCType":
                        //获取下级计划类型
                        GetPatrolCType(context);
                        break;
                    case "GetPatrolPlanArea2":
                        GetPatrolPlanArea2(context);
                        break;
                    // The session values go through Convert, which yields 0 and an empty string
                    // when UserID or UserTrueName is missing. The .ToString() calls used elsewhere
                    // would throw instead.
                    case "ImportPlanForELNOTO":
                        //导入城镇燃气排查导播
                        ELNOTOPlanImport.Instance.ImprotPlanForELNOTO(context, Convert.ToInt32(context.Session["UserID"]), Convert.ToString(context.Session["UserTrueName"]));
                        break;
                    case "GetPatrolPlanArea3":
                        //获取巡检区域（按计划类型获取巡检区域）
                        GetPatrolPlanArea3(context);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Pages through all plans and replies in the grid shape {total, rows}. Each row also gets
        /// checked=false, so the grid's checkbox column starts unticked.
        /// </summary>
        private void GetAllPlan(HttpContext context)
        {
            PatrolPlanDb planDb = new PatrolPlanDb();
            // GetPatrolPlan returns one page for the shared paging values and sets totalnum
            // through ref; the reply reports that number as total.
            DataTable plan = planDb.GetPatrolPlan(ref totalnum, pageNumber, pageSize);
            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (plan != null && plan.Rows.Count > 0)
            {
                for (int i = 0; i < plan.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();

                    robj.Add("ID", plan.Rows[i]["ID"].ToString());
                    robj.Add("PLANNAME", plan.Rows[i]["PLANNAME"].ToString());
                    robj.Add("AREANAME", plan.Rows[i]["AREANAME"].ToString());
                    robj.Add("PTYPE", plan.Rows[i]["PTYPE"].ToString());
                    robj.Add("PLANTYPE", plan.Rows[i]["PLANTYPE"].ToString());
                    robj.Add("PLAN_MAKER", plan.Rows[i]["PLAN_MAKER"].ToString());
                    // Only the exact text "0" maps to 否 (no). Any other value, including the empty
                    // string from a null column, maps to 是 (yes). The other plan grids use the
                    // same rule.
                    if (plan.Rows[i]["ISFEEDBACK"].ToString() == "0")
                    {
                        robj.Add("ISFEEDBACK", "否");
                    }
                    else
                    {
                        robj.Add("ISFEEDBACK", "是");
                    }
                    robj.Add("PLAN_CREATETIME", plan.Rows[i]["PLAN_CREATETIME"].ToString());
                    robj.Add("PLANCYCLE", plan.Rows[i]["PLANCYCLE"].ToString());
                    robj.Add("checked", false);
                    rarray.Add(robj);
                }
            }
            JsonObject jobj = new JsonObject();
            jobj.Add("total", totalnum);
            jobj.Add("rows", rarray);
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// Plan grid restricted to a user list. With isall=1 the list is rebuilt from the patrolmen
        /// of the departments the session user may see; otherwise the caller's userid is used as
        /// given. Rows also carry the department name.
        /// </summary>
        private void GetPatrolPlanByUsers(HttpContext context)
        {
            // isall stays 0 when it is absent or not an integer, so "abc" keeps the caller's
            // userid path.
            int isall = 0;
            if (!string.IsNullOrWhiteSpace(context.Request["isall"]))
            {
                try
                {
                    isall = Convert.ToInt32(context.Request["isall"]);
                }
                catch (Exception ex)
                {
                    isall = 0;
                }
            }
            string userId = "";
            if (!string.IsNullOrWhiteSpace(context.Request["userid"]))
            {
                userId = context.Request["userid"];
            }
            //是否由xml定义显示所有计划
            bool buse = true;
            // buse starts true and stays true when CityPatrol.xml is missing or fails to load. It
            // also stays true when ShowAllPlan is absent, because the null Element throws and the
            // catch restores true. Once the element is read, only the exact value "1" keeps it
            // true.
            try
            {
                string xmlpath = @"..\xml\CityPatrol.xml";
                // The relative path above is replaced at once; the file actually read sits under
                // CityPatrol\xml below the application's base directory, which already ends with a
                // separator.
                xmlpath = AppDomain.CurrentDomain.BaseDirectory + @"CityPatrol\xml\CityPatrol.xml";
                if (File.Exists(xmlpath))
                {
                    XElement xele = XElement.Load(xmlpath);
                    buse = xele.Element("ShowAllPlan").Value == "1";
                }
            }
            catch (Exception ex)
            {
                buse = true;
            }
            PatrolPlanDb planDb = new PatrolPlanDb();
            if (isall == 1)
            {
                DataTable dtDeptTemp = null;
                // Session UserID must be set here, because calling ToString on a missing session
                // value throws NullReferenceException.
                string curUserId = context.Session["UserID"].ToString();
                // GetDepartment returns the visible department IDs and hands back its table
                // through dtDeptTemp. The same variable is then reused to receive the table from
                // GetPatrolmenByDept.
                List<string> deptList = planDb.GetDepartment(curUserId, buse, ref dtDeptTemp);
                string deptIds = "";
                if (deptList != null)
                {
                    // Joins the department IDs with commas: ["3","7"] becomes "3,7," and TrimEnd
                    // removes the last comma to give "3,7". A null list leaves an empty string,
                    // which is passed on as it is.
                    for (int i = 0; i < deptList.Count; i++)
                    {
                        deptIds += deptList[i] + ",";
                    }
                    deptIds = deptIds.TrimEnd(',');
                }
                List<string> patrolList = planDb.GetPatrolmenByDept(deptIds, ref dtDeptTemp);
                // The caller's userid is discarded here, and the patrolman IDs, joined the same
                // way, become the filter. A null patrolman list leaves the filter empty.
                userId = "";
                if (patrolList != null)
                {
                    for (int i = 0; i < patrolList.Count; i++)
                    {
                        userId += patrolList[i] + ",";
                    }
                    userId = userId.TrimEnd(',');
                }
            }
            // These rows must also carry a 名称 column, read for DEPT. The DataRow indexer throws
            // ArgumentException when a named column is absent.
            DataTable plan = planDb.GetPatrolPlanByUser(ref totalnum, pageNumber, pageSize, userId);
            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (plan != null && plan.Rows.Count > 0)
            {
                for (int i = 0; i < plan.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();

                    robj.Add("ID", plan.Rows[i]["ID"].ToString());
                    robj.Add("PLANNAME", plan.Rows[i]["PLANNAME"].ToString());
                    robj.Add("AREANAME", plan.Rows[i]["AREANAME"].ToString());
                    robj.Add("PTYPE", plan.Rows[i]["PTYPE"].ToString());
                    robj.Add("PLANTYPE", plan.Rows[i]["PLANTYPE"].ToString());
                    robj.Add("PLAN_MAKER", plan.Rows[i]["PLAN_MAKER"].ToString());
                    if (plan.Rows[i]["ISFEEDBACK"].ToString() == "0")
                    {
                        robj.Add("ISFEEDBACK", "否");
                    }
                    else
                    {
                        robj.Add("ISFEEDBACK", "是");
                    }
                    robj.Add("PLAN_CREATETIME", plan.Rows[i]["PLAN_CREATETIME"].ToString());
                    robj.Add("PLANCYCLE", plan.Rows[i]["PLANCYCLE"].ToString());
                    robj.Add("checked", false);
                    robj.Add("DEPT", plan.Rows[i]["名称"].ToString());
                    rarray.Add(robj);
                }
            }
            JsonObject jobj = new JsonObject();
            jobj.Add("total", totalnum);
            jobj.Add("rows", rarray);
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// Filters plans by name and a start/end time window. statuscode and errmsg start as "0001"
        /// and "", are passed by ref, and whatever the query leaves in them is returned beside the
        /// grid data as StatusCode and ErrMsg.
        /// </summary>
        private void GetPatrolPlanByFilter(HttpContext context)
        {
            string planname = context.Request["pname"];
            string sttime = context.Request["stime"];
            string edtime = context.Request["etime"];
            string ptype = context.Request["ptype"];
            string ctype = context.Request["ctype"];
            string parea = context.Request["parea"];

            string statuscode = "0001";
            string errmsg = "";
            PatrolPlanDb planDb = new PatrolPlanDb();
            DataTable dtPlan = planDb.GetPatrolPlanByTime(planname, sttime, edtime, pageNumber, pageSize, ref totalnum, ref statuscode, ref errmsg);

            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (dtPlan != null && dtPlan.Rows.Count > 0)
            {
                for (int i = 0; i < dtPlan.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();

                    robj.Add("ID", dtPlan.Rows[i]["ID"].ToString());
                    robj.Add("PLANNAME", dtPlan.Rows[i]["PLANNAME"].ToString());
                    robj.Add("AREANAME", dtPlan.Rows[i]["AREANAME"].ToString());
                    robj.Add("PTYPE", dtPlan.Rows[i]["PTYPE"].ToString());
                    robj.Add("PLANTYPE", dtPlan.Rows[i]["PLANTYPE"].ToString());
                    robj.Add("PLAN_MAKER", dtPlan.Rows[i]["PLAN_MAKER"].ToString());
                    if (dtPlan.Rows[i]["ISFEEDBACK"].ToString() == "0")
                    {
                        robj.Add("ISFEEDBACK", "否");
                    }
                    else
                    {
                        robj.Add("ISFEEDBACK", "是");
                    }
                    robj.Add("PLAN_CREATETIME", dtPlan.Rows[i]["PLAN_CREATETIME"].ToString());
                    // Unlike GetAllPlan and the user grid, this reply carries no PLANCYCLE field.
                    robj.Add("checked", false);
                    robj.Add("DEPT", dtPlan.Rows[i]["名称"].ToString());
                    rarray.Add(robj);
                }
            }

            JsonObject jobj = new JsonObject();

            jobj.Add("total", totalnum);
            jobj.Add("rows", rarray);
            jobj.Add("StatusCode", statuscode);
            jobj.Add("ErrMsg", errmsg);
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 按条件查询计划,查询使用时限 and prptitemkey.isaction=0
        /// </summary>
        /// <param name="context"></param>
        private void GetPatrolPlanByFilter2(HttpContext context)
        {
            string planname = context.Request["pname"];
            string sttime = context.Request["stime"];
            string edtime = context.Request["etime"];
            string ptype = context.Request["ptype"];
            string ctype = context.Request["ctype"];
            string parea = context.Request["parea"];

            string statuscode = "0001";
            string errmsg = "";
            DataTable dtPlan = PatrolPlanDb.GetPatrolPlanByCon(planname, sttime, edtime, ptype, ctype, parea, pageNumber, pageSize, ref totalnum, ref statuscode, ref errmsg);

            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (dtPlan != null && dtPlan.Rows.Count > 0)
            {
                for (int i = 0; i < dtPlan.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();

                    robj.Add("ID", dtPlan.Rows[i]["ID"].ToString());
                    robj.Add("PLANNAME", dtPlan.Rows[i]["PLANNAME"].ToString());
                    robj.Add("AREANAME", dtPlan.Rows[i]["AREANAME"].ToString());
                    robj.Add("PTYPE", dtPlan.Rows[i]["PTYPE"].ToString());
                    robj.Add("PLANTYPE", dtPlan.Rows[i]["PLANTYPE"].ToString());
                    robj.Add("PLAN_MAKER", dtPlan.Rows[i]["PLAN_MAKER"].ToString());
                    if (dtPlan.Rows[i]["ISFEEDBACK"].ToString() == "0")
                    {
                        robj.Add("ISFEEDBACK", "否");
                    }
                    else
                    {
                        robj.Add("ISFEEDBACK", "是");
                    }
                    robj.Add("PLAN_CREATETIME", dtPlan.Rows[i]["PLAN_CREATETIME"].ToString());
                    robj.Add("checked", false);
                    robj.Add("DEPT", dtPlan.Rows[i]["名称"].ToString());
                    rarray.Add(robj);
                }
            }

            JsonObject jobj = new JsonObject();

            jobj.Add("total", totalnum);
            jobj.Add("rows", rarray);
            jobj.Add("StatusCode", statuscode);
            jobj.Add("ErrMsg", errmsg);
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// The body is the bare integer returned by DeletePlanByID, not JSON, so the client reads
        /// the number directly.
        /// </summary>
        private void DeletePlanById(HttpContext context)
        {
            string id = context.Request["id"];
            PatrolPlanDb planDb = new PatrolPlanDb();
            int num = planDb.DeletePlanByID(id);
            context.Response.Write(num);
        }

        /// <summary>
        /// 更新巡检计划名称
        /// </summary>
        /// <param name="context"></param>
        private void UpdatePlanName(HttpContext context)
        {
            string id = context.Request["id"];
            string oldname = context.Request["oldname"];
            string newname = context.Request["newname"];

            string statuscode = "0001";
            string errmsg = "修改计划名称失败";
            JsonWriter writer = new JsonWriter();
            JsonObject jobj = new JsonObject();
            try
            {
                if (string.IsNullOrWhiteSpace(id))
                {
                    statuscode = "3001";
                    errmsg = "为空的ID";
                    throw new Exception(errmsg);
                }
                if (string.IsNullOrWhiteSpace(oldname))
                {
                    statuscode = "3001";
                    errmsg = "为空的原计划名称";
                    throw new Exception(errmsg);
                }
                if (string.IsNullOrWhiteSpace(newname))
                {
                    statuscode = "3001";
                    errmsg = "为空的新计划名称";
                    throw new Exception(errmsg);
                }
                PatrolPlanDb.UpdatePlanName(id, oldname, newname, ref statuscode, ref errmsg);
            }
            catch (Exception)
            {
            }
            // The text goes out under the key Message, not ErrMsg as in the filter replies.
            jobj.Add("StatusCode", statuscode);
            jobj.Add("Message", errmsg);
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 生成计划任务
        /// </summary>
        /// <param name="context"></param>
        private void CreatePlanCase(HttpContext context)
        {
            string val = "";
            JsonObject obj = new JsonObject();
            JsonWriter writer = new JsonWriter();
            string planCaseName = context.Request["planCaseName"];
            int selectdefault = 0;
            string planId = "";
            string WeekendRun = "";
            // UserID comes from the request here, not the session. When it is absent, ToString
            // throws NullReferenceException; a non-numeric value makes Convert.ToInt32 throw
            // FormatException.
            string userId = context.Request["UserID"].ToString();
            if (!string.IsNullOrEmpty(context.Request["planid"]))
            {
                planId = context.Request["planid"];
            }
            // selectdefault goes through int.Parse and back to a string, so it must be an integer:
            // "01" is forwarded as "1", and non-numeric text throws.
            if (!string.IsNullOrEmpty(context.Request["selectdefault"]))
            {
                selectdefault = int.Parse(context.Request["selectdefault"]);
            }

            PatrolPlanDBNew ppd = new PatrolPlanDBNew();
            ResultData<TreeNode> result = ppd.CreatePlanCase(Convert.ToInt32(userId), planCaseName, planId,
                selectdefault.ToString());

            string json = JsonConvert.SerializeObject(result);
            context.Response.Write(json);
        }

        /// <summary>
        /// Reads ShowAllPlan from CityPatrol.xml as an integer and defers to IsShowThisNodeV2. Any
        /// load, lookup or parse failure is swallowed and leaves the default 1, which shows every
        /// node.
        /// </summary>
        private int IsShowThisNode(string CurDeptCode, string DeptCode)
        {
            int ShowAllPlan = 1;
            try
            {
                string xmlpath = @"..\xml\CityPatrol.xml";
                xmlpath = AppDomain.CurrentDomain.BaseDirectory + @"CityPatrol\xml\CityPatrol.xml";
                if (File.Exists(xmlpath))
                {
                    XElement xele = XElement.Load(xmlpath);
                    string xval = xele.Element("ShowAllPlan").Value;
                    ShowAllPlan = Convert.ToInt32(xval);
                }
            }
            catch (Exception ex)
            {

            }
            return IsShowThisNodeV2(CurDeptCode, DeptCode, ShowAllPlan);
        }

        /// <summary>
        /// Decides a department node's visibility by code prefix. ShowAllPlan 1 always returns 1.
        /// Otherwise a node whose code begins with the current code returns 1; a node whose code is
        /// a prefix of the current code returns 0; anything else returns -1. With current "01-02":
        /// "01-02-05" gives 1, "01" gives 0 and "03" gives -1. Equal codes meet the first test and
        /// give 1, and an empty current code matches at index 0 for every node.
        /// </summary>
        private int IsShowThisNodeV2(string CurDeptCode, string DeptCode, int ShowAllPlan = 1)
        {
            if (ShowAllPlan == 1)
            {
                return 1;
            }
            else
            {
                if (DeptCode.IndexOf(CurDeptCode) == 0)
                {
                    return 1;
                }
                else if (CurDeptCode.IndexOf(DeptCode) == 0)
                {
                    return 0;
                }
                else return -1;
            }
        }

        /// <summary>
        /// Recursively turns workflow tree nodes into the {id, text, state, checked, children}
        /// objects the tree widget reads. NodeType is the visibility result of the enclosing
        /// department, and ShowAllPlan and CurDeptCode are forwarded unchanged, so the same rule
        /// holds at every depth.
        /// </summary>
        private JsonArray getTreeChild(TreeNodeSerializable[] children, TreeNodeSerializable treeNode, string patrolmanid = "", string CurDeptCode = "", int NodeType = 1,int ShowAllPlan=1)
        {
            JsonArray tt = new JsonArray();//数组  
            for (int i = 0; i < children.Length; i++)
            {
                JsonObject obj = new JsonObject();//节点  
                obj.Add("id", children[i].Value);
                obj.Add("text", children[i].Text);
                obj.Add("state", "open");

                int ret = 1;
                string curValue = children[i].Value;
                // An id with a '-' after its first character is treated as a department code and
                // tested against the current department. A -1 result skips the node with its whole
                // subtree; 1 or 0 becomes NodeType for its children.
                if (curValue.IndexOf('-') > 0)
                {
                    ret = IsShowThisNodeV2(CurDeptCode, curValue, ShowAllPlan);
                    if (ret < 0) continue;
                }
                else if (curValue.IndexOf('/') > 0)
                {
                    if (NodeType != 1)
                        continue;
                }
                // When patrolmanid is given, a node whose id contains a '/' is checked if the part
                // after the first '/' equals one of the comma-separated IDs. For example, id
                // "12/345" with patrolmanid "345,678" is checked; otherwise the node's own Checked
                // flag is used.
                if (patrolmanid != "")
                {
                    string[] arrVal = children[i].Value.Split('/');
                    if (arrVal != null && arrVal.Length > 1)
                    {
                        string[] arrPatrolId = patrolmanid.Split(',');
                        int j = 0, ivlen = 0;
                        for (j = 0, ivlen = arrPatrolId.Length; j < ivlen; j++)
                        {
                            if (arrPatrolId[j] == arrVal[1])
                            {
                                obj.Add("checked", true);
                                break;
                            }
                        }
                        // The loop reaches j == ivlen only when no ID matched, so the fallback
                        // flag is added exactly once per node.
                        if (j >= ivlen) obj.Add("checked", children[i].Checked);
                    }
                    else
                    {
                        obj.Add("checked", children[i].Checked);
                    }
                }
                else
                {
                    obj.Add("checked", children[i].Checked);
                }
                obj.Add("children", getTreeChild(children[i].ChildNodes, children[i], patrolmanid, CurDeptCode, ret,ShowAllPlan));
                tt.Add(obj);
            }
            return tt;
        }
        /// <summary>
        /// Prunes a JSON user tree in place and returns the same array, keeping only the patrolmen
        /// listed in PatrolerIDs. A user node (an id with '/' after its first character) stays only
        /// when the part after '/' is in the list. Other nodes are pruned recursively and then
        /// dropped when their children end up missing or empty. A null tree returns null.
        /// </summary>
        private JsonArray GetPatrolersFromUsers(JsonArray UserTreeNode, string PatrolerIDs)
        {
            if (UserTreeNode == null)
            {
                return null;
            }
            else
            {
                for (int i = 0; i < UserTreeNode.Count; i++)
                {
                    JsonObject obj = UserTreeNode[i] as JsonObject;
                    if (obj != null)
                    {
                        string strVal = obj["id"].ToString();
                        if (strVal.IndexOf('/') > 0)
                        {
                            // Both the list and the candidate are wrapped in commas, so matching
                            // is by whole ID: ",3,45," contains ",45," but not ",4,".
                            if (("," + PatrolerIDs + ",").IndexOf("," + strVal.Split('/')[1] + ",") < 0)
                            {
                                UserTreeNode.RemoveAt(i);
                                // Stepping i back after RemoveAt keeps the loop from skipping the
                                // element that moved into the freed slot.
                                i--;
                            }
                        }
                        else
                        {
                            (UserTreeNode[i] as JsonObject)["children"] = GetPatrolersFromUsers(((UserTreeNode[i] as JsonObject)["children"] as JsonArray), PatrolerIDs);
                        }
                        // A non-user node whose children are null or emptied by pruning is
                        // removed, so a department with no listed patrolmen disappears. User
                        // leaves escape this test through the '/' check even though their children
                        // arrays are empty.
                        JsonArray jsonTest = obj["children"] as JsonArray;
                        if (jsonTest == null || (jsonTest.Count == 0 && strVal.IndexOf('/') < 0))
                        {
                            UserTreeNode.RemoveAt(i);
                            i--;
                        }
                    }
                }
                return UserTreeNode;
            }
        }

        /// <summary>
        /// 计划任务分配
        /// </summary>
        /// <param name="context"></param>
        private void DispatchPlan(HttpContext context)
        {
            PlanHandover ph = new PlanHandover();
            string caseno = context.Request["caseno"];
            string taskname = context.Request["taskname"];
            string planIds = context.Request["planIds"];
            string chkPlan = context.Request["chkPlan"];
            string undertakemanid = context.Request["undertakemanid"];
            string undertakeman = context.Request["undertakeman"];
            string begintime = context.Request["begintime"];
            string endtime = context.Request["endtime"];
            string desc = context.Request["desc"];
            string count = context.Request["count"];
            string cid = context.Request["cid"];
            string weekend = context.Request["weekend"];
            // The user ID and name come from the request, not the session, and a missing value
            // makes ToString throw NullReferenceException.
            string userid = context.Request["UserID"].ToString();
            string username = context.Request["UserTrueName"].ToString();
            int icount = 1;
            // count must be absent or an integer. Convert.ToInt32 gives 0 for null but throws
            // FormatException for other text, and that exception ends the request.
            if (Convert.ToInt32(count) > 1)
            {
                icount = Convert.ToInt32(count);
            }
            int id = -1;
            if (!string.IsNullOrWhiteSpace(cid))
            {
                try
                {
                    id = Convert.ToInt32(cid);
                }
                catch (Exception ex)
                {
                    id = -1;
                }
            }
            int curWeekend = 0;
            if (!string.IsNullOrWhiteSpace(weekend))
            {
                try
                {
                    curWeekend = Convert.ToInt32(weekend);
                }
                catch (Exception ex)
                {
                    curWeekend = 0;
                }
            }

            PatrolPlanDBNew dbNew = new PatrolPlanDBNew();
            ResultWithoutData result = dbNew.DispatchPlan(userid, username, caseno, taskname, planIds, chkPlan, undertakemanid,
                undertakeman, begintime, endtime, desc, count, cid, curWeekend.ToString());
            string json = JsonConvert.SerializeObject(result);
            context.Response.Write(json);
        }

        /// <summary>
        /// Builds the tree of possible assignees for a case. Only the first entry of the
        /// comma-separated ID0 list is used, so "105,106" looks up 105, and a missing or
        /// non-numeric ID0 throws.
        /// </summary>
        private void GetDispatchTree(HttpContext context)
        {
            string idstr = context.Request["ID0"];
            long id = Convert.ToInt64(idstr.Split(',')[0]);
            WorkFlowOper wfo = new WorkFlowOper();
            TreeNodeSerializable treeNode = wfo.GetStepHandoverToUsers(id, HandoverDirection.Feedback, false, PlanProcess.PlanDispatch, 0);
            //在任务分配处理任务时不应该处理如果到包干单位选到小组或具体人的情况
            JsonObject returnvalue = new JsonObject();
            JsonWriter writer = new JsonWriter();
            // No preselected patrolmen, no current department and ShowAllPlan 1, so every
            // department is kept and each node shows its own Checked flag.
            JsonArray tree = getTreeChild(treeNode.ChildNodes, treeNode, "", "", 1, 1);
            returnvalue.Add("success", true);
            returnvalue.Add("tree", tree);
            returnvalue.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 新增巡检计划周期
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private void InsertPlanCycle(HttpContext context)
        {
            string cycle = context.Request["cycle"];
            string timelen = context.Request["timelen"];
            string timeunit = context.Request["timeunit"];
            int times = 1;
            if (!string.IsNullOrWhiteSpace(context.Request["times"]))
            {
                try
                {
                    times = Convert.ToInt32(context.Request["times"]);
                }
                catch (Exception ex)
                {
                    times = 1;
                }
            }
            PatrolPlanDb planDb = new PatrolPlanDb();
            int num = planDb.InsertPlanCycle(cycle, timelen, timeunit, times);
            context.Response.Write(num);
        }

        /// <summary>
        /// 更新巡检计划周期
        /// </summary>
        /// <param name="context"></param>
        private void UpdatePlanCycle(HttpContext context)
        {
            string id = context.Request["id"];
            string cycle = context.Request["cycle"];
            string timelen = context.Request["timelen"];
            string timeunit = context.Request["timeunit"];
            int times = 1;
            if (!string.IsNullOrWhiteSpace(context.Request["times"]))
            {
                try
                {
                    times = Convert.ToInt32(context.Request["times"]);
                }
                catch (Exception ex)
                {
                    times = 1;
                }
            }
            PatrolPlanDb planDb = new PatrolPlanDb();
            int num = planDb.UpdatePlanCycle(id, cycle, timelen, timeunit, times);
            context.Response.Write(num);
        }

        /// <summary>
        /// 删除巡检计划周期
        /// </summary>
        /// <param name="context"></param>
        private void DelPlanCycle(HttpContext context)
        {
            string id = context.Request["id"];
            PatrolPlanDb planDb = new PatrolPlanDb();
            int num = planDb.DelPlanCycle(id);
            context.Response.Write(num);
        }

        /// <summary>
        /// 获取巡检计划周期
        /// </summary>
        /// <param name="context"></param>
        private void GetPlanCycle(HttpContext context)
        {
            PatrolPlanDb planDb = new PatrolPlanDb();
            DataTable dtCycle = planDb.GetPlanCycle();
            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (dtCycle != null && dtCycle.Rows.Count > 0)
            {
                for (int i = 0; i < dtCycle.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("id", dtCycle.Rows[i]["ID"].ToString());
                    robj.Add("cycle", dtCycle.Rows[i]["PLANCYCLE"].ToString());
                    robj.Add("timelen", dtCycle.Rows[i]["TIMELEN"].ToString());
                    robj.Add("timeunit", dtCycle.Rows[i]["TIMEUNIT"].ToString());
                    robj.Add("times", dtCycle.Rows[i]["TIMES"].ToString());
                    rarray.Add(robj);
                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 插入巡检计划类型
        /// </summary>
        /// <param name="context"></param>
        private void InsertPlanType(HttpContext context)
        {
            string pid = context.Request["pid"];
            string ptype = context.Request["ptype"];
            PatrolPlanDb planDb = new PatrolPlanDb();
            int num = planDb.InsertPlanType(pid, ptype);
            context.Response.Write(num);
        }

        /// <summary>
        /// 更新巡检计划类型
        /// </summary>
        /// <param name="context"></param>
        private void UpdatePlanType(HttpContext context)
        {
            string id = context.Request["id"];
            string pid = context.Request["pid"];
            string ptype = context.Request["ptype"];
            PatrolPlanDb planDb = new PatrolPlanDb();
            int num = planDb.UpdatePlanType(id, pid, ptype);
            context.Response.Write(num);
        }

        /// <summary>
        /// 删除巡检计划类型
        /// </summary>
        /// <param name="context"></param>
        private void DelPlanType(HttpContext context)
        {
            string id = context.Request["id"];
            PatrolPlanDb planDb = new PatrolPlanDb();
            int num = planDb.DelPlanType2(id);
            context.Response.Write(num);
        }

        /// <summary>
        /// 获取巡检计划类型
        /// </summary>
        /// <param name="context"></param>
        private void GetPlanType(HttpContext context)
        {
            PatrolPlanDb planDb = new PatrolPlanDb();
            DataTable dtPType = planDb.GetPlanType2();
            JsonArray rarray = new JsonArray();
            JsonWriter writer = new JsonWriter();
            if (dtPType != null && dtPType.Rows.Count > 0)
            {
                for (int i = 0; i < dtPType.Rows.Count; i++)
                {
                    // Convert.ToInt32 throws InvalidCastException on a null PID, so every row must
                    // carry one.
                    if (Convert.ToInt32(dtPType.Rows[i]["PID"]) == 0)
                    {
                        JsonObject robj = new JsonObject();
                        robj.Add("id", dtPType.Rows[i]["ID"].ToString());
                        robj.Add("pid", dtPType.Rows[i]["PID"].ToString());
                        robj.Add("text", dtPType.Rows[i]["PLANTYPE"].ToString());
                        robj.Add("state", "open");
                        robj.Add("checked", false);
                        JsonArray rchildarr = new JsonArray();
                        for (int j = 0; j < dtPType.Rows.Count; j++)
                        {
                            if (Convert.ToInt32(dtPType.Rows[j]["PID"]) == Convert.ToInt32(dtPType.Rows[i]["ID"]))
                            {
                                JsonObject childobj = new JsonObject();
                                childobj.Add("id", dtPType.Rows[j]["ID"].ToString());
                                childobj.Add("pid", dtPType.Rows[j]["PID"].ToString());
                                childobj.Add("text", dtPType.Rows[j]["PLANTYPE"].ToString());
                                // Child entries set children to false rather than an empty array,
                                // marking them as leaves for the tree widget.
                                childobj.Add("children", false);
                                childobj.Add("state", "open");
                                childobj.Add("checked", false);
                                rchildarr.Add(childobj);
                            }
                        }
                        robj.Add("children", rchildarr);
                        rarray.Add(robj);
                    }
                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }
        /// <summary>
        /// Lists parent types for a dropdown. The row ID is sent under the key pid rather than id.
        /// </summary>
        public void GetPtype(HttpContext context)
        {
            PatrolPlanDb planDb = new PatrolPlanDb();
            DataTable dtPType = planDb.GetPtype2();
            JsonArray rarray = new JsonArray();
            JsonWriter writer = new JsonWriter();
            if (dtPType != null && dtPType.Rows.Count > 0)
            {
                for (int i = 0; i < dtPType.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("pid", dtPType.Rows[i]["ID"].ToString());
                    robj.Add("text", dtPType.Rows[i]["PLANTYPE"].ToString());
                    rarray.Add(robj);

                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 获取上级计划类型（下拉列表中增加"全部"项）
        /// </summary>
        /// <param name="context"></param>
        private void GetPatrolPType(HttpContext context)
        {
            PatrolPlanDb planDb = new PatrolPlanDb();
            DataTable dtPType = planDb.GetPtype2();
            JsonArray rarray = new JsonArray();
            JsonWriter writer = new JsonWriter();
            JsonObject obj = new JsonObject();
            obj.Add("id", "0");
            obj.Add("name", "全部");
            rarray.Add(obj);
            if (dtPType != null && dtPType.Rows.Count > 0)
            {
                for (int i = 0; i < dtPType.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("id", dtPType.Rows[i]["ID"].ToString());
                    robj.Add("name", dtPType.Rows[i]["PLANTYPE"].ToString());
                    rarray.Add(robj);
                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 按上级类型获取下级计划类型（下拉列表中增加"全部"项）
        /// </summary>
        /// <param name="context"></param>
        private void GetPatrolCType(HttpContext context)
        {
            string pid = context.Request["pid"];
            if (string.IsNullOrWhiteSpace(pid))
            {
                pid = "0";
            }
            DataTable dtCType = PatrolPlanDb.GetPatrolCTypeByPID(pid);
            JsonArray rarray = new JsonArray();
            JsonWriter writer = new JsonWriter();
            JsonObject obj = new JsonObject();
            obj.Add("id", "0");
            obj.Add("name", "全部");
            rarray.Add(obj);
            if (dtCType != null && dtCType.Rows.Count > 0)
            {
                for (int i = 0; i < dtCType.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("id", dtCType.Rows[i]["ID"].ToString());
                    robj.Add("name", dtCType.Rows[i]["PLANTYPE"].ToString());
                    rarray.Add(robj);
                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 根据反馈的类型ID获取已被设置的次数
        /// </summary>
        /// <param name="context"></param>
        public void GetFBSetNumByType(HttpContext context)
        {
            string typeid = context.Request["TypeID"];
            PatrolPlanDb planDb = new PatrolPlanDb();
            int num = planDb.GetFBSetNumByType(typeid);
            context.Response.Write(num);
        }

        /// <summary>
        /// Lists completed plan cases for the session user in three steps. It counts the user's
        /// done cases in the plan workflow, fetches all of them as one page of that size, then lets
        /// GetPlanDone join them with plan data, cut the requested page and overwrite totalnum.
        /// </summary>
        public void GetPlanDone(HttpContext context)
        {
            // The workflow code comes from the planWorkFlow app setting, and ToString throws
            // NullReferenceException when that setting is missing. The filter matches cases by
            // numeric flow ID, for example " 流程ID = 7".
            string strworkflow = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
            int flowid = FlowManage.GetFlowIDByCode(strworkflow);
            string txtCaseFilter = " 流程ID = " + flowid;

            DoneBox dbox = new DoneBox();
            // A new Page instance fills the Page parameter the box methods take. The count then
            // serves as the page size at page index 0, so the following call returns every done
            // case at once.
            totalnum = dbox.GetUserDoneCaseNum(new System.Web.UI.Page(), txtCaseFilter, false, false);
            DataTable dt = dbox.GetUserDoneCaseList(new System.Web.UI.Page(), txtCaseFilter, totalnum, 0, "承办时间", false, false, false);

            PatrolPlanDb planDb = new PatrolPlanDb();
            // Receives the full done-case table plus the paging values and returns a set of two
            // tables, updating totalnum through ref.
            DataSet ds = planDb.GetPlanDone(dt, pageSize, pageNumber, ref totalnum);

            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            // Tables[1] holds plan rows and Tables[0] the workflow case rows. For each plan row
            // the inner loop stops at the first case row with the same case number, so a plan row
            // without a match is left out and later duplicates are ignored.
            if (ds != null && ds.Tables.Count > 0)
            {
                for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                {
                    for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                    {
                        if (ds.Tables[1].Rows[i]["CaseNo"].ToString() == ds.Tables[0].Rows[j]["案件编号"].ToString())
                        {
                            JsonObject robj = new JsonObject();
                            robj.Add("id", ds.Tables[0].Rows[j]["ID0"].ToString());
                            robj.Add("caseno", ds.Tables[1].Rows[i]["CASENO"].ToString());
                            robj.Add("planname", ds.Tables[1].Rows[i]["PLANNAME"].ToString());
                            robj.Add("pstime", ds.Tables[1].Rows[i]["PLAN_STARTTIME"].ToString());
                            robj.Add("pedtime", ds.Tables[1].Rows[i]["PLAN_ENDTIME"].ToString());
                            robj.Add("pmname", ds.Tables[1].Rows[i]["PATROLMANNAME"].ToString());
                            robj.Add("assigntime", ds.Tables[1].Rows[i]["ASSIGN_TIME"].ToString());
                            robj.Add("assigner", ds.Tables[1].Rows[i]["ASSIGNER"].ToString());
                            if (ds.Tables[1].Rows[i]["ISFEEDBACKED"].ToString() == "1")
                            {
                                robj.Add("isfback", "是");
                            }
                            else
                            {
                                robj.Add("isfback", "否");
                            }

                            rarray.Add(robj);
                            break;
                        }
                    }
                }
            }
            JsonObject jobj = new JsonObject();
            jobj.Add("total", totalnum);
            jobj.Add("rows", rarray);
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// Filtered version of the done list. Blank filters are passed as empty strings. The query
        /// also receives the session user, whether that user is an administrator, the shared paging
        /// fields and the raw pageindex value, and it fills totalnum.
        /// </summary>
        public void GetPlanDoneByC(HttpContext context)
        {
            string strworkflow = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
            int flowid = FlowManage.GetFlowIDByCode(strworkflow);
            string txtpagesize = context.Request["pagesize"];
            string txtpageindex = context.Request["pageindex"];
            // Session UserID must exist, because ToString on a missing value throws.
            string usrmanid = context.Session["UserID"].ToString();
            string plantype = "";
            string planname = "";
            string casename = "";
            string casesttime = "";
            string caseendtime = "";
            if (!string.IsNullOrWhiteSpace(context.Request["plantype"]))
            { plantype = context.Request["plantype"]; }
            if (!string.IsNullOrWhiteSpace(context.Request["planname"]))
            { planname = context.Request["planname"]; }
            if (!string.IsNullOrWhiteSpace(context.Request["casename"]))
            { casename = context.Request["casename"]; }
            if (!string.IsNullOrWhiteSpace(context.Request["casesttime"]))
            { casesttime = context.Request["casesttime"]; }
            if (!string.IsNullOrWhiteSpace(context.Request["caseendtime"]))
            { caseendtime = context.Request["caseendtime"]; }
            WorkFlowDb wfDb = new WorkFlowDb();
            PatrolPlanDb planDb = new PatrolPlanDb();
            DataTable dt = planDb.GetPlanDoneByC(ref totalnum, plantype, planname, casename, casesttime,
                caseendtime, flowid, pageSize, pageNumber, txtpageindex, usrmanid, wfDb.IsAdmin(usrmanid));

            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    JsonObject robj = new JsonObject();
                    robj.Add("id", dt.Rows[i]["ID0"].ToString());
                    robj.Add("caseno", dt.Rows[i]["CaseNo"].ToString());
                    robj.Add("planname", dt.Rows[i]["PLANNAME"].ToString());
                    robj.Add("pstime", dt.Rows[i]["PLAN_STARTTIME"].ToString());
                    robj.Add("pedtime", dt.Rows[i]["PLAN_ENDTIME"].ToString());
                    robj.Add("pmname", dt.Rows[i]["PATROLMANNAME"].ToString());
                    robj.Add("assigntime", dt.Rows[i]["ASSIGN_TIME"].ToString());
                    robj.Add("assigner", dt.Rows[i]["ASSIGNER"].ToString());
                    if (dt.Rows[i]["ISFEEDBACKED"].ToString() == "1")
                    {
                        robj.Add("isfback", "是");
                    }
                    else
                    {
                        robj.Add("isfback", "否");
                    }

                    rarray.Add(robj);
                }
            }
            JsonObject jobj = new JsonObject();
            jobj.Add("total", totalnum);
            jobj.Add("rows", rarray);
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// Retrieves a done case by its step ID through WorkFlowOper.HandDrowBack. The id must
        /// parse as a long, and the returned string is written as the body unchanged.
        /// </summary>
        public void PlanDoneDrowBack(HttpContext context)
        {
            string strid = context.Request["id"];
            WorkFlowOper pwo = new WorkFlowOper();
            string str = pwo.HandDrowBack(Convert.ToInt64(strid));
            context.Response.Write(str);
        }

        /// <summary>
        /// Detail of one done case. Only the first row found for the case number is used, and the
        /// reply is an array holding that one object, or an empty array when nothing matches.
        /// </summary>
        public void PlanDoneDesc(HttpContext context)
        {
            string caseno = context.Request["caseno"];
            PatrolPlanDb planDb = new PatrolPlanDb();
            DataTable dtDesc = planDb.GetPlanDoneDesc(caseno);
            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (dtDesc != null && dtDesc.Rows.Count > 0)
            {
                JsonObject robj = new JsonObject();
                robj.Add("pname", dtDesc.Rows[0]["PLANNAME"].ToString());
                robj.Add("pstime", dtDesc.Rows[0]["PLAN_STARTTIME"].ToString());
                robj.Add("pedtime", dtDesc.Rows[0]["PLAN_ENDTIME"].ToString());
                robj.Add("cname", dtDesc.Rows[0]["案件名称"].ToString());
                robj.Add("cno", dtDesc.Rows[0]["CASENO"].ToString());
                robj.Add("pperson", dtDesc.Rows[0]["承办人"].ToString());
                robj.Add("pfwname", dtDesc.Rows[0]["流程名称"].ToString());
                robj.Add("actname", dtDesc.Rows[0]["活动名称"].ToString());
                robj.Add("cbyj", dtDesc.Rows[0]["承办意见"].ToString());
                robj.Add("cbsj", dtDesc.Rows[0]["承办时间"].ToString());
                robj.Add("ycsj", dtDesc.Rows[0]["延迟时间"].ToString());
                robj.Add("ajzt", dtDesc.Rows[0]["案件状态"].ToString());
                robj.Add("qhd", dtDesc.Rows[0]["前活动"].ToString());
                robj.Add("qcbr", dtDesc.Rows[0]["前承办人"].ToString());
                rarray.Add(robj);
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// Lists the session user's new cases in the plan workflow. The box takes a zero-based page
        /// index, so page 3 with 10 rows asks for index 2. The total comes from a separate count
        /// call with the same condition.
        /// </summary>
        public void GetPlanUndone(HttpContext context)
        {
            NewBox dbox = new NewBox();

            string strworkflow = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
            int flowid = FlowManage.GetFlowIDByCode(strworkflow);
            string txtstrCondion = " 流程ID = " + flowid;
            DataTable dt = dbox.GetUserNewCase(new System.Web.UI.Page(), txtstrCondion, pageSize, pageNumber - 1, "承办时间", false);
            totalnum = dbox.GetUserNewCaseNum(new System.Web.UI.Page(), txtstrCondion);

            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("ID0", dt.Rows[i]["ID0"].ToString());
                    robj.Add("caseno", dt.Rows[i]["案件编号"].ToString());
                    robj.Add("state", dt.Rows[i]["案件状态"].ToString());
                    robj.Add("cname", dt.Rows[i]["案件名称"].ToString());
                    robj.Add("ctime", dt.Rows[i]["承办时间"].ToString());
                    robj.Add("person", dt.Rows[i]["承办人"].ToString());
                    rarray.Add(robj);
                }
            }
            JsonObject jobj = new JsonObject();
            jobj.Add("total", totalnum);
            jobj.Add("rows", rarray);
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// Turns a comma-separated case list into a quoted list before deleting. Quotes are doubled
        /// first, then each comma becomes ',', so "A1,B'2" becomes 'A1','B''2'. The other order
        /// would double the quotes just inserted. A missing caseno throws NullReferenceException,
        /// and the body is the integer DelPlanUndone returns.
        /// </summary>
        public void DelPlanUndone(HttpContext context)
        {
            string caseno = context.Request["caseno"];

            PatrolPlanDb planDb = new PatrolPlanDb();
            caseno = "'" + caseno.Replace("'", "''").Replace(",", "','") + "'";
            int num = planDb.DelPlanUndone(caseno);
            context.Response.Write(num);
        }

        //移交待办
        private void HandOverCase(HttpContext context)
        {
            // Hands several to-do cases over to one undertaker in the plan workflow, acting as the
            // session user. caseno is split on commas so each case is moved. A null return means
            // every handover went through; any other string is sent back as msg with success
            // false.
            PlanHandover ph = new PlanHandover();
            string caseno = context.Request["caseno"];
            string undertakemanid = context.Request["undertakemanid"];
            string undertakeman = context.Request["undertakeman"];
            string desc = context.Request["desc"];
            string planWorkFlow = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
            int workFlowid = MelveTec.EgovInterface.FlowManage.GetFlowIDByCode(planWorkFlow);
            string userId = context.Session["UserID"].ToString();
            string userName = context.Session["UserTrueName"].ToString();
            //计划任务分配
            string backStr = ph.HandOverUndoCaseMul(userId, userName, workFlowid, caseno.Split(','), undertakemanid, desc);
            JsonWriter writer = new JsonWriter();
            JsonObject jobj = new JsonObject();
            if (backStr == null)
            {
                jobj.Add("success", true);
            }
            else
            {
                jobj.Add("success", false);
                jobj.Add("msg", backStr);
            }
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// Lists in-progress cases, limited both to the plan workflow's ID and to the flow name
        /// 巡检计划 (patrol plan). As in the to-do list, the page index is pageNumber - 1 and the total
        /// comes from a separate count.
        /// </summary>
        private void GetPlanTodone(HttpContext context)
        {
            string strworkflow = ConfigurationManager.AppSettings["planWorkFlow"].ToString();
            int flowid = FlowManage.GetFlowIDByCode(strworkflow);
            string strCondion = " 流程ID = " + flowid + " and 流程名称 = '巡检计划'";
            DoingBox dbox = new DoingBox();
            totalnum = dbox.GetUserDoingCaseNum(new System.Web.UI.Page(), strCondion);
            DataSet ds = dbox.GetUserDoingCaseList(new System.Web.UI.Page(), strCondion, pageSize, pageNumber - 1, "承办时间", false);

            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            // Only the first table of the returned set is read.
            if (ds != null && ds.Tables.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("ID0", ds.Tables[0].Rows[i]["ID0"].ToString());
                    robj.Add("ActiveID", ds.Tables[0].Rows[i]["活动ID"].ToString());
                    robj.Add("caseno", ds.Tables[0].Rows[i]["案件编号"].ToString());
                    robj.Add("cname", ds.Tables[0].Rows[i]["案件名称"].ToString());
                    robj.Add("ctime", ds.Tables[0].Rows[i]["承办时间"].ToString());
                    robj.Add("fperson", ds.Tables[0].Rows[i]["前承办人"].ToString());
                    rarray.Add(robj);
                }
            }
            JsonObject jobj = new JsonObject();
            jobj.Add("total", totalnum);
            jobj.Add("rows", rarray);
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 提交反馈信息
        /// </summary>
        /// <param name="context"></param>
        private void InsertFeedbackInfo(HttpContext context)
        {
            string plantypeid = context.Request["plantypeid"];
            string strdatas = context.Request["datas"];
            string[] datass = strdatas.Split('|');
            PatrolPlanDb planDb = new PatrolPlanDb();
            string strerr = "";
            int iret = planDb.InsertFeedbackInfo(plantypeid, datass, ref strerr);
            JsonObject jobj = new JsonObject();
            JsonWriter jwriter = new JsonWriter();
            if (iret > 0)
            {
                jobj.Add("success", true);
            }
            else
            {
                jobj.Add("success", false);
                jobj.Add("msg", strerr);
            }

            jobj.Write(jwriter);
            context.Response.Write(jwriter + "");
        }
        /// <summary>
        /// 获取反馈处置方式
        /// </summary>
        /// <param name="context"></param>
        private void GetFbEventInfo(HttpContext context)
        {
            PatrolPlanDb planDB = new PatrolPlanDb();
            DataTable dt = planDB.GetFbEvent();
            JsonWriter jwriter = new JsonWriter();
            JsonArray jarray = new JsonArray();
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("id", dt.Rows[i]["EVENT_TYPEID"].ToString());
                    robj.Add("text", dt.Rows[i]["EVENT_TYPE"].ToString());
                    jarray.Add(robj);
                }
            }
            jarray.Write(jwriter);
            context.Response.Write(jwriter + "");
        }
        /// <summary>
        /// 按条件查询
        /// </summary>
        /// <param name="context"></param>
        private void GetPatrolPlanByC(HttpContext context)
        {
            string filter = context.Request["filters"];
            if (string.IsNullOrWhiteSpace(context.Request["filters"]))
            {
                filter = "1=1";
            }
            else
            {
                filter = context.Request["filters"];
            }

            if (!string.IsNullOrWhiteSpace(context.Request["planname"]))
            {
                // Single quotes in each value are doubled before the value is placed inside
                // quotes. For example, planname a'b gives " and PLANNAME LIKE '%a''b%'".
                filter += " and PLANNAME LIKE '%" + context.Request["planname"].Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrWhiteSpace(context.Request["planmaker"]))
            {
                filter += " and PLAN_MAKER LIKE '%" + context.Request["planmaker"].Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrWhiteSpace(context.Request["plantype"]))
            {
                filter += " and PLANTYPE='" + context.Request["plantype"].Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(context.Request["plancycle"]))
            {
                filter += " and PLANCYCLE='" + context.Request["plancycle"].Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(context.Request["sttime"]))
            {
                // Both time bounds are inclusive: sttime gives >= and endtime gives <=, each
                // compared against a quoted value.
                filter += " and PLAN_CREATETIME>='" + context.Request["sttime"].Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(context.Request["endtime"]))
            {
                filter += " and PLAN_CREATETIME<='" + context.Request["endtime"].Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(context.Request["planarea"]))
            {
                filter += " and AREANAME='" + context.Request["planarea"].Replace("'", "''") + "'";
            }
            int isfeedback;
            // isfeedback is added only when it parses as an integer, and then without quotes: "1"
            // adds " and ISFEEDBACK=1", while "yes" adds nothing.
            if (!string.IsNullOrWhiteSpace(context.Request["isfeedback"]) && int.TryParse(context.Request["isfeedback"], out isfeedback))
            {
                filter += " and ISFEEDBACK=" + isfeedback;
            }
            PatrolManagerDb patrolDb = new PatrolManagerDb();
            DataTable dtPlan = patrolDb.GetPatrolPlanByC(filter, pageNumber, pageSize, ref totalnum);
            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (dtPlan != null && dtPlan.Rows.Count > 0)
            {
                for (int i = 0; i < dtPlan.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();

                    // This query's key column is id1, which is sent out as ID.
                    robj.Add("ID", dtPlan.Rows[i]["id1"].ToString());
                    robj.Add("PLANNAME", dtPlan.Rows[i]["PLANNAME"].ToString());
                    robj.Add("AREANAME", dtPlan.Rows[i]["AREANAME"].ToString());
                    robj.Add("PTYPE", dtPlan.Rows[i]["PTYPE"].ToString());
                    robj.Add("PLANTYPE", dtPlan.Rows[i]["PLANTYPE"].ToString());
                    robj.Add("PLAN_MAKER", dtPlan.Rows[i]["PLAN_MAKER"].ToString());
                    if (dtPlan.Rows[i]["ISFEEDBACK"].ToString() == "0")
                    {
                        robj.Add("ISFEEDBACK", "否");
                    }
                    else
                    {
                        robj.Add("ISFEEDBACK", "是");
                    }
                    robj.Add("PLAN_CREATETIME", dtPlan.Rows[i]["PLAN_CREATETIME"].ToString());
                    robj.Add("PLANCYCLE", dtPlan.Rows[i]["PLANCYCLE"].ToString());
                    robj.Add("checked", false);
                    rarray.Add(robj);
                }
            }
            JsonObject jobj = new JsonObject();
            jobj.Add("total", totalnum);
            jobj.Add("rows", rarray);
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }
        /// <summary>
        /// 获取巡检计划周期
        /// </summary>
        /// <param name="context"></param>
        private void GetPatrolPlanCycle(HttpContext context)
        {
            PatrolManagerDb patrolDb = new PatrolManagerDb();
            DataTable dtCycle = patrolDb.GetPlanCycle();
            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (dtCycle != null && dtCycle.Rows.Count > 0)
            {
                for (int i = 0; i < dtCycle.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("ID", dtCycle.Rows[i]["ID"].ToString());
                    robj.Add("PLANCYCLE", dtCycle.Rows[i]["PLANCYCLE"].ToString());
                    rarray.Add(robj);
                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }
        /// <summary>
        /// 获取计划类型
        /// </summary>
        /// <param name="context"></param>
        private void GetPatrolPlanType(HttpContext context)
        {
            PatrolManagerDb patrolDb = new PatrolManagerDb();
            DataTable dtPType = patrolDb.GetPlanType();
            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (dtPType != null && dtPType.Rows.Count > 0)
            {
                for (int i = 0; i < dtPType.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("ID", dtPType.Rows[i]["ID"].ToString());
                    robj.Add("PLANTYPE", dtPType.Rows[i]["PLANTYPE"].ToString());
                    rarray.Add(robj);
                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }
        /// <summary>
        /// 获取计划区域
        /// </summary>
        /// <param name="context"></param>
        private void GetPatrolPlanArea(HttpContext context)
        {
            PatrolManagerDb patrolDb = new PatrolManagerDb();
            DataTable dtArea = patrolDb.GetPlanArea();
            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (dtArea != null && dtArea.Rows.Count > 0)
            {
                for (int i = 0; i < dtArea.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("ID", dtArea.Rows[i]["ID"].ToString());
                    robj.Add("AREANAME", dtArea.Rows[i]["AREANAME"].ToString());
                    rarray.Add(robj);
                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 获取计划区域（区域下拉列表中增加"全部"项）
        /// </summary>
        /// <param name="context"></param>
        private void GetPatrolPlanArea2(HttpContext context)
        {
            // Same shape as GetPatrolPlanArea3, but for area type "1". An all entry with id "0"
            // comes first.
            DataTable dtArea = PatrolManagerDb.GetPlanAreaByType("1");//获取街道区域
            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            JsonObject obj = new JsonObject();
            obj.Add("id", "0");
            obj.Add("name", "全部");
            rarray.Add(obj);
            if (dtArea != null && dtArea.Rows.Count > 0)
            {
                for (int i = 0; i < dtArea.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("id", dtArea.Rows[i]["ID"].ToString());
                    robj.Add("name", dtArea.Rows[i]["AREANAME"].ToString());
                    rarray.Add(robj);
                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }  

        /// <summary>
        /// 获取巡检区域（按计划类型获取巡检区域）
        /// </summary>
        /// <param name="context"></param>
        private void GetPatrolPlanArea3(HttpContext context)
        {
            // Area type "0"; the type argument is the only difference from GetPatrolPlanArea2.
            DataTable dtArea = PatrolManagerDb.GetPlanAreaByType("0");//获取自定义巡检区域
            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            JsonObject obj = new JsonObject();
            obj.Add("id", "0");
            obj.Add("name", "全部");
            rarray.Add(obj);
            if (dtArea != null && dtArea.Rows.Count > 0)
            {
                for (int i = 0; i < dtArea.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("id", dtArea.Rows[i]["ID"].ToString());
                    robj.Add("name", dtArea.Rows[i]["AREANAME"].ToString());
                    rarray.Add(robj);
                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 获取执法机构
        /// </summary>
        /// <param name="context"></param>
        private void GetPatrolDepartment(HttpContext context)
        {
            string strall = context.Request["isall"];
            bool isall = false;
            if (!string.IsNullOrWhiteSpace(strall) && strall == "true")
            {
                isall = true;
            }
            PatrolManagerDb patrolDb = new PatrolManagerDb();
            DataTable dtPDepart = patrolDb.GetPatrolDepartment(isall);
            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            if (dtPDepart != null && dtPDepart.Rows.Count > 0)
            {
                for (int i = 0; i < dtPDepart.Rows.Count; i++)
                {
                    JsonObject robj = new JsonObject();
                    robj.Add("ID", dtPDepart.Rows[i]["机构ID"].ToString());
                    robj.Add("Department", dtPDepart.Rows[i]["名称"].ToString());
                    rarray.Add(robj);
                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }
        /// <summary>
        /// 按反馈类型获取反馈项目
        /// </summary>
        /// <param name="context"></param>
        private void GetFBItemByTypeID(HttpContext context)
        {
            string typeid = context.Request["typeid"];
            JsonArray rarray = new JsonArray();
            JsonWriter writer = new JsonWriter();
            if (!string.IsNullOrWhiteSpace(typeid))
            {
                PatrolPlanDb planDb = new PatrolPlanDb();
                DataTable dtFbItem = planDb.GetFBItemByTypeID(typeid);
                if (dtFbItem != null && dtFbItem.Rows.Count > 0)
                {
                    for (int i = 0; i < dtFbItem.Rows.Count; i++)
                    {
                        JsonObject robj = new JsonObject();
                        robj.Add("gname", dtFbItem.Rows[i]["FB_GROUP"].ToString());
                        robj.Add("dtype", dtFbItem.Rows[i]["FB_TYPE"].ToString());
                        robj.Add("fieldname", dtFbItem.Rows[i]["FB_DESC"].ToString());
                        robj.Add("eventdesc", dtFbItem.Rows[i]["EVENT_DESC"].ToString());
                        robj.Add("isTrigger", dtFbItem.Rows[i]["ISTRIGGER"].ToString());
                        // TRIG_CONDITION is split on '-' into name, condition and value, in that
                        // order, and only a triggered item with at least three pieces fills them.
                        // "A-B-C" gives cname A, condition B and cvalue C, and "A-B-C-D" still
                        // gives cvalue C. Every other row gets three empty strings.
                        if (dtFbItem.Rows[i]["ISTRIGGER"].ToString() == "1" && dtFbItem.Rows[i]["TRIG_CONDITION"].ToString().Split('-').Length >= 3)
                        {
                            robj.Add("cname", dtFbItem.Rows[i]["TRIG_CONDITION"].ToString().Split('-')[0]);
                            robj.Add("cvalue", dtFbItem.Rows[i]["TRIG_CONDITION"].ToString().Split('-')[2]);
                            robj.Add("condition", dtFbItem.Rows[i]["TRIG_CONDITION"].ToString().Split('-')[1]);
                        }
                        else
                        {
                            robj.Add("cname", "");
                            robj.Add("cvalue", "");
                            robj.Add("condition", "");
                        }

                        // id is the row's position in this reply, not a database key, so it is
                        // unique only within one response.
                        robj.Add("id", i);
                        rarray.Add(robj);
                    }
                }
            }
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 导入巡检计划
        /// </summary>
        /// <param name="context"></param>
        private void ImportPatrolPlan(HttpContext context)
        {
            // BaseDirectory ends with a separator, so the inner GetParent returns the application
            // folder itself and the outer one returns its parent. For D:\web\CityPatrol\ the
            // folder becomes D:\web\BufFile\OutFiles\UpLoadFiles\PatrolPlan\, and the file name is
            // appended directly.
            string webPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\PatrolPlan\\";
            string filename = context.Request["filename"];
            string creater = context.Request["planmaker"];
            string strerr = "";
            JsonWriter writer = new JsonWriter();
            JsonObject jobj = new JsonObject();
            if (!string.IsNullOrWhiteSpace(filename))
            {
                PatrolPlanDb planDb = new PatrolPlanDb();
                strerr = planDb.ImportPatrolPlan(webPath + filename, creater);
            }
            if (strerr == "success")
            {
                jobj.Add("success", true);
            }
            else
            {
                jobj.Add("success", false);
                jobj.Add("Msg", strerr);
            }
            jobj.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// Lists the departments the session user may see, headed by a 全部 (all) entry, for a
        /// department filter.
        /// </summary>
        private void GetDept(HttpContext context)
        {
            int isall = 0;
            if (!string.IsNullOrWhiteSpace(context.Request["isall"]))
            {
                try
                {
                    isall = Convert.ToInt32(context.Request["isall"]);
                }
                catch (Exception ex)
                {
                    isall = 0;
                }
            }

            // ShowAllPlan from CityPatrol.xml defaults to 1 when the file, the element or the
            // number is missing or bad. It then replaces isall, so the department scope follows
            // the configuration whatever isall the request sent.
            int ShowAllPlan = 1;
            try
            {
                string xmlpath = @"..\xml\CityPatrol.xml";
                xmlpath = AppDomain.CurrentDomain.BaseDirectory + @"CityPatrol\xml\CityPatrol.xml";
                if (File.Exists(xmlpath))
                {
                    XElement xele = XElement.Load(xmlpath);
                    string xval = xele.Element("ShowAllPlan").Value;
                    ShowAllPlan = Convert.ToInt32(xval);
                }
            }
            catch (Exception ex)
            {
            }

            isall = ShowAllPlan;

            PatrolPlanDb planDb = new PatrolPlanDb();
            DataTable dtDeptTemp = null;
            string userId = context.Session["UserID"].ToString();
            // isall == 1 becomes the flag GetDepartment receives, and the department rows that
            // come back through dtDeptTemp drive the reply.
            List<string> deptList = planDb.GetDepartment(userId, isall == 1, ref dtDeptTemp);

            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            JsonObject robj = new JsonObject();
            // The all entry is added first so that it heads the list. Its deptid, built from the
            // IDs of every listed department, is attached after the loop.
            robj.Add("deptname", "全部");
            rarray.Add(robj);
            string deptIds = "0";
            if (dtDeptTemp != null && dtDeptTemp.Rows.Count > 0)
            {
                for (int i = 0; i < dtDeptTemp.Rows.Count; i++)
                {
                    JsonObject obj = new JsonObject();
                    obj.Add("deptid", dtDeptTemp.Rows[i]["机构ID"].ToString());
                    obj.Add("deptname", dtDeptTemp.Rows[i]["名称"].ToString());
                    rarray.Add(obj);
                    deptIds += dtDeptTemp.Rows[i]["机构ID"].ToString() + ",";
                }
                deptIds = deptIds.TrimEnd(',');
            }
            robj.Add("deptid", deptIds);
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// Lists the patrolmen of a department, defaulting deptid to "0" when blank. As in GetDept,
        /// an all entry heads the list and gets the collected user IDs after the loop; each person
        /// is sent as id/username from the 用户ID and 名称 columns.
        /// </summary>
        private void GetPatrolmanByDept(HttpContext context)
        {
            string deptid = "0";
            if (!string.IsNullOrWhiteSpace(context.Request["deptid"]))
            {
                deptid = context.Request["deptid"];
            }
            PatrolPlanDb planDb = new PatrolPlanDb();
            DataTable dtPatroler = null;
            List<string> patrolerList = planDb.GetPatrolmenByDept(deptid, ref dtPatroler);

            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            JsonObject robj = new JsonObject();
            robj.Add("username", "全部");
            rarray.Add(robj);
            string patroler = "0";
            if (dtPatroler != null && dtPatroler.Rows.Count > 0)
            {
                for (int i = 0; i < dtPatroler.Rows.Count; i++)
                {
                    patroler += dtPatroler.Rows[i]["用户ID"].ToString() + ",";
                    JsonObject obj = new JsonObject();
                    obj.Add("id", dtPatroler.Rows[i]["用户ID"].ToString());
                    obj.Add("username", dtPatroler.Rows[i]["名称"].ToString());
                    rarray.Add(obj);
                }
                patroler = patroler.TrimEnd(',');
            }
            robj.Add("id", patroler);
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// 获取机构下除巡检员以外的用户
        /// </summary>
        /// <param name="context"></param>
        private void GetUserByDeptExcludePatrolman(HttpContext context)
        {
            string deptid = "0";
            if (!string.IsNullOrWhiteSpace(context.Request["deptid"]))
            {
                deptid = context.Request["deptid"];
            }
            PatrolPlanDb planDb = new PatrolPlanDb();
            DataTable dtUser = null;
            planDb.GetUserByDeptExcludePatrolman(deptid, ref dtUser);

            JsonWriter writer = new JsonWriter();
            JsonArray rarray = new JsonArray();
            JsonObject robj = new JsonObject();
            robj.Add("username", "全部");
            rarray.Add(robj);
            string sids = "0";
            if (dtUser != null && dtUser.Rows.Count > 0)
            {
                for (int i = 0; i < dtUser.Rows.Count; i++)
                {
                    sids += dtUser.Rows[i]["用户ID"].ToString() + ",";
                    JsonObject obj = new JsonObject();
                    obj.Add("id", dtUser.Rows[i]["用户ID"].ToString());
                    obj.Add("username", dtUser.Rows[i]["名称"].ToString());
                    rarray.Add(obj);
                }
                sids = sids.TrimEnd(',');
            }
            robj.Add("id", sids);
            rarray.Write(writer);
            context.Response.Write(writer + "");
        }

        /// <summary>
        /// Counts non-overlapping occurrences from the length lost when every occurrence is
        /// removed. "a,b,c" with "," loses 2 characters, giving 2; "aaaa" with "aa" becomes "",
        /// giving 4 / 2 = 2. substring must be non-empty, because String.Replace throws
        /// ArgumentException for an empty old value.
        /// </summary>
        private static int SubstringCount(string str, string substring)
        {
            if (str.Contains(substring))
            {
                string strReplaced = str.Replace(substring, "");
                return (str.Length - strReplaced.Length) / substring.Length;
            }
            return 0;
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler for each request. That keeps the
        /// pageNumber, pageSize and totalnum that ProcessRequest writes into instance fields from
        /// being seen by another request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
