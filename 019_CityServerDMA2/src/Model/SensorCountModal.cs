/*
 * Groups sensors into press, flow and leak lists, each entry giving only a position and a name.
 */
using System.Collections.Generic;

namespace CityServer.DMA2.Model
{
    public class SensorCountModal
    {
        public List<SensorItemModal> press;
        public List<SensorItemModal> flow;
        public List<SensorItemModal> leak;
    }

    public class SensorItemModal
    {
        public string position;
        public string name;
    }
}
