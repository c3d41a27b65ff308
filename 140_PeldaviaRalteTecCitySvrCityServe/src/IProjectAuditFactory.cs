using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.RalteTecCitySvr.CityServer_ProjectAudit_CALDEMEX
{
    /// <summary>
    /// The plug-in that ProjectAuditService.InstanceSmallProjectBox loads from its Assembly.xml
    /// (group "Project"), as the other Lawer services know theirs.
    /// </summary>
    public interface IProjectAuditFactory : IServiceFactory, ICloneable
    {
    }
}
