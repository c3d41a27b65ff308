using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 巡检完成界面Datagrid的内容
    /// </summary>
    public class FeedBackRow
    {
        /// <summary>
        /// 分组名
        /// </summary>
        public string GroupName
        {
            get; set;
        }

        /// <summary>
        /// 内容
        /// </summary>
        public string Word
        {
            get; set;
        }

        /// <summary>
        /// 字段数据类型
        /// </summary>
        public string DataType
        {
            get; set;
        }

        public string MetaTableName
        {
            get; set;
        }

        /// <summary>
        /// 反馈属性标题
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 反馈属性可否为空
        /// </summary>
        public bool CanBeNull { get; set; }

        /// <summary>
        /// 反馈属性默认值
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// 该字段是否可以触发事件
        /// </summary>
        public bool CanActiveEvent
        {
            // Only marks that this row may raise an event report. ActiveCondition and EventWord
            // are plain text, and nothing here evaluates the condition against Value.
            get;set;
        }

        /// <summary>
        /// 字段内容
        /// </summary>
        public string Value
        {
            // Value is always a string whatever DataType says. Conversion is left to whoever reads
            // it. Images and ImageUrls below are independent.
            get; set;
        }



        /// <summary>
        /// 事件触发条件
        /// </summary>
        public string ActiveCondition
        {
            get; set;
        }

        /// <summary>
        /// 事件报送模板内对应的内容
        /// </summary>
        public string EventWord
        {
            get;set;
        }
        /// <summary>
        /// 图片字典内容
        /// </summary>
        public byte[] Images { get; set; }
        /// <summary>
        /// 本地图片路径
        /// </summary>
        public List<string> ImageUrls { get; set; }
    }
}
