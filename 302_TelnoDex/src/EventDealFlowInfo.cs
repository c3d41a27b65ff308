using System.Collections.Generic;
using System.Data;

namespace TelnoDex
{
    /// <summary>
    /// 处理流程需要用的对象
    /// </summary>
    public class DealFlowInfo
    {
        /// <summary>
        /// 可编辑的字段
        /// </summary>
        public string EditableFields;

        /// <summary>
        /// 事件反馈页面
        /// </summary>
        public string WebDealView;
        /// <summary>
        /// 是否是反馈信息 [1]:反馈信息
        /// </summary>
        public int IsFeedback;

        /// <summary>
        /// 样式，配置的html内容
        /// </summary>
        public string ShowCss;

        /// <summary>
        /// 流程节点信息
        /// </summary>
        public FlowNodeMeta EventInfo;

        /// <summary>
        /// 配置的待办处理信息
        /// </summary>
        public List<FlowInfoConfig> FlowInfoConfig;
        /// <summary>
        /// 辅助模块
        /// </summary>
        public List<AssistModule> AssistModules;
        /// <summary>
        /// The node meta and both lists are created up front, so the response never holds null
        /// collections. IsFeedback is 1 for feedback data and 0 by default.
        /// </summary>
        public DealFlowInfo()
        {
            EditableFields = "";
            WebDealView = "";
            IsFeedback = 0;
            ShowCss = "";
            EventInfo = new FlowNodeMeta();
            FlowInfoConfig = new List<FlowInfoConfig>();
            AssistModules = new List<AssistModule>();
        }
    }
    /// <summary>
    /// 处理流程配置
    /// </summary>
    public class FlowConfigData
    {
        /// <summary>
        /// 查询表
        /// </summary>
        public DataTable eventTable;
        /// <summary>
        /// 处理信息表
        /// </summary>
        public string caseTableName;
        /// <summary>
        /// 头部信息
        /// </summary>
        public string header;
    }
}
