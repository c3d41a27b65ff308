/*
 * Holds four string lists; REST.GetEventStatistic returns one of these as its payload.
 */
namespace CityServer.JalneRel.Model
{
    using System.Collections.Generic;

    public class filedList
    {
        public List<string> nameList;
        public List<string> waitList;
        public List<string> readyList;
        public List<string> nowingList;
    }

}
