namespace CityServer.SOLDAFEN.Model
{
    public class GisMosal
    {
        public string fwq = "";
        //坐标单位：米
        public double x;

        //坐标单位：米
        public double y;

        public double lat;

        public double lon;

        public string message;
    }
}
