/*
 * Connects the case workflow framework to an external customer-service order service, and also
 * checks forms and splits maintenance tasks. For rows in "客服事件表", AfterEditEventState and
 * AfterFinish read the row's flow, instance and node IDs and fetch the current order list from
 * HXWebserviceOper. If a matching order is listed, they report the result to the service. In every
 * case they write a new 工单状态 back to the same row. BeforeTableInsert rejects two site-check forms
 * unless the submitted 当前坐标 point lies inside the event's 地图位置 extent, widened by 20 units on each
 * side. BeforeCreateStationYHTasks replaces full-day "场站养护" tasks with short time-window tasks
 * built by Create6StationTask. Event codes placed inside SQL literals always pass through
 * EscapeSql first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoDex;
using System.Data;
using Robot;
using CitySupport;
using CitySupport.Calc;
using CityWorkFlow;
using CityWorkFlow.Query;
using CityServer.LogManager;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace ObreRel
{
    /// <summary>
    /// The framework calls these overrides at fixed workflow points. AfterCreate and AfterHandover
    /// have empty bodies, so creation and handover do nothing extra here.
    /// </summary>
    public class HotlineInterface : CaseManagerInjection
    {
        /// <summary>
        /// 实例创建后的EventCode,底层框架已填充固定值
        /// param.caseInfo.EventCode;
        /// 
        ///   回调业务
        /// </summary>
        /// <param name="param"></param>
        public override void AfterCreate(FlowInfoPostParam param)
        {

        }


        /// <summary>
        /// 是移交任务后调用的函数
        /// </summary>
        /// <param name="param"></param>
        public override void AfterHandover(FlowInfoPostParam param)
        {

        }

        /// <summary>
        /// 事件编辑状态后调用的函数，按照我这来说，管理员编辑提交事件状态为无效后调用的函数
        /// </summary>
        /// <param name="param"></param>
        public override bool AfterEditEventState(string eventMainTable, string eventCode, string eventStatus, string reason,out string statusCode, out string errMsg)
        {
            // The defaults mean that any event that is not an invalidated customer-service record
            // returns true with code "0000" and no other work.
            errMsg = "";
            statusCode = "0000";
            try
            {
                // Both conditions must hold, with exact string matches. Any other status or table
                // falls through to the final return true.
                if (eventStatus == "无效"&&eventMainTable=="客服事件表")
                {
                    //查到需要的值
                    string sql = string.Format("select * from {0} where 事件编号='{1}'", eventMainTable, EscapeSql(eventCode));
                    // Only the first matching row is used. If no row is found, nothing is updated
                    // and the method still returns true.
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        HXGDDealModel dealModel = new HXGDDealModel();
                        dealModel.vPROJ_ID = dt.Rows[0]["流程编号"].ToString();
                        dealModel.vINST_ID = dt.Rows[0]["实例编号"].ToString();
                        dealModel.vNODE_ID = dt.Rows[0]["节点编号"].ToString();
                        dealModel.vPROC_SCHE = "1";
                        // A blank or whitespace reason is replaced by "工单无效" before it is sent to
                        // the service.
                        dealModel.vREMARK = string.IsNullOrWhiteSpace(reason) ? "工单无效" : reason;
                        // Without all three IDs the order cannot be addressed in the external
                        // service. Only the local status is set to '工单无效', and the call succeeds
                        // whatever the affected row count is.
                        if (string.IsNullOrWhiteSpace(dealModel.vPROJ_ID) || string.IsNullOrWhiteSpace(dealModel.vINST_ID) || string.IsNullOrWhiteSpace(dealModel.vNODE_ID))
                        {
                            sql = string.Format("update {0} set 工单状态='工单无效' where 事件编号='{1}'", eventMainTable, EscapeSql(eventCode));
                            int rows1 = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                            return true;
                        }
                        //判断客服任务是否还存在
                        HXWebserviceOper hxwOper = new HXWebserviceOper();
                        // The whole order list is fetched and scanned linearly. A match needs both
                        // INST_ID and PROJ_ID to be equal; the node ID is not compared.
                        var gdmodelMain = hxwOper.GetGDListByHXWebService();
                        bool isInHXW = false;
                        for (int i = 0; i < gdmodelMain.Count; i++)
                        {
                            if (gdmodelMain.ElementAt(i).INST_ID == dealModel.vINST_ID && gdmodelMain.ElementAt(i).PROJ_ID == dealModel.vPROJ_ID)
                            {
                                isInHXW = true;
                                break;
                            }
                        }
                        // When the order is still listed, the service processes it with vPROC_SCHE
                        // "1". In both branches the local status becomes '客服处理', not '工单无效'.
                        if (isInHXW)
                        {
                            //调用接口
                            var status = hxwOper.DealGDByHXWebService(dealModel);
                            // On a non-"0000" service reply, the model JSON and the service error
                            // are logged and false is returned. The local row is left unchanged.
                            if (status.statusCode != "0000")
                            {
                                //写日志记录
                                Logger.Append(DateTime.Now, "SwMaintainDealServlet", "ObreRel", 0d, "修改事件状态失败", "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(dealModel) + "；错误信息：" + status.errMsg, "");

                                return false;
                            }
                            else
                            {
                                Logger.Append(DateTime.Now, "SwMaintainDealServlet", "ObreRel", 1d, "修改事件状态成功", "调用客服接口成功" + eventCode, "");
                                sql = string.Format("update {0} set 工单状态='客服处理' where 事件编号='{1}'", eventMainTable, EscapeSql(eventCode));
                                // An update that affects zero rows counts as failure. errMsg then
                                // carries whatever the database helper wrote into it.
                                if ((DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg)) <= 0)
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // The order is no longer listed remotely, so only the local row is
                            // moved to '客服处理' and the service is not called.
                            sql = string.Format("update {0} set 工单状态='客服处理' where 事件编号='{1}'", eventMainTable, EscapeSql(eventCode));
                            if ((DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg)) <= 0)
                            {
                                return false;
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Any exception, including a database or service failure, is logged with the event
                // code and returned through errMsg with false.
                errMsg = ex.Message;
                //写日志记录
                Logger.Append(DateTime.Now, "SwMaintainDealServlet", "ObreRel", 0d, "修改事件状态失败", eventCode + ex.Message, "");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 案件走完后调用的函数
        /// </summary>
        /// <param name="param"></param>
        public override void AfterFinish(FlowInfoPostParam param)
        {
            // Follows the same lookup as AfterEditEventState, but the final status is '已处理'. The
            // remark comes from the submitted form, and affected row counts are ignored.
            try
            {
                //判断是否是客服系统工单
                if (param.caseInfo.EventMainTable == "客服事件表")
                {
                    //查到需要的值
                    string sql = string.Format("select * from {0} where 事件编号='{1}'", param.caseInfo.EventMainTable, EscapeSql(param.caseInfo.EventCode));
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        HXGDDealModel dealModel = new HXGDDealModel();
                        dealModel.vPROJ_ID = dt.Rows[0]["流程编号"].ToString();
                        dealModel.vINST_ID = dt.Rows[0]["实例编号"].ToString();
                        dealModel.vNODE_ID = dt.Rows[0]["节点编号"].ToString();
                        dealModel.vPROC_SCHE = "1";
                        // "处理完成" is the default remark. It is replaced only for orders that are
                        // still listed remotely and have a non-blank 处理备注 field.
                        dealModel.vREMARK = "处理完成";
                        // With any ID blank, the row is marked '已处理' locally and the service is
                        // skipped.
                        if (string.IsNullOrWhiteSpace(dealModel.vPROJ_ID) || string.IsNullOrWhiteSpace(dealModel.vINST_ID) || string.IsNullOrWhiteSpace(dealModel.vNODE_ID))
                        {
                            sql = string.Format("update {0} set 工单状态='已处理' where 事件编号='{1}'", param.caseInfo.EventMainTable, EscapeSql(param.caseInfo.EventCode));
                            int rows1 = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                            return;
                        }
                        //判断客服任务是否还存在
                        HXWebserviceOper hxwOper = new HXWebserviceOper();
                        var gdmodelMain = hxwOper.GetGDListByHXWebService();
                        bool isInHXW = false;
                        for (int i = 0; i < gdmodelMain.Count; i++)
                        {
                            if (gdmodelMain.ElementAt(i).INST_ID == dealModel.vINST_ID && gdmodelMain.ElementAt(i).PROJ_ID == dealModel.vPROJ_ID)
                            {
                                isInHXW = true;
                                break;
                            }
                        }
                        if (isInHXW)
                        {
                            //找到最后提交结果中的字段内容 处理备注，填到dealModel中
                            foreach (TableValue item in param.flowNodeMeta.Values)
                            {
                                if (item.FieldName == "处理备注")
                                {
                                    dealModel.vREMARK = string.IsNullOrWhiteSpace(item.FieldValue) ? "处理完成" : item.FieldValue;
                                    break;
                                }
                            }


                            //调用接口
                            var status = hxwOper.DealGDByHXWebService(dealModel);
                            // On failure the service error is only logged. The local row keeps its
                            // previous status, and no exception reaches the framework.
                            if (status.statusCode == "0000")
                            {
                                sql = string.Format("update {0} set 工单状态='已处理' where 事件编号='{1}'", param.caseInfo.EventMainTable, EscapeSql(param.caseInfo.EventCode));
                                int rows2 = DatabaseHelper.Instance.ExecuteNonQuery(sql);

                                //写日志记录
                                Logger.Append(DateTime.Now, "SwMaintainDealServlet", "ObreRel", 1d, "工单处理完成成功", "调用客服接口成功" + param.caseInfo.EventCode, "");
                            }
                            else
                            {
                                //写日志记录
                                Logger.Append(DateTime.Now, "SwMaintainDealServlet", "ObreRel", 0d, "工单处理完成失败", "参数：" + Newtonsoft.Json.JsonConvert.SerializeObject(dealModel) + "；错误信息：" + status.errMsg, "");
                            }
                        }
                        else
                        {
                            // The order is not listed remotely, so it is marked '已处理' locally
                            // without calling the service.
                            sql = string.Format("update {0} set 工单状态='已处理' where 事件编号='{1}'", param.caseInfo.EventMainTable, EscapeSql(param.caseInfo.EventCode));
                            int rows4 = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //写日志记录
                Logger.Append(DateTime.Now, "SwMaintainDealServlet", "ObreRel", 0d, "工单处理完成失败", param.caseInfo.EventCode+ex.Message, "");
                // The error is logged first. A new exception carrying only the message is then
                // thrown, so the framework sees the finish step fail.
                throw new Exception(ex.Message);
            }
        }

        #region 案件表单提交前做的操作
        /// <summary>
        /// 案件表单提交前做的操作，可以用来验证表单信息等等
        /// </summary>
        /// <param name="tableName">表单名称</param>
        /// <param name="nodeMeta">表单中附带的信息</param>
        /// <param name="operUid">操作人的ID，作隐藏用</param>
        /// <param name="eventTableName">事件主表名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="errMsg">出现错误的描述，会在客户端显示</param>
        public override bool BeforeTableInsert(string tableName, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Only these two form tables are checked. Every other table passes with code "0000".
            if ("工程现场打卡工单表".Equals(tableName)|| "工程现场检查工单表".Equals(tableName))
            {
                try
                {
                    string tableOneField = "当前坐标"; //坐标字段
                    string tableOneFieldValue = string.Empty;  //坐标字段值

                    // Takes the first 当前坐标 field and trims it. If no such field exists, the value
                    // stays empty and is rejected below.
                    foreach (TableValue tableValue in nodeMeta.Values)
                    {
                        if (tableOneField.Equals(tableValue.FieldName))
                        {
                            tableOneFieldValue = tableValue.FieldValue.Trim();
                            break;
                        }
                    }

                    // Code "1001" marks missing or unreadable input. Code "1111" is kept for a
                    // point that lies outside the allowed area.
                    if (tableOneFieldValue.Equals(string.Empty))
                    {
                        statusCode = "1001";
                        errMsg = "反馈坐标字段值为空";
                        return false;
                    }

                    // The text is parsed by MapPointConverter. A null result is rejected, and a
                    // parse exception lands in the catch block as "1001".
                    MapPoint feedBackPoint = (MapPoint)new Peldavia.MapGISCitySvr.Lawer.Base.MapPointConverter().ConvertFromString(tableOneFieldValue);
                    if (null == feedBackPoint)
                    {
                        statusCode = "1001";
                        errMsg = "反馈坐标字段值有误";
                        return false;
                    }

                    string tableFieldName = "地图位置"; //坐标字段
                    // Reads the event's 地图位置 value from the event main table, matched on 事件编号.
                    string sqlEx = string.Format("select {0} from {1} where {2} = '{3}'", tableFieldName, eventTableName, "事件编号", EscapeSql(eventCode));

                    object obj = DatabaseHelper.Instance.ExecuteScalar(sqlEx, ref errMsg);
                    // A null result, a database error text or an empty string are all reported the
                    // same way, as an empty 地图位置.
                    if (null == obj || (!string.IsNullOrEmpty(errMsg)) || string.IsNullOrEmpty(obj.ToString()))
                    {
                        statusCode = "1001";
                        errMsg = "'地图位置'字段值为空";
                        return false;
                    }

                    // The value is parsed as polygon JSON, but only its bounding extent is used. A
                    // point inside the rectangle but outside the polygon's shape still passes.
                    var objGeoBaoHu = Tools.FromJsonTo<Polygon>(obj.ToString());

                    Envelope envBaoHu = objGeoBaoHu.Extent;

                    double tolerance = 20; //允许误差（单位，米）
                    // Each side of the extent grows by the tolerance. For example, XMin 100 and
                    // XMax 200 give an accepted X range from 80 to 220.
                    var baoHuanEnvelope = new Envelope(envBaoHu.XMin - tolerance, envBaoHu.YMin - tolerance, envBaoHu.XMax + tolerance, envBaoHu.YMax + tolerance);

                    if (IsPointIn(baoHuanEnvelope, feedBackPoint))
                    {
                        return true;
                    }
                    else
                    {
                        statusCode = "1111";
                        errMsg = "暂未到位，无法操作";
                        return false;
                    }

                }
                catch (Exception e)
                {
                    // Any exception becomes code "1001" with the exception message, so the form is
                    // blocked instead of the error being thrown.
                    statusCode = "1001";
                    errMsg = e.Message;
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// The bounds are inclusive, so a point lying exactly on an edge counts as inside.
        /// </summary>
        private bool IsPointIn(Envelope envelope, MapPoint mapPoint)
        {
            return !(mapPoint.X < envelope.XMin || mapPoint.X > envelope.XMax || mapPoint.Y < envelope.YMin || mapPoint.Y > envelope.YMax);
        }

        /// <summary>
        /// Doubling each single quote keeps the value inside a '...' SQL literal. A null input is
        /// returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 生成任务前调用的函数
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="taskTable"></param>
        /// <param name="list"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeCreateStationYHTasks(string userID, string bizName, string taskTable, ref List<StationTaskInfo> list, out string errMsg)
        {
            errMsg = "";

            // Only this business name is split. Other business names keep their list unchanged and
            // return true.
            if (bizName == "场站养护")//自定义的业务业务名称。有工单业务的时候需要设置这个字段
            {
                if (list != null && list.Count > 0)
                {
                    //日常养护中，场站养护由原来的一天生成一个任务改为每天生成6个任务，每四小时一次
                    //判断起止时间
                    StationTaskInfo _taskModel = list[0];
                    string _firstTimeStr = _taskModel.BeginTime;
                    string _secondTimeStr = _taskModel.EndTime;
                    DateTime beginTime25, endTime25;
                    DateTime.TryParse(_firstTimeStr, out beginTime25);
                    DateTime.TryParse(_secondTimeStr, out endTime25);

                    //开始时间不在0点或截止时间不在23点的任务不拆分，直接继续后续步骤
                    if (beginTime25.Hour >= 1)
                    {
                        return true;
                    }
                    if(endTime25.Hour<23)
                    {
                        return true;
                    }
                    //生成6个任务
                    List<StationTaskInfo> newTaskList = new List<StationTaskInfo>();
                    // Every task is split using its own times. The caller's list is then emptied
                    // and refilled in place through the ref parameter.
                    foreach (StationTaskInfo _taskModel1 in list)
                    {
                        newTaskList.AddRange(Create6StationTask(_taskModel1));
                    }
                    list.Clear(); 
                    list.AddRange(newTaskList);
                }
            }
            // Task creation is never refused here.
            return true;//不允许生成任务为false,允许则为true
        }
        /// <summary>
        /// 把一天的养护任务分成6个
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        private static List<StationTaskInfo> Create6StationTask(StationTaskInfo task)
        {
            List<StationTaskInfo> list = new List<StationTaskInfo>();
            DateTime beginTime, endTime;
            DateTime.TryParse(task.BeginTime, out beginTime);

            DateTime.TryParse(task.EndTime, out endTime);
            // The end time is capped at 21:00 of its own date, so no window starts after 21:00 on
            // the last day.
            DateTime end9 = DateTime.Parse(endTime.ToString("yyyy-MM-dd") + " 21:00:00");
            if(endTime > end9)
            {
                endTime = end9;
            }

            // Stepping starts from midnight of the begin date, whatever the begin time of day is.
            DateTime dBeginTime = DateTime.Parse(beginTime.ToString("yyyy-MM-dd"));
            while (dBeginTime <= endTime)
            {
                // Each window starts one hour after the cursor and lasts three hours. For a day
                // running 00:00 to 23:59 this gives 01-04, 05-08, 09-12, 13-16, 17-20 and 21-00 of
                // the next day. The loop then stops because the cursor, now 24:00, is past the
                // 21:00 cap.
                DateTime tmpBeginTime = dBeginTime.AddHours(1);
                DateTime tmpEndTime = tmpBeginTime.AddHours(3);
                dBeginTime = tmpEndTime;
                // Each new task gets its window times and copies the fields assigned below from
                // the source task.
                StationTaskInfo tmpTask = new StationTaskInfo();
                tmpTask.BeginTime = tmpBeginTime.ToString("yyyy-MM-dd HH:mm:ss");
                tmpTask.EndTime = tmpEndTime.ToString("yyyy-MM-dd HH:mm:ss");
                tmpTask.BizName = task.BizName;
                tmpTask.EquipmentID = task.EquipmentID;
                tmpTask.EquipmentCode = task.EquipmentCode;
                tmpTask.EquipmentName = task.EquipmentName;
                tmpTask.EquipmentType = task.EquipmentType;
                tmpTask.AccountTable = task.AccountTable;
                tmpTask.CheckState = task.CheckState;
                tmpTask.ExcuteHuman = task.ExcuteHuman;
                tmpTask.FeedBack = task.FeedBack;
                tmpTask.FeedbackMan = task.FeedbackMan;
                tmpTask.PlanType = task.PlanType;
                tmpTask.Remark = task.Remark;
                tmpTask.StationName = task.StationName;
                tmpTask.StationType = task.StationType;

                list.Add(tmpTask);

            }
            return list;
        }
    }
}
