/*
 * Holds three summary figures as strings. Each starts at "0", so an unfilled figure reads as zero
 * rather than null.
 */
using System;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class FactorySummaryInformationItem
    {
        public String supply;
        public String source;
        public String support;

        public FactorySummaryInformationItem()
            : base()
        {
            this.supply = "0";
            this.source = "0";
            this.support = "0";
        }
    }
}
