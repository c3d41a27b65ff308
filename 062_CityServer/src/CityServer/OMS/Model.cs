using System.Collections.Generic;

namespace CityServer.OMS
{
    // The items of 062's result classes and the types its contract names, which no part holds;
    // written from their callers with what those callers use. Items that only the service's
    // operations fill have no members yet.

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

    public class MobileMapInitItem { }
    public class MobileGetLayerOrderItem { }
    public class MobileGetSubMenuResultItem { }
    public class MobileGetLayerListItem { }
    public class MobileGetFieldListItem { }
    public class MobileGetRoleListPlainItem { }
    public class MobileCommonItem { }
    public class MobileFindUserResultItem { }
    public class CommonItem { }
    public partial class Web4ModuleTreeItem { }
    public partial class MapMenuInfo { }
}
