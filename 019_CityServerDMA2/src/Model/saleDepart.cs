/*
 * Sales table: overall sums as strings plus per-area rows, each holding its own list of sale
 * strings.
 */
using System.Collections.Generic;

namespace CityServer.DMA2.Model
{
    public class saleDepartModal
    {

        public List<string> sumAll;

        public List<salesumModal> list;
    }

    public class salesumModal
    {
        public string areaName;
        public List<string> sale;
    }
}
