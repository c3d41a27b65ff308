/*
 * Builds the mobile list of tasks a user has already handled and returns it as a one-table
 * DataSet. GetOwnTaskByFlowid sets filters on a step query, runs it, and projects the result onto
 * a fixed field list. When oper is "no", it asks getShouldDeleteRows which rows to drop, then
 * strips a fixed label from each opinion. getShouldDeleteRows only reads the table and returns
 * rows, and the caller removes them. Failures in GetOwnTaskByFlowid become null;
 * getShouldDeleteRows returns whatever rows it had gathered so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using MelveTec.EgovInterface.DataProvider;

namespace VelroMex.Code.Module
{
    /// <summary>
    /// 我的任务
    /// </summary>
    public class MyFlowTask
    {
        /// <summary>
        /// 移动端-我的任务-已处理
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="flowid">流程ID</param>
        /// <param name="oper">yes 只取该流程的任务，no 排除该流程的任务</param>
        /// <returns></returns>
        public DataSet GetOwnTaskByFlowid(int userID, string flowid, string oper)
        {
            try
            {
                QueryFilterCollection filterCollecion = new QueryFilterCollection();
                // Only "yes" narrows the query to the given flow. "no" and any other value query
                // all flows, and "no" later removes that flow's rows in memory.
                switch (oper)
                {
                    case "yes":
                        filterCollecion.Add(new QueryFilter(QueryFilterEnum.FilterByCaseTagWFlowId, flowid));
                        break;
                    default:
                        break;
                }
                filterCollecion.Add(new QueryFilter(QueryFilterEnum.QueryWithNoChild));
                filterCollecion.Add(new QueryFilter(QueryFilterEnum.FilterByNoDealTs));
                // Caps the query at 1000 rows.
                filterCollecion.Add(new QueryFilter(QueryFilterEnum.QueryWithLimitedNum, "1000"));
                // Super admins get no user filter; every other user is filtered by their own ID.
                if (!MelveTec.Security.MemberQuery.IsSuperAdmin(userID))
                    filterCollecion.Add(new QueryFilter(QueryFilterEnum.UserIDFinishID, userID.ToString()));
                QueryStepData query = new QueryStepData(filterCollecion);
                int totalNum = query.QueryTotalNum();
                var dataset = query.Query();
                FieldCollection queryFieldList = new FieldCollection();
                queryFieldList.Add(FieldEnum.CaseNo);
                queryFieldList.Add(FieldEnum.Name);
                queryFieldList.Add(FieldEnum.TaskType);
                queryFieldList.Add(FieldEnum.TaskRequset);
                queryFieldList.Add(FieldEnum.UserName);
                queryFieldList.Add(FieldEnum.TaskTs);
                queryFieldList.Add(FieldEnum.TaskRemind);
                queryFieldList.Add(FieldEnum.Opinion);
                // getShouldDeleteRows later reads CaseNo, ActiveName and FlowName from this table,
                // so those columns must be present in it.
                FieldStuffing fs = new FieldStuffing(dataset, queryFieldList);
                DataTable dt = fs.Stuff();
                if (dt != null)
                {


                    // Rows are removed from a separate list, because deleting rows inside a
                    // foreach over dt.Rows would throw.
                    if (oper == "no")
                    {
                        List<DataRow> list1 = getShouldDeleteRows(dt, flowid);
                        foreach (DataRow r in list1)
                            dt.Rows.Remove(r);
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        // "\\n" in C# is the two characters backslash and n, not a newline, so
                        // only that literal text followed by the label is removed.
                        dr["Opinion"] = Convert.ToString(dr["Opinion"]).ToString().Replace("\\n承办意见:", "");
                    }
                    DataSet ds = new DataSet();
                    // Tables.Add throws if dt already belongs to another DataSet, and the catch
                    // below would then return null.
                    ds.Tables.Add(dt);
                    return ds;
                }
                return null;
            }
            catch
            {
                // Any failure gives null, the same result as Stuff returning null.
                return null;
            }
        }



        /// <summary>
        /// 获取应当被删除的操作
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private List<DataRow> getShouldDeleteRows(DataTable dt, string flowid)
        {
            // Collects the rows to drop; dt itself is never modified here.
            List<DataRow> dr = new List<DataRow>();
            try
            {
                #region 过滤队员已办任务
                // A 片区管理员查看 row is dropped when the same case also has a 片区管理员上报 row. Example:
                // case A with both rows yields its 查看 row; case B with only 查看 keeps it.
                foreach (DataRow r in dt.Rows)
                {
                    if (r["ActiveName"].ToString() == "片区管理员查看")
                    {
                        DataRow[] rs = dt.Select("CaseNo='" + r["CaseNo"] + "' AND ActiveName='片区管理员上报'");
                        if (rs != null && rs.Length > 0)
                            dr.Add(r);
                    }
                }
                #endregion
                // Without a flow ID, only the rows above are returned and the config checks are
                // skipped.
                if (string.IsNullOrEmpty(flowid)) return dr;
                string currFlowName = MelveTec.EgovInterface.FlowManage.GetFlowNameByFlowID(Convert.ToInt64(flowid));
                // Adds every row of the named flow, which is how oper "no" excludes that flow.
                // Except keeps rows already collected from being added twice.
                dr.AddRange(dt.Select("FlowName='" + currFlowName + "'").Except(dr));

                #region 只显示可办理流程
                // The steps below run only if this file exists and its OnlyShowHandoverFormEvent
                // entry has the value "1"; otherwise the list so far is returned.
                string configPath = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_Mobile\\Conf\\MobileConfig.xml";
                if (!System.IO.File.Exists(configPath)) return dr;

                DataSet ds = new DataSet();
                // Encoding.Default reads the file with the system's default code page.
                using (System.IO.StreamReader dreader = new System.IO.StreamReader(configPath, System.Text.Encoding.Default))
                {
                    ds.ReadXml(dreader);
                }
                // Expects the first table to have key and value columns; a missing column makes
                // Select throw, and the empty catch then returns what was collected.
                DataRow[] onlyShowHandoverMenu = ds.Tables[0].Select("key='OnlyShowHandoverFormEvent'");
                if (!(onlyShowHandoverMenu != null && onlyShowHandoverMenu.Length > 0 && Convert.ToString(onlyShowHandoverMenu[0]["value"]) == "1"))
                    return dr;
                //判断当前是否已经设置了办理表单
                configPath = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_Mobile\\Conf\\HandoverForms.xml";
                ds = new DataSet();
                // Only the schema is read. Each declared table name counts as a configured form
                // named FlowName_ActiveName.
                ds.ReadXmlSchema(configPath);
                List<string> lstTable = new List<string>();
                foreach (DataTable itemTable in ds.Tables)
                    lstTable.Add(itemTable.TableName);

                // Rows of other flows with no matching form are dropped. Example: FlowName "X"
                // with ActiveName "Y" is kept only if the schema declares table "X_Y".
                foreach (DataRow r in dt.Rows)
                {
                    if (Convert.ToString(r["FlowName"]) == currFlowName) continue;
                    if (!lstTable.Contains(r["FlowName"] + "_" + r["ActiveName"]) && !dr.Contains(r)) dr.Add(r);
                }
                #endregion
            }
            catch
            {
            }
            // After an exception, the rows gathered up to that point are still returned and will
            // be removed.
            return dr;
        }
    }
}
