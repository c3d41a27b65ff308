using System;
using System.Runtime.Serialization.Formatters.Binary;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using System.Xml.Serialization;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapGISCitySvr.Lawer.ServiceManage;
using System.ServiceModel;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine.ServerInfoDefine;
using Peldavia.Application;
using Peldavia.MapGISCitySvr.Plug.ServiceManage;
using Peldavia.MapGISCitySvr.DataAlgorithm;


namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 查询操作请求参数
    /// </summary>
    [Serializable]
    public class PwQueryOpr : BaseSerialOper
    {
        /// <summary>
        /// 查询的图层数
        /// </summary>
        public long nCount;
        /// <summary>
        /// 查询图层链 
        /// </summary>
        public PwQueryLayer[] DataLst;
        /// <summary>
        /// 查询类型
        /// </summary>
        public short nQueryType;
        /// <summary>
        /// 查询几何类型
        /// </summary>
        public short nGeomType; 
        /// <summary>
        /// 矩形框查询时为外接矩形；圆形查询时为外接矩形；多边形查询时为多边形外接矩形；定线缓冲查询时为缓冲线的外接矩形; 
        /// 点查询无需此参数
        /// </summary>
        public D_Rect rect = new D_Rect();
        /// <summary>
        /// 圆形查询时为高斯几何中心；   
        /// 定线距离缓冲查询时为缓冲基点线几何中心；
        /// 矩形查询和面查询无需此参数
        /// </summary>
        public D_Dot center = new D_Dot();
        /// <summary>
        /// 圆形查询时为半径
        /// </summary>
        public double dRad; 
        /// <summary>
        /// 多边形时为点个数； 
        /// 定线查询或空间缓冲查询时为缓冲基点线几何点个数
        /// </summary>
        public long nPolyLen; 
        /// <summary>
        /// 多边形时为点串； 
        /// 定线查询或空间缓冲查询时为缓冲基点线几何点串
        /// </summary>
        public D_Dot[] pPolyXY; 
        /// <summary>
        /// 定线号，为定线查询或定线缓冲查询时的定线号
        /// </summary>
        public long nLineID;
        /// <summary>
        /// 空间查询标志，0－不需要查询矢量数据；1－需要
        /// </summary>
        public short bSpaceFlg;
        /// <summary>
        /// 多媒体查询标志，0－不需要查询多媒体数据；1－需要
        /// </summary>
        public short bMediaFlg;
        /// <summary>
        /// 附属结构查询标志，0－不需要查询附属结构；1－需要
        /// </summary>
        public short bAuxFlg;
        /// <summary>
        /// 扩展查询参数
        /// </summary>
        public long nExtPara;
        /// <summary>
        /// 扩展查询参数
        /// </summary>
        public string strExtPara;

        /// <summary>
        /// Sets up a one-layer, one-vertex request, so DataLst and pPolyXY are never null or empty
        /// when the object is serialized before a caller fills them in.
        /// </summary>
        public PwQueryOpr()
        {
            // nPolyLen is kept equal to the length of pPolyXY; a caller that replaces the point
            // array has to update nPolyLen too, because the count is sent as its own field.
            nPolyLen = 1;
            pPolyXY = new D_Dot[1];
            pPolyXY[0] = new D_Dot();
            // Placeholder vertex (0.1, 0.1); it stays in the request unless the caller replaces
            // pPolyXY, so query types that do not use the polygon still carry this one point.
            pPolyXY[0].x = 0.1;
            pPolyXY[0].y = 0.1;
            // nCount matches the length of DataLst; with the default it names the single
            // PwQueryLayer created below, whose fields are all left at zero or null.
            nCount = 1;
            DataLst = new PwQueryLayer[1];
            DataLst[0] = new PwQueryLayer();
            // The three flags use 0 for "not needed" and 1 for "needed", so by default only
            // attribute data is requested, with no vector, multimedia or auxiliary data.
            bSpaceFlg = 0;
            bMediaFlg = 0;
            bAuxFlg = 0;
            nExtPara = 0;
            // An empty string rather than null, so the extension text field is always present in
            // the request.
            strExtPara = string.Empty;
        }
    }

    /// <summary>
    /// Paging flag: QUERY_FIRST starts a query and QUERY_NEXT continues it from where the previous
    /// page ended.
    /// </summary>
    public enum QUERY_FLG
    {
        QUERY_FIRST = 0,
        QUERY_NEXT = 1
    }

    /// <summary>
    /// Stored as short so a value can be assigned straight to PwQueryOpr.nQueryType or
    /// PwTotStatOpr.rType, which are short fields.
    /// </summary>
    public enum QUERY_RTYPE : short
    {
        /// <summary>
        /// The values are not consecutive (3, 6 and 7 are unused), so code must not loop over the
        /// range or treat the value as an index.
        /// </summary>
        QUERY_ALL = 0,//查询全部要素--按图层查询
        QUERY_RECT = 1,//查询矩形区域--矩形,带缓冲区
        QUERY_CIRCLE = 2,//查询圆形区域--圆形，带缓冲区
        QUERY_POLYGON = 4,//查询多边形区域--多边形，带缓冲区
        /// <summary>
        /// A reference-line query uses nLineID and, for buffering, the nPolyLen/pPolyXY point
        /// string instead of the polygon.
        /// </summary>
        QUERY_LOCLIN = 5,//查询定线--定线及定线图层
        /// <summary>
        /// A point query needs no bounding rectangle in rect.
        /// </summary>
        QUERY_POINT = 8,//使用点查询
        /// <summary>
        /// 16 sits apart from the geometric types and can be combined with them as a bit flag.
        /// </summary>
        QUERY_CONTION = 16
    }

    /// <summary>
    /// 查询图层链结构
    /// </summary>
    [Serializable]
    public class PwQueryLayer : PwLayerData
    {
        /// <summary>
        /// 属性查询条件，若为空，则属性查询无条件限制; 
        /// 在接口函数中如strCondition 为NULL 或pStrArr 为 0，则自动获取记录个数
        /// 为预定义图层NODE_LAYER，则用户先取后级图层 如 1.2.3，再取节点属性
        /// 条件格式"(字段名      操作符    字段值)" 
        /// 操作符:  =      前后相等
        /// >      前大后小--  数在前 字符在后
        /// &lt;      前小后大--  字符在前 数在后
        /// ?      前包含后                 
        /// ~      后包含前
        /// Logic: and    并运算
        ///      or     或运算
        /// 拼接注意：
        /// 1、'=' '>' '&lt;' '?'号两侧各保留一个空格;
        /// 2、Logic 需要用小括号括起，前后各保留一个空格(如(Name = '甲' and Level = 2) or Population = 3)
        /// 3、对于字符型数据，需要加单引号，数字性数据不用添加特殊符号
        /// </summary>
        public string strCondition;
        /// <summary>
        /// 起始查询序号
        /// </summary>
        public long nSIndex;

        /// <summary>
        /// 记录限制个数
        /// </summary>
        public short nRcdNum; 
        /// <summary>
        /// 是否返回所有属性    0－不返回图层属性；1－返回图层属性；
        /// </summary>
        public short bRtnAll; 
        /// <summary>
        /// 查询图层个数
        /// </summary>
        public short nIndex;
        /// <summary>
        /// 扩展查询参数
        /// </summary>
        public string strExtPara;
        /// <summary>
        /// 扩展查询参数
        /// </summary>
        public long nExtPara;

    }

    /// <summary>
    /// 图层数据类
    /// </summary>
    [Serializable]
    public class PwLayerData
    {
        /// <summary>
        /// 查询的图层类型;0-Id;1-Name;2-Caption(查询类型为0按ID,为1按Name查询,为2按Caption查询)
        /// </summary>
        public short dataType;
        /// <summary>
        /// 图层编号
        /// </summary>
        public long layerid;

        /// <summary>
        /// 和图层标识串，如1.2
        /// </summary>
        public long subLayer;

    }
    // PwStatClsFldPara, PwTotStatOpr and PwStatLayerInfoOpr stood here: moved to PwStatOpr.cs (built).
}
