/*
 * Holds three static ReportOper operations that wrap their results in a ResultsEx<string> envelope
 * with a status code and an error message. The export operation hands its filters to
 * PatrolAndKeyPointFeedbackInfoExportUrl and returns the string it produces.
 * EditPatrolPointFeedbackInfo sets the IsCheck flag on one CIV_PATROL_TASK_POINT row.
 * FetchParam2List first finds the feedback tables configured for a task's points. It then gathers
 * the distinct values of one chosen feedback field across those tables.
 */
using MapGISCitySvr_Patrol_Standard.Module;
using MongoDB.Driver;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer;
using TelnoDex;
using Peldavia_MapGISCitySvr_NewPatrol;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    partial class ReportOper
    {
        /// <summary>
        /// 导出巡检及关键点反馈信息
        /// </summary>
        public static ResultsEx<string> ExportPatrolAndKeyPointFeedbackInfo(string taskID, string filterName = "", string param1 = "",
                                                                                     string param2 = "", string feedbackinfo = "", string sortFields = "",
                                                                                     bool noPicture = false, string feedBackTimeFrom = "", string feedBackTimeTo = "")
        {
            ResultsEx<string> result = new ResultsEx<string>();
            string strErrMsg = "";
            string code = "";
            // The export method's code and error text are copied into the envelope unchanged. Its
            // returned string becomes the only item in getMe, even when it is empty.
            string data = PatrolAndKeyPointFeedbackInfoExportUrl(taskID, filterName, param1, param2, feedbackinfo, out code, out strErrMsg, sortFields, noPicture, feedBackTimeFrom, feedBackTimeTo);
            result.say.statusCode = code;
            result.say.errMsg = strErrMsg;
            result.getMe.Add(data);
            return result;
        }
        /// <summary>
        /// 编辑巡检点反馈信息
        /// </summary>
        public static ResultsEx<string> EditPatrolPointFeedbackInfo(string id)
        {
            ResultsEx<string> result = new ResultsEx<string>();
            string strErrMsg = "";
            long idValue;
            // Only text that parses as a long gets past this check, and the parsed number, not the
            // raw string, is concatenated into the update.
            if (string.IsNullOrEmpty(id) || !long.TryParse(id, out idValue))
            {
                result.say.statusCode = "2001";
                result.say.errMsg = "请检查参数ID是否正确";
                return result;
            }
            string sql = "update CIV_PATROL_TASK_POINT set IsCheck=1 where ID = " + idValue;
            // An error reported through strErrMsg is checked before the affected row count.
            int p = DatabaseHelper.Instance.ExecuteNonQuery(sql,ref strErrMsg);
            if(strErrMsg != "")
            {
                result.say.statusCode = "1003";
                result.say.errMsg = "更新是否查看字段失败：" + strErrMsg;
                return result;
            }
            // Zero affected rows means no point has this ID. That case reports 1003 with an empty
            // detail, because strErrMsg is still empty here.
            if (p <= 0)
            {
                result.say.statusCode = "1003";
                result.say.errMsg = "更新是否查看字段失败：" + strErrMsg;
                return result;
            }
            return result;
        }

        /// <summary>
        ///根据任务ID获取反馈下拉项
        /// </summary>
        public static ResultsEx<string> FetchParam2List(string taskID, string filterName, string param1)
        {
            ResultsEx<string> result = new ResultsEx<string>();
            string strErrMsg = "";
            long taskIDValue;
            // As in the edit method, the parsed value is what gets formatted into both queries
            // below.
            if (string.IsNullOrEmpty(taskID) || !long.TryParse(taskID, out taskIDValue))
            {
                result.say.statusCode = "2001";
                result.say.errMsg = "请检查参数taskID是否正确";
                return result;
            }
            // Task points are matched to the feedback configuration by layer name and GIS layer.
            // Points with no configured feedback table are dropped by the IS NOT NULL filter.
            string sql = string.Format(@"select distinct 反馈表名,字段集 from CIV_PATROL_TASK_POINT tp left join 工单设备反馈配置表 t 
                                         on tp.LayerName = t.图层名称 and tp.GISLayer = t.GIS图层
                                         where taskID = {0} and 反馈表名 is not null", taskIDValue);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out strErrMsg);
            // On failure this returns null instead of an envelope, so callers must handle a null
            // result.
            if (dt == null || strErrMsg != "")
            {
                strErrMsg = "EX1001:未配置反馈表";
                return null;
            }
            string backFilterFiendstr = "";
            List<string> param2List = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string patrolTableName = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["反馈表名"]);
                string fieldsSource = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["字段集"]);
                // The field list comes from the configured table name and its field set.
                List<FieldSchema> fieldSchema = ToolMethod.GetFieldSchemaByTableName(patrolTableName, fieldsSource);
                fieldsSource = "t.";
                List<string> feedbackFields = new List<string>();
                foreach (FieldSchema schema in fieldSchema)
                {
                    // The GIS number, layer and coordinate columns are not offered as selectable
                    // feedback fields.
                    if (!string.Equals(schema.FieldName, "GIS编号") && !string.Equals(schema.FieldName, "GIS图层") && !string.Equals(schema.FieldName, "GIS坐标"))
                    {
                        fieldsSource = fieldsSource + schema.FieldName + ",t.";
                        backFilterFiendstr = backFilterFiendstr + schema.FieldName + ",";
                        feedbackFields.Add(schema.FieldName);
                    }
                }
                fieldsSource = fieldsSource.TrimEnd('.').TrimEnd('t').TrimEnd(',');
                // A table adds values only when filterName is one of its feedback fields. With an
                // empty filterName, every table is skipped and the list comes back empty.
                if (string.IsNullOrWhiteSpace(filterName) || !feedbackFields.Contains(filterName))
                    continue;
                if (!string.IsNullOrWhiteSpace(filterName))
                {
                    if (feedbackFields.Contains(filterName))
                    {
                        // The selected column is joined to the task's points through FeedbackID.
                        // DISTINCT removes duplicate rows that the user and group joins might add.
                        sql = string.Format(@"select distinct t.{0} as 参数名称 from CIV_PATROL_TASK_POINT tp 
                                  left join FLOW_USERS u on tp.FeedbackMan = u.用户ID
                                  left join (select r.用户ID,g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID and g.类型 = 1 ) groups on u.用户ID = groups.用户ID
                                  join {1} t on tp.FeedbackID = t.ID
                                  where tp.taskID = {2} and t.ID is not null and t.ID != '' ", filterName, patrolTableName, taskIDValue);
                        // When param1 is "否", null and empty values are excluded. Any other param1
                        // leaves the query unchanged.
                        if (!string.IsNullOrWhiteSpace(param1))
                        {
                            if (param1 == "否")
                            {
                                sql += string.Format(@" and t.{0} is not null and t.{0} != ''", filterName);
                            }
                        }
                    }
                }
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out strErrMsg);
                // Unlike the first query, a failure here throws instead of setting a status code.
                if (dataTable == null || strErrMsg != "")
                    throw new Exception(strErrMsg);
                foreach (DataRow dr in dataTable.Rows)
                {
                    string param2 = dr["参数名称"].ToString();
                    param2List.Add(param2);
                }
            }
            // Several feedback tables can have the same field. For example, if two tables both
            // return "正常", the value appears once.
            param2List = param2List.Distinct().ToList();
            result.getMe = param2List;
            return result;
        }
    }
}
