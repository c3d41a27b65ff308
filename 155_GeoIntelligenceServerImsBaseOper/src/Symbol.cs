/*
 * Declares the symbol property classes for lines, points and regions that travel to the server
 * inside requests. Each is a set of public fields for XmlSerializer. The XmlInclude attributes
 * register the listed types with any serializer built for the annotated class, so a field declared
 * as CLineProperty, CPntProperty or CRegProperty can carry a listed subtype, written with
 * xsi:type. Alpha is a byte with range 0 to 255, and each colour is held as a single Int32.
 */
using System;
using System.Xml.Serialization;

namespace GeoIntelligenceServer.ImsBaseOper
{
    /// <summary>
    /// 标准放置化器
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(CLineAnnProperty))]
    [XmlInclude(typeof(CPntBallMarkProperty))]
    [XmlInclude(typeof(CPntFlagPkProperty))]
    [XmlInclude(typeof(CPntProperty))]
    [XmlInclude(typeof(CPntCharMarkerProperty))]
    [XmlInclude(typeof(CPntCharTypeProperty))]
    [XmlInclude(typeof(CPntPictMarkerProperty))]
    [XmlInclude(typeof(CPntPictTypeProperty))]
    [XmlInclude(typeof(CRegProperty))]
    [XmlInclude(typeof(CSolidRegProperty))]
    public class CLineProperty
    {
        public byte Alpha;
        public Int32 Color;
        public bool Initialize;
        public bool IsAntiAliasing;
        public bool IsNoneLineSymbol;
        public bool OutLineType;

        /// <summary>
        /// Formats the fields after fixed labels with no separators. Booleans print as True or
        /// False, and Alpha prints as a decimal number.
        /// </summary>
        public override string ToString()
        {
            const string str1 = "CLineProperty被调用" + "Alpha:{0}" + "Color:{1}" + "Initialize:{2}" 
                + "IsAntiAliasing:{3}" + "IsAntiAliasing:{4}" + "IsNoneLineSymbol:{5}" + "OutLineType:{6}";
            return string.Format(str1, Alpha, Color, Initialize, IsAntiAliasing, IsAntiAliasing, IsNoneLineSymbol, OutLineType
                );
        }
    }

    /// <summary>
    /// 线型标注基类
    /// </summary>
    [Serializable]
    public class CLineAnnProperty : CLineProperty
    {
        //规定：0-线；1-实心箭头；2-气泡；3-注记；4-点列；5-点符	
    }

    /// <summary>
    /// 点型图元基类
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(CPntBallMarkProperty))]
    [XmlInclude(typeof(CPntFlagPkProperty))]
    [XmlInclude(typeof(CPntCharMarkerProperty))]
    [XmlInclude(typeof(CPntCharTypeProperty))]
    [XmlInclude(typeof(CPntPictMarkerProperty))]
    [XmlInclude(typeof(CPntPictTypeProperty))]
    public class CPntProperty
    {
        public byte Alpha;
        public Int32 BgColor;
        public Int32 Color;
        public Int32 Height;
        public bool Initialize;
        public bool IsAntiAliasing;
        public bool IsBackground;
        public bool IsNoneLineSymbol;
        public bool OutLineType;
        /// <summary>
        /// Width, Height and the Xoff and Yoff offsets are Int32 values, so sizes and offsets are
        /// whole units with no fractional part.
        /// </summary>
        public Int32 Width;
        public Int32 Xoff;
        public Int32 Yoff;

        /// <summary>
        /// Formats all twelve fields in declaration order. Subclasses such as
        /// CPntCharMarkerProperty inherit this method, so InnerType is not printed.
        /// </summary>
        public override string ToString()
        {
            const string str1 = "CPntProperty被调用" + "Alpha:{0}" + "BgColor:{1}" + "Color :{2}" + "Height:{3}"
                + "Initialize:{4}" + "IsAntiAliasing:{5}" + "IsBackground:{6}" + "IsNoneLineSymbol:{7}" + "OutLineType:{8}"
                 + "Width:{9}" + "Xoff:{10}" + "Yoff:{11}";
            return string.Format(str1, Alpha, BgColor, Color, Height, Initialize, IsAntiAliasing, IsBackground, IsNoneLineSymbol, OutLineType
                , Width, Xoff, Yoff);
        }
    }
    /// <summary>
    /// 球型标注
    /// </summary>
    [Serializable]
    public class CPntBallMarkProperty:CPntProperty
    {
    }
    /// <summary>
    /// Adds no fields. It differs from CPntProperty only in the type name that XmlSerializer writes
    /// as xsi:type.
    /// </summary>
    [Serializable]
    public class CPntFlagPkProperty:CPntProperty
    {
    }
    /// <summary>
    /// 字符型图元特性类
    /// </summary>
    [Serializable]
    public class CPntCharMarkerProperty : CPntProperty
    {
        public InnerCharMarkerType InnerType;
    }

    /// <summary>
    /// 标注分类型属性类
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(CPntProperty))]
    public class CPntCharTypeProperty : CPntProperty
    {
    }

    /// <summary>
    /// 图片图元属性
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(CPntProperty))]
    public class CPntPictMarkerProperty : CPntProperty
    {
    }

    /// <summary>
    /// 图片类型注记属性
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(CPntProperty))]
    public class CPntPictTypeProperty : CPntProperty
    {
    }


    /// <summary>
    /// 面标注类
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(CSolidRegProperty))]
    public class CRegProperty
    {
        public bool Initialize; //是否调用该结构
    }
    /// <summary>
    /// 实心面/填充样式
    /// </summary>
    [Serializable]
    public class CSolidRegProperty : CRegProperty
    {
        public byte Alpha; // Alpha蜜蜂码值
        public Int32 Color; // 面要素填充色
    }

    /// <summary>
    /// 规则点特性
    /// </summary>
    /// np - CPntProperty.Height = radius;
    /// wp - CPntCharMarkerProperty.InnerType = InnerCharMarkerType.circle;CPntProperty.Width = radius;
    /// wps - CPntCharMarkerProperty.InnerType = InnerCharMarkerType.circle;CPntProperty.Initialize = false;//is Initialize
    [Serializable]
    public class CSiPntProperty
    {
        /// <summary>
        /// Pairs an outline style with a point style. Either field may be null, in which case
        /// XmlSerializer leaves out that element.
        /// </summary>
        public CLineProperty Outline;
        public CPntProperty PointProty;
    }



}
