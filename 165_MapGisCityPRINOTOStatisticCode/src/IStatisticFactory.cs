using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapGisCity_PRINOTO_Statistic.Code
{
    /// <summary>
    /// The plug-in that StatisticService loads from its Assembly.xml, as the other Lawer services know theirs.
    /// </summary>
    public interface IStatisticFactory : IServiceFactory, ICloneable
    {
    }
}
