namespace CityServer.GeneralPorject.ServiceReferenceOfEldeTor {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WorkFlowWsServicePortTypeClient : System.ServiceModel.ClientBase<WorkFlowWsServicePortType>, WorkFlowWsServicePortType {
        
        public WorkFlowWsServicePortTypeClient() {
        }
        
        public WorkFlowWsServicePortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WorkFlowWsServicePortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WorkFlowWsServicePortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WorkFlowWsServicePortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCheckMeterResponse WorkFlowWsServicePortType.getCheckMeter(getCheckMeterRequest request) {
            return base.Channel.getCheckMeter(request);
        }
        
        public string getCheckMeter(string data) {
            getCheckMeterRequest inValue = new getCheckMeterRequest();
            inValue.data = data;
            getCheckMeterResponse retVal = ((WorkFlowWsServicePortType)(this)).getCheckMeter(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBillDataInfoResponse WorkFlowWsServicePortType.getBillDataInfo(getBillDataInfoRequest request) {
            return base.Channel.getBillDataInfo(request);
        }
        
        public string getBillDataInfo(string data) {
            getBillDataInfoRequest inValue = new getBillDataInfoRequest();
            inValue.data = data;
            getBillDataInfoResponse retVal = ((WorkFlowWsServicePortType)(this)).getBillDataInfo(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUserWeChatnoResponse WorkFlowWsServicePortType.getUserWeChatno(getUserWeChatnoRequest request) {
            return base.Channel.getUserWeChatno(request);
        }
        
        public string getUserWeChatno(string data) {
            getUserWeChatnoRequest inValue = new getUserWeChatnoRequest();
            inValue.data = data;
            getUserWeChatnoResponse retVal = ((WorkFlowWsServicePortType)(this)).getUserWeChatno(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCardInfoResponse WorkFlowWsServicePortType.getCardInfo(getCardInfoRequest request) {
            return base.Channel.getCardInfo(request);
        }
        
        public string getCardInfo(string param) {
            getCardInfoRequest inValue = new getCardInfoRequest();
            inValue.param = param;
            getCardInfoResponse retVal = ((WorkFlowWsServicePortType)(this)).getCardInfo(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSelfLoglistResponse WorkFlowWsServicePortType.getSelfLoglist(getSelfLoglistRequest request) {
            return base.Channel.getSelfLoglist(request);
        }
        
        public string getSelfLoglist(string data) {
            getSelfLoglistRequest inValue = new getSelfLoglistRequest();
            inValue.data = data;
            getSelfLoglistResponse retVal = ((WorkFlowWsServicePortType)(this)).getSelfLoglist(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getcredFilesListResponse WorkFlowWsServicePortType.getcredFilesList(getcredFilesListRequest request) {
            return base.Channel.getcredFilesList(request);
        }
        
        public string getcredFilesList(string param) {
            getcredFilesListRequest inValue = new getcredFilesListRequest();
            inValue.param = param;
            getcredFilesListResponse retVal = ((WorkFlowWsServicePortType)(this)).getcredFilesList(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateMsrStatusResponse WorkFlowWsServicePortType.updateMsrStatus(updateMsrStatusRequest request) {
            return base.Channel.updateMsrStatus(request);
        }
        
        public string updateMsrStatus(string param) {
            updateMsrStatusRequest inValue = new updateMsrStatusRequest();
            inValue.param = param;
            updateMsrStatusResponse retVal = ((WorkFlowWsServicePortType)(this)).updateMsrStatus(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateSonFlowResponse WorkFlowWsServicePortType.updateSonFlow(updateSonFlowRequest request) {
            return base.Channel.updateSonFlow(request);
        }
        
        public string updateSonFlow(string workno, string billno, string processid) {
            updateSonFlowRequest inValue = new updateSonFlowRequest();
            inValue.workno = workno;
            inValue.billno = billno;
            inValue.processid = processid;
            updateSonFlowResponse retVal = ((WorkFlowWsServicePortType)(this)).updateSonFlow(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBillnoProcesResponse WorkFlowWsServicePortType.getBillnoProces(getBillnoProcesRequest request) {
            return base.Channel.getBillnoProces(request);
        }
        
        public string getBillnoProces(string data) {
            getBillnoProcesRequest inValue = new getBillnoProcesRequest();
            inValue.data = data;
            getBillnoProcesResponse retVal = ((WorkFlowWsServicePortType)(this)).getBillnoProces(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteBuildListResponse WorkFlowWsServicePortType.DeleteBuildList(DeleteBuildListRequest request) {
            return base.Channel.DeleteBuildList(request);
        }
        
        public string DeleteBuildList(string data) {
            DeleteBuildListRequest inValue = new DeleteBuildListRequest();
            inValue.data = data;
            DeleteBuildListResponse retVal = ((WorkFlowWsServicePortType)(this)).DeleteBuildList(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBillStatusResponse WorkFlowWsServicePortType.getBillStatus(getBillStatusRequest request) {
            return base.Channel.getBillStatus(request);
        }
        
        public string getBillStatus(string data) {
            getBillStatusRequest inValue = new getBillStatusRequest();
            inValue.data = data;
            getBillStatusResponse retVal = ((WorkFlowWsServicePortType)(this)).getBillStatus(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSelfPeramlistResponse WorkFlowWsServicePortType.getSelfPeramlist(getSelfPeramlistRequest request) {
            return base.Channel.getSelfPeramlist(request);
        }
        
        public string getSelfPeramlist(string data) {
            getSelfPeramlistRequest inValue = new getSelfPeramlistRequest();
            inValue.data = data;
            getSelfPeramlistResponse retVal = ((WorkFlowWsServicePortType)(this)).getSelfPeramlist(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetProjlistResponse WorkFlowWsServicePortType.GetProjlist(GetProjlistRequest request) {
            return base.Channel.GetProjlist(request);
        }
        
        public string GetProjlist(string data) {
            GetProjlistRequest inValue = new GetProjlistRequest();
            inValue.data = data;
            GetProjlistResponse retVal = ((WorkFlowWsServicePortType)(this)).GetProjlist(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addbuilduserDataResponse WorkFlowWsServicePortType.addbuilduserData(addbuilduserDataRequest request) {
            return base.Channel.addbuilduserData(request);
        }
        
        public string addbuilduserData(string data) {
            addbuilduserDataRequest inValue = new addbuilduserDataRequest();
            inValue.data = data;
            addbuilduserDataResponse retVal = ((WorkFlowWsServicePortType)(this)).addbuilduserData(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProjectUserListResponse WorkFlowWsServicePortType.getProjectUserList(getProjectUserListRequest request) {
            return base.Channel.getProjectUserList(request);
        }
        
        public string getProjectUserList(string data) {
            getProjectUserListRequest inValue = new getProjectUserListRequest();
            inValue.data = data;
            getProjectUserListResponse retVal = ((WorkFlowWsServicePortType)(this)).getProjectUserList(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBillProcessResponse WorkFlowWsServicePortType.getBillProcess(getBillProcessRequest request) {
            return base.Channel.getBillProcess(request);
        }
        
        public string getBillProcess(string data) {
            getBillProcessRequest inValue = new getBillProcessRequest();
            inValue.data = data;
            getBillProcessResponse retVal = ((WorkFlowWsServicePortType)(this)).getBillProcess(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateProjlistResponse WorkFlowWsServicePortType.UpdateProjlist(UpdateProjlistRequest request) {
            return base.Channel.UpdateProjlist(request);
        }
        
        public string UpdateProjlist(string data) {
            UpdateProjlistRequest inValue = new UpdateProjlistRequest();
            inValue.data = data;
            UpdateProjlistResponse retVal = ((WorkFlowWsServicePortType)(this)).UpdateProjlist(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBillListStopHResponse WorkFlowWsServicePortType.getBillListStopH(getBillListStopHRequest request) {
            return base.Channel.getBillListStopH(request);
        }
        
        public string getBillListStopH(string data) {
            getBillListStopHRequest inValue = new getBillListStopHRequest();
            inValue.data = data;
            getBillListStopHResponse retVal = ((WorkFlowWsServicePortType)(this)).getBillListStopH(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBillStepColumnResponse WorkFlowWsServicePortType.getBillStepColumn(getBillStepColumnRequest request) {
            return base.Channel.getBillStepColumn(request);
        }
        
        public string getBillStepColumn(string billno, string processid) {
            getBillStepColumnRequest inValue = new getBillStepColumnRequest();
            inValue.billno = billno;
            inValue.processid = processid;
            getBillStepColumnResponse retVal = ((WorkFlowWsServicePortType)(this)).getBillStepColumn(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getWbTypeResponse WorkFlowWsServicePortType.getWbType(getWbTypeRequest request) {
            return base.Channel.getWbType(request);
        }
        
        public string getWbType(string wbname) {
            getWbTypeRequest inValue = new getWbTypeRequest();
            inValue.wbname = wbname;
            getWbTypeResponse retVal = ((WorkFlowWsServicePortType)(this)).getWbType(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        checkUserResponse WorkFlowWsServicePortType.checkUser(checkUserRequest request) {
            return base.Channel.checkUser(request);
        }
        
        public string checkUser(string param) {
            checkUserRequest inValue = new checkUserRequest();
            inValue.param = param;
            checkUserResponse retVal = ((WorkFlowWsServicePortType)(this)).checkUser(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMeterAllCountResponse WorkFlowWsServicePortType.getMeterAllCount(getMeterAllCountRequest request) {
            return base.Channel.getMeterAllCount(request);
        }
        
        public string getMeterAllCount(string data) {
            getMeterAllCountRequest inValue = new getMeterAllCountRequest();
            inValue.data = data;
            getMeterAllCountResponse retVal = ((WorkFlowWsServicePortType)(this)).getMeterAllCount(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        pldealBillsResponse WorkFlowWsServicePortType.pldealBills(pldealBillsRequest request) {
            return base.Channel.pldealBills(request);
        }
        
        public string pldealBills(string data) {
            pldealBillsRequest inValue = new pldealBillsRequest();
            inValue.data = data;
            pldealBillsResponse retVal = ((WorkFlowWsServicePortType)(this)).pldealBills(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCascadeDataResponse WorkFlowWsServicePortType.getCascadeData(getCascadeDataRequest request) {
            return base.Channel.getCascadeData(request);
        }
        
        public string getCascadeData(string flowId) {
            getCascadeDataRequest inValue = new getCascadeDataRequest();
            inValue.flowId = flowId;
            getCascadeDataResponse retVal = ((WorkFlowWsServicePortType)(this)).getCascadeData(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dowloadFileResponse WorkFlowWsServicePortType.dowloadFile(dowloadFileRequest request) {
            return base.Channel.dowloadFile(request);
        }
        
        public string dowloadFile(string param) {
            dowloadFileRequest inValue = new dowloadFileRequest();
            inValue.param = param;
            dowloadFileResponse retVal = ((WorkFlowWsServicePortType)(this)).dowloadFile(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteQuotaListResponse WorkFlowWsServicePortType.DeleteQuotaList(DeleteQuotaListRequest request) {
            return base.Channel.DeleteQuotaList(request);
        }
        
        public string DeleteQuotaList(string data) {
            DeleteQuotaListRequest inValue = new DeleteQuotaListRequest();
            inValue.data = data;
            DeleteQuotaListResponse retVal = ((WorkFlowWsServicePortType)(this)).DeleteQuotaList(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getGridInfoResponse WorkFlowWsServicePortType.getGridInfo(getGridInfoRequest request) {
            return base.Channel.getGridInfo(request);
        }
        
        public string getGridInfo(string data) {
            getGridInfoRequest inValue = new getGridInfoRequest();
            inValue.data = data;
            getGridInfoResponse retVal = ((WorkFlowWsServicePortType)(this)).getGridInfo(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getComJsonDataResponse WorkFlowWsServicePortType.getComJsonData(getComJsonDataRequest request) {
            return base.Channel.getComJsonData(request);
        }
        
        public string getComJsonData(string data) {
            getComJsonDataRequest inValue = new getComJsonDataRequest();
            inValue.data = data;
            getComJsonDataResponse retVal = ((WorkFlowWsServicePortType)(this)).getComJsonData(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteLoglistResponse WorkFlowWsServicePortType.DeleteLoglist(DeleteLoglistRequest request) {
            return base.Channel.DeleteLoglist(request);
        }
        
        public string DeleteLoglist(string data) {
            DeleteLoglistRequest inValue = new DeleteLoglistRequest();
            inValue.data = data;
            DeleteLoglistResponse retVal = ((WorkFlowWsServicePortType)(this)).DeleteLoglist(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSelfVerifListResponse WorkFlowWsServicePortType.getSelfVerifList(getSelfVerifListRequest request) {
            return base.Channel.getSelfVerifList(request);
        }
        
        public string getSelfVerifList(string data) {
            getSelfVerifListRequest inValue = new getSelfVerifListRequest();
            inValue.data = data;
            getSelfVerifListResponse retVal = ((WorkFlowWsServicePortType)(this)).getSelfVerifList(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void WorkFlowWsServicePortType.setWorkFlowService(setWorkFlowService request) {
            base.Channel.setWorkFlowService(request);
        }
        
        public void setWorkFlowService(WorkFlowService workFlowService) {
            setWorkFlowService inValue = new setWorkFlowService();
            inValue.workFlowService = workFlowService;
            ((WorkFlowWsServicePortType)(this)).setWorkFlowService(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        spdealBillsResponse WorkFlowWsServicePortType.spdealBills(spdealBillsRequest request) {
            return base.Channel.spdealBills(request);
        }
        
        public string spdealBills(string data) {
            spdealBillsRequest inValue = new spdealBillsRequest();
            inValue.data = data;
            spdealBillsResponse retVal = ((WorkFlowWsServicePortType)(this)).spdealBills(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getFlowcodeResponse WorkFlowWsServicePortType.getFlowcode(getFlowcodeRequest request) {
            return base.Channel.getFlowcode(request);
        }
        
        public string getFlowcode(string data) {
            getFlowcodeRequest inValue = new getFlowcodeRequest();
            inValue.data = data;
            getFlowcodeResponse retVal = ((WorkFlowWsServicePortType)(this)).getFlowcode(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        stopProjectResponse WorkFlowWsServicePortType.stopProject(stopProjectRequest request) {
            return base.Channel.stopProject(request);
        }
        
        public string stopProject(string data) {
            stopProjectRequest inValue = new stopProjectRequest();
            inValue.data = data;
            stopProjectResponse retVal = ((WorkFlowWsServicePortType)(this)).stopProject(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        cancelProjectResponse WorkFlowWsServicePortType.cancelProject(cancelProjectRequest request) {
            return base.Channel.cancelProject(request);
        }
        
        public string cancelProject(string data) {
            cancelProjectRequest inValue = new cancelProjectRequest();
            inValue.data = data;
            cancelProjectResponse retVal = ((WorkFlowWsServicePortType)(this)).cancelProject(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBusMonitorBillistResponse WorkFlowWsServicePortType.getBusMonitorBillist(getBusMonitorBillistRequest request) {
            return base.Channel.getBusMonitorBillist(request);
        }
        
        public string getBusMonitorBillist(string data) {
            getBusMonitorBillistRequest inValue = new getBusMonitorBillistRequest();
            inValue.data = data;
            getBusMonitorBillistResponse retVal = ((WorkFlowWsServicePortType)(this)).getBusMonitorBillist(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        printEInvoiceResponse WorkFlowWsServicePortType.printEInvoice(printEInvoiceRequest request) {
            return base.Channel.printEInvoice(request);
        }
        
        public string printEInvoice(string ltdno, string pcid, int printid, string billtype, string worktype, string phone, string billno) {
            printEInvoiceRequest inValue = new printEInvoiceRequest();
            inValue.ltdno = ltdno;
            inValue.pcid = pcid;
            inValue.printid = printid;
            inValue.billtype = billtype;
            inValue.worktype = worktype;
            inValue.phone = phone;
            inValue.billno = billno;
            printEInvoiceResponse retVal = ((WorkFlowWsServicePortType)(this)).printEInvoice(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addSurveyDataResponse WorkFlowWsServicePortType.addSurveyData(addSurveyDataRequest request) {
            return base.Channel.addSurveyData(request);
        }
        
        public string addSurveyData(string data) {
            addSurveyDataRequest inValue = new addSurveyDataRequest();
            inValue.data = data;
            addSurveyDataResponse retVal = ((WorkFlowWsServicePortType)(this)).addSurveyData(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMeetingUserResponse WorkFlowWsServicePortType.getMeetingUser(getMeetingUserRequest request) {
            return base.Channel.getMeetingUser(request);
        }
        
        public string getMeetingUser(string data) {
            getMeetingUserRequest inValue = new getMeetingUserRequest();
            inValue.data = data;
            getMeetingUserResponse retVal = ((WorkFlowWsServicePortType)(this)).getMeetingUser(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void WorkFlowWsServicePortType.setDeptNoService(setDeptNoService request) {
            base.Channel.setDeptNoService(request);
        }
        
        public void setDeptNoService(DeptNoService deptNoService) {
            setDeptNoService inValue = new setDeptNoService();
            inValue.deptNoService = deptNoService;
            ((WorkFlowWsServicePortType)(this)).setDeptNoService(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDeptUserResponse WorkFlowWsServicePortType.getDeptUser(getDeptUserRequest request) {
            return base.Channel.getDeptUser(request);
        }
        
        public string getDeptUser(string data) {
            getDeptUserRequest inValue = new getDeptUserRequest();
            inValue.data = data;
            getDeptUserResponse retVal = ((WorkFlowWsServicePortType)(this)).getDeptUser(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getNextUserByStepNameResponse WorkFlowWsServicePortType.getNextUserByStepName(getNextUserByStepNameRequest request) {
            return base.Channel.getNextUserByStepName(request);
        }
        
        public string getNextUserByStepName(string data) {
            getNextUserByStepNameRequest inValue = new getNextUserByStepNameRequest();
            inValue.data = data;
            getNextUserByStepNameResponse retVal = ((WorkFlowWsServicePortType)(this)).getNextUserByStepName(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBillnoByWorknoResponse WorkFlowWsServicePortType.getBillnoByWorkno(getBillnoByWorknoRequest request) {
            return base.Channel.getBillnoByWorkno(request);
        }
        
        public string getBillnoByWorkno(string param) {
            getBillnoByWorknoRequest inValue = new getBillnoByWorknoRequest();
            inValue.param = param;
            getBillnoByWorknoResponse retVal = ((WorkFlowWsServicePortType)(this)).getBillnoByWorkno(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        uploadsqlFileResponse WorkFlowWsServicePortType.uploadsqlFile(uploadsqlFileRequest request) {
            return base.Channel.uploadsqlFile(request);
        }
        
        public string uploadsqlFile(string data) {
            uploadsqlFileRequest inValue = new uploadsqlFileRequest();
            inValue.data = data;
            uploadsqlFileResponse retVal = ((WorkFlowWsServicePortType)(this)).uploadsqlFile(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMeternoallocationResponse WorkFlowWsServicePortType.getMeternoallocation(getMeternoallocationRequest request) {
            return base.Channel.getMeternoallocation(request);
        }
        
        public string getMeternoallocation(string data) {
            getMeternoallocationRequest inValue = new getMeternoallocationRequest();
            inValue.data = data;
            getMeternoallocationResponse retVal = ((WorkFlowWsServicePortType)(this)).getMeternoallocation(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDossierTypeResponse WorkFlowWsServicePortType.getDossierType(getDossierTypeRequest request) {
            return base.Channel.getDossierType(request);
        }
        
        public string getDossierType(string data) {
            getDossierTypeRequest inValue = new getDossierTypeRequest();
            inValue.data = data;
            getDossierTypeResponse retVal = ((WorkFlowWsServicePortType)(this)).getDossierType(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSelfBuildTaskResponse WorkFlowWsServicePortType.getSelfBuildTask(getSelfBuildTaskRequest request) {
            return base.Channel.getSelfBuildTask(request);
        }
        
        public string getSelfBuildTask(string data) {
            getSelfBuildTaskRequest inValue = new getSelfBuildTaskRequest();
            inValue.data = data;
            getSelfBuildTaskResponse retVal = ((WorkFlowWsServicePortType)(this)).getSelfBuildTask(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProjectPicResponse WorkFlowWsServicePortType.getProjectPic(getProjectPicRequest request) {
            return base.Channel.getProjectPic(request);
        }
        
        public string getProjectPic(string data) {
            getProjectPicRequest inValue = new getProjectPicRequest();
            inValue.data = data;
            getProjectPicResponse retVal = ((WorkFlowWsServicePortType)(this)).getProjectPic(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBusFinishBillistResponse WorkFlowWsServicePortType.getBusFinishBillist(getBusFinishBillistRequest request) {
            return base.Channel.getBusFinishBillist(request);
        }
        
        public string getBusFinishBillist(string data) {
            getBusFinishBillistRequest inValue = new getBusFinishBillistRequest();
            inValue.data = data;
            getBusFinishBillistResponse retVal = ((WorkFlowWsServicePortType)(this)).getBusFinishBillist(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateProjectDataseResponse WorkFlowWsServicePortType.updateProjectDatase(updateProjectDataseRequest request) {
            return base.Channel.updateProjectDatase(request);
        }
        
        public string updateProjectDatase(string data) {
            updateProjectDataseRequest inValue = new updateProjectDataseRequest();
            inValue.data = data;
            updateProjectDataseResponse retVal = ((WorkFlowWsServicePortType)(this)).updateProjectDatase(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        operationResponse WorkFlowWsServicePortType.operation(operationRequest request) {
            return base.Channel.operation(request);
        }
        
        public string operation(string url, string json, string service) {
            operationRequest inValue = new operationRequest();
            inValue.url = url;
            inValue.json = json;
            inValue.service = service;
            operationResponse retVal = ((WorkFlowWsServicePortType)(this)).operation(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        checkSubmitFlowResponse WorkFlowWsServicePortType.checkSubmitFlow(checkSubmitFlowRequest request) {
            return base.Channel.checkSubmitFlow(request);
        }
        
        public string checkSubmitFlow(string data) {
            checkSubmitFlowRequest inValue = new checkSubmitFlowRequest();
            inValue.data = data;
            checkSubmitFlowResponse retVal = ((WorkFlowWsServicePortType)(this)).checkSubmitFlow(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBillStatusdatResponse WorkFlowWsServicePortType.getBillStatusdat(getBillStatusdatRequest request) {
            return base.Channel.getBillStatusdat(request);
        }
        
        public string getBillStatusdat(string data) {
            getBillStatusdatRequest inValue = new getBillStatusdatRequest();
            inValue.data = data;
            getBillStatusdatResponse retVal = ((WorkFlowWsServicePortType)(this)).getBillStatusdat(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getNextAppuserByStepNameResponse WorkFlowWsServicePortType.getNextAppuserByStepName(getNextAppuserByStepNameRequest request) {
            return base.Channel.getNextAppuserByStepName(request);
        }
        
        public string getNextAppuserByStepName(string data) {
            getNextAppuserByStepNameRequest inValue = new getNextAppuserByStepNameRequest();
            inValue.data = data;
            getNextAppuserByStepNameResponse retVal = ((WorkFlowWsServicePortType)(this)).getNextAppuserByStepName(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProjectDetailResponse WorkFlowWsServicePortType.getProjectDetail(getProjectDetailRequest request) {
            return base.Channel.getProjectDetail(request);
        }
        
        public string getProjectDetail(string data) {
            getProjectDetailRequest inValue = new getProjectDetailRequest();
            inValue.data = data;
            getProjectDetailResponse retVal = ((WorkFlowWsServicePortType)(this)).getProjectDetail(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getFlowStepByFlowCodeResponse WorkFlowWsServicePortType.getFlowStepByFlowCode(getFlowStepByFlowCodeRequest request) {
            return base.Channel.getFlowStepByFlowCode(request);
        }
        
        public string getFlowStepByFlowCode(string data) {
            getFlowStepByFlowCodeRequest inValue = new getFlowStepByFlowCodeRequest();
            inValue.data = data;
            getFlowStepByFlowCodeResponse retVal = ((WorkFlowWsServicePortType)(this)).getFlowStepByFlowCode(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSelfUserCardnoResponse WorkFlowWsServicePortType.getSelfUserCardno(getSelfUserCardnoRequest request) {
            return base.Channel.getSelfUserCardno(request);
        }
        
        public string getSelfUserCardno(string data) {
            getSelfUserCardnoRequest inValue = new getSelfUserCardnoRequest();
            inValue.data = data;
            getSelfUserCardnoResponse retVal = ((WorkFlowWsServicePortType)(this)).getSelfUserCardno(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        peopleChangeDealBillResponse WorkFlowWsServicePortType.peopleChangeDealBill(peopleChangeDealBillRequest request) {
            return base.Channel.peopleChangeDealBill(request);
        }
        
        public string peopleChangeDealBill(string data) {
            peopleChangeDealBillRequest inValue = new peopleChangeDealBillRequest();
            inValue.data = data;
            peopleChangeDealBillResponse retVal = ((WorkFlowWsServicePortType)(this)).peopleChangeDealBill(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getStopHisResponse WorkFlowWsServicePortType.getStopHis(getStopHisRequest request) {
            return base.Channel.getStopHis(request);
        }
        
        public string getStopHis(string data) {
            getStopHisRequest inValue = new getStopHisRequest();
            inValue.data = data;
            getStopHisResponse retVal = ((WorkFlowWsServicePortType)(this)).getStopHis(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getFeeinfosResponse WorkFlowWsServicePortType.getFeeinfos(getFeeinfosRequest request) {
            return base.Channel.getFeeinfos(request);
        }
        
        public string getFeeinfos(string param) {
            getFeeinfosRequest inValue = new getFeeinfosRequest();
            inValue.param = param;
            getFeeinfosResponse retVal = ((WorkFlowWsServicePortType)(this)).getFeeinfos(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDossiernameResponse WorkFlowWsServicePortType.getDossiername(getDossiernameRequest request) {
            return base.Channel.getDossiername(request);
        }
        
        public string getDossiername(string data) {
            getDossiernameRequest inValue = new getDossiernameRequest();
            inValue.data = data;
            getDossiernameResponse retVal = ((WorkFlowWsServicePortType)(this)).getDossiername(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBusApproveBillistResponse WorkFlowWsServicePortType.getBusApproveBillist(getBusApproveBillistRequest request) {
            return base.Channel.getBusApproveBillist(request);
        }
        
        public string getBusApproveBillist(string data) {
            getBusApproveBillistRequest inValue = new getBusApproveBillistRequest();
            inValue.data = data;
            getBusApproveBillistResponse retVal = ((WorkFlowWsServicePortType)(this)).getBusApproveBillist(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        saveFormQuotapriceResponse WorkFlowWsServicePortType.saveFormQuotaprice(saveFormQuotapriceRequest request) {
            return base.Channel.saveFormQuotaprice(request);
        }
        
        public string saveFormQuotaprice(string data) {
            saveFormQuotapriceRequest inValue = new saveFormQuotapriceRequest();
            inValue.data = data;
            saveFormQuotapriceResponse retVal = ((WorkFlowWsServicePortType)(this)).saveFormQuotaprice(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMeterByNoResponse WorkFlowWsServicePortType.getMeterByNo(getMeterByNoRequest request) {
            return base.Channel.getMeterByNo(request);
        }
        
        public string getMeterByNo(string data) {
            getMeterByNoRequest inValue = new getMeterByNoRequest();
            inValue.data = data;
            getMeterByNoResponse retVal = ((WorkFlowWsServicePortType)(this)).getMeterByNo(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        upAppcidResponse WorkFlowWsServicePortType.upAppcid(upAppcidRequest request) {
            return base.Channel.upAppcid(request);
        }
        
        public string upAppcid(string data) {
            upAppcidRequest inValue = new upAppcidRequest();
            inValue.data = data;
            upAppcidResponse retVal = ((WorkFlowWsServicePortType)(this)).upAppcid(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getFlowStepListResponse WorkFlowWsServicePortType.getFlowStepList(getFlowStepListRequest request) {
            return base.Channel.getFlowStepList(request);
        }
        
        public string getFlowStepList(string data) {
            getFlowStepListRequest inValue = new getFlowStepListRequest();
            inValue.data = data;
            getFlowStepListResponse retVal = ((WorkFlowWsServicePortType)(this)).getFlowStepList(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        appUpliadFilesResponse WorkFlowWsServicePortType.appUpliadFiles(appUpliadFilesRequest request) {
            return base.Channel.appUpliadFiles(request);
        }
        
        public string appUpliadFiles(string data) {
            appUpliadFilesRequest inValue = new appUpliadFilesRequest();
            inValue.data = data;
            appUpliadFilesResponse retVal = ((WorkFlowWsServicePortType)(this)).appUpliadFiles(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getFlowBillSendContentDataByAllResponse WorkFlowWsServicePortType.getFlowBillSendContentDataByAll(getFlowBillSendContentDataByAllRequest request) {
            return base.Channel.getFlowBillSendContentDataByAll(request);
        }
        
        public string getFlowBillSendContentDataByAll(string param) {
            getFlowBillSendContentDataByAllRequest inValue = new getFlowBillSendContentDataByAllRequest();
            inValue.param = param;
            getFlowBillSendContentDataByAllResponse retVal = ((WorkFlowWsServicePortType)(this)).getFlowBillSendContentDataByAll(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProjUsernoListResponse WorkFlowWsServicePortType.getProjUsernoList(getProjUsernoListRequest request) {
            return base.Channel.getProjUsernoList(request);
        }
        
        public string getProjUsernoList(string data) {
            getProjUsernoListRequest inValue = new getProjUsernoListRequest();
            inValue.data = data;
            getProjUsernoListResponse retVal = ((WorkFlowWsServicePortType)(this)).getProjUsernoList(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getNoassignTaskResponse WorkFlowWsServicePortType.getNoassignTask(getNoassignTaskRequest request) {
            return base.Channel.getNoassignTask(request);
        }
        
        public string getNoassignTask(string data) {
            getNoassignTaskRequest inValue = new getNoassignTaskRequest();
            inValue.data = data;
            getNoassignTaskResponse retVal = ((WorkFlowWsServicePortType)(this)).getNoassignTask(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GenerateImageResponse WorkFlowWsServicePortType.GenerateImage(GenerateImageRequest request) {
            return base.Channel.GenerateImage(request);
        }
        
        public string GenerateImage(string flowcode, string filecontent, string offeruser, string ltdno, string businessno, string certType, string columnname, string filebatch, string filesuffix, string fileName) {
            GenerateImageRequest inValue = new GenerateImageRequest();
            inValue.flowcode = flowcode;
            inValue.filecontent = filecontent;
            inValue.offeruser = offeruser;
            inValue.ltdno = ltdno;
            inValue.businessno = businessno;
            inValue.certType = certType;
            inValue.columnname = columnname;
            inValue.filebatch = filebatch;
            inValue.filesuffix = filesuffix;
            inValue.fileName = fileName;
            GenerateImageResponse retVal = ((WorkFlowWsServicePortType)(this)).GenerateImage(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSelfQuotaTaskResponse WorkFlowWsServicePortType.getSelfQuotaTask(getSelfQuotaTaskRequest request) {
            return base.Channel.getSelfQuotaTask(request);
        }
        
        public string getSelfQuotaTask(string data) {
            getSelfQuotaTaskRequest inValue = new getSelfQuotaTaskRequest();
            inValue.data = data;
            getSelfQuotaTaskResponse retVal = ((WorkFlowWsServicePortType)(this)).getSelfQuotaTask(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBusFinishBillisttsResponse WorkFlowWsServicePortType.getBusFinishBillistts(getBusFinishBillisttsRequest request) {
            return base.Channel.getBusFinishBillistts(request);
        }
        
        public string getBusFinishBillistts(string userno, string bscode) {
            getBusFinishBillisttsRequest inValue = new getBusFinishBillisttsRequest();
            inValue.userno = userno;
            inValue.bscode = bscode;
            getBusFinishBillisttsResponse retVal = ((WorkFlowWsServicePortType)(this)).getBusFinishBillistts(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSelfUserApCountResponse WorkFlowWsServicePortType.getSelfUserApCount(getSelfUserApCountRequest request) {
            return base.Channel.getSelfUserApCount(request);
        }
        
        public string getSelfUserApCount(string data) {
            getSelfUserApCountRequest inValue = new getSelfUserApCountRequest();
            inValue.data = data;
            getSelfUserApCountResponse retVal = ((WorkFlowWsServicePortType)(this)).getSelfUserApCount(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeletePeramlistResponse WorkFlowWsServicePortType.DeletePeramlist(DeletePeramlistRequest request) {
            return base.Channel.DeletePeramlist(request);
        }
        
        public string DeletePeramlist(string data) {
            DeletePeramlistRequest inValue = new DeletePeramlistRequest();
            inValue.data = data;
            DeletePeramlistResponse retVal = ((WorkFlowWsServicePortType)(this)).DeletePeramlist(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUpFileResponse WorkFlowWsServicePortType.getUpFile(getUpFileRequest request) {
            return base.Channel.getUpFile(request);
        }
        
        public string getUpFile(string data) {
            getUpFileRequest inValue = new getUpFileRequest();
            inValue.data = data;
            getUpFileResponse retVal = ((WorkFlowWsServicePortType)(this)).getUpFile(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAttFilesListResponse WorkFlowWsServicePortType.getAttFilesList(getAttFilesListRequest request) {
            return base.Channel.getAttFilesList(request);
        }
        
        public string getAttFilesList(string param) {
            getAttFilesListRequest inValue = new getAttFilesListRequest();
            inValue.param = param;
            getAttFilesListResponse retVal = ((WorkFlowWsServicePortType)(this)).getAttFilesList(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getUserByNoResponse WorkFlowWsServicePortType.getUserByNo(getUserByNoRequest request) {
            return base.Channel.getUserByNo(request);
        }
        
        public string getUserByNo(string data) {
            getUserByNoRequest inValue = new getUserByNoRequest();
            inValue.data = data;
            getUserByNoResponse retVal = ((WorkFlowWsServicePortType)(this)).getUserByNo(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataDictionaryResponse WorkFlowWsServicePortType.getDataDictionary(getDataDictionaryRequest request) {
            return base.Channel.getDataDictionary(request);
        }
        
        public string getDataDictionary(string param) {
            getDataDictionaryRequest inValue = new getDataDictionaryRequest();
            inValue.param = param;
            getDataDictionaryResponse retVal = ((WorkFlowWsServicePortType)(this)).getDataDictionary(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getWeChatChangeResponse WorkFlowWsServicePortType.getWeChatChange(getWeChatChangeRequest request) {
            return base.Channel.getWeChatChange(request);
        }
        
        public string getWeChatChange(string data) {
            getWeChatChangeRequest inValue = new getWeChatChangeRequest();
            inValue.data = data;
            getWeChatChangeResponse retVal = ((WorkFlowWsServicePortType)(this)).getWeChatChange(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMeternoOutputResponse WorkFlowWsServicePortType.getMeternoOutput(getMeternoOutputRequest request) {
            return base.Channel.getMeternoOutput(request);
        }
        
        public string getMeternoOutput(string data) {
            getMeternoOutputRequest inValue = new getMeternoOutputRequest();
            inValue.data = data;
            getMeternoOutputResponse retVal = ((WorkFlowWsServicePortType)(this)).getMeternoOutput(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSonWorkNoResponse WorkFlowWsServicePortType.getSonWorkNo(getSonWorkNoRequest request) {
            return base.Channel.getSonWorkNo(request);
        }
        
        public string getSonWorkNo(string workno, string mainbillno) {
            getSonWorkNoRequest inValue = new getSonWorkNoRequest();
            inValue.workno = workno;
            inValue.mainbillno = mainbillno;
            getSonWorkNoResponse retVal = ((WorkFlowWsServicePortType)(this)).getSonWorkNo(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getGridListResponse WorkFlowWsServicePortType.getGridList(getGridListRequest request) {
            return base.Channel.getGridList(request);
        }
        
        public string getGridList(string data) {
            getGridListRequest inValue = new getGridListRequest();
            inValue.data = data;
            getGridListResponse retVal = ((WorkFlowWsServicePortType)(this)).getGridList(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addVerifDataResponse WorkFlowWsServicePortType.addVerifData(addVerifDataRequest request) {
            return base.Channel.addVerifData(request);
        }
        
        public string addVerifData(string data) {
            addVerifDataRequest inValue = new addVerifDataRequest();
            inValue.data = data;
            addVerifDataResponse retVal = ((WorkFlowWsServicePortType)(this)).addVerifData(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getFlowBillSendContentDataByBillnoResponse WorkFlowWsServicePortType.getFlowBillSendContentDataByBillno(getFlowBillSendContentDataByBillnoRequest request) {
            return base.Channel.getFlowBillSendContentDataByBillno(request);
        }
        
        public string getFlowBillSendContentDataByBillno(string param) {
            getFlowBillSendContentDataByBillnoRequest inValue = new getFlowBillSendContentDataByBillnoRequest();
            inValue.param = param;
            getFlowBillSendContentDataByBillnoResponse retVal = ((WorkFlowWsServicePortType)(this)).getFlowBillSendContentDataByBillno(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getFlowBillSendContentDataByCIDResponse WorkFlowWsServicePortType.getFlowBillSendContentDataByCID(getFlowBillSendContentDataByCIDRequest request) {
            return base.Channel.getFlowBillSendContentDataByCID(request);
        }
        
        public string getFlowBillSendContentDataByCID(string param) {
            getFlowBillSendContentDataByCIDRequest inValue = new getFlowBillSendContentDataByCIDRequest();
            inValue.param = param;
            getFlowBillSendContentDataByCIDResponse retVal = ((WorkFlowWsServicePortType)(this)).getFlowBillSendContentDataByCID(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        saveDelayedResponse WorkFlowWsServicePortType.saveDelayed(saveDelayedRequest request) {
            return base.Channel.saveDelayed(request);
        }
        
        public string saveDelayed(string data) {
            saveDelayedRequest inValue = new saveDelayedRequest();
            inValue.data = data;
            saveDelayedResponse retVal = ((WorkFlowWsServicePortType)(this)).saveDelayed(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSelfUserTaskCountResponse WorkFlowWsServicePortType.getSelfUserTaskCount(getSelfUserTaskCountRequest request) {
            return base.Channel.getSelfUserTaskCount(request);
        }
        
        public string getSelfUserTaskCount(string data) {
            getSelfUserTaskCountRequest inValue = new getSelfUserTaskCountRequest();
            inValue.data = data;
            getSelfUserTaskCountResponse retVal = ((WorkFlowWsServicePortType)(this)).getSelfUserTaskCount(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        delAttachFileResponse WorkFlowWsServicePortType.delAttachFile(delAttachFileRequest request) {
            return base.Channel.delAttachFile(request);
        }
        
        public string delAttachFile(string fileid) {
            delAttachFileRequest inValue = new delAttachFileRequest();
            inValue.fileid = fileid;
            delAttachFileResponse retVal = ((WorkFlowWsServicePortType)(this)).delAttachFile(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        peopleChangeSubmitResponse WorkFlowWsServicePortType.peopleChangeSubmit(peopleChangeSubmitRequest request) {
            return base.Channel.peopleChangeSubmit(request);
        }
        
        public string peopleChangeSubmit(string data) {
            peopleChangeSubmitRequest inValue = new peopleChangeSubmitRequest();
            inValue.data = data;
            peopleChangeSubmitResponse retVal = ((WorkFlowWsServicePortType)(this)).peopleChangeSubmit(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getPrintProSJResponse WorkFlowWsServicePortType.getPrintProSJ(getPrintProSJRequest request) {
            return base.Channel.getPrintProSJ(request);
        }
        
        public string getPrintProSJ(string param) {
            getPrintProSJRequest inValue = new getPrintProSJRequest();
            inValue.param = param;
            getPrintProSJResponse retVal = ((WorkFlowWsServicePortType)(this)).getPrintProSJ(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateBillMsrStatusResponse WorkFlowWsServicePortType.updateBillMsrStatus(updateBillMsrStatusRequest request) {
            return base.Channel.updateBillMsrStatus(request);
        }
        
        public string updateBillMsrStatus(string param) {
            updateBillMsrStatusRequest inValue = new updateBillMsrStatusRequest();
            inValue.param = param;
            updateBillMsrStatusResponse retVal = ((WorkFlowWsServicePortType)(this)).updateBillMsrStatus(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        submitResponse WorkFlowWsServicePortType.submit(submitRequest request) {
            return base.Channel.submit(request);
        }
        
        public string submit(string data) {
            submitRequest inValue = new submitRequest();
            inValue.data = data;
            submitResponse retVal = ((WorkFlowWsServicePortType)(this)).submit(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getStatisticResponse WorkFlowWsServicePortType.getStatistic(getStatisticRequest request) {
            return base.Channel.getStatistic(request);
        }
        
        public string getStatistic() {
            getStatisticRequest inValue = new getStatisticRequest();
            getStatisticResponse retVal = ((WorkFlowWsServicePortType)(this)).getStatistic(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getWeChatUserResponse WorkFlowWsServicePortType.getWeChatUser(getWeChatUserRequest request) {
            return base.Channel.getWeChatUser(request);
        }
        
        public string getWeChatUser(string data) {
            getWeChatUserRequest inValue = new getWeChatUserRequest();
            inValue.data = data;
            getWeChatUserResponse retVal = ((WorkFlowWsServicePortType)(this)).getWeChatUser(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addBuildLogDataResponse WorkFlowWsServicePortType.addBuildLogData(addBuildLogDataRequest request) {
            return base.Channel.addBuildLogData(request);
        }
        
        public string addBuildLogData(string data) {
            addBuildLogDataRequest inValue = new addBuildLogDataRequest();
            inValue.data = data;
            addBuildLogDataResponse retVal = ((WorkFlowWsServicePortType)(this)).addBuildLogData(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetCheckUpdataResponse WorkFlowWsServicePortType.GetCheckUpdata(GetCheckUpdataRequest request) {
            return base.Channel.GetCheckUpdata(request);
        }
        
        public string GetCheckUpdata(string data) {
            GetCheckUpdataRequest inValue = new GetCheckUpdataRequest();
            inValue.data = data;
            GetCheckUpdataResponse retVal = ((WorkFlowWsServicePortType)(this)).GetCheckUpdata(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getWorkNoResponse WorkFlowWsServicePortType.getWorkNo(getWorkNoRequest request) {
            return base.Channel.getWorkNo(request);
        }
        
        public string getWorkNo(string flowcode) {
            getWorkNoRequest inValue = new getWorkNoRequest();
            inValue.flowcode = flowcode;
            getWorkNoResponse retVal = ((WorkFlowWsServicePortType)(this)).getWorkNo(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        chargeWorkFeeResponse WorkFlowWsServicePortType.chargeWorkFee(chargeWorkFeeRequest request) {
            return base.Channel.chargeWorkFee(request);
        }
        
        public string chargeWorkFee(string param) {
            chargeWorkFeeRequest inValue = new chargeWorkFeeRequest();
            inValue.param = param;
            chargeWorkFeeResponse retVal = ((WorkFlowWsServicePortType)(this)).chargeWorkFee(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addCardByOldcardResponse WorkFlowWsServicePortType.addCardByOldcard(addCardByOldcardRequest request) {
            return base.Channel.addCardByOldcard(request);
        }
        
        public string addCardByOldcard(string cardno, string billno) {
            addCardByOldcardRequest inValue = new addCardByOldcardRequest();
            inValue.cardno = cardno;
            inValue.billno = billno;
            addCardByOldcardResponse retVal = ((WorkFlowWsServicePortType)(this)).addCardByOldcard(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        saveFlowFilesResponse WorkFlowWsServicePortType.saveFlowFiles(saveFlowFilesRequest request) {
            return base.Channel.saveFlowFiles(request);
        }
        
        public string saveFlowFiles(string data) {
            saveFlowFilesRequest inValue = new saveFlowFilesRequest();
            inValue.data = data;
            saveFlowFilesResponse retVal = ((WorkFlowWsServicePortType)(this)).saveFlowFiles(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        addAssignuserResponse WorkFlowWsServicePortType.addAssignuser(addAssignuserRequest request) {
            return base.Channel.addAssignuser(request);
        }
        
        public string addAssignuser(string data) {
            addAssignuserRequest inValue = new addAssignuserRequest();
            inValue.data = data;
            addAssignuserResponse retVal = ((WorkFlowWsServicePortType)(this)).addAssignuser(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSelfUserTaskapResponse WorkFlowWsServicePortType.getSelfUserTaskap(getSelfUserTaskapRequest request) {
            return base.Channel.getSelfUserTaskap(request);
        }
        
        public string getSelfUserTaskap(string data) {
            getSelfUserTaskapRequest inValue = new getSelfUserTaskapRequest();
            inValue.data = data;
            getSelfUserTaskapResponse retVal = ((WorkFlowWsServicePortType)(this)).getSelfUserTaskap(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DeleteCheckdataResponse WorkFlowWsServicePortType.DeleteCheckdata(DeleteCheckdataRequest request) {
            return base.Channel.DeleteCheckdata(request);
        }
        
        public string DeleteCheckdata(string data) {
            DeleteCheckdataRequest inValue = new DeleteCheckdataRequest();
            inValue.data = data;
            DeleteCheckdataResponse retVal = ((WorkFlowWsServicePortType)(this)).DeleteCheckdata(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateProjectDataResponse WorkFlowWsServicePortType.updateProjectData(updateProjectDataRequest request) {
            return base.Channel.updateProjectData(request);
        }
        
        public string updateProjectData(string data) {
            updateProjectDataRequest inValue = new updateProjectDataRequest();
            inValue.data = data;
            updateProjectDataResponse retVal = ((WorkFlowWsServicePortType)(this)).updateProjectData(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSelfUserTaskResponse WorkFlowWsServicePortType.getSelfUserTask(getSelfUserTaskRequest request) {
            return base.Channel.getSelfUserTask(request);
        }
        
        public string getSelfUserTask(string data) {
            getSelfUserTaskRequest inValue = new getSelfUserTaskRequest();
            inValue.data = data;
            getSelfUserTaskResponse retVal = ((WorkFlowWsServicePortType)(this)).getSelfUserTask(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMethodValByBillnoResponse WorkFlowWsServicePortType.getMethodValByBillno(getMethodValByBillnoRequest request) {
            return base.Channel.getMethodValByBillno(request);
        }
        
        public string[] getMethodValByBillno(string billno, string flowid, string jsonstr) {
            getMethodValByBillnoRequest inValue = new getMethodValByBillnoRequest();
            inValue.billno = billno;
            inValue.flowid = flowid;
            inValue.jsonstr = jsonstr;
            getMethodValByBillnoResponse retVal = ((WorkFlowWsServicePortType)(this)).getMethodValByBillno(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProjectListResponse WorkFlowWsServicePortType.getProjectList(getProjectListRequest request) {
            return base.Channel.getProjectList(request);
        }
        
        public string getProjectList(string data) {
            getProjectListRequest inValue = new getProjectListRequest();
            inValue.data = data;
            getProjectListResponse retVal = ((WorkFlowWsServicePortType)(this)).getProjectList(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBusFinishBillistapResponse WorkFlowWsServicePortType.getBusFinishBillistap(getBusFinishBillistapRequest request) {
            return base.Channel.getBusFinishBillistap(request);
        }
        
        public string getBusFinishBillistap(string data) {
            getBusFinishBillistapRequest inValue = new getBusFinishBillistapRequest();
            inValue.data = data;
            getBusFinishBillistapResponse retVal = ((WorkFlowWsServicePortType)(this)).getBusFinishBillistap(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        dealBillResponse WorkFlowWsServicePortType.dealBill(dealBillRequest request) {
            return base.Channel.dealBill(request);
        }
        
        public string dealBill(string data) {
            dealBillRequest inValue = new dealBillRequest();
            inValue.data = data;
            dealBillResponse retVal = ((WorkFlowWsServicePortType)(this)).dealBill(inValue);
            return (string)retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDealuserResponse WorkFlowWsServicePortType.getDealuser(getDealuserRequest request) {
            return base.Channel.getDealuser(request);
        }
        
        public string getDealuser(string data) {
            getDealuserRequest inValue = new getDealuserRequest();
            inValue.data = data;
            getDealuserResponse retVal = ((WorkFlowWsServicePortType)(this)).getDealuser(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProjectFinishListResponse WorkFlowWsServicePortType.getProjectFinishList(getProjectFinishListRequest request) {
            return base.Channel.getProjectFinishList(request);
        }
        
        public string getProjectFinishList(string data) {
            getProjectFinishListRequest inValue = new getProjectFinishListRequest();
            inValue.data = data;
            getProjectFinishListResponse retVal = ((WorkFlowWsServicePortType)(this)).getProjectFinishList(inValue);
            return (string)retVal.@return;
        }
    }
}
