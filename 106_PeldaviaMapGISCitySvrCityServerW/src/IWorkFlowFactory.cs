using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_WorkFlow
{
    /// <summary>
    /// The plug-in that WorkFlowService.InstanceSmallProjectBox loads from its Assembly.xml
    /// (group "Project"), as the other Lawer services know theirs.
    /// </summary>
    public interface IWorkFlowFactory : IServiceFactory, ICloneable
    {
    }
}
