/*
 * Counts devices due for a scrap reminder. From October onward it reads every ledger table listed
 * in 设备养护配置表. It counts the rows that are enabled, not deleted, and started during the calendar
 * year eight years back, when their 业务名称 appears in tag. Before October it returns false with a
 * count of 0.
 */
using CityServer.Lawer;
using Newtonsoft.Json;
using Robot;
using System;
using System.Data;
using System.Linq;

namespace CityServer.SelveLia.Device.Notification
{
    /// <summary>
    /// 设备报废到期提醒通知
    /// </summary>
    public class ScrapReminderNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            bool hasOwn = false;
            DateTime now = DateTime.Now;
            int month = now.Month;
            // Devices are due in their eighth year, e.g. in 2024 it checks those started in 2016.
            int year = now.Year - 8;
            string endTime = year + "-12-31 23:59:59";
            string beginTime = year + "-01-01 00:00:00";
            int num = 0;
            // Only October to December produce a reminder; earlier months skip all queries.
            if (month > 9)
            {
                int numTemp = 0;
                string sqlTableName = "select distinct 设备台账表 as tableName from 设备养护配置表";
                foreach (DataRow rowTable in DatabaseHelper.Instance.ExecuteDataTable(sqlTableName).Rows)
                {
                    string tableName = rowTable["tableName"].ToString();
                    string sqlYw = "select 业务名称 from " + tableName + " where (是否删除 = 0 or 是否删除 is null) and (状态 = '启用') " +
                                    " and  启用时间 <= '" + endTime + "' and 启用时间 >= '" + beginTime + "'";
                    foreach (DataRow rowYw in DatabaseHelper.Instance.ExecuteDataTable(sqlYw).Rows)
                    {
                        // A device counts when the tag text contains its 业务名称, so tag restricts
                        // which business types count.
                        if (tag.Contains(rowYw["业务名称"].ToString()))
                        {
                            numTemp++;
                        }
                    }
                }
                num = numTemp;
                hasOwn = true;
            }
            tip.Count = num;
            return hasOwn;
        }
    }
}
