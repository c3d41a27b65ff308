/*
 * Gathers in one place the names used as keys for the flow design XML, as public static string
 * fields of an internal class. Each value is spelled exactly like its field name, except WorkFlows
 * and WorkFlow, whose values are lowercase and belong to the older file format at the end. The
 * fields are not readonly, so an assignment anywhere in the assembly changes the key for every
 * later reader in the process. The class holds no per-instance data.
 */
using System;

namespace MelveTec.WorkFlowModel.FlowDesignSerializer
{
    /// <summary>
    /// XPDL字典类
    /// 定义xpdl的key
    /// </summary>
    internal class XmlDictionary
    {
        /// <summary>
        /// The constructor is empty; every member is static, so reading a key needs no instance.
        /// </summary>
        public XmlDictionary()
        {
            
        }

        public static string Version = "Version";//流程xpdl文件的版本号
        public static string WorkFlowProcesses = "WorkFlowProcesses";//部  根结点
        public static string WorkFlowProcess = "WorkFlowProcess";//部 流程节点

        /// <summary>
        /// XML names are case-sensitive, so this "Id" and the older-format "id" below are different
        /// keys.
        /// </summary>
        public static string Id = "Id";//流程/活动id
        public static string Code = "Code";//流程编码
        public static string Name = "Name";//流程名字
        public static string AcessLevel = "AcessLevel";
        public static string ProcessHeader = "ProcessHeader";
        public static string DurationUnit = "DurationUnit"; //时间单位
        public static string PRIVATE = "PRIVATE";
        public static string D = "D";
        public static string Duration = "Duration";
        public static string Creator = "Creator";
        public static string CreatedDate = "CreatedDate";
        public static string CaseNoPrefix = "CaseNoPrefix";
        public static string Catalog = "Catalog"; //流程实例

        /// <summary>
        /// FormalParameters is shared by process and activity elements, while ActualParameters
        /// further down has a singular ActualParameter for its entries.
        /// </summary>
        public static string FormalParameters = "FormalParameters";//流程/活动形式参数
        public static string DataFields = "DataFields";
        public static string Participants = "Participants";//参与者
        public static string Description = "Description";
        public static string Remark = "Remark";

        public static string Activities = "Activities";//活动
        public static string Activity = "Activity";//活动节
        public static string TopologyId = "TopologyId";//活动拓扑id
        public static string Performer = "Performer";//活动的执行者
        /// <summary>
        /// These coordinate keys are lowercase, unlike most keys here, and must be matched with
        /// that exact case.
        /// </summary>
        public static string xpos = "xpos";//x坐标
        public static string ypos = "ypos";//y坐标


        public static string ActivityType = "ActivityType"; //活动类型
        public static string Subflow = "Subflow";
        public static string TimeLimit = "TimeLimit";
        public static string WarningTimeLimit = "WarningTimeLimit";
        public static string UseTimeLimit = "UseTimeLimit";
        public static string CooperateFlag = "CooperateFlag";
        public static string CheckFinish = "CheckFinish";
        public static string CheckSync = "CheckSync";
        public static string AllowBack = "AllowBack";
        public static string AllowAppend = "AllowAppend";
        public static string RoleFilterType = "RoleFilterType";
        public static string RoleFilterDepth = "RoleFilterDepth";
        public static string RoleFilterReference = "RoleFilterReference";

        public static string Implementation = "Implementation";
        /// <summary>
        /// Task names an element, whereas TaskName and TaskURL below hold the task's name and page
        /// address.
        /// </summary>
        public static string Task = "Task";
        public static string ActualParameters = "ActualParameters";//实际参数
        public static string ActualParameter = "ActualParameter";
        public static string Icon = "Icon";
        public static string ExtendedAttributes = "ExtendedAttributes";
        public static string ExtendedAttribute = "ExtendedAttribute";
        public static string Value = "Value";
        public static string Type = "Type";
        public static string APPLICATION = "APPLICATION";//应用
        public static string TaskName = "TaskName";//任务名
        public static string TaskURL = "TaskURL";//任务页面URL
        public static string ViewName = "ViewName";//视图 (留作查看状态任务事件回掉函数)

        public static string Transitions = "Transitions";

        /// <summary>
        /// Each Transition is referenced by its From and To keys, with the optional bend points
        /// stored under Path.
        /// </summary>
        public static string Transition = "Transition";//拓扑连线

        public static string From = "From";//起点
        public static string To = "To";//终点
        /// <summary>
        /// For example, "10,20;30,40" holds two points, with semicolons between points and a comma
        /// between x and y.
        /// </summary>
        public static string Path = "Path";//路点坐标集合“X1,y1;X2,y2;X3,y3;.。。
        public static string RuleId = "RuleId";
        public static string GroupId = "GroupId";
        public static string DrawBack = "DrawBack";
        public static string Expression = "Expression";


        #region 旧版本的xpdl文件识别
        /// <summary>
        /// These lowercase names are kept separately from WorkFlowProcesses and WorkFlowProcess, so
        /// reading an older-format file means checking this second set of names.
        /// </summary>
        public static string WorkFlows = "workflows";
        public static string WorkFlow = "workflow";
        public static string name = "name";
        public static string id = "id";
        #endregion
   
    }
}
