/*
 * Runs checks before, and side effects after, each step of a case-management workflow: handovers,
 * handbacks, finishes, event state changes and table edits. For the 户表报装流程 flow it blocks steps
 * using counts over 户表报装用户水表表 and stamps per-row submit times. It also pushes attachment lists to
 * an external system through SendRequestToGG and keeps companion tables filled by MERGE
 * statements. For the repair flows it registers and closes hotline tickets through
 * SityMobileService, using getDepartByBM, getUserDepart, getScenePer and GetDataByCaseNos to fill
 * the ticket fields. Before-hooks return false with errMsg to stop the engine's step; after-hooks
 * return nothing, so their failures are only logged or dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TelnoDex;
using Robot;
using CityServer.Lawer;
using System.Data;
using PelraRel.WebReference;
using CityServer.LogManager;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using PelraRel.Code.DAL;
using PelraRel.Code.Model;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Xml.Xsl;

namespace PelraRel
{
    /// <summary>
    /// The engine calls these overrides by name. Each method branches on the case's FlowName and
    /// NodeName pair. A pair that is not listed falls through to the default result: true for
    /// before-hooks, no action for after-hooks.
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
	{
	    /// <summary>
	    /// Returns false with a message in errMsg to stop the case from moving to the next node.
	    /// Only 户表报装流程 nodes are checked; every other flow passes. The branches form one if/else
	    /// chain on NodeName, so each call runs at most one of them.
	    /// </summary>
	    public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
	    {
	        // errMsg is an out parameter, so it must be set on every path; "" means no error. It
	        // is also handed by ref to ExecuteScalar below.
	        errMsg = "";
	        string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	        string sql = "";
	        // 装表通知 may not pass while any meter row of the case has an empty or null 档案编号. A count
	        // of 0 lets it through.
	        if (param.caseInfo.FlowName == "户表报装流程" && param.caseInfo.NodeName == "装表通知")
	        {
	            //装表通知，如果没有全部分配档案编号，那么无法往下走
	            sql = string.Format(@"select COUNT(*) from 户表报装用户水表表
                          where 工单编号 = '{0}'
                          and (档案编号 = '' or 档案编号 is null)",SqlText(param.caseInfo.CaseNo));
	            int count = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql,ref errMsg));
	            if (count>0)
	            {
	                errMsg = "该工程存在未生成的用户档案编号，无法移交";
	                return false;
	            }
	        }
	        else if (param.caseInfo.FlowName == "户表报装流程" && param.caseInfo.NodeName == "安装水表")
	        {
	            // 安装水表 is blocked while any row of the case has a partial review in state 已发起.
	            // AfterHandback and AfterFinish of 部分装表审核流程 move rows out of that state again.
	            sql = string.Format(@"select COUNT(*) from [dbo].[户表报装用户水表表]
                        where 工单编号 = '{0}' and 部分审核发起状态 = '已发起'",SqlText(param.caseInfo.CaseNo));
	            var count = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql,ref errMsg));
	            if (count > 0)
	            {
	                errMsg = "该工程存在未完成的部分审核用户，无法移交";
	                return false;
	            }

                //同步附件给工改系统
	            try
	            {
	                DataDict baseUrl = WorkFlowSupport.getNodeFromDataDic("GIS系统IP", "工改系统对接");
	                string url = baseUrl == null ? "http://203.0.113.20:8090": "http://" + baseUrl.NODEVALUE;
	                string caseNo = SqlText(param.caseInfo.CaseNo);
                    string sql1 = "select 办件编号 from 户表报装申请 where 工单编号 = '" + caseNo + "'";
                    string flowsn = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql1));
                    string sql2 = "select 工改标识 from 户表报装申请 where 工单编号 = '" + caseNo + "'";
                    string gg = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql2));
                    // Sends only when the application has a 办件编号 and its 工改标识 is still blank. A
                    // successful send sets 工改标识 to '1', so later handovers of the same case skip
                    // the push.
                    if (!string.IsNullOrWhiteSpace(flowsn)&&string.IsNullOrWhiteSpace(gg))
                    {
                        // Every meter row's 用户确认 value is joined with commas. For example, rows
                        // "/f/a.jpg" and "/f/b.pdf" give "/f/a.jpg,/f/b.pdf,", and the Trim below
                        // drops the trailing comma.
                        var sql3 = "select 用户确认 from 户表报装用户水表表 where 工单编号 = '" + caseNo + @"'";
                        var datatable3 = DatabaseHelper.Instance.ExecuteDataTable(sql3);
                        string param3 = "";
                        foreach (DataRow row in datatable3.Rows)
                        {
                            param3 += DBTool.ToString(row["用户确认"]) + ",";
                        }
                        param3 = param3.Trim(',');
                        var model = new SendModal();
                        model.@params = new Params();
                        model.@params.flowsn = flowsn;
                        // Starts with an empty file list, so a case with no 用户确认 values still
                        // sends a request carrying only the flowsn.
                        model.@params.filelist = new List<FileModal>();

                        if (!string.IsNullOrWhiteSpace(param3))
                        {
                            var urlList = new List<FileModal>();
                            // Each comma-separated path becomes one FileModal. An empty entry
                            // between two commas, as left by a row with a blank 用户确认, has no dot.
                            // Split('.')[1] then throws, and the catch fails the handover.
                            for (int i = 0; i < param3.Split(',').Length; i++)
                            {
                                var tempUrl = param3.Split(',')[i];
                                FileModal fileModal = new FileModal();
                                // filename is the text after the last '/', so "/f/a.jpg" gives
                                // "a.jpg".
                                fileModal.filename = tempUrl.Substring(tempUrl.LastIndexOf('/') + 1);
                                // filetype is '.' plus the piece after the first dot. "/f/a.jpg"
                                // gives ".jpg", while "/f/a.b.jpg" gives ".b".
                                fileModal.filetype = '.' + tempUrl.Split('.')[1];
                                // fileurl is the base address, then a fixed download service path,
                                // then the stored path appended as is.
                                fileModal.fileurl = url + "/cityInterface/rest/services/filedownload.svc/download" + tempUrl;
                                urlList.Add(fileModal);
                            }
                            model.@params.filelist = urlList;
                        }
                        // SendRequestToGG returns "" on success and an error text otherwise. A
                        // non-empty result blocks the handover and leaves 工改标识 unset, so the next
                        // attempt sends again.
                        var code = SendRequestToGG(model);
                        if (code == "")
                        {
                            DatabaseHelper.Instance.ExecuteNonQuery("update 户表报装申请 set 工改标识 = '1' where 工单编号 = '"+caseNo+"'");
                        }
                        else
                        {
                            errMsg = code;
                            return false;
                        }
                    }
	            }
	            catch (Exception e)
	            {
	                Logger.Append(DateTime.Now, "BeforeHandover", "GIsToGG", 0, "CIS系统同步附件给工改系统", "同步失败，errMsg:" + e.Message, "");
	                // The exception text goes back to the engine as errMsg, so the user sees why
	                // the handover was refused.
	                errMsg = "拼接参数失败，errMsg：" + e.Message;
	                return false;
	            }

	        }
	        else if (param.caseInfo.FlowName == "户表报装流程" && param.caseInfo.NodeName == "立户审核")
	        {
	            //存在未同步的用户，那么无法移交
	            sql = string.Format(@"select COUNT(*) from 户表报装用户水表表 where 工单编号 = '{0}' and CID is null",SqlText(param.caseInfo.CaseNo));
	            // 立户审核 is blocked while any meter row of the case has no CID. BeforeFinish applies
	            // the same rule to the partial-review sub-flow.
	            var count = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
	            if (count > 0)
	            {
	                errMsg = "该工程存在未进行同步的用户，无法移交";
	                return false;
	            }
	        }
	        else if (param.caseInfo.FlowName == "户表报装流程" && param.caseInfo.NodeName=="施工")
	        {
	            // The case's 事件编号 is read from 工单流程状态表 and matched against the applications. A
	            // count of 0, either from no status row or from no matching application, blocks 施工
	            // with a message naming the case number.
	            var eventCount = "select count(*) from 户表报装申请  where 事件编号 = (select 事件编号 from 工单流程状态表 where 工单编号 = '" + SqlText(param.caseInfo.CaseNo) + "')";
	            int cout = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(eventCount));
	            if (cout > 0)
	            {
	                // Makes sure an acceptance row exists for the case before the step moves on.
	                // When a row already exists, the MERGE only rewrites its key with the same
	                // value instead of adding another row. When none exists, it inserts one.
	                sql = @"merge into dbo.户表报装验收表 t
                        using (select '"+SqlText(param.caseInfo.CaseNo)+@"' 工单编号 ) s on s.工单编号 = t.工单编号
                        when matched then
                            update set t.工单编号=s.工单编号
                        when not matched then
                            insert (工单编号) values (s.工单编号);";
                    int backValue = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                    // A result below 1 blocks the step without setting a message.
                    if (backValue < 1)
                    {
                        return false;
                    }
                }
	            else
	            {
	                errMsg = "工单编号:"+param.caseInfo.CaseNo+"未查询到对应的事件信息！！请联系系统管理员";
	                return false;
                }
	        }
	        else if (param.caseInfo.FlowName=="户表报装流程"&&param.caseInfo.NodeName=="办理前期手续")
	        {
	            //把交费依据附件同步给工改系统
	            try
	            {
                    // 办理前期手续 pushes the 交费依据 attachment paths in the same way as 安装水表. It has one
                    // extra condition: the application's 申报业务类型 must equal the message type.
                    DataDict baseUrl = WorkFlowSupport.getNodeFromDataDic("GIS系统IP", "工改系统对接");
                    string url = baseUrl == null ? "http://203.0.113.20:8090": "http://" + baseUrl.NODEVALUE;
                    string caseNo = SqlText(param.caseInfo.CaseNo);
                    string flowSnSql = "select 办件编号 from 户表报装申请 where 工单编号 = '" + caseNo + "'";
                    string flowsn = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(flowSnSql));
                    var sql2 = "select 工改标识 from 户表报装申请 where 工单编号 = '" + caseNo + "'";
                    var gg = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql2));
                    var sql3 = "select 申报业务类型 from 户表报装申请 where 工单编号 = '" + caseNo + "'";
                    var busiType = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql3));
                    // The message type defaults to 用水征询 and is replaced by dictionary entry 咨询服务
                    // when that entry exists.
                    var messageType = "用水征询";
                    DataDict messageData = WorkFlowSupport.getNodeFromDataDic("咨询服务", "工改系统对接");
                    if (messageData != null) messageType = messageData.NODEVALUE;
                    if (!string.IsNullOrWhiteSpace(flowsn) && string.IsNullOrWhiteSpace(gg)&&busiType== messageType)
                    {
                        // 交费依据 is read as a single scalar that already holds comma-separated
                        // paths, so no row loop is needed. Only the first matching 前期手续 row
                        // counts.
                        var feeSql = "select 交费依据 from 户表报装前期手续 where 工单编号 = '" + caseNo + "'";
                        var param1 = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(feeSql));


                        var model = new SendModal();
                        model.@params = new Params();
                        model.@params.flowsn = flowsn;
                        model.@params.filelist = new List<FileModal>();

                        if (!string.IsNullOrWhiteSpace(param1))
                        {
                            var urlList = new List<FileModal>();
                            for (int i = 0; i < param1.Split(',').Length; i++)
                            {
                                var tempUrl = param1.Split(',')[i];
                                FileModal fileModal = new FileModal();
                                fileModal.filename = tempUrl.Substring(tempUrl.LastIndexOf('/') + 1);
                                fileModal.filetype = '.' + tempUrl.Split('.')[1];
                                fileModal.fileurl = url + "/cityInterface/rest/services/filedownload.svc/download" + tempUrl;
                                urlList.Add(fileModal);
                            }
                            model.@params.filelist = urlList;
                        }
                        // The same success rule applies: "" marks the application as sent, and any
                        // text blocks the step.
                        var code = SendRequestToGG(model);
                        if (code == "")
                        {
                            DatabaseHelper.Instance.ExecuteNonQuery("update 户表报装申请 set 工改标识 = '1' where 工单编号 = '"+caseNo+"'");
                        }
                        else
                        {
                            errMsg = code;
                            return false;
                        }
                    }
	            }
	            catch (Exception e)
	            {
	                Logger.Append(DateTime.Now,"BeforeHandover","GIsToGG",0,"CIS系统同步附件给工改系统","同步失败，errMsg:"+e.Message,"");
	                errMsg = "拼接参数失败，errMsg：" + e.Message;
	                return false;
	            }
	        }
	        
	        return true;
	    }

	    /// <summary>
	    /// Called before an event's state changes. It registers a hotline acceptance number when
	    /// one is missing and, on a move into a closing state, reports the result back to the
	    /// hotline. It returns false only when the event row is absent or the registration call
	    /// throws. A rejected registration returns true with statusCode 3002, so the state change
	    /// still goes ahead.
	    /// </summary>
	    public override bool BeforeEditEventState(string eventMainTable, string eventCode, string eventStatus, out string statusCode, out string errMsg)
	    {   
            //事件状态变更前 回填热线受理单编号
            errMsg = "";
            // "0000" is the success status; the other paths set 3001 or 3002.
            statusCode = "0000";
            string sql = string.Format(@"select * from {0} where 事件编号 = '{1}'",SqlName(eventMainTable),SqlText(eventCode));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql,errMsg);
            // A missing event row blocks the state change with status 3001.
            if (dt == null || dt.Rows.Count < 1)
	        {
	            statusCode = "3001";
	            errMsg = "EX3001：事件信息不存在，请核查";
	            return false;
	        }
            // Events without a 热线工单编号 return true at once, with no hotline call.
            string hotCode = dt.Rows[0]["热线工单编号"].ToString();
            string ysCode = dt.Rows[0]["受理编号"].ToString();
	        if (string.IsNullOrWhiteSpace(hotCode))
	        {
	            return true;
	        }
            //获取事件名称
            string eventName = dt.Rows[0]["事件名称"].ToString();
            // Only these event names take part. For any other name the method returns true without
            // contacting the hotline.
            if (eventName == "消防栓问题" || eventName == "阀门井问题" || eventName == "阀门问题" || eventName == "管段漏水问题" || eventName == "爆管事件"
                || eventName == "水质问题" || eventName == "水厂事件上报" || eventName == "水压问题" || eventName == "原水爆管" || eventName == "违章用水" ||eventName=="第三方施工")
            {
                //获取处理站点对应的部门
                string dep = DBTool.ToString(dt.Rows[0]["处理站点"]);
                // Drops the first three characters of 处理站点 before the department lookup, so the
                // stored value needs at least three characters. For example, any three-character
                // prefix followed by 营业处 maps to 2004, and an unrecognised remainder falls to the
                // default 2011.
                dep = dep.Substring(3, dep.Length - 3);
                int depart = getDepartByBM(dep);
                string err = "";
                // A new acceptance number is requested only while 受理编号 is blank; an existing
                // number is reused for the report.
                if (string.IsNullOrWhiteSpace(ysCode))
                {
                    try
                    {
                        SityMobileService s = new SityMobileService();
                        // The hotline number is converted to int. An empty name and flag 0 are
                        // passed to the service as they stand.
                        int mid = DBTool.ToInt(hotCode);
                        string mname = "";
                        int flag = 0;
                        // The service returns the acceptance number and puts its message in err; a
                        // thrown exception is logged and blocks the change with 3001.
                        int re = s.SityMobileAcceptInfoInsert(mid, depart, mname, flag, out err);
                        ysCode = re.ToString();//回填受理单编号
                    }
                    catch (Exception error)
                    {
                        Logger.Append(DateTime.Now, "热线工单回填", "BeforeEditEventState", 1, "回填失败", error.Message, DBTool.GetClientIP());
                        statusCode = "3001";
                        errMsg = "EX3001：SityMobileAcceptInfoInsert调用失败!";
                        return false;
                    }
                    int retCode = 0;
                    // TryParse leaves retCode at 0 when ysCode cannot be parsed. A value of 0 or
                    // less counts as failure unless err contains 已经回填; in that case processing
                    // continues with that ysCode.
                    int.TryParse(ysCode, out retCode);
                    if (retCode <= 0 && !err.Contains("已经回填"))
                    {
                        Logger.Append(DateTime.Now, "热线工单回填", "BeforeEditEventState", 1, "回填失败", "热线编号：" + hotCode + ";SityDJR:" + depart + "err:" + err, DBTool.GetClientIP());
                        statusCode = "3002";
                        errMsg = "EX3002：SityMobileAcceptInfoInsert调用失败!";
                        // Returns true, so the state change still happens; statusCode 3002 and
                        // errMsg tell the caller the registration failed.
                        return true;
                    }
                }
                //如果事件已处理 则触发事件回填
                if (dt.Rows[0]["事件状态"].ToString() != "已处理" && (eventStatus == "已处理" || eventStatus == "无效" || eventStatus == "直接关闭") && !string.IsNullOrWhiteSpace(hotCode) && !string.IsNullOrWhiteSpace(ysCode))
                {
                    // Reports back only when the stored state is not 已处理 and the new state is 已处理,
                    // 无效 or 直接关闭, with both numbers present. Setting 已处理 again on an event already
                    // in that state sends nothing. Any failure here is logged and never blocks the
                    // change.
                    try
                    {
                        string xcry = "";
                        // Takes the event's case rows with 是否结束 = 2. Only the first row supplies
                        // the flow, node and case used to look up the field staff.
                        sql = string.Format(@"select * from 工单流程状态表 where 事件编号 = '{0}' and 是否结束 = 2", SqlText(eventCode));
                        DataTable ct1 = DatabaseHelper.Instance.ExecuteDataTable(sql);
                        //获取现场人员
                        if (ct1 != null && ct1.Rows.Count > 0)
                        {
                            object flowName =DBTool.ToString(ct1.Rows[0]["流程名称"]) ;
                            // getNodeName maps the flow to the node whose table holds the staff
                            // column. Flows it does not list give "", and getScenePer then returns
                            // "", leaving xcry empty.
                            string nodeName = getNodeName(ct1.Rows[0]["流程名称"].ToString());
                            string caseNo = ct1.Rows[0]["工单编号"].ToString();
                            xcry = getScenePer(flowName.ToString(), nodeName.ToString(), caseNo);
                        }
                        SityMobileService mb = new SityMobileService();
                        SityHotHTInfo sity = new SityHotHTInfo();
                        sity.SityMID = DBTool.ToInt(hotCode);
                        // The result text is the joined descriptions of all cases of the event.
                        // When that is empty, the event row's 更新状态 is sent instead.
                        string desc1 = GetDataByEventNames(eventName, eventCode);
                        sity.SityCLJG = string.IsNullOrWhiteSpace(desc1) ?DBTool.ToString(dt.Rows[0]["更新状态"]) : desc1;
                        sity.SityXZBM = -1;
                        sity.SitySLBH = DBTool.ToInt(ysCode);
                        sity.SitySQLX = 1;
                        sity.SityCDBH = -1;
                        sity.SityXZBM = -1;
                        sity.SityDW = "";
                        sity.SityKJ = 1;
                        // Convert.ToDateTime throws on a null or non-date 上报时间; the catch below
                        // logs this as a failed report.
                        sity.SityKSSJ = Convert.ToDateTime(dt.Rows[0]["上报时间"]);
                        sity.SityJSSJ = DateTime.Now;
                        sity.SityXCRY = xcry;
                        sity.SityRS = 0;
                        sity.SityBZ = "";
                        sity.SityDJR = depart;
                        string err1;
                        // A false result or any error text counts as failure. It is rethrown so
                        // the single catch below logs it with the hotline number.
                        if (!mb.SityMobileHTInfoInsert(sity, out err1) || !string.IsNullOrWhiteSpace(err1))
                        {
                            throw new Exception(err1);
                        }
                        Logger.Append(DateTime.Now, "热线工单回填", "BeforeEditEventState", 1, "回填成功", "热线编号：" + hotCode,
                            DBTool.GetClientIP());
                    }
                    catch (Exception e)
                    {
                        Logger.Append(DateTime.Now,"热线工单回填", "BeforeEditEventState", 1,"回填失败", "热线编号：" + hotCode + "失败原因：" + e.Message, DBTool.GetClientIP());
                    }
                }
            }
            return true;
        }

	    /// <summary>
	    /// Looks up every case of the event in 工单流程状态表 and appends each case's description from
	    /// GetDataByCaseNos with no separator. For example, two cases giving "A" and "B" produce
	    /// "AB". Returns "" when the event has no case rows.
	    /// </summary>
	    public string GetDataByEventNames(string eventName, string eventCode)
	    {
	        string sql = "select 工单编号,流程名称 from 工单流程状态表 where 事件编号 =" + "'" + SqlText(eventCode) + "'";
	        DataTable ct = DatabaseHelper.Instance.ExecuteDataTable(sql);
	        if (ct == null || ct.Rows.Count < 1)
	        {
	            return "";
	        }
	        string desc = "";
	        foreach (DataRow row in ct.Rows)
	        {
	            string caseNo = DBTool.ToString(row["工单编号"]);
	            string flowName = DBTool.ToString(row["流程名称"]);
	            desc = desc + GetDataByCaseNos(caseNo, flowName);
	        }
	        return desc;
	    }

	    /// <summary>
	    /// Runs after a case is created. For 户表报装流程 at 报装申请 it seeds 户表报装资料录入 from the application.
	    /// For the dispatch node of each listed repair flow, it registers the hotline ticket and
	    /// stores the acceptance number. It returns nothing, so it cannot undo the creation; errors
	    /// are only logged or kept locally.
	    /// </summary>
	    public override void AfterCreate(FlowInfoPostParam param)
	    {
	        string updateErr = null;
	        string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	        string err="";
	        string sql = "";
	        int count = 0;
	        if (param.caseInfo.FlowName=="户表报装流程"&&param.caseInfo.NodeName=="报装申请")
	        {
	            // The MERGE copies 工程名称 and 工程地址 from the application, updating an existing entry
	            // row or inserting a new one. A missing application row leaves the source empty,
	            // so nothing changes and count stays 0.
	            sql = string.Format(@"merge into dbo.户表报装资料录入 t
                        using (select 工单编号,工程名称,工程地址 from dbo.户表报装申请 where 工单编号 = '{0}') s on s.工单编号 = t.工单编号
                        when matched then
                            update set t.工程名称=s.工程名称,t.工程地址=s.工程地址
                        when not matched then
                            insert (工单编号,工程名称,工程地址) values (s.工单编号,s.工程名称,s.工程地址);",SqlText(param.caseInfo.CaseNo));
	            try
	            {
	                count = DatabaseHelper.Instance.ExecuteNonQuery(sql,ref err);
	            }
	            catch (Exception error)
	            {
	                err = error.Message;
	            }
	            if (count < 1 || err != "")
	            {
	                err = "户表报装资料信息同步失败";
	            }
	        }
	        else if((param.caseInfo.FlowName=="一般设备维修流程"&&param.caseInfo.NodeName=="事件分派")
               || (param.caseInfo.FlowName == "原水管道维修流程" && param.caseInfo.NodeName == "调度分派")
               || (param.caseInfo.FlowName=="阀门维修流程" && param.caseInfo.NodeName=="事件分派")
               || (param.caseInfo.FlowName == "供水管道维修流程" && param.caseInfo.NodeName == "班长分派")
               || (param.caseInfo.FlowName=="爆管处理流程" && param.caseInfo.NodeName=="任务分派")
               || (param.caseInfo.FlowName == "水质问题处理流程" && param.caseInfo.NodeName == "部门调度")
               || (param.caseInfo.FlowName== "水压问题处理流程" && param.caseInfo.NodeName == "部门调度")
               || (param.caseInfo.FlowName == "原水事件处理流程" && param.caseInfo.NodeName == "事件分派")
               || (param.caseInfo.FlowName == "第三方施工巡视流程" && param.caseInfo.NodeName == "派巡视调查单")
               || (param.caseInfo.FlowName == "违章用户处理流程" && param.caseInfo.NodeName == "调度分派"))
	        {
	            //回填受理单编号
               
	            sql = string.Format(@"select * from {0} where 事件编号 = '{1}'", SqlName(param.caseInfo.EventMainTable), SqlText(param.caseInfo.EventCode));
	            // Each listed flow is paired with its own dispatch node, so registration happens
	            // at that single step; other nodes of the same flows are skipped. The event row is
	            // read from the case's own event table.
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, err);
                // Ends quietly when the event row cannot be read or does not exist.
                if (!(dt != null && string.IsNullOrWhiteSpace(err)) || dt.Rows.Count < 1)
	            {
	                return;
	            }
                // Only events carrying a 热线工单编号 are registered.
                if (!string.IsNullOrWhiteSpace(dt.Rows[0]["热线工单编号"].ToString()))
	            {
	                try
	                {
	                    SityMobileService s = new SityMobileService();
	                    int mID = DBTool.ToInt(dt.Rows[0]["热线工单编号"]);
	                    // The department code comes from the creating user's group through
	                    // getUserDepart, whereas BeforeEditEventState derives it from the event's
	                    // 处理站点.
	                    int dadyDepart = getUserDepart(param.caseInfo.UserID);
	                    string mName = getUserName(param.caseInfo.UserID);
	                    int flag = 0;
	                    int code = s.SityMobileAcceptInfoInsert(mID, dadyDepart, mName, flag, out err);
	                    // A code below 1 is a failure and is thrown so the catch logs it. A
	                    // positive code that comes with a non-empty err is still accepted; the
	                    // message is only logged.
	                    if (code < 1)
	                    {
	                        throw new Exception(err);
	                    }
	                    else if (!string.IsNullOrWhiteSpace(err))
	                    {
	                        Logger.Append(DateTime.Now, "热线工单回填", "AfterCreate", 1, "回填失败", "热线编号：" + dt.Rows[0]["热线工单编号"].ToString() + "失败原因：" + err, DBTool.GetClientIP());
	                    }
                        //修改事件的受理编号
	                    sql = string.Format(@"update {0} set 受理编号 = '{1}' where 事件编号 = '{2}'",SqlName(param.caseInfo.EventMainTable),code.ToString(),SqlText(param.caseInfo.EventCode));
	                    int backResult = DatabaseHelper.Instance.ExecuteNonQuery(sql,ref updateErr);
	                    // Only a negative result counts as a failed update; a result of 0 rows is
	                    // accepted.
	                    if (backResult < 0)
	                    {
	                        throw new Exception(updateErr);
	                    }
                        Logger.Append(DateTime.Now, "热线工单回填", "AfterCreate", 1, "回填成功", "热线编号：" + dt.Rows[0]["热线工单编号"].ToString(), DBTool.GetClientIP());
                    }
	                catch (Exception e)
	                {
	                    err = e.Message;
                        Logger.Append(DateTime.Now, "热线工单回填", "AfterCreate", 1, "回填失败", "事件编号：" + param.caseInfo.EventCode + " 热线编号：" + dt.Rows[0]["热线工单编号"].ToString() + "失败原因：" + err, DBTool.GetClientIP());
	                    return;
	                }
	            }
	        }
	    }

	    /// <summary>
	    /// Maps a user to a department code. It takes the name of the user's group with 类型 1 (the
	    /// first row if there are several) and passes it to getDepartByBM. A user with no such
	    /// group gives 0, whereas an unrecognised group name gives getDepartByBM's default 2011.
	    /// </summary>
	    public int getUserDepart(int userID)
	    {
	        var sql = string.Format(@"select t1.名称  from FLOW_GROUPS t1
                                      left join FLOW_USER_ROLE t2 on t2.机构ID = t1.机构ID 
                                      where t2.用户ID = {0} and 类型 = 1",userID);
	        string dep = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
	        if (string.IsNullOrWhiteSpace(dep))
	        {
	            return 0;
	        }
	        int depart = getDepartByBM(dep);
	        return depart;
	    }

	    public string getUserName(int userID)
	    {
	        // Returns the user's 名称, or "" when the user is missing or the name is blank. userID
	        // is an int, so it is formatted straight into the query.
	        string sql = string.Format(@"select 名称  from FLOW_USERS where 用户ID = {0}",userID);
	        string name = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
	        if (string.IsNullOrWhiteSpace(name))
	        {
	            return "";
	        }
	        return name;
	    }

	    /// <summary>
	    /// Maps a department name to the integer code sent as the department of hotline calls, both
	    /// to SityMobileAcceptInfoInsert and as SityDJR. Only an exact match counts. Any other
	    /// string, including "" or a name with extra spaces, returns 2011, the same code as
	    /// 管网所_阀门班.
	    /// </summary>
	    public int getDepartByBM(string depart)
	    {
	        int dadyDepart=0;
	        switch (depart)
	        {
	            case "管网所_阀门班":
	                dadyDepart = 2011;
	                break;
	            case "地角":
	                dadyDepart = 2010;
	                break;
	            case "管网所_总":
	                dadyDepart = 2000;
	                break;
	            case "管网所_东所":
	                dadyDepart = 2001;
	                break;
	            case "管网所_西所":
	                dadyDepart = 2002;
	                break;
	            case "管网所_南所":
	                dadyDepart = 2003;
	                break;
	            case "营业处":
	                dadyDepart = 2004;
	                break;
	            case "水表检定中心":
	                dadyDepart = 2005;
	                break;
	            case "监察大队":
	                dadyDepart = 2006;
	                break;
	            case  "水质检定中心":
	                dadyDepart = 2007;
	                break;
	            case "工程公司":
	                dadyDepart = 2008;
	                break;
	            case "用水科":
	                dadyDepart = 2009;
	                break;
	            case  "禾塘水厂":
	                dadyDepart = 2014;
	                break;
	            case "龙潭水厂":
	                dadyDepart = 2012;
	                break;
	            case "北郊水厂":
	                dadyDepart = 2015;
	                break;
	            default:
	                //默认为阀门班
	                dadyDepart = 2011;
	                break;
	        }
	        return dadyDepart;
	    }

	    /// <summary>
	    /// Maps the same department names as getDepartByBM to short text codes. Unmatched names
	    /// give "fmb", matching that method's default, so the two key lists must be kept in step
	    /// when a department is added.
	    /// </summary>
	    public string getNameByBM(string depart)
	    {
	        string dadyDepart = "";
	        switch (depart)
	        {
	            case "管网所_阀门班":
	                dadyDepart = "fmb";
	                break;
	            case "地角":
	                dadyDepart = "dj";
	                break;
	            case "管网所_总":
	                dadyDepart =  "gwzs";
	                break;
	            case "管网所_东所":
	                dadyDepart = "gwds";
	                break;
	            case "管网所_西所":
	                dadyDepart = "gwxs";
	                break;
	            case "管网所_南所":
	                dadyDepart = "gwns";
	                break;
	            case "营业处":
	                dadyDepart = "yyc";
	                break;
	            case "水表检定中心":
	                dadyDepart = "sbjdzx";
	                break;
	            case "监察大队":
	                dadyDepart = "jcdd";
	                break;
	            case "水质检定中心":
	                dadyDepart = "szjdzx";
	                break;
	            case "工程公司":
	                dadyDepart =  "gcgs";
	                break;
	            case "用水科":
	                dadyDepart = "ysk";
	                break;
	            case "禾塘水厂":
	                dadyDepart = "htsc";
	                break;
	            case "龙潭水厂":
	                dadyDepart =  "ltsc";
	                break;
	            case "北郊水厂":
	                dadyDepart = "bjsc";
	                break;
	            default:
	                //默认为阀门班
	                dadyDepart = "fmb";
	                break;
	        }
	        return dadyDepart;
	    }

	    /// <summary>
	    /// Runs after a case is sent back to an earlier node. It clears the per-row submit times
	    /// that the matching AfterHandover branch set, so the rows read as not submitted again.
	    /// Main-flow branches touch only rows outside a partial review; the 部分装表审核流程 branches touch
	    /// only rows of that sub-case.
	    /// </summary>
	    public override void AfterHandback(CaseInfo param)
	    {
	        string err = "";
	        string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	        if (param.FlowName == "户表报装流程" && param.NodeName == "装表审核")
	        {
	            // Handing back from 装表审核 clears both 装表提交时间 and 装表审核提交时间.
	            string sql = string.Format(@"update 户表报装用户水表表 set 装表提交时间=null, 装表审核提交时间=null where 工单编号 = '{0}' and 部分审核工单编号 is null", SqlText(param.CaseNo));
	            int count = DatabaseHelper.Instance.ExecuteNonQuery(sql,ref err);
	            if (count < 1 || err != "")
	            {
	                err = "用户信息同步失败";
	            }
	        }
	        else if (param.FlowName == "部分装表审核流程" && param.NodeName == "部分装表审核")
	        {
	            // Handing back 部分装表审核 also clears 部分审核发起状态 and 部分审核工单编号, returning the rows to the
	            // main case. With that state cleared, the 安装水表 check in BeforeHandover no longer
	            // counts them.
	            string sql = string.Format(@"update 户表报装用户水表表 set 装表提交时间 = null, 装表审核提交时间 = null,部分审核发起状态=null,部分审核工单编号=null where 部分审核工单编号 = '{0}'", SqlText(param.CaseNo));
	            int count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
                if (count < 1 || err != "")
	            {
	                err = "用户信息同步失败";
	            }
	        }
	        else if (param.FlowName == "部分装表审核流程" && param.NodeName == "部分装表立户")
	        {
	            // Only 装表审核提交时间 is cleared here, so the rows stay attached to the sub-case.
	            string sql = string.Format(@"update 户表报装用户水表表 set  装表审核提交时间 = null where 部分审核工单编号 = '{0}'", SqlText(param.CaseNo));
	            int count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
	            if (count < 1 || err != "")
	            {
	                err = "用户信息同步失败";
	            }
            }
	        else if (param.FlowName == "户表报装流程" && param.NodeName == "立户审核")
	        {
	            string sql = string.Format(@"update 户表报装用户水表表 set 装表审核提交时间 = null, 装表审核提交时间 =null where 工单编号 = '{0}' and 部分审核工单编号 is null", SqlText(param.CaseNo));
	            int count = DatabaseHelper.Instance.ExecuteNonQuery(sql,ref err);
	            if (count < 1 || err != "")
	            {
	                err = "用户信息同步失败";
	            }
	        }
	        else
	        {
	            
	        }

	    }

	    /// <summary>
	    /// Runs after a case moves to the next node and cannot undo the move. In order, it pushes
	    /// the current activity through WorkFlowManageOper.SyncState2WX, may send an SMS, and then
	    /// runs one branch of the node-specific chain. The first two jobs swallow their own
	    /// exceptions, so they never stop the third.
	    /// </summary>
	    public override void AfterHandover(FlowInfoPostParam param)
	    {
	        int count = 0;
	        string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	        string errMsg = "";
	        string statusCode = "";
            //给微信端同步案卷状态
	        if (param.caseInfo.FlowName=="户表报装流程")
	        {
                if (WorkFlowManageOper.IsFromWx(param.caseInfo.EventCode))
                {
                    try
                    {
                        // The row with the highest ID0 gives the current activity name. When there
                        // is none, 审核通过 is sent.
                        var activitySql = "select [活动名称] from [FLOWDOINGCASE] \r\n                                        where [案件编号]='" + SqlText(param.caseInfo.CaseNo) + @"' 
                                        order by ID0 desc";
                        string activityname = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(activitySql));
                        activityname = string.IsNullOrWhiteSpace(activityname) ? "审核通过" : activityname;
                        WorkFlowManageOper.SyncState2WX(param.caseInfo.CaseNo, activityname);
                    }
                    catch (Exception)
                    {

                    }  
                }
	        }

            //满足条件时 发送短信给用户
	        if (param.caseInfo.FlowName == "户表报装流程")
	        {
	            try
	            {
	                // An SMS goes out only while 短信发送时间 is blank, a phone number exists, and the
	                // step is 安装水表 or the case's activity reads 结案归档. A missing application row
	                // makes Rows[0] throw, and the empty catch absorbs it.
	                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select 短信发送时间,联系人电话号码 from 户表报装申请 where 事件编号 = '"+SqlText(param.caseInfo.EventCode)+"'");
	                string sendTime = DBTool.ToString(dt.Rows[0]["短信发送时间"]);
	                string tel = DBTool.ToString(dt.Rows[0]["联系人电话号码"]);
	                var activitySql = @"select top 1 活动名称 from FLOWDOINGCASE where 案件编号 = '"+SqlText(param.caseInfo.CaseNo)+"'";
	                var activityName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(activitySql));
	                if (string.IsNullOrWhiteSpace(sendTime) && !string.IsNullOrWhiteSpace(tel) && (param.caseInfo.NodeName== "安装水表" ||activityName== "结案归档"))
	                {
	                    MessageOper m = new MessageOper();
	                    m.SendMessage(true, tel, param.caseInfo.FlowName, param.caseInfo.CaseNo, param.caseInfo.EventCode, param.caseInfo.EventMainTable);
	                }
	            }
	            catch (Exception)
	            {

	            }
	        }

	        string sql = "";
	        // Forward moves (Direction equal to 1) out of the listed review nodes start or refresh
	        // a GIS update record for the project. This is the head of an if/else chain, so the
	        // 户表报装流程 branches below run only for other nodes.
	        if ((param.caseInfo.FlowName == "户表报装流程" && param.caseInfo.NodeName == "竣工图审核"  && param.caseInfo.Direction==1)||
	            (param.caseInfo.FlowName=="管道工程自建流程"&&(param.caseInfo.NodeName=="管网GIS复核"||param.caseInfo.NodeName=="管网测量复核")&&param.caseInfo.Direction==1)||
	            (param.caseInfo.FlowName=="管道工程招标流程"&&(param.caseInfo.NodeName=="管网GIS复核"||param.caseInfo.NodeName=="管网测量复核")&&param.caseInfo.Direction==1))
	        {
	            // The GIS更新事件 configuration row supplies the business code, event table and 是否发起
	            // value for the new case. Without that row the method stops.
	            sql = "select * from 工单事件配置表 where 1=1 and 事件名称 = 'GIS更新事件'";
	            DataTable tGisEvent = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
	            if (tGisEvent == null || errMsg != "" || tGisEvent.Rows.Count == 0)
	            {
	                statusCode = "12001";
	                errMsg += errMsg + ",未配置审核事件";
	                return;
	            }
	            string bizCode = tGisEvent.Rows[0]["业务编码"].ToString();
	            string bizName = tGisEvent.Rows[0]["业务类型"].ToString();
	            string eventName = tGisEvent.Rows[0]["事件名称"].ToString();
	            string eventMainTable = tGisEvent.Rows[0]["事件主表"].ToString();
	            int isCreate = DBTool.ToInt(tGisEvent.Rows[0]["是否发起"]);
	            EventInfoPostParam reqinfo = new EventInfoPostParam();
	            reqinfo.BizCode = bizCode;
	            reqinfo.TableName = eventMainTable;
	            reqinfo.EventName = eventName;
	            FlowInfoPostParam pa = new FlowInfoPostParam();
	            pa.caseInfo.UserID = param.caseInfo.UserID;
	            reqinfo.DataParam = pa;
	            // The new case goes to the user's first station; a user with no station ends the
	            // method.
	            List<string> list = FlowMethod.GetUserStations(param.caseInfo.UserID.ToString(), out statusCode, out errMsg);
	            if (list.Count <= 0)
	                return;
	            string station = list[0];
	            sql = string.Format("select * from {0} where 事件编号 = '{1}'", SqlName(param.caseInfo.EventMainTable), SqlText(param.caseInfo.EventCode));
	            DataTable dtIC = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
	            if (dtIC == null || dtIC.Rows.Count < 1)
	                return;
	            // The node configuration names the table holding this node's reviewed drawing
	            // fields. Its row for the case must exist, or the method stops.
	            sql = string.Format("select 表名 from 工单流程节点配置表 where 流程名称='{0}' and 节点名称='{1}'", SqlText(param.caseInfo.FlowName), SqlText(param.caseInfo.NodeName));
	            string gdzt = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
	            if (string.IsNullOrWhiteSpace(gdzt))
	                return;
	            sql = string.Format("select * from {0} where 工单编号='{1}'", gdzt, SqlText(param.caseInfo.CaseNo));
	            DataTable dtGdzt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dtGdzt == null || dtGdzt.Rows.Count < 1)
	                return;
	            // If the GIS event table already has a row whose 工程编号 is this case number, the
	            // MERGE below only refreshes its drawing number and file. Otherwise a new GIS case
	            // is created.
	            sql = string.Format("select * from {0} where 工程编号 = '{1}'", eventMainTable, SqlText(param.caseInfo.CaseNo));
	            int rcount = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
	            if (rcount > 0)
	            {
	                sql = string.Format(@"merge into {0} s 
                                            using (select '{1}' 工单编号,'{2}' 竣工图编号,'{3}' 竣工图) t
                                            on s.工程编号=t.工单编号
                                            when matched then 
                                                update set s.竣工图编号=t.竣工图编号,s.竣工图=t.竣工图
                                            when not matched then
                                                insert (工程编号,竣工图编号,竣工图) values (t.工单编号,t.竣工图编号,t.竣工图);", eventMainTable, SqlText(param.caseInfo.CaseNo), SqlText(DBTool.ToString(dtGdzt.Rows[0]["竣工图编号"])), SqlText(DBTool.ToString(dtGdzt.Rows[0]["竣工图"])));
	                count = DatabaseHelper.Instance.ExecuteNonQuery(sql);
	            }
	            else
	            {
	                // Project and design-drawing values come from the event row, and the as-built
	                // drawing from the node's table. The schema list names the same eight fields
	                // in the same order, all typed 文本.
	                pa.flowNodeMeta.Values.Add(new TableValue("工程编号", dtIC.Rows[0]["工单编号"].ToString()));
	                pa.flowNodeMeta.Values.Add(new TableValue("工程名称", dtIC.Rows[0]["工程名称"].ToString()));
	                pa.flowNodeMeta.Values.Add(new TableValue("工程地址", dtIC.Rows[0]["工程地址"].ToString()));
	                pa.flowNodeMeta.Values.Add(new TableValue("工程类型", param.caseInfo.EventName));
	                pa.flowNodeMeta.Values.Add(new TableValue("设计图编号", dtIC.Rows[0]["设计图编号"].ToString()));
	                pa.flowNodeMeta.Values.Add(new TableValue("设计图", dtIC.Rows[0]["设计图"].ToString()));
	                pa.flowNodeMeta.Values.Add(new TableValue("竣工图编号", dtGdzt.Rows[0]["竣工图编号"].ToString()));
	                pa.flowNodeMeta.Values.Add(new TableValue("竣工图", dtGdzt.Rows[0]["竣工图"].ToString()));
	                List<FieldSchema> fields = new List<FieldSchema>();
	                fields.Add(new FieldSchema("工程编号", "文本"));
	                fields.Add(new FieldSchema("工程名称", "文本"));
	                fields.Add(new FieldSchema("工程地址", "文本"));
	                fields.Add(new FieldSchema("工程类型", "文本"));
	                fields.Add(new FieldSchema("设计图编号", "文本"));
	                fields.Add(new FieldSchema("设计图", "文本"));
	                fields.Add(new FieldSchema("竣工图编号", "文本"));
	                fields.Add(new FieldSchema("竣工图", "文本"));

	                // The flow to start is found by event name, and the new case begins at that
	                // flow's first node.
	                sql = string.Format("SELECT * FROM [工单事件流程配置表] WHERE 1=1 and [事件名称]='{0}'", SqlText(eventName));
	                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
	                if (dt == null || errMsg != "" || dt.Rows.Count == 0)
	                {
	                    statusCode = "31002";
	                    errMsg += errMsg + ",或未配置工单事件流程配置表";
	                    return;
	                }
	                string newflowName = dt.Rows[0]["流程名称"].ToString();
	                string newNodeName = FlowMethod.GetFirstNodeNameByFlowName(newflowName, out statusCode, out errMsg);
	                if (string.IsNullOrWhiteSpace(newNodeName))
	                    return;
	                pa.caseInfo.FlowName = newflowName;
	                pa.caseInfo.NodeName = newNodeName;
	                pa.caseInfo.BizCode = reqinfo.BizCode;
	                pa.caseInfo.EventName = reqinfo.EventName;
	                pa.caseInfo.EventMainTable = reqinfo.TableName;
	                pa.caseInfo.Undertakeman = "";
	                pa.caseInfo.Station = station;
	                pa.caseInfo.IsCreate = isCreate;
	                int id = 0;
	                // WorkFlowCreateEx hands back the new row id through id. A result below 1
	                // means creation failed, and the row with that id is deleted from the event
	                // table.
	                int bakcode =FlowMethod.WorkFlowCreateEx(out id, out errMsg, pa, reqinfo.TableName, fields);
	                if (bakcode < 1)
	                {
	                    sql = string.Format("delete from {0} where ID = {1}", reqinfo.TableName, id);
	                    DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
	                    statusCode = "51001";
	                    errMsg = "审核流程创建失败";
	                }
	            }
	        }
	        else if (param.caseInfo.FlowName == "户表报装流程" && param.caseInfo.NodeName=="报装资料录入")
	        {
	            // At 报装资料录入, 用水押金 and 消防预付款 are copied into the budget table, and the row is
	            // created if it is missing.
	            sql = string.Format(@"merge into dbo.户表报装预算表 t
                        using (select 工单编号,用水押金,消防预付款 from dbo.户表报装资料录入 where 工单编号 = '{0}') s on s.工单编号 = t.工单编号
                        when matched then
                            update set t.消防预付款=s.消防预付款,t.用水押金=s.用水押金
                        when not matched then
                            insert (工单编号,用水押金,消防预付款) values (s.工单编号,s.用水押金,s.消防预付款);", SqlText(param.caseInfo.CaseNo));
	            count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
	            if (count < 1 || errMsg != "")
	            {
	                statusCode = "3001";
	                errMsg = "户表报装预算信息同步失败";
	            }
            }
	        else if (param.caseInfo.FlowName == "户表报装流程" && param.caseInfo.NodeName == "报装申请")
	        {
	            // Does the same seeding as AfterCreate's 报装申请 branch, with 工程区域 added.
	            sql = string.Format(@"merge into dbo.户表报装资料录入 t
                        using (select 工单编号,工程名称,工程地址,工程区域 from dbo.户表报装申请 where 工单编号 = '{0}') s on s.工单编号 = t.工单编号
                        when matched then
                            update set t.工程名称=s.工程名称,t.工程地址=s.工程地址,t.工程区域=s.工程区域
                        when not matched then
                            insert (工单编号,工程名称,工程地址,工程区域) values (s.工单编号,s.工程名称,s.工程地址,s.工程区域);", SqlText(param.caseInfo.CaseNo));
	            try
	            {
	                count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
	            }
	            catch (Exception error)
	            {
	                errMsg = error.Message;
	            }
	            if (count < 1 || errMsg != "")
	            {
	                errMsg = "户表报装资料信息同步失败";
	            }
	        }
	        else if (param.caseInfo.FlowName == "户表报装流程" && param.caseInfo.NodeName=="装表通知")
	        {
	            // Stamps the handover time on every meter row of the case.
	            sql = string.Format(@"update 户表报装用户水表表 set 装表通知提交时间 = '{0}' where 工单编号 = '{1}'",time,SqlText(param.caseInfo.CaseNo));
	            count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
	            if (count < 1 || errMsg != "")
	            {
	                errMsg = "用户信息同步失败";
	            }
	        }
	        else if (param.caseInfo.FlowName == "户表报装流程" && param.caseInfo.NodeName == "安装水表")
	        {
	            // Stamps 装表提交时间 only on rows not claimed by a partial review; rows handled in
	            // 部分装表审核流程 keep their own timestamps.
	            sql = string.Format(@"update 户表报装用户水表表 set 装表提交时间 = '{0}' where 工单编号 = '{1}' and 部分审核工单编号 is null", time, SqlText(param.caseInfo.CaseNo));
	            count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
	            if (count < 1 || errMsg != "")
	            {
	                errMsg = "用户信息同步失败";
	            }
	        }
	        else if (param.caseInfo.FlowName == "户表报装流程" && param.caseInfo.NodeName == "装表审核")
	        {
	            sql = string.Format(@"update 户表报装用户水表表 set 装表审核提交时间 = '{0}' where 工单编号 = '{1}' and 部分审核工单编号 is null", time, SqlText(param.caseInfo.CaseNo));
	            count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
	            if (count < 1 || errMsg != "")
	            {
	                errMsg = "用户信息同步失败";
	            }
	        }
	        else if (param.caseInfo.FlowName == "部分装表审核流程" && param.caseInfo.NodeName=="部分装表审核")
	        {
	            // Sub-case rows are found by 部分审核工单编号, which holds the sub-case's own number.
	            sql = string.Format(@"update 户表报装用户水表表 set 装表审核提交时间 = '{0}' where 部分审核工单编号 = '{1}'", time, SqlText(param.caseInfo.CaseNo));
	            count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
	            if (count < 1 || errMsg != "")
	            {
	                errMsg = "用户信息同步失败";
	            }
            }
	        else if (param.caseInfo.FlowName == "户表报装流程" && param.caseInfo.NodeName=="办理前期手续")
	        {
	            // 办理前期手续 makes sure a contract row exists with the project name. AfterTableEdit
	            // keeps that name in step when 户表报装资料录入 is edited.
	            sql = string.Format(@"merge into dbo.户表报装合同 t
                        using (select 工单编号,工程名称 from dbo.户表报装申请 where 工单编号 = '{0}') s on s.工单编号 = t.工单编号
                        when matched then
                            update set t.工程名称=s.工程名称
                        when not matched then
                            insert (工单编号, 工程名称) values (s.工单编号, s.工程名称);", SqlText(param.caseInfo.CaseNo));
	            try
	            {
	                count = DatabaseHelper.Instance.ExecuteNonQuery(sql,ref errMsg);
	            }
	            catch (Exception error)
	            {
	                errMsg = error.Message;
                }
	            if (count < 1 || errMsg != "")
	            {
	                errMsg = "工程基础信息同步失败";
	            }
	        }
	        else
	        {
	        }
	    }

	    /// <summary>
	    /// Blocks finishing the 部分装表立户 node of the partial-review sub-flow while any of its rows
	    /// lacks a CID. Every other flow and node may finish.
	    /// </summary>
	    public override bool BeforeFinish(FlowInfoPostParam param, out string errMsg)
	    {
	        errMsg = "";
	        string sql = "";
            if (param.caseInfo.FlowName=="部分装表审核流程"&&param.caseInfo.NodeName=="部分装表立户")
	        {
	            sql = "select * from dbo.户表报装用户水表表 where 部分审核工单编号 = '" + SqlText(param.caseInfo.CaseNo)+"' and CID is null";
	            if (DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg) > 0)
	            {
	                errMsg = "该子流程存在未同步的用户，无法结案！";
	                return false;
	            }
            }
	        return true;
	    }

	    public override void AfterFinish(FlowInfoPostParam param)
	    {
	        string errMsg = "";
	        string sql = "";
	        int count=0;

	        // For every flow except 户表报装流程, finishing may send an SMS. After that, one branch of
	        // the chain below runs: closing the partial review, closing a rework, or reporting a
	        // repair case to the hotline.
	        if (param.caseInfo.FlowName != "户表报装流程")
	        {
	            string tel = "";
                //获取短信发送信息
	            string sendTime = "";
                string tableName = param.caseInfo.EventMainTable;
	            try
                {
                    // Finds the node's table, then joins it through 工单流程状态表 to the event table to
                    // read the phone number and 短信发送时间. A missing configuration or row throws
                    // inside the try and leaves tel empty, so no SMS is sent.
                    string sql1 = "select 表名 from 工单流程节点配置表 where 流程名称='" + SqlText(param.caseInfo.FlowName) + "' and 节点名称='" + SqlText(param.caseInfo.NodeName) + "'";
	                DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1);
	                tableName = dt1.Rows[0]["表名"].ToString();
                    var sql2 = "select t1.用户电话,t.短信发送时间 from " + tableName + " t join 工单流程状态表 t2 on t.工单编号=t2.工单编号 join " +
	                          SqlName(param.caseInfo.EventMainTable) + " t1 on t1.事件编号=t2.事件编号" + " where t.工单编号 = '" + SqlText(param.caseInfo.CaseNo) + "'";
	                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql2);
	                tel = DBTool.ToString(dt.Rows[0]["用户电话"]);
	                sendTime = DBTool.ToString(dt.Rows[0]["短信发送时间"]);
                }
                catch (Exception)
	            {
	                tel = "";
	            }
	            //如果短信时间为空 则发送短信
	            if (!string.IsNullOrWhiteSpace(tel) && string.IsNullOrWhiteSpace(sendTime))
	            {
	                MessageOper messageOper = new MessageOper();
	                messageOper.SendMessage(false, tel, param.caseInfo.FlowName, param.caseInfo.CaseNo, param.caseInfo.EventCode,tableName);
	            }
            }
	        // Finishing 部分装表立户 marks the sub-case's rows 已立户. This takes them out of the 已发起 count
	        // that blocks 安装水表.
	        if (param.caseInfo.FlowName == "部分装表审核流程" && param.caseInfo.NodeName == "部分装表立户")
	        {
	            sql = string.Format(@"update 户表报装用户水表表 set 部分审核发起状态 = '已立户' where 部分审核工单编号 = '{0}'", SqlText(param.caseInfo.CaseNo));
	            try
	            {
	                count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
	            }
	            catch (Exception e)
	            {
	                errMsg = e.Message;
	            }
	            if (count < 1 || errMsg != "")
	            {
	                errMsg = "更新用户水表部分审核状态失败";
	            }
	        }
            //当施工返工流程中 施工审核结束时  修改户表报装申请工程的事件状态为‘处理中’  修改户表报装用户水表施工返工状态为‘施工整改完成’
	        else if (param.caseInfo.FlowName == "施工返工流程" && param.caseInfo.NodeName == "施工审核")
	        {
	            // Sets the linked application back to 处理中, found through the 户表工程编号 stored on this
	            // case's rework event. If that update changes nothing, the method returns and the
	            // meter rows are left unchanged.
	            sql = string.Format(@"update dbo.户表报装申请 set 事件状态 = '处理中'
                    where 工单编号 = (select 户表工程编号 from 返工事件 where 工单编号 = '{0}')", SqlText(param.caseInfo.CaseNo));
	            count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
	            if (count < 1 || errMsg != "")
	            {
	                errMsg = "修改户表工程处理状态失败";
	                return;
	            }
	            sql = string.Format(@"update dbo.户表报装用户水表表 set 施工返工状态 = '施工整改完成'
                    where 施工返工工单编号 = '{0}'", SqlText(param.caseInfo.CaseNo));
	            count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
	            if (count < 1 || errMsg != "")
	            {
	                errMsg = "修改用户水表施工返工状态失败";
	            }
	        }
	        else if ((param.caseInfo.FlowName == "一般设备维修流程" && param.caseInfo.NodeName == "审核结案")
               || (param.caseInfo.FlowName == "原水管道维修流程" && param.caseInfo.NodeName == "审核结案")
               || (param.caseInfo.FlowName == "阀门维修流程" && param.caseInfo.NodeName == "审核结案")
	            || (param.caseInfo.FlowName=="供水管道维修流程" && param.caseInfo.NodeName=="审核结束")
               || (param.caseInfo.FlowName == "爆管处理流程" && param.caseInfo.NodeName == "审核结案")
               || (param.caseInfo.FlowName == "水质问题处理流程" && param.caseInfo.NodeName == "结案审核")
               || (param.caseInfo.FlowName == "水压问题处理流程" && param.caseInfo.NodeName == "结案审核")
               || (param.caseInfo.FlowName == "原水事件处理流程" && param.caseInfo.NodeName == "审核结案")
               || (param.caseInfo.FlowName=="违章用户处理流程" && param.caseInfo.NodeName=="审核结案")
               || (param.caseInfo.FlowName == "第三方施工巡视流程" && param.caseInfo.NodeName == "审核结案"))
	        {
	            //获取事件主表
	            sql = string.Format(@"select t1.*,t2.开始时间 as 起始时间 from {0} t1 left join 工单流程状态表 t2 on t2.事件编号 = t1.事件编号 where t1.事件编号 = '{1}'", SqlName(param.caseInfo.EventMainTable), SqlText(param.caseInfo.EventCode));
	            // The join adds the case's start time as 起始时间, which becomes the report's start
	            // time. Only events with a 热线工单编号 are reported.
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dt == null || dt.Rows.Count <= 0 || string.IsNullOrWhiteSpace(dt.Rows[0]["热线工单编号"].ToString()))
	            {
	                return;
	            }
                    //工程竣工后 把处理过程发送回热线
	                string caseNode = getNodeName(param.caseInfo.FlowName);
	            SityMobileService sity = new SityMobileService();
	            SityHotHTInfo info = new SityHotHTInfo();
	            info.SityMID = DBTool.ToInt(dt.Rows[0]["热线工单编号"]);
	            // The result text is this case's own description, not the joined text over all of
	            // the event's cases used in BeforeEditEventState.
	            string desc = GetDataByCaseNos(param.caseInfo.CaseNo, param.caseInfo.FlowName);
	            info.SityCLJG = desc;
	            info.SityXZBM = -1;
	            // SitySLBH is the acceptance number that AfterCreate stored in 受理编号.
	            info.SitySLBH = DBTool.ToInt(dt.Rows[0]["受理编号"]);
	            info.SitySQLX = 1;
	            info.SityCDBH = -1;
	            info.SityXZBM = -1;
	            info.SityDW = "";
	            info.SityKJ = 1;
	            info.SityKSSJ = Convert.ToDateTime(dt.Rows[0]["起始时间"]);
	            info.SityJSSJ = DateTime.Now;
	            info.SityXCRY = getScenePer(param.caseInfo.FlowName, caseNode, param.caseInfo.CaseNo);
	            info.SityRS = 0;
	            info.SityBZ = "";
	            // The department comes from the finishing user's group through getUserDepart.
	            info.SityDJR = getUserDepart(param.caseInfo.UserID);
	            string err1;
	            bool isSuccess = sity.SityMobileHTInfoInsert(info, out err1);
	                // A failed report puts the service's text in errMsg and returns before the
	                // success log; the finish itself still stands.
	                if (!isSuccess || !string.IsNullOrWhiteSpace(err1))
	                {
	                    errMsg = err1;
	                    return;
	                }
                    Logger.Append(DateTime.Now, "热线工单回填", "BeforeHandover", 1, "回填成功", "热线编号：" + DBTool.ToInt(dt.Rows[0]["热线工单编号"]), DBTool.GetClientIP());
	        }
	    }

	    /// <summary>
	    /// Builds the hotline result text for one case from the flow's process table. It returns
	    /// the first non-empty description in a fixed order per flow, reading only the first row.
	    /// It returns "" for an unlisted flow or a case with no row. For example, a 原水管道维修流程 row
	    /// with empty 完工描述 and 维修描述 "valve replaced" returns "valve replaced".
	    /// </summary>
	    public string GetDataByCaseNos(string caseNo, string flowName)
	    {
	        string sql = "";
	        // caseNo is escaped once here and reused by every branch.
	        caseNo = SqlText(caseNo);
	        if (flowName ==  "一般设备维修流程")
	        {
	            sql =
	                "select 维修描述,到场描述 from 一般设备维修过程表 where 工单编号 = '" +
	                caseNo + "'";
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dt != null && dt.Rows.Count > 0)
	            {
	                // Uses 维修描述, falling back to 到场描述 when it is empty.
	                return DBTool.ToString(dt.Rows[0]["维修描述"]) == ""
	                    ? DBTool.ToString(dt.Rows[0]["到场描述"])
	                    : DBTool.ToString(dt.Rows[0]["维修描述"]);
	            }
	        }
	        else if (flowName == "原水管道维修流程")
	        {
	            sql =
	                "select 完工描述,维修描述,到场结果,到场描述 from 原水管道维修过程表 where 工单编号 = '" +
	                caseNo + "'";
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dt != null && dt.Rows.Count > 0)
	            {
	                // Order is 完工描述, 维修描述, 到场结果, then 到场描述.
	                return DBTool.ToString(dt.Rows[0]["完工描述"]) == ""?
	                    (DBTool.ToString(dt.Rows[0]["维修描述"]) == "" ? (DBTool.ToString(dt.Rows[0]["到场结果"]) == "" ? DBTool.ToString(dt.Rows[0]["到场描述"]):
	                    DBTool.ToString(dt.Rows[0]["到场结果"])) : DBTool.ToString(dt.Rows[0]["维修描述"]))
	                    : DBTool.ToString(dt.Rows[0]["完工描述"]);
	            }
            }
	        else if (flowName == "阀门维修流程")
	        {
	            sql =
	                "select 维修描述,到场结果,到场描述 from 阀门维修过程表 where 工单编号 = '" +
	                caseNo + "'";
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dt != null && dt.Rows.Count > 0)
	            {
	                // Order is 维修描述, 到场描述, then 到场结果, the last two in the reverse of the pipe
	                // flows' order.
	                return DBTool.ToString(dt.Rows[0]["维修描述"]) == "" ? (DBTool.ToString(dt.Rows[0]["到场描述"]) == ""? DBTool.ToString(dt.Rows[0]["到场结果"]): DBTool.ToString(dt.Rows[0]["到场描述"]))
	                    : DBTool.ToString(dt.Rows[0]["维修描述"]);
	            }
	        }
            else if (flowName == "供水管道维修流程")
	        {
	            sql =
	                "select 完工描述,维修描述,到场结果,到场描述 from 供水管道维修过程表 where 工单编号 = '" +
	                caseNo + "'";
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dt != null && dt.Rows.Count > 0)
	            {
	                return DBTool.ToString(dt.Rows[0]["完工描述"]) == "" ?
	                    (DBTool.ToString(dt.Rows[0]["维修描述"]) == "" ? (DBTool.ToString(dt.Rows[0]["到场结果"]) == "" ? DBTool.ToString(dt.Rows[0]["到场描述"]):
	                    DBTool.ToString(dt.Rows[0]["到场结果"])) : DBTool.ToString(dt.Rows[0]["维修描述"]))
	                    : DBTool.ToString(dt.Rows[0]["完工描述"]);
	            }
	        }
            else if (flowName == "爆管处理流程")
	        {
	            // 爆管处理流程 reads the same table, columns and order as 供水管道维修流程.
	            sql =
	                "select 完工描述,维修描述,到场结果,到场描述 from 供水管道维修过程表 where 工单编号 = '" +
	                caseNo + "'";
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dt != null && dt.Rows.Count > 0)
	            {
	                return DBTool.ToString(dt.Rows[0]["完工描述"]) == "" ?
	                    (DBTool.ToString(dt.Rows[0]["维修描述"]) == "" ? (DBTool.ToString(dt.Rows[0]["到场结果"]) == "" ? DBTool.ToString(dt.Rows[0]["到场描述"]):
	                    DBTool.ToString(dt.Rows[0]["到场结果"])) : DBTool.ToString(dt.Rows[0]["维修描述"]))
	                    : DBTool.ToString(dt.Rows[0]["完工描述"]);
	            }
	        }
	        else if (flowName == "水质问题处理流程")
	        {
	            sql =
	                "select 处理结论,到场结果,到场描述 from 水质水压处理过程表 where 工单编号 = '" + caseNo + "'";
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dt != null && dt.Rows.Count > 0)
	            {
	                // Order is 处理结论, 到场描述, then 到场结果.
	                return DBTool.ToString(dt.Rows[0]["处理结论"]) == "" ?
	                    (DBTool.ToString(dt.Rows[0]["到场描述"]) == ""? DBTool.ToString(dt.Rows[0]["到场结果"]):DBTool.ToString(dt.Rows[0]["到场描述"]))
	                    : DBTool.ToString(dt.Rows[0]["处理结论"]);
	            }
	        }
	        else if (flowName ==  "水压问题处理流程")
	        {
	            sql =
	                "select 处理结论,到场结果,到场描述 from 水压处理过程表 where 工单编号 = '" + caseNo + "'";
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dt != null && dt.Rows.Count > 0)
	            {
	                return DBTool.ToString(dt.Rows[0]["处理结论"]) == "" ?
	                    (DBTool.ToString(dt.Rows[0]["到场描述"]) == "" ? DBTool.ToString(dt.Rows[0]["到场结果"]) : DBTool.ToString(dt.Rows[0]["到场描述"]))
	                    : DBTool.ToString(dt.Rows[0]["处理结论"]);
	            }
	        }
	        else if (flowName ==  "原水事件处理流程")
	        {
	            sql = "select 处理描述,到场描述 from 事件处理过程表 where 工单编号 = '" + caseNo + "'";
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dt != null && dt.Rows.Count > 0)
	            {
	                // Uses 处理描述, falling back to 到场描述.
	                return DBTool.ToString(dt.Rows[0]["处理描述"]) == "" ? DBTool.ToString(dt.Rows[0]["到场描述"]) : DBTool.ToString(dt.Rows[0]["处理描述"]);
	            }
	        }
	        else if (flowName ==  "违章用户处理流程")
	        {
	            sql = "select 处理结果,到场描述 from 违章用水处理过程表 where 工单编号 = '" + caseNo + "'";
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dt != null && dt.Rows.Count > 0)
	            {
	                return DBTool.ToString(dt.Rows[0]["处理结果"]) == "" ? DBTool.ToString(dt.Rows[0]["到场描述"]) : DBTool.ToString(dt.Rows[0]["处理结果"]);
	            }
            }
	        else if (flowName ==  "第三方施工巡视流程")
	        {
	            sql = "select 施工详情,巡线计划描述 from 第三方施工工单表 where 工单编号 = '" + caseNo + "'";
	            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
	            if (dt != null && dt.Rows.Count > 0)
	            {
	                // Uses 巡线计划描述, falling back to 施工详情.
	                return DBTool.ToString(dt.Rows[0]["巡线计划描述"]) == "" ? DBTool.ToString(dt.Rows[0]["施工详情"]) : DBTool.ToString(dt.Rows[0]["巡线计划描述"]);
	            }
	        }
	        return "";
	    }

	    /// <summary>
	    /// Maps a repair flow to the node whose table records the field staff, for use by
	    /// getScenePer. Flows not listed, including 违章用户处理流程 and 第三方施工巡视流程, return "".
	    /// </summary>
	    public string getNodeName(string flowName)
	    {
	        string nodeName="";
	        switch (flowName)
	        {
	            case "一般设备维修流程":
	                nodeName = "现场维修";
	                break;
	            case "原水管道维修流程":
	                nodeName = "维修处理";
                    break;
	            case "阀门维修流程":
	                nodeName = "现场维修";
	                break;
	            case "供水管道维修流程":
	                nodeName = "维修处理";
	                break;
	            case "爆管处理流程":
	                nodeName = "维修";
                    break;
	            case "水质问题处理流程":
	                nodeName = "事件处理";
                    break;
	            case "水压问题处理流程":
	                nodeName = "事件处理";
                    break;
	            case "原水事件处理流程":
	                nodeName = "事故处理";
                    break;
            }
	        return nodeName;
	    }

	    /// <summary>
	    /// Returns the field staff recorded for a case. It finds the table configured for the flow
	    /// and node, then reads 维修人员 from the two pipe repair tables and 处理人员 from any other table.
	    /// It returns "" when either name is blank, no table is configured, or the value is empty.
	    /// </summary>
	    public string getScenePer(string flowName,string nodeName,string caseNo)
	    {
	        if (string.IsNullOrWhiteSpace(flowName) || string.IsNullOrWhiteSpace(nodeName))
	        {
	            return "";
	        }
	        string tableName = "";
	        //获取表名
	        string sql = string.Format(@"select 表名 from 工单流程节点配置表 where 流程名称 = '{0}' and 节点名称 = '{1}'",SqlText(flowName),SqlText(nodeName));
	        tableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
	        if (string.IsNullOrWhiteSpace(tableName))
	        {
	            return "";
	        }
            //判断类型 获取现场人员
	        string scene = "";
	        // Only the two pipe repair process tables use 维修人员. Any other table must have a 处理人员
	        // column, or the query fails.
	        switch (tableName)
	        {
	            case "原水管道维修过程表":
	                scene = "维修人员";
	                break;
	            case "供水管道维修过程表":
	                scene = "维修人员";
	                break;
	            default:
	                scene = "处理人员";
	                break;
	        }
	        sql = string.Format(@"select {2}  from {0} where 工单编号 = '{1}'",tableName,SqlText(caseNo),scene);
	        string per = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
	        if (string.IsNullOrWhiteSpace(per))
	        {
	            return "";
	        }
	        return per;

	    }

	    /// <summary>
	    /// Before an edit to 户表报装用户水表表, refuses any change to an already assigned 档案编号. The row is
	    /// found by the key column and value; if it has a non-blank 档案编号, the submitted value must
	    /// equal it. A blank stored number, or an edit without that field, passes, and other tables
	    /// always pass.
	    /// </summary>
	    public override bool BeforeTableEdit(string tableName, string key, string value, FlowNodeMeta nodeMeta, string operUid,
	        out string statusCode, out string errMsg)
	    {
	        statusCode = "";
	        errMsg = "";
	        if (tableName == "户表报装用户水表表")
	        {
	            // key is a column name, so it goes through SqlName, and the value goes through
	            // SqlText. When several rows match, the first row's number is used.
	            string sql = string.Format(@"select 档案编号 from 户表报装用户水表表 where {0} = '{1}'", SqlName(key), SqlText(value));
	            string bL = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                if (!string.IsNullOrWhiteSpace(bL))
	            {
	                foreach (var nodeMetaValue in nodeMeta.Values)
	                {
	                    if (nodeMetaValue.FieldName == "档案编号" && nodeMetaValue.FieldValue != bL)
	                    {
	                        errMsg = "档案编号不一致，无法编辑";
	                        return false;
	                    }
	                }
	            }

	        }
	        return true;
	    }

	    /// <summary>
	    /// After an edit, copies drawing data into related tables for four tables. It always
	    /// returns true, and the update counts are not checked.
	    /// </summary>
	    public override bool AfterTableEdit(string tableName, string key, string value, FlowNodeMeta nodeMeta, string operUid,
	        out string statusCode,
	        out string errMsg)
	    {
	        statusCode = "";
	        errMsg = "";
	        string sql = "";
	        int count = 0;
	        if (tableName == "户表报装验收表")
	        {
	            //更新gis系统的实体成果数据
	            sql = string.Format(@"select 工单编号 from 户表报装验收表 where {0} = '{1}'",SqlName(key),SqlText(value));
	            // This is the edited row's case number; when it is blank, neither sync below runs.
	            string caseNo = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
	            string gisDraw = "";
	            string fileUrl = "";
	            // The last value for each field name wins. A field absent from the edit stays ""
	            // and is still written, which clears the stored value.
	            foreach (TableValue x in nodeMeta.Values)
	            {
	                if (x.FieldName == "竣工图编号")
	                    gisDraw = x.FieldValue;
	                if (x.FieldName == "竣工图")
	                    fileUrl = x.FieldValue;

	            }
	            if (!string.IsNullOrWhiteSpace(caseNo))
	            {
	                // The submitted 竣工图编号 and 竣工图 values are written into the 设计图编号 and 设计图
	                // columns of the GIS row whose 工程编号 is this case.
	                sql = string.Format(@"update GIS更新工单表 set 设计图编号 = '{0}',设计图 = '{1}' where 工程编号 = '{2}'", SqlText(gisDraw), SqlText(fileUrl), SqlText(caseNo));
	                count = DatabaseHelper.Instance.ExecuteNonQuery(sql);
	            }
	            //同步给 户表报装申请表
	            if (!string.IsNullOrWhiteSpace(caseNo))
	            {
	                // The MERGE copies the drawing fields onto the application, inserting a row
	                // with only these fields when none exists.
	                sql = string.Format(@"merge into 户表报装申请 s 
                                            using (select '{0}' 工单编号,'{1}' 竣工图编号,'{2}' 竣工图) t
                                            on s.工单编号=t.工单编号
                                            when matched then 
                                                update set s.竣工图编号=t.竣工图编号,s.竣工图=t.竣工图
                                            when not matched then
                                                insert (工单编号,竣工图编号,竣工图) values (t.工单编号,t.竣工图编号,t.竣工图);", SqlText(caseNo), SqlText(gisDraw), SqlText(fileUrl));
	                count = DatabaseHelper.Instance.ExecuteNonQuery(sql);
	            }
	        }
	        else if (tableName=="户表报装资料录入")
	        {
	            string projectName = "";
	            foreach (var nodeMetaValue in nodeMeta.Values)
	            {
	                if (nodeMetaValue.FieldName == "工程名称")
	                    projectName = nodeMetaValue.FieldValue;
	            }
	            // Uses value, the edited row's key value, as the 工单编号 of the contract row, which
	            // holds only when the key column is 工单编号. An edit without 工程名称 blanks the
	            // contract's name.
	            sql =
	                string.Format("update 户表报装合同 set 工程名称 = '{0}' where 工单编号 = '{1}'", SqlText(projectName), SqlText(value));
	            count = DatabaseHelper.Instance.ExecuteNonQuery(sql);
	        }
	        else if (tableName == "管道自建竣工验收")
	        {
	            //查询对应的工单编号
	            sql = string.Format(@"select 工单编号 from 管道自建竣工验收 where {0} = '{1}'",SqlName(key),SqlText(value));
	            string caseNo = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
	            //更新gis系统的实体成果数据
	            string gisimgCode = "";
	            string fileImg = "";
	            foreach (TableValue x in nodeMeta.Values)
	            {
	                if (x.FieldName == "竣工图编号")
	                    gisimgCode = x.FieldValue;
	                if (x.FieldName == "竣工图")
	                    fileImg = x.FieldValue;
	            }
	            if (!string.IsNullOrWhiteSpace(caseNo))
	            {
	                // Unlike the 验收表 branch, the GIS row is first found by 工程编号 and then updated
	                // by its own 工单编号, and only when such a row exists.
	                sql = string.Format(@"select 工单编号 from GIS更新工单表 where 工程编号='{0}'", SqlText(caseNo));
	                string gisId = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
	                if (!string.IsNullOrWhiteSpace(gisId))
	                {
	                    sql = string.Format(@"update GIS更新工单表 set 竣工图编号='{0}',竣工图='{1}' where 工单编号='{2}'", SqlText(gisimgCode), SqlText(fileImg), SqlText(gisId));
	                    count = DatabaseHelper.Instance.ExecuteNonQuery(sql);
	                }
                }
	            //同步给 管道自建立项事件表
	            if (!string.IsNullOrWhiteSpace(caseNo))
	            {
	                sql = string.Format(@"merge into 管道自建立项事件 s 
                                            using (select '{0}' 工单编号,'{1}' 竣工图编号,'{2}' 竣工图) t
                                            on s.工单编号=t.工单编号
                                            when matched then 
                                                update set s.竣工图编号=t.竣工图编号,s.竣工图=t.竣工图
                                            when not matched then
                                                insert (工单编号,竣工图编号,竣工图) values (t.工单编号,t.竣工图编号,t.竣工图);", SqlText(caseNo), SqlText(gisimgCode), SqlText(fileImg));
	                count = DatabaseHelper.Instance.ExecuteNonQuery(sql);
	            }
	        }
	        else if (tableName=="管道招标竣工验收")
	        {
	            //查询对应的工单编号
	            sql = string.Format(@"select 工单编号 from 管道招标竣工验收 where {0} = '{1}'",SqlName(key),SqlText(value));
	            // Follows the same steps as the self-build branch, but writes to 管道招标立项事件.
	            string caseNo = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
	            //更新gis系统的实体成果数据
	            string gisimgCode = "";
	            string fileImg = "";
	            foreach (TableValue x in nodeMeta.Values)
	            {
	                if (x.FieldName == "竣工图编号")
	                    gisimgCode = x.FieldValue;
	                if (x.FieldName == "竣工图")
	                    fileImg = x.FieldValue;
	            }
	            if (!string.IsNullOrWhiteSpace(caseNo))
	            {
	                sql = string.Format(@"select 工单编号 from GIS更新工单表 where 工程编号='{0}'", SqlText(caseNo));
	                string gisId = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
	                if (!string.IsNullOrWhiteSpace(gisId))
	                {
	                    sql = string.Format(@"update GIS更新工单表 set 竣工图编号='{0}',竣工图='{1}' where 工单编号='{2}'", SqlText(gisimgCode), SqlText(fileImg), SqlText(gisId));
	                    count = DatabaseHelper.Instance.ExecuteNonQuery(sql);
	                }
	            }
	            //同步给 管道招标立项事件
	            if (!string.IsNullOrWhiteSpace(caseNo))
	            {
	                sql = string.Format(@"merge into 管道招标立项事件 s 
                                            using (select '{0}' 工单编号,'{1}' 竣工图编号,'{2}' 竣工图) t
                                            on s.工单编号=t.工单编号
                                            when matched then 
                                                update set s.竣工图编号=t.竣工图编号,s.竣工图=t.竣工图
                                            when not matched then
                                                insert (工单编号,竣工图编号,竣工图) values (t.工单编号,t.竣工图编号,t.竣工图);", SqlText(caseNo), SqlText(gisimgCode), SqlText(fileImg));
	                count = DatabaseHelper.Instance.ExecuteNonQuery(sql);
	            }
	        }
	        return true;
	    }

	    /// <summary>
	    /// After an insert, gives the two acceptance tables the same GIS and project-event sync as
	    /// AfterTableEdit, finding the case through the new row's ID. It always returns true with
	    /// statusCode 0000.
	    /// </summary>
	    public override bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta,
	        string eventTableName, string eventCode,
	        string operUid, out string statusCode, out string errMsg)
	    {
	        statusCode = "0000";
	        errMsg = "";
	        string sql = "";
	        int count = 0;
	        if (tableName == "管道自建竣工验收")
	        {
	            //查询对应的工单编号
	            string strSql = string.Format(@"select 工单编号 from 管道自建竣工验收 where ID = '{0}'", SqlText(id));
	            string caseNo = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql));
	            //更新gis系统的实体成果数据
	            string gisimgCode = "";
	            string fileImg = "";
	            foreach (var nodeMetaValue in nodeMeta.Values)
	            {
	                if (nodeMetaValue.FieldName == "竣工图编号")
	                    gisimgCode = nodeMetaValue.FieldValue;
	                if (nodeMetaValue.FieldName == "竣工图")
	                    fileImg = nodeMetaValue.FieldValue;

	            }
	            if (!string.IsNullOrWhiteSpace(caseNo))
	            {
	                strSql = string.Format(@"select 工单编号 from GIS更新工单表 where 工程编号='{0}'", SqlText(caseNo));
	                // Here sql holds the GIS case number found by 工程编号, not a query.
	                sql = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql));
	                if (!string.IsNullOrWhiteSpace(sql))
	                {
	                    strSql = string.Format(@"update GIS更新工单表 set 竣工图编号='{0}',竣工图='{1}' where 工单编号='{2}'", SqlText(gisimgCode), SqlText(fileImg), SqlText(sql));
	                    count = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
	                }
	            }
	            //同步给 管道自建立项事件
	            if (!string.IsNullOrWhiteSpace(caseNo))
	            {
	                strSql = string.Format(@"merge into 管道自建立项事件 s 
                                            using (select '{0}' 工单编号,'{1}' 竣工图编号,'{2}' 竣工图) t
                                            on s.工单编号=t.工单编号
                                            when matched then 
                                                update set s.竣工图编号=t.竣工图编号,s.竣工图=t.竣工图
                                            when not matched then
                                                insert (工单编号,竣工图编号,竣工图) values (t.工单编号,t.竣工图编号,t.竣工图);", SqlText(caseNo), SqlText(gisimgCode), SqlText(fileImg));
	                count = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
	            }
	        }
	        else if (tableName == "管道招标竣工验收")
	        {
	            //查询对应的工单编号
	            string strSql = string.Format(@"select 工单编号 from 管道招标竣工验收 where ID = '{0}'", SqlText(id));
	            string caseNo = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql));
	            //更新gis系统的实体成果数据
	            string gisimgCode = "";
	            string fileImg = "";
	            foreach (var nodeMetaValue in nodeMeta.Values)
	            {
	                if (nodeMetaValue.FieldName == "竣工图编号")
	                    gisimgCode = nodeMetaValue.FieldValue;
	                if (nodeMetaValue.FieldName == "竣工图")
	                    fileImg = nodeMetaValue.FieldValue;

	            }
	            if (!string.IsNullOrWhiteSpace(caseNo))
	            {
	                strSql = string.Format(@"select 工单编号 from GIS更新工单表 where 工程编号='{0}'", SqlText(caseNo));
	                sql = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql));
	                if (!string.IsNullOrWhiteSpace(sql))
	                {
	                    strSql = string.Format(@"update GIS更新工单表 set 竣工图编号='{0}',竣工图='{1}' where 工单编号='{2}'", SqlText(gisimgCode), SqlText(fileImg), SqlText(sql));
	                    count = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
	                }
	            }
	            //同步给 管道招标立项事件
	            if (!string.IsNullOrWhiteSpace(caseNo))
	            {
	                strSql = string.Format(@"merge into 管道招标立项事件 s 
                                            using (select '{0}' 工单编号,'{1}' 竣工图编号,'{2}' 竣工图) t
                                            on s.工单编号=t.工单编号
                                            when matched then 
                                                update set s.竣工图编号=t.竣工图编号,s.竣工图=t.竣工图
                                            when not matched then
                                                insert (工单编号,竣工图编号,竣工图) values (t.工单编号,t.竣工图编号,t.竣工图);", SqlText(caseNo), SqlText(gisimgCode), SqlText(fileImg));
	                count = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
	            }
	        }
	        return true;
	    }
	    
        /// <summary>
        /// For 户表报装流程 cases where WorkFlowManageOper.IsFromWx holds, sends 审核失败 through
        /// SyncState2WX. It then returns whatever the base implementation returns, so the decision
        /// to block stays with the base class.
        /// </summary>
        public override bool BeforeWFCaseDeposit(CaseInfo caseInfo, out string errMsg)
        {
            errMsg = "";
            if (caseInfo.FlowName == "户表报装流程")
            {
                if (WorkFlowManageOper.IsFromWx(caseInfo.EventCode))
                {
                    WorkFlowManageOper.SyncState2WX(caseInfo.CaseNo,"审核失败");
                }
            }
            return base.BeforeWFCaseDeposit(caseInfo, out errMsg);
        }

        /// <summary>
        /// Posts a SendModal as UTF-8 JSON to the URL in dictionary entry 工改系统URL, or to a built-in
        /// default when the entry is missing. It returns "" when the reply's custom.code is 1 and
        /// an error text otherwise. Any exception, including network errors and replies that do not
        /// deserialize, becomes the returned message, so callers only need to test for "".
        /// </summary>
        public string SendRequestToGG(SendModal sendModal)
	    {
	        var dataDict = WorkFlowSupport.getNodeFromDataDic("工改系统URL","工改系统对接");
	        string url = dataDict == null ? "http://203.0.113.10/gg-web/rest/ggRestful/getResultInfo" : dataDict.NODEVALUE;
	        string errMsg = "";
	        try
	        {
	            // The full payload is logged before sending, so a failed push can be traced from
	            // the log.
	            Logger.Append(DateTime.Now, "SendRequestToGG", "GIsToGG", 0, "url地址", url +"----"+ JsonConvert.SerializeObject(sendModal),
	                "");
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
	            request.Method = "POST";
	            request.ContentType = "application/json";
	            string postDataStr = JsonConvert.SerializeObject(sendModal);
	            byte[] bs = Encoding.UTF8.GetBytes(postDataStr);
	            // The body must be written and the stream closed before GetResponse sends the
	            // request.
	            var reqStream = request.GetRequestStream();
	            reqStream.Write(bs, 0, bs.Length);
	            reqStream.Close();
	            WebResponse response = request.GetResponse();
	            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
	            string result = sr.ReadToEnd();
	            sr.Close();
	            // An empty body or a reply without custom makes the access below throw, and the
	            // catch turns that into the returned message.
	            ResModal resModal = JsonConvert.DeserializeObject(result, typeof(ResModal)) as ResModal;
	            if (resModal.custom.code == 1)
	            {
	                Logger.Append(DateTime.Now, "SendRequestToGG", "GIsToGG", 0, "CIS系统同步附件给工改系统",
	                    "办件编号"+sendModal.@params.flowsn, "");
	            }
	            else
	            {
	                Logger.Append(DateTime.Now, "SendRequestToGG", "GIsToGG", 0, "CIS系统同步附件给工改系统",
	                    "工改系统报错，errMsg:" + JsonConvert.SerializeObject(resModal) +"---"+ JsonConvert.SerializeObject(sendModal), "");

                    // The remote custom.text is passed up so the handover's errMsg shows the other
                    // system's reason.
                    errMsg = "调用工改系统接口失败，errMsg：" + resModal.custom.text;
	            }
	        }
	        catch (Exception e)
	        {
	            Logger.Append(DateTime.Now, "SendRequestToGG", "GIsToGG", 0, "CIS系统同步附件给工改系统", "抛出异常，err:" + e.Message,
	                "");
                errMsg = "发送接口的程序里面发生异常，err："+e.Message;
	        }
	        return errMsg;
	    }

	    /// <summary>
	    /// Doubles single quotes for use inside a '...' SQL literal and turns null into "". For
	    /// example, "O'Neil" becomes "O''Neil".
	    /// </summary>
	    private static string SqlText(string value)
	    {
	        return value == null ? "" : value.Replace("'", "''");
	    }

	    /// <summary>
	    /// Brackets a possibly schema-qualified identifier. Each dot-separated part is trimmed,
	    /// stripped of leading '[' and trailing ']', has inner ']' doubled, and is wrapped in
	    /// brackets. For example, "dbo.[T]" becomes "[dbo].[T]" and "a]b" becomes "[a]]b]", while
	    /// null or "" gives "[]".
	    /// </summary>
	    private static string SqlName(string name)
	    {
	        string[] parts = (name ?? "").Split('.');
	        for (int i = 0; i < parts.Length; i++)
	        {
	            parts[i] = "[" + parts[i].Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]";
	        }
	        return string.Join(".", parts);
	    }
    }   
}
