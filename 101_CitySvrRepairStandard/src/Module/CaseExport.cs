using Robot;
using CityServer.Lawer;
using CitySvr_Repair_Standard.Entity;
using Newtonsoft.Json;
using CitySvr_Repair_Standard.Util;

namespace CitySvr_Repair_Standard.Module
{
    /// <summary>
    /// 工单导出
    /// </summary>
    internal class CaseExport
    {
    }
}
