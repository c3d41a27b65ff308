/*
 * Serves the offline map-editing workflow over WCF REST. ClipMap2Civproj asks the GIS server to
 * cut the map into a civproj project and stores it in a per-task folder. InsertCivTaskInfo records
 * the task's outline as packed X/Y doubles, and buildPolygon later rebuilds it for the SQL Server
 * case lists. The Create, Delete, HandBack and HandOver calls pass case state changes to
 * WorkFlowSupport. FileDownload and FileUpload move civproj files in and out of the same folder,
 * which GetTaskPath resolves under one task root. Each *Post method reads a form-encoded body and
 * forwards its fields to the matching typed method.
 */
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.OracleClient;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using System.Web.Configuration;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using HttpMultipartParser = CityServer.Lawer.HttpMultipartParser;
// The workflow helper: 128's, of which this part's WorkFlowSupport.cs is a copy (left out of the build).
using WorkFlowSupport = CityServer.WorkflowBase.WorkFlowSupport;

namespace Peldavia.MapGISCitySvr.OfflineTaskEdit
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets one instance serve calls in parallel. The class has no fields,
    /// so each call keeps its state in locals, the database and files on disk.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed), ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class OfflineTaskEditREST : IOfflineTaskEditREST, IServiceLawer, IDisposable, IServiceBehavior
    {
        /// <summary>
        /// 补充剪裁地图到civproj
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="taskName">后端案件名称</param>
        /// <param name="geometry">几何图形串</param>
        /// <param name="geometryType">几何图形类型</param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message ClipMap2Civproj(string mapServerName, string userName, string geometry, string geometryType, string caseNO, string taskName, string quyu)
        {
            // A service name that SvrTool does not know gives null here, and the call then ends
            // with an exception instead of a response.
            MapInfo info = _GetMapInfo(mapServerName);
            if (info == null) throw new Exception("服务不存在");
            GisSeverClient gis = new GisSeverClient();
            // Aux1 must hold a whole number, or int.Parse throws FormatException before any
            // request is sent.
            gis.InitWebSvr(info.LayersInfo.MapDataSource.DSN, int.Parse(info.LayersInfo.MapDataSource.Aux1));
            PwCreateNewTaskOper oper = new PwCreateNewTaskOper();

            oper.opName = "GVP_EditOper.G_CreateTaskEx";
            oper.IP = GetClientIP();
            oper.mapName = info.LayersInfo.MapDataSource.Aux2;
            // strUserId carries the case number, not the user. The user name goes into
            // strInputPeople below.
            oper.strUserId = caseNO;
            // Layer IDs are joined with commas and then turned into the pipe-separated list the
            // operation expects. For example, layers 3, 5 and 8 become "3|5|8", and a map with no
            // layers gives an empty string.
            oper.strLayerIDList = GetLayerIds(info).Replace(',', '|');
            oper.strTaskName = taskName;
            oper.strRegName = quyu;
            oper.strInputPeople = userName;
            BaseResultInfo result = null;
            // The geometry type picks the clip filter. Any other value, including null, clips the
            // whole map with QUERY_ALL and ignores the geometry string.
            switch (geometryType)
            {
                // A polyline is handled like a polygon, so the clip area is the polygon built from
                // its points.
                case "Polyline":
                case "Polygon":
                    {
                        oper.nRectType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                        List<D_Dot> list = new List<D_Dot>();
                        // Only ring 0 is sent. Each MapPoint is copied into a D_Dot, and nPolyLen
                        // is set to the number of points copied.
                        MapPoint[] pts = new Filter_Con_Geom(geometryType, geometry).GetQueryPolygon().Pts(0);
                        for (int i = 0; i < pts.Length; i++)
                        {
                            D_Dot d = new D_Dot();
                            d.x = pts[i].X;
                            d.y = pts[i].Y;
                            list.Add(d);
                        }
                        oper.pPolyXY = list.ToArray();
                        oper.nPolyLen = list.Count;
                    }
                    break;
                case "Envelope":
                    {
                        oper.nRectType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                        D_Rect rect = new D_Rect();
                        Filter_Con_Geom filter = new Filter_Con_Geom(geometryType, geometry);
                        rect.xmin = filter.GetQueryEnvelope().XMin;
                        rect.ymin = filter.GetQueryEnvelope().YMin;
                        rect.xmax = filter.GetQueryEnvelope().XMax;
                        rect.ymax = filter.GetQueryEnvelope().YMax;
                        oper.rect = rect;
                    }
                    break;
                default:
                    oper.nRectType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                    break;
            }

            // Any exception from the GIS request becomes a null reply rather than a fault.
            try
            {
                result = gis.SendRequest(oper);
            }
            catch
            {
                return null;
            }
            // An ErrFlag other than 1 means the server refused the request, and the method again
            // returns null.
            if (result.ErrFlag != 1) return null;
            byte[] req = result.rtnData;
            // rtnData holds three parts split by the byte value 35: the project guid text, a
            // middle part that is skipped, and then the civproj bytes. For example, with [g1 g2 g3
            // 35 m m 35 b1 b2] the first separator is at 3, so data1 has 3 bytes. The second
            // separator is at 6, so data gets 9-6-1 = 2 bytes.
            int pos = Array.IndexOf(req, (byte)35);
            byte[] data1 = new byte[pos];
            Array.Copy(req, 0, data1, 0, data1.Length);
            // Encoding.Default is the machine's ANSI code page, so the guid text is decoded the
            // way the server wrote it.
            string info2 = Encoding.Default.GetString(data1);
            // The braces are removed here. InsertCivTaskInfo puts them back when the client later
            // sends this prjguid to it.
            info2 = info2.Replace("{", "").Replace("}", "");

            pos = Array.IndexOf(req, (byte)35, pos + 1);
            byte[] data = new byte[req.Length - pos - 1];
            Array.Copy(req, pos + 1, data, 0, data.Length);
            // The project goes to task root\taskName\taskName.civproj, and WriteAllBytes
            // overwrites an earlier clip of the same name. FileDownload and
            // UpLoadOfflineEditTaskFile rebuild this path from the part of the file name before
            // the dot.
            string path = GetTaskPath(taskName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            File.WriteAllBytes(GetTaskPath(taskName + "\\" + taskName + ".civproj"), data);
            // The fileName and subFolder values in this JSON are the ones a client passes back to
            // FileDownload to fetch the project.
            return WebOperationContext.Current.CreateTextResponse("{\"fileName\":\"" + taskName + ".civproj\", \"subFolder\":\"OfflineEditTask\", \"prjguid\":\"" + info2 + "\"}",
                "application/json; charset=utf-8");
        }

        public System.ServiceModel.Channels.Message ClipMap2CivprojPost(string mapServerName, System.IO.Stream requestStream)
        {
            // The body is read as a URL-encoded form. A key that is absent reaches ClipMap2Civproj
            // as null.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return ClipMap2Civproj(mapServerName, nvc["userName"], nvc["geometry"], nvc["geometryType"], nvc["caseNO"], nvc["taskName"], nvc["quyu"]);
            }
        }

        public MapInfo _GetMapInfo(string ServerName)
        {
            return SvrTool.GetMapInfo(ServerName);
        }

        private static string GetTaskPath(string relativePath)
        {
            // The base directory is made absolute and ends with a separator. The combined path is
            // made absolute too, which resolves any ".." segments, and must still start with the
            // base. For example, "t1\..\..\x" resolves outside the task folder and throws
            // ArgumentException. The trailing separator means a sibling folder such as "tasks"
            // does not pass the prefix test.
            string baseDir = Path.GetFullPath(EnvironmentTool.BufFilePath + "\\task\\");
            string fullPath = Path.GetFullPath(baseDir + relativePath);
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("文件路径无效");
            return fullPath;
        }

        /// <summary>
        /// Returns an empty string when Layers is null or empty. Otherwise TrimEnd drops the final
        /// comma, so "3,5,8," becomes "3,5,8".
        /// </summary>
        public string GetLayerIds(MapInfo info)
        {
            string ids = "";
            if (info.Layers != null)
            {
                foreach (FeatureLayer layer in info.Layers)
                {
                    ids += layer.ID + ",";
                }
            }
            return ids.TrimEnd(',');
        }

        public string GetClientIP()
        {
            string clientip = "";
            // Any failure gives an empty IP rather than failing the request, for example when
            // there is no OperationContext or the endpoint property is missing.
            try
            {
                RemoteEndpointMessageProperty endpointProperty = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                clientip = endpointProperty.Address;
            }
            catch
            {
            }
            return clientip;
        }

        /// <summary>
        /// 新增离线编辑任务
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="taskName">任务名称</param>
        /// <param name="quyu">地区名称</param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message CreateOfflineEditTask(int userId, string taskName, string taskState, string option, string quyu)
        {
            // A case name that already appears in FLOWDOINGCASE stops creation with error code
            // 1001. The connection is closed before the workflow call that creates the case.
            using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"]))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select count(*) from FLOWDOINGCASE where 案件名称=@taskName";
                    // A null task name is compared as an empty string.
                    cmd.Parameters.AddWithValue("@taskName", taskName ?? "");
                    if (int.Parse(cmd.ExecuteScalar().ToString()) > 0)
                    {
                        return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"任务名称重复\",\"code\":\"1001\"}}",
                                "application/json; charset=utf-8");
                    }
                }
            }
            // The flow name and step name are fixed strings, and the user ID is passed both as a
            // number and as text. The case number WorkFlowSupport returns is sent back to the
            // client.
            string sCaseNO = WorkFlowSupport.WFCreateNewCase("离线任务", "离线编辑", userId,userId.ToString(), taskName, taskState, option, quyu);
            return WebOperationContext.Current.CreateTextResponse("{\"caseNO\":\"" + sCaseNO + "\"}",
                "application/json; charset=utf-8");
        }

        public System.ServiceModel.Channels.Message CreateOfflineEditTaskPost(System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());
                // userId must be present and numeric, or int.Parse throws.
                return CreateOfflineEditTask(int.Parse(nvc["userId"]), nvc["taskName"], nvc["taskState"], nvc["option"], nvc["quyu"]);
            }
        }


        /// <summary>
        /// 删除离线编辑任务
        /// </summary>
        /// <param name="caseNO">案件编号</param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message DeleteOfflineEditTask(string caseNO)
        {
            // A null or empty code from WFDeleteOneCase means success. Any other text is sent back
            // as errorMessage.
            string scode = WorkFlowSupport.WFDeleteOneCase(caseNO);
            if (string.IsNullOrEmpty(scode))
                return WebOperationContext.Current.CreateTextResponse("{\"success\":true}",
                            "application/json; charset=utf-8");
            else
                return WebOperationContext.Current.CreateTextResponse("{\"errorMessage\":\"" + scode + "\"}",
                            "application/json; charset=utf-8");
        }

        public System.ServiceModel.Channels.Message DeleteOfflineEditTaskPost(System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return DeleteOfflineEditTask(nvc["caseNO"]);
            }
        }



        #region IFileService实现
        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="fileName"></param>
        /// <param name="subFolder"></param>
        /// <returns></returns>
        public Stream FileDownload(string mapServerName, string fileName, string subFolder)
        {
            // fileName must contain a dot. The extension is the second dot-separated part, so
            // "t1.civproj" gives "civproj" and "a.b.civproj" gives "b".
            string extension = fileName.Split('.')[1];
            string path = "";
            switch (extension.ToUpper())
            {
                case "CIVPROJ":
                    // A civproj in OFFLINEEDITTASK (compared ignoring case) is read from its task
                    // subfolder, which matches where ClipMap2Civproj wrote it. Every other file is
                    // read directly from the task root.
                    if (subFolder.ToUpper() == "OFFLINEEDITTASK")
                    {
                        path = GetTaskPath(fileName.Split('.')[0] + "\\" + fileName);
                        WebOperationContext.Current.OutgoingResponse.ContentType = "application/civproj";
                        // File.Open with only a FileMode opens the file for read and write with no
                        // sharing.
                        return File.Open(path, FileMode.Open);
                    }
                    break;
            }
            return File.Open(GetTaskPath(fileName), FileMode.Open);
        }

        public System.ServiceModel.Channels.Message FileUpload(string fileName, string subFolder, Stream stream)
        {
            // Only a civproj sent to OFFLINEEDITTASK is stored. Any other upload is ignored, but
            // success is still returned.
            string extension = fileName.Split('.')[1].ToUpper();
            switch (extension.ToUpper())
            {
                case "CIVPROJ":
                    if (subFolder.ToUpper() == "OFFLINEEDITTASK")
                    {
                        UpLoadOfflineEditTaskFile(fileName, stream);
                    }
                    break;
            }
            return WebOperationContext.Current.CreateTextResponse("{\"success\":true}", "application/json; charset=utf-8");
        }

        private void UpLoadOfflineEditTaskFile(string fileName, Stream stream)
        {
            // The folder is the file name before the first dot, the same folder ClipMap2Civproj
            // creates for the task.
            string folder = fileName.Split('.')[0];
            string target = GetTaskPath(folder + "\\" + fileName);
            // The parser reads the multipart body and takes the contents of its "filedata" part.
            HttpMultipartParser parser = new HttpMultipartParser(stream, "filedata");
            // An existing file is kept by renaming it with a 12-digit timestamp prefix in
            // yyMMddHHmmss form. This stops the new upload from overwriting the earlier one.
            if (File.Exists(target))
                File.Move(target, GetTaskPath(folder + "\\" + DateTime.Now.ToString("yyMMddHHmmss") + fileName));
            File.WriteAllBytes(target, parser.FileContents);
        }
        #endregion

        /// <summary>
        /// 获取等待列表
        /// </summary>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message GetAllTaskEdge()
        {
            // AddColumnQuYu.add runs before every method here that reads or writes the quyu
            // column.
            AddColumnQuYu.add();
            List<CaseInfo> list = new List<CaseInfo>();
            // When DataServerType is anything other than SQLSERVER, no query runs and an empty
            // JSON array is returned.
            if (System.Configuration.ConfigurationManager.AppSettings["DataServerType"] == "SQLSERVER")
            {
                try
                {
                    // Any failure inside this block is replaced by one generic database error, and
                    // the original message is lost. This includes parse errors and a null DOTS
                    // cast.
                    using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"]))
                    {
                        conn.Open();
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            // Lists the current records (history flag 0, current flag 1) of every
                            // case in the flow named 离线任务, together with the undertaker's name and
                            // the stored outline. The join is an inner join, so a case without a
                            // CIV_TASK_INFO row is left out.
                            cmd.CommandText = "SELECT t1.ID0,t1.案件编号,t1.案件名称,t1.流程ID,t1.活动ID, t2.节点名称, t1.案件状态, t1.承办时间, t1.移交方向, t1.承办意见, t3.名称, t5.DOTS, t5.quyu from LANDFLOWGLOB t1, FLOWNODE t2, FLOW_USERS t3, FLOWCTRLTBL t4, CIV_TASK_INFO t5 where t5.CASEID = t1.案件编号 and t1.活动ID = t2.活动ID and t2.流程ID = t4.流程ID and t4.流程名称='离线任务' and t1.历史标志=0 and t1.现状标志=1 and t1.承办人ID= t3.用户ID";
                            string caseList = "";
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    CaseInfo info = new CaseInfo();
                                    info.id0 = int.Parse(reader["ID0"].ToString());
                                    info.caseNO = reader["案件编号"].ToString();
                                    info.caseName = reader["案件名称"].ToString();
                                    info.flowId = int.Parse(reader["流程ID"].ToString());
                                    info.activeId = int.Parse(reader["活动ID"].ToString());
                                    info.activeName = reader["节点名称"].ToString();
                                    info.caseState = reader["案件状态"].ToString();
                                    // The undertake time is parsed and formatted again as
                                    // yyyy-MM-dd HH:mm:ss, so every client gets the same format.
                                    info.caseTime = DateTime.Parse(reader["承办时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                                    // A 移交方向 value of -1 marks a case that was handed back.
                                    info.bRollback = reader["移交方向"].ToString() == "-1" ? true : false;
                                    info.subFolder = "OFFLINEEDITTASK";
                                    info.option = reader["承办意见"].ToString();
                                    info.underTakenMan = reader["名称"].ToString();
                                    // DOTS is read as packed doubles, in the layout
                                    // InsertCivTaskInfo writes.
                                    info.geometry = buildPolygon((byte[])reader["DOTS"]);
                                    info.quyu = reader["quyu"].ToString();
                                    list.Add(info);

                                    caseList += "'" + info.caseNO + "',";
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
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(list),
                            "application/json; charset=utf-8");
        }
        /// <summary>
        /// 获取正在执行列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message GetDoingCaseList(string userId)
        {
            AddColumnQuYu.add();
            List<CaseInfo> list = new List<CaseInfo>();
            if (System.Configuration.ConfigurationManager.AppSettings["DataServerType"] == "SQLSERVER")
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"]))
                    {
                        conn.Open();
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            // First pass: the current records of the given user across all flows,
                            // ordered by ID0. Outline and region are added by a second query
                            // below.
                            cmd.CommandText = "SELECT t1.ID0,t1.案件编号,t1.案件名称,t1.流程ID,t1.活动ID, t2.节点名称, t1.案件状态, t1.承办时间, t1.移交方向, t1.承办意见 from LANDFLOWGLOB t1, FLOWNODE t2 where t1.活动ID = t2.活动ID and t1.历史标志=0 and t1.现状标志=1 and t1.承办人ID=@userId ORDER BY ID0";
                            cmd.Parameters.AddWithValue("@userId", (object)userId ?? DBNull.Value);
                            string caseList = "";
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    CaseInfo info = new CaseInfo();
                                    info.id0 = int.Parse(reader["ID0"].ToString());
                                    info.caseNO = reader["案件编号"].ToString();
                                    info.caseName = reader["案件名称"].ToString();
                                    info.flowId = int.Parse(reader["流程ID"].ToString());
                                    info.activeId = int.Parse(reader["活动ID"].ToString());
                                    info.activeName = reader["节点名称"].ToString();
                                    info.caseState = reader["案件状态"].ToString();
                                    info.caseTime = DateTime.Parse(reader["承办时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                                    info.bRollback = reader["移交方向"].ToString() == "-1" ? true : false;
                                    info.subFolder = "OFFLINEEDITTASK";
                                    info.option = reader["承办意见"].ToString();
                                    list.Add(info);

                                    // One parameter per case is added while the rows are read. For
                                    // example, three cases give "@c1,@c2,@c3", so the IN list
                                    // stays parameterized.
                                    caseList += "@c" + list.Count + ",";
                                    cmd.Parameters.AddWithValue("@c" + list.Count, info.caseNO);
                                }
                            }
                            caseList = caseList.TrimEnd(',');
                            if (!string.IsNullOrEmpty(caseList))
                            {
                                // The same command is run again after the first reader is
                                // disposed. The @userId parameter is still in its collection but
                                // is not used by this text.
                                cmd.CommandText = "select CASEID, DOTS, quyu from CIV_TASK_INFO where CASEID in (" + caseList + ")";
                                using (SqlDataReader reader = cmd.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        // Each row is tried on its own. A row whose CASEID matches
                                        // no listed case, or whose DOTS is null, is skipped. The
                                        // matching case then keeps a null geometry and quyu.
                                        try
                                        {
                                            // Find does a linear search and takes the first case
                                            // with an equal case number.
                                            CaseInfo info = list.Find((c) =>
                                            {
                                                return c.caseNO == reader["CASEID"].ToString();
                                            });
                                            info.geometry = buildPolygon((byte[])reader["DOTS"]);
                                            info.quyu = reader["quyu"].ToString();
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
                    throw new Exception("数据库错误");
                }
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(list),
                            "application/json; charset=utf-8");
        }

        /// <summary>
        /// Rebuilds one ring from the bytes by reading each 16-byte block as an X double and then a
        /// Y double, in the machine's byte order, the same layout InsertCivTaskInfo uses. For
        /// example, 80 bytes give 5 points. The length must be a multiple of 16, or BitConverter
        /// throws.
        /// </summary>
        private Polygon buildPolygon(byte[] data)
        {
            Polygon g = new Polygon();
            g.Rings = new System.Collections.ObjectModel.ObservableCollection<PointCollection>();
            PointCollection ring = new PointCollection();
            for (int i = 0; i < data.Length; i += 16)
            {
                MapPoint point = new MapPoint();
                point.X = BitConverter.ToDouble(data, i);
                point.Y = BitConverter.ToDouble(data, i + 8);
                ring.Add(point);
            }
            g.Rings.Add(ring);
            return g;
        }

        public System.ServiceModel.Channels.Message GetDoingCaseListPost(System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return GetDoingCaseList(nvc["userId"]);
            }
        }

        /// <summary>
        /// 获取流程走势
        /// </summary>
        /// <param name="id0"></param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message GetFlowNodeUsers(int id0)
        {
            // If the workflow returns no tree, the reply is null rather than JSON.
            TreeNodeSerializable node = WorkFlowSupport.GetForwordStepHandoverToUsers(id0, "");
            if (node == null)
                return null;

            // The root node itself is not sent. Only its first child becomes the top of the reply,
            // so the tree must have at least one child.
            TreeNodeSerializable child = node.ChildNodes[0];
            FlowNodeUser flowNode = new FlowNodeUser();
            flowNode.text = child.Text;
            flowNode.hiddenValue = child.Value;
            flowNode.showCheckBox = child.ShowCheckBox == true ? true : false;
            flowNode.bChecked = child.Checked;

            if (child.ChildNodes != null && child.ChildNodes.Length > 0)
            {
                CreateFlowNodeUsers(child, flowNode);
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(flowNode),
                            "application/json; charset=utf-8");
        }

        /// <summary>
        /// Copies the tree depth-first into FlowNodeUser objects. A children list is created only
        /// for nodes that have children, so leaf nodes serialize with children set to null.
        /// </summary>
        private void CreateFlowNodeUsers(TreeNodeSerializable node, FlowNodeUser flowNodeUser)
        {
            flowNodeUser.children = new List<FlowNodeUser>();
            foreach (var child in node.ChildNodes)
            {
                FlowNodeUser flowNode = new FlowNodeUser();
                flowNode.text = child.Text;
                flowNode.hiddenValue = child.Value;
                flowNode.showCheckBox = child.ShowCheckBox == true ? true : false;
                flowNode.bChecked = child.Checked;

                if (child.ChildNodes != null && child.ChildNodes.Length > 0)
                {
                    CreateFlowNodeUsers(child, flowNode);
                }
                flowNodeUser.children.Add(flowNode);
            }
        }

        public System.ServiceModel.Channels.Message GetFlowNodeUsersPost(System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());
                // id0 must be present and numeric, or int.Parse throws.
                return GetFlowNodeUsers(int.Parse(nvc["id0"]));
            }
        }
        /// <summary>
        /// 新增案件时获取流程第一个节点的用户
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public TreeNodeSerializable GetFlowUsers(string flowName)
        {
            // Returns the workflow tree object as it is, not as a JSON Message like the other
            // methods.
            return WorkFlowSupport.WFGetSecondNodUndertakemenTree(flowName);
        }


        /// <summary>
        /// 通过活动Id查询FLOW_FUNCODELIB表，获得页面表单FORMID
        /// </summary>
        public Message GetFunCodeLibByHDID(string activeId)
        {
            List<string> formList = new List<string>();
            // Returns an empty JSON array when DataServerType is not SQLSERVER.
            if (System.Configuration.ConfigurationManager.AppSettings["DataServerType"] == "SQLSERVER")
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"]))
                    {
                        conn.Open();
                        using (SqlCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "select FORMID from FLOW_FUNCODELIB where 活动ID = @activeId";
                            cmd.Parameters.AddWithValue("@activeId", (object)activeId ?? DBNull.Value);

                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    formList.Add(reader["FORMID"].ToString());
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is thrown again with the same message but as a plain Exception,
                    // which drops the original type and stack.
                    throw new Exception(ex.Message);
                }
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(formList),
                                "application/json; charset=utf-8");
        }
        public Message GetFunCodeLibByHDIDPost(Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return GetFunCodeLibByHDID(nvc["activeId"]);
            }
        }

        /// <summary>
        /// 回退离线编辑任务
        /// </summary>
        /// <param name="caseNO">案件编号</param>
        /// <param name="option">回退原因</param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message HandBackOfflineEditTask(int id0, string option)
        {
            // The reply holds whatever WFCaseHandBack returns, placed into caseNO.
            string caseNO = WorkFlowSupport.WFCaseHandBack(id0, option);
            return WebOperationContext.Current.CreateTextResponse("{\"caseNO\":\"" + caseNO + "\"}",
                            "application/json; charset=utf-8");
        }

        public System.ServiceModel.Channels.Message HandBackOfflineEditTaskPost(System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return HandBackOfflineEditTask(int.Parse(nvc["id0"]), nvc["option"]);
            }
        }

        /// <summary>
        /// 提交离线编辑任务
        /// </summary>
        /// <param name="caseNO">案件编号</param>
        /// <param name="option">移交意见</param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message HandOverOfflineEditTask(int id0, int activeId, string userId, string caseNo, string option)
        {
            // A null or empty result means the handover worked. Any other result is reported as
            // error 1001 with a fixed message, and the workflow's own text is not passed on.
            if (string.IsNullOrEmpty(WorkFlowSupport.OfflineEditHandOver(id0, activeId, userId, caseNo, option)))
            {
                return WebOperationContext.Current.CreateTextResponse("{\"success\":true}",
                                "application/json; charset=utf-8");
            }
            else
            {
                return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"移交失败\",\"code\":\"1001\"}}",
                                "application/json; charset=utf-8");
            }
        }

        public System.ServiceModel.Channels.Message HandOverOfflineEditTaskPost(System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return HandOverOfflineEditTask(int.Parse(nvc["id0"]), int.Parse(nvc["activeId"]), nvc["userId"], nvc["caseNo"], nvc["option"]);
            }
        }

        /// <summary>
        /// 保存案件关联的空间数据
        /// </summary>
        /// <param name="caseNO">案件编号</param>
        /// <param name="prjguid">图册guid</param>
        /// <param name="geometry">几何图形串</param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message InsertCivTaskInfo(string userId, string caseNO, string prjguid, string geometry, string geometryType, string quyu)
        {
            AddColumnQuYu.add();
            // Puts back the braces that ClipMap2Civproj removed from the guid it returned.
            prjguid = "{" + prjguid + "}";
            List<byte> list = new List<byte>();
            Filter_Con_Geom filter = new Filter_Con_Geom(geometryType, geometry);
            // For a polygon, each point of ring 0 is stored as 16 bytes: X then Y, as doubles.
            if (filter.Geom is Polygon)
            {
                foreach (Peldavia.MapGISCitySvr.Lawer.Base.MapPoint pt in ((filter.Geom as Polygon).Rings[0]))
                {
                    list.AddRange(BitConverter.GetBytes(pt.X));
                    list.AddRange(BitConverter.GetBytes(pt.Y));
                }
            }
            else if (filter.Geom is Envelope)
            {
                // An envelope is stored as a closed five-point ring: (xmin,ymin), (xmin,ymax),
                // (xmax,ymax), (xmax,ymin), (xmin,ymin). For example, 0,0 to 10,5 gives 80 bytes,
                // which buildPolygon reads back as those 5 corners. Any other geometry type leaves
                // the byte list empty.
                Envelope envelope = filter.Geom as Envelope;
                list.AddRange(BitConverter.GetBytes(envelope.XMin));
                list.AddRange(BitConverter.GetBytes(envelope.YMin));

                list.AddRange(BitConverter.GetBytes(envelope.XMin));
                list.AddRange(BitConverter.GetBytes(envelope.YMax));

                list.AddRange(BitConverter.GetBytes(envelope.XMax));
                list.AddRange(BitConverter.GetBytes(envelope.YMax));

                list.AddRange(BitConverter.GetBytes(envelope.XMax));
                list.AddRange(BitConverter.GetBytes(envelope.YMin));

                list.AddRange(BitConverter.GetBytes(envelope.XMin));
                list.AddRange(BitConverter.GetBytes(envelope.YMin));
            }
            // With an empty case number or a server type other than SQLSERVER, nothing is written,
            // but success is still returned.
            if (!string.IsNullOrEmpty(caseNO))
            {
                if (System.Configuration.ConfigurationManager.AppSettings["DataServerType"] == "SQLSERVER")
                {
                    try
                    {
                        using (SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"]))
                        {
                            conn.Open();
                            using (SqlCommand cmd = conn.CreateCommand())
                            {
                                cmd.CommandText = "insert into CIV_TASK_INFO(CASEID,PRJGUID,DOTS, QUYU) values(@caseNO, @prjguid, @dots, @quyu)";
                                cmd.Parameters.AddWithValue("@caseNO", caseNO);
                                cmd.Parameters.AddWithValue("@prjguid", prjguid);
                                // The packed coordinates go into an Image column as raw bytes.
                                cmd.Parameters.Add("@dots", System.Data.SqlDbType.Image).Value = list.ToArray();
                                cmd.Parameters.AddWithValue("@quyu", quyu ?? "");
                                // The insert must affect exactly one row, or it is reported as a
                                // write failure.
                                if (cmd.ExecuteNonQuery() != 1)
                                {
                                    throw new Exception("CIV_TASK_INFO写入失败");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }
            return WebOperationContext.Current.CreateTextResponse("{\"success\":true}",
                            "application/json; charset=utf-8");
        }

        public System.ServiceModel.Channels.Message InsertCivTaskInfoPost(System.IO.Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return InsertCivTaskInfo(nvc["userId"], nvc["caseNO"], nvc["prjguid"], nvc["geometry"], nvc["geometryType"], nvc["quyu"]);
            }
        }

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        public string test(string a)
        {
            return a;
        }


        #region  IServiceLawer接口实现
        public string GetServiceDic()
        {
            // The service directory is ServicesPath joined with this assembly's file name without
            // its extension.
            string fileName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + fileName;
        }

        public string GetDllFullName()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }

        public string GetConfigDic()
        {
            // The config folder for this service is Conf\<assembly name>\ under the city interface
            // config root.
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
        }

        public string GetAssemblyFilePath()
        {
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }
        #endregion
        #region 实现IServiceBehavior接口
        /// <summary>
        /// Adds no binding parameters; only ApplyDispatchBehavior does any work here.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        { }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One FaultErrorHandler instance is shared by every channel dispatcher. WCF calls this
            // method once, when the host applies its behaviors.
            System.ServiceModel.Dispatcher.IErrorHandler myerror = new FaultErrorHandler();
            foreach (var item in serviceHostBase.ChannelDispatchers)
            {
                ((System.ServiceModel.Dispatcher.ChannelDispatcher)item).ErrorHandlers.Add(myerror);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        { }

        /// <summary>
        /// Dispose has nothing to release, because the class holds no resources.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
        /// <summary>
        /// The serializable request that ClipMap2Civproj sends to the GIS server. Only the filter,
        /// layer, task name, user and region fields are set there. center, dRad, strState,
        /// strRemark, nAction and strNodeName keep their default values.
        /// </summary>
        [Serializable]
        public class PwCreateNewTaskOper : BaseSerialOper
        {
            public string strLayerIDList;         //层过滤Id列表，图层ID之间用‘|'分割
            public int nRectType;             //过滤条件类型
            public D_Rect rect;            //过滤条件矩形范围，判断过滤类型为D_RECT时有效
            public D_Dot center;                //过滤条件圆心，当nRectType类型为QUERY_CIRCLE时该值有效
            public double dRad;                 //过滤条件为圆时的半径，当nRectType类型为QUERY_CIRCLE时该值有效
            public long nPolyLen;                //过滤条件为多边形时，多边形的节点数
            public D_Dot[] pPolyXY;                //过滤条件为非矩形时的多边形坐标数据
            public string strTaskName;            //任务名称
            public string strState;                //状态
            public string strRemark;            //节点备注
            public short nAction;                //步骤的动作
            public string strNodeName;            //目标节点名称
            public string strUserId;              //用户标识
            public string strInputPeople;         //操作人
            public string strRegName;             //归属区划
            public PwCreateNewTaskOper()
            {
            }
        }


        /// <summary>
        /// 案件对象
        /// </summary>
        public class CaseInfo
        {
            /// <summary>
            /// JsonConvert uses these property names as the JSON keys, so renaming one changes what
            /// clients receive. underTakenMan is filled only by GetAllTaskEdge, and geometry stays
            /// null when a case has no stored outline.
            /// </summary>
            public int id0 { get; set; }
            public string caseNO { get; set; }
            public string caseName { get; set; }
            public int flowId { get; set; }
            public int activeId { get; set; }
            public string activeName { get; set; }
            public string caseState { get; set; }
            public string caseTime { get; set; }
            public Polygon geometry { get; set; }
            public string subFolder { get; set; }
            public string quyu { get; set; }
            public bool bRollback { get; set; }
            public string option { get; set; }//移交意见
            public string underTakenMan { get; set; }//当前承办人
        }


        /// <summary>
        /// 流程子节点对象
        /// </summary>
        public class FlowNodeUser
        {
            /// <summary>
            /// hiddenValue carries the workflow node's Value. children stays null for leaf nodes.
            /// </summary>
            public string text { get; set; }
            public string hiddenValue { get; set; }
            public bool showCheckBox { get; set; }
            public bool bChecked { get; set; }
            public List<FlowNodeUser> children { get; set; }
        }

        /// <summary>
        /// Values are stored in the short range and converted with Convert.ToInt16 before being
        /// assigned to nRectType. ClipMap2Civproj only uses QUERY_ALL, QUERY_RECT and
        /// QUERY_POLYGON.
        /// </summary>
        public enum QUERY_RTYPE : short
        {
            QUERY_ALL = 0x0000,
            QUERY_RECT = 0x0001,
            QUERY_CIRCLE = 0x0002,
            QUERY_POLYGON = 0x0004,
            QUERY_LOCLIN = 0x0005,
            QUERY_POINT = 0x0008,
            QUERY_CONTION = 0x0010
        }
    }
}
