/*
 * Counts pipeline records per time period for an added layer and a scrapped layer and merges the
 * counts into one list, each entry tagged "add" or "scrap". Both queries share one GisDataHelp,
 * which turns a layer name into its table name. Either query is skipped when its layer name or
 * time field is null or empty. The dates come out in a slash form such as "2019/03". On any
 * exception, the rows already read are kept and the status becomes "-0000".
 */
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.directOperateGISDatabase;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;


namespace CityServer.RenmeVex
{
    /// <summary>
    /// 接口29名:获取管线消减变化情况
    /// </summary>
    public class PipeLineChangeCurveOpr
    {
        public List<PipeLineChangeCurve> GetPipeLineChangeCurveData(string addLayerName, string addTimeFiled, string scrapLayerName, string scrapTimeField, out string statusCode, out string errMsg)
        {
            List<PipeLineChangeCurve> list = new List<PipeLineChangeCurve>();
            statusCode = "0000";
            errMsg = "";
            try
            {
                using (GisDataHelp gisHelper = new GisDataHelp())
                {
                    if (string.IsNullOrEmpty(addLayerName) == false && string.IsNullOrEmpty(addTimeFiled) == false)
                    {
                        string tableName = gisHelper.GetTableName(addLayerName, ClsType.空间数据, TableType.系统表);
                        string timeColumn = QuoteIdentifier(addTimeFiled);
                        // Rows with a null time are counted together under 198301, which GetDate
                        // turns into "1983/01" like any other six-character value.
                        string sql = "select isnull(" + timeColumn + ",198301) date,count(0) count from " + tableName + " group by isnull(" + timeColumn + ",198301)";
                        using (DbDataReader objReader = gisHelper.QueryReader(sql))
                        {
                            while (objReader.Read())
                            {
                                list.Add(new PipeLineChangeCurve() { type = "add", date = GetDate(objReader["date"].ToString()), count = Convert.ToInt32(objReader["count"]) });
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(scrapLayerName) == false && string.IsNullOrEmpty(scrapTimeField) == false)
                    {
                        string tableName = gisHelper.GetTableName(scrapLayerName, ClsType.空间数据, TableType.系统表);
                        string timeColumn = QuoteIdentifier(scrapTimeField);
                        // Style 120 formats a date as "yyyy-mm-dd hh:mi:ss", and varchar(7) keeps
                        // only "yyyy-mm". For example, 2019-03-15 becomes "2019-03" and then
                        // "2019/03".
                        string sql = "select Convert(varchar(7)," + timeColumn + ",120) date,count(0) count from " + tableName +
                            " group by Convert(varchar(7)," + timeColumn + ",120)";
                        using (DbDataReader objReader = gisHelper.QueryReader(sql))
                        {
                            while (objReader.Read())
                            {
                                list.Add(new PipeLineChangeCurve() { type = "scrap", date = objReader["date"].ToString().Replace('-', '/'), count = Convert.ToInt32(objReader["count"]) });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The status stays "0000" unless this block runs. The list is still returned and
                // may hold the add rows read before the failure.
                statusCode = "-0000";
                errMsg = ex.Message;
            }
            return list;
        }

        /// <summary>
        /// 将字段名包装为带方括号的标识符
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            // Doubling each closing bracket keeps the name inside one identifier. For example,
            // "a]b" becomes "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 填充日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public string GetDate(string date)
        {
            // "2015" becomes "2015/01" and "201503" becomes "2015/03". Strings of any other length
            // pass through unchanged.
            if (date.Length == 4)
                date = date + "/01";
            else if (date.Length == 6)
                date = date.Substring(0, 4) + "/" + date.Substring(4);
            return date;
        }
    }
}
