/*
 * Holds an X and Y coordinate pair as doubles in private fields behind read-write properties; the
 * only constructor sets both, so every instance is created with two coordinates.
 */
namespace SyraTix.Code.Entity
{
    /// <summary>
    /// 坐标参数实体类
    /// </summary>
    public class Point
    {
        private double x;
        /// <summary>
        /// X坐标
        /// </summary>
        public double X
        {
            get { return x; }
            set { x = value; }
        }

        private double y;
        /// <summary>
        /// Y坐标
        /// </summary>
        public double Y
        {
            get { return y; }
            set { y = value; }
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="x">X坐标</param>
        /// <param name="y">Y坐标</param>
        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
