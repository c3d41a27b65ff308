using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_ProjectBagBaseInfo
{
    /// <summary>
    /// The plug-in that ProjectService.InstanceSmallProjectBox loads from its Assembly.xml
    /// (group "ProjectBagBaseInfo"), as the other Lawer services know theirs; no part holds it and nothing calls its loader.
    /// </summary>
    public interface IProjectFactory : IServiceFactory, ICloneable
    {
    }
}
