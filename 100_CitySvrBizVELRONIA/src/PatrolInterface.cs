/*
 * Plugs local rules into the case workflow by overriding lifecycle hooks, branching on the event
 * table name, the flow and node names, or the inserted table name. The hooks sync leak events into
 * older tables and external services, queue notification rows in RTXINFO, send SMS, stamp update
 * times, finish linked work orders, and restrict withdrawal. Switches such as the old-table sync
 * flags, the notified-user lists, the message template and the table-mapping nodes come from the
 * workflow data dictionary. Every statement is built by string concatenation, with values passed
 * through EscapeSql. Success is reported through the bool result, with statusCode "0000" meaning
 * OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CityServer.LogManager;
using CitySvr_Biz_VELRONIA.DAL;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;
using Peldavia_MapGISCitySvr_Mobile;

namespace CitySvr_Biz_VELRONIA
{
    public class PatrolInterface : CaseManagerInjection
    {

        /// <summary>
        /// Leak events take their own branch and return true early, so they never get the
        /// department fix or the temporary-event push further down. Temporary events are archived,
        /// may be reported to the mobile service, and then fall through to both steps.
        /// </summary>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            if (eventMainTable == "绍兴检漏事件表")
            {
                //是否要同步数据到老表1卫星，0:关闭
                string strIsSyncToOldTable = WorkFlowSupport.getDataDictValue("检漏事件同步到老表");

                // Any value other than "0", including an empty or missing entry, turns the sync
                // on.
                if ("0" != strIsSyncToOldTable)
                {
                    //把数据从新表同步到老表
                    EventManageOper.SyncJLEvent(eventMainTable, eventCode);
                }

                string users = WorkFlowSupport.getDataDictValue("抢修分派RTX提醒人员工号列表");
                if (!string.IsNullOrWhiteSpace(users))
                {
                    // Failures while building or inserting the notifications are caught and
                    // ignored, so they never stop the report.
                    try
                    {
                        string sql = "select [上报人名称] from " + eventMainTable +
                                     " where 事件编号='" + EscapeSql(eventCode) + "'";
                        string reportUser = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));

                        string msg = "检漏上报有新事件，上报人:" + reportUser + "，请及时查阅!";
                        string nowTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        // One pending row (STATE '0') is inserted per comma-separated user id, all
                        // with the same message and timestamp.
                        foreach (string user in users.Split(new[] { ',' }))
                        {
                            sql = "insert into RTXINFO (RTXNO,RTXMSG,STATE,ADDTIME) values('" +
                               EscapeSql(user) + "','" + EscapeSql(msg) + "','0','" + nowTime + "')";
                            DatabaseHelper.Instance.ExecuteNonQuery(sql);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }

                #region 检漏同步到外系统
                if (eventName == "检漏事件")
                {
                    try
                    {
                        // The push runs only when the event table has a "同步数据表对应关系" node; its
                        // NODEVALUE is passed as the mapping. Exceptions are logged and do not
                        // change the true result.
                        DataDict node = WorkFlowSupport.getNodeFromDataDic(eventMainTable, "同步数据表对应关系");
                        if (node != null)
                        {
                            string sql = "select * from " + eventMainTable + " where 事件编号 = '" + EscapeSql(eventCode) + "'";
                            DataTable eventData = DatabaseHelper.Instance.ExecuteDataTable(sql);

                            JLInterfaceOper jlInterface = new JLInterfaceOper();
                            jlInterface.SendRequest(eventMainTable, node.NODEVALUE, eventData);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Append(DateTime.Now, "AfterEventReport", "CitySvr_Biz_VELRONIA.dll", 1.0, "err", "检漏事件-同步数据表对应关系失败，errMsg:" + e.Message, DBTool.GetClientIP());
                    }

                }
                #endregion

                return true;
            }
            if (eventMainTable == "绍兴临时事件表")
            {
                //事件自动归档
                var eventOper = new TelnoDex.EventManageOper();
                // The event is marked 已处理 before any sync, so it is archived even if the report
                // below fails.
                eventOper.EditEventState(eventMainTable, eventCode, "已处理", "临时事件自动归档", "", out statusCode, out errMsg);

                //是否要同步数据到老表1卫星，0:关闭
                string strIsSyncToOldTable = WorkFlowSupport.getDataDictValue("临时事件同步到老表");
                if ("0" != strIsSyncToOldTable)
                {
                    string sql = "";
                    string errInfo = "";

                    //事件信息 表-->struct
                    sql = "SELECT * FROM " + eventMainTable + " WHERE 事件编号='" + EscapeSql(eventCode) + "'";
                    DataTable ds = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errInfo);
                    // Rows[0] throws when no event row matches eventCode.
                    DataRow dr = ds.Rows[0];
                    EventDetail info = new EventDetail();
                    info.roadname = Convert.ToString(dr["地址"]);
                    info.eventcontent = Convert.ToString(dr["事件描述"]);
                    info.position = Convert.ToString(dr["坐标位置"]);
                    info.pipeID0 = Convert.ToString(dr["GIS编号"]);
                    info.tableName = Convert.ToString(dr["GIS图层"]);
                    string imgName = Convert.ToString(dr["现场图片"]);
                    if (!string.IsNullOrEmpty(imgName))
                    {
                        List<string> imgPath = new List<string>();
                        // Each comma-separated image name is resolved under the upload folder, and
                        // all images are zipped into one byte array sent as the single element of
                        // firstPics.
                        foreach (string img in imgName.Split(new char[] { ',' }))
                        {
                            string tempPath = EnvironmentTool.BufFilePath +
                                                  "\\OutFiles\\UpLoadFiles\\" + img;
                            imgPath.Add(tempPath);
                        }
                        byte[] binFile = ZipOper.ZipFiles(imgPath);
                        info.firstPics = new[] { binFile };
                    }
                    else
                    {
                        info.firstPics = null;
                    }

                    //事件上报 struct-->外部WebSvr
                    int guid;
                    sql = "SELECT 用户ID FROM FLOW_USERS WHERE 名称='" + EscapeSql(dr["上报人名称"]) + "'";
                    // The reporter is matched by display name to get a numeric user id. A null
                    // scalar converts to 0.
                    guid = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, ref errInfo));

                    sql = "SELECT EVENT_TYPEID FROM EVENTTYPE WHERE EVENT_SOURCE='巡检上报' AND EVENT_TYPE='" + EscapeSql(dr["类型"]) + "'";
                    string typeID = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref errInfo));
                    int iEvent_ID;
                    MobileREST svr = new MobileREST();
                    // An empty type lookup is sent as type "0". The service must return a numeric
                    // event id, otherwise the hook returns false and the steps below are skipped.
                    string strevent_id = svr._ReportEvent(guid, 0, string.IsNullOrEmpty(typeID) ? "0" : typeID, info, "", Convert.ToString(dr["上报时间"]), "巡检上报");
                    if (string.IsNullOrEmpty(strevent_id)
                        || !int.TryParse(strevent_id, out iEvent_ID))
                    {
                        return false;
                    }
                }
            }
            //把上报人部门修改为一级部门
            try
            {
                // Any exception from the department fix is swallowed, so it never blocks the steps
                // that follow.
                FixDep2OneLevelDep(eventCode, eventMainTable);
            }
            catch
            {
            }

            // This push is not wrapped in a try block, unlike the leak-event push, so an exception
            // from it propagates to the caller.
            if (eventName == "临时事件")
            {
                //临时事件推送 
                DataDict node = WorkFlowSupport.getNodeFromDataDic(eventMainTable, "同步数据表对应关系");
                if (node != null)
                {
                    string sql = "select * from " + eventMainTable + " where 事件编号 = '" + EscapeSql(eventCode) + "'";
                    DataTable eventData = DatabaseHelper.Instance.ExecuteDataTable(sql);

                    JLInterfaceOper jlInterface = new JLInterfaceOper();
                    jlInterface.SendRequest(eventMainTable, node.NODEVALUE, eventData);
                }
            }
            return true;
        }

        /// <summary>
        /// 把上报人部门,修改为对应的一级部门
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="tableName"></param>
        public static void FixDep2OneLevelDep(string eventCode, string tableName)
        {
            // Does nothing unless the table has a 上报人部门 column, the event has a department, a
            // top-level department is found for it, and that department differs from the current
            // one. Only an update failure is logged.
            string errMsg = "";

            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(eventCode))
                return;

            if (DatabaseHelper.Instance.ExistColumn(tableName, "上报人部门", ref errMsg))
            {
                string sql = "select 上报人部门 from " + tableName + " where 事件编号='" + EscapeSql(eventCode) + "'";
                string dep = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                if (string.IsNullOrWhiteSpace(dep))
                    return;
                string depNew = WorkFlowSupport.GetOneLevelDep(dep);
                if (string.IsNullOrWhiteSpace(depNew))
                    return;
                if (dep == depNew)
                    return;
                sql = "update " + tableName + " set 上报人部门='" + EscapeSql(depNew) + @"'
                                      where 事件编号='" + EscapeSql(eventCode) + @"'";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    Logger.Append(DateTime.Now, "AfterEventReport", "CitySvr_Biz_VELRONIA.dll", 1.0, "err", eventCode + ":" + errMsg, DBTool.GetClientIP());
                }
            }
        }
        /// <summary>
        /// 事件修改后，修改更新时间
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool AfterEventEdit(string eventName,
                                                string eventMainTable,
                                                string eventCode,
                                                out string statusCode,
                                                out string errMsg)
        {
            //事件被编辑后，修改更新时间
            statusCode = "";
            // Only the first edit stamps 隐患生成时间. Rows whose value is already set, or whose type is
            // not 隐患点, are left alone.
            errMsg = "";
            if (eventMainTable == "绍兴隐患事件表")
            {
                string updateTime = DateTime.Now.ToString();
                string sqlUpdate = string.Format("update 绍兴隐患事件表 set 隐患生成时间 = '{0}' where 事件编号 = '{1}' and 事件类型 = '隐患点' and (隐患生成时间 is null or 隐患生成时间 = '')", updateTime, EscapeSql(eventCode));
                DatabaseHelper.Instance.ExecuteNonQuery(sqlUpdate, ref errMsg);
            }
            return true;
        }

         /// <summary>
         /// The user name and department are looked up for every handover, before any flow or node
         /// check. Both rectification nodes write the same handler unit, person and time onto the
         /// work order whose number equals the case number.
         /// </summary>
         public override void AfterHandover(FlowInfoPostParam param)
        {
            string username = WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID).UserName;
            string departmentInfo = WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(param.caseInfo.UserID));
            DateTime currentDate = DateTime.Now;
            if (param.caseInfo.FlowName == "整改流程" && param.caseInfo.NodeName == "现场整改")
            {
                string sql = string.Format("update dbo.绍兴整改工单表 set 整改单位 = '{0}',整改人员='{1}',整改时间='{2}' where 工单编号='{3}'",
                    EscapeSql(departmentInfo), EscapeSql(username), currentDate, EscapeSql(param.caseInfo.CaseNo));
                DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }
            if (param.caseInfo.FlowName == "整改流程" && param.caseInfo.NodeName == "二次分派")
            {
                string sql = string.Format("update dbo.绍兴整改工单表 set 整改单位 = '{0}',整改人员='{1}',整改时间='{2}' where 工单编号='{3}'",
                    EscapeSql(departmentInfo), EscapeSql(username), currentDate, EscapeSql(param.caseInfo.CaseNo));
                DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }

            // On the hazard feedback node only the event's 更新时间 is refreshed. The work order is
            // not touched.
            if (param.caseInfo.FlowName == "隐患流程" && param.caseInfo.NodeName == "现场反馈")
            {
                string sql = "update 绍兴隐患事件表 set 更新时间 = '" + DateTime.Now.ToString() + "'" +
                " where 事件编号 = '" + EscapeSql(param.caseInfo.EventCode) + "'";
                DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }
        }

        public override bool AfterTableInsert(string tableName,
                                              string id,
                                              FlowNodeMeta nodeMeta,
                                              string eventTableName,
                                              string eventCode,
                                              string operUid,
                                              out string statusCode,
                                              out string errMsg)
        {
            // statusCode starts as "0000" and no branch changes it, so every path reports success.
            statusCode = "0000";
            errMsg = "";
            if (tableName == "绍兴隐患反馈表")
            {
                string sql = string.Format(@"select * from {0} where id = '{1}'", tableName, EscapeSql(id));
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // The event time is refreshed only when the inserted row can be read back by id.
                if (dt != null && dt.Rows.Count > 0)
                {
                    //修改事件更新时间
                    string updateSql = "update 绍兴隐患事件表 set 更新时间 = '" + DateTime.Now.ToString() + "'" + " where 事件编号 = '" + EscapeSql(eventCode) + "'";
                    DatabaseHelper.Instance.ExecuteNonQuery(updateSql);
                }
            }
            else if (tableName == "绍兴隐患处置意见表")
            {
                //发送通知，更新事件时间
                string sqlS = string.Format(@"select * from {0} where id = '{1}'", tableName, EscapeSql(id));
                DataTable dtS = DatabaseHelper.Instance.ExecuteDataTable(sqlS);
                if (dtS != null && dtS.Rows.Count > 0)
                {
                    string type = dtS.Rows[0]["发送方式"].ToString();
                    dtS.Rows[0]["发送时间"].ToString();
                    string context = dtS.Rows[0]["处置意见"].ToString();
                    string userName = dtS.Rows[0]["接收人"].ToString();
                    string eventNumber = dtS.Rows[0]["事件编号"].ToString();

                    // The dictionary template is filled with {0} as the event number and {1} as
                    // the disposal opinion. The same text is used for every RTX row.
                    string message = string.Format(WorkFlowSupport.getDataDictValue("隐患处置意见"), eventNumber, context);
                    if (!string.IsNullOrEmpty(eventNumber))
                    {
                        //修改事件更新时间
                        string updateSql = "update 绍兴隐患事件表 set 更新时间 = '" + DateTime.Now.ToString() + "'" + " where 事件编号 = '" + EscapeSql(eventNumber) + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(updateSql);
                    }
                    //发送通知
                    string[] userList = userName.Split(',');
                    if (userList.Length < 1)
                    {
                        return true;
                    }

                    foreach (string name in userList)
                    {
                        string findIDSql = string.Format(@"
                        select users.工号, phone.PHONE_NUMBER as 电话号码 from FLOW_USERS users 
                        left join PATROLMAN patrolMan on users.用户ID = patrolMan.USERID
                        left join PATROL_PHONE phone on patrolMan.PHONE_ID = phone.PHONE_ID 
                        where users.名称 = '{0}'", EscapeSql(name));
                        DataTable dtFindID = DatabaseHelper.Instance.ExecuteDataTable(findIDSql);
                        if (dtFindID != null && dtFindID.Rows != null && dtFindID.Rows.Count >= 1)
                        {
                            string rtxNO = dtFindID.Rows[0]["工号"].ToString();
                            string phone = dtFindID.Rows[0]["电话号码"].ToString();

                            // 发送方式 is checked by substring, so a value containing both "RTX" and
                            // "短信" sends through both channels.
                            if (type.Contains("RTX"))
                            {
                                var rtxMsgSql = string.Format(@"insert into RTXINFO (RTXNO,RTXMSG,STATE,ADDTIME) values('{0}','{1}','{2}','{3}')",
                                EscapeSql(rtxNO), EscapeSql(message), 0, DateTime.Now.ToString());
                                DatabaseHelper.Instance.ExecuteNonQuery(rtxMsgSql);
                            }
                        }

                    }

                    if (type.Contains("短信"))
                    {

                        string phoneNumberStr = "";
                        // The phone lookup is repeated here so that one SMS is sent to all
                        // recipients together. Numbers are joined with commas and the trailing
                        // comma is trimmed, so "a" and "b" give "a,b".
                        foreach (string name in userList)
                        {
                            string findIDSql = string.Format(@"
                                select users.工号, phone.PHONE_NUMBER as 电话号码 from FLOW_USERS users 
                                left join PATROLMAN patrolMan on users.用户ID = patrolMan.USERID
                                left join PATROL_PHONE phone on patrolMan.PHONE_ID = phone.PHONE_ID 
                                where users.名称 = '{0}'", EscapeSql(name));
                            DataTable dtFindID = DatabaseHelper.Instance.ExecuteDataTable(findIDSql);
                            if (dtFindID != null && dtFindID.Rows != null && dtFindID.Rows.Count >= 1)
                            {
                                phoneNumberStr += dtFindID.Rows[0]["电话号码"].ToString() + ",";
                            }

                        }
                        phoneNumberStr = phoneNumberStr.TrimEnd(',');
                        MessageOper messageOper = new MessageOper();
                        //目标手机号列表，逗号分隔
                        string destNumber = phoneNumberStr;
                        messageOper.SendMessage(eventNumber, context, destNumber);
                    }



                 }
                }
            return true;
        }

        public override bool BeforeDeleteEventData(string eventCode,
                                                    string eventName,
                                                    string eventMainTable,
            out string statusCode,
            out string errMsg)
        {
            // The old records are removed only when the old-table sync is on; otherwise the delete
            // is allowed at once.
            if (eventName == "检漏事件")
            {
                //是否要同步数据到老表1卫星，0:关闭
                string strIsSyncToOldTable = WorkFlowSupport.getDataDictValue("检漏事件同步到老表");

                if ("0" != strIsSyncToOldTable)
                {
                    string sqlGetEvent = "select * from " + eventMainTable + @" where 事件编号='" + EscapeSql(eventCode) + @"'";
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlGetEvent);
                    // Anything other than exactly one matching event row fails the delete with
                    // statusCode "1000".
                    if (dt == null || dt.Rows.Count != 1)
                    {
                        statusCode = "1000";
                        errMsg = "事件不存在";
                        return false;
                    }
                    DataRow dr = dt.Rows[0];
                    string reportTime = DBTool.ToString(dr["上报时间"]);
                    string position = DBTool.ToString(dr["坐标位置"]);
                    // The old record has no event code, so it is found by matching report time and
                    // coordinates. If no match is found (id ≤ 0), the delete is still allowed.
                    string sql = "select [EVENT_ID] from [EVENTINFO] where [REPORT_TIME]='" +
                                 EscapeSql(reportTime) + "' and [PATROLPOSITION]='" + EscapeSql(position) + "'";
                    int eventID = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
                    if (eventID <= 0)
                    {
                        statusCode = "0000";
                        errMsg = "";
                        return true;
                    }
                    string sqlDelEvent = string.Format("delete EVENTINFO where EVENT_ID={0}", eventID);
                    string sqlDelDetail = string.Format(@"delete [JIANLOUDETAIL] where [EVENT_ID]={0}", eventID);
                    // The EVENTINFO and JIANLOUDETAIL deletes are sent as one batch. Any error
                    // text returned fails the hook with statusCode "1000".
                    DatabaseHelper.Instance.ExecuteNonQueryMul(sqlDelEvent + ";" + sqlDelDetail,
                                                                out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "1000";
                        return false;
                    }
                }
            }

            statusCode = "0000";
            errMsg = "";
            return true;
        }


        public override bool AfterEditEventState(string eventMainTable,
                                                 string eventCode,
                                                 string eventStatus,
                                                 string reason,
                                                 out string statusCode,
                                                 out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";


            if (eventMainTable == "绍兴检漏事件表")
            {
                // Closing a leak event as 已处理 or 直接关闭 finishes every linked work order whose 是否结束
                // is not 1.
                if (eventStatus == "已处理" || eventStatus == "直接关闭")
                {
                    //把工单也结束掉
                    string sqlworkOrder = @"select * from [工单流程状态表] 
                                    where 事件编号='" + EscapeSql(eventCode) + "' and [是否结束]<>1";
                    DataTable dtWorkOrder = DatabaseHelper.Instance
                        .ExecuteDataTable(sqlworkOrder);
                    if (dtWorkOrder == null || dtWorkOrder.Rows.Count == 0)
                    {
                        // This early return skips the base hook, which the loop path still calls.
                        return true;
                    }
                    foreach (DataRow dr in dtWorkOrder.Rows)
                    {
                        string orderNo = DBTool.ToString(dr["工单编号"]);
                        string sqlID0 = "select ID0 from [FLOWDOINGCASE] where 案件编号='" + EscapeSql(orderNo) + "'";
                        // The running case's ID0 is looked up by its case number, and the case is
                        // finished before the status row is marked ended.
                        WorkFlowSupport.WFCaseFinish(DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlID0)));

                        string sql2 = @"update 工单流程状态表 
                                                set 是否结束=1 where 工单编号='" + EscapeSql(orderNo) + "'";
                        DatabaseHelper.Instance.ExecuteNonQuery(sql2);
                    }
                }
            }
            // The base result and its statusCode and errMsg replace the values set above.
            return base.AfterEditEventState(eventMainTable, eventCode,
                                            eventStatus, reason, out statusCode, out errMsg);
        }

        public override bool BeforeDrawbackEvent(string eventCode,
                                                string eventName,
                                                 string eventMainTable,
                                                 string uid,
                                                 out string statusCode,
                                                 out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            // For leak events, withdrawal is refused when any linked work order has a transfer
            // with 移交方向 > 1 handled by someone other than uid. Without a uid the check is skipped.
            if (eventMainTable == "绍兴检漏事件表" && !string.IsNullOrWhiteSpace(uid))
            {
                //如果事件已经分派，则只有发起人才能撤回
                string sql = @" select 承办人ID from  [LANDFLOWGLOB]
                                    where 案件编号 in (select [工单编号] from [工单流程状态表] where [事件编号]='"
                             + EscapeSql(eventCode) + @"') 
                                   and [移交方向]>1 and 承办人ID<>'" + EscapeSql(uid) + "'";
                DataTable dt = DatabaseHelper.Instance
                    .ExecuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    errMsg = "工单非本人发起，无法撤回";
                    statusCode = "0001";
                    return false;
                }
            }

            // When no refusal applies, the decision is left to the base hook, which also sets the
            // final status.
            return base.BeforeDrawbackEvent(eventCode, eventName,
                                            eventMainTable, uid, out statusCode, out errMsg);
        }

        public override bool CustomPostFlowNodeData(FlowInfoPostParam param,
                                                   out string statusCode,
                                                   out string errMsg)
        {
            if (param.caseInfo.EventMainTable == "绍兴隐患事件表")
            {
                // The posted 处理站点 field overrides the case station before the normal post, so the
                // flow uses the chosen station.
                var handlingStationItem = param.flowNodeMeta.Values.Find(item => item.FieldName == "处理站点");
                if (handlingStationItem != null)
                {
                    param.caseInfo.Station = handlingStationItem.FieldValue;
                }


                //执行正常的工作流
                var flowConfigOper = new TelnoDex.FlowConfigOper();
                flowConfigOper.PostFlowNodeData(param, out statusCode, out errMsg);

                // true is returned whatever PostFlowNodeData reports; its outcome is passed on
                // only through statusCode and errMsg.
                return true;
            }
            return base.CustomPostFlowNodeData(param, out statusCode, out errMsg);
        }

        /// <summary>
        /// 工作流创建成功后
        /// </summary>
        /// <param name="param"></param>
        public override void AfterCreate(FlowInfoPostParam param)
        {

            // After a hazard case is created, the event row is pushed to the external interface
            // when a mapping node is configured. Other tables are ignored.
            if (param.caseInfo.EventMainTable == "绍兴隐患事件表")
            {
                //同步隐患事件到外部数据服务
                DataDict nodeJNData = WorkFlowSupport.getNodeFromDataDic(param.caseInfo.EventMainTable, "同步数据表对应关系");
                if (nodeJNData != null)
                {
                    string sqlJN = "select * from " + param.caseInfo.EventMainTable + " where 事件编号 = '" + EscapeSql(param.caseInfo.EventCode) + "'";
                    DataTable eventData = DatabaseHelper.Instance.ExecuteDataTable(sqlJN);

                    JLInterfaceOper jlInterface = new JLInterfaceOper();
                    jlInterface.SendRequest(param.caseInfo.EventMainTable, nodeJNData.NODEVALUE, eventData);
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal. A null object
        /// becomes an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
