/*
 * Extends the workflow base class so that the meter-installation flows (户表报装 and 户表简易流程), partial
 * acceptance (户表局部验收) and their tables react to case creation, handover, finish, table edits,
 * inserts and deletes, and to the building of the handover tree. Creating a case assigns an
 * 8-character apply number (申请号). An accept number (受理号) is derived from the case number and the
 * 建议性质 code and written to both the case table and the event table. Later hooks copy these
 * numbers, fees and GIS case numbers into related tables, and block a step with a message when a
 * check fails. When the data-dictionary value 开通接口 is "1", they also call the SH3H client at fixed
 * nodes.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using GISInterface_LORROVEX;
using RalveNia.DAL.SoldeNex.SH3HWebServiceInterface;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using TelnoDex;

namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// Each public override runs as a hook of CaseManagerInjection. The hooks share no instance
    /// state: everything is read from and written to the database by SQL text, and values such as
    /// 申请号 and 受理号 are produced by one hook and looked up again by later ones.
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {

        /// <summary>
        /// 事件上报后，工单流程表会生成对应的申请号
        /// </summary>
        public string GetApplyNo(FlowInfoPostParam param, string table, out string errMsg)
        {
            // Builds an apply number for the reported event and writes it to the event row and
            // then to the case row in `table`. It returns the number, or null with errMsg set when
            // either update touches no row or reports an error. Callers treat any non-empty errMsg
            // as failure.
            errMsg = "";
            string sql = "";
            string applyNo = "";

            #region  为保证申请号(业主用户基本信息表表的申请号)唯一，设置为每月一次，从 年+月+流水号 开始生成
            //每个月切换下一个月的时候，新生成的申请号的流水号重新从 0001 开始计算.
            DateTime newNow = DateTime.Now;
            // The first day of the next month is used as an exclusive upper bound, so the count
            // covers exactly the current calendar month.
            DateTime newNow1 = newNow.AddMonths(1);
            // 本月已有8位申请号的事件数(种子)
            sql = $@" select count(*)No from 户表报装事件表 
                                       where 1=1  and len(申请号)=8 and 上报时间 >='{newNow.ToString("yyyy-MM-01")}' and 上报时间 <'{newNow1.ToString("yyyy-MM-01")}'";

            // Only rows whose 申请号 is 8 characters long and that were reported this month are
            // counted. That count is the serial seed, so the serial restarts when a new month
            // begins.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            int seedNum = DBTool.ToInt(dt.Rows[0][0]);
            // Keeps the serial inside four digits. For example, 10000 existing rows give a seed of
            // 0 and the serial goes back to 0001, and 42 rows give 0043.
            seedNum = seedNum % 10000;// 每月申请号种子 % 10000，达到每月清零效果
            // 0001 ~ 9999
            var newNum4Bit = string.Format("{0:0000}", seedNum + 1);
            // The last two digits of the four-digit year, so the full number is 2 year digits + 2
            // month digits + 4 serial digits = 8 characters. This matches the length filter in the
            // count query.
            string year = DateTime.Now.Year.ToString().Substring(2, 2);
            string month = string.Format("{0:00}", DateTime.Now.Month);
            // With 42 matching rows this month, the result is the two-digit year, then the
            // two-digit month (zero-padded by {0:00}), then 0043.
            applyNo = year + month + newNum4Bit;  // 每月初始化,从 0001 开始计算种子


            #endregion
            // The event row is updated first. If this update fails, the case row is never touched
            // and null is returned.
            sql = $"update 户表报装事件表 set 申请号 =  '{applyNo}' where 1=1 and 事件编号 = '{EscapeLiteral(param.caseInfo.EventCode)}'";
            int result = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            // Any row count below 1 counts as failure, as does a non-empty errMsg, so an event
            // code that matches no row fails here.
            if (result < 1 || errMsg != "")
            {
                errMsg = "生成申请号失败";
                Logger.Append(DateTime.Now, "上报信息", "AfterCreate", 1, "申请号生成失败", "事件编号：" + param.caseInfo.EventCode + "错误信息：" + errMsg, DBTool.GetClientIP());
                return null;
            }

            // `table` is the case table chosen by the caller from the flow name and goes into the
            // SQL as given. The case row is matched on 工单编号.
            sql = string.Format("update {0} set 申请号 =  '{1}' where 1=1 and 工单编号 = '{2}'", table, applyNo, EscapeLiteral(param.caseInfo.CaseNo));
            result = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            if (result < 1 || errMsg != "")
            {
                errMsg = "同步申请号失败";
                Logger.Append(DateTime.Now, "同步申请号", "AfterCreate", 1, "申请号同步失败", "事件编号：" + param.caseInfo.EventCode + "错误信息：" + errMsg, DBTool.GetClientIP());
                return null;
            }
            // This is reached only after both rows were updated with the same apply number.
            return applyNo;
        }

        public bool GetAcceptNo(string flowName, string nodeName, string caseNo, out string errMsg)
        {
            // Derives the accept number for a case and stores it in both the case table and
            // 户表报装事件表. It returns false with a message when the flow name is blank, when the case
            // has no 建议性质, when that value has no code, or when either update changes no row.
            errMsg = "";
            string acceptNo = "";
            string caseTable = "";//工单表名
            string eventTable = "户表报装事件表";
            if (string.IsNullOrWhiteSpace(flowName))
            {
                errMsg = "flowName不能为空!";
                return false;
            }
            // Only these two flow names select a case table; the accept-number logic below is
            // shared by both flows.
            if (flowName.Equals("户表报装"))
            {
                caseTable = "户表报装工单表";
            }
            if (flowName.Equals("户表简易流程"))
            {
                caseTable = "户表简易流程工单表";
            }
            // The row must have a non-empty 建议性质, because its code becomes the first part of the
            // accept number.
            string sql = string.Format("select 建议性质 from {0} where 1=1 and (建议性质 is not null and 建议性质!='') and 工单编号 = '{1}'", caseTable, EscapeLiteral(caseNo));
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // No matching row and a query error are reported with the same message.
            if (dt.Rows.Count < 1 || !string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "未查询到工程记录!";
                return false;
            }
            // The case number is split on '-'. The last segment, or the one before a trailing JYLC,
            // is the event code and the second segment holds the year digits, so a case number
            // needs at least two segments.
            string[] eventArray = caseNo.Split('-');
            // For example, "X-2024-0517" gives "0517" as the event code, and so does
            // "X-2024-0517-JYLC", because a trailing JYLC segment shifts the pick one place to the
            // left when there are more than two segments.
            string eventCode = eventArray[eventArray.Length - (eventArray.Length > 2 && eventArray[eventArray.Length - 1].Equals("JYLC") ? 2 : 1)];
            string jy = dt.Rows[0]["建议性质"].ToString();

            // The dictionary "户表工程性质" turns the 建议性质 wording into a code. That code is the prefix
            // of the accept number, so a blank code stops the method before anything is written.
            string number = ChangeTools.GetWordToCode("户表工程性质", jy);
            if (string.IsNullOrWhiteSpace(number))
            {
                errMsg = "建议性质不能为空!";
                return false;
            }
            // Takes characters 2 and 3 of the second segment, so "2024" gives "24". That segment
            // must be at least four characters long.
            string year = eventArray[1].Substring(2, 2);
            // Drops the first two characters of the event code, so "0517" gives "17".
            string num = eventCode.Substring(2);
            // With code "07", year "24" and num "17", the candidate is "072417". CreateNewAcceptNo
            // may lower the year part if another case already holds that value.
            acceptNo = CreateNewAcceptNo(number, year, num, caseTable, eventTable, caseNo);
            string caseSql = $@"update {caseTable} set 受理号='{EscapeLiteral(acceptNo)}' where 工单编号='{EscapeLiteral(caseNo)}'";
            string eventSql = $@"update {eventTable} set 受理号='{EscapeLiteral(acceptNo)}' where 工单编号='{EscapeLiteral(caseNo)}'";
            // Both tables are matched on 工单编号, so the event table must already carry this case
            // number for the second update to count.
            int caseCount = DataBaseHelper.ExecuteNonQuery(caseSql);
            int eventCount = DataBaseHelper.ExecuteNonQuery(eventSql);
            // Success needs at least one updated row in each table. A failure in one table does
            // not undo the other update.
            bool result = caseCount > 0 && eventCount > 0;
            if (!result)
            {
                // On failure errMsg carries both SQL statements instead of a readable message, and
                // callers log it as it is.
                errMsg = caseSql + ";" + eventSql;
            }
            return result;
        }

        /// <summary>
        /// Joins typeNo, year and num, then keeps lowering the year until neither the case table
        /// nor the event table has that accept number on a different case. A case keeps its own
        /// number, because its own rows are left out by the 工单编号&lt;&gt; filter.
        /// </summary>
        private string CreateNewAcceptNo(string typeNo, string year, string num, string caseTable, string eventTable, string caseNo)
        {
            string acceptNo = typeNo + year + num;
            string caseSql = "select count(*) as acceptCount from " + caseTable + " where 受理号='" + EscapeLiteral(acceptNo) + "' and 工单编号<>'" + EscapeLiteral(caseNo) + "'";
            string eventSql = "select count(*) as acceptCount from " + eventTable + " where 受理号='" + EscapeLiteral(acceptNo) + "' and 工单编号<>'" + EscapeLiteral(caseNo) + "'";

            // Each pass queries both tables. For example, if "072417" belongs to another case,
            // "072317" is tried next, then "072217", and so on until both counts are zero.
            while (DBTool.ToInt(DataBaseHelper.ExecuteScalar(caseSql)) > 0 || DBTool.ToInt(DataBaseHelper.ExecuteScalar(eventSql)) > 0)
            {
                // The year goes through an integer and back to a string, so it is not zero-padded
                // again after the decrement.
                year = (DBTool.ToInt(year) - 1).ToString();
                acceptNo = typeNo + year + num;
                caseSql = "select count(*) as acceptCount from " + caseTable + " where 受理号='" + EscapeLiteral(acceptNo) + "' and 工单编号<>'" + EscapeLiteral(caseNo) + "'";
                eventSql = "select count(*) as acceptCount from " + eventTable + " where 受理号='" + EscapeLiteral(acceptNo) + "' and 工单编号<>'" + EscapeLiteral(caseNo) + "'";
            }

            return acceptNo;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal. Null is returned as
        /// null, and string interpolation turns that into an empty literal.
        /// </summary>
        private static string EscapeLiteral(string text)
        {
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a column name in square brackets and doubles any closing bracket inside it. A null
        /// name gives "[]".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 自动创建临时用户
        /// </summary>
        /// <param name="eventCode">主事件编号</param>
        public void CreateTempUser(string eventCode)
        {
            // Creates one 户表_用户信息整合表 row for the event's case so that the simple flow has a
            // billing user. It does nothing when the event is not found, and only the first
            // matching row is used.
            string strSql = $@"select * from [户表报装事件表] where 事件编号='{EscapeLiteral(eventCode)}'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql);

            if (dt == null || dt.Rows.Count == 0)
                return;

            var row = dt.Rows[0];
            var caseNo = DBTool.ToString(row["工单编号"]);
            var Person = DBTool.ToString(row["联系人"]);
            var Address = DBTool.ToString(row["工程地址"]);
            var Phone = DBTool.ToString(row["联系电话"]);
            string 所属机构ID = DBTool.ToString(row["分中心"]);
            string 站点ID = DBTool.ToString(row["站点"]);
            string 工程名称 = DBTool.ToString(row["工程名称"]);
            // Missing contact or address values fall back to the project name, and then to fixed
            // placeholder text, so the insert never writes blank 客户名称 or 客户地址 values.
            if (string.IsNullOrWhiteSpace(Person))
            {
                Person = 工程名称;
            }
            if (string.IsNullOrWhiteSpace(Address))
            {
                Address = 工程名称;
            }
            if (string.IsNullOrWhiteSpace(Person)) Person = "临时用户";
            if (string.IsNullOrWhiteSpace(Address)) Address = "未填写";

            // 开账分类 is fixed to '开账'. 分中心 and 站点 are copied from the event row.
            string insertSql = $@"insert into 户表_用户信息整合表
                                 (工单编号,开账分类
                                 ,[客户名称]
                                ,[客户地址]
                                ,[手机号码]
                                ,[分中心]
                                ,[站点]) values
                                 ('{EscapeLiteral(caseNo)}','开账','{EscapeLiteral(Person)}','{EscapeLiteral(Address)}','{EscapeLiteral(Phone)}','{EscapeLiteral(所属机构ID)}','{EscapeLiteral(站点ID)}')";
            // The insert result is not checked, so a failed insert leaves no message for the
            // caller.
            DataBaseHelper.ExecuteNonQuery(insertSql);
        }
        #region 工单节点操作注入

        /// <summary>
        /// Runs after a case is created. Non-meter flows return at once. Both meter flows get an
        /// apply number if the event has none. The simple flow also gets an accept number and, when
        /// 开通接口 is "1", a temporary user, a design-confirmation call and possibly an automatic
        /// payment record. All errors are logged, never thrown.
        /// </summary>
        public override void AfterCreate(FlowInfoPostParam param)
        {
            string errMsg = "";
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;
            string caseNo = param.caseInfo.CaseNo;
            string table = "";

            // Only these two flows continue. Every other flow returns before anything is logged or
            // written.
            if (!flowName.Equals("户表报装") && !flowName.Equals("户表简易流程"))
            {
                return;
            }
            if (flowName.Equals("户表报装"))
            {
                table = "户表报装工单表";
            }
            if (flowName.Equals("户表简易流程"))
            {
                table = "户表简易流程工单表";
            }

            Logger.Append(DateTime.Now, "事件上报完成后", "AfterCreate", 1, "调用接口", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            try
            {
                if (flowName.Equals("户表报装") || flowName.Equals("户表简易流程"))
                {

                    // Rows flagged as deleted are ignored, and an existing apply number on the
                    // event row is kept, so running creation again does not renumber the event.
                    string jhCheckSql = string.Format(@"select 申请号 from 户表报装事件表 where 事件编号='{0}'  and (是否删除<>1 or 是否删除 is null)", EscapeLiteral(param.caseInfo.EventCode));
                    string jhCheck = DataBaseHelper.ExecuteScalar(jhCheckSql, out errMsg).ToString();
                    if (string.IsNullOrWhiteSpace(jhCheck))
                    {
                        // GetApplyNo writes to the event table and then to the case table chosen
                        // above. Its return value is not used; only errMsg decides whether to
                        // stop.
                        GetApplyNo(param, table, out errMsg);//生成申请号
                        if (errMsg != "")
                        {
                            errMsg = "生成申请号失败";
                            Logger.Append(DateTime.Now, "生成申请号", "AfterCreate", 1, "生成申请号失败", "事件编号：" + param.caseInfo.EventCode + "错误信息：" + errMsg, DBTool.GetClientIP());
                            return;
                        }
                    }
                    // The full flow gets its accept number later, in AfterHandover at 现场勘察. The
                    // simple flow gets it here at creation.
                    if (flowName.Equals("户表简易流程"))
                    {
                        GetAcceptNo(flowName, nodeName, caseNo, out errMsg);//生成受理号
                        if (errMsg != "")
                        {
                            Logger.Append(DateTime.Now, "生成受理号", "AfterCreate", 1, "生成受理号失败", "事件编号：" + param.caseInfo.EventCode + "错误信息：" + errMsg, DBTool.GetClientIP());
                            return;
                        }
                    }
                    Logger.Append(DateTime.Now, "生成受理号", "AfterCreate", 1, "生成受理号成功", "户表包装和户表简易流程，事件编号：" + param.caseInfo.EventCode, DBTool.GetClientIP());
                }

                // Every SH3H-related step below depends on the dictionary value being exactly the
                // string "1".
                string enable3HInterface = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("开通接口");
                if ("1" == enable3HInterface)
                {
                    if (flowName.Equals("户表简易流程"))
                    {
                        // The temporary user is inserted before the design-confirmation call. The
                        // error text from that call is overwritten by the next query and never
                        // checked.
                        CreateTempUser(param.caseInfo.EventCode);
                        //勘察设计接口
                        SH3HBZInterfaceClient client = new SH3HBZInterfaceClient();
                        ConfirmDesignOper confirmDesignOper = new ConfirmDesignOper();
                        confirmDesignOper.ConfirmDesignInterface(client, param, out errMsg);

                        string jy = "";
                        string isDkj = "";
                        var applyNoCheckSql = string.Format(@"select 申请号 from 户表报装事件表 where 工单编号='{0}'  and (是否删除<>1 or 是否删除 is null)", EscapeLiteral(caseNo));
                        string eventCaseApplyNo = DataBaseHelper.ExecuteScalar(applyNoCheckSql, out errMsg).ToString();
                        // Scans the submitted form fields. A later field with the same name
                        // overwrites an earlier one.
                        for (int i = 0; i < param.flowNodeMeta.Values.Count; i++)
                        {
                            if (param.flowNodeMeta.Values[i].FieldName == "建议性质")
                            {
                                jy = param.flowNodeMeta.Values[i].FieldValue;
                            }
                            if (param.flowNodeMeta.Values[i].FieldName == "是否大口径")
                            {
                                isDkj = param.flowNodeMeta.Values[i].FieldValue;
                            }
                        }
                        #region 户表简易流程，拆装流程和验表流程，新建账户后需要自动新建付费编号
                        // Only these two 建议性质 values create an automatic payment record with the
                        // current date as the deadline and status 未付费.
                        if (jy == "拆装费(15)" || jy == "验表(14)")
                        {
                            string paySql = "0000";
                            PaymentDetail detail = new PaymentDetail();
                            CaseManageOper caseOper = new CaseManageOper();
                            float ysgczf = 0;
                            //预算金额和批减款现在都是0，直接写死赋值
                            detail.付费截止日期 = DateTime.Now.ToString("yyyy-MM-dd");
                            detail.付费状态 = "未付费";
                            detail.工单编号 = caseNo;
                            detail.项目工程款 = ysgczf;
                            // Only 项目工程款 is set here (to 0). The total is the sum of the three fee
                            // fields as the new PaymentDetail holds them.
                            detail.总计 = detail.勘查设计费 + detail.管道建设工程款 + detail.项目工程款;
                            detail.操作人 = "系统自动";
                            // Any error text from AddPayRecordInfo ends the method after logging;
                            // paySql is not read afterwards.
                            caseOper.AddPayRecordInfo(detail, nodeName, flowName, out errMsg, out paySql);
                            if (errMsg != "")
                            {
                                errMsg = "自动添加付费记录失败：" + errMsg;
                                Logger.Append(DateTime.Now, "生成受理号", "AfterCreate", 1, "生成受理号失败", "事件编号：" + param.caseInfo.EventCode + "错误信息：" + errMsg, DBTool.GetClientIP());
                                return;
                            }
                            Logger.Append(DateTime.Now, "生成受理号", "AfterCreate", 1, "生成受理号成功", "户表简易流程自动添加付费信息，事件编号：" + param.caseInfo.EventCode, DBTool.GetClientIP());
                        }
                        #endregion
                    }
                }
            }
            catch (Exception er)
            {
                Logger.Append(DateTime.Now, "上报信息", "AfterCreate", 1, "AfterCreate", "事件编号：eventCode错误信息：" + er.Message, DBTool.GetClientIP());
            }
        }

        /// <summary>
        /// Runs before a handover and can block it by returning false with errMsg. A Direction of 0
        /// passes at once. At 户表报装/勘察资料 it syncs the contract reduction and returns right away. At
        /// 施工 it checks partial acceptance and meter hookup. Otherwise, with the interface on, a
        /// handover to 通知缴费 needs a successful design confirmation, and the base class has the last
        /// word.
        /// </summary>
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;
            string caseNo = param.caseInfo.CaseNo;
            // 前进才执行GIS接口调用
            if (param.caseInfo.Direction == 0)
            {
                return true;
            }

            Logger.Append(DateTime.Now, "流程移交前", "BeforeHandover", 1, "调用接口", JsonConvert.SerializeObject(param), DBTool.GetClientIP());

            //批减合同款同步
            if (flowName.Equals("户表报装") && nodeName.Equals("勘察资料"))
            {
                // Adds up 批减 over the case's non-deleted user rows.
                string sql1 = @"select sum(批减) from 户表_用户信息整合表 where 1=1  and (是否删除<>1 or 是否删除 is null) and 工单编号 = '" + EscapeLiteral(caseNo) + "'";

                double pj = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(sql1, out errMsg));
                if (errMsg != "") { return false; }
                // The result is written to 合同款批减 on the case row. This branch returns before the
                // interface section and the base hook, so neither runs at this node.
                sql1 = String.Format(@"update 户表报装工单表 set 合同款批减 = '{0}' where 工单编号 = '{1}'", pj, EscapeLiteral(caseNo));
                int result = DataBaseHelper.ExecuteNonQuery(sql1, out errMsg);
                if (result <= 0 || errMsg != "")
                {
                    errMsg = "同步工单表合同款批减失败：" + errMsg;
                    return false;
                }
                return true;
            }
            else if (flowName.Equals("户表报装") && nodeName.Equals("施工"))
            {
                // Any partial-acceptance child case still in 处理中 state blocks the handover.
                string sql = $@"select COUNT(*)数量 from 户表局部验收事件工单表 where 主工单编号='{EscapeLiteral(caseNo)}' and 事件状态='处理中'";
                bool check = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql)) == 0;
                errMsg = check ? "" : "局部验收子流程还未完成，无法进行移交！";
                if (errMsg != "") { return check; }
                string isGuaSql = @"select ID from 户表_用户信息整合表 
                                where 是否挂接='否' and (是否删除=0 or 是否删除 is null)
                                and 表务类型<>'附属'
                                and 工单编号='" + EscapeLiteral(caseNo) + "'";
                // Any non-deleted, non-附属 user row with 是否挂接 = '否' counts as an unhooked meter.
                bool hasBiaoNo = DBTool.ToInt(DataBaseHelper.ExecuteScalar(isGuaSql)) > 0;
                var pojRow = GetPojInfoRow(flowName, caseNo);// caseInfo
                // The project's 建议性质 is tested as a substring of one fixed list of three values.
                // Unhooked meters block the handover only for these kinds of project.
                bool hasSuitPoj = "新装(06)，一户一表(07)，按实结算(05)".Contains(DBTool.ToString(pojRow["建议性质"]));
                if (hasBiaoNo && hasSuitPoj)
                {
                    errMsg = string.Format("{0}的工程的水表必须全部挂接才能移交", DBTool.ToString(pojRow["建议性质"]));
                    return false;
                }
            }
            string enable3HInterface = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("开通接口");
            if (flowName.Equals("户表报装") && "1" == enable3HInterface)
            {
                // Takes the first comma-separated recipient, then the part before the first '/'.
                // That is used as the 活动ID to find the target node's name.
                string[] tree = param.caseInfo.Undertakeman.Split(',');
                string[] nodeTree = tree[0].Split('/');
                var activeApplyNo = nodeTree[0];
                var flowNodeNameSql = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select t1.节点名称 from FLOWCTRLTBL t join FLOWNODE t1 on t.流程ID=t1.流程ID where 流程名称='{0}' and 活动ID ='{1}'", EscapeLiteral(flowName), EscapeLiteral(activeApplyNo))));
                // Only a handover whose target is 通知缴费 calls the design-confirmation interface,
                // and a failed call blocks the handover.
                if (flowNodeNameSql.Equals("通知缴费"))
                {
                    SH3HBZInterfaceClient client = new SH3HBZInterfaceClient();
                    FuncBackInfo FuncBackInfo = new FuncBackInfo();
                    FuncBackInfo.IsResult = true;

                    ConfirmDesignOper confirmDesignOper = new ConfirmDesignOper();
                    var flag = confirmDesignOper.ConfirmDesignInterface(client, param, out errMsg);
                    if (!flag)
                    {

                        Logger.Append(DateTime.Now, "流程移交前", "BeforeHandover", 1, "调用接口", "通知缴费同步失败" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());

                        return false;
                    }
                    Logger.Append(DateTime.Now, "流程移交前", "BeforeHandover", 1, "调用接口", "通知缴费同步成功" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                }
            }

            // Every path that reaches this line has passed its own checks, and the base class
            // decides the final result.
            return base.BeforeHandover(param, out errMsg);
        }

        public override void AfterHandover(FlowInfoPostParam param)
        {
            // flag is set to "1008" on failure paths below but is not returned to any caller.
            // Within this method it also carries the new GIS row ID from PostFlowNodeData.
            string flag = "0000";
            string errMsg = "";
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;
            string caseNo = param.caseInfo.CaseNo;

            // 前进才执行GIS接口调用
            if (param.caseInfo.Direction == 0)
            {
                return;
            }
            // The handler's user name is passed to the SH3H calls as the operator.
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID).UserName;
            Logger.Append(DateTime.Now, "流程移交后", "AfterHandover", 1, "调用接口", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            // The full flow gets its accept number at this node, and a failure ends the hook
            // before the GIS and interface steps.
            if (flowName.Equals("户表报装")&& nodeName.Equals("现场勘察"))
            {

                GetAcceptNo(flowName, nodeName, caseNo, out errMsg);//生成受理号
                if (errMsg != "")
                {
                    Logger.Append(DateTime.Now, "生成受理号", "AfterCreate", 1, "生成受理号失败", "事件编号：" + param.caseInfo.EventCode + "错误信息：" + errMsg, DBTool.GetClientIP());
                    return;
                }
                else
                {
                    Logger.Append(DateTime.Now, "生成受理号", "AfterCreate", 1, "流程移交后，户表包装和现场勘查，生成受理号成功GetAcceptNo", "事件编号：" + param.caseInfo.EventCode, DBTool.GetClientIP());
                }
            }
            //施工派工后自动发起gis入库
            if (flowName.Equals("户表报装") && nodeName.Equals("施工派工"))
            {
                // Joins the event and case rows of this case to collect the fields copied into the
                // new GIS storage case.
                string eventNodeSql = string.Format(" select t.事件编号,t.工单编号,t.申请号,t1.受理号,t1.勘察资料填写人员,t1.联系人,t1.联系电话,t1.建议性质,t1.工程区域,t1.工程名称,t1.工程地址,t1.分中心,t1.定稿设计图,t1.设计图纸 from 户表报装事件表 t\r\n                                        join 户表报装工单表 t1 on t.工单编号 =t1.工单编号 where t.工单编号='{0}'", EscapeLiteral(caseNo));
                DataTable caseInfo = DataBaseHelper.ExecuteDataTable(eventNodeSql, out errMsg);
                if (caseInfo == null || caseInfo.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "数据库查询错误！";
                    return;
                }
                var caseRow = caseInfo.Rows[0];
                string eventCode = DBTool.ToString(caseRow["事件编号"]);
                // At most one GIS storage case is started per main event. An existing, non-deleted
                // one skips the whole launch.
                string checkCheckGisSql = $@"select ID from 户表GIS入库事件工单表
                                         where 主事件编号='{EscapeLiteral(eventCode)}'
                                         and (是否删除 is null or [是否删除]=0)";
                bool check = DBTool.ToInt(DataBaseHelper.ExecuteScalar(checkCheckGisSql)) > 0;
                if (!check)
                {
                    // Builds a creation request for the 地理信息入库 flow at node GIS入库发起 with an empty
                    // station and handler. The fields are copied from the joined row below.
                    FlowInfoPostParam flowParam = new FlowInfoPostParam();
                    flowParam.caseInfo.BizCode = "RK";
                    flowParam.caseInfo.EventMainTable = "户表GIS入库事件工单表";
                    flowParam.caseInfo.EventName = "GIS入库";
                    flowParam.caseInfo.FlowName = "地理信息入库";
                    flowParam.caseInfo.IsCreate = 1;
                    flowParam.caseInfo.NodeName = "GIS入库发起";
                    flowParam.caseInfo.Station = "";
                    flowParam.caseInfo.Undertakeman = "";
                    flowParam.caseInfo.UserID = DBTool.ToInt(param.caseInfo.UserID);
                    var values = new List<TableValue>();
                    values.Add(new TableValue("主事件编号", DBTool.ToString(caseRow["事件编号"])));
                    values.Add(new TableValue("主工单编号", DBTool.ToString(caseRow["工单编号"])));
                    values.Add(new TableValue("申请号", DBTool.ToString(caseRow["申请号"])));
                    values.Add(new TableValue("受理号", DBTool.ToString(caseRow["受理号"])));
                    values.Add(new TableValue("联系人", DBTool.ToString(caseRow["联系人"])));
                    values.Add(new TableValue("联系电话", DBTool.ToString(caseRow["联系电话"])));
                    values.Add(new TableValue("建议性质", DBTool.ToString(caseRow["建议性质"])));
                    values.Add(new TableValue("工程区域", DBTool.ToString(caseRow["工程区域"])));
                    values.Add(new TableValue("工程名称", DBTool.ToString(caseRow["工程名称"])));
                    values.Add(new TableValue("工程地址", DBTool.ToString(caseRow["工程地址"])));
                    values.Add(new TableValue("分中心", DBTool.ToString(caseRow["分中心"])));
                    values.Add(new TableValue("设计图纸", DBTool.ToString(caseRow["设计图纸"])));

                    flowParam.flowNodeMeta.Values.AddRange(values);
                    var bizOper = new FlowConfigOper();
                    // A negative eventID ends the hook. Otherwise the out flag is used below as
                    // the ID of the new GIS row.
                    int eventID = bizOper.PostFlowNodeData(flowParam, out flag, out errMsg);
                    if (eventID < 0)
                    {
                        flag = "1008";
                        return;
                    }
                    // 关联GIS编号
                    string selectGisNoSql = $@"select 工单编号 from 户表GIS入库事件工单表 where ID ={flag}";
                    string gisCaseNo = DBTool.ToString(DataBaseHelper.ExecuteScalar(selectGisNoSql, out errMsg));
                    // Only non-deleted user rows whose 表务类型 is one of the five listed values get
                    // the GIS case number.
                    string updateUserInfoGisNoSql = $@" update 户表_用户信息整合表 set GIS工单编号='{EscapeLiteral(gisCaseNo)}' where 工单编号 = '{EscapeLiteral(caseNo)}' and (是否删除<>1 or 是否删除 is null) and 表务类型 in ('新装','换表','拆表','迁移','装管')";
                    int result = DataBaseHelper.ExecuteNonQuery(updateUserInfoGisNoSql, out errMsg);

                    if (result < 0 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        flag = "1008";
                        return;
                    }
                }
            }

            //根据工单编号，查询申请号
            var pojRow = GetPojInfoRow(flowName, caseNo);
            if (pojRow == null)
            {
                return;
            }

            #region 签出回调
            string enable3HInterface = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("开通接口");
            if ("1" == enable3HInterface)
            {
                SH3HBZInterfaceClient client = new SH3HBZInterfaceClient();
                FuncBackInfo FuncBackInfo = new FuncBackInfo();
                FuncBackInfo.IsResult = true;
                // Each of the following node checks makes one SH3H call keyed by the apply number,
                // and a failed call logs and ends the hook. That early return also skips the
                // WeChat reminder.
                if (flowName.Equals("户表报装") && nodeName.Equals("现场勘察"))
                {
                    //勘察设计接口
                    string applyNoCheckSql = string.Format(@"select top 1 申请号,应收工程款 from 户表报装工单表 where 工单编号='{0}'", EscapeLiteral(caseNo));
                    DataTable dt = DataBaseHelper.ExecuteDataTable(applyNoCheckSql);
                    if (dt == null || dt.Rows.Count < 1)
                    {
                        errMsg = "未查询到工单编号对应的工单信息！";
                        Logger.Append(DateTime.Now, "勘察设计接口", "ExploreProject", 1, "获取工单信息失败", "事件编号：" + param.caseInfo.EventCode + "错误信息：" + errMsg, DBTool.GetClientIP());
                        return;
                    }
                    FuncBackInfo = client.ExploreProject(dt.Rows[0]["申请号"].ToString(), userName, "勘查设计", DateTime.Now);
                    if (!FuncBackInfo.IsResult)
                    {
                        string associated = "ApplyNo:" + dt.Rows[0]["申请号"].ToString() + "/nOperator:" + userName + "/nOperTime:" + DateTime.Now;
                        Logger.Append(DateTime.Now, "勘察设计接口", "ExploreProject", 1, "调用接口失败！", "传入参数信息：" + associated, DBTool.GetClientIP());
                        return;
                    }
                    else
                    {
                        Logger.Append(DateTime.Now, "勘察设计接口", "ExploreProject", 1, "调用接口ExploreProject", "户表报装和现场勘查成功，申请号：" + dt.Rows[0]["申请号"].ToString(), DBTool.GetClientIP());
                    }
                }
                if (flowName.Equals("户表报装") && nodeName.Equals("图纸审核"))
                {
                    //通知用户
                    FuncBackInfo = client.InformUser(pojRow["申请号"].ToString(), userName, "通知用户", DateTime.Now);
                    if (!FuncBackInfo.IsResult)
                    {
                        string associated = "ApplyNo:" + pojRow["申请号"].ToString() + "/nOperator:" + userName + "/nOperTime:" + DateTime.Now;
                        Logger.Append(DateTime.Now, "通知用户接口", "InformUser", 1, "调用接口失败！", "传入参数信息：" + associated, DBTool.GetClientIP());
                        return;
                    }
                    else
                    {
                        Logger.Append(DateTime.Now, "通知用户接口", "InformUser", 1, "调用接口成功！", "传入参数信息：申请号" + pojRow["申请号"].ToString(), DBTool.GetClientIP());
                    }
                }
                if (flowName.Equals("户表报装") && nodeName.Equals("施工派工"))
                {
                    FuncBackInfo = client.StartBuilding(pojRow["申请号"].ToString(), userName, "", "", "开始施工", DateTime.Now);
                    if (!FuncBackInfo.IsResult)
                    {
                        string associated = "ApplyNo:" + pojRow["申请号"].ToString() + "/nOperator:" + userName + "/nOperTime:" + DateTime.Now;
                        Logger.Append(DateTime.Now, "开始施工接口", "StartBuilding", 1, "调用接口失败！", "传入参数信息：" + associated, DBTool.GetClientIP());
                        return;
                    }
                    else
                    {
                        Logger.Append(DateTime.Now, "开始施工接口", "StartBuilding", 1, "调用接口陈宫！", "传入参数信息：申请号" + pojRow["申请号"].ToString(), DBTool.GetClientIP());
                    }
                }

            }
            #endregion
            #region 移动端微信提醒
            // The WeChat status callback runs only when the dictionary has a non-blank value for
            // 微信掌上营业厅地址. It receives the case number and the node that was just left.
            if (!string.IsNullOrWhiteSpace(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("微信掌上营业厅地址")))
            {
                CityServer.LORROVEX.WeiXin.PojStatusCallBackOper.PojStatus2WeiXin(caseNo, nodeName);
            }
            #endregion
        }

        /// <summary>
        /// 获取工程信息
        /// </summary>
        public DataRow GetPojInfoRow(string flowName, string caseNo)
        {
            // Returns the first 户表报装工单表 row for the case number, or null when nothing matches. A
            // miss is logged under the AfterHandover category. Any other flow gets null without a
            // query or a log entry.
            if (flowName.Equals("户表报装"))
            {
                string sql = string.Format("select * from 户表报装工单表 where 工单编号='{0}'", EscapeLiteral(caseNo));
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                if (dt == null || dt.Rows.Count == 0)
                {
                    string errMsg = "未查询到工单编号对应的工单信息！";
                    Logger.Append(DateTime.Now, "AfterHandover", "", 1, "获取工单信息失败", "工单编号：" + caseNo + "错误信息：" + errMsg, DBTool.GetClientIP());
                    return null;
                }
                return dt.Rows[0];
            }
            return null;
        }

        /// <summary>
        /// Runs before a case is finished. Partial-acceptance nodes reset or set flags on the
        /// linked user rows. With the interface on, 局部验收 needs a successful meter-installation
        /// confirmation and 户表报装/财务结算 needs a successful BalanceProject call. A missing 户表报装
        /// project row blocks every finish of that flow when the interface is on.
        /// </summary>
        public override bool BeforeFinish(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;
            string caseNo = param.caseInfo.CaseNo;
            string user = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID).UserName;

            // At 局部资料审核 the linked user rows are freed: their 局验工单编号 is cleared and 是否发起局部验收 goes
            // back to '否', so they can join a new partial acceptance.
            if (flowName.Equals("户表局部验收") && nodeName.Equals("局部资料审核"))
            {
                string updateApplyNoFlag = string.Format(@" update 户表_用户信息整合表 set 局验工单编号='',是否发起局部验收='否' 
                                   where ID in (select ID from 户表_用户信息整合表 where 局验工单编号='{0}')", EscapeLiteral(caseNo));

                int result = DataBaseHelper.ExecuteNonQuery(updateApplyNoFlag);
            }
            // At 局部验收 the linked rows are marked 是否验收 = '是'. This update runs before the interface
            // call below, so it stays in place even when that call later returns false.
            if (flowName.Equals("户表局部验收") && nodeName.Equals("局部验收"))
            {
                string updateApplyNoFlag = string.Format(@" update 户表_用户信息整合表 set 是否验收='是' 
                                   where ID in (select ID from 户表_用户信息整合表 where 局验工单编号='{0}')", EscapeLiteral(caseNo));

                int result = DataBaseHelper.ExecuteNonQuery(updateApplyNoFlag);
            }




            Logger.Append(DateTime.Now, "流程结案移交前", "BeforeFinish", 1, "调用接口", "装表确认接口调用,参数:" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            // SH3H
            string enable3HInterface = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("开通接口");
            if ("1" == enable3HInterface)
            {
                SH3HBZInterfaceClient client = new SH3HBZInterfaceClient();
                FuncBackInfo FuncBackInfo = new FuncBackInfo();
                FuncBackInfo.IsResult = true;

                if (flowName.Equals("户表局部验收") && nodeName.Equals("局部验收"))
                {
                    WaterMeterOper oper = new WaterMeterOper();
                    // Any false result replaces the error text from PartEnsureWaterMeter with a
                    // fixed message.
                    bool ReturnValue = oper.PartEnsureWaterMeter(client, param, out errMsg);
                    if (!ReturnValue)
                    {
                        errMsg = "装表确认接口调用失败！";
                        Logger.Append(DateTime.Now, "流程结案移交前", "BeforeFinish", 1, "调用接口", "装表确认接口调用失败,参数:" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                        return false;
                    }
                    Logger.Append(DateTime.Now, "流程结案移交前", "BeforeFinish", 1, "调用接口", "装表确认接口调用成功,参数:" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                }
                // The project row is needed at every 户表报装 node when the interface is on, even
                // though only 财务结算 uses it.
                if (flowName.Equals("户表报装"))
                {
                    //根据工单编号，查询申请号
                    var pojRow = GetPojInfoRow(flowName, caseNo);
                    if (pojRow == null)
                    {
                        return false;
                    }

                    //财务结算节点
                    if (nodeName.Equals("财务结算"))
                    {
                        //财务计算接口
                        FuncBackInfo = client.BalanceProject(pojRow["申请号"].ToString(), user, "财务结算", DateTime.Now);
                        if (!FuncBackInfo.IsResult)
                        {
                            errMsg = "调用 财务结算(BalanceProject) 接口失败!";
                            string associated = "ApplyNo:" + pojRow["申请号"].ToString() + "/nOperator:" + user + "/nOperTime:" + DateTime.Now;
                            Logger.Append(DateTime.Now, "财务结算接口", "BalanceProject", 1, "调用接口失败！", "传入参数信息：" + associated, DBTool.GetClientIP());
                            return false;
                        }
                        else
                        {
                            Logger.Append(DateTime.Now, "财务结算接口", "BalanceProject", 1, "调用接口成功！", "传入参数信息，申请号：" + pojRow["申请号"].ToString(), DBTool.GetClientIP());
                        }
                    }
                }
            }

            // Flows and nodes not listed above pass without any check.
            return true;
        }

        /// <summary>
        /// 更新关联表
        /// </summary>
        /// <param name="tableNames">更新表名</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="FieldValue">字段值</param>
        /// <param name="applyNo">申请号</param>
        public bool UpdateFiledValueForTable(List<string> tableNames, string FieldName, string FieldValue, string applyNo)
        {
            // Sets one column to one value in each listed table where rows with the given apply
            // number exist. Tables with no such rows are skipped, an empty list returns true, and
            // the first error logs and returns false, leaving later tables untouched.
            string errMsg = "";
            for (int i = 0; i < tableNames.Count; i++)
            {
                string tableName = tableNames[i];
                string checkSql = string.Format("select count(*)数量 from {0} where 申请号='{1}'", tableName, EscapeLiteral(applyNo));
                int check = DBTool.ToInt(DataBaseHelper.ExecuteScalar(checkSql, out errMsg));
                if (check > 0 && errMsg == "")
                {
                    // FieldName and the table names go into the SQL as given; only the value and
                    // the apply number are escaped.
                    string updateSql = string.Format("update {0} set {1}='{2}' where 申请号='{3}'", tableName, FieldName, EscapeLiteral(FieldValue), EscapeLiteral(applyNo));
                    DataBaseHelper.ExecuteNonQuery(updateSql, out errMsg);
                }
                if (errMsg != "")
                {
                    Logger.Append(DateTime.Now, "", "UpdateFiledValueForTable ", 1, "同步受理号失败！", "表名" + tableName + "/n错误信息：" + errMsg, DBTool.GetClientIP());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs before a single-table edit. It can block with statusCode "1004" on a failed invoice
        /// or duplicate check, or with "0009" or "1001" on an interface failure. It also rewrites a
        /// submitted 受理号 into a collision-free value and writes it back into the form before the
        /// save. Tables not listed pass.
        /// </summary>
        public override bool BeforeTableEdit(string tableName, string key, string value, FlowNodeMeta nodeMeta, string operUid, out string statusCode, out string errMsg)
        {
            #region 工单表编辑业务

            Logger.Append(DateTime.Now, "BeforeTableEdit", "BeforeTableEdit", 1, "单表数据更新前", "tableName:" + tableName + "key:" + key + "value:" + value + "参数" + JsonConvert.SerializeObject(nodeMeta), DBTool.GetClientIP());

            statusCode = "0000";
            errMsg = "";
            string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(operUid));
            PaymentDetail detail = new PaymentDetail();
            List<TableValue> values = nodeMeta.Values;
            string gcdh = "";
            string acceptNo = "";
            string newAcceptNo = "";
            string applyNo = "";

            string enable3HInterface = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("开通接口");

            #region 验证提交的表单

            // An invoice row needs a 受理号 that is non-blank and exists on some event. Both failures
            // give the same message.
            if (tableName.Equals("户表_工程发票记录表"))
            {
                for (int i = 0; i < nodeMeta.Values.Count; i++)
                {
                    if (nodeMeta.Values[i].FieldName == "受理号")
                    {
                        if (!string.IsNullOrWhiteSpace(nodeMeta.Values[i].FieldValue))
                        {
                            int count = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select count(*) from 户表报装事件表 where 受理号='{0}' and 受理号 is not null", EscapeLiteral(nodeMeta.Values[i].FieldValue))));
                            if (count < 1)
                            {
                                errMsg = "填写的受理号不存在，请检查！";
                                statusCode = "1004";
                                return false;
                            }
                        }
                        if (string.IsNullOrWhiteSpace(nodeMeta.Values[i].FieldValue))
                        {
                            errMsg = "填写的受理号不存在，请检查！";
                            statusCode = "1004";
                            return false;
                        }
                    }
                }
            }

            #endregion


            if (tableName.Equals("户表报装工单表"))
            {
                for (int i = 0; i < nodeMeta.Values.Count; i++)
                {
                    if (nodeMeta.Values[i].FieldName == "受理号")
                    {
                        // key is bracket-quoted and value escaped. The row is expected to exist,
                        // because Rows[0] is read at once.
                        DataTable acceptNoDate = DataBaseHelper.ExecuteDataTable($"select 申请号,受理号,工单编号 from 户表报装工单表 where {QuoteIdentifier(key)}='{EscapeLiteral(value)}'");

                        gcdh = acceptNoDate.Rows[0]["工单编号"].ToString();
                        applyNo = acceptNoDate.Rows[0]["申请号"].ToString();
                        acceptNo = acceptNoDate.Rows[0]["受理号"].ToString();
                        newAcceptNo = values[i].FieldValue;
                        // An unchanged accept number skips every step below, including the SH3H
                        // call and the sync to related tables.
                        if (!newAcceptNo.Equals(acceptNo))
                        {
                            // The new number is split as two characters of type code, two of year
                            // and the rest. For example, "072417" becomes "07", "24" and "17", and
                            // becomes "072317" if another case already holds "072417".
                            string jy = newAcceptNo.Substring(0, 2);
                            string year = newAcceptNo.Substring(2, 2);
                            string num = newAcceptNo.Substring(4);
                            newAcceptNo = CreateNewAcceptNo(jy, year, num, "户表报装工单表", "户表报装事件表", gcdh);
                            // values is the same list as nodeMeta.Values, so the adjusted number
                            // replaces the submitted one in what is saved.
                            values[i].FieldValue = newAcceptNo;
                            // If the adjustment lands back on the old number, nothing is
                            // propagated.
                            if (!newAcceptNo.Equals(acceptNo))
                            {
                                #region 受理号修改调用签出回调
                                if ("1" == enable3HInterface)
                                {
                                    SH3HBZInterfaceClient client = new SH3HBZInterfaceClient();
                                    FuncBackInfo FuncBackInfo = new FuncBackInfo();
                                    FuncBackInfo.IsResult = true;
                                    Logger.Append(DateTime.Now, "ChangeNumber", "ChangeNumber", 1, "受理号变更调用", "applyNo:" + applyNo + "newAccept:" + newAcceptNo + "userName:" + userName, DBTool.GetClientIP());

                                    // A rejected change returns the SH3H error message and blocks
                                    // the edit, so related tables keep the old number.
                                    FuncBackInfo = client.ChangeNumber(applyNo, newAcceptNo, userName);
                                    if (!FuncBackInfo.IsResult)
                                    {
                                        Logger.Append(DateTime.Now, "ChangeNumber", "ChangeNumber", 1, "受理号变更调用失败", "applyNo:" + applyNo + "newAccept:" + newAcceptNo + "userName:" + userName + "ErrorMsg:" + FuncBackInfo.ErrorMsg, DBTool.GetClientIP());
                                        statusCode = "0009";
                                        errMsg = FuncBackInfo.ErrorMsg;
                                        return false;
                                    }
                                    Logger.Append(DateTime.Now, "ChangeNumber", "ChangeNumber", 1, "受理号变更调用成功", "applyNo:" + applyNo + "newAccept:" + newAcceptNo + "userName:" + userName, DBTool.GetClientIP());
                                }

                                #endregion

                                #region 更新关联表的受理号
                                List<string> tableNames = new List<string>();
                                tableNames.Add("户表报装事件表");
                                tableNames.Add("户表GIS入库事件工单表");
                                tableNames.Add("户表局部验收事件工单表");
                                tableNames.Add("户表_管网测量申请表");
                                tableNames.Add("户表_施工进度款详情");
                                // The related tables are matched on the apply number, not the case
                                // number. The result is not checked, so a failed sync does not
                                // block the edit.
                                UpdateFiledValueForTable(tableNames, "受理号", newAcceptNo, applyNo);

                                #endregion
                            }
                        }
                        // Only the first 受理号 field in the form is handled.
                        break;
                    }
                }
            }
            if (tableName.Equals("户表_用户信息整合表"))
            {
                for (int i = 0; i < nodeMeta.Values.Count; i++)
                {
                    // The case number of the edited row is looked up again for each submitted
                    // field. Duplicate checks are limited to rows of the same case.
                    gcdh = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 工单编号 from 户表_用户信息整合表 where (是否删除=0 or 是否删除 is null) and {0}='{1}'", QuoteIdentifier(key), EscapeLiteral(value))));
                    #region 验证工程代码
                    if (nodeMeta.Values[i].FieldName == "条形码")
                    {
                        if (!string.IsNullOrWhiteSpace(nodeMeta.Values[i].FieldValue))
                        {
                            string checkSql;
                            // With a key, the edited row itself is left out of the duplicate
                            // check, so saving a row with its unchanged barcode passes. Without a
                            // key, any row of the case with this barcode counts as a duplicate.
                            if (!string.IsNullOrEmpty(key))
                            {
                                checkSql = string.Format(@" select 条形码,客户号 from 户表_用户信息整合表 where (是否删除=0 or 是否删除 is null) and 工单编号='{0}' 
                                    and 条形码='{1}' and {2} != '{3}'", EscapeLiteral(gcdh), EscapeLiteral(nodeMeta.Values[i].FieldValue), QuoteIdentifier(key), EscapeLiteral(value));
                                DataTable dt = DataBaseHelper.ExecuteDataTable(checkSql);
                                if (dt.Rows.Count > 0)
                                {
                                    errMsg = "客户号为" + DBTool.ToString(dt.Rows[0]["客户号"]) + "的条形码已存在，请重新编辑信息！";
                                    statusCode = "1004";
                                    return false;
                                }
                            }
                            else
                            {
                                checkSql = string.Format(@" select 条形码,客户号 from 户表_用户信息整合表 where (是否删除=0 or 是否删除 is null) and 工单编号='{0}' 
                                    and 条形码='{1}'", EscapeLiteral(gcdh), EscapeLiteral(nodeMeta.Values[i].FieldValue));
                                DataTable dt1 = DataBaseHelper.ExecuteDataTable(checkSql);
                                if (dt1.Rows.Count > 0)
                                {
                                    errMsg = "客户号为" + DBTool.ToString(dt1.Rows[0]["客户号"]) + "的条形码已存在，请重新编辑信息！";
                                    statusCode = "1004";
                                    return false;
                                }
                            }
                        }
                    }
                    #endregion

                    #region 验证钢印号
                    if (nodeMeta.Values[i].FieldName == "钢印号")
                    {
                        if (!string.IsNullOrWhiteSpace(nodeMeta.Values[i].FieldValue))
                        {
                            // The steel-stamp check builds the same two variants as the barcode
                            // check by appending the key filter only when a key is given.
                            string checkSql = string.Format(@" select 钢印号,客户号 from 户表_用户信息整合表 where (是否删除=0 or 是否删除 is null) and 工单编号='{0}' 
                            and 钢印号='{1}'", EscapeLiteral(gcdh), EscapeLiteral(nodeMeta.Values[i].FieldValue));
                            if (!string.IsNullOrEmpty(key))
                            {
                                checkSql += string.Format(" and {0} != '{1}'", QuoteIdentifier(key), EscapeLiteral(value));
                            }
                            DataTable dt = DataBaseHelper.ExecuteDataTable(checkSql);
                            if (dt.Rows.Count > 0)
                            {
                                errMsg = "客户号为" + DBTool.ToString(dt.Rows[0]["客户号"]) + "的钢印号已存在，请重新编辑信息！";
                                statusCode = "1004";
                                return false;
                            }
                        }
                    }
                    #endregion
                }
            }
            if ("1" == enable3HInterface)
            {
                SH3HBZInterfaceClient client = new SH3HBZInterfaceClient();
                FuncBackInfo FuncBackInfo = new FuncBackInfo();
                FuncBackInfo.IsResult = true;
                if (tableName.Equals("户表_用户付费信息表"))
                {
                    // Reads the case number and payment number of the edited payment row; that row
                    // must exist.
                    string selectWorksheetCodeSql = string.Format("select 工单编号,付费编号 from 户表_用户付费信息表 where {0}='{1}'", QuoteIdentifier(key), EscapeLiteral(value));
                    DataTable dtWorkshetCode = DataBaseHelper.ExecuteDataTable(selectWorksheetCodeSql);
                    gcdh = dtWorkshetCode.Rows[0]["工单编号"].ToString();
                    string payNo = dtWorkshetCode.Rows[0]["付费编号"].ToString();
                    // Only the six listed fields are taken from the form. Fields that are not
                    // submitted keep the defaults of the new PaymentDetail.
                    for (int i = 0; i < values.Count; i++)
                    {
                        switch (values[i].FieldName)
                        {
                            case "项目工程款":
                                detail.项目工程款 = DBTool.ToDouble(values[i].FieldValue);
                                break;
                            case "勘查设计费":
                                detail.勘查设计费 = DBTool.ToDouble(values[i].FieldValue);
                                break;
                            case "管道建设工程款":
                                detail.管道建设工程款 = DBTool.ToDouble(values[i].FieldValue);
                                break;
                            case "总计":
                                detail.总计 = DBTool.ToDouble(values[i].FieldValue);
                                break;
                            case "付费截止日期":
                                detail.付费截止日期 = DBTool.ToDateString(values[i].FieldValue);
                                break;
                            case "操作人":
                                detail.操作人 = values[i].FieldValue;
                                break;
                        }
                    }
                    // A fresh record is built with status 未付费 and 操作类型 0, so any edit through this
                    // hook resets the payment to unpaid.
                    PaymentDetail pay = new PaymentDetail();
                    pay.工单编号 = gcdh;
                    pay.付费编号 = payNo;
                    pay.项目工程款 = detail.项目工程款;
                    pay.勘查设计费 = detail.勘查设计费;
                    pay.管道建设工程款 = detail.管道建设工程款;
                    pay.总计 = detail.总计;
                    pay.付费截止日期 = detail.付费截止日期;
                    pay.付费状态 = "未付费";
                    pay.操作人 = detail.操作人;
                    pay.操作类型 = 0;
                    MeterPayOper payOper = new MeterPayOper();
                    int result = payOper.UpdatePayDetail(pay, out statusCode, out errMsg);
                    // A negative result or any error text replaces statusCode and errMsg with
                    // fixed values and blocks the edit.
                    if (result < 0 || errMsg != "")
                    {
                        statusCode = "1001";
                        errMsg = "未查询到付费信息，添加付费记录失败！";
                        Logger.Append(DateTime.Now, "", "PayingDetail ", 1, "通知交费接口调用失败！", JsonConvert.SerializeObject(pay) + "错误信息：" + errMsg, DBTool.GetClientIP());
                        return false;
                    }
                    Logger.Append(DateTime.Now, "", "PayingDetail ", 1, "通知交费接口调用成功！", JsonConvert.SerializeObject(pay) + "错误信息：" + errMsg, DBTool.GetClientIP());
                }
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Runs after a single-table edit. It recomputes payment totals, construction-progress
        /// totals and meter set numbers, re-sends confirmed users to SH3H, and copies project
        /// fields from the case row to the event row. Only failures of the payment-total update,
        /// the progress total or the meter set number return false.
        /// </summary>
        public override bool AfterTableEdit(string tableName, string key, string value, FlowNodeMeta nodeMeta, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // 付费总额计算
            if (tableName.Equals("户表_用户付费信息表"))
            {
                var gcdh = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 工单编号 from 户表_用户付费信息表 where {QuoteIdentifier(key)}='{EscapeLiteral(value)}'"));
                var detailCountString = "户表报装工单表";
                // 10.20 T-PRINOTO-330-01-WORKSHEET-202410170001-JYLC
                if (gcdh.Contains("JYLC")) detailCountString = "户表简易流程工单表";
                // 判断是否超付款额
                string eoughMoneySql = $@"select 应收工程款 from {detailCountString} where 工单编号 = '{EscapeLiteral(gcdh)}'";
                // 应付总额
                string countSql = $@"select SUM(总计) from 户表_用户付费信息表 where 付费状态 = '未付费' and 工单编号 = '{EscapeLiteral(gcdh)}'";
                string payedSql = $@"select SUM(总计) from 户表_用户付费信息表 where 付费状态 = '已付费' and 工单编号 = '{EscapeLiteral(gcdh)}'";
                double 应收工程款 = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(eoughMoneySql));
                double count = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(countSql));
                double payedCount = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(payedSql));
                // 剩余应付总额
                double remainCount = 0;// 默认值
                // Remaining = round(receivable − paid − unpaid), and 0 when that is not positive.
                // For example, 10000 − 4000 − 3500.4 rounds 2499.6 to 2500. Math.Round's default
                // rounds halves to even.
                if (Math.Round(应收工程款 - payedCount - count) > 0) remainCount = Math.Round(应收工程款 - payedCount - count);
                string updateCountSql = $@"update {detailCountString} set 已收总金额='{payedCount}',未收总金额='{count}',剩余总金额='{remainCount}' where 工单编号='{EscapeLiteral(gcdh)}'";
                int result1 = DataBaseHelper.ExecuteNonQuery(updateCountSql);
                // The update must touch the case row; a case number with no case row fails the
                // edit with an error message.
                if (result1 < 1)
                {
                    errMsg = $@"更新“已收总金额”,“未收总金额”,“剩余总金额”的值失败，请联系管理员！";
                    return false;
                }
            }
            //施工进度编辑进行签出回调
            if (tableName.Equals("户表_施工进度款详情"))
            {
                var toltalRes = UpdateTotalPayed(tableName, value, out statusCode, out errMsg);
                if (!toltalRes) return false;// 终止，返回结果
            }
            if (tableName.Equals("户表_用户信息整合表"))
            {
                //编辑后，新的水流计和净表数量变更，需要新水表集号
                var insertFlag = InsertNewMeterNo(value, nodeMeta, out statusCode, out errMsg);
                if (!insertFlag)
                {
                    return false;
                }
                //修改3H用户通知结果
                DataRow[] rows = DesignChangeOper.GetUserInfoRow(key, value);
                // Only users whose IsConfirm is 1 are re-sent to SH3H, and that result is ignored.
                if (rows != null && rows.Length != 0)
                {
                    if (DBTool.ToInt(rows[0]["IsConfirm"]) == 1)
                    {
                        DesignChangeOper.EditUser3H(rows, CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(operUid)));
                    }
                }
            }

            #region 修改工单相关信息
            if (tableName.Equals("户表报装工单表"))
            {
                // Only the fields actually submitted are copied. Each found field adds one escaped
                // SET clause.
                TableValue noTv = nodeMeta.Values.Find((item) => item.FieldName == "受理号");
                TableValue yzqk = nodeMeta.Values.Find((item) => item.FieldName == "建议性质");
                TableValue fzx = nodeMeta.Values.Find((item) => item.FieldName == "分中心");
                TableValue zd = nodeMeta.Values.Find((item) => item.FieldName == "站点");
                TableValue gcmc = nodeMeta.Values.Find((item) => item.FieldName == "工程名称");
                TableValue gcdz = nodeMeta.Values.Find((item) => item.FieldName == "工程地址");
                List<string> setLines = new List<string>();
                if (noTv != null) setLines.Add(" 受理号='" + EscapeLiteral(noTv.FieldValue) + "'");
                if (yzqk != null) setLines.Add(" 建议性质='" + EscapeLiteral(yzqk.FieldValue) + "'");
                if (fzx != null) setLines.Add(" 分中心='" + EscapeLiteral(fzx.FieldValue) + "'");
                if (zd != null) setLines.Add(" 站点='" + EscapeLiteral(zd.FieldValue) + "'");
                if (gcmc != null) setLines.Add(" 工程名称='" + EscapeLiteral(gcmc.FieldValue) + "'");
                if (gcdz != null) setLines.Add(" 工程地址='" + EscapeLiteral(gcdz.FieldValue) + "'");
                if (setLines.Count > 0)
                {
                    // The lookup returns the case number of the edited case row (held in
                    // eventCode), and the event row is matched on that 工单编号.
                    var eventCode = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 工单编号 from 户表报装工单表 where {QuoteIdentifier(key)}='{EscapeLiteral(value)}'"));
                    var setStr = string.Join(",", setLines);
                    string updateStr = $@"update [户表报装事件表] set {setStr}
                                          where 工单编号='{EscapeLiteral(eventCode)}'";
                    DataBaseHelper.ExecuteNonQuery(updateStr);
                }
            }

            #endregion
            return true;
        }

        /// <summary>
        /// 更新水表集号
        /// </summary>
        public bool InsertNewMeterNo(string id, FlowNodeMeta nodeMeta, out string statusCode, out string errMsg)
        {
            // Turns a bare meter set number from the form into "<apply number>-<set number>" and
            // stores it on user row `id`. For example, set number "3" on a case whose apply number
            // is A becomes "A-3". A value that already contains '-' is left alone, so repeated
            // edits do not prefix it again.
            statusCode = "0000";
            errMsg = "";
            string realMeterSetNo = "";
            string workOrderNo = "";
            string meterSetNo = "";
            foreach (TableValue values in nodeMeta.Values)
            {
                if (values.FieldName.Equals("水表集号"))
                {
                    meterSetNo = values.FieldValue;
                }
                if (values.FieldName.Equals("工单编号"))
                {
                    workOrderNo = values.FieldValue;
                }
            }
            if (meterSetNo.IndexOf('-') < 0)
            {
                // Without a 工单编号 in the form nothing is written and the method returns true.
                if (!string.IsNullOrWhiteSpace(workOrderNo))
                {
                    // A blank set number skips the prefix, so the update below writes an empty
                    // 水表集号.
                    if (!string.IsNullOrWhiteSpace(meterSetNo))
                    {
                        realMeterSetNo = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 申请号 from 户表报装工单表 where 工单编号='{0}'", EscapeLiteral(workOrderNo)), out errMsg)) + "-" + meterSetNo;
                    }
                    int count = DataBaseHelper.ExecuteNonQuery(string.Format("update 户表_用户信息整合表 set 水表集号='{0}' where ID='{1}'", EscapeLiteral(realMeterSetNo), EscapeLiteral(id)));
                    // Only a negative count or error text from the apply-number query fails. A
                    // count of 0 (no row with this ID) still returns true.
                    if (errMsg != "" || count < 0)
                    {
                        statusCode = "1008";
                        errMsg = "新水表集号更新失败！";
                        return false;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Runs before a single-table insert. It applies the same invoice 受理号 rule as
        /// BeforeTableEdit, namely non-blank and present on some event. Every other table passes.
        /// </summary>
        public override bool BeforeTableInsert(string tableName, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            #region 验证提交的表单
            if (tableName.Equals("户表_工程发票记录表"))
            {
                for (int i = 0; i < nodeMeta.Values.Count; i++)
                {
                    if (nodeMeta.Values[i].FieldName == "受理号")
                    {
                        if (!string.IsNullOrWhiteSpace(nodeMeta.Values[i].FieldValue))
                        {
                            int count = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select count(*) from 户表报装事件表 where 受理号='{0}' and 受理号 is not null", EscapeLiteral(nodeMeta.Values[i].FieldValue))));
                            if (count < 1)
                            {
                                errMsg = "填写的受理号不存在，请检查！";
                                statusCode = "1004";
                                return false;
                            }
                        }
                        if (string.IsNullOrWhiteSpace(nodeMeta.Values[i].FieldValue))
                        {
                            errMsg = "填写的受理号不存在，请检查！";
                            statusCode = "1004";
                            return false;
                        }

                    }
                }
            }

            #endregion
            return true;

        }

        /// <summary>
        /// Runs after a single-table insert. It fills copied project fields on new survey and
        /// progress rows, links new invoice rows to their case, re-saves new payment records, and
        /// for new user rows inherits the GIS case number, builds the meter set number and
        /// registers the user with SH3H.
        /// </summary>
        public override bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";

            #region 存储进度款的详细项目,管网测量添加详情
            if (tableName == "户表_管网测量申请表" || tableName == "户表_管网测量申请表" || tableName == "户表_施工进度款详情" || tableName == "户表_施工进度款详情")
            {
                // The new row is joined to its 户表报装工单表 row through 工单编号, so a row whose case is
                // missing from that table fails with "1008".
                string sqll = "select a.申请号,a.受理号,a.工程地址,a.工程名称,a.工程区域,a.设计图纸,a.施工单位 from 户表报装工单表 a left join " + tableName + "  b on a.工单编号=b.工单编号 where b.ID = '" + EscapeLiteral(id) + "'";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sqll, out errMsg);
                if (dt == null || dt.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1008";
                    errMsg = "数据库查询错误";
                    return false;
                }
                string sql = "";
                DataRow row = dt.Rows[0];
                string applyNo = DBTool.ToString(row["申请号"]);
                string updataAccep = DBTool.ToString(row["受理号"]);
                string address = DBTool.ToString(row["工程地址"]);
                string name = DBTool.ToString(row["工程名称"]);
                string quyu = DBTool.ToString(row["工程区域"]);
                string designs = DBTool.ToString(row["设计图纸"]);
                string company = DBTool.ToString(row["施工单位"]);
                // A survey row gets the design drawing in 设计图. A progress row gets the
                // construction company instead.
                if (tableName.Equals("户表_管网测量申请表") || tableName == "户表_管网测量申请表")
                {
                    sql = "update 户表_管网测量申请表 set 申请号='" + EscapeLiteral(applyNo) + "',受理号='" + EscapeLiteral(updataAccep) + "',工程地址='" + EscapeLiteral(address) + "',工程名称='" + EscapeLiteral(name) + "',工程区域='" + EscapeLiteral(quyu) + "',设计图='" + EscapeLiteral(designs) + "' where ID='" + EscapeLiteral(id) + "'";
                }
                else
                {
                    sql = "update 户表_施工进度款详情 set 申请号='" + EscapeLiteral(applyNo) + "',受理号='" + EscapeLiteral(updataAccep) + "',工程地址='" + EscapeLiteral(address) + "',工程名称='" + EscapeLiteral(name) + "',工程区域='" + EscapeLiteral(quyu) + "',施工单位='" + EscapeLiteral(company) + "' where ID='" + EscapeLiteral(id) + "'";
                }
                int result = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                if (result < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1006";
                    errMsg = "插入数据失败，请联系管理员！";
                    return false;
                }

            }
            if (tableName.Equals("户表_工程发票记录表"))
            {
                // The invoice's case number is found through the event that carries the same 受理号.
                // This is the number BeforeTableInsert already required to exist.
                string gcdh = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format(@"select t.工单编号 from 户表报装事件表 t join  户表_工程发票记录表 t1 on t.受理号=t1.受理号
                                 where  (t1.是否删除<>1 or t1.是否删除 is null) and t1.id='{0}'", EscapeLiteral(id))));
                string updateCodeSql = string.Format("update 户表_工程发票记录表 set 工单编号='{0}' where id='{1}'", EscapeLiteral(gcdh), EscapeLiteral(id));
                int count = DataBaseHelper.ExecuteNonQuery(updateCodeSql);

            }
            #endregion

            #region  付费编号自动生成时间，从付费页直接进入会生成付费记录
            // The inserted payment row is loaded by ID and passed through UpdatePayDetail. A
            // failure overwrites errMsg and leaves statusCode as UpdatePayDetail set it.
            if (tableName.Equals("户表_用户付费信息表"))
            {
                PaymentDetail detail = new PaymentDetail();
                MeterPayOper payOper = new MeterPayOper();
                detail = payOper.GetPaymentRecord("ID", id, out errMsg);
                int result = payOper.UpdatePayDetail(detail, out statusCode, out errMsg);
                if (result < 0 || errMsg != "")
                {
                    errMsg = "未查询到付费信息，添加付费记录失败！";
                    Logger.Append(DateTime.Now, "", "PayingDetail ", 1, "通知交费接口调用失败！", "付费信息详情：" + JsonConvert.SerializeObject(detail) + "错误信息：" + errMsg, DBTool.GetClientIP());
                    return false;
                }

            }
            #endregion

            #region 工单表插入表
            if (tableName.Equals("户表_用户信息整合表"))
            {

                var updateGisSql = "";
                // Reads the GIS case number of every row that shares the new row's 工单编号, including
                // the new row itself.
                string selectUserGisNOSql = $@"select GIS工单编号 from {tableName} where 工单编号 = (select 工单编号 from {tableName} where ID = '{EscapeLiteral(id)}')";
                DataTable dt = DataBaseHelper.ExecuteDataTable(selectUserGisNOSql, out errMsg);
                if (dt != null && string.IsNullOrWhiteSpace(errMsg))
                {
                    //获取客户信息表第一个GIS编号
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];
                        var gisCaseNo = DBTool.ToString(row["GIS工单编号"]);
                        if (!string.IsNullOrEmpty(gisCaseNo))
                        {
                            updateGisSql = gisCaseNo;
                            break;
                        }
                    }
                }
                //将gis编号更新到工单表
                if (updateGisSql != "")
                {
                    string updateUserGisNOSql = $@"update 户表_用户信息整合表 set GIS工单编号 = '{EscapeLiteral(updateGisSql)}' where ID = '{EscapeLiteral(id)}'";
                    DataBaseHelper.ExecuteNonQuery(updateUserGisNOSql, out errMsg);
                }
                //插入表之前自动生成新的水表集号

                var insertFlag = InsertNewMeterNo(id, nodeMeta, out statusCode, out errMsg);
                if (!insertFlag)
                {
                    return false;
                }
                // 新增GIS案件，需要调用SH3H的安装信息录入和分户信息录入
                DataRow[] rows = DesignChangeOper.GetUserInfoRow(id);
                // This SH3H registration does not check 开通接口. Rows with IsConfirm = 1 are edited
                // and all others are added, and both results are ignored.
                if (rows != null)
                {
                    List<DataRow> 已确认 = new List<DataRow>();
                    List<DataRow> 未确认 = new List<DataRow>();
                    foreach (DataRow item in rows)
                    {
                        int struta = DBTool.ToInt(item["IsConfirm"]);
                        if (struta == 1)
                        {
                            已确认.Add(item);
                        }
                        else
                        {
                            未确认.Add(item);
                        }
                    }
                    if (未确认.Count > 0)
                    {
                        DesignChangeOper.AddUser3H(未确认.ToArray(), CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(operUid)));
                    }
                    if (已确认.Count > 0)
                    {
                        DesignChangeOper.EditUser3H(已确认.ToArray(), CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(operUid)));
                    }

                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Runs before a row is deleted. A progress row triggers a recompute of the case's paid
        /// total, and a failed recompute blocks the delete. With the interface on, deleting a
        /// confirmed user row depends on the result of the SH3H delete call.
        /// </summary>
        public override bool BeforeTableDelete(string tableName, string id, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            if (tableName.Equals("户表_施工进度款详情"))
            {
                var updateRes = UpdateTotalPayed(tableName, id, out statusCode, out errMsg);
                if (!updateRes) return false;// 停止更新
            }
            string enable3HInterface = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("开通接口");
            if ("1" == enable3HInterface)
            {
                //调用签出回调:户表_用户信息整合表
                if (tableName.Equals("户表_用户信息整合表"))
                {
                    DataRow[] rows = DesignChangeOper.GetUserInfoRow(id);
                    if (rows != null && rows.Length != 0)
                    {
                        if (DBTool.ToInt(rows[0]["IsConfirm"]) == 1)
                        {
                            // Only a confirmed user (IsConfirm = 1) is deleted in SH3H. The delete
                            // goes ahead exactly when that call returns true.
                            return DesignChangeOper.DelUser3H(rows, CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(operUid)));
                        }
                    }
                }
            }
            return true;
        }

        public bool UpdateTotalPayed(string tableName, string id, out string statusCode, out string errMsg)
        {
            // Sums 同意金额 over the non-deleted progress rows of the case that owns row `id`, and
            // writes it to 施工进度款已付总金额 on 户表报装工单表. No matching rows means no update and a true
            // result; a query or update error returns false with "1008".
            statusCode = "0000";
            errMsg = "";
            #region 获取合计金额
            string sql = string.Format(@"select 工单编号,SUM(同意金额)同意金额总计 from 户表_施工进度款详情 
                        where 工单编号 in (select 工单编号 from 户表_施工进度款详情 where ID ={0}) 
                        and (是否删除<>1 or 是否删除 is null) group by 工单编号", "'" + EscapeLiteral(id) + "'");

            DataTable dtSum = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dtSum == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误";
                return false;
            }
            if (dtSum.Rows.Count > 0)
            {
                // With rows from the grouped query, only the first group is used. The sum goes
                // into the SQL unquoted as a decimal.
                sql = string.Format(@"update 户表报装工单表 set 施工进度款已付总金额={0} where 工单编号='{1}'", DBTool.ToDecimal(dtSum.Rows[0]["同意金额总计"]), EscapeLiteral(DBTool.ToString(dtSum.Rows[0]["工单编号"])));

                if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) < 0 || errMsg != "")
                {
                    statusCode = "1008";
                    errMsg = "更新户表报装工单表总金额失败！";
                    return false;
                }
            }
            #endregion
            return true;
        }

        #endregion

        #region 各步骤移交后过滤可选节点

        /// <summary>
        /// Keeps only the direct children of `node` whose Text is in the list. A null or empty list
        /// leaves the children unchanged instead of clearing them, and deeper levels are not
        /// filtered.
        /// </summary>
        private void filterNode(ref TreeNodeSerializable node, List<string> remainNodeNames)
        {
            if (node == null || node.ChildNodes == null || remainNodeNames == null || remainNodeNames.Count == 0)
            {
                return;
            }

            List<TreeNodeSerializable> nodesToRemain = new List<TreeNodeSerializable>();
            foreach (TreeNodeSerializable c in node.ChildNodes)
            {
                if (remainNodeNames.Contains(c.Text))
                {
                    nodesToRemain.Add(c);
                }
            }

            node.ChildNodes = nodesToRemain.ToArray();
        }

        /// <summary>
        /// 过滤子节点以仅包含指定的角色对应的用户
        /// </summary>
        /// <param name="isRole">指定名称是角色还是机构，默认为机构</param>
        private void filterNodeByRole(ref TreeNodeSerializable node, string roleName, bool isRole = false)
        {
            // Keeps only the children whose Text equals the user name of a member of the named
            // group. With isRole false the group must have 类型 '1'; with true, any other 类型. A
            // blank name leaves the node unchanged.
            if (node == null || node.ChildNodes == null || roleName == null || string.IsNullOrWhiteSpace(roleName))
                return;

            string sql = @"select A.用户ID,A.名称 as 用户名称,C.名称 from flow_users A join flow_user_role B on A.用户ID= B.用户ID
                            join flow_groups C on B.机构ID = C.机构ID where C.类型 = '1' and C.名称 = '" + EscapeLiteral(roleName) + "'";
            if (isRole)
                sql = @"select A.用户ID,A.名称 as 用户名称,C.名称 from flow_users A join flow_user_role B on A.用户ID= B.用户ID
                            join flow_groups C on B.机构ID = C.机构ID where C.类型 <> '1' and C.名称 = '" + EscapeLiteral(roleName) + "'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            List<TreeNodeSerializable> child = new List<TreeNodeSerializable>();

            foreach (TreeNodeSerializable c in node.ChildNodes)
            {
                // DataTable.Select takes a filter expression, so the child's text is quote-doubled
                // to stay inside the string literal.
                DataRow[] dr = dt.Select("用户名称 = '" + EscapeLiteral(c.Text) + "'");
                if (dr == null || dr.Length == 0)
                    continue;
                child.Add(c);
            }

            node.ChildNodes = child.ToArray();
        }

        /// <summary>
        /// 优先过滤表单数据，用表单数据上面的数据的情况下再查询数据表
        /// </summary>
        /// <param name="whereClause">仅传sql的数据表查询条件即可，where 1=1不用添加在whereClause中</param>
        private static Dictionary<string, string> getTableFieldValue(List<string> fieldNames, List<TableValue> tableValues, string tableName, string whereClause)
        {
            // Form values win. The table is queried only when the form lacks some requested
            // fields, and it only fills the missing ones. The result may hold fewer keys than
            // requested when the table query finds no row.
            Dictionary<string, string> flds = getFieldValueFromForm(fieldNames, tableValues);
            if (flds.Count < fieldNames.Count)
            {
                Dictionary<string, string> tbs = getFieldValueFromTable(tableName, fieldNames, whereClause);
                foreach (string key in tbs.Keys)
                {
                    if (!flds.ContainsKey(key))
                        flds.Add(key, tbs[key]);
                }
            }

            return flds;
        }

        /// <summary>
        /// 从提交的工单信息中获取需要的数据
        /// </summary>
        private static Dictionary<string, string> getFieldValueFromForm(List<string> fieldNames, List<TableValue> tableValues)
        {
            // Returns one entry per submitted field whose name is requested. A field name
            // submitted twice makes Dictionary.Add throw.
            Dictionary<string, string> ret = new Dictionary<string, string>();
            if (fieldNames == null || fieldNames.Count == 0 || tableValues == null || tableValues.Count == 0)
                return ret;
            
            foreach (TableValue tb in tableValues)
            {
                if (fieldNames.Contains(tb.FieldName))
                {
                    ret.Add(tb.FieldName, tb.FieldValue);
                }
            }

            return ret;
        }

        /// <summary>
        /// 从数据表查询需要的凭单数据
        /// </summary>
        /// <param name="tableName">不用带数据库名前缀</param>
        /// <param name="whereClause">仅传sql的数据表查询条件即可，where 1=1不用添加在whereClause中</param>
        private static Dictionary<string, string> getFieldValueFromTable(string tableName, List<string> fieldNames, string whereClause)
        {
            // Reads the requested columns from the first matching row and returns an empty
            // dictionary when any input is missing, no row matches, or the query reports an error.
            // Table name, column names and where clause go into the SQL as given.
            Dictionary<string, string> ret = new Dictionary<string, string>();
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(whereClause)
                || fieldNames == null || fieldNames.Count == 0)
                return ret;

            string sql = string.Format("SELECT TOP 1 {0} FROM {1} WHERE {2}", string.Join(",", fieldNames), tableName, whereClause);
            string errMsg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || dt.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
                return ret;

            DataRow row = dt.Rows[0];
            foreach (string c in fieldNames)
            {
                ret.Add(c, DBTool.ToString(row[c]));
            }

            return ret;
        }
        #endregion

        #region 移交后节点过滤
        /// <summary>
        /// 户表报装项目，移交时按工程信息过滤可选节点
        /// </summary>
        public override bool AfterGetHandoverTree(ref TreeNodeSerializable node, MwCaseStep step, string flowName, string nodeName, long stepID, long direction, string station, out string statusCode, out string errMsg, List<TableValue> tvs = null)
        {
            // Narrows the next-node tree for forward handovers in 户表报装 using the project's
            // amounts, 分中心 and 施工单位. Every other flow, or a backward handover, gets the tree
            // unchanged. It always returns true.
            statusCode = "0000";
            errMsg = "";

            #region 审核过滤
            // The where clause is built once from the step's case number and used by every lookup
            // below.
            if (string.Equals("户表报装", flowName) && direction > 0)
            {
                string table = "户表报装工单表";
                string where = string.Format(@"工单编号='{0}'", EscapeLiteral(step.CaseNo));

                List<string> fieldNames = new List<string>();
                Dictionary<string, string> dr;
                List<string> remainNode = new List<string>();

                float fprice = 0, zzprice = 0;
                string fzxValue = "", zdValue = "";
                TreeNodeSerializable child;
                string nodeTitle;
                switch (nodeName)
                {
                    case "分中心项目审核":
                        fieldNames.Add("分中心");
                        dr = getTableFieldValue(fieldNames, tvs, table, where);
                        fzxValue = DBTool.ToString(dr["分中心"]);
                        // The tree is assumed to have the candidate users under
                        // ChildNodes[0].ChildNodes[0]; only those under the project's 分中心 stay.
                        child = node.ChildNodes[0].ChildNodes[0];
                        // 2024-10-14 过滤掉非本分中心的维护队人员
                        filterNodeByRole(ref child, fzxValue);
                        node.ChildNodes[0].ChildNodes[0] = child;
                        break;
                    case "勘察资料":
                        fieldNames.Add("建议性质");
                        fieldNames.Add("是否需要财政审批");
                        fieldNames.Add("预算工程款");
                        fieldNames.Add("签订合同工程款");
                        fieldNames.Add("分中心");
                        dr = getTableFieldValue(fieldNames, tvs, table, where);
                        // A missing or unparseable amount leaves 0, which takes the low-amount
                        // branch.
                        float.TryParse(dr["预算工程款"], out fprice);
                        float.TryParse(dr["签订合同工程款"], out zzprice);
                        fzxValue = DBTool.ToString(dr["分中心"]);
                        // Below 30000 the route is 分中心项目审核 and its users are then narrowed to the
                        // project's 分中心. For example, 25000 keeps that node, while 30000 or more
                        // keeps only 客服部合同初审.
                        if (fprice < 30000)
                        {
                            remainNode.Add("分中心项目审核");
                        }
                        else
                        {
                            remainNode.Add("客服部合同初审");
                        }
                        filterNode(ref node, remainNode);
                        if (fprice < 30000)
                        {
                            child = node.ChildNodes[0].ChildNodes[0];
                            // 2024-10-14 过滤掉非本分中心的维护队人员
                            filterNodeByRole(ref child, fzxValue);
                            node.ChildNodes[0].ChildNodes[0] = child;
                        }

                        break;

                    case "客服部合同审核"://待移交节点：客服部
                        fieldNames.Add("签订合同工程款");
                        dr = getTableFieldValue(fieldNames, tvs, table, where);
                        float.TryParse(dr["签订合同工程款"], out zzprice);
                        // The contract amount picks one route. For example, 2500000 gives 经营科预算审核,
                        // 300000 gives 中型合同审核 and 150000 gives 通知缴费.
                        if (zzprice >= 2000000)
                        {
                            remainNode.Add("经营科预算审核");
                        }
                        else if (zzprice >= 200000)
                        {
                            remainNode.Add("中型合同审核");
                        }
                        else
                        {
                            remainNode.Add("通知缴费");
                        }
                        filterNode(ref node, remainNode);
                        break;
                    case "中型合同审核":
                        fieldNames.Add("签订合同工程款");
                        dr = getTableFieldValue(fieldNames, tvs, table, where);
                        float.TryParse(dr["签订合同工程款"], out zzprice);
                        // From 中型合同审核, 500000 or more goes to 大型合同审核 and smaller amounts go to
                        // 通知缴费.
                        if (zzprice >= 500000)
                        {
                            remainNode.Add("大型合同审核");
                        }
                        else
                        {
                            remainNode.Add("通知缴费");
                        }
                        filterNode(ref node, remainNode);
                        break;
                    case "施工派工":
                        fieldNames.Add("分中心");
                        fieldNames.Add("施工单位");
                        dr = getTableFieldValue(fieldNames, tvs, table, where);
                        fzxValue = DBTool.ToString(dr["分中心"]);
                        zdValue = DBTool.ToString(dr["施工单位"]);
                        nodeTitle = node.ChildNodes[0].ChildNodes[0].Text;
                        // Which of the first two groups is the technician group is decided by
                        // whether the first group's text contains 技术员. That group is filtered by
                        // 分中心, and the other group is filtered by 施工单位 with isRole true.
                        if (nodeTitle.Contains("技术员"))
                        {
                            child = node.ChildNodes[0].ChildNodes[0];
                            TreeNodeSerializable child2 = node.ChildNodes[0].ChildNodes[1];
                            // 2024-10-14 过滤掉非本分中心的维护队人员
                            filterNodeByRole(ref child, fzxValue);
                            node.ChildNodes[0].ChildNodes[0] = child;
                            filterNodeByRole(ref child2, zdValue, true);
                            node.ChildNodes[0].ChildNodes[1] = child2;
                        }
                        else
                        {
                            child = node.ChildNodes[0].ChildNodes[1];
                            TreeNodeSerializable child2 = node.ChildNodes[0].ChildNodes[0];
                            // 2024-10-14 过滤掉非本分中心的维护队人员
                            filterNodeByRole(ref child, fzxValue);
                            node.ChildNodes[0].ChildNodes[1] = child;
                            filterNodeByRole(ref child2, zdValue, true);
                            node.ChildNodes[0].ChildNodes[0] = child2;
                        }
                        break;
                    default:
                        break;
                }

                // 验收选择节点优化
                if (node.ChildNodes.Length == 1 && node.ChildNodes[0].Text == "通知缴费")
                {
                    // fieldNames still holds the fields from the switch case above; 预算工程款 is
                    // appended to them and everything is looked up again.
                    fieldNames.Add("预算工程款");
                    dr = getTableFieldValue(fieldNames, tvs, table, where);
                    float.TryParse(dr["预算工程款"], out fprice);
                    if (fprice <= 30000)
                    {
                        TreeNodeSerializable fzxShenHeNode = node.ChildNodes[0];
                        filterNode(ref fzxShenHeNode, new List<string>() { "分中心项目审核" });
                        node.ChildNodes[0] = fzxShenHeNode;
                    }
                    else
                    {
                        TreeNodeSerializable fzxShenHeNode = node.ChildNodes[0];
                        filterNode(ref fzxShenHeNode, new List<string>() { "客服部" });
                        node.ChildNodes[0] = fzxShenHeNode;
                    }
                }
            }
            #endregion


            return true;
        }

        #endregion
    }
}
