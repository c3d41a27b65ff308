/*
 * Pulls regulator readings from the view_ymwwbsj view and writes them into the 调压器养护反馈表 feedback
 * rows. SyncEquipDataForDYQ reads today's rows, or every row when isAll is non-blank, sorted by
 * TYZ_BH and then by vmdate descending. It cuts the sorted rows into runs that share one equipment
 * code and one day, and passes each run to updateData. updateData finds the newest matching
 * maintenance task for that code and day, keeps the latest reading per branch type, and issues one
 * UPDATE against the task's feedback ID. Messages about runs that had nothing to update are joined
 * and returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
using System.Data;
using CityServer.LogManager;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace CityServer.DorleLix.DAL
{
    public class SyncDYQDataOper
    {
        /// <summary>
        /// 同步前端小程序数据
        /// </summary>
        /// <param name="isAll">是否更新所有数据，非空更新所有的，空则更新当天的</param>
        /// <returns></returns>
        public static string SyncEquipDataForDYQ(string isAll)
        {
            string errMsg = "";
            Logger.Append(DateTime.Now, "SyncEquipDataForDYQ", "SyncEquipDataForDYQ", 0,
                "同步数据", "开始", "");
            // The window is today's date with the bounds written as text, and both comparisons are
            // strict, so rows stamped exactly 00:00:00 or 23:59:59 are not returned.
            string sql = @"select * from view_ymwwbsj where  vmdate > '" + DateTime.Now.ToString("yyyy-MM-dd") + @" 00:00:00'
                             and vmdate < '" + DateTime.Now.ToString("yyyy-MM-dd") + @" 23:59:59' order by TYZ_BH,vmdate desc";
            // Any non-blank isAll drops the date filter, but the sort stays the same. The grouping
            // below depends on that sort, because it only compares each row with the one before
            // it.
            if (!string.IsNullOrWhiteSpace(isAll))
            {
                sql = @"select * from view_ymwwbsj order by TYZ_BH,vmdate desc";
            }

            Logger.Append(DateTime.Now, "SyncEquipDataForDYQ", "SyncEquipDataForDYQ", 0,
                "同步数据", "sql查询语句:" + sql, "");

            string dbConnString = ConnectionStringManager.GetConnString("viewDB");
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, dbConnString, out errMsg);             

            // A failed query and an empty result give the same message, and in both cases no
            // feedback row is touched.
            if (dt == null || dt.Rows.Count < 1)
            {
                return "获取视图数据失败或暂无数据，请检查！";
            }
            Logger.Append(DateTime.Now, "SyncEquipDataForDYQ", "SyncEquipDataForDYQ", 0,
                "同步数据", "获取数据成功:" + dt.Rows.Count + "条数据", "");

            List<DataRow> tmpDRList = new List<DataRow>();
            // The current group is seeded with the first row, which the check above guarantees
            // exists, so the loop can always compare against a previous row.
            tmpDRList.Add(dt.Rows[0]);
            int index = 0;

            // With a single row the loop below never runs, so that row has to be sent to
            // updateData here.
            if (dt.Rows.Count == 1)
            {
                errMsg += updateData(tmpDRList);
            }

            for (int i = 1; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                // Index of the last row added to the current group. The new row is compared with
                // it.
                index = tmpDRList.Count - 1;

                // The day key is the text before the first space in the value's string form, so
                // rows with different times on the same date fall into the same group.
                string time1 = dt.Rows[i]["vmdate"].ToString().Split(' ')[0];
                string equipcode1 = dt.Rows[i]["TYZ_BH"].ToString();

                DataRow preDR = tmpDRList[index];
                string time2 = preDR["vmdate"].ToString().Split(' ')[0];
                string equipcode2 = preDR["TYZ_BH"].ToString();

                // For example, rows sorted as (A, day 1), (A, day 1), (A, day 2), (B, day 1) give
                // three groups. The first is sent when i=2 and the second when i=3, and the third
                // is sent by the last-row check at i=3.
                if (equipcode1 == equipcode2 && time1 == time2)
                {
                    tmpDRList.Add(dr);
                }
                else
                {
                    errMsg += updateData(tmpDRList);
                    // Once errMsg holds any text, every later group adds "---", even a group whose
                    // updateData call returned nothing.
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        errMsg += "---";
                    }
                    tmpDRList = new List<DataRow>();
                    tmpDRList.Add(dr);
                }

                // No later row will close the final group, so it is sent here on the last pass.
                if(i == dt.Rows.Count - 1 && tmpDRList.Count > 0)
                {
                    errMsg += updateData(tmpDRList);
                }
            }
            return errMsg;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // string.Format turns a null into an empty string, and each single quote is doubled so
            // the value can sit inside a quoted SQL literal.
            return string.Format("{0}", value).Replace("'", "''");
        }

        /// <summary>
        /// 修改养护反馈表数据
        /// </summary>
        /// <param name="drList"></param>
        /// <returns></returns>
        public static string updateData(List<DataRow> drList) {

            Logger.Append(DateTime.Now, "SyncEquipDataForDYQ", "SyncEquipDataForDYQ", 0,
                "同步数据", "同步数据为：" + JsonConvert.SerializeObject(drList), "");

            // Every row in a group shares the same equipment code and day, so the first row
            // supplies both for the lookup.
            string time = drList[0]["vmdate"].ToString().Split(' ')[0];
            string equipcode = drList[0]["TYZ_BH"].ToString();

            string errMsg = "";

            // The query joins the regulator ledger to its tasks by 计划ID and keeps tasks whose
            // start and end strictly enclose the day. Because it sorts by task ID descending, row
            // 0 is the highest-numbered task.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select A.材质,B.ID,B.反馈ID from [港华调压器台账表] A join 
                          [港华调压器任务表]  B on A.ID = B.计划ID where A.GIS编号 = '" + SqlText(equipcode) + @"'
                          and B.开始时间 < '" + SqlText(time) + @"' and B.结束时间 > '" + SqlText(time) + @"' order by B.ID desc");

           
            // Having no task for this code and day is the only case besides a negative feedback ID
            // where text is returned to the caller.
            if (dt == null || dt.Rows.Count < 1)
            {
                errMsg += equipcode + "未查询到养护记录;";
                return errMsg;
            }
            DataRow dr = dt.Rows[0];
            string feedbackid = dr["反馈ID"].ToString();
            // A negative 反馈ID is treated as "no feedback record yet". The group is skipped, and
            // the returned message names the code and the day.
            if (Convert.ToInt32(feedbackid) < 0)
            {
                errMsg += equipcode + "在" + time + "时间段内的没有反馈记录";
                return errMsg;
            }
            string material = dr["材质"].ToString();
            string mess = "";
            try
            {
                // If the material text contains 雷诺式, three branch types are read and written to
                // the 雷诺式, 辅调, 高辅 and 低辅 columns. Any other material reads only the first branch's
                // two paths and writes to the A/B columns.
                if (material.Contains("雷诺式"))
                {
                    JObject mainPath = new JObject();//主路
                    JObject subsidiaryPath = new JObject();//辅路
                    JObject subsidiaryHPath = new JObject();//高辅
                    for (int i = 0; i < drList.Count; i++)
                    {
                        if (drList[i]["VdAccTypeName"].ToString() == "第一支路（主路）")
                        {
                            // The group is sorted by vmdate descending, so the first matching row
                            // sets the values. Later rows only replace them if their time is
                            // strictly later, which means an equal time keeps the earlier row.
                            if (mainPath["time"] == null || Convert.ToDateTime(mainPath["time"]) < Convert.ToDateTime(drList[i]["vmdate"]))
                            {
                                mainPath["yxyl"] = DBTool.ToString(drList[i]["VdExitPress"]);
                                mainPath["qdyl"] = DBTool.ToString(drList[i]["VdCutOffPress"]);
                                mainPath["gbyl"] = DBTool.ToString(drList[i]["SingleClosePress"]);
                                mainPath["fsyl"] = DBTool.ToString(drList[i]["VdBleePerss"]);
                                mainPath["time"] = drList[i]["vmdate"].ToString();
                            }
                            
                        }
                        if (drList[i]["VdAccTypeName"].ToString() == "第一支路（副路）")
                        {
                            if (subsidiaryPath["time"] == null || Convert.ToDateTime(subsidiaryPath["time"]) < Convert.ToDateTime(drList[i]["vmdate"]))
                            {
                                subsidiaryPath["yxyl"] = DBTool.ToString(drList[i]["VdExitPress"]);
                                subsidiaryPath["qdyl"] = DBTool.ToString(drList[i]["VdCutOffPress"]);
                                subsidiaryPath["gbyl"] = DBTool.ToString(drList[i]["SingleClosePress"]);
                                subsidiaryPath["time"] = drList[i]["vmdate"].ToString();
                            }

                        }
                        if (drList[i]["VdAccTypeName"].ToString() == "第二支路（主路）")
                        {
                            if (subsidiaryHPath["time"] == null || Convert.ToDateTime(subsidiaryHPath["time"]) < Convert.ToDateTime(drList[i]["vmdate"]))
                            {
                                // For the second branch, VdExitPress is written to 高辅关闭压力 and
                                // VdCutOffPress to 低辅关闭压力.
                                subsidiaryHPath["gyl"] = DBTool.ToString(drList[i]["VdExitPress"]);
                                subsidiaryHPath["dyl"] = DBTool.ToString(drList[i]["VdCutOffPress"]);
                                subsidiaryHPath["time"] = drList[i]["vmdate"].ToString();
                            }
                        }

                    }
                    // Only keys that were set become SET assignments. A branch type with no
                    // matching rows therefore leaves those columns as they are.
                    if (mainPath["yxyl"] != null)
                    {
                        mess += string.Format("运行压力 = '{0}',", SqlText(mainPath["yxyl"]));
                    }
                    if (mainPath["qdyl"] != null)
                    {
                        mess += string.Format("切断压力 = '{0}',", SqlText(mainPath["qdyl"]));
                    }
                    if (mainPath["gbyl"] != null)
                    {
                        mess += string.Format("主体关闭压力 = '{0}',", SqlText(mainPath["gbyl"]));
                    }
                    if (mainPath["fsyl"] != null)
                    {
                        mess += string.Format("雷诺式放散压力 = '{0}',", SqlText(mainPath["fsyl"]));
                    }
                    if (subsidiaryPath["yxyl"] != null)
                    {
                        mess += string.Format("辅调运行压力 = '{0}',", SqlText(subsidiaryPath["yxyl"]));
                    }
                    if (subsidiaryPath["gbyl"] != null)
                    {
                        mess += string.Format("辅调关闭压力 = '{0}',", SqlText(subsidiaryPath["gbyl"]));
                    }
                    if (subsidiaryPath["qdyl"] != null)
                    {
                        mess += string.Format("辅调切断压力 = '{0}',", SqlText(subsidiaryPath["qdyl"]));
                    }
                    if (subsidiaryHPath["gyl"] != null)
                    {
                        mess += string.Format("高辅关闭压力 = '{0}',", SqlText(subsidiaryHPath["gyl"]));
                    }
                    if (subsidiaryHPath["dyl"] != null)
                    {
                        mess += string.Format("低辅关闭压力 = '{0}',", SqlText(subsidiaryHPath["dyl"]));
                    }
                    // Each assignment ends with a comma, and this removes the trailing one so the
                    // SET list is valid.
                    mess = mess.Trim(',');
                }
                else
                {
                    JObject mainPath = new JObject();//主路
                    JObject subsidiaryPath = new JObject();//辅路

                    // In this branch, rows of type 第二支路（主路） are not read.
                    for (int i = 0; i < drList.Count; i++)
                    {
                        if (drList[i]["VdAccTypeName"].ToString() == "第一支路（主路）")
                        {
                            if (mainPath["time"] == null || Convert.ToDateTime(mainPath["time"]) < Convert.ToDateTime(drList[i]["vmdate"]))
                            {
                                mainPath["yxyl"] = DBTool.ToString(drList[i]["VdExitPress"]);
                                mainPath["qdyl"] = DBTool.ToString(drList[i]["VdCutOffPress"]);
                                mainPath["gbyl"] = DBTool.ToString(drList[i]["SingleClosePress"]);
                                mainPath["fsyl"] = DBTool.ToString(drList[i]["VdBleePerss"]);
                                mainPath["time"] = drList[i]["vmdate"].ToString();
                            }

                        }
                        if (drList[i]["VdAccTypeName"].ToString() == "第一支路（副路）")
                        {
                            if (subsidiaryPath["time"] == null || Convert.ToDateTime(subsidiaryPath["time"]) < Convert.ToDateTime(drList[i]["vmdate"]))
                            {
                                subsidiaryPath["yxyl"] = DBTool.ToString(drList[i]["VdExitPress"]);
                                subsidiaryPath["qdyl"] = DBTool.ToString(drList[i]["VdCutOffPress"]);
                                subsidiaryPath["gbyl"] = DBTool.ToString(drList[i]["SingleClosePress"]);
                                subsidiaryPath["time"] = drList[i]["vmdate"].ToString();
                            }

                        }
                    }
                    if (mainPath["yxyl"] != null)
                    {
                        mess += string.Format("A运行压力 = '{0}',", SqlText(mainPath["yxyl"]));
                    }
                    if (mainPath["qdyl"] != null)
                    {
                        mess += string.Format("A切断压力 = '{0}',", SqlText(mainPath["qdyl"]));
                    }
                    if (mainPath["gbyl"] != null)
                    {
                        mess += string.Format("A关闭压力 = '{0}',", SqlText(mainPath["gbyl"]));
                    }
                    if (mainPath["fsyl"] != null)
                    {
                        mess += string.Format("自立式放散压力 = '{0}',", SqlText(mainPath["fsyl"]));
                    }
                    if (subsidiaryPath["yxyl"] != null)
                    {
                        mess += string.Format("B运行压力 = '{0}',", SqlText(subsidiaryPath["yxyl"]));
                    }
                    if (subsidiaryPath["gbyl"] != null)
                    {
                        mess += string.Format("B关闭压力 = '{0}',", SqlText(subsidiaryPath["gbyl"]));
                    }
                    if (subsidiaryPath["qdyl"] != null)
                    {
                        mess += string.Format("B切断压力 = '{0}',", SqlText(subsidiaryPath["qdyl"]));
                    }
                    mess = mess.Trim(',');
                }
                // The feedback ID is parsed as an integer, so only a number is placed in the WHERE
                // clause. A single feedback row is updated for the whole group.
                DataBaseHelper.ExecuteNonQuery("update 调压器养护反馈表 set " + mess + " where ID = " + Convert.ToInt32(feedbackid));
             }
            catch (Exception e)
            {
                // Failures inside the try, such as a bad date conversion or a failed UPDATE, are
                // only logged and are not added to the returned text.
                Logger.Append(DateTime.Now, "SyncEquipDataForDYQ", "SyncEquipDataForDYQ", 0,
                "同步数据失败", "失败原因:" + e.Message, "");
            }
            // Every group that gets this far returns an empty string, whether the update succeeded
            // or failed.
            return "";
        }
    }
}
