/*
 * A single operation that reports success or an error message through a Result.
 */
using System;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public interface IXmlToDatabase : IServiceFactory, ICloneable
    {
        Result Operation();
    }
}
