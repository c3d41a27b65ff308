/*
 * Answers deadline, warning and rollback questions about workflow steps and cases for monitoring
 * views. Step checks load a step entity through CoreDataDAO and leave the rules to its IsOverDate
 * and IsOverWarning. The doing-box queries read ID0 values from FLOWDOINGCASE and filter them
 * through those step checks. Case checks turn a case entity or its rollback counter into an
 * MwStateLevel colour, and the tc and tn scans walk FLOW_CASEINFO or LANDFLOWGLOB rows, keeping
 * entries whose colour is Red or Yellow. All work goes through the handler given to the
 * constructor, and list methods return null when their query yields no rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Data;
using MelveTec.WorkFlowDotNet.Basic;

using ZalraVia.QuickDataBase;
using MelveTec.Membership;

using MelveTec.WorkFlowDotNet.Entity;
using ZalraVia.Configuration;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowModel;
using MelveTec.Security;
using MelveTec.DataTblCtrlLayer;

using ZalraVia.Commons.Lang;


namespace MelveTec.WorkFlowDotNet.Monitor
{
    /// <summary>
    /// Holds no cached data besides its three collaborators, so every call queries the database
    /// again and reflects the state at that moment.
    /// </summary>
    internal class CaseMonitorImpl
    {
        #region 字段
        /// <summary>
        /// Loads step and case entities for the time checks; it is built from the same handler in
        /// the constructor.
        /// </summary>
        private CoreDataDAO m_CoreDataDAO;
        /// <summary>
        /// Used directly for the hand-written SQL in this class.
        /// </summary>
        private IDataBaseHandler m_handler;
        /// <summary>
        /// Supplies WorkDayObject, which GetStepPromiseDate uses for working-day arithmetic.
        /// </summary>
        private WorkflowFactory m_wfFactory;
        #endregion

        #region 构造函数
        public CaseMonitorImpl(IDataBaseHandler handler, WorkflowFactory wfFactory)
        {
            m_handler = handler;
            m_wfFactory = wfFactory;
            // Must come after m_handler is assigned, otherwise the DAO would be built over a null
            // handler.
            m_CoreDataDAO = new CoreDataDAO(m_handler);
        }
        #endregion

        #region [步骤方法]
        /// <summary>
        /// 判断指定唯一号的环节办理是否已经超时
        /// </summary>
        /// <param name="StepID0">环节唯一编号</param>
        /// <returns>超时 true /未超时 false</returns> 
        public bool CheckStepOvertime(long StepID0)
        {
            MwCaseStep Step = m_CoreDataDAO.GetStepEntity(StepID0);
            // A missing step counts as not overdue, so a stale ID gives false instead of an
            // exception.
            if (Step == null)
            {
                return false;
            }

            return Step.IsOverDate();

        }

        /// <summary>
        /// 判断环节是否警告
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public bool CheckStepOverWarn(long StepID0)
        {
            // Same lookup as CheckStepOvertime, but tests the warning threshold instead of the
            // deadline.
            MwCaseStep Step = m_CoreDataDAO.GetStepEntity(StepID0);
            if (Step == null)
            {
                return false;
            }
            return Step.IsOverWarning();
        }

        /// <summary>
        /// 检查环节是否被回退过
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public bool CheckStepReback(long StepID0)
        {
            MwCaseStep Step = m_CoreDataDAO.GetStepEntity(StepID0);
            // A step counts as rolled back here only when HandOverTo is -1; the null test
            // short-circuits, so a missing step gives false.
            return Step != null && Step.HandOverTo == -1;
        }


        //检测案件回退状态
        public MwStateLevel crCheckCaseReBackState(string CaseNo)
        {
            // Maps the case's largest per-step rollback count to a colour: 3 or 2 gives Red, 1
            // gives Yellow, and 0, a negative value or a missing case gives Green.
            int MaxNum = crGetCaseReBackMaxNum(CaseNo);
            if (MaxNum > 1)//红色
            {
                return MwStateLevel.Red;
            }
            else if (MaxNum == 1)//黄色
            {
                return MwStateLevel.Yellow;
            }
            else//绿色
            {
                return MwStateLevel.Green;
            }
        }

        //获得案件环节回退最大次数
        private int crGetCaseReBackMaxNum(string CaseNo)
        {
            // A null or empty case number skips the query and reports 0, which the caller turns
            // into Green.
            if (!string.IsNullOrEmpty(CaseNo))
            {
                //获取案件信息的回退最大次数
                string SQL = " SELECT 环节回退最大次数 FROM FLOW_CASEINFO WHERE 案件编号=?";
                ParameterizedSQL Psql = null;
                // The adapter turns the ? placeholder and the value list into the SQL text and
                // parameter set that the handler executes.
                Psql = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, new object[] { CaseNo });

                object val = m_handler.ExecuteScalar(Psql.SQL, Psql.Parameters);
                // No matching row and a NULL column both fall through to 0.
                if (val != null && val != DBNull.Value)
                {
                    return Convert.ToInt32(val);
                }
            }

            return 0;
        }

        /// <summary>
        /// 多个回退案件的案件编号
        /// </summary>
        /// <param name="MwCaseState"></param>
        /// <returns></returns>
        public string[] crGetReBackCaseNos(CaseHistoryFlag MwCaseState)
        {
            //查询回退总次数大于0的案件
            string SQL = " SELECT 案件编号 FROM FLOW_CASEINFO WHERE 回退总次数>0 ";

            // Current adds 历史标志=0 and Archive adds 历史标志=1; any other flag keeps only the 回退总次数>0
            // condition and so covers both kinds.
            if (MwCaseState == CaseHistoryFlag.Current)
            {
                SQL += " AND 历史标志=0 ";
            }
            //如果指定查询为历史案件
            if (MwCaseState == CaseHistoryFlag.Archive)
            {
                SQL += " AND 历史标志=1 ";
            }

            //查询出是否存在回退案件
            DataSet ds = m_handler.ExecuteQuery(SQL);
            // Tables[0] is read whenever a DataSet comes back, so the query is expected to always
            // yield one table.
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                // The array is sized to the row count and filled in row order.
                string[] CaseNos = new string[ds.Tables[0].Rows.Count];
                int Index = 0;
                //遍历所有回退次数大于0的案件，收集案件编号
                foreach (DataRow Row in ds.Tables[0].Rows)
                {
                    CaseNos[Index] = Convert.ToString(Row["案件编号"]);
                    Index ++;
                }
                return CaseNos;
            }
            // Null rather than an empty array when no case has a rollback.
            return null;
        }

        //根据活动获取活动的限办时间
        private double fGetActiveTimelimit(long ActiveID)
        {
            // The activity ID is narrowed to int for the model lookup; a value outside the int
            // range makes Convert.ToInt32 throw OverflowException.
            MwFlowNode node = new WFModelAgent(m_handler).GetActivityById(Convert.ToInt32(ActiveID));
            if (node != null)
            {
                return node.TimeLimit;
            }
            // An unknown activity gives a limit of 0, which GetStepPromiseDate passes to the
            // working-day calculation.
            return 0.0;
        }
        #endregion

        #region 案件方法

        /// <summary>
        /// 获得案件的预期完成日期
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>预期完成日期</returns>
        public DateTime GetCasePromiseDate(string CaseNo)
        {
            // The deadline comes from the case entity's own calculation.
            return m_CoreDataDAO.GetCaseEntity(CaseNo).getCaseDeadLineTime();
        }

        /// <summary>
        /// 获得进程箱超时办理步骤编号数组
        /// </summary>
        /// <param name="ActiveID">活动标识</param>
        /// <returns>进程箱超时办理步骤编号数组</returns>
        public string[] GetDoingBoxOvertimeSteps(long ActiveID)
        {
            string FilterExpress = null;
            // An ActiveID of 0 or less means no filter, so every doing-box row is checked; 12
            // gives the filter " 活动ID=12".
            if (ActiveID > 0)
            {
                FilterExpress = " 活动ID=" + ActiveID.ToString();
            }
            return GetDoingBoxOvertimeSteps(FilterExpress);
        }


        /// <summary>
        /// 获得进程箱超时办理步骤编号数组
        /// </summary>
        /// <param name="FilterExpress">过滤条件</param>
        /// <returns>进程箱超时办理步骤编号数组</returns>
        public string[] GetDoingBoxOvertimeSteps(string FilterExpress)
        {
            // The false flag selects the overdue test in the shared scan.
            return GetDoingBoxOverwarnOrOvertimeSteps(FilterExpress, false);
        }

        /// <summary>
        /// 获得进程箱警告或超时办理步骤编号数组
        /// </summary>
        /// <param name="FilterExpress">过滤条件</param>
        /// <param name="isWarning">是否获取警告的步骤，否则获取超时的步骤</param>
        /// <returns>进程箱警告或超时办理步骤编号数组</returns>
        public string[] GetDoingBoxOverwarnOrOvertimeSteps(string FilterExpress, bool isWarning)
        {
            // Gets candidate IDs from GetDoingBoxStepID0s and then reloads each step by ID to test
            // it, so the cost is one step lookup per row. isWarning picks which single test runs,
            // so a step that is both warned and overdue appears only in the list asked for.
            ArrayList AL = new ArrayList();

            string[] StepID0s = GetDoingBoxStepID0s(FilterExpress);
            if (StepID0s != null && StepID0s.Length > 0)
            {
                // IDs arrive as strings and are parsed with Convert.ToInt64 only for the check;
                // the list keeps the original strings.
                foreach (string ID0 in StepID0s)
                {
                    if (isWarning && CheckStepOverWarn(Convert.ToInt64(ID0)))
                    {
                        AL.Add(ID0);
                    }
                    else if (!isWarning && CheckStepOvertime(Convert.ToInt64(ID0)))
                    {
                        AL.Add(ID0);
                    }
                }
            }

            // An empty result is returned as null, not as a zero-length array.
            if (AL.Count > 0)
            {
                return AL.ToArray(typeof(string)) as string[];
            }

            return null;
        }

        /// <summary>
        /// 抽取一定概率的公文
        /// </summary>
        /// <param name="FlowID">流程标识</param>
        /// <param name="Percent">抽取概率</param>
        /// <param name="Filter">附加过滤条件</param>
        /// <returns></returns>
        public string[] GetDoingBoxRandomSteps(long FlowID, double Percent, string Filter)
        {
			// Clamps Percent into 0..1: 1.5 becomes 1 and -0.2 becomes 0.
			Percent = Percent > 1 ? 1 : Percent;
            Percent = Percent < 0 ? 0 : Percent;
            // Anything below one millionth counts as zero and returns null without querying.
            if (Percent >= 0.000001)
            {
                //获取各进程箱的案件数
                //FlowName有可能不是各流程库的唯一标识
                string SQL = " SELECT ID0,流程ID FROM FLOWDOINGCASE WHERE 1=1 ";
                // A FlowID of 0 or less adds no flow restriction; Filter is appended after AND as
                // SQL text, so it must be a valid condition on FLOWDOINGCASE columns.
                if (FlowID > 0)
                {
                    SQL += " AND 流程ID=" + FlowID;
                }
                if (!string.IsNullOrEmpty(Filter))
                {
                    SQL += " AND " + Filter;
                }
                DataSet DS = m_handler.ExecuteQuery(SQL);
                if (DS != null && DS.Tables[0].Rows.Count > 0)
                {
                    int allCaseNum = DS.Tables[0].Rows.Count;
                    // Convert.ToInt32 rounds to the nearest integer with halves going to even: 7
                    // rows at 0.5 give 3.5 and pick 4, 5 rows at 0.5 give 2.5 and pick 2, 3 rows
                    // at 0.1 give 0.3 and return null.
                    int getCaseNum = Convert.ToInt32(allCaseNum * Percent);
                    if (getCaseNum == 0)
                    {
                        return null;
                    }
                    // The generator is seeded with a value from 0 to 999 drawn from a second
                    // Random.
                    System.Random ramdom = new Random(new Random().Next(1000));
                    List<int> indexList = new List<int>();

                    string[] ramdomCaseNos = new string[getCaseNum];

                    // A repeated index decrements d0 so the same slot is drawn again; because
                    // Percent is at most 1, getCaseNum never exceeds allCaseNum and enough
                    // distinct rows exist for every slot.
                    for (int d0 = 0; d0 < getCaseNum; d0++)
                    {
                        int index = ramdom.Next(0, allCaseNum);
                        if (indexList.Contains(index))
                        {
                            d0--;
                        }
                        else
                        {
                            // The array holds ID0 values of the chosen rows, each picked at most
                            // once.
                            ramdomCaseNos[d0] = Convert.ToString(DS.Tables[0].Rows[index]["ID0"]);
                            indexList.Add(index);
                        }
                    }

                    return ramdomCaseNos;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取满足条件的所有公文状态为某个状态的ID0
        /// </summary>
        /// <param name="SeachExpress">过滤条件</param>
        /// <returns>满足条件的ID0数组</returns>
        public string[] GetDoingBoxStepID0s(string SeachExpress)
        {
            // SeachExpress is appended after WHERE as given; null or empty returns the ID0 of
            // every row.
            string SQL = " SELECT ID0 FROM " + FLOWDOINGCASE.TableName;
            if (!string.IsNullOrEmpty(SeachExpress))
            {
                SQL += " WHERE " + SeachExpress;
            }
            DataSet DS = m_handler.ExecuteQuery(SQL);
            if (DS != null && DS.Tables[0].Rows.Count > 0)
            {
                // Turns the ID0 column into the returned string array.
                return ArrayHelper.FillFieldToArray(DS, "ID0");
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// 获得进程箱步骤办理数量
        /// </summary>
        /// <param name="SeachExpress">查询条件</param>
        /// <returns>进程箱步骤办理数量</returns>
        public int GetDoingBoxStepNum(string SeachExpress)
        {
            FLOWDOINGCASE FlowDone = new FLOWDOINGCASE();
            DAO4FLOWDOINGCASE FlowDAO = new DAO4FLOWDOINGCASE(FlowDone, m_handler);

            // Counts rows matching SeachExpress through the DAO's count(*) field query;
            // Convert.ToInt32 turns the scalar into the result.
            return Convert.ToInt32(FlowDAO.GetOneField("count(*)", SeachExpress));
        }

        /// <summary>
        /// 获得进程箱督办案件数量
        /// </summary>
        /// <param name="SeachExpress">查询条件</param>
        /// <returns>进程箱督办案件数量</returns>
        public int GetDoingBoxSuperviseStepNum(string SeachExpress)
        {
            FLOWDOINGCASE FlowDone = new FLOWDOINGCASE();
            DAO4FLOWDOINGCASE FlowDAO = new DAO4FLOWDOINGCASE(FlowDone, m_handler);
            // Keeps only IDs whose LANDFLOWGLOB row has 督办ID > 0. A caller condition is joined in
            // front with a bare AND, e.g. "流程ID=3" becomes "流程ID=3 AND ID0 in (...)", so a
            // condition using OR needs its own parentheses to keep its meaning.
            string SeachTemp = " ID0 in ( SELECT ID0 FROM LANDFLOWGLOB WHERE 督办ID > 0)";
            if (!string.IsNullOrEmpty(SeachExpress))
            {
                SeachTemp = SeachExpress + " AND " + SeachTemp;
            }
            return Convert.ToInt32(FlowDAO.GetOneField("count(*)", SeachTemp));
        }


        /// <summary>
        /// 获得进程箱即将超时办理步骤编号数组
        /// </summary>
        /// <param name="FilterExpress">过滤条件</param>
        /// <returns>进程箱即将超时办理步骤编号数组</returns>
        public string[] GetDoingBoxWarningSteps(string FilterExpress)
        {
            // The true flag selects the warning test in the shared scan.
            return GetDoingBoxOverwarnOrOvertimeSteps(FilterExpress, true);
        }

        /// <summary>
        /// 获得用户主持的所有流程编号
        /// </summary>
        /// <param name="UserID">用户标识</param>
        /// <returns>用户主持的所有流程编号</returns>
        public string[] GetOneUserManageFlow(int UserID)
        {
            // Builds the set of organisation IDs the user manages: the user's role-ID path, plus
            // 机构ID rows managed by the user directly (类型=0) or through one of those roles (类型=1),
            // then returns every 流程ID that flow_role_flow links to that set.
            int i;
            //1,取得该人的org id  
            ArrayList ArrList = new ArrayList();
            string[] orgArr = new WFMembersAgent(m_handler).GetUserRoleIDsPath(UserID);
            // The loop condition also guards a null path.
            for (i = 0; orgArr != null && i < orgArr.Length; i++)
            {
                ArrList.Add(orgArr[i]);
            }

            string SQL = "select 机构ID from flow_groupmanege where (类型=0 and 机构用户id=" + UserID + ")";
            if (orgArr != null && orgArr.Length > 0)
            {
                // The role clause is added only when the path is non-empty, with the IDs joined by
                // commas inside the IN list.
                SQL += " OR (类型=1 and 机构用户id in (" + ArrayHelper.ArrayToString(orgArr, ',') + "))";
            }
            DataSet ds = m_handler.ExecuteQuery(SQL);
            for (i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // Duplicates are removed by comparing string forms, so a role ID that is also a
                // managed 机构ID is kept once.
                if (ArrList.Contains(ds.Tables[0].Rows[i][0].ToString()) == false)
                {
                    ArrList.Add(ds.Tables[0].Rows[i][0].ToString());
                }
            }
            // A user with no roles and no management rows gets null before the second query runs.
            if (ArrList.Count == 0)
            {
                return null;
            }
            //2,获取这些org 所管理的流程
            SQL = " SELECT 流程ID FROM flow_role_flow";
            // A 流程ID linked to several organisations appears once per link, since the result is
            // not de-duplicated.
            SQL += " WHERE 机构ID in (" + ArrayHelper.ArrayToString(ArrList.ToArray(), ',') + ")";
            ds = m_handler.ExecuteQuery(SQL);
            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            //3,返回流程编号数组
            string[] strarr = new string[ds.Tables[0].Rows.Count];
            for (i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                strarr[i] = ds.Tables[0].Rows[i][0].ToString();
            }

            return strarr;
        }

        /// <summary>
        /// Loads the step, reads its activity's time limit, and adds that many working days to
        /// AcceptTime through WorkDayObject; an unknown step returns default(DateTime), which is
        /// DateTime.MinValue.
        /// </summary>
        public DateTime GetStepPromiseDate(long StepID0)
        {
            MwCaseStep Step = m_CoreDataDAO.GetStepEntity(StepID0);
            if (Step != null)
            {
                //获得办理时限
                double TimeLimit = fGetActiveTimelimit(Step.ActiveID);
                return m_wfFactory.WorkDayObject.AddWorkDaysTo(Step.AcceptTime, TimeLimit);
            }
            return default(DateTime);
        }

        /// <summary>
        /// 检查案件下所有环节是否超时
        /// </summary>
        /// <param name="CaseNo">案件编号</param>
        /// <returns>案件对应颜色值</returns>
        public MwStateLevel tcCheckCaseProcessNodeTimeState(string CaseNo)
        {
            // Setting AnJianBianHao on the condition entity selects the case's rows when the DAO
            // builds its query.
            LANDFLOWGLOB cond = new LANDFLOWGLOB();
            cond.AnJianBianHao = CaseNo;
            DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(cond, m_handler);
            DataSet Ds = dao.GetDataSet();
            // Unknown stays the answer when the case has no rows at all.
            MwStateLevel State = MwStateLevel.Unknown;
            if (Ds != null && Ds.Tables[0].Rows.Count > 0)
            {
                // The first overdue step returns Red at once; a warned step sets Yellow but the
                // loop keeps looking for a Red one. Rows with neither end as Green.
                foreach (DataRow Row in Ds.Tables[0].Rows)
                {
                    //得到环节的唯一编号
                    int StepID0 = Convert.ToInt32(Row["ID0"]);
                    //创建环节实体
                    MwCaseStep Step = m_CoreDataDAO.GetStepEntity(StepID0);
                    //判断当前步骤是否超过办理时限
                    if (Step.IsOverDate())
                    {
                        State = MwStateLevel.Red;
                        return State;
                    }
                        //判断当前步骤是否警告
                    else if (Step.IsOverWarning())
                    {
                        State = MwStateLevel.Yellow;
                    }
                }
                if (State == MwStateLevel.Unknown)
                {
                    State = MwStateLevel.Green;
                }
            }
            return State;
        }

        /// <summary>
        /// Returns Unknown for a missing case; overdue is tested before warning, so a case past
        /// both thresholds is Red.
        /// </summary>
        public MwStateLevel tcCheckCaseTimeState(string CaseNo)
        {
            //创建案件实体
            MwCaseInfo aCase = m_CoreDataDAO.GetCaseEntity(CaseNo);
            MwStateLevel State = MwStateLevel.Unknown;
            if (aCase == null)
            {
                return State;
            }

            if (aCase.isCaseOverDate())
            {
                return MwStateLevel.Red;
            }
            if (aCase.isCaseOverWarning())
            {
                return MwStateLevel.Yellow;
            }
            return MwStateLevel.Green;
        }

        /// <summary>
        /// 获取案件逾期的CaseNos
        /// </summary>
        /// <param name="Flag">案件历史标志</param>
        /// <returns>案件逾期的CaseNos</returns>
        public string[] tcGetCaseOverTimeCaseNos(CaseHistoryFlag Flag)
        {
            //查询案件
            string SQL = " SELECT 案件编号 FROM FLOW_CASEINFO";
            // Current keeps rows whose 历史标志 is not 1, Archive keeps rows where it is 1, and any
            // other flag adds no WHERE clause.
            if (Flag == CaseHistoryFlag.Current)
            {
                SQL += " WHERE 历史标志<>1 ";
            }
            else if (Flag == CaseHistoryFlag.Archive)
            {
                //如果指定查询为历史案件
                SQL += " WHERE 历史标志=1 ";
            }

            DataSet ds = m_handler.ExecuteQuery(SQL);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                ArrayList AL = new ArrayList();
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Each case is reloaded through tcCheckCaseTimeState, one entity load per row.
                    if (tcCheckCaseTimeState(Convert.ToString(row["案件编号"])) == MwStateLevel.Red)
                    {
                        AL.Add(row["案件编号"]);
                    }
                }

                // When rows exist but none is Red, an empty array comes back rather than null.
                return AL.ToArray(typeof(string)) as string[];
            }

            return null;
        }


        /// <summary>
        /// 获取案件时限异常的CaseNos
        /// </summary>
        /// <param name="Flag">案件历史标志</param>
        /// <returns>案件时限异常的CaseNos</returns>
        public string[] tcGetCaseTimeExceptionCaseNos(CaseHistoryFlag Flag)
        {
            //查询案件
            string SQL = " SELECT 案件编号 FROM FLOW_CASEINFO";
            if (Flag == CaseHistoryFlag.Current)
            {
                SQL += " WHERE 历史标志<>1 ";
            }
            else if (Flag == CaseHistoryFlag.Archive)
            {
                //如果指定查询为历史案件
                SQL += " WHERE 历史标志=1 ";
            }

            DataSet ds = m_handler.ExecuteQuery(SQL);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                ArrayList AL = new ArrayList();
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    MwStateLevel State = tcCheckCaseTimeState(Convert.ToString(row["案件编号"]));
                    // Keeps Red and Yellow; Green and Unknown, the latter for a case that cannot
                    // be loaded, are skipped.
                    if (State != MwStateLevel.Red && State != MwStateLevel.Yellow)
                        continue;
                    AL.Add(row["案件编号"]);
                }

                return AL.ToArray(typeof(string)) as string[];
            }

            return null;
        }

        /// <summary>
        /// 获取案件警告的CaseNos
        /// </summary>
        /// <param name="Flag">案件历史标志</param>
        /// <returns>案件警告的CaseNos</returns>
        public string[] tcGetCaseWarningCaseNos(CaseHistoryFlag Flag)
        {
            //查询案件
            string SQL = " SELECT 案件编号 FROM FLOW_CASEINFO";
            if (Flag == CaseHistoryFlag.Current)
            {
                SQL += " WHERE 历史标志<>1 ";
            }
            else if (Flag == CaseHistoryFlag.Archive)
            {
                //如果指定查询为历史案件
                SQL += " WHERE 历史标志=1 ";
            }

            DataSet ds = m_handler.ExecuteQuery(SQL);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                ArrayList AL = new ArrayList();
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Only Yellow is kept; since tcCheckCaseTimeState reports overdue first, cases
                    // that are past their deadline are not in this list.
                    if (tcCheckCaseTimeState(Convert.ToString(row["案件编号"])) == MwStateLevel.Yellow)
                    {
                        AL.Add(row["案件编号"]);
                    }
                }

                return AL.ToArray(typeof(string)) as string[];
            }

            return null;
        }

        /// <summary>
        /// 检查某个环节是否超过了办理时限，或存在时限警告
        /// </summary>
        /// <param name="StepID0">环节标识</param>
        /// <returns>正常 MwStateLevel.Green／警告 MwStateLevel.Yellow／超时 MwStateLevel.Red</returns>
        public MwStateLevel tnCheckStepTimeExState(long StepID0)
        {
            MwCaseStep step = m_CoreDataDAO.GetStepEntity(StepID0);
            // Overdue is tested first, so a step past both thresholds reports Red.
            if (step.IsOverDate())
            {
                return MwStateLevel.Red;
            }
            if (step.IsOverWarning())
            {
                return MwStateLevel.Yellow;
            }

            return MwStateLevel.Green;
        }

        /// <summary>
        /// 抽取流程的时限异常办理环节编号
        /// </summary>
        /// <param name="Flag">案件历史标志</param>
        /// <returns>流程的时限异常办理环节编号</returns>
        public string[] tnGetStepTimeExceptionIDs(CaseHistoryFlag Flag)
        {
            LANDFLOWGLOB condition = new LANDFLOWGLOB();
            string conExpress = "";

            // Current keeps rows with 现状标志=1 that are not history, Archive keeps 历史标志=1, and any
            // other flag leaves the condition empty.
            if (Flag == CaseHistoryFlag.Current)
            {
                conExpress = " 现状标志=1 AND 历史标志<>1 ";
            }
            else if (Flag == CaseHistoryFlag.Archive)
            {
                //如果指定查询为历史案件
                conExpress = " 历史标志=1 ";
            }

            DAO4LANDFLOWGLOB DAO = new DAO4LANDFLOWGLOB(condition, m_handler);
            DataSet DS = DAO.GetDataSet(conExpress);
            if (DS != null && DS.Tables[0].Rows.Count > 0)
            {
                ArrayList AL = new ArrayList();
                foreach (DataRow row in DS.Tables[0].Rows)
                {
                    // ID0 is narrowed to int and then widened again to long for the step check.
                    MwStateLevel State = tnCheckStepTimeExState(Convert.ToInt32(row["ID0"]));
                    if (State != MwStateLevel.Red && State != MwStateLevel.Yellow)
                        continue;
                    // The result keeps ID0 as text, like the doing-box lists.
                    AL.Add(Convert.ToString(row["ID0"]));
                }

                return AL.ToArray(typeof(string)) as string[];
            }

            return null;
        }

        #endregion
    }
}
