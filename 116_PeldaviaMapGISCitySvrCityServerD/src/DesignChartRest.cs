/*
 * Exposes design-chart operations as WCF REST methods by handing each call to a new DesignChart
 * object, so the class holds no state between requests, which fits its multiple-concurrency
 * service behaviour. Single-record methods convert the string route values to integers and pass
 * them on. The five paged list methods all go through GetDesignChartListWithPagging. It picks a
 * DesignChart query by ListBoxType and fills a DesignChartDoingBox with the page of cases, the
 * requested page index and a total count. The design project list builds its own count SQL and
 * uses BuildQueryConditionString for the optional name and number filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Peldavia.MapGISCitySvr.Lawer.Base;
using RalveNia.BLL;
using RalveNia.DAL.Model;
using RalveNia.BLL.Project;
using System.ServiceModel.Web;
namespace Peldavia.MapGISCitySvr.CityServer_DesignChart
{
    /// <summary>
    /// One page of list results as sent to the client; the DataMember Order values fix the
    /// serialized member order as total, page index, then the case list.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class DesignChartDoingBox
    {
        /// <summary>
        /// Count of all matching records across every page, not just the ones in doingCaseList, so
        /// a client can work out the number of pages.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public int totalRcdNum { get; set; }

        /// <summary>
        /// Echoes the page index the caller asked for, unchanged; it is not clamped to the pages
        /// that actually exist.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 2)]
        public int currentPageIndex { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 3)]
        public List<DesignChartInfo> doingCaseList { get; set; }

        /// <summary>
        /// Starting with an empty list means the box serializes an empty array, not null, even if
        /// no query fills it, as happens for a ListBoxType the switch does not handle.
        /// </summary>
        public DesignChartDoingBox()
        {
            this.doingCaseList = new List<DesignChartInfo>();
        }
    }

    /// <summary>
    /// 设计图接口
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed), ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class DesignChartREST : DesignChartService, IDesignChartREST
    {
        /// <summary>
        /// 获得设计图记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DesignChartInfo GetProjectDesignChart(string id)
        {
            // Convert.ToInt32 gives 0 for a null id, throws FormatException for text such as
            // "abc", and throws OverflowException for values outside the int range, so a bad route
            // value fails here before DesignChart is called.
            int number = Convert.ToInt32(id);
            DesignChart designchart = new DesignChart();
            return designchart.GetProjectDesignChart(number);

        }

        /// <summary>
        /// 删除设计图记录
        /// </summary>
        /// <param name="infoNum"></param>
        /// <returns></returns>
        public int DeleteProjectDesignChart(string infoNum)
        {
            DesignChart designchart = new DesignChart();
            // The infoNum route value goes through the same string-to-int conversion as in
            // GetProjectDesignChart, with the same null and format rules.
            return designchart.DeleteProjectDesignChart(Convert.ToInt32(infoNum));
        }
        /// <summary>
        /// 修改设计图记录
        /// </summary>
        /// <param name="infoNum"></param>
        /// <param name="designchartinfo"></param>
        /// <returns></returns>
        public int UpdateProjectDesignChart(string infoNum, DesignChartInfo designchartinfo)
        {
            DesignChart designChart = new DesignChart();

            // The record number comes from the URI and the new field values from the request body;
            // the integer result from ModifyProjectDesignChart is returned to the client
            // unchanged.
            return designChart.ModifyProjectDesignChart(Convert.ToInt32(infoNum), designchartinfo);
        }
        /// <summary>
        /// 增加设计图记录
        /// </summary>
        /// <param name="designChartInfo"></param>
        /// <returns></returns>
        public int addDesignChartRecordAndCreateCase(string userId, DesignChartInfo designChartInfo)
        {
            DesignChart designchart = new DesignChart();
            // The case has to be created first: the number CreateDesignChartCase returns replaces
            // the CaseNum the client sent. Only then is the record stored, so it points at the new
            // case.
            string casenum = designchart.CreateDesignChartCase(userId, designChartInfo.CaseNum, designChartInfo.Owner);
            designChartInfo.CaseNum = casenum;
            // The record is saved with the case number assigned here rather than the one supplied
            // by the client.
            return designchart.AddProjectDesignChart(designChartInfo); 
        }
        /// <summary>
        /// 取得该地形部门的交图人
        /// </summary>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public string GetDesignChartOwner(string projectNum)
        {
            DesignChart designchart = new DesignChart();
            return designchart.GetDesignChartOwner(projectNum);
            
        }
        /// <summary>
        /// 改变设计图当前活动办理人
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectNum"></param>
        /// <param name="ownerId"></param>
        /// <returns></returns>
        public string ChangeDesignChartOwner(string userId, string projectNum, string ownerId)
        {
            DesignChart designchart = new DesignChart();
            return designchart.ChangeDesignChartOwner(userId, projectNum, ownerId);
        }

        /// <summary>
        /// 设计图审核
        /// </summary>
        /// <param name="designChartInfo"></param>
        /// <returns></returns>
        public string designChartVerify(string userId, DesignChartInfo designChartInfo)
        {
            DesignChart project = new DesignChart();
            return project.designChartDetailVerify(userId, designChartInfo);
        }
        /// <summary>
        /// 设计图出图归档
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="designChartInfo"></param>
        /// <returns></returns>
        public string designChartOutPutChart(string userId, DesignChartInfo designChartInfo)
        {
            DesignChart project = new DesignChart();
            return project.designChartOutPut(userId, designChartInfo);
        }
        /// <summary>
        /// 取得当前审核人的审核列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public DesignChartDoingBox GetDoingBoxListIsVerify(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction)
        {
            // Each list endpoint is a thin wrapper that differs only in the ListBoxType it passes;
            // all parsing, filtering and counting happen in GetDesignChartListWithPagging.
            return GetDesignChartListWithPagging(userId, projectName, projectNum, pageSize, pageIndex, sortFields, direction, ListBoxType.isAuditBox);
        }
        /// <summary>
        /// 取得当前人的归档列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public DesignChartDoingBox GetDoingBoxListIsOutPutChart(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction)
        {
            return GetDesignChartListWithPagging(userId, projectName, projectNum, pageSize, pageIndex, sortFields, direction, ListBoxType.isOutPutBox);
        }
        /// <summary>
        /// 取得当前用户的已办结列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public DesignChartDoingBox GetCurrentUserDoneBoxList(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction)
        {
            return GetDesignChartListWithPagging(userId, projectName, projectNum, pageSize, pageIndex, sortFields, direction, ListBoxType.currentUserBox);
        }


        /// <summary>
        /// 取得交图活动归档列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public DesignChartDoingBox GetListIsGatheringFile(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction)
        {
            return GetDesignChartListWithPagging(userId, projectName, projectNum, pageSize, pageIndex, sortFields, direction, ListBoxType.gatherFileBox);
        }
        /// <summary>
        /// 取得项目的设计图详细信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public List<DesignChartInfo> GetDesignChartDetailInfoBoxList(string userId, string projectName, string projectNum)
        {
            DesignChart designchart = new DesignChart();
            return designchart.getDetailInfoBoxList(projectName, projectNum);
        }

        /// <summary>
        /// Lists design projects through the designPrjBox branch, which counts its rows with its
        /// own SQL, not with the query text DesignChart returns.
        /// </summary>
        public DesignChartDoingBox GetDesignPrjList(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction)
        {
            return GetDesignChartListWithPagging(userId, projectName, projectNum, pageSize, pageIndex, sortFields, direction, ListBoxType.designPrjBox);
        }

        /// <summary>
        /// 取得一定办件类型的办件列表带分页功能
        /// (办件类型可以从isAuditBox, isOutPutBox, currentUserBox, gatherFileBox, designPrjBox分类)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public DesignChartDoingBox GetDesignChartListWithPagging(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction, ListBoxType type)
        {
            // Every branch reads a page and a total from one DesignChart instance, and the result
            // box starts empty with a zero total.
            DesignChart designChart = new DesignChart();
            DesignChartDoingBox projectBox = new DesignChartDoingBox();
            // pageSize and pageIndex arrive as query-string text. A missing value becomes 0, and
            // non-numeric text throws before any query runs.
            int recordPerPage = Convert.ToInt32(pageSize);
            int currentPageIndex = Convert.ToInt32(pageIndex);

            // Missing sort parameters arrive as null and are passed down as empty strings, so the
            // DesignChart list methods never get null for them.
            if (sortFields == null) { sortFields = ""; }
            if (direction == null) { direction = ""; }
            string sqlstr = "";
            projectBox.currentPageIndex = currentPageIndex;

            //取得办件集合列表
            switch (type)
            {
                // The audit and output boxes share one DesignChart query and differ only in the
                // where clause on the 活动名称 column that is passed as the last argument.
                case ListBoxType.isAuditBox:
                    string strWhere_audit = "活动名称='审核'";
                    projectBox.doingCaseList = designChart.getFlowProjectDoingCaseList(out sqlstr, userId, projectName, projectNum, recordPerPage, currentPageIndex, sortFields, direction, strWhere_audit);
                    // The list call hands back its SQL through the out parameter sqlstr, and
                    // GetPagingCount counts that same query, so the total matches the filter used
                    // for the page.
                    projectBox.totalRcdNum = designChart.GetPagingCount(sqlstr);
                    break;
                case ListBoxType.isOutPutBox:
                    string strWhere_outputchart = "活动名称='出图归档'";
                    projectBox.doingCaseList = designChart.getFlowProjectDoingCaseList(out sqlstr, userId, projectName, projectNum, recordPerPage, currentPageIndex, sortFields, direction, strWhere_outputchart);
                    projectBox.totalRcdNum = designChart.GetPagingCount(sqlstr);
                    break;
                case ListBoxType.currentUserBox:
                    // The done box and the gathering box use their own DesignChart queries but
                    // follow the same pattern: the SQL returned through out is used for the count.
                    projectBox.doingCaseList = designChart.getCurrentUserDoneBoxList(out sqlstr, userId, projectName, projectNum, recordPerPage, currentPageIndex, sortFields, direction);
                    projectBox.totalRcdNum = designChart.GetPagingCount(sqlstr);
                    break;
                case ListBoxType.gatherFileBox:
                    projectBox.doingCaseList = designChart.GetGatheringFileList(out sqlstr, userId, projectName, projectNum, recordPerPage, currentPageIndex, sortFields, direction);
                    projectBox.totalRcdNum = designChart.GetPagingCount(sqlstr);
                    break;
                case ListBoxType.designPrjBox:
                    projectBox.doingCaseList = designChart.GetDesignPrjList(out sqlstr, userId, projectName, projectNum, recordPerPage, currentPageIndex, sortFields, direction);
                    // Counts rows that join DESIGNDCHARTINFO to FLOW_CASEINFO on the case number,
                    // have a non-null 办结时间, and whose ProjectNum is not among the non-null
                    // ProjectNum values in PROJECTAMOUNT.
                    string sqlCount = "select count(*) from (select * from DESIGNDCHARTINFO t1,FLOW_CASEINFO t2 where t1.CASENUM = t2.案件编号\r\n"
                                        + "                                and t2.办结时间 is not null) as A where A.ProjectNum not in \r\n"
                                        + "                                (select distinct B.ProjectNum from dbo.PROJECTAMOUNT B where B.ProjectNum is not null)";
                    // The user's name and number filters become extra conditions on the count, so
                    // the total is narrowed by the same text the caller searched for.
                    string queryConditionString = BuildQueryConditionString(projectName, projectNum);
                    if (!string.IsNullOrWhiteSpace(queryConditionString))
                    {
                        // The filter is added only when at least one of projectName or projectNum
                        // is non-blank. With neither, the count covers every qualifying project.
                        sqlCount += "and " + queryConditionString;
                    }
                    // This count uses GetDesignPrjPagingCount on the SQL built here. The sqlstr
                    // returned by GetDesignPrjList is not used for the total in this branch.
                    projectBox.totalRcdNum = designChart.GetDesignPrjPagingCount(sqlCount);
                    break;
            }


            // If type matches no case, the box comes back with an empty list, a zero total and the
            // requested page index.
            return projectBox;

        }

        /// <summary>
        /// Builds a where fragment of LIKE conditions joined by and. For example, name "A'b" and a
        /// blank number give PROJECTNAME like '%A''b%'. Two non-blank values give both conditions
        /// joined by and, and two blank values give an empty string.
        /// </summary>
        public string BuildQueryConditionString(string projectName, string projectNum)
        {
            string str = "";
            // Null, empty and whitespace-only values are skipped, so they add no condition.
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                if (str != "")
                {
                    str += " and ";
                }
                // Single quotes are doubled so the value stays inside the SQL string literal. The
                // % on both sides makes it a contains-match anywhere in the column.
                str += string.Format("PROJECTNAME like '%{0}%'", projectName.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(projectNum))
            {
                // The and separator is added only when a condition is already present, so the
                // fragment never starts with and.
                if (str != "")
                {
                    str += " and ";
                }
                str += string.Format("PROJECTNUM like '%{0}%'", projectNum.Replace("'", "''"));
            }
            return str;
        }

        /// <summary>
        /// Selects which query and count GetDesignChartListWithPagging runs. It is nested in
        /// DesignChartREST, so callers elsewhere refer to it as DesignChartREST.ListBoxType.
        /// </summary>
        public enum ListBoxType
        {
            isAuditBox = 0,
            isOutPutBox = 1,
            currentUserBox = 2,
            gatherFileBox = 3,
            designPrjBox = 4,
        }
    }

}
