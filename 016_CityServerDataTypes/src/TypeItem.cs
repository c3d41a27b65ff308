/*
 * A pair of strings: a display text and its value.
 */
namespace CityServer.DataTypes
{
    public class TypeItem
    {
        public string text;
        public string value;
    }
}
