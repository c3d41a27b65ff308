/*
 * Gives archive numbers, in sequence, to the rows of one configured table that belong to one work
 * order. The table is looked up by name in 表数据序列标识表, which holds its running 序列号. Its rows for the
 * case number are read and can be reordered by a column the caller names. Each row whose 档案编号 is
 * still empty gets the next 序列号 from a T-SQL batch that also stores the new value back. The return
 * value is the number of rows that were numbered, and statusCode and errMsg name the first check
 * that failed.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Data;
using System.Linq;

namespace PelraRel
{
    /// <summary>
    /// 自动生成编号
    /// </summary>
    public class FilesNOCreateOper
    {
        /// <summary>
        /// 自动生成编号
        /// </summary>
        /// <param name="table">要生成编号的表</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="sortKey">排序字段</param>
        /// <param name="order">顺逆序</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        public int FilesNOCreate(string table,string caseNo, string sortKey, string order, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int resultNum = 0;
            // Single quotes are doubled so the values can sit inside quoted SQL literals; a null
            // argument stays null.
            string safeCaseNo = caseNo?.Replace("'", "''");
            string tableKey = table?.Replace("'", "''");
            string strMaxNO = $"select * from 表数据序列标识表 where 表名='{tableKey}'";
            DataTable dtMaxNO= Robot.DatabaseHelper.Instance.ExecuteDataTable(strMaxNO, out errMsg);
            // ExecuteDataTable reports failure through errMsg, so any non-empty message, a missing
            // row or a null table all end with status 1001.
            if (dtMaxNO == null || dtMaxNO.Rows.Count == 0 || errMsg!="")
            {
                errMsg = "表数据序列标识表没有配置对应的序列号字段";
                statusCode = "1001";
                return 0;
            }
            // The configuration row exists but its 序列号 is blank, so there is no starting value to
            // count from.
            if (dtMaxNO.Rows[0]["序列号"].ToString().Equals(""))
            {
                errMsg = "表数据序列标识表没有配置对应的序列号编号";
                statusCode = "1002";
                return 0;
            }

            // Later queries use the table name read back from the configuration row, not the table
            // argument.
            string tableName = dtMaxNO.Rows[0]["表名"].ToString();
            string strCmd = string.Format(@"select * from {0} where 工单编号='{1}' ", tableName, safeCaseNo);
            DataTable dtTableFile = Robot.DatabaseHelper.Instance.ExecuteDataTable(strCmd, out errMsg);
            // Ordering is applied only when the first query succeeded and both sortKey and order
            // are given. The query then runs again with an order by clause, which sets the order
            // in which numbers are given out.
            if (dtTableFile != null && errMsg == "" && !string.IsNullOrWhiteSpace(sortKey) && !string.IsNullOrWhiteSpace(order))
            {
                if (dtTableFile.Columns.Contains(sortKey))
                {
                    // An order of "-1" sorts ascending and any other value sorts descending.
                    // Closing brackets are doubled so the column name stays inside [ ].
                    strCmd += string.Format(" order by [{0}] {1}", sortKey.Replace("]", "]]"), order == "-1" ? "asc" : "desc");
                    dtTableFile = Robot.DatabaseHelper.Instance.ExecuteDataTable(strCmd, out errMsg);
                }
                else
                {
                    // An unknown sort column clears the result, so the caller gets status 1003.
                    dtTableFile = null;
                }
            }

            // Status 1003 also covers a case number that matches no rows.
            if (dtTableFile == null || errMsg != "" || dtTableFile.Rows.Count == 0)
            {
                errMsg = "可能是获取数据失败或者没有用户";
                statusCode = "1003";
                return 0;
            }

            foreach (DataRow dr in dtTableFile.Rows)
            {
                // Rows that already have 档案编号 are skipped, so running this again numbers only the
                // rows added since.
                if (dr["档案编号"].ToString().Equals(""))
                {
                  
                 // updlock and holdlock keep the sequence row locked until commit, so two callers
                 // cannot read the same value. @@ERROR is added after each update, and any error
                 // rolls back both updates. For example, a stored 序列号 of 41 gives this row 42 and
                 // stores 42.
                 string strUpdate=$@"begin transaction
                             declare @sumError int=0
                             declare @maxNO int = 0 
                             select @maxNO=(序列号+1) from 表数据序列标识表 with (updlock, holdlock) where 表名='{tableKey}' 
                             update 表数据序列标识表 set 序列号=@maxNO where 表名='{tableKey}'
                             set @sumError = @sumError+@@ERROR
                             update {tableName} set 档案编号=@maxNO where ID={DBTool.ToInt(dr["ID"])}
                             set @sumError = @sumError+@@ERROR
                             if @sumError = 0 
                             begin 
                             commit transaction  
                             end
                             else 
                             begin
                             rollback transaction  
                             end";
                // errMsg is passed by reference and later rows can overwrite it. The count grows
                // only when ExecuteNonQuery returns a positive value.
                int intCreateResult = Robot.DatabaseHelper.Instance.ExecuteNonQuery(strUpdate, ref errMsg);
                resultNum = intCreateResult > 0 ? resultNum + 1 : resultNum;
                }
               
            }
            return resultNum;


        }
    }
}
