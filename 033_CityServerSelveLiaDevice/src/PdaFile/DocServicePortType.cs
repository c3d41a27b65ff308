namespace CityServer.SelveLia.Device.PdaFile {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://localhost/services/DocService", ConfigurationName="PdaFile.DocServicePortType")]
    public interface DocServicePortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.docs.webservices.DocService.getFileByFileId", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        string getFileByFileId(string in0);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.docs.webservices.DocService.deleteDoc", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int deleteDoc(int in0, string in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.docs.webservices.DocService.createDoc", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int createDoc(CityServer.SelveLia.Device.PdaFile.DocInfo in0, string in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.docs.webservices.DocService.getList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.PdaFile.DocInfo[] getList(string in0, int in1, int in2);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.docs.webservices.DocService.getDoc", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.PdaFile.DocInfo getDoc(int in0, string in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.docs.webservices.DocService.getDocCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getDocCount(string in0);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.docs.webservices.DocService.login", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        string login(string in0, string in1, int in2, string in3);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.docs.webservices.DocService.updateDoc", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int updateDoc(CityServer.SelveLia.Device.PdaFile.DocInfo in0, string in1);
    }
}
