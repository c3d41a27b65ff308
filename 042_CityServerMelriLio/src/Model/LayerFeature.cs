/*
 * Extends Feature with a layerName string naming its map layer.
 */
using CityServer.DataTypes;

namespace CityServer.MelriLio.Model
{
    public class LayerFeature : Feature
    {
        public string layerName;
    }
}
