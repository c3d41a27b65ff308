/*
 * Result envelopes for product responses: one carries a typed list and the other a single string
 * payload. Both start with status code "0000" and leave success false until it is set.
 */
using System.Collections.Generic;

namespace CityServer.Lawer
{
    public class ProductResults<T>
    {
        public bool success;
        public List<T> data;
        public string statusCode;
        public string errMsg;

        public ProductResults()
        {
            statusCode = "0000";
            data = new List<T>();
        }
    }

    public class ProductResults
    {
        public bool success;
        public string statusCode;
        public string errMsg;
        public string data;

        public ProductResults()
        {
            statusCode = "0000";
        }
    }
}
