/*
 * Lists the progress steps of one case from the workflow tables as ProjectCaseProcedure items. A
 * single query keeps, for each workflow, activity and case, only the newest LANDFLOWGLOB record,
 * and joins the handling user, the node name and two department levels. Rows are returned oldest
 * first, ordered by ID0. A blank case number yields an empty list, and a database error is
 * rethrown with the same message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using System.Data;

namespace ValsaTix
{
    public class ProjectCaseProcedureOper
    {
        /// <summary>
        /// 项目进度列表（根据案件的编号查询案件相关信息）
        /// </summary>
        /// <param name="CaseNO"></param>
        /// <returns></returns>
        public List<ProjectCaseProcedure> ProjectCaseProcedure(string CaseNO)
        {
            List<ProjectCaseProcedure> proList = new List<ProjectCaseProcedure>();

            // Only the row with the highest ID0 in each group of 流程ID, 活动ID and 案件编号 is kept.
            // secondGroups are type-1 groups above level 1 and firstGroups are level-1 groups,
            // paired when the first group's 编码 is a prefix of the second's; for example, 编码 "0102"
            // pairs with "01". Every row is labelled '在办' as its 办理状态.
            string SqlSentence = string.Format(@"SELECT  LANDFLOWGLOB.ID0,
                LANDFLOWGLOB.案件编号,
                LANDFLOWGLOB.案件名称,
                -- LANDFLOWGLOB.承办时间,
                LANDFLOWGLOB.办结时间 as 办完时间,
                LANDFLOWGLOB.移交方向,
                LANDFLOWGLOB.承办意见,
                FLOW_USERS.名称 as 承办人,
								firstGroups.名称 as 顶级部门,	
                secondGroups.名称 as 承办部门,
                FLOWNODE.节点名称 as 步骤名称,
                '在办' as 办理状态
                from LANDFLOWGLOB,FLOWNODE,FLOW_USERS,FLOW_USER_ROLE,
								(select * from FLOW_GROUPS where FLOW_GROUPS.[类型] = 1 and 级别 > 1) secondGroups,
								(select * from FLOW_GROUPS where FLOW_GROUPS.[类型] = 1 and 级别 = 1) firstGroups
                where LANDFLOWGLOB.承办人ID = FLOW_USERS.用户ID
                and FLOWNODE.活动ID = LANDFLOWGLOB.活动ID	
								and FLOW_USERS.[用户ID] = FLOW_USER_ROLE.[用户ID]
								and secondGroups.机构ID = FLOW_USER_ROLE.[机构ID]
								and LEFT(secondGroups.编码, len(firstGroups.编码)) = firstGroups.编码
                and LANDFLOWGLOB.ID0 in
                ( select max(LANDFLOWGLOB.ID0) from LANDFLOWGLOB group by LANDFLOWGLOB.[流程ID], LANDFLOWGLOB.[活动ID],LANDFLOWGLOB.[案件编号] )
								and LANDFLOWGLOB.[案件编号] = '{0}'
								order by LANDFLOWGLOB.id0 asc", (CaseNO ?? "").Replace("'", "''"));

            try
            {
                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(SqlSentence);
                // Even if rows come back, a blank or null CaseNO gives an empty list, because the
                // null-to-empty substitution above still sends the query.
                if (dt.Rows.Count > 0 && !string.IsNullOrWhiteSpace(CaseNO))
                {
                    for (int row = 0; row < dt.Rows.Count; row++)
                    {
                        ProjectCaseProcedure pro = new ProjectCaseProcedure();
                        DataRow drows = dt.Rows[row];
                        // ID0 must be numeric; Convert.ToInt32 throws on a value it cannot
                        // convert, and the catch below then rethrows that error.
                        pro.IDO = Convert.ToInt32(drows["ID0"]);
                        pro.CaseNO = Convert.ToString(drows["案件编号"]);
                        pro.CaseName = Convert.ToString(drows["案件名称"]);
                        pro.CaseDoneTime = Convert.ToString(drows["办完时间"]);
                        pro.ConductDept = Convert.ToString(drows["承办部门"]);
                        pro.ConductOpinion = Convert.ToString(drows["承办意见"]);
                        pro.ConductPersons = Convert.ToString(drows["承办人"]);
                        pro.ConductStatus = Convert.ToString(drows["办理状态"]);
                        pro.EvokeDirection = Convert.ToString(drows["移交方向"]);
												pro.SuperDept = Convert.ToString(drows["顶级部门"]);


                        proList.Add(pro);
                    }
                }
            }
            catch (Exception ex)
            {
                // The new exception keeps the original message and carries the caught one as its
                // inner exception.
                throw new Exception(ex.Message, ex);
            }
            return proList;
        }
    }
}
