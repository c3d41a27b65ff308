/*
 * Raw-water quality per department: each item gives a type, its max, min and average as text, and
 * a qualified rate.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    public class WaterQualityData
    {
        public String dept;
        public List<RawWaterItem> rawWaterItem;
        public WaterQualityData() 
        {
            this.dept = "";
            this.rawWaterItem = new List<RawWaterItem>();
        }
    }
    public class RawWaterItem
    {
        public String type;
        public String max;
        public String min;
        public String average;
        public double qualifiedRate;
        /// <summary>
        /// Statistics that are not filled in show an em dash instead of a number, while
        /// qualifiedRate starts at 0.
        /// </summary>
        public RawWaterItem()
        {
            this.type = "";
            this.max = "—";
            this.min = "—";
            this.average = "—";
            this.qualifiedRate = 0;
        }
    }
}
