/*
 * Describes a map layer's legend: layer id, name, type and scale range, plus entries with a label,
 * an image given by url or inline data, a size and values.
 */
using System.Collections.Generic;

namespace CityServer.DataTypes
{
    public class LayerLegend
    {
        public int layerId;
        public string layerName;
        public string layerType;
        public double minScale;
        public double maxScale;
        public List<LegendInfo> legend;
    }

    public class LegendInfo
    {
        public string label;
        public string url;
        public string imageData;
        public string contentType;
        public int height;
        public int width;
        public List<object> values;
    }
}
