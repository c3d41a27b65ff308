/*
 * Exposes the project-management operations of a WCF web service and defines the data contracts
 * that its paged queries return. Each public method of ProjectREST creates a new Project business
 * object and turns the string paging arguments into integers. It then calls one or more Project
 * methods and packs the list, the requested page index and a record count into a result box. For
 * the four workflow boxes, small SQL filter fragments are built here from optional name and number
 * arguments, with single quotes doubled by EscapeSqlValue, and passed to the shared
 * getFlowProjectBox. Some Project calls hand back, through an out parameter, the WHERE text they
 * used. In those cases the count query runs after that call and reuses that text.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using RalveNia.BLL.CityWorkFlowDLL;
using RalveNia.DAL.Model;
using RalveNia.BLL.Project;
using Peldavia.MapGISCitySvr.Lawer.Base;
namespace Peldavia.MapGISCitySvr.CityServer_Project
{
    /// <summary>
    /// Success flag and message pair. A new instance reports failure with an empty message until a
    /// caller sets success. The outcome-returning methods further down use the model's own Rnt
    /// type, written fully qualified, not this one.
    /// </summary>
    [DataContract]
    public class Rnt
    {
        public Rnt()
        {
            this.success = false;
            this.msg = "";
        }
        /// <summary>
        /// Order fixes each member's position in the serialized output: success first, then msg.
        /// </summary>
        [DataMember(Order = 1)]
        public bool success
        {
            get;
            set;
        }
        [DataMember(Order = 2)]
        public string msg
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A count plus a project list. The constructor starts the list empty, so a box whose list is
    /// never assigned serializes an empty list rather than null.
    /// </summary>
    [DataContract]
    public class ProjectDoingBox
    {
        public ProjectDoingBox()
        {
            this.projectBaseInfoList = new List<ProjectBaseInfo>();
        }
        [DataMember(Order = 1)]
        public int doingCaseListNum 
        {
            get;
            set;
        }
        [DataMember(Order = 2)]
        public List<ProjectBaseInfo> projectBaseInfoList
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Paged result shared by the project and box queries. totalRcdNum is the full match count used
    /// for page controls, and currentPageIndex echoes the requested page. Each method below fills
    /// only one of the two lists: base info for the box queries, change records for
    /// GetProjectChangeInfo. The other list stays the empty one from the constructor.
    /// </summary>
    [DataContract]
    public class QueryProjectResult
    {
        public QueryProjectResult()
        {
            this.projectBaseInfoList = new List<ProjectBaseInfo>();
            this.projectChangeInfoList = new List<ProjectChangeInfo>();
        }
        [DataMember(Order = 1)]
        public int totalRcdNum
        {
            get;
            set;
        }
        [DataMember(Order = 2)]
        public int currentPageIndex
        {
            get;
            set;
        }
        [DataMember(Order=3)]
        public List<ProjectBaseInfo> projectBaseInfoList
        {
            get;
            set;
        }

        [DataMember(Order=4)]
        public List<ProjectChangeInfo> projectChangeInfoList
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Same paging envelope as QueryProjectResult, carrying ProjectInfo rows for getProjectInfos.
    /// </summary>
    [DataContract]
    public class ProjectInfoResult
    {
        public ProjectInfoResult()
        {
            this.projectInfoList = new List<ProjectInfo>();
        }
        [DataMember(Order = 1)]
        public int totalRcdNum
        {
            get;
            set;
        }
        [DataMember(Order = 2)]
        public int currentPageIndex
        {
            get;
            set;
        }
        [DataMember(Order = 3)]
        public List<ProjectInfo> projectInfoList
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Paging envelope for GetProjectBaseWithChangeInfo, whose rows combine base and change
    /// information in one list.
    /// </summary>
    [DataContract]
    public class QueryProjectWithChangeInfoResult
    {
        public QueryProjectWithChangeInfoResult()
        {
            this.infoList = new List<ProjectBaseWithChangeInfo>();
        }
        [DataMember(Order = 1)]
        public int totalRcdNum
        {
            get;
            set;
        }
        [DataMember(Order = 2)]
        public int currentPageIndex
        {
            get;
            set;
        }
        [DataMember(Order = 3)]
        public List<ProjectBaseWithChangeInfo> infoList
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Paging envelope for the project query screens. Its count member is named
    /// QueryProjectsBoxTotalNum rather than totalRcdNum, so clients read a different field name
    /// here than for the other boxes.
    /// </summary>
    [DataContract]
    public class QueryProjectsBox
    {
        //工程实例列表
        [DataMember(Order = 1)]
        public int QueryProjectsBoxTotalNum
        {
            get;
            set;
        }

        [DataMember(Order = 2)]
        public int currentPageIndex
        {
            get;
            set;
        }


        [DataMember(Order = 3)]
        public List<ProjectBaseAllQuery> QueryProjects
        {
            get;
            set;
        }


        //初始化函数
        public QueryProjectsBox()
        {
            this.QueryProjects = new List<ProjectBaseAllQuery>();
        }
    }

    /// <summary>
    /// 月度检查报表查询结果
    /// </summary>
    public class QuerySupervisorMonthReports
    {

        //符合条件的记录数，用于呈现页面分页信息
        [DataMember(Order = 1)]
        public int totalNum
        {
            get;
            set;
        }

        //当前呈现页码
        [DataMember(Order = 2)]
        public int currentPageIndex
        {
            get;
            set;
        }

        //符合条件的记录列表
        [DataMember(Order = 3)]
        public List<RalveNia.DAL.Model.SupervisorMonthReportInfo> resultList
        {
            get;
            set;
        }

        /// <summary>
        /// Starts the list empty. GetSupervisorMonthReports replaces it with the page that the
        /// business layer returns.
        /// </summary>
        public QuerySupervisorMonthReports()
        {
            this.resultList = new List<SupervisorMonthReportInfo>();
        }
    }

    /// <summary>
    /// 电子考勤查询结果
    /// </summary>
    public class ElectronicAttendanceQeuryResult
    {

        //符合条件的记录数，用于呈现页面分页信息
        [DataMember(Order = 1)]
        public int totalNum
        {
            get;
            set;
        }

        //当前呈现页码
        [DataMember(Order = 2)]
        public int currentPageIndex
        {
            get;
            set;
        }

        //符合条件的记录列表
        [DataMember(Order = 3)]
        public List<RalveNia.DAL.Model.ElectronicAttendance> resultList
        {
            get;
            set;
        }

        /// <summary>
        /// Starts the list empty. ElectronicAttendanceQuery replaces it with the fetched page.
        /// </summary>
        public ElectronicAttendanceQeuryResult()
        {
            this.resultList = new List<ElectronicAttendance>();
        }
    }

    /// <summary>
    /// Home page item setting made of an Id, a SelectType and a list of key/value parameters. The
    /// members carry no Order, so the serializer uses its default alphabetical ordering. Params has
    /// no initializer and stays null unless the payload supplies it.
    /// </summary>
    [DataContract]
    public class HomePageItemConfig
    {
        [DataMember]
        public string Id
        {
            get;
            set;
        }

        [DataMember]
        public string SelectType
        {
            get;
            set;
        }

        [DataMember]
        public List<HomePageItemConfigItem> Params
        {
            get;
            set;
        }

    }

    /// <summary>
    /// One key/value pair in HomePageItemConfig.Params. Both parts are plain strings with no
    /// defaults.
    /// </summary>
    [DataContract]
    public class HomePageItemConfigItem
    {
        [DataMember]
        public string Key
        {
            get;
            set;
        }

        [DataMember]
        public string Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Compatibility mode Allowed lets the service run with or without ASP.NET compatibility, and
    /// ConcurrencyMode.Multiple lets calls run on several threads at once. The class keeps no
    /// fields and every method creates its own Project, so concurrent calls share no state in this
    /// class.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ProjectREST : ProjectService, IProjectREST
    {

        //查询项目信息记录
        public ProjectBaseInfo getProjectBaseInfo(string id)
        {
            // Fetches a single record by id, passed straight to the business layer.
            return new Project().getBaseInfo(id);
        }
        /// <summary>
        /// 工程管理综合信息查询器
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param> 
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="filterFlag"> 4位二进制数：0表示该位项目属性无效，1表示有效（顺序：受理时间 批复时间 竣工时间 预计开工时间）</param>
        /// <returns></returns>
        public QueryProjectResult getProjectBaseInfos(string userId, string projectName, string projectNum, 
            string pageSize, string pageIndex, string sortFields, string direction,string filterFlag)
        {
            #region
            Project project = new Project();
            QueryProjectResult result = new QueryProjectResult();
            string sqlWhere = "";
            // Convert.ToInt32 yields 0 for a null string but throws FormatException for
            // non-numeric text, so a malformed page argument fails the whole request.
            int psize = Convert.ToInt32(pageSize);
            int pindex = Convert.ToInt32(pageIndex);
            result.currentPageIndex = pindex;
            // getBaseInfos reports through sqlWhere the condition it applied, and the count on the
            // next line reuses it. So totalRcdNum counts every match across all pages while the
            // list holds only the requested page. Swapping the two calls would count with the
            // empty initial condition.
            result.projectBaseInfoList = project.getBaseInfos(out sqlWhere, userId, projectName, projectNum,
                psize,pindex,sortFields,direction,filterFlag);
            result.totalRcdNum = project.getFlowProjectBoxNum(sqlWhere);
            return result;
            #endregion
        }

        /// <summary>
        /// Same flow as getProjectBaseInfos, but the business layer returns fuller ProjectInfo
        /// rows. The count still comes from getFlowProjectBoxNum, using the condition the list call
        /// produced.
        /// </summary>
        public ProjectInfoResult getProjectInfos(string userId, string projectName, string projectNum,
            string pageSize, string pageIndex, string sortFields, string direction, string filterFlag)
        {
            #region
            Project project = new Project();
            ProjectInfoResult result = new ProjectInfoResult();
            string sqlWhere = "";
            int psize = Convert.ToInt32(pageSize);
            int pindex = Convert.ToInt32(pageIndex);
            result.currentPageIndex = pindex;
            result.projectInfoList = project.getProjectInfos(out sqlWhere, userId, projectName, projectNum,
                psize, pindex, sortFields, direction, filterFlag);
            result.totalRcdNum = project.getFlowProjectBoxNum(sqlWhere);
            return result;
            #endregion
        }
        /// <summary>
        /// 工程管理综合信息查询器 -- 批量删除
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="idArray"></param>
        /// <returns></returns>
        public int DeleteProjectRecords(string userID, string idArray)
        {
            // Only idArray is forwarded, in whatever format Project.DeleteProjectRecords expects.
            // The returned int is that method's result.
            return new Project().DeleteProjectRecords(idArray);
        }

        /// <summary>
        /// 工程管理综合信息查询器--删除变更记录
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int DeleteChangeInfo(string userID,string id)
        {
            // Only the change record id is forwarded to the business layer.
            return new Project().DeleteChangeInfo(id);
        }

        //更新项目信息记录
        public int updateProjectBaseInfo(string id,ProjectBaseInfo info)
        {
            return new Project().UpdateBaseInfo(id, info);
        }


        //插入项目信息记录
        public int insertProjectBaseInfo(ProjectBaseInfo info)
        {
            return new Project().InsertBaseInfo(info);
        }


        //删除项目信息记录
        public int DeleteProjectBaseInfo(string id)
        {
            Project bll = new Project();
            return 1;
        }

        //获取带有变更记录的项目记录
        public QueryProjectWithChangeInfoResult GetProjectBaseWithChangeInfo(string userId,string projectName,string projectNum,
            string pageSize, string pageIndex, string sortFields, string direction, string filterFlag)
        {
            QueryProjectWithChangeInfoResult result = new QueryProjectWithChangeInfoResult();

            Project bll = new Project();
            string countWhere = "";
            int psize = Convert.ToInt32(pageSize);
            int pindex = Convert.ToInt32(pageIndex);
            result.currentPageIndex = pindex;
            // As in getProjectBaseInfos, the list call fills countWhere, so the count call must
            // come after it. The total comes from the same getFlowProjectBoxNum count used for
            // plain base records.
            result.infoList = bll.GetProjectBaseWithChangeInfoList(out countWhere, userId, projectName, projectNum, 
                psize, pindex,sortFields, direction,filterFlag);
            result.totalRcdNum = bll.getFlowProjectBoxNum(countWhere);
            return result;
        }

        //插入项目变更记录
        public int InsertProjectChangeInfo(string userId,ProjectChangeInfo info)
        {
            Project bll = new Project();
            // EditMan is overwritten with the caller's userId, so any editor name in the posted
            // record is replaced.
            info.EditMan = userId;
            return bll.InsertProjectChangeInfo(info);
        }

        /// <summary>
        /// 获取项目变更记录
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public QueryProjectResult GetProjectChangeInfo(
            string userId,
            string projectNum,
            string pageSize, string pageIndex, 
            string sortFields, string direction)
        {
            Project bll = new Project();
            // Initializer members run in order. First the page index is parsed, which throws on
            // non-numeric text. Then the total is counted by project number alone, and finally the
            // page itself is fetched. The paging arguments stay strings because the business
            // method takes them that way.
            return new QueryProjectResult()
            {
                currentPageIndex = Convert.ToInt32(pageIndex),
                totalRcdNum = bll.GetProjectChangeCount(projectNum),
                projectChangeInfoList = bll.GetProjectChangeInfo(userId, projectNum,
                pageSize, pageIndex, sortFields, direction)
            };
        }

        //创建独立工程实例
        public string createProjectCase(string userid, string caseName)
        {
            Project project = new Project();
            // The flow code is looked up by the workflow's display name on every call, so the new
            // case is always created under the 工程管理 flow.
            string flowCode = WorkFlowSupport.GetFlowCodeByName("工程管理");

            return project.createProjectCase(flowCode, userid, caseName);
        }


        //创建工程实例及基本信息
        public int createFlowProject(string userid, ProjectBaseInfo info)
        {
            Project project = new Project();
            // Creating the case and inserting the base record both happen inside this one business
            // call.
            return project.createProjectCaseAndInsertPrjBaseInfo(userid, info);
        }

        //获取登记箱工程
        public QueryProjectResult getFlowProjectWithPagging(string userid, string pageSize, 
            string pageIndex, string sortFields, string direction, string projectName)
        {
            string str = "";

            // With a name present, the filter becomes a substring match; the value a'b gives
            // projectName like '%a''b%'. Without a name, an empty filter goes to
            // getFlowProjectBox.
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                str += string.Format("projectName like '%{0}%'", EscapeSqlValue(projectName));
            }

            return getFlowProjectBox(CaseBoxType.NewBox,userid, pageSize, pageIndex, sortFields, direction, str);
        }


        //获取已挂接工程
        public QueryProjectResult getFlowProjectDoingBoxWithPagging(string userid, 
            string pageSize, string pageIndex, string sortFields, string direction,
            string projectName,string projectNum,string activeName)
        {
            string str = "";
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                str += string.Format("projectName like '%{0}%'", EscapeSqlValue(projectName));
            }
            if (!string.IsNullOrWhiteSpace(projectNum))
            {
                // Each present criterion adds a substring match, joined by " and " only when an
                // earlier clause exists. Name A and number B give projectName like '%A%' and
                // projectNum like '%B%' .
                if (!string.IsNullOrWhiteSpace(str))
                {
                    str += " and ";
                }
                str += string.Format(" projectNum like '%{0}%' ", EscapeSqlValue(projectNum));
            }

            // The activity name is kept in its own fragment because getFlowProjectBox passes it to
            // the doing-box query as the separate flowWhere argument. Unlike the other criteria,
            // it is an exact match, not a substring.
            string flowwhere = "";
            if (!string.IsNullOrWhiteSpace(activeName))
            {
                flowwhere += string.Format(" 活动名称='{0}' ", EscapeSqlValue(activeName));
            }
            return getFlowProjectBox(CaseBoxType.DoingBox, userid, pageSize, pageIndex, sortFields, direction, str, flowwhere);
        }

        //获取已办工程
        public QueryProjectResult getFlowDoneProjectWithPagging(string userid,string pageSize, 
            string pageIndex, string sortFields, string direction,string
            projectName,string projectNum)
        {
            string str = "";
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                str += string.Format("projectName like '%{0}%'", EscapeSqlValue(projectName));
            }
            if (!string.IsNullOrWhiteSpace(projectNum))
            {
                // Same joining rule as the doing box, here tested with str != "". There is no
                // activity filter for done projects.
                if (str != "")
                {
                    str += " and ";
                }
                str += string.Format("projectNum like '%{0}%'", EscapeSqlValue(projectNum));
            }
            return getFlowProjectBox(CaseBoxType.DoneBox,userid, pageSize, pageIndex, sortFields, direction, str);
        }

        public QueryProjectResult getFlowDoneProjectWithPaggingNew(string userid, string pageSize,
            string pageIndex, string sortFields, string direction, string projectName, string projectNum)
        {
            QueryProjectResult result = new QueryProjectResult();

            int totalRcdNum = 0;

            int psize = 0;
            int pindex = 0;
            // TryParse leaves 0 on null or non-numeric input instead of throwing, so bad paging
            // arguments reach the business layer as zero.
            int.TryParse(pageSize,out psize);
            int.TryParse(pageIndex, out pindex);


            // Filtering is left to the business layer, which receives the raw name and number. The
            // total arrives through the out parameter of the same call, so no second count query
            // is made here.
            List<ProjectBaseInfo> projectBaseInfoList = new Project().getFlowDoneProjectWithPaggingNew(
                userid, psize ,pindex, sortFields, direction, projectName, projectNum,out totalRcdNum);
            
            result.projectBaseInfoList = projectBaseInfoList;
            result.currentPageIndex = pindex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }


        //获取竣工工程
        public QueryProjectResult getGatherFileList(string userId,string projectName,string projectNum,
            string pageSize, string pageIndex, string sortFields, string direction)
        {
            string str = "";
            // The four combinations of these flags choose the filter. When both values are given,
            // the number becomes an exact match, whereas on its own it is a substring match: name
            // X plus number 7 gives projectName like '%X%' and projectNum='7'.
            bool b1 = !string.IsNullOrWhiteSpace(projectName);
            bool b2 = !string.IsNullOrWhiteSpace(projectNum);

            if (b1 && !b2)
            {
                str = string.Format("projectName like '%{0}%'", EscapeSqlValue(projectName));
            }
            else if (!b1 && b2)
            {
                str = string.Format("projectNum like '%{0}%'", EscapeSqlValue(projectNum));
            }
            else if (b1 && b2)
            {
                str = string.Format("projectName like '%{0}%' and projectNum='{1}'", EscapeSqlValue(projectName), EscapeSqlValue(projectNum));
            }
            else if (!b1 && !b2)
            {
                // With neither argument given, the filter is the empty string.
                str = "";
            }

            return getFlowProjectBox(CaseBoxType.FinishBox, userId, pageSize, pageIndex, sortFields, direction, str);
        }


        //获取工程实例
        private QueryProjectResult getFlowProjectBox(CaseBoxType flag,string userid, string pageSize,
            string pageIndex, string sortFields, string direction, string where,string flowWhere="")
        {
            // Shared paging path for the four workflow boxes. flag picks the business method,
            // where is the project filter built by the caller, and flowWhere is used only by the
            // doing box.
            QueryProjectResult result = new QueryProjectResult();


            // Convert.ToInt32 turns null into 0 and throws on non-numeric text.
            int psize = Convert.ToInt32(pageSize);
            int pindex = Convert.ToInt32(pageIndex);

            // Null sort arguments become empty strings before they reach the business layer.
            if (sortFields == null) sortFields = "";
            if (direction == null) direction = "";

            string countWhere = "";

            Project bll = new Project();

            result.currentPageIndex = pindex;
            
            // Each business method returns its page and sets countWhere to the condition it used.
            // A flag outside the four cases leaves the empty list from the constructor and leaves
            // countWhere empty.
            switch (flag)
            {
                case CaseBoxType.NewBox:
                    result.projectBaseInfoList = bll.getFlowProjectNewBoxWithPagging(userid, psize, pindex, sortFields, direction, where,out countWhere);
                    break;
                case CaseBoxType.DoingBox:
                    result.projectBaseInfoList = bll.getFlowProjectDoingBoxWithPagging(userid, psize, pindex, sortFields, direction, where, out countWhere,flowWhere);
                    break;
                case CaseBoxType.DoneBox:
                    result.projectBaseInfoList = bll.getFlowProjectDoneBoxWithPagging(userid, psize, pindex, sortFields, direction, where, out countWhere);
                    break;
                case CaseBoxType.FinishBox:
                    result.projectBaseInfoList = bll.getFlowProjectFinishBoxWithPagging(userid, psize, pindex, sortFields, direction, where, out countWhere);
                    break;
            }
            // The count runs only when a condition came back; otherwise totalRcdNum keeps its
            // default of 0.
            if (countWhere != "")
            {
                result.totalRcdNum = bll.getFlowProjectBoxNum(countWhere);
            }
            return result;
            
        }

        //转义SQL字符串值中的单引号
        private static string EscapeSqlValue(string value)
        {
            // Doubles every single quote so the value stays inside a quoted SQL literal: a'b
            // becomes a''b. Null is returned as null, and an empty string comes back unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        //获取设计图负责人列表
        public List<ConstructionUser> GetDesignChartOwners()
        {
            return new Project().getDesignChartOwners();
        }

        //登记工程信息（执行登记工程活动并插入工程基本信息）
        public int registerProject(string userid, ProjectBaseInfo info)
        {
            return new Project().registerProject(userid, info);
        }

        /// <summary>
        /// 修改工程基本信息（只修改工程基本信息表）
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info">工程基本信息</param>
        /// <returns></returns>
        public int editProjectBaseInfo(string userid,ProjectBaseInfo info)
        {
            return new Project().editProjectBaseInfo(userid, info);
        }


        //获取工程登记数据
        public ProjectBaseInfo projectRegisterInfo(string projectNum)
        {
            return new Project().getProjectRegisterInfo(projectNum);
        }

        public int DeleteOneProject(string caseNum)
        {
            return new Project().DeleteOneProject(caseNum);
        }

        //受理申报执行活动
        public int approvalProject(string userid, ProjectEarlyInfo info)
        {
            return new Project().approvalProject(userid, info);
        }

        //受理申报数据修改 
        public int updateApprovalProject(string userid,ProjectEarlyInfo info)
        {
            Project bll = new Project();
            //由修改未挂接工程触发，防止将修改动作直接挂接建立工程实例
            info.noHandover = true;
            // Goes through the same earlyProject business path as the earlyProject endpoint. The
            // only difference is the noHandover flag set just above.
            return bll.earlyProject(userid, info);
        }

        //获取受理数据
        public ProjectEarlyInfo projectApprovalInfo(string projectNum)
        {
            return new Project().getProjectApprovalInfo(projectNum);
        }

        //获取送审信息
        public ProjectEarlyInfo getProjectEarlyInfo(string projectNum)
        {
            return new Project().getProjectEarlyInfo(projectNum);
        }

        /// <summary>
        /// 技术审查送审活动（已受理的工程实例）
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public int earlyProject(string userid, ProjectEarlyInfo info)
        {
            return new Project().earlyProject(userid, info);
        }

        /// <summary>
        /// 项目启动活动（已挂接的工程实例）
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public int teachClarificateProject(string userid, ProjectStartInfo info)
        {
            // The start activity is carried out by Project.techProject.
            return new Project().techProject(userid, info);
        }

        /// <summary>
        /// 检查工程实例状态中是否存在已进行过 的项目启动活动
        /// </summary>
        /// <param name="projectNum">工程编号</param>
        /// <returns></returns>
        public ProjectStartInfo getTeachClarificateProjectInfo(string projectNum)
        {
            return new Project().getProjectTeachInfo(projectNum);
        }

        //技术交底执行活动
        public int projectConstruct(string userid, ProjectConsInfo info)
        {
            return new Project().projectConstract(userid, info);
        }

        //初验执行活动
        public int projectFirstAccept(string userid, ProjectFirstAcceptanceInfo info)
        {
            return new Project().projectFirstAccept(userid, info);
        }

        //获取初验执行活动轨迹
        public ProjectFirstAcceptanceInfo getProjectFirstAcceptInfo(string projectNum)
        {
            return new Project().getProjectFirstAcceptInfo(projectNum);
        }

        //初验报告执行活动
        public int projectFirstAcceptReport(string userid, ProjectFirstAcceptanceReportInfo info)
        {
            return new Project().projectFirstAcceptReport(userid, info);
        }

        //获取初验报告执行活动轨迹
        public ProjectFirstAcceptanceReportInfo getProjectFirstAcceptReportInfo(string projectNum)
        {
            return new Project().getProjectFirstAcceptReportInfo(projectNum);
        }

        //竣工验收执行活动
        public int projectLastAccept(string userid, ProjectLastAcceptanceInfo info)
        {
            return new Project().projectLastAccept(userid, info);
        }

        //获取竣工验收执行活动轨迹
        public ProjectLastAcceptanceInfo getProjectLastAcceptInfo(string projectNum)
        {
            return new Project().getProjectLastAcceptInfo(projectNum);
        }

        //竣工归档执行活动
        public string projectPlaceToFinish(string userid,ProjectBaseInfo info)
        {
            // Unlike the other activity methods, this one returns the business layer's string
            // result instead of an int.
            return new Project().projectPlaceToFinish(userid, info);
        }

        //附件信息插入
        public int addAttachment(string userid, ProjectAttachment info)
        {
            // createTime becomes today's date, in the server's local time and current-culture
            // short-date format. userid is replaced by the caller argument, so client-sent values
            // for both fields are discarded.
            info.createTime = System.DateTime.Now.ToShortDateString();
            info.userid = userid;
            return new Project().addAttachment(userid, info);
        }


        //获取工程实例工作流历史信息
        public List<CaseHistoryInfo> getProjectFlowHistory(string userid, string caseNum)
        {
            return new Project().getProjectFlowHistory(userid, caseNum);
        }


        //获取工程实例工作流信息
        public List<CaseFlowInfo> getProjectFlowInfo(string userid, string caseNum)
        {
            return new Project().getProjectFlowInfo(userid, caseNum);
        }


        //插入工程实例空间图
        public int insertProjectGeometry(ProjectGeometry info)
        {
            
            return new Project().insertProjectGeometry(info);
        }

        //更新工程实例空间图
        public int updatetProjectGeometry(ProjectGeometry info)
        {

            return new Project().updatetProjectGeometry(info);
        }


        //获取工程实例空间图数据
        public List<ProjectGeometry> getProjectGeometry(string ids)
        {
            // ids is forwarded as a single string; how several ids are separated is decided by
            // Project.getProjectGeometry.
            return new Project().getProjectGeometry(ids);
        }


        //获取工程实例空间图数据
        public List<ProjectGeometryEx> getProjectGeometryEx(string ids)
        {
            return new Project().getProjectGeometryEx(ids);
        }

        //工程查询器相关服务功能
        public QueryProjectsBox GetAllProjects(
            string activename,
            string projectnum,
            string projectname,
            string year,
            string month,
            string date,
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction)
        {
            Project bll = new Project();

            QueryProjectsBox result = new QueryProjectsBox();
            int psize = Convert.ToInt32(pageSize);
            // Convert.ToInt32 throws on non-numeric text and yields 0 for null.
            int pindex = Convert.ToInt32(pageIndex);

            // Null sort arguments become empty strings.
            if(sortFields == null)
                sortFields = "";
            if(direction == null)
                direction = "";

            result.currentPageIndex = pindex;

            // The page is fetched first. The count follows as a separate query with the same six
            // filter arguments, so the total covers all pages rather than just this one.
            result.QueryProjects = bll.GetAllProjects(
                activename,
                projectnum,
                projectname,
                year,
                month,
                date,
                Convert.ToInt32(pageSize),
                Convert.ToInt32(pageIndex),
                sortFields,
                direction);

            result.QueryProjectsBoxTotalNum = bll.GetQueryProjectsCount(activename, projectnum, projectname, year, month, date);

            return result; 
        }

        public QueryProjectsBox GetAllProjectsNew(
            string activeName,
            string projectNum,
            string projectName,
            string sponsorTime,
            string projectState,
            string projectType,
            string isinbag,
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction)
        {
            QueryProjectsBox result = new QueryProjectsBox();

            int totalRcdNum = 0;
            int psize = 0;
            int pindex = 0;
            // TryParse turns missing or non-numeric paging arguments into 0 without throwing.
            int.TryParse(pageSize, out psize);
            int.TryParse(pageIndex, out pindex);

            // All filters go to the business layer as raw strings. The total comes back through
            // the out parameter of this one call.
            List<ProjectBaseAllQuery> projectBaseInfoList = new Project().GetAllProjectsNew(
                activeName,
                projectNum,
                projectName,
                sponsorTime,
                projectState,
                projectType,
                isinbag,
                psize, 
                pindex, 
                sortFields, 
                direction, 
                out totalRcdNum);


            result.QueryProjects = projectBaseInfoList;
            result.currentPageIndex = pindex;
            result.QueryProjectsBoxTotalNum = totalRcdNum;
            return result;
        }

        public QueryProjectsBox GetAllProjectInfoQuery(
            string activeName,
            string projectNum,
            string projectName,
            string projectState,
            string projectType,
            string fromDate,
            string toDate,
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction)
        {
            QueryProjectsBox result = new QueryProjectsBox();

            int totalRcdNum = 0;
            int psize = 0;
            int pindex = 0;
            int.TryParse(pageSize, out psize);
            int.TryParse(pageIndex, out pindex);

            // Works like GetAllProjectsNew, but filters by a fromDate/toDate range instead of
            // sponsor time and the isinbag flag. The raw strings are interpreted by the business
            // layer.
            List<ProjectBaseAllQuery> projectBaseInfoList = new Project().GetAllProjectInfoQuery(
                activeName,
                projectNum,
                projectName,
                projectState,
                projectType,
                fromDate,
                toDate,
                psize,
                pindex,
                sortFields,
                direction,
                out totalRcdNum);


            result.QueryProjects = projectBaseInfoList;
            result.currentPageIndex = pindex;
            result.QueryProjectsBoxTotalNum = totalRcdNum;
            return result;
        }


        public ElectronicAttendanceQeuryResult ElectronicAttendanceQuery(
            string projectNum,
            string projectName,
            string userEA,
            string startDate,
            string endDate,
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction)
        {
            ElectronicAttendanceQeuryResult result = new ElectronicAttendanceQeuryResult();

            int totalRcdNum = 0;
            int psize = 0;
            int pindex = 0;
            int.TryParse(pageSize, out psize);
            int.TryParse(pageIndex, out pindex);

            // Filters by project, attendance user and date range. The page and its total come back
            // from one call, the total through the out parameter.
            List<ElectronicAttendance> list = new Project().ElectronicAttendanceQuery(
                projectNum,
                projectName,
                userEA,
                startDate,
                endDate,
                psize,
                pindex,
                sortFields,
                direction,
                out totalRcdNum);

            result.resultList = list;
            result.currentPageIndex = pindex;
            result.totalNum = totalRcdNum;

            return result;
        }

        /// <summary>
        /// Returns the model's Rnt, written fully qualified so it is not confused with the Rnt data
        /// contract declared in this file.
        /// </summary>
        public RalveNia.DAL.Model.Rnt ElectronicAttendanceDelete(int id)
        {
            return new Project().ElectronicAttendanceDelete(id);
        }

        public List<string> GetUserListEA()
        {
            return new Project().GetUserListEA();
        }

        public void test(List<HomePageItemConfig> info)
        {

        }

        /// <summary>
        /// 获取月检查记录
        /// </summary>
        /// <param name="startdate"></param>
        /// <param name="enddate"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public QuerySupervisorMonthReports GetSupervisorMonthReports(
            string startdate, string enddate, 
            string pageSize, string pageIndex, 
            string sortFields, string direction)
        {
            // Here the variable named bll holds the result box, while project is the business
            // object.
            QuerySupervisorMonthReports bll = new QuerySupervisorMonthReports();
            Project project = new Project();
            // " 1=1 " is an always-true start, so each optional condition can be appended with a
            // leading and. Start s and end e give  1=1  and date>='s'  and date<'e' , making the
            // start inclusive and the end exclusive.
            string str = " 1=1 ";
            if (!string.IsNullOrWhiteSpace(startdate))
            {
                str += string.Format(" and date>='{0}' ", EscapeSqlValue(startdate));
            }
            if (!string.IsNullOrWhiteSpace(enddate))
            {
                str += string.Format(" and date<'{0}' ", EscapeSqlValue(enddate));
            }

            // currentPageIndex echoes the requested page, while the fetch below receives pageIndex
            // - 1, so a request for page 1 asks the business layer for index 0. int.Parse throws
            // on null or non-numeric input.
            bll.currentPageIndex = Convert.ToInt32(pageIndex);
            // The count uses the same condition as the page fetch. It is taken first and does not
            // depend on the fetch.
            bll.totalNum = project.GetSupervisorMonthReportInfoNum(str);
            bll.resultList = project.GetSupervisorMonthReportInfos(
                int.Parse(pageSize),int.Parse(pageIndex) - 1,sortFields,direction,str);

            return bll;
        }

        public int InsertSupervisorMonthReportInfo(SupervisorMonthReportInfo info)
        {
            return new Project().InsertSupervisorMonthReportInfo(info);
        }

        public int UpdateSupervisorMonthReportInfo(SupervisorMonthReportInfo info)
        {
            return new Project().UpdateSupervisorMonthReportInfo(info);
        }

        public int DeleteSupervisorMonthReportInfo(string id)
        {
            // int.Parse throws on a non-numeric id, so the request fails before the business layer
            // is called.
            return new Project().DeleteSupervisorMonthReportInfo(int.Parse(id));
        }

        public List<ProjectConstructInfo> GetPatrolProjectDoingBox(string type, string userid,string projectName,string projectNum)
        {
            // type and the optional name and number are forwarded unchanged; their meaning is set
            // by Project.GetPatrolProjectDoingBox.
            return new Project().GetPatrolProjectDoingBox(type, userid, projectName, projectNum);
        }

        public List<ProjectAndEAInfo> GetEAProjectDoingBox(string type, string userid)
        {
            return new Project().GetEAProjectDoingBox(type, userid);
        }

        public List<MobileProjectGeometry> GetMobileProjectGeometry(string userid, string type)
        {
            return new Project().GetMobileProjectGeometry(userid, type);

        }
        public RalveNia.DAL.Model.Rnt InsertElectronicAttendance(ElectronicAttendance info)
        {
            return new Project().InsertElectronicAttendance(info);

        }

        //工程实例箱类型
        private enum CaseBoxType
        {
            /// <summary>
            /// Numbered 0 to 3. getFlowProjectBox switches on these values and runs one business
            /// query per box.
            /// </summary>
            NewBox = 0,
            DoingBox = 1,
            DoneBox = 2,
            FinishBox = 3
        }
    }
}
