/*
 * Business logic for design-drawing records. The create, read, update and delete methods pass
 * straight through to one shared data-access object. The workflow methods create, hand over and
 * reassign cases in the "设计图审核" flow, using a FlowCaseBaseOpera built on each call for the given
 * user id. The four paged list methods share one pattern: fetch the user's flow cases, index them
 * by case number, build a "caseNum in (...)" filter, add any project name or number conditions
 * from BuildQueryConditionString, and page through the data layer. They then copy workflow fields
 * from each matching case onto the returned rows and give the final filter back through an out
 * parameter.
 */
using RalveNia.BLL.CityWorkFlowDLL;
using RalveNia.DAL.DALFactory;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;
using Robot;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveNia.BLL.Project
{
    public class DesignChart
    {
        /// <summary>
        /// Static and readonly, so every DesignChart instance shares this one data-access object,
        /// created once when the class is first used.
        /// </summary>
        private static readonly IDesignChart dal = DataAccess.CreateDesignChart();
        /// <summary>
        /// 创建添加设计图的的记录信息
        /// </summary>
        /// <param name="designchartinfo"></param>
        /// <returns></returns>
        public int AddProjectDesignChart(DesignChartInfo designchartinfo)
        {
            // Returns whatever count or key the data layer's insert yields, unchanged.
            int result = dal.InsertChartInfo(designchartinfo);
            return result;
        }

        /// <summary>
        /// 获取设计图信息
        /// </summary>
        /// <param name="infoNum"></param>
        /// <returns></returns>
        public DesignChartInfo GetProjectDesignChart(int infoNum)
        {
            return dal.GetChartInfo(infoNum);
        }

        /// <summary>
        /// 修改设计图信息
        /// </summary>
        /// <param name="infoNum"></param>
        /// <param name="designchartinfo"></param>
        /// <returns></returns>
        public int ModifyProjectDesignChart(int infoNum,DesignChartInfo designchartinfo)
        {
            int result = dal.UpdateChartInfo(infoNum,designchartinfo);
            return result;
        }

        /// <summary>
        /// 删除设计图记录
        /// </summary>
        /// <param name="infoNum"></param>
        /// <returns></returns>
        public int DeleteProjectDesignChart(int infoNum)
        {
            int result = dal.DeleteChartInfo(infoNum);
            return result;
        }

        /// <summary>
        /// 创建设计图案件
        /// </summary>
        /// <returns></returns>
        public string CreateDesignChartCase(string userId, string caseName, string undertakeMan)
        {
            FlowCaseBaseOpera oflowbaseopera = new FlowCaseBaseOpera(userId);
            string flowCode = WorkFlowSupport.GetFlowCodeByName("设计图审核");
            // The flow name is passed both as the flow and as the step text. The user id goes
            // through Convert.ToInt32, so a non-numeric id throws FormatException here. The
            // returned value is the new case number from the workflow layer.
            string caseno = oflowbaseopera.WFCreateNewCase("设计图审核", Convert.ToInt32(userId), undertakeMan, "设计图审核", "创建设计图审核流程");
            return caseno;
        }

        /// <summary>
        /// 获取设计图项目责任人
        /// </summary>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        /// 
        public string GetDesignChartOwner(string projectNum)
        {
            // Single quotes in projectNum are doubled before it is put into the literal, and null
            // becomes an empty string. For example, A'1 becomes PROJECTNUM = 'A''1'.
            string sql=string .Format("select OWNER from DESIGNDCHARTINFO where PROJECTNUM = '{0}'",(projectNum ?? "").Replace("'", "''"));
            string errMsg = "";
            // A failing query throws with the helper's message; no matching row gives an empty owner.
            string owner = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
            if (!string.IsNullOrEmpty(errMsg))
                throw new Exception(errMsg);
            return owner;
        }

        /// <summary>
        /// 设计图发包变更设计图项目负责人
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectNum"></param>
        /// <param name="ownerId"></param>
        /// <returns></returns>
        public string ChangeDesignChartOwner(string userId,string projectNum, string ownerId) {
            // All the work, including how the owner is changed, is done by the workflow helper;
            // its string result is returned unchanged.
            FlowCaseBaseOpera oflowbaseopera = new FlowCaseBaseOpera(userId);
            return oflowbaseopera.ChangeDesignChartOwner(userId, projectNum, ownerId);
        }

        //设计图审核
        public string designChartDetailVerify(string userId, DesignChartInfo designChartInfo) {
            FlowCaseBaseOpera oflowbaseopera = new FlowCaseBaseOpera(userId);
            // The review record is written before the case is handed over. Nothing here removes
            // the inserted row if the hand-over call fails.
            dal.InsertVerifyInfo(designChartInfo);
            return oflowbaseopera.caseHandOverWithCaseNum(designChartInfo.CaseNum, designChartInfo.operaMsg, designChartInfo.underTakeMans);
        }       

        public string designChartOutPut(string userId, DesignChartInfo designChartInfo)
        {
            FlowCaseBaseOpera oflowbaseopera = new FlowCaseBaseOpera(userId);
            dal.InsertOutPutInfo(designChartInfo);
            // Same order as the review step, but the case is handed over with an empty message and
            // an empty undertaker list.
            return oflowbaseopera.caseHandOverWithCaseNum(designChartInfo.CaseNum,"","");
        }

        /// <summary>
        /// 查询流程数据并根据情况查询
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public List<DesignChartInfo> getFlowProjectDoingCaseList(out string lastWhere, string userid, string projectName, string projectNum, int pagesize, int pageindex, string sortFields, string direction , string where="")
        {
            //进行中流程实例
            FlowCaseBaseOpera ofcbo = new FlowCaseBaseOpera(userid);
            // The workflow list calls take an array of flow codes; only the design-drawing review
            // flow is queried here.
            string[] flowCodes = new string[1];
            string flowCode = WorkFlowSupport.GetFlowCodeByName("设计图审核");
            flowCodes[0] = flowCode;
            //进行中流程列表
            List<FlowCase> caseLists = ofcbo.getDoingCaseList(flowCodes, where, 0, 0);
            Dictionary<string, FlowCase> casedbs = new Dictionary<string, FlowCase>();
            string caseNums = "";
            foreach (FlowCase caseitem in caseLists)
            {
                // Dictionary.Add throws ArgumentException if the workflow list ever returns the
                // same caseNum twice, so the method relies on case numbers being unique.
                casedbs.Add(caseitem.caseNum, caseitem);
                if (caseNums != "")
                {
                    caseNums += ",";
                }
                // Case numbers are quoted but their quotes are not doubled. For example, cases C1
                // and C2 give 'C1','C2', which becomes caseNum in ('C1','C2') on the next line.
                caseNums += string.Format("'{0}'", caseitem.caseNum);
            }
            // With no cases the filter stays empty, so the data layer is never queried, the result
            // list is empty and lastWhere is "".
            caseNums = caseLists.Count <= 0 ? "" : string.Format("caseNum in ({0})", caseNums);
            //查询条件封装
            string tmpsql = BuildQueryConditionString(projectName, projectNum);
            //查询数据库并分页
            List<DesignChartInfo> ProjectsPageList = new List<DesignChartInfo>();
            if (!string.IsNullOrWhiteSpace(caseNums)){
                if (!string.IsNullOrWhiteSpace(tmpsql))
                {
                    // The closing parenthesis separates the two parts, giving text like caseNum in
                    // ('C1')and PROJECTNAME like '%x%'.
                    caseNums = caseNums +"and "+ tmpsql;
                    // pageindex is 1-based for callers and is converted to the data layer's
                    // 0-based index. The final 1 selects the query variant used by the doing and
                    // done lists.
                    ProjectsPageList = dal.getDesignCharts(pagesize, pageindex-1, sortFields, direction, caseNums, 1);
                }
                // This runs whether or not project conditions were added. By this point caseNums
                // already holds the combined filter, so the list reflects it.
                ProjectsPageList = dal.getDesignCharts(pagesize, pageindex - 1, sortFields, direction, caseNums, 1);
            }
            //返回最后的where语句，供搜索使用
            lastWhere = caseNums;

            // Only rows whose CaseNum is in the workflow list get the current step, undertake time
            // and previous handler copied in; other rows keep their stored values.
            foreach (DesignChartInfo item in ProjectsPageList)
            {
                if (casedbs.Keys.Contains(item.CaseNum))
                {
                    FlowCase casenow = casedbs[item.CaseNum];
                    item.undertakeTime = casenow.undertakeTime;
                    item.activeName = casenow.activeName;
                    item.preTakeMan = casenow.preTakeMan;
                }
            }
            return ProjectsPageList;
        }

        /// <summary>
        /// 二次开发接口返回项目记录条数
        /// </summary>
        /// <param name="where"> 查询流程实例列表条件语句</param>
        /// <returns></returns>
        public int GetPagingCount(string where = "")
        {
            // The where text, default empty, goes to the data layer as given and is not escaped
            // here.
            return dal.GetRecordCount(where);
        }
        /// <summary>
        /// 设计工区查询
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public int GetDesignPrjPagingCount(string sql = "")
        {
            return dal.GetDesignPrjWorkRecordCount(sql);
        }

        /// <summary>
        /// Same flow as getFlowProjectDoingCaseList, but it uses the user's finished cases and
        /// copies only undertakeTime onto each row.
        /// </summary>
        public List<DesignChartInfo> getCurrentUserDoneBoxList(out string lastwhere, string userId, string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            //已办流程实例
            FlowCaseBaseOpera ofcbo = new FlowCaseBaseOpera(userId);
            string[] flowCodes = new string[1];
            string flowCode = WorkFlowSupport.GetFlowCodeByName("设计图审核");
            flowCodes[0] = flowCode;
            //已办流程列表
            List<FlowCase> caseLists = ofcbo.getDoneCaseList(flowCodes, "", 0, 0, "", true, true, true);
            Dictionary<string, FlowCase> casedbs = new Dictionary<string, FlowCase>();
            string caseNums = "";
            foreach (FlowCase caseitem in caseLists)
            {
                casedbs.Add(caseitem.caseNum, caseitem);
                if (caseNums != "")
                {
                    caseNums += ",";
                }
                caseNums += string.Format("'{0}'", caseitem.caseNum);
            }
            caseNums = caseLists.Count <= 0 ? "" : string.Format("caseNum in ({0})", caseNums);
            //查询条件封装
            string tmpsql = BuildQueryConditionString(projectName, projectNum);
            //查询数据库并分页
            List<DesignChartInfo> ProjectsPageList = new List<DesignChartInfo>();
            if (!string.IsNullOrWhiteSpace(caseNums))
            {
                if (!string.IsNullOrWhiteSpace(tmpsql))
                {
                    caseNums = caseNums + "and " + tmpsql;
                    ProjectsPageList = dal.getDesignCharts(pageSize, pageIndex - 1, sortFields, direction, caseNums, 1);
                }
                ProjectsPageList = dal.getDesignCharts(pageSize, pageIndex - 1, sortFields, direction, caseNums, 1);
            }
            //返回最后的where语句，供搜索使用
            lastwhere = caseNums;

            foreach (DesignChartInfo item in ProjectsPageList)
            {
                if (casedbs.Keys.Contains(item.CaseNum))
                {
                    FlowCase casenow = casedbs[item.CaseNum];
                    item.undertakeTime = casenow.undertakeTime;
                }
            }
            return ProjectsPageList;
        }
        /// <summary>
        /// 成果归档状态列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public List<DesignChartInfo> GetGatheringFileList(out string lastwhere, string userId, string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            //流程实例
            FlowCaseBaseOpera ofcbo = new FlowCaseBaseOpera(userId);
            string[] flowCodes = new string[1];
            string flowCode = WorkFlowSupport.GetFlowCodeByName("设计图审核");
            flowCodes[0] = flowCode;
            //流程列表
            List<FlowCase> caseLists = ofcbo.getAllDoneCaseList(flowCodes, "", 10, 0, "", true);
            Dictionary<string, FlowCase> casedbs = new Dictionary<string, FlowCase>();
            string caseNums = "";
            foreach (FlowCase caseitem in caseLists)
            {
                casedbs.Add(caseitem.caseNum, caseitem);
                if (caseNums != "")
                {
                    caseNums += ",";
                }
                caseNums += string.Format("'{0}'", caseitem.caseNum);
            }
            caseNums = caseLists.Count <= 0 ? "" : string.Format("caseNum in ({0})", caseNums);
            //查询条件封装
            string tmpsql = BuildQueryConditionString(projectName, projectNum);
            //查询数据库并分页
            List<DesignChartInfo> ProjectsPageList = new List<DesignChartInfo>();
            if (!string.IsNullOrWhiteSpace(caseNums))
            {
                if (!string.IsNullOrWhiteSpace(tmpsql))
                {
                    caseNums = caseNums + "and " + tmpsql;
                    ProjectsPageList = dal.getDesignCharts(pageSize, pageIndex - 1, sortFields, direction, caseNums, 2);
                }
                // The final argument 2 selects the data layer's query variant for this list.
                // Whether or not project conditions were added, this call uses the final filter.
                ProjectsPageList = dal.getDesignCharts(pageSize, pageIndex - 1, sortFields, direction, caseNums, 2);
            }
            //返回最后的where语句，供搜索使用
            lastwhere = caseNums;

            foreach (DesignChartInfo item in ProjectsPageList)
            {
                if (casedbs.Keys.Contains(item.CaseNum))
                {
                    FlowCase casenow = casedbs[item.CaseNum];
                    item.undertakeTime = casenow.undertakeTime;
                    item.activeName = casenow.activeName;
                    item.preTakeMan = casenow.preTakeMan;
                }
            }
            return ProjectsPageList;
        }

        /// <summary>
        /// 获取设计工区
        /// </summary>
        public List<DesignChartInfo> GetDesignPrjList(out string lastwhere, string userId, string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            FlowCaseBaseOpera ofcbo = new FlowCaseBaseOpera(userId);
            string[] flowCodes = new string[1];
            string flowCode = WorkFlowSupport.GetFlowCodeByName("设计图审核");
            flowCodes[0] = flowCode;
            //审核通过流程列表
            List<FlowCase> caseLists = ofcbo.getAllDoneCaseList(flowCodes, "", 10, 0, "", true);
            Dictionary<string, FlowCase> casedbs = new Dictionary<string, FlowCase>();
            string caseNums = "";
            foreach (FlowCase caseitem in caseLists)
            {
                casedbs.Add(caseitem.caseNum, caseitem);
                if (caseNums != "")
                {
                    caseNums += ",";
                }
                caseNums += string.Format("'{0}'", caseitem.caseNum);
            }
            caseNums = caseLists.Count <= 0 ? "" : string.Format("caseNum in ({0})", caseNums);
            //查询条件封装
            string tmpsql = BuildQueryConditionString(projectName, projectNum);
            //查询数据库并分页
            List<DesignChartInfo> ProjectsPageList = new List<DesignChartInfo>();
            if (!string.IsNullOrWhiteSpace(caseNums))
            {
                if (!string.IsNullOrWhiteSpace(tmpsql))
                {
                    caseNums = caseNums + "and " + tmpsql;
                    ProjectsPageList = dal.getDesignCharts(pageSize, pageIndex - 1, sortFields, direction, caseNums, 3);
                }
                else
                {
                    ProjectsPageList = dal.getDesignCharts(pageSize, pageIndex - 1, sortFields, direction, caseNums, 3);
                }
            }
            //返回最后的where语句，供搜索使用
            lastwhere = caseNums;

            foreach (DesignChartInfo item in ProjectsPageList)
            {
                if (casedbs.Keys.Contains(item.CaseNum))
                {
                    FlowCase casenow = casedbs[item.CaseNum];
                    item.undertakeTime = casenow.undertakeTime;
                    item.activeName = casenow.activeName;
                    item.preTakeMan = casenow.preTakeMan;
                }
            }
            return ProjectsPageList;
        }

        /// <summary>
        /// 通过一定的条件得到列表
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public List<DesignChartInfo> getDetailInfoBoxList(string projectName, string projectNum)
        {
            // Name and number go to the data layer as given, with no quoting or condition building
            // here.
            return dal.getDetailInfoBoxList(projectName, projectNum);
        }

        #region 功能函数
        /// <summary>
        ///  封装查询条件
        /// </summary>
        public string BuildQueryConditionString(string projectName, string projectNum)
        {
            // Conditions are joined with " and "; null, empty or whitespace-only inputs add
            // nothing, so both blank gives "".
            string sqlWhere = "";

            if (!string.IsNullOrWhiteSpace(projectName))
            {
                if (sqlWhere != "")
                {
                    sqlWhere += " and ";
                }
                // Quotes are doubled, but % and _ in the value are not escaped, so they act as
                // LIKE wildcards. For example, A'b and 12 give PROJECTNAME like '%A''b%' and
                // PROJECTNUM like '%12%'.
                sqlWhere += string.Format("PROJECTNAME like '%{0}%'", projectName.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(projectNum))
            {
                if (sqlWhere != "")
                {
                    sqlWhere += " and ";
                }
                sqlWhere += string.Format("PROJECTNUM like '%{0}%'", projectNum.Replace("'", "''"));
            }
            return sqlWhere;
        }
        #endregion
    }
}
