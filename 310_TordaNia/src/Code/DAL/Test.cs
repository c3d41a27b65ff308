/*
 * Imports pipe-repair work orders from a spreadsheet into the workflow system. The first sheet of
 * an .xlsx file is read into a DataTable whose columns are named by the header row. Next, the node
 * and field configuration for the pipe-repair flow is loaded. Each row is then handled by its
 * hotline order number: a number already in the event table with one match only gets its
 * return-slip text updated, and a number not found there starts a new workflow case, which then
 * gets time limits and its current position set. A failure inside case creation is appended to the
 * returned text and the loop moves on, while any other exception ends the import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;
using Robot;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.Util;
using CityServer.Lawer;

namespace TordaNia.Code.DAL
{
    /// <summary>
    /// Has no fields, so calls share no state beyond what the database holds.
    /// </summary>
    public class Test
    {
        /// <summary>
        /// 上传数据 按照Excel
        /// </summary>
        /// <param name="filePath">xlsx 格式文件</param>
        /// <returns>0成功</returns>
        public string uploadDataForGDByExcel(string filePath)
        {
            // Collects error text for the caller, so an empty return means no error was recorded.
            string ss = "";

            try
            {
                // The extension test is a case-insensitive substring check, so "Orders.XLSX"
                // passes. Null or blank paths are rejected before ToLower can run on them.
                if (string.IsNullOrWhiteSpace(filePath) || !filePath.ToLower().Contains(".xlsx"))
                {
                    return "路径不能为空，且只支持xlsx文件";
                }

                if (!File.Exists(filePath))
                {
                    ss += filePath + "未找到该路径对应的文件";
                    return ss;
                }

                DataTable listTable = new DataTable();
                List<string> ListColumnName = new List<string>();
                // The empty workbook is replaced inside the using block, so the file is fully read
                // and its stream closed before any sheet is walked.
                XSSFWorkbook wk = new XSSFWorkbook();
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    wk = new XSSFWorkbook(stream);

                }
                // The bound of 1 means only the sheet at index 0 is read, and any other sheets are
                // ignored.
                for (int i = 0; i < 1; i++)
                {


                    // 获取第i个Sheet表 
                    ISheet sheet = wk.GetSheetAt(i);
                    string sheetName = sheet.SheetName;

                    // Sheet表的第一行 即表头 
                    var row = sheet.GetRowEnumerator();
                    XSSFRow head;
                    // If reading or casting the first row throws, continue skips the only sheet.
                    // listTable then has no rows, so the import loop later has nothing to process.
                    try
                    {
                        row.MoveNext();
                        head = (XSSFRow)row.Current;
                    }
                    catch
                    {
                        continue;
                    }

                    //创建Table的表头 
                    int icellNum = 0;

                    icellNum = sheet.GetRow(0).LastCellNum;
                    for (int j = 0; j < icellNum; j++)
                    {
                        // The trimmed header text becomes the column name. The import loop looks
                        // columns up by exact names such as workCode, processResult and
                        // CompleteTime, so the headers must match these names.
                        string value = head.GetCell(j).ToString().Trim(' ');

                        ListColumnName.Add(value);
                        if (!listTable.Columns.Contains(value))
                        {
                            listTable.Columns.Add(value);
                        }
                        else
                        {
                            // A repeated header stops the whole import before any data row is
                            // read.
                            return "存在重名的列头，请检查！";
                        }

                    }

                    // 每行数据 
                    while (row.MoveNext())
                    {
                        head = (XSSFRow)row.Current;
                        DataRow dataRow = listTable.NewRow();
                        // j and k advance together, so cell j is stored in column k of the new
                        // row.
                        for (int j = 0, k = 0; j < icellNum; j++, k++)
                        {
                            ICell cell = head.GetCell(j);
                            dataRow[k] = DBTool.ToString(cell);

                        }
                        listTable.Rows.Add(dataRow);
                    }
                }


                string ssa0 = "";
                string ssa1 = "";
                //获取流程信息
                string sql0 = "select * from 工单流程节点配置表 where 流程名称 = '管道维修流程' and 节点名称 = '事件上报'";
                List<FlowInfoConfig> flowConfigList = new List<FlowInfoConfig>();
                // Only a null or empty result is treated as missing configuration. The error text
                // in ssa0 is not checked at this point.
                DataTable tab0 = DatabaseHelper.Instance.ExecuteDataTable(sql0, out ssa0);
                if (tab0 == null || tab0.Rows.Count == 0)
                {
                    ssa1 = "1004";
                    ssa0 = "EX1004:流程信息未配置，无法查询到对应信息";
                    return ssa0;
                }
                string TableName = "";
                // If several configuration rows match, TableName ends up holding the last one's
                // table, while the field query below uses the first one's.
                foreach (DataRow row in tab0.Rows)
                {
                    FlowInfoConfig param = new FlowInfoConfig();
                    param.FlowName = row["流程名称"].ToString();
                    param.NodeName = row["节点名称"].ToString();
                    param.TableName = row["表名"].ToString();
                    TableName = param.TableName;
                    param.FieldGroup = row["字段集"].ToString();
                    flowConfigList.Add(param);
                }

                //获取对应表名的字段
                DataTable dtFieldConfig = ToolMethod.DTTableFieldConfigQuery(flowConfigList[0].TableName, flowConfigList[0].FieldGroup);

                if (dtFieldConfig == null || dtFieldConfig.Rows.Count == 0)
                {
                    ssa1 = "1004";
                    ssa0 = "EX1004:流程信息已配置，但缺少对表字段的配置";
                    return ssa0;
                }
                List<FieldSchema> schemaList = new List<FieldSchema>();
                foreach (DataRow rowF in dtFieldConfig.Rows)
                {
                    // Every configured field row becomes a FieldSchema. The list is used only
                    // later, when time limits are set for a newly created case.
                    FieldSchema field = FlowConfigOper.GetFieldSchemaByDataRow(rowF, 0);
                    schemaList.Add(field);
                }

                //循环 listTable中的每一行数据


                foreach (DataRow row in listTable.Rows)
                {
                    //检索该数据是否已经存在 

                    //如果存在 就只更新 回单信息
                    string sql = "select * from 管道维修事件表 WITH (NOLOCK) where 热线工单号='{0}'";
                    // If the sheet has no workCode header, this throws into the outer catch, and
                    // the whole import ends.
                    string wordCode = row["workCode"].ToString();
                    // Doubling single quotes keeps an order number such as A'1 inside the SQL
                    // literal as 'A''1'.
                    string safeWordCode = wordCode.Replace("'", "''");
                    sql = string.Format(sql, safeWordCode);
                    DataTable tab = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    // A failed lookup skips the row without recording anything in the result.
                    if (tab == null)
                    {
                        continue;
                    }
                    else if (tab != null && tab.Rows.Count == 1)
                    {
                        //如果该工单已经存在，那么更新回单信息
                        string sqlUpdate = "update 管道维修事件表 set 回单信息='" + (DBTool.ToString(row["processResult"]) ?? "").Replace("'", "''") + "' where 热线工单号='" + safeWordCode + "'";
                        // This runs only with exactly one existing match. With two or more
                        // matches, none of the branches apply and the row is left untouched.
                        DatabaseHelper.Instance.ExecuteNonQuery(sqlUpdate);

                    }
                    //如果不存在 就先建立事件
                    else if (tab.Rows.Count < 1)
                    {
                        // The same order number is checked a second time just before creation. Any
                        // scalar that DBTool.ToInt turns into 1 or more skips the row.
                        string sqlCheckFromGdglgdpdxx = "select * from 管道维修事件表 WITH (NOLOCK) where 热线工单号='" + safeWordCode + "'";
                        int effectRow = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlCheckFromGdglgdpdxx));
                        if (effectRow >= 1)
                        {
                            continue;
                        }


                        // Exceptions from here on are scoped to this row. The catch below records
                        // the message and continues with the next row.
                        try
                        {
                            string ss1 = "";
                            FlowInfoPostParam paramTable = new FlowInfoPostParam();
                            // Nine sheet columns are copied into the flow node values under the
                            // event table's field names.
                            paramTable.flowNodeMeta.Values.Add(new TableValue("热线工单号", DBTool.ToString(row["workCode"])));
                            paramTable.flowNodeMeta.Values.Add(new TableValue("受理人", DBTool.ToString(row["Acceptor"])));
                            paramTable.flowNodeMeta.Values.Add(new TableValue("责任单位", DBTool.ToString(row["unitName"])));
                            paramTable.flowNodeMeta.Values.Add(new TableValue("漏水地址", DBTool.ToString(row["ReportAddrs"])));
                            paramTable.flowNodeMeta.Values.Add(new TableValue("派工时间", DBTool.ToString(row["SendTime"])));
                            paramTable.flowNodeMeta.Values.Add(new TableValue("故障类别", DBTool.ToString(row["FaultName"])));
                            paramTable.flowNodeMeta.Values.Add(new TableValue("完成时间", DBTool.ToString(row["CompleteTime"])));
                            paramTable.flowNodeMeta.Values.Add(new TableValue("回单信息", DBTool.ToString(row["processResult"])));
                            paramTable.flowNodeMeta.Values.Add(new TableValue("求助内容", DBTool.ToString(row["contents"])));


                            //获取对应的事件信息

                            int caseNo = 0;
                            // The event configuration is queried again for every new order number.
                            // If it is missing, only this row fails.
                            string sqlEvent = "select * from 工单事件配置表 where 事件名称 = '管道维修上报'";
                            DataTable tabEvent = DatabaseHelper.Instance.ExecuteDataTable(sqlEvent, out ss1);
                            if (tabEvent == null || ss1 != "" || tabEvent.Rows.Count == 0)
                            {
                                ssa1 = "12001";
                                throw new Exception("事件未配置");
                            }
                            string bizCode = tabEvent.Rows[0]["业务编码"].ToString();
                            string bizType = tabEvent.Rows[0]["业务类型"].ToString();
                            string eventName = tabEvent.Rows[0]["事件名称"].ToString();
                            string eventMainTable = tabEvent.Rows[0]["事件主表"].ToString();
                            // The 是否发起 flag is carried over unchanged into caseInfo.IsCreate.
                            int isCreate = DBTool.ToInt(tabEvent.Rows[0]["是否发起"]);
                            EventInfoPostParam caseParam = new EventInfoPostParam();
                            caseParam.BizCode = bizCode;
                            caseParam.TableName = eventMainTable;
                            caseParam.EventName = eventName;

                            List<FieldSchema> caseListExtendInfo = new List<FieldSchema>();

                            // These four extension fields are passed to WorkFlowCreateEx together
                            // with the event main table name.
                            caseListExtendInfo.Add(new FieldSchema("热线工单号", DBTool.ToString(row["workCode"])));
                            caseListExtendInfo.Add(new FieldSchema("漏水地址", DBTool.ToString(row["ReportAddrs"])));
                            caseListExtendInfo.Add(new FieldSchema("派工时间", DBTool.ToString(row["SendTime"])));
                            caseListExtendInfo.Add(new FieldSchema("情况说明", DBTool.ToString(row["processResult"])));
                            string sqlF = string.Format("SELECT * FROM [工单事件流程配置表] WHERE [事件名称]='{0}'", eventName);
                            DataTable tabF = DatabaseHelper.Instance.ExecuteDataTable(sqlF, out ss1);

                            if (tabF == null || ss1 != "" || tabF.Rows.Count == 0)
                            {
                                ssa1 = "31002";
                                throw new Exception("未配置工单事件流程配置表");
                                
                            }
                            string flowName = tabF.Rows[0]["流程名称"].ToString();
                            // The flow's first node becomes the node the case starts at. A blank
                            // name aborts this row.
                            string firstNodeName = FlowMethod.GetFirstNodeNameByFlowName(flowName, out ssa1, out ss1);
                            if (string.IsNullOrWhiteSpace(firstNodeName))
                            {

                                throw new Exception("获取第一个节点名称失败");
                            }
                            paramTable.caseInfo.FlowName = flowName;
                            paramTable.caseInfo.NodeName = firstNodeName;
                            paramTable.caseInfo.BizCode = caseParam.BizCode;
                            paramTable.caseInfo.EventName = caseParam.EventName;
                            paramTable.caseInfo.EventMainTable = caseParam.TableName;
                            paramTable.caseInfo.Undertakeman = "";
                            paramTable.caseInfo.Station = "";
                            paramTable.caseInfo.IsCreate = isCreate;
                            paramTable.caseInfo.Opinion = "";
                            caseNo = 0;
                            // A returned TransId below 1 is treated as a failed creation.
                            int TransId = FlowMethod.WorkFlowCreateEx(out caseNo, out ss1, paramTable, caseParam.TableName, caseListExtendInfo);

                            if (TransId < 1)
                            {

                                string ssda = "";
                                // Before the row is reported as failed, this removes rows for this
                                // order number whose reporter is admin from the event main table.
                                string sqlDA = "delete from " + caseParam.TableName + " where [热线工单号] = '" + safeWordCode + "' and [上报人名称]='admin'";
                                DatabaseHelper.Instance.ExecuteNonQuery(sqlDA, ref ssda);
                                ssa1 = "51001";
                                // The message combines the workflow error, the delete error, the
                                // order number and completion time, and the catch below adds it
                                // to the returned text.
                                throw new Exception(ss1 + ssda + row["workCode"].ToString() + row["CompleteTime"].ToString());
                            }
                            // Time limits are applied only after a successful creation. This uses
                            // the field schemas and the table name taken from the flow
                            // configuration above.
                            FlowConfigOper.SetTimeLimitByCaseInfo(paramTable, schemaList, TableName);

                            //更新事件当前所处位置

                            TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(paramTable.caseInfo.CaseNo);
                        }

                        catch (Exception ex)
                        {
                            // Each failed row adds its message and a semicolon. For example, two
                            // rows without event configuration give "事件未配置;事件未配置;".
                            ss += ex.Message + ";";
                            continue;
                        }

                    }
                }


            }
            catch (Exception ex)
            {
                // This replaces ss instead of appending to it, so any per-row messages collected
                // earlier are dropped.
                ss = ex.Message;
            }
            // Returns either the accumulated per-row messages, a single fatal message, or an empty
            // string.
            return ss;

        }



    }
}
