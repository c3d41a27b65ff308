/*
 * Overrides the workflow case-manager hooks to push 承诺服务 flow progress into the remote hotxx
 * table, matching SERIAL_NUMBER to the case's event code. AfterCreate stamps the row for a case at
 * the 分派 node. BeforeHandover handles the 现场勘查 and 现场处理 nodes: it copies fields from the local
 * 热线处理记录表 row, computes a timeliness label against the event's SEND_TIME, and stamps HOTXX_38 with
 * the database time. Each update runs only when the remote row already exists, and a failed update
 * is logged through Logger.Append together with its SQL. CaseManageREST.FixHotCaseInfo repeats the
 * BeforeHandover updates for past records.
 */
using CityWorkFlow.Module;
using System;
using System.Linq;
using Robot;
using CityServer.Lawer;
using TelnoDex;
using CityServer.LogManager;

namespace MapgisCity_PatrolRepair_ZS
{
    public class HotlineInterface : CaseManagerInjection
    {
        #region

        /// <summary>
        /// Returns false with errMsg set when the send time is blank, the processing row is missing
        /// or the remote update changes nothing. It returns true in every other case, including
        /// when the remote row does not exist. Parse errors surface as exceptions instead of false.
        /// </summary>
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            var userSystemInfo = WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID);
            var userName = SqlHelper.Escape(userSystemInfo.UserName);
            var deptRow = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(param.caseInfo.UserID));
            var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // The survey step compares the HOTXX_40 receive time with SEND_TIME using a two-hour
            // limit.
            if (param.caseInfo.FlowName == "承诺服务" && param.caseInfo.NodeName == "现场勘查")
            {
                //获取下单时间
                string sql = string.Format(@"select t1.SEND_TIME from
                                                dbo.热线上报事件表 t1
                                                where 事件编号 = '{0}'", SqlHelper.Escape(param.caseInfo.EventCode));
                string timeStr = DatabaseHelper.Instance.ExecuteScalar(sql).ToString();
                if (string.IsNullOrWhiteSpace(timeStr))
                {
                    errMsg = "调用热线同步接口失败，下单时间为空";
                    return false;
                }
                DateTime sendTime = DateTime.Parse(timeStr);

                //获取接单时间
                sql = string.Format(@"select top 1 t1.HOTXX_40 from
                                            dbo.热线处理记录表 t1
                                            where t1.工单编号 = '{0}'", SqlHelper.Escape(param.caseInfo.CaseNo));
                DateTime recvTime = DateTime.Parse(DatabaseHelper.Instance.ExecuteScalar(sql).ToString());
                string isTimely = "";
                // Strictly later than send time plus two hours counts as late. For example,
                // sending at 09:00 and receiving at 11:01 gives 不及时, while 11:00 gives the other
                // label.
                if (recvTime > sendTime.AddHours(2))
                    isTimely = "不及时";
                else
                    isTimely = "..及时";
                // HOTXX_40 is fetched again with HOTXX_47 and HOTXX_48, and this table lookup is
                // the one that reports a missing processing row.
                sql = string.Format(@"select t1.HOTXX_40,t1.HOTXX_47,t1.HOTXX_48 from 热线处理记录表 t1 where 工单编号 = '{0}'", SqlHelper.Escape(param.caseInfo.CaseNo));
                var tbl = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (tbl == null || tbl.Rows.Count < 1)
                {
                    errMsg = "流程操作失败，热线同步接口无法获取工单信息";
                    return false;
                }
                var row = tbl.Rows[0];
                string xx40 = SqlHelper.Escape(row["HOTXX_40"].ToString());
                string xx47 = SqlHelper.Escape(row["HOTXX_47"].ToString());
                string xx48 = SqlHelper.Escape(row["HOTXX_48"].ToString());

                // A missing remote row is not an error; the method skips the update and returns
                // true.
                sql = @"select count(*) from [172.28.192.12].zs_hotline.dbo.hotxx 
                      where SERIAL_NUMBER ='" + SqlHelper.Escape(param.caseInfo.EventCode) + "'";
                if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql)) > 0)
                {
                    // HOTXX_38 uses the database server's GetDate() here, where FixHotCaseInfo
                    // writes the recorded operation time. HOTXX_46 receives the escaped name of
                    // the acting user.
                    sql = string.Format(@"update [172.28.192.12].zs_hotline.dbo.hotxx SET
                                                HOTXX_51 = '1',
			                                    HOTXX_40 = '{0}',  
			                                    HOTXX_47 = '{1}', 
			                                    HOTXX_48 = '{2}', 
                                                HOTXX_46 = '{3}', 
			                                    HOTXX_49 = '{4}', 
                                                HOTXX_38 = GetDate()
                                                where SERIAL_NUMBER = '{5}'",
xx40, xx47, xx48, userName, isTimely, SqlHelper.Escape(param.caseInfo.EventCode));
                    // On failure, the database message is prefixed, and the SQL is logged together
                    // with the client IP before the method returns false.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1)
                    {
                        errMsg = "调用热线同步接口失败，" + errMsg;
                        Logger.Append(DateTime.Now, "BeforeHandover", "MapgisCity_PatrolRepair_ZS", 1, "调用热线同步接口失败", errMsg + ":" + sql, DBTool.GetClientIP());
                        return false;
                    }
                }
                return true;
            }
            // The handling step uses a four-hour limit from SEND_TIME to the HOTXX_41 handling
            // time.
            if (param.caseInfo.FlowName == "承诺服务" && param.caseInfo.NodeName == "现场处理")
            {
                //获取通知时间
                string sql = string.Format(@"select t1.SEND_TIME from
                                                dbo.热线上报事件表 t1
                                                where 事件编号 = '{0}'", SqlHelper.Escape(param.caseInfo.EventCode));
                DateTime sendTime = DateTime.Parse(DatabaseHelper.Instance.ExecuteScalar(sql).ToString());
                //获取处理时间
                sql = string.Format(@"select t1.HOTXX_41 from
                                            dbo.热线处理记录表 t1
                                            where t1.工单编号 = '{0}'", SqlHelper.Escape(param.caseInfo.CaseNo));
                DateTime infoTime = DateTime.Parse(DatabaseHelper.Instance.ExecuteScalar(sql).ToString());
                string isTimely = "";
                // For example, sending at 09:00 and handling at 13:30 gives 不及时, while 13:00 gives
                // the other label.
                if (infoTime > sendTime.AddHours(4))
                    isTimely = "不及时";
                else
                    isTimely = "..及时";
                sql = string.Format(@"select HOTXX_16
                                                ,HOTXX_17
                                                ,HOTXX_18
                                                ,HOTXX_19
                                                ,HOTXX_20
                                                ,HOTXX_21
                                                ,HOTXX_22
                                                ,HOTXX_23
                                                ,HOTXX_24
                                                ,HOTXX_25
                                                ,HOTXX_26
                                                ,HOTXX_27
                                                ,HOTXX_29
                                                ,HOTXX_30
                                                ,HOTXX_31
                                                ,HOTXX_32
                                        from 热线处理记录表 where 工单编号 = '{0}'", SqlHelper.Escape(param.caseInfo.CaseNo));
                var tbl = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (tbl == null || tbl.Rows.Count < 1)
                {
                    errMsg = "流程操作失败，热线同步接口无法获取工单信息";
                    return false;
                }
                var row = tbl.Rows[0];
                string xx16 = SqlHelper.Escape(row["HOTXX_16"].ToString());
                string xx17 = SqlHelper.Escape(row["HOTXX_17"].ToString());
                string xx18 = SqlHelper.Escape(row["HOTXX_18"].ToString());
                string xx19 = SqlHelper.Escape(row["HOTXX_19"].ToString());
                string xx20 = SqlHelper.Escape(row["HOTXX_20"].ToString());
                string xx21 = SqlHelper.Escape(row["HOTXX_21"].ToString());
                string xx22 = SqlHelper.Escape(row["HOTXX_22"].ToString());
                string xx23 = SqlHelper.Escape(row["HOTXX_23"].ToString());
                string xx24 = SqlHelper.Escape(row["HOTXX_24"].ToString());
                string xx25 = SqlHelper.Escape(row["HOTXX_25"].ToString());
                string xx26 = SqlHelper.Escape(row["HOTXX_26"].ToString());
                string xx27 = SqlHelper.Escape(row["HOTXX_27"].ToString());
                // The computed label takes the place of HOTXX_28, which is never read from the
                // local row.
                string xx28 = isTimely;
                string xx29 = SqlHelper.Escape(row["HOTXX_29"].ToString());
                // Only the exact text 否 maps to "0"; anything else, including an empty value, maps
                // to "1".
                string xx30 = row["HOTXX_30"].ToString() == "否" ? "0" : "1";
                string xx31 = SqlHelper.Escape(row["HOTXX_31"].ToString());
                string xx32 = SqlHelper.Escape(row["HOTXX_32"].ToString());

                sql = @"select count(*) from [172.28.192.12].zs_hotline.dbo.hotxx 
                      where SERIAL_NUMBER ='" + SqlHelper.Escape(param.caseInfo.EventCode) + "'";
                if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql)) > 0)
                {
                    // {12} is the timeliness label, {17} the handling time written back to
                    // HOTXX_41, and {18} the escaped event code.
                    sql = string.Format(@"update [172.28.192.12].zs_hotline.dbo.hotxx SET
                                                HOTXX_16 = '{0}',
			                                    HOTXX_17 = '{1}',  
			                                    HOTXX_18 = '{2}', 
			                                    HOTXX_19 = '{3}', 
                                                HOTXX_20 = '{4}', 
			                                    HOTXX_21 = '{5}', 
			                                    HOTXX_22 = '{6}', 
			                                    HOTXX_23 = '{7}', 
			                                    HOTXX_24 = '{8}', 
			                                    HOTXX_25 = '{9}', 
			                                    HOTXX_26 = '{10}', 
			                                    HOTXX_27 = '{11}', 
			                                    HOTXX_28 = '{12}', 
			                                    HOTXX_29 = '{13}', 
			                                    HOTXX_30 = '{14}', 
			                                    HOTXX_31 = '{15}', 
			                                    HOTXX_32 = '{16}',
                                                HOTXX_41 = '{17}',
                                                HOTXX_38 = GetDate()
                                                where SERIAL_NUMBER = '{18}'",
xx16, xx17, xx18, xx19, xx20, xx21, xx22, xx23, xx24, xx25, xx26, xx27, xx28, xx29, xx30, xx31, xx32, infoTime, SqlHelper.Escape(param.caseInfo.EventCode));
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1)
                    {
                        errMsg = "调用热线同步接口失败，" + errMsg;
                        Logger.Append(DateTime.Now, "BeforeHandover", "MapgisCity_PatrolRepair_ZS", 1, "调用热线同步接口失败", errMsg + ":" + sql, DBTool.GetClientIP());
                        return false;
                    }
                }
                return true;
            }
            // Other flows and nodes pass through without any synchronisation.
            return true;
        }

        #endregion

        #region

        /// <summary>
        /// The method returns void, so a failed update is only logged and never reaches the caller.
        /// </summary>
        public override void AfterCreate(FlowInfoPostParam param)
        {
            var errMsg = "";
            var userSystemInfo = WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID);
            var userName = userSystemInfo.UserName;
            var deptRow = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(param.caseInfo.UserID));
            var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Only a 承诺服务 case at the 分派 node touches the remote row.
            if (param.caseInfo.FlowName == "承诺服务" && param.caseInfo.NodeName == "分派")
            {
                string sql = @"select count(*) from [172.28.192.12].zs_hotline.dbo.hotxx 
                      where SERIAL_NUMBER ='" + SqlHelper.Escape(param.caseInfo.EventCode) + "'";
                if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql)) > 0)
                {
                    // HOTXX_51 gets the database time and HOTXX_52 the flag '1', matched on the
                    // event code.
                    sql = string.Format(@"update [172.28.192.12].[zs_hotline].[dbo].[HOTXX] set HOTXX_51 = getdate() ,
						 HOTXX_52 = '1'
						 where [SERIAL_NUMBER]='{0}'", SqlHelper.Escape(param.caseInfo.EventCode));
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) < 1)
                    {
                        errMsg = "EX1001：调用热线同步接口失败 " + errMsg;
                        Logger.Append(DateTime.Now, "AfterCreate", "MapgisCity_PatrolRepair_ZS", 1, "调用热线同步接口失败", errMsg + ":" + sql, DBTool.GetClientIP());
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The empty override means nothing is synchronised after a handover.
        /// </summary>
        public override void AfterHandover(FlowInfoPostParam param)
        {

        }
        #endregion


    }
}
