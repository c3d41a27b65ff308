using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapGisCity_PRINOTO_PipeLineManager.Code
{
    /// <summary>
    /// The plug-in that PipeLineMgrService.InstanceSmallProjectBox loads from its Assembly.xml
    /// (group "Project"), as the other Lawer services know theirs.
    /// </summary>
    public interface IPipeLineMgrFactory : IServiceFactory, ICloneable
    {
    }
}
