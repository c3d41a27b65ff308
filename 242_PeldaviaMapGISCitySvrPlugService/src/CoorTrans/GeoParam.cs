/*
 * Plain parameter holders for coordinate transformations, with no behaviour of their own. The
 * abstract Param base carries four shift fields shared by every model. Each subclass adds the
 * fields of one model: two, four, six or seven parameters, a seven-plus-four combination, or none
 * for WGS84Off. All fields are public and start at zero, so code reading a field that was never
 * set gets 0.
 */
using Plug.Tile.GoogleLocalProject.CoordTrans;  // 239's PointD, PointPair and RectangleD, the same as this part's Geometry/PointD.cs

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// 坐标转换参数抽象类
    /// </summary>
    public abstract class Param
    {
        public double x_move;
        public double y_move;
        public double lon_off;
        public double lat_off;

        /// <summary>
        /// Protected, so instances only arise through the subclasses below.
        /// </summary>
        protected Param()
        {
        }
    }
    /// <summary>
    /// 四参数坐标转换参数模型
    /// </summary>
    public class FourParam : Param
    {
        //四参数坐标转换参数
        public double x_off;
        public double y_off;
        public double m;
        public double angle;
    }
    /// <summary>
    /// 七参数坐标转换参数模型
    /// </summary>
    public class SevenParam : Param
    {
        public double x_off;
        public double y_off;
        public double z_off;
        public double x_angle;
        public double y_angle;
        public double z_angle;
        public double m;
    }
    /// <summary>
    /// 六参数坐标转换参数模型
    /// </summary>
    public class SixParam : Param
    {
        public double x0_local;
        public double y0_local;//平面坐标  
        public double x0_gps;
        public double y0_gps;//参考点（偏移值）  
        public double angle;  //旋转角（弧度）
        public double m; //比例系数
    }
    /// <summary>
    /// Holds a seven-parameter set and a four-parameter set side by side, told apart by the 7 and 4
    /// suffixes on the field names.
    /// </summary>
    public class SevenFourParam : Param
    {
        public double x_off7;
        public double y_off7;
        public double z_off7;
        public double x_angle7;
        public double y_angle7;
        public double z_angle7;
        public double m7;
        public double x_off4;
        public double y_off4;
        public double m4;
        public double angle4;
        //7参数+4参数
    }
    //两参数坐标转换参数模型
    public class TwoParam : Param
    {
        public double x_off;
        public double y_off;  //坐标偏移值
    }
    /// <summary>
    /// WGS84参数
    /// </summary>
    public class WGS84Off : Param
    {
    }
}
