using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia_MapGISCitySvr_Mobile
{
    /// <summary>
    /// The mobile service's plug-in type, which 259's MobileFactory implements (loaded by Assembly.xml, group
    /// Mobile). No part holds the mobile service that calls the plug-in through it, so it names no operation.
    /// </summary>
    public interface IMobileFactory : IServiceFactory, ICloneable
    {
    }
}
