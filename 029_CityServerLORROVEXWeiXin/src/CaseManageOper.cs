/*
 * Builds the stage-by-stage progress list for one installation application. GetPojHistory turns
 * the application number into a work-order number, reads that order's forward history rows newest
 * first, and maps each row's workflow node to a coarser stage through GetPojWeiXinStatus. The
 * first time a stage is seen, it looks up that stage's start and end times and the operator's
 * phone. Only the first stage added gets the deposit flag and reason. Every helper is a stateless
 * static query keyed by the work-order number, and each value is quoted through SqlText before it
 * is put into SQL text.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace CityServer.LORROVEX.WeiXin
{
    class CaseManageOper
    {

        /// <summary>
        /// 获取业务审批流程操作历史
        /// </summary>
        /// <param name="applyNo"></param>
        /// <returns></returns>
        internal static Results<PojDoneHistory> GetPojHistory(string applyNo)
        {
            // Status 0000 with an empty errMsg means success. The early returns overwrite both
            // fields with 0001 or 0002 and add nothing to getMe.
            Results<PojDoneHistory> stepRet = new Results<PojDoneHistory>();

            stepRet.say.errMsg = "";
            stepRet.say.statusCode = "0000";

            // An application number that is only whitespace counts as empty, so no query runs.
            if (string.IsNullOrWhiteSpace(applyNo))
            {
                stepRet.say.errMsg = "申请号不能为空";
                stepRet.say.statusCode = "0001";
                return stepRet;
            }

            //工单编号
            string caseNo = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 工单编号 from [户表报装工单表] where 申请号='" + SqlText(applyNo) + "' and (是否删除=0 or 是否删除 is null)"));

            // The query skips rows flagged as deleted, so a deleted order and a missing order both
            // return code 0002.
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                stepRet.say.errMsg = "当前记录不存在或删除";
                stepRet.say.statusCode = "0002";
                return stepRet;
            }

            //历史记录
            DataTable histDt = DataBaseHelper.ExecuteDataTable(@"select distinct * from [工单历史操作记录表]
                                   where 移交方向 = 1 and 工单编号='" + SqlText(caseNo) + "' order by 操作时间 desc", new DbPara[0]);

            #region 提前返回          

            // Only a null table returns early. An empty table falls through and gives status 0000
            // with no steps.
            if (histDt == null)
            {
                stepRet.say.errMsg = "当前记录不存在或删除";
                stepRet.say.statusCode = "0002";
                return stepRet;
            }

            #endregion

            // The deposit state is read once per order, before the loop, because only the first
            // stage added carries it.
            bool isDepost = GetIsDepost(caseNo);

            // When isDepost is false, GetDepostReason returns an empty string without querying.
            string depostReason = GetDepostReason(caseNo, isDepost);

            // Holds the stages already added. Rows arrive ordered by 操作时间 descending, so each
            // stage lands at the position of its newest history row. For example, rows 施工, 施工派工,
            // 用户付费 give the stages 施工挂表 and then 用户付费.
            List<string> stepNames = new List<string>();

            foreach (DataRow histDr in histDt.Rows)
            {
                #region 对接微信小程序，核心方法

                PojDoneHistory stepModel = new PojDoneHistory();

                // A node that the mapping does not list gives an empty stage, and the whole row is
                // skipped.
                string wxStatus = GetPojWeiXinStatus(DBTool.ToString(histDr["节点名称"]));

                //如果微信流程状态没有添加到step集合中且微信流程状态不是空
                if (!stepNames.Contains(wxStatus) && !string.IsNullOrWhiteSpace(wxStatus))
                {
                    stepNames.Add(wxStatus);

                    //起始办理时间
                    string startTime = GetPojWeiXinStatusStartTime(wxStatus, caseNo);

                    //结束办理时间
                    string endTime = GetPojWeiXinStatusEndTime(wxStatus, caseNo);

                    // The operator comes from the newest history row of this stage, because later
                    // rows of the same stage are skipped.
                    string doneMan = DBTool.ToString(histDr["操作人名称"]);

                    // The phone number is found by an exact match of the operator's display name
                    // against FLOW_USERS.名称.
                    string doneManTel = GetDoneManTel(doneMan);

                    stepModel.stepName = wxStatus;

                    stepModel.startTime = startTime;

                    stepModel.endTime = endTime;

                    stepModel.doneMan = doneMan;

                    stepModel.doneManTel = doneManTel;

                    // These defaults apply to every stage except the first one added.
                    stepModel.isDepost = false;

                    stepModel.depostReason = "";

                    // The count is zero only for the first stage added, which is the most recent
                    // one. So the deposit flag and reason describe the order's current stage.
                    if (stepRet.getMe.Count == 0)
                    {
                        stepModel.isDepost = isDepost;
                        stepModel.depostReason = depostReason;
                    }

                    stepRet.getMe.Add(stepModel);
                }

                #endregion
            }

            return stepRet;
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside a '...' SQL literal. For
            // example, O'Neil becomes O''Neil. A null value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Reads 沉淀意见 from FLOW_DEPOIST joined to FLOWDOINGCASE, matching 案件记录 to ID0, for this
        /// case number. It returns an empty string without querying when isDepost is false.
        /// </summary>
        public static string GetDepostReason(string caseNo, bool isDepost)
        {
            if (isDepost == false)
            {
                return "";
            }

            return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select depostT.沉淀意见 from [FLOW_DEPOIST] depostT join [FLOWDOINGCASE] doingT 
                            on depostT.[案件记录]=doingT.ID0
                            where doingT.案件编号='" + SqlText(caseNo) + "'"));
        }

        /// <summary>
        /// 工单是否沉淀
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static bool GetIsDepost(string caseNo)
        {
            // The value of 是否结束 is converted by DBTool.ToInt. Values 3 and 4 count as deposited,
            // and any other value does not.
            int i = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select [是否结束] from [工单流程状态表] where 工单编号='" + SqlText(caseNo) + "'"));

            return i == 3 || i == 4;
        }

        /// <summary>
        /// 办理人电话号码
        /// </summary>
        /// <param name="doneMan"></param>
        /// <returns></returns>
        public static string GetDoneManTel(string doneMan)
        {
            return DBTool.ToString(DataBaseHelper.ExecuteScalar("select [phone] from [FLOW_USERS] where 名称='" + SqlText(doneMan) + "'"));
        }

        /// <summary>
        /// 流程阶段组完成时间
        /// </summary>
        /// <param name="stepName"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static string GetPojWeiXinStatusEndTime(string stepName, string caseNo)
        {
            // Most stages end at the latest 办结时间 of one representative node, counting only forward
            // handovers (移交方向 > 0). Note that the node 现场勘察 and the stage 现场勘查 are different
            // strings.
            if (stepName == "报装受理")
            {
                string rName = "用户申请";

                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MAX([办结时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + rName + @"'
                                and [移交方向]>0"));
            }
            else if (stepName == "现场勘查")
            {
                string targetNodeName = "现场勘察";

                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MAX([办结时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + targetNodeName + @"'
                                and [移交方向]>0"));
            }
            else if (stepName == "设计、预算及合同")
            {
                string targetName = "通知缴费";

                // The design, budget and contract stage ends when 通知缴费 was last taken on. This
                // reads MAX(承办时间), not 办结时间, and applies no handover-direction filter.
                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MAX([承办时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + targetName + @"'"));
            }
            //通知缴费
            else if (stepName == "通知缴费")
            {
                string targetName = "通知缴费";

                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MAX([办结时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + targetName + @"'
                                and [移交方向]>0"));
            }
            //用户付费
            else if (stepName == "用户付费")
            {
                string targetName = "用户付费";

                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MAX([办结时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + targetName + @"'
                                and [移交方向]>0"));
            }
            //施工
            else if (stepName == "施工挂表")
            {
                string targetName = "施工";

                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MAX([办结时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + targetName + @"'
                                and [移交方向]>0"));
            }

            // Any stage name not listed above, including an empty one, gives an empty end time.
            return "";
        }

        /// <summary>
        /// 流程阶段组开始时间
        /// </summary>
        /// <param name="stepName"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static string GetPojWeiXinStatusStartTime(string stepName, string caseNo)
        {
            // Most stages start at the earliest 承办时间 of their first node. For example, 现场勘查 starts
            // at 设计院派工, and 施工挂表 starts at 施工派工.
            if (stepName == "报装受理")
            {
                string rName = "用户申请";

                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MIN([承办时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + rName + @"'"));
            }
            else if (stepName == "现场勘查")
            {
                string targetNodeName = "设计院派工";

                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MIN([承办时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + targetNodeName + @"'"));
            }
            else if (stepName == "设计、预算及合同")
            {
                string rName = "现场勘察";

                // The design stage starts at the latest forward 办结时间 of 现场勘察. This is the same
                // value the end-time method returns for 现场勘查, so the two stages meet without a
                // gap.
                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MAX([办结时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + rName + @"'
                                and [移交方向]>0 "));
            }
            else if (stepName == "通知缴费")
            {
                string targetName = "通知缴费";

                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MIN([承办时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + targetName + @"'"));
            }
            else if (stepName == "用户付费")
            {
                string targetName = "用户付费";

                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MIN([承办时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + targetName + @"'"));
            }
            else if (stepName == "施工挂表")
            {
                string targetName = "施工派工";

                return DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select MIN([承办时间]) from [LANDFLOWGLOB] dointT join dbo.FLOWNODE nodeT 
                                on dointT.活动ID=nodeT.活动ID
                                where [案件编号]='" + SqlText(caseNo) + @"' and nodeT.节点名称='" + targetName + @"'"));
            }

            // Any stage name not listed above, including an empty one, gives an empty start time.
            return "";
        }

        /// <summary>
        /// Maps a workflow node name to one of six stage names by exact string match. Any other
        /// name, including null, falls to default and returns an empty string. Both GetPojHistory
        /// and the status push treat an empty result as no stage.
        /// </summary>
        public static string GetPojWeiXinStatus(string nodeName)
        {
            string result = "";

            switch (nodeName)
            {
                case "用户申请": result = "报装受理"; break;
                case "设计院派工":
                case "现场勘察":
                    result = "现场勘查"; break;
                case "设计图纸":
                case "二次加压确认":
                case "图纸审核":
                case "勘察资料":
                case "分中心项目审核":
                case "经营科预算审核":
                case "客服部合同审核":
                case "中型合同审核":
                case "大型合同审核":
                    result = "设计、预算及合同";
                    break;
                case "通知缴费": result = "通知缴费"; break;
                case "用户付费": result = "用户付费"; break;
                case "施工派工":
                case "施工":
                    result = "施工挂表";
                    break;
                default: break;
            }

            return result;
        }
    }
}
