/*
 * Reads and writes the business data behind the mobile inspection app: the flow cases a handler is
 * working on, key-project progress and supervision reports, water-meter hookup work, patrol events
 * and heat-map points. Every public method builds a SQL string, passes text values through
 * SqlText, runs it through a database helper and copies the DataTable rows into model objects.
 * Most reads go through DatabaseHelper.PatrolDBInstance, inserts and updates through
 * DatabaseHelper.BusinessDBInstance, and hookup-user queries through
 * Robot.DatabaseHelper.Instance. The methods share no instance state, so they can be called in any
 * order. Several of them report success through out parameters, with statusCode "0000" and an
 * empty errMsg, and return null on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PRINOTO_Model;
using RalveNia.DAL.PRINOTO_Model.MobileDataModel;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using DatabaseDAL;
using System.ServiceModel;
using System.Configuration;
using RalveNia.DAL.SoldeNex.SH3HWebServiceInterface;

/*
 * 巡检APP业务数据管理类
 * 检查事件上报、重点工程上报、户表业务
 */

namespace RalveNia.DAL.SoldeNex
{
    public partial class MobileBussinessMgr : IMobileBussinessMgr
    {
        #region 数据驱动户表砍口监管

        /// <summary>
        /// 获取办理中户表工程信息，在办人员通过该接口获取需要砍口的工程信息
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <param name="applyNo">申请编号</param>
        /// <param name="acceptNo">承办编号</param>
        public List<MeterProjectCaseInfo> GetDonigTaskInfo(string UserID, string applyNo, string acceptNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // totalNum is assigned first because an out parameter must be set on every return
            // path, including the early not-logged-in return.
            totalNum = 0;
            if (String.IsNullOrWhiteSpace(UserID))
            {
                // A blank UserID stops the method before any query runs and reports status "3001"
                // with a login message.
                statusCode = "3001";
                errMsg = "EX23001:用户未登录或已退出";
                return null;
            }
            // t4 is this case's LANDFLOWGLOB row and t5 is the row its PRESTEP points to, so 承办意见
            // comes from the previous step. The left join keeps the case when no previous step
            // exists, and 流程ID is fixed to 1. The {0} placeholder is filled only after the
            // optional filters below are appended.
            string strSql = @"select t1.ID0,t1.案件编号,t1.案件名称,t1.流程名称,t1.流程ID,t1.活动名称,t1.活动ID
                ,t1.承办人,t1.承办人ID,t5.承办意见,t1.承办时间
                ,t2.PROJECTID,t2.APPLYNO,t2.ACCEPTNO,t2.PROJECTNAME,t2.PROJECTSTATE,t3.节点类型 
                from FLOWDOINGCASE t1,CIV_GCGL_PROJECT_MAIN t2,FLOWNODE t3
                ,LANDFLOWGLOB t4 left join LANDFLOWGLOB t5 on t4.PRESTEP = t5.ID0 
                where t1.承办人ID = '{0}' and t1.流程ID=1 and t1.案件编号 = t2.CASENO and t2.EXIST = 1 and t1.活动ID = t3.活动ID and t1.ID0 = t4.ID0 ";
            if (!String.IsNullOrWhiteSpace(applyNo))
            {
                // Both optional filters are substring matches, with % on both sides. For example,
                // applyNo "2021" also matches "A2021-07".
                strSql += " and t2.APPLYNO like '%" + SqlText(applyNo) + "%'";
            }
            if (!String.IsNullOrWhiteSpace(acceptNo))
            {
                strSql += " and t2.ACCEPTNO like '%" + SqlText(acceptNo) + "%'";
            }

            // UserID is escaped and put in here, after the filters, so a single Format call fills
            // the one placeholder in the combined string.
            strSql = String.Format(strSql, SqlText(UserID));

            // The count runs on the unpaged query, so totalNum is the number of all matching
            // cases, not the size of the returned page.
            totalNum = DatabaseHelper.PatrolDBInstance.GetRecordCount(strSql, out errMsg);

            // Paging is applied only when the size and the index are both positive and sortFields
            // passes IsSortFieldList. Otherwise every matching row is returned. direction must be
            // exactly "desc" to sort descending; any other value gives ascending.
            if (pageSize > 0 && pageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields) && IsSortFieldList(sortFields))
            {
                // Worked numbers: pageSize 10 and pageIndex 3 give fromRank 21 and toRank 31, and
                // these ranks go to GetPagedQuerySql2 together with the sort fields.
                int fromRank = pageSize * (pageIndex - 1) + 1;
                int toRank = pageSize * pageIndex + 1;
                strSql = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(strSql, sortFields, fromRank, toRank, direction == "desc");
            }

            // errMsg from the count call is overwritten here, so only the data query's error
            // decides the failure branch.
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取在办案件失败,可能需要更新数据库,请联系DBA";
                return null;
            }

            List<MeterProjectCaseInfo> taskList = new List<MeterProjectCaseInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                MeterProjectCaseInfo taskItem = new MeterProjectCaseInfo();
                taskItem.ProjectID = dt.Rows[i]["PROJECTID"].ToString();
                taskItem.CaseNO = dt.Rows[i]["案件编号"].ToString();
                taskItem.ApplyNO = dt.Rows[i]["APPLYNO"].ToString();
                taskItem.AcceptNO = dt.Rows[i]["ACCEPTNO"].ToString();
                taskItem.ProjectName = dt.Rows[i]["PROJECTNAME"].ToString();
                taskItem.ProjectState = dt.Rows[i]["PROJECTSTATE"].ToString();
                taskItem.StepID = dt.Rows[i]["ID0"].ToString();
                taskItem.CaseName = dt.Rows[i]["案件名称"].ToString();
                taskItem.FlowName = dt.Rows[i]["流程名称"].ToString();
                taskItem.ActiveName = dt.Rows[i]["活动名称"].ToString();
                taskItem.Opinion = dt.Rows[i]["承办意见"].ToString();
                taskItem.AcceptTime = dt.Rows[i]["承办时间"].ToString();
                taskItem.UserID = dt.Rows[i]["承办人ID"].ToString();
                // A 节点类型 value of "2" sets IsOver to 1. Any other value, including an empty one,
                // gives 0.
                taskItem.IsOver = dt.Rows[i]["节点类型"].ToString() == "2" ? 1 : 0;
                taskList.Add(taskItem);
            }
            // The status and message are set only after every row has been mapped, so the success
            // values never go out with a partial list.
            statusCode = "0000";
            errMsg = "";
            return taskList;
        }
        #endregion


        #region 重点工程
        /// <summary>
        /// 获取指定办理人员的在办工程列表
        /// </summary>
        /// <param name="UserID">用户ID</param>
        public List<TaskProjectBrief> GetDonigProjectList(string UserID, out int totalNum, out string statusCode, out string errMsg)
        {
            // Unlike GetDonigTaskInfo, a blank UserID here returns null with status "0000" and an
            // empty message.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            if (String.IsNullOrWhiteSpace(UserID))
            {
                return null;
            }
            // The IN subquery keeps only the highest ID0 per case among rows of the named flow
            // whose activity is '施工', so each case appears once, at its latest construction step.
            // The left join to the geometry table keeps projects that have no stored geometry.
            string strSql = @"select t2.PROJECTID,t2.APPLYNO,t2.ACCEPTNO,t1.案件编号,t2.PROJECTNAME, t1.ID0, t1.承办时间,
                            t2.PROJECTADDR,t2.PROJECTDETAIL,
                            t2.PROJECTSTATE,t2.CREATETIME,t2.EXIST,t4.Geometry
                            from FLOWDOINGCASE t1,CIV_GCGL_PROJECT_MAIN t2 left join CIV_GCGL_PROJECT_GEOM t4 on t2.PROJECTID = t4.ProjectID
                            where
                            t1.案件编号 = t2.CASENO and t2.EXIST = 1 and t1.承办人ID = '{0}'
                            and t1.ID0 in 
                            (
	                            select MAX(ID0) from FLOWDOINGCASE t51, FLOWCTRLTBL t53 
	                            where t51.流程ID = t53.流程ID and t53.流程名称 = '桂林户表新装' and t51.活动名称 = '施工' group by t51.案件编号
                            ) 
                            order by 承办时间 desc";
            // The Format call puts the escaped user id into the {0} placeholder of the query.
            strSql = String.Format(strSql, SqlText(UserID));

            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取在办案件失败,可能需要更新数据库,请联系DBA";
                return null;
            }

            List<TaskProjectBrief> taskList = new List<TaskProjectBrief>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TaskProjectBrief taskItem = new TaskProjectBrief();
                taskItem.projectID = dt.Rows[i]["PROJECTID"].ToString();
                taskItem.applyNo = dt.Rows[i]["APPLYNO"].ToString();
                taskItem.acceptNo = dt.Rows[i]["ACCEPTNO"].ToString();
                taskItem.caseNo = dt.Rows[i]["案件编号"].ToString();
                taskItem.projectName = dt.Rows[i]["PROJECTNAME"].ToString();
                taskItem.projectAdd = dt.Rows[i]["PROJECTADDR"].ToString();
                taskItem.projectDetail = dt.Rows[i]["PROJECTDETAIL"].ToString();
                taskItem.projectState = dt.Rows[i]["PROJECTSTATE"].ToString();
                taskItem.createTime = dt.Rows[i]["CREATETIME"].ToString();
                taskItem.isExist = dt.Rows[i]["EXIST"].ToString();
                taskItem.projectGeometry = dt.Rows[i]["Geometry"] == null ? "" : dt.Rows[i]["Geometry"].ToString();
                // Runs one extra query per returned project. It takes the row with the largest
                // STATE value, not the most recent REPORTTIME, as the schedule.
                string sqlState = "select top 1  state FROM [CIV_GCGL_PROJECT_STATE_INFO] where projectID = '" + SqlText(taskItem.projectID) + "' order by STATE desc";
                // This status lookup goes through ExcuteDataTable without an error output, so a
                // failed lookup falls through to the placeholder text below.
                DataTable dtState = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sqlState);
                if (dtState != null && dtState.Rows.Count > 0 && dtState.Rows[0][0] != null)
                {
                    taskItem.schedule = dtState.Rows[0][0].ToString();
                }
                else
                {
                    // Used when the project has no state row, or when the lookup returned nothing.
                    taskItem.schedule = "暂未上报";
                }
               
                taskList.Add(taskItem);
            }
            // totalNum equals the number of mapped rows because this query is not paged.
            totalNum = taskList.Count;
            return taskList;
        }

        /// <summary>
        /// 上报工程进度
        /// </summary>
        /// <param name="proState">工程进度</param>
        public bool ReportProjectState(ProjectState proState,out string errMsg)
        {
            errMsg = "";
            // projectId, stateId, isFinish and exist go into the SQL unquoted, as numeric
            // literals. The text columns are quoted.
            string strSql = @"insert into [CIV_GCGL_PROJECT_STATE_INFO](PROJECTID ,STATE ,STATEID ,REPORTERID ,REPORTER
                                ,REPORTTIME ,POSITION ,PHOTO ,REMARK ,ISFINISH ,EXIST)
                                values({0},'{1}',{2},'{3}','{4}','{5}','{6}','{7}','{8}',{9},{10})";
            // REPORTTIME is the server clock at insert time, formatted with DateTime.ToString(),
            // so any report time on proState is not used.
            strSql = String.Format(strSql, proState.projectId,SqlText(proState.state),proState.stateId,proState.reporterId,SqlText(proState.reporter),
                DateTime.Now.ToString(), SqlText(proState.position), SqlText(proState.photo), SqlText(proState.remark),proState.isFinish,proState.exist);
            // The insert counts as successful only if at least one row was affected. Any message
            // from the helper comes back through errMsg.
            if (DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql, out errMsg) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取指定工程上报的工程状态
        /// </summary>
        /// <param name="projectID">工程id</param>
        public List<ProjectState> GetProjectStateList(string projectID, DateTime startDate, DateTime endDate, int pageSize, int pageIndex, out string total, out string errorMsg)
        {
            // total stays "0" when the requested page starts past the last row, because it is
            // assigned only at the end.
            total = "0";
            errorMsg = "";
            int count = pageSize;
            string strSql = "";
            strSql = "select count(*) from [CIV_GCGL_PROJECT_STATE_INFO] where [PROJECTID]='" + SqlText(projectID) + "'";
            // The date range is used only when startDate is not the default DateTime, whose year
            // is 1, and endDate is strictly later than startDate. Otherwise every report for the
            // project is counted.
            if (startDate.Year > 1 && endDate.CompareTo(startDate) > 0)
            {
                strSql += " and [REPORTTIME] between '" + startDate + "' and '" + endDate + "'";
            }
            int tempTotal = int.Parse(DatabaseHelper.PatrolDBInstance.ExecuteDataSet(strSql, out errorMsg).Tables[0].Rows[0][0].ToString());
            // A page whose first row number is beyond the total returns an empty list. For
            // example, pageSize 10, pageIndex 4 and 25 rows give 31 > 25.
            if ((pageIndex - 1) * pageSize + 1 > tempTotal)
            {
                return new List<ProjectState>();
            }
            // Shrinks the last, partial page. With pageSize 10, pageIndex 3 and 25 rows, 30 > 25
            // and 20 < 25, so count becomes 25 − 20 = 5.
            if (pageIndex * pageSize > tempTotal && (pageIndex - 1) * pageSize < tempTotal)
            {
                count = tempTotal - (pageIndex - 1) * pageSize;
            }

            strSql = "";
            if (startDate.Year > 1 && endDate.CompareTo(startDate) > 0)
            {
                // Paging by nested TOP: the inner query takes the newest pageSize×pageIndex rows,
                // the middle one takes the oldest count of those, and the outer query puts them
                // back newest-first. In the 25-row example, top(30) returns 25 rows and top(5)
                // ascending returns rows 21–25. Without the shrunk count, top(10) would return
                // rows 16–25 and repeat page 2.
                strSql = @"select * from
                            (select top({0}) * from 
                            (select top({1})* from [CIV_GCGL_PROJECT_STATE_INFO] where [PROJECTID]='{2}' 
                                    and [REPORTTIME] between '" + startDate + "' and '" + endDate + "' order by [REPORTTIME] desc) t1\r\n                            order by [REPORTTIME] asc) t2\r\n                            order by [REPORTTIME] desc";
            }
            else
            {
                strSql = @"select * from
                            (select top({0}) * from 
                            (select top({1})* from [CIV_GCGL_PROJECT_STATE_INFO] where [PROJECTID]='{2}' order by [REPORTTIME] desc) t1
                            order by [REPORTTIME] asc) t2
                            order by [REPORTTIME] desc";
            }

            // {0} is the page's row count, {1} is the cumulative row limit and {2} is the escaped
            // project id.
            strSql = string.Format(strSql, count.ToString(), (pageSize * pageIndex).ToString(), SqlText(projectID));
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errorMsg);
            if (dt == null || errorMsg != "")
            {
                errorMsg = "EX31004:获取指定工程上报的工程状态,可能需要更新数据库,请联系DBA";
                return null;
            }

            List<ProjectState> states = new List<ProjectState>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectState state = new ProjectState();
                // int.Parse throws on an empty or non-numeric value. These columns are expected to
                // hold integers for every row.
                state.projectId = int.Parse(dt.Rows[i]["PROJECTID"].ToString());
                state.state = dt.Rows[i]["STATE"].ToString();
                state.reporterId = int.Parse(dt.Rows[i]["REPORTERID"].ToString());
                state.reporter = dt.Rows[i]["REPORTER"].ToString();
                state.position = dt.Rows[i]["POSITION"].ToString();
                state.reportTime = dt.Rows[i]["REPORTTIME"].ToString();
                state.photo = dt.Rows[i]["PHOTO"].ToString();
                state.remark = dt.Rows[i]["REMARK"].ToString();
                state.isFinish = int.Parse(dt.Rows[i]["ISFINISH"].ToString());
                state.exist = int.Parse(dt.Rows[i]["EXIST"].ToString());
                states.Add(state);
            }
            // total is set only on the success path, as the string form of the count query's
            // result.
            total = tempTotal + "";
            errorMsg = "";
            return states;
        }

        /// <summary>
        /// 获取指定工程上报的监管
        /// </summary>
        /// <param name="projectID">工程id</param>
        public List<ProjectState> GetJianGuanReportList(string projectID, DateTime startDate, DateTime endDate, int pageSize, int pageIndex, out string total, out string errorMsg)
        {
            // This follows the same count, page-shrink and nested TOP steps as
            // GetProjectStateList, but reads supervision records from CIV_GCGL_PROJECT_EVENT_INFO.
            total = "0";
            errorMsg = "";
            int count = pageSize;
            string strSql = "";
            strSql = "select count(*) from [CIV_GCGL_PROJECT_EVENT_INFO] where [PROJECTID]='" + SqlText(projectID) + "'";
            if (startDate.Year > 1 && endDate.CompareTo(startDate) > 0)
            {
                strSql += " and [REPORTTIME] between '" + startDate + "' and '" + endDate + "'";
            }
            // The count result is parsed straight from the first cell of the first table.
            int tempTotal = int.Parse(DatabaseHelper.PatrolDBInstance.ExecuteDataSet(strSql, out errorMsg).Tables[0].Rows[0][0].ToString());
            // For a page past the end, an empty list is returned and total stays "0".
            if ((pageIndex - 1) * pageSize + 1 > tempTotal)
            {
                return new List<ProjectState>();
            }
            // For the last page, count is cut to the rows that remain. For example, pageSize 8,
            // pageIndex 2 and 11 rows give 11 − 8 = 3.
            if (pageIndex * pageSize > tempTotal && (pageIndex - 1) * pageSize < tempTotal)
            {
                count = tempTotal - (pageIndex - 1) * pageSize;
            }

            strSql = "";
            if (startDate.Year > 1 && endDate.CompareTo(startDate) > 0)
            {
                strSql = @"select * from
                            (select top({0}) * from 
                            (select top({1})* from [CIV_GCGL_PROJECT_EVENT_INFO] where [PROJECTID]='{2}' 
                                    and [REPORTTIME] between '" + startDate + "' and '" + endDate + "' order by [REPORTTIME] desc) t1\r\n                            order by [REPORTTIME] asc) t2\r\n                            order by [REPORTTIME] desc";
            }
            else
            {
                strSql = @"select * from
                            (select top({0}) * from 
                            (select top({1})* from [CIV_GCGL_PROJECT_EVENT_INFO] where [PROJECTID]='{2}' order by [REPORTTIME] desc) t1
                            order by [REPORTTIME] asc) t2
                            order by [REPORTTIME] desc";
            }

            // The same nested TOP query as GetProjectStateList, here run against the event table.
            strSql = string.Format(strSql, count.ToString(), (pageSize * pageIndex).ToString(), SqlText(projectID));
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errorMsg);
            if (dt == null || errorMsg != "")
            {
                errorMsg = "EX31004:获取指定工程上报的监管记录,可能需要更新数据库,请联系DBA";
                return null;
            }

            List<ProjectState> states = new List<ProjectState>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectState state = new ProjectState();
                state.projectId = int.Parse(dt.Rows[i]["PROJECTID"].ToString());
                // The record's TYPE goes into the state field, and DETAIL fills detail. isFinish
                // and exist are left at their defaults because this table's rows are not mapped to
                // them.
                state.state = dt.Rows[i]["TYPE"].ToString();
                state.reporterId = int.Parse(dt.Rows[i]["REPORTERID"].ToString());
                state.reporter = dt.Rows[i]["REPORTER"].ToString();
                state.position = dt.Rows[i]["POSITION"].ToString();
                state.reportTime = dt.Rows[i]["REPORTTIME"].ToString();
                state.photo = dt.Rows[i]["PHOTO"].ToString();
                state.remark = dt.Rows[i]["REMARK"].ToString();

                state.detail = dt.Rows[i]["DETAIL"].ToString();
                states.Add(state);
            }
            total = tempTotal + "";
            errorMsg = "";
            return states;
        }
        #endregion 重点工程

        #region 户表业务

        /// <summary>
        /// 获取指定用户的水表挂接在办工程列表
        /// </summary>
        public List<HookProjectItem> GetWaterMeterHookProjectList(string UserID, out int totalNum, out string statusCode, out string errMsg)
        {
            // A blank UserID returns null with status "0000", the same as GetDonigProjectList.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            if (String.IsNullOrWhiteSpace(UserID))
            {
                return null;
            }
            // A case is selected only when it is at the '水表挂接' node of the named hookup flow, its
            // hookup case is not finished (FinishFlag = 0) and the project exists. The inner join
            // on ACCEPTINFO also drops projects with no acceptance record. NODENAME comes from the
            // data dictionary entry under the '户表工程性质' parent and is null when no entry matches.
            string sqlCountTask = @" select * from 
                                    ( select t2.PROJECTID,t2.APPLYNO,t2.ACCEPTNO,t1.案件编号,t2.PROJECTNAME,t2.PROJECTADDR,t2.PROJECTDETAIL,
                                             t2.PROJECTSTATE,t2.CREATETIME,t2.EXIST,t7.CUSTOMERNAME,t1.ID0,t8.Geometry,t1.承办时间,
                                             t7.CONTACTMEN ,t7.PHONE,tab2.NODENAME
                                      from FLOWDOINGCASE t1,CIV_GCGL_PROJECT_MAIN t2 left join CIV_GCGL_PROJECT_GEOM t8 on t2.PROJECTID = t8.ProjectID
                                           left join [CIV_GCGL_METERPRO_EXPLORE_RESULT] tab1 on t2.PROJECTID=tab1.PROJECTID
                                           left join [SYSDATADICTIONARY] tab2 on tab1.[PROJECTTYPEID] = tab2.NODEVALUE 
                                                    and tab2.PARENTID in (select NODEID from [SYSDATADICTIONARY] where NODENAME='户表工程性质'),
                                           FLOWCTRLTBL t3, CIV_GCGL_METERPRO_FLOW_METERJOIN t4, FLOWNODE t6, CIV_GCGL_METERPRO_ACCEPTINFO t7,
                                           CIV_GCGL_METERPRO_FLOW_CASEINFO t9
                                      where  t1.流程ID = t3.流程ID and t6.活动ID = t1.活动ID
                                           and t3.流程名称 = '桂林户表水表挂接' and t6.节点名称 = '水表挂接'
                                           and t1.承办人ID = '{0}'
                                           and t2.PROJECTID = t4.PROJECTID and t7.APPLYID = t2.APPLYNO and t9.CaseNO = t4.METERHOOKCASENO
                                           and t1.案件编号 = t4.METERHOOKCASENO and t9.FinishFlag = 0 and t2.EXIST = 1 ) t10
                            order by 承办时间 desc";
            // The escaped user id fills the {0} placeholder in the hookup query.
            sqlCountTask = string.Format(sqlCountTask, SqlText(UserID));
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlCountTask, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取在办案件失败,可能需要更新数据库,请联系DBA";
                return null;
            }

            List<HookProjectItem> taskList = new List<HookProjectItem>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                HookProjectItem taskItem = new HookProjectItem();
                taskItem.projectID = dt.Rows[i]["PROJECTID"].ToString();
                taskItem.applyNo = dt.Rows[i]["APPLYNO"].ToString();
                taskItem.acceptNo = dt.Rows[i]["ACCEPTNO"].ToString();
                // Counts every existing customer of the project. The left join keeps customers
                // that have no water-info row.
                string sqlUserN = @"select t1.ID, t1.PROJECTID, t1.S_CID, t1.S_ST, t1.S_ST2,
            t1.I_BiaoFenL, t1.S_HM, t1.ApplyAddr, t1.WaterType, t1.Bore,t1.Telphone,
            t1.IDCard, t1.S_KaiHuYH,t1.S_KaiHuHM,t1.S_YinHangZH, t1.OPERATOR,
            t2.BarCode, t2.S_CH, t2.S_MCID, t2.HookTime, t2.HookMan, t2.URL,
            t2.MeterReading,t2.GISX,t2.GISY,t2.IsSupplyWater
            from CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO t2
            on t1.ID = t2.USERID 
            where t1.EXIST = 1 and t1.PROJECTID = '" + SqlText(taskItem.projectID) + "'";
                // These record counts write into errMsg, so errMsg can end up non-empty while
                // statusCode stays "0000".
                int tempUserNum = DatabaseHelper.PatrolDBInstance.GetRecordCount(sqlUserN, out errMsg);
                // The same customer query, limited to customers with a HookTime, counts those
                // already hooked up.
                string sqlDoneN = @"select t1.ID, t1.PROJECTID, t1.S_CID, t1.S_ST, t1.S_ST2,
            t1.I_BiaoFenL, t1.S_HM, t1.ApplyAddr, t1.WaterType, t1.Bore,t1.Telphone,
            t1.IDCard, t1.S_KaiHuYH,t1.S_KaiHuHM,t1.S_YinHangZH, t1.OPERATOR,
            t2.BarCode, t2.S_CH, t2.S_MCID, t2.HookTime, t2.HookMan, t2.URL,
            t2.MeterReading,t2.GISX,t2.GISY,t2.IsSupplyWater
            from CIV_GCGL_METERPRO_CUSTOMER_INFO t1 left join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO t2
            on t1.ID = t2.USERID 
            where t1.EXIST = 1 and t1.PROJECTID = '" + SqlText(taskItem.projectID) + "' and t2.HookTime is not null ";
                int tempDoneN = DatabaseHelper.PatrolDBInstance.GetRecordCount(sqlDoneN, out errMsg);
                // Example: a project with 12 existing customers, 7 of them with a HookTime, gives
                // userNum "12" and doneNum "7".
                taskItem.userNum = tempUserNum + "";
                taskItem.doneNum = tempDoneN + "";
                taskItem.caseNo = dt.Rows[i]["案件编号"].ToString();
                taskItem.projectName = dt.Rows[i]["PROJECTNAME"].ToString();
                taskItem.projectAdd = dt.Rows[i]["PROJECTADDR"].ToString();
                taskItem.projectGeometry = dt.Rows[i]["Geometry"] == null ? "" : dt.Rows[i]["Geometry"].ToString();
                taskItem.projectNature = dt.Rows[i]["NODENAME"].ToString();
                taskItem.customerName = dt.Rows[i]["CUSTOMERNAME"].ToString();
                taskItem.contactMen = dt.Rows[i]["CONTACTMEN"].ToString();
                taskItem.phone = dt.Rows[i]["PHONE"].ToString();
                // The schedule lookup is the same as in GetDonigProjectList, with a different
                // placeholder text when there is no state.
                string sqlState = "select top 1  state FROM [CIV_GCGL_PROJECT_STATE_INFO] where projectID = '" + SqlText(taskItem.projectID) + "' order by STATE desc";
                DataTable dtState = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sqlState);
                if (dtState != null && dtState.Rows.Count > 0 && dtState.Rows[0][0] != null)
                {
                    taskItem.schedule = dtState.Rows[0][0].ToString();
                }
                else
                {
                    taskItem.schedule = "尚未监测";
                }
                taskList.Add(taskItem);
            }
            // totalNum is the number of projects returned, because this query is not paged.
            totalNum = taskList.Count;
            return taskList;
        }

        /// <summary>
        /// 获取指定工程需要水表挂接的用户基本信息列表
        /// </summary>
        /// <param name="projectID">工程id</param>
        public List<HookUserItem> GetHookUserList(string projectID)
        {
            // A blank project id returns null without querying.
            if (string.IsNullOrWhiteSpace(projectID))
            {
                return null;
            }
            // The WHERE condition on C.EXIST drops the rows that the left join to customers would
            // otherwise keep for projects with no customers. F.CASENO is filled only when the
            // customer has a part-check record whose case exists.
            string sqlUsers = @"
                SELECT main.ACCEPTNO,main.APPLYNO,F.CASENO,C.*,W.* 
                FROM
                CIV_GCGL_PROJECT_MAIN main 
                LEFT JOIN CIV_GCGL_METERPRO_CUSTOMER_INFO C on main.PROJECTID = C.PROJECTID
                LEFT JOIN CIV_GCGL_METERPRO_CUSTOMER_WATERINFO W ON C.ID=W.USERID
                LEFT JOIN CIV_GCGL_METERPRO_PARTCHECKINFO P ON C.ID = P.USERID
                LEFT JOIN CIV_GCGL_METERPRO_FLOW_CASEINFO F ON P.METERCHECKCASENO=F.CASENO
                WHERE C.EXIST=1 AND main.PROJECTID='" + SqlText(projectID) + "' ORDER BY C.ORDERID,C.ID";
            // This query runs through Robot.DatabaseHelper.Instance, not the PatrolDBInstance used
            // elsewhere in this file.
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlUsers);
            // Both no rows and a failed query give null. A non-null result can still be an empty
            // list if every row is skipped below.
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            List<HookUserItem> lstUsers = new List<HookUserItem>();

            foreach (DataRow dr in dt.Rows)
            {
                try
                {
                    HookUserItem hookItem = new HookUserItem();
                    // If ID or PROJECTID is DBNull, Convert.ToInt32 throws, and the empty catch
                    // skips that row.
                    hookItem.ID = Convert.ToInt32(dr["ID"]);
                    hookItem.ProjectID = Convert.ToInt32(dr["PROJECTID"]);
                    hookItem.AcceptNO = dr["ACCEPTNO"].ToString();
                    hookItem.S_CID = dr["S_CID"].ToString();
                    hookItem.UserID = dr["ID"].ToString();
                    hookItem.S_HM = dr["S_HM"].ToString();
                    hookItem.ApplyAddr = dr["ApplyAddr"].ToString();
                    hookItem.Telphone = dr["Telphone"].ToString();
                    // A customer counts as hooked when HookTime has any value. It counts as
                    // part-checked when a part-check case exists or IsEnsure equals "1".
                    hookItem.IsHooked = !String.IsNullOrEmpty(Convert.ToString(dr["HookTime"])) ? "1" : "0";
                    hookItem.IsPartChecked = !String.IsNullOrEmpty(Convert.ToString(dr["CASENO"])) || Convert.ToString(dr["IsEnsure"]) == "1" ? "1" : "0";
                    //挂接内容
                    hookItem.NewBarCode = dr["BarCode"].ToString();
                    hookItem.NewGYH = dr["SteelSeal"].ToString();
                    hookItem.NewDS = dr["MeterReading"].ToString();
                    hookItem.IsSupplyWaterNow = dr["isSupplyWater"].ToString();
                    hookItem.URL = dr["URL"].ToString();
                    hookItem.MeterEditType = Convert.ToString(dr["METEREDITTYPE"]);
                    // An empty edit type defaults to "新装" before the filter below is checked.
                    if (string.IsNullOrEmpty(hookItem.MeterEditType))
                    {
                        hookItem.MeterEditType = "新装";
                    }
                    // Customers of type '附属' are left out of the list entirely.
                    if (hookItem.MeterEditType == "附属")
                    {
                        continue;
                    }
                    hookItem.OldBarCode = Convert.ToString(dr["OldBarCode"]);
                    hookItem.OldGYH = Convert.ToString(dr["OldSteelseal"]);
                    hookItem.OldDS = Convert.ToString(dr["OldMeterReading"]);
                    hookItem.HookMan = Convert.ToString(dr["HookMan"]);
                    hookItem.Bore = Convert.ToString(dr["Bore"]);

                    lstUsers.Add(hookItem);
                }
                catch
                {
                }
            }

            return lstUsers;
        }

        /// <summary>
        /// 上报水表挂接水表号等信息
        /// </summary>
        /// <param name="projectId">工程id</param>
        /// <param name="cid">用户户编号</param>
        /// <param name="barcode">新水表条形码</param>
        /// <param name="Surveyor">挂接员姓名</param>
        /// <param name="MeterReading">新水表读数</param>
        /// <param name="URL">现场照片附件</param>
        /// <param name="IsSupplyWater">当前是否供水</param>
        public bool ReportHookSign(string projectId, string cid, string barcode, string Surveyor, string MeterReading, string URL, string IsSupplyWater)
        {
            // Every value, the project id included, is written as a quoted string. SurveyTime uses
            // a fixed yyyy-MM-dd HH:mm:ss format.
            string strSql = @"insert into [CIV_GCGL_METERPRO_CUSTOMER_WATERINFO](PROJECTID,S_CID,BarCode,Surveyor,SurveyTime,MeterReading,URL,IsSupplyWater) 
                        values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')";
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            strSql = string.Format(strSql, SqlText(projectId), SqlText(cid), SqlText(barcode), SqlText(Surveyor), time, SqlText(MeterReading), SqlText(URL), SqlText(IsSupplyWater));
            // This overload has no error output. It reports only whether at least one row was
            // inserted.
            if (DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 上报水表挂接水表号等信息（新）
        /// </summary>
        /// <param name="hookItem">挂接对象数据</param>
        public string ReportHookSign(HookUserItem hookItem)
        {
            // Returns an empty string on success and a message otherwise. The outer catch turns
            // any unexpected exception, such as a missing user row, into its message.
            try
            {
                //新建户有坎口对象施工时不需要挂接
                string sql = "SELECT COUNT(*) FROM CIV_GCGL_METERPRO_PARTCHECKINFO T1,CIV_GCGL_METERPRO_FLOW_CASEINFO T2 " +
                  "WHERE T1.USERID='" + SqlText(hookItem.UserID) + "' AND T1.METERCHECKCASENO=T2.CASENO AND T2.CASENO IS NOT NULL AND T2.CASENO != ''";
                bool hasParth = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar(sql)) > 0;

                //客户验收无需挂接
                sql = "SELECT IsEnsure FROM CIV_GCGL_METERPRO_CUSTOMER_INFO WHERE MeterEditType NOT IN ('拆表','换表','装管','附属') and ID='" + SqlText(hookItem.UserID) + "'";
                bool ensured = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql)) == "1";
                // If either check passes, the method returns before any external call or update.
                if (hasParth || ensured)
                {
                    return "此用户挂接数据已验收";
                }

                sql = "SELECT 名称,工号 FROM FLOW_USERS WHERE 用户ID='" + SqlText(hookItem.HookMan) + "'";
                // Rows[0] throws if HookMan does not match a FLOW_USERS row. The outer catch then
                // returns that exception's message.
                DataRow dr = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0];
                DateTime now = DateTime.Now;

                //与第三方进行数据同步【出错则返回错误信息】
                try
                {
                    string strErrMsg = "";
                    FuncBackInfo info = new FuncBackInfo();
                    // All third-party synchronization is skipped when the SH3HWebServiceAddr app
                    // setting is missing or empty. The local update still runs.
                    string SH3HWebServiceAddr = ConfigurationManager.AppSettings["SH3HWebServiceAddr"];
                    if (!string.IsNullOrEmpty(SH3HWebServiceAddr))
                    {
                        SH3HWebServiceInterface.SH3HBZInterfaceClient client = new SH3HWebServiceInterface.SH3HBZInterfaceClient(
                            new BasicHttpBinding(), new EndpointAddress(SH3HWebServiceAddr));
                        //水表状态验证
                        if (!string.IsNullOrWhiteSpace(hookItem.NewBarCode) && !string.IsNullOrWhiteSpace(hookItem.AcceptNO))
                        {
                            // The barcode state is checked only when both the new barcode and
                            // AcceptNO are present. A failed check throws into the inner catch.
                            info = client.GetBarCodeState(out strErrMsg, hookItem.NewBarCode, hookItem.AcceptNO);
                            if (!info.IsResult)
                            {
                                throw new Exception("水表验证失败，错误原因为：" + strErrMsg);
                            }
                        }
                        //若为新装户则自动获取水表钢号
                        if (hookItem.MeterEditType == "新装" || String.IsNullOrWhiteSpace(hookItem.NewGYH))
                        {
                            if (!String.IsNullOrWhiteSpace(hookItem.NewBarCode))
                            {
                                info = client.GetBarCodeInformation(out hookItem.NewGYH, out strErrMsg, hookItem.NewBarCode);
                                if (String.IsNullOrEmpty(hookItem.NewGYH))
                                {
                                    throw new Exception("表钢号获取失败：" + info.ErrorMsg);
                                }
                            }
                        }
                        //自动获取旧水表钢号 
                        if ((string.IsNullOrWhiteSpace(hookItem.OldGYH) && !string.IsNullOrWhiteSpace(hookItem.OldBarCode)))
                        {
                            // The old meter's steel number is fetched only when it is missing and
                            // an old barcode exists. This call's result is not checked.
                            info = client.GetBarCodeInformation(out hookItem.OldGYH, out strErrMsg, hookItem.OldBarCode);
                        }
                        //换表、拆表换表信息更新
                        if (hookItem.MeterEditType == "拆表" || hookItem.MeterEditType == "换表")
                        {
                            //水表信息
                            WaterMeterInfo wmi = new WaterMeterInfo();
                            // '拆表' maps to I_LEIXING 1 and '换表' maps to 2. The work number from
                            // FLOW_USERS becomes S_SHIGONGR.
                            wmi.I_LEIXING = (hookItem.MeterEditType == "拆表" ? 1 : 2);
                            wmi.S_CID = hookItem.S_CID;
                            wmi.S_SHUIBIAOTXM = hookItem.OldBarCode;
                            wmi.S_SHUIBIAOGYH = hookItem.OldGYH;
                            wmi.S_SHIGONGR = Convert.ToString(dr["工号"]);
                            wmi.D_SHIGONGRQ = now;
                            int S_SHUIBIAOTXM = 0;
                            // Readings that are not whole numbers become null. For example, "125"
                            // gives 125, but "12.5" or "" give null. S_SHUIBIAOTXM is only a parse
                            // buffer reused for both readings.
                            if (int.TryParse(hookItem.OldDS, out S_SHUIBIAOTXM))
                            {
                                wmi.I_JIUBIAODS = S_SHUIBIAOTXM;
                            }
                            else
                            {
                                wmi.I_JIUBIAODS = null;
                            }
                            if (int.TryParse(hookItem.NewDS, out S_SHUIBIAOTXM))
                            {
                                wmi.I_XINBIAODS = S_SHUIBIAOTXM;
                            }
                            else
                            {
                                wmi.I_XINBIAODS = null;
                            }
                            wmi.S_XINBIAOTXM = hookItem.NewBarCode;
                            wmi.S_XINBIAOGYH = hookItem.NewGYH;
                            // D_SHIGONGRQ was just set to now, so the HasValue branch passes that
                            // same timestamp.
                            info = client.RemoveOrChangeTheWaterMeter(new List<WaterMeterInfo>() { wmi }, wmi.S_SHIGONGR, wmi.D_SHIGONGRQ.HasValue ? wmi.D_SHIGONGRQ.Value : DateTime.Now);
                            if (!info.IsResult)
                            {
                                throw new Exception(info.ErrorMsg);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failed validation or sync returns this prefixed message, and the local
                    // water-info row is left untouched.
                    return "错误：" + ex.Message;
                }

                string hookTime = now.ToString("yyyy-MM-dd HH:mm:ss");
                // The placeholders are out of order: {7} and {8} fill the WHERE clause, and {9} to
                // {11} fill the old-meter columns. HookMan stores the user's 名称, not the id passed
                // in.
                sql = "update CIV_GCGL_METERPRO_CUSTOMER_WATERINFO set BarCode='{0}',HookMan='{1}', HookTime='{2}',MeterReading='{3}',URL='{4}',IsSupplyWater='{5}',SteelSeal='{6}',OldBarCode='{9}',OldSteelSeal='{10}',OldMeterReading='{11}' where PROJECTID='{7}' and UserID='{8}'";
                // ProjectID is an int and goes in without SqlText.
                sql = string.Format(sql, SqlText(hookItem.NewBarCode), SqlText(Convert.ToString(dr["名称"])), hookTime, SqlText(hookItem.NewDS), SqlText(hookItem.URL), SqlText(hookItem.IsSupplyWaterNow), SqlText(hookItem.NewGYH), hookItem.ProjectID, SqlText(hookItem.UserID), SqlText(hookItem.OldBarCode), SqlText(hookItem.OldGYH), SqlText(hookItem.OldDS));
                string errMsg = "";
                int ret = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql, out errMsg);

                //若为换表则直接验收
                if (hookItem.MeterEditType == "拆表" || hookItem.MeterEditType == "换表" || hookItem.MeterEditType == "装管" || hookItem.MeterEditType == "附属")
                {
                    sql = "UPDATE CIV_GCGL_METERPRO_CUSTOMER_INFO SET IsEnsure=1,IsConfirm=1 WHERE ID='" + SqlText(hookItem.UserID) + "'";
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql);
                }

                // The result depends only on the water-info update. The result of the acceptance
                // update above is not checked.
                if (ret > 0)
                {
                    return "";
                }
                else
                {
                    return errMsg;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 获取工程浮动信息
        /// </summary>
        public string GetProjectExtend(string projectId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A blank projectId is the one case that sets a non-zero status, "1210".
            if (string.IsNullOrWhiteSpace(projectId))
            {
                statusCode = "1210";
                errMsg = "projectId传入值为null或者空字符串";
                return null;
            }
            string strSql = @"select Geometry
                            from CIV_GCGL_PROJECT_GEOM
                            where PROJECTID = '{0}'";
            strSql = string.Format(strSql, SqlText(projectId));
            // When no geometry row exists, the method returns null with status "0000", and errMsg
            // holds whatever the helper reported.
            object obj = DatabaseHelper.PatrolDBInstance.ExecuteScalar(strSql, out errMsg);
            if (obj != null)
            {
                statusCode = "0000";
                return obj.ToString();
            }
            return null;
        }
        #endregion

         /// <summary>
        /// 获取巡检事件
        /// </summary>
        /// <param name="pageSize">每页数据行数</param>
        /// <param name="pageIndex">当前页索引,索引从1开始</param>
        /// <param name="startTime">查询条件开始时间</param>
        /// <param name="endTime">查询条件结束时间</param>
        /// <param name="reporterName">上报人</param>
        public List<PatrolEventItem> GetPatrolEventList(string pageSize, string pageIndex,string startTime,string endTime, string reporterName, out int total)
        {
            // pageSize and pageIndex arrive as strings. int.Parse throws a FormatException when
            // either is empty or not numeric.
            int count = int.Parse(pageSize);
            int index = int.Parse(pageIndex);
            string errorMsg = "";
            int tempPageSize = count;
            // The time range is always applied, and the two bounds are compared as the given
            // strings. The reporter filter is added only when a name is given.
            string totalSql = " select count(*) from CIV_GD_PATROLEVENT  where REPORTTIME between '" + SqlText(startTime) + "' and '" + SqlText(endTime) + "'";
            if (!string.IsNullOrEmpty(reporterName)) {
                totalSql += " and REPORTERNAME='" + SqlText(reporterName) + "'";
            }
            int tempTotal = int.Parse(DatabaseHelper.PatrolDBInstance.ExecuteDataSet(totalSql, out errorMsg).Tables[0].Rows[0][0].ToString());
            // total is set before the empty-page check, so callers get the real count even when
            // the page is past the end.
            total = tempTotal;
            if ((index - 1) * count + 1 > tempTotal)
            {
                return new List<PatrolEventItem>();
            }
            // As in GetProjectStateList, the last partial page's size is cut so the nested TOP
            // query does not repeat rows from the previous page.
            if (index * count > tempTotal && (index - 1) * count < tempTotal)
            {
                tempPageSize = tempTotal - (index - 1) * count;
            }

            string sql = "";
            if (string.IsNullOrEmpty(reporterName))
            {
                // The same three-level TOP paging as above: take the newest count×index rows, then
                // the oldest tempPageSize of those, then re-sort newest-first.
                sql = @"select * from 
                            (select top({0}) * from 
                            (select top({1})* from [CIV_GD_PATROLEVENT] where 
                                [REPORTTIME] between '" + SqlText(startTime) + "' and '" + SqlText(endTime) + "' order by [REPORTTIME] desc) t1\r\n                            order by [REPORTTIME] asc) t2\r\n                            order by [REPORTTIME] desc";

            } else
            {
                sql = @"select * from 
                            (select top({0}) * from 
                            (select top({1})* from [CIV_GD_PATROLEVENT] where REPORTERNAME='" + SqlText(reporterName) + "' and [REPORTTIME] between '" + SqlText(startTime) + "' and '" + SqlText(endTime) + "' order by [REPORTTIME] desc) t1\r\n                            order by [REPORTTIME] asc) t2\r\n                            order by [REPORTTIME] desc";
            }

            // Only {0} and {1} are placeholders here. The filters were concatenated directly into
            // the string.
            sql = string.Format(sql, tempPageSize+"", (count * index)+"");
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out errorMsg);
            // On a query failure the method returns null, and the message is kept only in a local
            // variable.
            if (dt == null || errorMsg != "")
            {
                errorMsg = "EX31004:获取指定工程上报的工程状态,可能需要更新数据库,请联系DBA";
                return null;
            }

            List<PatrolEventItem> items = new List<PatrolEventItem>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                PatrolEventItem item = new PatrolEventItem();
                item.EventState = dt.Rows[i]["EVENTSTATE"].ToString();
                item.EventType = dt.Rows[i]["EventType"].ToString();
                item.EventClass = dt.Rows[i]["EVENTCLASS"].ToString();
                item.Position = dt.Rows[i]["POSITION"].ToString();
                item.Address = dt.Rows[i]["ADDRESS"].ToString();
                item.Description = dt.Rows[i]["DESCRIPTION"].ToString();
                item.Images = dt.Rows[i]["IMAGES"].ToString();
                item.Audios = dt.Rows[i]["AUDIOS"].ToString();
                item.ReporterId = dt.Rows[i]["REPORTERID"].ToString();
                item.ReporterName = dt.Rows[i]["REPORTERNAME"].ToString();
                item.ReportTime = dt.Rows[i]["REPORTTIME"].ToString();

                items.Add(item);
            }
            return items;
        }
        


        /// <summary>
        /// 获取热力图的点数据
        /// </summary>
        /// <param name="reporterName">上报人</param>
        public List<HeatMapItem> GetHeatMapGeometryList(string startTime, string endTime, string reporterName, out int total)
        {
            // total is assigned 0 here and is not updated when the rows are read.
            total = 0;
            string errorMsg = "";
            // Returns every matching POSITION value without paging, one HeatMapItem per event row.
            string strSql = " select POSITION from CIV_GD_PATROLEVENT  where REPORTTIME between'" + SqlText(startTime) + "' and '" + SqlText(endTime) + "'";
            if (!string.IsNullOrEmpty(reporterName))
            {
                strSql += " and REPORTERNAME='" + SqlText(reporterName) + "'";
            }
           
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSql, out errorMsg);
            if (dt == null || errorMsg != "")
            {
                errorMsg = "EX31004:获取指定工程上报的工程状态,可能需要更新数据库,请联系DBA";
                return null;
            }
            List<HeatMapItem> items = new List<HeatMapItem>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                HeatMapItem item = new HeatMapItem();
                item.geometry = dt.Rows[i]["POSITION"].ToString();
                items.Add(item);
            }
            return items;
        
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal. For
            // example, it's becomes it''s. A null value stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断排序字段是否为以逗号分隔的列名（可带asc/desc）
        /// </summary>
        /// <param name="value">排序字段</param>
        private static bool IsSortFieldList(string value)
        {
            // Each comma-separated term must be a column name, optionally followed by one
            // direction word. For example, "PROJECTID desc, [ID0]" passes, while "PROJECTID up"
            // and "ID0;" fail.
            foreach (string term in value.Split(','))
            {
                // A null separator array splits on whitespace. An empty term, such as the one
                // after a trailing comma, leaves zero parts and fails the check.
                string[] parts = term.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts.Length > 2)
                {
                    return false;
                }
                // char.IsLetterOrDigit also accepts non-Latin letters, so column names such as
                // 承办时间 pass. Brackets and dots allow names like [t1].[ID0].
                if (!parts[0].All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '[' || c == ']'))
                {
                    return false;
                }
                if (parts.Length == 2 && !parts[1].Equals("asc", StringComparison.OrdinalIgnoreCase) && !parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

    }
}
