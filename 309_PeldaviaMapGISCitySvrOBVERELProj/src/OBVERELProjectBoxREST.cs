/*
 * Exposes a WCF service whose methods each look up a map service configuration by name, open a
 * client to the GIS server that configuration names, send one named edit operation and turn the
 * reply into a small result object. The list methods decode the reply bytes, parse an XML payload
 * into a DataSet and convert each row into a Feature with string attributes and an optional
 * multipolygon geometry. The create methods translate a geometry string into a rectangle or
 * polygon on the request. The service class holds no fields, and every call builds its own client
 * and result, so concurrent calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel.Activation;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using MelveTec.WorkFlowDotNet.Utility;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer;

namespace Peldavia.MapGISCitySvr.OBVERELProjectBox
{
    /// <summary>
    /// 获取项目列表
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class OBVERELProjectBoxREST : IHZGSProjectBoxREST
    {
        /// <summary>
        /// Returns the tasks for a login name. The reply is read as a row count, a '#', then an XML
        /// table in which '&amp;' stands where ',' belongs. For a reply of "2#&lt;xml&gt;" the loop
        /// builds two Features.
        /// </summary>
        public TaskListResult GetTaskList(string LoginName, string mapServerName)
        {
            TaskListResult model = new TaskListResult();

            // A null, empty or whitespace-only login is rejected before any map lookup or server
            // call.
            if (string.IsNullOrWhiteSpace(LoginName))
            {
                model.IsSuccess = false;
                model.Msg = "查询条件非法";

                return model;
            }
            // An unknown service name yields null, which becomes a failure result rather than an
            // exception.
            MapInfo info = SvrTool.GetMapInfo(mapServerName);
            if (info == null)
            {

                model.IsSuccess = false;
                model.Msg = "服务不存在";
                return model;
            }
            Peldavia.MapgisK9.GisSever.Client.GisSeverClient cliect = new GisSeverClient();
            // Aux1 must parse as an int. A non-numeric value throws here, outside the try below,
            // so it reaches the caller instead of becoming a failure result.
            cliect.InitWebSvr(info.LayersInfo.MapDataSource.DSN, int.Parse(info.LayersInfo.MapDataSource.Aux1), "", false);

            //组织调用参数
            PwCreateNewTaskOper qototoOper = new PwCreateNewTaskOper();
            qototoOper.opName = "GVP_EditOper.G_GetAllTaskInfo";
            // Aux2 of the data source is what the server receives as the map name.
            qototoOper.mapName = info.LayersInfo.MapDataSource.Aux2;
            qototoOper.strUserId = LoginName;
            BaseResultInfo rst = null;

            try
            {
                // Only exceptions thrown by SendRequest become a failure result. The exception
                // message is returned as Msg.
                rst = cliect.SendRequest(qototoOper);
            }
            catch (Exception e)
            {
                model.IsSuccess = false;
                model.Msg = e.Message;
                return model;
            }

            // An ErrFlag of 1 is the only value treated as success. Any other value returns the
            // server's RtnCode as the message.
            if (rst.ErrFlag != 1)
            {
                model.IsSuccess = false;
                model.Msg = rst.RtnCode;
                return model;
            }
            if (rst.rtnData == null)
            {
                model.IsSuccess = false;
                model.Msg = "未查询到离线任务";
                return model;
            }
            DataSet ds = new DataSet();
            string str = "";
            // Encoding.Default is the process's default encoding, so the decoded text depends on
            // the machine's settings.
            rst.ResultStr = Encoding.Default.GetString(rst.rtnData, 0, rst.rtnData.Length);
            int fir = rst.ResultStr.IndexOf("#");
            // fir > 0 needs at least one character before the '#'. A reply that starts with '#' or
            // has no '#' leaves ds with no tables, so the method returns the empty-result branch
            // below and the int.Parse of an empty str is never reached.
            if (fir > 0)
            {
                str = rst.ResultStr.Substring(0, fir);
                rst.ResultStr = rst.ResultStr.Substring(fir + 1);
                // Every '&' in the XML text is replaced by ',' before parsing, including any
                // inside values.
                rst.ResultStr = rst.ResultStr.Replace("&", ",");
                Tools.GetDSFromXML(rst.ResultStr, out ds);
            }
            if (ds.Tables.Count < 1)
            {
                model.IsSuccess = false;
                model.Msg = "查询结果为空";
                return model;
            }
            // For a prefix of "3", count is 3. The loop uses this count rather than dt.Rows.Count,
            // so rows 0 through count-1 must exist in the table.
            int count = int.Parse(str);

            DataTable dt = ds.Tables[0];



            for (int i = 0; i < count; i++)
            {
                Feature f = new Feature();
                f.Attribute = GetRecord(dt, i);
                // An empty xyPoints value leaves Geometry null. Otherwise the text is parsed as a
                // multipolygon, passing 0 as the last argument.
                string xyStr = ds.Tables[0].Rows[i]["xyPoints"].ToString();
                if (!String.IsNullOrWhiteSpace(xyStr))
                {
                    f.Geometry = Filter_Con_Geom.StringToGeom(GeometryTypeEnum.GeoMultiPolygon.ToString(), xyStr, 0);
                }
                model.features.Add(f);
            }
            // The field list is taken from the first feature only. For example, columns Id,
            // TaskName and xyPoints give "Id,TaskName". With a count of 0, displayFieldList stays
            // null and the call still reports success.
            if (model.features.Count > 0)
            {
                // name1,name2,name3
                string str1 = "";
                foreach (var item in model.features[0].Attribute.Keys)
                {
                    str1 += (item + ",");
                }
                model.displayFieldList = str1.TrimEnd(new char[] { ',' });
            }
            model.IsSuccess = true;
            return model;
        }


        /// <summary>
        /// Follows the same request and parsing pipeline as GetTaskList, but keyed by a numeric
        /// user ID and using a different server operation. IDs below 1 are rejected.
        /// </summary>
        public TaskListResult GetTaskListByLoginUserID(long loginUserID, string mapServerName)
        {
            TaskListResult model = new TaskListResult();

            if (loginUserID < 1)
            {
                model.IsSuccess = false;
                model.Msg = "传入参数信息有误";

                return model;
            }
            MapInfo info = SvrTool.GetMapInfo(mapServerName);
            if (info == null)
            {

                model.IsSuccess = false;
                model.Msg = "服务不存在";
                return model;
            }
            Peldavia.MapgisK9.GisSever.Client.GisSeverClient cliect = new GisSeverClient();
            cliect.InitWebSvr(info.LayersInfo.MapDataSource.DSN, int.Parse(info.LayersInfo.MapDataSource.Aux1), "", false);

            //组织调用参数
            PwCreateNewTaskOper qototoOper = new PwCreateNewTaskOper();
            qototoOper.opName = "GVP_EditOper.G_GetAllTaskInfoByLoginUserID";
            qototoOper.mapName = info.LayersInfo.MapDataSource.Aux2;
            // Only nLoginUserID is set. strUserId stays null for this operation.
            qototoOper.nLoginUserID = loginUserID;
            BaseResultInfo rst = null;

            try
            {
                rst = cliect.SendRequest(qototoOper);
            }
            catch (Exception e)
            {
                model.IsSuccess = false;
                model.Msg = e.Message;
                return model;
            }

            if (rst.ErrFlag != 1)
            {
                model.IsSuccess = false;
                model.Msg = rst.RtnCode;
                return model;
            }
            if (rst.rtnData == null)
            {
                model.IsSuccess = false;
                model.Msg = "未查询到离线任务";
                return model;
            }
            DataSet ds = new DataSet();
            string str = "";
            rst.ResultStr = Encoding.Default.GetString(rst.rtnData, 0, rst.rtnData.Length);
            int fir = rst.ResultStr.IndexOf("#");
            // As in GetTaskList, a missing or leading '#' leaves the DataSet empty, and the method
            // then returns the empty-result message.
            if (fir > 0)
            {
                str = rst.ResultStr.Substring(0, fir);
                rst.ResultStr = rst.ResultStr.Substring(fir + 1);
                rst.ResultStr = rst.ResultStr.Replace("&", ",");
                Tools.GetDSFromXML(rst.ResultStr, out ds);
            }
            if (ds.Tables.Count < 1)
            {
                model.IsSuccess = false;
                model.Msg = "查询结果为空";
                return model;
            }
            // A prefix of "2" limits the features to the first two rows, whatever the table's
            // size.
            int count = int.Parse(str);

            DataTable dt = ds.Tables[0];

            for (int i = 0; i < count; i++)
            {
                Feature f = new Feature();
                f.Attribute = GetRecord(dt, i);
                string xyStr = ds.Tables[0].Rows[i]["xyPoints"].ToString();
                if (!String.IsNullOrWhiteSpace(xyStr))
                {
                    f.Geometry = Filter_Con_Geom.StringToGeom(GeometryTypeEnum.GeoMultiPolygon.ToString(), xyStr, 0);
                }
                model.features.Add(f);
            }
            if (model.features.Count > 0)
            {
                // name1,name2,name3
                string str1 = "";
                foreach (var item in model.features[0].Attribute.Keys)
                {
                    str1 += (item + ",");
                }
                model.displayFieldList = str1.TrimEnd(new char[] { ',' });
            }
            model.IsSuccess = true;
            return model;
        }


        /// <summary>
        /// Returns every task registration as features. The reply has no count prefix, so the whole
        /// decoded text is treated as XML and every row is kept. displayFieldList is not produced
        /// here.
        /// </summary>
        public TaskRegListResult GetAllTaskRegInfo(string mapServerName)
        {
            TaskRegListResult model = new TaskRegListResult();

            MapInfo info = SvrTool.GetMapInfo(mapServerName);
            if (info == null)
            {
                model.IsSuccess = false;
                model.Msg = "服务不存在";
                return model;
            }
            Peldavia.MapgisK9.GisSever.Client.GisSeverClient cliect = new GisSeverClient();
            cliect.InitWebSvr(info.LayersInfo.MapDataSource.DSN, int.Parse(info.LayersInfo.MapDataSource.Aux1), "", false);

            //组织调用参数
            BaseSerialOper qototoOper = new BaseSerialOper();
            qototoOper.opName = "GVP_EditOper.G_QueryTaskReg";
            qototoOper.mapName = info.LayersInfo.MapDataSource.Aux2;
            BaseResultInfo rst = null;

            try
            {
                rst = cliect.SendRequest(qototoOper);
            }
            catch (Exception e)
            {
                model.IsSuccess = false;
                model.Msg = e.Message;
                return model;
            }

            if (rst.ErrFlag != 1)
            {
                model.IsSuccess = false;
                model.Msg = rst.RtnCode;
                return model;
            }
            if (rst.rtnData == null)
            {
                model.IsSuccess = false;
                model.Msg = "查询结果为空";
                return model;
            }
            DataSet ds = new DataSet();
            rst.ResultStr = Encoding.Default.GetString(rst.rtnData, 0, rst.rtnData.Length);
            // Here '&' is also replaced with ',', but nothing is split off, so the entire reply
            // must be the XML document.
            rst.ResultStr = rst.ResultStr.Replace("&", ",");
            Tools.GetDSFromXML(rst.ResultStr, out ds);
            if (ds.Tables.Count < 1)
            {
                model.IsSuccess = false;
                model.Msg = "查询结果为空";
                return model;
            }

            DataTable dt = ds.Tables[0];
            // A null table returns the model as constructed, with IsSuccess false and an empty
            // Msg.
            if (dt == null)
                return model;

            // Iterates the table's actual rows, unlike the count-driven task list methods.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Feature f = new Feature();
                f.Attribute = GetRecord(dt, i);
                string xyStr = dt.Rows[i]["xyPoints"].ToString();
                if (!String.IsNullOrWhiteSpace(xyStr))
                {
                    f.Geometry = Filter_Con_Geom.StringToGeom(GeometryTypeEnum.GeoMultiPolygon.ToString(), xyStr, 0);
                }
                model.features.Add(f);
            }
            model.IsSuccess = true;
            return model;
        }

        //封装节点信息
        private Dictionary<string, string> GetRecord(DataTable dt, int i)
        {
            // Builds one row's attributes keyed by column name, added in column order. xyPoints is
            // skipped because geometry is carried separately on the Feature. Values go through
            // ToString, so a database null becomes an empty string. i must be a valid row index of
            // dt.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            for (int j = 0; j < dt.Columns.Count; j++)
            {
                if (dt.Columns[j].ToString() != "xyPoints")
                {
                    string key = dt.Columns[j].ToString();
                    string value = dt.Rows[i][j].ToString();
                    dic.Add(key, value);
                }
            }
            return dic;
        }



        /// <summary>
        /// Gets the suggested name and level for a new task. A reply of "T001#2" yields TaskName
        /// "T001" and TaskLevel "2".
        /// </summary>
        public NewTaskInfoResult GetNewTaskInfo(string LoginName, string mapServerName)
        {
            NewTaskInfoResult model = new NewTaskInfoResult();

            if (string.IsNullOrWhiteSpace(LoginName))
            {
                model.IsSuccess = false;
                model.Msg = "查询条件非法";

                return model;
            }
            MapInfo info = SvrTool.GetMapInfo(mapServerName);
            if (info == null)
            {

                model.IsSuccess = false;
                model.Msg = "服务不存在";
                return model;
            }
            Peldavia.MapgisK9.GisSever.Client.GisSeverClient cliect = new GisSeverClient();
            cliect.InitWebSvr(info.LayersInfo.MapDataSource.DSN, int.Parse(info.LayersInfo.MapDataSource.Aux1), "", false);

            //组织调用参数
            PwCreateNewTaskOper qototoOper = new PwCreateNewTaskOper();
            qototoOper.opName = "GVP_EditOper.G_InitTaskName";
            qototoOper.mapName = info.LayersInfo.MapDataSource.Aux2;
            qototoOper.strUserId = LoginName;
            BaseResultInfo rst = null;

            try
            {
                rst = cliect.SendRequest(qototoOper);
            }
            catch (Exception e)
            {
                model.IsSuccess = false;
                model.Msg = e.Message;
                return model;
            }

            if (rst.ErrFlag != 1)
            {
                model.IsSuccess = false;
                model.Msg = rst.RtnCode;
                return model;
            }
            DataSet ds = new DataSet();
            rst.ResultStr = Encoding.Default.GetString(rst.rtnData, 0, rst.rtnData.Length);
            // Requiring a '#' guarantees that Split returns at least two parts, so rstrs[1]
            // exists. "T001#" gives an empty TaskLevel, and any parts after a second '#' are
            // ignored.
            if (rst.ResultStr.IndexOf('#') < 0)
            {
                model.IsSuccess = false;
                model.Msg = "没有查询到相应的结果";
                return model;
            }
            string[] rstrs = rst.ResultStr.Split('#');



            model.TaskName = rstrs[0];
            model.TaskLevel = rstrs[1];
            model.IsSuccess = true;
            return model;
        }

        /// <summary>
        /// Creates a task from the given layer IDs and geometry. Remark may be blank. Every other
        /// argument must be non-blank, including Geometry when GeometryType selects neither a
        /// polygon nor an envelope.
        /// </summary>
        public Rnt CreatNewTask(string LayerIds, string GeometryType, string Geometry, string TaskName, string State, string NodeName, string Remark, string LoginName, string MapServerName)
        {
            Rnt model = new Rnt();

            if (string.IsNullOrWhiteSpace(LayerIds) || string.IsNullOrWhiteSpace(GeometryType) ||
                string.IsNullOrWhiteSpace(Geometry) || string.IsNullOrWhiteSpace(TaskName) || string.IsNullOrWhiteSpace(State) ||
                string.IsNullOrWhiteSpace(NodeName) || string.IsNullOrWhiteSpace(LoginName) || string.IsNullOrWhiteSpace(MapServerName))
            {
                model.IsSuccess = false;
                model.Msg = "查询条件非法";

                return model;
            }
            MapInfo info = SvrTool.GetMapInfo(MapServerName);
            if (info == null)
            {

                model.IsSuccess = false;
                model.Msg = "服务不存在";
                return model;
            }
            Peldavia.MapgisK9.GisSever.Client.GisSeverClient cliect = new GisSeverClient();
            cliect.InitWebSvr(info.LayersInfo.MapDataSource.DSN, int.Parse(info.LayersInfo.MapDataSource.Aux1), "", false);

            //组织调用参数
            PwCreateNewTaskOper qototoOper = new PwCreateNewTaskOper();
            qototoOper.opName = "GVP_EditOper.G_CreateTask";
            qototoOper.mapName = info.LayersInfo.MapDataSource.Aux2;
            qototoOper.strUserId = LoginName;
            qototoOper.strRemark = Remark;
            // LayerIds is passed through unchanged. CreatNewTaskByFile instead builds its own
            // '|'-separated list from the map's layers.
            qototoOper.strLayerIDList = LayerIds;
            qototoOper.strState = State;
            qototoOper.strTaskName = TaskName;
            qototoOper.strNodeName = NodeName;

            try
            {
                // Matching is case-sensitive, so "polygon" or "envelope" falls to the default and
                // sends QUERY_ALL.
                switch (GeometryType)
                {
                    case "Polygon":
                        // nRectType is set before the geometry is parsed. If parsing throws, the
                        // catch below overwrites it, while pPolyXY is never assigned because that
                        // assignment comes after the loop.
                        qototoOper.nRectType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                        Filter_Con_Geom fileter = new Filter_Con_Geom(GeometryType, Geometry, 0, "", 0);
                        List<Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot> lst = new List<Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot>();
                        // Only ring 0 of the parsed polygon is copied. Any further rings are not
                        // sent.
                        Peldavia.MapGISCitySvr.Lawer.Base.MapPoint[] pts = fileter.GetQueryPolygon().Pts(0);
                        for (int j = 0; j < pts.Length; j++)
                        {
                            Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot pt = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();
                            pt.x = pts[j].X;
                            pt.y = pts[j].Y;

                            lst.Add(pt);
                        }
                        qototoOper.pPolyXY = lst.ToArray();
                        // nPolyLen always equals the length of pPolyXY because both come from the
                        // same list.
                        qototoOper.nPolyLen = lst.Count;
                        break;
                    case "Envelope":
                        qototoOper.nRectType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                        D_Rect rect = new D_Rect();
                        // Geometry is read as "xmin,ymin,xmax,ymax". For example,
                        // "100,200,300,400" gives xmin 100, ymin 200, xmax 300 and ymax 400. Fewer
                        // than four parts or a non-number throws, and rect is then never assigned
                        // to the request.
                        rect.xmin = Convert.ToDouble(Geometry.Split(',')[0]);
                        rect.ymin = Convert.ToDouble(Geometry.Split(',')[1]);
                        rect.xmax = Convert.ToDouble(Geometry.Split(',')[2]);
                        rect.ymax = Convert.ToDouble(Geometry.Split(',')[3]);
                        qototoOper.rect = rect;
                        break;
                    default:
                        qototoOper.nRectType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                        break;
                }
            }
            catch (Exception)
            {
                // A failed geometry conversion does not stop the call. The request is still sent,
                // with the condition query type.
                qototoOper.nRectType = Convert.ToInt16(QUERY_RTYPE.QUERY_CONTION);
            }

            BaseResultInfo rst = null;
            try
            {
                rst = cliect.SendRequest(qototoOper);
            }
            catch (Exception e)
            {
                model.IsSuccess = false;
                model.Msg = e.Message;
                return model;
            }

            if (rst.ErrFlag != 1)
            {
                model.IsSuccess = false;
                model.Msg = rst.RtnCode;
                return model;
            }
            // Success only reflects ErrFlag. No data from the reply is read.
            model.IsSuccess = true;
            return model;
        }

        /// <summary>
        /// Creates a task for a numeric user ID, covering every layer of the map service. Remark,
        /// fileUrl and underUserIDs are not validated and are sent as given, even if null.
        /// </summary>
        public Rnt CreatNewTaskByFile(string GeometryType, string Geometry, string TaskName, string State, string NodeName, string Remark, long LoginUserID, string MapServerName,string fileUrl,string underUserIDs)
        {
            Rnt model = new Rnt();

            if (    string.IsNullOrWhiteSpace(GeometryType) ||
                    string.IsNullOrWhiteSpace(Geometry) || string.IsNullOrWhiteSpace(TaskName) || string.IsNullOrWhiteSpace(State) ||
                    string.IsNullOrWhiteSpace(NodeName) || LoginUserID < 1 || string.IsNullOrWhiteSpace(MapServerName))
            {
                model.IsSuccess = false;
                model.Msg = "查询条件非法";

                return model;
            }
            MapInfo info = SvrTool.GetMapInfo(MapServerName);
            if (info == null)
            {

                model.IsSuccess = false;
                model.Msg = "服务不存在";
                return model;
            }
            Peldavia.MapgisK9.GisSever.Client.GisSeverClient cliect = new GisSeverClient();
            cliect.InitWebSvr(info.LayersInfo.MapDataSource.DSN, int.Parse(info.LayersInfo.MapDataSource.Aux1), "", false);

            //组织调用参数
            PwCreateNewTaskByFileOper qototoOper = new PwCreateNewTaskByFileOper();
            qototoOper.opName = "GVP_EditOper.G_CreateTaskByFile";
            qototoOper.mapName = info.LayersInfo.MapDataSource.Aux2;
            qototoOper.nLoginUserId = LoginUserID;
            qototoOper.strRemark = Remark;
            // Layers 3, 7 and 9 give "3,7,9", which becomes "3|7|9". A map with no layers sends an
            // empty string.
            qototoOper.strLayerIDList = GetLayerIds(info).Replace(',', '|');


            qototoOper.strState = State;
            qototoOper.strTaskName = TaskName;
            qototoOper.strNodeName = NodeName;
            qototoOper.strFileUrl = fileUrl;
            qototoOper.strUnderUserIDs = underUserIDs;

            try
            {
                // Geometry handling matches CreatNewTask: same case-sensitive types, same
                // four-value envelope, same fallback to the condition type when parsing fails.
                switch (GeometryType)
                {
                    case "Polygon":
                        qototoOper.nRectType = Convert.ToInt16(QUERY_RTYPE.QUERY_POLYGON);
                        Filter_Con_Geom fileter = new Filter_Con_Geom(GeometryType, Geometry, 0, "", 0);
                        List<Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot> lst = new List<Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot>();
                        Peldavia.MapGISCitySvr.Lawer.Base.MapPoint[] pts = fileter.GetQueryPolygon().Pts(0);
                        for (int j = 0; j < pts.Length; j++)
                        {
                            Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot pt = new Peldavia.MapgisK9.GisSever.Client.BasDefine.D_Dot();
                            pt.x = pts[j].X;
                            pt.y = pts[j].Y;

                            lst.Add(pt);
                        }
                        qototoOper.pPolyXY = lst.ToArray();
                        qototoOper.nPolyLen = lst.Count;
                        break;
                    case "Envelope":
                        qototoOper.nRectType = Convert.ToInt16(QUERY_RTYPE.QUERY_RECT);
                        D_Rect rect = new D_Rect();
                        rect.xmin = Convert.ToDouble(Geometry.Split(',')[0]);
                        rect.ymin = Convert.ToDouble(Geometry.Split(',')[1]);
                        rect.xmax = Convert.ToDouble(Geometry.Split(',')[2]);
                        rect.ymax = Convert.ToDouble(Geometry.Split(',')[3]);
                        qototoOper.rect = rect;
                        break;
                    default:
                        qototoOper.nRectType = Convert.ToInt16(QUERY_RTYPE.QUERY_ALL);
                        break;
                }
            }
            catch (Exception)
            {
                qototoOper.nRectType = Convert.ToInt16(QUERY_RTYPE.QUERY_CONTION);
            }

            BaseResultInfo rst = null;
            try
            {
                rst = cliect.SendRequest(qototoOper);
            }
            catch (Exception e)
            {
                model.IsSuccess = false;
                model.Msg = e.Message;
                return model;
            }

            if (rst.ErrFlag != 1)
            {
                model.IsSuccess = false;
                model.Msg = rst.RtnCode;
                return model;
            }
            model.IsSuccess = true;

            return model;
        }

        /// <summary>
        /// Builds the forward handover tree for a workflow case. Blank arguments throw a
        /// FaultException, so the caller receives a service fault rather than a result object.
        /// ActiveID and FlowID are converted before the try, so a non-numeric value throws a
        /// FormatException out of the method.
        /// </summary>
        public MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetStaffInfo(string ActiveID, string CaseNo, string FlowID)
        {

            if (string.IsNullOrWhiteSpace(ActiveID) || string.IsNullOrWhiteSpace(CaseNo) || string.IsNullOrWhiteSpace(FlowID))
            {
                throw new FaultException("参数无效");
            }
            MelveTec.WorkFlowDotNet.HandOverInfoStru model = new MelveTec.WorkFlowDotNet.HandOverInfoStru();
            model.ActiveID = Convert.ToInt32(ActiveID);
            model.CaseNo = CaseNo;
            // The handover is requested with an empty case option and the FORWARD direction.
            model.CaseOption = "";
            model.FlowID = Convert.ToInt32(FlowID);
            model.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.FORWARD;

            bool bPassIDei = false;
            MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable tree = new TreeNodeSerializable();
            try
            {
                // The tree is passed by ref, so the call may replace it. A non-empty returned
                // string is written into the root's Text.
                string str = MelveTec.EgovInterface.SysObjects.workflow.SmartHandOver_FillHandOverTree((MelveTec.WorkFlowDotNet.HandOverInfoStru)model, ref tree, false, out bPassIDei, 0);

                if (!string.IsNullOrWhiteSpace(str))
                {
                    tree.Text = str;
                }
                return tree;
            }
            catch (Exception e)
            {
                // Errors come back in the tree's Text instead of being thrown, so a caller cannot
                // tell a failure from a normal root by the return type alone.
                tree.Text = e.Message;
                return tree;
            }

        }

        /// <summary>
        /// Returns the server's next node name for a user's last node. Arguments are not checked
        /// before the call. An unknown map service gives the invalid-parameter message rather than
        /// the missing-service one used elsewhere.
        /// </summary>
        public Rnt GetNextStage(string LoginName, string LastNodeName,string MapServerName)
        {
            Rnt model = new Rnt();
          
            MapInfo info = SvrTool.GetMapInfo(MapServerName);
            if (info == null)
            {

                model.IsSuccess = false;
                model.Msg = "参数无效";
                return model;
            }
            Peldavia.MapgisK9.GisSever.Client.GisSeverClient cliect = new GisSeverClient();
            cliect.InitWebSvr(info.LayersInfo.MapDataSource.DSN, int.Parse(info.LayersInfo.MapDataSource.Aux1), "", false);

            //组织调用参数
            PwCreateNewTaskOper qototoOper = new PwCreateNewTaskOper();
            qototoOper.opName = "GVP_EditOper.G_GetActionId";
            qototoOper.mapName = info.LayersInfo.MapDataSource.Aux2;
            qototoOper.strNodeName = LastNodeName;
            qototoOper.strUserId = LoginName;
            BaseResultInfo rst = null;

            try
            {
                rst = cliect.SendRequest(qototoOper);
            }
            catch (Exception e)
            {
                model.IsSuccess = false;
                model.Msg = e.Message;
                return model;
            }

            if (rst.ErrFlag != 1)
            {
                model.IsSuccess = false;
                model.Msg = rst.RtnCode;
                return model;
            }
            DataSet ds = new DataSet();
            rst.ResultStr = Encoding.Default.GetString(rst.rtnData, 0, rst.rtnData.Length);
            // The whole decoded reply becomes NodeName without any splitting or trimming.
            model.NodeName = rst.ResultStr;
            model.IsSuccess = true;
            return model;
        }

        /// <summary>
        /// Hands a case to other users at a node. Remark and LoginName are not validated; LoginName
        /// is sent as strUserName.
        /// </summary>
        public Rnt TransferOneTask(string CaseID, string UserIDs, string NodeName, string Remark,string MapServerName,string LoginName)
        {
            Rnt model = new Rnt();

            if (string.IsNullOrWhiteSpace(CaseID) || string.IsNullOrWhiteSpace(UserIDs) ||
                string.IsNullOrWhiteSpace(NodeName) || string.IsNullOrWhiteSpace(MapServerName))
            {
                model.IsSuccess = false;
                model.Msg = "查询条件非法";

                return model;
            }
            MapInfo info = SvrTool.GetMapInfo(MapServerName);
            if (info == null)
            {

                model.IsSuccess = false;
                model.Msg = "服务不存在";
                return model;
            }
            Peldavia.MapgisK9.GisSever.Client.GisSeverClient cliect = new GisSeverClient();
            cliect.InitWebSvr(info.LayersInfo.MapDataSource.DSN, int.Parse(info.LayersInfo.MapDataSource.Aux1), "", false);

            //组织调用参数
            PwHanderTaskOper qototoOper = new PwHanderTaskOper();
            qototoOper.opName = "GVP_EditOper.G_TurnToTask";
            qototoOper.mapName = info.LayersInfo.MapDataSource.Aux2;
            // UserIDs is sent as a single string, and the server alone interprets its separators.
            qototoOper.strUserIDs = UserIDs;
            qototoOper.strRemark = Remark;
            // CaseID is parsed outside any try, so a non-numeric value throws to the caller
            // instead of producing a failure result.
            qototoOper.nCaseRcd = long.Parse(CaseID);
            qototoOper.strNodeName = NodeName;
            qototoOper.strUserName = LoginName;

            BaseResultInfo rst = null;
            try
            {
                rst = cliect.SendRequest(qototoOper);
            }
            catch (Exception e)
            {
                model.IsSuccess = false;
                model.Msg = e.Message;
                return model;
            }

            if (rst.ErrFlag != 1)
            {
                model.IsSuccess = false;
                model.Msg = rst.RtnCode;
                return model;
            }
            model.IsSuccess = true;
            return model;
        }
        /// <summary>
        /// Joins the IDs of all the map's layers with commas and trims the trailing comma. IDs 4
        /// and 12 give "4,12". A null layer list or an empty one gives "".
        /// </summary>
        private string GetLayerIds(MapInfo info)
        {
            string str = "";
            if (info.Layers != null)
            {
                foreach (FeatureLayer fl in info.Layers)
                {
                    str += fl.ID.ToString() + ",";
                }
            }
            return str.TrimEnd(new char[] { ',' });
        }

    }

    /// <summary>
    /// Generic outcome of the create, transfer and next-stage calls. It starts as a failure with an
    /// empty message until a method sets it. NodeName is a serialized field and is filled only by
    /// GetNextStage.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class Rnt
    {
        public Rnt()
        {
            this.IsSuccess = false;
            this.Msg = "";
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool IsSuccess { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string Msg { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string NodeName;

    }

    /// <summary>
    /// 获取任务列表
    /// </summary>
    public class TaskRegListResult
    {
        /// <summary>
        /// features is created up front, so methods can add to it without a null check, and an
        /// early failure still serializes an empty list.
        /// </summary>
        public TaskRegListResult()
        {
            IsSuccess = false;
            Msg = string.Empty;
            features = new List<Feature>();
        }
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool IsSuccess;//成功标识
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string Msg;//返回信息

        //属性：Dictionary  //类型：List<Feature>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public List<Feature> features;//数据
    }

    public class TaskListResult
    {
        /// <summary>
        /// Msg and displayFieldList stay null until a method assigns them. On success, Msg is never
        /// set.
        /// </summary>
        public TaskListResult()
        {
            IsSuccess = false;
            features = new List<Feature>();
        }
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool IsSuccess;//成功标识
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string Msg;//返回信息

        //属性：Dictionary  //类型：List<Feature>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public List<Feature> features;//数据

        /// <summary>
        /// Holds the comma-separated attribute names of the first feature, or null when no features
        /// were built.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string displayFieldList;
    }

    /// <summary>
    /// 要素
    /// </summary>
    public class Feature
    {
        /// <summary>
        /// Attribute is created in the constructor and never null. Geometry stays null when the row
        /// had no xyPoints text.
        /// </summary>
        public Dictionary<string, string> Attribute;//属性
        public Lawer.Base.Geometry Geometry;//几何

        public Feature()
        {
            Attribute = new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// 获取新建任务窗口的任务名和任务级别名称
    /// </summary>
    public class NewTaskInfoResult
    {
        /// <summary>
        /// TaskName and TaskLevel remain null on any failure path.
        /// </summary>
        public NewTaskInfoResult()
        {
            IsSuccess = false;
        }
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool IsSuccess;//成功标识
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string Msg;//返回信息
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string TaskName;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string TaskLevel;

    }

    /// <summary>
    /// Request shared by several server operations. Each method fills only the fields its operation
    /// needs, and the rest keep their defaults of null or zero.
    /// </summary>
    public class PwCreateNewTaskOper : BaseSerialOper
    {
        public string strLayerIDList;
        /// <summary>
        /// Holds a QUERY_RTYPE value converted to short. It selects which of rect, pPolyXY, or
        /// neither, the server should read.
        /// </summary>
        public short nRectType;
        public D_Rect rect;
        public D_Dot center;
        public Double dRad;
        /// <summary>
        /// Set together with pPolyXY from the same list, so the two always agree in this file.
        /// </summary>
        public long nPolyLen;
        public D_Dot[] pPolyXY;
        public string strTaskName;
        public string strState;
        public string strRemark;
        public string strNodeName;
        public string strUserId;
        /// <summary>
        /// Used only by the login-user-ID task query. The login-name operations use strUserId
        /// instead.
        /// </summary>
        public long nLoginUserID;

        public PwCreateNewTaskOper()
        {
        }
    }

    /// <summary>
    /// 创建任务
    /// </summary>
    [Serializable()]
    public class PwCreateNewTaskByFileOper : BaseSerialOper
    {
        public string strLayerIDList;// 图层ID的字符串，用竖线分隔
        public short nRectType;// 查询范围类型
        public D_Rect rect;// 查询范围为矩形时的矩形参数
        public D_Dot center;// 查询范围为圆域时的圆心坐标
        public Double dRad;//查询范围为圆域时的圆域半径
        public long nPolyLen;// 查询范围为多边形时的结点数
        public D_Dot[] pPolyXY;// 查询范围为多边形时的端点坐标
        public string strTaskName;
        public string strState;
        public string strRemark;
        public string strNodeName;
        public long nLoginUserId;
        /// <summary>
        /// Passed through from the caller unchecked and may be null.
        /// </summary>
        public string strFileUrl;
        public string strUnderUserIDs;//任务办理人ID列表

        public PwCreateNewTaskByFileOper()
        { }
    }
}
