/*
 * Declares the library's shared enumerations and one internal interface for XML conversion.
 * Several enums pin their members to explicit integers, so a cast from a stored or sent int lands
 * on the listed member. The others take their values from member order, so inserting or reordering
 * members changes their numbers.
 */
using System;
using System.Collections.Generic;


namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// Members take the implicit values 0, 1 and 2 in order.
    /// </summary>
    public enum DatabaseType
    {
        SQLServer,
        Oracle,
        OleDb
    }

    public enum EncodeType
    {
        escape,
        uriEncode,
    }

    public enum FieldTypeEnum
    {
        String = 0,
        Byte = 1,
        Bool = 2,
        Short = 3,
        Long = 4,
        Int64 = 5,
        Float = 6,
        Double = 7,
        Decimal = 8,
        Date = 9,
        Time = 10,
        /// <summary>
        /// None is -1, outside the 0 to 10 range used by the other members.
        /// </summary>
        None = -1,
    }

    public enum FlgType
    {
        point = 0,
        /// <summary>
        /// line takes the implicit value 1, following point = 0.
        /// </summary>
        line ,
    }

    public enum FlgTypeEnum
    {
        point = 0,
        line ,
    }

    /// <summary>
    /// 转换为xml接口
    /// </summary>
    interface IXMLSerializable
    {
        /// <summary>
        /// 将类的数据转换为XML
        /// </summary>
        /// <param name="fieldValues">字段名与现有数据对应编码列表，不能为null</param>
        /// <param name="loop">属性在ArrayList的索引号</param>
        /// <param name="index">索引</param>
        void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index);

        /// <summary>
        /// 将XML数据转换为类
        /// </summary>
        /// <param name="myEnumerator">XML的枚举数</param>
        void XMLToClass(System.Collections.IEnumerator myEnumerator);
    }

    public enum ImageFormatEnum
    {
        bmp = 0,
        gif = 1,
        png = 2,
        jpg = 3,
    }
    public enum ImageQuality
    {
        low = 0, 
        middle = 1,
        high = 2,
    }

    public enum LayerStatusEnum
    {
        Editable = 0,
        Selectable = 1,
        Visible = 2,
        Close = 3,
    }

    public enum LayerTypeEnum
    {
        /// <summary>
        /// The values 3, 30 and -1 are not contiguous, so casting another int, such as 4, yields an
        /// unnamed value.
        /// </summary>
        FeatureClass = 3,
        SimpleFeatureClass = 30,
        None = -1,
    }

    //输出格式
    public enum OutputType { xml, str, json };

    //叠加类型
    public enum OverlayType
    {
        /// <summary>
        /// 组合叠加
        /// </summary>
        Combination,
        /// <summary>
        /// 相交叠加
        /// </summary>
        Intersect,
        /// <summary>
        /// 相减叠加
        /// </summary>
        Subtract,
        /// <summary>
        /// 对称叠加
        /// </summary>
        Symmetrical = 6
    };

    /// <summary>
    /// Numbering is implicit from 0, so SelectByCon is 5, SelectByPointCon is 6 and SelectByNone is
    /// 10. Inserting a member shifts every later value.
    /// </summary>
    public enum QueryTypeEnum
    {
        SelectByHitting = 0,
        SelectByLine,
        SelectByRect,
        SelectByPolygon,
        SelectByCircle,

        SelectByCon,

        SelectByPointCon,
        SelectByRectCon,
        SelectByPolygonCon,
        SelectByCircleCon,

        SelectByNone,//图元框选查询
    }


    [Serializable]
    public enum SpatialRltDbTypeEnum
    {
        SQL,
        ORACLE,
    }

    /// <summary>
    /// 拓扑空间分析方法
    /// </summary>
    public enum TopoTypeEnum
    {
        Intersect = 0,
        Disjoin = 1,
        Include = 2,
        Adjacent = 3,
        /// <summary>
        /// None is -1, below the four explicit relations numbered 0 to 3.
        /// </summary>
        None = -1,
    }

}
