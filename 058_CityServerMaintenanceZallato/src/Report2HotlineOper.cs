/*
 * Finds cases currently at the hotline dispatch activity and forwards each one's event report to
 * the hotline through PatrolInterface. Each case row gives a flow name and event code, and the
 * flow name picks which report table is read. Only the first valid report row for that event fills
 * a HotlineInfo. Fields that table lacks get fixed values, and deadlines are one day from now.
 * Cases whose flow is not recognised, or whose report is missing, invalid or deleted, are skipped;
 * the method returns an empty string in every case that finishes.
 */
using CityServer.Lawer;
using CityServer.Maintenance.Zallato.ZallaToHotlineInterface;
using System;
using System.Linq;

namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// Holds only a static method and no state, so each call reads the database afresh.
    /// </summary>
    class Report2HotlineOper
    {
        #region 数据库交互上报热线
        /// <summary>
        /// 数据库交互上报热线
        /// </summary>
        /// <returns></returns>
      
        internal static string RePort2Hotline(string eventCode1)
        {
            // Joins the in-progress flow table to the work-order status table on case number, so
            // each row carries the status table's columns, including 流程名称 and 事件编号.
            string queryFlowInfoSQL = @" select T1.* from flowdoingcase T join [工单流程状态表] T1
                            on T.案件编号 = T1.工单编号
                            where T.活动名称 = '热线派单'";
                                                       
            var ewp_dt_flowInfo = DataBaseHelper.ExecuteDataTable(queryFlowInfoSQL);

            foreach (System.Data.DataRow row in ewp_dt_flowInfo.Rows)
            {//查找出该事件对应流程名称和事件编号
                string flowName = DBTool.ToString(row["流程名称"]);
                string eventCode = DBTool.ToString(row["事件编号"]);
                string tablename = "";
                // Only these two flow names map to a report table; any other leaves tablename
                // empty.
                if (flowName == "检漏上报处理流程")
                {
                    tablename = "检漏事件上报表";
                }
                if (flowName == "巡线上报处理流程")
                {
                    tablename = "巡线事件上报表";
                }
                // Rows whose flow has no report table are skipped before any further query.
                if (tablename == "")
                {
                    continue;
                }
                // Single quotes in the event code are doubled so the value stays one SQL literal,
                // for example O'Neil becomes O''Neil; a null code becomes an empty string. Rows
                // with status 无效 are excluded, and rows count as not deleted when the flag is 0 or
                // NULL.
                string queryRePortInfoSQL = string.Format(@"select * from {0} where 1=1 and 事件编号='{1}' and 事件状态!='无效' and ( 是否删除=0 or 是否删除 is null )", tablename, (eventCode ?? "").Replace("'", "''"));

             
                var ewp_dt = DataBaseHelper.ExecuteDataTable(queryRePortInfoSQL);
                
                if (ewp_dt == null || ewp_dt.Rows.Count == 0) continue;

                // If several report rows match, only the first returned is used.
                var ewp_da = ewp_dt.Rows[0];
                //实例化接口
                PatrolInterface patrolInterace = new PatrolInterface();
                ZallaToHotlineInterface.HotlineInfo hotlineInfo = new ZallaToHotlineInterface.HotlineInfo();
                //热线函数所需的参数列表
                hotlineInfo.SerialNumber = "";
                hotlineInfo.TaskNumber = "";
                hotlineInfo.Jbsj = DateTime.Now;
                hotlineInfo.Fyn = "";
                hotlineInfo.Fydw = "";
                hotlineInfo.Lxdh = "";
                hotlineInfo.Fyqm = "";
                hotlineInfo.Fsdz = "";
                hotlineInfo.Fsrq = DateTime.Now;
                hotlineInfo.Fylb ="";
                hotlineInfo.Fynr = "";
                hotlineInfo.Fyxs = "";
                hotlineInfo.Fyly = "";
                hotlineInfo.Cljb = DBTool.ToString(ewp_da["处理级别"]);
                hotlineInfo.Jjcd = "";
                hotlineInfo.Jby = "";
                hotlineInfo.Slbz = "";
                hotlineInfo.Clqx = DateTime.Now.AddDays(1);
                hotlineInfo.Jzsj = DateTime.Now.AddDays(1);
                hotlineInfo.LastArriveTime = DateTime.Now.AddDays(1);
                hotlineInfo.Pqbz = "";
                hotlineInfo.Slzd = DBTool.ToString(ewp_da["处理部门"]);
                hotlineInfo.Dlzd = "呼叫中心";
                hotlineInfo.Ypdz = "";


                // Leak reports have no phone, category or content columns, so fixed values stand
                // in for them. Patrol reports read these values from the row.
                if (tablename.Equals("检漏事件上报表"))
                {
                    // Convert.ToDateTime throws on a DBNull report time, which leaves the method
                    // and skips all remaining rows.
                    hotlineInfo.Jbsj = Convert.ToDateTime(ewp_da["上报时间"]);
                    hotlineInfo.Fyn = DBTool.ToString(ewp_da["上报人名称"]);
                    hotlineInfo.Lxdh = "";
                    hotlineInfo.Fylb = "检漏";
                    hotlineInfo.Fynr = "检漏";
                    hotlineInfo.Fyxs = "巡查";
                    hotlineInfo.Fyly = "检漏员";
                    hotlineInfo.Fsrq = Convert.ToDateTime(ewp_da["上报时间"]);
                    hotlineInfo.Fsdz = DBTool.ToString(ewp_da["漏点地址"]);
                    hotlineInfo.Slbz = "";
                    hotlineInfo.Jby = "admin";
                    hotlineInfo.Fydw = "管网部";
                    hotlineInfo.Fyqm = DBTool.ToString(ewp_da["反应区名"]);
                    hotlineInfo.Sj = "";
                    hotlineInfo.Sldlr = "";
                    hotlineInfo.Khbh = "";
                }
                else
                {
                    hotlineInfo.Jbsj = Convert.ToDateTime(ewp_da["上报时间"]);
                    hotlineInfo.Fyn = DBTool.ToString(ewp_da["上报人名称"]);
                    hotlineInfo.Lxdh = DBTool.ToString(ewp_da["上报人电话"]);
                    hotlineInfo.Fylb = DBTool.ToString(ewp_da["反应类别"]);
                    hotlineInfo.Fynr = DBTool.ToString(ewp_da["反应内容"]);
                    hotlineInfo.Fyly = "巡线员";
                    hotlineInfo.Fyxs = "巡查";
                    hotlineInfo.Fsrq = Convert.ToDateTime(ewp_da["上报时间"]);
                    hotlineInfo.Fsdz = DBTool.ToString(ewp_da["事件地址"]);
                    hotlineInfo.Slbz = "";
                    hotlineInfo.Jby = "admin";
                    hotlineInfo.Fydw = DBTool.ToString(ewp_da["上报人部门"]);
                    hotlineInfo.Fyqm = DBTool.ToString(ewp_da["反应区名"]);
                    hotlineInfo.Sj = "";
                    hotlineInfo.Sldlr = "";
                    hotlineInfo.Khbh = "";
                }
                // Passes the event code and the chosen table name with the built record, so the
                // callee can tell which report table the event came from.
                patrolInterace.Reoprt2Hotline(hotlineInfo, eventCode, tablename, "IIS");

            }


            return "";
        }
        #endregion
    }
}
