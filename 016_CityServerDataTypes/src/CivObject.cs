/*
 * Holds the string keys and lookup tables for civic feature types, a generic attribute bag, data
 * source codes and a per-layer feature set that can be serialized. CivFeatureMetaType keeps the
 * metatype strings for the gas municipal, drainage and gas-element groups. GetTypeByAliasName maps
 * a Chinese display alias to one of those strings. Three pairs of index methods map a result-layer
 * index to a metatype and to its display name. Both methods of a pair share one numbering, and
 * neither checks the other, so they must be called with the same index. Unknown aliases and
 * out-of-range indices give an empty string, not an exception.
 */
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
	/// <summary>
	/// CivObject has no typed members; all of its data lives as named entries in the attributes
	/// dictionary.
	/// </summary>
	public class CivObject
	{
		/// <summary>
		/// The class never initializes this field, so it is null until a caller assigns a
		/// dictionary.
		/// </summary>
		public IDictionary<string, object> attributes;
	}
    /// <summary>
    /// 市政要素类型
    /// </summary>
    [DataContract(Namespace = "http://www.pipeline.example/civ")]
	public class CivFeatureMetaType
	{

        #region 燃气市政专业

        /// <summary>
        /// 关断
        /// 
        /// </summary>
        public const string JSRQAPP_PROP_SWITCH = "civFeatureMetaTypeSwitch";
        /// <summary>
        /// 关断影响
        /// </summary>
        public const string JSRQAPP_PROP_SWIEFFECT = "civFeatureMetaTypeSwieffect";
        /// <summary>
        /// 资源
        /// </summary>
        public const string JSRQAPP_PROP_RESCENTER = "civFeatureMetaTypeRescenter";
        /// <summary>
        /// 附属物
        /// </summary>
        public const string JSRQAPP_PROP_ATTACH = "civFeatureMetaTypeAttach";
        /// <summary>
        /// 装卸
        /// </summary>
        public const string JSRQAPP_PROP_RESSTOP = "civFeatureMetaTypeResstop";
        /// <summary>
        /// 消防
        /// </summary>
        public const string JSRQAPP_PROP_HYDRANT = "civFeatureMetaTypeHydrant";
        /// <summary>
        /// 加压站
        /// </summary>
        public const string JSRQAPP_PROP_BOOSTER = "civFeatureMetaTypeBooster";
        /// <summary>
        /// 测压
        /// </summary>
        public const string JSRQAPP_PROP_MONITOR = "civFeatureMetaTypeMonitor";
        #endregion

        #region 排水市政专业
        /// <summary>
        /// 泵站
        /// </summary>
        public const string PSAPP_PROP_PUMP = "civFeatureMetaTypePump";
        /// <summary>
        /// 污水厂
        /// </summary>
        public const string PSAPP_PROP_DEAL = "civFeatureMetaTypeDeal";
        /// <summary>
        /// 排水户
        /// </summary>
        public const string PSAPP_PROP_USER = "civFeatureMetaTypeUser";
        /// <summary>
        /// 溢流阀
        /// </summary>
        public const string PSAPP_PROP_YLF = "civFeatureMetaTypeYLF";
        /// <summary>
        /// 雨水口
        /// </summary>
        public const string PSAPP_PROP_YSK = "civFeatureMetaTypeYSK";
        /// <summary>
        /// 检查井
        /// </summary>
        public const string PSAPP_PROP_JCJ = "civFeatureMetaTypeJCJ";
        /// <summary>
        /// 排放口
        /// </summary>
        public const string PSAPP_PROP_OUT = "civFeatureMetaTypeOUT";

        #endregion

        #region 燃气要素

        /// <summary>
        /// 工商业用户
        /// </summary>
        public const string RQAPP_PROP_BIGUSER = "civFeatureMetaTypeBigUser";
        /// <summary>
        /// 民用用户
        /// </summary>
        public const string RQAPP_PROP_SMALLUSER = "civFeatureMetaTypeSmallUser";
        /// <summary>
        /// 加压站/调压柜
        /// </summary>
        public const string RQAPP_PROP_BOOSTER = "civFeatrueMetaTypeBooster";
        /// <summary>
        /// 气源点
        /// </summary>
        public const string RQAPP_PROP_GASRES = "civFeatureMetaTypeGasRes";
        /// <summary>
        /// 阀门
        /// </summary>
        public const string RQAPP_PROP_VALVE = "civFeatrureMetaTypeValve";
        /// <summary>
        /// 影响设备
        /// </summary>
        public const string RQAPP_PROP_EFFECTDEV = "civFeatureMetaTypeEffectDev";
        #endregion


        #region 燃气专业------中压
        /// <summary>
        /// 根据别名得到类型名
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetTypeByAliasName(string name)
        {
            // Matching is exact and ordinal on the whole string. An alias worded like a constant's
            // summary, such as "关断" instead of "关断特性", falls to default. For example, "测压点"
            // returns "civFeatureMetaTypeMonitor".
            switch (name)
            {
                case "关断特性":
                    return JSRQAPP_PROP_SWITCH;
                case "关断影响":
                    return JSRQAPP_PROP_SWIEFFECT;
                case "资源中心":
                    return JSRQAPP_PROP_RESCENTER;
                case "管线附件":
                    return JSRQAPP_PROP_ATTACH;
                case "资源装卸":
                    return JSRQAPP_PROP_RESSTOP;
                case "消防设施":
                    return JSRQAPP_PROP_HYDRANT;
                case "调压设施":
                    return JSRQAPP_PROP_BOOSTER;
                case "测压点":
                    return JSRQAPP_PROP_MONITOR;
                case "泵站":
                    return PSAPP_PROP_PUMP;
                case "污水厂":
                    return PSAPP_PROP_DEAL;
                case "排水户":
                    return PSAPP_PROP_USER;
                case "溢流阀":
                    return PSAPP_PROP_YLF;
                case "雨水口":
                    return PSAPP_PROP_YSK;
                case "检查井":
                    return PSAPP_PROP_JCJ;
                case "排放口":
                    return PSAPP_PROP_OUT;
                case "工商户":
                    return RQAPP_PROP_BIGUSER;
                case "民用户":
                    return RQAPP_PROP_SMALLUSER;
                // "调压设施" above returns JSRQAPP_PROP_BOOSTER, and this alias returns
                // RQAPP_PROP_BOOSTER. The two constants hold different strings, so the two aliases
                // resolve to separate types.
                case "调压器":
                    return RQAPP_PROP_BOOSTER;
                case "气源":
                    return RQAPP_PROP_GASRES;
                case "阀门":
                    return RQAPP_PROP_VALVE;
                case "影响设备":
                    return RQAPP_PROP_EFFECTDEV;
                default:
                    // A null name also lands here, because a switch on a null string matches no
                    // case. Callers detect an unknown alias by the empty result, not by null.
                    return "";
            }
        }
        /// <summary>
        /// 得到事件操作图层metatype
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetIncidentOperMetaType(int index)
        {
            // Indices 0 through 10 select the layers of an incident analysis result. Entries 1, 2,
            // 5 and 6 reuse gas municipal constants, and the rest are literals with no constant in
            // this class. GetIncidentOperMetaTypeName shares this numbering: index 3 gives
            // "civFeatureMetaTypePipeLine" here and "受影响管段" there.
            switch (index)
            {
                case 0:
                    return "civFeatureMetaTypeIncidentPoint";
                case 1:
                    return CivFeatureMetaType.JSRQAPP_PROP_SWITCH;
                case 2:
                    return CivFeatureMetaType.JSRQAPP_PROP_SWIEFFECT;
                case 3:
                    return "civFeatureMetaTypePipeLine";
                case 4:
                    return "civFeatureMetaTypeRegionResult";
                case 5:
                    return CivFeatureMetaType.JSRQAPP_PROP_RESSTOP;
                case 6:
                    return CivFeatureMetaType.JSRQAPP_PROP_RESCENTER;
                case 7:
                    return "civFeatureMetaTypeInvalidateSwitch";
                case 8:
                    return "civFeatureMetaTypeShouldOpenSwitch";
                case 9:
                    return "civFeatureMetaTypeAssistSwitch";
                case 10:
                    return "civFeatureMetaTypeClosedSwitch";
            }

            // Reached for any index outside 0–10, negatives included.
            return string.Empty;
        }

        /// <summary>
        /// 得到事件操作图层metatype name----中压
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetIncidentOperMetaTypeName(int index)
        {
            // The names must stay aligned one-to-one with GetIncidentOperMetaType. Inserting a
            // case in only one of the two methods shifts every later pairing.
            switch (index)
            {
                case 0:
                    return "爆管发生点";
                case 1:
                    return "需关断设备";
                case 2:
                    return "受影响用户";
                case 3:
                    return "受影响管段";
                case 4:
                    return "受影响区域";
                case 5:
                    return "资源装卸点";
                case 6:
                    return "受影响水源";
                case 7:
                    return "失效关断设备";
                case 8:
                    return "需开启设备";
                case 9:
                    return "辅助关断设备";
                case 10:
                    return "已关断设备";
            }

            // An out-of-range index gives an empty name, as in the matching metatype method.
            return string.Empty;
        }

        /// <summary>
        /// 得到中压影响分析操作图层类型----中压
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetMidPressOperMetaType(int index)
        {
            // Covers indices 0 through 11. Index 0 uses the same "civFeatureMetaTypeMidPressPoint"
            // as GetPressBreakAnlyMetaType. Index 5 is the region layer, which also appears at
            // index 4 of GetIncidentOperMetaType.
            switch (index)
            {
                case 0:
                    return "civFeatureMetaTypeMidPressPoint";
                case 1:
                    return CivFeatureMetaType.RQAPP_PROP_VALVE;
                case 2:
                    return "civFeatureMetaTypeAssistValve";
                case 3:
                    return CivFeatureMetaType.RQAPP_PROP_BOOSTER;
                case 4:
                    return "civFeatureMetaTypeAssistBooster";
                case 5:
                    return "civFeatureMetaTypeRegionResult";
                case 6:
                    return "civFeatureMetaTypeEffectBooster";
                case 7:
                    return CivFeatureMetaType.RQAPP_PROP_SMALLUSER;
                case 8:
                    return CivFeatureMetaType.RQAPP_PROP_BIGUSER;
                case 9:
                    return "civFeatureMetaTypePipeLine";
                case 10:
                    return "civFeatureMetaTypeInvalidateValve";
                case 11:
                    return "civFeatureMetaTypeInvalidateBooster";
            }

            // Returned for any index outside 0–11.
            return string.Empty;
        }

        /// <summary>
        /// 得到中压影响分析操作图层类型name----中压
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetMidPressOperMetaTypeName(int index)
        {
            // Pairs index for index with GetMidPressOperMetaType. For example, 7 gives "停气民用户"
            // here and RQAPP_PROP_SMALLUSER there.
            switch (index)
            {
                case 0:
                    return "爆管点";
                case 1:
                    return "需关闭阀门";
                case 2:
                    return "辅助关闭阀门";
                case 3:
                    return "需关闭调压器";
                case 4:
                    return "辅助关闭调压器";
                case 5:
                    return "停气区域";
                case 6:
                    return "停气调压器";
                case 7:
                    return "停气民用户";
                case 8:
                    return "停气工商用户";
                case 9:
                    return "停气管线";
                case 10:
                    return "失效关断阀门";
                case 11:
                    return "失效关断调压器";
            }

            // Returned for any index outside 0–11, matching the metatype method.
            return string.Empty;
        }

        /// <summary>
        /// 得到爆管分析操作图层metatype----中压
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetPressBreakAnlyMetaType(int index)
        {
            // Follows the sequence of GetMidPressOperMetaType but has no region layer. From index
            // 5 on, every entry therefore sits one lower: the EffectBooster type is 5 here and 6
            // there. The table ends at 9 instead of 11, so an index taken from one table must not
            // be used with the other.
            switch (index)
            {
                case 0:
                    return "civFeatureMetaTypeMidPressPoint";
                case 1:
                    return CivFeatureMetaType.RQAPP_PROP_VALVE;
                case 2:
                    return "civFeatureMetaTypeAssistValve";
                case 3:
                    return CivFeatureMetaType.RQAPP_PROP_BOOSTER;
                case 4:
                    return "civFeatureMetaTypeAssistBooster";
                case 5:
                    return "civFeatureMetaTypeEffectBooster";
                case 6:
                    return CivFeatureMetaType.RQAPP_PROP_SMALLUSER;
                case 7:
                    return CivFeatureMetaType.RQAPP_PROP_BIGUSER;
                case 8:
                    return "civFeatureMetaTypePipeLine";
                case 9:
                    return "civFeatureMetaTypeInvalidateValve";
            }

            // Returned for any index outside 0–9.
            return string.Empty;
        }

        /// <summary>
        /// 得到爆管分析操作图层metatype name----中压
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string GetPressBreakAnlyMetaTypeName(int index)
        {
            // Pairs with GetPressBreakAnlyMetaType. Index 9 is named "失效设备" here, although the
            // same metatype is called "失效关断阀门" in GetMidPressOperMetaTypeName.
            switch (index)
            {
                case 0:
                    return "爆管点";
                case 1:
                    return "需关闭阀门";
                case 2:
                    return "辅助关闭阀门";
                case 3:
                    return "需关闭调压器";
                case 4:
                    return "辅助关闭调压器";
                case 5:
                    return "停气调压器";
                case 6:
                    return "停气民用户";
                case 7:
                    return "停气工商用户";
                case 8:
                    return "停气管线";
                case 9:
                    return "失效设备";
            }

            // An out-of-range index gives an empty name.
            return string.Empty;
        }
        #endregion
    }

    /// <summary>
    /// 数据源类型定义(数据层)
    /// </summary>
    public class DATASOURCE_TYPE
    {
        /// <summary>
        /// 本地数据源
        /// </summary>
        public const int LOCAL = 0;

        /// <summary>
        /// 从服务获取数据源
        /// </summary>
        public const int SERVICE = 1;

        /// <summary>
        /// ORACLE数据源
        /// </summary>
        public const int DB_ORA = 2;

        /// <summary>
        /// SQLServer数据源
        /// </summary>
        public const int DB_SQL = 3;

        /// <summary>
        /// 达梦数据源
        /// </summary>
        public const int DB_DMX = 4;

        /// <summary>
        /// DB2数据源
        /// </summary>
        public const int DB_DB2 = 5;

        /// <summary>
        /// 其他SybaseDB数据源
        /// </summary>
        public const int DB_SYB = 6;

        /// <summary>
        /// Mix-Informax数据库
        /// </summary>
        public const int DB_INF = 7;

        /// <summary>
        /// mysql数据库
        /// </summary>
        public const int DB_MYS = 8;

        /// <summary>
        /// 其他数据源
        /// </summary>
        public const int WEBSERVICE = 9;

        /// <summary>
        /// MapGIS6.X数据源
        /// </summary>
        public const int MAPGIS6X = 10;

        /// <summary>
        /// ESRI SDE数据源
        /// </summary>
        public const int ESRI_SDE = 11;

        /// <summary>
        /// (ESRI Shape/PGDB)数据源
        /// </summary>
        public const int ESRI_LOCAL = 12;

        /// <summary>
        /// 自定义数据源
        /// </summary>
        public const int CUSTOM = -1;

        /// <summary>
        /// 空间数据库
        /// </summary>
        public const int DB_KBX = 14;

        /// <summary>
        /// access
        /// </summary>
        public const int DB_ACCESS = 15;
    }
    /// <summary>
    /// Udx包中每个图层的要素集(对接供水cad)
    /// </summary>
    public class FeatureSet
    {
        /// <summary>
        /// ToJSON writes this and every other property under its declared lower-case name.
        /// </summary>
        public int layerId { get; set; }
        public string layerName { get; set; }
        public string displayFieldName { get; set; }
        /// <summary>
        /// Maps field names to display aliases. It stays null unless assigned, and is then
        /// serialized as null.
        /// </summary>
        public IDictionary<string, string> fieldAliases { get; set; }
        public List<Field> fields { get; set; }
        public List<Relationship> relationships { get; set; }

        public bool hasMediaFile { get; set; }
        public bool hasM { get; set; }
        public bool hasZ { get; set; }
        public SpatialReference spatialReference { get; set; }
        /// <summary>
        /// Kept as a free string; nothing here checks it against a set of geometry kinds.
        /// </summary>
        public string geometryType { get; set; }
        public List<Feature> features { get; set; }

      

        /// <summary>
        /// Uses Newtonsoft.Json default settings, so null properties are written out and list
        /// elements keep their order.
        /// </summary>
        public string ToJSON()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
