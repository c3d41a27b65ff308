/*
 * A tree node for a browser view. It carries display text, visibility, an icon class, drag and
 * drop flags, a path and menu settings, and children holds nested FileBrowser nodes to any depth.
 * clickType's documented values choose how a menu click opens its target, and menuType names the
 * menu to use. Nothing here checks that leaf agrees with whether children is empty.
 */
using System.Collections.Generic;

namespace CityServer.OMS
{
    /// <summary>
    /// FileBrowser 的摘要说明
    /// </summary>
    public class FileBrowser
    {

        /// <summary>
        /// 节点的主键值
        /// </summary>
        public string id;

        /// <summary>
        /// 节点的显示值
        /// </summary>
        public string text;//节点的显示值。

        /// <summary>
        /// 节点显示还是隐藏。
        /// </summary>
        public string visible;


        /// <summary>
        /// CSS样式。
        /// </summary>
        public string iconCls;
        /// <summary>
        /// 子节点的集合。
        /// </summary>
        public List<FileBrowser> children;//子节点的集合。


        /// <summary>
        /// 节点是否展开。
        /// </summary>
        public bool expanded;

        /// <summary>
        /// 节点是否为叶子节点。
        /// </summary>
        public bool leaf;//是否为叶子节点；


        /// <summary>
        /// 节点的描述。
        /// </summary>
        public string description;

        /// <summary>
        /// 允许拖动
        /// </summary>
        public bool allowDrag;

        /// <summary>
        /// 允许放置。
        /// </summary>
        public bool allowDrop;

        /// <summary>
        /// 可拖动。
        /// </summary>
        public bool draggable;

        /// <summary>
        /// IsTarget
        /// </summary>
        public bool isTarget;

        /// <summary>
        /// DragAttribute
        /// </summary>
        public string dragAttribute;

        /// <summary>
        /// path
        /// </summary>
        public string path;

        /// <summary>
        /// ContentMenuID 要用 的菜单的菜单ID，
        /// </summary>
        public string menuType;//要用的菜单的菜单ID，


        /// <summary>
        /// 菜单单击类型。
        /// WL:只是打开一个窗口
        /// WLMAP：只是打开一个窗口并且把当前的地图图名传递到目标窗口
        /// JSJS:一个JS 方法，然后用去调用一个窗口。
        /// JS:无任何显示的JS方法直接被调用。
        /// </summary>
        public string clickType;// 菜单单击类型。
       
        /// <summary>
        /// Starting with an empty children list lets nodes be added at once and makes a leaf
        /// serialize as an empty array rather than null.
        /// </summary>
        public FileBrowser()
        {
            this.children = new List<FileBrowser>();
        }

    }
}
