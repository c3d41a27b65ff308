/*
 * Plant page data: column names and StationData rows; neither list is created here.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// 水厂数据
    /// </summary>
    public class WaterFactory
    {
        public List<String> fields { get; set; }
        public List<StationData> data { get; set; }
    }
}
