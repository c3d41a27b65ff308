/*
 * Plain data holder pairing gdbh, clry and cljg with two timestamps.
 */
using System;

namespace CityServer.NormeNo.Model
{
    public class CaseModal
    {
        public string gdbh;
        public string clry;
        public string cljg;
        public DateTime undertakingTime;
        public DateTime fgdsj;
    }
}
