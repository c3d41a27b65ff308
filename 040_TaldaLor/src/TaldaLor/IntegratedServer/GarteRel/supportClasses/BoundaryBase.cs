/*
 * Holds three min/max pairs of boundary values as strings. The constructor sets all six to "", so
 * an unset bound reads as empty text rather than null.
 */
using System;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class BoundaryBase
    {
        public String dMin;
        public String dMax;
        public String nMin;
        public String nMax;
        public String min;
        public String max;

        public BoundaryBase()
        {
            this.dMin = "";
            this.dMax = "";
            this.nMin = "";
            this.nMax = "";
            this.min = "";
            this.max = "";
        }
    }
}
