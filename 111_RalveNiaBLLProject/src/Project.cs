/*
 * Acts as the business layer for construction projects, sitting between callers and one shared
 * data-access object plus the workflow engine. Query methods build SQL filter text from search
 * inputs, page through project rows, and hand the final filter back so callers can count the same
 * rows afterwards. Work-box queries first ask the workflow engine for the user's cases, restrict
 * project rows to those case numbers, then copy each case's flow fields onto the matching row.
 * Stage methods (register, approve, early, technical, construction, acceptance, archive) hand the
 * case over in the workflow first and only then write project state and stage data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalveNia.DAL;
using RalveNia.DAL.DALFactory;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;
using RalveNia.BLL.CityWorkFlowDLL;

namespace RalveNia.BLL.Project
{
    public class Project
    {
        /// <summary>
        /// One data-access object, built once by the factory when the type is first used, is shared
        /// by every Project instance and every method below.
        /// </summary>
        private static readonly IProject dal = DataAccess.CreateProject();
        #region Distribution Box CaseType
        /// <summary>
        /// 工作箱类型
        /// </summary>
        private enum CaseBoxType
        {
            NewBox,
            DoingBox,
            DoneBox,
            FinishBox
        };  
        #endregion
        #region  立项 施工前
        /// <summary>
        /// 新增工程
        /// </summary>
        /// <param name="projectBaseinfo"></param>
        /// <returns></returns>
        public int InsertBaseInfo(ProjectBaseInfo projectBaseinfo)
        {
            // Returns whatever the data layer returns for the insert, with "id" passed as the key
            // column name; no checks are made here.
            int i = dal.InsertBaseInfo(projectBaseinfo, "id");	         
            return i;	       
        }
        /// <summary>
        /// 依据工程Id查询工程基本信息
        /// </summary>
        /// <param name="id">工程Id</param>
        /// <returns></returns>
        public ProjectBaseInfo getBaseInfo(string id)
        {
            // An empty or null id returns null without a database call; otherwise the value is
            // looked up through the project-number query, so it is matched as a project number.
            if (String.IsNullOrEmpty(id))
                return null;
            else
                return dal.getBaseInfoByProjectNum(id);
        }

        public List<ProjectBaseInfo> getBaseInfosWithCondition()
        {
            return null;
        }
        /// <summary>
        /// 获取工程基本信息
        /// </summary>
        /// <param name="lastwhere">最后的where 条件</param>
        /// <param name="userId"></param>
        /// <param name="projectName">工程名称</param>
        /// <param name="projectNum">工程编码</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或降序</param>
        /// <param name="filterFlag">过滤字段</param>
        /// <returns>工程基本信息列表</returns>
        public List<ProjectBaseInfo> getBaseInfos(out string lastwhere, string userId,
            string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction,string filterFlag)
                
        {
            // The filter text is built step by step below: name match, then number match or a
            // number-present condition, then an optional flag column, and the result is both
            // returned through lastwhere and sent to the paged query.
            bool filter1 = !string.IsNullOrWhiteSpace(projectName);
            bool filter2 = !string.IsNullOrWhiteSpace(projectNum);
            bool  filter3 = !string.IsNullOrWhiteSpace(filterFlag);
            string where = "";
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                where += string.Format("PROJECTNAME like '%{0}%'", projectName.Replace("'", "''"));
            }
            // With a number the rows must contain it; without one this branch still adds a
            // PROJECTNUM condition, so the filter is never empty after this step.
            if (!string.IsNullOrWhiteSpace(projectNum))
            {
                if (where != "")
                    where += " and ";
                where += string.Format("PROJECTNUM like '%{0}%'", projectNum.Replace("'", "''"));
            }
            else
            {
                if (where != "")
                    where += " and ";
                where += string.Format("(PROJECTNUM!='' or PROJECTNUM is not null)");
            }
            // The flag is used as a column name only when every character is a letter, digit or
            // underscore, so a value such as done-flag adds nothing; an accepted value is
            // upper-cased and rows must hold '否' in that column.
            if(!string.IsNullOrWhiteSpace( filterFlag) && filterFlag.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
            {
                filterFlag = filterFlag.ToUpper();
                if (!string.IsNullOrWhiteSpace(where))
                {
                    where += string.Format("and {0}='否'", filterFlag);
                }
                else{
                    where += string.Format(" {0}='否'", filterFlag);  
                }
            }
            // The caller receives the exact filter used, so it can pass it to a count query and
            // get a total that matches this page.
            lastwhere = where;
            // The page number arrives one-based and is sent zero-based, so pageIndex 1 asks the
            // data layer for page 0.
            return dal.getProjectBaseInfoForPaginator(pageSize, pageIndex - 1, sortFields, direction, where);
            

        }

        /// <summary>
        /// 获取工程基本信息
        /// </summary>
        /// <param name="lastwhere">最后的where 条件</param>
        /// <param name="userId"></param>
        /// <param name="projectName">工程名称</param>
        /// <param name="projectNum">工程编码</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序或降序</param>
        /// <param name="filterFlag">过滤字段</param>
        /// <returns>工程基本信息列表</returns>
        public List<ProjectInfo> getProjectInfos(out string lastwhere, string userId,
            string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction, string filterFlag)

        {
            // Builds the same filter as getBaseInfos step for step; only the final data call and
            // row type differ, so changes to one filter usually need the same change here.
            bool filter1 = !string.IsNullOrWhiteSpace(projectName);
            bool filter2 = !string.IsNullOrWhiteSpace(projectNum);
            bool filter3 = !string.IsNullOrWhiteSpace(filterFlag);
            string where = "";
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                where += string.Format("PROJECTNAME like '%{0}%'", projectName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(projectNum))
            {
                if (where != "")
                    where += " and ";
                where += string.Format("PROJECTNUM like '%{0}%'", projectNum.Replace("'", "''"));
            }
            else
            {
                if (where != "")
                    where += " and ";
                where += string.Format("(PROJECTNUM!='' or PROJECTNUM is not null)");
            }
            // Same column-name guard as in getBaseInfos: only letters, digits and underscores are
            // accepted before the flag is upper-cased and compared with '否'.
            if (!string.IsNullOrWhiteSpace(filterFlag) && filterFlag.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
            {
                filterFlag = filterFlag.ToUpper();
                if (!string.IsNullOrWhiteSpace(where))
                {
                    where += string.Format("and {0}='否'", filterFlag);
                }
                else
                {
                    where += string.Format(" {0}='否'", filterFlag);
                }
            }
            lastwhere = where;
            // As in getBaseInfos, the one-based page number is reduced by one before the data
            // call.
            return dal.getProjectInfoForPaginator(pageSize, pageIndex - 1, sortFields, direction, where);


        }
       //flowdone stage project with paging
        /// <summary>
        /// 获取完成阶段的工程
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="projectName">项目名称</param>
        /// <param name="projectNum">项目编码</param>
        /// <param name="totalNum">总数</param>
        /// <returns></returns>
        public List<ProjectBaseInfo> getFlowDoneProjectWithPaggingNew(string userid,int pageSize,int pageIndex,
            string sortFields,string direction,string projectName,string projectNum,out int totalNum)
        {
            // The page index is passed through unchanged here, unlike getBaseInfos, so the caller
            // must use whatever numbering this data method expects; the total row count comes back
            // through totalNum.
            return dal.getFlowDoneProjectWithPaggingNew(userid, pageSize, pageIndex, sortFields, direction,
                projectName, projectNum, out totalNum);
        }

        public List<ProjectBaseAllQuery> GetAllProjectsNew(string activeName, string projectNum, string projectName, string sponsorTime,
            string projectState, string projectType, string isinbag,
            int pageSize, int pageIndex, string sortFields, string direction, out int totalNum)
        {
            // Passes every search field and the page index straight through; the data layer builds
            // the filter and reports the total through totalNum.
            return dal.GetAllProjectsNew(activeName, projectNum, projectName, sponsorTime, projectState, projectType, isinbag,
                pageSize, pageIndex, sortFields, direction, out totalNum);
        }

        public List<ProjectBaseAllQuery> GetAllProjectInfoQuery(string activeName, string projectNum, string projectName, string projectState,
            string projectType, string fromDate, string toDate,
            int pageSize, int pageIndex, string sortFields, string direction, out int totalNum)
        {
            // Same pass-through pattern as GetAllProjectsNew, with a date range instead of a
            // sponsor time and bag flag.
            return dal.GetAllProjectInfoQuery(activeName, projectNum, projectName, projectState, projectType, fromDate, toDate,
                pageSize, pageIndex, sortFields, direction, out totalNum);
        }

        public List<ElectronicAttendance> ElectronicAttendanceQuery(string projectNum, string projectName, string userEA, string startDate, string endDate,
            int pageSize, int pageIndex, string sortFields, string direction, out int totalNum)
        {
            // Attendance records are filtered and paged entirely by the data layer; the page index
            // is not adjusted here.
            return dal.ElectronicAttendanceQuery(projectNum, projectName, userEA, startDate, endDate,
                pageSize, pageIndex, sortFields, direction, out totalNum);
        }

        public Rnt ElectronicAttendanceDelete(int id)
        {
            // The result object comes straight from the data layer, so success or failure is
            // reported however that type reports it.
            return dal.ElectronicAttendanceDelete(id);
        }

        public List<String> GetUserListEA()
        {
            return dal.GetUserListEA();
        }

        public int DeleteProjectRecords(string idArray)
        {
            // The id list is handed over as one string, so its format is whatever the data layer
            // parses.
            return dal.DeleteProjectRecords(idArray);
        }

        public int DeleteChangeInfo(string id)
        {
            return dal.DeleteChangeInfo(id);
        }

        /// <summary>
        /// 更新工程信息
        /// </summary>
        /// <returns></returns>
        public int UpdateBaseInfo(string id, ProjectBaseInfo info)
        {
            // Returns -1 without touching the database when the id is empty or the info is null,
            // so callers can tell a rejected call from a data-layer result.
            if (String.IsNullOrEmpty(id) || info == null)
            {
                return -1;
            }
            return dal.UpdateBaseInfo(id, info);
        }
        /// <summary>
        /// 删除工程信息
        /// </summary>
        /// <returns></returns>
        public int DeleteBaseInfo(string id)
        {
            // An empty or null id returns -1 and no delete is attempted.
            if (String.IsNullOrEmpty(id))
            {
                return -1;
            }
            return dal.DeleteBaseInfo(id);
        }        

        #region flow Logic operator
        /// <summary>
        /// Joins the case numbers into a quoted, comma-separated list and, as a side effect, fills
        /// caseDic so rows can later be matched back to their cases. Cases C1 and O'K give caseNum
        /// in ('C1','O''K'). A repeated case number keeps only its first case in the dictionary. An
        /// empty list returns "" and adds nothing. Without a caller dictionary a local one is
        /// filled and thrown away.
        /// </summary>
        private string createWhereSqlByCaseNums(List<FlowCase> caseList, Dictionary<string, FlowCase> caseDic = null)
        {
            string caseNums = "";
            caseDic = caseDic != null ? caseDic : new Dictionary<string, FlowCase>();//create empty dictionary
            foreach (FlowCase c in caseList)
            {
                if (caseNums != "")
                {
                    caseNums += ",";
                }
                // A null case number is written as '' in the list, and embedded quotes are
                // doubled.
                caseNums += String.Format("'{0}'", (c.caseNum ?? "").Replace("'", "''"));
                if (!caseDic.Keys.Contains(c.caseNum))
                {
                    caseDic.Add(c.caseNum, c);
                }
            }
            if (caseNums != "")
                return String.Format("caseNum in ({0})", caseNums);
            else
                return "";
        }

        /// <summary>
        /// Works like createWhereSqlByCaseNums but also requires 承办人ID to equal the undertakeMan of
        /// the first case in the list, so every case is filtered by that one value.
        /// </summary>
        private string createWhereSqlByCaseNums1(List<FlowCase> caseList, Dictionary<string, FlowCase> caseDic = null)
        {
            string caseNums = "";
            caseDic = caseDic != null ? caseDic : new Dictionary<string, FlowCase>();//create empty dictionary
            foreach (FlowCase c in caseList)
            {
                if (caseNums != "")
                {
                    caseNums += ",";
                }
                caseNums += String.Format("'{0}'", (c.caseNum ?? "").Replace("'", "''"));
                if (!caseDic.Keys.Contains(c.caseNum))
                {
                    caseDic.Add(c.caseNum, c);
                }
            }
            // caseList[0] is only read when at least one case number was written, so an empty list
            // returns "" rather than failing on the index.
            if (caseNums != "")
                return String.Format("caseNum in ({0}) and 承办人ID = {1}", caseNums, caseList[0].undertakeMan);
            else
                return "";
        }

        /// <summary>
        /// 流程工程m获取工程箱工程
        /// </summary>
        /// <param name="boxtype">new done doing</param>
        /// <param name="userid"></param>
        /// <param name="pagesize"></param>
        /// <param name="pageindex"></param>
        /// <param name="orderfields"></param>
        /// <param name="direction"></param>
        /// <param name="where"></param>
        /// <param name="lastwhere"></param>
        /// <param name="flowWhere">流程</param>
        /// <returns></returns>
        private List<ProjectBaseInfo> getFlowProjectBox(CaseBoxType boxtype, string userid, int pagesize, int pageindex, string orderfields,
            string direction, string where, out string lastwhere, string flowWhere = "")
        {
            // lastwhere is cleared first so every early return leaves it empty rather than
            // unassigned.
            lastwhere = "";
            FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
            // A blank user id returns null, so callers of the box methods must handle a null list
            // as well as an empty one.
            if (string.IsNullOrWhiteSpace(userid))
            {
                return null;
            }
            // The flow code is looked up by the flow name 工程管理 on every call; the array form is
            // needed by the list methods that accept several flow codes.
            string flowCode = WorkFlowSupport.GetFlowCodeByName("工程管理");
            string[] flowcodes = new string[] { flowCode }; //工程管理流程编码
            // caseDic is filled while the filter is built and read again after paging, to copy
            // flow fields onto each returned row.
            Dictionary<string, FlowCase> caseDic = new Dictionary<string, FlowCase>();
            List<FlowCase> flowcaseList = new List<FlowCase>();
            switch (boxtype)
            {
                case CaseBoxType.NewBox:
                    flowcaseList = opera.getNewCase(flowCode, flowWhere, 0, 0);
                    break;
                case CaseBoxType.DoingBox:
                    flowcaseList = opera.getDoingCaseList(flowcodes, flowWhere, 0, 0);
                    break;
                case CaseBoxType.DoneBox:
                    flowcaseList = opera.getDoneCaseList(flowcodes, flowWhere, 0, 0);
                    break;
                case CaseBoxType.FinishBox:
                    // The finished box is the only one that ignores flowWhere and passes 10 and 0
                    // instead of 0 and 0 to the case query.
                    flowcaseList = opera.getAllDoneCaseList(flowcodes, "", 10, 0);
                    break;
            }


            string flowwhere = "";
            // No cases for this user means no rows can match, so null is returned and no project
            // query runs.
            if (flowcaseList != null && flowcaseList.Count > 0)
            {
                // Finished cases are filtered by case number alone; the other boxes also filter on
                // the undertaker via createWhereSqlByCaseNums1.
                if (boxtype == CaseBoxType.FinishBox)
                    flowwhere = createWhereSqlByCaseNums(flowcaseList, caseDic);
                else
                    flowwhere = createWhereSqlByCaseNums1(flowcaseList, caseDic);
            }
            else
            {
                return null;
            }

            // The caller's extra filter is joined in front of the case filter with "and"; an empty
            // caller filter uses the case filter alone.
            if (where != "")
            {
                where += " and " + flowwhere;
            }
            else
            {
                where = flowwhere;
            }

            // The combined filter goes back to the caller so getFlowProjectBoxNum can count the
            // same set of rows.
            lastwhere = where;


            List<ProjectBaseInfo> pbilist = new List<ProjectBaseInfo>();
            // New, doing and done boxes page with flag 1 and the finished box with flag 2; all of
            // them convert the one-based page number to zero-based.
            switch (boxtype)
            {
                case CaseBoxType.NewBox:
                case CaseBoxType.DoingBox:
                    pbilist = dal.getBaseInfosWithPagging(pagesize, pageindex - 1, orderfields, direction, where, flag: 1);
                    break;
                case CaseBoxType.DoneBox:
                    pbilist = dal.getBaseInfosWithPagging(pagesize, pageindex - 1, orderfields, direction, where, flag: 1);
                    break;
                case CaseBoxType.FinishBox:
                    pbilist = dal.getBaseInfosWithPagging(pagesize, pageindex - 1, orderfields, direction, where, flag: 2);
                    break;
            }

            // Rows come from the project table and lack flow details, so each row whose caseNum is
            // in caseDic gets the current activity, previous and next handlers and activities, and
            // the done node from its case.
            foreach (ProjectBaseInfo pbi in pbilist)
            {
                string caseNum = pbi.caseNum;
                if (caseDic.Keys.Contains(caseNum))
                {
                    FlowCase flowcase = caseDic[caseNum];
                    pbi.activeName = flowcase.activeName;
                    pbi.preTakeMan = flowcase.preTakeMan;
                    pbi.undertakeTime = flowcase.undertakeTime;
                    pbi.nextTakeMan = flowcase.nextTakeMan;
                    pbi.preActiveName = flowcase.preActiveName;
                    pbi.nextActiveName = flowcase.nextActiveName;
                    pbi.doneNode = flowcase.doneNode;
                    // Only the done box looks up the user's undertaken nodes, one data-layer call
                    // per row on the page.
                    if (boxtype == CaseBoxType.DoneBox)
                    {
                        pbi.underTakeNodes = dal.GetUnderTakeNodesByUserID(flowcase.caseNum, userid);
                    }
                }
            }
            return pbilist;
        }




        /// <summary>
        /// 获取新工程箱工程
        /// </summary>
        /// <param name="userid">用户Id</param>
        /// <param name="pagesize">每页大小</param>
        /// <param name="pageindex">页码</param>
        /// <param name="orderfields">排序字段  filed1,filed2</param>
        /// <param name="direction">排序方向 ASC:升序 DESC:降序</param>
        /// <param name="where">附加查询条件</param>
        /// <param name="lastwhere">最后的总查询条件</param>
        /// <returns></returns>
        public List<ProjectBaseInfo> getFlowProjectNewBoxWithPagging(string userid, int pagesize, int pageindex, string orderfields,
            string direction, string where, out string lastwhere)
        {
            // The new box always uses an empty flowWhere; only the doing box lets the caller pass
            // one.
            lastwhere = "";
            return getFlowProjectBox(CaseBoxType.NewBox, userid, pagesize, pageindex, orderfields,
            direction, where, out lastwhere);
        }
        /// <summary>
        /// 获取办理中工程箱工程
        /// </summary>
        /// <param name="userid">用户Id</param>
        /// <param name="pagesize">每页大小</param>
        /// <param name="pageindex">页码</param>
        /// <param name="orderfields">排序字段  filed1,filed2</param>
        /// <param name="direction">排序方向 ASC:升序 DESC:降序</param>
        /// <param name="where">附加查询条件</param>
        /// <param name="lastwhere">最后的总查询条件</param>
        /// <returns></returns>
        public List<ProjectBaseInfo> getFlowProjectDoingBoxWithPagging(string userid, int pagesize, int pageindex, string orderfields,
            string direction, string where, out string lastwhere, string flowWhere = "")
        {
            // Forwards flowWhere to the workflow case query so the caller can narrow the doing
            // cases before they become a project filter.
            return getFlowProjectBox(CaseBoxType.DoingBox, userid, pagesize, pageindex, orderfields,
            direction, where, out lastwhere, flowWhere);
        }
        /// <summary>
        /// 获取已办工程箱工程
        /// </summary>
        /// <param name="userid">用户Id</param>
        /// <param name="pagesize">每页大小</param>
        /// <param name="pageindex">页码</param>
        /// <param name="orderfields">排序字段  filed1,filed2</param>
        /// <param name="direction">排序方向 ASC:升序 DESC:降序</param>
        /// <param name="where">附加查询条件</param>
        /// <param name="lastwhere">最后的总查询条件</param>
        /// <returns></returns>
        public List<ProjectBaseInfo> getFlowProjectDoneBoxWithPagging(string userid, int pagesize, int pageindex, string orderfields,
            string direction, string where, out string lastwhere)
        {
            // lastwhere is assigned here and then overwritten by getFlowProjectBox, which always
            // sets it.
            lastwhere = "";
            return getFlowProjectBox(CaseBoxType.DoneBox, userid, pagesize, pageindex, orderfields,
            direction, where, out lastwhere);
        }

        /// <summary>
        /// 获取已完成工程箱工程
        /// </summary>
        /// <param name="userid">用户Id</param>
        /// <param name="pagesize">每页大小</param>
        /// <param name="pageindex">页码</param>
        /// <param name="orderfields">排序字段  filed1,filed2</param>
        /// <param name="direction">排序方向 ASC:升序 DESC:降序</param>
        /// <param name="where">附加查询条件</param>
        /// <param name="lastwhere">最后的总查询条件</param>
        /// <returns></returns>
        public List<ProjectBaseInfo> getFlowProjectFinishBoxWithPagging(string userid, int pagesize, int pageindex, string orderfields,
                                                                        string direction, string where, out string lastwhere)
        {
            lastwhere = "";
            // The finished box ignores flowWhere and matches rows by case number only, without the
            // undertaker condition.
            return getFlowProjectBox(CaseBoxType.FinishBox, userid, pagesize, pageindex, orderfields,
            direction, where, out lastwhere);
        }
        /// <summary>
        /// 获取工作箱中工程
        /// </summary>
        /// <param name="lastWhere">初始的where条件</param>
        /// <returns>工作箱中工程的数量</returns>
        public int getFlowProjectBoxNum(string lastWhere)
        {
            // Meant to take the lastwhere returned by one of the box methods, so the count matches
            // the filter used for the page.
            return dal.getBaseInfosNum(lastWhere);
        }
        /// <summary>
        /// 依据工程名称创建case
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="caseName">工程名称</param>
        /// <returns></returns>
        public string createProjectCase(string flowCode, string userid, string caseName)
        {
            // Any exception from creating the workflow case is caught and turned into "", which is
            // the only failure signal callers receive.
            string caseNum = "";
            try
            {
                FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
                caseNum = opera.createCase(caseName, flowCode);
            }
            catch
            {
                return "";
            }
            return caseNum;
        }


        /// <summary>
        /// 创建工程case并插入到数据库工程表中
        /// </summary>
        /// <param name="info">工程基本信息</param>
        /// <returns></returns>
        public int createProjectCaseAndInsertPrjBaseInfo(string userid, ProjectBaseInfo info)
        {
            // A non-blank project number already present returns -2 before any workflow case is
            // made; a blank number skips this check.
            if (!String.IsNullOrWhiteSpace(info.projectNum)) //validation only with projectNum
            {
                int i = dal.BaseInfoCount(info, "projectNum", info.projectNum);
                if (i > 0)
                    return -2;
            }
            // The case is created before the insert so the new row carries its caseNum; a failed
            // case creation returns -1 and nothing is inserted.
            string flowCode = WorkFlowSupport.GetFlowCodeByName("工程管理");
            string caseNum = createProjectCase(flowCode, userid, info.projectName);
            if (caseNum != "")
            {
                info.caseNum = caseNum;                
                return dal.InsertBaseInfo(info, "id");
            }
            else
            {
                return -1;
            }

        }

        /// <summary>
        /// 获取设计方列表 从区县管理处获取
        /// </summary>
        /// <returns></returns>
        public List<ConstructionUser> getDesignChartOwners()
        {
            return dal.getDesignChartOwners();
        }


        /// <summary>
        /// 登记工程 阶段
        /// </summary>
        /// <param name="userid">用户Id</param>
        /// <param name="info">登记所需的信息</param>
        /// <returns>1-> success,-1 not success, -2 projectNum has in use</returns>
        public int registerProject(string userid, ProjectBaseInfo info)
        {
            // Registration rejects a project number that the data layer finds in use, checked with
            // both the new and the old number, returning -2 before any flow step.
            FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
            ProjectBaseInfo pbi = dal.getBaseInfoByProjectNum(info.projectNum, info.oldProjectNum);
            if (pbi != null)
            {
                return -2;
            }
            // With no undertakers given, the case is handed to the registering user.
            if (String.IsNullOrEmpty(info.underTakeMans))
            {
                info.underTakeMans = userid;
            }
            
            // The case must move on in the workflow first; an empty result string means success,
            // and only then is the project row updated. Any other result returns -1 and the row is
            // left unchanged.
            string flag = opera.caseHandOverWithCaseNum(info.caseNum, info.operaMsg, info.underTakeMans);
            if (flag == "")
            {
                return dal.UpdateBaseInfo(info.id.ToString(), info);
            }
            else
                return -1;
        }

        /// <summary>
        /// 编辑工程登记基本信息
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns>1-> success,-1 not success, -2 projectNum has in use</returns>
        public int editProjectBaseInfo(string userid, ProjectBaseInfo info)
        {
            // Same duplicate-number check as registerProject, returning -2, but the row is updated
            // without any workflow step.
            ProjectBaseInfo pbi = dal.getBaseInfoByProjectNum(info.projectNum, info.oldProjectNum);
            if (pbi != null)
            {
                return -2;
            }
            return dal.UpdateBaseInfo(info.id.ToString(), info);
        }

        /// <summary>
        /// 获取工程登记信息
        /// </summary>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public ProjectBaseInfo getProjectRegisterInfo(string projectNum)
        {
            // Looks up by project number with the one-argument query, the same one getBaseInfo
            // uses.
            return dal.getBaseInfoByProjectNum(projectNum);
        }

        /// <summary>
        /// 删除工程
        /// </summary>
        /// <param name="caseNum"></param>
        /// <returns></returns>
        public int DeleteOneProject(string caseNum)
        {
            // Deletion is keyed by case number, not by row id or project number.
            return dal.DeleteOneProject(caseNum);
        }

        /// <summary>
        /// 工程立项
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info">登记信息</param>
        /// <returns>1-> success,-1 not success</returns>
        public int approvalProject(string userid, ProjectEarlyInfo info)
        {
            // Hands the case over first; on success the project state becomes 立项 and the early
            // info row is inserted, otherwise -1 is returned and nothing is written.
            FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
            string flag = opera.caseHandOverWithCaseNum(info.caseNum, info.operaMsg, info.underTakeMans);
            if (flag == "")
            {
                dal.SetProjectState("立项",info.caseNum);
                return dal.InsertProjectEarlyInfo(info);
            }
            else
                return -1;
        }

        public ProjectEarlyInfo getProjectApprovalInfo(string projectNum)
        {
            // Reads the same early-info record as getProjectEarlyInfo.
            return dal.getProjectEarlyInfo(projectNum);
        }

        public ProjectEarlyInfo getProjectEarlyInfo(string projectNum)
        {
            return dal.getProjectEarlyInfo(projectNum);
        }
        /// <summary>
        /// 工程前期阶段Analysis
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns>1-> success,-1 not success</returns>
        public int earlyProject(string userid, ProjectEarlyInfo info)
        {
            // With noHandover set, the early info is only updated: the case stays where it is and
            // the project state is not changed.
            if (info.noHandover)
            {
                return dal.UpdateProjectEarlyInfo(info);
            }
            else
            {
                // Otherwise the handover must succeed before the state is set to 前期 and the early
                // info is updated; a failed handover returns -1.
                FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
                string flag = opera.caseHandOverWithCaseNum(info.caseNum, info.operaMsg, info.underTakeMans);
                if (flag == "")
                {
                    dal.SetProjectState("前期",info.caseNum);
                    return dal.UpdateProjectEarlyInfo(info);
                }
                else
                {
                    return -1;
                }
            }

        }

        /// <summary>
        /// 技术阶段
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public int techProject(string userid, ProjectStartInfo info)
        {
            // With noHandover set, the start info is only updated; without it, a successful
            // handover sets the state to 技术交底 and inserts a new start info row instead.
            if (info.noHandover)
            {
                return dal.UpdateProjectStartInfo(info);
            }
            else
            {
                FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
                string flag = opera.caseHandOverWithCaseNum(info.caseNum, info.operaMsg, info.underTakeMans);
                if (flag == "")
                {
                    dal.SetProjectState("技术交底",info.caseNum);
                    return dal.insertProjectStartInfo(info);
                }
                else
                {
                    return -1;
                }
            }
        }

        public ProjectStartInfo getProjectTeachInfo(string projectNum)
        {
            // Reads the start info record written by techProject.
            return dal.getProjectStartInfo(projectNum);
        }

        /// <summary>
        /// 施工阶段
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public int projectConstract(string userid, ProjectConsInfo info)
        {
            // A successful handover sets the state to 施工中 and inserts the construction info; a
            // failed one returns -1 with no writes.
            FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
            string flag = opera.caseHandOverWithCaseNum(info.caseNum, info.operaMsg, info.underTakeMans);
            if (flag == "")
            {
                dal.SetProjectState("施工中",info.caseNum);
                return dal.insertProjectConsInfo(info);
            }
            else
                return -1;
        }
        /// <summary>
        /// 工程初验阶段
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns>1-> success,-1 not success</returns>
        public int projectFirstAccept(string userid, ProjectFirstAcceptanceInfo info)
        {
            // A successful handover sets the state to 初验 and inserts the first-acceptance info;
            // otherwise -1.
            FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
            string flag = opera.caseHandOverWithCaseNum(info.caseNum, info.operaMsg, info.underTakeMans);
            if (flag == "")
            {
                dal.SetProjectState("初验",info.caseNum);
                return dal.insertProjectFirstAcceptanceInfo(info);
            }
            else
                return -1;
        }

        public ProjectFirstAcceptanceInfo getProjectFirstAcceptInfo(string projectNum)
        {
            return dal.getProjectFirstAcceptanceInfo(projectNum);
        }

        public ProjectFirstAcceptanceReportInfo getProjectFirstAcceptReportInfo(string projectNum)
        {
            return dal.getProjectFirstAcceptanceReportInfo(projectNum);
        }


        /// <summary>
        /// 工程初验报告
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns>1-> success,-1 not success</returns>
        public int projectFirstAcceptReport(string userid, ProjectFirstAcceptanceReportInfo info)
        {
            // Also sets the state to 初验, the same value as projectFirstAccept, before inserting
            // the report; a failed handover returns -1.
            FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
            string flag = opera.caseHandOverWithCaseNum(info.caseNum, info.operaMsg, info.underTakeMans);
            if (flag == "")
            {
                dal.SetProjectState("初验",info.caseNum);
                int i=dal.insertProjectFirstAcceptanceReportInfo(info);
                return i;
            }
            else
                return -1;
        }

        /// <summary>
        /// 工程终验阶段
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns>1-> success,-1 not success</returns>
        public int projectLastAccept(string userid, ProjectLastAcceptanceInfo info)
        {
            // Unlike the other stage methods, a successful handover here inserts the
            // last-acceptance info without setting a project state.
            FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
            string flag = opera.caseHandOverWithCaseNum(info.caseNum, info.operaMsg, info.underTakeMans);
            if (flag == "")
            {
                return dal.insertProjectLastAcceptanceInfo(info);
            }
            else
                return -1;
        }

        public ProjectLastAcceptanceInfo getProjectLastAcceptInfo(string projectNum)
        {
            return dal.getProjectLastAcceptanceInfo(projectNum);
        }

        /// <summary>
        /// 工程归档阶段
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns>空字符串表示成功，否则为错误信息</returns>
        public string projectPlaceToFinish(string userid, ProjectBaseInfo info)
        {
            // Returns the handover result string itself: empty means the case moved on and the
            // state was set to 归档, anything else is the error text and no state is written.
            FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
            string flag = "";
            flag = opera.caseHandOverWithCaseNum(info.caseNum, info.operaMsg, info.underTakeMans);
            if (flag == "")
            {
                dal.SetProjectState("归档",info.caseNum);
            }
            return flag;
        }
        /// <summary>
        /// 新增工程附件记录
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns>1-> success,-1 not success</returns>
        public int addAttachment(string userid, ProjectAttachment info)
        {
            // The attachment record goes straight to the data layer; no workflow step runs.
            return dal.addProjectAttachment(info);
        }                
        #endregion

        #endregion

        #region Change
        public List<ProjectBaseWithChangeInfo> GetProjectBaseWithChangeInfoList(out string lastwhere, string userId,
            string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction, string filterFlag)
        {
            // Reuses getBaseInfos, so the filter, paging and lastwhere are the same as there, then
            // builds one change summary per row.
            List<ProjectBaseInfo> pbi = getBaseInfos(out lastwhere, userId, projectName, projectNum, pageSize, pageIndex, sortFields, direction,filterFlag);
            List<ProjectBaseWithChangeInfo> rt = new List<ProjectBaseWithChangeInfo>();
            foreach (ProjectBaseInfo p in pbi)
            {
                ProjectBaseWithChangeInfo pc=new ProjectBaseWithChangeInfo();
                pc.caseNum = p.caseNum;
                pc.employer = p.employer;
                pc.id = p.id;
                pc.projectAddress = p.projectAddress;
                pc.projectName = p.projectName;
                pc.projectNum = p.projectNum;
                // One data-layer call per row returns three numbers: total change amount, change
                // rate, and the largest change id.
                float[] tct = dal.getTotalChange(p.projectNum);
                pc.totalChangeAmount = tct[0];
                pc.totalChangeRate = tct[1];
                // The id is parsed from the float's text form, so a whole value such as 5f becomes
                // 5.
                pc.maxChangeId = int.Parse(tct[2].ToString()); 
                rt.Add(pc);                
            }
            return rt;
        }

        public int InsertProjectChangeInfo(ProjectChangeInfo info)
        {
            return dal.InsertProjectChangeInfo(info);
        }

        public List<ProjectChangeInfo> GetProjectChangeInfo(string userId, string projectNum, string pageSize, string pageIndex, string sortFields, string direction)
        {
            FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userId);
            // Page size and index arrive as strings and are converted here; the index is then made
            // zero-based, so "1" asks for page 0, and no extra filter is passed.
            int size = Convert.ToInt32(pageSize);
            int index = Convert.ToInt32(pageIndex);
            return dal.GetProjectChangeInfo(projectNum, size, index - 1, sortFields, direction, "");
        }
        public int GetProjectChangeCount(string projectNum)
        {
            return dal.GetProjectChangeCount(projectNum);
        }
        #endregion
        #region Project Flow
        public List<CaseHistoryInfo> getProjectFlowHistory(string userid, string caseNum)
        {
            FlowCaseBaseOpera opera = new FlowCaseBaseOpera(userid);
            // History comes from the workflow engine for the given case number, not from the
            // project tables.
            List<CaseHistoryInfo> chi = opera.GetCaseHistory(caseNum);
            return chi;
        }

        public List<CaseFlowInfo> getProjectFlowInfo(string userid, string caseNum)
        {
            // Flow info is read from the data layer by case number, unlike getProjectFlowHistory,
            // which asks the workflow engine.
            return dal.getProjectFlowInfo(caseNum);
        }
        #endregion
        #region Geometry
        public int insertProjectGeometry(ProjectGeometry info)
        {
            // Geometry records are written and read straight through the data layer with no checks
            // here.
            return dal.insertProjectGeometry(info);
        }
        public int updatetProjectGeometry(ProjectGeometry info)
        {
            return dal.updatetProjectGeometry(info);
        }
        public List<ProjectGeometry> getProjectGeometry(string ids)
        {
            // The ids are passed as one string, so their format is whatever the data layer parses.
            return dal.getProjectGeometry(ids);
        }
        public List<ProjectGeometryEx> getProjectGeometryEx(string ids)
        {
            return dal.getProjectGeometryEx(ids);
        }
        #endregion

        #region Query 进度查询与统计
        public List<ProjectBaseAllQuery> GetAllProjects(string activename, string projectnum, string projectname,
            string year, string month, string date,
            int pageSize, int pageIndex, string sortFields, string direction)
        {
            // Filters by activity, number, name and year, month or date; the page index is passed
            // through unchanged.
            return dal.GetAllProjects(activename, projectnum, projectname, year, month, date,
                                      pageSize, pageIndex, sortFields, direction);
        }
        public int GetQueryProjectsCount(string activename, string projectnum, string projectname,
            string year, string month, string date)
        {
            // Takes the same filter fields as GetAllProjects, so both can be called with the same
            // values to page and count consistently.
            return dal.GetQueryProjectsCount(activename, projectnum, projectname, year, month, date);
        }
        #endregion

        #region 监理月报
        public int InsertSupervisorMonthReportInfo(SupervisorMonthReportInfo info)
        {
            // Monthly supervisor reports are inserted, updated, deleted and queried by direct
            // pass-through to the data layer.
            return dal.InsertSupervisorMonthReportInfo(info);
        }
        public int UpdateSupervisorMonthReportInfo(SupervisorMonthReportInfo info)
        {
            return dal.UpdateSupervisorMonthReportInfo(info);
        }
        public int DeleteSupervisorMonthReportInfo(int id)
        {
            return dal.DeleteSupervisorMonthReportInfo(id);
        }
        public List<SupervisorMonthReportInfo> GetSupervisorMonthReportInfos(int pageSize, int pageIndex, string sortFields, string direction, string where)
        {
            // The caller's filter text is handed to the data layer as is, and the page index is
            // not adjusted here.
            return dal.GetSupervisorMonthReportInfos(pageSize, pageIndex, sortFields, direction, where);
        }
        public int GetSupervisorMonthReportInfoNum(string where)
        {
            // Pass the same filter as GetSupervisorMonthReportInfos to get a total that matches
            // its pages.
            return dal.GetSupervisorMonthReportInfoNum(where);
        }
        #endregion
        #region 巡查管理

        public List<ProjectConstructInfo> GetPatrolProjectDoingBox(string type, string userid, string projectName, string projectNum)
        {
            // The patrol doing box is built entirely by the data layer from the type, user and
            // optional name and number.
            return dal.GetPatrolProjectDoingBox(type, userid, projectName, projectNum);
        }

        #endregion

        #region EA_New 移动项目工作箱
        public List<ProjectAndEAInfo> GetEAProjectDoingBox(string type, string userid)
        {
            // Projects in the user's box of the given type are returned together with their
            // attendance details by the data layer.
            return dal.GetEAProjectDoingBox(type, userid);
        }
        #endregion

        #region 获取坐标信息
        public List<MobileProjectGeometry> GetMobileProjectGeometry(string userid, string type)
        {
            // Coordinates are selected by user and type in the data layer.
            return dal.GetMobileProjectGeometry(userid, type);
        }
        #endregion
        #region EA_New 电子考勤记录
        public Rnt InsertElectronicAttendance(ElectronicAttendance info)
        {
            // Inserts one attendance record and returns the data layer's result object unchanged.
            return dal.InsertElectronicAttendance(info);
        }
        #endregion
    }
    class ProjectPlan
    {
        /// <summary>
        /// The constructor takes no arguments and sets no state.
        /// </summary>
        public ProjectPlan()
        {
        }
    }
}
