/*
 * Six string fields with no logic. The date field stays as text, so any format is accepted.
 */
using System;

namespace CityServer.Common
{
    public class BoosterZiChanDiaoBo
    {
        public String diaoboDate;
        public String diaoboqianBumen;
        public String diaobohouBumen;
        public String diaoboqianBaoguandian;
        public String diaobohouBaoguandian;
        public String zhidannren;
    }
}
