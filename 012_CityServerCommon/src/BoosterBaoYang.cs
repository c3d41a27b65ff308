/*
 * Plain record of date, type, content and remarks, all held as strings.
 */
using System;

namespace CityServer.Common
{
    public class BoosterBaoYang
    {
        public String date;
        public String type;
        public String content;
        public String remarks;
    }
}
