using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.XPath;
namespace Peldavia.MapGISCitySvr.Security
{
    /// <summary>
    /// 菜单节点
    /// </summary>
    [DataContract]
    public class MenuNode
    {
        /// <summary>
        /// 菜单节点id
        /// </summary>
        [DataMember(Order = 1)]
        public string menuID { get; set; }

        /// <summary>
        /// 菜单节点名称
        /// </summary>
        [DataMember(Order=2)]
        public string menuName { get; set; }

        /// <summary>
        /// 菜单视图
        /// </summary>
        [DataMember(Order = 3)]
        public string menuView { get; set; }

        /// <summary>
        /// 显示菜单icon,为空则为显示菜单名称，菜单视图为toolbar则显示按钮图片
        /// </summary>
        [DataMember(Order = 4)]
        public string icon { get; set; }

        /// <summary>
        /// 菜单位置，离左边距多远
        /// </summary>
        [DataMember(Order = 5)]
        public string left { get; set; }

        /// <summary>
        /// 菜单位置，离上边距多远
        /// </summary>
        [DataMember(Order = 6)]
        public string top { get; set; }

        /// <summary>
        /// 菜单位置，离右边距多远
        /// </summary>
        [DataMember(Order = 7)]
        public string right { get; set; }

        /// <summary>
        /// 菜单位置，离下边距多远
        /// </summary>
        [DataMember(Order = 8)]
        public string bottom { get; set; }

        /// <summary>
        /// 菜单节点的url链接
        /// </summary>
        [DataMember(Order = 9)]
        public string url { get; set; }

        /// <summary>
        /// 菜单节点的配置参数
        /// </summary>
        [DataMember(Order = 10)]
        public string config { get; set; }

        /// <summary>
        /// 快捷按钮分组
        /// </summary>
        [DataMember(Order=11)]
        public string buttonGroup {get;set;}

        /// <summary>
        /// 分组label
        /// </summary>
        [DataMember(Order = 12)]
        public string groupLabel { get; set; }

        /// <summary>
        /// indexOrder用于排序，0为显示门户地图，其他排序使用indexOrder的数值排序:1，2...（不连续时会出现问题）
        /// </summary>
        [DataMember(Order = 13)]
        public string indexOrder { get; set; }

        /// <summary>
        /// 子节点集合
        /// </summary>
        [DataMember(Order = 14)]
        public List<MenuNode> children { get; set; }
    }
}
