/*
 * Plain pair of text and value strings, with no behaviour.
 */
using Newtonsoft.Json;

namespace CityServer.GISProject
{
    public class LayerLegend
    {
        #region 字段

        public string text;
        public string value;

        #endregion
    }
}
