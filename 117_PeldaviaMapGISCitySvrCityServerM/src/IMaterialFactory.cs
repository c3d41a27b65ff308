using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_Material
{
    /// <summary>
    /// The plug-in that MaterialService.InstanceSmallProjectBox loads from its Assembly.xml
    /// (group "Project"), as the other Lawer services know theirs.
    /// </summary>
    public interface IMaterialFactory : IServiceFactory, ICloneable
    {
    }
}
