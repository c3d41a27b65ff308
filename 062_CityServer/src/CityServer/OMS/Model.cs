using System.Collections.Generic;

namespace CityServer.OMS
{
    // The items of 062's result classes and the types its contract names, which no part holds;
    // written from their callers with what those callers use. Items that only the service's
    // operations fill get their members with those operations.

    /// <summary>
    /// One mobile setting (SYSDATADICTIONARY node, or a mobile_config.json entry); two settings are
    /// the same setting when their keys are.
    /// </summary>
    public class MobileKeyValuePair
    {
        public int id;
        public string Key;
        public string Value;
        public string Label;
        public string Description;

        public override bool Equals(object obj)
        {
            var other = obj as MobileKeyValuePair;
            return other != null && other.Key == Key;
        }

        public override int GetHashCode()
        {
            return Key == null ? 0 : Key.GetHashCode();
        }
    }

    /// <summary>
    /// One layer of a mobile map (CIV_MOBILE_METADATA).
    /// </summary>
    public class MobileMapConfig
    {
        public string MapName;
        public string LayerName;
        public bool IsEquipment;
        public string HighlightField;
        public string FieldList;
    }

    /// <summary>
    /// The start of a mobile map solution's map: its extent, vector service and whether the
    /// vector service is queried online.
    /// </summary>
    public class MobileMapInitItem
    {
        public string name;
        public string fullextent;
        public string vectorService;
        public string isVectorQueryOnline;
    }
    public class MobileGetLayerOrderItem
    {
        public string guid;
        public string name;
        public string label;
    }
    /// <summary>
    /// A mobile menu (SYSMENUTREE: alias NODENAME, name PAGEURL, icon DEFAULTIMGURL) and the
    /// roles it is granted to.
    /// </summary>
    public class MobileGetSubMenuResultItem
    {
        public string menuID;
        public string parentID;
        public string menuAlias;
        public string menuName;
        public string menuIcon;
        public string relatedRoleList;
        public string relatedRoleNameList;
    }
    public class MobileGetLayerListItem
    {
        public string layerName;
        public bool isEquipment;
        public string highlightField;
    }
    public class MobileGetFieldListItem
    {
        public string fieldName;
        public bool isHighlight;
    }
    public class MobileGetRoleListPlainItem
    {
        public string roleID;
        public string roleName;
        public string group;
        public string description;
    }
    public class MobileCommonItem
    {
        public string text;
        public string value;
    }
    public class MobileFindUserResultItem
    {
        public string OUID;
        public string OUName;
        public string loginName;
        public string userName;
        public string userID;
        public string version;
    }
    public class CommonItem { }
    public partial class Web4ModuleTreeItem { }
    public partial class MapMenuInfo { }
}
