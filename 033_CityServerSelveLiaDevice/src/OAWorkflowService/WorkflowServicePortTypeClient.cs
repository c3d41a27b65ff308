namespace CityServer.SelveLia.Device.OAWorkflowService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WorkflowServicePortTypeClient : System.ServiceModel.ClientBase<WorkflowServicePortType>, WorkflowServicePortType {
        public WorkflowServicePortTypeClient() {
        }
        public WorkflowServicePortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        public WorkflowServicePortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public WorkflowServicePortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        public WorkflowServicePortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public WorkflowRequestInfo getWorkflowRequest(int in0, int in1, int in2) {
            return base.Channel.getWorkflowRequest(in0, in1, in2);
        }
        
        public WorkflowRequestInfo[] getHendledWorkflowRequestList(int in0, int in1, int in2, int in3, ArrayOfString in4) {
            return base.Channel.getHendledWorkflowRequestList(in0, in1, in2, in3, in4);
        }
        
        public WorkflowRequestInfo getWorkflowRequest4split(int in0, int in1, int in2, int in3) {
            return base.Channel.getWorkflowRequest4split(in0, in1, in2, in3);
        }
        
        public string submitWorkflowRequest(WorkflowRequestInfo in0, int in1, int in2, string in3, string in4) {
            return base.Channel.submitWorkflowRequest(in0, in1, in2, in3, in4);
        }
        
        public int getMyWorkflowRequestCount4OS(int in0, ArrayOfString in1, bool in2) {
            return base.Channel.getMyWorkflowRequestCount4OS(in0, in1, in2);
        }
        
        public WorkflowRequestInfo[] getCCWorkflowRequestList4OS(int in0, int in1, int in2, int in3, ArrayOfString in4, bool in5) {
            return base.Channel.getCCWorkflowRequestList4OS(in0, in1, in2, in3, in4, in5);
        }
        
        public string getLeaveDays(string in0, string in1, string in2, string in3, string in4) {
            return base.Channel.getLeaveDays(in0, in1, in2, in3, in4);
        }
        
        public WorkflowRequestInfo[] getHendledWorkflowRequestList4Ofs(int in0, int in1, int in2, int in3, ArrayOfString in4, bool in5) {
            return base.Channel.getHendledWorkflowRequestList4Ofs(in0, in1, in2, in3, in4, in5);
        }
        
        public WorkflowBaseInfo[] getCreateWorkflowList(int in0, int in1, int in2, int in3, int in4, ArrayOfString in5) {
            return base.Channel.getCreateWorkflowList(in0, in1, in2, in3, in4, in5);
        }
        
        public int getProcessedWorkflowRequestCount(int in0, ArrayOfString in1) {
            return base.Channel.getProcessedWorkflowRequestCount(in0, in1);
        }
        
        public string doCreateRequest(WorkflowRequestInfo in0, int in1) {
            return base.Channel.doCreateRequest(in0, in1);
        }
        
        public string doCreateWorkflowRequest(WorkflowRequestInfo in0, int in1) {
            return base.Channel.doCreateWorkflowRequest(in0, in1);
        }
        
        public int getToDoWorkflowRequestCount4OS(int in0, ArrayOfString in1, bool in2) {
            return base.Channel.getToDoWorkflowRequestCount4OS(in0, in1, in2);
        }
        
        public string doForceOver(int in0, int in1) {
            return base.Channel.doForceOver(in0, in1);
        }
        
        public WorkflowRequestInfo[] getProcessedWorkflowRequestList(int in0, int in1, int in2, int in3, ArrayOfString in4) {
            return base.Channel.getProcessedWorkflowRequestList(in0, in1, in2, in3, in4);
        }
        
        public WorkflowRequestInfo getCreateWorkflowRequestInfo(int in0, int in1) {
            return base.Channel.getCreateWorkflowRequestInfo(in0, in1);
        }
        
        public WorkflowBaseInfo[] getCreateWorkflowTypeList(int in0, int in1, int in2, int in3, ArrayOfString in4) {
            return base.Channel.getCreateWorkflowTypeList(in0, in1, in2, in3, in4);
        }
        
        public int getHendledWorkflowRequestCount4Ofs(int in0, ArrayOfString in1, bool in2) {
            return base.Channel.getHendledWorkflowRequestCount4Ofs(in0, in1, in2);
        }
        
        public WorkflowRequestInfo[] getMyWorkflowRequestList4OS(int in0, int in1, int in2, int in3, ArrayOfString in4, bool in5) {
            return base.Channel.getMyWorkflowRequestList4OS(in0, in1, in2, in3, in4, in5);
        }
        
        public WorkflowRequestInfo[] getProcessedWorkflowRequestList4OS(int in0, int in1, int in2, int in3, ArrayOfString in4, bool in5) {
            return base.Channel.getProcessedWorkflowRequestList4OS(in0, in1, in2, in3, in4, in5);
        }
        
        public int getForwardWorkflowRequestCount(int in0, ArrayOfString in1) {
            return base.Channel.getForwardWorkflowRequestCount(in0, in1);
        }
        
        public int getToDoWorkflowRequestCount(int in0, ArrayOfString in1) {
            return base.Channel.getToDoWorkflowRequestCount(in0, in1);
        }
        
        public string givingOpinions(int in0, int in1, string in2) {
            return base.Channel.givingOpinions(in0, in1, in2);
        }
        
        public WorkflowRequestInfo[] getCCWorkflowRequestList(int in0, int in1, int in2, int in3, ArrayOfString in4) {
            return base.Channel.getCCWorkflowRequestList(in0, in1, in2, in3, in4);
        }
        
        public int getProcessedWorkflowRequestCount4OS(int in0, ArrayOfString in1, bool in2) {
            return base.Channel.getProcessedWorkflowRequestCount4OS(in0, in1, in2);
        }
        
        public int getBeRejectWorkflowRequestCount(int in0, ArrayOfString in1) {
            return base.Channel.getBeRejectWorkflowRequestCount(in0, in1);
        }
        
        public string forward2WorkflowRequest(int in0, string in1, string in2, int in3, string in4) {
            return base.Channel.forward2WorkflowRequest(in0, in1, in2, in3, in4);
        }
        
        public WorkflowRequestInfo[] getAllWorkflowRequestList(int in0, int in1, int in2, int in3, ArrayOfString in4) {
            return base.Channel.getAllWorkflowRequestList(in0, in1, in2, in3, in4);
        }
        
        public WorkflowRequestInfo[] getToDoWorkflowRequestList(int in0, int in1, int in2, int in3, ArrayOfString in4) {
            return base.Channel.getToDoWorkflowRequestList(in0, in1, in2, in3, in4);
        }
        
        public int getCCWorkflowRequestCount4OS(int in0, ArrayOfString in1, bool in2) {
            return base.Channel.getCCWorkflowRequestCount4OS(in0, in1, in2);
        }
        
        public int getHendledWorkflowRequestCount(int in0, ArrayOfString in1) {
            return base.Channel.getHendledWorkflowRequestCount(in0, in1);
        }
        
        public WorkflowRequestInfo[] getToDoWorkflowRequestList4OS(int in0, int in1, int in2, int in3, ArrayOfString in4, bool in5) {
            return base.Channel.getToDoWorkflowRequestList4OS(in0, in1, in2, in3, in4, in5);
        }
        
        public int getToBeReadWorkflowRequestCount(int in0, ArrayOfString in1, bool in2) {
            return base.Channel.getToBeReadWorkflowRequestCount(in0, in1, in2);
        }
        
        public int getCreateWorkflowCount(int in0, int in1, ArrayOfString in2) {
            return base.Channel.getCreateWorkflowCount(in0, in1, in2);
        }
        
        public string forwardWorkflowRequest(int in0, string in1, string in2, int in3, string in4) {
            return base.Channel.forwardWorkflowRequest(in0, in1, in2, in3, in4);
        }
        
        public WorkflowRequestInfo[] getToBeReadWorkflowRequestList(int in0, int in1, int in2, int in3, ArrayOfString in4, bool in5) {
            return base.Channel.getToBeReadWorkflowRequestList(in0, in1, in2, in3, in4, in5);
        }
        
        public WorkflowRequestInfo[] getBeRejectWorkflowRequestList(int in0, int in1, int in2, int in3, ArrayOfString in4) {
            return base.Channel.getBeRejectWorkflowRequestList(in0, in1, in2, in3, in4);
        }
        
        public int getCCWorkflowRequestCount(int in0, ArrayOfString in1) {
            return base.Channel.getCCWorkflowRequestCount(in0, in1);
        }
        
        public int getAllWorkflowRequestCount(int in0, ArrayOfString in1) {
            return base.Channel.getAllWorkflowRequestCount(in0, in1);
        }
        
        public int getDoingWorkflowRequestCount(int in0, ArrayOfString in1, bool in2) {
            return base.Channel.getDoingWorkflowRequestCount(in0, in1, in2);
        }
        
        public WorkflowRequestInfo[] getForwardWorkflowRequestList(int in0, int in1, int in2, int in3, ArrayOfString in4) {
            return base.Channel.getForwardWorkflowRequestList(in0, in1, in2, in3, in4);
        }
        
        public WorkflowRequestInfo[] getMyWorkflowRequestList(int in0, int in1, int in2, int in3, ArrayOfString in4) {
            return base.Channel.getMyWorkflowRequestList(in0, in1, in2, in3, in4);
        }
        
        public int getMyWorkflowRequestCount(int in0, ArrayOfString in1) {
            return base.Channel.getMyWorkflowRequestCount(in0, in1);
        }
        
        public ArrayOfString getWorkflowNewFlag(ArrayOfString in0, string in1) {
            return base.Channel.getWorkflowNewFlag(in0, in1);
        }
        
        public void writeWorkflowReadFlag(string in0, string in1) {
            base.Channel.writeWorkflowReadFlag(in0, in1);
        }
        
        public int getCreateWorkflowTypeCount(int in0, ArrayOfString in1) {
            return base.Channel.getCreateWorkflowTypeCount(in0, in1);
        }
        
        public WorkflowRequestLog[] getWorkflowRequestLogs(string in0, string in1, int in2, int in3, int in4) {
            return base.Channel.getWorkflowRequestLogs(in0, in1, in2, in3, in4);
        }
        
        public bool deleteRequest(int in0, int in1) {
            return base.Channel.deleteRequest(in0, in1);
        }
        
        public string getUserId(string in0, string in1) {
            return base.Channel.getUserId(in0, in1);
        }
        
        public WorkflowRequestInfo[] getDoingWorkflowRequestList(int in0, int in1, int in2, int in3, ArrayOfString in4, bool in5) {
            return base.Channel.getDoingWorkflowRequestList(in0, in1, in2, in3, in4, in5);
        }
    }
}
