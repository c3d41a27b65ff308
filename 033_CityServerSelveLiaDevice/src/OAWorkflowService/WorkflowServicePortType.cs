namespace CityServer.SelveLia.Device.OAWorkflowService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="webservices.services.weaver.com.cn", ConfigurationName="OAWorkflowService.WorkflowServicePortType")]
    public interface WorkflowServicePortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getWorkflowRequest", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo getWorkflowRequest(int in0, int in1, int in2);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getHendledWorkflowRequestList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getHendledWorkflowRequestList(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getWorkflowRequest4split", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo getWorkflowRequest4split(int in0, int in1, int in2, int in3);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.submitWorkflowRequest", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        string submitWorkflowRequest(CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo in0, int in1, int in2, string in3, string in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getMyWorkflowRequestCount4OS", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getMyWorkflowRequestCount4OS(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1, bool in2);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getCCWorkflowRequestList4OS", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getCCWorkflowRequestList4OS(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4, bool in5);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getLeaveDays", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        string getLeaveDays(string in0, string in1, string in2, string in3, string in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getHendledWorkflowRequestList4Ofs", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getHendledWorkflowRequestList4Ofs(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4, bool in5);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getCreateWorkflowList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowBaseInfo[] getCreateWorkflowList(int in0, int in1, int in2, int in3, int in4, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in5);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getProcessedWorkflowRequestCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getProcessedWorkflowRequestCount(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.doCreateRequest", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        string doCreateRequest(CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo in0, int in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.doCreateWorkflowRequest", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        string doCreateWorkflowRequest(CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo in0, int in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getToDoWorkflowRequestCount4OS", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getToDoWorkflowRequestCount4OS(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1, bool in2);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.doForceOver", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        string doForceOver(int in0, int in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getProcessedWorkflowRequestList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getProcessedWorkflowRequestList(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getCreateWorkflowRequestInfo", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo getCreateWorkflowRequestInfo(int in0, int in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getCreateWorkflowTypeList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowBaseInfo[] getCreateWorkflowTypeList(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getHendledWorkflowRequestCount4Ofs", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getHendledWorkflowRequestCount4Ofs(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1, bool in2);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getMyWorkflowRequestList4OS", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getMyWorkflowRequestList4OS(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4, bool in5);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getProcessedWorkflowRequestList4OS", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getProcessedWorkflowRequestList4OS(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4, bool in5);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getForwardWorkflowRequestCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getForwardWorkflowRequestCount(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getToDoWorkflowRequestCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getToDoWorkflowRequestCount(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.givingOpinions", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        string givingOpinions(int in0, int in1, string in2);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getCCWorkflowRequestList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getCCWorkflowRequestList(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getProcessedWorkflowRequestCount4OS", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getProcessedWorkflowRequestCount4OS(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1, bool in2);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getBeRejectWorkflowRequestCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getBeRejectWorkflowRequestCount(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.forward2WorkflowRequest", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        string forward2WorkflowRequest(int in0, string in1, string in2, int in3, string in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getAllWorkflowRequestList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getAllWorkflowRequestList(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getToDoWorkflowRequestList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getToDoWorkflowRequestList(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getCCWorkflowRequestCount4OS", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getCCWorkflowRequestCount4OS(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1, bool in2);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getHendledWorkflowRequestCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getHendledWorkflowRequestCount(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getToDoWorkflowRequestList4OS", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getToDoWorkflowRequestList4OS(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4, bool in5);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getToBeReadWorkflowRequestCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getToBeReadWorkflowRequestCount(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1, bool in2);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getCreateWorkflowCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getCreateWorkflowCount(int in0, int in1, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in2);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.forwardWorkflowRequest", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        string forwardWorkflowRequest(int in0, string in1, string in2, int in3, string in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getToBeReadWorkflowRequestList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getToBeReadWorkflowRequestList(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4, bool in5);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getBeRejectWorkflowRequestList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getBeRejectWorkflowRequestList(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getCCWorkflowRequestCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getCCWorkflowRequestCount(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getAllWorkflowRequestCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getAllWorkflowRequestCount(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getDoingWorkflowRequestCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getDoingWorkflowRequestCount(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1, bool in2);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getForwardWorkflowRequestList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getForwardWorkflowRequestList(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getMyWorkflowRequestList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getMyWorkflowRequestList(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getMyWorkflowRequestCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getMyWorkflowRequestCount(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getWorkflowNewFlag", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString getWorkflowNewFlag(CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in0, string in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.writeWorkflowReadFlag", ReplyAction="*")]
        void writeWorkflowReadFlag(string in0, string in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getCreateWorkflowTypeCount", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        int getCreateWorkflowTypeCount(int in0, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getWorkflowRequestLogs", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestLog[] getWorkflowRequestLogs(string in0, string in1, int in2, int in3, int in4);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.deleteRequest", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        bool deleteRequest(int in0, int in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getUserid", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        string getUserId(string in0, string in1);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:weaver.workflow.webservices.WorkflowService.getDoingWorkflowRequestList", ReplyAction="*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name="out")]
        CityServer.SelveLia.Device.OAWorkflowService.WorkflowRequestInfo[] getDoingWorkflowRequestList(int in0, int in1, int in2, int in3, CityServer.SelveLia.Device.OAWorkflowService.ArrayOfString in4, bool in5);
    }
}
