/*
 * Implements IProjectManageREST as a set of thin adapters over operation classes such as
 * WorkFlowManageOper, ProjectApproval, ProjectManageOper, InstallWaterMeterOper, HBConstruct,
 * StatisticManageOper, waterMeterSpssOper, MessageOper and TimeSettingOper. Nearly every method
 * turns its string paging arguments into integers with int.TryParse, creates one operation object
 * or calls a static member, and copies the status code and error message returned through out
 * parameters into a Results<T> or Status envelope. The class holds no fields, so each call stands
 * alone and builds its own operation objects. Three methods also run SQL directly through
 * DatabaseHelper.Instance: PostEventData, GetSGD and UpdateUserWaterTableData.
 */
namespace PelraRel
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using PelraRel.Code;
    using PelraRel.Code.DAL;
    using PelraRel.Code.Model;
    using MelveTec.WorkFlowDotNet.Utility;
    using Robot;
    using CityServer.Lawer;
    using TelnoDex;

    /// <summary>
    /// 项目管理服务接口
    /// </summary>
    public class ProjectManageREST : IProjectManageREST
    {
        public string test()
        {
            // Returns the same fixed string on every call and touches no database or operation
            // class, so its answer only shows that the method was reached.
            return "success";
        }


        ///流程步骤移交人
        public TreeNodeSerializable GetStepHandoverToUsers(CaseInfo caseInfo)
        {
            // Passes StepID, Direction and Station out of caseInfo, and also the whole caseInfo,
            // to the static GetHandoverTree. The tree comes back unwrapped, with no Results
            // envelope and no status fields. A null caseInfo throws a NullReferenceException here
            // when its members are read, before the call is made.
            return WorkFlowManageOper.GetHandoverTree(caseInfo.StepID, caseInfo.Direction, caseInfo.Station, caseInfo);
        }

        /// <summary>
        /// 获取办件表单数据
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public Results<FlowTableInfo> GetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName)
        {
            // The envelope is created first because its say member receives the status pair after
            // the call. The code relies on say already existing once the Results object is
            // constructed.
            Results<FlowTableInfo> result = new Results<FlowTableInfo>();
            string statusCode = "";
            string errMsg = "";

            WorkFlowManageOper oper = new WorkFlowManageOper();
            // GetFlowTableInfoForBH fills statusCode and errMsg through out parameters. Its return
            // value replaces getMe outright, so whatever the new Results held there is dropped
            // rather than merged.
            result.getMe = oper.GetFlowTableInfoForBH(eventCode, caseNo, flowName, nodeName, out statusCode, out errMsg);

            // The status pair is copied verbatim. This class never inspects or maps codes, so what
            // each code means is settled between the operation classes and the client.
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 案件概览获取办件表单数据
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public Results<FlowTableInfo> CaseOverviewGetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName)
        {
            Results<FlowTableInfo> result = new Results<FlowTableInfo>();
            string statusCode = "";
            string errMsg = "";

            WorkFlowManageOper oper = new WorkFlowManageOper();
            // Same envelope handling as GetFlowTableInfo, but the data comes from
            // CaseOverviewGetFlowTableInfoBH. A change to the wrapping in one of the two methods
            // usually belongs in the other as well.
            result.getMe = oper.CaseOverviewGetFlowTableInfoBH(eventCode, caseNo, flowName, nodeName, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 填报表数据提交
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public Results<string> PostEventData(EventInfoPostParam param)
        {
            // getMe is filled with three strings in a fixed order: the case number, the event
            // number and the raw flag. Clients read them by position, so this order must not
            // change.
            Results<string> result = new Results<string>();
            string errMsg = "";
            string statusCode = "";
            string flag = "";
            FlowConfigOper fc = new FlowConfigOper();
            // Saves the posted form through FlowConfigOper first. flag comes back from this call
            // and is used below as the ID of the stored row. statusCode is not passed here, so it
            // stays empty unless createCaseNo sets it later.
            fc.PostEventData(param, out flag, out errMsg);

            string caseNo = "";
            // The table name goes into the SQL text below as written rather than as a bound
            // parameter, so it must pass IsPlainIdentifier. A null or empty name fails, and so
            // does a name such as "dbo.T" that contains a dot.
            if (!IsPlainIdentifier(param.TableName))
            {
                // Returns early with only the message set. statusCode is still the empty string it
                // started with, and getMe holds none of the three positional values.
                result.say.errMsg = "表名无效";
                result.say.statusCode = statusCode;
                return result;
            }
            // The validated table name is placed after from, and flag is placed inside a quoted
            // literal. A null flag becomes an empty string and each single quote is doubled. For
            // example, flag "12" and table T give: select 事件编号 from T where ID='12'.
            string getSqlNo = string.Format("select 事件编号 from {0} where ID='{1}'", param.TableName, (flag ?? "").Replace("'", "''"));
            // Runs the lookup. Its errMsg out value replaces the message left by the save, because
            // the same variable is passed again.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(getSqlNo, out errMsg);
            // Reads the first row when the posted record exists under the id returned in flag;
            // otherwise the event number stays empty.
            string eventno = (dt != null && dt.Rows.Count > 0) ? dt.Rows[0]["事件编号"].ToString() : "";


            // Only a positive DBTool.ToInt(flag) leads to a case number. For flag "0", caseNo
            // stays empty and statusCode keeps its empty starting value.
            if (DBTool.ToInt(flag) > 0)
            {
                ProjectApproval projectOper = new ProjectApproval();
                // createCaseNo receives the table name and the numeric ID. Its statusCode and
                // errMsg become the response status, replacing the lookup's message.
                caseNo = projectOper.createCaseNo(param.TableName, DBTool.ToInt(flag), out statusCode, out errMsg);
            }
            // Index 0 holds the case number, which is empty when none was created. Index 1 holds
            // the event number from the lookup. Index 2 holds flag exactly as FlowConfigOper
            // returned it.
            result.getMe.Add(caseNo);
            result.getMe.Add(eventno);
             result.getMe.Add(flag.ToString());
            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            return result;
        }

        /// <summary>
        /// Accepts a name only when every character is a letter, a digit or an underscore.
        /// char.IsLetterOrDigit also accepts non-ASCII letters, so Chinese table names such as
        /// 户表报装工程信息表 pass. Spaces, dots, brackets, quotes and hyphens fail.
        /// </summary>
        private static bool IsPlainIdentifier(string name)
        {
            // Null and empty both return false, so an absent table name never reaches the SQL text
            // in PostEventData.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            foreach (char c in name)
            {
                // The scan stops at the first character that is not allowed. "T_1" passes all
                // three checks, while "T-1" returns false at the hyphen.
                if (!char.IsLetterOrDigit(c) && c != '_')
                {
                    return false;
                }
            }
            // Reached only when every character passed, which requires at least one character
            // because empty input returned earlier.
            return true;
        }

        /// <summary>
        /// 案件移交
        /// </summary>
        /// <param name="caseInfo">FlowInfoPostParam变更流程移交人修改</param>
        /// <returns></returns>
        public Results<string> CaseHandOver(FlowInfoPostParam caseInfo)
        {
            // ProjectApproval.CaseHandOver takes errMsg before statusCode. This is the reverse of
            // the ProjectManageOper calls later in this class, and the out arguments are written
            // in that order here.
            string statusCode = "";
            string errMsg = "";
            ProjectApproval projectOper = new ProjectApproval();

            Results<string> result = new Results<string>();
            // The single string returned by CaseHandOver becomes the only element of getMe,
            // appended to the list the new Results already holds.
            result.getMe.Add(projectOper.CaseHandOver(caseInfo, out errMsg, out statusCode));
            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            return result;
        }

        /// <summary>
        /// 发起部分审核
        /// </summary>
        /// <returns></returns>
        public Status LaunchPartAudit(string caseNo, string undertakeMen, string ids, string userId, string opinion)
        {
            string statusCode = "";
            string errMsg = "";
            Status result = new Status();
            // caseNo, undertakeMen, ids, userId and opinion are forwarded as raw strings. Any
            // splitting of ids or checking of users happens inside ProjectApproval.
            ProjectApproval projectOper = new ProjectApproval();

            // The response is a bare Status, so the caller learns the outcome only from statusCode
            // and errMsg. As in the other ProjectApproval calls, errMsg comes before statusCode.
            int jj = projectOper.LaunchPartAudit(caseNo, undertakeMen, ids, userId, opinion, out errMsg, out statusCode);
            result.errMsg = errMsg;
            result.statusCode = statusCode;
            return result;
        }

        /// <summary>
        /// 受理环节回退
        /// </summary>
        /// <returns></returns>
        public Status LaunchBackWork(string caseNo, string undertakeMen, string ids, string userId, string opinion)
        {
            string statusCode = "";
            string errMsg = "";
            Status result = new Status();
            ProjectApproval projectOper = new ProjectApproval();
            // Same argument list and out order as LaunchPartAudit, but routed to
            // ProjectApproval.LaunchBackWork. Only the status pair reaches the caller.
            int jj = projectOper.LaunchBackWork(caseNo, undertakeMen, ids, userId, opinion, out errMsg, out statusCode);
            result.errMsg = errMsg;
            result.statusCode = statusCode;
            return result;
        }

        /// <summary>
        /// 获取申请信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="state"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<ProjectApprovalModel> GetLaunchNoHandlerEvent(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string state, string eventInfo, string userName,
                                                                           string caseNo, string dateFrom, string dateTo)
        {
            Results<ProjectApprovalModel> re = new Results<ProjectApprovalModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            // int.TryParse leaves 0 in the target when the text is null, empty or not a whole
            // number. A missing pageSize or pageIndex therefore reaches ProjectApproval as 0.
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectApproval oper = new ProjectApproval();
            // The filters go through unchanged as strings. Besides the page of rows, the operation
            // reports the total matching count through totalNum.
            List<ProjectApprovalModel> result = oper.GetLaunchNoHandlerEvent(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, state, eventInfo, userName,
                                                                           caseNo, dateFrom, dateTo,
                                                                           out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // Paging metadata is attached only when both numbers are positive. With pageSize "20"
            // and pageIndex "3", currentPageIndex becomes 3 and totalRcdNum the reported total.
            // With pageIndex "0" or "x", both fields keep whatever Results starts with.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 删除受理中的申请事件
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public Results<int> DeleteLaunchNoHandlerEvent(ProjectApprovalModel caseInfo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<int> result = new Results<int>();
            ProjectApproval projectOper = new ProjectApproval();
            // The int that DeleteLaunchNoHandlerEvent returns is the single element of getMe. The
            // whole caseInfo model is passed through, and errMsg again precedes statusCode.
            result.getMe.Add(projectOper.DeleteLaunchNoHandlerEvent(caseInfo, out errMsg, out statusCode));
            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            return result;
        }

        /// <summary>
        /// 获取申请信息
        /// </summary>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public Results<ProjectApprovalModel> GetProjectApprovalInfo(string bizName)
        {
            Results<ProjectApprovalModel> re = new Results<ProjectApprovalModel>();
            string statusCode = "";
            string errMsg = "";

            ProjectApproval oper = new ProjectApproval();
            // A single model is fetched by bizName, with statusCode before errMsg as in the
            // ProjectManageOper style of call.
            ProjectApprovalModel result = oper.GetProjectApprovalInfo(bizName, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            // The model is wrapped as a one-element list. If the operation returns null, getMe
            // holds one null entry rather than being empty, because List.Add accepts null.
            re.getMe.Add(result);
            return re;
        }

        /// <summary>
        /// Uses ResultWithoutData, with a numeric ResultCode and a ResultMessage, instead of the
        /// say pair used by most methods here. Clients of this endpoint read a different shape.
        /// </summary>
        public ResultWithoutData SyncEventInfo(FlowInfoPostParam param)
        {
            ResultWithoutData re = new ResultWithoutData();
            int resut = -200;
            string msg = "";

            // The static SyncEventInfo assigns both the numeric code and the message through its
            // out parameters, and they are copied into the envelope below.
            ProjectManageOper.SyncEventInfo(param, out resut, out msg);

            re.ResultMessage = msg;
            re.ResultCode = resut;
            return re;
        }

        /// <summary>
        /// 工程项目信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="state"></param>
        /// <param name="activeName"></param>
        /// <param name="caseNo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<ProjectInfoModel> GetProjectInfoWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string state, string activeName,
                                                                           string caseNo, string projectInfo, string dateFrom, string dateTo)
        {
            Results<ProjectInfoModel> re = new Results<ProjectInfoModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            // Blank or non-numeric paging text turns into 0 here, which is passed on as 0 rather
            // than rejected.
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectManageOper oper = new ProjectManageOper();
            // The argument order mirrors the method's parameters: paging, sort, state and category
            // filters, case number, free-text project filter, date range, then the out values.
            List<ProjectInfoModel> result = oper.GetProjectInfoWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, state, activeName, caseNo, projectInfo, dateFrom, dateTo,
                                                                           out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // Same paging rule as the other list methods: the page index and total appear only
            // when both parsed numbers are greater than zero.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 获取项目类别
        /// </summary>
        /// <returns></returns>
        public Results<string> GetProjectActiveName()
        {
            string statusCode = "";
            string errMsg = "";
            Results<string> re = new Results<string>();

            ProjectManageOper oper = new ProjectManageOper();
            // Takes no filter and no paging, so the whole list of names comes back in one call and
            // replaces getMe.
            List<string> result = oper.GetProjectActiveName(out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            return re;
        }

        /// <summary>
        /// 获取挖掘面积确认信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public Results<MapHookModel> GetMapHookWithPaging(string pageSize, string pageIndex, string sortFields,string direction, string caseNo)
        {
            Results<MapHookModel> re = new Results<MapHookModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            // Parses the paging text before the call. The single filter caseNo is passed as given,
            // even when empty.
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectManageOper oper = new ProjectManageOper();
            List<MapHookModel> result = oper.GetMapHookWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, caseNo,
                                                                           out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // For pageSize "10" and pageIndex "2", the response carries currentPageIndex 2 and the
            // total from GetMapHookWithPaging. A zero in either value leaves both fields unset.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }


        /// <summary>
        /// 项目报装信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseNo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<PipeProjectInfoModel> GetPipeProjectInfoWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string projectSource,
                                                                           string caseNo, string projectInfo, string dateFrom, string dateTo,
                                                                           string nodeName)
        {
            Results<PipeProjectInfoModel> re = new Results<PipeProjectInfoModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectManageOper oper = new ProjectManageOper();
            // nodeName comes last among the filters, after the date range, and projectSource takes
            // the place that state holds in other list methods. The order here must match the
            // operation's signature.
            List<PipeProjectInfoModel> result = oper.GetPipeProjectInfoWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, projectSource, caseNo, projectInfo,
                                                                           dateFrom, dateTo, nodeName,
                                                                           out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // Paging fields are set only for positive size and index. This lets a client ask for
            // the unpaged form with zeros and still receive rows without page data.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        //项目支付查询（项目状态按拨付单类型分类）
        public Results<PaymentManage> GetPojPaymentWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string caseno, string paymentType, string getMoneyUnit)
        {
            Results<PaymentManage> re = new Results<PaymentManage>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectManageOper oper = new ProjectManageOper();
            // Forwards the case number, payment type and receiving unit as filters, alongside
            // paging and sorting.
            List<PaymentManage> result = oper.GetPojPaymentWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, caseno,paymentType, getMoneyUnit,
                                                                           out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // Same guard: a positive size and index are both required before currentPageIndex and
            // totalRcdNum are written.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 项目支付查询（计算分配金额）
        /// </summary>
        /// <param name="caseno"></param>
        /// <returns></returns>
        public Results<float> GetProjectPaymentMoney(string caseno, string paymentType,string getMoneyUnit)
        {
            Results<float> re = new Results<float>();

            string statusCode = "0000";
            string errMsg = "";         

            ProjectManageOper oper = new ProjectManageOper();
            // The amount comes back as a list of float values that replaces getMe whole. How many
            // entries it holds is decided by GetProjectPaymentMoney.
            re.getMe = oper.GetProjectPaymentMoney(caseno, paymentType,getMoneyUnit, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }

        /// <summary>
        /// 获取支付类型
        /// </summary>
        /// <returns></returns>
        public Results<string> GetPaymentTypes()
        {
            Results<string> re = new Results<string>();

            string statusCode = "0000";
            string errMsg = "";

            // Calls a static member of ProjectManageOper, so no instance is created. The returned
            // list becomes getMe unchanged.
            re.getMe = ProjectManageOper.GetPaymentTypes(out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }

        /// <summary>
        /// 获取项目流程节点
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public Results<string> GetProjectFlowNodes(string flowName)
        {
            Results<string> re = new Results<string>();

            string statusCode = "0000";
            string errMsg = "";

            // Static lookup keyed only by flowName; the node names it returns fill getMe directly.
            re.getMe = ProjectManageOper.GetProjectFlowNodes(flowName, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }

        /// <summary>
        /// 获取项目主表表名
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public Results<string> GetProjectMainTblByFlowInfo(string flowName, string nodeName)
        {
            Results<string> re = new Results<string>();

            string statusCode = "0000";
            string errMsg = "";

            // Static lookup keyed by flow and node names. The result is a list of strings even
            // though one table name is usually expected, so the client picks the entry it needs.
            re.getMe = ProjectManageOper.GetProjectMainTblByFlowInfo(flowName, nodeName, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }


        /// <summary>
        /// 根据项目名称和节点名称获取表结构信息
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public Results<PojModifyModel> GetProjectMainTblInfoByCaseNoAndFlowInfo(string caseno, string flowName, string nodeName)
        {
            Results<PojModifyModel> re = new Results<PojModifyModel>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // Returns the PojModifyModel list for a case at a given flow node, wrapped with the
            // operation's status pair and no paging.
            re.getMe = oper.GetProjectMainTblInfoByCaseNoAndFlowInfo(caseno, flowName, nodeName, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userInfo">用户地址、用户编号或用户姓名</param>
        /// <returns></returns>
        public Results<UserInfoModel> GetPrjUserInfoWithPaging(string pageSize, string pageIndex, string sortFields,string direction,
            string fileNo, string isOnFlow, string isSync, string caseno,string subcaseno, string userInfo, string state, string checkMan,int isBack)
        {
            Results<UserInfoModel> re = new Results<UserInfoModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            // Converts paging text to numbers. The other thirteen filters, including the int
            // isBack, are passed on without conversion.
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectManageOper oper = new ProjectManageOper();
            // isBack arrives already typed as int, unlike the string paging values, and goes
            // through unchanged next to the text filters.
            List<UserInfoModel> result = oper.GetPrjUserInfoWithPaging(pageSizeInt, pageIndexInt, sortFields, direction, fileNo,isOnFlow,isSync, caseno,subcaseno,userInfo,
                                                                            state, checkMan, isBack,
                                                                            out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // Page index and total are filled only for positive size and index, as in the other
            // paged list methods of this class.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 获取预报装用户信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userInfo"></param>
        /// <returns></returns>
        public Results<UserInfoModel> GetOldUserInfoWithPaging(string pageSize, string pageIndex,
                                                            string sortFields, string direction, string userInfo)
        {
            Results<UserInfoModel> re = new Results<UserInfoModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectManageOper oper = new ProjectManageOper();
            // userInfo is the only filter and is passed as one string. Splitting it into address,
            // number or name is left to GetOldUserInfoWithPaging.
            List<UserInfoModel> result = oper.GetOldUserInfoWithPaging(pageSizeInt, pageIndexInt, sortFields, direction,
                                                                         userInfo,
                                                                         out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 通过用户档案编号获取水表信息
        /// </summary>
        /// <param name="fileCode"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public Results<int> GetPrjUserInfoByFileCode(string fileCode,string caseNo)
        {
            Results<int> re = new Results<int>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // Returns a list of integers for the file code and case number. Their meaning is
            // defined by GetPrjUserInfoByFileCode, and this method only wraps them.
            List<int> result = oper.GetPrjUserInfoByFileCode(fileCode, caseNo, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            return re;
        }

         /// <summary>
        /// 通过用户档案编号获取预报装业务办理清单原用户信息
        /// </summary>
        /// <param name="fileCode"></param>
        /// <returns></returns>
        public Results<UserInfoModel> GetUserInfoByFileCode(string fileCode)
        {
            Results<UserInfoModel> re = new Results<UserInfoModel>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // Looks up by file code alone, with no case number, and wraps the resulting model
            // list.
            List<UserInfoModel> result = oper.GetUserInfoByFileCode(fileCode,out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            return re;
        }

        /// <summary>
        /// 用户信息有差异返回文件地址
        /// </summary>
        /// <param name="id"></param>
        /// <param name="caseno"></param>
        /// <returns></returns>
        public Results<string> ExportUserInfo(string id,string caseno)
        {
            Results<string> re = new Results<string>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // The string list from ExportUserInfo replaces getMe unchanged. Any file writing
            // happens inside the operation class.
            re.getMe = oper.ExportUserInfo(id, caseno, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            return re;
        }


        /// <summary>
        /// 用户档案水表信息远传导出用水量
        /// </summary>
        /// <param name="caseno"></param>
        /// <returns></returns>
        public Results<string> ExportUserMeterInfo(string caseno)
        {
            Results<string> re = new Results<string>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // Exports by case number only. The returned strings reach the client as getMe with the
            // status pair.
            re.getMe = oper.ExportUserMeterInfo(caseno, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            return re;
        }

        /// <summary>
        /// 用户档案水表信息远传打印
        /// </summary>
        /// <param name="caseno"></param>
        /// <returns></returns>
        public Results<UserMeterInfoModel> ExportUserMeterPrint(string caseno)
        {
            Results<UserMeterInfoModel> re = new Results<UserMeterInfoModel>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // Same input as ExportUserMeterInfo, but the result is typed UserMeterInfoModel rows
            // rather than strings.
            re.getMe = oper.ExportUserMeterPrint(caseno, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            return re;
        }

        /// <summary>
        /// 导入用户
        /// </summary>
        /// <param name="caseno"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Results<string> ImportUserInfo(string caseno, string filePath)
        {
            Results<string> re = new Results<string>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // filePath is forwarded as given. This method neither checks that the file exists nor
            // opens it. Reading and importing are done by ImportUserInfo.
            re.getMe = oper.ImportUserInfo(caseno, filePath, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            return re;
        }

        /// <summary>
        /// 获取质保金信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Results<QualityGuaranteeDepositModel> GetQualityGuaranteeDepositWithPaging(string pageSize, string pageIndex,
                                                            string sortFields, string direction, string quickIndex, string dateFrom, string dateTo,
                                                            string confirmCondition, string expireType)
        {
            Results<QualityGuaranteeDepositModel> re = new Results<QualityGuaranteeDepositModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int money = 0;
            // money is filled by the operation's last out parameter. Only the rows, total and
            // status pair are placed in the response.
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectManageOper oper = new ProjectManageOper();
            // The out arguments follow a fixed order: totalNum, statusCode, errMsg, then money.
            // Changing the operation's signature requires matching this order.
            List<QualityGuaranteeDepositModel> result = oper.GetQualityGuaranteeDepositWithPaging(pageSizeInt, pageIndexInt, sortFields, direction,
                                                                         quickIndex, dateFrom, dateTo, confirmCondition, expireType, out totalNum, out statusCode, out errMsg, out money);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                // The total is reported only when both paging numbers are positive, so an unpaged
                // request carries rows but no count.
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 获取管径工程项目的质保金信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Results<QualityGuaranteeDepositModel> GetSGQualityGuaranteeDepositWithPaging(string pageSize, string pageIndex,
                                                            string sortFields, string direction, string quickIndex, string dateFrom, string dateTo,
                                                            string confirmCondition, string expireType)
        {
            Results<QualityGuaranteeDepositModel> re = new Results<QualityGuaranteeDepositModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int money = 0;
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectManageOper oper = new ProjectManageOper();
            // Same arguments and envelope as GetQualityGuaranteeDepositWithPaging; only the
            // operation method differs. Changes to one usually apply to the other and to
            // GetRefundOfDeposit.
            List<QualityGuaranteeDepositModel> result = oper.GetSGQualityGuaranteeDepositWithPaging(pageSizeInt, pageIndexInt, sortFields, direction,
                                                                         quickIndex, dateFrom, dateTo, confirmCondition, expireType, out totalNum, out statusCode, out errMsg, out money);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                // Positive size and index are required before currentPageIndex and totalRcdNum are
                // set.
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 获取退还朋归属项目的质保金信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Results<QualityGuaranteeDepositModel> GetRefundOfDeposit(string pageSize, string pageIndex,
                                                            string sortFields, string direction, string quickIndex, string dateFrom, string dateTo,
                                                            string confirmCondition, string expireType)
        {
            Results<QualityGuaranteeDepositModel> re = new Results<QualityGuaranteeDepositModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int money = 0;
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectManageOper oper = new ProjectManageOper();
            // Third method with the same nine inputs and four out values, routed to
            // GetRefundOfDeposit.
            List<QualityGuaranteeDepositModel> result = oper.GetRefundOfDeposit(pageSizeInt, pageIndexInt, sortFields, direction,
                                                                         quickIndex, dateFrom, dateTo, confirmCondition, expireType, out totalNum, out statusCode, out errMsg, out money);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                // As with the two deposit lists above, paging metadata is written only for
                // positive size and index.
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 质保金确认
        /// </summary>
        /// <param name="model">model对象</param>
        /// <param name="type">1，收缴欠款 2，代办管理费</param>
        /// <returns></returns>
        public Results<int> ConfirmInfo(QualityGuaranteeDepositModel model, string type)
        {
            Results<int> re = new Results<int>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // type is forwarded as text. The values listed in the doc comment are not checked
            // here, so any string reaches ConfirmInfo, and handling unknown types is up to that
            // method.
            int result = oper.ConfirmInfo(model, type, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe.Add(result);
            return re;
        }

        /// <summary>
        /// 退还质保金确认
        /// </summary>
        /// <param name="model">model对象</param>
        /// <returns></returns>
        public Results<int> RefundOfDepositConfirmInfo(QualityGuaranteeDepositModel model)
        {
            Results<int> re = new Results<int>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // Confirms using the model alone, with no type argument. The int result becomes the
            // single element of getMe.
            int result = oper.RefundOfDepositConfirmInfo(model,  out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe.Add(result);
            return re;
        }

        /// <summary>
        /// 获取质保金确认信息
        /// </summary>
        /// <param name="time"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public Results<QualityGuaranteeDepositModel> GetQualityGuaranteeDepositNoPaging(string time, string state)
        {
            Results<QualityGuaranteeDepositModel> re = new Results<QualityGuaranteeDepositModel>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // Returns every matching row with no paging, so currentPageIndex and totalRcdNum are
            // never set by this method.
            List<QualityGuaranteeDepositModel> result = oper.GetQualityGuaranteeDepositNoPaging(time,state, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            return re;
        }

        /// <summary>
        /// 预报装查看原用户信息
        /// </summary>
        /// <param name="fileCode">用户档案编号</param>
        /// <returns></returns>
        public Results<UserInfoModel> GetPrjOldUserInfo( string fileCode, string caseCode)
        {
            Results<UserInfoModel> re = new Results<UserInfoModel>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // Passes fileCode and caseCode together. The case code narrows the lookup compared
            // with GetUserInfoByFileCode, which takes the file code alone.
            List<UserInfoModel> result = oper.GetPrjOldUserInfo(fileCode, caseCode, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            return re;
        }

        /// <summary>
        /// 工程项目竣工信息同步
        /// </summary>
        /// <returns></returns>
        public Results<string> CompletionFigureInfoSync(string caseno, string flowName, string nodeName)
        {
            Results<string> re = new Results<string>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // The single string result is appended to getMe before the status pair is copied. The
            // order of these steps does not affect the response.
            string result = oper.CompletionFigureInfoSync(caseno, flowName, nodeName, out statusCode, out errMsg);
            re.getMe.Add(result);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            return re;
        }

        /// <summary>
        /// 获取管电司派人员名
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string GetSGD(string ID)
        {
            // Null, empty and whitespace-only IDs all return an empty string without touching the
            // database.
            if (string.IsNullOrWhiteSpace(ID))
            {
                return string.Empty;
            }
            else
            {               
                long idValue;
                // Only text that trims to a valid 64-bit integer goes on. " 42 " becomes 42, while
                // "42a" or a number beyond the range of long returns an empty string.
                if (!long.TryParse(ID.Trim(), out idValue))
                {
                    return string.Empty;
                }
                // The inner select takes the first 工单编号 of the 户表报装用户水表表 row with this ID. The
                // outer select reads 施工队 for that number from 户表报装工程信息表.
                string query = "select 施工队 from 户表报装工程信息表 where 工单编号=(select top(1) 工单编号 from 户表报装用户水表表 where ID={0})";
                // The parsed long is formatted into the text, not the raw ID string, so only an
                // optional minus sign and digits can reach the SQL.
                query = string.Format(query, idValue);

                // The first column of the first row, converted by DBTool.ToString, is returned as
                // a plain string without an envelope.
                return DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(query));
            }
        }

        /// <summary>
        /// 获取装表派工办件列表
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public Results<WatermeterPoj> GetInstallWaterMeterPojWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string userName)
        {
            Results<WatermeterPoj> re = new Results<WatermeterPoj>();
            string statusCode = "";
            string errMsg = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            // The parsed size and index are passed on, but the static method reports no total
            // count.
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            InstallWaterMeterOper oper = new InstallWaterMeterOper();
            // Calls the static GetInstallWaterMeterPojWithPaging. Because no totalNum is returned,
            // this response never carries currentPageIndex or totalRcdNum, even for valid paging
            // values.
            List<WatermeterPoj> result = InstallWaterMeterOper.GetInstallWaterMeterPojWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, userName,
                                                                           out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            // getMe is replaced by the returned list, and no paging block follows.
            re.getMe = result;

            return re;
        }


        /// <summary>
        /// 获取装表复查派工办件列表
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public Results<CheckWatermeterPoj> GetCheckWaterMeterPojWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string userName)
        {
            Results<CheckWatermeterPoj> re = new Results<CheckWatermeterPoj>();
            string statusCode = "";
            string errMsg = "";
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            InstallWaterMeterOper oper = new InstallWaterMeterOper();
            // Static call with the same inputs as the install dispatch list. Like that method, it
            // returns rows and status without page metadata.
            List<CheckWatermeterPoj> result = InstallWaterMeterOper.GetCheckWaterMeterPojWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, userName,
                                                                           out statusCode, out errMsg);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;

            return re;
        }

        /// <summary>
        /// 装表接口
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseno"></param>
        /// <param name="subcaseno"></param>
        /// <param name="state"></param>
        /// <param name="keyWord"></param>
        /// <returns></returns>
        public Results<InstallWaterMeterModel> GetInstallWaterMeterWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string isOnFlow,string caseno, string subcaseno, string state,string installMan, string keyWord)
        {
            Results<InstallWaterMeterModel> re = new Results<InstallWaterMeterModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            // Paging text is parsed before the call. The string isOnFlow, state and installMan
            // filters are forwarded with the keyword.
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            InstallWaterMeterOper oper = new InstallWaterMeterOper();
            // Arguments follow the operation's order: paging and sort, isOnFlow, caseno,
            // subcaseno, state, installMan, keyWord, then the out values.
            List<InstallWaterMeterModel> result = oper.GetInstallWaterMeterWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, isOnFlow, caseno, subcaseno, state, installMan, keyWord,
                                                                           out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // The total appears only when both paging numbers are positive. pageSize "15" with
            // pageIndex "1" yields currentPageIndex 1.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 设计稿维护信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseno"></param>
        /// <returns></returns>
        public Results<DesignPaperMaintainModel> GetDesignPaperMaintainWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string caseno)
        {
            Results<DesignPaperMaintainModel> re = new Results<DesignPaperMaintainModel>();
            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            InstallWaterMeterOper oper = new InstallWaterMeterOper();
            // caseno is the single filter. The list and its total come from InstallWaterMeterOper.
            List<DesignPaperMaintainModel> result = oper.GetDesignPaperMaintainWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, caseno,
                                                                           out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // Same positive-size-and-index rule decides whether page metadata is added.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 删除设计稿维护申请
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public Results<int> DeleteDesignPaperMaintain(List<DesignPaperMaintainModel> model)
        {
            string errMsg = "";
            string statusCode = "";
            Results<int> result = new Results<int>();
            InstallWaterMeterOper oper = new InstallWaterMeterOper();

            // Passes the whole list in one call and gets back a single int. InstallWaterMeterOper
            // takes errMsg before statusCode in this signature.
            int resut=oper.DeleteDesignPaperMaintain(model, out errMsg, out statusCode);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(resut);
            return result;
        }

        /// <summary>
        /// 添加设计稿维护申请
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public Results<int> AddDesignPaperMaintain(DesignPaperMaintainModel model)
        {
            string errMsg = "";
            string statusCode = "";
            Results<int> result = new Results<int>();
            InstallWaterMeterOper oper = new InstallWaterMeterOper();

            // Adds one model per call. The int result is appended to getMe, and errMsg precedes
            // statusCode as in the delete call.
            int resut = oper.AddDesignPaperMaintain(model, out errMsg, out statusCode);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(resut);
            return result;
        }

        /// <summary>
        /// 装表派工
        /// </summary>
        /// <param name="personName"></param>
        /// <param name="idArray"></param>
        /// <returns></returns>
        public Status InstallWaterMeterDispatch(string personName, string idArray)
        {
            string statusCode = "";
            string errMsg = "";
            Status result = new Status();
            InstallWaterMeterOper projectOper = new InstallWaterMeterOper();

            // idArray is forwarded as one string, so splitting it into IDs is left to
            // InstallWaterMeterOper. Here statusCode comes before errMsg, the reverse of the add
            // and delete calls above.
            projectOper.InstallWaterMeterDispatch(personName, idArray, out statusCode, out errMsg);
            result.statusCode = statusCode;
            result.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 装表复查派工
        /// </summary>
        /// <param name="personName"></param>
        /// <param name="idArray"></param>
        /// <returns></returns>
        public Status waterMeterCheck(string personName, string idArray)
        {
            string statusCode = "";
            string errMsg = "";
            Status result = new Status();
            InstallWaterMeterOper projectOper = new InstallWaterMeterOper();

            // Same inputs and out order as InstallWaterMeterDispatch, but routed to
            // waterMeterCheck. Only the status pair is returned.
            projectOper.waterMeterCheck(personName, idArray, out statusCode, out errMsg);
            result.statusCode = statusCode;
            result.errMsg = errMsg;
            return result;
        }


        /// <summary>
        /// 设计稿维护信息导出
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Results<String> ExportDesignPaperMaintainInfo(string id)
        {
            Results<String> re = new Results<String>();
            string statusCode = "";
            string errMsg = "";
           
            InstallWaterMeterOper oper = new InstallWaterMeterOper();
            // Export keyed by id alone. The string list from the operation becomes getMe.
            re.getMe = oper.ExportDesignPaperMaintainInfo(id,
                                                                           out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
           
            return re;
        }

        /// <summary>
        /// 导入设计稿维护信息
        /// </summary>
        /// <param name="caseno"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Results<String> ImportDesignPaperMaintainInfo(string caseno, string filePath)
        {
            Results<String> re = new Results<String>();
            string statusCode = "";
            string errMsg = "";
           
            InstallWaterMeterOper oper = new InstallWaterMeterOper();
            // Forwards caseno and filePath unchanged. The import itself, including opening the
            // file, is done by InstallWaterMeterOper.
            re.getMe = oper.ImportDesignPaperMaintainInfo(caseno, filePath,
                                                                           out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            
            return re;
        }

        /// <summary>
        /// 导入装表信息
        /// </summary>
        /// <param name="caseno"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Results<String> ImportInstallWaterMeterInfo(string caseno, string filePath)
        {
            Results<String> re = new Results<String>();
            string statusCode = "";
            string errMsg = "";

            InstallWaterMeterOper oper = new InstallWaterMeterOper();
            // Same shape as ImportDesignPaperMaintainInfo, but the data goes to
            // ImportInstallWaterMeterInfo.
            re.getMe = oper.ImportInstallWaterMeterInfo(caseno, filePath,
                                                                           out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }

        /// <summary>
        /// 导出装表信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="caseNo"></param>
        /// <param name="subcaseno"></param>
        /// <param name="state"></param>
        /// <param name="keyWord"></param>
        /// <returns></returns>
        public Results<string> ExportInstallWaterMeterInfo(string id, string caseNo, string isOnFlow, string subcaseno, string state, string installMan, string keyWord)
        {
            Results<string> re = new Results<string>();

            string statusCode = "";
            string errMsg = "";
           
            InstallWaterMeterOper oper = new InstallWaterMeterOper();

            // Takes the filters of GetInstallWaterMeterWithPaging without paging or sorting, plus
            // an id, and passes them in the operation's order.
            re.getMe = oper.ExportInstallWaterMeterInfo(id, caseNo, isOnFlow,subcaseno,
                                                                          state, installMan, keyWord,
                                                                           out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }

        /// <summary>
        /// 管电司工程列表
        /// </summary>
        /// <returns></returns>
        public Results<GDConstructEvent> FetchGDConstructList(string flowName, string keyWrod, string fbTable)
        {
            // Returns the static method's Results object as is. The envelope and its status are
            // built entirely by GDConstruct, so this class adds nothing to it.
            return GDConstruct.FetchGDConstructList(flowName, keyWrod,fbTable);
        }

        /// <summary>
        /// 获取缴费案件列表
        /// </summary>
        /// <returns></returns>
        public Results<ConstructEvent> FetchBHConstructList(string flowName, string constructMan, string bizName, string keyWord)
        {
            // Also returns the operation's own Results unchanged. The keyword is spelled keyWord
            // here but keyWrod in FetchGDConstructList, and each is passed positionally.
            return HBConstruct.FetchBHConstructList(flowName, constructMan, bizName, keyWord);
        }


        /// <summary>
        /// 获取户办/燃办/管径办件施工和验收情况
        /// </summary>
        /// <returns></returns>
        public Results<String> GetProjectProgress(string type, string caseNo)
        {
            Results<String> re = new Results<String>();
            string statusCode = "";
            string errMsg = "";

            // HBConstruct's static GetProjectProgress returns a single string, which becomes the
            // only element of getMe.
            string flag = HBConstruct.GetProjectProgress(type, caseNo, out statusCode, out errMsg);
            re.getMe.Add(flag);
            re.say.errMsg = errMsg;
            re.say.statusCode = statusCode;
            return re;
        }

        /// <summary>
        /// 获取施工办件情况(户办)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<ConstructProcess> GetPrjProcessWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                       string direction, string caseNo, string type, string dateFrom, string dateTo)
        {
            Results<ConstructProcess> re = new Results<ConstructProcess>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            HBConstruct oper = new HBConstruct();
            // Unlike the static HBConstruct calls above, this uses an instance. type and the date
            // range filter the rows, and totalNum carries the full count.
            List<ConstructProcess> result = oper.GetPrjProcessWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, caseNo, type, dateFrom, dateTo,
                                                                           out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // Page metadata requires positive size and index, as in every paged method that guards
            // on both numbers.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 获取办件竣工验收情况(户办)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<ConstructSupervision> GetPrjSupervisionWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                       string direction, string caseNo, string type, string dateFrom, string dateTo)
        {
            Results<ConstructSupervision> re = new Results<ConstructSupervision>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            HBConstruct oper = new HBConstruct();
            // Same inputs as GetPrjProcessWithPaging; only the operation method and the row type
            // differ.
            List<ConstructSupervision> result = oper.GetPrjSupervisionWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, caseNo, type, dateFrom, dateTo,
                                                                           out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // The guard repeats the paging rule of the process list so both endpoints behave the
            // same way.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 竣工信息编辑
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="state"></param>
        /// <param name="activeName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<ProjectInfoModel> GetCompletionFigureInfoWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string state, string activeName,
                                                                           string bizType, string projectInfo, string dateFrom, string dateTo, string userid)
        {
            Results<ProjectInfoModel> re = new Results<ProjectInfoModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectManageOper oper = new ProjectManageOper();
            // userid is passed last among the filters, after the date range, and may narrow the
            // rows to one user inside the operation.
            List<ProjectInfoModel> result = oper.GetCompletionFigureInfoWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, state, activeName, bizType, projectInfo, dateFrom, dateTo,userid,
                                                                           out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // Positive size and index are both needed before the page index and total are exposed.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }


        /// <summary>
        /// 设计稿竣工编辑
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public Results<int> CompletionFigureEidtDateInfo(string tableName, string id, FlowNodeMeta data)
        {
            Results<int> re = new Results<int>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // tableName, id and data go to ProjectManageOper as given, and the int result becomes
            // the sole element of getMe.
            int result = oper.CompletionFigureEidtDateInfo(tableName, id, data, out statusCode, out errMsg);
            re.getMe.Add(result);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }

        /// <summary>
        /// First of five case lookups with the same shape: one caseNo in, a typed list out, status
        /// copied, no paging.
        /// </summary>
        public Results<UserInfoModel> GetUserTableData(string caseNo)
        {
            Results<UserInfoModel> re = new Results<UserInfoModel>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            // Returns the user-table rows for one case through the usual out status pair.
            List<UserInfoModel> result = oper.GetUserTableData(caseNo, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            return re;
        }

        /// <summary>
        /// Returns HistoryProcedureModel rows for the case. GetCancelTableData shares this row type
        /// but calls a different operation.
        /// </summary>
        public Results<HistoryProcedureModel> GetDepositTableData(string caseNo)
        {
            Results<HistoryProcedureModel> re = new Results<HistoryProcedureModel>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            List<HistoryProcedureModel> result = oper.GetDepositTableData(caseNo, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            return re;
        }

        /// <summary>
        /// Same row type as GetDepositTableData, filled by GetCancelTableData instead.
        /// </summary>
        public Results<HistoryProcedureModel> GetCancelTableData(string caseNo)
        {
            Results<HistoryProcedureModel> re = new Results<HistoryProcedureModel>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            List<HistoryProcedureModel> result = oper.GetCancelTableData(caseNo, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            return re;
        }

        /// <summary>
        /// Returns ReworkModel rows. GetExamineTableData below reuses this type with its own
        /// operation.
        /// </summary>
        public Results<ReworkModel> GetReworkTableData(string caseNo)
        {
            Results<ReworkModel> re = new Results<ReworkModel>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            List<ReworkModel> result = oper.GetReworkTableData(caseNo, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            return re;
        }

        /// <summary>
        /// Last of the caseNo-keyed lookups, using ReworkModel rows from GetExamineTableData.
        /// </summary>
        public Results<ReworkModel> GetExamineTableData(string caseNo)
        {
            Results<ReworkModel> re = new Results<ReworkModel>();

            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            List<ReworkModel> result = oper.GetExamineTableData(caseNo, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            return re;
        }

        /// <summary>
        /// 竣工信息编辑
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="state"></param>
        /// <param name="activeName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<ProjectInfoModel> GetCompletionFigureInfoOfGDWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string flowName,string state, string activeName,
                                                                           string bizType, string projectInfo, string dateFrom, string dateTo, string userid)
        {
            Results<ProjectInfoModel> re = new Results<ProjectInfoModel>();

            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            ProjectManageOper oper = new ProjectManageOper();
            // Adds flowName ahead of state compared with GetCompletionFigureInfoWithPaging. The
            // rest of the filters and the out values keep the same order.
            List<ProjectInfoModel> result = oper.GetCompletionFigureInfoOfGDWithPaging(pageSizeInt, pageIndexInt, sortFields,
                                                                           direction, flowName, state, activeName,
                                                                           bizType, projectInfo, dateFrom, dateTo, userid,
                                                                           out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // Same guard as the non-GD variant: no page metadata unless size and index are both
            // positive.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 同步用户表与户表报装用户水表表信息
        /// </summary>
        /// <returns></returns>
        public Status UserMeterDataSync(string caseNo, string fileCode, string userName)
        {
            Status result = new Status();
            string errMsg = "";
            string statusCode = "";

            ProjectManageOper projectOper = new ProjectManageOper();

            // Sync takes the case, file code and user name. Only the status pair reaches the
            // caller.
            projectOper.UserMeterDataSync(caseNo, fileCode, userName, out statusCode, out errMsg);
            result.statusCode = statusCode;
            result.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 保存表单信息
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public Results<int> SaveUserDataInfo(string tableName, FlowNodeMeta data)
        {
            Results<int> re = new Results<int>();

            string statusCode = "";
            string errMsg = "";

            FlowConfigOper oper = new FlowConfigOper();
            // Calls FlowConfigOper.SaveTableDataInfo with statusCode before errMsg and an empty
            // string as the final argument. The int result becomes getMe's only element.
            int result = oper.SaveTableDataInfo(tableName, data, out statusCode, out errMsg, "");
            re.getMe.Add(result);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            return re;
        }

        /// <summary>
        /// 同步用户表信息（处理异常数据）
        /// </summary>
        /// <returns></returns>
        public Status UserMeterDataSyncRepair(string caseNo,  string dateFrom, string dateTo)
        {
            Status result = new Status();
            string errMsg = "";
            string statusCode = "";

            ProjectManageOper projectOper = new ProjectManageOper();

            // Repair sync keyed by case and date range, returning only the status pair.
            projectOper.UserMeterDataSyncRepair(caseNo,  dateFrom,dateTo, out statusCode, out errMsg);
            result.statusCode = statusCode;
            result.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 从话务系统同步数据
        /// </summary>
        /// <returns></returns>
        public Status GetHotlineEventInfo()
        {
            Status result = new Status();
            string errMsg = "";
            string statusCode = "";

            ProjectManageOper projectOper = new ProjectManageOper();

            // Takes no arguments, so every choice about what to fetch is made inside
            // ProjectManageOper.GetHotlineEventInfo.
            projectOper.GetHotlineEventInfo( out statusCode, out errMsg);
            result.statusCode = statusCode;
            result.errMsg = errMsg;
            return result;
        }

         /// <summary>
        /// 案件阶段权证编号范围批量插入
        /// </summary>
        /// <returns></returns>
        public Results<int> FilesNOCreate(string table, string caseNo, string sortKey, string order)
        {
            Results<int> result = new Results<int>();
            string statusCode = "";
            string errMsg = "";

            FilesNOCreateOper oper = new FilesNOCreateOper();
            // The count that FilesNOCreate reports is wrapped as the only element of getMe. table,
            // sortKey and order are passed as raw strings.
            int reslutCount = oper.FilesNOCreate(table, caseNo, sortKey, order, out statusCode, out errMsg);
            //调取批量插入方法
            result.getMe.Add(reslutCount);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;


            return result;
        }


         /// <summary>
        /// 案件概览办件结果
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom">受理开始时间</param>
        /// <param name="dateTo">受理结束时间</param>
        /// <returns></returns>
        public Results<ProjectItem> GetCaseOverviewBoxWithPagingForBH(string pageSize, string pageIndex, string sortFields, string direction, string userID, string isFav, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowNodeName, string flowName, string fileCode, string userName, string telephone, string meterNo, string isDone, string isComplete, string isOverTime)
        {
            Results<ProjectItem> re = new Results<ProjectItem>();
            string statusCode = "0000";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            // Here the page index is parsed before the size, and the paging fields are set below
            // without a positive check, so pageIndex "x" gives currentPageIndex 0 in the response.
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            ProjectManageOper oper = new ProjectManageOper();
            // Forwards all twenty-two filters in the operation's order, from userID through
            // isOverTime, then totalNum, statusCode and errMsg.
            re.getMe = oper.GetCaseOverviewBoxWithPagingForBH(pageSizeInt, pageIndexInt, sortFields, direction, userID, isFav, businessType,
                operType, station, eventState, eventInfo, dateFrom, dateTo, flowNodeName, flowName,
                fileCode, userName, telephone, meterNo, isDone, isComplete, isOverTime, out totalNum, out statusCode, out errMsg);
            // Unlike the guarded list methods, the total and index are always written, even when
            // paging values were zero.
            re.totalRcdNum = totalNum;
            re.currentPageIndex = pageIndexInt;
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }


        /// <summary>
        /// 缴费信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom">受理开始时间</param>
        /// <param name="dateTo">受理结束时间</param>
        /// <returns></returns>
        public Results<ProjectItem> GetCaseDepositBoxWithPagingForBH(string pageSize, string pageIndex, string sortFields,
                                                                    string direction, string businessType, string station,
            string projectState, string depositMan, string eventInfo,
                                                                    string dateFrom, string dateTo, string fileCode, string meterNo)
        {
            Results<ProjectItem> re = new Results<ProjectItem>();
            string statusCode = "0000";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            ProjectManageOper oper = new ProjectManageOper();
            // Thirteen filters go through in the operation's order, with station and projectState
            // before depositMan and the file and meter filters last.
            re.getMe = oper.GetCaseDepositBoxWithPagingForBH(pageSizeInt, pageIndexInt, sortFields, direction, businessType,
                station, projectState, depositMan, eventInfo, dateFrom, dateTo, fileCode, meterNo,
             out totalNum, out statusCode, out errMsg);
            // Total and page index are copied unconditionally, matching the other case-overview
            // box methods.
            re.totalRcdNum = totalNum;
            re.currentPageIndex = pageIndexInt;
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }

        /// <summary>
        /// 案件概览办件结果
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom">受理开始时间</param>
        /// <param name="dateTo">受理结束时间</param>
        /// <returns></returns>
        public Results<ProjectItem> GetCaseOverviewBoxLHCLWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID,
            string isFav, string businessType, string operType, string station, string eventState,
            string eventInfo, string dateFrom, string dateTo, string flowNodeName,
            string flowName, string fileCode, string meterNo, string isDone)
        {

            Results<ProjectItem> re = new Results<ProjectItem>();
            string statusCode = "0000";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            ProjectManageOper oper = new ProjectManageOper();
            // Same filter set as GetCaseOverviewBoxWithPagingForBH minus userName, telephone,
            // isComplete and isOverTime.
            re.getMe = oper.GetCaseOverviewBoxLHCLWithPaging(pageSizeInt, pageIndexInt, sortFields, direction, userID, isFav, businessType,
                operType, station, eventState, eventInfo, dateFrom, dateTo, flowNodeName, flowName,
                fileCode, meterNo, isDone, out totalNum, out statusCode, out errMsg);
            // No positivity guard: whatever totalNum and the parsed index are, they are placed in
            // the response.
            re.totalRcdNum = totalNum;
            re.currentPageIndex = pageIndexInt;
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }
        /// <summary>
        /// 获取开工数量
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public Results<StartWorkModel> GetStartWorkList(string year, string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<StartWorkModel> result = new Results<StartWorkModel>();
            StatisticManageOper projectOper = new StatisticManageOper();
            // Statistics call with no paging. The returned list replaces getMe along with the
            // status pair.
            List<StartWorkModel> jj = projectOper.GetStartWorkList(year, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = jj;
            return result;
        }

        /// <summary>
        /// 获取完工数量
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public Results<FinishWorkModel> GetFinishWorkList(string year, string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<FinishWorkModel> result = new Results<FinishWorkModel>();
            StatisticManageOper projectOper = new StatisticManageOper();
            // Same inputs as GetStartWorkList but routed to GetFinishWorkList with its own row
            // type.
            List<FinishWorkModel> jj = projectOper.GetFinishWorkList(year, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = jj;
            return result;
        }


        /// <summary>
        /// 获取勘察设计数量
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public Results<SurveyDesignModel> GetSurveyDesignList(string date, string dateFrom, string dateTo, int flag, string isDesign)
        {
            string errMsg = "";
            string statusCode = "";
            Results<SurveyDesignModel> result = new Results<SurveyDesignModel>();
            StatisticManageOper projectOper = new StatisticManageOper();
            // flag arrives typed as int and isDesign as text, and both are forwarded unchanged
            // with the date inputs.
            List<SurveyDesignModel> jj = projectOper.GetSurveyDesignList(date, dateFrom, dateTo, flag, isDesign, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = jj;
            return result;
        }

        /// <summary>
        /// 获取部门
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="flag">0：时间区域，1：年份，2：月份</param>
        /// <returns></returns>
        public Results<ProjectItem> GetDepartDealCaseBoxWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string timeType, string dateFrom, string dateTo, string date, string flowName, string flowNodeName, int flag)
        {
            Results<ProjectItem> re = new Results<ProjectItem>();
            string statusCode = "0000";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            StatisticManageOper oper = new StatisticManageOper();
            // flag is forwarded as an int. The doc comment lists 0, 1 and 2, but no range check is
            // made here.
            re.getMe = oper.GetDepartDealCaseBoxWithPaging(pageSizeInt, pageIndexInt, sortFields, direction,
                                                          timeType, dateFrom, dateTo, date, flowName, flowNodeName, flag, out totalNum, out statusCode, out errMsg);
            // Total and index are always set, with no test on the parsed values.
            re.totalRcdNum = totalNum;
            re.currentPageIndex = pageIndexInt;
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }


        /// <summary>
        /// 获取装表数量统计
        /// </summary>
        /// <returns></returns>
        public Results<string> GetInstallWaterMeterSPSS(string swTime, string dateFrom, string dateTo, string flag)
        {
            Results<string> result = new Results<string>();
            string errMsg = "";
            string statusCode = "";
            waterMeterSpssOper oper = new waterMeterSpssOper();

            // The statistics come back as plain strings. The meaning and layout of each entry are
            // set by waterMeterSpssOper.
            List<string> resultList = oper.GetInstallWaterMeterSPSS(swTime, dateFrom, dateTo, flag, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取工程部数量统计
        /// </summary>
        /// <returns></returns>
        public Results<EngineeringDepSpssModel> GetEngineeringDepSpss(string swTime, string dateFrom, string dateTo, string flag)
        {
            Results<EngineeringDepSpssModel> result = new Results<EngineeringDepSpssModel>();
            string errMsg = "";
            string statusCode = "";
            waterMeterSpssOper oper = new waterMeterSpssOper();
            // Same four inputs as GetInstallWaterMeterSPSS, returning typed
            // EngineeringDepSpssModel rows instead of strings.
            List<EngineeringDepSpssModel> resultList = oper.GetEngineeringDepSpss(swTime, dateFrom, dateTo, flag, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取户办中的项目统计信息
        /// </summary>
        /// <returns></returns>
        public Results<ProjectAccountSPSSModel> GetProjectAccountSPSS(string swTime, string dateFrom, string dateTo, string flag, string bizName)
        {
            Results<ProjectAccountSPSSModel> result = new Results<ProjectAccountSPSSModel>();
            string errMsg = "";
            string statusCode = "";
            waterMeterSpssOper oper = new waterMeterSpssOper();
            // Adds bizName to the four time inputs shared by the other waterMeterSpssOper
            // statistics.
            List<ProjectAccountSPSSModel> resultList = oper.GetProjectAccountSPSS(swTime, dateFrom, dateTo, flag, bizName, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 装表分配统计
        /// </summary>
        /// <returns></returns>
        public Results<string> GetinstallWaterMeterTaskSpss(string swTime, string dateFrom, string dateTo, string flag)
        {
            Results<string> result = new Results<string>();
            string errMsg = "";
            string statusCode = "";
            waterMeterSpssOper oper = new waterMeterSpssOper();
            // Returns a string list again. swTime, dateFrom, dateTo and flag pass through
            // unchanged.
            List<string> resultList = oper.GetinstallWaterMeterTaskSpss(swTime, dateFrom, dateTo, flag, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 装表完成统计
        /// </summary>
        /// <param name="timeType"></param>
        /// <returns></returns>
        public Results<string> GetinstallWaterMeterCompleteSpss(string swTime,
            string dateFrom, string dateTo, string flag, string timeType,
            string bizType, string workTeam, string swMan, string userWaterType,
            string sortKey, string order)
        {
            Results<string> result = new Results<string>();
            string errMsg = "";
            string statusCode = "";
            waterMeterSpssOper oper = new waterMeterSpssOper();
            // Eleven inputs go through in the operation's order; sortKey and order come last
            // before the out values.
            List<string> resultList = oper.GetinstallWaterMeterCompleteSpss(
                                                                            swTime, dateFrom, dateTo, flag,
                                                                            timeType, bizType, workTeam, swMan, userWaterType,
                                                                            sortKey, order, out statusCode, out errMsg
                                                                            );
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取专业数量统计
        /// </summary>
        /// <returns></returns>
        public Results<ProfessionReportModel> GetProfessionReportInfo(string year, string dateFrom, string dateTo, string category)
        {
            Results<ProfessionReportModel> result = new Results<ProfessionReportModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // category is the only filter besides the year and date range.
            List<ProfessionReportModel> resultList = oper.GetProfessionReportInfo(year, dateFrom, dateTo, category, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取新增用户数量统计
        /// </summary>
        /// <returns></returns>
        public Results<ProfessionReportModel> GetNewUserProfessionInfo(string year, string month, string dateFrom, string dateTo, string timeInfo, string corpInfo)
        {
            Results<ProfessionReportModel> result = new Results<ProfessionReportModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // Passes year and month alongside the date range, plus timeInfo and corpInfo, in that
            // order.
            List<ProfessionReportModel> resultList = oper.GetNewUserProfessionInfo(year, month, dateFrom, dateTo, timeInfo, corpInfo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取用户报装数量统计
        /// </summary>
        /// <returns></returns>
        public Results<ProfessionReportModel> GetUserMaterProfessionInfo(string year, string month, string dateFrom, string dateTo, string eventInfo)
        {
            Results<ProfessionReportModel> result = new Results<ProfessionReportModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // eventInfo is the sole extra filter on top of the year, month and date inputs.
            List<ProfessionReportModel> resultList = oper.GetUserMaterProfessionInfo(year, month, dateFrom, dateTo, eventInfo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// Same time inputs as GetInstallMaterNumberInfo, returning NewUserMaterListModel rows
        /// without paging.
        /// </summary>
        public Results<NewUserMaterListModel> GetNewUserMaterList(string year, string month, string dateFrom, string dateTo)
        {
            Results<NewUserMaterListModel> result = new Results<NewUserMaterListModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            List<NewUserMaterListModel> resultList = oper.GetNewUserMaterList(year, month, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取户表报装数量统计
        /// </summary>
        /// <returns></returns>
        public Results<InstallMaterNumberModel> GetInstallMaterNumberInfo(string year, string month, string dateFrom, string dateTo)
        {
            Results<InstallMaterNumberModel> result = new Results<InstallMaterNumberModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // Year, month and date range only, with no further filter.
            List<InstallMaterNumberModel> resultList = oper.GetInstallMaterNumberInfo(year, month, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取合同部数量统计
        /// </summary>
        /// <returns></returns>
        public Results<ConstractReportModel> GetConstractAndSuperReportInfo(string year, string dateFrom, string dateTo)
        {
            Results<ConstractReportModel> result = new Results<ConstractReportModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // Takes the year and date range; the list becomes getMe unchanged.
            List<ConstractReportModel> resultList = oper.GetConstractAndSuperReportInfo(year, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }


        /// <summary>
        /// 获取管网办件情况
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flag">0：时间区域，1：年份，2：月份</param>
        /// <returns></returns>
        public Results<ProjectItem> GetProjectCaseListWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string dateFrom, string dateTo, string date, string flowName, int flag, string timeType, string caseInfo)
        {
            Results<ProjectItem> re = new Results<ProjectItem>();
            string statusCode = "0000";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            StatisticManageOper oper = new StatisticManageOper();
            // flag stays an int, while timeType and caseInfo follow it as text, in the operation's
            // order.
            re.getMe = oper.GetProjectCaseListWithPaging(pageSizeInt, pageIndexInt, sortFields, direction,
                                                           dateFrom, dateTo, date, flowName, flag, timeType, caseInfo,
                                                          out totalNum, out statusCode, out errMsg);
            // Total and page index are always copied, without the positive-size guard.
            re.totalRcdNum = totalNum;
            re.currentPageIndex = pageIndexInt;
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }


        /// <summary>
        /// 获取工程或户办办件情况
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flag">0：时间区域，1：年份，2：月份</param>
        /// <returns></returns>
        public Results<ProjectItem> GetProjectOrConstructWithPaging(string pageSize, string pageIndex, string sortFields,
                                                                       string direction, string dateFrom, string dateTo, string date, string flowName, int flag, string reportType, string caseInfo, string bizState)
        {
            Results<ProjectItem> re = new Results<ProjectItem>();
            string statusCode = "0000";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            StatisticManageOper oper = new StatisticManageOper();
            // Adds reportType and bizState to the filters of GetProjectCaseListWithPaging, placed
            // around caseInfo as the operation expects.
            re.getMe = oper.GetProjectOrConstructWithPaging(pageSizeInt, pageIndexInt, sortFields, direction,
                                                           dateFrom, dateTo, date, flowName, flag, reportType, caseInfo, bizState,
                                                          out totalNum, out statusCode, out errMsg);
            // As in the other statistics lists, the paging metadata is set unconditionally.
            re.totalRcdNum = totalNum;
            re.currentPageIndex = pageIndexInt;
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;

            return re;
        }


        /// <summary>
        /// 收藏案件
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="flowName"></param>
        /// <param name="caseNo"></param>
        /// <param name="oper"></param>
        /// <returns></returns>
        public Status FavoriteCase(string userID, string flowName, string caseNo, int oper)
        {
            Status re = new Status();
            string statusCode = "";
            string errMsg = "";

            ProjectManageOper projectOper = new ProjectManageOper();
            // oper is an int whose meaning is decided by ProjectManageOper.FavoriteCase. This
            // method passes it through and returns only the status pair.
            projectOper.FavoriteCase(userID, flowName, caseNo, oper, out statusCode, out errMsg);

            re.statusCode = statusCode;
            re.errMsg = errMsg;
            return re;
        }

       
         /// <summary>
        /// 案件概览当前部分审核办件
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom">办理起始时间</param>
        /// <param name="dateTo">办理结束时间</param>
        /// <returns></returns>
        public Results<ProjectItem> GetPartCaseOverviewBoxWithPagingForBH(string pageSize, string pageIndex, string sortFields,
            string direction, string userID, string isFav, string businessType, string operType, string station, string eventState,
            string eventInfo, string dateFrom, string dateTo, string flowNodeName, string flowName,
            string fileCode, string meterNo, string isDone)
        {
            Results<ProjectItem> re = new Results<ProjectItem>();

            string statusCode = "0000";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            ProjectManageOper oper = new ProjectManageOper();
            // Same filter set and order as GetCaseOverviewBoxLHCLWithPaging, routed to the
            // part-audit variant.
            re.getMe = oper.GetPartCaseOverviewBoxWithPagingForBH(pageSizeInt, pageIndexInt, sortFields, direction, userID, isFav, businessType,
                operType, station, eventState, eventInfo, dateFrom, dateTo, flowNodeName, flowName,
                fileCode, meterNo, isDone,out totalNum, out statusCode, out errMsg);
            // Total and index are written regardless of the parsed paging values.
            re.totalRcdNum = totalNum;
            re.currentPageIndex = pageIndexInt;
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;


            return re;
        }
        /// <summary>
        /// Sends the event id and the whole item list in one call. The response is a Status
        /// carrying only the callee's code and message.
        /// </summary>
        public Status AddValveOrderInfo(string  eventid,List<ValveModel> items)
        {
            string statusCode = "";
            string errMsg = "";
           
            ProjectManageOper oper = new ProjectManageOper();
            int reslutCount = oper.AddValveOrderInfo(eventid,items, out statusCode, out errMsg);
            //调取批量插入方法
           
            Status result = new Status();
            result.statusCode = statusCode;
            result.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// Single-item counterpart of AddValveOrderInfo, keyed by eventCode, with the same Status
        /// response.
        /// </summary>
        public Status AddOneValveInfo(string eventCode,ValveModel item)
        {
            string statusCode = "";
            string errMsg = "";

            ProjectManageOper oper = new ProjectManageOper();
            int reslutCount = oper.AddOneValveInfo(eventCode, item,out statusCode, out errMsg);
         
            Status result = new Status();
            result.statusCode = statusCode;
            result.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// Filters by eventCode and info and wraps the ValveModel list without paging.
        /// </summary>
        public Results<ValveModel>GetValveOrderInfo(string eventCode,string info)
        {
            string statusCode = "";
            string errMsg = "";
            Results<ValveModel> result = new Results<ValveModel>();
             ProjectManageOper oper = new ProjectManageOper();
             List<ValveModel> reslutList = oper.GetValveOrderInfo(eventCode, info,out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = reslutList;
            return result;
        }

        /// <summary>
        /// Returns the operation's string directly, with no envelope and no status fields.
        /// </summary>
        public string GetValveNotifyInfo(string eventCode)
        {
            ProjectManageOper oper = new ProjectManageOper();
            return oper.GetValveNotifyInfo(eventCode);
        }

        #region 管网统计查询

        /// <summary>
        /// In this method direction precedes sortFields, the reverse of the paged methods above.
        /// The same order is kept in the call below.
        /// </summary>
        public Results<PipeMaintenanceDetailInfo> GetPipeMaintenanceListInfo(string pageSize, string pageIndex, string direction,
            string sortFields,string year, string month, string dateFrom, string dateTo, string timeInfo, string flowName, string depart, string person, string eventSource)
        {
            Results<PipeMaintenanceDetailInfo> result = new Results<PipeMaintenanceDetailInfo>();
            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            StatisticManageOper oper = new StatisticManageOper();

            // Arguments follow the operation's order: size, index, direction, sortFields, time
            // filters, then flowName, depart, person and eventSource.
            List<PipeMaintenanceDetailInfo> result1 = oper.GetPipeMaintenanceListInfo(pageSizeInt, pageIndexInt, direction,
                sortFields,year, month, dateFrom, dateTo, timeInfo, flowName, depart, person, eventSource, out totalNum, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = result1;
            // Page index and total are always set here, without checking that the parsed values
            // are positive.
            result.currentPageIndex = pageIndexInt;
            result.totalRcdNum = totalNum;

            return result;
        }

        

        /// <summary>
        /// Same filters as GetPipeMaintenanceListInfo without paging, so the whole result set
        /// returns in one list.
        /// </summary>
        public Results<PipeMaintenanceDetailInfo> PrintPipeMaintenanceListInfo(string direction,
            string sortFields, string year, string month, string dateFrom, string dateTo, string timeInfo, string flowName, string depart, string person, string eventSource)
        {
            Results<PipeMaintenanceDetailInfo> result = new Results<PipeMaintenanceDetailInfo>();
            string statusCode = "";
            string errMsg = "";

            StatisticManageOper oper = new StatisticManageOper();

            List<PipeMaintenanceDetailInfo> result1 = oper.PrintPipeMaintenanceListInfo(direction,
                sortFields, year, month, dateFrom, dateTo, timeInfo, flowName, depart, person, eventSource, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = result1;


            return result;
        }

        /// <summary>
        /// Same inputs as the print method, returning material rows instead of detail rows.
        /// </summary>
        public Results<PipeMaintenanceMaterialInfo> GetPipeMaintenanceMaterialInfo(string direction,
            string sortFields, string year, string month, string dateFrom, string dateTo,string timeInfo, string flowName, string depart, string person, string eventSource)
        {
            Results<PipeMaintenanceMaterialInfo> result = new Results<PipeMaintenanceMaterialInfo>();
            string statusCode = "";
            string errMsg = "";

            StatisticManageOper oper = new StatisticManageOper();

            List<PipeMaintenanceMaterialInfo> result1 = oper.GetPipeMaintenanceMaterialInfo(direction, sortFields, year, month,
            dateFrom, dateTo, timeInfo, flowName, depart, person, eventSource, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = result1;


            return result;
        }

        #endregion

        /// <summary>
        /// 报件统计
        /// </summary>
        /// <param name="timeType">年/月</param>
        /// <param name="dateFrom">报件开始时间</param>
        /// <param name="dateTo">报件结束时间</param>
        /// <returns></returns>
        public Results<CaseDoneNumModel> GetCaseDoneNumStatistic(string swTime, string dateFrom, string dateTo, string flag,string timeType,string deptType)
        {
            Results<CaseDoneNumModel> result = new Results<CaseDoneNumModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // Forwards to GetCaseDoneNumStatisticInfo, whose name differs from this method's, with
            // timeType and deptType after flag.
            List<CaseDoneNumModel> resultList = oper.GetCaseDoneNumStatisticInfo(swTime, dateFrom, dateTo,flag,timeType,deptType, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }


        /// <summary>
        /// 报件统计站所列表
        /// </summary>
        /// <returns></returns>
        public Results<string> GetstationList()
        {
            Results<string> result = new Results<string>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // No inputs; the station names from StatisticManageOper fill getMe.
            List<string> resultList = oper.GetstationList(out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取报件统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom">报件开始时间</param>
        /// <param name="dateTo">报件结束时间</param>
        /// <param name="eventType">报件类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="caseState">案件状态</param>
        /// <returns></returns>
        public Results<CaseCostInfo> GetCaseCostListInfo(string pageSize, string pageIndex, string direction,
            string sortFields,string year, string month, string dateFrom, string dateTo, string timeInfo, string eventType, string eventState, string caseState,string station)
        {
            Results<CaseCostInfo> result = new Results<CaseCostInfo>();
            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            StatisticManageOper oper = new StatisticManageOper();

            // Order follows the operation: size, index, direction, sortFields, time filters, then
            // eventType, eventState, caseState and station.
            List<CaseCostInfo> result1 = oper.GetCaseCostListInfo(pageSizeInt, pageIndexInt, direction,
                sortFields,  year, month, dateFrom, dateTo, timeInfo, eventType, eventState, caseState, station, out totalNum, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = result1;
            // Total and page index are always copied into the response.
            result.currentPageIndex = pageIndexInt;
            result.totalRcdNum = totalNum;

            return result;
        }

        public Results<CaseCostInfo> PrintCaseCostListInfo(string direction,
            string sortFields, string year, string month, string dateFrom, string dateTo, string timeInfo, string eventType, string eventState, string caseState,string station)
        {
            Results<CaseCostInfo> result = new Results<CaseCostInfo>();
            string statusCode = "";
            string errMsg = "";

            StatisticManageOper oper = new StatisticManageOper();

            // Unpaged version of GetCaseCostListInfo with the same filter order.
            List<CaseCostInfo> result1 = oper.PrintCaseCostListInfo(direction,
                sortFields, year, month, dateFrom, dateTo, timeInfo, eventType, eventState, caseState,station, out statusCode, out errMsg);

            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = result1;

            return result;
        }

        public Results<DepartCaseStatisicInfo> GetDepartCaseListInfo(string direction,
            string sortFields, string year, string month, string dateFrom, string dateTo, string eventType)
        {
            Results<DepartCaseStatisicInfo> result = new Results<DepartCaseStatisicInfo>();
            string statusCode = "";
            string errMsg = "";

            StatisticManageOper oper = new StatisticManageOper();

            // Takes direction and sortFields plus the time range and eventType, returning the
            // department rows without paging.
            List<DepartCaseStatisicInfo> result1 = oper.GetDepartCaseListInfo(direction,
                sortFields, year, month, dateFrom, dateTo, eventType, out statusCode, out errMsg);


            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = result1;

            return result;
        }


        /// <summary>
        /// 获取开关阀数量统计
        /// </summary>
        /// <returns></returns>
        public Results<ValveSwitchNumModel> GetValveSwitchNumStatistic(string swTime, string dateFrom, string dateTo, string flag)
        {
            Results<ValveSwitchNumModel> result = new Results<ValveSwitchNumModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // Routed to GetValveSwitchNumList, which is named differently from this method.
            List<ValveSwitchNumModel> resultList = oper.GetValveSwitchNumList(swTime, dateFrom, dateTo, flag, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取抢修方式（材料）统计
        /// </summary>
        /// <param name="timeType"></param>
        /// <returns></returns>
        public Results<TypeNumModel> GetPipeMaintenanceWayStatistic(string swTime, string dateFrom,
            string dateTo, string flag, string timeType, string depart, string caliber, string tubular)
        {
            Results<TypeNumModel> result = new Results<TypeNumModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // Adds timeType, depart, caliber and tubular after flag, in the order
            // GetPipeMaintenanceWayNumList expects.
            List<TypeNumModel> resultList = oper.GetPipeMaintenanceWayNumList(swTime, dateFrom, dateTo, flag,
                timeType, depart, caliber, tubular, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }


        /// <summary>
        /// 获取阀门抢修统计
        /// </summary>
        /// <param name="timeType"></param>
        /// <returns></returns>
        public Results<TypeNumModel> GetValveMaintenanceStatistic(string swTime, string dateFrom, string dateTo, string flag, string timeType,string depart,string caliber)
        {
            Results<TypeNumModel> result = new Results<TypeNumModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // Like the pipe method but without tubular. depart and caliber follow timeType.
            List<TypeNumModel> resultList = oper.GetValveMaintenanceNumList(swTime, dateFrom, dateTo, flag,
                timeType, depart, caliber, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取抢修方式（材料）统计
        /// </summary>
        /// <param name="timeType"></param>
        /// <returns></returns>
        public Results<TypeNumModel> GetWaterGageMaintenanceWayStatistic(string swTime, string dateFrom, string dateTo, string flag, string timeType,string depart)
        {
            Results<TypeNumModel> result = new Results<TypeNumModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // Takes timeType and depart only, calling GetWaterGageMaintenanceWayNumList.
            List<TypeNumModel> resultList = oper.GetWaterGageMaintenanceWayNumList(swTime, dateFrom, dateTo, flag,
                timeType,depart, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取检修类型统计
        /// </summary>
        /// <param name="swTime"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public Results<DeviceMaintenanceTypeModel> GetDeviceMaintenanceTypeNum(string swTime, string dateFrom, string dateTo, string flag,string userName)
        {
            Results<DeviceMaintenanceTypeModel> result = new Results<DeviceMaintenanceTypeModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // userName narrows the statistics; the other four inputs match the shared time
            // parameters.
            List<DeviceMaintenanceTypeModel> resultList = oper.GetDeviceMaintenanceTypeNum(swTime, dateFrom, dateTo, flag, userName, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取设备检修统计
        /// </summary>
        /// <param name="swTime"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flag"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public Results<DeviceMaintenanceDetailModel> GetDeviceMaintenanceDetail(string swTime, string dateFrom, string dateTo, string flag, string userName)
        {
            Results<DeviceMaintenanceDetailModel> result = new Results<DeviceMaintenanceDetailModel>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // Same inputs as GetDeviceMaintenanceTypeNum, returning detail rows.
            List<DeviceMaintenanceDetailModel> resultList = oper.GetDeviceMaintenanceDetail(
                swTime, dateFrom, dateTo, flag, userName, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

         /// <summary>
        /// 获取抢修维护人员
        /// </summary>
        /// <param name="swTime"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public Results<string> GetMaintenancePersonList(string swTime, string dateFrom, string dateTo, string flag)
        {
            Results<string> result = new Results<string>();
            string errMsg = "";
            string statusCode = "";
            StatisticManageOper oper = new StatisticManageOper();
            // Returns names as plain strings for the given time inputs.
            List<string> resultList = oper.GetMaintenancePersonList(
                swTime, dateFrom, dateTo, flag, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取工程部施工统计
        /// </summary>
        /// <returns></returns>
        public Results<PersonConstructReportInfo> GetPersonConstructReportAmountList(string year, string month, string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<PersonConstructReportInfo> result = new Results<PersonConstructReportInfo>();
            StatisticManageOper projectOper = new StatisticManageOper();
            // Year, month and date range go through unchanged, and the rows replace getMe.
            List<PersonConstructReportInfo> jj = projectOper.GetPersonConstructReportAmountList(year, month, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = jj;
            return result;
        }

        /// <summary>
        /// 获取户办施工统计
        /// </summary>
        /// <returns></returns>
        public Results<HBConstructReportInfo> GetProjectConstructReportAmountList(string year, string month, string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<HBConstructReportInfo> result = new Results<HBConstructReportInfo>();
            StatisticManageOper projectOper = new StatisticManageOper();
            // Same inputs as GetPersonConstructReportAmountList, returning HBConstructReportInfo
            // rows.
            List<HBConstructReportInfo> jj = projectOper.GetProjectConstructReportAmountList(year, month, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = jj;
            return result;
        }
       
        /// <summary>
        /// 获取欠费挂起统计
        /// </summary>
        /// <returns></returns>
        public Results<HangupHistoryInfo> GetHangupHistoryStatistic(string year, string month, string dateFrom, string dateTo,string huangUpinfo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<HangupHistoryInfo> result = new Results<HangupHistoryInfo>();
            StatisticManageOper projectOper = new StatisticManageOper();
            // huangUpinfo is forwarded after the date range as the extra filter.
            List<HangupHistoryInfo> jj = projectOper.GetHangupHistoryStatistic(year, month, dateFrom, dateTo, huangUpinfo ,out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = jj;
            return result;
        }

        /// <summary>
        /// 获取欠费挂起明细
        /// </summary>
        /// <returns></returns>
        public Results<HangupHistoryDetailInfo> GetHangupHistoryDetailist(string pageSize, string pageIndex, string sortFields,
                                                                           string direction, string person, string year, string month, string dateFrom, string dateTo, string huangUpinfo)
        {
            Results<HangupHistoryDetailInfo> re = new Results<HangupHistoryDetailInfo>();
            string statusCode = "";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);
            StatisticManageOper oper = new StatisticManageOper();
            // person comes before the time inputs, and huangUpinfo comes last before the out
            // values.
            List<HangupHistoryDetailInfo> result = oper.GetHangupHistoryDetailist(pageSizeInt, pageIndexInt, sortFields, direction, person,year, month, dateFrom, dateTo, huangUpinfo,  out totalNum, out statusCode, out errMsg);

            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe = result;
            // Unlike the other statistics lists, this one applies the positive size and index
            // guard before writing page metadata.
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                re.currentPageIndex = pageIndexInt;
                re.totalRcdNum = totalNum;
            }
            return re;
        }

        /// <summary>
        /// 获取GIS系统工作量统计
        /// </summary>
        /// <returns></returns>
        public Results<GisWorkloadStatisticInfo> GetGisWorkloadStatistic(string year, string month, string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<GisWorkloadStatisticInfo> result = new Results<GisWorkloadStatisticInfo>();
            StatisticManageOper projectOper = new StatisticManageOper();
            // Year, month and date range only; no paging.
            List<GisWorkloadStatisticInfo> jj = projectOper.GetGisWorkloadStatistic(year, month, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = jj;
            return result;
        }


        /// <summary>
        /// 首页待办事件列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CaseItem> GetStardEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string businessType, string operType, string eventState, string flowName, string flowNodeName, string eventInfo,
        string dateFrom, string dateTo, string isReaded, string isFav,string isOverTime)
        {
            Results<CaseItem> re = new Results<CaseItem>();
            string statusCode = "0000";
            string errMsg = "";
            int totalNum = 0;
            int pageSizeInt = 0;
            int pageIndexInt = 0;

            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);
            ProjectManageOper oper = new ProjectManageOper();
            // flowNodeName moves to the front of the GetCurrentUserDoingBox call, ahead of userID
            // and the paging values, although it sits late in this method's parameter list.
            re.getMe = oper.GetCurrentUserDoingBox(flowNodeName, userID, pageSizeInt, pageIndexInt, sortFields, direction,
                sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo,
                isReaded, isFav, isOverTime, out totalNum, out statusCode, out errMsg);
            // Total and index are always written, even for zero paging values.
            re.totalRcdNum = totalNum;
            re.currentPageIndex = pageIndexInt;
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            return re;
        }

        /// <summary>
        /// 定时任务刷新超时信息
        /// </summary>
        /// <returns></returns>
        public string GGHBEventReport()
        {
            WorkFlowManageOper oper = new WorkFlowManageOper();
            // Returns the string produced by GGHBEventReport with no envelope, so callers read the
            // text itself.
            return oper.GGHBEventReport();
        }

        /// <summary>
        /// 回填信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Status BackFillInfo(BackFillModal data)
        {
            MessageOper oper = new MessageOper();
            // Returns MessageOper's Status object unchanged.
            return oper.BackFillInfo(data);
        }

        /// <summary>
        /// 发送短信测试
        /// </summary>
        /// <returns></returns>
        public string SendMessageTest(string caseNo, string eventCode)
        {
            MessageOper oper = new MessageOper();
            // Calls SendMessage with a fixed first argument of true, a fixed number and fixed flow
            // and event labels; only caseNo and eventCode vary.
            oper.SendMessage(true, "13900000000", "户表报装流程", caseNo,eventCode,"户表报装申请");
            // Returns an empty string whenever SendMessage returns normally; its result is not
            // inspected.
            return "";
        }

        /// <summary>
        /// 获取办理用气类型
        /// </summary>
        /// <param name="timeType"></param>
        /// <param name="projectType"></param>
        /// <param name="businessType"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="swTime"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public Results<UserOptionReportModel> GetUserOptionReport(string timeType, string projectType, string businessType,
             string dateTo, string dateFrom, string swTime, string flag,string queryInfo)
        {
            Results<UserOptionReportModel> result = new Results<UserOptionReportModel>();
            string errMsg = "";
            string statusCode = "";
            waterMeterSpssOper oper = new waterMeterSpssOper();
            // dateTo is passed before dateFrom, matching this method's own parameter order.
            // Swapping them would swap the range.
            List<UserOptionReportModel> resultList = oper.GetUserOptionReport(
                timeType, projectType, businessType, dateTo,
                dateFrom, swTime, flag, queryInfo, out statusCode, out errMsg
                );
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 从水务系统获取办理报修的工单类型列表
        /// </summary>
        /// <returns>工单类型列表</returns>
        public Results<string> GetRepairSystemProjectType()
        {
        	Results<string> result = new Results<string>();
        	waterMeterSpssOper oper = new waterMeterSpssOper();
        	// statusCode and errMsg are declared without values because out arguments must be
        	// assigned by the callee before they are read.
        	string statusCode, errMsg;
        	var resultList = oper.GetRepairSystemProjectType(out statusCode, out errMsg);
        	result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 从水务系统获取办理报修的客户站列表
        /// </summary>
        /// <returns>客户站列表</returns>
        public Results<string> GetRepairSystemStationList()
        {
            Results<string> result = new Results<string>();
        	waterMeterSpssOper oper = new waterMeterSpssOper();
        	string statusCode, errMsg;
        	// Same pattern as GetRepairSystemProjectType, returning the station list.
        	var resultList = oper.GetRepairSystemStationList(out statusCode, out errMsg);
        	result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取办理的报修项目统计
        /// </summary>
        /// <param name="timeType"></param>
        /// <param name="projectType"></param>
        /// <param name="stationType"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="swTime"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public Results<UserOptionReportModel> GetRepairSystem(string timeType, string projectType, string stationType,
             string dateTo, string dateFrom, string swTime, string flag,string queryInfo)
        {
            Results<UserOptionReportModel> result = new Results<UserOptionReportModel>();
            string errMsg = "";
            string statusCode = "";
            waterMeterSpssOper oper = new waterMeterSpssOper();
            // Again dateTo precedes dateFrom, and stationType replaces businessType compared with
            // GetUserOptionReport.
            List<UserOptionReportModel> resultList = oper.GetRepairSystem(
                timeType, projectType, stationType, dateTo,
                dateFrom, swTime, flag, queryInfo, out statusCode, out errMsg
                );
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 刷新短信回访超时记录信息超时记录表
        /// </summary>
        /// <returns></returns>
        public string UpdateOutTimeMessageInfo()
        {
            MessageOper oper = new MessageOper();
            // Returns MessageOper's string result directly.
            return oper.UpdateOutTimeMessageInfo();
        }

        /// <summary>
        /// 获取办理明细
        /// </summary>
        /// <returns></returns>
        public Results<string[]> ShowEventDetail(string timeType, string tableName,
            string typeOne, string typeTwo, string dateTo, string dateFrom, 
            string assessType, string queryInfo)
        {
            Results<string[]> result = new Results<string[]>();
            waterMeterSpssOper oper = new waterMeterSpssOper();
            string statusCode, errMsg;
            // Each element of getMe is a string array, so one row of detail values is one array.
            var resultList = oper.ShowEventDetail(timeType, tableName, typeOne, typeTwo,
                dateTo, dateFrom, assessType, queryInfo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = resultList;
            return result;
        }

        /// <summary>
        /// 获取流程获环节
        /// </summary>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public List<string> GetNodeNameByFlow(string flowName)
        {
            TimeSettingOper oper = new TimeSettingOper();
            // Returns the bare list with no status pair, so failures inside TimeSettingOper are
            // not reported through an envelope.
            return oper.GetNodeNameByFlow(flowName);
        }

        /// <summary>
        /// 获取时限设置
        /// </summary>
        /// <param name="group"></param>
        /// <param name="type"></param>
        /// <param name="xz"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public List<TimeSettingModal> GetTimeSettingList(string group, string type, string xz, string node)
        {
            TimeSettingOper oper = new TimeSettingOper();
            // All four filters are passed as given, and the list is returned without wrapping.
            return oper.GetTimeSettingList(group, type, xz, node);
        }

        /// <summary>
        /// 添加时限设置
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string AddTimeSetting(TimeSettingModal data)
        {
            TimeSettingOper oper = new TimeSettingOper();
            // The string returned by AddTimeSetting is the whole response.
            return oper.AddTimeSetting(data);
        }

        /// <summary>
        /// 修改时限设置
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public string EditTimeSetting(List<TimeSettingModal> list)
        {
            TimeSettingOper oper = new TimeSettingOper();
            // The whole list is edited in one call, and only its string result is returned.
            return oper.EditTimeSetting(list);
        }

        /// <summary>
        /// 删除时限设置
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string DelTimeSetting(string id)
        {
            TimeSettingOper oper = new TimeSettingOper();
            // id is forwarded as text, and the response is the operation's string.
            return oper.DelTimeSetting(id);
        }

        /// <summary>
        /// Back-fills 装表提交时间 for meter rows that still lack it. For each row with neither 部分审核工单编号
        /// nor 装表提交时间, it finds a finished 安装水表 node record of 户表报装流程 for the same case number and
        /// copies that record's 办结时间 into the meter rows of that case.
        /// </summary>
        public string UpdateUserWaterTableData()
        {
            string errMsg = "";
            try
            {
                // Picks the rows to repair; rows that already have a submit time or a 部分审核工单编号 are
                // left alone.
                string sql = @"select * from 户表报装用户水表表 where 部分审核工单编号 is NULL and 装表提交时间 is NULL";
                // Joins FLOWCTRLTBL and FLOWNODE to select LANDFLOWGLOB records of the 安装水表 node
                // in 户表报装流程 whose 现状标志 is '0' and whose 办结时间 is filled. The per-case condition is
                // appended inside the loop.
                var flowsql = @"select A.* from LANDFLOWGLOB  A join (select B.流程ID,C.活动ID from FLOWCTRLTBL B join FLOWNODE C
                                on B.流程ID = C.流程ID where B.流程名称 = '户表报装流程' and C.节点名称 = '安装水表') T on A.流程ID = T.流程ID
                                and A.活动ID = T.活动ID where A.现状标志 = '0' and A.办结时间 is not  NULL";
                // Loads every candidate row at once. The loop then issues one lookup and at most
                // one update per row.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                
                foreach (DataRow row in dt.Rows)
                {
                    var caseno = DBTool.ToString(row["工单编号"]);
                    // Single quotes in the case number are doubled so the value stays inside the
                    // quoted literal, and a null number becomes an empty string.
                    string safeCaseno = (caseno ?? "").Replace("'", "''");
                    // Appends the case filter after flowsql's where clause, giving flowsql plus "
                    // and A.案件编号 = '<case>'".
                    string tempSQL = flowsql+" and A.案件编号 = '"+safeCaseno+"'";
                    DataTable temp = DatabaseHelper.Instance.ExecuteDataTable(tempSQL);
                    // Cases with no finished install record are skipped and keep a null submit
                    // time, so a later run tries them again.
                    if (temp == null || temp.Rows.Count < 1)
                    {
                        continue;
                    }
                    // Takes 办结时间 from the first returned record only. The query has no order by,
                    // so if several finished records exist, which one comes first is not fixed.
                    var bjtime = DBTool.ToString(temp.Rows[0]["办结时间"]);
                    string safeBjtime = (bjtime ?? "").Replace("'", "''");
                    // The update targets every row with this 工单编号. Several candidate rows of one
                    // case all get the same time, and each of them repeats the lookup and the
                    // update.
                    string updatesql = @"update 户表报装用户水表表 set 装表提交时间 = '"+safeBjtime+"' where 工单编号 = '"+safeCaseno+"'";
                    DatabaseHelper.Instance.ExecuteNonQuery(updatesql);
                    
                }
            }
            catch (Exception ex)
            {
                // The first exception ends the whole loop. Updates issued before it are not undone
                // by this method, and the message is returned to the caller.
                errMsg = ex.Message;

            }
            // An empty string means the loop finished without an exception.
            return errMsg;
        }

    }
}
