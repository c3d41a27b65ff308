/*
 * Plain data holders for coordinate-transformation parameter sets: an abstract base carries the
 * shared shift and offset fields, and each subclass adds one model's fields. None has methods, and
 * every field is a public double that stays zero until set.
 */
namespace Plug.Tile.GoogleLocalProject.CoordTrans
{
    /// <summary>
    /// 参数基类
    /// </summary>
    public abstract class Param
    {
        public double x_move;//总体平移
        public double y_move;//总体平移
        public double lon_off;//定义高斯投影Peridode=6或Peridode = 3，中央子午线对0度的偏移量。
        public double lat_off;
    }
    /// <summary>
    /// 四参数
    /// </summary>
    public class FourParam : Param
    {
        public double x_off;
        public double y_off;
        public double m;//为保持各单位尽量统一，需要与meter（米）做单位统一，且约为1+1e-6级别
        public double angle;//弧度制， 旋转角度
    }

    /// <summary>
    /// 七参数
    /// </summary>
    public class SevenParam : Param
    {
        public double x_off;
        public double y_off;
        public double z_off;

        public double x_angle;
        public double y_angle;
        public double z_angle;
        public double m;//为保持各单位尽量统一，需要与meter（米）做单位统一，且约为1+1e-6
    }
    /// <summary>
    /// 六参数（奉化模型）
    /// </summary>
    public class SixParam : Param
    {
        /// <summary>
        /// Holds a local origin and a GPS origin as separate coordinate pairs, unlike FourParam's
        /// single offset pair.
        /// </summary>
        public double x0_local;
        public double y0_local;
        public double x0_gps;
        public double y0_gps;
        public double angle;
        public double m;
    }

    /// <summary>
    /// 七加四参数（新大地7+4参数）
    /// </summary>
    public class SevenFourParam : Param
    {
        /// <summary>
        /// Keeps a seven-parameter set (suffix 7) and a four-parameter set (suffix 4) side by side,
        /// without inheriting from SevenParam or FourParam.
        /// </summary>
        public double x_off7;
        public double y_off7;
        public double z_off7;

        public double x_angle7;
        public double y_angle7;
        public double z_angle7;
        public double m7;//为保持各单位尽量统一，需要与meter（米）做单位统一，且约为1+1e-6

        public double x_off4;
        public double y_off4;
        public double m4;
        public double angle4;
    }
    /// <summary>
    /// 二参数
    /// </summary>
    public class TwoParam : Param
    {
        /// <summary>
        /// Adds only a shift pair, with no scale or rotation.
        /// </summary>
        public double x_off;
        public double y_off;
    }

    /// <summary>
    /// 针对WGS84这种长半轴和扁率而非长半轴和短半轴的自定义坐标系统
    /// </summary>
    public class WGS84Off : Param
    {

    }
}
