/*
 * One reading whose value is kept as text, with its time.
 */
using System.Data.Common;
namespace CityServer.DataTypes
{
    public class HistoryScadaItemChange
    {
        public string value { get; set; }

        public string valueTime { get; set; }
    }
}
