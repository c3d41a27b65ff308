namespace CityServer.Lawer.GISServerK9.supportClasses.PressLine
{
    /// <summary>
    /// Flood analysis at water level dWLevel; dRect and Rect differ only by case.
    /// </summary>
    public class PwOverFlowInfo : BaseSerialOper
    {
        /// <summary>
        /// 可忽略
        /// </summary>
        public D_Rect dRect;        
        /// <summary>
        /// 设置淹没水位
        /// </summary>
        public double dWLevel;      
        /// <summary>
        /// 进行淹没分析的几何类型(0:矩形 1:圆形 2:多边形 3:点)
        /// </summary>
        public int nGeomType;       
        /// <summary>
        /// 淹没分析对象所在图层ID
        /// </summary>
        public long nLayerID;       
        /// <summary>
        /// 矩形(一般不使用，单位米)
        /// </summary>
        public D_Rect Rect;         
        /// <summary>
        /// 圆中心点(一般不使用)
        /// </summary>
        public D_Dot center;        
        /// <summary>
        /// 半径(一般不使用，单位米)
        /// </summary>
        public double dRad;         
        /// <summary>
        /// 多边形(一般不使用)
        /// </summary>
        public System.Collections.Generic.List<D_Dot> pPolyXY;  
        /// <summary>
        /// 多边形点数
        /// </summary>
        public long nPolyLen;       
    }
}
