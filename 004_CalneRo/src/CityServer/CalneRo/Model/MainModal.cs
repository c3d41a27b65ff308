/*
 * Holds plain data shapes with public fields: KeyValue pairs of a text key and an integer value
 * are grouped into named YHEventList entries, which YHEventModal tags by company, and
 * ArriveAllModal tags one ArriveModal set of counts the same way.
 */
using System.Collections.Generic;

namespace CityServer.CalneRo.Model
{
    public class MainModal
    {

    }

    public class KeyValue
    {
        public string key;
        public int value;
    }

    public class YHEventList
    {
        public List<KeyValue> data;
        public string name;
    }

    public class YHEventModal
    {
        public string company;
        public List<YHEventList> data;
    }

    public class ArriveModal
    {
        public int total;
        public int arriveSum;
        public int feedbackSum;
        public int feedbackTotalNum;
    }

    public class ArriveAllModal
    {
        public string company;
        public ArriveModal data;
    }
}
