/*
 * Generic envelope holding error text, total count, success flag and items.
 */
using System.Collections.Generic;

namespace CityServer.BRAVIRO.Model
{
    public class Result<T>
    {
        public string errMsg;
        public int totalNum;
        public bool success;
        public List<T> list;
    }
}
