/*
 * Serializable record of an event link: plan ID, plan table name, event number, a GUID that ties
 * several feedback records together, and two parallel lists of linked field names and values,
 * which ReportEventLink writes as one row per index.
 */
using System;
using System.Collections.Generic;

namespace Plug.Mobile
{
    /// <summary>
    /// 事件联动信息
    /// </summary>
    [Serializable]
    public class EventLink
    {
        public int PlanID { get; set; }

        /// <summary>
        /// 计划表名称
        /// </summary>
        public string Table { get; set; }
        /// <summary>
        /// 事件编号
        /// </summary>
        public string EventNo { get; set; }
        /// <summary>
        /// 事件GUID，用于关联多个反馈
        /// </summary>
        public string GUID { get; set; }
        /// <summary>
        /// 关联字段名称
        /// </summary>
        private List<string> fieldName = new List<string>();
        /// <summary>
        /// 关联字段名称集
        /// </summary>
        /// <value>关联字段名称</value>
        /// <returns>返回关联字段名称集</returns>
        /// <remarks>每个反馈值对应一个唯一的反馈字段和字段值</remarks>
        public List<string> FieldName
        {
            // Both lists start empty rather than null. FieldName's count drives ReportEventLink's
            // insert loop, so FiledValue needs at least as many entries as FieldName.
            get { return fieldName; }
            set { fieldName = value; }
        }
        /// <summary>
        /// 关联字段值
        /// </summary>
        private List<string> filedValue = new List<string>();
        /// <summary>
        /// 关联字段值集
        /// </summary>
        /// <value>关联字段值</value>
        /// <returns>返回关联字段值集</returns>
        /// <remarks>每个反馈值对应一个唯一的反馈字段和字段值</remarks>
        public List<string> FiledValue
        {
            get { return filedValue; }
            set { filedValue = value; }
        }
    }
}
