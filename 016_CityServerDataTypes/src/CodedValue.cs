/*
 * Pairs a stored code with its display name in a coded-value domain.
 */
namespace CityServer.DataTypes
{
    public class CodedValue
    {
        public string name { get; set; }
        public string code { get; set; }
    }
}
