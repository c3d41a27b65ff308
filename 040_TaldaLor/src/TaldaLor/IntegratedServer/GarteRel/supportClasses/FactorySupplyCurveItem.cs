/*
 * One point of a supply curve: time is text starting as "" and value is text starting as "0".
 */
using System;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class FactorySupplyCurveItem
    {
        public String time;
        public String value;

        public FactorySupplyCurveItem()
            : base()
        {
            this.time = "";
            this.value = "0";
        }
    }
}
