/*
 * Queries 公告管理信息表 for the home page. GetBasePublicMsgQuerySql builds one filtered SELECT that the
 * paged list and the department count both reuse, so both apply the same filters. The list counts
 * the unpaged query first, then wraps it for the requested page with the paging helper and maps
 * rows to PublicMessageInfoModel. A department filter also takes in every group whose 编码 starts
 * with that department's code plus '-'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CityServer.Lawer;

namespace CityServer.CaseCenter.DAL
{
    class HomePageOper
    {

        /// <summary>
        /// 查询公告管理信息列表总数量，带分页
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageNum">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或者降序</param>
        /// <param name="department">接收部门</param>
        /// <param name="info">参数信息</param>
        /// <param name="reporter">发起人</param>
        /// <param name="dateFrom">时间起</param>
        /// <param name="dateTo">时间止</param>
        /// <param name="totalNum">记录总数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<PublicMessageInfoModel> GetPublicMessageListWithPaging(int pageSize, int pageNum, string sortFields, string direction,string department, string reporter, string info, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<PublicMessageInfoModel> lstInfo = new List<PublicMessageInfoModel>();

            string sql = GetBasePublicMsgQuerySql(department,reporter, info, dateFrom, dateTo);
            // The count runs on the unpaged query, so totalNum is the total of all matching
            // notices, which a pager needs, not the size of this page.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            #region 查询指定页数据
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Pages start at 1: pageSize 10 and pageNum 3 give startIndex 21 and endIndex 31,
                // and GetPagedQuerySql2 applies the bounds. A zero size or page, or no sort field,
                // returns the whole unpaged result.
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * (pageNum) + 1;
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }
            DataTable dtTemp = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            #endregion

            // On failure the method returns null, not an empty list, and errMsg ends with the SQL
            // text that was run; totalNum keeps the count already taken.
            if (dtTemp == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取公告信息列表失败，可能需要更新数据库，请联系DBA" + sql;
                return null;
            }

            foreach (DataRow row in dtTemp.Rows)
            {
                PublicMessageInfoModel value = new PublicMessageInfoModel();
                value.ID = DBTool.ToString(row["ID"]);
                value.Title = DBTool.ToString(row["标题"]);
                value.Reporter = DBTool.ToString(row["发起人"]);
                value.ToDepartment = DBTool.ToString(row["接收部门"]);
                value.Sort = DBTool.ToInt(row["排序"]);
                value.Content = DBTool.ToString(row["公告内容"]);
                // Only the date part of 发起时间 is kept.
                value.ReportTime = DBTool.ToDateString(row["发起时间"],"yyyy-MM-dd");
                value.File = DBTool.ToString(row["附件"]);

                lstInfo.Add(value);
            }
            statusCode = "0000";
            errMsg = "";
            return lstInfo;
        }

        /// <summary>
        /// 查询指定部门的公告个数
        /// </summary>
        /// <param name="department">接收部门</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="errMsg">报错信息</param>
        /// <returns></returns>
        public int GetPublicMessageCountByDepartment(string department, string dateFrom, string dateTo, out string errMsg) 
        {
            // Same filters as the list with reporter and info empty, so only department and date
            // range apply.
            string strSQL = GetBasePublicMsgQuerySql(department,"", "", dateFrom, dateTo);
            int count = Robot.DatabaseHelper.Instance.GetRecordCount(strSQL, out errMsg);
            return count;
        }



        /// <summary>
        /// 构建基础查询条件语句
        /// </summary>
        /// <param name="department">接收部门</param>
        /// <param name="reporter">发起人</param>
        /// <param name="info">概要及详情中包含的内容</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns></returns>
        private static string GetBasePublicMsgQuerySql(string department, string reporter, string info, string dateFrom, string dateTo)
        {
            string strSQL = "select *,排序 sort from dbo.公告管理信息表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(department))
            {
                //得到登录人的机构的编码  
                string errMsgTo;
                // Appending '-' to the code makes the LIKE below match child codes such as X-01
                // but not a sibling X1. Only the first group with this name is used.
                string sqlEncoding=@"select  编码+'-' as tmp  from dbo.FLOW_GROUPS where 名称 = '"+SqlText(department)+"'";
                DataTable dtEncoding = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlEncoding, out errMsgTo);
                DataRow rowEncoding = (dtEncoding != null && dtEncoding.Rows.Count > 0) ? dtEncoding.Rows[0] : null;
                string enCoding = rowEncoding == null ? "" : rowEncoding["tmp"].ToString();
                string sqlDepartment = "select 名称 from dbo.FLOW_GROUPS where 编码  like '" + SqlText(enCoding) + "%'";
                // If the name matches no group, the child lookup is skipped and only the
                // department itself is used.
                DataTable dtDepartment = enCoding == "" ? null : Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlDepartment, out errMsgTo);
                string strDepartment="";
                if (dtDepartment != null)
                foreach (DataRow row in dtDepartment.Rows)
                {
                    strDepartment = strDepartment + "'" + SqlText(row["名称"].ToString()) + "',";
                }

                // The department name always ends the IN list, so the list is never empty: with
                // children A and B it reads 'A','B','<department>'.
                strDepartment = strDepartment + "'" + SqlText(department) + "'";
                // A notice matches if 接收部门 contains the department name anywhere or equals one of
                // the listed names.
                strSQL += string.Format(" and (接收部门 like '%{0}%' or 接收部门 in ({1}))", SqlText(department), strDepartment);
            }
            if (!string.IsNullOrWhiteSpace(reporter))
            {
                // reporter is compared with 机构ID, so it selects notices whose 发起人 is the name of a
                // user holding a role in that organization.
                strSQL += string.Format(" and 发起人 in (select 名称 from dbo.FLOW_USERS where 用户ID in (select 用户ID from dbo.FLOW_USER_ROLE where 机构ID = '{0}'))", SqlText(reporter));
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                strSQL += string.Format(" and (标题 like '%{0}%' or 公告内容 like '%{0}%')", SqlText(info));
            }
            // Both dates are required, and a single bound is ignored. A string that TryParse
            // rejects becomes DateTime.MinValue, and both values are written in the current
            // culture's format for SQL Server to convert.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime sDateTime = new DateTime();
                DateTime eDateTime = new DateTime();
                DateTime.TryParse(dateFrom, out sDateTime);
                DateTime.TryParse(dateTo, out eDateTime);
                strSQL += string.Format(" and 发起时间 >= '{0}' and 发起时间 <= '{1}'", sDateTime.ToString(), eDateTime.ToString());
            }


            return strSQL;
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
