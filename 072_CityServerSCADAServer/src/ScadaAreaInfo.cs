/*
 * Models monitoring areas and the key points inside them. ScadaAreaInfo owns a list of
 * ScadaKeyPointInfo, created empty in its constructor. Each key point names its area through
 * AreaID and AreaName, both strings, while ScadaAreaInfo.ID is an int.
 */
using System.Collections.Generic;

namespace CityServer.SCADAServer
{
    public class ScadaAreaInfo
    {
        public ScadaAreaInfo()
        {
            this.KeyPoints = new List<ScadaKeyPointInfo>();
        }

        public int ID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string AreaPolygon
        {
            get;
            set;
        }

        /// <summary>
        /// Any number of station IDs share this one string, and no delimiter is defined here.
        /// </summary>
        public string StationIDs
        {
            get;
            set;
        }

        /// <summary>
        /// KeyPoints is a public field rather than a property like the others, so any caller can
        /// replace it or set it to null.
        /// </summary>
        public List<ScadaKeyPointInfo> KeyPoints;
        public double Area
        {
            get;
            set;
        }
    }

    public class ScadaKeyPointInfo
    {
        /// <summary>
        /// Every string property starts as an empty string, so none of them reads as null until a
        /// caller assigns one.
        /// </summary>
        public ScadaKeyPointInfo()
        {
            this.ID = "";
            this.stationNo = "";
            this.stationTypeName = "";
            this.Geometry = "";
            this.AreaID = "";
            this.AreaName = "";
            this.Class = "";
            this.LayerName = "";
            this.Remark = "";
            this.PointName = "";
        }

        public string ID
        {
            get;
            set;
        }

        public string stationNo
        {
            get;
            set;
        }

        public string stationTypeName
        {
            get;
            set;
        }

        public string Geometry
        {
            get;
            set;
        }

        public string AreaID
        {
            get;
            set;
        }

        public string AreaName
        {
            get;
            set;
        }

        public string Class
        {
            get;
            set;
        }

        public string LayerName
        {
            get;
            set;
        }

        public string Remark
        {
            get;
            set;
        }

        public string PointName
        {
            get;
            set;
        }
    }
}
