/*
 * Collects the upper-case column and table names of the road-network tables as string constants,
 * together with two plain data classes for network settings. Because the constants are
 * compile-time values, any code referring to them has the text embedded when it is built. Changing
 * a value therefore only takes effect in code that is rebuilt.
 */
using System;
using System.Xml.Serialization;

namespace GeoIntelligenceServer.ImsBaseOper
{
    /// <summary>
    /// F类
    /// 路径分析路网从GDB读入后，由THiPath扩充网络数据结构得到的一组表结构
    /// </summary>
    [Serializable]
    public class F_CLASS
    {
        /// <summary>
        /// 网络要素FCLASS表
        /// 文档中描述字段从大小写对之后，根据GDB的存储格式，
        /// 最终定为如下字段且全为大写
        /// </summary>
        public const String FIELD_FCLASS_NODE = "NODE";
        public const String FIELD_FCLASS_PRNTLINK = "P_LINK";
        public const String FIELD_FCLASS_NXTLINK = "N_LINK";
        /// <summary>
        /// 排序字段中增加附加值权重C,参考如下说明
        /// 该字段我们统一存常规的累加权重,表示它是该结点出现的第几次.
        /// 然后在必要的情况下如构造路径中间栈时计算rk=ord-c,得到一个从0开始增长的唯一值.
        /// 注意：这个字段累加时计算规则是:如果nord+1%5==0则c++
        /// </summary>
        public const String FIELD_FCLASS_NORD = "NORD";
        public const String FIELD_FCLASS_CORD = "CORD";
        /// <summary>
        /// 网络要素FNODE表
        /// </summary>
        public const String FIELD_FNODE_NODE = "NODE";
        public const String FIELD_FNODE_HEADLINK = "HEAD_LINK";
        public const String FIELD_FNODE_NEIGHBOR = "NEIGH_NODE";
        /// <summary>
        /// FEAT_ID is the feature-id column name in the node, link and network tables, and NODE
        /// appears in both the class table and the node table. These constants therefore hold equal
        /// strings under different names.
        /// </summary>
        public const String FIELD_FNODE_STRINGFID = "FEAT_ID";
        public const String FIELD_FNODE_PORTTABLE = "PORT_TARGET";
        public const String FIELD_FNODE_PORTMODE = "PORT_TYPE";
        /// <summary>
        /// 网络要素FLINK表
        /// </summary>
        public const String FIELD_FLINK_LINK = "LINK";
        public const String FIELD_FLINK_BASENODE = "BAS_NODE";
        public const String FIELD_FLINK_REFNODE = "REF_NODE";
        public const String FIELD_FLINK_DIRECTION = "DIR_SER";
        public const String FIELD_FLINK_STRINGFID = "FEAT_ID";
        /// <summary>
        /// 网络 从文档中描述字段从大小写对之后，根据GDBd的存储格式，
        /// 最终定为如下字段且全为大写
        /// </summary>
        public const String FIELD_FNET_USECLASS = "USF_CLA";
        public const String FIELD_FNET_CARCLASS = "VHC_CLA";
        public const String FIELD_FNET_SPEED = "SPD";
        public const String FIELD_FNET_WIDTH = "WDH";
        public const String FIELD_FNET_LENGTH = "LEN";
        public const String FIELD_FNET_STRINGFID = "FEAT_ID";
        /// <summary>
        /// 网络进一步的属性字段，按GDB要求全为大写字段名
        /// </summary>
        public const String FIELD_FNET_CODE = "CODE";
        public const String FIELD_FNET_SAPPEARANCE = "SAPP";
        public const String FIELD_FNET_SLOPE = "SLOP";
        public const String FIELD_FNET_SDIP = "SIDP";
        /// <summary>
        /// 路网表结构统一为常量，方便配置
        /// </summary>
        public const String FTAB_NODE = "NODE_T";
        public const String FTAB_LINK = "LINK_T";
        public const String FTAB_CLASS = "KLASS";
    }

    /// <summary>
    /// F类相关参数设置类
    /// </summary>
    [XmlInclude(typeof(FieldIDExistenceMode))]
    [Serializable]
    public class CFnetAttri
    {
        /// <summary>
        /// 属性表关联结构名称
        /// </summary>
        public string JoinTable;
        /// <summary>
        /// Each of the two relation fields has its own FieldIDExistenceMode. XmlSerializer writes
        /// all four public fields, and the XmlInclude above registers FieldIDExistenceMode with any
        /// serializer built for this class.
        /// </summary>
        public String RelFieldID1;
        public String RelFieldID2;
        public FieldIDExistenceMode RelFieldID1Mode;
        public FieldIDExistenceMode RelFieldID2Mode;
    }

    [Serializable]
    public class CIExpandFnetInfo
    {
        /// <summary>
        /// Only these three fields are public. XmlSerializer skips the four private fields below,
        /// so they keep their default values after an XML round trip. Binary serialization under
        /// [Serializable] does include them.
        /// </summary>
        public Int32 FLINK_fieldNumber;
        public Int32 FLINK_startID;
        public Int32 FNODE_endID;
        Int32 FNODE_fieldNumber;
        Double FNODE_gridX;
        Double FNODE_gridY;
        Int32 FNODE_startID;

        /// <summary>
        /// Formats all seven fields on one line with no separator between a value and the next
        /// label. For example, the output reads "...FLINK_fieldNumber:3FLINK_startID:0...", and the
        /// private fields show 0 unless they were set by binary deserialization.
        /// </summary>
        public override string ToString()
        {
            const string str1 = "CIExpandFnetInfo被调用"
                + "FLINK_fieldNumber:{0}"
                + "FLINK_startID:{1}"
                + "FNODE_endID:{2}"
                + "FNODE_fieldNumber:{3}"
                + "FNODE_gridX:{4}"
                + "FNODE_gridY:{5}"
                + "FNODE_startID:{6}";

            return string.Format(str1, FLINK_fieldNumber, FLINK_startID, FNODE_endID, FNODE_fieldNumber, FNODE_gridX, FNODE_gridY, FNODE_startID);
        }
    }
}
