using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace CityServer.RenmeVex.RenmeVexService_Rapair
{
    /// <remarks/>
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace = "http://www.gis-vendor.example/civ")]
    public class SyncPcAssignInfoRequestBody
    {

        /// <remarks/>
        [DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public PcAssignInfo param;

        /// <remarks/>
        [DataMemberAttribute(EmitDefaultValue = false, Order = 1)]
        public string loginName;

        /// <remarks/>
        [DataMemberAttribute(EmitDefaultValue = false, Order = 2)]
        public string station;

        /// <remarks/>
        [DataMemberAttribute(EmitDefaultValue = false, Order = 3)]
        public string userids;

        /// <remarks/>
        public SyncPcAssignInfoRequestBody()
        {
        }

        /// <remarks/>
        public SyncPcAssignInfoRequestBody(PcAssignInfo param, string loginName, string station, string userids)
        {
            this.param = param;
            this.loginName = loginName;
            this.station = station;
            this.userids = userids;
        }
    }
}
