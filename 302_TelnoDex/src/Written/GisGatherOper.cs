/*
 * Reads and writes GIS gathering projects and the field reports of asset edits that belong to
 * them, and serves the report list, the per-layer counts and the Excel export. GatherProject and
 * GatherData map project and report rows. The writes share GatherDataParams for the columns a
 * client sets, and GatherResult, which turns an affected-row count into success or an error.
 * GisReportQuery builds the filtered report query that the list, the count and the export each
 * extend with their own layer or state filters and paging. GetGISDeviceConfigList separately reads
 * the editable layer configurations that a user's stations allow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using DbPara = Robot.DbPara;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex.Model.EventManage;
using TelnoDex.Model.WorkFlow.FlowMark;

namespace TelnoDex
{
    public class GisGatherOper
    {
        // The gathering projects (CIV_PATROL_ATT_PROJECT) and the GIS data gathered for them: their
        // field reports of asset edits (CIV_PATROL_ATT_REPORT rows whose ProjectID is the project's).
        const string GatherProjects = "select * from CIV_PATROL_ATT_PROJECT where (是否删除 is null or 是否删除 <> 1)";

        /// <summary>
        /// The project is filled in place and returned, so one mapping serves both GisProject and
        /// GisProjectWithGisData. The row must hold every column named here, as GatherProjects'
        /// select * gives.
        /// </summary>
        static GisProject GatherProject(DataRow row, GisProject project)
        {
            project.ID = DBTool.ToInt(row["ID"]);
            project.EventCode = DBTool.ToString(row["事件编号"]);
            project.CaseNo = DBTool.ToString(row["工单编号"]);
            project.EventState = DBTool.ToString(row["事件状态"]);
            project.EventName = DBTool.ToString(row["事件名称"]);
            project.ReporterName = DBTool.ToString(row["上报人名称"]);
            project.ReporterDepart = DBTool.ToString(row["上报人部门"]);
            project.ReportTime = DBTool.ToDateString(row["上报时间"]);
            project.UpdateTime = DBTool.ToDateString(row["更新时间"]);
            project.UpdateStatus = DBTool.ToString(row["更新状态"]);
            project.IsUpdate = DBTool.ToInt(row["IsUpdate"]);
            project.BoundRect = DBTool.ToString(row["BoundRect"]);
            project.IsGatherFinish = DBTool.ToInt(row["IsGatherFinish"]);
            project.IsExportedPointLineTable = DBTool.ToString(row["IsExportedPointLineTable"]);
            project.ProjectName = DBTool.ToString(row["工程名称"]);
            project.ProjectState = DBTool.ToString(row["工程状态"]);
            project.GatherPersonName = DBTool.ToString(row["采集人名称"]);
            return project;
        }

        /// <summary>
        /// Maps one CIV_PATROL_ATT_REPORT row. ProjectID, IsUpdate and 是否删除 are not carried into
        /// the GisData.
        /// </summary>
        static GisData GatherData(DataRow row)
        {
            return new GisData
            {
                ID = DBTool.ToInt(row["ID"]),
                业务编码 = DBTool.ToString(row["业务编码"]),
                Operation = DBTool.ToString(row["Operation"]),
                GeomType = DBTool.ToString(row["GeomType"]),
                OldGeom = DBTool.ToString(row["OldGeom"]),
                OldAtt = DBTool.ToString(row["OldAtt"]),
                NewGeom = DBTool.ToString(row["NewGeom"]),
                NewGeomProvider = DBTool.ToString(row["NewGeomProvider"]),
                LatLng = DBTool.ToString(row["LatLng"]),
                NewAtt = DBTool.ToString(row["NewAtt"]),
                LayerName = DBTool.ToString(row["LayerName"]),
                OldLayerName = DBTool.ToString(row["OldLayerName"]),
                FieldName = DBTool.ToString(row["FieldName"]),
                FieldValue = DBTool.ToString(row["FieldValue"]),
                上报时间 = DBTool.ToDateString(row["上报时间"]),
                更新时间 = DBTool.ToDateString(row["更新时间"]),
                事件编号 = DBTool.ToString(row["事件编号"]),
                经纬度 = DBTool.ToString(row["经纬度"])
            };
        }

        /// <summary>The columns of a GIS data row that a client sets, as parameters.</summary>
        static List<DbParam> GatherDataParams(GisData data)
        {
            // Null fields are sent as "" so these columns are written as empty text. The parameter
            // names are the ones UpdateGISData's and PostSingleGISData's SQL use; for example
            // @Code is 业务编码 and @LngLat is 经纬度.
            return new List<DbParam>
            {
                DbParam.New("Code", data.业务编码 ?? ""), DbParam.New("Operation", data.Operation ?? ""), DbParam.New("GeomType", data.GeomType ?? ""),
                DbParam.New("OldGeom", data.OldGeom ?? ""), DbParam.New("OldAtt", data.OldAtt ?? ""), DbParam.New("NewGeom", data.NewGeom ?? ""),
                DbParam.New("Provider", data.NewGeomProvider ?? ""), DbParam.New("LatLng", data.LatLng ?? ""), DbParam.New("NewAtt", data.NewAtt ?? ""),
                DbParam.New("LayerName", data.LayerName ?? ""), DbParam.New("OldLayerName", data.OldLayerName ?? ""), DbParam.New("FieldName", data.FieldName ?? ""),
                DbParam.New("FieldValue", data.FieldValue ?? ""), DbParam.New("LngLat", data.经纬度 ?? "")
            };
        }

        /// <summary>Done when the statement changed a row, otherwise the reason given.</summary>
        static ResultWithoutData GatherResult(int count, string errMsg, string reason)
        {
            // A count of 0 or less fails. The database message follows the reason, so a query
            // error shows after the reason text.
            ResultWithoutData result = new ResultWithoutData();
            return count > 0 ? result.Success() : result.Exception(new Exception(reason + errMsg));
        }

        /// <summary>
        /// The new geometry and attributes of a work order's GIS report, as the user drew and filled
        /// them: each attribute named by its alias in the layer's edit form (工单设备编辑配置表's fields of its
        /// feedback table, 工单表字段配置表) is kept under its field name, as key:value pairs.
        /// </summary>
        public static ResultWithoutData EditGISAttrs(string caseNO, string xy, TableValue[] attrs)
        {
            string errMsg;
            // ExecuteScalar takes the layer of the first matching report. A missing report or a
            // NULL layer stops here with a "no GIS report" failure.
            object layer = DatabaseHelper.Instance.ExecuteScalar("select LayerName from CIV_PATROL_ATT_REPORT where 工单编号 = @CaseNo", out errMsg, DbParam.New("CaseNo", caseNO ?? ""));
            if (layer == null || layer == DBNull.Value)
            {
                return GatherResult(0, errMsg, "没有工单编号为" + caseNO + "的GIS上报");
            }
            string layerName = DBTool.ToString(layer);
            // This maps aliases to field names for the fields of the layer's feedback table,
            // limited to the configured 字段集 unless that is empty; the layer may match either 图层名称
            // or GIS图层. Wrapping both sides in commas makes "a" match in "a,b" but not in "ab".
            DataTable fields = DatabaseHelper.Instance.ExecuteDataTable(@"select 别名, 字段名 from 工单表字段配置表 f join 工单设备编辑配置表 t on t.反馈表名 = f.表名
                where (t.图层名称 = @Layer or t.GIS图层 = @Layer) and (t.字段集 is null or t.字段集 = '' or ',' + t.字段集 + ',' like '%,' + f.字段名 + ',%')", out errMsg, DbParam.New("Layer", layerName));
            List<string> pairs = new List<string>();
            // A null attrs writes an empty NewAtt. An attribute whose name is no known alias keeps
            // its own name. Example: alias X for field F with value 3 gives "F:3", and the pairs
            // are joined with commas.
            foreach (TableValue attr in attrs ?? new TableValue[0])
            {
                DataRow field = fields == null ? null : fields.Rows.Cast<DataRow>().FirstOrDefault(r => DBTool.ToString(r["别名"]) == attr.FieldName);
                pairs.Add((field == null ? attr.FieldName : DBTool.ToString(field["字段名"])) + ":" + attr.FieldValue);
            }
            // The update matches on 工单编号, so every report of that work order gets the same
            // geometry and attributes, and 更新时间 is set to the server's time.
            int count = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_PATROL_ATT_REPORT set NewGeom = @NewGeom, NewAtt = @NewAtt, 更新时间 = getdate() where 工单编号 = @CaseNo", out errMsg,
                DbParam.New("NewGeom", xy ?? ""), DbParam.New("NewAtt", string.Join(",", pairs)), DbParam.New("CaseNo", caseNO));
            return GatherResult(count, errMsg, "保存GIS编辑失败");
        }

        /// <summary>The user's cases at hand on the flow and step given that belong to an event.</summary>
        public static List<CaseItem> GetCurrentUserDoingBoxByEventID(string userID, string flowName, string flowNode, string eventID, out string statusCode, out string errMsg)
        {
            // Only eventID is checked. The user's whole box is loaded with empty extra filters and
            // then narrowed in memory by EventCode; the total count is not returned.
            if (string.IsNullOrWhiteSpace(eventID))
            {
                statusCode = "1001";
                errMsg = "EX1001:事件编号不能为空";
                return null;
            }
            int total;
            List<CaseItem> cases = new EventManageOper().GetCurrentUserDoingBoxSimple(userID, flowName, flowNode, "", "", out total, out statusCode, out errMsg);
            return cases == null ? null : cases.Where(c => c.EventCode == eventID).ToList();
        }

        /// <summary>A project found by a column (its work order or its event), with its GIS data.</summary>
        static GisProjectWithGisData GatherProjectBy(string column, string value, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            // The column name is put into the SQL text, and both callers pass a fixed name; the
            // value goes in as a parameter. Only the first matching project is used.
            DataTable found = DatabaseHelper.Instance.ExecuteDataTable(GatherProjects + " and " + column + " = @Value", out errMsg, DbParam.New("Value", value ?? ""));
            if (found == null || found.Rows.Count == 0)
            {
                // 1004 means the query failed, and 1002 means it found no project.
                statusCode = found == null ? "1004" : "1002";
                errMsg = found == null ? "EX1004:" + errMsg : "EX1002:没有" + column + "为" + value + "的工程";
                return null;
            }
            // The cast holds because GatherProject returns the very object it was given.
            GisProjectWithGisData project = (GisProjectWithGisData)GatherProject(found.Rows[0], new GisProjectWithGisData());
            // The project's reports come in ID order with deleted ones left out. A failed query
            // gives an empty list rather than an error.
            DataTable data = DatabaseHelper.Instance.ExecuteDataTable("select * from CIV_PATROL_ATT_REPORT where ProjectID = @ID and (是否删除 is null or 是否删除 <> 1) order by ID", out errMsg, DbParam.New("ID", project.ID));
            project.gisDatas = data == null ? new List<GisData>() : data.Rows.Cast<DataRow>().Select(GatherData).ToList();
            return project;
        }

        public static GisProjectWithGisData GetGisProjectWithGisData(string caseNo, out string statusCode, out string errMsg)
        {
            return GatherProjectBy("工单编号", caseNo, out statusCode, out errMsg);
        }

        public static GisProjectWithGisData GetGisProjectWithGisDataByEventCode(string eventCode, out string statusCode, out string errMsg)
        {
            return GatherProjectBy("事件编号", eventCode, out statusCode, out errMsg);
        }

        /// <summary>A project's gathering finished, with the range it covers.</summary>
        public static ResultWithoutData SetPoj2Finished(string iD, string boundRect)
        {
            string errMsg;
            // iD is converted with DBTool.ToInt, and a value that matches no project gives count 0
            // and the "no project" error. The flag and the bounding rectangle are set together.
            int count = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_PATROL_ATT_PROJECT set IsGatherFinish = 1, BoundRect = @BoundRect, 更新时间 = getdate() where ID = @ID", out errMsg,
                DbParam.New("BoundRect", boundRect ?? ""), DbParam.New("ID", DBTool.ToInt(iD)));
            return GatherResult(count, errMsg, "没有编号为" + iD + "的工程");
        }

        public static ResultWithoutData UpdateGISData(GisData gisData)
        {
            string errMsg;
            List<DbParam> paras = GatherDataParams(gisData);
            // ID is appended after the shared parameters because only the WHERE clause uses it.
            paras.Add(DbParam.New("ID", gisData.ID));
            // Every client-set column is overwritten, so a field the client leaves null becomes
            // "". ProjectID, the reporter, 上报时间 and IsUpdate are left as they are.
            int count = DatabaseHelper.Instance.ExecuteNonQuery(@"update CIV_PATROL_ATT_REPORT set 业务编码 = @Code, Operation = @Operation, GeomType = @GeomType, OldGeom = @OldGeom, OldAtt = @OldAtt,
                NewGeom = @NewGeom, NewGeomProvider = @Provider, LatLng = @LatLng, NewAtt = @NewAtt, LayerName = @LayerName, OldLayerName = @OldLayerName, FieldName = @FieldName,
                FieldValue = @FieldValue, 经纬度 = @LngLat, 更新时间 = getdate() where ID = @ID", out errMsg, paras);
            return GatherResult(count, errMsg, "没有编号为" + gisData.ID + "的GIS数据");
        }

        public static Results<GisData> ChangePipeLineDirection(string recordId) => throw Pending.Of("GisGatherOper.ChangePipeLineDirection");

        public static ResultWithoutData DeleteGISData(string iD)
        {
            string errMsg;
            // Only reports attached to a project (ProjectID not null) are deleted here; any other
            // ID counts as not found.
            int count = DatabaseHelper.Instance.ExecuteNonQuery("delete from CIV_PATROL_ATT_REPORT where ID = @ID and ProjectID is not null", out errMsg, DbParam.New("ID", DBTool.ToInt(iD)));
            return GatherResult(count, errMsg, "没有编号为" + iD + "的GIS数据");
        }

        public static ResultWithoutData DeleteGisPoj(string caseno, string pojID, string from) => throw Pending.Of("GisGatherOper.DeleteGisPoj");

        /// <summary>The point and line tables of a work order's project exported.</summary>
        public static ResultWithoutData SetGisPojHasExported(string caseno)
        {
            string errMsg;
            // Every project of the work order is marked. The flag is written as the string '1'.
            int count = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_PATROL_ATT_PROJECT set IsExportedPointLineTable = '1', 更新时间 = getdate() where 工单编号 = @CaseNo", out errMsg, DbParam.New("CaseNo", caseno ?? ""));
            return GatherResult(count, errMsg, "没有工单编号为" + caseno + "的工程");
        }

        /// <summary>Every GIS data of the work order's project.</summary>
        public static ResultWithoutData DelPojAllGisData(string caseno, string pojID)
        {
            string errMsg;
            // The project must belong to the given work order, so a pojID paired with the wrong
            // caseno deletes nothing.
            object project = DatabaseHelper.Instance.ExecuteScalar("select ID from CIV_PATROL_ATT_PROJECT where ID = @ID and 工单编号 = @CaseNo", out errMsg, DbParam.New("ID", DBTool.ToInt(pojID)), DbParam.New("CaseNo", caseno ?? ""));
            if (project == null || project == DBNull.Value)
            {
                return GatherResult(0, errMsg, "工单" + caseno + "没有编号为" + pojID + "的工程");
            }
            DatabaseHelper.Instance.ExecuteNonQuery("delete from CIV_PATROL_ATT_REPORT where ProjectID = @ID", out errMsg, DbParam.New("ID", DBTool.ToInt(project)));
            // Success is judged by an empty errMsg, not by a row count, so a project that has no
            // reports still succeeds.
            return GatherResult(errMsg == "" ? 1 : 0, errMsg, "删除工程GIS数据失败");
        }

        public static ResultData<string> ExportCSV(string caseno, string dotFileName, string lineFileName, string dotTemplate, string lineTemplate) => throw Pending.Of("GisGatherOper.ExportCSV");

        /// <summary>
        /// A GIS data gathered for a project: a report of the project's event and work order, reported
        /// now unless it says when; it comes back with its ID.
        /// </summary>
        public GisData PostSingleGISData(string projectID, GisData gisData, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            // Deleted projects are not found. The project row is read first so that its event,
            // work order and gatherer can be copied into the report.
            DataTable found = DatabaseHelper.Instance.ExecuteDataTable(GatherProjects + " and ID = @ID", out errMsg, DbParam.New("ID", DBTool.ToInt(projectID)));
            // A null gisData also gets code 1002, with a message that covers both cases.
            if (found == null || found.Rows.Count == 0 || gisData == null)
            {
                statusCode = found == null ? "1004" : "1002";
                errMsg = found == null ? "EX1004:" + errMsg : "EX1002:没有编号为" + projectID + "的工程或GIS数据";
                return null;
            }
            DataRow project = found.Rows[0];
            DateTime reported;
            List<DbParam> paras = GatherDataParams(gisData);
            paras.Add(DbParam.New("ProjectID", DBTool.ToInt(project["ID"])));
            paras.Add(DbParam.New("EventCode", DBTool.ToString(project["事件编号"])));
            paras.Add(DbParam.New("CaseNo", DBTool.ToString(project["工单编号"])));
            paras.Add(DbParam.New("Reporter", DBTool.ToString(project["采集人名称"])));
            // The client's 上报时间 is used when it parses, otherwise the current time. A new report
            // starts as 待处理 with IsUpdate 0.
            paras.Add(DbParam.New("Reported", DateTime.TryParse(gisData.上报时间, out reported) ? reported : DateTime.Now));
            // SCOPE_IDENTITY in the same batch returns the new row's ID. A null result means the
            // insert did not happen.
            object id = DatabaseHelper.Instance.ExecuteScalar(@"insert into CIV_PATROL_ATT_REPORT (ProjectID, 事件编号, 工单编号, 上报人名称, 上报时间, 事件状态, IsUpdate, 业务编码, Operation, GeomType, OldGeom, OldAtt, NewGeom,
                NewGeomProvider, LatLng, NewAtt, LayerName, OldLayerName, FieldName, FieldValue, 经纬度) values (@ProjectID, @EventCode, @CaseNo, @Reporter, @Reported, '待处理', 0, @Code, @Operation,
                @GeomType, @OldGeom, @OldAtt, @NewGeom, @Provider, @LatLng, @NewAtt, @LayerName, @OldLayerName, @FieldName, @FieldValue, @LngLat); select SCOPE_IDENTITY()", out errMsg, paras.ToArray());
            if (id == null || id == DBNull.Value)
            {
                statusCode = "1004";
                errMsg = "EX1004:保存GIS数据失败" + errMsg;
                return null;
            }
            // The caller's object is returned with its new ID and the project's event code filled
            // in.
            gisData.ID = DBTool.ToInt(id);
            gisData.事件编号 = DBTool.ToString(project["事件编号"]);
            return gisData;
        }

        public void PostGISDatas(string projectID, List<GisData> gisData, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Posting stops at the first failure and leaves the earlier reports saved; statusCode
            // and errMsg then describe that failure. A null or empty list succeeds with 0000.
            foreach (GisData data in gisData ?? new List<GisData>())
            {
                if (PostSingleGISData(projectID, data, out statusCode, out errMsg) == null)
                {
                    return;
                }
            }
        }

        public string GetNativeNoExistGISData(string mapUpdateTime, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetNativeNoExistGISData");

        /// <summary>One page of the projects whose gathering is not finished, of a reporter or all, the latest first.</summary>
        public List<GisProject> GetGisProjectWithoutGisData(string pageSize, string pageIndex, string reporter, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int size, index;
            // Page numbers are given as text and start at 1. Values that are not integers, or are
            // below 1, are refused with 1001.
            if (!int.TryParse(pageSize, out size) || !int.TryParse(pageIndex, out index) || size < 1 || index < 1)
            {
                statusCode = "1001";
                errMsg = "EX1001:分页参数错误";
                return null;
            }
            string query = GatherProjects + " and (IsGatherFinish is null or IsGatherFinish <> 1)";
            List<DbParam> paras = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(reporter))
            {
                query += " and 上报人名称 = @Reporter";
                paras.Add(DbParam.New("Reporter", reporter));
            }
            // Rows size*(index-1)+1 to size*index+1 are asked of GetPagedQuerySql2, newest 上报时间
            // first; for example size 10 and index 2 give 11 and 21.
            DataTable found = DatabaseHelper.Instance.ExecuteDataTable(DatabaseHelper.Instance.Oper.GetPagedQuerySql2(query, "上报时间", size * (index - 1) + 1, size * index + 1, true), out errMsg, paras);
            if (found == null)
            {
                statusCode = "1004";
                errMsg = "EX1004:" + errMsg;
                return null;
            }
            return found.Rows.Cast<DataRow>().Select(r => GatherProject(r, new GisProject())).ToList();
        }
        public string ExportGISInfoList(string layerName, out string statusCode, out string errMsg)
        {
            // Every report of a layer into a workbook.
            return ExportGISInfoListByQuery(layerName, "", "", "", "", out statusCode, out errMsg);
        }
        public int UpdateGISInfo(string id, out string statusCode, out string errMsg)
        {
            // A report marked updated (IsUpdate 1: its edit is in the map data).
            statusCode = "0000";
            // IsUpdate 1 shows as 已更新 in GisReportQuery's 更新状态. An ID that matches no row gives
            // count 0.
            int count = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_PATROL_ATT_REPORT set IsUpdate = 1 where ID = @ID", out errMsg, DbParam.New("ID", DBTool.ToInt(id)));
            // The count is returned in both cases, with the error status set only when nothing
            // changed.
            if (count < 1)
            {
                statusCode = "1004";
                errMsg = "EX1004:没有编号为" + id + "的GIS信息" + errMsg;
            }
            return count;
        }

        /// <summary>
        /// The reports that are neither void nor deleted, with their layer's feedback form and their
        /// verifier (the latest forward GIS属性更新 step of the work order), filtered by the update state,
        /// operation, a word of the attributes, reporter or numbers, the report time (a whole day for
        /// dateTo) and the user's stations (075's conditions, as parameters).
        /// </summary>
        static string GisReportQuery(string updateState, string info, string operation, string dateFrom, string dateTo, string userID, bool withVerifier, out List<DbParam> paras)
        {
            paras = new List<DbParam>();
            // The t3 subquery ranks each work order's forward (移交方向 1) GIS属性更新 history by 操作时间,
            // newest first, and keeps rank 1, giving one verifier row per order. t2 adds the
            // layer's feedback table and field set by 图层名称.
            string query = @"select t1.ID,t1.工单编号,上报人名称,case when IsUpdate = 1 then '已更新' when IsUpdate = 2 then '已关闭' else '未更新' end 更新状态,LayerName 图层名称,上报时间,上报站点,OldGeom,NewGeom,现场图片,现场录音,Operation,NewAtt,反馈表名,字段集,t3.操作人名称,t3.操作人部门,t3.操作时间
                             from CIV_PATROL_ATT_REPORT t1
                             left join 工单设备编辑配置表 t2 on t2.图层名称 = t1.LayerName
                             left join (select t.* from (select a.*, row_number() over(partition by 工单编号 order by 操作时间 desc) rw
                             from 工单历史操作记录表 a where 移交方向 = 1 and 节点名称 = 'GIS属性更新') t where t.rw = 1) t3 on t1.工单编号 = t3.工单编号
                             where 事件状态 <> '无效' and (是否删除 is null or 是否删除 <> 1) and t1.工单编号 is not null";
            // updateState is compared with IsUpdate as given: "0" is 未更新, "1" is 已更新 and "2" is
            // 已关闭.
            if (!string.IsNullOrWhiteSpace(updateState))
            {
                query += " and IsUpdate = @IsUpdate";
                paras.Add(DbParam.New("IsUpdate", updateState));
            }
            if (!string.IsNullOrWhiteSpace(operation))
            {
                query += " and Operation = @Operation";
                paras.Add(DbParam.New("Operation", operation));
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                // A single parameter, wrapped in % and trimmed, serves every LIKE test. The
                // verifier name is searched only when withVerifier is set.
                query += " and (OldAtt like @Info or NewAtt like @Info or 上报人名称 like @Info or t1.工单编号 like @Info or 事件编号 like @Info" + (withVerifier ? " or t3.操作人名称 like @Info)" : ")");
                paras.Add(DbParam.New("Info", "%" + info.Trim() + "%"));
            }
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // Each station becomes a LIKE on 上报站点 wrapped in commas, so station A matches
                // ",A,B," but not ",AB,". A user with no stations is not limited.
                List<string> stations = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                if (stations != null && stations.Count > 0)
                {
                    query += " and (" + string.Join(" or ", stations.Select((s, i) => "上报站点 like @Station" + i)) + ")";
                    paras.AddRange(stations.Select((s, i) => DbParam.New("Station" + i, "%," + s + ",%")));
                }
            }
            DateTime from, to;
            // Both dates must parse, or no time filter applies, and both bounds are strict. With
            // withVerifier the end is used as given; without it one day is added, so an end D
            // becomes "< D plus one day".
            if (DateTime.TryParse(dateFrom, out from) && DateTime.TryParse(dateTo, out to))
            {
                query += " and 上报时间 > @DateFrom and 上报时间 < @DateTo";
                paras.Add(DbParam.New("DateFrom", from));
                paras.Add(DbParam.New("DateTo", withVerifier ? to : to.AddDays(1)));
            }
            return query;
        }

        /// <summary>A report's attributes (key:value pairs, the first of a key kept), in their order.</summary>
        static List<KeyValuePair<string, string>> GisAttributes(string attributes)
        {
            // SplitGISStr gives the items. An item with no colon, or one starting with a colon, is
            // skipped, and only the first colon splits: "a:1", "b:x:y", "a:2" give a=1 and b=x:y.
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            foreach (string item in ToolMethod.SplitGISStr(attributes))
            {
                int colon = item.IndexOf(':');
                if (colon > 0 && !pairs.Any(p => p.Key == item.Substring(0, colon)))
                {
                    pairs.Add(new KeyValuePair<string, string>(item.Substring(0, colon), item.Substring(colon + 1)));
                }
            }
            return pairs;
        }
        public string ExportGISInfoListByQuery(string layerName, string updateState, string operation, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // The reports of a layer (075's export) into a workbook, the new attributes as columns: its URL.
            statusCode = "0000";
            errMsg = "";
            List<DbParam> paras;
            // The export passes no text search and no user, so it is not limited by station.
            // withVerifier keeps the end date as given and joins 操作时间 for the sheet.
            string query = GisReportQuery(updateState, "", operation, dateFrom, dateTo, "", true, out paras);
            if (!string.IsNullOrWhiteSpace(layerName))
            {
                query += " and LayerName = @LayerName";
                paras.Add(DbParam.New("LayerName", layerName));
            }
            DataTable found = DatabaseHelper.Instance.ExecuteDataTable(query + " order by 上报时间 desc", out errMsg, paras);
            // A query error, or no rows, both give 3001 and an empty result instead of a workbook.
            if (found == null || found.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "3001";
                errMsg = "EX3001：无法查询到数据";
                return "";
            }
            DataTable sheet = new DataTable();
            // These fixed columns come first, in this order, followed by the position column and
            // then the attribute columns.
            foreach (string column in new[] { "工单编号", "上报人名称", "上报站点", "更新状态", "图层名称", "操作时间", "上报时间" })
            {
                sheet.Columns.Add(column);
            }
            sheet.Columns.Add("坐标位置");
            foreach (DataRow row in found.Rows)
            {
                // A key that names a column of the query keeps the queried value.
                List<KeyValuePair<string, string>> attributes = GisAttributes(DBTool.ToString(row["NewAtt"])).Where(a => !found.Columns.Contains(a.Key)).ToList();
                // Attribute columns are added as keys first appear, so rows written earlier have
                // no value in a column that only a later report brings.
                foreach (KeyValuePair<string, string> attribute in attributes.Where(a => !sheet.Columns.Contains(a.Key)))
                {
                    sheet.Columns.Add(attribute.Key);
                }
                DataRow line = sheet.NewRow();
                foreach (string column in new[] { "工单编号", "上报人名称", "上报站点", "更新状态", "图层名称", "操作时间", "上报时间" })
                {
                    line[column] = DBTool.ToString(row[column]);
                }
                line["坐标位置"] = DBTool.ToString(row["NewGeom"]);
                attributes.ForEach(a => line[a.Key] = a.Value);
                sheet.Rows.Add(line);
            }
            // Export2Excel sets statusCode and errMsg itself. The layer name goes into the file's
            // title, and is empty for an export of every layer.
            return ExportOper.Export2Excel(sheet, string.Format("GIS更新{0}台账信息", layerName), out statusCode, out errMsg);
        }
        public List<GisInfoModel> GetGISInfoList(int pSize, int pIndex, string sortFields, string direction, string layerName, string updateState, string info, string operation, string dateFrom, string dateTo, string userID, out int retCount, out string statusCode, out string errMsg)
        {
            // One page of the field reports of asset edits (CIV_PATROL_ATT_REPORT), as 075's list: each
            // with its layer's feedback form, its verifier (the latest forward GIS属性更新 step) and the
            // new attributes as columns.
            statusCode = "0000";
            errMsg = "";
            List<DbParam> paras;
            string query = GisReportQuery(updateState, info, operation, dateFrom, dateTo, userID, true, out paras);
            if (!string.IsNullOrWhiteSpace(layerName))
            {
                query += " and LayerName = @LayerName";
                paras.Add(DbParam.New("LayerName", layerName));
            }
            // The total counts every matching row before paging is applied.
            retCount = DatabaseHelper.Instance.GetRecordCount(query, out errMsg, paras);
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Sort fields go into the SQL as text, so each comma-separated name may hold only
                // letters, digits, '_' or '.'. "ID desc" is refused because of the space; the
                // direction comes separately.
                if (!sortFields.Split(',').All(f => f.Trim().Length > 0 && f.Trim().All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '.')))
                {
                    statusCode = "1001";
                    errMsg = "EX1001:参数错误请检查！";
                    return null;
                }
                // Paging applies only with a positive size and index and a sort field; otherwise
                // every matching row is returned. Example: pSize 20 and pIndex 3 ask for rows 41
                // to 61.
                query = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(query, sortFields, pSize * (pIndex - 1) + 1, pSize * pIndex + 1, direction == "desc");
            }
            DataTable dtRslt = DatabaseHelper.Instance.ExecuteDataTable(query, out errMsg, paras);
            // Any errMsg counts as failure, even when a table came back.
            if (dtRslt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取GIS更新设备台账信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<GisInfoModel> list = new List<GisInfoModel>();
            foreach (DataRow row in dtRslt.Rows)
            {
                GisInfoModel model = new GisInfoModel();
                model.ID = DBTool.ToInt(row["ID"]);
                model.CaseNo = DBTool.ToString(row["工单编号"]);
                model.LayerName = DBTool.ToString(row["图层名称"]);
                model.TableName = DBTool.ToString(row["反馈表名"]);
                model.FieldGroup = DBTool.ToString(row["字段集"]);
                model.UpdateState = DBTool.ToString(row["更新状态"]);
                model.Reporter = DBTool.ToString(row["上报人名称"]);
                model.ReportTime = DBTool.ToDateString(row["上报时间"]);
                model.Photo = DBTool.ToString(row["现场图片"]);
                model.Vidio = DBTool.ToString(row["现场录音"]);
                model.Operation = DBTool.ToString(row["Operation"]);
                model.XY = DBTool.ToString(row["NewGeom"]);
                // An edit or a deletion with no new geometry stays where it was.
                if (string.IsNullOrWhiteSpace(model.XY) && (model.Operation == "编辑" || model.Operation == "删除"))
                {
                    model.XY = DBTool.ToString(row["OldGeom"]);
                }
                model.VerifyMan = DBTool.ToString(row["操作人名称"]);
                model.VerifyDepart = DBTool.ToString(row["操作人部门"]);
                model.VerifyTime = DBTool.ToDateString(row["操作时间"]);
                // WebRow holds each key of NewAtt once, in the order it first appears.
                model.WebRow = GisAttributes(DBTool.ToString(row["NewAtt"])).Select(a => new TableColumn { FieldName = a.Key, FieldValue = a.Value }).ToList();
                list.Add(model);
            }
            return list;
        }
        public List<EventItemState> GetGISInfoListNum(string updateState, string info, string operation, string dateFrom, string dateTo, string userID, string editType, out string statusCode, out string errMsg)
        {
            // The reports of each layer that 工单设备编辑配置表 configures (075's count): editType 0
            // counts every update state unless one is given, otherwise the state given or 未更新.
            statusCode = "0000";
            errMsg = "";
            List<DbParam> paras;
            // Passing false drops the verifier from the text search and adds a day to dateTo. The
            // state filter is left out here so that editType can decide it below.
            string query = GisReportQuery("", info, operation, dateFrom, dateTo, userID, false, out paras);
            if (!string.IsNullOrWhiteSpace(updateState))
            {
                query += " and IsUpdate = @IsUpdate";
                paras.Add(DbParam.New("IsUpdate", updateState));
            }
            else if (editType != "0")
            {
                query += " and IsUpdate = 0";
            }
            DataTable dtRslt = DatabaseHelper.Instance.ExecuteDataTable(query, out errMsg, paras);
            if (dtRslt == null)
            {
                statusCode = "1004";
                errMsg = "EX1004:" + errMsg;
                return null;
            }
            // Counts are made per GIS图层 value listed in 工单设备编辑配置表 and matched against the report's
            // 图层名称; a report whose layer is not listed is not counted. statusCode and errMsg then
            // come from this lookup.
            List<string> layers = new EventManageOper().GetFieldValueFromTable("工单设备编辑配置表", "GIS图层", "", out statusCode, out errMsg);
            return layers.Select(layer => new EventItemState { Status = layer, Num = dtRslt.Rows.Cast<DataRow>().Count(r => r["图层名称"].ToString() == layer) }).ToList();
        }
        /// <summary>
        /// The device layers a user may edit (工单设备编辑配置表, as 028's layer configs): those of the user's
        /// stations, or every one when the user's stations include 站点_全部 or no user is given; with
        /// none of the user's, those that name no station. A layer whose field set is empty takes every
        /// field of its feedback table; its legend picture (under Web4) comes as Base64 too.
        /// </summary>
        public List<GisDeviceConfig> GetGISDeviceConfigList(string userId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            string query = "select * from 工单设备编辑配置表 where 1 = 1";
            List<DbParam> paras = new List<DbParam>();
            // No user means no station filter, and so does a station list that contains 站点_全部.
            List<string> stations = string.IsNullOrWhiteSpace(userId) ? null : WorkFlowManageOper.GetStation(userId, "", "").getMe;
            if (stations != null && stations.Count > 0 && !stations.Contains("站点_全部"))
            {
                // Each station matches a 所属站点 equal to it or listed in it between commas. There
                // are two parameters per station, named by its index.
                query += " and (" + string.Join(" or ", stations.Select((st, i) => "所属站点 = @Station" + i + " or ',' + 所属站点 + ',' like @Stations" + i)) + ")";
                paras.AddRange(stations.Select((st, i) => DbParam.New("Station" + i, st)));
                paras.AddRange(stations.Select((st, i) => DbParam.New("Stations" + i, "%," + st + ",%")));
            }
            DataTable configs = DatabaseHelper.Instance.ExecuteDataTable(query + " order by ID", out errMsg, paras);
            // The fallback runs only after a station filter found nothing, and it takes the
            // configurations that name no station. A failed first query (null) is not retried.
            if (configs != null && configs.Rows.Count == 0 && paras.Count > 0)
            {
                configs = DatabaseHelper.Instance.ExecuteDataTable("select * from 工单设备编辑配置表 where 所属站点 is null or 所属站点 = '' order by ID", out errMsg);
            }
            if (configs == null)
            {
                statusCode = "1004";
                errMsg = "EX1004:" + errMsg;
                return null;
            }
            // A column missing from the result reads as "", so a table that lacks some of these
            // columns still maps.
            Func<DataRow, string, string> column = (row, name) => row.Table.Columns.Contains(name) ? DBTool.ToString(row[name]) : "";
            List<GisDeviceConfig> list = new List<GisDeviceConfig>();
            foreach (DataRow row in configs.Rows)
            {
                GisDeviceConfig config = new GisDeviceConfig
                {
                    alias = column(row, "图层名称"),
                    table = column(row, "反馈表名"),
                    fileds = column(row, "字段集").Trim(','),
                    layerName = column(row, "GIS图层"),
                    layerType = DBTool.ToInt(column(row, "图层类型")),
                    layerGroup = column(row, "分组"),
                    gisFilterCondition = column(row, "GIS过滤条件"),
                    station = column(row, "所属站点"),
                    associatedDataTable = column(row, "附属数据表"),
                    associatedDataName = column(row, "附属数据名称"),
                    associatedDataView = column(row, "附属数据视图"),
                    graphicSymbol = column(row, "图例"),
                    graphicSymbolBase64 = ""
                };
                // An empty field set takes every field of the feedback table, ordered by 显示顺序 and
                // joined with commas. A failed field query leaves it empty.
                if (config.fileds == "" && config.table != "")
                {
                    string err;
                    DataTable fields = DatabaseHelper.Instance.ExecuteDataTable("select 字段名 from 工单表字段配置表 where 表名 = @Table order by 显示顺序", out err, DbParam.New("Table", config.table));
                    config.fileds = fields == null ? "" : string.Join(",", fields.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["字段名"])));
                }
                // The legend path is taken relative to the application's Web4 folder, with
                // backslashes turned to '/'. When the file is missing, graphicSymbolBase64 stays
                // empty.
                string symbol = config.graphicSymbol == "" ? "" : System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Web4", config.graphicSymbol.Replace('\\', '/'));
                if (symbol != "" && System.IO.File.Exists(symbol))
                {
                    config.graphicSymbolBase64 = Convert.ToBase64String(System.IO.File.ReadAllBytes(symbol));
                }
                list.Add(config);
            }
            return list;
        }
    }
}
