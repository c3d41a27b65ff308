/*
 * Loads workflow form definitions from JSON text files in the configuration center folder and
 * fills them with values from the business database. Form lookups first try a project folder named
 * by the 项目名称 data dictionary entry, then fall back to the shared folder. The case-number entry
 * points find the case's record ID in the main table (the GDMainTable setting, default
 * CIV_GD_WX_CASELIST). They then build a "流程名称_节点名称" key from LANDFLOWGLOB, FLOWNODE and
 * FLOWCTRLTBL and hand it to GetGDDetailByIDAndSource, which loads the form for that key and
 * copies matching column values into its controls. Every method reports through ResultData: 200 on
 * success, negative codes for missing data or errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data.Common;

namespace MapgisCity_WorkFlowForm.Code.Module
{
    /// <summary>
    /// 事件来源管理
    /// </summary>
    public class SourceEventManager
    {
        /// <summary>
        /// 根据流程（时间受理、工程复核）及节点名称 获取对应的表单内容信息
        /// </summary>
        /// <param name="flow">流程名称</param>
        /// <param name="step">节点名称</param>
        /// <returns>返回对应表单信息</returns>
        public static ResultData<GDFormBean> GetGDFormByFlowStep(string flow, string step)
        {
            ResultData<GDFormBean> result = new ResultData<GDFormBean>();
            try
            {
                // The default path is Conf\MapgisCity_WorkFlowForm\{flow}_{step}.txt, so flow A
                // and step B read A_B.txt.
                string fileDir = EnvironmentTool.ConfCenterCityInterface + "Conf\\MapgisCity_WorkFlowForm\\" + flow + "_" + step + ".txt";
                //根据项目名称获取项目定制的表单配置文件
                var projectname = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("项目名称"); //获取当前案件的项目名称
                //如果不为空，定制项目名称
                if (!string.IsNullOrEmpty(projectname))
                {
                  // The project copy replaces the default only when that file actually exists;
                  // otherwise the shared file is used.
                  string projectPath= EnvironmentTool.ConfCenterCityInterface + "Conf\\MapgisCity_WorkFlowForm\\" + projectname+"\\表单配置\\"+ flow + "_" + step + ".txt";
                    if(File.Exists(projectPath))
                    {
                        fileDir = projectPath;
                    }
                }

                // Code -404 is returned only when neither the project file nor the shared file
                // exists.
                if (!File.Exists(fileDir))
                {
                    result.ResultCode = -404;
                    result.ResultMessage = string.Format("未找到流程名称为<{0}>,节点名称为<{1}>对应的表单配置文件", flow, step);
                    return result;
                }
                // Trimming also strips leading whitespace, so the first character alone decides
                // between the object and array cases below.
                string jsonString = File.ReadAllText(fileDir).Trim();
                //此处兼容json配置文本末尾处有空格的情况

                if (jsonString.StartsWith("{"))
                {
                    // A single object becomes a one-element DataList.
                    GDFormBean bean = JsonConvert.DeserializeObject<GDFormBean>(jsonString);
                    result.DataList.Add(bean);
                }
                else if (jsonString.StartsWith("["))
                {
                    // An array replaces DataList entirely, so every form in the file is returned
                    // in file order.
                    List<GDFormBean> list = JsonConvert.DeserializeObject<List<GDFormBean>>(jsonString);
                    result.DataList = list;
                }
                else
                {
                    // Anything else, including an empty file, gives -300 without attempting to
                    // parse.
                    result.ResultCode = -300;
                    result.ResultMessage = "工单配置表不是可解析的JSON格式";
                    return result;
                }
                result.ResultCode = 200;
                result.ResultMessage = "获取配置表单成功";
                return result;
            }
            catch (Exception err)
            {
                // Read failures and malformed JSON are caught here and reported as -500 together
                // with the exception message.
                result.ResultCode = -500;
                result.ResultMessage = string.Format("获取流程名称为<{0}>,节点名称为<{1}>对应的表单配置文件失败，可能原因为:\n" + err.Message, flow, step);
                return result;
            }
        }

        /// <summary>
        /// 根据案件编号查询最近一次的上报信息
        /// 转派的话，可以查到三级的录入信息
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <param name="tableName">业务表名称</param>
        /// <returns>返回对应反馈信息</returns>
        public static ResultData<List<FeedItem>> GetGDFormValueByCaseNo(string CaseNo, string tableName)
        {
            ResultData<List<FeedItem>> result = new ResultData<List<FeedItem>>();
            try
            {
                // The table name is bracket-quoted and quotes in the case number are doubled.
                // Ordering by ID ascending puts the record with the highest ID in the last row.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from " + QuoteIdentifier(tableName) + " where CaseNo = '" + (CaseNo ?? "").Replace("'", "''") + "' order by ID asc");
                // An empty result is reported as -500, the same code the catch block uses.
                if (dt == null || dt.Rows.Count == 0)
                {
                    result.ResultCode = -500;
                    result.ResultMessage = "未查询案件的ID";
                    return result;
                }
                List<FeedItem> lis = new List<FeedItem>();
                // One name/value pair is built per column, always from the last row. For example,
                // rows with IDs 5, 7 and 9 give the values of row 9.
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    FeedItem fi = new FeedItem();
                    fi.Name = dt.Columns[j].ToString();
                    fi.Value = dt.Rows[dt.Rows.Count - 1][fi.Name].ToString();
                    lis.Add(fi);
                }

                result.ResultCode = 200;
                result.ResultMessage = "查询成功";
                // The whole column list goes in as a single DataList element.
                result.DataList.Add(lis);
                return result;
            }
            catch (Exception err)
            {
                result.ResultCode = -500;
                result.ResultMessage = "查询信息异常" + err.ToString();
                return result;
            }
        }

        /// <summary>
        /// 根据事件来源获取对应的表单信息
        /// </summary>
        /// <param name="source">事件来源</param>
        /// <returns>返回对应表单信息</returns>
        public static ResultData<GDFormBean> GetGDFormBySource(string source)
        {
            ResultData<GDFormBean> result = new ResultData<GDFormBean>();
            // This call is outside the try block, so an exception here reaches the caller instead
            // of becoming -500.
            var projectname =CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("项目名称"); //获取当前案件的项目名称
            try
            {
                
                // The project path is built even when the project name is empty. In that case it
                // points at 表单配置\{source}.txt directly under the form folder.
                string projectPath = EnvironmentTool.ConfCenterCityInterface + "Conf\\MapgisCity_WorkFlowForm\\" + projectname+ "\\表单配置\\" + source + ".txt";
                string fileDir = EnvironmentTool.ConfCenterCityInterface + "Conf\\MapgisCity_WorkFlowForm\\" + source+".txt";
                // The project file wins. Otherwise the shared file must exist, or -404 is
                // returned.
                if (File.Exists(projectPath))
                {
                    fileDir = projectPath;
                }
                else
                    if (!File.Exists(fileDir))
                    {
                        result.ResultCode = -404;
                        result.ResultMessage = string.Format("未找到事件来源为<{0}>对应的表单配置文件", source);
                        return result;
                    }
                string jsonString = File.ReadAllText(fileDir);
                // The file must hold one JSON object. Unlike the flow/step lookup, there is no
                // trimming and no array handling here.
                GDFormBean bean = JsonConvert.DeserializeObject<GDFormBean>(jsonString);
                result.ResultCode = 200;
                result.ResultMessage = "获取配置表单成功";
                result.DataList.Add(bean);
                return result;
            }
            catch (Exception err)
            {
                result.ResultCode = -500;
                result.ResultMessage = string.Format("获取事件来源为<{0}>对应的表单配置文件失败，可能原因为:\n" + err.Message, source);
                return result;
            }
        }

        /// <summary>
        ///  工单上报
        /// </summary>
        /// <param name="table"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static ResultData<string> ReportGDForm(string table, List<GDControlBase> controls)
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                StringBuilder sbFields = new StringBuilder();
                StringBuilder sbValues = new StringBuilder();
                // SELECT @@IDENTITY follows the INSERT in the same batch, so ExecuteScalar returns
                // the identity value of the new row.
                string sql = "INSERT INTO {0}({1}) VALUES({2});SELECT @@IDENTITY";
                foreach (GDControlBase control in controls)
                {
                    // File-transfer controls contribute neither a column nor a value.
                    if (control.Type == "文件传输")
                    {
                        continue;
                    }
                    // Columns and values are appended in the same order, so the i-th column
                    // matches the i-th value. The trailing commas are trimmed after the loop.
                    sbFields.Append(QuoteIdentifier(control.Name) + ",");
                    // Every value is written as a string literal with its quotes doubled. A null
                    // value becomes the empty literal ''.
                    if (control.Value != null && control.Value.Contains("'"))
                    {
                        sbValues.Append("'" + control.Value.Replace("'","''") + "',");
                    }
                    else
                    {
                        sbValues.Append("'" + control.Value + "',");
                    }
                }
                // For example, controls A="x" and B="it's" on table T give INSERT INTO
                // [T]([A],[B]) VALUES('x','it''s');SELECT @@IDENTITY.
                sql = string.Format(sql, QuoteIdentifier(table)
                    , sbFields.ToString().TrimEnd(','), sbValues.ToString().TrimEnd(','));
                var exceptionMessage = "";
                object objectid = DatabaseHelper.Instance.ExecuteScalar(sql, ref exceptionMessage);
                // Database errors come back through the ref string instead of an exception. An
                // empty string means success, and the returned identity is sent back as text.
                if (string.IsNullOrEmpty(exceptionMessage))
                {
                    result.ResultCode = 200;
                    result.ResultMessage = "上报成功";
                    result.DataList.Add(Convert.ToString(objectid));
                }
                else
                {
                    // -200 marks a database error reported by ExecuteScalar; -500 below marks an
                    // exception thrown while building or running the statement.
                    result.ResultCode = -200;
                    result.ResultMessage = "上报失败，可能原因为:\n" + exceptionMessage;
                }
            }
            catch (Exception err)
            {
                result.ResultCode = -500;
                result.ResultMessage = "上报失败，可能原因为:\n" + err.Message;
            }
            return result;
        }

        /// <summary>
        ///  获取流程中最近一个节点的详细表单信息
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        public static ResultData<GDFormBean> GetCurrentGDDetailByCaseNo(string caseNo)
        {
            ResultData<GDFormBean> result = new ResultData<GDFormBean>();
            string tablename = Utility.GetConfigValue("GDMainTable");
            // A missing or empty setting falls back to CIV_GD_WX_CASELIST.
            tablename = (tablename == null || tablename.Length == 0) ? "CIV_GD_WX_CASELIST" : tablename;
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable("select ID from " + tablename + " where CaseNo = '" + (caseNo ?? "").Replace("'", "''") + "'");
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                result.ResultCode = -403;
                result.ResultMessage = "未查询到案件编号为" + caseNo + "的工程ID";
                return result;
            }
            // There is no try block in this method, so a non-numeric ID or a database exception
            // propagates to the caller.
            int id = int.Parse(dataTable.Rows[0][0].ToString());
            //获得节点ID
            dataTable = DatabaseHelper.Instance.ExecuteDataTable("select 流程ID,活动ID from LANDFLOWGLOB where 案件编号 = '" + (caseNo ?? "").Replace("'", "''") + "' order by 承办时间 desc");
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                result.ResultCode = -403;
                result.ResultMessage = "未查询到案件编号为" + caseNo + "的流程ID和活动ID";
                return result;
            }
            int nodeid = int.Parse(dataTable.Rows[0]["活动ID"].ToString());
            int flowid = int.Parse(dataTable.Rows[0]["流程ID"].ToString());
            // The activity ID is resolved to its node name, which becomes the second half of the
            // form key.
            dataTable = DatabaseHelper.Instance.ExecuteDataTable("select 节点名称 from FLOWNODE where 活动ID = " + nodeid);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                result.ResultCode = -402;
                result.ResultMessage = "未查询到活动ID为" + nodeid + "的节点名称";
                return result;
            }
            string source = dataTable.Rows[0][0].ToString();
            //获得流程名称
            dataTable = DatabaseHelper.Instance.ExecuteDataTable("select 流程名称 from FLOWCTRLTBL where 流程ID = " + flowid);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                result.ResultCode = -401;
                result.ResultMessage = "未查询到流程ID为" + flowid + "的流程名称";
                return result;
            }
            // Flow name F and node N give the key F_N, the same naming the flow/step form files
            // use.
            source = dataTable.Rows[0][0].ToString() + "_" + source;
            return GetGDDetailByIDAndSource(id, source);
        }

        /// <summary>
        ///  获取流程中最近一个节点的详细表单信息
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns></returns>
        public static ResultData<GDFormBean> GetGDDetailByCaseNo(string caseNo)
        {
            ResultData<GDFormBean> result = new ResultData<GDFormBean>();
            string tablename = Utility.GetConfigValue("GDMainTable");
            tablename = (tablename == null || tablename.Length == 0) ? "CIV_GD_WX_CASELIST" : tablename;
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable("select ID from " + tablename + " where CaseNo = '" + (caseNo ?? "").Replace("'", "''") + "'");
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                result.ResultCode = -403;
                result.ResultMessage = "未查询到案件编号为" + caseNo + "的工程ID";
                return result;
            }
            int id = int.Parse(dataTable.Rows[0][0].ToString());
            //获得节点ID
            dataTable = DatabaseHelper.Instance.ExecuteDataTable("select distinct 流程ID,活动ID,承办时间 from LANDFLOWGLOB where 案件编号 = '" + (caseNo ?? "").Replace("'", "''") + "' order by 承办时间 desc");
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                result.ResultCode = -403;
                result.ResultMessage = "未查询到案件编号为" + caseNo + "的流程ID和活动ID";
                return result;
            }
            int nodeid = 0;
            int flowid = 0;
            // With a single history row, that row is used. With two or more rows, row 1 (the
            // second most recent step) is used instead of row 0.
            if (dataTable.Rows.Count == 1)
            {
                nodeid = int.Parse(dataTable.Rows[0]["活动ID"].ToString());
                flowid = int.Parse(dataTable.Rows[0]["流程ID"].ToString());
            }
            else
            {
                //如果第2个节点存在, 查找栈的过程中, 最后1个节点是传给下一个工作人员的, 而栈中剩下一个节点肯定是在本节点操作的
                //为了使工程从其他现场检查上来的能够打开当前现场检查的工单信息.
                nodeid = int.Parse(dataTable.Rows[1]["活动ID"].ToString());
                flowid = int.Parse(dataTable.Rows[1]["流程ID"].ToString());
            }
            dataTable = DatabaseHelper.Instance.ExecuteDataTable("select 节点名称 from FLOWNODE where 活动ID = " + nodeid);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                result.ResultCode = -402;
                result.ResultMessage = "未查询到活动ID为" + nodeid + "的节点名称";
                return result;
            }
            string source = dataTable.Rows[0][0].ToString();
            //获得流程名称
            dataTable = DatabaseHelper.Instance.ExecuteDataTable("select 流程名称 from FLOWCTRLTBL where 流程ID = " + flowid);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                result.ResultCode = -401;
                result.ResultMessage = "未查询到流程ID为" + flowid + "的流程名称";
                return result;
            }
            // The key is built as F_N in the same way as in GetCurrentGDDetailByCaseNo.
            source = dataTable.Rows[0][0].ToString() + "_" + source;
            return GetGDDetailByIDAndSource(id, source);
        }


        /// <summary>
        ///  获取某个工单通过事件来源查询的表单信息
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <param name="source">事件来源</param>
        /// <returns></returns>
        public static ResultData<GDFormBean> GetGDDetailByCaseNoAndSource(string CaseNo, string source)
        {
            ResultData<GDFormBean> result = new ResultData<GDFormBean>();
            string tablename = Utility.GetConfigValue("GDMainTable");
            tablename = (tablename == null || tablename.Length == 0) ? "CIV_GD_WX_CASELIST" : tablename;
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable("select ID from " + tablename + " where CaseNo = '" + (CaseNo ?? "").Replace("'", "''") + "'");
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                result.ResultCode = -403;
                result.ResultMessage = "未查询到案件编号为" + CaseNo + "的ID";
                return result;
            }
            // The flow lookup is skipped here; the caller supplies the form key directly.
            return GetGDDetailByIDAndSource(int.Parse(dataTable.Rows[0][0].ToString()), source);
        }

        /// <summary>
        /// 获取某个工单通过事件来源查询的表单信息
        /// </summary>
        /// <param name="id">工程ID</param>
        /// <param name="source">事件来源</param>
        /// <returns></returns>
        public static ResultData<GDFormBean> GetGDDetailByIDAndSource(int id, string source)
        {
            ResultData<GDFormBean> result = new ResultData<GDFormBean>();
            
            try
            {
                // A negative result from the form lookup, such as a missing file, is passed
                // straight back to the caller.
                ResultData<GDFormBean> source_result = GetGDFormBySource(source);
                if (source_result.ResultCode < 0)
                {
                    result.ResultCode = source_result.ResultCode;
                    result.ResultMessage = source_result.ResultMessage;
                    return source_result;
                }
                // Only the first form definition is used.
                GDFormBean bean = source_result.DataList[0];
                DataTable dataTable = null;
                // An empty QueryType, TABLE and VIEW all read the row by ID from the form's
                // TableName.
                if (string.IsNullOrEmpty(bean.QueryType) || bean.QueryType == "TABLE" || bean.QueryType == "VIEW")
                {
                    dataTable = DatabaseHelper.Instance.ExecuteDataTable("SELECT * FROM " + bean.TableName + " WHERE ID=" + id);
                }
                else if (bean.QueryType == "SQL")
                {
                    // For SQL, each [$ID$] placeholder in QuerySQL is replaced with the ID, e.g.
                    // "... WHERE ID=[$ID$]" becomes "... WHERE ID=42".
                    dataTable = DatabaseHelper.Instance.ExecuteDataTable(bean.QuerySQL.Replace("[$ID$]", Convert.ToString(id)));
                }
                else if (bean.QueryType == "PROCEDURE")
                {
                    // For PROCEDURE, QuerySQL names the stored procedure. It is called with an
                    // integer parameter "id", and its first result table is used.
                    DbParameter param = DatabaseHelper.Instance.Oper.GetIntDbParameter("id");
                    param.Value = id;
                    dataTable = DatabaseHelper.Instance.ParameterExecuteDataSet(bean.QuerySQL, new DbParameter[]{param}, CommandType.StoredProcedure).Tables[0];
                }
                // Only the first row is read. No rows, or an unrecognised QueryType that leaves
                // dataTable null, throws into the catch block and returns -500.
                DataRow dataRow = dataTable.Rows[0];
                // The optional InvalidGroups column lists groups to hide for this record.
                string invalidGroups = dataTable.Columns.Contains("InvalidGroups") ? Convert.ToString(dataRow["InvalidGroups"]) : "";
                if (!string.IsNullOrEmpty(invalidGroups))
                {
                    List<GDGroup> groups = bean.Groups.ToList();
                    // The loop walks the original array while removing from a copy, so the
                    // enumeration is not disturbed. Matching is substring containment, so "A,B"
                    // drops the groups named A and B.
                    foreach (GDGroup group in bean.Groups)
                    {
                        if (invalidGroups.Contains(group.Name))
                        {
                            groups.Remove(group);
                        }
                    }
                    bean.Groups = groups.ToArray();
                }
                foreach (GDGroup group in bean.Groups)
                {
                    if (group.Controls == null)
                    {
                        continue;
                    }
                    foreach (GDControl control in group.Controls)
                    {
                        // Only controls whose Name matches a column receive a value; the rest keep
                        // their configured value. A DBNull column converts to an empty string.
                        if (!string.IsNullOrEmpty(control.Name) &&
                            dataRow.Table.Columns.Contains(control.Name))
                        {
                            control.Value = Convert.ToString(dataRow[control.Name]);
                        }
                    }
                }
                result.ResultCode = 200;
                result.ResultMessage = "获取工单详情成功";
                result.DataList.Add(bean);
            }
            catch (Exception err)
            {
                result.ResultCode = -500;
                result.ResultMessage = "获取工单详情失败，可能原因为:\n" + err.Message;
            }
            return result;
        }

        /// <summary>
        /// Splits on dots, trims and brackets each part, and doubles any ']'. For example,
        /// "dbo.My]Tab" becomes "[dbo].[My]]Tab]", and null becomes "[]".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return string.Join(".", (name ?? "").Split('.')
                .Select(p => "[" + p.Trim().Replace("]", "]]") + "]").ToArray());
        }

        /// <summary>
        /// Looks up NODEID by NODENAME in SYSDATADICTIONARY and returns the first match as text, or
        /// -401 when nothing matches.
        /// </summary>
        public static ResultData<string> GetNodeIdByNodeName(string nodename)
        {
            ResultData<string> result = new ResultData<string>();
            string sql = "select NODEID from SYSDATADICTIONARY where NODENAME = '"+(nodename ?? "").Replace("'", "''")+"'";
            DataTable dt=DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt==null||dt.Rows.Count==0)
            {
                result.ResultCode = -401;
                result.ResultMessage = "未查询到<"+nodename+">对应的节点ID";
                return result;
            }
            result.ResultCode = 200;
            result.ResultMessage = "查询数据成功";
            result.DataList.Add(dt.Rows[0][0].ToString());
            return result;
        }
    }
}
