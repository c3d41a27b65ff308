/*
 * Computes how complete the rows of the survey sub-tables are and stores the result as a small
 * JSON text, {"wcd":"NN%","wczt":status}, in a column of [调研记录表] keyed by [调研编号]. CalResearchWCD
 * does the counting for every sync method. SyncResearchWZD maps a sub-table to its column. The two
 * SyncResearchWZD_ variants average per-row ratios over all rows of one survey. IsSubmited reads
 * that stored JSON back, so a "已完成" status already saved is kept when the ratio is rewritten.
 * DelWaterInfo and BeforeEditDMAReserach handle the plant child tables and the edit step.
 */
using CityServer.Lawer;
using CityServer.AICares.SupportClass;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Data;
using System.Web;

namespace CityServer.SCADAServer
{
    public class DMAResearchTools
    {
        /// <summary>
        /// Doubles single quotes so the text can sit inside a '...' SQL literal. Null stays null,
        /// and string concatenation turns it into nothing, so the caller's SQL gets ''.
        /// </summary>
        private static string SqlLiteral(string text)
        {
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>
        /// Reads the sub-table's own [完成状态] for the keyed row. A missing row, a null or a blank
        /// value all become "未完成".
        /// </summary>
        private static string GetResearchWCQK(string tableName, string key, string value,out string errMsg)
        {
            string SQLStr = "select [完成状态] from " + tableName + " where " + key + "='" + SqlLiteral(value) + "'";
            string newValue = DBTool.ToString(DataBaseHelper.ExecuteScalar(SQLStr, out errMsg));
            if (string.IsNullOrWhiteSpace(newValue))
            {
                newValue = "未完成";
            }
            return newValue;
        }

        /// <summary>
        /// Returns the share of non-blank cells, rounded to two places, over the columns listed as
        /// editable ([只读]=0) for this table in [工单表字段配置表]. For example, 3 rows × 4 columns with 9
        /// filled cells gives 9/12 = 0.75. When no columns are configured or no row matches, it
        /// returns 0.0. errMsg keeps only the last query's message.
        /// </summary>
        private static double CalResearchWCD(string tableName,string key,string value,out string errMsg)
        {
            errMsg = "";
            // FOR XML PATH('') joins the field names into one scalar, such as "a,b,c,". The
            // trailing comma is trimmed below before the list goes into the SELECT.
            string SQLStrField = "select [字段名]+',' from [工单表字段配置表] where [表名]='" + SqlLiteral(tableName) + "' and [只读]=0 for xml path('')";
            string columns = DBTool.ToString(DataBaseHelper.ExecuteScalar(SQLStrField,out errMsg));
            if (string.IsNullOrWhiteSpace(columns))
            {
                return 0.0;
            }
            columns = columns.TrimEnd(',');
            string SQLStr = "select " + columns + " from " + tableName + " where " + key +" = '"+SqlLiteral(value)+"'";
            DataTable table = DataBaseHelper.ExecuteDataTable(SQLStr,out errMsg);
            if (table == null || table.Rows.Count == 0)
            {
                return 0.0;
            }
            // The column count comes from the returned table, so it always matches the configured
            // list that was queried.
            int ColumnsCount = table.Columns.Count;
            int completed = 0;

            foreach (DataRow row in table.Rows)
            {
                for (int i = 0; i < ColumnsCount; i++)
                {
                    string value1 = DBTool.ToString(row[i]);
                    if (!string.IsNullOrWhiteSpace(value1))
                    {
                        completed++;
                    }
                }
            }
            return Math.Round(completed * 1.0 / (ColumnsCount * table.Rows.Count), 2);
        }

        /// <summary>
        /// Only the six sub-tables in the switch have a column in [调研记录表]. Any other name is
        /// rejected before any query runs. The method returns an empty string only when the update
        /// touches exactly one row.
        /// </summary>
        internal static string SyncResearchWZD(string tableName, string key, string value)
        {
            string errMsg = "";
            string fieldName = "";
            switch (tableName)
            {
                case "供水概况调研表":
                    fieldName = "供水概况完成度";
                    break;
                case "管网基本情况调研表":
                    fieldName = "管网基本情况完成度";
                    break;
                case "用户基本情况调研表":
                    fieldName = "用户基本情况完成度";
                    break;
                case "管理基本情况调研表":
                    fieldName = "管理基本情况完成度";
                    break;
                case "信息化建设基本情况调研表":
                    fieldName = "信息化建设完成度";
                    break;
                case "现场考察表":
                    fieldName = "现场考察完成度";
                    break;
                default:
                    break;
            }
            if (string.IsNullOrWhiteSpace(fieldName))
            {
                return "调研字表错误";
            }
            double wcd = CalResearchWCD(tableName, key, value,out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return errMsg;
            }
            // Turns the ratio into a percentage string, so 0.75 becomes "75%".
            string wcdStr = (wcd * 100).ToString() + "%";
            // A column whose stored status is already "已完成" stays that way. Otherwise the status
            // comes from the sub-table row.
            string wczt = IsSubmited(fieldName, value) ? "已完成" : GetResearchWCQK(tableName, key, value, out errMsg);
            string innerJsonStr = "\"wcd\":\"" + wcdStr + "\",\"wczt\":\"" + wczt + "\"";
            string jsonStr = "{" + innerJsonStr + "}";
            string SQLStr = "update [调研记录表] set " + fieldName + "='" + SqlLiteral(jsonStr) + "' where [调研编号]='" + SqlLiteral(value) + "'";
            return DataBaseHelper.ExecuteNonQuery(SQLStr, out errMsg) == 1 ? "" : errMsg;
        }

        /// <summary>
        /// Parses the JSON stored in the given column of [调研记录表]. It returns true only when its
        /// "wczt" is exactly "已完成". A blank value, text that will not parse, or a missing key all
        /// give false.
        /// </summary>
        public static bool IsSubmited(string field, string caseNo)
        {
            string sql = "select " + field + " from 调研记录表 where 调研编号='" + SqlLiteral(caseNo) + "'";
            string errMsg = "";
            string jsonStr = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, out errMsg));
            if (string.IsNullOrWhiteSpace(jsonStr))
            {
                return false;
            }
            try
            {
                JsonObj jsonObj = JsonObj.Parse(jsonStr);
                string wczt = (string)jsonObj["wczt"];
                return "已完成".Equals(wczt);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// First finds the survey number of the keyed row. Then, for each plant row of that survey,
        /// it averages four ratios: the plant row itself plus its rows in three child tables linked
        /// by [水厂ID]. The final value is the mean over all plants. If no plant row exists, it
        /// returns "" and writes nothing.
        /// </summary>
        public static string SyncResearchWZD_WaterWork(string tableName, string key, string value)
        {
            string errMsg = "";
            string SQLStr = "select [调研编号] from " + tableName + " where " + key + "='" + SqlLiteral(value) + "'";
            string JPB_CASENO = DBTool.ToString(DataBaseHelper.ExecuteScalar(SQLStr, out errMsg));
            if (string.IsNullOrWhiteSpace(JPB_CASENO))
            {
                return errMsg;
            }
            string SQLStr1 = "select * from 水厂基本情况调研表 where 调研编号='" + SqlLiteral(JPB_CASENO) + "'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(SQLStr1, out errMsg);
            if (dt == null)
            {
                return errMsg;
            }
            int cnt = dt.Rows.Count;
            if (cnt == 0)
            {
                return "";
            }
            // Every plant counts equally. For two plants whose four ratios are (1, 0.5, 0.5, 0)
            // and (1, 1, 1, 1), the total is 0.5×0.25×2 + 0.5×0.25×4 = 0.75.
            double weight = 1.0 / cnt;
            double totalWczt = 0;
            foreach (DataRow row in dt.Rows)
            {
                int id = DBTool.ToInt(row["ID"]);
                double wcd = CalResearchWCD("水厂基本情况调研表", "ID", id.ToString(), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }
                double wcd1 = CalResearchWCD("取供售水量情况表", "水厂ID", id.ToString(), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }
                double wcd2 = CalResearchWCD("泵房及相关设备设施表", "水厂ID", id.ToString(), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }
                double wcd3 = CalResearchWCD("水厂三耗", "水厂ID", id.ToString(), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }
                totalWczt += weight * 0.25 * (wcd + wcd1 + wcd2 + wcd3);
            }
            totalWczt = Math.Round(totalWczt,2);
            string wcdStr = (totalWczt * 100).ToString() + "%";
            // The status here never comes from a sub-table. It is "已完成" only if the stored JSON
            // already says so, and "未完成" otherwise.
            string wczt = IsSubmited("水厂基本情况完成度", JPB_CASENO) ? "已完成" : "未完成";
            string innerJsonStr = "\"wcd\":\"" + wcdStr + "\",\"wczt\":\"" + wczt + "\"";
            string jsonStr = "{" + innerJsonStr + "}";
            string SQLStr2 = "update [调研记录表] set [水厂基本情况完成度]='" + SqlLiteral(jsonStr) + "' where [调研编号]='" + SqlLiteral(JPB_CASENO) + "'";
            return DataBaseHelper.ExecuteNonQuery(SQLStr2, out errMsg) == 1 ? "" : errMsg;
        }

        /// <summary>
        /// Works like the water-plant version, but uses the same table both to find the survey
        /// number and to list its rows. The result is a plain average of one ratio per row. Three
        /// rows at 1, 0.5 and 0 give 0.5, stored as "50%".
        /// </summary>
        public static string SyncResearchWZD_BFBZBZ(string tableName, string key, string value)
        {
            string errMsg = "";
            string SQLStr = "select [调研编号] from " + tableName + " where " + key + "='" + SqlLiteral(value) + "'";
            string JPB_CASENO = DBTool.ToString(DataBaseHelper.ExecuteScalar(SQLStr, out errMsg));
            if (string.IsNullOrWhiteSpace(JPB_CASENO))
            {
                return errMsg;
            }
            string SQLStr1 = "select * from " + tableName + " where 调研编号='" + SqlLiteral(JPB_CASENO) + "'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(SQLStr1, out errMsg);
            if (dt == null)
            {
                return errMsg;
            }
            int cnt = dt.Rows.Count;
            if (cnt == 0)
            {
                return "";
            }
            double weight = 1.0 / cnt;
            double totalWczt = 0;
            foreach (DataRow row in dt.Rows)
            {
                int id = DBTool.ToInt(row["ID"]);
                double wcd = CalResearchWCD(tableName, "ID", id.ToString(), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    return errMsg;
                }
                totalWczt += weight * wcd;
            }
            totalWczt = Math.Round(totalWczt, 2);
            string wcdStr = (totalWczt * 100).ToString() + "%";
            string wczt = IsSubmited("加压泵站配置完成度", JPB_CASENO) ? "已完成" : "未完成";
            string innerJsonStr = "\"wcd\":\"" + wcdStr + "\",\"wczt\":\"" + wczt + "\"";
            string jsonStr = "{" + innerJsonStr + "}";
            string SQLStr2 = "update [调研记录表] set [加压泵站配置完成度]='" + SqlLiteral(jsonStr) + "' where [调研编号]='" + SqlLiteral(JPB_CASENO) + "'";
            return DataBaseHelper.ExecuteNonQuery(SQLStr2, out errMsg) == 1 ? "" : errMsg;
        }

        /// <summary>
        /// Deletes the plant's rows from all three child tables in one transaction, so either all
        /// three deletes apply or none do. It returns "" on success and a fixed message on failure.
        /// </summary>
        internal static string DelWaterInfo(string tableName, string id)
        {
            ArrayList SQLStrArray = new ArrayList();
            string SQLStr1 = "delete [取供售水量情况表] where [水厂ID]='" + SqlLiteral(id) + "'";
            SQLStrArray.Add(SQLStr1);
            string SQLStr2 = "delete [泵房及相关设备设施表] where [水厂ID]='" + SqlLiteral(id) + "'";
            SQLStrArray.Add(SQLStr2);
            string SQLStr3 = "delete [水厂三耗] where [水厂ID]='" + SqlLiteral(id) + "'";
            SQLStrArray.Add(SQLStr3);
            return DataBaseHelper.ExecuteTransation(SQLStrArray)?"":"同步删除水厂附属信息失败";
        }

        /// <summary>
        /// If the sub-table row is already stored as "已完成", it writes that status into the first
        /// field in nodeMeta.Values named 完成状态. This keeps the value carried in the node the same
        /// as the stored one. For any other stored status, it leaves nodeMeta unchanged.
        /// </summary>
        public static void BeforeEditDMAReserach(string tableName, string key, string value, TelnoDex.FlowNodeMeta nodeMeta)
        {
            string SQLStr = "select [完成状态] from " + tableName + " where " + key + "='" + SqlLiteral(value) + "'";
            string errMsg = "";
            string wcqk = DBTool.ToString(DataBaseHelper.ExecuteScalar(SQLStr, out errMsg));
            if ("已完成".Equals(wcqk))
            {
                TelnoDex.TableValue tableValue = nodeMeta.Values.Find(temp => temp.FieldName == "完成状态");
                if (tableValue != null)
                {
                    tableValue.FieldValue = "已完成";
                }
            }
        }
    }
}
