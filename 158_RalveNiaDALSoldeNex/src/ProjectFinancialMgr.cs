/*
 * Manages settlement sheets, which group projects for financial settlement. The methods list the
 * settlement-stage workflow cases assigned to a user, create a sheet for a batch of cases, page
 * through sheets, show one sheet's projects, and delete a sheet. A sheet is a row in
 * CIV_GCGL_METERPRO_FINANCIAL_LIST whose FinancialNO links to projects through
 * CIV_GCGL_METERPRO_FINANCIAL_PROJECT_JOIN, while the per-project settlement number, date and
 * person live in CIV_GCGL_METERPRO_FINANCIAL. Creating a sheet hands each case over in the
 * workflow before linking it, and deleting one draws each case back before clearing those fields.
 * All SQL is built as text, with string values passed through EscapeSql.
 */
using RalveNia.DAL.PRINOTO_Model.CaseInfo;
using RalveNia.DAL.PRINOTO_Model.HuBiao.FinancialInfo;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace RalveNia.DAL.SoldeNex
{
    // DatabaseDAL.DatabaseHelper is 104's (RalveNia.DAL.DatabaseDAL, a namespace of this program, would hide it).
    using DatabaseDAL = global::DatabaseDAL;

    /// <summary>
    /// Holds no fields. Every method goes through the shared DatabaseHelper instances
    /// BusinessDBInstance or PatrolDBInstance, so all state lives in the database. The list and
    /// detail methods report their outcome through the statusCode and errMsg out parameters.
    /// </summary>
    public class ProjectFinancialMgr
    {
        /// <summary>
        /// Doubles every single quote so a value can sit inside a '...' SQL literal, so it's
        /// becomes it''s. A null input comes back as null, and string.Format then renders it as an
        /// empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 结算单删除
        /// </summary>
        /// <param name="balanceNumber"></param>
        /// <returns></returns>
        public int BatchDrawbackProject(string balanceNumber)
        {

            // Both deletes are built here but run only after the loop, because sqlStr_3 reads the
            // join rows that sqlStr_2 removes.
            string sqlStr_1 = string.Format(@"delete from CIV_GCGL_METERPRO_FINANCIAL_LIST where FinancialNO = '{0}'", EscapeSql(balanceNumber));
            string sqlStr_2 = string.Format(@"delete from CIV_GCGL_METERPRO_FINANCIAL_PROJECT_JOIN where FinancialNO = '{0}'", EscapeSql(balanceNumber));
            // For each project linked to the sheet, finds its case's current step (现状标志 = 1) on
            // the node named '户表新装完成'. It returns that step's PRESTEP under the alias ID0, which
            // is the step passed to the draw-back call. A project with no such current step yields
            // no row.
            string sqlStr_3 = string.Format(@"select ID0,案件编号,ProjectID from 
	        (SELECT caseno,ProjectID from CIV_GCGL_PROJECT_MAIN where PROJECTID 
	        in (select  PROJECTID from CIV_GCGL_METERPRO_FINANCIAL_PROJECT_JOIN
	        where FinancialNo = '{0}')) t1,
	        (select distinct PRESTEP as ID0, 案件编号 from LANDFLOWGLOB,FLOWNODE where 
            LANDFLOWGLOB.活动ID = FLOWNODE.活动ID
            and FLOWNODE.节点名称 = '户表新装完成'
            and LANDFLOWGLOB.现状标志 = 1) t2
            where t1.caseno = t2.案件编号
            ", EscapeSql(balanceNumber));
            DataTable dttemp = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlStr_3);
            // A null table means the query failed and returns -1. A sheet with no matching rows
            // falls to the else branch and returns 0 without deleting anything.
            if (dttemp == null) return -1;
            int result = 0;

            int iCount = dttemp.Rows.Count;
            if (iCount > 0)
            {
                int n;
                for (int i = 0; i < iCount; i++)
                {
                    // DataRow lookup by column name is case-insensitive when there is no exact
                    // match, so "id0" finds the ID0 alias.
                    var stepid = dttemp.Rows[i]["id0"].ToString();
                    var caseno = dttemp.Rows[i]["案件编号"].ToString();
                    var projectid = dttemp.Rows[i]["ProjectID"].ToString();

                    // An empty or whitespace result from the draw-back counts as success. Only
                    // then is the case's finish flag reset to "0" and the project's settlement
                    // number, date and person blanked.
                    var workFlowResult = CityWorkFlow.Module.WorkFlowSupport.WFCaseDrawBack(long.Parse(stepid));

                    if (string.IsNullOrWhiteSpace(workFlowResult))
                    {
                        WorkFlow.UpdateFinishFlag(caseno, "0");

                        // ProjectID is inserted without quotes, so it is read as a numeric value.
                        string sqlStr_4 = string.Format(@"update CIV_GCGL_METERPRO_FINANCIAL 
                        set 结算单编号='', 结算日期='', 结算人=''
                        where ProjectID={0}", projectid);
                        DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr_4);
                    }
                }

                // The sheet row and all its join rows are deleted however many draw-backs
                // succeeded. Result is 1 when both counts are non-negative, so deleting zero rows
                // still counts as success.
                int m = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr_1);
                n = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr_2);

                if (m >= 0 && n >= 0)
                    result = 1;
                else
                    result = -1;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// 获取在办案件列表,财务结算界面
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="totalNum"></param>
        /// <returns></returns>
        public static List<FinancialInfo> GetFinancialProject(string UserID, int pageSize, int pageIndex,
            string sortFields, out int totalNum, out string statusCode, out string errMsg,
            string applyNO, string acceptNO, string projectName)
        {
            // Set first so every early return leaves totalNum at 0. A blank UserID gives status
            // 3001, and a non-numeric one gives 1004.
            totalNum = 0;
            if (string.IsNullOrWhiteSpace(UserID))
            {
                statusCode = "3001";
                errMsg = "EX23001:用户未登录或已退出";
                return null;
            }
            long userIdValue;
            // Parsing to long means only a number ever reaches the {0} placeholder in the query
            // below.
            if (!long.TryParse(UserID, out userIdValue))
            {
                statusCode = "1004";
                errMsg = "EX31004:获取在办案件失败";
                return null;
            }

            // Joins each project to its settlement row, the user's open case on a step whose 活动名称
            // contains 财务结算, that step's node type, and the previous step's 承办意见 through landPre.
            // Left joins keep a project with no settlement row or no previous step, leaving those
            // columns empty.
            string sql = @"select main.PROJECTID,main.APPLYNO,main.ACCEPTNO,
            main.PROJECTNAME,main.PROJECTSTATE,
            doing.ID0,doing.案件编号,doing.案件名称,doing.流程名称,doing.流程ID,
            doing.活动名称,doing.活动ID,doing.承办人,doing.承办人ID,
            landPre.承办意见,doing.承办时间,doing.移交方向,node.节点类型,financial.结算金额  
            from 
            CIV_GCGL_PROJECT_MAIN main left join CIV_GCGL_METERPRO_FINANCIAL financial on main.ProjectID = financial.ProjectID
            , FLOWDOINGCASE doing, FLOWNODE node, FLOWCTRLTBL caseInfo,
            LANDFLOWGLOB landNow left join LANDFLOWGLOB landPre on landNow.PRESTEP = landPre.ID0,
            CIV_GCGL_METERPRO_FLOW_CASEINFO caseJoin
            where 
            landNow.ID0 = doing.ID0
            and doing.活动ID = node.活动ID
            and doing.流程ID = caseInfo.流程ID
            and caseJoin.ProjectID = main.ProjectID
            and caseJoin.CaseNO = doing.案件编号
            and doing.承办人ID = {0}
            and doing.活动名称 like ('%财务结算%')           
            and main.EXIST = 1";
            sql = string.Format(sql, userIdValue);

            if (!string.IsNullOrEmpty(applyNO))
            {
                // applyNO is matched exactly against either APPLYNO or ACCEPTNO, so one search
                // value covers both numbers.
                sql += " and (main.applyno = '" + EscapeSql(applyNO) + "' or main.ACCEPTNO = '" + EscapeSql(applyNO) + "')";
            }
            if (!string.IsNullOrEmpty(projectName))
            {
                // projectName is a substring match; the other filters combine with it by AND.
                sql += " and main.projectname like '%" + EscapeSql(projectName) + "%'";
            }
            // Counted before paging so totalNum covers every match, not just the page returned.
            totalNum = DatabaseDAL.DatabaseHelper.PatrolDBInstance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                // For pageSize 20 and pageIndex 3, beginIndex is 41 and endIndex 61;
                // GetPagedQuerySql2 decides how the bounds apply. Paging applies only when
                // pageSize and pageIndex are positive and sortFields is given; otherwise every row
                // is returned.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, true);
            }
            var dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out errMsg);
            // Any text left in errMsg counts as failure, even when a table came back.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取在办案件失败";
                return null;
            }
            List<FinancialInfo> infos = new List<FinancialInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                FinancialInfo newInfo = new FinancialInfo();
                newInfo.ProjectID = dt.Rows[i]["PROJECTID"].ToString();
                newInfo.CaseNO = dt.Rows[i]["案件编号"].ToString();
                newInfo.ApplyNO = dt.Rows[i]["APPLYNO"].ToString();
                newInfo.AcceptNO = dt.Rows[i]["ACCEPTNO"].ToString();
                newInfo.ProjectName = dt.Rows[i]["PROJECTNAME"].ToString();
                newInfo.ProjectState = dt.Rows[i]["PROJECTSTATE"].ToString();
                newInfo.StepID = dt.Rows[i]["ID0"].ToString();
                newInfo.CaseName = dt.Rows[i]["案件名称"].ToString();
                newInfo.FlowName = dt.Rows[i]["流程名称"].ToString();
                newInfo.ActiveName = dt.Rows[i]["活动名称"].ToString();
                newInfo.Opinion = dt.Rows[i]["承办意见"].ToString();
                newInfo.AcceptTime = dt.Rows[i]["承办时间"].ToString();
                newInfo.UserID = dt.Rows[i]["承办人ID"].ToString();
                newInfo.FinancialMoney = dt.Rows[i]["结算金额"].ToString();

                // IsOver is 1 only when the step's 节点类型 text is exactly "2"; an empty or other
                // value gives 0.
                newInfo.IsOver = dt.Rows[i]["节点类型"].ToString() == "2" ? 1 : 0;
                infos.Add(newInfo);
            }
            statusCode = "0000";
            errMsg = "";
            return infos;
        }

        /// <summary>
        /// 新建批量结算单
        /// </summary>
        /// <param name="caseInfoList"></param>
        /// <returns></returns>
        public static string CaseFinishMany(List<CaseInfo> caseInfoList)
        {
            // A null list throws at Count, and an empty list returns a message without touching
            // the database. The method returns "" on success and a message starting with the
            // failure text otherwise.
            var count = caseInfoList.Count;
            if (count < 1) return "结算数据为空";
            //插入主表结算单记录
            string newNo = "";
            string res = "";
            // Taken once so the sheet row and every project row get the same timestamp text,
            // formatted by the current culture's defaults.
            string financialDate = DateTime.Now.ToString();

            // The sheet row takes the submitter's name and ID from the first case only. select
            // @@identity in the same batch returns the new row's ID.
            string sqltest1 = string.Format(@"insert into CIV_GCGL_METERPRO_FINANCIAL_LIST 
            (FinancialTime, FinancialUser, FinancialUserID) 
            values ('{0}','{1}',{2});select @@identity",
                financialDate,
                EscapeSql(caseInfoList[0].userTrueName),
                caseInfoList[0].userID);

            // A negative ID or any text in res stops here, before a sheet number is assigned.
            int lineId = Convert.ToInt32(DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteScalar(sqltest1, out res));
            if (lineId < 0 || res != "")
            {
                return "结算单维护失败,失败原因:" + res;
            }
            //结算单编号，落地
            newNo = string.Format("{0:JS000000000}", lineId);
            // The custom numeric format writes the literal JS, then the ID padded to nine digits,
            // so ID 42 gives JS000000042. That number is written back to the row just inserted and
            // must update at least one row.
            string sql = @"update CIV_GCGL_METERPRO_FINANCIAL_LIST set FinancialNO = '" + newNo + @"' where ID=" + lineId;
            if (DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out res) < 1 || res != "")
            {
                return "结算单维护失败,失败原因:" + res;
            }

            string joinSql = "";
            // Only cases whose workflow hand-over returns an empty string get a join row and have
            // their settlement fields set. A case whose hand-over returns text is left off the
            // sheet without stopping the others.
            for (int i = 0; i < count; i++)
            {
                if (string.IsNullOrEmpty(WorkFlow.CaseHandOver(caseInfoList[i])))
                {
                    joinSql += string.Format(
                         @" insert into CIV_GCGL_METERPRO_FINANCIAL_PROJECT_JOIN 
                (ProjectID,FinancialNO) values ({0},'{1}');
                update CIV_GCGL_METERPRO_FINANCIAL set 结算单编号='{1}', 结算日期='{2}', 结算人='{3}'
                where ProjectID = {0};",
                         caseInfoList[i].projectID,
                         newNo,
                         financialDate,
                         EscapeSql(caseInfoList[i].userTrueName));
                }
            }
            // The collected inserts and updates run in one call, and it must report at least one
            // affected row for the method to return "".
            if (DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQueryMul(joinSql, out res) < 1 || res != "")
            {
                return "结算单维护失败,失败原因:" + res;
            }
            return "";
        }

        /// <summary>
        /// 获取财务结算单列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="totalNum"></param>
        /// <returns></returns>
        public static List<FinancialSettle> GetJieSuanDanList(string UserID, int pageSize, int pageIndex,
           string sortFields, string applyNo, string acceptNo, string projectName, string settleCode,
           out int totalNum, out string statusCode, out string errMsg)
        {
            // Every failure path returns this empty list rather than null, together with an
            // EX31xxx status code.
            List<FinancialSettle> resultList = new List<FinancialSettle>();
            if (string.IsNullOrWhiteSpace(UserID))
            {
                statusCode = "EX31001";
                errMsg = "不明确的办理人";
                totalNum = 0;
                return resultList;
            }

            // The project table is queried only when at least one of applyNo, acceptNo or
            // projectName is given. Each is a substring match, and together they combine by AND.
            string sqlPrjWhere = "select * from dbo.CIV_GCGL_PROJECT_MAIN where 1=1 ";
            string sqlPrjWhere_1 = "";
            if (!string.IsNullOrWhiteSpace(applyNo))
            {
                sqlPrjWhere_1 += string.Format(" and APPLYNO like '%{0}%'", EscapeSql(applyNo));
            }
            if (!string.IsNullOrWhiteSpace(acceptNo))
            {
                sqlPrjWhere_1 += string.Format(" and ACCEPTNO like '%{0}%'", EscapeSql(acceptNo));
            }
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sqlPrjWhere_1 += string.Format(" and PROJECTNAME like '%{0}%'", EscapeSql(projectName));
            }


            // Lists only sheets that have at least one join row, and DISTINCT keeps one row per
            // sheet.
            string sql = @"select DISTINCT list.FinancialNO,list.FinancialTime,list.FinancialUser from CIV_GCGL_METERPRO_FINANCIAL_LIST list 
						where financialno in ( select financialno from CIV_GCGL_METERPRO_FINANCIAL_PROJECT_JOIN)";

            string projectIDList = "";
            //首先查询工程列表  

            if (!string.IsNullOrWhiteSpace(sqlPrjWhere_1))
            {
                sqlPrjWhere += sqlPrjWhere_1;
                DataTable dtPrj = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlPrjWhere, out errMsg);
                if (dtPrj == null || errMsg != "")
                {
                    statusCode = "EX31002";
                    errMsg = "查询工程主表信息失败";
                    totalNum = 0;
                    return resultList;
                }
                if (dtPrj.Rows.Count > 0)
                {
                    // Builds a quoted, comma-separated ID list for the IN clause added further
                    // down.
                    for (int i = 0; i < dtPrj.Rows.Count; i++)
                    {
                        projectIDList += string.Format("'{0}',", dtPrj.Rows[i]["PROJECTID"].ToString());
                        if (i == dtPrj.Rows.Count - 1)
                        {
                            projectIDList += string.Format("'{0}'", dtPrj.Rows[i]["PROJECTID"].ToString());
                        }
                        else
                        {
                            projectIDList += string.Format("'{0}',", dtPrj.Rows[i]["PROJECTID"].ToString());
                        }
                    }
                    projectIDList.Trim();
                }
            }

            if (!string.IsNullOrWhiteSpace(settleCode))
            {
                sql += string.Format(" and list.FinancialNO like '%{0}%'", EscapeSql(settleCode));
            }
            // When no project filter was given, or the filters matched no project, projectIDList
            // stays empty and this clause is skipped, so only settleCode narrows the list.
            if (!string.IsNullOrWhiteSpace(projectIDList))
            {
                sql += string.Format(" and list.FinancialNO in (select FinancialNO from CIV_GCGL_METERPRO_FINANCIAL_PROJECT_JOIN where ProjectID in({0}))", projectIDList);
            }



            // Counted before paging, with the same bounds arithmetic as in GetFinancialProject.
            totalNum = DatabaseDAL.DatabaseHelper.PatrolDBInstance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, true);
            }
            var dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "EX31003";
                errMsg = "查询结算单信息失败";
                totalNum = 0;
                return resultList;
            }

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    FinancialSettle drInfo = new FinancialSettle();
                    DataRow row = dt.Rows[i];
                    drInfo.settlementCode = row["FinancialNO"].ToString();
                    drInfo.settlementTime = row["FinancialTime"].ToString();

                    // Runs one extra query per listed sheet on BusinessDBInstance to sum 结算金额
                    // across the sheet's projects. The amount text is cast to float inside the
                    // query.
                    string sqlMoney = string.Format(@"select  sum(cast(结算金额 as float)) as 结算总金额 from CIV_GCGL_METERPRO_FINANCIAL
                            where projectid in (select projectid from CIV_GCGL_METERPRO_FINANCIAL_PROJECT_JOIN where financialno = '{0}')", EscapeSql(drInfo.settlementCode));
                    drInfo.sumFee = "0";
                    // sumFee stays "0" if the query throws or returns no row. A sheet whose
                    // projects have no amounts sums to NULL, which ToString renders as an empty
                    // string.
                    try
                    {
                        drInfo.sumFee = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlMoney).Rows[0]["结算总金额"].ToString();
                    }
                    catch { }

                    //更换结算时间显示样式
                    try
                    {
                        // Reformats the time to yyyy-MM-dd HH:mm:ss; text that does not parse
                        // keeps the raw value set above.
                        drInfo.settlementTime = Convert.ToDateTime(row["FinancialTime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    catch { }
                    drInfo.operateMan = row["FinancialUser"].ToString();

                    resultList.Add(drInfo);
                }
            }
            // errMsg is not reset here. It keeps what the last query left, which the check above
            // required to be empty.
            statusCode = "0000";
            return resultList;
        }


        /// <summary>
        /// 获取财务结算单详情
        /// </summary>
        /// <param name="settleCode"></param>
        /// <returns></returns>
        public static List<FinancialInfo> GetJieSuanDetails(string settleCode, out string statusCode, out string errMsg)
        {
            List<FinancialInfo> infos = new List<FinancialInfo>();
            // A blank number returns an empty list with EX31001 and never queries.
            if (string.IsNullOrWhiteSpace(settleCode))
            {
                statusCode = "EX31001";
                errMsg = "错误的结算单号";
                return infos;
            }
            //首先查询结算单编号对应的工程列表
            string sqlProject = "select * from dbo.CIV_GCGL_METERPRO_FINANCIAL_PROJECT_JOIN where FinancialNO='{0}'";
            sqlProject = string.Format(sqlProject, EscapeSql(settleCode));
            // Any text in errMsg fails with EX31002. A sheet with no join rows is not an error: it
            // ends with an empty list and status 0000.
            DataTable dtProject = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlProject, out errMsg);
            if (dtProject == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "未找到结算单号对应的工程";
                return infos;
            }

            string projectIDList = "";
            if (dtProject.Rows.Count > 0)
            {
                for (int i = 0; i < dtProject.Rows.Count; i++)
                {
                    DataRow row = dtProject.Rows[i];
                    // The last ID gets no trailing comma, so three projects give '1','2','3'.
                    if (i == dtProject.Rows.Count - 1)
                    {
                        projectIDList += string.Format("'{0}'", row["ProjectID"].ToString());
                    }
                    else
                    {
                        projectIDList += string.Format("'{0}',", row["ProjectID"].ToString());
                    }
                }
                projectIDList.Trim();
            }

            if (!string.IsNullOrWhiteSpace(projectIDList))
            {
                // select * brings the columns of both tables. The left join keeps a project that
                // has no settlement row, and EXIST=1 drops projects whose flag is not 1.
                string sqlMain = @"select * from dbo.CIV_GCGL_PROJECT_MAIN  main left join dbo.CIV_GCGL_METERPRO_FINANCIAL fin on main.PROJECTID=fin.PROJECTID
                                     where main.EXIST=1 and main.PROJECTID in ( " + projectIDList + ")";

                DataTable dtProjectMain = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlMain, out errMsg);
                if (dtProjectMain == null || errMsg != "")
                {
                    statusCode = "EX31003";
                    errMsg = "查询工程信息失败";
                    return infos;
                }

                if (dtProjectMain.Rows.Count > 0)
                {
                    //最后查询工程信息
                    try
                    {
                        // An exception inside this loop stops it but keeps the rows already added,
                        // and the status is still 0000.
                        for (int j = 0; j < dtProjectMain.Rows.Count; j++)
                        {
                            DataRow row = dtProjectMain.Rows[j];
                            FinancialInfo info = new FinancialInfo();
                            info.ApplyNO = row["APPLYNO"].ToString();
                            info.AcceptNO = row["ACCEPTNO"].ToString();
                            info.ProjectName = row["PROJECTNAME"].ToString();
                            info.FinishTime = row["验收日期"].ToString();
                            info.constructionFee = row["施工单位报结算"].ToString();
                            info.meterFee = row["实际工程水表款"].ToString();
                            info.materialFee = row["实际工程材料款"].ToString();
                            info.manageFee = row["管理费"].ToString();
                            info.waterLossFee = row["水损总价"].ToString();
                            info.actualPaidFee = row["已付总金额"].ToString();
                            info.otherLoss = row["其他扣款"].ToString();
                            // Reading a column that the result does not contain throws, so
                            // FinancialMoney falls back to "0.00".
                            try
                            {
                                info.FinancialMoney = row["结算金额"].ToString();
                            }
                            catch
                            {
                                info.FinancialMoney = "0.00";
                            }
                            try
                            {
                                // Cuts the acceptance date to yyyy-MM-dd; unparsable text keeps
                                // the raw value read above.
                                info.FinishTime = Convert.ToDateTime(row["验收日期"].ToString()).ToString("yyyy-MM-dd");
                            }
                            catch (Exception)
                            {

                            }
                            infos.Add(info);

                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            statusCode = "0000";
            return infos;
        }
    }
}
