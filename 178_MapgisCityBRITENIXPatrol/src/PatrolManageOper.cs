/*
 * Manages three sets of patrol settings in the database: plan types in PATROL_PLANTYPE,
 * maintenance report types and contents kept as a two-level tree in SYSDATADICTIONARY, and
 * feedback items in PATROL_FBBASEINFO. Each public method builds a SQL string and runs it through
 * the shared Robot.DatabaseHelper.Instance, or through a paging helper. It then either maps the
 * rows into item objects or returns an affected-row count. Most methods report their outcome
 * through out parameters: statusCode "0000" means success, and codes "1001" to "1004" come with a
 * Chinese message. Text is escaped with SqlText, numeric text goes through SqlNumber, and sort
 * columns pass IsColumnName before they are spliced into SQL. Report contents are tied to their
 * type by name: a content row sits under the node named 维修工单上报内容 and keeps its type's name in
 * NODENAME, so renaming or deleting a type also updates or removes those content rows.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Peldavia.MapGISCitySvr.Lawer;

namespace MapgisCity_BRITENIX_Patrol
{
    /// <summary>
    /// Declares no fields, so each call depends only on its arguments, the static helpers at the
    /// end of the class and the shared database helper.
    /// </summary>
    public class PatrolManageOper
    {
                #region 任务类型管理
        /// <summary>
        /// 获取人员任务类型(以多条记录的形式)
        /// </summary>
        /// <param name="planType"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortField"></param>
        /// <param name="direction"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PlanTypeItem> GetPlanListWithPaging(string planType, int pageSize, int pageNum, string sortField, string direction,
                                                         out int totalNum, out string statusCode, out string errMsg)
        {
            // Set first so the out parameter already has a value if the sort-column check below
            // returns early.
            totalNum = 0;
            // A null Exist counts as present, so only rows soft-deleted by DeletePlanType (Exist =
            // 0) are hidden; rows with PID 0 are left out.
            string strSQL = "select * from PATROL_PLANTYPE where (Exist = 1 or Exist is null) and PID <> 0";
            if (!string.IsNullOrWhiteSpace(planType))
            {
                // Non-numeric text becomes NULL, so the filter reads "PID = NULL", which matches
                // no row; the caller gets an empty list rather than an error.
                strSQL += string.Format(" and PID = {0}", SqlNumber(planType));
            }
            // The sort field is later spliced into the paged SQL, so only empty names or names
            // made of letters, digits and underscores pass; any other value returns 1004 before
            // the database is touched.
            if (!IsColumnName(sortField))
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            // Counted on the filtered query before paging is applied, so totalNum is the full
            // number of matches, not the page length. The errMsg set here is overwritten by the
            // query below.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(strSQL, out errMsg);
            // Paging applies only when both numbers are positive and a sort field is given;
            // otherwise every filtered row is returned.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortField))
            {
                // Worked example: pageSize 10 and pageNum 3 give start 21 and end 31; whether end
                // is inclusive is decided inside GetPagedQuerySql2.
                int start = pageSize * (pageNum - 1) + 1;
                int end = pageSize * pageNum + 1;
                // Only the exact lowercase "desc" gives descending order here; "DESC" or any other
                // value sorts ascending.
                strSQL = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSQL, sortField, start, end, direction == "desc");
            }
            DataTable dtRes = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            // A non-empty errMsg counts as failure even if a table came back.
            if (dtRes == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<PlanTypeItem> list = new List<PlanTypeItem>();
            for (int i = 0; i < dtRes.Rows.Count; i++)
            {
                PlanTypeItem item = new PlanTypeItem();
                item.ID = dtRes.Rows[i]["ID"].ToString();
                item.PID = dtRes.Rows[i]["PID"].ToString();

                // PID values 1, 2 and 3 get a big-type label; any other PID leaves PlanBigType
                // unassigned.
                switch (dtRes.Rows[i]["PID"].ToString())
                {
                    case "1":
                        item.PlanBigType = "区域巡检";
                        break;
                    case "2":
                        item.PlanBigType = "路径巡检";
                        break;
                    case "3":
                        item.PlanBigType = "设备巡检";
                        break;
                }
                
                item.PlanSmallType = dtRes.Rows[i]["PlanType"].ToString();
                item.LayerFilter = dtRes.Rows[i]["LayerFilter"].ToString();
                // Copied as text, so a null Exist column arrives as an empty string, since
                // DBNull.ToString gives "".
                item.Exist = dtRes.Rows[i]["Exist"].ToString();

                list.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return list;
        }
        /// <summary>
        /// 根据巡检计划ID更新巡检计划名称
        /// </summary>
        /// <param name="id"></param>
        /// <param name="planName"></param>
        /// <param name="strStatusCode"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public int UpdatePlanNameByID(string id, string planName, out string strStatusCode, out string strErrMsg)
        {
            // Pre-set failure values so both out parameters are assigned on every path.
            strStatusCode = "1001";
            strErrMsg = "";

            // Convert.ToInt32 returns 0 for a null string and throws FormatException for text that
            // is not an integer.
            if (Convert.ToInt32(id) < 1)
            {
                strStatusCode = "1002";
                strErrMsg = "巡检计划ID不存在，请检查数据";
            }

            // Single quotes in the name are doubled by SqlText, so "a'b" is written as the literal
            // 'a''b'.
            string strSQL = string.Format("update PATROL_PLANTYPE set PLANTYPE = '{0}' where ID = {1}", SqlText(planName), id);
            int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQL);
            // Success means exactly one row changed. If no row has this ID, the count is 0 and the
            // caller gets 1001 along with that 0.
            if (result == 1)
            {
                strStatusCode = "0000";
                strErrMsg = "";
                return result;
            }

            strStatusCode = "1001";
            strErrMsg = "巡检计划名称更新失败";
            return result;
        }
        /// <summary>
        /// 根据巡检计划ID删除巡检计划 置 Exist = 0, 客户端看不到
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int DeletePlanType(string id)
        {
            // Ids below 1 return 0 without touching the database; otherwise the return value is
            // the number of rows changed.
            if (Convert.ToInt32(id) < 1)
            {
                return 0;
            }

            // The row is kept, not removed; GetPlanListWithPaging hides it through its Exist
            // filter.
            string strSQL = string.Format("update PATROL_PLANTYPE set Exist = 0 where ID = {0}", id);
            return Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQL);
        }
        /// <summary>
        /// 新增一条巡检计划
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="planName"></param>
        /// <param name="strStatusCode"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public int AddPatrolPlanType(string pid, string planName, out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "1001";
            strErrMsg = "";

            // A parent id below 1 is refused before the insert; the listing labels only parents 1
            // to 3.
            if (Convert.ToInt32(pid) < 1)
            {
                strStatusCode = "1002";
                strErrMsg = "巡检类型选择错误，请检查数据";
                return 0;
            }

            // ID is not supplied, so the database provides it. Exist is 1, so the new row shows in
            // the listing at once.
            string strSQL = string.Format("insert into PATROL_PLANTYPE  (PID, PlanType, Exist) values ({0}, '{1}', 1)", pid, SqlText(planName));
            int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQL);
            if (result == 1)
            {
                strStatusCode = "0000";
                strErrMsg = "";
                return result;
            }

            strStatusCode = "1001";
            strErrMsg = "巡检计划名称新增失败";
            return result;
        }
        #endregion

        #region 维修工单上报管理
        /// <summary>
        /// 获取类型列表
        /// </summary>
        /// <returns></returns>
        public List<MaintenanceReportItem> GetReportTypeList()
        {
            // Returns the children of the node named 维修工单上报类型, ordered by ORDERID. These rows are
            // the report types.
            string strSQL = @"select ID0, NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID from SYSDATADICTIONARY 
                                where PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报类型')
                                order by ORDERID";
            DataTable dtRes = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQL);
            // Returns null on a failed query, so callers can tell failure apart from an empty
            // list.
            if (dtRes == null)
            {
                return null;
            }

            List<MaintenanceReportItem> list = new List<MaintenanceReportItem>();
            for (int i = 0; i < dtRes.Rows.Count; i++)
            {
                MaintenanceReportItem item = new MaintenanceReportItem();
                // Convert.ToInt32 on a DBNull column throws InvalidCastException, so a row with a
                // null numeric column stops the whole listing.
                item.ID0 = Convert.ToInt32(dtRes.Rows[i]["ID0"]);
                item.NODEID = Convert.ToInt32(dtRes.Rows[i]["NODEID"]);
                item.NODENAME = dtRes.Rows[i]["NODENAME"].ToString();
                item.NODEVALUE = dtRes.Rows[i]["NODEVALUE"].ToString();
                item.PARENTID = Convert.ToInt32(dtRes.Rows[i]["PARENTID"]);
                item.ORDERID = Convert.ToInt32(dtRes.Rows[i]["ORDERID"]);
                // Type rows are written with the same text in NODENAME and NODEVALUE, and content
                // rows whose value equals the name are refused. So this flag is 1 for types and 0
                // for contents.
                item.IsType = (item.NODENAME == item.NODEVALUE) ? 1 : 0;
                list.Add(item);
            }

            return list; 
        }
        /// <summary>
        /// 获取主体列表
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public List<MaintenanceReportItem> GetReportMainList(string nodeName)
        {
            // The template's {0} placeholder is filled below with the name of the parent node to
            // search under.
            string strSQL = @"select ID0, NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID from SYSDATADICTIONARY 
                              where PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = '{0}')";
            string strType = "";
            // "全部" returns every type, each followed by its contents. Any other value is taken as
            // one type name, and only that type's contents are returned.
            if(nodeName=="全部" ){
                strType = "维修工单上报类型";
                strSQL = string.Format(strSQL + " order by ORDERID", strType);
            }
            else{
                strType = "维修工单上报内容";
                // Example: nodeName "X" selects children of the content node whose NODENAME is
                // 'X', i.e. the contents filed under type X.
                strSQL = string.Format(strSQL + " and NODENAME = '{1}' order by ORDERID", strType, SqlText(nodeName));
            }

            DataTable dtRes = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQL);
            if (dtRes == null)
            {
                return null;
            }

            List<MaintenanceReportItem> list = new List<MaintenanceReportItem>();
            for (int i = 0; i < dtRes.Rows.Count; i++)
            {
                MaintenanceReportItem item = new MaintenanceReportItem();
                item.ID0 = Convert.ToInt32(dtRes.Rows[i]["ID0"]);
                item.NODEID = Convert.ToInt32(dtRes.Rows[i]["NODEID"]);
                item.NODENAME = dtRes.Rows[i]["NODENAME"].ToString();
                item.NODEVALUE = dtRes.Rows[i]["NODEVALUE"].ToString();
                item.PARENTID = Convert.ToInt32(dtRes.Rows[i]["PARENTID"]);
                item.ORDERID = Convert.ToInt32(dtRes.Rows[i]["ORDERID"]);
                item.IsType = (item.NODENAME == item.NODEVALUE) ? 1 : 0;
                list.Add(item);
                /* 如果全部类型，按类型添加到类型下的内容中去 */
                if (nodeName == "全部")
                {
                    string strSQLSub = string.Format(@"select ID0, NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID 
                                                         from SYSDATADICTIONARY where PARENTID = (select NODEID from SYSDATADICTIONARY
                                                         where NODENAME = '维修工单上报内容') and NODENAME = '{0}'
                                                         order by ORDERID", SqlText(item.NODENAME));
                    DataTable dtResSub = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQLSub);
                    if (dtResSub == null)
                    {
                        // If any per-type query fails, the rows already collected are dropped and
                        // null is returned.
                        return null;
                    }

                    for (int j = 0; j < dtResSub.Rows.Count; j++)
                    {
                        MaintenanceReportItem itemSub = new MaintenanceReportItem();
                        itemSub.ID0 = Convert.ToInt32(dtResSub.Rows[j]["ID0"]);
                        itemSub.NODEID = Convert.ToInt32(dtResSub.Rows[j]["NODEID"]);
                        itemSub.NODENAME = dtResSub.Rows[j]["NODENAME"].ToString();
                        itemSub.NODEVALUE = dtResSub.Rows[j]["NODEVALUE"].ToString();
                        itemSub.PARENTID = Convert.ToInt32(dtResSub.Rows[j]["PARENTID"]);
                        itemSub.ORDERID = Convert.ToInt32(dtResSub.Rows[j]["ORDERID"]);
                        item.IsType = (item.NODENAME == item.NODEVALUE) ? 1 : 0;
                        list.Add(itemSub);
                    }
                }
            }

            return list;
        }
        /// <summary>
        /// judgeField selects the action: "addReportType" adds a type named nodeName, and
        /// "addReportContent" adds content nodeValue under type nodeName. The status is "0000" only
        /// when the insert changes exactly one row.
        /// </summary>
        public int AddReportItem(string judgeField, string nodeName, string nodeValue, out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "1001";
            strErrMsg = "";
            string strSQL = "";
            string strMaxSQL = "";
            int orderID = 0;
            // New ID0 and NODEID values are the table-wide maximum plus one. Both are read before
            // any duplicate check runs.
            int maxID0 = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar("select max(ID0) from SYSDATADICTIONARY"));
            int maxNodeID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar("select max(NODEID) from SYSDATADICTIONARY"));
            // Both branches below replace this starting value with the NODEID of their parent
            // node.
            int maxParentID = 205;
         
            // The duplicate check compares the exact name against every existing type; a match
            // returns 1001 without inserting.
            if (judgeField == "addReportType")
            {
                string strSQLcheck = @"select NODENAME from SYSDATADICTIONARY where PARENTID = 
                                    (select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报类型')";
                DataTable dtResCheck = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQLcheck);
                for (int i = 0; i < dtResCheck.Rows.Count; i++)
                {
                    if (dtResCheck.Rows[i]["NODENAME"].ToString() == nodeName)
                    {
                        strStatusCode = "1001";
                        strErrMsg = "已存在当前类型，请重新添加！";
                        return 0;
                    }
                }
                strMaxSQL = string.Format(@"select max(ORDERID) from SYSDATADICTIONARY where PARENTID = 
                                               (select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报类型')");
                // If no type exists yet, max(ORDERID) is NULL and the conversion throws, so the
                // new type gets ORDERID 1. Otherwise, for example, an existing maximum of 4 gives
                // 5.
                try
                {
                    orderID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar(strMaxSQL)) + 1;
                }
                catch (Exception)
                {
                    orderID = 1;
                }
                maxParentID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar("select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报类型'"));
                // The name is written into both NODENAME and NODEVALUE; that equality is what
                // marks the row as a type in the listings.
                strSQL = string.Format("insert into SYSDATADICTIONARY(ID0, NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID)" +
                                          "values({0}, {1}, '{2}', '{3}', {4}, {5})", 
                                          maxID0 + 1, maxNodeID + 1, SqlText(nodeName), SqlText(nodeName), maxParentID, orderID);
            }
            else if (judgeField == "addReportContent")
            {
                // A content named the same as its type would look like a type under the IsType
                // rule, so it is refused with 1002.
                if (nodeValue == nodeName)
                {
                    strStatusCode = "1002";
                    strErrMsg = "内容名称不能与类型名称相同，请重新添加！";
                    return 0;
                }
                // Duplicates are checked only within the same type, so the same content name may
                // exist under different types.
                string strSQLcheck = string.Format(@"select NODEVALUE from SYSDATADICTIONARY where PARENTID = 
                                         ( select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报内容' )
                                           and NODENAME = '{0}'", SqlText(nodeName));
                DataTable dtResCheck = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQLcheck);
                for (int i = 0; i < dtResCheck.Rows.Count; i++)
                {
                    if (dtResCheck.Rows[i]["NODEVALUE"].ToString() == nodeValue)
                    {
                        strStatusCode = "1003";
                        strErrMsg = "上报内容名称重复，请重新添加！";
                        return 0;
                    }
                }
                // The count comes first. When the type has no contents, orderID stays 0 and the
                // first content gets ORDERID 0. Example: contents with ORDERID 0, 1 and 2 give a
                // count of 3, then max 2, so the new one gets 3.
                strMaxSQL = string.Format(@"select count(*) from SYSDATADICTIONARY where PARENTID = 
                                               (select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报内容')
                                                and NODENAME = '{0}'", SqlText(nodeName));
                orderID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar(strMaxSQL));
                if (orderID != 0)
                {
                    strMaxSQL = string.Format(@"select max(ORDERID) from SYSDATADICTIONARY where PARENTID = 
                                               (select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报内容')
                                                and NODENAME = '{0}'", SqlText(nodeName));
                    orderID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar(strMaxSQL)) + 1;
                }
                // The parent is the node named 维修工单上报内容; the type link is carried only by the name
                // in NODENAME.
                maxParentID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar("select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报内容'"));
                strSQL = string.Format("insert into SYSDATADICTIONARY(ID0, NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID)" +
                                          "values({0}, {1}, '{2}', '{3}', {4}, {5})",
                                          maxID0 + 1, maxNodeID + 1, SqlText(nodeName), SqlText(nodeValue), maxParentID, orderID);
            }
            int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQL);
            if (result == 1)
            {
                strStatusCode = "0000";
                strErrMsg = "";
                return result;
            }
            // Any insert that does not change exactly one row gives 1001, with a message chosen by
            // judgeField.
            strStatusCode = "1001";
            if (judgeField == "addReportType")
            {
                strErrMsg = "维修工单上报类型新增失败";
                return result;
            }
            else if (judgeField == "addReportContent")
            {
                strErrMsg = "维修工单上报内容新增失败";
            }
            return result;
        }
        /// <summary>
        /// 删除维修工单上报类型或内容
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int DeleteReportItem(string id, string judgeField)
        {
            // Convert.ToInt32 throws FormatException for non-numeric ids; ids below 1 return 0
            // with nothing deleted.
            int myID0 = Convert.ToInt32(id);
            if (myID0 < 1)
            {
                return 0;
            }
            string strSQL = string.Format("delete from SYSDATADICTIONARY where ID0 = {0}", myID0);
            // Deleting a type first removes the content rows filed under its name, then the type
            // row itself. The name must be read while the row still exists, which is why this step
            // comes first.
            if (judgeField == "deleteTypeItem")
            {
                string strParent = string.Format("select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报内容'");
                int maxParentID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar(strParent));
                string strName = string.Format("select NODENAME from SYSDATADICTIONARY where ID0 = {0}", myID0);
                // Reads the first row of the result, so an ID0 with no matching row throws when
                // indexing Rows[0].
                string NameStr = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteDataTable(strName).Rows[0]["NODENAME"]);

                string strSQLsub = string.Format("delete from SYSDATADICTIONARY where PARENTID = {0} and NODENAME = '{1}'", maxParentID, SqlText(NameStr));
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQLsub);
            }
            // The count returned covers only the row with this ID0, not the content rows removed
            // above.
            return Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQL);
        }
        /// <summary>
        /// 维修工单上报类型或内容修改
        /// </summary>
        /// <param name="id"></param>
        /// <param name="nodeName"></param>
        /// <param name="nodeValue"></param>
        /// <param name="judgeField"></param>
        /// <returns></returns>
        public int EditReportItem(string id, string nodeName, string nodeValue, string judgeField, out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "1001";
            strErrMsg = "";

            // Convert.ToInt32 throws FormatException for non-numeric ids.
            int myID0 = Convert.ToInt32(id);
            if (myID0 < 1)
            {
                strStatusCode = "1002";
                strErrMsg = "维修工单上报ID不存在，请检查数据";
            }
            // The placeholders are filled by whichever branch runs below: new name, new value,
            // then ID0.
            string strSQL = "update SYSDATADICTIONARY set NODENAME = '{0}', NODEVALUE = '{1}' where ID0 = {2}";
            // The new type name is checked against every type name, including the row's own
            // current name. Submitting the unchanged name is therefore refused with 1001.
            if (judgeField == "editTypeItem")
            {
                string strSQLcheck = @"select NODENAME from SYSDATADICTIONARY where PARENTID = 
                                    (select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报类型')";
                DataTable dtResCheck = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQLcheck);
                for (int i = 0; i < dtResCheck.Rows.Count; i++)
                {
                    if (dtResCheck.Rows[i]["NODENAME"].ToString() == nodeName)
                    {
                        strStatusCode = "1001";
                        strErrMsg = "修改后的类型名称不能重复，请重新修改！";
                        return 0;
                    }
                }
                string strParent = string.Format("select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报内容'");
                int maxParentID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar(strParent));
                string strName = string.Format("select NODENAME from SYSDATADICTIONARY where ID0 = {0}", myID0);
                // The old name is read before any update, since it is needed to find the content
                // rows filed under it.
                string NameStr = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteDataTable(strName).Rows[0]["NODENAME"]);

                // Content rows are moved from the old type name to the new one before the type row
                // changes, so the name link between them is kept.
                string strSQLsub = string.Format(@"update SYSDATADICTIONARY set NODENAME = '{0}' 
                                                          where PARENTID = {1} and NODENAME = '{2}'", SqlText(nodeName), maxParentID, SqlText(NameStr));
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQLsub);
                // The new name goes into both columns, so the row still counts as a type.
                strSQL = string.Format(strSQL, SqlText(nodeName), SqlText(nodeName), myID0);
            }
            else if (judgeField == "editContentItem")
            {
                // nodeName is the type name and nodeValue the new content name; equal values are
                // refused for the same reason as when adding.
                if (nodeValue == nodeName)
                {
                    strStatusCode = "1002";
                    strErrMsg = "内容名称不能与类型名称相同，请重新修改！";
                    return 0;
                }
                string strSQLcheck = string.Format(@"select NODEVALUE from SYSDATADICTIONARY where PARENTID = 
                                         ( select NODEID from SYSDATADICTIONARY where NODENAME = '维修工单上报内容' )
                                           and NODENAME = '{0}'", SqlText(nodeName));
                DataTable dtResCheck = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQLcheck);
                for (int i = 0; i < dtResCheck.Rows.Count; i++)
                {
                    if (dtResCheck.Rows[i]["NODEVALUE"].ToString() == nodeValue)
                    {
                        strStatusCode = "1003";
                        strErrMsg = "修改后的上报内容名称重复，请重新修改！";
                        return 0;
                    }
                }
                // NODENAME is also rewritten, so passing another type's name here moves the
                // content under that type.
                strSQL = string.Format(strSQL, SqlText(nodeName), SqlText(nodeValue), myID0);
            }
            // As with adding, success means exactly one row changed; otherwise 1001 with a message
            // chosen by judgeField.
            int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQL);
            if (result == 1)
            {
                strStatusCode = "0000";
                strErrMsg = "";
                return result;
            }
            strStatusCode = "1001";
            if (judgeField == "editTypeItem")
            {
                strErrMsg = "修改类型名称失败";
                return result;
            }
            else if (judgeField == "editContentItem")
            {
                strErrMsg = "修改内容名称失败";
            }
            return result;
        }
        /// <summary>
        /// 排序维修工单上报类型或内容
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public int SortReportItem(string content, out string statusCode, out string errMsg)
        {
            // An empty or blank list returns 1001 before any SQL is built.
            if (string.IsNullOrWhiteSpace(content))
            {
                statusCode = "1001";
                errMsg = "该维修工单上报类型或内容中不存在排序数据，请重新检查数据！";
                return 0;
            }
            // Expected format: comma-separated "ID0-ORDERID" pairs. For example, "12-1,15-2" gives
            // ORDERID 1 to ID0 12 and ORDERID 2 to ID0 15.
            string[] arrSplit = content.Split(',');
            string strSQL = "";
            foreach (var item in arrSplit)
            {
                
                // Each pair adds one update ending in ';', and all of them go to the database in
                // one ExecuteNonQuery call. A pair with no '-' throws IndexOutOfRangeException at
                // index 1, and a non-integer part becomes NULL.
                strSQL += string.Format("update SYSDATADICTIONARY set ORDERID = {0} where ID0 = {1};", SqlNumber(item.Split('-')[1]), SqlNumber(item.Split('-')[0]));
            }
            int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQL, out errMsg);
            // Failure is judged by errMsg, not by the count; the count returned is whatever the
            // helper reports for the whole batch.
            if (errMsg != "")
            {
                statusCode = "1002";
                errMsg = "对维修工单上报类型或内容表中排序失败，排序数据存在问题！";
                return 0;
            }
            statusCode = "0000";
            errMsg = "";
            return result;
        }
        #endregion

        #region 反馈项设置管理
        /// <summary>
        /// 反馈项设置管理
        /// </summary>
        /// <param name="planTypeID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortField"></param>
        /// <param name="direction"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FeedbackSetItem> GetFeedbackInfoListWithPaging(string planTypeID, int pageSize, int pageNum, string sortField, string direction,
                                                         out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            // "1=1" lets the optional filter be appended with "and" in every case.
            string strSQL = "select * from PATROL_FBBASEINFO where 1=1";
            if (!string.IsNullOrWhiteSpace(planTypeID))
            {
                // As in the plan-type listing, a non-numeric id becomes "= NULL" and matches
                // nothing.
                strSQL += string.Format(" and PlanTypeID = {0}", SqlNumber(planTypeID));
            }
            if (!IsColumnName(sortField))
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            if (!string.IsNullOrWhiteSpace(direction))
            {
                // Normalised case-insensitively after trimming: " DESC " becomes "desc" and any
                // other non-blank text becomes "asc". A blank direction is passed on unchanged.
                direction = string.Equals(direction.Trim(), "desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc";
            }
            // Here one helper call does both paging and counting and fills totalNum, unlike the
            // plan-type listing, which counts and pages in separate calls.
            DataTable dtRes = CityServer.Lawer.DBTool.GetPagedDatatable(strSQL, pageNum, pageSize, sortField, direction, out totalNum, out errMsg);
            if (dtRes == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<FeedbackSetItem> list = new List<FeedbackSetItem>();
            for (int i = 0; i < dtRes.Rows.Count; i++)
            {
                FeedbackSetItem item = new FeedbackSetItem();
                item.ID = dtRes.Rows[i]["ID"].ToString();
                item.PlanTypeID = dtRes.Rows[i]["PlanTypeID"].ToString();
                item.FB_Desc = dtRes.Rows[i]["FB_Desc"].ToString();
                item.FB_Type = dtRes.Rows[i]["FB_Type"].ToString();
                item.IsTrigger = dtRes.Rows[i]["IsTrigger"].ToString();
                item.Trig_Condition = dtRes.Rows[i]["Trig_Condition"].ToString();
                item.FB_Group = dtRes.Rows[i]["FB_Group"].ToString();
                item.Must = dtRes.Rows[i]["Must"].ToString();
                list.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return list;
        }
        /// <summary>
        /// Returns the distinct non-empty group names of one plan type's feedback items, collapsed
        /// by GROUP BY. The list is empty when the type has no groups.
        /// </summary>
        public List<string> GetGroupInfoList(string planTypeID, out string statusCode, out string errMsg)
        {
            // Convert.ToInt32 throws FormatException on non-numeric ids; ids below 1 return null
            // with status 1001.
            if (Convert.ToInt32(planTypeID) < 1)
            {
                statusCode = "1001";
                errMsg = "该巡检计划不存在，请检查数据";
                return null;
            }
            string strSQL = string.Format("select FB_GROUP from PATROL_FBBASEINFO where PLANTYPEID = {0} and fb_group <> '' " +
                                             "group by fb_group", planTypeID);
            DataTable dtRes = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSQL, out errMsg);
            List<string> list = new List<string>();
            if (dtRes.Rows.Count > 0)
            {
                foreach (DataRow dr in dtRes.Rows)
                {
                    list.Add(dr["FB_GROUP"].ToString());
                }
            }
            statusCode = "0000";
            errMsg = "";
            return list; 
        }
        /// <summary>
        /// Deletes every feedback item in the named group of one plan type and returns the number
        /// of rows removed.
        /// </summary>
        public int DeleteItemsInGroup(string planTypeID, string groupName, out string statusCode, out string errMsg)
        {
            if (Convert.ToInt32(planTypeID) < 1)
            {
                statusCode = "1001";
                errMsg = "该巡检计划不存在，请检查数据";
                return 0;
            }
            // Only the group name is escaped with SqlText; planTypeID has already passed the
            // integer conversion above.
            string strSQL = string.Format(@"delete from PATROL_FBBASEINFO where PLANTYPEID = {0} and FB_GROUP = '{1}'", planTypeID, SqlText(groupName));
            int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQL, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1002";
                errMsg = "删除失败，数据存在问题";
                return 0;
            }
            statusCode = "0000";
            errMsg = "";
            return result;

        }
        /// <summary>
        /// Deletes one feedback item by ID; ids below 1 return 0 with status 1001.
        /// </summary>
        public int DeleteFeedbackItem(string itemID, out string statusCode, out string errMsg)
        {
            if (Convert.ToInt32(itemID) < 1)
            {
                statusCode = "1001";
                errMsg = "该巡检计划不存在，请检查数据";
                return 0;
            }

            string strSQL = string.Format("delete from PATROL_FBBASEINFO where ID = {0}", itemID);
            int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQL, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1002";
                errMsg = "删除失败，数据存在问题";
                return 0;
            }
            statusCode = "0000";
            errMsg = "";
            return result;
        }
        /// <summary>
        /// Inserts one feedback item and returns the helper's affected-row count; failure is judged
        /// by errMsg.
        /// </summary>
        public int AddFeedbackItem(FeedbackSetItem item, out string statusCode, out string errMsg)
        {
            if (Convert.ToInt32(item.PlanTypeID) < 1)
            {
                statusCode = "1001";
                errMsg = "该巡检计划不存在，请检查数据";
                return 0;
            }
            // EVENT_DESC is stored empty and ORDERID as 999, so new items sort after items given
            // smaller positions until SortFeedbackItem runs. IsTrigger and Must pass through
            // SqlNumber, so non-integer text is stored as NULL.
            string strSQL = string.Format(@"insert into PATROL_FBBASEINFO (PLANTYPEID, FB_DESC, FB_TYPE, ISTRIGGER, TRIG_CONDITION, EVENT_DESC, FB_GROUP, MUST, ORDERID) 
                                    values ({0}, '{1}', '{2}', {3}, '{4}', '', '{5}', {6}, 999)", item.PlanTypeID, SqlText(item.FB_Desc), SqlText(item.FB_Type),
                                    SqlNumber(item.IsTrigger), SqlText(item.Trig_Condition), SqlText(item.FB_Group), SqlNumber(item.Must));
            int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQL, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1002";
                errMsg = "添加反馈项失败，数据存在问题";
                return 0;
            }
            statusCode = "0000";
            errMsg = "";
            return result;
        }
        /// <summary>
        /// Same "ID-ORDERID" list format and single batched call as SortReportItem, applied to
        /// PATROL_FBBASEINFO by ID.
        /// </summary>
        public int SortFeedbackItem(string content, out string statusCode, out string errMsg)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                statusCode = "1001";
                errMsg = "该巡检计划不存在反馈项，请检查数据";
                return 0;
            }
            string[] arrSplit = content.Split(',');
            string strSQL = "";
            foreach (var item in arrSplit)
            {
                strSQL += string.Format("update PATROL_FBBASEINFO set ORDERID = {0} where ID = {1};", SqlNumber(item.Split('-')[1]), SqlNumber(item.Split('-')[0]));
            }
            int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(strSQL, out errMsg);
            if (errMsg != "")
            {
                statusCode = "1002";
                errMsg = "反馈项排序失败，数据存在问题";
                return 0;
            }
            statusCode = "0000";
            errMsg = "";
            return result;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Null becomes an empty string, so a missing value is stored as ''. Doubling quotes
            // keeps a value from ending the SQL literal early: "it's" becomes "it''s".
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 将数字文本转换为SQL中的整数，无效时为NULL
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            // Uses int.TryParse with its defaults, so " 42 " gives "42" while "4.5", "" or null
            // give the SQL keyword NULL.
            return int.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        /// <summary>
        /// 排序字段为空或仅由字母、数字、下划线组成的列名
        /// </summary>
        private static bool IsColumnName(string value)
        {
            // Empty or blank counts as valid, which lets callers go on without sorting or paging
            // by a column.
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }
            foreach (char c in value)
            {
                // char.IsLetterOrDigit also accepts non-Latin letters such as Chinese characters.
                // A space fails, so "ID desc" is rejected.
                if (!char.IsLetterOrDigit(c) && c != '_')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
