using System;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// Names the basic HTTP binding configuration a plug-in service class is meant for (130's Media:
    /// "BasicBufferInfo"). Nothing in this program reads it: the plug-ins are loaded by
    /// AssemblyTool.IPlugInstance and called in process.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BasicHttpBindingServiceAttribute : Attribute
    {
        public BasicHttpBindingServiceAttribute(string bindingConfiguration)
        {
            BindingConfiguration = bindingConfiguration;
        }

        public string BindingConfiguration { get; private set; }
    }
}
