/*
 * Builds the paged list of editable events for the case-organizing screen and reads the filter
 * fields configured for an event. GetEventEditOverviewWithPaging asks EventMethod for an unpaged
 * query and counts its rows. It then fetches the page and turns each row into an EventEditableItem
 * with summary text. When a single event name has list header fields configured, it also adds a
 * WebRow built by GetWebRow. GetCaseEditableFilter resolves an event's configured filter field set
 * to FlowNodeMeta through FlowConfigOper. Failures come back as a null result with statusCode and
 * errMsg set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using MelveTec.Security.Entity;
using MelveTec.Security.BLL;
using System.Data;
using RalveNia.DAL.Common_Model.MapService;
using RalveNia.DAL.Common_Model;
using Newtonsoft.Json;
using MelveTec.WorkFlowModel.Entity;
using MobileCache;
using Peldavia_MapGISCitySvr_LogManager;
using VelmeTec.bp;
using VelmeTec.model;

using MelveTec.Common.Model;
using MelveTec.WorkFlowDotNet.MwFlowAPI;
using System.Net.Sockets;
using System.Dynamic;
using System.ServiceModel;

namespace TelnoDex
{
    public partial class EventManageOper
    {
        /// <summary>
        /// 获取可编辑事件列表，用于巡施管理-案件整理界面
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="sysType"></param>
        /// <param name="filers"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventEditableItem> GetEventEditOverviewWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string station,
            string businessType, string eventState,string eventName,string eventInfo, string reportDepart,string reporter,string dateFrom,string dateTo,string sameStation, string sysType,
            List<FilerParam> filers, out int totalNum, out string statusCode, out string errMsg)
        {
            // totalNum is set first so that the early return for an empty base query still reports
            // zero.
            totalNum = 0;
            string strSql = "";//内容行数据（页面）
            string strSql2 = "";//列表表头字段（页面）
            // strSqlMain is the unpaged query built from the same filters as the page query, and
            // its record count becomes totalNum. An empty or whitespace result stops the call with
            // code 1003.
            string strSqlMain = EventMethod.GetEventEditOverviewSqlMain(filers, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation);
            //获取行列数据
            if (string.IsNullOrWhiteSpace(strSqlMain))
            {
                statusCode = "1003";
                errMsg = "EX1003:获取事件列表失败，可能需要配置事件权限，请联系DBA";
                return null;
            }
            else
            {
                totalNum = DatabaseHelper.Instance.GetRecordCount(strSqlMain, out errMsg);
            }
            // Paging applies only when page size, page number and sort fields are all given. For
            // example, pageSize 20 and pageNum 3 give minIndex 41 and maxIndex 61. Otherwise the
            // query is built with empty sort values and zero bounds.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int minIndex = pageSize * (pageNum - 1) + 1;
                int maxIndex = pageSize * pageNum + 1;
                strSql = EventMethod.GetEventEditOverviewSql(filers, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sortFields, minIndex, maxIndex, direction);
            }
            else
            {
                strSql = EventMethod.GetEventEditOverviewSql(filers, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, "", 0, 0, "");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);//工单行数据

            // A null table or any non-empty errMsg returns code 1004, and the database message is
            // replaced by a fixed text.
            if (dt == null || errMsg != "")//错误判断失败则返回
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            string businessTable = "";

            bool isGetWebRowFlag = false;//是否过滤行数据
            List<FieldSchema> fields = null;//字段类
            /* S-页面列表展示表头数据-页面列表表头字段用于过滤切片字段 */
            if (!string.IsNullOrEmpty(eventName) && !(eventName.IndexOf(',') > -1))
            {
                // Header fields are looked up only when eventName is a single name with no comma.
                // A comma-separated list of names leaves isGetWebRowFlag false, so no item gets a
                // WebRow. Quotes in the name are doubled before it goes into the SQL literal.
                strSql = "select 事件主表,列表表头 from 工单事件配置表 where 事件名称 = '" + eventName.Replace("'", "''") + "' ";
                DataTable dtEventConfigs = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
                if (errMsg != "")
                {
                    statusCode = "1001";
                    return null;
                }

                // Only the first configuration row is read, for both the main table and the header
                // field list.
                businessTable = DBTool.ToString(dtEventConfigs.Rows[0]["事件主表"]);//工单主表
                strSql2 = DBTool.ToString(dtEventConfigs.Rows[0]["列表表头"]);//列表表头
                /* T-页面列表展示表头数据-页面列表表头字段用于过滤切片字段 */
                if (!string.IsNullOrEmpty(strSql2))//列表表头字段有效
                {
                    isGetWebRowFlag = true;//获取页面列表行数据
                    // The header setting is a comma-separated field list; for example "A,B" gives
                    // two fields. GetFieldTableInfo resolves them against businessTable into the
                    // FieldSchema list that GetWebRow reuses for every row.
                    List<string> businiessFields = strSql2.Split(',').ToList();//字段切片并转列表
                    fields = EquipmentMaintenance.GetFieldTableInfo(businiessFields, businessTable, "", out errMsg);//用于行数据过滤
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "1001";
                        return null;
                    }
                }
            }

            #region 页面行数据json转List写法
            List<EventEditableItem> caseItems = new List<EventEditableItem>();
            // Each result row becomes one item, kept in query order. The row must carry every
            // column read below plus one 摘要N column per summary field.
            for (int id = 0; id < dt.Rows.Count; id++)
            {

                EventEditableItem ci = new EventEditableItem();
                ci.ID = DBTool.ToInt(dt.Rows[id]["ID"]);
                ci.EventName = dt.Rows[id]["事件名称"].ToString();
                ci.EventCode = dt.Rows[id]["事件编号"].ToString();
                // The related-case flag is fetched by a separate call for each row's event code.
                ci.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(ci.EventCode);
                ci.EventState = dt.Rows[id]["事件状态"].ToString();
                ci.ReporterName = dt.Rows[id]["上报人名称"].ToString();
                ci.ReporterDepart = dt.Rows[id]["上报人部门"].ToString();
                ci.ReportStation = dt.Rows[id]["上报站点"].ToString().Trim(',');
                ci.DealStation = dt.Rows[id]["处理站点"].ToString();
                ci.DealInfo = dt.Rows[id]["承办人信息"].ToString();
                ci.BizCode = dt.Rows[id]["业务编码"].ToString();
                ci.BusinessType = dt.Rows[id]["业务类型"].ToString();
                ci.EventMainTable = dt.Rows[id]["事件主表"].ToString();
                ci.FieldGroup = dt.Rows[id]["字段集"].ToString();
                ci.SummaryField = dt.Rows[id]["摘要字段"].ToString();
                ci.IsCreate = dt.Rows[id]["是否发起"].ToString();
                ci.IsReport = dt.Rows[id]["是否上报"].ToString();
                ci.UpdateState = dt.Rows[id]["更新状态"].ToString().Trim(',');
                // After commas are trimmed from both ends, ",1,2," becomes "1,2" and is kept as a
                // point, while "1,2,3" has three parts and no "rings", so it is cleared.
                ci.XY = dt.Rows[id]["坐标位置"].ToString().Trim(',');
                //坐标既非面也非点时置空
                if (!ci.XY.Contains("rings") && !(ci.XY.Split(',').Length == 2))
                    ci.XY = "";
                ci.UpdateTime = DBTool.ToDateString(dt.Rows[id]["更新时间"]);
                ci.ReportTime = DBTool.ToDateString(dt.Rows[id]["上报时间"]);
                ci.RelateEvents = DBTool.ToString(dt.Rows[id]["关联事件"]);
                ci.RelateFields = DBTool.ToString(dt.Rows[id]["关联字段集"]);

                string strCaseNO=ci.EventCode;

                #region Summary
                // Only the first string of the returned list is used. Its i-th comma-separated
                // name labels the column 摘要i, so names "地址,描述" read 摘要0 and 摘要1.
                List<string> summaryFields = EventMethod.GetSummaryFieldName(ci.BusinessType, ci.EventName, "");
                string[] arrSummaryFields= summaryFields[0].Split(',');
                for (int i = 0; i < arrSummaryFields.Length; i++)
                {
                    // Summary joins the values with commas. The trim afterwards removes the final
                    // comma and also any commas at the ends of the values themselves; values "x"
                    // and "y" give "x,y".
                    ci.Summary = ci.Summary + dt.Rows[id]["摘要" + i].ToString() + ",";
                    // Each label and value pair ends with the six-character "&emsp;" separator.
                    ci.SummaryDetail = ci.SummaryDetail + arrSummaryFields[i] + "：" + dt.Rows[id]["摘要" + i].ToString() + "&emsp;";
                }
                ci.Summary = ci.Summary.Trim(',');
                // If the text ends with "&emsp;", the part from the last '&' is exactly six
                // characters long and is removed. An '&' inside a value is left alone unless
                // exactly six characters follow it.
                int judgeIndex= ci.SummaryDetail.Trim().LastIndexOf('&');
                if( judgeIndex >=0)
                {
                    // For "地址：x&emsp;描述：y&emsp;", the last '&' starts the final "&emsp;", which is
                    // six characters long, so the text becomes "地址：x&emsp;描述：y".
                    if(ci.SummaryDetail.Trim().Substring(judgeIndex).Length==6)
                    {
                        ci.SummaryDetail = ci.SummaryDetail.Remove(judgeIndex).Trim();
                    }
                }
                #endregion
                //注意当前行数据的切片字段
                if (isGetWebRowFlag)
                {
                    //根据条件添加数据
                    ci.WebRow = GetWebRow(strCaseNO, businessTable, fields, out errMsg);
                    // A failed WebRow query on any row aborts the whole list with code 1001 and
                    // drops the items already built.
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        statusCode = "1001";
                        return null;
                    }
                }
                caseItems.Add(ci);
            }
            // Success is reported as code 0000 with an empty errMsg.
            statusCode = "0000";
            errMsg = "";
            return caseItems;
            #endregion
        }
        #region
        /// <summary>
        /// 获取案件编制过滤条件
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FlowNodeMeta> GetCaseEditableFilter( string eventName, out string statusCode, out string errMsg)
        {
            // statusCode stays empty when the early return for an empty filter setting is taken.
            // Otherwise it is set either here on error or by FlowConfigOper.
            errMsg = "";
            statusCode = "";
            string strSql = "";
            List<FlowNodeMeta> fnmList = new List<FlowNodeMeta>();
            //读取案件过滤条件的字段集
            strSql = "  select 事件主表,筛选条件 from 工单事件配置表 where 事件名称 = '" + (eventName ?? "").Replace("'", "''") + "'";
            // A null event name is treated as empty, and quotes are doubled before the name goes
            // into the SQL literal.
            DataTable dtFilter = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            // Any database error is reported as "filter not configured" with code 1001, and the
            // database message is not kept.
            if (!string.IsNullOrEmpty(errMsg))
            {
                errMsg = "未配置筛选条件！";
                statusCode = "1001";
                return null;
            }
            // An empty filter setting returns the empty list rather than null, so callers get no
            // keys but also no error.
            if (string.IsNullOrWhiteSpace(DBTool.ToString(dtFilter.Rows[0]["筛选条件"])))//如果筛选字段字段为空则不执行，后续反正返回keys无数据
            {
                return fnmList;
            }
            else
            {
                FlowConfigOper newFlowConfigOper = new FlowConfigOper();
                // The event's main table and filter field group are passed on, and the callee
                // fills statusCode and errMsg. A non-empty errMsg turns the result into null.
                fnmList = newFlowConfigOper.GetTableGroupMetaByFieldGroup(DBTool.ToString(dtFilter.Rows[0]["事件主表"]), DBTool.ToString(dtFilter.Rows[0]["筛选条件"]), "", out statusCode, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                    return null;
                else return fnmList;
            }
        }
     
        /// <summary>
        /// 获取选定WebRow数据
        /// </summary>
        /// <param name="EventCode"></param>
        /// <param name="eventTableName"></param>
        /// <param name="fieldsInfo"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<TableColumn> GetWebRow(string EventCode, string eventTableName, List<FieldSchema> fieldsInfo, out string errMsg)
        {
            errMsg = "";
            string strSql = "";
            string strColumns = "";
            List<TableColumn> wRow = new List<TableColumn>();

            // The select list comes from GetMultiTableQueryString over fieldsInfo, and the row is
            // matched by 事件编号 on eventTableName. A null EventCode is treated as empty, and quotes
            // are doubled.
            strColumns = EquipmentMaintenance.GetMultiTableQueryString(fieldsInfo);
            strSql = "select " + strColumns + " from " + eventTableName + " where " + eventTableName + ".事件编号 = '" + (EventCode ?? "").Replace("'", "''") + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);

            // On a query error, null is returned with errMsg set, and
            // GetEventEditOverviewWithPaging checks that errMsg.
            if (!string.IsNullOrEmpty(errMsg))
                return null;

            // One TableColumn is made per schema entry, in fieldsInfo order and named by its
            // Alias. Only the first matching row is read.
            foreach (FieldSchema fieldSchema in fieldsInfo)
            {
                TableColumn t = new TableColumn();
                if (dt.Rows.Count > 0)
                {
                    t.FieldName = fieldSchema.Alias;
                    t.FieldValue = dt.Rows[0][fieldSchema.FieldName].ToString();
                    // DateTime columns are formatted as "yyyy-MM-dd HH:mm:ss" instead of the
                    // default conversion to text.
                    if (dt.Rows[0].Table.Columns[fieldSchema.FieldName].DataType.FullName == "System.DateTime")
                    {
                        //换成标准的时间格式
                        t.FieldValue = DBTool.ToDateString(dt.Rows[0][fieldSchema.FieldName],"yyyy-MM-dd HH:mm:ss");
                    }
                }
                else
                {
                    // With no matching row, each field is still emitted with an empty value, so
                    // the row keeps the same columns as fieldsInfo.
                    t.FieldName = fieldSchema.Alias;
                    t.FieldValue = "";
                }
                wRow.Add(t);
            }
            return wRow;
        }
        #endregion
    }
}
