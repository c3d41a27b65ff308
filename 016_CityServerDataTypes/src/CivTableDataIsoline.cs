/*
 * Holds the settings for building isolines from a table: data source, geometry and value fields,
 * isovalue and color lists, station and sensor filters, and map extent.
 */
using System.Collections.Generic;

namespace CityServer.DataTypes
{
    public class CivTableDataIsoline
    {
        public CivTableDataLayerSource dataSource;
        public string name;
        public string geometryFieldNames;
        public string valueField;
        public string valueTimeField;
        public List<double> isovalues;
        public List<string> colors;
        public string stationTypeNames;
        public string sensorTypeNames;
        public Extent mapExtent;
    }
}
