/*
 * Lets the configuration file attach GarnebexLogEndpointBehavior: BehaviorType names the behavior
 * type and CreateBehavior builds a new instance of it.
 */
using System;
using System.ServiceModel.Configuration;
using System.CodeDom;
using System.ServiceModel.Dispatcher;

namespace CityServer.MelvoTec
{
    /// <summary>
    /// GarnebexLogBehaviorExtensionElement 自定义行为类型,读取配置文件调用
    /// </summary>
    public sealed class GarnebexLogBehaviorExtensionElement : BehaviorExtensionElement
    {
        /// <summary>
        /// BehaviorType 行为类型
        /// </summary>
        public override Type BehaviorType
        {
            get
            {
                return typeof(GarnebexLogEndpointBehavior);
            }
        }

        /// <summary>
        /// CreateBehavior 创建行为
        /// </summary>
        protected override object CreateBehavior()
        {
            // Each call returns a fresh instance, so no state is shared through this element.
            return new GarnebexLogEndpointBehavior();
        }
    }
}
