/*
 * Plain data-holding types with no logic of their own: a station record with identity, naming, map
 * scale range, coordinates, diagram size and elevation values; a wrapper around a list of reading
 * records; the reading record itself; and a grid node that nests further nodes of its own type to
 * form a tree.
 */
using System.Collections.Generic;
using CityServer.DataTypes;
using CityServer.LogManager;
using System.Data.Common;
using System.Web;


namespace CityServer.SCADAServer
{
    public class Station_TELBETRA
    {
        public string stationID { get; set; }
        public string stationTypeID { get; set; }
        public string stationNO { get; set; }
        public string stationName { get; set; }
        public string divisionName { get; set; }
        public string shortStationName { get; set; }
        public string areaName { get; set; }
        public string address { get; set; }
        public string stationTypeName { get; set; }
        public double minScale { get; set; }
        public double maxScale { get; set; }
        public double x { get; set; }
        public double y { get; set; }
        public string gongyitu { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public double groundElevation { get; set; }
        public double 高程 { get; set; }
        public Station_TELBETRA()
        {

        }
    }
    public class KTData
    {
        /// <summary>
        /// The constructor sets this to an empty list, so readings can be added straight away
        /// without a null check.
        /// </summary>
        public List<result> data;
        public KTData()
        {
            data = new List<result>();
        }
    }
    public class result
    {
        public string GPRSNO { get; set; }
        /// <summary>
        /// TIME and YL are held as raw strings while the other measurements are numeric, so nothing
        /// here parses or validates them.
        /// </summary>
        public string TIME { get; set; }
        public float GprsDbm { get; set; }
        public float SS { get; set; }
        public string YL { get; set; }
        public float LS { get; set; }
        public float LJ1 { get; set; }
        public float LJ2 { get; set; }
        public int BJ { get; set; }
        public string MeterBat { get; set; }
        public string GprsBat { get; set; }
        public int id { get; set; }
    }
    public class GridData
    {
        public int id;
        public string name;
        public string grid;
        public int groupId;
        /// <summary>
        /// Nothing initializes this list, so it stays null until assigned; code walking the tree
        /// must check for null before iterating.
        /// </summary>
        public List<GridData> children;
    }
}
