/*
 * A sensor type's ID, name, unit and decimalPoint, all kept as strings.
 */
using System.Data.Common;
namespace CityServer.DataTypes
{
    public class SensorTypeData
    {
        public string ID;
        public string name;
        public string unit;
        public string decimalPoint;
    }
}
