/*
 * Exposes the GIS project service as REST operations. Most methods pass their arguments straight
 * to ProjectQueryOper, ProjectExportOper, ProjectSettingOper, Project2GISOper or an importer, and
 * return that routine's Results or Status unchanged. The rest run SQL through DataBaseHelper to
 * keep saved query filters and export records, list collectors by station, read distinct column
 * values and copy collected attributes into GIS feature tables. QueryHydrant instead resolves a
 * map service's layers, calls the GIS server client and writes its JSON reply itself. Outcomes are
 * reported through statusCode and errMsg rather than exceptions wherever the code checks them.
 */
using CityServer.GISProject.DAL;
using CityServer.GISProject.PatrolWeb.Data;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;

namespace CityServer.GISProject
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets calls run at the same time. The class holds no fields, so each
    /// method works only on its arguments, its locals and the database.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)] //多线程
    public class REST : IREST
    {
        /// <summary>
        /// 测试接口是否成功
        /// </summary>
        public string test()
        {
            // Returns a fixed string so a caller can see that the endpoint answers; it touches no
            // data.
            return "success";
        }

        /// <summary>
        /// 查询测量项目
        /// </summary>
        /// <param name="userId">操作账号号</param>
        /// <param name="station">站点</param>
        /// <param name="gisGatherMan">采集人</param>
        /// <param name="gisProjectStatus">工程状态</param>
        /// <param name="gisProjectInfo">任务描述</param>
        /// <param name="gisProjectIds">任务单号,多个任务单号用英文逗号隔开</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">条数</param>
        public Results<ProjectInfo> GetProjectList(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize, bool isDXB = false, string type = "")
        {
            // isDXB and type are optional. When omitted they are still passed on, as false and "".
            return ProjectQueryOper.GetProjectList(userId, station, gisGatherMan, gisProjectStatus, gisProjectInfo, gisProjectIds, dateFrom, dateTo, pageIndex, pageSize, isDXB, type);
        }

        /// <summary>
        /// The Con and HandUp variants take the same filters but no isDXB or type, and each
        /// delegates to its own query routine.
        /// </summary>
        public Results<ProjectInfo> GetProjectListCon(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize)
        {
            return ProjectQueryOper.GetProjectListCon(userId, station, gisGatherMan, gisProjectStatus, gisProjectInfo, gisProjectIds, dateFrom, dateTo, pageIndex, pageSize);
        }
        public Results<ProjectInfo> GetProjectListHandUp(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize)
        {
            return ProjectQueryOper.GetProjectListHandUp(userId, station, gisGatherMan, gisProjectStatus, gisProjectInfo, gisProjectIds, dateFrom, dateTo, pageIndex, pageSize);
        }
        /// <summary>
        /// 查询测量项目
        /// </summary>
        /// <param name="pojNo">项目流水号</param>
        /// <param name="userId">操作账号号</param>
        public Results<GatherData> GetProjectGatherData(string pojNo, string userId)
        {
            return ProjectQueryOper.GetProjectGatherData(pojNo, userId);
        }

        /// <summary>
        /// 提交测量项目
        /// </summary>
        /// <param name="userId">操作账号号</param>
        /// <param name="pojNo">项目流水号</param>
        /// <param name="auditDept">审核部门（部门名称）多个部门用英文逗号隔开</param>
        public Status CommitProject(string userId, string pojNo, string auditDept)
        {

            return ProjectQueryOper.CommitProject(userId, pojNo, auditDept);
        }

        /// <summary>
        /// 测量作业情况概览
        /// </summary>
        /// <param name="userId">操作账号号</param>
        /// <param name="station">站点</param>
        /// <param name="gisGatherMan">采集人</param>
        /// <param name="gisProjectStatus">工程状态</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        public Results<ProjecStatis> ProjecStatis(string userId, string station, string gisGatherMan, string gisProjectStatus, string dateFrom, string dateTo)
        {
            return ProjectStatisOper.ProjecStatis(userId, station, gisGatherMan, gisProjectStatus, dateFrom, dateTo);
        }

        /// <summary>
        /// 查询测量工程的 Gis 属性（项目任务单下发 gis 属性）
        /// </summary>
        /// <param name="pojNo">项目流水号</param>
        /// <param name="userId">操作账号号</param>
        public Results<MapGisData> GetProjectGisData(string pojNo, string userId)
        {
            return ProjectQueryOper.GetProjectGisData(pojNo, userId);
        }

        /// <summary>
        /// 获取项目采集成果文件   gis的属性变更记录（项目信息登记和提交成果的属性记录）
        /// </summary>
        /// <param name="pojNo">项目流水号</param>
        /// <param name="gisType">0:项目任务单下发gis属性、1:项目信息登记的属性记录、2:项目信息登记的属性记录与预览GIS结果相结合</param>
        public Results<MapGisData> GetProjectsGisData(string pojNo, string gisType)
        {
            return ProjectQueryOper.GetProjectsGisData(pojNo, gisType);
        }
        /// <summary>
        /// POST entry point calling the same GetProjectsGisData as the GET form, so both give
        /// identical data for the same pojNo and gisType.
        /// </summary>
        public Results<MapGisData> GetProjectsGisDataPost(string pojNo, string gisType)
        {
            return ProjectQueryOper.GetProjectsGisData(pojNo, gisType);
        }



        /// <summary>
        /// 审批通过操作
        /// </summary>
        public Status ProjectOk(string userId, string pojNo, string checkInfo)
        {
            return ProjectQueryOper.ProjectOk(userId, pojNo, checkInfo);
        }


        /// <summary>
        /// 删除项目操作
        /// </summary>
        public Status ProjectDelete(string userId, string pojNo)
        {
            return ProjectQueryOper.ProjectDelete(userId, pojNo);
        }

        /// <summary>
        /// 退回修改项目操作
        /// </summary>
        public Status ProjectRemove(string userId, string pojNo, string oPinion)
        {
            return ProjectQueryOper.ProjectRemove(userId, pojNo, oPinion);
        }

        /// <summary>
        /// Same arguments as ProjectRemove, but handled by a separate routine.
        /// </summary>
        public Status ProjectRemoveWareHousing(string userId, string pojNo, string oPinion)
        {
            return ProjectQueryOper.ProjectRemoveWareHousing(userId, pojNo, oPinion);
        }

        /// <summary>
        /// 获取项目显示列表
        /// </summary>
        public Results<ProjectInfoDisplay> GetProjectDisplay(string userId, string station, string gisProjectStatus, string dateFrom, string dateTo)
        {
            return ProjectQueryOper.GetProjectDisplay(userId, station, gisProjectStatus, dateFrom, dateTo);
        }


        /// <summary>
        /// 导出项目文件（shp）
        /// </summary>
        public Stream DownShp(string userId, string pojNo, string exportParams, Stream stream)
        {
            // Each Down* method passes a fixed format tag ("shp", "dwg", "dxf" or "excel") to the
            // shared DownProject. Only the Excel export forwards noFile; the others always pass
            // false.
            return ProjectExportOper.DownProject(pojNo, exportParams, "shp", userId, false);
        }

        /// <summary>
        /// 导出项目文件（DWG）
        /// </summary>
        public Stream DownDwg(string userId, string pojNo, string exportParams, Stream stream)
        {
            return ProjectExportOper.DownProject(pojNo, exportParams, "dwg", userId, false);
        }

        /// <summary>
        /// 导出项目文件（DXF）
        /// </summary>
        public Stream DownDxf(string userId, string pojNo, string exportParams, Stream stream)
        {
            return ProjectExportOper.DownProject(pojNo, exportParams, "dxf", userId, false);
        }

        /// <summary>
        /// 导出项目文件（Excel）
        /// </summary>
        public Stream DownExcel(string userId, string pojNo, string exportParams, bool noFile, Stream stream)
        {
            return ProjectExportOper.DownProject(pojNo, exportParams, "excel", userId, noFile);
        }

        /// <summary>
        /// 获取电子四至列表
        /// </summary>
        public Results<string> GetFourParamsList(string userId)
        {
            return ProjectExportOper.GetFourParamsList(userId);
        }

        public Results<string> GetFourParamsListV2(string userId)
        {
            return ProjectExportOper.GetFourParamsListV2(userId);
        }

        /// <summary>
        /// 获取图层配置
        /// </summary>
        public Results<LayerConfig> GetLayerConfigs(string userId)
        {
            return ProjectSettingOper.GetLayerConfigs(userId);
        }

        /// <summary>
        /// 获取图层图例
        /// </summary>
        public Results<LayerLegend> GetLayerLegends()
        {
            return ProjectSettingOper.GetLayerLegends();
        }

        /// <summary>
        /// 添加图层配置
        /// </summary>
        public Status AddLayerConfig(LayerConfig config)
        {
            return ProjectSettingOper.AddLayerConfig(config);
        }

        /// <summary>
        /// 修改图层配置
        /// </summary>
        public Status UpdateLayerConfig(LayerConfig config)
        {
            return ProjectSettingOper.UpdateLayerConfig(config);
        }
        /// <summary>
        /// The id is passed on as raw text; any parsing happens in the settings routine.
        /// </summary>
        public Status DelLayerConfigs(string Id)
        {
            return ProjectSettingOper.DelLayerConfigs(Id);
        }

        /// <summary>
        /// 修改图层配置顺序
        /// </summary>
        public Status UpdateLayerConfigOrder(List<LayerOrder> orders)
        {
            return ProjectSettingOper.UpdateLayerConfigOrder(orders);
        }

        /// <summary>
        /// 采集成果数据入库集成服务
        /// </summary>
        /// <param name="gisDatas"></param>
        public Status GatherData2GIS_Open(string userId, string mapServerName, string pojName, string targetServerName, string ip, string port, GatherData2GIS_Open gisDatas)
        {
            // The _Open form receives the attribute data in the request body. The other two entry
            // points identify the data by pojNo instead.
            return Project2GISOper.GatherData2GIS_Open(userId, mapServerName, pojName, targetServerName, ip, port, gisDatas);
        }

        public Status GatherData2GIS(string userId, string mapServerName, string targetServerName, string pojNo, string ip, string port)
        {
            return Project2GISOper.GatherData2GIS(userId, mapServerName, targetServerName, pojNo, ip, port);
        }

        /// <summary>
        /// Routes to the same Project2GISOper.GatherData2GIS as GatherData2GIS, so the two
        /// operation names behave identically.
        /// </summary>
        public Status GatherData2ToGIS(string userId, string mapServerName, string targetServerName, string pojNo, string ip, string port)
        {
            return Project2GISOper.GatherData2GIS(userId, mapServerName, targetServerName, pojNo, ip, port);
        }

        /// <summary>
        /// 使用excel文件导入工程相关数据
        /// </summary>
        /// <param name="filePath">工程数据文件路径</param>
        public Status ImportGatherPoj(string userID,  string filePath)
        {
            // A new importer is created for every call, so imports share no importer state.
            ProjectImportOper oper = new ProjectImportOper();
            return oper.ImportGatherPoj(userID, filePath);
        }

        public Stream DownImportTpl(string userId)
        {
            return ProjectExportOper.DownImportTpl(userId);
        }

        public Results<TelnoDex.AccountModel> GetFourParamsPageList(string dateFrom, string dateTo, string pageSize, string pageIndex,string sortFields,string direction, string accountName, string info, string sqlWhere, string userId)
        {
            Results<TelnoDex.AccountModel> result = new Results<TelnoDex.AccountModel>();
            string retCode = "";
            string retErrMsg = "";
            int page = 0;
            int row = 0;
            int total = 0;
            // TryParse leaves page and row at 0 when the text is not a number. For example,
            // pageIndex "abc" sends page 0 down and echoes 0 in currentPageIndex.
            int.TryParse(pageIndex, out page);
            int.TryParse(pageSize, out row);

            // The total row count and the status come back through out parameters and are copied
            // into the Results envelope below.
            result.getMe = ProjectSettingOper.GetFourParamsPageList(dateFrom, dateTo, row, page, sortFields, direction, accountName, info, sqlWhere, userId, out total, out retCode, out retErrMsg);
            result.say.statusCode = retCode;
            result.say.errMsg = retErrMsg;
            result.currentPageIndex = page;
            result.totalRcdNum = total;

            return result;
        }

        public Results<TelnoDex.GisData> PostUnionLineData(string projectID, string reportr, string reportrDept, string reportTime, TelnoDex.GisData GisData)
        {
            Results<TelnoDex.GisData> result = new Results<TelnoDex.GisData>();
            string retCode = "";
            string retErrMsg = "";

            Project2GISOper oper = new Project2GISOper();
            // The single GisData produced by the routine is returned as a one-element list.
            result.getMe.Add(oper.PostUnionLineData(projectID, reportr, reportrDept, reportTime, GisData, out retCode, out retErrMsg));

            result.say.statusCode = retCode;
            result.say.errMsg = retErrMsg;

            return result;
        }
        public Status UpdatePointCode(string projectId)
        {
            Status result = new Status();
            string retCode = "0000";
            string retErrMsg = "";

            Project2GISOper oper = new Project2GISOper();
            // The routine's out values replace the starting code and message, so the returned
            // Status reflects only what it reported.
            oper.UpdatePointCode(projectId,  out retCode, out retErrMsg);

            result.statusCode = retCode;
            result.errMsg = retErrMsg;

            return result;
        }

        public Status ReToGIS(string mapServerName)
        {
            Status result = new Status();
            string retCode = "0000";
            string retErrMsg = "";

            Project2GISOper oper = new Project2GISOper();
            oper.ReToGIS(mapServerName, out retCode, out retErrMsg);

            result.statusCode = retCode;
            result.errMsg = retErrMsg;

            return result;
        }

        public Status OutUpLoadMediaFile(string needNum, string lastNeedNum, string layerName, string path, string uploader, string mapServerName, Stream stream)
        {
            Status result = new Status();
            string retCode = "0000";
            string retErrMsg = "";

            Project2GISOper oper = new Project2GISOper();
            oper.OutUpLoadMediaFile(needNum, lastNeedNum, layerName, path, uploader, mapServerName, stream, out retCode, out retErrMsg);

            result.statusCode = retCode;
            result.errMsg = retErrMsg;

            return result;
        }


        /// <summary>
        /// 管线对接冲突处理
        /// </summary>
        public Status ConnectHandle(string username, string eventCode)
        {
            string errMsg = "";
            string statusCode = "0000";
            Status status = new Status();

            ProjectSettingOper oper = new ProjectSettingOper();
            // ConnectHandle and HandUpHandle take errMsg before statusCode, the reverse of the
            // Project2GISOper calls above. Changing the argument order would swap the two fields.
            oper.ConnectHandle(username, eventCode,  out errMsg, out statusCode);

            status.errMsg = errMsg;
            status.statusCode = statusCode;
            return status;
        }

        /// <summary>
        /// 管线挂接冲突处理
        /// </summary>
        public Status HandUpHandle(string username, string eventCode)
        {
            string errMsg = "";
            string statusCode = "0000";
            Status status = new Status();

            ProjectSettingOper oper = new ProjectSettingOper();
            oper.HandUpHandle(username, eventCode,  out errMsg, out statusCode);

            status.errMsg = errMsg;
            status.statusCode = statusCode;
            return status;
        }
        /// <summary>
        /// 查询事件下的工程编号 pojNo 使用
        /// </summary>
        public Results<string> ProjectSelectIsAll(string pojNo)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<string> status = new Results<string>();
            ProjectQueryOper oper = new ProjectQueryOper();
            // The list of project numbers and both status values come from the query routine; this
            // method only wraps them.
            status.getMe = oper.ProjectSelectIsAll(pojNo,  out errMsg, out statusCode);
            status.say.errMsg = errMsg;
            status.say.statusCode = statusCode;
            return status;
        }

        /// <summary>
        /// 导入管点线成果数据
        /// </summary>
        /// <param name="userID">用户ID</param>
        public Status ImportPointAndLine(string userID,string pointPath, string linePath, string client = "", string netWork = "")
        {
            PointAndLineImport oper = new PointAndLineImport();
            return oper.ImportPointAndLine(userID, pointPath, linePath, client, netWork);
        }

        /// <summary>
        /// Lists distinct collector names that belong to a station group and also appear as 采集人名称
        /// on a project. A non-blank station takes precedence and userId is then ignored. Only when
        /// station is blank are the user's own groups used: those of 类型 '2' whose name starts with
        /// 站点 followed by at least one more character, since '_' in LIKE matches exactly one
        /// character.
        /// </summary>
        public Results<string> GetSameStationCollectPeople(string userId, string station)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<string> results = new Results<string>();
            List<string> peoples = new List<string>();
            string sql = "";
            // One parameter slot. Whichever branch builds the SQL fills it with the parameter that
            // SQL names.
            SqlParameter[] paras = new SqlParameter[1];
            if (!string.IsNullOrWhiteSpace(station))
            {
                paras[0] = new SqlParameter("@Station", station);
                sql = @"select distinct users.名称 from FLOW_USERS users join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                                join (select 机构ID from flow_groups where 名称 = @Station and 类型 = '2') T on roles.机构ID = T.机构ID";
            }
            else if (!string.IsNullOrWhiteSpace(userId))
            {
                paras[0] = new SqlParameter("@UserId", userId);
                sql = @"select distinct users.名称 from FLOW_USERS users join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                                join (select A.机构ID from flow_groups A  join flow_user_role B on A.机构ID = B.机构ID
                                where B.用户ID = @UserId and A.类型 = '2' and 名称 like '站点_%') T on roles.机构ID = T.机构ID";
            }
            // With both station and userId blank, no query runs and the caller gets an empty list
            // with code 1001.
            if (string.IsNullOrWhiteSpace(sql))
            {
                results.getMe = peoples;
                results.say.errMsg = "站点和用户Id不能都为空";
                results.say.statusCode = "1001";
                return results;
            }

            // The user subquery is inlined as N, so its @Station or @UserId parameter still
            // applies. The join keeps only people recorded as collector on at least one project.
            string getPojFromStationSql = @"select distinct 采集人名称 from CIV_PATROL_ATT_PROJECT M join ("+ sql +") N on M.采集人名称 = N.名称";

            System.Data.DataTable dt = Lawer.DataBaseHelper.ExecuteDataTable(getPojFromStationSql, paras,  out errMsg);
            // An empty result counts as a failure with code 1002. For example, a station whose
            // members have no projects returns 1002 and an empty list, with any database error
            // text appended.
            if (dt == null || dt.Rows.Count < 1)
            {
                errMsg = "获取采集人员失败！" + errMsg;
                statusCode = "1002";
            }
            else
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    // Rows with a blank collector name are skipped, so the list holds only
                    // non-blank names.
                    if (string.IsNullOrWhiteSpace(Lawer.DBTool.ToString(dr["采集人名称"])))
                    {
                        continue;
                    }
                    peoples.Add(Lawer.DBTool.ToString(dr["采集人名称"]));
                }
            }
            results.getMe = peoples;
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        public Status AddQueryRecord(string layerName, string queryLabel, string queryRule, string saveUser, string saveTime)
        {
            string errMsg = "";
            Status status = new Status();

            if(!string.IsNullOrWhiteSpace(queryRule))
            {
                // Order matters: Base64 to bytes, bytes to text with the platform default
                // encoding, then URL decoding. URL-decoding first would turn Base64 '+' characters
                // into spaces. Text that is not valid Base64 makes FromBase64String throw
                // FormatException out of this method.
                var EnCodingValue = Convert.FromBase64String(queryRule);
                queryRule = Encoding.Default.GetString(EnCodingValue);
                queryRule = HttpUtility.UrlDecode(queryRule);
                byte[] nbsp_utf8 = { 0xC2, 0xA0 }; // 这个C2a0两个字节显示UTF8的&nbsp;
                string nbsp_unicode = Encoding.GetEncoding("UTF-8").GetString(nbsp_utf8);
                // Any occurrence of the character built from those bytes that is left after URL
                // decoding becomes an ordinary space before the rule is stored.
                queryRule = (queryRule).Replace(nbsp_unicode, " ");
            }
            
            // Every value is bound as a parameter, with nulls stored as "". SaveTime arrives as
            // text, and SQL Server converts it into the datetime column; text it cannot convert
            // comes back as errMsg.
            string sql = @"  INSERT INTO QUERY_FILTER_INFO(LayerName,QueryLabel,QueryRule,SaveUser,SaveTime) VALUES(@LayerName,@QueryLabel,@QueryRule,@SaveUser,@SaveTime)";
            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@LayerName", layerName ?? ""),
                new SqlParameter("@QueryLabel", queryLabel ?? ""),
                new SqlParameter("@QueryRule", queryRule ?? ""),
                new SqlParameter("@SaveUser", saveUser ?? ""),
                new SqlParameter("@SaveTime", saveTime ?? "")
            };
            // The insert runs through ExecuteDataTable and only errMsg is checked. On success the
            // Status is returned as constructed.
            System.Data.DataTable dt = Lawer.DataBaseHelper.ExecuteDataTable(sql, paras, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.statusCode = "EX1001";
                status.errMsg = "添加记录失败：" + errMsg;
                return status;
            }
            return status;
        }

        /// <summary>
        /// Of the methods here, only this one creates QUERY_FILTER_INFO when it is missing.
        /// AddQueryRecord and DelQueryRecord therefore need the table to exist already or this
        /// method to have run first.
        /// </summary>
        public Results<RecordData> GetQueryRecord(string layerName)
        {
            string errMsg = "";

            if (!Lawer.DataBaseHelper.ExistTable("QUERY_FILTER_INFO"))
            {
                string creatTableSql = @"create Table QUERY_FILTER_INFO(
                        ID INT identity(1, 1) primary key,
                         LayerName varchar(50),
                        QueryLabel varchar(200),
                        QueryRule text,
                        SaveUser varchar(50),
                        SaveTime datetime
                        )";
                Lawer.DataBaseHelper.ExecuteNonQuery(creatTableSql);
            }

            var result = new Results<RecordData>();

            // Records come back oldest first by SaveTime. SaveUser and SaveTime are not copied
            // into RecordData.
            string sql = @"SELECT * FROM QUERY_FILTER_INFO WHERE LayerName = @LayerName order by SaveTime";
            SqlParameter[] paras = new SqlParameter[] { new SqlParameter("@LayerName", layerName ?? "") };
            System.Data.DataTable dt = Lawer.DataBaseHelper.ExecuteDataTable(sql, paras, out errMsg);
            // On a database error, the Results goes back with the error code and whatever list it
            // was constructed with.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.say.statusCode = "EX1001";
                result.say.errMsg = "获取查询记录失败：" + errMsg;
                return result;
            }

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                RecordData data = new RecordData();
                data.ID = Lawer.DBTool.ToString(dr["ID"]);
                data.LayerName = Lawer.DBTool.ToString(dr["LayerName"]);
                data.QueryLabel = Lawer.DBTool.ToString(dr["QueryLabel"]);
                data.QueryRule = Lawer.DBTool.ToString(dr["QueryRule"]);
                result.getMe.Add(data);
            }

            return result;
        }


        /// <summary>
        /// ID is an identity int column, but recordID is bound as text. SQL Server converts it for
        /// the comparison, so non-numeric input produces a conversion error that is reported as
        /// EX1001.
        /// </summary>
        public Status DelQueryRecord(string recordID)
        {
            string errMsg = "";
            Status status = new Status();
            string sql = "DELETE FROM QUERY_FILTER_INFO WHERE ID = @ID";
            SqlParameter[] paras = new SqlParameter[] { new SqlParameter("@ID", recordID ?? "") };
            System.Data.DataTable dt = Lawer.DataBaseHelper.ExecuteDataTable(sql, paras, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.statusCode = "EX1001";
                status.errMsg = "删除记录失败：" + errMsg;
                return status;
            }
            return status;
        }

        /// <summary>
        /// Finds the hydrant layers of a map service, then returns either the object IDs of the
        /// first such layer or the features of all of them. Every outcome, including errors, is
        /// returned as a JSON text Message rather than an exception.
        /// </summary>
        public Message QueryHydrant(string mapServerName, string geometryType, string geometry, string outFields, string returnIdsOnly)
        {
            CityServer.DataTypes.MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // The preferred match is the hydrant metadata type. The fallback below also accepts
            // layers named 消防栓 or 消火栓, and if neither finds a layer the caller gets a 1001 JSON
            // error.
            List<CityServer.DataTypes.LayerInfo> layers = mapService.layers.FindAll(info =>
            {
                return info.civFeatureMetaType == "civFeatureMetaTypeHydrant";
            });
            if (layers == null || layers.Count < 1)
            {
                layers = mapService.layers.FindAll(info =>
                {
                    return info.name == "消防栓" || info.name == "消火栓" || info.civFeatureMetaType == "civFeatureMetaTypeHydrant";
                });
                if (layers == null || layers.Count < 1)
                {
                    Message msg = WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"没有找到消防设施图层,可能元数据未设置\",\"code\":\"1001\"}}",
                        "application/json; charset=utf-8");
                    return msg;
                }
            }
            // The first matched layer supplies the id and details that both branches use.
            int layerId = layers[0].id;
            //返回结果的fields由outFields参数的fields参数指定.
            CityServer.DataTypes.LayerDetails layerDetail = mapService.GetLayerDetails(layerId);
            CityServer.DataTypes.Geometry geo = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
            QueryOperClient client = new QueryOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), CityServer.Common.supportClasses.ClientInfo.GetClientIP());
            // Only the exact lowercase string "true" selects ID mode; "True", null or any other
            // value takes the feature branch.
            if (returnIdsOnly == "true")
            {
                try
                {
                    List<long> queryResult = client.QueryDataIDs(mapService.mapName, layerId, null, geometryType, geo);
                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(queryResult);
                    // For example, IDs 3 and 8 on layer 5 give {"objectIds":[3,8], "layerid":5}.
                    json = "{\"objectIds\":" + json + ", \"layerid\":" + layerId + "}";
                    Message msg = WebOperationContext.Current.CreateTextResponse(json,
                        "application/json; charset=utf-8");
                    return msg;
                }
                catch (GISServerException ex)
                {
                    Message msg = WebOperationContext.Current.CreateTextResponse(ex.ToJSONFault(),
                        "application/json; charset=utf-8");
                    return msg;
                }
            }
            else
            {
                // The feature query covers every matched layer id. The fields, aliases and layer
                // metadata in the reply, however, all come from the first layer.
                List<int> layers1 = new List<int>();
                foreach (CityServer.DataTypes.LayerInfo data in layers)
                {
                    layers1.Add(data.id);
                }               
                // outFields is filtered against the first layer's field list. Because
                // fieldAliases.Add throws ArgumentException on a repeated key, the filtered list
                // must not repeat a field name.
                List<CityServer.DataTypes.Field> fields = GISServerK9ClientUtils.GetFieldsByFilter(outFields, layerDetail.fields);
                CityServer.DataTypes.FeatureSet feaSet = new CityServer.DataTypes.FeatureSet();
                feaSet.fieldAliases = new Dictionary<string, string>();
                foreach (var f in fields)
                {
                    feaSet.fieldAliases.Add(f.name, f.alias);
                }
                feaSet.fields = fields;
                feaSet.layerId = layerDetail.id;
                feaSet.layerName = layerDetail.name;
                feaSet.displayFieldName = layerDetail.displayField;
                // The spatial reference is set to the fixed wkid 4526 whatever the layer.
                feaSet.spatialReference = new CityServer.DataTypes.SpatialReference { wkid = 4526 };
                feaSet.geometryType = layerDetail.geometryType;
                feaSet.relationships = layerDetail.relationships;
                feaSet.hasMediaFile = layerDetail.hasMediaFile;
                // 不用写where语句，这里传入的筛选几何会自动过滤。
                try
                {
                    feaSet.features = client.AttHydrantQuery(mapService.mapName, layers1, layerDetail.geometryType, null, fields,  geometryType, geo,true);
                }
                catch (GISServerException ex)
                {
                    // ErrAttQuery is answered with a fault carrying the message 无查询结果. Other GIS
                    // server errors are returned with their own fault text.
                    if (ex.code == "ErrAttQuery")
                    {
                        Message nohydrantMsg = WebOperationContext.Current.CreateTextResponse(ex.ToJSONFault("无查询结果"),
                            "application/json; charset=utf-8");
                        return nohydrantMsg;
                    }
                    else
                    {
                        Message errorMsg = WebOperationContext.Current.CreateTextResponse(ex.ToJSONFault(),
                           "application/json; charset=utf-8");
                        return errorMsg;
                    }
                }
                Message msg = WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(feaSet),
                    "application/json; charset=utf-8");
                return msg;
            }
        }

        /// <summary>
        /// Reads the body as form-encoded text in the default encoding. ParseQueryString
        /// URL-decodes the values and gives null for missing keys, so an absent returnIdsOnly means
        /// feature mode.
        /// </summary>
        public Message QueryHydrantPost(string mapServerName, Stream requestStream)
        {
            string qstring;
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                qstring = sr.ReadToEnd();
                System.Collections.Specialized.NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(qstring);
                // Returning inside the using block disposes the reader, and with it the request
                // stream, only after QueryHydrant has finished.
                return QueryHydrant(mapServerName, nvc["geometryType"], nvc["geometry"], nvc["outFields"], nvc["returnIdsOnly"]);
            }
        }

        public string DownFile(string userId, DownFileModal data)
        {
            return ProjectExportOper.DownFile(userId,data);
        }

        public Status SaveExportRecord(string userID, string userName, string systemName, string widgetName)
        {
            string errMsg = "";
            string statusCode = "0000";

            Status status = new Status();

            string strIp = Lawer.Utils.GetClientIP();
            if (strIp == "::1")
                strIp = "127.0.0.1";

            string sql = @"INSERT INTO EXPORT_RECORD(UserID,UserName,SystemName,WidgetName,ExportDate,ServerIP) 
                                    VALUES(@UserID,@UserName,@SystemName,@WidgetName,@ExportDate,@ServerIP)";
            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@UserID", userID ?? ""),
                new SqlParameter("@UserName", userName ?? ""),
                new SqlParameter("@SystemName", systemName ?? ""),
                new SqlParameter("@WidgetName", widgetName ?? ""),
                new SqlParameter("@ExportDate", Lawer.DBTool.ToDateString(DateTime.Now) ?? ""),
                new SqlParameter("@ServerIP", strIp ?? "")
            };
            // As with the other inserts here, only errMsg decides failure. Success returns the
            // Status as constructed.
            System.Data.DataTable dt = Lawer.DataBaseHelper.ExecuteDataTable(sql, paras, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                status.statusCode = "EX1001";
                status.errMsg = "添加导出记录失败：" + errMsg;
                return status;
            }
            
            return status;
        }

        public Results<ExportRecord> GetExportRecordList(string exportTime, string operateWidget, string exportUser, string info, string pageIndex, string pageSize, string sortFields, string direction)
        {
            ProjectQueryOper oper = new ProjectQueryOper();
            // The paging and sort arguments are passed on as raw strings, and parsing is left to
            // the query routine.
            return oper.GetExportRecordList(exportTime,  operateWidget, exportUser, info, pageIndex, pageSize, sortFields, direction);
        }

        /// <summary>
        /// Builds a JSON object mapping each requested field to its distinct non-blank values
        /// joined by commas. For example, fields "Type,Size" might give
        /// {"Type":"A,B","Size":"100"}. A null fields argument throws at Split.
        /// </summary>
        public string GetTableFieldsValue(string tableName, string fields)
        {
            string errMsg = "";
            string result = "";

            string[] fieldList = fields.Split(',');
            JObject j = new JObject();
            for (int i = 0; i < fieldList.Length; i++)
            {
                List<string> valueList = new List<string>();
                // The field and table names are bracket-quoted by QuoteIdentifier, because
                // identifiers cannot be bound as SQL parameters.
                string sql = @"select distinct "+ QuoteIdentifier(fieldList[i]) + " from " + QuoteIdentifier(tableName);
                var dt = Lawer.DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                foreach (DataRow dr in dt.Rows)
                {
                    // The row is read by the raw name from the split list, so that name must equal
                    // the column name the query returns.
                    if (string.IsNullOrWhiteSpace(Lawer.DBTool.ToString(dr[fieldList[i]])))
                        continue;
                    valueList.Add(Lawer.DBTool.ToString(dr[fieldList[i]]));
                }
                j[fieldList[i]] = string.Join(",",valueList);
            }
            result = j.ToString();
            return result;
        }

        public Status CheckIsolatedPoint(string pojNo)
        {
            return ProjectQueryOper.CheckIsolatedPoint(pojNo);
        }

        public Results<MapGisData> GetProjectIsolatedGisData(string pojNo)
        {
            return ProjectQueryOper.GetProjectIsolatedGisData(pojNo);
        }

        /// <summary>
        /// Copies one attribute, taken from the NewAtt text of point reports on warehoused
        /// pipe-collection projects, into a column of the matching GIS feature table. Returns a
        /// configuration message, the exception text, or the last database message.
        /// </summary>
        public string UpdateValueToGis(string fieldName, string gisFieldName)
        {
            string errMsg = "";
            try
            {
                string GDBConn = Lawer.ConnectionStringManager.GDBConnectionString;
                if (string.IsNullOrWhiteSpace(GDBConn))
                {
                    return "请配置gis数据库标签";
                }
                // The database name is the text between the first and second single quote in the
                // connection string. A string with no quote throws IndexOutOfRangeException, which
                // the catch below turns into the returned message.
                string dataBaseName = GDBConn.Split('\'')[1];
                // MPDB_FCLS is read once to map each layer Name to its FClsID for the loop below.
                string sql = string.Format(@"select * from [{0}].[MPDB_FCLS]", dataBaseName);
                DataTable fclsTable = Lawer.DataBaseHelper.ExecuteDataTable(sql, GDBConn,out errMsg);

                // The LIKE pre-filter keeps only reports whose NewAtt contains fieldName followed
                // by ':', with single quotes in fieldName doubled.
                sql = @"select B.事件编号,B.NewAtt,B.LayerName from CIV_PATROL_ATT_PROJECT A join CIV_PATROL_ATT_REPORT B 
                        on A.ID = B.ProjectID where A.工程状态 = '已入库' and A.事件名称 = '管网采集' and (A.是否删除 is NULL or A.是否删除 = 0)
                        and B.NewAtt like '%"+ EscapeSqlString(fieldName) +":%' and B.GeomType = '管点'";
                DataTable dt = Lawer.DataBaseHelper.ExecuteDataTable(sql);
                foreach (DataRow dr in dt.Rows)
                {
                    string layerName = Lawer.DBTool.ToString(dr["LayerName"]);
                    string eventCode = Lawer.DBTool.ToString(dr["事件编号"]);
                    string newAtt = Lawer.DBTool.ToString(dr["NewAtt"]);

                    // The DataTable.Select filter uses the same quote doubling. If no row matches,
                    // [0] throws, the catch returns the exception text and the remaining rows are
                    // not processed. For example, FClsID 12 gives table MA12.
                    string FClsId = fclsTable.Select("Name = '" + EscapeSqlString(layerName) + "'")[0]["FClsID"].ToString();
                    string tableName = "MA" + FClsId;
                    // NewAtt is read as comma-separated name:value pairs. For example, fieldName
                    // "Depth" with NewAtt "Depth:1.2,Mat:PE" yields the value "1.2".
                    for (int i = 0; i < newAtt.Split(',').Length; i++)
                    {
                        string attStr = newAtt.Split(',')[i];
                        if (attStr.Contains(fieldName+":"))
                        {
                            string value = attStr.Replace(fieldName + ":", "");
                            // Blank values cause no update, so the existing GIS value stays.
                            if(!string.IsNullOrWhiteSpace(value))
                            {
                                // The feature row is matched by 本点号 equal to the report's event
                                // code. The column name is bracket-quoted and the value has its
                                // quotes doubled.
                                string updateSql = @"update " + tableName + " set " + QuoteIdentifier(gisFieldName) + " = '" + EscapeSqlString(value) + "' where 本点号 = '"+ EscapeSqlString(eventCode) + "'";
                                Lawer.DataBaseHelper.ExecuteNonQuery(updateSql, GDBConn, out errMsg);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                return "异常：" + ex.Message;
            }
            // Each database call overwrites errMsg, so the return holds only what the last call
            // wrote.
            return errMsg;
        }

        /// <summary>
        /// Splits a dotted name, trims spaces and existing brackets from each part, doubles any ']'
        /// and wraps each part in brackets. For example, "dbo.Users" becomes "[dbo].[Users]" and
        /// "x]y" becomes "[x]]y]"; a blank name is returned unchanged.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return name;
            return string.Join(".", name.Split('.').Select(part => "[" + part.Trim().Trim('[', ']').Replace("]", "]]") + "]"));
        }

        /// <summary>
        /// Doubles single quotes for use inside a SQL string literal, so "it's" becomes "it''s";
        /// null stays null.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
