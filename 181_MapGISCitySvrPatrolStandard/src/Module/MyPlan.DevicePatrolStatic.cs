/*
 * Builds T-SQL text for patrol reports on 阀门 and 调压站 points, runs it through DatabaseHelper, and
 * returns the results as DataTables, paged lists or an Excel export. It also prunes future patrol
 * tasks and adds GIS attributes for re-collected report photos. Every caller-supplied value is
 * spliced into the SQL through QuoteSqlValue. Client-supplied sort fields are first checked by
 * BuildSortExpression against the columns of the query they sort. ExportRegulatorInfosql produces
 * the single query that both the paged feedback list and the Excel export read from, so a column
 * renamed there must also be renamed in both readers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using CityMapSvr;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Map;
using CityServer.DataTypes;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapgisK9.GisSever.Client.ServiceReferenceK9;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, e.g. O'Neil
        /// becomes O''Neil; null is returned unchanged.
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated sort list into a DataView sort string, or returns null if any
        /// field is empty or not a column of the given table. For example, "Name desc, [Age]" with
        /// direction "asc" gives "[Name] desc,[Age] asc".
        /// </summary>
        private static string BuildSortExpression(string sortFields, string direction, DataColumnCollection columns)
        {
            List<string> parts = new List<string>();
            // A trailing comma produces an empty field, which makes the whole expression null.
            string[] fields = sortFields.Split(',');
            for (int k = 0; k < fields.Length; k++)
            {
                string name = fields[k].Trim();
                string dir = "";
                // Only a final word of asc or desc (any case) is taken as a direction; any other
                // last word stays part of the column name.
                int sp = name.LastIndexOf(' ');
                if (sp > 0)
                {
                    string tail = name.Substring(sp + 1).ToLower();
                    if (tail == "asc" || tail == "desc")
                    {
                        dir = " " + tail;
                        name = name.Substring(0, sp).Trim();
                    }
                }
                // Brackets the caller may have added are stripped so the name can be looked up and
                // re-bracketed uniformly.
                name = name.Trim('[', ']');
                if (name.Length == 0 || !columns.Contains(name))
                {
                    return null;
                }
                // The separate direction argument applies only to the last field, and only when
                // that field carries no direction of its own.
                if (k == fields.Length - 1 && dir == "" && direction != null && (direction.ToLower() == "desc" || direction.ToLower() == "asc"))
                {
                    dir = " " + direction.ToLower();
                }
                // ColumnName comes from the collection, so the table's own casing is used even
                // when the lookup matched a different case. A "]" inside the name is escaped so it
                // cannot close the bracket early.
                parts.Add("[" + columns[name].ColumnName.Replace("]", "\\]") + "]" + dir);
            }
            return string.Join(",", parts.ToArray());
        }

        #region 设备汇总表
        /// <summary>
        /// Per station, patroller, device type and device number, returns the 到位数量, 任务数量, 反馈数量 and
        /// 需反馈数量 counts. Five queries are built: a base list (sqlStation) and four grouped
        /// aggregates. They are left-joined on those four keys, so a base row with no matching
        /// aggregate still appears, with NULL in that count.
        /// </summary>
        public static DataTable DevicePatrolStaticDT(string station, string dateFrom, string dateTo, string userName, string userID, string sysType)
        {
            string errMsg = "";
            string sqlStation = "";
            string sql2 = "";
            string sql = "";
            // The base list pairs each task with every patroller whose name appears in
            // task.UserNames. UserNames must be comma-delimited with leading and trailing commas:
            // ",A,B," matches B through like '%,B,%'.
            sqlStation = "select distinct B.站点,B.巡线员,GisLayer 设备类型,fieldValue 设备编号\r\n" +
                        "                        from CIV_PATROL_TASK task\r\n" +
                        "                        left join dbo.CIV_PATROL_TASK_POINT p  on task.ID = p.TaskID\r\n" +
                        "                        join (select distinct users1.站点,users1.名称 as 巡线员 from \r\n" +
                        "                        (select distinct groups.名称 as 站点,users.名称,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID\r\n" +
                        "                        join FLOW_GROUPS groups on groups.机构ID = roles.机构ID\r\n" +
                        "                         where groups.类型 = 2";
            // A named station is matched exactly. Otherwise the query is limited to the station
            // names returned by FetchPlanStationList for this user and sysType.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sqlStation += string.Format(" and groups.名称 = '{0}'", QuoteSqlValue(station));
            }
            else
            {
                ResultsEx<string> re = FetchPlanStationList(userID, sysType);
                string stNames = "";
                foreach (var item in re.getMe)
                {
                    stNames += "'" + QuoteSqlValue(item) + "',";
                }
                stNames = stNames.Trim(',');
                sqlStation += " and groups.名称 in (" + stNames + ")";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                sqlStation += " and groups.VISIBLE = '" + QuoteSqlValue(sysType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlStation += " and users.名称 = '" + QuoteSqlValue(userName) + "'";
            }
            // The outer join keeps only patrollers who also hold a role in a group whose name
            // contains 巡线, 管保 or 巡检.
            sqlStation += ") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID\r\n" +
                        "                        join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' or groups1.名称 like '%巡检%')) B on task.UserNames like '%,' + B.巡线员 + ',%'\r\n" +
                        "                        where task.UserNames != '' and task.IsExist =1 and (task.FilterName like '%,阀门,%' or task.FilterName like '%,调压站,%')";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sqlStation += string.Format(" and task.Station like '%,{0},%'", QuoteSqlValue(station));
            }
            // The date filter applies only when both bounds are given. It is inclusive on EndTime:
            // dateFrom <= EndTime <= dateTo, compared as the strings supplied.
            if (!(string.IsNullOrEmpty(dateFrom) || string.IsNullOrEmpty(dateTo)))
            {
                sqlStation += string.Format(" and task.EndTime <= '{0}' and task.EndTime >= '{1}'", QuoteSqlValue(dateTo), QuoteSqlValue(dateFrom));
            }
            // LIKE without wildcards here matches the GisLayer values exactly.
            sqlStation += " and (p.GisLayer like '阀门'or p.GisLayer like '调压站')";
            // Aggregate 1 (到位数量) sums IsArrive over type 1 points already filtered to IsArrive=1,
            // so the sum equals the number of arrived points per key.
            sql2 = "select distinct TaskID,GisLayer 设备类型,fieldValue 设备编号,IsArrive\r\n" +
                    "                        from CIV_PATROL_TASK_POINT p  WHERE  p.type=1 AND p.IsArrive=1 \r\n" +
                    "                        and (p.GisLayer ='阀门' or p.GisLayer ='调压站')";
            sql = "";
            // Each aggregate rebuilds the station/patroller join. Unlike the base list, it applies
            // no userName filter.
            sql = string.Format("select distinct B.站点,B.巡线员,T.设备类型,T.设备编号,SUM(IsArrive)到位数量\r\n" +
                                             "from ({0}) T join CIV_PATROL_TASK C on T.TaskID = C.ID and C.IsExist = 1\r\n" +
                                             "join (select distinct users1.站点 ,users1.名称 as 巡线员 from \r\n" +
                                             "(select distinct groups.名称 as 站点,users.名称,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID\r\n" +
                                            "join FLOW_GROUPS groups on groups.机构ID = roles.机构ID\r\n" +
                                            " where groups.类型 = 2", sql2);
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and groups.名称 = '{0}' ", QuoteSqlValue(station));
            }
            else
            {
                // When no station is given, the aggregates restrict groups to names starting with
                // 站点 followed by an underscore. In T-SQL LIKE, [_] matches a literal underscore
                // rather than any single character.
                sql += " and groups.名称 like '站点[_]%'";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                sql += " and groups.VISIBLE = '" + QuoteSqlValue(sysType) + "'";
            }
            sql += ") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID\r\n" +
                                "join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' or groups1.名称 like '%巡检%')) B on C.UserNames like '%,' + B.巡线员 + ',%'";
            sql += " where C.IsExist = 1";
            if (!(string.IsNullOrEmpty(dateFrom) || string.IsNullOrEmpty(dateTo)))
            {
                sql += string.Format(" and C.EndTime <= '{0}' and C.EndTime >= '{1}'", QuoteSqlValue(dateTo), QuoteSqlValue(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and C.Station like '%,{0},%'", QuoteSqlValue(station));
            }
            sql += " GROUP BY B.站点,B.巡线员,T.设备类型,T.设备编号 ";
            // Aggregate 2 (任务数量) counts all type 1 valve or regulator points, whether arrived or
            // not.
            sql2 = "select distinct TaskID,GisLayer 设备类型,fieldValue 设备编号,IsArrive\r\n" +
                    "                        from CIV_PATROL_TASK_POINT p1  WHERE  p1.type=1 \r\n" +
                    "                        and (p1.GisLayer ='阀门' or p1.GisLayer ='调压站')";
            string taskSql = "";
            taskSql = string.Format("select distinct B.站点,B.巡线员,T.设备类型,T.设备编号,count(IsArrive)任务数量\r\n" +
                                             "from ({0}) T join CIV_PATROL_TASK C on T.TaskID = C.ID and C.IsExist = 1\r\n" +
                                             "join (select distinct users1.站点 ,users1.名称 as 巡线员 from \r\n" +
                                             "(select distinct groups.名称 as 站点,users.名称,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID\r\n" +
                                            "join FLOW_GROUPS groups on groups.机构ID = roles.机构ID\r\n" +
                                            " where groups.类型 = 2", sql2);
            if (!string.IsNullOrWhiteSpace(station))
            {
                taskSql += string.Format(" and groups.名称 = '{0}' ", QuoteSqlValue(station));
            }
            else
            {
                taskSql += " and groups.名称 like '站点[_]%'";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                taskSql += " and groups.VISIBLE = '" + QuoteSqlValue(sysType) + "'";
            }
            taskSql += ") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID\r\n" +
                                "join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' or groups1.名称 like '%巡检%')) B on C.UserNames like '%,' + B.巡线员 + ',%'";
            taskSql += " where C.IsExist = 1";
            if (!(string.IsNullOrEmpty(dateFrom) || string.IsNullOrEmpty(dateTo)))
            {
                taskSql += string.Format(" and C.EndTime <= '{0}' and C.EndTime >= '{1}'", QuoteSqlValue(dateTo), QuoteSqlValue(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                taskSql += string.Format(" and C.Station like '%,{0},%'", QuoteSqlValue(station));
            }
            taskSql += " GROUP BY B.站点,B.巡线员,T.设备类型,T.设备编号";
            // Aggregate 3 (反馈数量) sums IsFeedback over points already filtered to IsFeedback=1,
            // giving the feedback count.
            sql2 = "select distinct TaskID,GisLayer 设备类型,fieldValue 设备编号,IsFeedback\r\n" +
                    "                        from CIV_PATROL_TASK_POINT f  WHERE  f .type=1 AND f .IsFeedback=1 \r\n" +
                    "                        and (f.GisLayer ='阀门' or f.GisLayer ='调压站')";
            string pFbSql = "";
            pFbSql = string.Format("select distinct B.站点,B.巡线员,T.设备类型,T.设备编号,sum(IsFeedback)反馈数量\r\n" +
                                              "from ({0}) T join CIV_PATROL_TASK C on T.TaskID = C.ID and C.IsExist = 1\r\n" +
                                              "join (select distinct users1.站点 ,users1.名称 as 巡线员 from \r\n" +
                                             "(select distinct groups.名称 as 站点,users.名称,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID\r\n" +
                                            "join FLOW_GROUPS groups on groups.机构ID = roles.机构ID\r\n" +
                                            " where groups.类型 = 2", sql2);
            if (!string.IsNullOrWhiteSpace(station))
            {
                pFbSql += string.Format(" and groups.名称 = '{0}' ", QuoteSqlValue(station));
            }
            else
            {
                pFbSql += " and groups.名称 like '站点[_]%'";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                pFbSql += " and groups.VISIBLE = '" + QuoteSqlValue(sysType) + "'";
            }
            pFbSql += ") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID\r\n" +
                                "join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' or groups1.名称 like '%巡检%')) B on C.UserNames like '%,' + B.巡线员 + ',%'";
            pFbSql += " where C.IsExist = 1";
            if (!(string.IsNullOrEmpty(dateFrom) || string.IsNullOrEmpty(dateTo)))
            {
                pFbSql += string.Format(" and C.EndTime <= '{0}' and C.EndTime >= '{1}'", QuoteSqlValue(dateTo), QuoteSqlValue(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                pFbSql += string.Format(" and C.Station like '%,{0},%'", QuoteSqlValue(station));
            }
            pFbSql += " GROUP BY B.站点,B.巡线员,T.设备类型,T.设备编号";
            // Aggregate 4 (需反馈数量) counts type 1 points with Class = 1, regardless of whether
            // feedback was given.
            sql2 = "select distinct TaskID,GisLayer 设备类型,fieldValue 设备编号,IsFeedback\r\n" +
                    "                        from CIV_PATROL_TASK_POINT f1  WHERE f1.type=1 and  f1.Class = 1\r\n" +
                    "                        and (f1.GisLayer ='阀门' or f1.GisLayer ='调压站')";
            string pNFbSql = "";
            pNFbSql = string.Format("select distinct B.站点,B.巡线员,T.设备类型,T.设备编号,count(IsFeedback)需反馈数量\r\n" +
                                              "from ({0}) T join CIV_PATROL_TASK C on T.TaskID = C.ID and C.IsExist = 1\r\n" +
                                              "join (select distinct users1.站点 ,users1.名称 as 巡线员 from \r\n" +
                                             "(select distinct groups.名称 as 站点,users.名称,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID\r\n" +
                                            "join FLOW_GROUPS groups on groups.机构ID = roles.机构ID\r\n" +
                                            " where groups.类型 = 2", sql2);
            if (!string.IsNullOrWhiteSpace(station))
            {
                pNFbSql += string.Format(" and groups.名称 = '{0}' ", QuoteSqlValue(station));
            }
            else
            {
                pNFbSql += " and groups.名称 like '站点[_]%'";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                pNFbSql += " and groups.VISIBLE = '" + QuoteSqlValue(sysType) + "'";
            }
            pNFbSql += ") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID\r\n" +
                                "join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' or groups1.名称 like '%巡检%')) B on C.UserNames like '%,' + B.巡线员 + ',%'";
            pNFbSql += " where C.IsExist = 1";
            if (!(string.IsNullOrEmpty(dateFrom) || string.IsNullOrEmpty(dateTo)))
            {
                pNFbSql += string.Format(" and C.EndTime <= '{0}' and C.EndTime >= '{1}'", QuoteSqlValue(dateTo), QuoteSqlValue(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                pNFbSql += string.Format(" and C.Station like '%,{0},%'", QuoteSqlValue(station));
            }
            pNFbSql += " GROUP BY B.站点,B.巡线员,T.设备类型,T.设备编号 ";
            // Stitches the five queries together. The base list decides which rows exist, and each
            // left join adds one count column. Rows are ordered by the four keys.
            sql = string.Format("select distinct t.*,t1.到位数量,t2.任务数量,t3.反馈数量,t4.需反馈数量\r\n" +
                                                     "from ({0}) t \r\n" +
                                                     "left join ({1}) t1 on t.站点 = t1.站点 and t.巡线员 = t1.巡线员 and t.设备类型 = t1.设备类型 and t.设备编号 = t1.设备编号\r\n" +
                                                     "left join ({2}) t2 on t.站点 = t2.站点 and t.巡线员 = t2.巡线员 and t.设备类型 = t2.设备类型 and t.设备编号 = t2.设备编号\r\n" +
                                                     "left join ({3}) t3 on t.站点 = t3.站点 and t.巡线员 = t3.巡线员 and t.设备类型 = t3.设备类型 and t.设备编号 = t3.设备编号\r\n" +
                                                     "left join ({4}) t4 on t.站点 = t4.站点 and t.巡线员 = t4.巡线员 and t.设备类型 = t4.设备类型 and t.设备编号 = t4.设备编号\r\n" +
                                                     "order by t.站点,t.巡线员,t.设备类型,t.设备编号 ", sqlStation, sql, taskSql, pFbSql, pNFbSql);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any error text, or a null table, makes the method return null rather than a partial
            // table.
            if (dt == null || errMsg != "")
            {
                errMsg = "EX1004:获取数据失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            return dt;

        }
        #endregion

        #region 反馈信息与导出
        /// <summary>
        /// Wraps the paged lookup in a ResultsEx, carrying the status code, error text, total row
        /// count and requested page index back to the caller.
        /// </summary>
        public static ResultsEx<RegulatorFeedbackInfo> GetRegulatorFeedbackInfo(int pageSize, int pageIndex, string sortFields, string direction, string station, string dateFrom, string dateTo, string userName, string userID, string sysType)
        {
            ResultsEx<RegulatorFeedbackInfo> re = new ResultsEx<RegulatorFeedbackInfo>();
            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            List<RegulatorFeedbackInfo> rf = new List<RegulatorFeedbackInfo>();
            rf = GetRegulatorFeedbackInfoByPage(pageSize, pageIndex, sortFields, direction, station, dateFrom, dateTo, userName, userID, sysType, out totalNum, out statusCode, out errMsg);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.totalRcdNum = totalNum;
            re.getMe = rf;
            re.currentPageIndex = pageIndex;
            return re;
        }

        /// <summary>
        /// Returns one page of regulator feedback rows. totalNum always counts the full unpaged
        /// result. Status "0000" means success; "1006" is set for an invalid sort field or an empty
        /// result, with the reason appended to errMsg.
        /// </summary>
        public static List<RegulatorFeedbackInfo> GetRegulatorFeedbackInfoByPage(int pageSize, int pageIndex, string sortFields, string direction, string station, string dateFrom, string dateTo, string userName, string userID, string sysType, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            List<RegulatorFeedbackInfo> rfList = new List<RegulatorFeedbackInfo>();
            sql = ExportRegulatorInfosql(station, dateFrom, dateTo, userName, userID, sysType);
            // The count is taken before paging, so it reflects every matching row rather than just
            // this page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            // Paging happens only when pageSize and pageIndex are both positive and a sort field
            // is given; otherwise every row is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Wrapping the query with where 1=0 returns its columns and no rows. The sort
                // fields are checked against those columns before they are passed to the paging
                // helper.
                DataTable schema = DatabaseHelper.Instance.ExecuteDataTable("select * from (" + sql + ") t where 1=0", errMsg);
                if (schema == null || BuildSortExpression(sortFields, direction, schema.Columns) == null)
                {
                    statusCode = "1006";
                    errMsg += "排序字段无效";
                    return rfList;
                }
                // For pageSize 10 and pageIndex 2, fromIndex is 11 and toIndex is 21.
                int fromIndex = pageSize * (pageIndex - 1) + 1;
                int toIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromIndex, toIndex, direction == "desc");
            }
            // No rows, as well as a query error, is reported as status 1006 with an empty list.
            DataTable tb = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg);
            if (tb == null || tb.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "1006";
                errMsg += "查询反馈记录为空";
                return rfList;
            }
            // Column names read here must match the aliases produced by ExportRegulatorInfosql.
            foreach (DataRow row in tb.Rows)
            {
                RegulatorFeedbackInfo rf = new RegulatorFeedbackInfo();
                rf.巡线员 = row["巡线员"].ToString();
                rf.GIS图层 = row["GIS图层"].ToString();
                rf.GIS编号 = row["GIS编号"].ToString();
                rf.是否到位 = row["是否到位"].ToString();
                rf.GIS坐标 = row["GIS坐标"].ToString();
                rf.反馈类型 = row["反馈类型"].ToString();
                rf.箱体是否完好 = row["箱体是否完好"].ToString();
                rf.状态 = row["状态"].ToString();
                rf.反馈距离 = row["反馈距离"].ToString();
                rf.反馈坐标 = row["反馈坐标"].ToString();
                rf.调压器类型 = row["调压器类型"].ToString();
                rf.供气类型 = row["供气类型"].ToString();
                rf.调压器设备是否锈蚀 = row["调压器设备是否锈蚀"].ToString();
                rf.进口压力 = row["进口压力"].ToString();
                rf.过滤器压力表 = row["过滤器压力表"].ToString();
                rf.过滤器排污时间 = CityServer.Lawer.DBTool.ToDateString(row["过滤器排污时间"].ToString());
                rf.出口压力 = row["出口压力"].ToString();
                rf.主辅路切换时间 = CityServer.Lawer.DBTool.ToDateString(row["主辅路切换时间"].ToString());
                rf.大修时间 = CityServer.Lawer.DBTool.ToDateString(row["大修时间"].ToString());
                rf.出口压力 = row["出口压力"].ToString();
                rf.备注 = row["备注"].ToString();
                rfList.Add(rf);
            }
            return rfList;
        }


        /// <summary>
        /// 导出调压器数据到Excel
        /// </summary>
        public static ResultsEx<string> ExportRegulatorFeedbackUrl(string sortFields, string direction, string station, string dateFrom, string dateTo, string userName, string userID, string sysType = "")
        {
            ResultsEx<string> re = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            string url = ExportRegulatorFeedbackInfoUrl(out statusCode, out errMsg, sortFields, direction, station, dateFrom, dateTo, userName, userID, sysType);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe.Add(url);
            return re;
        }

        /// <summary>
        /// Runs the full regulator query, optionally sorts it in memory, and hands the table to
        /// ExportOper.Export2Excel. It returns that call's result, or null with status 1006 when
        /// there are no rows or the sort is invalid.
        /// </summary>
        public static string ExportRegulatorFeedbackInfoUrl(out string statusCode, out string errMsg, string sortFields, string direction, string station, string dateFrom, string dateTo, string userName, string userID, string sysType = "")
        {
            string sql = "";
            statusCode = "0000";
            errMsg = "";
            sql = ExportRegulatorInfosql(station, dateFrom, dateTo, userName, userID, sysType);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || dt.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "1006";
                errMsg += "查询反馈记录为空";
                return null;
            }
            // Sorting happens on the DataView after the query, so the sort fields are checked
            // against the table actually returned.
            if (!string.IsNullOrEmpty(sortFields))
            {
                string sortExpression = BuildSortExpression(sortFields, direction, dt.Columns);
                if (sortExpression == null)
                {
                    statusCode = "1006";
                    errMsg += "排序字段无效";
                    return null;
                }
                // ToTable copies the rows in view order; without it the export would keep the
                // unsorted row order.
                dt.DefaultView.Sort = sortExpression;
                dt = dt.DefaultView.ToTable();
            }
            // 站点 and taskID are dropped just before export, after sorting, so either can still be
            // used as a sort field.
            dt.Columns.Remove("站点");
            dt.Columns.Remove("taskID");
            return ExportOper.Export2Excel(dt, "调压器巡检报表", out statusCode, out errMsg);

        }

        /// <summary>
        /// Builds the regulator feedback query: one row per task point on the 调压站 layer, per
        /// matching patroller, with fields from 巡检调压站记录表 when a record exists.
        /// </summary>
        public static string ExportRegulatorInfosql(string station, string dateFrom, string dateTo, string userName, string userID, string sysType)
        {
            string sql = "";
            string sql1 = "";
            // Only live tasks that have assignees and whose FilterName contains ,调压站, are
            // considered.
            sql1 = "select * from CIV_PATROL_TASK where UserNames != '' and IsExist =1  and FilterName like '%,调压站,%'";
            if (!(string.IsNullOrEmpty(dateFrom) || string.IsNullOrEmpty(dateTo)))
            {
                // Here the test is for overlap rather than containment: a task from 1 to 10
                // matches a range from 5 to 20 because StartTime 1 <= 20 and EndTime 10 >= 5.
                sql1 += string.Format(" and StartTime <= '{0}' and EndTime >= '{1}'", QuoteSqlValue(dateTo), QuoteSqlValue(dateFrom));
            }
            // IsArrive '1' and '0' become 是 and 否, and any other value becomes NULL. A date equal
            // to '1900-01-01 00:00:00' is returned as NULL.
            sql = string.Format("select distinct B.站点,B.巡线员,taskID,GisLayer GIS图层,fieldValue GIS编号,(case p.IsArrive when '1' then '是' when '0' then '否' end)as 是否到位,\r\n" +
                        "                        r.GIS坐标,r.反馈类型,r.箱体是否完好,r.状态,r.反馈距离,r.反馈坐标,r.调压器类型,r.供气类型,r.调压器设备是否锈蚀,r.进口压力,r.过滤器压力表,\r\n" +
                        "                        (case r.过滤器排污时间 when '1900-01-01 00:00:00' then NULL else 过滤器排污时间 end)过滤器排污时间,r.出口压力,\r\n" +
                        "                        (case r.主辅路切换时间 when '1900-01-01 00:00:00' then NULL else 主辅路切换时间 end)主辅路切换时间 ,\r\n" +
                        "                        (case r.大修时间 when '1900-01-01 00:00:00' then NULL else 大修时间 end)大修时间 ,r.备注\r\n" +
                        "                        from ({0}) task\r\n" +
                        "                        join (select * from dbo.CIV_PATROL_TASK_POINT where  LayerName = '调压站') p on task.ID = p.TaskID\r\n" +
                        "                        join (select distinct users1.站点,users1.名称 as 巡线员 from \r\n" +
                        "                        (select distinct groups.名称 as 站点,users.名称,users.用户ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID\r\n" +
                        "                        join FLOW_GROUPS groups on groups.机构ID = roles.机构ID\r\n" +
                        "                         where groups.类型 = 2", sql1);
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and groups.名称 = '{0}'", QuoteSqlValue(station));
            }
            else
            {
                // Without a station, groups are limited to names starting with 站点_ (the bracketed
                // underscore is literal).
                sql += string.Format(" and groups.名称  like '站点[_]%'", station);
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                sql += " and groups.VISIBLE = '" + QuoteSqlValue(sysType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and users.名称 = '" + QuoteSqlValue(userName) + "'";
            }
            // The left join keeps points that have no feedback record, with NULL in every r
            // column. where 1=1 lets the optional conditions below always begin with and.
            sql += ") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID\r\n" +
                       "                        join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID) B on task.UserNames like '%,' + B.巡线员 + ',%'\r\n" +
                       "                        left join 巡检调压站记录表 r on p.feedbackID=r.ID\r\n" +
                       "                        where 1=1";
            // A named station must also appear in task.Station in comma-delimited form, e.g. ",X,"
            // for station X.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and task.Station like '%,{0},%'", QuoteSqlValue(station));
            }
            return sql;

        }
        #endregion

        #region 规划相关
        /// <summary>
        /// Returns the Name of every live area that no other live area names as its ParentID, i.e.
        /// the leaf areas. If A is the parent of B and B is the parent of C, only C is returned.
        /// </summary>
        public static Results<string> GetPriorAreaList()
        {
            string errMsg = "";
            Results<string> re = new Results<string>();
            // Only live rows are compared, so a deleted child does not stop its parent from
            // counting as a leaf.
            string sql = "WITH tt AS (\r\n" +
                                        "\t\t                        SELECT t1.*\r\n" +
                                        "\t\t                        FROM [CIV_PATROL_AREA] t1\r\n" +
                                        "\t\t                        WHERE t1.isExist = 1\r\n" +
                                        "\t                        )\r\n" +
                                        "                        SELECT tt.*\r\n" +
                                        "                        FROM tt\r\n" +
                                        "                        WHERE NOT EXISTS (\r\n" +
                                        "\t                        SELECT 1\r\n" +
                                        "\t                        FROM (\r\n" +
                                        "\t\t                        SELECT tt.ParentID\r\n" +
                                        "\t\t                        FROM tt\r\n" +
                                        "\t                        ) t2\r\n" +
                                        "\t                        WHERE t2.ParentID = tt.ID\r\n" +
                                        "                        )";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                re.say.errMsg = errMsg;
                return re;
            }
            // A null table with no error text leaves getMe as the ResultsEx default.
            if (dt != null)
            {
                List<string> Names = new List<string>();
                foreach (DataRow r in dt.Rows)
                {
                    string name = r["Name"].ToString();
                    Names.Add(name);
                }
                re.getMe = Names;
            }
            return re;
        }
        #endregion

        #region 未按照时间完成的任务需要修改
        /// <summary>
        /// Deletes every task whose StartTime is later than the database clock, along with its
        /// points, then regenerates tasks once per affected plan. Error text from the regeneration
        /// step is concatenated and returned; an empty string means no step reported an error.
        /// </summary>
        public static string UpdatePatrolTaskAfterNowTime()
        {
            string msg = "";
            try
            {
                List<string> planIDList = new List<string>();
                // getdate() is evaluated on the database server, so "future" follows the server
                // clock, not this process's clock.
                string sql = "select * from CIV_PATROL_TASK  where StartTime > getdate()";
                DataTable waitingDeleteList = DatabaseHelper.Instance.ExecuteDataTable(sql);
                foreach (DataRow dr in waitingDeleteList.Rows)
                {
                    string PlanID = DBTool.ToString(dr["PlanID"]);
                    string ID = DBTool.ToString(dr["ID"]);
                    if (!planIDList.Contains(PlanID))
                        planIDList.Add(PlanID);

                    // Each task is deleted by its own statement as its row is read.
                    string sql1 = "delete from CIV_PATROL_TASK where ID = '" + QuoteSqlValue(ID) + "'";
                    int i = DatabaseHelper.Instance.ExecuteNonQuery(sql1);
                    // Points are removed only when the task delete reported at least one affected
                    // row.
                    if (i > 0)
                    {
                        sql1 = "delete from CIV_PATROL_TASK_POINT where TaskID = '" + QuoteSqlValue(ID) + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(sql1);
                    }
                }
                string err = "";
                List<long> createdID;
                // planIDList holds each PlanID once, so a plan with several deleted tasks is
                // regenerated only once.
                foreach (string c in planIDList)
                {
                    // Convert.ToInt64 throws on a PlanID that is not numeric, which ends the loop
                    // through the catch below.
                    err = new ManualPatrolOper().CreatePatrolTask_Mannul(Convert.ToInt64(c), out createdID);
                    if (!string.IsNullOrEmpty(err))
                    {
                        msg += err;
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception replaces all error text gathered so far, and any remaining
                // deletions or regenerations are skipped.
                msg = "程序异常:" + ex.Message;
            }
            return msg;
        }

        #endregion

        #region 补采集重复图片添加图层属性
        /// <summary>
        /// For report rows with IsUpdate = '1' and a non-empty 现场图片, finds the map feature's OID
        /// and passes it, with the row, to MergeGISImg. caseNo, time and oper narrow the rows only
        /// when they are not blank.
        /// </summary>
        public static StatusEx GisPropertyUpdateForFailMedia(string caseNo, string time, string oper)
        {
            StatusEx re = new StatusEx();
            // Each optional filter is appended only when its argument is not blank, so all-blank
            // arguments select every flagged row.
            string sql = "select * from CIV_PATROL_ATT_REPORT where IsUpdate = '1'";
            if (!String.IsNullOrWhiteSpace(caseNo))
            {
                sql += " and 工单编号 = '" + QuoteSqlValue(caseNo) + "'";
            }
            if (!String.IsNullOrWhiteSpace(time))
            {
                // 更新时间 is compared strictly after the given time, using the string as supplied.
                sql += " and 更新时间 > '" + QuoteSqlValue(time) + "'";
            }
            if (!String.IsNullOrWhiteSpace(oper))
            {
                sql += " and Operation = '" + QuoteSqlValue(oper) + "'";
            }
            DataTable dtsReportTBU = DatabaseHelper.Instance.ExecuteDataTable(sql);
            string connString = CityServer.Lawer.ConnectionStringManager.GetConnString("gdb");
            // The database name is the text between the first two single quotes of the "gdb"
            // connection string. With no quote in the string, [1] throws.
            string dbName = connString.Split('\'')[1];
            string layerSql = "select [FCLSID],Name from [" + dbName + "].[MPDB_FCLS]";
            string mapServerName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
            string msg = "";
            try
            {
                // A non-empty MapServerNameEdit setting overrides MapServerName, and any error
                // while reading it is ignored.
                string edit = System.Configuration.ConfigurationManager.AppSettings["MapServerNameEdit"];
                if (!string.IsNullOrEmpty(edit))
                {
                    mapServerName = edit;
                }
            }
            catch (Exception)
            { }
            MapInfo mapInfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(mapServerName);
            DataTable dtLayers = DataBaseHelper.ExecuteDataTable(layerSql, connString, out msg);
            foreach (DataRow dr in dtsReportTBU.Rows)
            {
                string fieldName = DBTool.ToString(dr["FieldName"]);
                string fieldValue = DBTool.ToString(dr["FieldValue"]);
                string layerName = DBTool.ToString(dr["LayerName"]);
                string gis = DBTool.ToString(dr["现场图片"]);


                if (String.IsNullOrWhiteSpace(gis))
                {
                    continue;
                }
                string OID = "";
                // When FieldName is OID in any case, FieldValue is already the OID and no lookup
                // is needed.
                if (fieldName.ToLower() == "oid")
                {
                    OID = fieldValue;
                }
                else
                {
                    // DataTable.Select uses the same quote doubling as SQL, so QuoteSqlValue also
                    // guards this filter. Rows whose layer is not in MPDB_FCLS are skipped.
                    DataRow[] layerRows = dtLayers.Select("Name = '" + QuoteSqlValue(layerName) + "'");
                    if (layerRows.Length == 0)
                    {
                        continue;
                    }
                    // The feature table name is "MA" followed by the layer's FCLSID, e.g. FCLSID
                    // 12 gives MA12.
                    string realLayerName = "MA" + DBTool.ToString(layerRows[0]["FCLSID"]);

                    // FieldName is inserted as a column name without quoting; only the value is
                    // escaped.
                    string sqlOID = "select OID from " + realLayerName + " where " + fieldName + " = '" + QuoteSqlValue(fieldValue) + "'";
                    OID = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlOID, connString, out msg));
                }

                // A missing or empty OID means no feature matched, so the row is skipped.
                if (String.IsNullOrWhiteSpace(OID))
                {
                    continue;
                }

                // The map layer is matched by FeatureName against the row's LayerName,
                // independently of the MPDB_FCLS lookup above. A row with no matching map layer is
                // skipped.
                var layer = mapInfo.Layers.Find(l => l.FeatureName == System.Convert.ToString(dr["LayerName"]));
                if (layer == null)
                {
                    continue;
                }
                string layerID = layer.ID;
                SnapResultItem sri = new SnapResultItem();
                sri.attributes = new Attributes();
                sri.attributes.Atts.Add("OID", OID);
                // Only the OID attribute is set on the snap result; the report row itself is
                // passed along unchanged.
                MergeGISImg(mapServerName, layerID, false, mapInfo, sri, dr);
            }
            return re;
        }
        #endregion
    }
}
