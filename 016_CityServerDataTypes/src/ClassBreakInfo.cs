/*
 * Describes one class break: the value range from minValue to maxValue and the label, description
 * and symbol shown for it.
 */
namespace CityServer.DataTypes
{
    public class ClassBreakInfo
    {
        public string description { get; set; }
        public string label { get; set; }
        public double maxValue { get; set; }
        public double minValue { get; set; }
        public Symbol symbol { get; set; }
    }
}
