/*
 * Recomputes a DMA's monthly water-balance columns in the database and can then refresh its ILI
 * statistic. CorrectDMABalanceAndILI always runs the balance correction first, then takes the ILI
 * from BaseQuery.CalcDMAILI.
 */
using CityServer.DMA.SupportClasses;
using CityServer.Lawer;
using System;

namespace CityServer.DMA
{
    //子系统全局共用的基本操作函数
    public class BaseOper
    {
        public BaseOper()
        {
        }

        //校正DMA平衡
        public static void CorrectDMABalance(string dmaid, string month)
        {
            // ExecuteNonQuery reports failure through errMsg, so an empty errMsg means success.
            string sql = "", errMsg = "";
            try
            {
                //校正注册总量	漏损总量
                sql += string.Format(@"update CIV_DMA_WATER_BALANCE set 注册总量=isnull(计费计量用水量,0)+isnull(计费未计量用水量,0)
                                    +isnull(免费计量用水量,0)+isnull(免费未计量用水量,0),漏损总量=isnull(供水总量,0)-isnull(计费计量用水量,0)-isnull(计费未计量用水量,0)
                                    -isnull(免费计量用水量,0)-isnull(免费未计量用水量,0),自供产水量=isnull(供水总量,0)-isnull(外购供水量,0) where AreaID='{0}' and 年月='{1}' and (是否删除=0 or 是否删除 is null);"
                   , dmaid.Replace("'", "''"), month.Replace("'", "''"));

                // Missing quantities count as zero, and rows marked deleted are skipped; for
                // example, a supply of 100 with registered parts 30, 10, 5 and 5 gives a
                // registered total of 50 and a loss of 50.
                DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //校正DMA平衡和漏损
        public static void CorrectDMABalanceAndILI(string dmaid, string month)
        {
            string errMsg = "";
            try
            {
                //校正平衡
                CorrectDMABalance(dmaid, month);
                //校正漏损
                HistoryScadaItem item = BaseQuery.CalcDMAILI(dmaid, month);
                // A null result leaves the stored ILI unchanged. Appending -01 to month targets
                // the first-of-month Date row.
                if (item != null)
                {
                    DataBaseHelper.ExecuteNonQuery(string.Format("update CIV_DMA_OPER_MONTHSTAT set ILI={0} where AreaID='{1}' and Date='{2}'", item.value, dmaid.Replace("'", "''"), month.Replace("'", "''") + "-01"), out errMsg);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
