namespace CityServer.Lawer.CivCoorTrans.supportClasses.V2
{
    /// <summary>
    /// The second form of the coordinate transform file (JSON): central meridian, target
    /// ellipsoid (1 Beijing54, 2 Xian80, 3 WGS84, 4 CGCS2000), transform type (1 four-parameter,
    /// 3 seven-parameter, 4 seven-parameter with grid offset) and the parameters, angles in
    /// seconds.
    /// </summary>
    public class TransParameter
    {
        public double middleLine;
        public int ellipseType;
        public int transType;
        public FourParameter four_param;
        public SevenParameter seven_param;
    }

    public class FourParameter
    {
        public double x_off;
        public double y_off;
        public double angle;
        public double m;
    }

    public class SevenParameter
    {
        public double x_off;
        public double y_off;
        public double z_off;
        public double x_angle;
        public double y_angle;
        public double z_angle;
        public double m;
    }
}
