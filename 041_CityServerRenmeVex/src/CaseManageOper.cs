/*
 * Serves census and hydrant event data: paged lists, exports, ledgers and recheck statistics built
 * as SQL text, assignment of census events to the repair system through a SOAP client, and writing
 * hydrant readings back to GIS layers. Most list methods follow one pattern: outputs start at
 * "0000", sort fields are checked by IsSortFieldList, string values go through EscapeSql, a count
 * runs on the unpaged query, and row numbers derived from page size and index are handed to
 * GetPagedQuerySql2. pcAassignMult saves each event's node data and then calls pcAassign for that
 * event. GetEventBoxWithPaging and GetGISBoxWithPaging_JN rely on the static builders
 * GetEventBoxSql and GetGISBoxSql_JN. GetGisRecheck reuses GetGISBoxSql_JN to compute
 * per-department rates.
 */
using CityServer.RenmeVex;
using CityServer.Lawer;
using CityServer.LogManager;
using CityServer.MapServer;
using Microsoft.SqlServer.Server;
using Newtonsoft.Json;
using Plug.Edit.GISServerK9;
using Robot;
using Robot.DbHelper;
using Robot.Model;
using Robot.ThreadTask;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using TelnoDex;
using TelnoDex.DAL.CaseOptimization;
using Peldavia.MapGISCitySvr.Edit;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Data;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Linq.Expressions;
using Peldavia.MapGISCitySvr.Lawer.Project;
using Peldavia.MapGISCitySvr.Lawer.Security;
using Peldavia.MapGISCitySvr.Legacy;
using Peldavia.MapGISCitySvr.Pico.Service;
using Peldavia.MapGISCitySvr.Lawer.ThemeManage;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using CityServer.RenmeVex.RenmeVexService_Rapair;
namespace CityServer.RenmeVex
{
    /// <summary>
    /// 案卷服务类
    /// </summary>
    public class CaseManageOper
    {
        /// <summary>
        /// 获取消火栓上报的维护记录信息
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页号</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序字段排序类型</param>
        /// <param name="caseNo">案件编号(模糊查询)</param>
        /// <param name="nodeName">活动名称(模糊查询)</param>
        /// <param name="totalNum">记录数</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="statusCode">错误码</param>
        /// <returns>数据库返回的Json格式数据</returns>
        public List<string> GetHydrantRecord(int pageSize, int pageIndex, string sortFields, string direction, string caseNo, string nodeName, out int totalNum, out string errMsg, out string statusCode)
        {
            // Outputs start at success code "0000" with a zero count, so an early return on bad
            // sort input still leaves every out parameter assigned.
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            List<string> ret = new List<string>();
            // Sort fields are spliced into the paged SQL without quoting, so they must pass the
            // identifier check first; an empty value passes.
            if (!IsSortFieldList(sortFields))
            {
                statusCode = "1001";
                errMsg = "参数有误";
                return ret;
            }
            // Style 120 renders the feedback time as "yyyy-mm-dd hh:mi:ss"; taking the left 16
            // characters drops the seconds and leaves "yyyy-mm-dd hh:mi".
            string sql = "select Left(convert(varchar, 反馈时间, 120 ),16) as 反馈时间,维护班组,活动名称,维护结果,GIS编号,工单编号,GIS图层,维护人 from 设备养护消防栓记录表 where 1=1";
            //2.按条件过滤
            sql += string.Format(" and (是否删除 <>1 or 是否删除 is null)");
            // The count runs on the unpaged query, so totalNum is the full number of matches and
            // not the size of one page.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if ((pageSize > 0) && (pageIndex > 0))
            {
                // Row numbers start at 1 and endNum is startNum plus pageSize: pageSize 20 and
                // pageIndex 3 give startNum 41 and endNum 61.
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * pageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            //执行查询语句
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A null table or any error text is reported as code 1008 with a fixed message that
            // replaces the database's own text.
            if ((dt == null) || (!String.IsNullOrWhiteSpace(errMsg)))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
            }
            return ret;
        }

        /// <summary>
        /// 普查问题分配
        /// </summary>
        /// <param name="eventCode">事件编码EventCode.</param>
        /// <param name="userID">发起人ID.</param>
        /// <param name="station">处理站点.</param>
        /// <param name="userids">处理人IDs.</param>
        /// <param name="errMsg">ErrMsg.</param>
        /// <param name="statusCode">错误码.</param>
        public void pcAassign(string eventCode, string userID, string station, string userids, out string errMsg, out string statusCode)
        {
            // A new SOAP client is created on every call; it carries the assignment to the repair
            // system further down.
            CityServer.RenmeVex.RenmeVexService_Rapair.RenmeVexService_RapairSoapClient client = new RenmeVexService_Rapair.RenmeVexService_RapairSoapClient();
            errMsg = "";
            statusCode = "0000";
            string tableName = "普查问题上报事件表";
            string OperDesc = "普查上报分派";
            // Event codes containing "XF" belong to hydrant reports, so both the source table and
            // the log description switch to the hydrant variant; any other code is treated as a
            // census report.
            if(eventCode.Contains("XF"))
            {
                tableName = "消防栓问题上报事件表";
                OperDesc = "消防栓放水故障事件分派";
            }
            // The code is quote-escaped before it is placed in the literal. The event must exist,
            // because the next line reads row 0 without checking the row count.
            DataTable dtEvent = DataBaseHelper.ExecuteDataTable(string.Format(@"select * from {0} where 事件编号='{1}'", tableName, EscapeSql(eventCode)), out errMsg);
            DataRow dr = dtEvent.Rows[0];
            PcAssignInfo pcAssign = new PcAssignInfo();  // 设施分配 
            pcAssign.station = DBTool.ToString(dr["上报站点"]);
            pcAssign.dept = DBTool.ToString(dr["上报人部门"]);
            pcAssign.reportor = DBTool.ToString(dr["上报人名称"]);
            pcAssign.reportTime = DBTool.ToString(dr["上报时间"]);
            pcAssign.gisLayer = DBTool.ToString(dr["GIS图层"]);
            pcAssign.address = DBTool.ToString(dr["事件地址"]);
            // The report type "阀门井盖" is sent as "阀门"; every other type is passed through
            // unchanged.
            pcAssign.type = DBTool.ToString(dr["事件类型"]).Equals("阀门井盖") ? "阀门" : DBTool.ToString(dr["事件类型"]);
            pcAssign.whContent = DBTool.ToString(dr["维护内容"]);
            pcAssign.eventContent = DBTool.ToString(dr["事件内容"]);
            pcAssign.timely = DBTool.ToString(dr["处结时限"]);
            // The assignment time is the server's current time, not a value stored on the event.
            pcAssign.assignTime = DBTool.ToDateString(DateTime.Now);
            pcAssign.liaison = DBTool.ToString(dr["联系人"]);
            pcAssign.tel = DBTool.ToString(dr["联系电话"]);
            // The assignor's display name is looked up in FLOW_USERS by user ID.
            pcAssign.assignPerson = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 名称 from FLOW_USERS where 用户ID='{EscapeSql(userID)}'"));
            // Source and dealing station are fixed values for every assignment made through this
            // method.
            pcAssign.source = "巡检系统";
            pcAssign.dealStation = "站点_设施科";
            pcAssign.remark = DBTool.ToString(dr["工作内容"]);
            pcAssign.equipChoose = DBTool.ToString(dr["设备选择"]);
            pcAssign.GisNo = DBTool.ToString(dr["GIS编号"]);
            pcAssign.pic = DBTool.ToString(dr["现场图片"]);
            pcAssign.xy = DBTool.ToString(dr["坐标位置"]);
            pcAssign.facilitiesNo = DBTool.ToString(dr["设施编号"]);
            pcAssign.facilitiesCaliber = DBTool.ToString(dr["设施口径"]);
            // Connection string of the patrol database; it is used only after a successful sync to
            // look up the new work order.
            string strDataBaseGIS = ConnectionStringManager.GetConnString("patrol");
            // The repair service receives the login name, not the numeric ID; the ID string is
            // converted with DBTool.ToInt before the lookup.
            string name = WorkFlowSupport.GetUserInfoByUserID(DBTool.ToInt(userID)).UserLoginName;
            RenmeVexService_Rapair.Status sta = new RenmeVexService_Rapair.Status();
            // The payload is logged as JSON before the remote call, so a log record exists even if
            // the call throws.
            Logger.Append(DateTime.Now, "pcAassign", "CityServer.RenmeVex.dll", 1, OperDesc + "转调维修服务", "分派内容：" + JsonConvert.SerializeObject(pcAssign), DBTool.GetClientIP());
            // The remote status is copied to both outputs; below, an empty errMsg is the only test
            // for success.
            sta = client.SyncPcAssignInfo(pcAssign,name, station, userids);
            statusCode = sta.statusCode;
            errMsg = sta.errMsg;
            if ((errMsg.Equals("")))
            {
                // On success, the status code returned by the service is used as the ID of a row
                // in 附属设施事件表 in the patrol database, and that row's work order number is read
                // back.
                string caseNo = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 工单编号 from 附属设施事件表 where ID = '{EscapeSql(statusCode)}'", strDataBaseGIS, out errMsg));
                // Marks the source event 处理中 and stores the work order number on it; the update
                // targets the table chosen by the XF check.
                int j = DataBaseHelper.ExecuteNonQuery(string.Format("update {0} set 事件状态='处理中',附属设施工单编号='{1}' where 事件编号='{2}'", tableName, EscapeSql(caseNo), EscapeSql(eventCode)), out errMsg);
            }
            else
            {
                // On failure, the error and the payload are logged at level 2, and the source
                // event row is left unchanged.
                Logger.Append(DateTime.Now, "pcAassign", "CityServer.RenmeVex.dll", 2, OperDesc, "错误：" + errMsg + "分派内容：" + JsonConvert.SerializeObject(pcAssign), DBTool.GetClientIP());
            }
        }

        /// <summary>
        /// Assigns several census events one at a time with shared assignee data and stops at the
        /// first failure; events handled before that failure stay assigned.
        /// </summary>
        public void pcAassignMult(Model.PcEventMultModal datas, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            // Saving and the station lookup here use the census table; pcAassign still chooses its
            // own table from each event code.
            string tableName = "普查问题上报事件表";
            List<string> eventCodes = datas.eventCodes;
            string userids = datas.userids;
            string userID = datas.userID;

            for (int i = 0; i < eventCodes.Count; i++)
            {
                string eventCode = eventCodes[i];
                //确认无问题，通知单位
                EventInfoPostParam param = new EventInfoPostParam();
                param.TableName = tableName; //上报表名
                param.EventName = "普查问题上报"; //事件名称

                param.DataParam = new FlowInfoPostParam();
                // The same node field values from datas.tableValue are written into every event of
                // the batch.
                param.DataParam.flowNodeMeta = datas.tableValue;
                param.DataParam.caseInfo = new CaseInfo();
                param.DataParam.caseInfo.EventCode = eventCode;

                //1.保存节点数据
                int iRet = EventMethod.EditEventData(eventCode, param);
                if (iRet < 1)
                {
                    statusCode = "1003";
                    errMsg = "EX1003：事件信息保存失败";
                }
                // At this point errMsg has only been set by the check above, so this ends the
                // batch on a failed save, with the event code prefixed to the message.
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "事件编号：" + eventCode + ",分派失败，批量分派中断，错误信息：" + errMsg;
                    return;
                }
                //2.执行分派逻辑
                var o = DataBaseHelper.ExecuteScalar(string.Format("select 处理站点 from {0} where 事件编号='{1}'",
                      tableName, EscapeSql(eventCode)), out errMsg);

                string station = DBTool.ToString(o);
                // pcAassign overwrites both outputs, so on success statusCode becomes whatever the
                // repair service returned.
                pcAassign(eventCode, userID, station, userids, out errMsg, out statusCode);
                // Any non-blank error from the assignment ends the batch with the failing code
                // named; the remaining codes are not attempted.
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "事件编号：" + eventCode + ",分派失败，批量分派中断，错误信息：" + errMsg;
                    return;
                }
            }
        }
        /// <summary>
        ///普查问题查看
        /// </summary>
        public TreeNodeSerializable PcWFGetSecondNodeMenTreeByStation(string flowName, string userID, string station, List<TableValue> values)
        {
            // Starts as an empty node, so callers get a non-null result when the remote call
            // fails.
            TreeNodeSerializable treeNode = new TreeNodeSerializable();
            // The base address of the repair system comes from the data dictionary, and a trailing
            // slash is added before the service path.
            string ipPort = WorkFlowSupport.getDataDictValue("维修系统IP端口") + "/";
           // flowName, userID and station travel in the query string, while the table values go in
           // the JSON body.
           string url = string.Format(@"{0}CityInterface/Services/TelnoDex/REST/CaseManageREST.svc/WorkFlow/WFGetSecondNodeMenTreeByStation?flowName={1}&userID={2}&station={3}",
                ipPort, flowName, userID, station);

            try
            {
                string postData = Newtonsoft.Json.JsonConvert.SerializeObject(values);

                byte[] bs = Encoding.UTF8.GetBytes(postData);
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";
                // ContentLength is the UTF-8 byte count rather than the character count, since
                // Chinese text takes several bytes per character.
                req.ContentLength = bs.Length;

                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                }

                string responseContent = "";
                using (HttpWebResponse response = req.GetResponse() as HttpWebResponse)
                {
                    StreamReader sr = new StreamReader(response.GetResponseStream());
                    responseContent = sr.ReadToEnd();
                    // The whole response body is deserialized into the tree node that is returned.
                    treeNode = Newtonsoft.Json.JsonConvert.DeserializeObject(responseContent, typeof(TreeNodeSerializable)) as TreeNodeSerializable;
                }
            }
            catch (Exception)
            {
            }

            // Any network or parse exception is swallowed above, so the caller receives the empty
            // node with no error information.
            return treeNode;
        }
        /// <summary>
        /// 按活动结束时间获取综合台账（活动为到场\回复，活动结束时间提供相应的FLOWGLOB表内的日期）
        /// </summary>
        /// <param name="dept">上报部门</param>
        /// <param name="type">事件类型</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="nPageSize">页大小</param>
        /// <param name="nPageIndex">页号</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序类型</param>
        /// <param name="totalNum">记录数</param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public List<Model.PCFaultModal> FaultByDept(string dept, string type, string dateFrom, string dateTo, int nPageSize, int nPageIndex, string sortFields, string direction, out int totalNum, out string errMsg, out string statusCode)
        {
            totalNum = 0;
            errMsg = "";
            statusCode = "0000";
            List<Model.PCFaultModal> list = new List<Model.PCFaultModal>();
            if (!IsSortFieldList(sortFields))
            {
                statusCode = "1001";
                errMsg = "参数有误";
                return list;
            }
            // Lists only events that are processed, notified to the district office and not
            // deleted. Order, event and status rows come from another server's database through
            // left joins, so a census event without a linked order still appears with empty order
            // fields. The inner joins on users, roles and type-1 groups drop reports whose
            // reporter name matches no user. The status case gives 已完成 for finished flows and 待分派
            // when no activity is set; otherwise it gives the current activity name.
            string strSql = @"select eve.附属设施工单编号 工单号,eve.GIS编号,eve.事件地址 设施故障地址,eve.事件类型 设施类别,e.上报时间 派工时间,eve.事件内容 维护内容,ca.故障原因 故障类型,ca.设施口径 口径,ca.设施编号,eve.处理结果
                                ,case when sta.是否结束=1 then  '已完成' when sta.活动名称='' or sta.活动名称 is null then '待分派' else sta.活动名称  end 工单状态,eve.回复时间,eve.回复人 检查人员,eve.维修备注 备注
                                from 普查问题上报事件表 eve  left join
                                [172.16.5.190].meldenor.dbo.[附属设施工单表] ca 
                                on eve.附属设施工单编号 = ca.工单编号
                                left join [172.16.5.190].meldenor.dbo.[附属设施事件表] e on e.工单编号=ca.工单编号
                                left join [172.16.5.190].meldenor.dbo.[工单流程状态表] sta on sta.工单编号=ca.工单编号
                                join FLOW_USERS users on users.名称=eve.上报人名称
                                join FLOW_USER_ROLE roles on roles.用户ID = users.用户ID
                                join FLOW_GROUPS groups on groups.机构ID=roles.机构ID and groups.类型=1 
                                where 1=1 and (eve.是否删除=0 or eve.是否删除 is null)
                                and eve.事件状态='已处理' and eve.处理结果通知区所='是'";
            // The department filter matches the name of the reporter's type-1 organisation, not a
            // department column on the report itself.
            if (!string.IsNullOrWhiteSpace(dept))
            {
                strSql += " and groups.名称='" + EscapeSql(dept) + "'";
            }
            if (!string.IsNullOrWhiteSpace(type))
            {
                strSql += " and eve.事件类型='" + EscapeSql(type) + "'";
            }
            // The date filter applies only when both bounds are given, and it compares against the
            // flow status end time; because sta is left-joined, events without a status row drop
            // out once the filter is applied.
            if ((!string.IsNullOrWhiteSpace(dateFrom)) && (!string.IsNullOrWhiteSpace(dateTo)))
            {
                strSql += " and sta.结束时间>='"+ EscapeSql(dateFrom) + "'" + "and sta.结束时间<='"+ EscapeSql(dateTo) + "'";
            }
            // The count is taken before paging, so it covers every matching event.
            totalNum = DataBaseHelper.GetRecordCount(strSql, out errMsg);

            if ((nPageSize > 0) && (nPageIndex > 0))
            {
                // Same window arithmetic as above: nPageSize 10 and nPageIndex 2 give 11 and 21.
                int startNum = nPageSize * (nPageIndex - 1) + 1;
                int endNum = nPageSize * nPageIndex + 1;
                strSql = DataBaseHelper.GetPagedQuerySql2(strSql, sortFields, startNum, endNum, direction == "desc");
            }
            // A null table or any error text returns code 1008 with an empty list.
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
            if ((dt == null) || (!String.IsNullOrWhiteSpace(errMsg)))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return list;
            }
            foreach (DataRow row in dt.Rows)
            {
                Model.PCFaultModal pC = new Model.PCFaultModal();
                pC.caseNo = DBTool.ToString(row["工单号"]);
                pC.gisNo = DBTool.ToString(row["GIS编号"]);
                pC.adress = DBTool.ToString(row["设施故障地址"]);
                pC.type = DBTool.ToString(row["设施类别"]);
                // The dispatch time is formatted with DBTool.ToDateString, while the reply time
                // below is passed as plain text.
                pC.assignTime = DBTool.ToDateString(row["派工时间"]);
                pC.content = DBTool.ToString(row["维护内容"]);
                pC.type1 = DBTool.ToString(row["故障类型"]);
                pC.caliber = DBTool.ToString(row["口径"]);
                pC.equipNo = DBTool.ToString(row["设施编号"]);
                pC.dealResult = DBTool.ToString(row["处理结果"]);
                pC.caseStatus = DBTool.ToString(row["工单状态"]);
                pC.responseTime = DBTool.ToString(row["回复时间"]);
                pC.checkedPerson = DBTool.ToString(row["检查人员"]);
                pC.remark = DBTool.ToString(row["备注"]);
                list.Add(pC);
            }
            return list;
        }

        /// <summary>
        /// For each patrol-system event whose remark is still empty, copies a value from the
        /// matching census report into that remark.
        /// </summary>
        public void WorkContextSync(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string strDataBaseGIS = ConnectionStringManager.GetConnString("patrol");

            // Only events from the inspection system that have an empty remark and are not deleted
            // are picked, so events that are already filled are skipped on later runs.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select 工单编号 from 附属设施事件表 where 信息来源='巡检系统' and 备注=''" +
                " and (是否删除<>1 or 是否删除 is null)", strDataBaseGIS, out errMsg);
            foreach (DataRow r in dt.Rows)
            {
                string CaseNo = DBTool.ToString(r["工单编号"]);
                // The scalar query over select * on the census row found by work order number
                // yields a single value, and that value becomes the remark.
                string remark = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select * from 普查问题上报事件表 where 附属设施工单编号 ='{EscapeSql(CaseNo)}'", out errMsg));

                // The write goes to the patrol database given by strDataBaseGIS, the same database
                // the events were read from.
                int i = DBTool.ToInt(DataBaseHelper.ExecuteNonQuery($"update 附属设施事件表 set 备注='{EscapeSql(remark)}' where 工单编号='{EscapeSql(CaseNo)}'", strDataBaseGIS, out errMsg));
            }
        }

        /// <summary>
        /// 导出普查问题信息
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<Model.PCFaultModal> PcExportEventBoxInfo(Stream stream, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";

            //1.获取请求参数
            StreamReader reader = new StreamReader(stream, Encoding.Default);
            string strParam = reader.ReadToEnd();
            NameValueCollection nvc = HttpUtility.ParseQueryString(strParam);
            List<Model.PCFaultModal> listData = new List<Model.PCFaultModal>();
            string userID = nvc["userID"];//指定用户ID，如果登录系统是用旧的用户ID，这个就不需要了
            string sysType = nvc["sysType"];

            string businessType = nvc["businessType"];//事件类别,例如 供水一张图,管网养护,调度指挥,工程管理...

            string eventState = nvc["eventState"];   //"未处理,处理中,未结束,未通过,已完结,未选中,未通知,已通知,待处理,已处理".Split(',');//任务中未处理件

            string eventName = nvc["eventName"];//例如 上报问题,消火栓关闭,爆管抢修   

            string eventInfo = nvc["eventInfo"];//关键字，用于模糊查询,管理每个默认字段的模糊查询

            string reportDepart = nvc["reportDepart"];     //上报人部门

            string reporter = nvc["reporter"];        //上报人

            string dateFrom = nvc["dateFrom"];          //上报时间from---与时间类型必须成套出现！
            string dateTo = nvc["dateTo"];              //上报时间to
            string area = nvc["area"];                  //区域
            string timeType = nvc["timeType"];          //时间类型

            // The main event box SQL applies the user's permissions and the filters; it becomes
            // the derived table maint, which limits the export to the events it returns.
            string strSQL = EventMethod.GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                 dateFrom, dateTo, "", area, timeType);

            // Joins the census rows to the remote order, status and event tables and to the patrol
            // task area, whose name becomes the road column. The status case gives 已完成 for
            // finished flows, 待分派 when no activity is set, and otherwise the current activity
            // name.
            sql = @"select eve.附属设施工单编号 工单号,eve.设备选择,eve.GIS编号,eve.事件地址 设施故障地址,eve.事件类型 设施类别,e.上报时间 派工时间,eve.事件内容 维护内容,ca.设施口径 口径,ca.设施编号,eve.处理结果,eve.其他问题上报
                                ,case when sta.是否结束=1 then  '已完成' when sta.活动名称='' or sta.活动名称 is null then '待分派' else sta.活动名称  end 工单状态,eve.回复时间,eve.回复人 检查人员,eve.维修备注 备注,eve.上报人名称 as 现场普查人员,area.Name 所属道路
                                from (" + strSQL + @") maint 
                                join 普查问题上报事件表 eve on eve.事件编号=maint.事件编号
                                left join [172.16.5.190].meldenor.dbo.[附属设施工单表] ca 
                                on eve.附属设施工单编号 = ca.工单编号
                                left join 工单事件工单关联表 relation on relation.事件编号=eve.事件编号
                                left join CIV_PATROL_TASK task on task.Code=relation.任务编号
                                left join CIV_PATROL_AREA area on area.ID=task.AreaID
                                left join [172.16.5.190].meldenor.dbo.[附属设施事件表] e on e.工单编号=ca.工单编号
                                left join [172.16.5.190].meldenor.dbo.[工单流程状态表] sta on sta.工单编号=ca.工单编号 
                                where (eve.是否删除=0 or eve.是否删除 is null) ";
            // An optional comma list narrows the export to chosen events; each code is escaped and
            // quoted, so "A,B" becomes in ('A','B').
            if (!String.IsNullOrWhiteSpace(nvc["PcEventCodeList"]))
            {
                sql += " and eve.事件编号 in (" + string.Join(",", nvc["PcEventCodeList"].Split(',').Select(item => String.Format("'{0}'", EscapeSql(item)))) + ")";
            }

            // The export is unpaged: every matching row is returned.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            foreach (DataRow row in dt.Rows)
            {
                Model.PCFaultModal pC = new Model.PCFaultModal();
                pC.caseNo = DBTool.ToString(row["工单号"]);
                pC.gisNo = DBTool.ToString(row["GIS编号"]);
                pC.adress = DBTool.ToString(row["设施故障地址"]);
                pC.type = DBTool.ToString(row["设施类别"]);
                // 派工时间 is passed as plain text here, while FaultByDept formats the same column
                // with ToDateString.
                pC.assignTime = DBTool.ToString(row["派工时间"]);
                pC.content = DBTool.ToString(row["维护内容"]);
                pC.caliber = DBTool.ToString(row["口径"]);
                pC.equipNo = DBTool.ToString(row["设施编号"]);
                pC.dealResult = DBTool.ToString(row["处理结果"]);
                pC.caseStatus = DBTool.ToString(row["工单状态"]);
                pC.responseTime = DBTool.ToString(row["回复时间"]);
                pC.checkedPerson = DBTool.ToString(row["检查人员"]);
                pC.remark = DBTool.ToString(row["备注"]);
                // The equipment selection column is exposed as the coordinate field.
                pC.equipCoordinate = DBTool.ToString(row["设备选择"]);
                pC.roadName = DBTool.ToString(row["所属道路"]);
                pC.otherProblem = DBTool.ToString(row["其他问题上报"]);
                pC.reportMan = DBTool.ToString(row["现场普查人员"]);
                listData.Add(pC);
            }

            return listData;
        }

        /// <summary>
        /// 获取事件箱列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<Model.PCEventItem> GetEventBoxWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string businessType,
           string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType, out int totalNum,
            out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<Model.PCEventItem> listData = new List<Model.PCEventItem>();
            string sql = "";
            if (!IsSortFieldList(sortFields))
            {
                statusCode = "1001";
                errMsg = "参数有误";
                // Validation failures here return null rather than an empty list.
                return null;
            }

            // Paging needs a page size, a page number and a sort field; if any is missing, the
            // full list is built with no row window and no order by.
            if ((pageSize > 0) && (pageNum > 0) && (!String.IsNullOrWhiteSpace(sortFields)))
            {
                // Example: pageSize 10 and pageNum 2 give row numbers 11 and 21.
                int nStartNum = pageSize * (pageNum - 1) + 1;
                int nEndNum = pageSize * pageNum + 1;
                sql = GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                   timeType, dateFrom, dateTo, "", area, sortFields, nStartNum, nEndNum, direction, station);
            }
            else
            {
                sql = GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                   timeType, dateFrom, dateTo, "", area, "", 0, 0, "", station);
            }
            // The main query is built again without the station filter and the undertaker joins;
            // an empty result means the user has no event permissions, which is reported as 1004
            // before any count is taken.
            string strSQLMain = EventMethod.GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                 dateFrom, dateTo, "", area, timeType);
            if (String.IsNullOrWhiteSpace(strSQLMain))
            {
                statusCode = "1004";
                errMsg = "EX1004：该用户没有调度事件的权限，请通知管理员配置";
                return null;
            }
            //获取记录数
            totalNum = DataBaseHelper.GetRecordCount(strSQLMain, out errMsg);

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            // Any non-empty error text, as well as a null table, is reported as 1004 with the
            // database message appended.
            if ((dt == null) || (errMsg != ""))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Model.PCEventItem oneItem = new Model.PCEventItem();
                // ID goes through DBTool.ToInt; the other text columns are read with ToString.
                oneItem.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                oneItem.EventName = dt.Rows[i]["事件名称"].ToString();
                oneItem.EventCode = dt.Rows[i]["事件编号"].ToString();
                oneItem.EventState = dt.Rows[i]["事件状态"].ToString();
                oneItem.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                oneItem.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                oneItem.ReportStation = dt.Rows[i]["上报站点"].ToString();
                oneItem.DealStation = dt.Rows[i]["处理站点"].ToString();
                oneItem.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                oneItem.BizCode = dt.Rows[i]["业务编码"].ToString();
                oneItem.BusinessType = dt.Rows[i]["业务类型"].ToString();
                oneItem.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                oneItem.FieldGroup = dt.Rows[i]["字段集"].ToString();
                oneItem.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                oneItem.IsCreate = dt.Rows[i]["是否发起"].ToString();
                oneItem.IsReport = dt.Rows[i]["是否上报"].ToString();
                // Leading and trailing commas are trimmed from the update-state list.
                oneItem.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                oneItem.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                oneItem.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]); ;
                oneItem.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                oneItem.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                oneItem.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                oneItem.fault = dt.Rows[i]["故障"].ToString();
                // Coordinates are kept only when they split into exactly two parts, such as "x,y";
                // anything else is blanked.
                if (oneItem.XY.Split(',').Length != 2)
                {
                    oneItem.XY = "";
                }
                // The first entry of the summary field list names the columns that the query
                // exposes as 摘要0, 摘要1 and so on; the index j ties each name to its column.
                List<string> newFieldNames = EventMethod.GetSummaryFieldName(oneItem.BusinessType, oneItem.EventName, "");
                string[] summaryNames = newFieldNames[0].Split(',');
                // Example: names "地址,类型" with values A and B give Summary "A,B," (trimmed below to
                // "A,B") and SummaryDetail "地址：A&emsp;类型：B&emsp;" before its trailing separator is
                // stripped.
                for (int j = 0; j < summaryNames.Length; j++)
                {
                    oneItem.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    oneItem.SummaryDetail += summaryNames[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                oneItem.Summary = oneItem.Summary.Trim(',');
                // This strips the last "&emsp;" separator. It is six characters long, which is why
                // the length is checked against 6.
                int left = oneItem.SummaryDetail.Trim().LastIndexOf('&');
                if (left >= 0)
                {
                    string strLast = oneItem.SummaryDetail.Trim().Substring(left);
                    if (strLast.Length == 6)
                    {
                        oneItem.SummaryDetail = oneItem.SummaryDetail.Remove(left).Trim();
                    }
                }

                // Related events and their field sets are copied as text for the client.
                oneItem.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                oneItem.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);
                oneItem.IsStick = DBTool.ToInt(dt.Rows[i]["是否置顶"]);
                // A new EventManageOper is created for every row to look up the parent of related
                // events.
                EventManageOper oper = new EventManageOper();
                oneItem.RelateParentEvent = DBTool.ToString(oper.GetParentEvent(oneItem.EventCode, oneItem.EventName));
                listData.Add(oneItem);
            }
            // Outputs are reset to success after the row loop, clearing any text left by the count
            // query.
            statusCode = "0000";
            errMsg = "";

            return listData;
        }

        /// <summary>
        /// 获取事件箱查询语句(含承办人信息及故障类别)
        /// </summary>
        public static string GetEventBoxSql(string userID, string sysType = "业务系统", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "",
            string reportDepart = "", string reporter = "", string timeType = "", string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "",
            string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "", string station = "")
        {
            // The permission-filtered main query is the base. The station filter is a substring
            // match on 处理站点, so "站点" matches every station name that contains it.
            string sql = EventMethod.GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                dateFrom, dateTo, excludeStates, area, timeType);
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and T.处理站点 like '%" + EscapeSql(station) + "%'";
            }
            // Paging and ordering apply only when both row numbers are positive. The sort list is
            // checked here as well because this method is public and static, and an invalid list
            // throws instead of returning a status.
            if ((nStartNum > 0) && (nEndNum > 0))
            {
                if (!IsSortFieldList(sortFields))
                {
                    throw new ArgumentException("排序字段有误", "sortFields");
                }
                // Pinned events (是否置顶 = 1) are ordered first, and a null pin flag counts as 0.
                sortFields = "isnull(是否置顶,0) desc," + sortFields;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, nStartNum, nEndNum, direction == "desc");
            }
            //承办人信息
            string undertakeSql = @"SELECT 事件编号,
                (SELECT 流程名称 +'： ' + rtrim(承办人) + '； '
                    FROM 
                        (SELECT 事件编号,流程名称,
                            (SELECT 承办人 + ' '
                            FROM 
                                (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                FROM 工单流程状态表 t2
                                JOIN FLOWDOINGCASE t3
                                    ON t2.工单编号 = t3.案件编号
                                WHERE t2.是否结束 = 0) baseTable
                                WHERE baseTable1.事件编号 = baseTable.事件编号
                                        AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                FROM 
                                    (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                    FROM 工单流程状态表 t2
                                    JOIN FLOWDOINGCASE t3
                                        ON t2.工单编号 = t3.案件编号
                                    WHERE t2.是否结束 = 0) baseTable1
                                    WHERE 事件编号 != ''
                                            AND 流程名称 != ''
                                    GROUP BY  事件编号,流程名称 ) T
                                    WHERE 事件编号 = a.事件编号 for xml path('')) 承办人信息
                                FROM ( 
                                    (SELECT 事件编号,流程名称,
                                        (SELECT 承办人 + ' '
                                        FROM 
                                            (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                            FROM 工单流程状态表 t2
                                            JOIN FLOWDOINGCASE t3
                                                ON t2.工单编号 = t3.案件编号
                                            WHERE t2.是否结束 = 0) baseTable
                                            WHERE baseTable1.事件编号 = baseTable.事件编号
                                                    AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                            FROM 
                                                (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                                FROM 工单流程状态表 t2
                                                JOIN FLOWDOINGCASE t3
                                                    ON t2.工单编号 = t3.案件编号
                                                WHERE t2.是否结束 = 0) baseTable1
                                                WHERE 事件编号 != ''
                                                        AND 流程名称 != ''
                                                GROUP BY  事件编号,流程名称 ) ) a
                                            GROUP BY  事件编号 ";
            // The undertaker text is left-joined, so events without open cases keep a null; the
            // same text is also exposed as 处理人信息.
            sql = string.Format(@"select mainTable.*,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息 from ({0}) mainTable left join ({1}) undertakemen on mainTable.事件编号 = undertakemen.事件编号 ", sql, undertakeSql);
            //故障类别
            sql = @"SELECT total.*, 
                        CASE WHEN gdsj.业务类型 = '是否完好-否'  THEN '消防'
                        WHEN gdsj.业务类型 = '是否有单控闸门-否' THEN '单控'
                        WHEN gdsj.业务类型 = '是否有护栏-否' THEN '护栏'
                        WHEN gdsj.业务类型 = '是否有保温-否' THEN '保温箱' else '' end 
                         故障 from ( " + sql + @")total
                        left join 工单事件工单关联表  gdsj on total.事件编号=gdsj.事件编号 and gdsj.事件名称='普查问题上报' ";
            // The wrapping selects do not keep the order of the paged inner query, so the final
            // order is applied here with the pinned-first list; direction is forced to desc or
            // asc.
            if ((nStartNum > 0) && (nEndNum > 0))
            {
                direction = direction == "desc" ? "desc" : "asc";
                sql += " order by " + sortFields + " " + direction;
            }
            return sql;
        }

        /// <summary>
        /// Writes the latest hydrant feedback and maintenance readings back to the GIS hydrant
        /// layers as point attributes, covering yesterday by default, or all records when isAll is
        /// anything other than "false".
        /// </summary>
        public CityServer.Lawer.Status SyncHydrantsFeedBack(string startTime, string endTime, string isAll = "false")
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string sErrMsg = "";
            // When the edit map server setting is present, it replaces the plain map server name
            // for all edits.
            string Svrname = ConfigurationManager.AppSettings["MapServerName"];
            string editSvrname = ConfigurationManager.AppSettings["MapServerNameEdit"];
            if (!String.IsNullOrEmpty(editSvrname))
            {
                Svrname = editSvrname;
            }
            MapInfo mapinfo0 = SvrTool.GetMapInfo(Svrname);
            List<DataDict> comConfig = WorkFlowSupport.getDataDict("通用配置");
            // The comma list of hydrant layers comes from the 通用配置 dictionary entry 消防栓图层配置; that
            // entry must exist, because NODEVALUE is read straight from the Find result.
            string layerstr = comConfig.Find(m => m.NODENAME == "消防栓图层配置").NODEVALUE;
            //查询所有的消防栓放水反馈表

            if ((string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime)) && isAll == "false")
            {
                startTime = System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 00:00:00";
                endTime = System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59";


            }

            foreach (var layer in layerstr.Split(','))
            {
                // Each layer names its own feedback table in 工单设备反馈配置表; an empty configuration or
                // a query error stops the whole sync with 0001 and leaves later layers untouched.
                string sql0 = "select * from 工单设备反馈配置表 where 图层名称='" + EscapeSql(layer) + "'";
                DataTable dt0 = DataBaseHelper.ExecuteDataTable(sql0, out sErrMsg);
                if (!string.IsNullOrWhiteSpace(sErrMsg) || dt0.Rows.Count == 0)
                {
                    status.errMsg = "获取消防栓反馈表失败：" + sErrMsg;
                    status.statusCode = "0001";
                    return status;
                }
                string sreviewName = DBTool.ToString(dt0.Rows[0]["反馈表名"]);
                // row_number per GIS number keeps only the newest feedback. The date window is
                // tested after that, so a hydrant is included only if its latest feedback falls
                // inside the window.
                string sql1 = "select * from(select *,row_number() over(partition by GIS编号 order by 反馈时间 desc) as r from " + sreviewName + " where GIS图层='" + EscapeSql(layer) + "')t where r = 1";
                if (isAll == "false")
                {
                    // The bounds are compared as text literals, so they must be in a format the
                    // database accepts as a datetime.
                    sql1 += " and 反馈时间 between '" + EscapeSql(startTime) + "' and '" + EscapeSql(endTime) + "'";
                }
                DataTable dtReview = DataBaseHelper.ExecuteDataTable(sql1, out sErrMsg);
                if (!string.IsNullOrWhiteSpace(sErrMsg))
                {
                    status.errMsg = sErrMsg;
                    status.statusCode = "0001";
                    return status;
                }
                foreach (DataRow hydrantRow in dtReview.Rows)
                {
                    string reviewGisNo = DBTool.ToString(hydrantRow["GIS编号"]);
                    string layerName = DBTool.ToString(hydrantRow["GIS图层"]);
                    // The layer ID is looked up by feature name on the map; the layer must be
                    // present, because .ID is read directly from the Find result.
                    var layerid = mapinfo0.Layers.Find(l => l.FeatureName == Convert.ToString(layerName)).ID;
                    string txt = DBTool.ToString(reviewGisNo);

                    Peldavia.MapGISCitySvr.Edit.EditREST restEdit = new Peldavia.MapGISCitySvr.Edit.EditREST();
                    string pointType = "";
                    // Hydrant nature maps to a point type: 市政消防 to 市政 and 封闭式小区 to 园区. Other
                    // values leave it empty, so the value list then starts with a comma.
                    switch (DBTool.ToString(hydrantRow["消防栓性质"]))
                    {
                        case "市政消防":
                            pointType = "市政";
                            break;
                        case "封闭式小区":
                            pointType = "园区";
                            break;
                    }
                    // Edit2 writes the comma-paired fields 点类型 and 管网工作压 with the matching
                    // comma-joined values to the feature found by GIS number.
                    SnapResult addS = restEdit.Edit2(Svrname, layerid, txt, false, false
                        , "", null, 1, "点类型,管网工作压", pointType + "," + DBTool.ToString(hydrantRow["压力值"]), "", "", 1, "");
                    // A 100 ms pause between edits spaces out the calls to the map server, so a
                    // run takes at least 0.1 s per hydrant.
                    Thread.Sleep(100);
                }
            }

            //处理养护消防栓
            string sql2 = "select * from(select *,row_number() over(partition by GIS编号 order by 到场时间 desc) as r from 设备养护消防栓记录表)t where r=1";
            if (isAll == "false")
            {
                sql2 += " and 到场时间 between '" + EscapeSql(startTime) + "' and '" + EscapeSql(endTime) + "'";
            }
            DataTable dtCheckReview = DataBaseHelper.ExecuteDataTable(sql2, out sErrMsg);
            if (!string.IsNullOrWhiteSpace(sErrMsg))
            {
                status.errMsg = sErrMsg;
                status.statusCode = "0001";
                return status;
            }
            foreach (DataRow hydrantRow in dtCheckReview.Rows)
            {
                string reviewGisNo = DBTool.ToString(hydrantRow["GIS编号"]);
                var layerid = mapinfo0.Layers.Find(l => l.FeatureName == Convert.ToString("市政消防栓")).ID;
                Peldavia.MapGISCitySvr.Edit.EditREST restEdit = new Peldavia.MapGISCitySvr.Edit.EditREST();

                SnapResult addS = restEdit.Edit2(Svrname, layerid, reviewGisNo, false, false
                    , "", null, 1, "管网工作压", DBTool.ToString(hydrantRow["压力"]), "", "", 1, "");

                // The same 100 ms pause applies between maintenance edits.
                Thread.Sleep(100);
            }

            // Reaching this point means every query succeeded, and status keeps its default
            // values.
            return status;
        }

        public List<CaseRecheck> GetGISBoxWithPaging_JN(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string dateFrom, string dateTo,
            string userId, string recheckMan, string recheckDateFrom, string recheckDateTo, string isRecheck, string isGIS, string reportMan, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseRecheck> results = new List<CaseRecheck>();
            if (!IsSortFieldList(sortFields))
            {
                statusCode = "1001";
                errMsg = "参数有误";
                return null;
            }
            // Builds the recheck query; paging wraps it only when page size, page index and sort
            // fields are all set.
            string sql = GetGISBoxSql_JN(sysType, eventType, dateFrom, dateTo, userId, recheckMan, recheckDateFrom, recheckDateTo, isRecheck, isGIS, reportMan);
            CaseThreadMethod thread = new CaseThreadMethod();
            // The count query is stored before paging, so the total covers all matching rows.
            thread.sqlCount = sql;
            if ((pageSize > 0) && (pageIndex > 0) && (!String.IsNullOrWhiteSpace(sortFields)))
            {
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }
            thread.sqlDt = sql;
            // The count query and the page query run on two threads that share the thread object,
            // which receives count and dt; both Joins must complete before those fields are read.
            Thread _thread1 = new Thread(new ParameterizedThreadStart(thread.GetRecordCount));
            _thread1.Start(thread);
            Thread _thread2 = new Thread(new ParameterizedThreadStart(thread.GetDataTable));
            _thread2.Start(thread);
            _thread1.Join();
            _thread2.Join();

            //获取记录数
            totalNum = thread.count;
            DataTable dt = thread.dt;
            //获取事件列表
            if ((dt == null) || (errMsg != ""))
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                CaseRecheck case_eventBoxItemJn = new CaseRecheck();
                case_eventBoxItemJn.CaseNo = DBTool.ToString(dr["工单编号"]);
                case_eventBoxItemJn.EventCode = DBTool.ToString(dr["事件编号"]);
                case_eventBoxItemJn.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                case_eventBoxItemJn.ReporterName = DBTool.ToString(dr["上报人名称"]);
                case_eventBoxItemJn.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                case_eventBoxItemJn.FlowName = DBTool.ToString(dr["流程名称"]);
                case_eventBoxItemJn.ActiveName = DBTool.ToString(dr["节点名称"]);
                case_eventBoxItemJn.GeoArea = DBTool.ToString(dr["工单地址"]);
                case_eventBoxItemJn.RecheckMan = DBTool.ToString(dr["核对人"]);
                case_eventBoxItemJn.RecheckTime = DBTool.ToString(dr["核对时间"]);
                // 是否核对 is compared with boolean true, so only a bit value of 1 shows 是, while null
                // or 0 show 否.
                case_eventBoxItemJn.isRecheck = dr["是否核对"].Equals(true) ? "是" : "否";
                case_eventBoxItemJn.isGIS = DBTool.ToString(dr["是否与GIS一致"]);
                case_eventBoxItemJn.DoingPage = DBTool.ToString(dr["办理页面"]);
                results.Add(case_eventBoxItemJn);
            }
            return results;
        }
        /// <summary>
        /// 案件复核中根据不同系统的不同条件获取查询sql
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userId"></param>
        /// <param name="recheckMan"></param>
        /// <param name="recheckDateFrom"></param>
        /// <param name="recheckDateTo"></param>
        /// <param name="isRecheck"></param>
        /// <param name="isGIS"></param>
        /// <param name="reportMan"></param>
        /// <returns></returns>
        public static string GetGISBoxSql_JN(string sysType = "业务系统", string eventType = "", string dateFrom = "", string dateTo = "",
            string userId = "", string recheckMan = "", string recheckDateFrom = "", string recheckDateTo = "", string isRecheck = "", string isGIS = "", string reportMan = "")
        {
            string errMsg = "";
            // The first step finds which events take part: event configurations with at least one
            // flow configuration, narrowed by event names and by the system permission string.
            string sql = @"select distinct 工单事件配置表.* from 工单事件配置表 
                             join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称
                             where 1=1";
            if (!string.IsNullOrWhiteSpace(eventType))
            {

                // Event names arrive as a comma list and become a quoted IN list.
                sql += string.Format(" and 工单事件配置表.事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(item => String.Format("'{0}'", EscapeSql(item)))));

            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 业务系统 excludes events whose permission list contains ",工程管理"; for any other
                // value, the value must appear after a comma in 事件权限, for example ",工程管理" for
                // 工程管理.
                switch (sysType)
                {
                    case "业务系统":
                        sql += @" and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;

                    default:
                        sql += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                }
            }
            DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dtConfig == null || dtConfig.Rows.Count == 0)
            {
                // No matching configuration yields an empty string instead of SQL.
                return "";
            }
            // Each configuration row adds one SELECT over its main table, with the common columns
            // plus an address column, and the SELECTs are joined with union all; caseInfoField
            // grows in step with one order-table SELECT per row.
            sql = @"select 事件名称,事件编号,上报人名称,上报人部门,上报时间,是否删除";  //获取公共字段
            string caseInfoField = "select 工单编号, 核对人, 核对时间, 是否核对, 是否与GIS一致";
            List<string> lstTableName = new List<string>();
            for (int i = 0; i < dtConfig.Rows.Count; i++)
            {
                DataRow dr = dtConfig.Rows[i];
                //确定地址
                if (dr["事件主表"].ToString() == "管道维修事件表")
                {
                    sql += ", convert(varchar(500),漏水地址) as 工单地址";
                    // The repair order tables are limited to 明漏 or 暗漏, so each union branch
                    // returns only its own repair kind.
                    caseInfoField += ",维修类别 from 管道维修工单表 where 维修类别 = '明漏' ";
                }
                else if (dr["事件主表"].ToString() == "暗漏维修事件表")
                {
                    sql += ", convert(varchar(500),漏水地址) as 工单地址";
                    caseInfoField += ",维修类别 from 暗漏维修工单表 where 维修类别 = '暗漏' ";
                }
                else if (dr["事件主表"].ToString() == "附属设施事件表")
                {
                    sql += ", convert(varchar(500),设施故障地址) as 工单地址";
                    caseInfoField += " ,'' as 维修类别 from 附属设施工单表 ";
                }
                else if (dr["事件主表"].ToString() == "局部管网改造事件表")
                {
                    sql += ", convert(varchar(500),工程地址) as 工单地址";
                    caseInfoField += " ,'' as 维修类别 from 局部管网改造工单表 ";
                }
                else
                {
                    sql += @",'' as 工单地址";
                    caseInfoField += @" ,'' as 维修类别 from " + dr["事件主表"].ToString();
                }
                // Main tables without a 是否删除 column are collected so the column can be added,
                // since the union SELECT names it for every table.
                if (!Robot.DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref errMsg))  //没有是否删除字段，则添加
                {
                    lstTableName.Add(dr["事件主表"].ToString());
                }
                // Each branch is limited to its configured event name, since one main table can
                // serve several events.
                sql += @" from " + dr["事件主表"].ToString() + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                // Union all goes only between branches; the break on the last row leaves both
                // strings without a trailing union.
                if (i + 1 < dtConfig.Rows.Count)
                {
                    sql += @" union all select 事件名称,事件编号,上报人名称,上报人部门,上报时间,是否删除";  //获取公共字段
                    caseInfoField += " union all select 工单编号, 核对人, 核对时间, 是否核对, 是否与GIS一致";
                }
                else
                {
                    break;
                }
            }
            if (lstTableName.Count > 0)
            {
                // Adds 是否删除 as an int column to each collected table before the query is used.
                bool b = Robot.DatabaseHelper.Instance.InsertColumn(lstTableName.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }
            //案件信息获取

            string landFlowGlob = @"(SELECT
                                *
                                FROM
                                (SELECT
                                    *, Row_Number() OVER(
                                        partition BY landEx.案件编号
                                        ORDER BY
                                            landEx.ID0 DESC
                                    ) AS b
                                FROM  LANDFLOWGLOB landEx
                                where (历史标志 = 1 and 已办事件 IS NOT NULL)
                                      or (历史标志 = 0 and 已办事件 IS NULL)
                                      or (历史标志 = 16 and 已办事件 is NULL)
                                ) t21 where b = 1) ";
            // When the optimization switch is on, the table CIV_NOW_LANDFLOWGLOB is used instead
            // of the window query, and the switch is logged.
            if (CaseOptimizationOper.IsAllowed)
            {
                landFlowGlob = "CIV_NOW_LANDFLOWGLOB";
                Logger.Append(DateTime.Now, "查询速率优化", "CityServer.RenmeVex", 1, "", "流程流转历史表查询速率优化", DBTool.GetClientIP());
            }

            //新版案件信息获取sql
            sql = $@"
            select T.*, caseJoin.工单编号, caseInfo.流程名称, node.节点名称, nodeConfig.表名,landNow.承办人ID, gd.工单编号 as new工单编号, 
            gd.核对人, gd.核对时间, gd.是否核对, gd.是否与GIS一致,flowConfig.办理页面
            from ({sql}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join {landFlowGlob} landNow on caseJoin.工单编号 = landNow.案件编号             
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
            join ({caseInfoField})  gd  on  gd.工单编号 =  caseJoin.工单编号 
            and (是否删除 is null or 是否删除 <> 1)
                ";
            //如果登陆用户已知，获取是否是关注的信息
            if (string.IsNullOrWhiteSpace(userId))
            {//按照事件类型获取事件箱
                sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                //按照事件类型获取事件箱
                sql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, EscapeSql(userId));
            }
            // The trailing where 1=1 lets every filter below start with and.
            sql += @" where 1=1 ";

            /////////////////////案件复核条件过滤
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime startDate = new DateTime();
                //日期格式，转成统一格式
                DateTime.TryParse(dateFrom, out startDate);
                //设置当前所在地区
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime endDate = ToolMethod.GetRightDateTo(dateTo);
                sql += string.Format(@" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", startDate.ToString(), endDate.ToString());
            }
            if (!string.IsNullOrEmpty(recheckDateFrom) && !string.IsNullOrEmpty(recheckDateTo))
            {
                DateTime startDate = new DateTime();
                //日期格式，转成统一格式
                DateTime.TryParse(recheckDateFrom, out startDate);
                //设置当前所在地区
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime endDate = ToolMethod.GetRightDateTo(recheckDateTo);

                sql += string.Format(@" and 核对时间 >= '{0}' and 核对时间 <= '{1}'", startDate.ToString(), endDate.ToString());

            }

            if (!string.IsNullOrEmpty(recheckMan))
            {
                sql += string.Format(@" and 核对人='{0}'", EscapeSql(recheckMan));
            }
            if (!string.IsNullOrEmpty(isRecheck))
            {
                sql += string.Format(@" and 是否核对='{0}'", EscapeSql(isRecheck));
            }
            if (!string.IsNullOrEmpty(reportMan))
            {
                // Departments arrive as a comma list and become a quoted IN list.
                sql += string.Format(@" and 上报人部门 in ({0}) ", string.Join(",", reportMan.Split(',').Select(item => String.Format("'{0}'", EscapeSql(item)))));
            }
            if (!string.IsNullOrWhiteSpace(isGIS))
            {
                sql += string.Format(@" and 是否与GIS一致 ='{0}'", EscapeSql(isGIS));
            }
            sql += @" and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// GIS复核统计
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userId"></param>
        /// <param name="reportMan"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ReviewRate> GetGisRecheck(string sysType, string eventType, string dateFrom, string dateTo, string userId, string reportMan, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ReviewRate> dicGis = new List<ReviewRate>();
            // Uses the recheck query without any recheck filters, so both rechecked and unchecked
            // items of the given departments are counted.
            string sql = GetGISBoxSql_JN(sysType, eventType, dateFrom, dateTo, userId, "", "", "", "", "", reportMan);
            CaseThreadMethod thread = new CaseThreadMethod();
            thread.sqlCount = sql;
            // The count and the data both come from the same unpaged SQL.
            thread.sqlDt = sql;
            //开启线程，查询记录数
            Thread _thread1 = new Thread(new ParameterizedThreadStart(thread.GetRecordCount));
            _thread1.Start(thread);
            //开启线程，查询数据
            Thread _thread2 = new Thread(new ParameterizedThreadStart(thread.GetDataTable));
            _thread2.Start(thread);
            _thread1.Join();
            _thread2.Join();
            //获取记录数
            totalNum = thread.count;
            DataTable dt = thread.dt;
            //获取事件列表
            if ((dt == null) || (errMsg != ""))
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Produces one result row per department in reportMan, in the given order, plus a
            // final 汇总 row; a department absent from the data gets all zeros.
            string[] repotList = reportMan.Split(',');
            double total1 = 0;//复核数量总计
            double total2 = 0;//上报数量总计
            double total3 = 0;//复核比率总计
            double total4 = 0;//不吻合数量总计
            double total5 = 0;//吻合数量总计
            double total6 = 0;//吻合比率总计
            for (int i = 0; i < repotList.Length; i++)
            {
                ReviewRate gisRate = new ReviewRate();
                gisRate.department = repotList[i];
                string department = EscapeSql(repotList[i]);
                // Counts come from DataTable.Select on the fetched rows; names are escaped because
                // the filter expression also uses single-quoted literals.
                gisRate.recheckNum = dt.Select(@" 上报人部门 = '" + department + "' and 是否核对 = 1 ").Length;
                gisRate.proNum = dt.Select(@" 上报人部门 = '" + department + "'").Length;
                // Rates are percentages rounded to two places, and they are 0 when the divisor is
                // 0.
                gisRate.reviewRate = gisRate.proNum != 0 ? Math.Round(gisRate.recheckNum / gisRate.proNum * 100D, 2) : 0D;
                gisRate.inconformity = dt.Select(@" 上报人部门 = '" + department + "' and 是否与GIS一致 = '否' ").Length;
                gisRate.conformity = dt.Select(@" 上报人部门 = '" + department + "' and 是否与GIS一致 = '是' ").Length;
                gisRate.accuracyRate = gisRate.conformity != 0 && gisRate.recheckNum != 0 ? Math.Round(gisRate.conformity / gisRate.recheckNum * 100D, 2) : 0D;

                total1 += gisRate.recheckNum;
                total2 += gisRate.proNum;
                // The total rates are recomputed from the running sums on each pass, so after the
                // last department they reflect all of them; for example, 3 rechecked out of 4
                // reported gives 75.
                total3 = total2 != 0 ? Math.Round(total1 / total2 * 100D, 2) : 0D;
                total4 += gisRate.inconformity;
                total5 += gisRate.conformity;
                // Total accuracy is conforming items over rechecked items; for example, 2
                // conforming out of 3 rechecked gives 66.67.
                total6 = total5 != 0 && total1 != 0 ? Math.Round(total5 / total1 * 100D, 2) : 0D;
                dicGis.Add(gisRate);
            }

            ReviewRate gisRateTotal = new ReviewRate();
            gisRateTotal.department = "汇总";
            gisRateTotal.recheckNum = total1;
            gisRateTotal.reviewRate = total3;
            gisRateTotal.proNum = total2;
            gisRateTotal.inconformity = total4;
            gisRateTotal.conformity = total5;
            gisRateTotal.accuracyRate = total6;
            dicGis.Add(gisRateTotal);
            return dicGis;
        }
        //------------------------------------------------------------------
        /// <summary>
        /// 删除阀门状态变更记录
        /// </summary>
        /// <param name="recordId">记录ID</param>
        /// <param name="statusCode">错误码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>       
        internal bool DeleteValveStateChangeRecord(string recordId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int intRecordId;
            // The ID must be a positive integer; blank, non-numeric or zero values are rejected
            // with 1001 before any database access.
            if (string.IsNullOrWhiteSpace(recordId) || !int.TryParse(recordId, out intRecordId) || intRecordId < 1)
            {
                statusCode = "1001";
                errMsg = "参数有误";
                return false;
            }
            // The ID is sent as a parameter rather than spliced into the SQL text.
            string sql = @"DELETE FROM 闸门操作内容表 WHERE ID=@id";
            SqlParameter[] parameters = new SqlParameter[]
            {
                new SqlParameter("@id", intRecordId)
            };
            int count = DataBaseHelper.ExecuteNonQuery(sql, parameters, out errMsg);
            // A database error keeps its own text with code 1002; if no rows are deleted, the
            // method returns 1004 with a fixed message.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return false;
            }
            if (count < 1)
            {
                statusCode = "1004";
                errMsg = "删除阀门操作记录失败";
                return false;
            }
            return true;
        }

        internal List<Model.ValveStateChangeRecord> GetValveStateChangeRecord(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A blank work order number returns null with 1001 before any query runs.
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "1001";
                errMsg = "参数为空";
                return null;
            }
            SqlParameter[] parameters = new SqlParameter[]
            {
                new SqlParameter("@caseNo", caseNo)
            };
            string sql = @"select * from 闸门操作内容表 where 工单编号 = @caseNo";
            // The work order number is bound as a parameter, so it needs no escaping.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, parameters, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return null;
            }
            // When there are no rows the result is an empty list rather than null; null comes only
            // from bad input or a database error.
            List<Model.ValveStateChangeRecord> records = new List<Model.ValveStateChangeRecord>(dt.Rows.Count);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    Model.ValveStateChangeRecord record = Convert2Record(dr);
                    records.Add(record);
                }
            }
            return records;
        }

        /// <summary>
        /// Maps one 闸门操作内容表 row to a record; every listed column must exist in the row.
        /// </summary>
        private Model.ValveStateChangeRecord Convert2Record(DataRow dr)
        {
            Model.ValveStateChangeRecord record = new Model.ValveStateChangeRecord()
            {
                id = DBTool.ToInt(dr["ID"]),
                caseNo = DBTool.ToString(dr["工单编号"]),
                valveNo = DBTool.ToString(dr["闸门编号"]),
                caliber = DBTool.ToString(dr["口径"]),
                valveType = DBTool.ToString(dr["闸门类型"]),
                valveRevolution = DBTool.ToString(dr["闸门转数"]),
                operateRevolution = DBTool.ToString(dr["本次操作转数"]),
                troubleType = DBTool.ToString(dr["故障类别"]),
                operateType = DBTool.ToString(dr["操作类别"]),
                remark = DBTool.ToString(dr["备注"]),
                valveState = DBTool.ToString(dr["闸门状态"]),
                valveCategory = DBTool.ToString(dr["闸门类别"]),
                guid = DBTool.ToString(dr["GUID"]),
                coordinate = DBTool.ToString(dr["设备选择"]),
                belongArea = DBTool.ToString(dr["所属分区"]),
            };
            return record;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so a value stays inside its SQL literal: a'b becomes a''b,
            // and null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断排序字段是否为以逗号分隔的列名（可带asc/desc）
        /// </summary>
        private static bool IsSortFieldList(string value)
        {
            // Blank input passes, so callers can leave sorting out.
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }
            // A name is either bracketed or starts with a letter or underscore followed by
            // letters, digits or underscores; \p{L} also covers Chinese column names.
            const string name = @"(\[[^\]]+\]|[\p{L}_][\p{L}\p{N}_]*)";
            string pattern = @"^\s*" + name + @"(\s*\.\s*" + name + @")*(\s+(asc|desc))?\s*$";
            // Every comma-separated item must match: "eve.上报时间 desc,[GIS编号]" passes, while
            // "len(ID)" fails, and so does "ID desc," because its last item is empty.
            return value.Split(',').All(item => Regex.IsMatch(item, pattern, RegexOptions.IgnoreCase));
        }
    }
}
