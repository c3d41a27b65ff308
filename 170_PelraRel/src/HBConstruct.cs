/*
 * Supports the construction stage of household meter installation (户表报装) work orders.
 * FetchBHConstructList finds the workflow activities from the 施工 node through the 竣工验收 node. It
 * lists the open cases at those activities that match a person and a business, and adds how many
 * report rows each work order has. The remaining methods read the latest progress percentage and
 * paged process or supervision reports, with the table chosen by the project type. Both paged
 * readers follow one order: build the filters, count the rows, check the sort columns through
 * IsColumnList, then wrap the query for paging.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PelraRel
{
    /// <summary>
    /// 户表报装工程
    /// </summary>
    public class HBConstruct
    {
        /// <summary>
        /// 自定义获取工程施工管理列表
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="constructMan">施工人姓名</param>
        /// <param name="bizName">要查的施工业务</param>
        public static Results<ConstructEvent> FetchBHConstructList(string flowName, string constructMan,
            string bizName,string keyWord)
        {
            // The same result object is returned on success and failure. Every check below throws,
            // and the catch turns the exception into status 0001 with the exception message.
            Results<ConstructEvent> result = new Results<ConstructEvent>();

            try
            {
                string errMsg = "";

                #region 获取活动ID
                if (string.IsNullOrWhiteSpace(flowName))
                {
                    throw new Exception("流程不能为空");
                }
                if (string.IsNullOrWhiteSpace(constructMan))
                {
                    throw new Exception("施工人员不能为空");
                }
                if (string.IsNullOrWhiteSpace(bizName))
                {
                    throw new Exception("施工业务不能为空");
                }

                // Single quotes are doubled before the values are placed inside quoted literals in
                // the SQL text.
                string safeFlowName = flowName.Replace("'", "''");
                string safeConstructMan = constructMan.Replace("'", "''");
                string safeKeyWord = keyWord?.Replace("'", "''");

                string sql = @"SELECT [流程ID] FROM  [FLOWCTRLTBL]
                             WHERE [流程名称]='{0}' AND [流程状态]=1";
                sql = string.Format(sql, safeFlowName);
                int intFlowID = DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
                sql = @"select [活动ID] from [FLOWNODE] where [流程ID] ={0}
                         and [序号]>=({1}) and [序号]<=({2})";
                // Two subqueries give the 序号 of the 施工 and 竣工验收 nodes, and every activity between
                // them counts, ends included. For example, 序号 5 and 8 select the activities with
                // 序号 5, 6, 7 and 8.
                sql = string.Format(sql, intFlowID, @"select [序号] from [FLOWNODE] where [流程ID] =" + intFlowID + @" and [节点名称]=" + @"'施工'", @"select [序号] from [FLOWNODE] where [流程ID] =" + intFlowID + @" and [节点名称]='竣工验收'");
                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt == null)
                {
                    throw new Exception(errMsg);
                }
                // The activity IDs are joined with commas into the IN list of the main query.
                List<int> lstActID = new List<int>();
                foreach (DataRow dr in dt.Rows)
                {
                    lstActID.Add(DBTool.ToInt(dr["活动ID"]));
                }
                #endregion

                string sqlFB = "";

                #region 获取表格数据
                // DISTINCT collapses repeated rows that the join returns for the same application.
                sql = @"SELECT DISTINCT
                              HBAPPLY.设计图编号,HBAPPLY.工单编号,HBAPPLY.[事件编号],HBAPPLY.[工程地址], HBAPPLY.[工程名称],HBAPPLY.[业务性质],HBAPPLY.[申报业务类型],HBAPPLY.[申报人姓名]
                              FROM FLOWDOINGCASE
                              LEFT JOIN [户表报装申请] AS HBAPPLY 
                              ON FLOWDOINGCASE.案件编号=HBAPPLY.工单编号
                              WHERE 活动ID in ({0})";
                sql = string.Format(sql, string.Join(",", lstActID));
                string strWhere = "";
                // bizName chooses both the person filter and the report table that is counted.
                // Only three values are accepted, and any other leaves strWhere empty and throws
                // below.
                if (bizName == "户表报装施工监管")
                {
                    // The person name is matched as a substring of the 工程用水科监理人 column.
                    strWhere = string.Format(" AND HBAPPLY.工程用水科监理人 LIKE '%{0}%'", safeConstructMan);

                    sqlFB = "select [工单编号], count(*) as count from [户表报装施工监管表] group by [工单编号]";
                }
                if (bizName == "户表报装施工进度" || bizName == "户表报装施工过程")
                {
                    // The same name, used twice through {0}, may appear in either 施工人员 or 施工负责人.
                    strWhere = string.Format(" AND ((HBAPPLY.施工人员 LIKE '%{0}%') or (HBAPPLY.施工负责人 LIKE '%{0}%'))", safeConstructMan);
                    if (bizName == "户表报装施工进度")
                    {
                        sqlFB = "select [工单编号], count(*) as count from [户表报装施工进度表] group by [工单编号]";
                    }
                    else
                    {
                        sqlFB = "select [工单编号], count(*) as count from [户表报装施工过程表] group by [工单编号]";
                    }
                }
                if (string.IsNullOrWhiteSpace(strWhere))
                {
                    throw new Exception("施工业务不正确");
                }
                sql += strWhere;

                // The keyword is matched as a substring of any of five columns: drawing number,
                // work order, project name, applicant and address.
                if(!string.IsNullOrWhiteSpace(keyWord))
                {
                    sql += string.Format(" AND (HBAPPLY.设计图编号 like '%{0}%' OR HBAPPLY.工单编号 like '%{0}%' OR HBAPPLY.工程名称 like '%{0}%' OR HBAPPLY.申报人姓名 like '%{0}%' OR HBAPPLY.工程地址 like '%{0}%')", safeKeyWord);
                }
                DataTable dtConstruct = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    throw new Exception(errMsg);
                }
                // sqlFB counts the rows of the whole report table for each 工单编号, and the counts
                // are matched to the cases in memory below.
                DataTable dtFB = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlFB, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    throw new Exception(errMsg);
                }
                List<ConstructEvent> lstEvent = new List<ConstructEvent>();
                foreach (DataRow dr in dtConstruct.Rows)
                {
                    ConstructEvent ce = new ConstructEvent();
                    ce.caseno = DBTool.ToString(dr["工单编号"]);
                    // The count stays "0" unless exactly one group matches. Because the counts are
                    // grouped by 工单编号, each work order has at most one group.
                    DataRow[] fBrows = dtFB.Select(string.Format(" [工单编号]='{0}'", ce.caseno));
                    ce.fbCount = "0";
                    if (fBrows != null && fBrows.Length == 1)
                    {
                        ce.fbCount = DBTool.ToString(fBrows[0]["count"]);
                    }
                    ce.pojAdds = DBTool.ToString(dr["工程地址"]);
                    ce.pojName = DBTool.ToString(dr["工程名称"]);
                    ce.eventCode = DBTool.ToString(dr["事件编号"]);
                    ce.applyBizType = DBTool.ToString(dr["申报业务类型"]);
                    ce.bizType = DBTool.ToString(dr["业务性质"]);
                    ce.applyMan = DBTool.ToString(dr["申报人姓名"]);
                    ce.designNo = DBTool.ToString(dr["设计图编号"]);
                    lstEvent.Add(ce);
                }
                #endregion

                // getMe carries the list, and say carries the status for the caller.
                result.getMe = lstEvent;
                result.say.statusCode = "0000";
                result.say.errMsg = "";
            }
            catch (Exception ex)
            {
                result.say.errMsg = ex.Message;
                result.say.statusCode = "0001";
                return result;
            }
            return result;
        }


        public static string GetProjectProgress(string type, string caseNo, out string statusCode, out string errMsg)
        {
            // Returns the 施工进度百分比 of the newest report (by 上报时间) for one work order. The table
            // comes from type, and only 户表工程 and 管道工程 are mapped.
            statusCode = "0000";
            errMsg = "";
            string sql = "select top 1 施工进度百分比 from {0} where 工单编号 = '{1}' order by 上报时间 desc";
            string tableName = "";
            if (type == "户表工程") tableName = "户表报装施工进度表";
            else if (type == "管道工程") tableName = "管道工程施工进度表";
            sql = string.Format(sql, tableName, caseNo?.Replace("'", "''"));
            string percent = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
            // On a database error the status becomes 1001, the message gets the EX1001 prefix and
            // an empty string is returned.
            if (errMsg != "")
            {
                statusCode = "1001";
                errMsg = "EX1001" + errMsg;
                return "";
            }
            return percent;
        }

        /// <summary>
        /// 获取施工过程列表
        /// </summary>
        public List<ConstructProcess> GetPrjProcessWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string caseNo, string type, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Reads construction process reports for one project type, optionally filtered by work
            // order and date range and optionally paged. totalNum is set before paging, so it is
            // the full count after filtering.
            statusCode = "0000";
            errMsg = "";
            List<ConstructProcess> lst = new List<ConstructProcess>();
            // The where 1=1 clause lets each optional filter be added with a plain " and".
            string sql = "select * from {0} where 1=1 ";
            string tableName = "";
            if (type == "户表工程") tableName = "户表报装施工过程表";
            else if (type == "管道工程") tableName = "管道工程施工过程表";
            sql = string.Format(sql, tableName);
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号 = '{0}'", caseNo.Replace("'", "''"));
            }
            // The date filter applies only when both bounds are given. If a date does not parse,
            // TryParse sets it to DateTime.MinValue.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime df = DateTime.Now;  DateTime.TryParse(dateFrom, out df);
                // One day is added to dateTo and used as an exclusive bound, so a dateTo of day D
                // keeps every report made on D.
                DateTime dt = DateTime.Now; DateTime.TryParse(dateTo, out dt); dt = dt.AddDays(1);
                // The bounds are written with the current culture's DateTime.ToString() as quoted
                // strings inside the SQL text.
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", df.ToString(), dt.ToString());
            }

            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);


            // Paging happens only when pageSize and pageIndex are positive and sortFields is
            // given; otherwise every matching row is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Sort columns are checked against the table's real columns before they go into
                // the paged SQL.
                if (!IsColumnList(tableName, sortFields))
                {
                    statusCode = "1004";
                    errMsg = "EX1004：获取工程施工过程失败，可能需要更新数据库，请联系DBA";
                    return null;
                }
                // For example, pageSize 10 and pageIndex 3 give bIndex 21 and eIndex 31.
                int bIndex = (pageSize) * (pageIndex - 1) + 1;
                int eIndex = (pageSize) * (pageIndex) + 1;
                // Only direction "desc" sorts descending; any other value, null included, does
                // not.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, bIndex, eIndex, direction == "desc");
            }


            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any read failure gives status 1004 and a null list rather than an empty one.
            if (dt1 == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取工程施工过程失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt1.Rows)
            {
                ConstructProcess cp = new ConstructProcess();
                 
                cp.ConstructState = DBTool.ToString(dr["施工状态"]);
                cp.Reporter = DBTool.ToString(dr["上报人名称"]);
                cp.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                cp.Photo = DBTool.ToString(dr["上报图片"]);
                cp.XY = DBTool.ToString(dr["上报坐标"]);

                lst.Add(cp);
            }
            return lst;

        }

        public List<ConstructSupervision> GetPrjSupervisionWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string caseNo, string type, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Works the same way as the process reader but reads the supervision tables and maps
            // 监管类型 instead of 施工状态. Its error text is the same.
            statusCode = "0000";
            errMsg = "";
            List<ConstructSupervision> lst = new List<ConstructSupervision>();
            string sql = "select * from {0} where 1=1 ";
            string tableName = "";
            if (type == "户表工程") tableName = "户表报装施工监管表";
            else if (type == "管道工程") tableName = "管道工程施工监管表";
            sql = string.Format(sql, tableName);
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and 工单编号 = '{0}'", caseNo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime df = DateTime.Now; DateTime.TryParse(dateFrom, out df);
                DateTime dt = DateTime.Now; DateTime.TryParse(dateTo, out dt); dt = dt.AddDays(1);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", df.ToString(), dt.ToString());
            }

            // The count runs on the filtered query before the paging wrapper is added.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);


            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsColumnList(tableName, sortFields))
                {
                    statusCode = "1004";
                    errMsg = "EX1004：获取工程施工过程失败，可能需要更新数据库，请联系DBA";
                    return null;
                }
                int bIndex = (pageSize) * (pageIndex - 1) + 1;
                int eIndex = (pageSize) * (pageIndex) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, bIndex, eIndex, direction == "desc");
            }


            // As in the process reader, a failure returns null with status 1004.
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt1 == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取工程施工过程失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt1.Rows)
            {
                ConstructSupervision cp = new ConstructSupervision();

                cp.Type = DBTool.ToString(dr["监管类型"]);
                cp.Reporter = DBTool.ToString(dr["上报人名称"]);
                cp.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                cp.Photo = DBTool.ToString(dr["上报图片"]);
                cp.XY = DBTool.ToString(dr["上报坐标"]);

                lst.Add(cp);
            }
            return lst;

        }

        private static bool IsColumnList(string tableName, string fields)
        {
            // The query uses where 1=0, so it returns no rows but still gives the table's column
            // list.
            string err = "";
            DataTable schema = DatabaseHelper.Instance.ExecuteDataTable("select * from " + tableName + " where 1=0", out err);
            if (schema == null || err != "") return false;
            // sortFields is split on commas, and each part loses spaces and brackets before the
            // check, so " [上报时间]" is checked as 上报时间. A query error or any unknown column returns
            // false.
            foreach (string field in fields.Split(','))
            {
                if (!schema.Columns.Contains(field.Trim().Trim('[', ']'))) return false;
            }
            return true;
        }

    }

}
