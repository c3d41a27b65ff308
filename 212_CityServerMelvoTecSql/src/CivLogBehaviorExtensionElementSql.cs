/*
 * Exposes CivLogEndpointBehavior to WCF configuration: the element reports that type, and each
 * CreateBehavior call builds a new instance.
 */
namespace CityServer.MelvoTecSql
{
    using System;
    using System.ServiceModel.Configuration;

    public sealed class CivLogBehaviorExtensionElementSql : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get
            {
                return typeof(CivLogEndpointBehavior);
            }
        }

        protected override object CreateBehavior()
        {
            return new CivLogEndpointBehavior();
        }
    }
}
