/*
 * Counts touch-pass events that are due and still open, for a new-task notification. It reads
 * CIV_TOUCHPASS rows with 事件状态 0, 是否存在 1 and a 碰通日期 no later than now, optionally for one 检测人员ID.
 * It then removes every ID returned by the test-record query and stores the rest in tip.Count.
 */
using System;
using System.Data;
using Robot;
using CityServer.Lawer;
using System.Collections.Generic;

namespace CitySvr_Biz_BRARILIN.Module
{
    public class TouchNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            try
            {
                // Reset first, so any path that finds nothing leaves 0.
                tip.Count = 0;
                string sql = "SELECT * FROM [CIV_TOUCHPASS] WHERE 碰通日期<=CONVERT(VARCHAR,GETDATE(),120) AND [事件状态]=0 AND 是否存在=1";
                // An ID qualifies when one of its test records falls in the same day window as
                // today, counted from 碰通日期: day 0, days 1 to 6, or day 7 on with 事件状态 1; any ID
                // with 事件状态 1 qualifies too.
                string testsql = @"SELECT DISTINCT TESTT.[TOUCHPASS_ID] FROM [CIV_TOUCHPASS_TEST] AS TESTT 
                                   LEFT JOIN CIV_TOUCHPASS AS TOUCHT ON TESTT.TOUCHPASS_ID=TOUCHT.ID
                                   WHERE  ((DATEDIFF(D,TOUCHT.[碰通日期],TESTT.[检测日期])=0 AND DATEDIFF(D,TOUCHT.[碰通日期],GETDATE())=0)
                                   OR ((DATEDIFF(D,TOUCHT.[碰通日期],TESTT.[检测日期])>=1 AND DATEDIFF(D,TOUCHT.[碰通日期],TESTT.[检测日期])<7) AND (DATEDIFF(D,TOUCHT.[碰通日期],GETDATE())>=1 AND DATEDIFF(D,TOUCHT.[碰通日期],GETDATE())<7))
                                   OR (DATEDIFF(D,TOUCHT.[碰通日期],TESTT.[检测日期])>=7 AND DATEDIFF(D,TOUCHT.[碰通日期],GETDATE())>=7 AND TOUCHT.[事件状态]=1) OR TOUCHT.[事件状态]=1
                                   )";
                // userID 0 or below counts events for every tester.
                if (userID > 0)
                {
                    sql += " and [检测人员ID]=" + userID;
                }
                sql += "  and 是否存在=1";

                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (table != null && table.Rows.Count > 0)
                {
                    //检测记录表
                    DataTable testTable = DatabaseHelper.Instance.ExecuteDataTable(testsql);
                    if (testTable != null)
                    {
                        List<int> listID = new List<int>();
                        for (int j = 0; j < testTable.Rows.Count; j++)
                        {
                            DataRow dr = testTable.Rows[j];
                            listID.Add(Convert.ToInt32(dr["TOUCHPASS_ID"]));
                        }

                        DataRow[] resultDr = null;
                        if (listID.Count > 0)
                        {
                            string ids = string.Join(",", listID.ToArray());
                            // The exclusion runs in memory; e.g. tests found for IDs 3 and 8 leave
                            // only rows with other IDs.
                            resultDr = table.Select(" ID not in(" + ids + ")");
                        }
                        else
                        {
                            resultDr = table.Select();
                        }
                        tip.Count = resultDr.Length;
                    }
                }
                return true;
            }
            catch
            {
                // Any database or conversion error returns false.
                return false;
            }
        }
    }
}
