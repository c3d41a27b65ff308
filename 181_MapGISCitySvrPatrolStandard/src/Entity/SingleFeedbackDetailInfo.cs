using System.Collections.Generic;

namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 单个反馈详细描述格式：所有的字段名、值和类型
    /// </summary>
    public class SingleFeedbackDetailInfo
    {
        /// <summary>
        ///  单个反馈字段名
        /// </summary>
        public List<string> fieldNames;

        /// <summary>
        ///  单个反馈字段值
        /// </summary>
        public List<string> fieldValues;

        /// <summary>
        ///  单个反馈字段类型
        /// </summary>
        public List<string> fieldTypes;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SingleFeedbackDetailInfo()
        {
            // All three lists start empty and are parallel: the item at index i of each list
            // describes the same field, so entries must be added to all three together to keep
            // them aligned.
            fieldNames = new List<string>();
            fieldValues = new List<string>();
            fieldTypes = new List<string>();
        }
    }
}
