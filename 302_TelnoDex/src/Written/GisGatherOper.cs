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
        public static ResultWithoutData EditGISAttrs(string caseNO, string xy, TableValue[] attrs) => throw Pending.Of("GisGatherOper.EditGISAttrs");
        public static List<CaseItem> GetCurrentUserDoingBoxByEventID(string userID, string flowName, string flowNode, string eventID, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetCurrentUserDoingBoxByEventID");
        public static GisProjectWithGisData GetGisProjectWithGisData(string caseNo, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetGisProjectWithGisData");
        public static GisProjectWithGisData GetGisProjectWithGisDataByEventCode(string eventCode, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetGisProjectWithGisDataByEventCode");
        public static ResultWithoutData SetPoj2Finished(string iD, string boundRect) => throw Pending.Of("GisGatherOper.SetPoj2Finished");
        public static ResultWithoutData UpdateGISData(GisData gisData) => throw Pending.Of("GisGatherOper.UpdateGISData");
        public static Results<GisData> ChangePipeLineDirection(string recordId) => throw Pending.Of("GisGatherOper.ChangePipeLineDirection");
        public static ResultWithoutData DeleteGISData(string iD) => throw Pending.Of("GisGatherOper.DeleteGISData");
        public static ResultWithoutData DeleteGisPoj(string caseno, string pojID, string from) => throw Pending.Of("GisGatherOper.DeleteGisPoj");
        public static ResultWithoutData SetGisPojHasExported(string caseno) => throw Pending.Of("GisGatherOper.SetGisPojHasExported");
        public static ResultWithoutData DelPojAllGisData(string caseno, string pojID) => throw Pending.Of("GisGatherOper.DelPojAllGisData");
        public static ResultData<string> ExportCSV(string caseno, string dotFileName, string lineFileName, string dotTemplate, string lineTemplate) => throw Pending.Of("GisGatherOper.ExportCSV");
        public GisData PostSingleGISData(string projectID, GisData gisData, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.PostSingleGISData");
        public void PostGISDatas(string projectID, List<GisData> gisData, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.PostGISDatas");
        public string GetNativeNoExistGISData(string mapUpdateTime, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetNativeNoExistGISData");
        public List<GisProject> GetGisProjectWithoutGisData(string pageSize, string pageIndex, string reporter, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetGisProjectWithoutGisData");
        public string ExportGISInfoList(string layerName, out string statusCode, out string errMsg)
        {
            // Every report of a layer into a workbook.
            return ExportGISInfoListByQuery(layerName, "", "", "", "", out statusCode, out errMsg);
        }
        public int UpdateGISInfo(string id, out string statusCode, out string errMsg)
        {
            // A report marked updated (IsUpdate 1: its edit is in the map data).
            statusCode = "0000";
            int count = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_PATROL_ATT_REPORT set IsUpdate = 1 where ID = @ID", out errMsg, DbParam.New("ID", DBTool.ToInt(id)));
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
            string query = @"select t1.ID,t1.工单编号,上报人名称,case when IsUpdate = 1 then '已更新' when IsUpdate = 2 then '已关闭' else '未更新' end 更新状态,LayerName 图层名称,上报时间,上报站点,OldGeom,NewGeom,现场图片,现场录音,Operation,NewAtt,反馈表名,字段集,t3.操作人名称,t3.操作人部门,t3.操作时间
                             from CIV_PATROL_ATT_REPORT t1
                             left join 工单设备编辑配置表 t2 on t2.图层名称 = t1.LayerName
                             left join (select t.* from (select a.*, row_number() over(partition by 工单编号 order by 操作时间 desc) rw
                             from 工单历史操作记录表 a where 移交方向 = 1 and 节点名称 = 'GIS属性更新') t where t.rw = 1) t3 on t1.工单编号 = t3.工单编号
                             where 事件状态 <> '无效' and (是否删除 is null or 是否删除 <> 1) and t1.工单编号 is not null";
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
                query += " and (OldAtt like @Info or NewAtt like @Info or 上报人名称 like @Info or t1.工单编号 like @Info or 事件编号 like @Info" + (withVerifier ? " or t3.操作人名称 like @Info)" : ")");
                paras.Add(DbParam.New("Info", "%" + info.Trim() + "%"));
            }
            if (!string.IsNullOrWhiteSpace(userID))
            {
                List<string> stations = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                if (stations != null && stations.Count > 0)
                {
                    query += " and (" + string.Join(" or ", stations.Select((s, i) => "上报站点 like @Station" + i)) + ")";
                    paras.AddRange(stations.Select((s, i) => DbParam.New("Station" + i, "%," + s + ",%")));
                }
            }
            DateTime from, to;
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
            string query = GisReportQuery(updateState, "", operation, dateFrom, dateTo, "", true, out paras);
            if (!string.IsNullOrWhiteSpace(layerName))
            {
                query += " and LayerName = @LayerName";
                paras.Add(DbParam.New("LayerName", layerName));
            }
            DataTable found = DatabaseHelper.Instance.ExecuteDataTable(query + " order by 上报时间 desc", out errMsg, paras);
            if (found == null || found.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "3001";
                errMsg = "EX3001：无法查询到数据";
                return "";
            }
            DataTable sheet = new DataTable();
            foreach (string column in new[] { "工单编号", "上报人名称", "上报站点", "更新状态", "图层名称", "操作时间", "上报时间" })
            {
                sheet.Columns.Add(column);
            }
            sheet.Columns.Add("坐标位置");
            foreach (DataRow row in found.Rows)
            {
                // A key that names a column of the query keeps the queried value.
                List<KeyValuePair<string, string>> attributes = GisAttributes(DBTool.ToString(row["NewAtt"])).Where(a => !found.Columns.Contains(a.Key)).ToList();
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
            retCount = DatabaseHelper.Instance.GetRecordCount(query, out errMsg, paras);
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!sortFields.Split(',').All(f => f.Trim().Length > 0 && f.Trim().All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '.')))
                {
                    statusCode = "1001";
                    errMsg = "EX1001:参数错误请检查！";
                    return null;
                }
                query = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(query, sortFields, pSize * (pIndex - 1) + 1, pSize * pIndex + 1, direction == "desc");
            }
            DataTable dtRslt = DatabaseHelper.Instance.ExecuteDataTable(query, out errMsg, paras);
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
            List<string> layers = new EventManageOper().GetFieldValueFromTable("工单设备编辑配置表", "GIS图层", "", out statusCode, out errMsg);
            return layers.Select(layer => new EventItemState { Status = layer, Num = dtRslt.Rows.Cast<DataRow>().Count(r => r["图层名称"].ToString() == layer) }).ToList();
        }
        public List<GisDeviceConfig> GetGISDeviceConfigList(string userId, out string statusCode, out string errMsg) => throw Pending.Of("GisGatherOper.GetGISDeviceConfigList");
    }
}
