/*
 * Runs SQL text passed in by callers against the business database and returns the results as
 * strings and counts instead of exceptions. MaterialMiscOp picks a path from the statement's first
 * keyword: delete, update and insert run as non-queries, while select fills a table that is
 * returned as JSON. GetPagedCollection first checks the sort clause. It then counts every row of
 * the full query and wraps the query in the paging template to fetch one page.
 */
using System;
using System.Linq;
using CitySupport;
using System.Data;
using System.Data.SqlClient;
using Robot;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class MiscObj
    {
        public MiscObj()
        {
            inSql = "";
            outNumber = "";
            outError = "";
            outResult = "";
        }

        public string inSql { get; set; }
        public string outNumber { get; set; }
        public string outError { get; set; }
        public string outResult { get; set; }
    }
    public class PagedParam
    {
        public int _mid { get; set; }
        public string direction { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public string sortFields { get; set; }
        public string sql { get; set; }
    }
    public class MyStatus
    {
        public MyStatus() { statusCode = "0001"; errMsg = ""; }
        public string statusCode { get; set; }
        public string errMsg { get; set; }
    }

    public class Result
    {
        /// <summary>
        /// totalRcdNum starts at 100, but GetPagedCollection always overwrites it with the real
        /// count, or 0.
        /// </summary>
        public Result() { say = new MyStatus(); getMe = ""; currentPageIndex = 1; totalRcdNum = 100; }
        public MyStatus say {get; set; }
        public string getMe { get; set; }
        public int currentPageIndex {get; set; }
        public int totalRcdNum {get; set; }
    }

    public class MiscSqlOperate
    {
        /// <summary>
        /// ROW_NUMBER numbers the sorted rows from 1, and the outer filter keeps one window of
        /// them. For example, pageIndex 3 and pageSize 10 keep rows 21 to 30. A pageIndex of 0
        /// gives -9 to 0, which matches no rows.
        /// </summary>
        public string paging(string queyrStr, int pageIndex, int pageSize, string sortFields, string direction)
        {
            return string.Format(@"
                            select * from 
                            ( 
                            select ROW_NUMBER() OVER (ORDER BY {3} {4}) as 序号, * from 
                            (
                             {0}
                            ) it
                            )  as ot where ot.序号 between {1} and {2}
                            ORDER BY {3} {4} ", queyrStr, (pageIndex - 1) * pageSize + 1, pageIndex * pageSize, sortFields, direction);
        }
        /// <summary>
        /// The count comes from loading the whole result into a DataTable. Any exception leaves 0,
        /// so a failed query and an empty one look the same.
        /// </summary>
        public int getSumFromSql(string sql)
        {
            int totalSum = 0;
            try
            {
                totalSum = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows.Count;
            }
            catch (Exception ex)
            {
            }
            return totalSum;
        }
        public MiscObj MaterialMiscOp(MiscObj obj)
        {
            MiscObj retObj = new MiscObj();
            int affectNum = 0;

            string mSql = obj.inSql;
            if (!string.IsNullOrEmpty(mSql))
            {
                // The pattern is anchored at the start and only accepts keywords in all lower or
                // all upper case. Mixed case or leading whitespace matches neither branch, so the
                // caller gets back empty strings.
                if (System.Text.RegularExpressions.Regex.IsMatch(mSql, @"^(delete|update|insert|DELETE|UPDATE|INSERT)"))
                {
                    try
                    {
                        string strError = "";
                        affectNum = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(mSql, out strError);
                        retObj.outNumber = affectNum+"";
                        retObj.outError = strError;
                    }
                    catch (Exception ex)
                    {
                        retObj.outNumber = affectNum + "";
                        retObj.outError = ex.Message;
                    }
                }
            }
            if (!string.IsNullOrEmpty(mSql))
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(mSql, @"^(select|SELECT)"))
                {
                    try
                    {
                        DataTable myDt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(mSql);
                        retObj.outNumber = myDt.Rows.Count + "";
                        retObj.outResult = ConvertToJson.ToJson(myDt);
                    }
                    catch (Exception ex)
                    {
                        // affectNum is still 0 here, because only the non-query branch assigns it.
                        retObj.outNumber = affectNum + "";
                        retObj.outError = ex.Message;
                    }
                }
            }

            return retObj;

        }
        public Result GetPagedCollection(PagedParam obj)
        {
            Result returnObj = new Result();
            string sql = obj.sql;
            string queryStr="";
            int totalSum=0;
            // sql must not be null. Sort fields must be comma-separated words or dotted names such
            // as "a.id, name"; "id desc" fails. Direction may be empty, which falls back to the
            // database's default ascending order. If any check fails, the query is skipped.
            if ((sql.Contains("select")||sql.Contains("SELECT")) && System.Text.RegularExpressions.Regex.IsMatch(obj.sortFields ?? "", @"^\s*[\w.]+(\s*,\s*[\w.]+)*\s*\z") && System.Text.RegularExpressions.Regex.IsMatch(obj.direction ?? "", @"^\s*(asc|desc|ASC|DESC)?\s*\z"))
            {
                totalSum = this.getSumFromSql(sql);
                string qryPaged = this.paging(sql, obj.pageIndex, obj.pageSize, obj.sortFields, obj.direction);
                queryStr = ConvertToJson.ToJson(DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(qryPaged));
            }
            // The requested page index is echoed back even when the query was skipped, with a
            // total of 0 and empty JSON.
            returnObj.currentPageIndex = obj.pageIndex;
            returnObj.totalRcdNum = totalSum;
            returnObj.getMe = queryStr;
            return returnObj;
        }

    }
}
