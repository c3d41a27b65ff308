/*
 * Holds the element and attribute names used in the XML of a flow definition file as static
 * strings, one string for each tag.
 */
using System;

namespace MelveTec.WorkFlowModel.FlowDesignSerializer
{
    /// <summary>
    /// XML辞典，用于整个流程定义文件XML中的标记
    /// </summary>
    internal class XmlDictionaryCompatible
    {
        /// <summary>
        /// All members are static, so an instance carries nothing and the constructor does nothing.
        /// </summary>
        public XmlDictionaryCompatible()
        {
        }

        /// <summary>
        /// The fields are public static and not readonly, so an assignment anywhere would change
        /// the tag text for every later reader.
        /// </summary>
        public static string WorkFlowProcesses = "WorkFlowProcesses";
        public static string WorkFlowProcess = "WorkFlowProcess";

        public static string Id = "Id";
        public static string Name = "Name";
        public static string ProcessHeader = "ProcessHeader";
        public static string Version = "Version";
        public static string Duration = "Duration";
        public static string Creator = "Creator";
        public static string Created = "Created";

        public static string CaseNoPrefix = "CaseNoPrefix";
        public static string SystemBelong = "SystemBelong";
        public static string Description = "Description";

        public static string Activities = "Activities";
        /// <summary>
        /// The value matches the field name, Activitie, exactly, so files must use that spelling.
        /// </summary>
        public static string Activitie = "Activitie";
        public static string Implementation = "Implementation";
        public static string Tool = "Tool";
        public static string ActualParameters = "ActualParameters";

        public static string ActualParameter = "ActualParameter";
        public static string Icon = "Icon";
        public static string Icon1 = "Icon1";

        public static string ExtendedAttributes = "ExtendedAttributes";
        public static string ExtendedAttribute = "ExtendedAttribute";

        public static string Value = "Value";

        public static string Transitions = "Transitions";
        public static string Transition = "Transition";

        /// <summary>
        /// From and To name the ends of a transition, and xpos and ypos hold position values.
        /// </summary>
        public static string From = "From";
        public static string To = "To";
        public static string xpos = "xpos";
        public static string ypos = "ypos";

        /// <summary>
        /// Several of these tag names, such as 规则ID, 分组, 退回标记 and 备注, are the same as column names
        /// in FLOWTEMPRLA.
        /// </summary>
        public static string 节点类型 = "节点类型";
        public static string 办理时限 = "办理时限";
        public static string 本节点协作标志 = "本节点协作标志";
        public static string 是否检查前面在办 = "是否检查前面在办";
        public static string 角色过滤深度 = "角色过滤深度";
        public static string 类型 = "类型";
        public static string 参照活动 = "参照活动";
        public static string 序号 = "序号";
        public static string 规则ID = "规则ID";
        public static string 分组 = "分组";
        public static string 退回标记 = "退回标记";
        public static string 备注 = "备注";


    }
}
