/*
 * One curve point as auto-properties: time kept as text, value as a double.
 */
namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class TotalSupplyCurveItem
    {
        public string time { get; set; }
        public double value { get; set; }
    }
}
