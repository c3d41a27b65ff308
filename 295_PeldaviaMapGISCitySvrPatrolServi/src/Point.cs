/*
 * Holds two plain data models: a planar coordinate point with a static helper for the
 * straight-line distance between two points, and a row object for a line-plan table that carries a
 * line's layer name, road name, area, creator, creation time, usage and validity flags and a
 * remark; the classes share no state.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 坐标点
    /// </summary>
    public class Point
    {
        private double x;
        private double y;
        public Point() { this.X = 0; this.Y = 0; }
        /// <summary>
        /// The parameters are named like the properties, so this.X and this.Y refer to the
        /// properties while the bare X and Y are the arguments.
        /// </summary>
        public Point(double X, double Y) { this.X = X; this.Y = Y; }

        /// <summary>
        /// 点的横坐标
        /// </summary>
        public double X { get { return x; } set { x = value; } }

        /// <summary>
        /// 点的纵坐标
        /// </summary>
        public double Y { get { return y; } set { y = value; } }

        /// <summary>
        /// 求两点之间的距离
        /// </summary>
        /// <param name="point1">点1</param>
        /// <param name="point2">点2</param>
        /// <returns>两点之间的距离</returns>
        public static double GetDistance(Point point1, Point point2)
        {
            // Euclidean distance rounded to one decimal with the default midpoint-to-even rule:
            // (0,0) to (3,4) gives sqrt(9+16) = 5.0, and (0,0) to (1,1) gives 1.414… → 1.4;
            // argument order does not matter because the differences are squared, and a null point
            // throws.
            return Math.Round(Math.Sqrt(Math.Pow((point2.X - point1.X), 2) + Math.Pow((point2.Y - point1.Y), 2)),1);
        }
    }

    /// <summary>
    /// 一环一档线路表的列对象
    /// </summary>
    public class LinePlanRow
    {
        private int _ID;
        private string _TableName;
        private string _RoadName;
        private string _Area;
        private string _AddMan;
        /// <summary>
        /// Nullable, so a row can have no creation time at all.
        /// </summary>
        private DateTime? _AddTime;
        private bool _IsUsed;
        private bool _IsNormal;
        private string _Remark;

        /// <summary>
        /// 索引
        /// </summary>
        public int ID { get { return _ID; } set { _ID = value; } }

        /// <summary>
        /// 线路实体图层名
        /// </summary>
        public string TableName { get { return _TableName; } set { _TableName = value; } }

        /// <summary>
        /// 线路名称
        /// </summary>
        public string RoadName { get { return _RoadName; } set { _RoadName = value; } }

        /// <summary>
        /// 地区
        /// </summary>
        public string Area { get { return _Area; } set { _Area = value; } }

        /// <summary>
        /// 添加人
        /// </summary>
        public string AddMan { get { return _AddMan; } set { _AddMan = value; } }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime? AddTime { get { return _AddTime; } set { _AddTime = value; } }

        /// <summary>
        /// 线路是否投入使用
        /// </summary>
        public bool IsUsed { get { return _IsUsed; } set { _IsUsed = value; } }

        /// <summary>
        /// 线路有效性
        /// </summary>
        public bool IsNormal { get { return _IsNormal; } set { _IsNormal = value; } }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get { return _Remark; } set { _Remark = value; } }

        /// <summary>
        /// Leaves the strings null, ID at 0, AddTime null and both flags false until set.
        /// </summary>
        public LinePlanRow() { }
    }
}
