using System.Collections.Generic;

namespace SyraTix.Entity
{
    /// <summary>
    /// A mobile map scheme (a row of CIV_MAP_MOBILE, whose MapConfig column holds the scheme as
    /// JSON): its name, client type and the layers (map files) it gives its users.
    /// </summary>
    public class MapConfig
    {
        public MapConfig()
        {
            Layers = new List<LayerConfig>();
        }

        public string Name { get; set; }
        public string ClientType { get; set; }
        public List<LayerConfig> Layers { get; set; }
    }

    /// <summary>
    /// A layer of a mobile map scheme: the name of its map file, its type and its label.
    /// </summary>
    public class LayerConfig
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Label { get; set; }
    }
}
