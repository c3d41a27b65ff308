/*
 * Exposes offline edit tasks (workflow cases with a stored polygon boundary) as JSON web
 * operations, each taking plain parameters or a form-encoded POST body that a matching Post method
 * parses and forwards. Case rows come from the workflow tables joined to FLOWNODE and FLOW_USERS,
 * and boundaries come from CIV_TASK_INFO, where InsertCivTaskInfo writes a ring as packed doubles
 * and buildPolygon reads it back. Creating, handing over, rolling back and deleting cases goes
 * through WorkFlowSupport, and this code turns its string results into JSON success or error
 * bodies. The class keeps no fields, so concurrent calls share only the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.ServiceModel;

using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

using CityServer.Lawer;
using Newtonsoft.Json;
using CityServer.WorkflowBase;
using CityServer.DataTypes;
using System.Runtime.Serialization.Json;

using System.Collections.Specialized;
using System.Web;
using System.Data.SqlClient;
using System.Data.OleDb;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.OfflineTaskEdit
{
    /// <summary>
    /// 服务功能实现类
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple,MaxItemsInObjectGraph=65536000)]
    public class REST : IREST
    {
        #region 流程相关的操作，创建、处理
        /// <summary>
        /// 功能实现:获取用户正在进行的项目列表
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>案件列表</returns>
        public Message GetDoingCaseList(string userId)
        {
            // Stays empty unless the workflow database type is "sqlserver", in which case the
            // client receives the JSON array "[]".
            List<CaseInfo> lstCaseInfo = new List<CaseInfo>();
            if (ConnectionStringManager.WorkflowDbType == "sqlserver")
            {
                try
                {
                    //首先甄别用户有关项目
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            // Selects the user's current rows (历史标志 0, 现状标志 1) that are at a node
                            // whose 节点类型 is not 2, ordered by ID0 so the list order is stable
                            // between calls.
                            cmd.CommandText = "SELECT t1.ID0,t1.案件编号,t1.案件名称,t1.流程ID,t1.活动ID, t2.节点名称, t1.案件状态, t1.承办时间, t1.移交方向, t1.承办意见 from LANDFLOWGLOB t1, FLOWNODE t2 where t1.活动ID = t2.活动ID and t1.流程ID = t2.流程ID and t1.历史标志=0 and t1.现状标志=1 and t2.节点类型 <> 2 and t1.承办人ID=@userId ORDER BY ID0";
                            // The same command object is reused for the boundary query below, so
                            // @userId stays in its parameter collection alongside the @c
                            // parameters added later.
                            cmd.Parameters.AddWithValue("@userId", userId);
                            string casenos = "";
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    CaseInfo c = new CaseInfo();
                                    // int.Parse and DateTime.Parse on the text form of each column
                                    // throw on a NULL or malformed value, and the outer catch
                                    // turns that into the generic database error.
                                    c.id0 = int.Parse(reader["ID0"].ToString());
                                    c.caseNO = reader["案件编号"].ToString();
                                    c.caseName = reader["案件名称"].ToString();
                                    c.flowId = int.Parse(reader["流程ID"].ToString());
                                    c.activeId = int.Parse(reader["活动ID"].ToString());
                                    c.activeName = reader["节点名称"].ToString();
                                    c.caseState = reader["案件状态"].ToString();
                                    // The handling time is reformatted to a fixed 24-hour pattern
                                    // so clients do not depend on the server's culture.
                                    c.caseTime = DateTime.Parse(reader["承办时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                                    // A 移交方向 value of "-1" marks a case that was sent back; every
                                    // other value, including an empty one, gives false.
                                    c.bRollback = (reader["移交方向"].ToString() == "-1") ? true : false;
                                    // Every case in this list reports the same upload subfolder
                                    // name.
                                    c.subFolder = "OFFLINEEDITTASK";
                                    c.option = reader["承办意见"].ToString();

                                    lstCaseInfo.Add(c);
                                    // Each case number gets its own parameter named by its list
                                    // index, so with three cases the IN list becomes "@c0,@c1,@c2"
                                    // and no case number is inserted as text into the SQL.
                                    cmd.Parameters.AddWithValue("@c" + (lstCaseInfo.Count - 1), c.caseNO);
                                    casenos += "@c" + (lstCaseInfo.Count - 1) + ",";
                                }
                            }

                            //加载案件空间范围信息
                            casenos = casenos.TrimEnd(',');
                            // With no cases the string is empty and the boundary query is skipped,
                            // because "IN ()" would be invalid SQL.
                            if (!string.IsNullOrEmpty(casenos))
                            {
                                // Loads the stored boundary and 区域 for every listed case in one
                                // round trip instead of one query per case.
                                cmd.CommandText = "select CASEID, DOTS, quyu from CIV_TASK_INFO where CASEID in (" + casenos + ")";
                                using (SqlDataReader reader = cmd.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        // A row whose CASEID matches no listed case makes Find
                                        // return null, and a NULL DOTS value fails the byte[]
                                        // cast; either way the exception is caught here and that
                                        // case keeps a null geometry and quyu.
                                        try
                                        {
                                            CaseInfo ci = lstCaseInfo.Find(c => c.caseNO == reader["CASEID"].ToString());
                                            ci.geometry = buildPolygon((byte[])reader["DOTS"]);
                                            ci.quyu = reader["quyu"].ToString();
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure from opening the connection to reading a row is replaced by this
                    // one message, so the client never sees the original exception text.
                    throw new Exception("数据库错误");
                }
            }
            // The list is serialized with Newtonsoft.Json and sent as a raw text body, which keeps
            // the property names as declared on CaseInfo.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(lstCaseInfo), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Decodes a stored boundary: the bytes are consecutive pairs of 8-byte doubles, x then y,
        /// read in the machine's byte order, and all points go into a single ring.
        /// </summary>
        private Polygon buildPolygon(byte[] data)
        {
            Polygon p = new Polygon();
            p.rings = new List<List<List<double>>>();
            List<List<double>> l = new List<List<double>>();

            for (int i = 0; i < data.Length; i += 16)
            {
                List<double> dd = new List<double>();
                dd.Add(BitConverter.ToDouble(data, i));
                dd.Add(BitConverter.ToDouble(data, i + 8));
                l.Add(dd);
            }
            // Only one ring is produced, matching InsertCivTaskInfo, which writes only the first
            // ring of a polygon.
            p.rings.Add(l);
            return p;
        }

        /// <summary>
        /// 功能实现:获取用户正在进行的项目列表[POST]
        /// </summary>
        /// <param name="requestStream">请求数据流，参数：userId</param>
        /// <returns>案件列表</returns>
        public Message GetDoingCaseListPost(Stream requestStream)
        {
            // The body is decoded with the system default code page rather than UTF-8, and
            // ParseQueryString then URL-decodes each name=value pair.
            using (StreamReader streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                // A key that is missing from the body yields null, which is passed on unchanged.
                NameValueCollection nvc = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                string userId = nvc["userId"];
                return GetDoingCaseList(userId);
            }
        }

        /// <summary>
        /// 功能实现:获取下步用户
        /// </summary>
        /// <param name="id0">案件ID0</param>
        /// <param name="nextStep">下一步名称</param>
        /// <returns>节点用户</returns>
        public Message GetFlowNodeUsers(int id0, string nextStep)
        {
            // Gets the tree of next steps for the case, where each child of the root is a
            // candidate next step and its descendants are groups and users.
            var node = CityServer.WorkflowBase.WorkFlowSupport.GetForwordStepHandoverToUsers(id0, "");
            int childLength = node.ChildNodes.Length;
            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable selectNode = null;
            // The step name from the caller only matters when there is more than one candidate; if
            // no child's Text equals nextStep exactly, nothing is selected.
            if (childLength > 1)
            {
                for (int i = 0; i < childLength; i++)
                {
                    if (node.ChildNodes[i].Text == nextStep)
                    {
                        selectNode = node.ChildNodes[i];
                        break;
                    }
                }
            }
            else if (childLength == 1)
            {
                // With exactly one candidate step it is taken whatever nextStep says, so callers
                // may send an empty step name in that case.
                selectNode = node.ChildNodes[0];
            }

            // When no step is selected the response is an object with null text, null value, false
            // flags and no children, not an error.
            FlowNodeUser fnu = new FlowNodeUser();
            if (selectNode != null)
            {
                fnu.text = selectNode.Text;
                fnu.hiddenValue = selectNode.Value;
                // The comparison with true maps the node's flag to a plain bool for the response.
                fnu.showCheckBox = (selectNode.ShowCheckBox == true) ? true : false;
                fnu.bChecked = selectNode.Checked;
                // Children are only built when the step has sub-nodes, so a leaf keeps children as
                // null in the JSON.
                if (selectNode.ChildNodes != null && selectNode.ChildNodes.Length > 0)
                {
                    CreateFlowNodeUsers(selectNode, fnu);
                }
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(fnu), "application/json; charset=utf-8");
        }
        /// <summary>
        /// 功能实现：创建节点和用户树
        /// </summary>
        /// <param name="node"></param>
        private void CreateFlowNodeUsers(MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable node, FlowNodeUser flowNodeUser)
        {
            // A fresh list replaces any earlier children of the target, and child order follows
            // the source tree order.
            flowNodeUser.children = new List<FlowNodeUser>();
            // Recurses depth first, copying text, value and check flags at every level so the JSON
            // mirrors the whole tree below the selected step.
            foreach (var tnode in node.ChildNodes)
            {
                FlowNodeUser fnu = new FlowNodeUser();
                fnu.text = tnode.Text;
                fnu.hiddenValue = tnode.Value;
                fnu.showCheckBox = (tnode.ShowCheckBox == true) ? true : false;
                fnu.bChecked = tnode.Checked;
                if (tnode.ChildNodes != null && tnode.ChildNodes.Length > 0)
                {
                    CreateFlowNodeUsers(tnode, fnu);
                }
                flowNodeUser.children.Add(fnu);
            }
        }
        /// <summary>
        /// 功能实现:获取下步用户[POST]
        /// </summary>
        /// <param name="requestStream">请求数据流，参数：id0, nextStep</param>
        /// <returns>节点用户</returns>
        public Message GetFlowNodeUsersPost(Stream requestStream)
        {
            using (StreamReader streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                // int.Parse throws when id0 is missing or not a whole number, so the request fails
                // before the workflow is called.
                int id0 = int.Parse(nvc["id0"]);
                string nextStep = nvc["nextStep"];
                return GetFlowNodeUsers(id0, nextStep);
            }
        }

        /// <summary>
        /// 功能实现:获取步骤对应功能
        /// </summary>
        /// <param name="activeId">步骤ID</param>
        /// <returns>操作list</returns>
        public Message GetFunCodeLibByHDID(string activeId)
        {
            List<string> lstFunCode = new List<string>();
            if (ConnectionStringManager.WorkflowDbType == "sqlserver")
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            // Returns every FORMID linked to the activity; no rows gives an empty
                            // list rather than an error.
                            cmd.CommandText = "select FORMID from FLOW_FUNCODELIB where 活动ID = @activeId";
                            cmd.Parameters.AddWithValue("@activeId", activeId);
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    lstFunCode.Add(reader["FORMID"].ToString());
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The new exception carries only the message of the original, so its type and
                    // stack trace are lost.
                    throw new Exception(ex.Message);
                }
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(lstFunCode), "application/json; charset=utf-8");
        }
        /// <summary>
        /// 功能实现:获取步骤对应功能[POST]
        /// </summary>
        /// <param name="requestStream">请求数据流，参数activeId</param>
        /// <returns>操作list</returns>
        public Message GetFunCodeLibByHDIDPost(Stream requestStream)
        {
            using (StreamReader streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                string activeId = nvc["activeId"];
                return GetFunCodeLibByHDID(activeId);
            }
        }

        /// <summary>
        /// 功能实现:回退案件
        /// </summary>
        /// <param name="id0">案件ID0</param>
        /// <param name="option">意见</param>
        /// <returns>工作流案件编号</returns>
        public Message HandBackOfflineEditTask(int id0, string option)
        {
            // The case number returned by the workflow is placed into the JSON text exactly as
            // received.
            string doc = CityServer.WorkflowBase.WorkFlowSupport.WFCaseHandBack(id0, option);
            return WebOperationContext.Current.CreateTextResponse("{\"caseNO\":\"" + doc + "\"}", "application/json; charset=utf-8");
        }
        /// <summary>
        /// 功能实现:回退案件[POST]
        /// </summary>
        /// <param name="requestStream">请求数据流，参数id0, option</param>
        /// <returns>工作流案件编号</returns>
        public Message HandBackOfflineEditTaskPost(Stream requestStream)
        {
            using (StreamReader streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                int id0 = int.Parse(nvc["id0"]);
                string option = nvc["option"];

                return HandBackOfflineEditTask(id0, option);
            }
        }

        #endregion

        //创建离线编辑任务
        public Message CreateOfflineEditTask(int userId, string taskName, string taskState, string option, string quyu, string geometry)
        {
            // The overlap test runs only when a geometry is supplied, and it comes before the name
            // checks, so an overlapping area is reported even when the name is also taken.
            if (!string.IsNullOrEmpty(geometry))
            {
                Polygon polygon = Polygon.fromJSON(geometry);
                List<Polygon> lst = new List<Polygon>();

                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // Collects the boundaries of every current, not deleted case of the '离线任务'
                        // flow, for all handlers, because a new task must not overlap any of them.
                        cmd.CommandText = "SELECT t5.DOTS from LANDFLOWGLOB t1, FLOWNODE t2, FLOW_USERS t3, FLOWCTRLTBL t4, CIV_TASK_INFO t5 where t5.CASEID = t1.案件编号 and t1.活动ID = t2.活动ID and t2.流程ID = t4.流程ID and t4.流程名称='离线任务' and t1.历史标志=0 and t1.现状标志=1 and t1.承办人ID= t3.用户ID AND t2.节点名称 <> '已删除'";
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                lst.Add(buildPolygon((byte[])reader["DOTS"]));
                            }
                        }
                    }
                }

                // Stops at the first existing boundary that intersects, so only one fault is
                // returned however many tasks overlap.
                foreach (Polygon p in lst)
                {
                    if (polygon.intersects(p))
                    {
                        return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("任务区域与已有任务重叠"), "application/json; charset=utf-8");
                    }
                }

            }

            // The task name becomes a folder under the app server's task directory, and an
            // existing folder of that name blocks creation.
            string filePath = AppServerSettings.AppServer + @"\task\" + taskName;

            // Name conflicts are answered in two forms: a folder clash uses Utils.ToJSONFault,
            // while a database clash uses the literal error object with code 1001.
            if (Directory.Exists(filePath))
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("该任务名称已被占用"), "application/json; charset=utf-8");
            }
            else
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // Counts cases in FLOWDOINGCASE with the same name; a null task name is
                        // sent as an empty string because AddWithValue cannot bind null.
                        cmd.CommandText = "select count(*) from FLOWDOINGCASE where 案件名称=@taskName";
                        cmd.Parameters.AddWithValue("@taskName", taskName ?? string.Empty);
                        // ExecuteScalar's result is parsed from text, so any count of one or more
                        // rejects the request.
                        if (int.Parse(cmd.ExecuteScalar().ToString()) > 0)
                        {
                            return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"任务名称重复\",\"code\":\"1001\"}}", "application/json; charset=utf-8");
                        }
                    }
                }
                // Creates the case with the user id both as a number and as text; the geometry is
                // used here only for the overlap test and is stored by InsertCivTaskInfo under the
                // returned case number.
                string caseNO = WorkFlowSupport.WFCreateNewCase("离线任务", "离线编辑", userId, userId.ToString(), taskName, taskState, option, quyu);//工作流创建

                return WebOperationContext.Current.CreateTextResponse("{\"caseNO\":\"" + caseNO + "\"}", "application/json; charset=utf-8");
            }
        }

        //创建案件[POST]
        public Message CreateOfflineEditTaskPost(Stream requestStream)
        {
            using (StreamReader streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                // userId must be numeric because the workflow call takes an int, while the other
                // fields stay null when absent.
                int userId = int.Parse(nvc["userId"]);
                string taskName = nvc["taskName"];
                string taskState = nvc["taskState"];
                string option = nvc["option"];
                string quyu = nvc["quyu"];
                string geometry = nvc["geometry"];

                return CreateOfflineEditTask(userId, taskName, taskState, option, quyu, geometry);
            }
        }

        /// <summary>
        /// 功能实现: 删除离线编辑任务
        /// </summary>
        /// <param name="caseNO">案件编号</param>
        /// <returns></returns>
        public Message DeleteOfflineEditTask(string caseNO)
        {
            // The workflow returns null or an empty string on success and an error text otherwise.
            string strResult = CityServer.WorkflowBase.WorkFlowSupport.WFDeleteOneCase(caseNO);
            // The error text is placed into the JSON string as received, under errorMessage, which
            // is a different shape from the error object used by the create and hand-over calls.
            if (string.IsNullOrEmpty(strResult))
            {
                return WebOperationContext.Current.CreateTextResponse("{\"success\":true}", "application/json; charset=utf-8");
            }
            else
            {
                return WebOperationContext.Current.CreateTextResponse("{\"errorMessage\":\"" + strResult + "\"}", "application/json; charset=utf-8");

            }
        }
        /// <summary>
        /// 功能实现:删除离线编辑任务[POST]
        /// </summary>
        /// <param name="requestStream">请求数据流，参数：caseNO</param>
        /// <returns></returns>
        public Message DeleteOfflineEditTaskPost(Stream requestStream)
        {
            using (StreamReader streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                string caseNO = nvc["caseNO"];
                return DeleteOfflineEditTask(caseNO);
            }
        }

        /// <summary>
        /// 功能实现:移交案件
        /// </summary>
        /// <param name="id0">表格自增号</param>
        /// <param name="activeId">活动ID</param>
        /// <param name="userId">用户ID</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="option">意见</param>
        /// <returns>提示信息</returns>
        public Message HandOverOfflineEditTask(int id0, int activeId, string userId, string caseNo, string option)
        {
            // Moves the case to the next activity for the given user with the handler's opinion.
            string result = WorkFlowSupport.OfflineEditHandOver(id0, activeId, userId, caseNo, option);
            // Any non-empty result means failure, but the client always gets the fixed message
            // with code 1001 and the workflow's own text is dropped.
            if (string.IsNullOrEmpty(result))
                return WebOperationContext.Current.CreateTextResponse("{\"success\":true}", "application/json; charset=utf-8");
            else
                return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"移交失败\",\"code\":\"1001\"}}", "application/json; charset=utf-8");
        }
        /// <summary>
        /// 功能实现:移交案件[POST]
        /// </summary>
        /// <param name="requestStream">请求数据流，参数id0， activeId， caseNo</param>
        /// <returns>提示信息</returns>
        public Message HandOverOfflineEditTaskPost(Stream requestStream)
        {
            using (StreamReader streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                // Both id0 and activeId must parse as integers; userId, caseNo and option are
                // passed as they arrive, null included.
                int id0 = int.Parse(nvc["id0"]);
                int activeId = int.Parse(nvc["activeId"]);
                string caseNo = nvc["caseNo"];
                string userId = nvc["userId"];
                string option = nvc["option"];

                return HandOverOfflineEditTask(id0, activeId, userId, caseNo, option);
            }
        }

        #region 本地数据库中的工程表，少部分属性，无法进行工作流的操作，需要在此处进行
        /// <summary>
        /// 案件封装类
        /// </summary>
        public class CaseInfo
        {
            //ID0
            public int id0 { get; set; }
            //案件编号
            public string caseNO { get; set; }
            //案件名称
            public string caseName { get; set; }
            //流程ID
            public int flowId { get; set; }
            //活动ID
            public int activeId { get; set; }
            //节点名称
            public string activeName { get; set; }
            //案件状态
            public string caseState { get; set; }
            //承办时间
            public string caseTime { get; set; }
            //项目区
            public CityServer.DataTypes.Polygon geometry { get; set; }
            //上传文件子文件夹
            public string subFolder { get; set; }
            //区域
            public string quyu { get; set; }
            //是否回退
            public bool bRollback { get; set; }
            //承办人意见
            public string option { get; set; }
            //下一步用户名
            public string underTakenMan { get; set; }
        }

        /// <summary>
        /// 节点级联查询局部用户等内容封装类
        /// </summary>
        public class FlowNodeUser
        {
            /// <summary>
            /// Display text of the tree node.
            /// </summary>
            public string text { get; set; }
            /// <summary>
            /// The node's Value, sent to the client to identify the node or user when a selection
            /// is submitted.
            /// </summary>
            public string hiddenValue { get; set; }
            public bool showCheckBox { get; set; }
            public bool bChecked { get; set; }
            /// <summary>
            /// Null for a leaf node, because children are only created when the source node has
            /// sub-nodes.
            /// </summary>
            public List<FlowNodeUser> children { get; set; }
        }

        /// <summary>
        /// Stores the boundary of a case in CIV_TASK_INFO, converting the JSON geometry into the
        /// packed double pairs that buildPolygon reads back.
        /// </summary>
        public Message InsertCivTaskInfo(string userId, string caseNO, string prjguid, string geometry, string geometryType, string quyu)
        {
            // The project id is stored wrapped in braces, so "abc" is written as "{abc}".
            prjguid = "{" + prjguid + "}";
            Geometry geometryObj = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
            List<Byte> data = new List<byte>();
            // Only the first ring of a polygon is stored; two points (1,2) and (3,4) become 32
            // bytes, the doubles 1, 2, 3 and 4 in order.
            if (geometryObj is Polygon)
            {
                foreach (List<double> coord in (geometryObj as Polygon).rings[0])
                {
                    data.AddRange(BitConverter.GetBytes(coord[0]));
                    data.AddRange(BitConverter.GetBytes(coord[1]));
                }
            }
            else if (geometryObj is Extent)
            {
                // An extent becomes a closed five-point ring that runs from (xmin,ymin) up to
                // (xmin,ymax), across to (xmax,ymax), down to (xmax,ymin) and back to the start,
                // which is 80 bytes.
                Extent extent = geometryObj as Extent;
                data.AddRange(BitConverter.GetBytes(extent.xmin));
                data.AddRange(BitConverter.GetBytes(extent.ymin));
                data.AddRange(BitConverter.GetBytes(extent.xmin));
                data.AddRange(BitConverter.GetBytes(extent.ymax));
                data.AddRange(BitConverter.GetBytes(extent.xmax));
                data.AddRange(BitConverter.GetBytes(extent.ymax));
                data.AddRange(BitConverter.GetBytes(extent.xmax));
                data.AddRange(BitConverter.GetBytes(extent.ymin));
                data.AddRange(BitConverter.GetBytes(extent.xmin));
                data.AddRange(BitConverter.GetBytes(extent.ymin));
            }

            // A geometry of any other kind leaves the data empty, and the row is then stored with
            // an empty DOTS value.
            if (!string.IsNullOrEmpty(caseNO) && ConnectionStringManager.WorkflowDbType == "sqlserver")
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "insert into CIV_TASK_INFO(CASEID,PRJGUID,DOTS, QUYU) values(@caseNO, @prjguid, @dots, @quyu)";
                            cmd.Parameters.AddWithValue("@caseNO", caseNO);
                            cmd.Parameters.AddWithValue("@prjguid", prjguid);
                            // The byte array is bound with the SQL Server Image type explicitly
                            // rather than through AddWithValue type inference.
                            cmd.Parameters.Add("@dots", System.Data.SqlDbType.Image).Value = data.ToArray();
                            cmd.Parameters.AddWithValue("@quyu", quyu ?? string.Empty);
                            // Exactly one inserted row counts as success; anything else raises an
                            // error that the catch below passes on by message.
                            if (cmd.ExecuteNonQuery() != 1)
                            {
                                throw new Exception("CIV_TASK_INFO写入失败");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Rethrows with only the original message, so the client sees the same text
                    // whether the insert count or the database failed.
                    throw new Exception(ex.Message);
                }
            }
            // Success is also reported when nothing was written because the case number was empty
            // or the database is not SQL Server.
            return WebOperationContext.Current.CreateTextResponse("{\"success\":true}", "application/json; charset=utf-8");
        }

        public Message InsertCivTaskInfoPost(Stream requestStream)
        {
            using (StreamReader streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                string userId = nvc["userId"];
                string caseNO = nvc["caseNO"];
                string prjguid = nvc["prjguid"];
                string geometry = nvc["geometry"];
                string geometryType = nvc["geometryType"];
                string quyu = nvc["quyu"];

                return InsertCivTaskInfo(userId, caseNO, prjguid, geometry, geometryType, quyu);
            }
        }

        //增加办结案件查询统计功能
        public Message QueryOfflineEditTaskInfo(string strCon)
        {
            //查询结果数组
            List<CaseInfoEx> listCaseInfo = new List<CaseInfoEx>();
            //数据库连接字符串
            string strConn = string.Empty;
            //案件表
            string strCaseInfoTable = "FLOW_CASEINFO";
            //查先案件交办表
            string strFlowCaseByActive = string.Format("select 案件编号, max (活动ID) AS MAX活动ID, MIN(活动ID) as MIN活动ID  \r\n                                            from {0}  \r\n                                            where 历史标志 <> 4 group by 案件编号", "LANDFLOWGLOB");
            //查询已交办案件
            string strFlowCaseDelEx = string.Format("select t1.案件编号, t1.活动ID, t1.承办时间, t1.承办人ID  ,t2.MIN活动ID, t1.历史标志 \r\n                                             from {0} t1  \r\n\t\t\t                                 join ({1}) t2 on  \r\n                                             t1.案件编号 = t2.案件编号 and t1.活动ID = t2.MAX活动ID", "LANDFLOWGLOB", strFlowCaseByActive);
            //查询最先未删除案件表
            string strSelectCaseTable2 = string.Format("select t3.承办时间, t3.案件编号, t3.活动ID, t3.历史标志, t3.承办人ID, t4.承办人ID as 创建人ID \r\n                                            from ( {0} )t3 \r\n\t\t                                    left join {1} t4 \r\n                                            on t4.活动ID = t3.MIN活动ID\t and t3.案件编号 = t4.案件编号\t",
                                            strFlowCaseDelEx, "LANDFLOWGLOB");
            //查询最先未删除案件办理人表（只含活动ID）
            string strSelectCaseTable3 = string.Format("select t5.案件编号, t5.活动ID, t5.承办时间, t5.历史标志,t5.创建人ID, t6.名称 as 承办人名称 \r\n                                            from ({0}) t5 \r\n                                            left join {1} t6 \r\n                                            on t5.承办人ID = t6.用户ID ", strSelectCaseTable2, "FLOW_USERS");
            //查询最先未删除案件办理人表（含活动ID及名称）
            string strSelectCaseTable4 = string.Format("select t7.案件编号, t7.活动ID, t7.历史标志, t7.承办人名称, t7.承办时间, t8.名称 as 创建人名称, t9.节点名称 \r\n                                            from ({0})t7 \r\n                                            left join FLOW_USERS t8 \r\n                                            on t7.创建人ID = t8.用户ID \r\n                                            left join {1} t9 \r\n                                            on t7.活动ID = t9.活动ID", strSelectCaseTable3, "FLOWNODE");
            //查询插入空间区域表描述信息表
            strConn = string.Format("select a.案件编号,a.案件名称, a.流程ID, a.开始时间, a.办结时间, b.承办时间,b.节点名称, b.承办人名称,b.创建人名称, b.活动ID, b.历史标志 \r\n                                            from {0} a \r\n                                            join ({1})b \r\n                                            on a.案件编号 = b.案件编号", strCaseInfoTable, strSelectCaseTable4);

            //查询关联的空间区域文件（新版本的CIV_TASK_INFO 与本地数据库关联查询）
            bool isExist = IsExistQUYU();
            // The query is built as nested derived tables: LANDFLOWGLOB rows with 历史标志 other than
            // 4 are grouped per case for the highest and lowest 活动ID; the row at the highest gives
            // the latest step, its handler and 历史标志; the row at the lowest gives 创建人ID; FLOW_USERS
            // and FLOWNODE turn both ids and the activity into names; FLOW_CASEINFO adds the case
            // name and start and finish times. QUYU is added only when CIV_TASK_INFO has that
            // column.
            if (isExist)
            {
                // The inner join with CIV_TASK_INFO drops every case that has no stored boundary.
                strConn = string.Format("select c.*, d.QUYU, d.DOTS from ({0})c join CIV_TASK_INFO d on c.案件编号 = d.CASEID", strConn);
            }
            else
            {
                // Without a QUYU column caseBelongReg stays empty for every row.
                strConn = string.Format("select c.*, d.DOTS from ({0})c join CIV_TASK_INFO d on c.案件编号 = d.CASEID", strConn);
            }
            //最终查询（根据查询条件查询）
            if (!string.IsNullOrEmpty(strCon))
            {
                // The caller's condition is inserted as SQL text into a WHERE clause over the
                // combined result, so it must use the column names selected above, such as 案件编号 or
                // 历史标志; an empty condition returns all rows.
                strConn = string.Format(" select * from ({0}) q  where {1}", strConn, strCon);
            }
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = strConn;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            //遍历结果集并向CaseInfoEx对象赋值
                            CaseInfoEx caseInfo = new CaseInfoEx();
                            caseInfo.caseName = reader["案件编号"].ToString();
                            // flowId holds 历史标志 here: 0 gives "未完成", 1 gives "已完成", 4 gives "已删除",
                            // and any other value also gives "未完成".
                            int flowId = int.Parse(reader["历史标志"].ToString());
                            if (flowId == 0)
                            {
                                caseInfo.caseState = "未完成";
                            }
                            else if (flowId == 1)
                            {
                                caseInfo.caseState = "已完成";
                            }
                            else if (flowId == 4)
                            {
                                caseInfo.caseState = "已删除";
                            }
                            else
                            {
                                caseInfo.caseState = "未完成";
                            }
                            caseInfo.caseNodeName = reader["节点名称"].ToString();
                            caseInfo.caseUnderPeople = reader["承办人名称"].ToString();
                            caseInfo.caseCreateProple = reader["创建人名称"].ToString();
                            caseInfo.caseBeginTime = reader["开始时间"].ToString();
                            caseInfo.caseUnderTime = reader["承办时间"].ToString();
                            caseInfo.caseFinishTime = reader["办结时间"].ToString();

                            // A duration is only computed for finished cases with a finish time;
                            // if the finish is 26.5 hours after the start, caseTotalTime becomes
                            // "1.02:30:00".
                            if (flowId == 1 && !string.IsNullOrEmpty(caseInfo.caseFinishTime))
                            {
                                DateTime startWorkTime = DateTime.Parse(caseInfo.caseBeginTime);
                                DateTime endWorlAcTime = DateTime.Parse(caseInfo.caseFinishTime);
                                TimeSpan timeTotal = endWorlAcTime - startWorkTime;
                                caseInfo.caseTotalTime = timeTotal.ToString();
                            }
                            // QUYU is read only when the query selected it, since reading a column
                            // that is not in the result set would throw.
                            if (isExist)
                            {
                                caseInfo.caseBelongReg = reader["QUYU"].ToString();
                            }

                            //获取区域范围信息
                            Polygon polygon = buildPolygon((byte[])reader["DOTS"]);   //自定义Polygon类解析超图Geometry数据
                            // The stored bytes are decoded with buildPolygon, so a NULL DOTS value
                            // fails the cast and ends the whole query with an exception.
                            string dataRange = string.Empty;    //区域范围数据
                            // Writes each point as "x,y;" with a trailing semicolon, so points
                            // (1,2) and (3,4) give "1,2;3,4;", formatted with the server's current
                            // culture.
                            foreach (List<double> coord in polygon.rings[0])
                            {
                                dataRange += string.Format("{0},{1};", coord[0], coord[1]);
                            }
                            caseInfo.caseRegGeomInfo = dataRange;
                            //向案件结果集中添加遍历的数据
                            listCaseInfo.Add(caseInfo);
                        }
                    }
                }
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(listCaseInfo), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 封装CaseInfoEx汇总数据类
        /// </summary>
        public class CaseInfoEx
        {
            //案件编号
            public string caseName;
            //案件状态
            public string caseState;
            //案件节点名称
            public string caseNodeName;
            //案件承办人名称
            public string caseUnderPeople;
            //案件创建人名称
            public string caseCreateProple;
            //案件开始时间
            public string caseBeginTime;
            //案件承办时间
            public string caseUnderTime;
            //案件结束时间
            public string caseFinishTime;
            //案件正常办理总时间
            public string caseTotalTime;
            //所属区域
            public string caseBelongReg;
            /// <summary>
            /// Boundary text built from the stored ring, as pairs "x,y;" one after another.
            /// </summary>
            public string caseRegGeomInfo;
            /// <summary>
            /// Starts the other text fields as empty strings so fields that a row does not fill
            /// serialize as "" instead of null.
            /// </summary>
            public CaseInfoEx()
            {
                caseName = string.Empty;
                caseState = string.Empty;
                caseNodeName = string.Empty;
                caseUnderPeople = string.Empty;
                caseCreateProple = string.Empty;
                caseBeginTime = string.Empty;
                caseUnderTime = string.Empty;
                caseFinishTime = string.Empty;
                caseTotalTime = string.Empty;
                caseBelongReg = string.Empty;
            }
        } 

        //检查数据库中的QUYU字段是否存在
        private bool IsExistQUYU()
        {
            // Reports whether CIV_TASK_INFO has a QUYU column by reading the result schema;
            // FieldCount and GetName describe the columns even when the table has no rows.
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT TOP 1 * FROM CIV_TASK_INFO";
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader == null)
                                return false;
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                // The name is compared in upper case, so "quyu", "Quyu" and "QUYU"
                                // all match.
                                if (reader.GetName(i).ToUpper() == "QUYU")
                                    return true;
                            }
                            return false;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // Any failure, such as a missing table or no connection, is treated as the column
                // not existing.
                return false;
            }
        }
        /// <summary>
        /// 获取所有的离线编辑边界
        /// </summary>
        /// <returns></returns>
        public Message GetAllTaskEdge()
        {
            // Returns the same CaseInfo shape as GetDoingCaseList but for every handler, with the
            // handler's name and the boundary read in one joined query instead of a second lookup.
            List<CaseInfo> lstCaseInfo = new List<CaseInfo>();
            if (ConnectionStringManager.WorkflowDbType == "sqlserver")
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            // Joins the current rows (历史标志 0, 现状标志 1) of the '离线任务' flow that are
                            // not at a node named '已删除' with FLOW_USERS and CIV_TASK_INFO, so
                            // cases without a boundary or an unknown handler are left out.
                            cmd.CommandText = "SELECT t1.ID0,t1.案件编号,t1.案件名称,t1.流程ID,t1.活动ID, t2.节点名称, t1.案件状态, t1.承办时间, t1.移交方向, t1.承办意见, t3.名称, t5.DOTS, t5.quyu from LANDFLOWGLOB t1, FLOWNODE t2, FLOW_USERS t3, FLOWCTRLTBL t4, CIV_TASK_INFO t5 where t5.CASEID = t1.案件编号 and t1.活动ID = t2.活动ID and t2.流程ID = t4.流程ID and t4.流程名称='离线任务' and t1.历史标志=0 and t1.现状标志=1 and t1.承办人ID= t3.用户ID AND t2.节点名称 <> '已删除'";
                            string casenos = "";
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    CaseInfo c = new CaseInfo();
                                    c.id0 = int.Parse(reader["ID0"].ToString());
                                    c.caseNO = reader["案件编号"].ToString();
                                    c.caseName = reader["案件名称"].ToString();
                                    c.flowId = int.Parse(reader["流程ID"].ToString());
                                    c.activeId = int.Parse(reader["活动ID"].ToString());
                                    c.activeName = reader["节点名称"].ToString();
                                    c.caseState = reader["案件状态"].ToString();
                                    c.caseTime = DateTime.Parse(reader["承办时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");

                                    c.bRollback = (reader["移交方向"].ToString() == "-1") ? true : false;
                                    c.subFolder = "OFFLINEEDITTASK";
                                    c.option = reader["承办意见"].ToString();
                                    c.underTakenMan = reader["名称"].ToString();
                                    // Unlike GetDoingCaseList, a NULL or malformed boundary is not
                                    // caught per row here, so it ends the whole call with the
                                    // generic database error.
                                    c.geometry = buildPolygon((byte[])reader["DOTS"]);
                                    c.quyu = reader["quyu"].ToString();
                                    lstCaseInfo.Add(c);
                                    casenos += "'" + c.caseNO + "',";
                                }
                            }
                        }
                    }
                }
                catch
                {
                    throw new Exception("数据库错误");
                }
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(lstCaseInfo), "application/json; charset=utf-8");

        }

        /// <summary>
        /// 功能实现:移交删除离线任务
        /// </summary>
        /// <param name="id0">表格自增号</param>
        /// <param name="activeId">活动ID</param>
        /// <param name="userId">用户ID</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="option">意见</param>
        /// <returns>提示信息</returns>
        public Message HandDelOfflineEditTask(int id0, int activeId, string userId, string caseNo, string option)
        {
            // Sends the case to deletion through the workflow, taking the same arguments as a
            // normal hand-over.
            string result = WorkFlowSupport.OfflineDelHandOver(id0, activeId, userId, caseNo, option);
            // As with HandOverOfflineEditTask, any non-empty workflow result is reported only as
            // the fixed "移交失败" error with code 1001.
            if (string.IsNullOrEmpty(result))
                return WebOperationContext.Current.CreateTextResponse("{\"success\":true}", "application/json; charset=utf-8");
            else
                return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"移交失败\",\"code\":\"1001\"}}", "application/json; charset=utf-8");
        }
        /// <summary>
        /// 功能实现:移交删除离线任务[POST]
        /// </summary>
        /// <param name="requestStream">请求数据流，参数id0， activeId， caseNo</param>
        /// <returns>提示信息</returns>
        public Message HandDelOfflineEditTaskPost(Stream requestStream)
        {
            using (StreamReader streamReader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
                // The form keys match the hand-over call, so clients send the same fields whether
                // they hand a task over or hand it over for deletion.
                int id0 = int.Parse(nvc["id0"]);
                int activeId = int.Parse(nvc["activeId"]);
                string caseNo = nvc["caseNo"];
                string userId = nvc["userId"];
                string option = nvc["option"];

                return HandDelOfflineEditTask(id0, activeId, userId, caseNo, option);
            }
        }
        #endregion

    }
}
