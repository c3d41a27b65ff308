/*
 * Lets a WCF config file name this endpoint behavior; the configuration runtime reads BehaviorType
 * and calls CreateBehavior for a new instance.
 */
using System;
using System.ServiceModel.Configuration;

namespace CityServer.MelvoTecAuth
{
    public sealed class CivLogBehaviorExtensionElementAuth : BehaviorExtensionElement
    {
        #region BehaviorExtensionElement
        public override Type BehaviorType 
        { 
            get
            {
                return typeof(CivLogEndpointBehaviorAuth);
            }
        } 
 
        #endregion
        protected override object CreateBehavior()
        {
            CivLogEndpointBehaviorAuth behavoir = new CivLogEndpointBehaviorAuth();
            return behavoir;
        }
    }
}
