namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    #region 参考椭球基本参数

    /// <summary>
    /// 参考椭球基本参数（长半轴a,扁率f，第一偏心率平方e2=（a*a-b*b)/(a*a)）
    /// </summary>
    public class EllipsoidParameters
    {
        #region Public Operations
        /// <summary>
        /// 椭球长半轴
        /// </summary>
        public double a {get; set; }
        /// <summary>
        /// 扁率
        /// </summary>
        public double f {get; set; }
        /// <summary>
        ///  第一偏心率平方e2=(a*a-b*b)/(a*a)
        /// </summary>
        public double e2 {get; set; }
        /// <summary>
        /// 在计算迭代中用到的式中参数(常数)
        /// </summary>
        public  double A1 {get; set; }
        /// <summary>
        /// A2 to A4 are the sin 2B, sin 4B and sin 6B coefficients in GaussProjectReverse, and A1
        /// divides the whole expression.
        /// </summary>
        public  double A2 {get; set; }
        public  double A3 {get; set; }
        public  double A4 {get; set; }
        #endregion 
    }
    #endregion
}
