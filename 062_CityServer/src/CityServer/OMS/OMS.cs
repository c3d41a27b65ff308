/*
 * Declares plain data holders for mobile-side results: module and menu trees, plus layer, field,
 * role, user and online-map lists. Each class has only public fields, and each constructor does
 * nothing but create an empty list, so a new instance never holds a null collection and callers
 * can add to it at once. Tree types nest through a children list of their own type, so they can go
 * to any depth. Most result types derive from BaseResult; GetUserList does not.
 */
using System.Collections.Generic;
using CityServer.DataTypes;
using CityServer.Json;
using Peldavia.CQ.Common.Utility;
using MongoDB.Driver;
using MongoDB.Bson;
using Peldavia.Cache;
using Peldavia.CityPublish.DataExchange;
using SyraTix;
using Peldavia.Cache.MSCache;

namespace CityServer.OMS
{
    /// <summary>
    /// One node of a module tree. The children list holds further nodes, while leaf, expanded and
    /// the drag flags are separate booleans set by whoever builds the tree, with nothing tying leaf
    /// to an empty children list.
    /// </summary>
    public class MobileModuleTreeItem
    {
        public string id;
        public string text;
        public string code;
        public string level;
        /// <summary>
        /// visible is a string rather than a bool, so its allowed values depend on the code that
        /// fills it.
        /// </summary>
        public string visible;
        public string iconCls;

        public List<MobileModuleTreeItem> children;
        public bool expanded;
        public bool leaf;
        public bool allowDrag;
        public bool allowDrop;
        public bool draggable;
        public bool isTarget;
        public string dragAttribute;
        public string file;

        public string roleID;
        public string group;
        public string description;
        public string menuID;
        public string menuType;
        public string clickType;

        public MobileModuleTreeItem()
        {
            children = new List<MobileModuleTreeItem>();
        }
    }

    public class MobileMapInitResult : BaseResult
    {
        public List<MobileMapInitItem> results;
        public MobileMapInitResult()
        {
            results = new List<MobileMapInitItem>();
        }
    }

    public class MobileGetLayerOrderResult : BaseResult
    {
        /// <summary>
        /// totalProperty is a separate count that nothing here ties to root.Count, so whoever fills
        /// the result must set it.
        /// </summary>
        public int totalProperty;
        public List<MobileGetLayerOrderItem> root;
        public MobileGetLayerOrderResult()
        {
            root = new List<MobileGetLayerOrderItem>();
        }
    }

    public class MobileMenuItem
    {
        public string MenuID;
        /// <summary>
        /// parentID refers to another item by string, while the nested children list holds the same
        /// kind of link, and nothing here checks that the two agree.
        /// </summary>
        public string parentID;
        public string Alias;
        public string Name;
        public string Icon;
        public string visible;

        public List<MobileMenuItem> children;

        public MobileMenuItem()
        {
            children = new List<MobileMenuItem>();
        }
    }

    public class MobileGetSubMenuResult : BaseResult
    {
        public List<MobileGetSubMenuResultItem> root;
        public int totalProperty;
        public MobileGetSubMenuResult()
        {
            root = new List<MobileGetSubMenuResultItem>();
        }
    }

    public class MobileGetMenuByRoleResult : BaseResult
    {
        //移动端首页名称
        public string mobileTitle;
        public List<MobileGetMenuByRoleItem> root;
        public MobileGetMenuByRoleResult()
        {
            root = new List<MobileGetMenuByRoleItem>();
        }
    }
    public class MobileGetMenuByRoleItem
    {
        public string id;
        public string text;
        /// <summary>
        /// The @ prefix lets the C# keyword checked serve as the field name.
        /// </summary>
        public bool @checked;
        public string name;
        public string type;

        public List<MobileGetMenuByRoleItem> children;

        public MobileGetMenuByRoleItem()
        {
            children = new List<MobileGetMenuByRoleItem>();
        }
    }

    public class MobileGetLayerListResult : BaseResult
    {
        public List<MobileGetLayerListItem> root;
        public int totalProperty;
        public MobileGetLayerListResult()
        {
            root = new List<MobileGetLayerListItem>();
        }
    }

    public class MobileGetFieldListResult : BaseResult
    {
        public List<MobileGetFieldListItem> root;
        public int totalProperty;
        public MobileGetFieldListResult()
        {
            root = new List<MobileGetFieldListItem>();
        }
    }

    public class MobileGetRoleListPlainResult : BaseResult
    {
        public List<MobileGetRoleListPlainItem> list;
        public MobileGetRoleListPlainResult()
        {
            list = new List<MobileGetRoleListPlainItem>();
        }
    }

    public class OnlineMapList : BaseResult
    {
        public List<MobileCommonItem> root;
        public OnlineMapList()
        {
            root = new List<MobileCommonItem>();
        }
    }

    public class MobileGetUserByKeyResult : BaseResult
    {
        public int totalProperty;
        public List<MobileFindUserResultItem> root;
        public MobileGetUserByKeyResult()
        {
            root = new List<MobileFindUserResultItem>();
        }
    }

    /// <summary>
    /// Unlike the other list results, this class has no BaseResult base, so it carries only the
    /// count and the user list.
    /// </summary>
    public class GetUserList
    {
        public int totalProperty;
        public List<UserItem> root;
        public GetUserList()
        {
            root = new List<UserItem>();
        }
    }
}
