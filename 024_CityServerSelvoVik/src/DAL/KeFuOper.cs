/*
 * Imports customer-service work orders from a linked MySQL view into the workflow system as
 * reported events, then dispatches or closes each one. SyncKeFuDataToGis reads every row of
 * V_CaseWo and skips case codes that IsHaveByCode already finds in 客服上报信息表. For each new case it
 * resolves the reporter and handler names through V_Users and creates the event with ReportEvent.
 * It then calls DispatchEvent, runs a direct status update, or does nothing further. Processing
 * stops at the first failed report or dispatch and returns a message; rows handled before that
 * stay imported, and the duplicate check lets a later run resume with the remaining rows. An empty
 * return string means the loop went through every row.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityWorkFlow;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;

namespace CityServer.SelvoVik.DAL
{
    public class KeFuOper
    {
        /// <summary>
        /// 同步客服工单数据至GIS
        /// </summary>
        /// <returns></returns>
        public string SyncKeFuDataToGis()
        {
            string result = "";
            string errMsg = "";
            // OPENQUERY hands the inner string to the linked server MYSQL_LINK, so the view is
            // read there and comes back as one table. There is no filter, so the per-row duplicate
            // check is what limits the work to new cases.
            string sql = "SELECT * FROM OPENQUERY(MYSQL_LINK, 'select * from V_CaseWo')";

            #region 获取调度人员配置信息
            // The 领导调度人员 entry holds names of dispatchers whose cases are not dispatched further
            // below. If the entry is missing, dispatchMan stays empty and every case with a
            // handler is dispatched.
            DataDict dd = WorkFlowSupport.getDataDict("客服工单对接配置").Find(item => item.NODENAME == "领导调度人员");
            string dispatchMan = "";
            if (dd != null)
            {
                dispatchMan = dd.NODEVALUE;
            }
            #endregion

            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql,out errMsg);
                // An empty view is reported the same way as a failed query, so errMsg may be blank
                // in that message.
                if(null == dt || dt.Rows.Count<1)
                {
                    result = "获取数据失败！错误信息：" + errMsg;
                    return result;
                }

                foreach (DataRow row in dt.Rows)
                {
                    string caseCode = DBTool.ToString(row["CaseCode"]);
                    //不存在则导入
                    if (!IsHaveByCode(caseCode))
                    {
                        string handlerId = DBTool.ToString(row["HandlerId"]);
                        string createBy = DBTool.ToString(row["CreateBy"]);
                        // Inside OPENQUERY a quote is escaped twice, once for the T-SQL literal
                        // and once for the MySQL literal, so one quote becomes four. For example,
                        // an id O'K is sent as O''''K, T-SQL passes O''K to MySQL, and MySQL reads
                        // O'K.
                        string safeCreateBy = (createBy ?? "").Replace("'", "''''");
                        string safeHandlerId = (handlerId ?? "").Replace("'", "''''");

                        // The reporter's name and department are both looked up by CreateBy, and
                        // the handler's name by HandlerId; each lookup is a separate round trip to
                        // the linked server.
                        string reportMan = DBTool.ToString(DataBaseHelper.ExecuteScalar("SELECT UserName FROM OPENQUERY(MYSQL_LINK, 'select UserName from V_Users where UserId = ''" + safeCreateBy + "''')"));
                        string reportDept = DBTool.ToString(DataBaseHelper.ExecuteScalar("SELECT DeptName FROM OPENQUERY(MYSQL_LINK, 'select DeptName from V_Users where UserId = ''" + safeCreateBy + "''')"));
                        string dispatchManName = DBTool.ToString(DataBaseHelper.ExecuteScalar("SELECT UserName FROM OPENQUERY(MYSQL_LINK, 'select UserName from V_Users where UserId = ''" + safeHandlerId + "''')"));

                        //日志记录表
                        Logger.Append(DateTime.Now, "SyncKeFuDataToGis", "SyncKeFuDataToGis", 0, "同步数据", "人员信息"+createBy + "-" + handlerId + "-" + reportMan + "-" + reportDept+"-"+dispatchManName, DBTool.GetClientIP());
                        
                        string pId = "";
                        // ReportEvent uses its out parameter for the error text, so pId carries
                        // the failure reason into the message below.
                        string eventId = ReportEvent(row, reportMan,reportDept, out pId);
                        if (string.IsNullOrWhiteSpace(eventId))
                        {
                            //程序中断
                            return "案件编号="+caseCode+"上报事件失败，程序中断！错误信息为：" + pId;
                        }
                        else
                        {
                            
                            //判断调度人是否为直接关闭判断人员
                            if (dispatchMan == "" || string.IsNullOrWhiteSpace(handlerId) || !dispatchMan.Contains(dispatchManName))
                            {
                                // There are three outcomes. With no handler, the event is closed
                                // directly. With a handler whose name is not in the configured
                                // list, or with any handler when the list is empty, the event is
                                // dispatched. With a handler whose name is in the list, the event
                                // is left as reported.
                                if (!string.IsNullOrWhiteSpace(handlerId))
                                {
                                    // Names are mapped back to FLOW_USERS ids by display name. The
                                    // reporter id becomes the acting user and the handler id
                                    // becomes the assignee, matching DispatchEvent's parameter
                                    // order (event, acting user, assignee).
                                    string reportManId = GetUserId(reportMan);
                                    string dispatchManId = GetUserId(dispatchManName);
                                    string ret = DispatchEvent(eventId, reportManId, dispatchManId);
                                    // DispatchEvent returns the workflow's error text, which is
                                    // blank on success.
                                    if (string.IsNullOrWhiteSpace(ret))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        return "ID:" + eventId + "事件分派失败,程序中断！错误信息为：" + ret;
                                    }
                                }
                                else
                                {
                                    // eventId is the positive id ReportEvent returned and keys the
                                    // new event row.
                                    DataBaseHelper.ExecuteNonQuery(
                                   @"update 客服上报信息表 set 事件状态 = '直接关闭' where ID = '"+eventId+"'");
                                }
                            }
                        }
                    }
                    

                }
            }
            catch(Exception ex)
            {
                // An exception ends the loop and its message is returned instead of propagating;
                // events already created remain.
                result = "程序发生异常：" + ex.Message;
            }

            return result;
        }

        public bool IsHaveByCode(string code)
        {
            // The case code is the duplicate key: a row already present means an earlier run
            // imported this case.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from 客服上报信息表 where 案件编号 = '" + (code ?? "").Replace("'", "''") + "'");
            if (null != dt && dt.Rows.Count > 0)
            { return true; }
            return false;
        }

        public string GetUserId(string name)
        {
            // Matches on the display name 名称, so when two users share a name, ExecuteScalar
            // returns the id from whichever row comes first.
            return DBTool.ToString( DataBaseHelper.ExecuteScalar("select 用户ID from FLOW_USERS where 名称 = '" + (name ?? "").Replace("'", "''") + "'"));
        }

        /// <summary>
        /// 字典名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetNameById(int id)
        {
            // The id is an int, so it is formatted directly into the linked-server query; only
            // WordContent is read back.
            return DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format(@"SELECT WordContent FROM OPENQUERY(MYSQL_LINK, 'select * from V_Words where WordId = {0}')", id)));
        }

        /// <summary>
        /// 事件上报
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="reportMan"></param>
        /// <param name="reportDept"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public string ReportEvent(DataRow dr,string reportMan,string reportDept,out string err)
        {
            string eventValue = "";
            EventInfoPostParam eventInfoParam = new EventInfoPostParam();
            FlowInfoPostParam param = new FlowInfoPostParam();
            


            // The reporter's workflow id is used both as the creating user and to look up the
            // stations below.
            string reportManId = GetUserId(reportMan);
            param.caseInfo = new CaseInfo
            {
                EventName = "客服上报",
                BizCode = "KF",//业务流程编码
                EventMainTable = "客服上报信息表",
                UserID = DBTool.ToInt(reportManId)
            };
            param.flowNodeMeta = new FlowNodeMeta();
            param.flowNodeMeta.Values = new List<TableValue>();
            // Each TableValue pairs a column of 客服上报信息表 with its value. Coded fields from the case
            // row are first turned into text through GetNameById.
            param.flowNodeMeta.Values.Add(new TableValue("案件编号", DBTool.ToString(dr["CaseCode"])));
            param.flowNodeMeta.Values.Add(new TableValue("业务类型", DBTool.ToString(dr["BusType"])));

            string ClassType = GetNameById(DBTool.ToInt(dr["ClassType"]));
            param.flowNodeMeta.Values.Add(new TableValue("反应类别", ClassType));
            string ClassItem = GetNameById(DBTool.ToInt(dr["ClassItem"]));
            param.flowNodeMeta.Values.Add(new TableValue("反应内容", ClassItem));
            string SourceType = GetNameById(DBTool.ToInt(dr["SourceType"]));
            param.flowNodeMeta.Values.Add(new TableValue("反应来源", SourceType));
            string Area = GetNameById(DBTool.ToInt(dr["Area"]));
            param.flowNodeMeta.Values.Add(new TableValue("反应区域", Area));
            string SubmitType = GetNameById(DBTool.ToInt(dr["SubmitType"]));
            param.flowNodeMeta.Values.Add(new TableValue("反应方式", SubmitType));
            param.flowNodeMeta.Values.Add(new TableValue("地址", DBTool.ToString(dr["Address"])));
            param.flowNodeMeta.Values.Add(new TableValue("客户名称", DBTool.ToString(dr["CustName"])));
            param.flowNodeMeta.Values.Add(new TableValue("联系电话", DBTool.ToString(dr["ContactPhone"])));
            param.flowNodeMeta.Values.Add(new TableValue("来电号码", DBTool.ToString(dr["SubmitCode"])));
            param.flowNodeMeta.Values.Add(new TableValue("户号", DBTool.ToString(dr["AccountCode"])));
            param.flowNodeMeta.Values.Add(new TableValue("表身号", DBTool.ToString(dr["MeterCode"])));
            param.flowNodeMeta.Values.Add(new TableValue("备注", DBTool.ToString(dr["Remark"])));
            param.flowNodeMeta.Values.Add(new TableValue("到场时限", DBTool.ToString(dr["ArriveTimeLmt"])));
            param.flowNodeMeta.Values.Add(new TableValue("完成时限", DBTool.ToString(dr["CompleteTimeLmt"])));
            param.flowNodeMeta.Values.Add(new TableValue("上报时间", DBTool.ToString(dr["CreateTime"])));
            param.flowNodeMeta.Values.Add(new TableValue("上报人名称", reportMan));
            param.flowNodeMeta.Values.Add(new TableValue("上报人部门", reportDept));

            var StationList = WorkFlowManageOper.GetStation(reportManId,"","");
            // The reporter's stations are joined with commas and used as both the handling station
            // and the reporting station.
            string ownerStation = string.Join(",", StationList.getMe.ToArray());                              //默认用户的站点
            param.flowNodeMeta.Values.Add(new TableValue("处理站点", ownerStation));
            param.flowNodeMeta.Values.Add(new TableValue("上报站点", ownerStation));
            //事发坐标
            string eventSpot = "";
            double nowY = DBTool.ToDouble(dr["lat"]);
            double nowX = DBTool.ToDouble(dr["lng"]);
            // Coordinates are converted only when lat and lng are both positive; otherwise 坐标位置 is
            // stored empty. The converted pair is rounded to three decimals and written x first,
            // so 512345.67891 and 3456789.12345 become 512345.679,3456789.123.
            if (nowY > 0 && nowX > 0)
            {
                double locX, locY;
                CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransForward(nowY, nowX, out locY, out locX);
                eventSpot = (Math.Round(locX, 3) + "," + Math.Round(locY, 3));
            }
            param.flowNodeMeta.Values.Add(new TableValue("坐标位置", eventSpot));

            eventInfoParam.DataParam = param;
            eventInfoParam.BizCode = "KF";
            eventInfoParam.EventName = "客服上报";
            eventInfoParam.TableName = "客服上报信息表";

            FlowConfigOper oper = new FlowConfigOper();

            // PostEventData writes the new event's id to eventValue and any failure text to err.
            oper.PostEventData(eventInfoParam, out eventValue, out err);

            Logger.Append(DateTime.Now, "SyncKeFuDataToGis", "SyncKeFuDataToGis", 0, "上报信息", "参数信息：" + Newtonsoft.Json.JsonConvert.SerializeObject(eventInfoParam), DBTool.GetClientIP());

            // Success needs both a blank error and an id above zero. Any other outcome returns an
            // empty string, which the caller treats as failure, while err keeps the reason.
            if (string.IsNullOrWhiteSpace(err) && DBTool.ToInt(eventValue) > 0)
            {
                return eventValue;
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// Moves the event through the 分派 node of 维修处理流程 on behalf of dispatchId, naming userId as
        /// the assignee behind a fixed 72/ prefix. Returns the workflow's error text, which is
        /// blank on success.
        /// </summary>
        public string DispatchEvent(string eventId, string dispatchId, string userId)
        {
            string err = "";
            string pId = "";
            // The workflow identifies the case by its event code, not the numeric id, so the code
            // is read back from the row ReportEvent created.
            string eventCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件编号 from 客服上报信息表 where ID = '"+eventId+"'"));
            FlowInfoPostParam param = new FlowInfoPostParam();
            param.caseInfo = new CaseInfo
            {
                Direction = 1,
                EventCode = eventCode,
                EventMainTable = "客服上报信息表",
                EventName = "客服上报",
                FlowName = "维修处理流程",        //不能更正为复数，因为录入时为  维修处理流程单数格式
                NodeName = "分派",
                Opinion = "",
                Station = "",
                Undertakeman = "72/" + userId,
                UpdateEvent = "",
                UserID = DBTool.ToInt(dispatchId)
            };

            param.flowNodeMeta = new FlowNodeMeta();
            param.flowNodeMeta.Values = new List<TableValue>();
            // The dispatch node's three fields are sent empty.
            param.flowNodeMeta.Values.Add(new TableValue("处理紧急程度", ""));
            param.flowNodeMeta.Values.Add(new TableValue("处理时限", ""));
            param.flowNodeMeta.Values.Add(new TableValue("建议处理方法", ""));

            FlowConfigOper oper = new FlowConfigOper();
            Logger.Append(DateTime.Now, "SyncKeFuDataToGis", "SyncKeFuDataToGis", 0, "分派任务", "参数信息：" + Newtonsoft.Json.JsonConvert.SerializeObject(param), DBTool.GetClientIP());

            oper.PostFlowNodeData(param, out pId, out err);

            return err;
            
        }
    }
}
