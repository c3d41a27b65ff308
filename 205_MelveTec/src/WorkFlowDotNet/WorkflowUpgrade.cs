/*
 * Fills FLOW_CASEINFO with one summary row per case, derived from LANDFLOWGLOB.
 * UpdateInfoToFlow_CaseInfo first checks that the target table can be queried and lists every
 * distinct case number. It then runs UpdateOneCaseToFlow_CaseInfo for each case, either all inside
 * one transaction or one by one with failures skipped. For a single case, the per-case method
 * reads the case header row, the flow's deadline and the return counts, and inserts or updates the
 * summary row. It then sets the start time and a remaining-time figure computed from working hours
 * through WorkDay.
 */
using System;
using ZalraVia.QuickDataBase;
using System.Data;
using ZalraVia.QuickDataBase.Common;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    ///  流转升级工具
    /// </summary>
    internal class WorkflowUpgrade
    {
        private IDataBaseHandler m_handler;

        #region 构造函数

        internal WorkflowUpgrade(IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        /// <summary>
        /// Doubles single quotes for values placed inside quoted SQL literals; for example, a'b
        /// becomes a''b. Null passes through unchanged.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion 构造函数

        /// <summary>
        ///  建立案件信息表(FLOW_CASEINFO)
        /// </summary>
        /// <param name="safeModal">是否启用黑箱模式</param>
        /// <returns>如果成功升级则返回null, 否则返回错误描述</returns>
        internal string UpdateInfoToFlow_CaseInfo(bool safeModal)
        {
            //升级前先确保FLOW_CASE表已经创建
            try
            {
                // The count itself is unused: the query only proves the table can be read, and any
                // error is returned as text.
                string countSQL = @"SELECT COUNT(*) FROM FLOW_CASEINFO ";
                DataSet countDs = m_handler.ExecuteQuery(countSQL);
            }
            catch (Exception e)
            {
                return "升级失败!未发现FLOW_CASEINFO表或以下原因：" + e.ToString();
            }

            //取得所有案件编号
            string caseSQL = @" SELECT DISTINCT 案件编号 FROM LANDFLOWGLOB ";
            DataSet caseDs = m_handler.ExecuteQuery(caseSQL);

            // No cases means nothing to do, and the method returns null, its success result.
            if (caseDs != null && caseDs.Tables[0].Rows.Count > 0)
            {
                if (safeModal)
                {
                    try
                    {
                        // All cases share one transaction. Complete is reached only if every case
                        // finishes; an exception leaves the scope without it, and the message is
                        // returned.
                        using (DbTransactionScope transaction = new DbTransactionScope(m_handler))
                        {
                            //依次升级每个案件
                            foreach (DataRow Row in caseDs.Tables[0].Rows)
                            {
                                UpdateOneCaseToFlow_CaseInfo(Convert.ToString(Row["案件编号"]));
                            }
                            transaction.Complete();
                        }
                    }
                    catch (Exception e)
                    {
                        return e.Message;
                    }
                }
                else //多案件安全模式
                {
                    // Each case runs on its own and an exception from one is swallowed, so the
                    // remaining cases still run and the method still returns null.
                    foreach (DataRow Row in caseDs.Tables[0].Rows)
                    {
                        string CaseNo = Convert.ToString(Row["案件编号"]);
                        try
                        {
                            UpdateOneCaseToFlow_CaseInfo(CaseNo);
                        }
                        catch
                        { }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 建立案件信息表(FLOW_CASEINFO)  将一个案件从KernelFeatures信息表升级到FLOW_CASEINFO
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>如果成功升级则返回null, 否则返回错误描述</returns>
        internal string UpdateOneCaseToFlow_CaseInfo(string CaseNo)
        {
            // WorkDay supplies the working-hour arithmetic for the remaining-time figure below.
            MelveTec.WorkFlowModel.WorkDay objWorkDay = new MelveTec.WorkFlowModel.WorkDay(m_handler);

            //先读出LANDFLOWGLOB案件信息
            string SQLStr = string.Format("SELECT 案件编号, 案件名称, 承办时间,历史标志,流程ID FROM LANDFLOWGLOB  WHERE (案件编号= '{0}') AND (流水号= 0)", EscapeLiteral(CaseNo));
            // Reads the case's row with 流水号 0; if there is none, nothing is written and null is
            // returned.
            DataSet ds = m_handler.ExecuteQuery(SQLStr);

            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                string CaseName = Convert.ToString(row["案件名称"]);
                string AcceptTime = Convert.ToString(row["承办时间"]);
                string RunningFlag = Convert.ToString(row["历史标志"]);
                int FlowId = Convert.ToInt32(row["流程ID"]);

                //读流程时限
                string SelectT = string.Format("SELECT 流程时限 FROM FLOWCTRLTBL WHERE 流程ID={0}", FlowId);
                object objT = m_handler.ExecuteScalar(SelectT);
                int DeadLineDay = 0;
                // A DBNull, a missing row (null, converted to empty text) or a non-numeric value
                // all leave the deadline at 0.
                if (objT != DBNull.Value)
                {
                    int.TryParse(Convert.ToString(objT), out DeadLineDay);
                }

                //最大回退次数和总回退次数
                SQLStr = string.Format(
                    @"SELECT MAX(Expr1),
                    SUM(Expr1) 
                    FROM 
                    (SELECT COUNT(ID0) AS Expr1 FROM LANDFLOWGLOB 
                       WHERE (案件编号= '{0}') AND
                         (移交方向= - 1) 
                         GROUP BY 活动ID) t", EscapeLiteral(CaseNo));
                // Counts return records (移交方向 = -1) per activity, then takes the largest count and
                // the sum. For example, two returns at one activity and one at another give a
                // maximum of 2 and a total of 3. With no returns both aggregates are NULL and
                // parse as 0.
                ds = m_handler.ExecuteQuery(SQLStr);
                int iMaxReturnTime = 0;
                int TotalReturnTime = 0;

                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow row2 = ds.Tables[0].Rows[0];
                    int.TryParse(Convert.ToString(row2[0]), out iMaxReturnTime);
                    int.TryParse(Convert.ToString(row2[1]), out TotalReturnTime);
                }

                //如果是NewCase,先INSERTDeadLineDay
                string SelectStr = string.Format("SELECT 案件编号 FROM FLOW_CASEINFO  WHERE (案件编号='{0}')", EscapeLiteral(CaseNo));
                object temp = m_handler.ExecuteScalar(SelectStr);
                ZalraVia.QuickDataBase.ParameterizedSQL parameralizedSql;
                // Inserts when the case is first seen. On later runs only the name, flag and
                // counts are refreshed, so the flow ID keeps its first value; 案件时限 is overwritten
                // below either way.
                if (temp == null || temp == DBNull.Value) //needinsert
                {
                    string InsertStr = "INSERT INTO FLOW_CASEINFO(案件编号,案件名称,流程ID,历史标志,案件时限,回退总次数,环节回退最大次数) values(?,?,?,?,?,?,?)";
                    parameralizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(InsertStr, new object[] { CaseNo, CaseName, FlowId, RunningFlag, DeadLineDay, TotalReturnTime, iMaxReturnTime });
                    m_handler.ExecuteNonQuery(parameralizedSql.SQL, parameralizedSql.Parameters);
                }
                else
                {
                    string UpdateStr = "UPDATE FLOW_CASEINFO SET 案件名称=?,历史标志=?,回退总次数=?,环节回退最大次数=? WHERE 案件编号=?";
                    parameralizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(UpdateStr, new object[] { CaseName, RunningFlag, TotalReturnTime, iMaxReturnTime, CaseNo });
                    m_handler.ExecuteNonQuery(parameralizedSql.SQL, parameralizedSql.Parameters);
                }

                // The start time is written on both paths, once the row is known to exist.
                string UpdateStrStarttime = "UPDATE FLOW_CASEINFO SET 开始时间=? WHERE 案件编号=?";
                parameralizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(UpdateStrStarttime, new object[] { AcceptTime, CaseNo });
                m_handler.ExecuteNonQuery(parameralizedSql.SQL, parameralizedSql.Parameters);

                // Flag 1 takes the end time from the record with 现状标志 1, or uses now when that
                // value is DBNull; any other flag measures up to now.
                if (RunningFlag == "1")
                {
                    string SelectStrStarttime = string.Format("SELECT 办结时间 FROM LANDFLOWGLOB WHERE 案件编号='{0}' and 现状标志=1", EscapeLiteral(CaseNo));
                    object objStarttime = m_handler.ExecuteScalar(SelectStrStarttime);
                    DateTime endTime = DateTime.Now;
                    if (objStarttime != DBNull.Value)
                    {
                        endTime = Convert.ToDateTime(objStarttime);
                    }

                    // Remaining time is the deadline in days minus the elapsed working days. For
                    // example, a deadline of 10 with 36 working hours at 8 hours per day gives 4.5
                    // days and stores 5.50; an overdue case gets a negative value such as -1.50.
                    double engagedDay = objWorkDay.GetWorkHours(Convert.ToDateTime(AcceptTime), endTime) / objWorkDay.GetDefaultWorkHoursOneDay();
                    double TimeLeft = Convert.ToDouble(DeadLineDay) - engagedDay;
                    string TimeLeft1 = string.Format("{0:F2}", TimeLeft);

                    string UpdateStr = "UPDATE FLOW_CASEINFO SET 办结时间=?,案件时限=? WHERE 案件编号=?";
                    parameralizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(UpdateStr, new object[] { endTime, TimeLeft1, CaseNo });
                    m_handler.ExecuteNonQuery(parameralizedSql.SQL, parameralizedSql.Parameters);
                }
                else
                {
                    double engagedDay = objWorkDay.GetWorkHours(Convert.ToDateTime(AcceptTime), DateTime.Now) / objWorkDay.GetDefaultWorkHoursOneDay();
                    double TimeLeft = Convert.ToDouble(DeadLineDay) - engagedDay;
                    string TimeLeft1 = string.Format("{0:F2}", TimeLeft);

                    string UpdateStr = "UPDATE FLOW_CASEINFO SET 案件时限=? WHERE 案件编号=? ";
                    parameralizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(UpdateStr, new object[] { TimeLeft1, CaseNo });
                    m_handler.ExecuteNonQuery(parameralizedSql.SQL, parameralizedSql.Parameters);
                }
            }
            // Null is returned on every completed path; failures surface as exceptions, which the
            // batch method either reports or swallows.
            return null;
        }
    }
}
