/*
 * Serves the REST operations declared in ICaseManageREST. Two probe methods return a fixed string.
 * FixHotCaseInfo replays the hotline sync for a window of past history records, copying survey and
 * handling data from the local 热线处理记录表 into the remote hotxx table. FlowTimingFinish closes
 * pending 通知 steps of three instruction flows through TelnoDex.FlowMethod.WorkFlowFinish. Both
 * jobs build SQL by string formatting, so text copied from rows into SQL goes through
 * SqlHelper.Escape first. FixHotCaseInfo returns concatenated ExecuteNonQuery output, and
 * FlowTimingFinish reports through a Status object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using CityServer.Lawer;
using TelnoDex;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_PatrolRepair_ZS
{
    public class CaseManageREST : ICaseManageREST
    {
        /// <summary>
        /// 测试接口
        /// </summary>
        /// <returns></returns>
        public  string test()
        {
            return "success";
        }

        /// <summary>
        /// 测试接口
        /// </summary>
        /// <returns></returns>
        public string helloWorld()
        {
            return "success";
        }

        /// <summary>
        /// Repeats the field updates of HotlineInterface.BeforeHandover for recorded history rows.
        /// It takes the recorded operator name and operation time instead of the current user and
        /// GetDate(), so HOTXX_38 receives the time the step was actually done.
        /// </summary>
        public string FixHotCaseInfo()
        {
            // Selects 承诺服务 history at the two nodes within a fixed operation-time window. The
            // inner join to 热线上报事件表 drops cases that have no hotline event, and a case appears
            // once per matching history row.
            string sql = @" SELECT T.工单编号,T1.事件编号,T.[节点名称],T.操作人名称,T.[操作时间]
                            FROM [工单历史操作记录表] T
                            join 工单流程状态表  T1 on T.工单编号 = T1.工单编号
                            join 热线上报事件表 T2 on T1.事件编号=T2.事件编号
                            where T.[流程名称]='承诺服务' 
                            and (T.[节点名称]='现场勘查' or T.[节点名称]='现场处理')
                            and (T.[操作时间] >= '2019-08-09' and T.[操作时间] < '2019-08-15')";
            var caseHis = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // A null table gives the same empty result as a query that returns no rows.
            if (caseHis == null)
                return "";
            var result = "";
            foreach (DataRow row in caseHis.Rows) {
                // The case number, event number and operator name are escaped because they are
                // spliced into quoted literals below. nodeName is not escaped because it is only
                // compared.
                string caseNo = SqlHelper.Escape(DBTool.ToString(row["工单编号"]));
                string eventNo = SqlHelper.Escape(DBTool.ToString(row["事件编号"]));
                string nodeName = DBTool.ToString(row["节点名称"]);
                var opUserName = SqlHelper.Escape(DBTool.ToString(row["操作人名称"]));
                // DateTime.Parse throws on text it cannot read, and that exception ends the whole
                // run rather than skipping the row.
                var opTime = DateTime.Parse(DBTool.ToDateString(row["操作时间"]));
                // This is reset for each row, so a row whose hotxx record does not exist adds
                // nothing to the result.
                string updateSql = "";
                if (nodeName == "现场勘查")
                {
                    //获取下单时间
                    string sqlTmp = string.Format(@"select t1.SEND_TIME from
                                                dbo.热线上报事件表 t1
                                                where 事件编号 = '{0}'", eventNo);
                    string timeStr = DatabaseHelper.Instance.ExecuteScalar(sqlTmp).ToString();
                    if (string.IsNullOrWhiteSpace(timeStr))
                        continue;
                    DateTime sendTime = DateTime.Parse(timeStr);

                    //获取接单时间
                    sqlTmp = string.Format(@"select top 1 t1.HOTXX_40 from
                                            dbo.热线处理记录表 t1
                                            where t1.工单编号 = '{0}'", caseNo);
                    string recvTimeStr = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlTmp));
                    // A missing or blank receive time skips the row.
                    if (string.IsNullOrWhiteSpace(recvTimeStr))
                        continue;
                    DateTime recvTime = DateTime.Parse(recvTimeStr);

                    string isTimely = "";
                    // The receive time counts as late only if it is strictly more than two hours
                    // after the send time. For example, with a send time of 08:00, a receive time
                    // of 10:30 gives 不及时, while 10:00 exactly gives the other label.
                    if (recvTime > sendTime.AddHours(2))
                        isTimely = "不及时";
                    else
                        isTimely = "..及时";
                    // HOTXX_40 is read again together with HOTXX_47 and HOTXX_48 so the three
                    // values can be copied as a set.
                    sqlTmp = string.Format(@"select t1.HOTXX_40,t1.HOTXX_47,t1.HOTXX_48 from 热线处理记录表 t1 where 工单编号 = '{0}'", caseNo);
                    var tbl = DatabaseHelper.Instance.ExecuteDataTable(sqlTmp);
                    if (tbl == null || tbl.Rows.Count < 1)
                        continue;
                    var row1 = tbl.Rows[0];
                    string xx40 = SqlHelper.Escape(row1["HOTXX_40"].ToString());
                    string xx47 = SqlHelper.Escape(row1["HOTXX_47"].ToString());
                    string xx48 = SqlHelper.Escape(row1["HOTXX_48"].ToString());
                    // The remote row is updated only when one already exists for this event
                    // number. Nothing is ever inserted there.
                    sqlTmp = @"select count(*) from [172.28.192.12].zs_hotline.dbo.hotxx 
                             where SERIAL_NUMBER ='" + eventNo + "'";
                    if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlTmp)) > 0)
                    {
                        // HOTXX_51 is fixed to '1', HOTXX_46 gets the operator name, HOTXX_49 gets
                        // the timeliness label and HOTXX_38 gets the operation time. That time is
                        // rendered by DateTime.ToString in the current culture.
                        sqlTmp = string.Format(@"update [172.28.192.12].zs_hotline.dbo.hotxx SET
                                                HOTXX_51 = '1',
			                                    HOTXX_40 = '{0}',  
			                                    HOTXX_47 = '{1}', 
			                                    HOTXX_48 = '{2}', 
                                                HOTXX_46 = '{3}', 
			                                    HOTXX_49 = '{4}', 
                                                HOTXX_38 = '{5}'
                                                where SERIAL_NUMBER = '{6}'", xx40, xx47, xx48, opUserName, isTimely, opTime, eventNo);
                        // If no row was updated, continue skips appending updateSql for this
                        // record.
                        if (DatabaseHelper.Instance.ExecuteNonQuery(sqlTmp, ref updateSql) < 1)
                            continue;
                    }
                }
                // This branch uses a four-hour limit measured from SEND_TIME to the HOTXX_41
                // handling time. The two node names are exclusive, so at most one branch runs for
                // a row.
                if (nodeName == "现场处理")
                {
                    //获取通知时间
                    string sqlTmp = string.Format(@"select t1.SEND_TIME from
                                                dbo.热线上报事件表 t1
                                                where 事件编号 = '{0}'", eventNo);
                    // A missing or blank send time skips the row.
                    string sendTimeStr = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlTmp));
                    if (string.IsNullOrWhiteSpace(sendTimeStr))
                        continue;
                    DateTime sendTime = DateTime.Parse(sendTimeStr);
                    //获取处理时间
                    sqlTmp = string.Format(@"select t1.HOTXX_41 from
                                            dbo.热线处理记录表 t1
                                            where t1.工单编号 = '{0}'", caseNo);
                    string infoTimeStr = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlTmp));
                    if (string.IsNullOrWhiteSpace(infoTimeStr))
                        continue;
                    DateTime infoTime = DateTime.Parse(infoTimeStr);
                    string isTimely = "";
                    // For example, with a send time of 08:00, a handling time of 12:01 gives 不及时,
                    // while 12:00 gives the other label.
                    if (infoTime > sendTime.AddHours(4))
                        isTimely = "不及时";
                    else
                        isTimely = "..及时";
                    // HOTXX_28 is not read here because the computed timeliness label overwrites
                    // it.
                    sqlTmp = string.Format(@"select HOTXX_16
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
                                        from 热线处理记录表 where 工单编号 = '{0}'", caseNo);
                    var tbl = DatabaseHelper.Instance.ExecuteDataTable(sqlTmp);
                    if (tbl == null || tbl.Rows.Count < 1)
                        continue;
                    var row1 = tbl.Rows[0];
                    string xx16 = SqlHelper.Escape(row1["HOTXX_16"].ToString());
                    string xx17 = SqlHelper.Escape(row1["HOTXX_17"].ToString());
                    string xx18 = SqlHelper.Escape(row1["HOTXX_18"].ToString());
                    string xx19 = SqlHelper.Escape(row1["HOTXX_19"].ToString());
                    string xx20 = SqlHelper.Escape(row1["HOTXX_20"].ToString());
                    string xx21 = SqlHelper.Escape(row1["HOTXX_21"].ToString());
                    string xx22 = SqlHelper.Escape(row1["HOTXX_22"].ToString());
                    string xx23 = SqlHelper.Escape(row1["HOTXX_23"].ToString());
                    string xx24 = SqlHelper.Escape(row1["HOTXX_24"].ToString());
                    string xx25 = SqlHelper.Escape(row1["HOTXX_25"].ToString());
                    string xx26 = SqlHelper.Escape(row1["HOTXX_26"].ToString());
                    string xx27 = SqlHelper.Escape(row1["HOTXX_27"].ToString());
                    string xx28 = isTimely;
                    string xx29 = SqlHelper.Escape(row1["HOTXX_29"].ToString());
                    // The source text 否 maps to "0", and any other value, including an empty one,
                    // maps to "1".
                    string xx30 = row1["HOTXX_30"].ToString() == "否" ? "0" : "1";
                    string xx31 = SqlHelper.Escape(row1["HOTXX_31"].ToString());
                    string xx32 = SqlHelper.Escape(row1["HOTXX_32"].ToString());

                    sqlTmp = @"select count(*) from [172.28.192.12].zs_hotline.dbo.hotxx 
                      where SERIAL_NUMBER ='" + eventNo + "'";
                    if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlTmp)) > 0)
                    {
                        // Placeholders {0} to {16} follow xx16 through xx32 in order, with {12}
                        // holding the timeliness label. {17} writes the handling time into
                        // HOTXX_41, {18} the operation time into HOTXX_38, and {19} is the event
                        // number.
                        sqlTmp = string.Format(@"update [172.28.192.12].zs_hotline.dbo.hotxx SET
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
                                                HOTXX_38 = '{18}'
                                                where SERIAL_NUMBER = '{19}'",
xx16, xx17, xx18, xx19, xx20, xx21, xx22, xx23, xx24, xx25, xx26, xx27, xx28, xx29, xx30, xx31, xx32, infoTime, opTime, eventNo);
                        if (DatabaseHelper.Instance.ExecuteNonQuery(sqlTmp, ref updateSql) < 1)
                           continue;
                    }
                }
                // The text accumulates across all processed rows with no separator between
                // entries.
                result += updateSql;
            }
            return result;
        }

        /// <summary>
        /// 承办人为主管的流程定时跳转结案
        /// </summary>
        /// <returns></returns>
        public Status FlowTimingFinish()
        {
            // This value stays "0000" and is returned as-is when no case qualifies. Otherwise it
            // is overwritten by each WorkFlowFinish call.
            var finishCode = "0000";

            var errMsg = "";
            var sql = "";
            Status status = new Status();
            // The left joins keep cases that have no status or event configuration, leaving 事件编号
            // or 事件主表 null. A case can also produce several rows here.
            sql = @"select t.*,t1.事件编号 as 事件编号,t2.事件主表 as 事件主表 from FLOWDOINGCASE t 
                                left join 工单流程状态表 t1 on t.案件编号 = t1.工单编号 
                                left join 工单事件配置表 t2 on t1.事件名称 = t2.事件名称
                                where t.活动名称 = '通知' and (t.流程名称 = '调度指令流程' or t.流程名称 = '服务指令流程' or t.流程名称 = '服务异常流程')";
            var tbl2 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A query error returns status 1001 with the database message before any case is
            // touched.
            if (errMsg != "")
            {
                status.statusCode = "1001";
                status.errMsg = errMsg;
                return status;
            }
            // The distinct case numbers drive the loop, so each case is finished once even when
            // tbl2 holds several rows for it.
            sql = @"select  distinct 案件编号 from FLOWDOINGCASE where 活动名称 = '通知' and (流程名称 = '调度指令流程' or 流程名称 = '服务指令流程' or 流程名称 = '服务异常流程')";
            var tbl1 = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (errMsg != "")
            {
                status.statusCode = "1001";
                status.errMsg = errMsg;
                return status;
            }
            foreach (DataRow r in tbl1.Rows)
            {
                DataRow[] r1 = null;
                try
                {
                    // If building or evaluating the filter throws, r1 stays null and the case is
                    // skipped silently.
                    r1 = tbl2.Select(string.Format("案件编号 = '{0}'", r["案件编号"]));
                }
                catch { }
                if (r1 != null)
                {
                    FlowInfoPostParam engityParam = new FlowInfoPostParam();
                    // Only the first matching detail row is used. The step ID comes from column
                    // ID0.
                    engityParam.caseInfo.UserID = DBTool.ToInt(r1[0]["承办人ID"]);
                    engityParam.caseInfo.StepID = DBTool.ToInt(r1[0]["ID0"]);
                    engityParam.caseInfo.EventCode = DBTool.ToString(r1[0]["事件编号"]);
                    engityParam.caseInfo.CaseNo = DBTool.ToString(r1[0]["案件编号"]);
                    engityParam.caseInfo.FlowName = DBTool.ToString(r1[0]["流程名称"]);
                    engityParam.caseInfo.NodeName = DBTool.ToString(r1[0]["活动名称"]); //通知
                    engityParam.caseInfo.EventMainTable = DBTool.ToString(r1[0]["事件主表"]);
                    engityParam.caseInfo.Undertakeman = DBTool.ToString(r1[0]["承办人"]);
                    engityParam.caseInfo.Opinion = DBTool.ToString(r1[0]["承办意见"]);
                    // CloseEvent set to 1 asks the finish call to close the linked event as well.
                    engityParam.caseInfo.CloseEvent = 1;
                    // A return of 0 stops the whole run with code 1001 and the failing case
                    // number. Cases finished earlier in the loop stay finished.
                    if (TelnoDex.FlowMethod.WorkFlowFinish(engityParam, out finishCode, out errMsg, "", (List<FieldSchema>)null) == 0)
                    {
                        status.statusCode = "1001";
                        status.errMsg = "服务终止：案件编号为：" + engityParam.caseInfo.CaseNo + "的工单结案失败，错误原因：" + errMsg;
                        return status;
                    }
                }
            }
            // Once the loop completes, the status carries the code and message from the last
            // WorkFlowFinish call.
            status.statusCode = finishCode;
            status.errMsg = errMsg;
            return status;
        }
    }
}
