/*
 * Defines the request object for a combined attribute and spatial query. Two enums code whether a
 * query is a first or continued one and which shape bounds it. PwQueryOpr carries the layer list,
 * the shape parameters and the return flags. QueryGisFeatureTool fills one instance, sets only the
 * shape fields that match nGeomType, and sends it through the GIS client. The constructor
 * pre-fills a one-element layer array and a one-point polygon, so both arrays are non-null and
 * their counts agree before a caller replaces them.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.WaterAnalysis
{
    /// <summary>
    /// 属性查询标志
    /// </summary>
    public enum QUERY_FLG
    {
        QUERY_FIRST = 0,        //首次查询
        QUERY_NEXT   = 1         //继续查询      
    }

    /// <summary>
    /// 查询地理范围类型
    /// </summary>
    public enum QUERY_RTYPE : short
    {
        /// <summary>
        /// Values are not consecutive. Each is cast with Convert.ToInt16 into nGeomType, so a
        /// circle is sent as 2 and a point as 8.
        /// </summary>
        QUERY_ALL = 0,
        QUERY_RECT = 1,
        QUERY_CIRCLE = 2,
        QUERY_POLYGON = 4,
        QUERY_LOCLIN = 5,
        QUERY_POINT = 8,
        QUERY_CONTION = 16
    }

    /// <summary>
    /// 属性空间查询操作结构体   依据属性约束 空间范围 空间约束
    /// </summary>
    [Serializable]
    public class PwQueryOpr: BaseSerialOper
    {
        public long nCount;        //查询图层的总数
        public PwQueryLayer[] DataLst;//待查询图层的数据列表（结构数组）
        public short nQueryType;  //查询标识 首次、继续查询
        public short nGeomType;   //查询地理矩形类型 若为圆形或其它多边形结构，则自动判断
        public D_Rect rect = new D_Rect();     //查询地理矩形范围
        public D_Dot center = new D_Dot();    //查询地理圆心坐标
        public double dRad;       //查询地理基于圆心的半径
        public long nPolyLen;     //查询地理多边形数组长度
        public D_Dot[] pPolyXY;   //查询地理多边形数组
        public long nLineID;          //约束线标识
        public short bSpaceFlg;      //是否返回空间信息（地图分析时×；图层浏览时√）
        public short bRcdFlg;      //目前无效！
        public short bMediaFlg;		//目前无效！
        public short bAuxFlg;       //目前无效！是否返回注记信息！
        //@该版本只支持以上属性空间查询组合方式！FOR WEB地图分析！
        public short bIsExport;    //属性条件+空间范围限制是否支持属性保存为excel文件标志！[0:不导出 1:按照符合查询条件的要素导出属性]
        public long nExtPara;
        public string strExtPara;

        /// <summary>
        /// nCount must equal DataLst.Length and nPolyLen must equal pPolyXY.Length. Any caller that
        /// swaps either array also resets the matching count, as queryEquip does for the layer list
        /// and the polygon.
        /// </summary>
        public PwQueryOpr()
            : base()
        {
            nPolyLen = 1;
            pPolyXY = new D_Dot[1];
            pPolyXY[0] = new D_Dot();
            pPolyXY[0].x = 0.1;
            pPolyXY[0].y = 0.1;
            nCount = 1;
            DataLst = new PwQueryLayer[1];
            DataLst[0] = new PwQueryLayer();
            bSpaceFlg = 0;    //0:不返回空间数据 1：返回
            bRcdFlg = 1;        //目前无效！订正待用！
            bMediaFlg = 0;      //目前无效！
            bAuxFlg = 0;        //目前无效！
            bIsExport = 0;
            nExtPara = 0;
            strExtPara = string.Empty;
    
        }
    }
    
}
