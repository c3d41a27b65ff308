/*
 * Returns named numeric statistics as name/double pairs with a success flag and message. The
 * constructor creates the list empty, so callers only add items.
 */
using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    public class OweStatisItem
    {
        public string statisName { get; set; }

        public double value { get; set; }
    }

    public class OweStatisListResult
    {
        public OweStatisListResult()
        {
            list = new List<OweStatisItem>();
        }

        public bool success { get; set; }
        public string message { get; set; }
        public List<OweStatisItem> list { get; set; }
    }
}
