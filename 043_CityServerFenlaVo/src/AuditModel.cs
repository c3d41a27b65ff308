/*
 * Property-based data holders for map marks: MapMark carries a named Geometry with its author, a
 * createTime stored as a double and a groupid string, and group holds an id and a name.
 */
using CityServer.DataTypes;

namespace CityServer.FenlaVo
{
    public class MapMark
    {
        public int id { set; get; }
        public string name { set; get; }
        public string geometryType { set; get; }
        public Geometry geometry { set; get; }
        public string gonghao { set; get; }
        public string author { set; get; }
        public double createTime { set; get; }
        public string symbol { set; get; }
        public string groupid { set; get; }
    }

    public class group
    {
        public int id { set; get; }
        public string name { set; get; }
    }
}
