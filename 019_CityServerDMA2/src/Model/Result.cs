/*
 * Generic response envelopes with an error message and total count, carrying a list, a single
 * value, or a list plus overall leakage efficiency.
 */
using System.Collections.Generic;

namespace CityServer.DMA2.Model
{
    public class Result<T>
    {
        public string errMsg;
        public int totalNum;
        public List<T> list;
    }

    public class Result2<T>
    {
        public string errMsg;
        public int totalNum;
        public T data;
    }
    public class Result3<T>
    {
        public string errMsg;
        public int totalNum;
        public double totalLeakageEfficiency;
        public List<T> list;
    }
}
