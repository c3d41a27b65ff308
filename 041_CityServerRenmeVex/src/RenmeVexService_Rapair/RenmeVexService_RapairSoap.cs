#pragma warning disable 1591

namespace CityServer.RenmeVex.RenmeVexService_Rapair {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.gisvendor.example/civ", ConfigurationName="RenmeVexService_Rapair.RenmeVexService_RapairSoap")]
    public interface RenmeVexService_RapairSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.gisvendor.example/civ/HelloWorld", ReplyAction="*")]
        HelloWorldResponse HelloWorld(HelloWorldRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.gisvendor.example/civ/HelloWorld", ReplyAction="*")]
        System.Threading.Tasks.Task<HelloWorldResponse> HelloWorldAsync(HelloWorldRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.gisvendor.example/civ/SyncPcAssignInfo", ReplyAction="*")]
        SyncPcAssignInfoResponse SyncPcAssignInfo(SyncPcAssignInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.gisvendor.example/civ/SyncPcAssignInfo", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncPcAssignInfoResponse> SyncPcAssignInfoAsync(SyncPcAssignInfoRequest request);
    }
    
}

#pragma warning restore 1591
