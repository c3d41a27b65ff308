using System.Collections.Generic;
using System.ServiceModel;
using MapgisCity_WorkFlowForm;
using RalveNia.DAL.Common_Model;

namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// 首页统计
    /// </summary>
    public class HomePage
    {
        /// <summary>
        /// MenuParams starts as an empty list so callers can add key/value pairs without a null
        /// check.
        /// </summary>
        public HomePage()
        {
            MenuId = "";
            SelectType = "";
            MenuParams = new List<CaseConfig>();

        }
        /// <summary>
        /// 菜单编码
        /// </summary>
        public string MenuId { get; set; }

        /// <summary>
        /// 选择类型
        /// </summary>
        public string SelectType { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public List<CaseConfig> MenuParams { get; set; }
        
    }

    /// <summary>
    /// 案件配置
    /// </summary>
    public class CaseConfig
    {
        /// <summary>
        /// Key and Value start empty, never null, after construction.
        /// </summary>
        public CaseConfig()
        {
            Key = "";
            Value = "";
        }
        /// <summary>
        /// 键
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }

    }

    

    /// <summary>
    /// 首页统计接口返回结构体
    /// </summary>
    public class MenuInfoReturns
    {
        /// <summary>
        /// Both counts start as the text "0" instead of empty, so a menu with no cases still shows
        /// a number.
        /// </summary>
        public MenuInfoReturns()
        {
            MenuId = "";
            flowName = "";
            Count = "0"; 
            Extend_Count = "0";
        }
        /// <summary>
        /// 菜单ID
        /// </summary>
        public string MenuId { get; set; }

        /// <summary>
        /// 流程名称
        /// </summary>
        public string flowName { get; set; }
        /// <summary>
        /// 待办案件个数（一级）
        /// </summary>
        public string Count { get; set; }

        /// <summary>
        /// 扩展案件（二级）
        /// </summary>
        public string Extend_Count { get; set; }
    }

}
