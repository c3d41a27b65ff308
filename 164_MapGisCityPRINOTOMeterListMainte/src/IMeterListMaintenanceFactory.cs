using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapGisCity_PRINOTO_MeterListMaintenance.Code
{
    /// <summary>
    /// The plug-in that MeterListMaintenanceService.InstanceSmallProjectBox loads from its Assembly.xml
    /// (group "Project"), as the other Lawer services know theirs.
    /// </summary>
    public interface IMeterListMaintenanceFactory : IServiceFactory, ICloneable
    {
    }
}
