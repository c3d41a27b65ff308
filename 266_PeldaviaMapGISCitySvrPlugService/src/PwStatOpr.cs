using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

// The statistics requests of 266's Report, moved here from PwOpr.cs, whose other classes are copies of
// ones built elsewhere (see CityInterface.csproj).
namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 结构清分类字段的请求参数
    /// </summary>
    [Serializable]
    public class PwStatClsFldPara : BaseSerialOper
    {
        /// <summary>
        /// 目标字段标识
        /// </summary>
        public string fldID;
        /// <summary>
        ///目标字段分类方式--1表示第二个参数为分类用的间隔数，2表示第二个参数为分类起点数据和分类间隔数，3表示分类为区间划分，第二个参数区间划分的分割点串，用";"号分割
        /// </summary>
        public short clsStyle;
        /// <summary>
        ///目标字段类型--1表示整型数据，2表示浮点型数据，3表示字符型数据
        /// </summary>
        public short fldType;
        /// <summary>
        /// 根据分类方式为间隔数分类时为间隔数，为分类起点及间隔数时为起点数据，为区间划分时为分类区间，多个间隔数以":"号分割
        /// </summary>
        public string sectData;
    }

    /// <summary>
    /// 快速统计请求参数
    /// </summary>
    [Serializable]
    public class PwTotStatOpr : BaseSerialOper
    {
        /// <summary>
        ///统计清分的目标字段个数，目前支持不超过2个字段分类
        /// </summary>
        public short clsFldNum;
        /// <summary>
        /// 清分类目标字段数组信息
        /// </summary>
        public PwStatClsFldPara[] pClsFlds;
        /// <summary>
        ///清分后统计的字段个数("|"号分割)
        /// </summary>
        public short stFldNum;
        /// <summary>
        /// 清分后统计用字段，字段标识间用"|"号区分
        /// </summary>
        public string stFlds;
        /// <summary>
        ///清分后统计用的统计类型，格式如"^1&amp;SUM^2&amp;MAX^5&amp;MEAN^263&amp;MIN^6&amp;VAR"
        /// </summary>
        public string stStyle;
        /// <summary>
        /// 统计类型:0：属性统计；1：图层几何特征统计（图层标识如:"4.5.6"；只支持层级为3级的情况）
        /// </summary>
        public short dataType;
        /// <summary>
        /// 图层编号（和子图层一起决定查询目标）
        /// </summary>
        public long layerid;
        /// <summary>
        /// 和图层标识串，如1.2
        /// </summary>
        public long subLayer;
        /// <summary>
        /// 属性查询条件，为其它结构类型对应的属性条件
        /// </summary>
        public string qCon;
        /// <summary>
        /// 查询类型  0:全库统计;1:矩形查询;2:圆查询;4:多边形查询;5:定线查询
        /// </summary>
        public short rType;
        /// <summary>
        /// 待统计图层的外接矩形（该字段rType为1,2的情况才有用）
        /// </summary>
        public D_Rect rect = new D_Rect();
        /// <summary>
        /// 中心点（该字段当rType为2时才有用）；
        /// 当rType为0,4,5的情况，设置为全0
        /// </summary>
        public D_Dot center = new D_Dot();
        /// <summary>
        /// 半径（该字段当rType为2时才有用）
        /// 当rType为0,4,5的情况，设置为全0
        /// </summary>
        public double rad;
        /// <summary>
        /// 多边形时为点个数
        /// </summary>
        public long lenPoly;
        /// <summary>
        /// 多边形时为点坐标串
        /// </summary>
        public D_Dot[] pPolyXy;
        /// <summary>
        /// 查询对象的标线号(该参数rType为5时才有效)
        /// </summary>
        public long linNO;
        /// <summary>
        /// RecordSet集里字符串型字段的长度
        /// </summary>
        public long precision;
        /// <summary>
        /// Like PwQueryOpr, starts with one classification field and a one-point polygon so the
        /// arrays are not null when serialized; clsFldNum is not set here and stays 0.
        /// </summary>
        public PwTotStatOpr()
        {
            pClsFlds = new PwStatClsFldPara[1];
            pClsFlds[0] = new PwStatClsFldPara();
            // lenPoly is kept equal to the length of pPolyXy; it has to be updated whenever the
            // point array is replaced.
            lenPoly = 1;
            pPolyXy = new D_Dot[1];
            pPolyXy[0] = new D_Dot();
            // Same (0.1, 0.1) placeholder vertex as PwQueryOpr; it is sent as is unless rType 4
            // supplies a real polygon.
            pPolyXy[0].x = 0.1;
            pPolyXy[0].y = 0.1;
        }
    }

    /// <summary>
    /// 统计运算请求参数
    /// </summary>
    public class PwStatLayerInfoOpr : BaseSerialOper
    {
        /// <summary>
        /// 查询图层标识集合(为了下面调用的方法兼容,多个图层情况要用","隔开,算法内部做自动转换处理)
        /// </summary>
        public string strLayerIDs;
        /// <summary>
        /// 查询几何类型-5:点; 3:曲线; 2:表面; 1:体
        /// </summary>
        public short nGeomType;
        /// <summary>
        /// 矩形框查询时为外接矩形
        /// </summary>
        public D_Rect rect;
        /// <summary>
        /// 中心点坐标 圆形查询时为高斯几何中心  
        /// </summary>
        public D_Dot center;
        /// <summary>
        /// 半径-圆形查询时为半径
        /// </summary>
        public double dRad;
        /// <summary>
        /// 多边形时为点个数
        /// </summary>
        public long nPolyLen;
        /// <summary>
        /// 多边形时为点串
        /// </summary>
        public D_Dot[] pPolyXY;
        /// <summary>
        /// 属性查询条件(格式和属性查询一样)
        /// </summary>
        public string strCon; 
        /// <summary>
        /// 统计字段标识(多个字段用"|"号隔开;标识的字段包括字符型字段)
        /// </summary>
        public string strStatFld; 
        /// <summary>
        /// 指定分类字段(按字符型字段哪个字段分类,如果为空字符串，那么整体统计;多个字段用"|"号隔开)
        /// </summary>
        public string strAssortFld; 
        //统计类型(1-属性;2-几何;4-面;8-体;(位运算))
        public long nStatType;
    }
}
