/*
 * Small value types for planar geometry: a point, a pair of points, and a rectangle anchored at
 * its top-left corner.
 */
namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.Geometry
{
    /// <summary>
    /// 定义点
    /// </summary>
    public struct PointD
    {
        public double X;
        public double Y;

        public PointD(double x, double y)
        {
            X = x; Y = y;
        }
    }
    /// <summary>
    /// 定义点对（地方坐标与投影坐标）
    /// </summary>
    public struct PointPair
    {
        public PointD Pt1;
        public PointD Pt2;

        public PointPair(PointD pt1, PointD pt2)
        {
            Pt1 = pt1;
            Pt2 = pt2;
        }
    }
    /// <summary>
    /// 定义矩形框
    /// </summary>
    public struct RectangleD
    {
        public PointD TopLeft;//左上角坐标，（Y轴正向向上）
        public double Width;//宽度
        public double Height;//高度

        public RectangleD(PointD pos, double w, double h)
        {
            TopLeft = pos;
            Width = w;
            Height = h;
        }

        /// <summary>
        /// Each TopLeft coordinate is assigned directly, which still sets the whole struct before
        /// the constructor ends; with Y up, (0, 10, 5, 3) spans y from 7 to 10.
        /// </summary>
        public RectangleD(double xmin, double ymax, double w, double h)
        {
            TopLeft.X = xmin;
            TopLeft.Y = ymax;
            Width = w;
            Height = h;
        }
    }
}
