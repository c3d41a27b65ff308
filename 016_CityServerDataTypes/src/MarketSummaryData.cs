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

        public string date;
    }
}
