/*
 * Maps Chinese display names of pipeline layers, and of a few common layers, to fixed feature-type
 * code strings. Each pipeline kind has three codes, with the suffixes Net, Node and Line, and each
 * of its three aliases ends in a word that selects one of them. GetTypeByAliasName is the only
 * method; it is static and keeps no state. The class is marked DataContract but has no DataMember,
 * so serializing an instance writes no fields.
 */
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class CivFeatureType
    {
        public const string JS_NET = "civFeatureTypeJSNet";
        public const string JS_NOD = "civFeatureTypeJSNode";
        public const string JS_LIN = "civFeatureTypeJSLine";
        public const string RQ_NET = "civFeatureTypeRQNet";
        public const string RQ_NOD = "civFeatureTypeRQNode";
        public const string RQ_LIN = "civFeatureTypeRQLine";
        public const string PS_NET = "civFeatureTypePSNet";
        public const string PS_NOD = "civFeatureTypePSNode";
        public const string PS_LIN = "civFeatureTypePSLine";
        public const string WS_NET = "civFeatureTypeWSNet";
        public const string WS_NOD = "civFeatureTypeWSNode";
        public const string WS_LIN = "civFeatureTypeWSLine";
        public const string YS_NET = "civFeatureTypeYSNet";
        public const string YS_NOD = "civFeatureTypeYSNode";
        public const string YS_LIN = "civFeatureTypeYSLine";
        public const string RL_NET = "civFeatureTypeRLNet";
        public const string RL_NOD = "civFeatureTypeRLNode";
        public const string RL_LIN = "civFeatureTypeRLLine";
        public const string GY_NET = "civFeatureTypeGYNet";
        public const string GY_NOD = "civFeatureTypeGYNode";
        public const string GY_LIN = "civFeatureTypeGYLine";
        public const string GENERAL_NET = "civFeatureTypeGeneralNet";
        public const string GENERAL_NOD = "civFeatureTypeGeneralNode";
        public const string GENERAL_LIN = "civFeatureTypeGeneralLine";

        /// <summary>
        /// These three codes stand alone, with no Net/Node/Line triple, and each has its own alias
        /// in the lookup below.
        /// </summary>
        public const string COMM_ROADLINE = "civFeatureTypeCOMMRoadLine";
        public const string COMM_LOCLINE = "civFeatureTypeCOMMLocLine";
        public const string COMM_LOCNAME = "civFeatureTypeCOMMLocName";
        /// <summary>
        /// Matching is exact, as with any C# string switch, so an alias with an extra space or a
        /// variant character falls through to the default.
        /// </summary>
        public static string GetTypeByAliasName(string name)
        {
            switch (name)
            {
                case "供水管网": return JS_NET;
                case "供水管线": return JS_LIN;
                case "供水管点": return JS_NOD;
                case "燃气管网": return RQ_NET;
                case "燃气管线": return RQ_LIN;
                case "燃气管点": return RQ_NOD;
                case "排水管网": return PS_NET;
                case "排水管线": return PS_LIN;
                case "排水管点": return PS_NOD;
                case "污水管网": return WS_NET;
                case "污水管线": return WS_LIN;
                case "污水管点": return WS_NOD;
                case "雨水管网": return YS_NET;
                case "雨水管线": return YS_LIN;
                case "雨水管点": return YS_NOD;
                case "工业管网": return GY_NET;
                case "工业管线": return GY_LIN;
                case "工业管点": return GY_NOD;
                case "热力管网": return RL_NET;
                case "热力管线": return RL_LIN;
                case "热力管点": return RL_NOD;
                case "通用管网": return GENERAL_NET;
                case "通用管线": return GENERAL_LIN;
                case "通用管点": return GENERAL_NOD;
                case "道路中心线": return COMM_ROADLINE;
                case "定位线": return COMM_LOCLINE;
                case "地名库": return COMM_LOCNAME;
                // Any unmatched name returns the empty string rather than throwing. A null name
                // also ends up here, since no case matches null, so callers should test for an
                // empty result.
                default: return "";
            }
        }
    }
}
