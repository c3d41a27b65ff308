/*
 * Carries out a field inspector's actions on a platform work order in CIV_GD_WX_CASELIST: checking
 * handover, finishing, returning, and reviewing delay and return requests. Each method formats
 * values, escaped through SqlText, into a SQL template and runs it on the shared
 * Robot.DatabaseHelper instance. A platform case number leads to the newest work order ID. That
 * order's CIV_GD_TaskPoint row holds a separate workflow case number, which keys FLOWDOINGCASE and
 * the other flow tables. Methods return an empty string on success and error text otherwise,
 * though several lookups that find nothing also return empty.
 */
using MapgisCity_WorkFlow.Code.Common;
using MapgisCity_WorkFlow.Code.Entity;
using MelveTec.WorkFlowModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Robot;
using System.Data;
using System.Data.Common;

namespace CitySvr_Biz_MiveLor
{
    /// <summary>
    /// 部件PDA业务相关的处理;
    /// </summary>
    public class PDAInteractiveModule
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubling each single quote lets the value sit inside a '...' literal in the
            // formatted SQL; null stays null, which string.Format renders as nothing, so the query
            // then compares against an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns empty when the newest existing work order for caseNo may be handed over,
        /// otherwise the reason text, so callers must treat any non-empty result as a refusal.
        /// </summary>
        public static string IsAbleHandOver(string caseNo)
        {
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                return "案件编号未传";
            }
            string sql = @"SELECT TOP(1) [工单状态] FROM [CIV_GD_WX_CASELIST] WHERE [CASENO]='{0}' AND [是否存在]=1 ORDER BY ID DESC";
            sql = string.Format(sql, SqlText(caseNo));
            string error = "";
            // Only the newest row with 是否存在=1 counts, so older or removed copies of the same case
            // number are ignored.
            int status = CityServer.Lawer.DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql, ref error));
            if (!string.IsNullOrWhiteSpace(error))
            {
                return error;
            }
            // Any status at or below zero is treated as a broken work order rather than as a state
            // that blocks handover.
            if (status <= 0)
            {
                return "工单异常";
            }
            // Statuses 10 and 11 are the only ones allowing handover, and 10 is the value
            // SetPDA2CaseFinish writes; e.g. status 7, written by SetPDA2CaseBack, falls to the
            // else branch and returns the not-finished message.
            if (status == 11 || status == 10)
            {
                return string.Empty;
            }
            else
            {
                return "二级平台未办结，无法移交";
            }
        }

        /// <summary>
        /// 巡查员结束任务
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="opinion"></param>
        /// <returns></returns>
        public static string SetPDA2CaseFinish(string caseNo, string opinion)
        {
            //工单记录ID
            string sql = @"SELECT TOP(1) ID FROM  CIV_GD_WX_CASELIST WHERE [CASENO]='{0}' ORDER BY ID DESC";
            sql = string.Format(sql, SqlText(caseNo));
            string error = "";
            // Unlike IsAbleHandOver, this lookup takes the newest row whatever its 是否存在 value.
            int id = CityServer.Lawer.DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql, ref error));
            if (!string.IsNullOrWhiteSpace(error))
            {
                return error;
            }
            // With no work order found the method returns the same empty string as success; the
            // missing task point and missing flow step cases below do the same.
            if (id <= 0)
            {
                return "";
            }
            //受理登记案件编号
            sql = "SELECT TOP(1) [CASENO] FROM CIV_GD_TASKPOINT WHERE [GDID]={0} ORDER BY ID DESC";
            sql = string.Format(sql, id);
            // The task point linked by GDID holds the workflow's own case number, which differs
            // from the platform caseNo and is the key used in FLOWDOINGCASE.
            string caseno = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql, ref error));
            if (!string.IsNullOrWhiteSpace(error))
            {
                return error;
            }

            if (string.IsNullOrWhiteSpace(caseno))
            {
                return "";
            }
            WorkFlowREST flow = new WorkFlowREST();
            sql = "SELECT * FROM FLOWDOINGCASE WHERE 案件编号='{0}'";
            sql = string.Format(sql, SqlText(caseno));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
            if (!string.IsNullOrEmpty(error))
            {
                // A failed read is reported with a fixed message instead of the database error
                // text.
                return "工单异常";
            }
            if (dt == null || dt.Rows.Count <= 0)
            {
                return "";
            }
            // Only the first active step row is used: its 承办人ID becomes the acting user, ID0 the
            // step to finish, flowID is fixed at 4 and opinion becomes the finishing note.
            DataRow dr = dt.Rows[0];
            CaseInfo c = new CaseInfo
            {
                userID = Convert.ToString(dr["承办人ID"]),
                flowID = 4,
                option = opinion
            };

            c.stepID = Convert.ToInt32(dr["ID0"]);

            // The workflow is finished before the status write, so a CaseFinish error returns
            // early and leaves 工单状态 unchanged.
            error = flow.CaseFinish(c);
            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }
            // Status 10 marks the order finished, which IsAbleHandOver then accepts; the update
            // targets only the ID found first, not every row for caseNo.
            sql = "UPDATE CIV_GD_WX_CASELIST SET 工单状态=10 WHERE ID ={0}";
            sql = string.Format(sql, id);
            Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref error);
            if (!string.IsNullOrWhiteSpace(error))
            {
                return error;
            }
            return string.Empty;
        }


        /// <summary>
        /// 巡查员工单退单
        /// 同步更新平台的工单状态为7（待处理）
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <param name="opinion">退单原因</param>
        /// <returns></returns>
        public static string SetPDA2CaseBack(string caseNo, string opinion)
        {
            string err = "";
            // The subquery picks the newest existing work order ID for caseNo and returns the
            // workflow case number stored on its task point.
            string sql = @"select [CaseNo] from [CIV_GD_TaskPoint] 
                                    where gdid =(
                                               select top(1) ID from [CIV_GD_WX_CASELIST] where CASENO='{0}' and [是否存在]=1 order by ID desc
                                              )";
            sql = string.Format(sql, SqlText(caseNo));
            string CaseNo = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql, ref err));
            // When nothing is found, err is returned as is, which is empty if the query itself ran
            // without error.
            if (string.IsNullOrWhiteSpace(CaseNo))
            {
                return err;
            }
            sql = @"select count(*) from [FLOWDOINGCASE] where 案件编号='{0}'";
            sql = string.Format(sql, SqlText(CaseNo));
            if (CityServer.Lawer.DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql)) == 0)//虚拟步表中无记录，说明工单流程结束了，无法退单;
            {
                return "工单已完成，无法回退";
            }
            // Status 7 is written to every existing row with this case number, not only the newest
            // one.
            sql = @"update CIV_GD_WX_CASELIST set 工单状态=7 where [CASENO]='{0}' and [是否存在]=1";
            sql = string.Format(sql, SqlText(caseNo));
            Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                return err;
            }
            if (!string.IsNullOrWhiteSpace(opinion))
            {
                // The opinion column is created as varchar(200) the first time it is needed; with
                // a blank opinion neither the column check nor the write happens.
                bool flag = Robot.DatabaseHelper.Instance.ExistColumn("CIV_GD_WX_CASELIST", "PDA退单意见", ref err);
                if (!flag)
                {
                    flag = Robot.DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_GD_WX_CASELIST" }, new string[] { "PDA退单意见" }, new string[] { "varchar(200)" }, ref err);
                }
                if (!flag)
                {
                    return "CIV_GD_WX_CASELIST添加字段错误";
                }
                // This update matches caseno without the 是否存在 filter, so removed rows with the
                // same number also receive the opinion.
                sql = @"update CIV_GD_WX_CASELIST set PDA退单意见='{0}' where caseno='{1}'";
                sql = string.Format(sql, SqlText(opinion), SqlText(caseNo));
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            }
            // err holds the result of the last statement run, empty when it succeeded.
            return err;
        }

        /// <summary>
        /// 审核自己的上报任务的延期申请
        /// </summary>
        /// <param name="yes"></param>
        /// <param name="caseNo"></param>
        /// <param name="verifyMan"></param>
        /// <returns></returns>
        public static string PDAVerifyDelay(string yes, string caseNo, string verifyMan, string opinion)
        {
            // Maps yes "1" to 1 and "0" to 2; any other value stays 0, the same value the WHERE
            // clause uses for pending requests.
            int yespass = 0;
            if (yes == "1")
            {
                yespass = 1;//同意
            }
            if (yes == "0")
            {
                yespass = 2;//不同意
            }
            // Only requests still pending (审核状态=0) are updated, so a second review of the same
            // case changes no rows and still returns empty.
            string sql = @"update [CIV_GD_ApplyDelay] set 审核人用户名='{0}',[审核状态]={1},同意延期时间='{2}',审核备注='{3}'
                           where  [一级平台CASENO]='{4}' and [审核状态]=0";
            // The review time is the local clock formatted as yyyy-MM-dd HH:mm:ss and inserted as
            // a quoted literal.
            sql = string.Format(sql, SqlText(verifyMan), yespass, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(opinion), SqlText(caseNo));
            string error = "";
            Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref error);
            return error;
        }

        /// <summary>
        /// 审核自己的上报任务的退单申请
        /// </summary>
        /// <param name="yes"></param>
        /// <param name="caseNo"></param>
        /// <param name="verifyMan"></param>
        /// <returns></returns>
        public static string PDAVerifyBack(string yes, string caseNo, string verifyMan, string opinion)
        {
            // Without a pending return request there is nothing to review, and the method returns
            // empty.
            string sql = @"select count(*) from CIV_GD_ApplyBack where 一级平台CASENO='{0}' and 审核状态=0";
            sql = string.Format(sql, SqlText(caseNo));
            if (CityServer.Lawer.DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql)) == 0)
            {
                return "";
            }
            sql = "select count(*) from CIV_GD_WX_CASELIST where CASENO='{0}' and 工单状态=5";
            sql = string.Format(sql, SqlText(caseNo));
            if (CityServer.Lawer.DBTool.ToInt(Robot.DatabaseHelper.Instance.ExecuteScalar(sql)) == 0)
            {
                //任务状态不是退单状态，说明二级平台的退单还未办结，无法执行
                return "";
            }
            // Both writes share one transaction on the default connection, so the status change or
            // delete and the review record commit or roll back together.
            DbConnection con = Robot.DatabaseHelper.Instance.DefaultConnection;
            con.Open();//打开连接
            DbCommand cmd = con.CreateCommand();
            DbTransaction tran = con.BeginTransaction();
            cmd.Transaction = tran;
            try
            {
                // Only "0" reverts the order; every other value of yes, not just "1", falls into
                // the delete branch.
                if (yes == "0")//不同意退单，将任务由退单状态修改为拟稿状态
                {
                    sql = "update [CIV_GD_WX_CASELIST] set [工单状态]=1 where [CASENO]='{0}'";
                    sql = string.Format(sql, SqlText(caseNo));
                }
                else//同意退单，即将平台上的二级任务删除；待二级平台真正拿到退单数据后，已无真正数据，然后删除
                {
                    sql = "delete CIV_GD_WX_CASELIST where [CASENO]='{0}'";
                    sql = string.Format(sql, SqlText(caseNo));
                }
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                // Only "1" records approval as 1; every other value records 2, matching
                // PDAVerifyDelay's codes for agreed and refused.
                int pass = 0;
                if (yes == "1")
                {
                    pass = 1;
                }
                else
                {
                    pass = 2;
                }
                sql = @"update [CIV_GD_ApplyBack] set 审核人用户名='{0}',审核状态={1},同意退单时间='{2}',审核备注='{3}'
                                         where [一级平台CASENO]='{4}' and 审核状态=0";
                sql = string.Format(sql, SqlText(verifyMan), pass, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(opinion), SqlText(caseNo));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                tran.Commit();
                return "";
            }
            catch (Exception ee)
            {
                // After a rollback the connection is closed and the exception message becomes the
                // return value.
                tran.Rollback();
                con.Close();
                return ee.Message;
            }
            finally
            {
                // Being in finally, this runs for yes "1" after either the commit or the rollback
                // path, and its result string is discarded.
                if (yes == "1")
                {
                    PDADrawBack(caseNo);
                }
            }
        }

        /// <summary>
        /// Removes a platform work order and, when it links to a workflow case, every flow record
        /// of that case.
        /// </summary>
        internal static string PDADrawBack(string caseNo)
        {
            string err = "";
            string sql = @"select [CaseNo] from [CIV_GD_TaskPoint] 
                                    where gdid =(
                                               select top(1) ID from [CIV_GD_WX_CASELIST] where CASENO='{0}' and [是否存在]=1 order by ID desc
                                              )";
            sql = string.Format(sql, SqlText(caseNo));
            string CaseNo = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql, ref err));
            // With no linked task point only the platform rows are deleted, as a single statement
            // outside any transaction.
            if (string.IsNullOrWhiteSpace(CaseNo)) //虚拟步表中无对应数据;
            {
                sql = "delete CIV_GD_WX_CASELIST where caseno='{0}'";
                sql = string.Format(sql, SqlText(caseNo));
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
                return err;
            }
            System.Data.Common.DbConnection con = Robot.DatabaseHelper.Instance.DefaultConnection;
            con.Open();//打开连接
            System.Data.Common.DbCommand cmd = con.CreateCommand();
            // All five deletes run in one transaction, so a failure in any of them rolls back the
            // earlier ones before the message is returned.
            System.Data.Common.DbTransaction tran = con.BeginTransaction();
            cmd.Transaction = tran;
            try
            {
                // The first delete is keyed by the platform caseNo and the other four by the
                // workflow CaseNo found above; the two variables differ only in capitalization.
                sql = "delete CIV_GD_WX_CASELIST where caseno='{0}'";
                sql = string.Format(sql, SqlText(caseNo));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                sql = "delete CIV_GD_TaskPoint where caseno='{0}'";
                sql = string.Format(sql, SqlText(CaseNo));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                sql = @"delete [FLOW_CASEINFO] where [案件编号]='{0}'";
                sql = string.Format(sql, SqlText(CaseNo));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                sql = @"delete [FLOWDOINGCASE] where [案件编号]='{0}'";
                sql = string.Format(sql, SqlText(CaseNo));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                sql = @"delete [LANDFLOWGLOB] where [案件编号]='{0}'";
                sql = string.Format(sql, SqlText(CaseNo));
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                tran.Commit();
            }
            catch (Exception ee)
            {
                tran.Rollback();
                con.Close();
                return ee.Message;
            }
            return "";
        }
    }
}
