/*
 * Holds the four bounding values of an axis-aligned map rectangle, one private field per value,
 * each exposed through a property that reads or writes that field with no checks. The constructor
 * takes its arguments in (xMin, yMin, xMax, yMax) order, which differs from the field declaration
 * order. Nothing enforces min <= max, so a swapped pair is stored exactly as given.
 */
namespace DORVANIA.EnterpriseLib
{
    public struct MapRectangle
    {
        private double xmin;
        private double xmax;
        private double ymin;
        private double ymax;
        /// <summary>
        /// 图形矩形左下角的X的值
        /// </summary>
        public double XMinMap
        {
            get
            {
                return xmin;
            }
            set
            {
                xmin = value;
            }
        }

        /// <summary>
        /// 图形矩形左下角Y的值
        /// </summary>
        public double YMinMap
        {
            get
            {
                return ymin;
            }
            set
            {
                ymin = value;
            }
        }
        /// <summary>
        /// 图形矩形右上角X的值
        /// </summary>
        public double XMaxMap
        {
            get
            {
                return xmax;
            }
            set
            {
                xmax = value;
            }
        }
        /// <summary>
        /// 图形矩形右上角Y的值
        /// </summary>
        public double YMaxMap
        {
            get
            {
                return ymax;
            }
            set
            {
                ymax = value;
            }
        }
        /// <summary>
        /// 构造函数，主要给矩形的左下角右上角对应的x,y赋值
        /// </summary>
        /// <param name="xMin"></param>
        /// <param name="yMin"></param>
        /// <param name="xMax"></param>
        /// <param name="yMax"></param>
        public MapRectangle(double xMin, double yMin, double xMax, double yMax)
        {
            // A struct constructor must assign every field before it returns, so all four values
            // are set here from the arguments.
            xmin = xMin;
            ymin = yMin;
            xmax = xMax;
            ymax = yMax;
        }
    }
}
