/*
 * Counts rows of 爆管抢修工程工单表 grouped by one caller-named column, optionally within a 接到报修时间 range,
 * and returns one CaseRepairModel per distinct non-empty value with its count as text.
 */
using CityServer.Lawer;
using CityServer.EvleVik.Model;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.EvleVik.DAL
{
    public class StatisticsOper
    {
        public List<CaseRepairModel> GetCaseRepairInfo(string type, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string query = "";
            List<CaseRepairModel> cargo = new List<CaseRepairModel>();

            // type is spliced in as a column name, so it must be non-blank and made only of
            // letters, digits or underscores; otherwise the method returns EX1001 with an empty
            // list.
            if (string.IsNullOrWhiteSpace(type) || !type.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
            {
                statusCode = "EX1001";
                errMsg = "参数错误请检查！";
                return cargo;
            }
            query = "select " + type + " as 类型,count(" + type + ") as 总数 from 爆管抢修工程工单表 where " + type + 
                " is not null and " + type + " <> ''";

            // Both dates are required for the range, and BETWEEN includes both ends.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                query = query + " and 接到报修时间 BETWEEN '" + DBTool.ToDateString(dateFrom) + "' and '" + DBTool.ToDateString(dateTo) + "'";

            query = query + " group by " + type;
            DataTable dtRslt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(query,out errMsg);

            // On any database message the status becomes EX1001 and the list is returned empty.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                return cargo;
            }

            foreach (DataRow row in dtRslt.Rows)
            {
                CaseRepairModel itemOptionList = new CaseRepairModel();
                itemOptionList.类型 = DBTool.ToString(row["类型"]);
                itemOptionList.总数 = DBTool.ToString(row["总数"]);
                cargo.Add(itemOptionList);
            }
            return cargo;
        }

    }
}
