/*
 * Pulls hotline work forms from the billService web service and stores the new ones as
 * patrol-repair events. CodeConvertInfo does this: it skips forms whose task ID is already in
 * 巡检维修事件表 and asks GetTaskStatus for each remaining form. Only forms in status SHIFT or RETURN are
 * saved, through EventMethod.SaveEventData, and the created row is then updated. SqlEscape quotes
 * every text value placed into SQL. GetDispatchInfo is a separate lookup: it reads table names
 * from configuration tables by flow name and joins them to return the details for one case number.
 */
using System;
using System.Linq;
using System.Data;
using MapgisCity_PatrolRepair_EVLENOR.evlenorInterface;
using Robot;
using TelnoDex;
using CityServer.LogManager;
using CityWorkFlow;

namespace MapgisCity_PatrolRepair_EVLENOR
{
    class PatrolRepairOper
    {
        #region 同步事件
        /// <summary>
        /// Returns the second '|'-separated field of the taskStatus reply, trimmed, so "0|SHIFT "
        /// gives "SHIFT". A missing service or eventId gives an empty string.
        /// </summary>
        public string GetTaskStatus(billService service, string eventId)
        {
            if (service == null || string.IsNullOrEmpty(eventId))
            {
                return "";
            }
            string ret = service.taskStatus(eventId);
            // A reply with no '|' has fewer than two fields and is reported as "Error" instead of
            // indexing past the array.
            if (ret.Split('|').Length < 2)
            {
                return "Error";
            }
            return ret.Split('|')[1].Trim();
        }

        /// <summary>
        /// 同步业务信息
        /// </summary>
        public string CodeConvertInfo()
        {
            // info holds the last error message seen in the loop, and that message ends up in the
            // summary text.
            string info = "";
            string strWhere = "";
            string sqlCmd = "";

            try
            {
                //webservice调用，获取数据
                billService service = new billService();
                // A null list is thrown so that the outer catch logs the run as a failure.
                workForm[] taskCancel = service.queryWorkFormList();
                if (taskCancel == null)
                {
                    throw new Exception("taskCancel is null");
                }

                //获取已存在数据
                for (int i = 0; i < taskCancel.Length; i++)
                {
                    // Builds the quoted list for the IN clause: IDs A and B give 'A','B', with no
                    // comma after the last one.
                    if (i != (taskCancel.Length - 1))
                    {
                        strWhere += string.Format("'{0}',", SqlEscape(taskCancel[i].taskID));
                    }
                    else
                    {
                        strWhere += string.Format("'{0}'", SqlEscape(taskCancel[i].taskID));
                    }
                }
                sqlCmd = string.Format("select 事件编号 from dbo.巡检维修事件表 where 事件编号 in ({0})", strWhere);
                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlCmd, info);
                if (dt == null || info != "")
                {
                    info = "EX1003：获取信息失败";
                    return info;
                }

                //入库操作
                int count_total = 0, count_Suc = 0;
                // strWhere is reused from here on. It collects the fields of each processed form,
                // joined by ',', and ends each form with '|'.
                strWhere = "";
                for (int i = 0; i < taskCancel.Length; i++)
                {
                    int flag = 0;
                    // Sets flag when the form's taskID equals any stored 事件编号. The inner loop
                    // scans every row.
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        if (taskCancel[i].taskID == dt.Rows[j][0].ToString())
                        {
                            flag = 1;
                        }
                    }

                    if (flag == 0)//若不存在则入库
                    {
                        // count_total counts every form that is not yet stored, including forms
                        // later skipped by status. For example, with 3 new forms, 1 skipped and 2
                        // saved, the summary reads 共3，失败1.
                        count_total++;

                        try
                        {
                            // ToUpper makes the comparison case-insensitive. An empty reply or
                            // "Error" matches neither status, so the form is skipped.
                            string result = GetTaskStatus(service, taskCancel[i].taskID).ToUpper();
                            if (result != "SHIFT" && result != "RETURN")
                            {
                                continue;
                            }

                            string param = "";//task参数
                            //封装参数
                            EventInfoPostParam eventParam = new EventInfoPostParam()
                            {
                                DataParam = new FlowInfoPostParam(),
                                TableName = "巡检维修事件表",
                                EventName = "事件上报"
                            };

                            sqlCmd = string.Format("select 用户ID from dbo.FLOW_USERS where 名称='{0}'", SqlEscape(taskCancel[i].receivePerson.ToString()));
                            // The user ID passes through Convert.ToInt16. A value outside the
                            // Int16 range throws, and the per-form catch below handles it.
                            eventParam.DataParam.caseInfo.UserID = (int)Convert.ToInt16(Robot.DatabaseHelper.Instance.ExecuteScalar(sqlCmd));

                            // Each field is added to the event values under its column name and
                            // also appended to strWhere for the summary.
                            param = taskCancel[i].taskID.ToString();
                            strWhere += param + ",";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("热线工单编号", param));
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("事件类型", "热线上报"));

                            param = taskCancel[i].receiveType.ToString();
                            strWhere += param + ",";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("事件内容", param));

                            // receiveTime, customerID and receiveComment go through
                            // Convert.ToString, so a null becomes an empty string. The other
                            // fields call ToString directly.
                            param = !string.IsNullOrWhiteSpace(Convert.ToString(taskCancel[i].receiveTime)) ? Convert.ToString(taskCancel[i].receiveTime) : "";
                            strWhere += param + ",";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("上报时间", param));

                            param = taskCancel[i].address.ToString();
                            strWhere += param + ",";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("事发地址", param));

                            param = !string.IsNullOrWhiteSpace(Convert.ToString(taskCancel[i].customerID)) ? Convert.ToString(taskCancel[i].customerID) : "";
                            strWhere += param + ",";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("用户编号", param));

                            param = taskCancel[i].contactPhone.ToString();
                            strWhere += param + ",";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("用户电话", param));

                            param = taskCancel[i].contactName.ToString();
                            strWhere += param + ",";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("用户名称", param));

                            param = taskCancel[i].dealDepartment.ToString();
                            strWhere += param + ",";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("处理部门", param));

                            param = taskCancel[i].receivePerson.ToString();
                            strWhere += param + ",";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("上报人名称", param));

                            param = taskCancel[i].receiveArea.ToString();
                            strWhere += param + ",";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("反映地区", param));

                            param = taskCancel[i].receiveContent.ToString();
                            strWhere += param + ",";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("事件描述", param));

                            param = !string.IsNullOrWhiteSpace(Convert.ToString(taskCancel[i].receiveComment)) ? Convert.ToString(taskCancel[i].receiveComment) : "";
                            // The '|' ends this form's record in the summary data.
                            strWhere += param + "|";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("备注", param));

                            string station = "站点_全部";
                            eventParam.DataParam.flowNodeMeta.Values.Add(new TableValue("处理站点", station));

                            int caseObjId = 0;
                            string flowName = "";
                            //事件上报
                            if (EventMethod.SaveEventData(eventParam, out caseObjId, out flowName, out info) < 1)
                            {
                                throw new Exception(info);
                            }

                            //修正数据
                            string inschg = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            // The new row is found by caseObjId as its ID. Writing the hotline
                            // taskID into 事件编号 lets the IN query on the next run find the row and
                            // skip it. Both times use {2}: receiveTime when present, otherwise the
                            // current time formatted yyyy-MM-dd HH:mm:ss.
                            sqlCmd = string.Format("update dbo.巡检维修事件表 set 事件编号='{0}',上报时间='{2}',更新时间='{2}' where ID='{1}' "
                                , SqlEscape(taskCancel[i].taskID.ToString()),caseObjId, SqlEscape(!string.IsNullOrWhiteSpace(Convert.ToString(taskCancel[i].receiveTime)) ? Convert.ToString(taskCancel[i].receiveTime) : inschg));
                            Robot.DatabaseHelper.Instance.ExecuteNonQuery(sqlCmd);

                            count_Suc++;

                        }
                        catch (Exception EX)
                        {
                            // Only the latest error message is kept, and processing moves on to
                            // the next form.
                            info = EX.Message;
                            continue;
                        }
                    }
                }

                // Trim('|') removes the separator left after the last form's record.
                info = "同步完成： 共" + count_total.ToString()
                    + "，失败" + (count_total - count_Suc).ToString() + "错误信息：" + info + ";同步数据："
                    + strWhere.Trim('|');

                // This is logged as a successful call even when some forms failed. The per-form
                // failures appear only in the counts and the message.
                Logger.Append(System.DateTime.Now, "事件同步", "示范区接口业务", 1.0, "示范区调用成功", info, "");
                return info;
            }
            catch (Exception ex)
            {
                info = ex.Message;
                Logger.Append(System.DateTime.Now, "事件同步", "示范区接口业务", 1.0, "示范区调用失败", info, "");
            }
            return info;
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so a value fits inside a quoted SQL literal; O'Neil becomes
        /// O''Neil. A null stays null, and string.Format renders it as an empty string.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取巡检维修工单信息
        /// </summary>
        public static DataTable GetDispatchInfo(string caseNo, string FlowName)
        {
            string errMsg = "";
            string sqlCmd = "";
            sqlCmd = string.Format("select top 1 表名 from [dbo].[工单流程节点配置表] where 流程名称='{0}'",SqlEscape(FlowName));
            // Reads the name of the flow table configured for FlowName. The name is later placed
            // in the FROM clause as an identifier.
            string flowTable = Robot.DatabaseHelper.Instance.ExecuteScalar(sqlCmd).ToString();

            sqlCmd = string.Format("select t2.事件主表  from [dbo].[工单事件流程配置表] t1 left join [dbo].[工单事件配置表] t2 on t1.业务类型=t2.业务类型 and t1.事件名称=t2.事件名称  where 流程名称='{0}'", SqlEscape(FlowName));
            // Reads the event main table joined by 业务类型 and 事件名称. It is used as a table name in
            // the same way as flowTable.
            string eventTable = Robot.DatabaseHelper.Instance.ExecuteScalar(sqlCmd).ToString();

            // The query starts from the case's row in the flow table, goes through 工单流程状态表 to its
            // 事件编号, and then reads the hotline fields from the event table. The left joins keep
            // the flow row when no status or event row exists; the joined columns are then null.
            sqlCmd = string.Format(@"select t8.热线工单编号,t6.到场时间,t6.备注,t6.完工时间,t6.处理结果,t8.处理部门,t8.用户名称
                                  from {0} t6 
                                  left join dbo.工单流程状态表 t7 on t7.工单编号=t6.工单编号
                                  left join {2} t8 on t8.事件编号=t7.事件编号
                                  where t6.工单编号='{1}'", flowTable, SqlEscape(caseNo), eventTable);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlCmd, errMsg);
            // The caller receives null on failure. The error text stays local to this method.
            if (dt == null || errMsg != "")
            {
                errMsg = "EX1003：获取信息失败";
                return null;
            }


            return dt;

        }
    }
}
