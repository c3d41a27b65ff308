using System.Collections.Generic;

namespace TelnoDex
{
    /// <summary>
    /// 事件列表
    /// </summary>
    public class EventInfoList
    {
        /// <summary>
        /// Both lists start empty, so an empty result serializes as empty arrays rather than null.
        /// </summary>
        public EventInfoList()
        {
            infos = new List<EventInfo>();
            ColumnAlias = new List<DynamicColumnAlias>();
        }
        /// <summary>
        /// 事件列表
        /// </summary>
        public List<EventInfo> infos { get; set; }
        /// <summary>
        /// 动态列中文名列表。先显示用户身份字段，后显示 字段组业务字段
        /// </summary>
        public List<DynamicColumnAlias> ColumnAlias { get; set; }
    }
    /// <summary>
    /// 事件详细信息
    /// </summary>
    public class EventInfo
    {
        /// <summary>
        /// Every string starts as an empty string, so a record with no picture, audio or position
        /// sends "" rather than null.
        /// </summary>
        public EventInfo() {
            ID = "";
            EventCode = "";
            Picture = "";
            Audio = "";
            Position = "";
            EquipmentCode = "";
            EquipmentLayer = "";
            // ColumnValue is meant to pair with the FieldName entries of
            // EventInfoList.ColumnAlias, so each value can be matched to its display title by
            // name.
            ColumnValue = new List<DynamicColumnValue>();
        }
        public string ID { get; set; }
        /// <summary>
        /// 事件编号统一用 EventCode 表示
        /// </summary>
        public string EventCode { get; set; }
        public string Picture { get; set; }
        public string Audio { get; set; }
        /// <summary>
        /// 地图定位XY串.格式："XY=113.321343,23.32121212#113.321343,23.32121212"
        /// </summary>
        public string Position { get; set; }
        /// <summary>
        /// 绑定设备编码
        /// </summary>
        public string EquipmentCode { get; set; }
        /// <summary>
        /// 绑定设备图层
        /// </summary>
        public string EquipmentLayer { get; set; }
        /// <summary>
        /// 字段名称和字段值
        /// </summary>
        public List<DynamicColumnValue> ColumnValue { get; set; }
    }
    /// <summary>
    /// 动态内容。用于储存数据库的列值
    /// </summary>
    public class DynamicColumnValue
    {
        /// <summary>
        /// FieldName and FieldValue are never null after construction, so callers can compare them
        /// without a null guard.
        /// </summary>
        public DynamicColumnValue()
        {
            FieldName = "";
            FieldValue = "";
        }
        /// <summary>
        /// 字段名称
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// 字段内容
        /// </summary>
        public string FieldValue { get; set; }
    }
    /// <summary>
    /// 动态列标题：显示时中文名，传输时使用英文字段名
    /// </summary>
    public class DynamicColumnAlias
    {
        /// <summary>
        /// FieldName is the English name used when transmitting data; FieldAlias is the Chinese
        /// title shown to the user.
        /// </summary>
        public DynamicColumnAlias()
        {
            FieldName = "";
            FieldAlias = "";
        }
        /// <summary>
        /// 输出时使用：字段名
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// 字段别名
        /// </summary>
        public string FieldAlias { get; set; }
    }
}
