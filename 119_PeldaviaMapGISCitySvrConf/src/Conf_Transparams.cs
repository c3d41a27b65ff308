/*
 * Data contracts for the coordinate-transformation settings returned by GetTransparams.
 * Conf_Transparams names the ellipsoid, central meridian, transformation kind and direction, and
 * holds one reference for each parameter set: Four_Param, Six_Param, Seven_Param (used twice,
 * forward and reversed), Seven_Four_Param, Trans_Off and Satellite_Off. No constructor fills those
 * references, so any set the provider does not assign stays null. Nothing here ties TransType to
 * the set that is filled, so a reader must pick the matching member itself.
 */
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Conf
{
    /// <summary>
    /// 四参数
    /// </summary>
    [DataContract]
    public class Four_Param
    {
        /// <summary>
        /// The empty public constructor lets callers build instances with object initializers.
        /// DataContractSerializer does not call it on deserialization.
        /// </summary>
        public Four_Param()
        {
        }
        /// <summary>
        /// x偏差
        /// </summary>
        [DataMember]
        public double x_off
        {
            // Every double in these classes defaults to 0.0, so an unset value cannot be told
            // apart from an explicit zero.
            get;
            set;
        }
        /// <summary>
        /// y偏差
        /// </summary>
        [DataMember]
        public double y_off
        {
            get;
            set;
        }
        /// <summary>
        /// 以度为单位，绕X轴旋转的角速度
        /// </summary>
        [DataMember]
        public double angle
        {
            // Using the unit given in the summary, a value of 1.5 means one and a half degrees,
            // not radians.
            get;
            set;
        }
        /// <summary>
        /// 以10^(-6)为单位比例变换量
        /// </summary>
        [DataMember]
        public double m
        {
            // Using the stated unit, a value of 5 stands for a scale change of 5 × 10^-6.
            get;
            set;
        }
    }
     /// <summary>
    /// 六参数
     /// </summary>
    [DataContract]
    public class Six_Param
    {
        /// <summary>
        /// Parameterless constructor for the same reason as Four_Param's.
        /// </summary>
        public Six_Param(){
        }
        /// <summary>
        /// 内部坐标系会转点对的平面x坐标
        /// </summary>
        [DataMember]
        public double x0_local
        {
            // x0_local/y0_local and x0_gps/y0_gps are two independent coordinate pairs; nothing
            // here checks that they agree with each other.
            get;
            set;
        }
        /// <summary>
        ///  内部坐标系会转点对的平面y坐标
        /// </summary>
        [DataMember]
        public double y0_local
        {
            get;
            set;
        }
        /// <summary>
        /// x转换时使用的系统平面x0坐标
        /// </summary>
        [DataMember]
        public double x0_gps
        {
            get;
            set;
        }
        /// <summary>
        ///  y转换时使用的系统平面y0坐标
        /// </summary>
        [DataMember]
        public double y0_gps
        {
            get;
            set;
        }
        /// <summary>
        /// 以度为单位，绕X轴旋转的角速度
        /// </summary>
        [DataMember]
        public double angle
        {
            get;
            set;
        }
        /// <summary>
        /// 以10^(-6)为单位比例变换量
        /// </summary>
        [DataMember]
        public double m
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 七参数
    /// </summary>
    [DataContract]
    public class Seven_Param
    {
        public Seven_Param()
        {
        }
        /// <summary>
        /// x偏差
        /// </summary>
        [DataMember]
        public double x_off
        {
            // Seven_Param carries x_off and y_off alongside the three seven_*_off values. The two
            // groups are separate members and neither is derived from the other.
            get;
            set;
        }
        /// <summary>
        /// y偏差
        /// </summary>
        [DataMember]
        public double y_off
        {
            get;
            set;
        }
        /// <summary>
        /// x方向的平差
        /// </summary>
        [DataMember]
        public double seven_x_off
        {
            get;
            set;
        }
        /// <summary>
        /// y方向的平差
        /// </summary>
        [DataMember]
        public double seven_y_off
        {
            get;
            set;
        }
        /// <summary>
        /// z方向的平差
        /// </summary>
        [DataMember]
        public double seven_z_off
        {
            get;
            set;
        }
        /// <summary>
        /// 以度为单位，绕X轴旋转的角速度
        /// </summary>
        [DataMember]
        public double seven_x_angle
        {
            // All three angles share the degree unit from the summaries, so 0.0001 here is a
            // ten-thousandth of a degree.
            get;
            set;
        }
        /// <summary>
        /// 以度为单位，绕y轴旋转的角速度
        /// </summary>
        [DataMember]
        public double seven_y_angle
        {
            get;
            set;
        }
        /// <summary>
        /// 以度为单位，绕z轴旋转的角速度
        /// </summary>
        [DataMember]
        public double seven_z_angle
        {
            get;
            set;
        }
        /// <summary>
        /// 以10^(-6)为单位比例变换量
        /// </summary>
        [DataMember]
        public double seven_m
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 七加四参数
    /// </summary>
    [DataContract]
    public class Seven_Four_Param
    {
        /// <summary>
        /// Flattens a four-parameter set (four_ prefix) and a seven-parameter set (seven_ prefix)
        /// into one object, so the names mirror Four_Param and Seven_Param without colliding.
        /// </summary>
        public Seven_Four_Param()
        {
        }
        /// <summary>
        /// x偏差
        /// </summary>
        [DataMember]
        public double four_x_off
        {
            // four_x_off through four_m correspond to Four_Param's x_off, y_off, angle and m.
            get;
            set;
        }
        /// <summary>
        /// y偏差
        /// </summary>
        [DataMember]
        public double four_y_off
        {
            get;
            set;
        }
        /// <summary>
        /// 以度为单位，绕X轴旋转的角速度
        /// </summary>
        [DataMember]
        public double four_angle
        {
            get;
            set;
        }
        /// <summary>
        /// 以10^(-6)为单位比例变换量
        /// </summary>
        [DataMember]
        public double four_m
        {
            get;
            set;
        }
        /// <summary>
        /// x方向的平差
        /// </summary>
        [DataMember]
        public double seven_x_off
        {
            // seven_x_off through seven_m correspond to the same-named members of Seven_Param.
            // Seven_Param's own x_off and y_off have no counterpart in this class.
            get;
            set;
        }
        /// <summary>
        /// y方向的平差
        /// </summary>
        [DataMember]
        public double seven_y_off
        {
            get;
            set;
        }
        /// <summary>
        /// z方向的平差
        /// </summary>
        [DataMember]
        public double seven_z_off
        {
            get;
            set;
        }
        /// <summary>
        /// 以度为单位，绕X轴旋转的角速度
        /// </summary>
        [DataMember]
        public double seven_x_angle
        {
            get;
            set;
        }
        /// <summary>
        /// 以度为单位，绕y轴旋转的角速度
        /// </summary>
        [DataMember]
        public double seven_y_angle
        {
            get;
            set;
        }
        /// <summary>
        /// 以度为单位，绕z轴旋转的角速度
        /// </summary>
        [DataMember]
        public double seven_z_angle
        {
            get;
            set;
        }
        /// <summary>
        /// 以10^(-6)为单位比例变换量
        /// </summary>
        [DataMember]
        public double seven_m
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 矢量偏移
    /// </summary>
    [DataContract]
    public class Trans_Off
    {
        public Trans_Off()
        {
        }
        /// <summary>
        /// x方向的偏移
        /// </summary>
        [DataMember]
        public double x_off
        {
            get;
            set;
        }
        /// <summary>
        /// y方向的偏移
        /// </summary>
        [DataMember]
        public double y_off
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 卫星天线到GPS点的拉杆偏移
    /// </summary>
    [DataContract]
    public class Satellite_Off
    {
        public Satellite_Off()
        {
        }
        /// <summary>
        /// x方向的偏移,单位cm，以向东为正方向
        /// </summary>
        [DataMember]
        public double x_off
        {
            // Going by the summary's units and direction, x_off = -12.5 means 12.5 cm toward the
            // west.
            get;
            set;
        }
        /// <summary>
        /// y方向的偏移，单位cm，以向北为正方向
        /// </summary>
        [DataMember]
        public double y_off
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 转换矢量的参数配置
    /// </summary>
    [DataContract]
    public class Conf_Transparams
    {
        /// <summary>
        /// Leaves every parameter-set reference null until it is assigned.
        /// </summary>
        public Conf_Transparams()
        {
        }
        /// <summary>
        /// 椭球类型
        /// </summary>
        [DataMember]
        public string EllipseType
        {
            get;
            set;
        }
        /// <summary>
        /// 中央经线
        /// </summary>
        [DataMember]
        public double MiddleLine
        {
            get;
            set;
        }   
        /// <summary>
        /// 转换类型，none/four/six/seven/seven_rev/seven_four
        /// </summary>
        [DataMember]
        public string TransType
        {
            // TransType and Rev are free strings. A value outside the listed ones, or in a
            // different letter case, is stored as is because nothing here checks it.
            get;
            set;
        }   
        /// <summary>
        /// local2gps/gps2local/gps2wgs
        /// </summary>
        [DataMember]
        public string Rev
        {
            get;
            set;
        }
        /// <summary>
        /// 四参数
        /// </summary>
        [DataMember]
        public Four_Param four_param
        {
            // When four_param is null it is still serialized, as a nil element or JSON null,
            // because EmitDefaultValue keeps its default of true.
            get;
            set;
        }
        /// <summary>
        /// 六参数
        /// </summary>
        [DataMember]
        public Six_Param six_param
        {
            get;
            set;
        }
        /// <summary>
        /// 七参数
        /// </summary>
        [DataMember]
        public Seven_Param seven_param
        {
            get;
            set;
        }
        /// <summary>
        /// 七加四参数
        /// </summary>
        [DataMember]
        public Seven_Four_Param seven_four
        {
            get;
            set;
        }
        /// <summary>
        /// 矢量偏移
        /// </summary>
        [DataMember]
        public Trans_Off trans_off
        {
            get;
            set;
        }
        #region
        /// <summary>
        /// 反七参数
        /// </summary>
        [DataMember]
        public Seven_Param seven_param_rev
        {
            // Same type as seven_param, so the reversed set is a separate Seven_Param instance
            // with identical member names.
            get;
            set;
        }
        /// <summary>
        /// 卫星天线到GPS点的拉杆偏移
        /// </summary>
        [DataMember]
        public Satellite_Off satellite_off
        {
            get; 
            set;
        }
        #endregion

    }
}
