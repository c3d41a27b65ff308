using System.Data.Common;
namespace CityServer.DataTypes
{
    /// <summary>
    /// Named value with a date, both kept as text.
    /// </summary>
    public class MarketSummaryData
    {
        public int ID;
        public string name;

        public string value;

        /// <summary>The value as 090's market summary edit sends it (营销汇总表.CurrentValue).</summary>
        public string currentValue;

        public string date;
    }
}
