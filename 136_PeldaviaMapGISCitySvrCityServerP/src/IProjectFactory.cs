using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCity.GudangBox.ProjectPatrolAndConstruction
{
    /// <summary>
    /// The plug-in that ProjectService.InstanceSmallProjectBox loads from its Assembly.xml
    /// (group "ProjectPatrolAndConstruction"), as the other Lawer services know theirs.
    /// </summary>
    public interface IProjectFactory : IServiceFactory, ICloneable
    {
    }
}
