using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.MapServer
{
    /// <summary>
    /// Print request with frame, margins, location geometry and layer data.
    /// </summary>
    [System.Serializable]
    public class PwPrintOpr:BaseSerialOper
    {
        /// <summary>
        /// 图幅类型
        /// </summary>
        public int FrmType;              //图幅类型
        /// <summary>
        /// Flag kept next to the frame type.
        /// </summary>
        public int oriFlg;
        
        /// <summary>
        /// 校正点
        /// </summary>
        public double rX;
        /// <summary>
        /// 校正点
        /// </summary>
        public double rY;

        /// <summary>
        /// Print area width and height.
        /// </summary>
        public int prW;
        public int prH;

        /// <summary>
        /// 页边距
        /// </summary>
        public double loffset;
        /// <summary>
        /// 页边距
        /// </summary>
        public double toffset;
        /// <summary>
        /// 页边距
        /// </summary>
        public double roffset;
        /// <summary>
        /// 页边距
        /// </summary>
        public double boffset;

        /// <summary>
        /// 图形几何类型	四种几何类型：0矩形定位打印   1中心点定位打印   2多边形定位打印   3图形集合定位打印
        /// </summary>
        public int GemoType;
        /// <summary>
        /// Location fields used according to GemoType.
        /// </summary>
        public D_Rect rect;
        /// <summary>
        /// Center for centre-point printing.
        /// </summary>
        public D_Dot center;
        /// <summary>
        /// Radius paired with center.
        /// </summary>
        public double rad;
        /// <summary>
        /// Should equal the count of pPolyXy points.
        /// </summary>
        public int lenPoly;
        /// <summary>
        /// Polygon vertices for polygon printing.
        /// </summary>
        public List<D_Dot> pPolyXy;

        /// <summary>
        /// 校正开关
        /// </summary>
        public int prFlg;			    //校正开关

        /// <summary>
        /// Should equal the count of dataLst entries.
        /// </summary>
        public int count;              //数据图件
        /// <summary>
        /// Layer data of the print.
        /// </summary>
        public List<PwLayerData> dataLst;

        /// <summary>
        /// Template name and variables.
        /// </summary>
        public string Templ;
        /// <summary>
        /// Not applied per the existing comment.
        /// </summary>
        public string TemplVar;              //出图模板生效，暂时不用
      }
}
