using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_Project
{
    /// <summary>
    /// The plug-in that ProjectService.InstanceSmallProjectBox loads from its Assembly.xml
    /// (group "Project"), as the other Lawer services know theirs.
    /// </summary>
    public interface IProjectFactory : IServiceFactory, ICloneable
    {
    }
}
