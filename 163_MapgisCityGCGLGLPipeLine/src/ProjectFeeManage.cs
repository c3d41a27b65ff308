/*
 * Reads and maintains project payout and income fee records in CIV_GLGD_PIPELINEPRO_FEEPAYOUT and
 * CIV_GLGD_PIPELINEPRO_FEEINCOME by building SQL text with string.Format, passing string values
 * through SqlEscape. Both list methods follow the same order: build a filtered query, count
 * matches, sum Money over the same filter, optionally wrap the query for one page, then map rows
 * to info objects. They report outcome through statusCode/errMsg out parameters, where "0000"
 * means success. Save methods choose UPDATE or INSERT from the parsed record ID, and delete
 * methods remove by numeric ID.
 */
using Robot;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DatabaseDAL;
using System.Data.SqlClient;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class ProjectFeeManage
    {
        /// <summary>
        /// Doubles every single quote so a value placed between quotes in the built SQL stays one
        /// literal: a'b becomes a''b. Null returns null, which string.Format renders as nothing,
        /// giving ''.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取项目付款列表
        /// </summary>
        /// <param name="projectID">项目编号</param>
        /// <param name="payoutType">付款类型</param>
        /// <param name="receiveDepartment">收款单位</param>
        /// <returns></returns>
        public List<PayoutFeeInfo> GetPayoutFeeList(string projectID, string payoutType, string receiveDepartment
            , int pageSize, int pageIndex, string sortFields, string direction
            , out float feeSum, out int totalNum, out string statusCode, out string errMsg)
        {
            var feeList = new List<PayoutFeeInfo>();
            totalNum = 0;
            // All out parameters are set before any early return because C# requires them on every
            // path; "0000" stands unless a later step fails.
            statusCode = "0000"; errMsg = "";
            feeSum = 0.0f;
            #region SQL
            // "where 1=1" lets each optional filter be appended as " and ..." without tracking
            // whether it is the first condition. A blank or whitespace argument skips its filter,
            // so all-blank filters list every payout row.
            string strQuery = @"select * from dbo.CIV_GLGD_PIPELINEPRO_FEEPAYOUT where 1=1";
            if (!string.IsNullOrWhiteSpace(projectID))
            {
                strQuery += string.Format(" and ProjectID = '{0}'", SqlEscape(projectID));
            }
            

            if (!string.IsNullOrWhiteSpace(payoutType))
            {
                strQuery += string.Format(" and PayoutType = '{0}'", SqlEscape(payoutType));
            }
            if (!string.IsNullOrWhiteSpace(receiveDepartment))
            {
                strQuery += string.Format(" and ReceiveDepartment ='{0}'", SqlEscape(receiveDepartment));
            }
            // totalNum counts every matching row before paging, so callers get the filtered total;
            // errMsg from this call is overwritten by the next one.
            totalNum = DatabaseDAL.DatabaseHelper.PatrolDBInstance.GetRecordCount(strQuery, out errMsg);

            #endregion
            // Wraps the filtered query as derived table T and sums Money cast to decimal(15,2).
            // Zero matching rows give a NULL sum, whose ToString is empty, so the TryParse below
            // fails and feeSum stays 0.
            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(string.Format("select SUM(cast(Money as decimal(15,2))) FeeSum from ({0}) T", strQuery), out errMsg);
            // On failure the list comes back empty while totalNum keeps the count already read.
            if (dt == null || errMsg != "")
            {
                statusCode = "EX31001";
                errMsg = "查询记录的SQL错误";
                return feeList;
            }

            float.TryParse(dt.Rows[0]["FeeSum"].ToString(), out feeSum);


            // Paging only applies when pageSize, pageIndex and sortFields are all given; otherwise
            // every matching row is returned. For pageSize 20, pageIndex 2: startRow 21, endRow
            // 41. Only the exact lowercase "desc" requests descending order.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;
                strQuery = DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(strQuery, sortFields, startRow, endRow, direction == "desc");
            }
            dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strQuery, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "执行SQL失败";
                return feeList;
            }
            // Each row is mapped in its own try block, so a row that throws is skipped and the
            // loop goes on. The list can therefore be partial, with statusCode EX31003 and errMsg
            // describing the last failed row.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    var info = new PayoutFeeInfo();
                    info.ID = dt.Rows[i]["ID"].ToString();
                    info.ProjectID = dt.Rows[i]["PROJECTID"].ToString();
                    info.PayoutType = dt.Rows[i]["PayoutType"].ToString();
                    info.Money = dt.Rows[i]["Money"].ToString();
                    info.IsOverSpend = dt.Rows[i]["IsOverSpend"].ToString();
                    info.Reason = dt.Rows[i]["Reason"].ToString();
                    info.ReceiveDepartment = dt.Rows[i]["ReceiveDepartment"].ToString();
                    info.PayoutDate = dt.Rows[i]["PayoutDate"].ToString();
                    info.Operator = dt.Rows[i]["Operator"].ToString();
                    feeList.Add(info);
                }
                catch (Exception ex)
                {
                    statusCode = "EX31003";
                    errMsg = "数据转换失败:" + ex.Message;
                }
            }
            return feeList;
        }
        /// <summary>
        /// 添加或编辑项目付款信息
        /// </summary>
        /// <param name="feeInfo"></param>
        /// <returns></returns>
        public int AddOrUpdateProjectPayoutFee(PayoutFeeInfo feeInfo, out string statusCode, out string errMsg)
        {
            int success = 0;
            // int.Parse throws on a null or non-numeric ID. "15" updates row 15, while "0" or a
            // negative value inserts a new row.
            if (int.Parse(feeInfo.ID) > 0)
            {
                #region update sql
                // The update rewrites every field except ProjectID, so a record cannot be moved to
                // another project here.
                string strInsert = @"update CIV_GLGD_PIPELINEPRO_FEEPAYOUT set PayoutType='{0}'
                                    , Money='{1}', IsOverSpend='{2}'
                                    , Reason = '{3}', ReceiveDepartment='{4}', PayoutDate='{5}'
                                    , Operator='{6}' where ID = {7}";
                strInsert = string.Format(strInsert,
                    SqlEscape(feeInfo.PayoutType),
                    SqlEscape(feeInfo.Money), SqlEscape(feeInfo.IsOverSpend),
                    SqlEscape(feeInfo.Reason), SqlEscape(feeInfo.ReceiveDepartment), SqlEscape(feeInfo.PayoutDate),
                    SqlEscape(feeInfo.Operator), feeInfo.ID);
                #endregion

                success = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strInsert, out errMsg);
            }
            else
            {
                #region insert sql
                // ID is not in the column list, so the inserted row's ID comes from the database
                // side.
                string strInsert = @"insert into CIV_GLGD_PIPELINEPRO_FEEPAYOUT(ProjectID, PayoutType, Money
                                    , IsOverSpend, Reason, ReceiveDepartment, PayoutDate, Operator) 
                                    values ( '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')";
                strInsert = string.Format(strInsert,
                    SqlEscape(feeInfo.ProjectID), SqlEscape(feeInfo.PayoutType),
                    SqlEscape(feeInfo.Money), SqlEscape(feeInfo.IsOverSpend),
                    SqlEscape(feeInfo.Reason), SqlEscape(feeInfo.ReceiveDepartment), SqlEscape(feeInfo.PayoutDate),
                    SqlEscape(feeInfo.Operator));
                #endregion
                
                success = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strInsert, out errMsg);
            }

            // success is the affected row count. Above 0 returns "0000" with errMsg as
            // ExecuteNonQuery left it; otherwise the fixed "2001" message replaces errMsg.
            if (success > 0)
            {
                statusCode = "0000";
                return success;
            }

            statusCode = "2001"; errMsg = "EX2001:数据库数据维护失败，请联系DBA";
            return success;
        }


        /// <summary>
        /// 删除项目付款信息
        /// </summary>
        /// <param name="feeId"></param>
        /// <returns></returns>
        public int DeleteProjectPayoutFee(int feeId)
        {
            // Only negative IDs are rejected, returning -1 without touching the database; 0 still
            // runs the delete.
            if (feeId < 0)
            {
                return -1;
            }

            #region delete sql
            string strInsert = string.Format(@"delete from CIV_GLGD_PIPELINEPRO_FEEPAYOUT where ID = {0}", feeId);
            #endregion
            // Returns the affected row count, 0 when no row has that ID.
            var success = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strInsert);
            return success;
        }

        /// <summary>
        /// 获取项目收款列表
        /// </summary>
        /// <param name="projectID">项目编号</param>
        /// <param name="incomeType">收款类型</param>
        /// <param name="payoutDepartment">付款单位</param>
        /// <returns></returns>
        public List<IncomeFeeInfo> GetIncomeFeeList(string projectID, string incomeType, string payoutDepartment
           , int pageSize, int pageIndex, string sortFields, string direction
           , out float feeSum, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same sequence as GetPayoutFeeList, filtering income rows by project, IncomeType and
            // PayoutDepartment.
            var feeList = new List<IncomeFeeInfo>();
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            feeSum = 0.0f;
            #region SQL
            string strQuery = @"select * from dbo.CIV_GLGD_PIPELINEPRO_FEEINCOME where 1=1";
            if (!string.IsNullOrWhiteSpace(projectID))
            {
                strQuery += string.Format(" and ProjectID = '{0}'", SqlEscape(projectID));
            }


            if (!string.IsNullOrWhiteSpace(incomeType))
            {
                strQuery += string.Format(" and IncomeType = '{0}'", SqlEscape(incomeType));
            }
            if (!string.IsNullOrWhiteSpace(payoutDepartment))
            {
                strQuery += string.Format(" and PayoutDepartment ='{0}'", SqlEscape(payoutDepartment));
            }
            totalNum = DatabaseDAL.DatabaseHelper.PatrolDBInstance.GetRecordCount(strQuery, out errMsg);

            #endregion
            // errMsg is passed by ref here, so it enters holding whatever GetRecordCount left in
            // it, and the check below reads its value after this call.
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(string.Format("select SUM(cast(Money as decimal(15,2))) FeeSum from ({0}) T", strQuery), ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX31001";
                errMsg = "查询记录的SQL错误";
                return feeList;
            }

            float.TryParse(dt.Rows[0]["FeeSum"].ToString(), out feeSum);


            // Same paging rule as the payout list: pageSize 10, pageIndex 1 gives startRow 1 and
            // endRow 11.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;
                strQuery = DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(strQuery, sortFields, startRow, endRow, direction == "desc");
            }
            dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strQuery, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "执行SQL失败";
                return feeList;
            }
            // A row that fails mapping is skipped and sets EX31003, while the rest are still
            // added.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                try
                {
                    var info = new IncomeFeeInfo();
                    info.ID = dt.Rows[i]["ID"].ToString();
                    info.ProjectID = dt.Rows[i]["PROJECTID"].ToString();
                    info.IncomeType = dt.Rows[i]["IncomeType"].ToString();
                    info.Money = dt.Rows[i]["Money"].ToString();
                    info.PayoutDepartment = dt.Rows[i]["PayoutDepartment"].ToString();
                    info.IncomeDate = dt.Rows[i]["IncomeDate"].ToString();
                    info.Remark = dt.Rows[i]["Remark"].ToString();
                    info.Operator = dt.Rows[i]["Operator"].ToString();
                    feeList.Add(info);
                }
                catch (Exception ex)
                {
                    statusCode = "EX31003";
                    errMsg = "数据转换失败:" + ex.Message;
                }
            }
            return feeList;
        }
        /// <summary>
        /// 添加或编辑项目收款信息
        /// </summary>
        /// <param name="feeInfo"></param>
        /// <returns></returns>
        public int AddOrUpdateProjectIncomeFee(IncomeFeeInfo feeInfo, out string statusCode, out string errMsg)
        {
            int success = 0;
            // ID above 0 updates that row and leaves ProjectID unchanged; 0 or negative inserts. A
            // non-numeric ID throws from int.Parse before any SQL runs.
            if (int.Parse(feeInfo.ID) > 0)
            {
                #region update sql
                string strInsert = @"update CIV_GLGD_PIPELINEPRO_FEEINCOME set IncomeType='{0}'
                                    , Money='{1}'
                                    , Remark = '{2}', PayoutDepartment='{3}', IncomeDate='{4}'
                                    , Operator='{5}' where ID = {6}";
                strInsert = string.Format(strInsert,
                    SqlEscape(feeInfo.IncomeType),
                    SqlEscape(feeInfo.Money), SqlEscape(feeInfo.Remark),
                    SqlEscape(feeInfo.PayoutDepartment), SqlEscape(feeInfo.IncomeDate), SqlEscape(feeInfo.Operator), feeInfo.ID);
                #endregion

                success = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strInsert, out errMsg);
            }
            else
            {
                #region insert sql
                string strInsert = @"insert into CIV_GLGD_PIPELINEPRO_FEEINCOME(ProjectID, IncomeType, Money
                                    , Remark, PayoutDepartment, IncomeDate, Operator) 
                                    values ( '{0}','{1}','{2}','{3}','{4}','{5}','{6}')";
                strInsert = string.Format(strInsert,
                    SqlEscape(feeInfo.ProjectID), SqlEscape(feeInfo.IncomeType),
                    SqlEscape(feeInfo.Money), SqlEscape(feeInfo.Remark),
                    SqlEscape(feeInfo.PayoutDepartment), SqlEscape(feeInfo.IncomeDate),
                    SqlEscape(feeInfo.Operator));
                #endregion

                success = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strInsert, out errMsg);
            }

            // Non-positive affected count yields status "2001" and the fixed message in place of
            // the database's error text.
            if (success > 0)
            {
                statusCode = "0000";
                return success;
            }

            statusCode = "2001"; errMsg = "EX2001:数据库数据维护失败，请联系DBA";
            return success;
        }

        /// <summary>
        /// 删除项目收款信息
        /// </summary>
        /// <param name="feeId"></param>
        /// <returns></returns>
        public int DeleteProjectIncomeFee(int feeId)
        {
            // Negative IDs return -1 without a query; the returned count is 0 when no income row
            // matches.
            if (feeId < 0)
            {
                return -1;
            }

            #region delete sql
            string strInsert = string.Format(@"delete from CIV_GLGD_PIPELINEPRO_FEEINCOME where ID = {0}", feeId);
            #endregion
            var success = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strInsert);
            return success;
        }
    }
}
