/*
 * Configuration of one GIS device layer: table, fields, layer details, filter, station, associated
 * data and symbol. With no constructor, its strings start null and layerType starts at 0.
 */
namespace TelnoDex
{
    public class GisDeviceConfig
    {
        public string alias;
        public string table;
        public string fileds;
        public string layerName;
        public int layerType;
        public string layerGroup;
        public string gisFilterCondition;
        public string station;
        public string associatedDataTable;
        public string associatedDataName;
        public string associatedDataView;
        public string graphicSymbol;
        public string graphicSymbolBase64;
    }
}
