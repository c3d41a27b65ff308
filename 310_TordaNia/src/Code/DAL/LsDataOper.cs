/*
 * Imports hotline work orders from an Excel sheet into repair events and workflow cases, and
 * recomputes stored volume columns on repair work-order tables from their dimension columns. The
 * import reads the first sheet into a DataTable keyed by header text. It then loads the '管道维修流程' /
 * '事件上报' node configuration and its field schema. For each row it either writes the 回单信息 of an
 * existing event, or builds a FlowInfoPostParam and an event field list and hands them to
 * FlowMethod.WorkFlowCreateEx, followed by time-limit setup. UpdateLsTjData and UpdateCaseTjData
 * read rows, compute length × width × depth style volumes and write them back, each through SQL
 * text run by DatabaseHelper.Instance.
 */
using NPOI.XSSF.UserModel;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using TelnoDex;
using CityServer.Lawer;

namespace TordaNia.Code.DAL
{
    /// <summary>
    /// Holds no fields, so its methods share no state and can be called in any order; each returns
    /// a string that is empty when nothing failed.
    /// </summary>
    public class LsDataOper
    {
        /// <summary>
        /// 上报通过带形参的excel，往数据库里写布置工单的信息
        /// </summary>
        /// <returns></returns>
        public string uploadDataForGDByExcel(string filePath)
        {
            string ret = "";
            try
            {
                // The extension test is a case-insensitive substring match on the whole path, so
                // any path that contains ".xlsx" moves on to the existence check.
                if (string.IsNullOrWhiteSpace(filePath) || !filePath.ToLower().Contains(".xlsx"))
                {
                    return "路径不能为空，且只支持xlsx文件";
                }

                // A missing file returns the path followed by the message, rather than the message
                // alone.
                if (!File.Exists(filePath))
                {
                    ret += filePath + "未找到该路径对应的文件";
                    return ret;
                }

                System.Data.DataTable clientdt = new System.Data.DataTable();
                List<string> fieldlist = new List<string>();
                XSSFWorkbook xssfworkbook = new XSSFWorkbook();

                // The stream is disposed as soon as the workbook is constructed, and the sheet is
                // read afterwards from that workbook object.
                using (FileStream sfile = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    xssfworkbook = new XSSFWorkbook(sfile);
                }

                // The bound of 1 means only the sheet at index 0 is imported, and any later sheets
                // are ignored.
                for (int numSheet = 0; numSheet < 1; numSheet++)
                {
                    var sheet = xssfworkbook.GetSheetAt(numSheet);
                    var sheetname = sheet.SheetName;
                    var rowEnumerator = sheet.GetRowEnumerator();

                    XSSFRow headerRow;
                    // The first row the enumerator yields is taken as the header row. An exception
                    // while fetching it skips the sheet, which leaves clientdt with no columns and
                    // no rows.
                    try
                    {
                        rowEnumerator.MoveNext();
                        headerRow = (XSSFRow)rowEnumerator.Current;
                    }
                    catch
                    {
                        continue;
                    }

                    int lastCellNum = 0;
                    lastCellNum = sheet.GetRow(0).LastCellNum;
                    for (var j = 0; j < lastCellNum; j++)
                    {
                        // Only spaces are trimmed from the header text, and the result becomes
                        // both a DataTable column name and the key used later by row["..."].
                        var name = headerRow.GetCell(j).ToString().Trim(' ');
                        fieldlist.Add(name);
                        if (!clientdt.Columns.Contains(name))
                        {
                            clientdt.Columns.Add(name);
                        }
                        else
                        {
                            // A repeated header aborts the import before any database work
                            // happens, because DataTable column names must be unique for lookups
                            // by name.
                            return "存在重名的列头，请检查！";
                        }
                    }

                    // Each remaining row becomes one DataRow. Cells are copied by position, so m
                    // and n stay equal and column m holds the value under header m.
                    while (rowEnumerator.MoveNext())
                    {
                        headerRow = (XSSFRow)rowEnumerator.Current;
                        DataRow dr = clientdt.NewRow();
                        var n = 0;
                        var m = 0;
                        for (; n < lastCellNum; n++)
                        {
                            var cell = headerRow.GetCell(n);
                            dr[m] = DBTool.ToString(cell);
                            m++;
                        }
                        clientdt.Rows.Add(dr);
                    }
                }

                // mssge and retCode collect helper output and error codes. On the configuration
                // failures below, mssge is what gets returned.
                string mssge = "";
                string retCode = "";
                string commandStringFlow = "select * from 工单流程节点配置表 where 流程名称 = '管道维修流程' and 节点名称 = '事件上报'";
                List<FlowInfoConfig> flowInfoConfigList = new List<FlowInfoConfig>();
                DataTable flowdt = DatabaseHelper.Instance.ExecuteDataTable(commandStringFlow, out mssge);
                // Without the flow-node configuration nothing is imported, and the EX1004 message
                // is returned before any row is touched.
                if (flowdt == null || flowdt.Rows.Count == 0)
                {
                    retCode = "1004";
                    mssge = "EX1004:流程信息未配置，无法查询到对应信息";
                    return mssge;
                }
                // tablename1 ends up holding the 表名 of the last configuration row, while the field
                // schema below is taken from the first row. With a single configuration row the
                // two are the same table.
                string tablename1 = "";
                foreach (System.Data.DataRow rw in flowdt.Rows)
                {
                    FlowInfoConfig flowInfoConfig = new FlowInfoConfig();
                    flowInfoConfig.FlowName = rw["流程名称"].ToString();
                    flowInfoConfig.NodeName = rw["节点名称"].ToString();
                    flowInfoConfig.TableName = rw["表名"].ToString();
                    tablename1 = flowInfoConfig.TableName;
                    flowInfoConfig.FieldGroup = rw["字段集"].ToString();
                    flowInfoConfigList.Add(flowInfoConfig);
                }

                // The schema covers the table and field set named by the first configuration row.
                // An empty result stops the import with a different EX1004 message.
                DataTable schemaDT = ToolMethod.DTTableFieldConfigQuery(flowInfoConfigList[0].TableName,
                    flowInfoConfigList[0].FieldGroup);
                if (schemaDT == null || schemaDT.Rows.Count == 0)
                {
                    retCode = "1004";
                    mssge = "EX1004:流程信息已配置，但缺少对表字段的配置";
                    return mssge;
                }

                // fslist is built once and passed unchanged to SetTimeLimitByCaseInfo for every
                // case this import creates.
                List<FieldSchema> fslist = new List<FieldSchema>();
                foreach (DataRow rw in schemaDT.Rows)
                {
                    FieldSchema fs = FlowConfigOper.GetFieldSchemaByDataRow(rw, 0);
                    fslist.Add(fs);
                }
                // Each data row is matched to existing records by 热线工单号, once in the event table
                // and once in the work-order table, and the two results decide whether the row is
                // written back or created.
                foreach (System.Data.DataRow row in clientdt.Rows)
                {
                    string numsql = "select * from 管道维修事件表 WITH (NOLOCK) where 热线工单号='{0}'";
                    // Single quotes are doubled so the value can sit inside the quoted SQL
                    // literals, and this escaped workCode is reused in every statement for this
                    // row.
                    var workCode = row["workCode"].ToString().Replace("'", "''");
                    numsql = string.Format(numsql, workCode);
                    var eventNumDt = DatabaseHelper.Instance.ExecuteDataTable(numsql);

                    //工单是否存在
                    string sql2 = "select * from 管道维修工单表 WITH (NOLOCK) where 热线工单号='{0}'";
                    sql2 = string.Format(sql2, workCode);
                    var caseNumDt = DatabaseHelper.Instance.ExecuteDataTable(sql2);

                    // If the event lookup itself returns null, the row is skipped with no message.
                    if (eventNumDt != null)
                    {
                        // Exactly one event and at least one work order means the case already
                        // exists, so only 回单信息 is replaced with processResult. For example, one
                        // event row and two order rows take this branch.
                        if (eventNumDt != null && eventNumDt.Rows.Count == 1 && caseNumDt != null && caseNumDt.Rows.Count > 0)
                        {
                            //事件存在，已经赋值回单结果
                            string sql3 = "update 管道维修事件表 set 回单信息='" + (DBTool.ToString(row["processResult"]) ?? "").Replace("'", "''") + "' where 热线工单号='" + workCode + "'";
                            DatabaseHelper.Instance.ExecuteNonQuery(sql3);
                        }
                        else if (eventNumDt.Rows.Count < 1 || caseNumDt.Rows.Count < 1)
                        {
                            var sql1 = "select * from 管道维修事件表 WITH (NOLOCK) where 热线工单号='" + workCode + "'";
                            var sqlCase1 = "select * from 管道维修工单表 WITH (NOLOCK) where 热线工单号='{caseno}'";
                            // A second count, read through ExecuteScalar and DBTool.ToInt, must
                            // also come out below 1 for at least one of the two queries before a
                            // case is built.
                            if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql1)) < 1 || DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlCase1)) < 1)
                            {
                                // Everything from here to the end of case creation runs under a
                                // per-row try, so one failing row adds its message to ret and the
                                // loop continues with the next row.
                                try
                                {
                                    string ret3 = "";
                                    //热线工单号	上级单位	受理人	责任单位	漏水地址	派工时间	故障类别	完成时间	回单信息	求助内容				
                                    var param = new FlowInfoPostParam();
                                    // These node values are taken from the sheet's columns by
                                    // header name. Each TableValue pairs a target field name with
                                    // the cell text.
                                    param.flowNodeMeta.Values.Add(new TableValue("热线工单号",DBTool.ToString(row["workCode"])));
                                    param.flowNodeMeta.Values.Add(new TableValue("受理人", DBTool.ToString(row["Acceptor"])));
                                    param.flowNodeMeta.Values.Add(new TableValue("责任单位",DBTool.ToString(row["unitName"])));
                                    param.flowNodeMeta.Values.Add(new TableValue("漏水地址", DBTool.ToString(row["ReportAddrs"])));
                                    param.flowNodeMeta.Values.Add(new TableValue("派工时间", DBTool.ToString(row["SendTime"])));
                                    param.flowNodeMeta.Values.Add(new TableValue("故障类别", DBTool.ToString(row["FaultName"])));
                                    param.flowNodeMeta.Values.Add(new TableValue("完成时间", DBTool.ToString(row["CompleteTime"])));
                                    param.flowNodeMeta.Values.Add(new TableValue("回单信息", DBTool.ToString(row["processResult"])));
                                    param.flowNodeMeta.Values.Add(new TableValue("求助内容", DBTool.ToString(row["contents"])));
                                                                                    
                                    //查询工单配置表，找到相关配置
                                    int reCode = 0;
                                    // The event configuration for '管道维修上报' supplies the business
                                    // code, event name, main table and the 是否发起 flag, all read
                                    // from its first row.
                                    string selectCommand = "select * from 工单事件配置表 where 事件名称 = '管道维修上报'";
                                    DataTable caseConfigDT = DatabaseHelper.Instance.ExecuteDataTable(selectCommand, out ret3);
                                    // A non-empty error text from the helper is treated as a
                                    // failure even when rows came back. retCode is set to 12001
                                    // and the thrown message becomes this row's entry in ret.
                                    if (caseConfigDT == null || ret3 != "" || caseConfigDT.Rows.Count == 0)
                                    {
                                        retCode = "12001";
                                        throw new Exception("事件未配置");
                                    }
                                    string bizCode = caseConfigDT.Rows[0]["业务编码"].ToString();
                                    string bizType = caseConfigDT.Rows[0]["业务类型"].ToString();
                                    string eventName = caseConfigDT.Rows[0]["事件名称"].ToString();
                                    string tableName = caseConfigDT.Rows[0]["事件主表"].ToString();
                                    int isCreateCase = DBTool.ToInt(caseConfigDT.Rows[0]["是否发起"]);

                                    // post names the event main table and business identity.
                                    // eventInfoPost lists the field values written to that table
                                    // when the case is created.
                                    EventInfoPostParam post = new EventInfoPostParam();
                                    post.BizCode = bizCode;
                                    post.TableName = tableName;
                                    post.EventName = eventName;

                                    List<FieldSchema> eventInfoPost = new List<FieldSchema>();
                                    eventInfoPost.Add(new FieldSchema("热线工单号", DBTool.ToString(row["workCode"])));
                                    eventInfoPost.Add(new FieldSchema("漏水地址", DBTool.ToString(row["ReportAddrs"])));
                                    eventInfoPost.Add(new FieldSchema("派工时间", DBTool.ToString(row["SendTime"])));
                                    // processResult is stored as 情况说明 on the event, while the node
                                    // values above carry the same value as 回单信息.
                                    eventInfoPost.Add(new FieldSchema("情况说明", DBTool.ToString(row["processResult"])));
                                                                        
                                    //需要配置的条件表中查询出来需要的参数，比方流程名称，环节名称，并将权限拿到设置里
                                    string selectCommon1 = string.Format("SELECT * FROM [工单事件流程配置表] WHERE [事件名称]='{0}'", eventName);
                                    DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(selectCommon1, out ret3);
                                    if (dt2 == null || ret3 != "" || dt2.Rows.Count == 0)
                                    {
                                        retCode = "31002";
                                        throw new Exception("未配置工单事件流程配置表");
                                    }
                                    string flowName = dt2.Rows[0]["流程名称"].ToString();
                                    // The start node of the flow becomes the node the new case
                                    // opens at. This call overwrites retCode and ret3, and a blank
                                    // node name fails the row.
                                    string nodeName = FlowMethod.GetFirstNodeNameByFlowName(flowName, out retCode, out ret3);
                                    if (string.IsNullOrWhiteSpace(nodeName))
                                    {
                                        throw new Exception("获取第一个节点名称失败");
                                    }
                                    param.caseInfo.FlowName = flowName;
                                    param.caseInfo.NodeName = nodeName;

                                    //业务编码
                                    param.caseInfo.BizCode = post.BizCode;
                                    //事件名称
                                    param.caseInfo.EventName = post.EventName;
                                    //事件主表
                                    param.caseInfo.EventMainTable = post.TableName;
                                    //承办人列表
                                    param.caseInfo.Undertakeman = "";
                                    //承办单位列表
                                    param.caseInfo.Station = "";
                                    // IsCreate is the 是否发起 flag converted with DBTool.ToInt.
                                    // Direction is 1, and the opinion, undertaker and station
                                    // lists are empty strings.
                                    param.caseInfo.IsCreate = isCreateCase;
                                    param.caseInfo.Direction = 1;
                                    param.caseInfo.Opinion = "";

                                    //开始创建工单
                                    reCode = 0;
                                    // A return value below 1 counts as failure. The code then
                                    // deletes rows of the event main table that have this 热线工单号
                                    // and 上报人名称 'admin', clearing any event left by the failed
                                    // attempt before the row's error is raised.
                                    if (FlowMethod.WorkFlowCreateEx(out reCode, out ret3, param, post.TableName, eventInfoPost) < 1)
                                    {
                                        //需要删除已经创建的事件
                                        string mssage2 = "";
                                        string commStr = "delete from " + post.TableName + " where [热线工单号] = '" + workCode + "' and [上报人名称]='admin'";
                                        DatabaseHelper.Instance.ExecuteNonQuery(commStr, ref mssage2);
                                        retCode = "51001";
                                        // The message joins the workflow error, the delete error
                                        // and the order's identifying values. The per-row catch
                                        // below adds it to the returned result.
                                        throw new Exception(ret3 + mssage2 + row["workCode"].ToString() + row["CompleteTime"].ToString());
                                    }

                                    // These two calls run only after a successful create. They use
                                    // the schema list, tablename1, and param.caseInfo.CaseNo as it
                                    // stands after WorkFlowCreateEx.
                                    FlowConfigOper.SetTimeLimitByCaseInfo(param, fslist, tablename1);
                                    TelnoDex.DAL.CaseOptimization.CaseOptimizationOper.UpdateNowLandflowglob(
                                            param.caseInfo.CaseNo);
                                }
                                catch (Exception ex)
                                {
                                    // Row messages accumulate in order. For example, two rows
                                    // failing on missing event configuration give "事件未配置;事件未配置;".
                                    ret += ex.Message + ";";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-row loop, such as file or configuration failures,
                // replace the result returned to the caller.
                ret = ex.Message;
            }
            // Reached after all rows are handled, or after the outer catch has replaced ret.
            return ret;
        }

        /// <summary>
        /// Fills the six layer volumes (柏油, 混凝土, 花砖, 垫层, 素土, 稀泥) in 管道维修工单表 and 暗漏维修工单表. Only rows
        /// where some layer has a dimension filled in but its volume still reads '0.000' are
        /// selected. Each volume is length × width × depth, written only when all three are
        /// positive. It always returns "".
        /// </summary>
        public string UpdateLsTjData()
        {
            #region 管道维修工单表
            string sql = @"select * from 管道维修工单表 where ((柏油长 is not null and 柏油长 <> '' and 柏油体积 = '0.000')
                            or (混凝土长 is not null and 混凝土长 <> '' and 混凝土体积 = '0.000')
                            or (花砖长 is not null and 花砖长 <> '' and 花砖体积 = '0.000')
                            or (垫层长 is not null and 垫层长<> '' and 垫层体积 = '0.000')
                            or (素土长 is not null and 素土长 <> '' and 素土体积 = '0.000')
                            or (稀泥深 is not null and 稀泥深 <> '' and 稀泥体积 = '0.000'))";
            // The filter compares against the text '0.000', so a row is picked again on every call
            // for as long as any matching volume still holds that text.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            foreach (DataRow dr in dt.Rows)
            {
                string sqlUpd = "update 管道维修工单表 set ";
                string updStr = "";
                double bylength = DBTool.ToDouble(dr["柏油长"]);
                double bywidth = DBTool.ToDouble(dr["柏油宽"]);
                double bydepth = DBTool.ToDouble(dr["柏油深"]);
                // For example, 2 × 1.5 × 0.3 = 0.9 is written as '0.900'. A product of 1.234 is
                // first rounded to 2 places, giving 1.23, and is then written as '1.230'.
                if (bylength > 0 && bywidth > 0 && bydepth > 0)
                {
                    var bytj = bylength * bywidth * bydepth;
                    bytj = Math.Round(bytj,2);
                    // The first clause has no leading comma and the later ones do. The trim below
                    // removes the leading comma when 柏油 is skipped, so ",混凝土体积 = '0.900'" becomes
                    // a valid SET list.
                    updStr += "柏油体积 = '" + bytj.ToString("0.000") + "'";
                }

                double hnlength = DBTool.ToDouble(dr["混凝土长"]);
                double hnwidth = DBTool.ToDouble(dr["混凝土宽"]);
                double hndepth = DBTool.ToDouble(dr["混凝土深"]);
                if (hnlength > 0 && hnwidth > 0 && hndepth > 0)
                {
                    var hntj = hnlength * hnwidth * hndepth;
                    hntj = Math.Round(hntj, 2);
                    updStr += ",混凝土体积 = '" + hntj.ToString("0.000") + "'";
                }

                double hzlength = DBTool.ToDouble(dr["花砖长"]);
                double hzwidth = DBTool.ToDouble(dr["花砖宽"]);
                double hzdepth = DBTool.ToDouble(dr["花砖深"]);
                if (hzlength > 0 && hzwidth > 0 && hzdepth > 0)
                {
                    var hztj = hzlength * hzwidth * hzdepth;
                    hztj = Math.Round(hztj, 2);
                    updStr += ",花砖体积 = '" + hztj.ToString("0.000") + "'";
                }

                double dclength = DBTool.ToDouble(dr["垫层长"]);
                double dcwidth = DBTool.ToDouble(dr["垫层宽"]);
                double dcdepth = DBTool.ToDouble(dr["垫层深"]);
                if (dclength > 0 && dcwidth > 0 && dcdepth > 0)
                {
                    var dctj = dclength * dcwidth * dcdepth;
                    dctj = Math.Round(dctj, 2);
                    updStr += ",垫层体积 = '" + dctj.ToString("0.000") + "'";
                }

                double szlength = DBTool.ToDouble(dr["素土长"]);
                double szwidth = DBTool.ToDouble(dr["素土宽"]);
                double szdepth = DBTool.ToDouble(dr["素土深"]);
                if (szlength > 0 && szwidth > 0 && szdepth > 0)
                {
                    var sztj= szlength * szwidth * szdepth;
                    sztj = Math.Round(sztj, 2);
                    updStr += ",素土体积 = '" + sztj.ToString("0.000") + "'";
                }

                double xnlength = DBTool.ToDouble(dr["稀泥长"]);
                double xnwidth = DBTool.ToDouble(dr["稀泥宽"]);
                double xndepth = DBTool.ToDouble(dr["稀泥深"]);
                if (xnlength > 0 && xnwidth > 0 && xndepth > 0)
                {
                    var xntj = xnlength * xnwidth * xndepth;
                    xntj = Math.Round(xntj, 2);
                    updStr += ",稀泥体积 = '" + xntj.ToString("0.000") + "'";
                }

                // Trim(',') strips commas only at the ends, which here means only the leading one,
                // because every later clause begins with a comma.
                updStr = updStr.Trim(',');

                // If no layer has all three dimensions positive, no UPDATE runs and the row keeps
                // its '0.000' volumes.
                if (!string.IsNullOrWhiteSpace(updStr))
                {
                    // The UPDATE targets 工单编号, so every row sharing that number receives the
                    // values computed from this row.
                    sqlUpd += " " + updStr + " where 工单编号 = '" + DBTool.ToString(dr["工单编号"]) + "'";
                    DatabaseHelper.Instance.ExecuteNonQuery(sqlUpd);
                }
            }
            #endregion

            #region 暗漏维修工单表
            // The same selection filter and computation as above, applied to 暗漏维修工单表.
            string sqlAl = @"select * from 暗漏维修工单表 where ((柏油长 is not null and 柏油长 <> '' and 柏油体积 = '0.000')
                            or (混凝土长 is not null and 混凝土长 <> '' and 混凝土体积 = '0.000')
                            or (花砖长 is not null and 花砖长 <> '' and 花砖体积 = '0.000')
                            or (垫层长 is not null and 垫层长<> '' and 垫层体积 = '0.000')
                            or (素土长 is not null and 素土长 <> '' and 素土体积 = '0.000')
                            or (稀泥深 is not null and 稀泥深 <> '' and 稀泥体积 = '0.000'))";
            DataTable dtAl = DatabaseHelper.Instance.ExecuteDataTable(sqlAl);
            // Each row builds its own SET list exactly as in the 管道维修工单表 loop above.
            foreach (DataRow dr in dtAl.Rows)
            {
                string sqlUpd = "update 暗漏维修工单表 set ";
                string updStr = "";
                double bylength = DBTool.ToDouble(dr["柏油长"]);
                double bywidth = DBTool.ToDouble(dr["柏油宽"]);
                double bydepth = DBTool.ToDouble(dr["柏油深"]);
                if (bylength > 0 && bywidth > 0 && bydepth > 0)
                {
                    var bytj = bylength * bywidth * bydepth;
                    bytj = Math.Round(bytj, 2);
                    updStr += "柏油体积 = '" + bytj.ToString("0.000") + "'";
                }

                double hnlength = DBTool.ToDouble(dr["混凝土长"]);
                double hnwidth = DBTool.ToDouble(dr["混凝土宽"]);
                double hndepth = DBTool.ToDouble(dr["混凝土深"]);
                if (hnlength > 0 && hnwidth > 0 && hndepth > 0)
                {
                    var hntj = hnlength * hnwidth * hndepth;
                    hntj = Math.Round(hntj, 2);
                    updStr += ",混凝土体积 = '" + hntj.ToString("0.000") + "'";
                }

                double hzlength = DBTool.ToDouble(dr["花砖长"]);
                double hzwidth = DBTool.ToDouble(dr["花砖宽"]);
                double hzdepth = DBTool.ToDouble(dr["花砖深"]);
                if (hzlength > 0 && hzwidth > 0 && hzdepth > 0)
                {
                    var hztj = hzlength * hzwidth * hzdepth;
                    hztj = Math.Round(hztj, 2);
                    updStr += ",花砖体积 = '" + hztj.ToString("0.000") + "'";
                }

                double dclength = DBTool.ToDouble(dr["垫层长"]);
                double dcwidth = DBTool.ToDouble(dr["垫层宽"]);
                double dcdepth = DBTool.ToDouble(dr["垫层深"]);
                if (dclength > 0 && dcwidth > 0 && dcdepth > 0)
                {
                    var dctj = dclength * dcwidth * dcdepth;
                    dctj = Math.Round(dctj, 2);
                    updStr += ",垫层体积 = '" + dctj.ToString("0.000") + "'";
                }

                double szlength = DBTool.ToDouble(dr["素土长"]);
                double szwidth = DBTool.ToDouble(dr["素土宽"]);
                double szdepth = DBTool.ToDouble(dr["素土深"]);
                if (szlength > 0 && szwidth > 0 && szdepth > 0)
                {
                    var sztj = szlength * szwidth * szdepth;
                    sztj = Math.Round(sztj, 2);
                    updStr += ",素土体积 = '" + sztj.ToString("0.000") + "'";
                }

                double xnlength = DBTool.ToDouble(dr["稀泥长"]);
                double xnwidth = DBTool.ToDouble(dr["稀泥宽"]);
                double xndepth = DBTool.ToDouble(dr["稀泥深"]);
                if (xnlength > 0 && xnwidth > 0 && xndepth > 0)
                {
                    var xntj = xnlength * xnwidth * xndepth;
                    xntj = Math.Round(xntj, 2);
                    updStr += ",稀泥体积 = '" + xntj.ToString("0.000") + "'";
                }

                updStr = updStr.Trim(',');

                if (!string.IsNullOrWhiteSpace(updStr))
                {
                    sqlUpd += " " + updStr + " where 工单编号 = '" + DBTool.ToString(dr["工单编号"]) + "'";
                    DatabaseHelper.Instance.ExecuteNonQuery(sqlUpd);
                }
            }


            // The query runs again after the first pass and repeats the computation on whatever
            // still matches. For example, a product of 0.001 rounds to 0.00 and is written back as
            // '0.000', so that row matches again.
            foreach (DataRow dr in DatabaseHelper.Instance.ExecuteDataTable(sqlAl).Rows)
            {
                string sqlUpd = "update 暗漏维修工单表 set ";
                string updStr = "";
                double bylength = DBTool.ToDouble(dr["柏油长"]);
                double bywidth = DBTool.ToDouble(dr["柏油宽"]);
                double bydepth = DBTool.ToDouble(dr["柏油深"]);
                if (bylength > 0 && bywidth > 0 && bydepth > 0)
                {
                    var bytj = bylength * bywidth * bydepth;
                    bytj = Math.Round(bytj, 2);
                    updStr += "柏油体积 = '" + bytj.ToString("0.000") + "'";
                }

                double hnlength = DBTool.ToDouble(dr["混凝土长"]);
                double hnwidth = DBTool.ToDouble(dr["混凝土宽"]);
                double hndepth = DBTool.ToDouble(dr["混凝土深"]);
                if (hnlength > 0 && hnwidth > 0 && hndepth > 0)
                {
                    var hntj = hnlength * hnwidth * hndepth;
                    hntj = Math.Round(hntj, 2);
                    updStr += ",混凝土体积 = '" + hntj.ToString("0.000") + "'";
                }

                double hzlength = DBTool.ToDouble(dr["花砖长"]);
                double hzwidth = DBTool.ToDouble(dr["花砖宽"]);
                double hzdepth = DBTool.ToDouble(dr["花砖深"]);
                if (hzlength > 0 && hzwidth > 0 && hzdepth > 0)
                {
                    var hztj = hzlength * hzwidth * hzdepth;
                    hztj = Math.Round(hztj, 2);
                    updStr += ",花砖体积 = '" + hztj.ToString("0.000") + "'";
                }

                double dclength = DBTool.ToDouble(dr["垫层长"]);
                double dcwidth = DBTool.ToDouble(dr["垫层宽"]);
                double dcdepth = DBTool.ToDouble(dr["垫层深"]);
                if (dclength > 0 && dcwidth > 0 && dcdepth > 0)
                {
                    var dctj = dclength * dcwidth * dcdepth;
                    dctj = Math.Round(dctj, 2);
                    updStr += ",垫层体积 = '" + dctj.ToString("0.000") + "'";
                }

                double szlength = DBTool.ToDouble(dr["素土长"]);
                double szwidth = DBTool.ToDouble(dr["素土宽"]);
                double szdepth = DBTool.ToDouble(dr["素土深"]);
                if (szlength > 0 && szwidth > 0 && szdepth > 0)
                {
                    var sztj = szlength * szwidth * szdepth;
                    sztj = Math.Round(sztj, 2);
                    updStr += ",素土体积 = '" + sztj.ToString("0.000") + "'";
                }

                double xnlength = DBTool.ToDouble(dr["稀泥长"]);
                double xnwidth = DBTool.ToDouble(dr["稀泥宽"]);
                double xndepth = DBTool.ToDouble(dr["稀泥深"]);
                if (xnlength > 0 && xnwidth > 0 && xndepth > 0)
                {
                    var xntj = xnlength * xnwidth * xndepth;
                    xntj = Math.Round(xntj, 2);
                    updStr += ",稀泥体积 = '" + xntj.ToString("0.000") + "'";
                }

                updStr = updStr.Trim(',');

                if (!string.IsNullOrWhiteSpace(updStr))
                {
                    sqlUpd += " " + updStr + " where 工单编号 = '" + DBTool.ToString(dr["工单编号"]) + "'";
                    DatabaseHelper.Instance.ExecuteNonQuery(sqlUpd);
                }
            }
            #endregion
            // No failure is reported through the return value, because exceptions from the helper
            // calls are not caught here.
            return "";
        }

        /// <summary>
        /// Recomputes 余土外运体积, 回填水稳体积, 松填原土体积, 回填石硝体积 and 路面刨掘体积 for 管道维修工单表 and 暗漏维修工单表, and the
        /// last four for 附属设施工单表. A blank caseNo processes every row of all three tables; otherwise
        /// only rows with that 工单编号. It returns "", or the exception message followed by "-" and
        /// the 工单编号 of the last row read.
        /// </summary>
        public string UpdateCaseTjData(string caseNo)
        {
            // caseNo1 is overwritten with each row's 工单编号 as it is read, so an error message names
            // the order being processed at the time, or the last one read before a failing query.
            string caseNo1 = "";
            try
            {
                //更新管道维修工单表
                string sqlGd = "select * from 管道维修工单表";
                if (!string.IsNullOrWhiteSpace(caseNo))
                {
                    sqlGd += " where 工单编号 = '" + caseNo.Replace("'", "''") + "'";
                }
                DataTable dtGd = DatabaseHelper.Instance.ExecuteDataTable(sqlGd);
                foreach (DataRow dr in dtGd.Rows)
                {
                    string id = DBTool.ToString(dr["ID"]);
                    double gddkj = DBTool.ToDouble(dr["管道口径"]);//管道口径
                    caseNo1 = DBTool.ToString(dr["工单编号"]);
                    double hthzswlength = DBTool.ToDouble(dr["回填水稳长"]);//回填水稳长
                    double hthzswwidth = DBTool.ToDouble(dr["回填水稳宽"]);//回填水稳宽
                    double hthzswdepth = DBTool.ToDouble(dr["回填水稳深"]);//回填水稳深
                    double lmbjlength = DBTool.ToDouble(dr["路面刨掘长"]);//路面刨掘长
                    double lmbjwidth = DBTool.ToDouble(dr["路面刨掘宽"]);//路面刨掘宽
                    double lmbjdepth = DBTool.ToDouble(dr["路面刨掘深"]);//路面刨掘深
                    // Excavation volume is length × width × depth. oldtj below holds the same
                    // product and is the starting point for the surplus-soil figure.
                    double lmbjtj = lmbjlength * lmbjwidth * lmbjdepth;
                    double rkjqdownr = DBTool.ToDouble(dr["人孔井砌内径"]);//人孔井砌内径
                    double rkjqdepth = DBTool.ToDouble(dr["人孔井砌深"]);//人孔井砌深
                    // Manhole volume uses 3.14 with radius = half the inner diameter. For example,
                    // diameter 1.0 and depth 1.5 give 3.14 × 0.25 × 1.5 = 1.1775.
                    double rkjqtj = 3.14 * Math.Pow(rkjqdownr / 2 , 2) * rkjqdepth;
                    double bjqlength = DBTool.ToDouble(dr["表井砌长"]);//表井砌长
                    double bjqwidth = DBTool.ToDouble(dr["表井砌宽"]);//表井砌宽
                    double bjqdepth = DBTool.ToDouble(dr["表井砌深"]);//表井砌深
                    double bjqtj = bjqlength * bjqwidth * bjqdepth;

                    double hthzstlength = DBTool.ToDouble(dr["回填石硝长"]);//回填石硝长
                    double hthzstwidth = DBTool.ToDouble(dr["回填石硝宽"]);//回填石硝宽
                    double hthzstdepth = DBTool.ToDouble(dr["回填石硝深"]);//回填石硝深
                    double sthzytlength = DBTool.ToDouble(dr["松填原土长"]);//松填原土长
                    double sthzytwidth = DBTool.ToDouble(dr["松填原土宽"]);//松填原土宽
                    double sthzytdepth = DBTool.ToDouble(dr["松填原土深"]);//松填原土深
                    double oldtj = lmbjlength * lmbjwidth * lmbjdepth;
                    double hthzswtj = 0;//回填水稳
                    double sthzytj = 0;//松填原土
                    double hthzsttj = 0;//回填石硝
                    double ysllwj = 0;
                    string sqlSetStr = "";
                    // Above a caliber of 200, each backfill volume is the excavation plan area,
                    // minus the manhole disc and the meter-well rectangle, times that layer's own
                    // depth. The layers' length and width columns are not used in this branch.
                    if (gddkj > 200)
                    {
                        hthzswtj = (lmbjlength * lmbjwidth - 3.14 * Math.Pow(rkjqdownr / 2, 2) - bjqlength * bjqwidth) * hthzswdepth;
                        sthzytj = (lmbjlength * lmbjwidth - 3.14 * Math.Pow(rkjqdownr / 2, 2) - bjqlength * bjqwidth) * sthzytdepth;
                        // The pipe term is (excavation length − manhole diameter − meter-well
                        // length) × 3.14 × (caliber / 2 / 1000)². For example, caliber 300 gives a
                        // radius of 0.15 and a cross-section of 0.07065.
                        hthzsttj = (lmbjlength * lmbjwidth - 3.14 * Math.Pow(rkjqdownr / 2, 2) - bjqlength * bjqwidth) * hthzstdepth - (lmbjlength - rkjqdownr - bjqlength) * 3.14 * Math.Pow(gddkj / 2 / 1000, 2);
                        // Worked example: excavation 3 × 2 × 1.5 = 9, manhole diameter 1 with
                        // depth 1.5 (1.1775), meter well 0.5 × 0.5 × 1 (0.25), caliber 300 and
                        // 松填原土 depth 0.5. Net area is 6 − 0.785 − 0.25 = 4.965, so sthzytj =
                        // 2.4825. The pipe term is 1.5 × 0.07065 = 0.105975, which gives 9 −
                        // 1.1775 − 0.25 − 0.105975 − 2.4825 = 4.984025, written as 4.984.
                        ysllwj = oldtj - rkjqtj - bjqtj - (lmbjlength - rkjqdownr - bjqlength) * 3.14 * Math.Pow(gddkj / 2 / 1000, 2) - sthzytj;
                    }
                    else
                    {
                        // At a caliber of 200 or less, each layer is its own length × width ×
                        // depth, and surplus soil is only the excavation volume minus 松填原土. For
                        // example, 9 − 3 × 2 × 0.5 = 6.
                        hthzswtj = hthzswlength * hthzswwidth * hthzswdepth;
                        sthzytj = sthzytlength * sthzytwidth * sthzytdepth;
                        hthzsttj = hthzstlength * hthzstwidth * hthzstdepth;
                        ysllwj = oldtj - sthzytj;
                    }

                    // Each volume is written rounded to 3 decimals when positive and as '0'
                    // otherwise. For example, a surplus of −0.2 is written as '0'.
                    if (ysllwj > 0)
                    {
                        ysllwj = Math.Round(ysllwj, 3);
                        sqlSetStr += string.Format("余土外运体积 = '{0}',",ysllwj);
                    }
                    else
                    {
                        sqlSetStr += "余土外运体积 = '0',";
                    }

                    if (hthzswtj > 0)
                    {
                        hthzswtj = Math.Round(hthzswtj, 3);
                        sqlSetStr += string.Format("回填水稳体积 = '{0}',",hthzswtj);
                    }
                    else
                    {
                        sqlSetStr += "回填水稳体积 = '0',";
                    }

                    if (sthzytj > 0)
                    {
                        sthzytj = Math.Round(sthzytj, 3);
                        sqlSetStr += string.Format("松填原土体积 = '{0}',", sthzytj);
                    }
                    else
                    {
                        sqlSetStr += "松填原土体积 = '0',";
                    }

                    if (hthzsttj > 0)
                    {
                        hthzsttj = Math.Round(hthzsttj, 3);
                        sqlSetStr += string.Format("回填石硝体积 = '{0}',", hthzsttj);
                    }
                    else
                    {
                        sqlSetStr += "回填石硝体积 = '0',";
                    }

                    if (lmbjtj > 0)
                    {
                        lmbjtj = Math.Round(lmbjtj, 3);
                        sqlSetStr += string.Format("路面刨掘体积 = '{0}',", lmbjtj);
                    }
                    else
                    {
                        sqlSetStr += "路面刨掘体积 = '0',";
                    }

                    // All five branches above append a clause, so the SET list is never empty
                    // here. The trim only drops the trailing comma.
                    if (!string.IsNullOrWhiteSpace(sqlSetStr))
                    {
                        sqlSetStr = sqlSetStr.Trim(',');
                        // Rows are updated by ID rather than by 工单编号, so each row receives its own
                        // figures.
                        string sqlUpd = "update 管道维修工单表 set " + sqlSetStr + " where ID ='" + id + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(sqlUpd);
                    }

                }

                //更新暗漏维修工单表
                string sqlGdA = "select * from 暗漏维修工单表";
                if (!string.IsNullOrWhiteSpace(caseNo))
                {
                    sqlGdA += " where 工单编号 = '" + caseNo.Replace("'", "''") + "'";
                }
                DataTable dtGdA = DatabaseHelper.Instance.ExecuteDataTable(sqlGdA);
                // The same caliber-dependent computation as in the 管道维修工单表 loop, written back to
                // 暗漏维修工单表 by ID.
                foreach (DataRow dr in dtGdA.Rows)
                {
                    string id = DBTool.ToString(dr["ID"]);
                    double gddkj = DBTool.ToDouble(dr["管道口径"]);//管道口径
                    caseNo1 = DBTool.ToString(dr["工单编号"]);
                    double hthzswlength = DBTool.ToDouble(dr["回填水稳长"]);//回填水稳长
                    double hthzswwidth = DBTool.ToDouble(dr["回填水稳宽"]);//回填水稳宽
                    double hthzswdepth = DBTool.ToDouble(dr["回填水稳深"]);//回填水稳深
                    double lmbjlength = DBTool.ToDouble(dr["路面刨掘长"]);//路面刨掘长
                    double lmbjwidth = DBTool.ToDouble(dr["路面刨掘宽"]);//路面刨掘宽
                    double lmbjdepth = DBTool.ToDouble(dr["路面刨掘深"]);//路面刨掘深
                    double lmbjtj = lmbjlength * lmbjwidth * lmbjdepth;
                    double rkjqdownr = DBTool.ToDouble(dr["人孔井砌内径"]);//人孔井砌内径
                    double rkjqdepth = DBTool.ToDouble(dr["人孔井砌深"]);//人孔井砌深
                    double rkjqtj = 3.14 * Math.Pow(rkjqdownr / 2, 2) * rkjqdepth;
                    double bjqlength = DBTool.ToDouble(dr["表井砌长"]);//表井砌长
                    double bjqwidth = DBTool.ToDouble(dr["表井砌宽"]);//表井砌宽
                    double bjqdepth = DBTool.ToDouble(dr["表井砌深"]);//表井砌深
                    double bjqtj = bjqlength * bjqwidth * bjqdepth;

                    double hthzstlength = DBTool.ToDouble(dr["回填石硝长"]);//回填石硝长
                    double hthzstwidth = DBTool.ToDouble(dr["回填石硝宽"]);//回填石硝宽
                    double hthzstdepth = DBTool.ToDouble(dr["回填石硝深"]);//回填石硝深
                    double sthzytlength = DBTool.ToDouble(dr["松填原土长"]);//松填原土长
                    double sthzytwidth = DBTool.ToDouble(dr["松填原土宽"]);//松填原土宽
                    double sthzytdepth = DBTool.ToDouble(dr["松填原土深"]);//松填原土深
                    double oldtj = lmbjlength * lmbjwidth * lmbjdepth;
                    double hthzswtj = 0;//回填水稳
                    double sthzytj = 0;//松填原土
                    double hthzsttj = 0;//回填石硝
                    double ysllwj = 0;
                    string sqlSetStr = "";
                    if (gddkj > 200)
                    {
                        hthzswtj = (lmbjlength * lmbjwidth - 3.14 * Math.Pow(rkjqdownr / 2, 2) - bjqlength * bjqwidth) * hthzswdepth;
                        sthzytj = (lmbjlength * lmbjwidth - 3.14 * Math.Pow(rkjqdownr / 2, 2) - bjqlength * bjqwidth) * sthzytdepth;
                        hthzsttj = (lmbjlength * lmbjwidth - 3.14 * Math.Pow(rkjqdownr / 2, 2) - bjqlength * bjqwidth) * hthzstdepth - (lmbjlength - rkjqdownr - bjqlength) * 3.14 * Math.Pow(gddkj / 2 / 1000, 2);
                        ysllwj = oldtj - rkjqtj - bjqtj - (lmbjlength - rkjqdownr - bjqlength) * 3.14 * Math.Pow(gddkj / 2 / 1000, 2) - sthzytj;
                    }
                    else
                    {
                        hthzswtj = hthzswlength * hthzswwidth * hthzswdepth;
                        sthzytj = sthzytlength * sthzytwidth * sthzytdepth;
                        hthzsttj = hthzstlength * hthzstwidth * hthzstdepth;
                        ysllwj = oldtj - sthzytj;
                    }

                    if (ysllwj > 0)
                    {
                        ysllwj = Math.Round(ysllwj, 3);
                        sqlSetStr += string.Format("余土外运体积 = '{0}',", ysllwj);
                    }
                    else
                    {
                        sqlSetStr += "余土外运体积 = '0',";
                    }

                    if (hthzswtj > 0)
                    {
                        hthzswtj = Math.Round(hthzswtj, 3);
                        sqlSetStr += string.Format("回填水稳体积 = '{0}',", hthzswtj);
                    }
                    else
                    {
                        sqlSetStr += "回填水稳体积 = '0',";
                    }

                    if (sthzytj > 0)
                    {
                        sthzytj = Math.Round(sthzytj, 3);
                        sqlSetStr += string.Format("松填原土体积 = '{0}',", sthzytj);
                    }
                    else
                    {
                        sqlSetStr += "松填原土体积 = '0',";
                    }

                    if (hthzsttj > 0)
                    {
                        hthzsttj = Math.Round(hthzsttj, 3);
                        sqlSetStr += string.Format("回填石硝体积 = '{0}',", hthzsttj);
                    }
                    else
                    {
                        sqlSetStr += "回填石硝体积 = '0',";
                    }

                    if (lmbjtj > 0)
                    {
                        lmbjtj = Math.Round(lmbjtj, 3);
                        sqlSetStr += string.Format("路面刨掘体积 = '{0}',", lmbjtj);
                    }
                    else
                    {
                        sqlSetStr += "路面刨掘体积 = '0',";
                    }

                    if (!string.IsNullOrWhiteSpace(sqlSetStr))
                    {
                        sqlSetStr = sqlSetStr.Trim(',');
                        string sqlUpd = "update 暗漏维修工单表 set " + sqlSetStr + " where ID ='" + id + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(sqlUpd);
                    }
                }

                //附属设施工单表
                string sqlGdF = "select * from 附属设施工单表";
                if (!string.IsNullOrWhiteSpace(caseNo))
                {
                    sqlGdF += " where 工单编号 = '" + caseNo.Replace("'", "''") + "'";
                }
                DataTable dtGdFS = DatabaseHelper.Instance.ExecuteDataTable(sqlGdF);
                // In 附属设施工单表 every volume is a plain product of its own three dimensions. There is
                // no caliber branch, no manhole or meter-well deduction, and no 余土外运体积.
                foreach (DataRow dr in dtGdFS.Rows)
                {
                    string id = DBTool.ToString(dr["ID"]);
                    double gddkj = DBTool.ToDouble(dr["管道口径"]);//管道口径
                    caseNo1 = DBTool.ToString(dr["工单编号"]);
                    double hthzswlength = DBTool.ToDouble(dr["回填水稳长"]);//回填水稳长
                    double hthzswwidth = DBTool.ToDouble(dr["回填水稳宽"]);//回填水稳宽
                    double hthzswdepth = DBTool.ToDouble(dr["回填水稳深"]);//回填水稳深

                    double hthzstlength = DBTool.ToDouble(dr["回填石硝长"]);//回填石硝长
                    double hthzstwidth = DBTool.ToDouble(dr["回填石硝宽"]);//回填石硝宽
                    double hthzstdepth = DBTool.ToDouble(dr["回填石硝深"]);//回填石硝深
                    double sthzytlength = DBTool.ToDouble(dr["松填原土长"]);//松填原土长
                    double sthzytwidth = DBTool.ToDouble(dr["松填原土宽"]);//松填原土宽
                    double sthzytdepth = DBTool.ToDouble(dr["松填原土深"]);//松填原土深
                    double lmbjlength = DBTool.ToDouble(dr["路面刨掘长"]);//路面刨掘长
                    double lmbjwidth = DBTool.ToDouble(dr["路面刨掘宽"]);//路面刨掘宽
                    double lmbjdepth = DBTool.ToDouble(dr["路面刨掘深"]);//路面刨掘深

                    double lmbjtj = lmbjlength * lmbjwidth * lmbjdepth;
                    double hthzswtj = hthzswlength * hthzswwidth * hthzswdepth;//回填水稳
                    double sthzytj = sthzytlength * sthzytwidth * sthzytdepth;//松填原土
                    double hthzsttj = hthzstlength * hthzstwidth * hthzstdepth;//回填石硝
                    string sqlSetStr = "";

                    // The same rule applies as in the other tables: 3-decimal rounding when
                    // positive, '0' otherwise.
                    if (hthzswtj > 0)
                    {
                        hthzswtj = Math.Round(hthzswtj, 3);
                        sqlSetStr += string.Format("回填水稳体积 = '{0}',", hthzswtj);
                    }
                    else
                    {
                        sqlSetStr += "回填水稳体积 = '0',";
                    }

                    if (sthzytj > 0)
                    {
                        sthzytj = Math.Round(sthzytj, 3);
                        sqlSetStr += string.Format("松填原土体积 = '{0}',", sthzytj);
                    }
                    else
                    {
                        sqlSetStr += "松填原土体积 = '0',";
                    }

                    if (hthzsttj > 0)
                    {
                        hthzsttj = Math.Round(hthzsttj, 3);
                        sqlSetStr += string.Format("回填石硝体积 = '{0}',", hthzsttj);
                    }
                    else
                    {
                        sqlSetStr += "回填石硝体积 = '0',";
                    }

                    if (lmbjtj > 0)
                    {
                        lmbjtj = Math.Round(lmbjtj, 3);
                        sqlSetStr += string.Format("路面刨掘体积 = '{0}',", lmbjtj);
                    }
                    else
                    {
                        sqlSetStr += "路面刨掘体积 = '0',";
                    }

                    if (!string.IsNullOrWhiteSpace(sqlSetStr))
                    {
                        sqlSetStr = sqlSetStr.Trim(',');
                        string sqlUpd = "update 附属设施工单表 set " + sqlSetStr + " where ID ='" + id + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(sqlUpd);
                    }

                }

            }
            catch (Exception ex)
            {

                // One exception ends the whole run, so rows and tables after the failing point are
                // not processed. Updates already executed stay in place.
                return ex.Message + "-" + caseNo1;
            }
            return "";
        }
    }
}
