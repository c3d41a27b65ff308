/*
 * Defines display labels for four positioning levels, one through four, as Chinese strings.
 */
namespace CityServer.DataTypes
{
    public class LoclineLevel
    {
        public const string LOCLINE_LEVEL_ONE = "一级定位";
        public const string LOCLINE_LEVEL_TWO = "二级定位";
        public const string LOCLINE_LEVEL_THREE = "三级定位";
        public const string LOCLINE_LEVEL_FOUR = "四级定位";
    }
}
