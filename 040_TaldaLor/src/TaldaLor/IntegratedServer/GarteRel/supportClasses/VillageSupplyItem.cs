/*
 * Per-village figures as auto-properties; percent is stored as given, and nothing here derives it
 * from supply.
 */
using System;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class VillageSupplyItem
    {
        public String name { get; set; }        //村庄名称
        public double supply{ get; set; }      //村庄总供水量
        public double percent { get; set; }     //供水占比
    }
}
