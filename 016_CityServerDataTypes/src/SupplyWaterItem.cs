/*
 * A station name with an integer supplyWater and a double rate.
 */
namespace CityServer.DataTypes
{
    public class SupplyWaterItem
    {
        public string stationName;
        public int supplyWater;
        public double rate;
    }
}
