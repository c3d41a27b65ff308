// Written from the contract (IREST) and its Expense model: the road repair expenses (路面修复费用), each entry's fields
// as setExpense names them (登记人, 费用类别, 类型, 名称, 收款人, the amounts and their times, 说明), kept in
// 路面修复费用表 (schema/054); updateExpense records who changed it and when, queryExpense and getExpenseDict read
// them by 费用类别, 收款人 and a text in 名称 or 说明, delExpense removes those of the ids given.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class REST
    {
        private const string ExpenseColumns = "费用类别, 类型, 名称, 收款人, 初审金额, 审计调整金额, 调整时间, 累计初审金额, 本次付款金额, 付款时间, 累计付款金额, 说明";

        private static List<SqlParameter> ExpenseValues(string expenseType, string type, string name, string payee, string primaryAmount, string adjustedAmount, string adjustTime, string primaryTotal, string payment, string paymentTime, string total, string desp)
        {
            object[] values = { expenseType, type, name, payee, primaryAmount, adjustedAmount, adjustTime, primaryTotal, payment, paymentTime, total, desp };
            // Parameters are named by position, @p0 to @p11, and a null value becomes DBNull so
            // the column is written as SQL NULL; for example, payee sits at index 3, so it becomes
            // @p3, which pairs with 收款人, the fourth column.
            return values.Select((v, i) => new SqlParameter("@p" + i, (object)v ?? DBNull.Value)).ToList();
        }

        public Status setExpense(string inputer, string inputTime, string expenseType, string type, string name, string payee, string primaryAmount, string adjustedAmount, string adjustTime, string primaryTotal, string payment, string paymentTime, string total, string desp)
        {
            List<SqlParameter> ps = ExpenseValues(expenseType, type, name, payee, primaryAmount, adjustedAmount, adjustTime, primaryTotal, payment, paymentTime, total, desp);
            ps.Add(new SqlParameter("@inputer", (object)inputer ?? DBNull.Value));
            // A blank or whitespace inputTime falls back to the server's current time; any other
            // string is passed to the database as given.
            ps.Add(new SqlParameter("@inputTime", string.IsNullOrWhiteSpace(inputTime) ? (object)DateTime.Now : inputTime));
            string err;
            // Range(0, 12) must equal the number of names in ExpenseColumns, so that placeholders
            // @p0 to @p11 line up with those columns in order.
            DataBaseHelper.ExecuteNonQuery("insert into 路面修复费用表 (" + ExpenseColumns + ", 登记人, 登记时间) values (" + string.Join(", ", Enumerable.Range(0, 12).Select(i => "@p" + i)) + ", @inputer, @inputTime)", ps.ToArray(), out err);
            return err == "" ? new Status { statusCode = "0000" } : new Status { statusCode = "1002", errMsg = "EX1002：费用登记失败" + err };
        }

        public Status updateExpense(string updatePerson, string updateTime, string expenseType, string type, string name, string payee, string primaryAmount, string adjustedAmount, string adjustTime, string primaryTotal, string payment, string paymentTime, string total, string desp, int id)
        {
            List<SqlParameter> ps = ExpenseValues(expenseType, type, name, payee, primaryAmount, adjustedAmount, adjustTime, primaryTotal, payment, paymentTime, total, desp);
            ps.Add(new SqlParameter("@person", (object)updatePerson ?? DBNull.Value));
            ps.Add(new SqlParameter("@time", string.IsNullOrWhiteSpace(updateTime) ? (object)DateTime.Now : updateTime));
            ps.Add(new SqlParameter("@id", id));
            // Splitting on ", " gives back the column names in the same order, so column i is set
            // from @p i; this depends on the separator in ExpenseColumns staying exactly ", ".
            string[] columns = ExpenseColumns.Split(new[] { ", " }, StringSplitOptions.None);
            string err;
            int n = DataBaseHelper.ExecuteNonQuery("update 路面修复费用表 set " + string.Join(", ", columns.Select((c, i) => c + " = @p" + i)) + ", 修改人 = @person, 修改时间 = @time where ID = @id", ps.ToArray(), out err);
            // Success needs at least one changed row and an empty err; an id with no matching row
            // returns 1002 carrying only the fixed message text.
            return n > 0 && err == "" ? new Status { statusCode = "0000" } : new Status { statusCode = "1002", errMsg = "EX1002：费用修改失败" + err };
        }

        private static List<Expense> QueryExpenses(string type, string payee, string content, out string err)
        {
            // "where 1=1" lets each optional filter append " and ..." without tracking whether it
            // is the first condition.
            string sql = "select * from 路面修复费用表 where 1=1";
            var ps = new List<SqlParameter>();
            if (!string.IsNullOrWhiteSpace(type)) { sql += " and 费用类别 = @type"; ps.Add(new SqlParameter("@type", type)); }
            // Payee and content are matched as substrings by wrapping them in %, and the content
            // text is tested against both 名称 and 说明; type must match 费用类别 exactly.
            if (!string.IsNullOrWhiteSpace(payee)) { sql += " and 收款人 like @payee"; ps.Add(new SqlParameter("@payee", "%" + payee + "%")); }
            if (!string.IsNullOrWhiteSpace(content)) { sql += " and (名称 like @content or 说明 like @content)"; ps.Add(new SqlParameter("@content", "%" + content + "%")); }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by ID desc", ps.ToArray(), out err);
            var list = new List<Expense>();
            // If the read fails, dt is null, so the caller gets an empty list and the message
            // arrives through err.
            if (dt == null) return list;
            foreach (DataRow r in dt.Rows)
            {
                list.Add(new Expense
                {
                    id = DBTool.ToInt(r["ID"]), expenseType = DBTool.ToString(r["费用类别"]), type = DBTool.ToString(r["类型"]), name = DBTool.ToString(r["名称"]),
                    payee = DBTool.ToString(r["收款人"]), primaryAmount = DBTool.ToString(r["初审金额"]), adjustedAmount = DBTool.ToString(r["审计调整金额"]),
                    adjustTime = DBTool.ToString(r["调整时间"]), primaryTotal = DBTool.ToString(r["累计初审金额"]), payment = DBTool.ToString(r["本次付款金额"]),
                    paymentTime = DBTool.ToString(r["付款时间"]), total = DBTool.ToString(r["累计付款金额"]), desp = DBTool.ToString(r["说明"])
                });
            }
            return list;
        }

        public Results<Expense> queryExpense(string type, string payee, string content, int pageNumber, int pageSize)
        {
            string err;
            List<Expense> all = QueryExpenses(type, payee, content, out err);
            var result = new Results<Expense>();
            result.say.statusCode = err == "" ? "0000" : "1004";
            result.say.errMsg = err;
            result.totalRcdNum = all.Count;
            result.currentPageIndex = pageNumber;
            // Paging happens after all matching rows are read: page 3 with size 10 skips 20 rows
            // and takes rows 21 to 30. A zero or negative page number or size returns every row,
            // and totalRcdNum always holds the full count.
            result.getMe = pageNumber > 0 && pageSize > 0 ? all.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList() : all;
            return result;
        }

        public Results<Expense> getExpenseDict(string content, string type)
        {
            string err;
            var result = new Results<Expense>();
            // No payee filter is applied here, and totalRcdNum and currentPageIndex keep their
            // default values.
            result.getMe = QueryExpenses(type, null, content, out err);
            result.say.statusCode = err == "" ? "0000" : "1004";
            result.say.errMsg = err;
            return result;
        }

        public Status delExpense(string idArr)
        {
            string[] ids = (idArr ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int id;
            // Empty entries are dropped first, so "3,,4" yields two ids. A single non-integer
            // entry rejects the whole request, so "3,x" deletes nothing, and a null or empty idArr
            // is rejected as well.
            if (ids.Length == 0 || ids.Any(i => !int.TryParse(i, out id)))
                return new Status { statusCode = "1004", errMsg = "EX1004：费用ID格式错误" };
            string err;
            // Each id gets its own parameter, @id0, @id1 and so on. Ids that match no row are
            // skipped silently, and the status is "0000" whenever err is empty.
            DataBaseHelper.ExecuteNonQuery("delete from 路面修复费用表 where ID in (" + string.Join(", ", ids.Select((x, i) => "@id" + i)) + ")",
                ids.Select((x, i) => new SqlParameter("@id" + i, int.Parse(x))).ToArray(), out err);
            return err == "" ? new Status { statusCode = "0000" } : new Status { statusCode = "1002", errMsg = err };
        }
    }
}
