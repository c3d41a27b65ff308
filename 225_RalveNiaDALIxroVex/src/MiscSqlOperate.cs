/*
 * Runs caller-supplied SQL text against the business database and packages the outcome for
 * callers. MaterialMiscOp picks its path from the statement's leading keyword: a non-query
 * execution or a table query. It returns counts, JSON and error text in a MiscObj.
 * GetPagedCollection counts the full query's rows, wraps the query in a ROW_NUMBER window via
 * paging, and returns one page as JSON with the total. getDtZhColumnString picks out the column
 * names that contain CJK characters from a result table.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using CitySupport;
using System.Data;
using DatabaseDAL;
using System.Data.SqlClient;

namespace RalveNia.DAL.IxroVex
{
    public class MiscSqlOperate
    {

        #region Result和Param封装

        //封装查询家在分页数据语句
        public string paging(string queyrStr, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // Row bounds are 1-based and inclusive: pageIndex 3 with pageSize 10 gives rows 21 to
            // 30. The numbering column is named 序号 and is returned with every page.
            string sorQuery =
                string.Format(@"
                            select * from 
                            ( 
                            select ROW_NUMBER() OVER (ORDER BY {3} {4}) as 序号, * from 
                            (
                             {0}
                            ) it
                            )  as ot where ot.序号 between {1} and {2}
                            ORDER BY {3} {4} "
                            , queyrStr, pageSize*(pageIndex-1)+1, pageSize*pageIndex, sortFields, direction);

            return sorQuery;
        }        

        public int getSumFromSql(string sql)
        {
            // The total is the row count of the whole unpaged result. Any exception is swallowed
            // and yields 0.
            int sum = 0;
            try
            {
                sum = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql).Rows.Count;
            }
            catch (Exception) { }
            return sum;
        }

        #endregion

        #region 物料管理查询
        /// <summary>
        /// insert into dbo.表名(属性1,属性2,属性3) values (属性1值,属性2值,报警表名t),(属性1值,属性2值,报警表名t)...
        /// select * from t1 where a<>select * from t2...
        /// </summary>
        /// <param name="obj">MiscObj类型，包含输入信息</param>
        /// <returns>MiscObj类型，包含输出信息</returns>
        /// 
        public MiscObj MaterialMiscOp(MiscObj obj,out DataTable outDt)
        {
            MiscObj outObj = new MiscObj();
            int iResult=0;
            string inSql = obj.inSql;
            outDt = new DataTable();
            // The pattern is anchored and case-insensitive. Leading whitespace or text before the
            // keyword stops both branches from running, which leaves outObj empty and outDt as a
            // fresh empty table.
            if (!String.IsNullOrEmpty(inSql) && Regex.IsMatch(inSql, @"^(delete|update|insert)", RegexOptions.IgnoreCase))
            {
                try
                {
                    iResult=DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(inSql);                                                          
                    outObj.outNumber = iResult.ToString();
                }
                catch (Exception ex)
                {
                    // iResult is still 0 when the call throws, so a failure reports "0" alongside
                    // the message.
                    outObj.outNumber = iResult.ToString();
                    outObj.outError = ex.Message.ToString();
                }
            }
            if (!String.IsNullOrEmpty(inSql) && Regex.IsMatch(inSql, @"^(select)", RegexOptions.IgnoreCase))
            {
                try
                {
                    DataTable dtJson = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(inSql);
                    outDt = dtJson;
                    outObj.outNumber = dtJson.Rows.Count.ToString();
                    outObj.outResult = Robot.ConvertToJson.ToJson(dtJson);
                }
                catch (Exception ex)
                {
                    // iResult is never set on this path, so a failed query always reports "0".
                    outObj.outNumber = iResult.ToString();
                    outObj.outError = ex.Message.ToString();
                }
            }
            return outObj;            
        }


        /// <summary>
        /// 分页返回查询结果
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>返回json格式的分页结果</returns>
        public Result GetPagedCollection(PagedParam obj)
        {
            Result clReturn = new Result();

            string strQuery = obj.sql;//输入语句类似多条件集合查询 被整个赋值到这里

            string strResults = "";

            int sum = 0;

            // The check matches only these two spellings, so text such as "Select" skips the query
            // and returns sum 0 with an empty getMe.
            if (strQuery.Contains("select") || strQuery.Contains("SELECT"))
            {
                sum = getSumFromSql(strQuery);
                string sorQuery = paging(strQuery, obj.pageIndex, obj.pageSize, obj.sortFields, obj.direction);
                strResults = Robot.ConvertToJson.ToJson(DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sorQuery));

            }
            clReturn.currentPageIndex = obj.pageIndex;
            clReturn.totalRcdNum = sum;
            clReturn.getMe = strResults;
            return clReturn;
        }

        //将datatable表中列对应字段值返回为一个字符串
        public string getDtZhColumnString(DataTable dt)
        {
            //筛选出所有的列名为中文的字符列
            string columnName = string.Join(",", dt.Columns.Cast<DataColumn>().Where(dc => Regex.IsMatch(dc.ColumnName.Trim(), "[\u4e00-\u9fa5]+")).Select(dc => dc.ColumnName.ToString()).ToArray());
            // The unanchored pattern keeps any column whose name contains at least one character
            // in that range, such as 序号 added by paging. An empty string comes back when no column
            // matches.
            return columnName;
        }

        #endregion
    }
}
