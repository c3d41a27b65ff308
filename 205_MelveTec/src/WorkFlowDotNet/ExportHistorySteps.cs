/*
 * Moves the step rows of finished, archived cases out of the live LANDFLOWGLOB table into
 * FLOW_STEP_HISTORY. It also answers the counting, paging and lookup queries a caller needs around
 * that move. ExportData copies and then deletes inside one transaction, and the time and count
 * methods report what is still movable or already moved. The lookup methods choose the live or the
 * history table for each case through IsCaseNoExist. Every statement runs through the one
 * IDataBaseHandler given at construction, with ? placeholders bound in order by
 * AdaptSQLAnonymousParams.
 */
using System;
using ZalraVia.QuickDataBase.Common;
using ZalraVia.QuickDataBase;
using MelveTec.DataTblCtrlLayer;
using System.Data;

namespace MelveTec.WorkFlowDotNet
{
    public class ExportHistorySteps
    {
        /// <summary>
        /// Shared by every method and by the transaction scope in ExportData; the constructor
        /// stores it without a null check, so a null handler fails on first use.
        /// </summary>
        private IDataBaseHandler m_handler;

        public ExportHistorySteps(IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        /// <summary>
        /// 导出历史步骤数据
        /// </summary>
        /// <param name="minDate"></param>
        /// <param name="maxDate"></param>
        public void ExportData(DateTime minDate, DateTime maxDate)
        {
            // Selects steps whose case is flagged 历史标志=1 in FLOW_CASEINFO and finished inside the
            // range, both ends inclusive; the upper bound comes first, so parameters must be
            // passed as maxDate then minDate.
            string sqlWhere = @"案件编号 in (SELECT 案件编号 FROM FLOW_CASEINFO WHERE 历史标志=1 AND 办结时间 <= ? AND 办结时间>=?) ";
            // Both statements run in this scope, and Complete is reached only when the insert and
            // the delete have each returned without throwing.
            using (DbTransactionScope txScope = new DbTransactionScope(m_handler))
            {
                //导入
                string insertSql = @"INSERT INTO FLOW_STEP_HISTORY SELECT LANDFLOWGLOB.ID0,LANDFLOWGLOB.案件编号,LANDFLOWGLOB.案件名称,LANDFLOWGLOB.流程ID,LANDFLOWGLOB.活动ID,LANDFLOWGLOB.承办人ID,LANDFLOWGLOB.承办意见,LANDFLOWGLOB.承办时间,LANDFLOWGLOB.延迟时间,LANDFLOWGLOB.流水号,LANDFLOWGLOB.备注,LANDFLOWGLOB.历史标志,LANDFLOWGLOB.现状标志,LANDFLOWGLOB.案件状态,LANDFLOWGLOB.已办事件,LANDFLOWGLOB.保留字段1,LANDFLOWGLOB.保留字段2,LANDFLOWGLOB.母流程入口ID0,LANDFLOWGLOB.主承办人,LANDFLOWGLOB.工作所花时间,LANDFLOWGLOB.PRESTEP,LANDFLOWGLOB.STATES,LANDFLOWGLOB.IP,LANDFLOWGLOB.督办ID,LANDFLOWGLOB.移交方向,LANDFLOWGLOB.分组ID,LANDFLOWGLOB.时限,LANDFLOWGLOB.会办标志,LANDFLOWGLOB.办结时间 FROM LANDFLOWGLOB WHERE " + sqlWhere;
                // The INSERT has no column list, so FLOW_STEP_HISTORY must have exactly these 29
                // columns in this order; the same where clause and bound values pick the rows here
                // and in the delete below.
                ParameterizedSQL parameterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(insertSql, 
                    new object[] { maxDate, minDate });
                // ExecuteQuery also carries non-query statements; its returned data set is ignored
                // here.
                m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);

                //删除
                string deleteSql = @"DELETE FROM LANDFLOWGLOB WHERE " + sqlWhere;
                // The delete runs only after the copy, so rows are removed only once they have
                // been written to FLOW_STEP_HISTORY; the parameter order again matches the <= then
                // >= placeholders.
                parameterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(deleteSql, 
                    new object[] { maxDate, minDate });
                m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);
                
                txScope.Complete();
            }
        }


        /// <summary>
        /// 取最早时间
        /// </summary>
        /// <returns></returns>
        public string GetPioneerTime()
        {
            string lastestTime = "";
            //取最早办结时间
            string sql = @"SELECT MIN(办结时间) FROM FLOW_CASEINFO  WHERE 案件编号 IN(SELECT 案件编号 FROM LANDFLOWGLOB WHERE 历史标志=1 AND 办结时间 IS NOT NULL)";
            // Gets the earliest 办结时间 in FLOW_CASEINFO among cases that still have archived steps
            // with a finish time in LANDFLOWGLOB, which is the oldest case ExportData could still
            // move.
            DataSet ds = m_handler.ExecuteQuery(sql);
            if( ds!=null)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // MIN over no rows still yields one row holding DBNull, which Convert.ToString
                    // turns into an empty string; otherwise the DateTime is formatted with the
                    // current culture, and IsTimesExist later parses it back.
                    lastestTime = Convert.ToString(ds.Tables[0].Rows[0][0]);
                }
            }
            return lastestTime;
        }

        /// <summary>
        /// 取最新时间
        /// </summary>
        /// <returns></returns>
        public string GetLatelyTime()
        {
            string pioneerTime = "";
            //取最新办结时间
            string sql = @"SELECT MAX(办结时间) FROM FLOW_CASEINFO  WHERE 案件编号 IN(SELECT 案件编号 FROM LANDFLOWGLOB WHERE 历史标志=1 AND 办结时间 IS NOT NULL)";
            // Uses the same case set as GetPioneerTime but takes MAX, giving the newest movable
            // finish time; with nothing to move it also returns an empty string.
            DataSet ds = m_handler.ExecuteQuery(sql);
            if (ds != null)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    pioneerTime = Convert.ToString(ds.Tables[0].Rows[0][0]);
                }
            }
            return pioneerTime;
        }

        /// <summary>
        /// 判断查询时间是否有效
        /// </summary>
        /// <param name="time1"></param>
        /// <param name="time2"></param>
        /// <returns></returns>
        public bool IsTimesExist(string time1, string time2)
        {
            bool isExist = false;
            string pioneerTime = GetPioneerTime();
            string lastestTime = GetLatelyTime();
            // Short-circuiting makes both bounds exist before any parsing happens. The range must
            // then lie strictly inside them, so a time1 equal to the earliest time or a time2
            // equal to the latest yields false. An unparsable time1 or time2 makes
            // Convert.ToDateTime throw.
            if(!string.IsNullOrEmpty(pioneerTime) && !string.IsNullOrEmpty(lastestTime) && Convert.ToDateTime(time1) > Convert.ToDateTime(pioneerTime) && Convert.ToDateTime(time2) < Convert.ToDateTime(lastestTime))
            {
                isExist = true;
            }
            return isExist;
        }
        /// <summary>
        /// 获取数据库可转移的案件数量
        /// </summary>
        /// <returns></returns>
        public int GetAllCaseNumber()
        {
            int CaseNumber = 0;
            string number = "";
            // Counts every distinct case in the live table, with no 历史标志 or finish-time filter.
            string sql = @"SELECT COUNT (DISTINCT 案件编号) FROM LANDFLOWGLOB";
            DataSet ds = m_handler.ExecuteQuery(sql);
            if (ds != null)
            {
                if (ds.Tables != null && ds.Tables[0].Rows.Count > 0)
                {
                    number = Convert.ToString(ds.Tables[0].Rows[0][0]);
                }
            }
            if (!string.IsNullOrEmpty(number))
            {
                // Convert.ToInt32 reads the count back from text; COUNT never returns null, so
                // number is empty only when no row came back.
                CaseNumber = Convert.ToInt32(number);
            }
            return CaseNumber;
        }
        /// <summary>
        /// 统计办结案件数
        /// </summary>
        /// <returns></returns>
        public int GetAllFinishedCaseNumber()
        {
            int finishedCaseNumber = 0;
            string number = "";
            // Counts FLOW_CASEINFO rows that are archived and finished, not distinct case numbers.
            string sql = @"SELECT COUNT(案件编号) FROM FLOW_CASEINFO WHERE 历史标志=1 AND 办结时间 IS NOT NULL";
            DataSet ds = m_handler.ExecuteQuery(sql);
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        number = Convert.ToString(ds.Tables[0].Rows[0][0]);
                    }
                }
            }
            if (!string.IsNullOrEmpty(number))
            {
                finishedCaseNumber = Convert.ToInt32(number);
            }
            return finishedCaseNumber;
        }

        /// <summary>
        /// 获取某时间段内的所有办结案件数量
        /// </summary>
        /// <param name="minDate"></param>
        /// <param name="maxDate"></param>
        /// <returns></returns>
        public string GetCaseNumberByDateTime(DateTime minDate, DateTime maxDate)
        {
            string caseNumber = "0";
            // Unlike ExportData, the lower bound comes first here, so parameters go as minDate,
            // maxDate. The count is returned as the raw text of the first cell, and "0" is kept
            // only when no row arrives.
            string sql = @"SELECT COUNT(案件编号) FROM FLOW_CASEINFO WHERE 历史标志=1 and 办结时间 >= ? AND 办结时间<=?";
            ParameterizedSQL parameterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { minDate, maxDate });
            DataSet ds = m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);
            if (ds != null)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    caseNumber = Convert.ToString(ds.Tables[0].Rows[0][0]);
                }
            }
            return caseNumber;
        }

        /// <summary>
        /// 按时间查案件预览信息
        /// </summary>
        /// <param name="minDate"></param>
        /// <param name="maxDate"></param>
        /// <returns></returns>
        public DataSet GetGeneralCaseInfoPreview(DateTime minDate, DateTime maxDate, int pageIndex, int pageSize)
        {
            string sql = @"select * from FLOW_CASEINFO where 历史标志=1 AND 办结时间 <= ? AND 办结时间>=? ";
            // Placeholders are bound first, then CreatePagedSQL wraps the adapted SQL and carries
            // its parameters along, so the bound values survive paging; maxDate precedes minDate
            // to match <= then >=.
            ParameterizedSQL parameterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { maxDate, minDate });
            // Paging is given 案件编号 and 办结时间 as its column arguments; pageIndex and pageSize pass
            // straight through.
            parameterizedSql = m_handler.DbAdapter.GetSQLGenerator().CreatePagedSQL(parameterizedSql.SQL, pageIndex, pageSize
                                , "案件编号", "办结时间", true, parameterizedSql.Parameters);

            DataSet ds = m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);

            return ds;

        }

        /// <summary>
        /// 通过案件名称/条件查询
        /// </summary>
        /// <param name="QueryValue"></param>
        /// <param name="QueryCondition"></param>
        /// <param name="tableName"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public DataSet GetGeneralCaseInfoByCaseNo(string QueryValue, string QueryCondition, string tableName, int pageIndex, int pageSize)
        {
            string caseNoList = "";
            string sql = "";
            if (!string.IsNullOrEmpty(QueryValue))
            {
                // QueryCondition "name" in any letter case selects a LIKE search on 案件名称; any
                // other condition treats QueryValue as a day.
                if (string.Compare("name", QueryCondition, true) == 0)
                {
                    caseNoList = "SELECT 案件编号 FROM FLOW_CASEINFO WHERE 历史标志=1 AND 案件名称 LIKE ?";

                    //查询 归档案件及归档案件流程信息
                    sql = "select * from FLOW_CASEINFO where 案件编号 in(" + caseNoList + ")";

                    // The value is wrapped in % so it matches anywhere in the name; a % or _
                    // inside the value acts as a wildcard too.
                    ParameterizedSQL parameterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { "%" + QueryValue + "%" });
                    parameterizedSql = m_handler.DbAdapter.GetSQLGenerator().CreatePagedSQL(parameterizedSql.SQL, 
                        pageIndex, pageSize, "案件编号", "办结时间", true, parameterizedSql.Parameters);

                    return m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);
                }
                else
                {
                    // A QueryValue such as "D " is trimmed to "D 00:00:00" and "D 23:59:59", so
                    // the search covers that whole day with both ends inclusive;
                    // Convert.ToDateTime throws on text it can't read.
                    string startTime = QueryValue.Trim() + " 00:00:00";
                    string endTime = QueryValue.Trim() + " 23:59:59";

                    DateTime minDate = Convert.ToDateTime(startTime);
                    DateTime maxDate = Convert.ToDateTime(endTime);

                    caseNoList = @"SELECT 案件编号 FROM FLOW_CASEINFO WHERE 历史标志=1 AND 办结时间 >= ? AND 办结时间<=?";
                    //查询 归档案件及归档案件流程信息
                    sql = "select * from FLOW_CASEINFO where 案件编号 in(" + caseNoList + ")";
                    ParameterizedSQL parameterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { minDate, maxDate });
                    parameterizedSql = m_handler.DbAdapter.GetSQLGenerator().CreatePagedSQL(parameterizedSql.SQL, pageIndex, pageSize
                                        , "案件编号", "办结时间", true, parameterizedSql.Parameters);
                    return m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);
                }
            }
            else
            {

                // With no search value the case list comes from whatever table tableName names,
                // and no placeholders remain, hence the empty parameter array.
                caseNoList = "SELECT DISTINCT 案件编号 FROM " + tableName;
                sql = "select * from FLOW_CASEINFO where 案件编号 in(" + caseNoList + ")";
                ParameterizedSQL parameterizedSql = m_handler.DbAdapter.GetSQLGenerator().CreatePagedSQL(sql, 
                    pageIndex, pageSize, "案件编号", "办结时间", true, new System.Data.IDataParameter[]{});
                return m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);
            }
        }

        /// <summary>
        /// 获取案件的最大步骤序列号
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public string GetMaxSquenceNoByCaseNo(string CaseNo)
        {
            string maxSquenceNo = "0";
            DataSet ds = null;
            string sql = "";
            if (!string.IsNullOrEmpty(CaseNo))
            {
                ParameterizedSQL parameterizedSql = null;
                // A case with any row in LANDFLOWGLOB is read from there; otherwise it is read
                // from FLOW_STEP_HISTORY, where ExportData moves steps.
                if (IsCaseNoExist(CaseNo))
                {
                    sql = "SELECT MAX(流水号) FROM LANDFLOWGLOB WHERE 案件编号=?";
                    parameterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { CaseNo });
                    ds = m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);

                }
                //查询历史数据库中的案件
                else
                {
                    sql = "SELECT MAX(流水号) FROM FLOW_STEP_HISTORY WHERE 案件编号=?";
                    parameterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { CaseNo });
                    ds = m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);
                }
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // A case found in neither table gives MAX over no rows, a DBNull that
                        // becomes an empty string rather than "0"; "0" is kept only for an empty
                        // CaseNo.
                        maxSquenceNo = Convert.ToString(ds.Tables[0].Rows[0][0]);
                    }
                }
            }
            return maxSquenceNo;
        }

        /// <summary>
        /// 按案件编号查询某案件的所以步骤信息
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <param name="SequenceNo"></param>
        /// <returns></returns>
        public DataTable GetStepDetailInfo(string CaseNo, string SequenceNo)
        {
            // Starts as an empty table so the method never returns null, even for missing
            // arguments or no matching step.
            DataTable dt = new DataTable();
            DataSet ds = new DataSet();

            if (!string.IsNullOrEmpty(CaseNo) && !string.IsNullOrEmpty(SequenceNo))
            {
                if (IsCaseNoExist(CaseNo))
                {
                    //查询案件流程历史记录信息表中的案件
                    LANDFLOWGLOB landFlowGlob = new LANDFLOWGLOB();
                    landFlowGlob.AnJianBianHao = CaseNo;
                    // SequenceNo must be numeric text here or Convert.ToInt32 throws; the history
                    // branch binds it as a string instead.
                    landFlowGlob.LiuShuiHao = Convert.ToInt32(SequenceNo);
                    // The entity carries the case and step number into DAO4LANDFLOWGLOB, whose
                    // GetDataSet supplies the rows.
                    ds = new DAO4LANDFLOWGLOB(landFlowGlob,m_handler).GetDataSet();

                }
                else
                {
                    //查询历史数据库中的案件
                    string sql = "select * from FLOW_STEP_HISTORY where 案件编号=? and 流水号=? ";
                    ParameterizedSQL parameterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { CaseNo, SequenceNo });
                    ds = m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);
                    
                }
                if (ds != null)
                {
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        dt = ds.Tables[0];
                    }
                }
                
            }
            return dt;
        }


        /// <summary>
        /// 案件编号是否在当前数据库中存在
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        protected bool IsCaseNoExist(string CaseNo)
        {
            bool isExist = false;
            LANDFLOWGLOB landFlowGlob = new LANDFLOWGLOB();
            landFlowGlob.AnJianBianHao = CaseNo;
            // Only AnJianBianHao is set on the entity handed to DAO4LANDFLOWGLOB; any row in the
            // resulting first table counts as the case being live.
            DataSet ds = new DAO4LANDFLOWGLOB(landFlowGlob,m_handler).GetDataSet();
            if (ds != null)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    isExist = true;
                }
            }
            return isExist;
        }


        /// <summary>
        /// 获取结果
        /// </summary>
        /// <param name="textValue"></param>
        /// <param name="selectValue"></param>
        /// <returns></returns>
        public int GetCaseNumber(string textValue, string selectValue)
        {
            int caseNumber = 0;
            string number = "";
            string sql = "";
            DataSet ds = null;
         
            if (!string.IsNullOrEmpty(textValue))
            {
                //判断缩定condition 为time还是name
                if (string.Compare("time", selectValue, true) == 0)
                {
                    // QueryValueEnd holds the day's first second and fills minDate, and
                    // QueryValueStart holds its last second and fills maxDate; if either fails to
                    // parse, the method returns 0 instead of throwing.
                    string QueryValueEnd = textValue.Trim() + " 00:00:00";
                    string QueryValueStart = textValue.Trim() + " 23:59:59";

                    // TryParse overwrites these DateTime.Now values; they only satisfy definite
                    // assignment.
                    DateTime minDate = DateTime.Now;
                    DateTime maxDate = DateTime.Now;
                    if(!DateTime.TryParse(QueryValueEnd,out minDate) || !DateTime.TryParse(QueryValueStart,out maxDate))
                    {
                        return 0;
                    }

                    // Counts distinct cases in FLOW_STEP_HISTORY by the 办结时间 copied with each
                    // step, with no 历史标志 filter.
                    sql = @"SELECT COUNT(DISTINCT 案件编号) FROM FLOW_STEP_HISTORY WHERE 办结时间 >=? AND 办结时间 <= ?";
                    ParameterizedSQL parameterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { minDate, maxDate });
                    ds = m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            number = Convert.ToString(ds.Tables[0].Rows[0][0]);
                        }
                    }

                }
                else
                {
                    // Any selectValue other than "time", including null, falls through to a
                    // substring match on 案件名称.
                    sql = @"SELECT COUNT(DISTINCT 案件编号) FROM FLOW_STEP_HISTORY WHERE 案件名称 LIKE ?";
                    ParameterizedSQL parameterizedSql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { "%" + textValue + "%" });
                    ds = m_handler.ExecuteQuery(parameterizedSql.SQL, parameterizedSql.Parameters);
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            number = Convert.ToString(ds.Tables[0].Rows[0][0]);
                        }
                    }
                }
            }
            else
            {
                // An empty or null textValue counts every distinct case in the history table.
                sql = @"SELECT COUNT (DISTINCT 案件编号) FROM FLOW_STEP_HISTORY";
                ds = m_handler.ExecuteQuery(sql);
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        number = Convert.ToString(ds.Tables[0].Rows[0][0]);
                    }
                }
            }

            if (!string.IsNullOrEmpty(number))
            {
                caseNumber = Convert.ToInt32(number);
            }

            return caseNumber;
        }
        /// <summary>
        /// 获取结果
        /// </summary>
        /// <returns></returns>
        public int GetAllExportedCaseNumber()
        {
            int caseNumber = 0;
            string number = "";
            // Counts distinct moved cases that carry the archived flag and a finish time, the
            // history-side counterpart of GetAllFinishedCaseNumber.
            string sql = "SELECT COUNT(distinct 案件编号) FROM FLOW_STEP_HISTORY WHERE 历史标志=1 AND 办结时间 IS NOT NULL";
            DataSet ds = m_handler.ExecuteQuery(sql);
            if (ds != null)
            {
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    number = Convert.ToString(ds.Tables[0].Rows[0][0]);
                }
            }
            if (!string.IsNullOrEmpty(number))
            {
                caseNumber = Convert.ToInt32(number);
            }
            return caseNumber;
        }
    }
}
