/*
 * Holds a longitude, a latitude and a WebScaleType scale as plain settable values, with no range
 * check on the coordinates.
 */
using System.Xml.Serialization;
using System.Security.Permissions;
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    public class CGetMapFrameNo
    {
        /// <summary>
        /// Both doubles default to 0.0 when unset, so an unassigned position reads as 0, 0 rather
        /// than as missing.
        /// </summary>
        private double longitude;
        private double latitude;
        private WebScaleType mapScale;

        public double Longitude
        {
            set { this.longitude = value; }
            get { return this.longitude; }
        }
        public double Latitude
        {
            set { this.latitude = value; }
            get { return this.latitude; }
        }
        public WebScaleType MapScale
        {
            set { this.mapScale = value; }
            get { return this.mapScale; }
        }

    }
}
