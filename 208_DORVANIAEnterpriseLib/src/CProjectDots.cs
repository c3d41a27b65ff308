/*
 * Holds a coordinate conversion request: source and target ProjectParam values plus the Dot_2D
 * points to convert, each as a plain get/set pair.
 */
using Mapgis7.WebService;
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 坐标转换对象。
    /// </summary>
    public class CProjectDots
    {
        /// <summary>
        /// 源坐标  
        /// </summary>
        private ProjectParam srcProjParam;
        /// <summary>
        ///  目标坐标
        /// </summary>
        private ProjectParam desProjParm;
        /// <summary>
        /// 输入坐标
        /// </summary>
        private Dot_2D[] inputDots;

        public ProjectParam SrcProjParam
        {
            get { return srcProjParam; }
            set { srcProjParam = value; }
        }
        public ProjectParam DesProjParm
        {
            get { return desProjParm; }
            set { desProjParm = value; }
        }
        /// <summary>
        /// Kept by reference and null until set; nothing here limits its length or checks it for
        /// null.
        /// </summary>
        public Dot_2D[] InputDots
        {
            get { return inputDots; }
            set { inputDots = value; }
        }
    }
}
