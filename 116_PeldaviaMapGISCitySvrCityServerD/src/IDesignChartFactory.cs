using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_DesignChart
{
    /// <summary>
    /// The plug-in that DesignChartService.InstanceSmallProjectBox loads from its Assembly.xml
    /// (group "Project"), as the other Lawer services know theirs.
    /// </summary>
    public interface IDesignChartFactory : IServiceFactory, ICloneable
    {
    }
}
