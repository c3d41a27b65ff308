/*
 * Copies events from a source table into a work-order list and keeps those rows and their workflow
 * cases in step. EventSourceToCaseList prefers the CIV_PROC_COPY_EVENT stored procedure and
 * otherwise copies columns following a JSON mapping file; either way it then loads the form
 * through SourceEventManager. SaveGDCaseInfo creates a workflow case when no CaseNo is given,
 * writes fields through UpdateGDCaseBaseInfo and marks the source event dispatched.
 * SaveGDCaseInfoByCaseno turns a case number into a list row ID before delegating, and
 * GetGDListInfoByCaseNo fills a fixed form template from a row. Literal and IsIdentifier shape
 * values and names placed into SQL text.
 */
using CityWorkFlow.Module;
using MapgisCity_WorkFlow.Code.Common;
using MapgisCity_WorkFlow.Code.Entity;
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Base;
namespace MapgisCity_WorkFlowForm.Code.Module
{
    class CaseListManager
    {
        /// <summary>
        /// 复制代办件到我的工作
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="id">id</param>
        /// <returns></returns>
        /// <remarks>sp,"RowID_来源表名name"是配置表</remarks>
        public static ResultData<GDFormBean> EventSourceToCaseList(string source, int id,string flowName)
        {
            ResultData<GDFormBean> result = new ResultData<GDFormBean>();
            try
            {
                // Checks SYSOBJECTS for a procedure of this name. A count above zero selects the
                // procedure path; otherwise the mapping-file path is used.
                var existSP = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("SELECT COUNT(*) FROM SYSOBJECTS WHERE ID = OBJECT_ID(N'CIV_PROC_COPY_EVENT') AND OBJECTPROPERTY(ID, N'ISPROCEDURE') = 1")) > 0;
                string message = "";
                object CaseListID = null;
                if (existSP)
                {
                    // Source is a string parameter of size 50 and SID carries the event ID. ID is
                    // the output that receives the list row ID.
                    DbParameter[] parameters = new DbParameter[3] { DatabaseHelper.Instance.Oper.GetStringDbParameter("Source", 50),DatabaseHelper.Instance.Oper.GetIntDbParameter("SID"),DatabaseHelper.Instance.Oper.GetIntDbParameter("ID") };
                    parameters[0].Value = source;
                    parameters[1].Value = id;
                    parameters[2].Direction = ParameterDirection.Output;
                    DatabaseHelper.Instance.ParameterExecuteNoQuery("CIV_PROC_COPY_EVENT", parameters.ToList(), CommandType.StoredProcedure, ref message);
                    // The procedure reports failure through message. Throwing sends it to the
                    // catch, which returns -400 with the text appended.
                    if (!string.IsNullOrEmpty(message))
                    {
                        throw new Exception(message);
                    }
                    CaseListID = parameters[2].Value;
                }
                else
                {
                    // The mapping file name joins the source and flow name. For example, source A
                    // and flow B read Conf\MapgisCity_WorkFlowForm\A_B.txt under the configuration
                    // center path.
                    string configFile = EnvironmentTool.ConfCenterCityInterface + "Conf\\MapgisCity_WorkFlowForm\\"+ source + "_"+ flowName + ".txt";
                    if (!File.Exists(configFile))
                    {
                        result.ResultCode = -404;
                        result.ResultMessage = string.Format("未找到事件来源为<{0}>对应的映射表配置文件", source);
                        return result;
                    }
                    SourceMapper mapper = JsonConvert.DeserializeObject<SourceMapper>(File.ReadAllText(configFile));
                    //是否已经生成
                    string sql = "SELECT ID FROM {0} WHERE EventSource='{1}' AND EventID={2}";
                    // Looks for a list row already made from this source and event, so a repeated
                    // call reuses that row instead of inserting another.
                    CaseListID = DatabaseHelper.Instance.ExecuteScalar(string.Format(sql, mapper.CaseList, Literal(source), id));
                    if (CaseListID == null || CaseListID == DBNull.Value)
                    {
                        //为空则插入
                        DataRow dr = DatabaseHelper.Instance.ExecuteDataTable(string.Format("SELECT * FROM {0} WHERE ID={1}", mapper.EventSource, id)).Rows[0];
                        // INSERT and SELECT @@IDENTITY run as one batch, so ExecuteScalar returns
                        // the new row's identity.
                        sql = "INSERT INTO " + mapper.CaseList + "(EventSource,EventID,{0}) VALUES('" + Literal(source) + "'," + id + ",{1});SELECT @@IDENTITY";
                        string fromColumn = "";
                        string toColumn = "";
                        // Each mapping pairs a source column From with a list column To, and every
                        // value is quoted as text. With mappings X to A and Y to B the statement
                        // becomes INSERT INTO list(EventSource,EventID,A,B)
                        // VALUES('src',id,'x','y').
                        foreach (var item in mapper.Entities)
                        {
                            fromColumn += item.To + ",";
                            toColumn += "'" + Literal(dr[item.From]) + "'" + ",";
                        }
                        CaseListID = DatabaseHelper.Instance.ExecuteScalar(string.Format(sql, fromColumn.TrimEnd(','), toColumn.TrimEnd(',')), ref message);
                    }
                }
                // On the procedure path errors have already thrown, so here message can only be
                // set by the insert.
                if (string.IsNullOrEmpty(message))
                {
                    // Passes the list row ID and a key made by prefixing the flow name, and
                    // returns that method's result unchanged.
                    return SourceEventManager.GetGDDetailByIDAndSource(Convert.ToInt32(CaseListID), "工单总表_" + flowName);
                }
                else
                {
                    result.ResultCode = -200;
                    result.ResultMessage = message;
                }
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = "复制失败，可能原因为:\n" + ex.Message;
            }
            return result;
        }
        /// <summary>
        ///更新工单的基础信息，如坐标,region
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="id">表<paramref name="table"/>的ID列</param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static ResultData<string> UpdateGDCaseBaseInfo(string table, int id, List<GDControlBase> controls)
        {
            ResultData<string> result = new ResultData<string>();
            List<string> updated = new List<string>();
            try
            {
                // A null or empty control list returns -500 before any SQL is built.
                if (controls == null || controls.Count == 0)
                {
                    result.ResultCode = -500;
                    result.ResultMessage = "没有更新的内容";
                    return result;
                }
                // Table and column names go into the SQL text itself, so each must pass
                // IsIdentifier; values travel as parameters.
                if (!IsIdentifier(table))
                {
                    result.ResultCode = -500;
                    result.ResultMessage = "表名无效";
                    return result;
                }
                string sql = "UPDATE " + table + " SET ";
                List<DbParam> parameters = new List<DbParam>();
                foreach (var item in controls)
                {
                    // File-transfer controls are skipped. For a repeated name only the first
                    // control is written and later ones are ignored.
                    if (item.Type == "文件传输")
                        continue;
                    if (updated.Contains(item.Name))
                        continue;
                    if (!IsIdentifier(item.Name))
                    {
                        result.ResultCode = -500;
                        result.ResultMessage = "列名无效";
                        return result;
                    }
                    updated.Add(item.Name);
                    // Parameters are numbered by position, so controls Name and Addr give SET
                    // Name=@P0,Addr=@P1. A null value is sent as an empty string.
                    sql += item.Name + "=@P" + parameters.Count + ",";
                    parameters.Add(DbParam.New("P" + parameters.Count, item.Value ?? ""));
                }
                // The trailing comma is removed, and the row is chosen by its ID column.
                sql = sql.TrimEnd(',') + " WHERE ID=" + id;
                string message = "";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref message, parameters);
                if (string.IsNullOrEmpty(message))
                {
                    // On success the ID is returned as text in DataList.
                    result.DataList.Add(Convert.ToString(id));
                    result.ResultCode = 200;
                    result.ResultMessage = "更新成功";
                }
                else
                {
                    result.ResultCode = -200;
                    result.ResultMessage = "更新失败，可能原因：\n" + message;
                }
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = "更新失败，可能原因：\n" + ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 保存案卷数据
        /// </summary>
        /// <param name="table">表名</param>
        /// <param name="id">ID</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="userID">用户ID</param>
        /// <param name="controls">控件</param>
        /// <returns></returns>
        public static ResultData<string> SaveGDCaseInfo(string table, int id,string flowName, int userID, List<GDControlBase> controls)
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                string caseno = "";
                // A CaseNo control with a non-empty value means the case already exists. Otherwise
                // a case is created in the named flow and tied to this row.
                if(controls.Find(c=>c.Name=="CaseNo"&&!string.IsNullOrEmpty(c.Value))==null)
                {
                    //不存在案卷则创建案卷
                    int flowID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("SELECT 流程ID FROM FLOWCTRLTBL WHERE 流程名称='" + Literal(flowName) + "'"));
                    // The flow ID is found by name in FLOWCTRLTBL. A null scalar becomes 0 through
                    // Convert.ToInt32.
                    caseno = new WorkFlowREST().CreateCase(new CaseInfo { userID = userID.ToString(), caseName = "创建案卷", flowID = flowID,option="创建案卷" });
                    // The new case number is appended to the caller's list, so the first update
                    // writes it together with the other fields.
                    controls.Add(new GDControlBase { Name = "CaseNo", Value = caseno });
                    ResultData<string> updateResult = UpdateGDCaseBaseInfo(table, id, controls);
                    if (updateResult.ResultCode != 200)
                        return updateResult;
                    //工单状态为已分派
                    string EventState = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME='已分派'"));
                    if (string.IsNullOrEmpty(EventState))
                    {
                        EventState = "已分派";
                    }
                    // The list row tells which source event it came from. Its EventSource names
                    // the config file whose TableName entry gives the source table.
                    DataRow dr = DatabaseHelper.Instance.ExecuteDataTable(string.Format("SELECT EventSource,EventID FROM {0} WHERE ID={1}", table, id)).Rows[0];
                    var file = EnvironmentTool.ConfCenterCityInterface + "Conf\\MapgisCity_WorkFlowForm\\" + dr["EventSource"] + ".txt";
                    // The file is read by regex rather than deserialized: the first "TableName" :
                    // "..." pair is taken, so "TableName": "T1" yields T1.
                    string caseTable = Regex.Match(File.ReadAllText(file), @"""TableName"" {0,}: {0,}""(.*?)""").Groups[1].Value.Trim();
                    // The caller's list is cleared and reused for the second update, so after the
                    // call it holds only these state fields.
                    controls.Clear();
                    controls.Add(new GDControlBase { Name = "EventState", Value = EventState });
                    string message = "";
                    // FLOWNAME is added only when ExistColumn finds that column on table.
                    if(DatabaseHelper.Instance.ExistColumn(table,"FLOWNAME",ref message))
                    {
                        controls.Add(new GDControlBase { Name = "FLOWNAME", Value = flowName });
                    }
                    // This update targets the source event's row, found by EventID in caseTable,
                    // not the list row.
                    updateResult = UpdateGDCaseBaseInfo(caseTable, Convert.ToInt32(dr["EventID"]), controls);
                    if (updateResult.ResultCode != 200)
                        return updateResult;
                }
                else
                {
                    // For an existing case all controls, CaseNo included, are written to the list
                    // row in one update.
                    caseno = controls.Find(c => c.Name == "CaseNo").Value;
                    //更新工单数据
                    ResultData<string> updateResult = UpdateGDCaseBaseInfo(table, id, controls);
                    if (updateResult.ResultCode != 200)
                        return updateResult;
                }
                result.ResultCode = 200;
                result.ResultMessage = "案卷分派补录成功";

                // The returned datum is the case's ID0 from FLOWDOINGCASE. If no row matches,
                // Convert.ToString gives an empty string.
                object caseID = DatabaseHelper.Instance.ExecuteScalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号='" + Literal(caseno) + "'");
                result.DataList.Add(Convert.ToString(caseID));
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = "案卷分派补录失败，可能原因：\n" + ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 获取案卷详情
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static ResultData<GDFormBean> GetGDListInfoByCaseNo(string caseNo)
        {
            ResultData<GDFormBean> result = new ResultData<GDFormBean>();
            try
            {
                // The template file name is fixed, so every case number is read through the same
                // form layout.
                string configFile = EnvironmentTool.ConfCenterCityInterface + "Conf\\MapgisCity_WorkFlowForm\\热线上报_详情_移动.txt";
                if (!File.Exists(configFile))
                {
                    result.ResultCode = -404;
                    result.ResultMessage = string.Format("未找到事件来源为<{0}>对应的映射表配置文件", "热线上报_详情_移动");
                    return result;
                }
                GDFormBean form = JsonConvert.DeserializeObject<GDFormBean>(File.ReadAllText(configFile));
                // The template's TableName chooses the table. Rows[0] throws when no row has this
                // CASENO, which gives -500.
                DataRow dr = DatabaseHelper.Instance.ExecuteDataTable("SELECT * FROM " + form.TableName + " WHERE CASENO='" + Literal(caseNo) + "'").Rows[0];
                foreach (var group in form.Groups)
                {
                    if (group.Controls != null)
                    {
                        foreach (var control in group.Controls)
                        {
                            // Only controls whose name is a column of the row receive a value; the
                            // others keep what the template holds.
                            if (!string.IsNullOrEmpty(control.Name) && dr.Table.Columns.Contains(control.Name))
                                control.Value = Convert.ToString(dr[control.Name]);
                        }
                    }
                }
                result.ResultCode = 200;
                result.ResultMessage = "获取工单详情成功";
                result.DataList.Add(form);
            }
            catch (Exception ex)
            {
                result.ResultCode = -500;
                result.ResultMessage = "获取工单详情失败，可能原因为:\n" + ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 根据caseno保存工单信息到工单列表
        /// </summary>
        /// <param name="table"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static ResultData<string> SaveGDCaseInfoByCaseno(string table, string caseno,string flowName, int userID, List<GDControlBase> controls)
        {
            // The row is always looked up in CIV_GD_WX_CASELIST, whatever table is passed. Rows[0]
            // throws for an unknown case number, and with no catch here the exception reaches the
            // caller.
            string sql = "select id from CIV_GD_WX_CASELIST where CASENO = '"+ Literal(caseno) + "'";
            int id = int.Parse(DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0][0].ToString());
            // Adding CaseNo makes SaveGDCaseInfo take its existing-case branch whenever caseno is
            // not empty.
            controls.Add(new GDControlBase { Name = "CaseNo", Value = caseno });
            return CaseListManager.SaveGDCaseInfo(table, id,flowName, userID, controls);
        }
        /// <summary>
        /// 转换为SQL字符串字面量内容（单引号转义）
        /// </summary>
        private static string Literal(object value)
        {
            // Doubles each single quote so the value can sit between quotes: it's becomes it''s. A
            // null value becomes an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }
        /// <summary>
        /// 判断是否为合法的表名或列名
        /// </summary>
        private static bool IsIdentifier(string name)
        {
            // Accepts word characters, each part optionally in brackets and joined by dots.
            // dbo.[CaseList] passes, while a name with a space or a semicolon fails, as does an
            // empty name.
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^\[?\w+\]?(\.\[?\w+\]?)*$");
        }
    }
}
