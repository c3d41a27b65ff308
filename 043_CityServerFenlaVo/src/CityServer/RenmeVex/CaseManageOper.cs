/*
 * Runs a paged query over hydrant duty records and returns each row as a JSON object string,
 * skipping rows marked deleted and optionally filtering by case number and node name. The total
 * count is computed from the same WHERE fragment before paging is applied. When paging is
 * requested, the sort fields are checked by IsSortFieldList before they reach the paged SQL
 * builder. Errors come back through the statusCode and errMsg out parameters rather than as
 * exceptions.
 */
using System.Collections.Generic;
using CityServer.Lawer;
using System.Data;
using System.Data.SqlClient;
using CityWorkFlow.Entity;
using System.Data.OleDb;
using CityServer.LogManager;
using Newtonsoft.Json;
using CityWorkFlow.Module;
using CityServer.GISProject;

namespace CityServer.RenmeVex
{
    public class CaseManageOper
    {
        #region 查询消火栓履职记录
        /// <summary>
        /// 查询消火栓履职记录
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="totalNum">记录总数</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="nodeName">节点名称</param>
        public List<string> GetHydrantRecord(int pageSize, int pageIndex, string sortFields, string direction, string caseNo, string nodeName, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            List<string> list = new List<string>();

            //获取总数
            string strWhere = "";
            strWhere += string.Format(" and (是否删除 <>1 or 是否删除 is null)");
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                // Single quotes are doubled because the value is placed inside a quoted SQL
                // literal.
                strWhere += string.Format(" and 案件编号 = '{0}'", caseNo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                strWhere += string.Format(" and 节点名称 = '{0}'", nodeName.Replace("'", "''"));
            }

            // The total is counted before paging, over every matching row not marked deleted. A null 是否删除
            // counts as not deleted.
            totalNum = DataBaseHelper.GetRecordCount(strWhere, out errMsg);

            //分页查询
            if (pageSize > 0 && pageIndex > 0)
            {
                // Validation runs only on the paged path, and an invalid list returns an empty
                // list while keeping the totalNum already computed.
                if (!IsSortFieldList(sortFields))
                {
                    statusCode = "1008";
                    errMsg = "排序字段无效！";
                    return list;
                }
                // Worked example: pageSize 10 and pageIndex 2 give startPage 11 and endPage 21.
                int startPage = pageSize * (pageIndex - 1) + 1;
                int endPage = pageSize * pageIndex + 1;
                strWhere = DataBaseHelper.GetPagedQuerySql2(strWhere, sortFields, startPage, endPage, direction == "desc");
            }

            // strWhere holds the string returned by GetPagedQuerySql2 when paging was requested,
            // and the bare WHERE fragment otherwise.
            DataTable dt = DataBaseHelper.ExecuteDataTable(strWhere, out errMsg);
            // Any error text replaces the errMsg from the count step with a generic message, and
            // the list stays empty.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Each row becomes a dictionary keyed by column name, so the JSON keys
                        // match the database column names.
                        row[dc.ColumnName] = dr[dc];
                    }
                    list.Add(JsonConvert.SerializeObject(row));
                }
            }
            return list;
        }

        /// <summary>
        /// 判断排序字段是否为逗号分隔的列名
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        private static bool IsSortFieldList(string sortFields)
        {
            // A null or blank list counts as valid.
            if (string.IsNullOrWhiteSpace(sortFields))
            {
                return true;
            }
            foreach (string field in sortFields.Split(','))
            {
                string name = field.Trim();
                // An empty segment such as in "a,,b" or "a," fails.
                if (name.Length == 0)
                {
                    return false;
                }
                foreach (char c in name)
                {
                    // char.IsLetterOrDigit accepts Unicode letters, so Chinese column names pass,
                    // but a space fails, which rejects "name desc".
                    if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion
    }
}
