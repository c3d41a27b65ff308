/*
 * Names map service types as lowercase string constants. An == comparison with these values is
 * case sensitive, and COMBINEDTILE's value is "combinedtile", with no final d.
 */
namespace CityServer.DataTypes
{
    public class ServerType
    {

        public const string TILED = "tiled";
        public const string CIVTILED = "civtiled";
        public const string BAIDUTILED = "baidutiled";
        public const string GOOGLETILED = "googletiled";
        public const string TIANDITUTILED = "tianditutiled";
        public const string LLTILED = "lltiled";
        public const string COMBINEDTILE = "combinedtile";
        public const string DYNAMIC = "dynamic";
        public const string FEATURE = "feature";
        public const string WMS = "wms";
        public const string WMTS = "wmts";
        public const string KML = "kml";
        public const string ARCGISTILED = "arcgistiled";
        public const string ARCGISTILEDNEW = "arcgistilednew";

    }
}
