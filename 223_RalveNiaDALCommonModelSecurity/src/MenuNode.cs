/*
 * Describes one node of a menu tree that is sent through data contracts, with helpers that read
 * it. Children link downward and are serialized; parentMenu and parentMenuID link upward but carry
 * no DataMember, so they stay out of the contract. IsMenuGroup and GetModuleName read url, and
 * GetRootNode walks parentMenu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RalveNia.DAL.Common_Model.Security
{
    /// <summary>
    /// 菜单节点信息
    /// </summary>
    [DataContract]
    public class MenuNode
    {
        /// <summary>
        /// 菜单ID
        /// </summary>
        [DataMember(Order = 1)]
        public string menuID { get; set; }
        /// <summary>
        /// 菜单名称
        /// </summary>
        [DataMember(Order = 2)]
        public string menuName { get; set; }
        /// <summary>
        /// 菜单图标
        /// </summary>
        [DataMember(Order = 3)]
        public string icon { get; set; }
        /// <summary>
        /// 菜单跳转链接
        /// </summary>
        [DataMember(Order = 4)]
        public string url { get; set; }
        /// <summary>
        /// 菜单在同级节点中的排序
        /// </summary>
        [DataMember(Order = 5)]
        public string indexOrder { get; set; }
        /// <summary>
        /// 菜单是否可见
        /// </summary>
        [DataMember(Order = 6)]
        public string visible { get; set; }

        /// <summary>
        /// 父菜单的菜单ID
        /// </summary>
        public string parentMenuID { get; set; }
        /// <summary>
        /// 父菜单的实体
        /// </summary>
        public MenuNode parentMenu { get; set; }

        /// <summary>
        /// 子菜单列表
        /// </summary>
        [DataMember(Order = 7)]
        public List<MenuNode> children { get; set; }

        /// <summary>
        /// Every string starts empty and children starts as an empty list, so a new node can take
        /// children and go through the url helpers; parentMenu null makes it a root.
        /// </summary>
        public MenuNode()
        {
            this.menuID = string.Empty;
            this.menuName = string.Empty;
            this.url = string.Empty;
            this.icon = string.Empty;
            this.indexOrder = string.Empty;
            this.visible = string.Empty;
            this.parentMenu = null;
            this.parentMenuID = string.Empty;
            this.children = new List<MenuNode>();
        }
        /// <summary>
        /// 控制功能菜单触发加载页面还是无实际作用的菜单组
        /// </summary>
        /// <returns></returns>
        public bool IsMenuGroup()
        {
            // A null, empty or whitespace-only url, such as "  ", makes the node a group with no
            // page.
            return string.IsNullOrWhiteSpace(this.url);
        }

        /// <summary>
        /// 获取模块标识：不包括url中链接地址参数
        /// </summary>
        /// <returns></returns>
        public string GetModuleName()
        {
            // The query part is cut only when url has a '?', so "page/list?id=3" gives
            // "page/list".
            if (!string.IsNullOrWhiteSpace(this.url) && this.url.Contains("?"))
            {
                string t = this.url.Split('?')[0];
                // For "?id=3" the part before '?' is empty, so the full url is returned instead.
                if (!string.IsNullOrWhiteSpace(t))
                {
                    return t;
                }
            }
            return this.url;
        }
        /// <summary>
        /// Follows parentMenu upward; a node whose parentMenu is null returns itself.
        /// </summary>
        public MenuNode GetRootNode()
        {
            MenuNode node = this;
            while (node.parentMenu != null)
            {
                node = node.parentMenu;
            }
            return node;
        }
    }
}
