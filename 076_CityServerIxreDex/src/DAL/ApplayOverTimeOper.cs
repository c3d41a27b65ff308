/*
 * Handles deadline-extension requests for remediation work orders, using static DataBaseHelper
 * calls with SqlParameter arrays. The listing method builds a filtered query, counts the matches,
 * optionally pages them, and then enriches each row with two lookups in 工单流程状态表. The reviewer
 * lookup resolves a flow node's activity ID. It either returns the reporter of the underlying
 * event or lists every user with rights on that activity, marking the one already recorded for the
 * case. Submission refuses a second '待审核' request for the same order and then inserts one. Review
 * writes the decision back and, on approval, may move a deadline on the order or on the reported
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using CityServer.Lawer;
using CityServer.IxreDex.Model;
using Robot;

namespace CityServer.IxreDex.DAL
{
    public class ApplayOverTimeOper
    {
        /// <summary>
        /// Filters are added only for non-blank arguments, and the time filter needs both bounds.
        /// statusCode stays "0000", errMsg comes from the count query, and totalNum counts every
        /// match rather than just the page.
        /// </summary>
        public List<YQModal> GetApplyOverTimeInfo(string userId,int pageIndex,int pageSize,string timeFrom,string timeTo,string state,string searchInfo,out string statusCode,out string errMsg,out int totalNum)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;

            List<YQModal> list = new List<YQModal>();

            // The NULL test is needed because a NULL 是否删除 would fail the <> comparison on its own,
            // and the row would be dropped.
            string sql = "select * from 隐患整改延期申请表 where (是否删除 is NULL or 是否删除 <> '1')";

            List<SqlParameter> pmList = new List<SqlParameter>();
            //承办人ID
            if (!string.IsNullOrWhiteSpace(userId))
            {
                sql += " and 承办人ID like @UserId";
                // 承办人ID is searched as a comma-delimited list, so the ID is wrapped in commas. For
                // example, "12" becomes "%,12,%", which matches ",5,12," but not ",112,". This
                // relies on every stored ID being preceded and followed by a comma.
                pmList.Add(new SqlParameter("@UserId","%," + userId + ",%"));
            }
            //起止时间
            if (!string.IsNullOrWhiteSpace(timeFrom) && !string.IsNullOrWhiteSpace(timeTo))
            {
                // Both bounds are exclusive, and they are passed as strings.
                sql += " and 申请时间 > @TimeFrom and 申请时间 < @TimeTo";
                pmList.Add(new SqlParameter("@TimeFrom",timeFrom));
                pmList.Add(new SqlParameter("@TimeTo",timeTo));
            }
            //状态
            if (!string.IsNullOrWhiteSpace(state))
            {
                sql += " and 审核状态 = @State";
                pmList.Add(new SqlParameter("@State", state));
            }
            //工单编号
            if (!string.IsNullOrWhiteSpace(searchInfo))
            {
                sql += " and 工单编号 like @SearchInfo";
                pmList.Add(new SqlParameter("@SearchInfo", "%" + searchInfo + "%"));
            }
            

            // The count runs on the unpaged SQL, before paging rewrites it.
            totalNum = DataBaseHelper.GetRecordCount(sql, pmList.ToArray(), out errMsg);
            if (pageIndex > 0 && pageSize > 0)
            {
                // For example, pageIndex 2 and pageSize 10 give from 11 and to 21. If either value
                // is zero or negative, paging is skipped and all matching rows are returned.
                int from = pageSize * (pageIndex - 1) + 1;
                int to = pageSize * pageIndex + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, "申请时间", from, to, true);
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, pmList.ToArray());
            foreach (DataRow row in dt.Rows)
            {
                YQModal yqModal = new YQModal();

                yqModal.applyMan = DBTool.ToString(row["申请人"]);
                yqModal.applyManId = DBTool.ToString(row["申请人ID"]);
                yqModal.applyReason = DBTool.ToString(row["申请原因"]);
                yqModal.applyDept = DBTool.ToString(row["申请部门"]);
                yqModal.caseNo = DBTool.ToString(row["工单编号"]);
                yqModal.planTime = DBTool.ToString(row["计划时间"]);
                yqModal.yqTime = DBTool.ToString(row["延期时间"]);
                yqModal.checkMan = DBTool.ToString(row["审核人"]);
                yqModal.checkManId = DBTool.ToString(row["审核人ID"]);
                yqModal.state = DBTool.ToString(row["审核状态"]);
                yqModal.checkIdea = DBTool.ToString(row["审核意见"]);
                yqModal.checkLeader = DBTool.ToString(row["审核领导人"]);
                yqModal.checkLeaderId = DBTool.ToString(row["审核领导人ID"]);
                yqModal.checkLeaderIdea = DBTool.ToString(row["领导审核意见"]);
                yqModal.flowName = DBTool.ToString(row["流程名称"]);
                yqModal.ID = DBTool.ToString(row["ID"]);

                // These are two extra scalar queries per row, both keyed by 工单编号. A null caseNo is
                // sent as an empty string.
                yqModal.eventCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件编号 from 工单流程状态表 where 工单编号 = @CaseNo", new SqlParameter[] { new SqlParameter("@CaseNo", yqModal.caseNo ?? "") }));
                yqModal.nodeName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 活动名称 from 工单流程状态表  where 工单编号 = @CaseNo", new SqlParameter[] { new SqlParameter("@CaseNo", yqModal.caseNo ?? "") }));

                list.Add(yqModal);
            }

            return list;
        }

        //申请延期时获取审核人信息
        public List<UserInfoModal> GetCheckMan(string flowName,string index,string caseNo)
        {
            // activityName picks which flow node's handlers are candidates. For 安质处 it is 安质处领导确认
            // unless index is "1", and every other flow uses 项目部经理确认.
            List<UserInfoModal> list = new List<UserInfoModal>();
            string activityName = "";
            if (flowName == "隐患整改流程_安质处")
            {
                activityName = "安质处领导确认";
            }
            else
            {
                activityName = "项目部经理确认";
            }

            //安质处申请或第一个节点为安质部领导申请则查询项目部经理确认节点的处理人
            if ((flowName == "隐患整改流程_安质处" || flowName == "隐患整改流程_安质处领导") && index == "1")
            {
                // For example, 安质处 with index "1" first gets 安质处领导确认 and is then overridden here.
                // 安质处领导 with index "1" also ends up at 项目部经理确认.
                activityName = "项目部经理确认";
            }

            // The node name is concatenated from the fixed literals above, while the flow name
            // stays a parameter. Every query that embeds this subquery must therefore supply
            // @FlowName.
            string queryActivity = "select 活动ID from flownode A join FLOWCTRLTBL B on A.流程ID = B.流程ID where B.流程名称 = @FlowName and A.节点名称 = '" + activityName + "'";
            //领导处理节点则查询上报人
            if (flowName == "隐患整改流程_安质处领导" || (flowName == "隐患整改流程_项目部经理" && index != "1"))
            {
                // This branch applies to 安质处领导 at any index and to 项目部经理 when index is not "1". It
                // follows the order to its event code, then to the reporter's name, then to a user
                // ID looked up by that name. It returns one pre-checked entry.
                string eventCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件编号 from 工单流程状态表 where 工单编号 = @CaseNo", new SqlParameter[] { new SqlParameter("@CaseNo", caseNo ?? "") }));
                string uploadMan = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 上报人名称 from 隐患上报事件表 where 事件编号 = @EventCode", new SqlParameter[] { new SqlParameter("@EventCode", eventCode ?? "") }));
                string uploadManId = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 用户ID from Flow_users where 名称 = @UserName", new SqlParameter[] { new SqlParameter("@UserName", uploadMan ?? "") }));

                UserInfoModal model = new UserInfoModal();
                model.isCheck = true;
                model.userId = uploadManId;
                model.userName = uploadMan;

                list.Add(model);

                return list;
            }

            List<SqlParameter> pmList = new List<SqlParameter>();
            pmList.Add(new SqlParameter("@FlowName", flowName));
            //查询该案件对应节点处理人ID 
            string queryManId = "select 承办人ID from Landflowglob where 案件编号 = @CaseNo and 活动ID = ("+ queryActivity + ")";

            List<SqlParameter> manIdParams = new List<SqlParameter>();
            manIdParams.Add(new SqlParameter("@FlowName", flowName));
            manIdParams.Add(new SqlParameter("@CaseNo", caseNo ?? ""));

            // manId is the 承办人ID stored in Landflowglob for this case at the chosen activity. It
            // is used only to mark the matching candidate below.
            string manId = DBTool.ToString(DataBaseHelper.ExecuteScalar(queryManId,manIdParams.ToArray()));

            // Candidates are distinct users whose role organisation (机构ID) holds rights on the
            // activity.
            string sql = @"select distinct A.名称,A.用户ID from flow_users A join flow_user_role B on A.用户ID = B.用户ID join FLOW_ROLE_PURVIEW C on
                            B.机构ID = C.机构ID where C.活动ID = ("+ queryActivity + ")";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql,pmList.ToArray());
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    UserInfoModal model = new UserInfoModal();
                    model.userId = DBTool.ToString(row["用户ID"]);
                    model.userName = DBTool.ToString(row["名称"]);
                    // This is an exact string comparison, so at most the users whose ID equals
                    // manId are marked as checked.
                    if (model.userId == manId)
                    {
                        model.isCheck = true;
                    }
                    list.Add(model);
                }
            }

            return list;

        }

        //整改期限延期申请
        public string ApplyOverTime(string caseNo,string flowName,string underTakeId,string applyId,string time,string reason)
        {
            // The return value is either the duplicate-request message or whatever the insert
            // reports through errMsg.
            string errMsg = "";

            //先查询该工单编号有没有没处理完的申请，有则不能再次申请延期
            string queryData = "select ID from 隐患整改延期申请表 where 工单编号 = @CaseNo and 审核状态 = '待审核'";
            // New rows are inserted as '待审核', so this check allows only one open request per order
            // at a time.
            int totalNum = DataBaseHelper.GetRecordCount(queryData, new SqlParameter[] { new SqlParameter("@CaseNo", caseNo ?? "") }, out errMsg);
            if (totalNum > 0)
            {
                errMsg = "该工单已有正在处理的延期申请！";
                return errMsg;
            }

            //承办人ID去重
            underTakeId = "," + underTakeId + ",'";

            // This list is passed whole to each scalar query below, so each query receives
            // parameters it does not use.
            List<SqlParameter> pmList = new List<SqlParameter>();
            pmList.Add(new SqlParameter("@CaseNo", caseNo));
            pmList.Add(new SqlParameter("@UserId",applyId));
            pmList.Add(new SqlParameter("@UnderTakeId",underTakeId));

            //计划时间
            string planTime = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 整改期限 from 隐患整改工单表 where 工单编号 = @CaseNo", pmList.ToArray()));
            //申请人部门
            string department = this.GetDepartmentByUserId(applyId);
            //申请人名称
            string userName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = @UserId", pmList.ToArray()));

            pmList.Add(new SqlParameter("@UserName", userName));
            pmList.Add(new SqlParameter("@Department", department));
            pmList.Add(new SqlParameter("@Reason", reason));
            pmList.Add(new SqlParameter("@PlanTime", planTime));
            pmList.Add(new SqlParameter("@Time", time));
            // The apply time is local time in "yyyy-MM-dd HH:mm:ss" form. This is the column the
            // listing's time filter compares against.
            pmList.Add(new SqlParameter("@ApplyTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            pmList.Add(new SqlParameter("@FlowName", flowName));
            
            //存入申请延期表
            string insert = @"insert into 隐患整改延期申请表(工单编号,申请人,申请人ID,申请部门,计划时间,延期时间,申请原因,承办人ID,审核状态,申请时间,流程名称) values 
                            (@CaseNo,@UserName,@UserId,@Department,@PlanTime,@Time,@Reason,@UnderTakeId,'待审核',@ApplyTime,@FlowName)";
            DataBaseHelper.ExecuteNonQuery(insert, pmList.ToArray(),out errMsg);

            return errMsg;
        }

        //根据用户ID查询该用户的部门
        public string GetDepartmentByUserId(string userId)
        {
            // The department is the name of a group of 类型 1 reached through the user's role
            // membership. A null userId is sent as an empty string.
            string sql = @"select A.名称 from flow_groups A join flow_user_role B on A.机构ID = B.机构ID
                            join flow_users C  on B.用户ID = C.用户ID where C.用户ID = @UserId and A.类型 = 1";

            return DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, new SqlParameter[] { new SqlParameter("@UserId", userId ?? "") }));
        }

        //延期审核
        public string CheckApplyOverTime(string ID, string caseNo, string flowName, string state, string checkIdea, string checkId, string underTakeId ,string timeSet)
        {
            // The value is wrapped only when it is non-blank, so the blank test in the leader
            // branch still sees a blank handler list.
            if (!string.IsNullOrWhiteSpace(underTakeId))
            {
                //承办人ID去重
                underTakeId = "," + underTakeId + ",'";
            }
            string errMsg = "";
            List<SqlParameter> pmList = new List<SqlParameter>();

            pmList.Add(new SqlParameter("@CaseNo",caseNo));
            pmList.Add(new SqlParameter("@CheckId",checkId));
            pmList.Add(new SqlParameter("@CheckIdea",checkIdea));
            pmList.Add(new SqlParameter("@State",state));
            pmList.Add(new SqlParameter("@ID",ID));

            //延期时间
            string time = !string.IsNullOrWhiteSpace(timeSet) ? timeSet : DBTool.ToString(DataBaseHelper.ExecuteScalar("select 延期时间 from 隐患整改延期申请表 where ID = @ID", pmList.ToArray()));
            
            pmList.Add(new SqlParameter("@Time",time));

            //审核人名称
            string checkMan = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = @CheckId",pmList.ToArray()));

            pmList.Add(new SqlParameter("@CheckMan", checkMan));
            pmList.Add(new SqlParameter("@UnderTakeId",underTakeId));

            //安质部领导确认节点同意则修改承办人ID ,修改了承办人ID后承办人ID一定会不为空
            if ((flowName == "隐患整改流程_安质处" || flowName == "隐患整改流程_安质处领导") && state == "同意" && !string.IsNullOrWhiteSpace(underTakeId))
            {
                string updateCheckData = "update 隐患整改延期申请表 set 承办人ID = @UnderTakeId,领导审核意见 = @CheckIdea,审核领导人 =@CheckMan,审核领导人ID = @CheckId where ID = @ID";

                DataBaseHelper.ExecuteNonQuery(updateCheckData, pmList.ToArray(),out errMsg);
            }
            else
            {
                //审核同意则修改整改工单时限
                if (state == "同意")
                {
                    // By default, approval moves the order's 整改期限 to @Time.
                    string updateTimeData = "update 隐患整改工单表 set 整改期限 = @Time where 工单编号 = @CaseNo";
                    //整改时限申请
                    if (flowName == "隐患整改流程_安质处领导" || flowName == "隐患整改流程_项目部经理")
                    {
                        // For the 安质处领导 and 项目部经理 flows, the 整改期限 of the reported event is moved
                        // instead. That event is found through the order's event code.
                        updateTimeData = "update 隐患上报事件表 set 整改期限 = @Time where 事件编号 = @EventCode";
                        //事件编号
                        string eventCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件编号 from 工单流程状态表 where 工单编号 = @CaseNo", new SqlParameter[] { new SqlParameter("@CaseNo", caseNo ?? "") }));
                        pmList.Add(new SqlParameter("@EventCode", eventCode));
                    }
                    DataBaseHelper.ExecuteNonQuery(updateTimeData, pmList.ToArray(), out errMsg);
                }
                // Both approvals and rejections reach this update. The 安质处 flow writes to the
                // leader columns, and every other flow writes to the 审核人 columns, but both set
                // 审核状态.
                string updateCheckData = "update 隐患整改延期申请表 set 审核意见 = @CheckIdea,审核状态 = @State,审核人 =@CheckMan,审核人ID = @CheckId where ID = @ID";
                if (flowName == "隐患整改流程_安质处")
                {
                    updateCheckData = "update 隐患整改延期申请表 set 领导审核意见 = @CheckIdea,审核状态 = @State,审核领导人 =@CheckMan,审核领导人ID = @CheckId where ID = @ID";
                }
                // This is a fresh array holding only the five parameters the update uses, with
                // nulls turned into empty strings.
                SqlParameter[] checkParams = new SqlParameter[]
                {
                    new SqlParameter("@CheckIdea", checkIdea ?? ""),
                    new SqlParameter("@State", state ?? ""),
                    new SqlParameter("@CheckMan", checkMan ?? ""),
                    new SqlParameter("@CheckId", checkId ?? ""),
                    new SqlParameter("@ID", ID ?? "")
                };
                DataBaseHelper.ExecuteNonQuery(updateCheckData, checkParams, out errMsg);
            }

            return errMsg;
        }
    }
}
