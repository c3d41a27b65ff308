/*
 * Adds a list payload to the code-and-message result; the list starts empty, not null.
 */
using System.Collections.Generic;

namespace CityServer.Lawer
{
    public class ResultData<T> : ResultWithoutData
    {
        public List<T> DataList = new List<T>();
    }
}
