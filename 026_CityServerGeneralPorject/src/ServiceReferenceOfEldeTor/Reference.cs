namespace CityServer.GeneralPorject.ServiceReferenceOfEldeTor {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://service.webservice.com", ConfigurationName="ServiceReferenceOfEldeTor.WorkFlowWsServicePortType")]
    public interface WorkFlowWsServicePortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getCheckMeter", ReplyAction="urn:getCheckMeterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCheckMeterResponse getCheckMeter(getCheckMeterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillDataInfo", ReplyAction="urn:getBillDataInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillDataInfoResponse getBillDataInfo(getBillDataInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getUserWeChatno", ReplyAction="urn:getUserWeChatnoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getUserWeChatnoResponse getUserWeChatno(getUserWeChatnoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getCardInfo", ReplyAction="urn:getCardInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCardInfoResponse getCardInfo(getCardInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getSelfLoglist", ReplyAction="urn:getSelfLoglistResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSelfLoglistResponse getSelfLoglist(getSelfLoglistRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getcredFilesList", ReplyAction="urn:getcredFilesListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getcredFilesListResponse getcredFilesList(getcredFilesListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:updateMsrStatus", ReplyAction="urn:updateMsrStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        updateMsrStatusResponse updateMsrStatus(updateMsrStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:updateSonFlow", ReplyAction="urn:updateSonFlowResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        updateSonFlowResponse updateSonFlow(updateSonFlowRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillnoProces", ReplyAction="urn:getBillnoProcesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillnoProcesResponse getBillnoProces(getBillnoProcesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:DeleteBuildList", ReplyAction="urn:DeleteBuildListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        DeleteBuildListResponse DeleteBuildList(DeleteBuildListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillStatus", ReplyAction="urn:getBillStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillStatusResponse getBillStatus(getBillStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getSelfPeramlist", ReplyAction="urn:getSelfPeramlistResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSelfPeramlistResponse getSelfPeramlist(getSelfPeramlistRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:GetProjlist", ReplyAction="urn:GetProjlistResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GetProjlistResponse GetProjlist(GetProjlistRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:addbuilduserData", ReplyAction="urn:addbuilduserDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addbuilduserDataResponse addbuilduserData(addbuilduserDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getProjectUserList", ReplyAction="urn:getProjectUserListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getProjectUserListResponse getProjectUserList(getProjectUserListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillProcess", ReplyAction="urn:getBillProcessResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillProcessResponse getBillProcess(getBillProcessRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:UpdateProjlist", ReplyAction="urn:UpdateProjlistResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        UpdateProjlistResponse UpdateProjlist(UpdateProjlistRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillListStopH", ReplyAction="urn:getBillListStopHResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillListStopHResponse getBillListStopH(getBillListStopHRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillStepColumn", ReplyAction="urn:getBillStepColumnResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillStepColumnResponse getBillStepColumn(getBillStepColumnRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getWbType", ReplyAction="urn:getWbTypeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getWbTypeResponse getWbType(getWbTypeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:checkUser", ReplyAction="urn:checkUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        checkUserResponse checkUser(checkUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getMeterAllCount", ReplyAction="urn:getMeterAllCountResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getMeterAllCountResponse getMeterAllCount(getMeterAllCountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:pldealBills", ReplyAction="urn:pldealBillsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        pldealBillsResponse pldealBills(pldealBillsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getCascadeData", ReplyAction="urn:getCascadeDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCascadeDataResponse getCascadeData(getCascadeDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:dowloadFile", ReplyAction="urn:dowloadFileResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        dowloadFileResponse dowloadFile(dowloadFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:DeleteQuotaList", ReplyAction="urn:DeleteQuotaListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        DeleteQuotaListResponse DeleteQuotaList(DeleteQuotaListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getGridInfo", ReplyAction="urn:getGridInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getGridInfoResponse getGridInfo(getGridInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getComJsonData", ReplyAction="urn:getComJsonDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getComJsonDataResponse getComJsonData(getComJsonDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:DeleteLoglist", ReplyAction="urn:DeleteLoglistResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        DeleteLoglistResponse DeleteLoglist(DeleteLoglistRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getSelfVerifList", ReplyAction="urn:getSelfVerifListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSelfVerifListResponse getSelfVerifList(getSelfVerifListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:setWorkFlowService")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        void setWorkFlowService(setWorkFlowService request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:spdealBills", ReplyAction="urn:spdealBillsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        spdealBillsResponse spdealBills(spdealBillsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getFlowcode", ReplyAction="urn:getFlowcodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getFlowcodeResponse getFlowcode(getFlowcodeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:stopProject", ReplyAction="urn:stopProjectResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        stopProjectResponse stopProject(stopProjectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:cancelProject", ReplyAction="urn:cancelProjectResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        cancelProjectResponse cancelProject(cancelProjectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBusMonitorBillist", ReplyAction="urn:getBusMonitorBillistResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBusMonitorBillistResponse getBusMonitorBillist(getBusMonitorBillistRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:printEInvoice", ReplyAction="urn:printEInvoiceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        printEInvoiceResponse printEInvoice(printEInvoiceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:addSurveyData", ReplyAction="urn:addSurveyDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addSurveyDataResponse addSurveyData(addSurveyDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getMeetingUser", ReplyAction="urn:getMeetingUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getMeetingUserResponse getMeetingUser(getMeetingUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:setDeptNoService")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        void setDeptNoService(setDeptNoService request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getDeptUser", ReplyAction="urn:getDeptUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDeptUserResponse getDeptUser(getDeptUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getNextUserByStepName", ReplyAction="urn:getNextUserByStepNameResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getNextUserByStepNameResponse getNextUserByStepName(getNextUserByStepNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillnoByWorkno", ReplyAction="urn:getBillnoByWorknoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillnoByWorknoResponse getBillnoByWorkno(getBillnoByWorknoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:uploadsqlFile", ReplyAction="urn:uploadsqlFileResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        uploadsqlFileResponse uploadsqlFile(uploadsqlFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getMeternoallocation", ReplyAction="urn:getMeternoallocationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getMeternoallocationResponse getMeternoallocation(getMeternoallocationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getDossierType", ReplyAction="urn:getDossierTypeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDossierTypeResponse getDossierType(getDossierTypeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getSelfBuildTask", ReplyAction="urn:getSelfBuildTaskResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSelfBuildTaskResponse getSelfBuildTask(getSelfBuildTaskRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getProjectPic", ReplyAction="urn:getProjectPicResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getProjectPicResponse getProjectPic(getProjectPicRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBusFinishBillist", ReplyAction="urn:getBusFinishBillistResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBusFinishBillistResponse getBusFinishBillist(getBusFinishBillistRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:updateProjectDatase", ReplyAction="urn:updateProjectDataseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        updateProjectDataseResponse updateProjectDatase(updateProjectDataseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:operation", ReplyAction="urn:operationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WorkFlowWsServiceUnsupportedEncodingException), Action="urn:operationWorkFlowWsServiceUnsupportedEncodingException", Name="WorkFlowWsServiceUnsupportedEncodingException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        operationResponse operation(operationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:checkSubmitFlow", ReplyAction="urn:checkSubmitFlowResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        checkSubmitFlowResponse checkSubmitFlow(checkSubmitFlowRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillStatusdat", ReplyAction="urn:getBillStatusdatResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillStatusdatResponse getBillStatusdat(getBillStatusdatRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getNextAppuserByStepName", ReplyAction="urn:getNextAppuserByStepNameResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getNextAppuserByStepNameResponse getNextAppuserByStepName(getNextAppuserByStepNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getProjectDetail", ReplyAction="urn:getProjectDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getProjectDetailResponse getProjectDetail(getProjectDetailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getFlowStepByFlowCode", ReplyAction="urn:getFlowStepByFlowCodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getFlowStepByFlowCodeResponse getFlowStepByFlowCode(getFlowStepByFlowCodeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getSelfUserCardno", ReplyAction="urn:getSelfUserCardnoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSelfUserCardnoResponse getSelfUserCardno(getSelfUserCardnoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:peopleChangeDealBill", ReplyAction="urn:peopleChangeDealBillResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        peopleChangeDealBillResponse peopleChangeDealBill(peopleChangeDealBillRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getStopHis", ReplyAction="urn:getStopHisResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getStopHisResponse getStopHis(getStopHisRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getFeeinfos", ReplyAction="urn:getFeeinfosResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getFeeinfosResponse getFeeinfos(getFeeinfosRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getDossiername", ReplyAction="urn:getDossiernameResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDossiernameResponse getDossiername(getDossiernameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBusApproveBillist", ReplyAction="urn:getBusApproveBillistResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBusApproveBillistResponse getBusApproveBillist(getBusApproveBillistRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:saveFormQuotaprice", ReplyAction="urn:saveFormQuotapriceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        saveFormQuotapriceResponse saveFormQuotaprice(saveFormQuotapriceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getMeterByNo", ReplyAction="urn:getMeterByNoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getMeterByNoResponse getMeterByNo(getMeterByNoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:upAppcid", ReplyAction="urn:upAppcidResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        upAppcidResponse upAppcid(upAppcidRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getFlowStepList", ReplyAction="urn:getFlowStepListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getFlowStepListResponse getFlowStepList(getFlowStepListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:appUpliadFiles", ReplyAction="urn:appUpliadFilesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        appUpliadFilesResponse appUpliadFiles(appUpliadFilesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getFlowBillSendContentDataByAll", ReplyAction="urn:getFlowBillSendContentDataByAllResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getFlowBillSendContentDataByAllResponse getFlowBillSendContentDataByAll(getFlowBillSendContentDataByAllRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getProjUsernoList", ReplyAction="urn:getProjUsernoListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getProjUsernoListResponse getProjUsernoList(getProjUsernoListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getNoassignTask", ReplyAction="urn:getNoassignTaskResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getNoassignTaskResponse getNoassignTask(getNoassignTaskRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:GenerateImage", ReplyAction="urn:GenerateImageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GenerateImageResponse GenerateImage(GenerateImageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getSelfQuotaTask", ReplyAction="urn:getSelfQuotaTaskResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSelfQuotaTaskResponse getSelfQuotaTask(getSelfQuotaTaskRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBusFinishBillistts", ReplyAction="urn:getBusFinishBillisttsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBusFinishBillisttsResponse getBusFinishBillistts(getBusFinishBillisttsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getSelfUserApCount", ReplyAction="urn:getSelfUserApCountResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSelfUserApCountResponse getSelfUserApCount(getSelfUserApCountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:DeletePeramlist", ReplyAction="urn:DeletePeramlistResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        DeletePeramlistResponse DeletePeramlist(DeletePeramlistRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getUpFile", ReplyAction="urn:getUpFileResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getUpFileResponse getUpFile(getUpFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getAttFilesList", ReplyAction="urn:getAttFilesListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAttFilesListResponse getAttFilesList(getAttFilesListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getUserByNo", ReplyAction="urn:getUserByNoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getUserByNoResponse getUserByNo(getUserByNoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getDataDictionary", ReplyAction="urn:getDataDictionaryResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataDictionaryResponse getDataDictionary(getDataDictionaryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getWeChatChange", ReplyAction="urn:getWeChatChangeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getWeChatChangeResponse getWeChatChange(getWeChatChangeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getMeternoOutput", ReplyAction="urn:getMeternoOutputResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getMeternoOutputResponse getMeternoOutput(getMeternoOutputRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getSonWorkNo", ReplyAction="urn:getSonWorkNoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSonWorkNoResponse getSonWorkNo(getSonWorkNoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getGridList", ReplyAction="urn:getGridListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getGridListResponse getGridList(getGridListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:addVerifData", ReplyAction="urn:addVerifDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addVerifDataResponse addVerifData(addVerifDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getFlowBillSendContentDataByBillno", ReplyAction="urn:getFlowBillSendContentDataByBillnoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getFlowBillSendContentDataByBillnoResponse getFlowBillSendContentDataByBillno(getFlowBillSendContentDataByBillnoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getFlowBillSendContentDataByCID", ReplyAction="urn:getFlowBillSendContentDataByCIDResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getFlowBillSendContentDataByCIDResponse getFlowBillSendContentDataByCID(getFlowBillSendContentDataByCIDRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:saveDelayed", ReplyAction="urn:saveDelayedResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        saveDelayedResponse saveDelayed(saveDelayedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getSelfUserTaskCount", ReplyAction="urn:getSelfUserTaskCountResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSelfUserTaskCountResponse getSelfUserTaskCount(getSelfUserTaskCountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:delAttachFile", ReplyAction="urn:delAttachFileResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        delAttachFileResponse delAttachFile(delAttachFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:peopleChangeSubmit", ReplyAction="urn:peopleChangeSubmitResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        peopleChangeSubmitResponse peopleChangeSubmit(peopleChangeSubmitRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getPrintProSJ", ReplyAction="urn:getPrintProSJResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getPrintProSJResponse getPrintProSJ(getPrintProSJRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:updateBillMsrStatus", ReplyAction="urn:updateBillMsrStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        updateBillMsrStatusResponse updateBillMsrStatus(updateBillMsrStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:submit", ReplyAction="urn:submitResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        submitResponse submit(submitRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getStatistic", ReplyAction="urn:getStatisticResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getStatisticResponse getStatistic(getStatisticRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getWeChatUser", ReplyAction="urn:getWeChatUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getWeChatUserResponse getWeChatUser(getWeChatUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:addBuildLogData", ReplyAction="urn:addBuildLogDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addBuildLogDataResponse addBuildLogData(addBuildLogDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:GetCheckUpdata", ReplyAction="urn:GetCheckUpdataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        GetCheckUpdataResponse GetCheckUpdata(GetCheckUpdataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getWorkNo", ReplyAction="urn:getWorkNoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getWorkNoResponse getWorkNo(getWorkNoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:chargeWorkFee", ReplyAction="urn:chargeWorkFeeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        chargeWorkFeeResponse chargeWorkFee(chargeWorkFeeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:addCardByOldcard", ReplyAction="urn:addCardByOldcardResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addCardByOldcardResponse addCardByOldcard(addCardByOldcardRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:saveFlowFiles", ReplyAction="urn:saveFlowFilesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        saveFlowFilesResponse saveFlowFiles(saveFlowFilesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:addAssignuser", ReplyAction="urn:addAssignuserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addAssignuserResponse addAssignuser(addAssignuserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getSelfUserTaskap", ReplyAction="urn:getSelfUserTaskapResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSelfUserTaskapResponse getSelfUserTaskap(getSelfUserTaskapRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:DeleteCheckdata", ReplyAction="urn:DeleteCheckdataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        DeleteCheckdataResponse DeleteCheckdata(DeleteCheckdataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:updateProjectData", ReplyAction="urn:updateProjectDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        updateProjectDataResponse updateProjectData(updateProjectDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getSelfUserTask", ReplyAction="urn:getSelfUserTaskResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSelfUserTaskResponse getSelfUserTask(getSelfUserTaskRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getMethodValByBillno", ReplyAction="urn:getMethodValByBillnoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getMethodValByBillnoResponse getMethodValByBillno(getMethodValByBillnoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getProjectList", ReplyAction="urn:getProjectListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getProjectListResponse getProjectList(getProjectListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBusFinishBillistap", ReplyAction="urn:getBusFinishBillistapResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBusFinishBillistapResponse getBusFinishBillistap(getBusFinishBillistapRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:dealBill", ReplyAction="urn:dealBillResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        dealBillResponse dealBill(dealBillRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getDealuser", ReplyAction="urn:getDealuserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDealuserResponse getDealuser(getDealuserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getProjectFinishList", ReplyAction="urn:getProjectFinishListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(IOException))]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getProjectFinishListResponse getProjectFinishList(getProjectFinishListRequest request);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class operationRequest {
        
        private string gridField;
        
        private string billnoField;
        
        private string flowcodeField;
        
        private string actioncodeField;
        
        private string nameField;
        
        private string telField;
        
        private string stepfromField;
        
        private string add1Field;
        
        private string commentField;
        
        private string cardnoField;
        
        /// <remarks/>
        public string grid {
            get {
                return this.gridField;
            }
            set {
                this.gridField = value;
            }
        }
        
        /// <remarks/>
        public string billno {
            get {
                return this.billnoField;
            }
            set {
                this.billnoField = value;
            }
        }
        
        /// <remarks/>
        public string flowcode {
            get {
                return this.flowcodeField;
            }
            set {
                this.flowcodeField = value;
            }
        }
        
        /// <remarks/>
        public string actioncode {
            get {
                return this.actioncodeField;
            }
            set {
                this.actioncodeField = value;
            }
        }
        
        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string tel {
            get {
                return this.telField;
            }
            set {
                this.telField = value;
            }
        }
        
        /// <remarks/>
        public string stepfrom {
            get {
                return this.stepfromField;
            }
            set {
                this.stepfromField = value;
            }
        }
        
        /// <remarks/>
        public string add1 {
            get {
                return this.add1Field;
            }
            set {
                this.add1Field = value;
            }
        }
        
        /// <remarks/>
        public string comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        /// <remarks/>
        public string cardno {
            get {
                return this.cardnoField;
            }
            set {
                this.cardnoField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class operationResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class submitRequest {
        
        private string gridField;
        
        private string billnoField;
        
        private string flowcodeField;
        
        private string actioncodeField;
        
        /// <remarks/>
        public string grid {
            get {
                return this.gridField;
            }
            set {
                this.gridField = value;
            }
        }
        
        /// <remarks/>
        public string billno {
            get {
                return this.billnoField;
            }
            set {
                this.billnoField = value;
            }
        }
        
        /// <remarks/>
        public string flowcode {
            get {
                return this.flowcodeField;
            }
            set {
                this.flowcodeField = value;
            }
        }
        
        /// <remarks/>
        public string actioncode {
            get {
                return this.actioncodeField;
            }
            set {
                this.actioncodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class submitResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getGridInfoRequest {
        
        private string gridField;
        
        /// <remarks/>
        public string grid {
            get {
                return this.gridField;
            }
            set {
                this.gridField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getGridInfoResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://service.webservice.com")]
    public partial class setDeptNoService {
        
        private string arg0Field;
        
        /// <remarks/>
        public string arg0 {
            get {
                return this.arg0Field;
            }
            set {
                this.arg0Field = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://service.webservice.com")]
    public partial class setWorkFlowService {
        
        private string arg0Field;
        
        private string arg1Field;
        
        /// <remarks/>
        public string arg0 {
            get {
                return this.arg0Field;
            }
            set {
                this.arg0Field = value;
            }
        }
        
        /// <remarks/>
        public string arg1 {
            get {
                return this.arg1Field;
            }
            set {
                this.arg1Field = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class uploadsqlFileRequest {
        
        private byte[] fileField;
        
        private string filenameField;
        
        private string serverIpField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] file {
            get {
                return this.fileField;
            }
            set {
                this.fileField = value;
            }
        }
        
        /// <remarks/>
        public string filename {
            get {
                return this.filenameField;
            }
            set {
                this.filenameField = value;
            }
        }
        
        /// <remarks/>
        public string serverIp {
            get {
                return this.serverIpField;
            }
            set {
                this.serverIpField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class uploadsqlFileResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class chargeWorkFeeRequest {
        
        private string worknoField;
        
        /// <remarks/>
        public string workno {
            get {
                return this.worknoField;
            }
            set {
                this.worknoField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class chargeWorkFeeResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getNoassignTaskRequest {
        
        private string deptidField;
        
        private string pagenoField;
        
        private string rowsField;
        
        /// <remarks/>
        public string deptid {
            get {
                return this.deptidField;
            }
            set {
                this.deptidField = value;
            }
        }
        
        /// <remarks/>
        public string pageno {
            get {
                return this.pagenoField;
            }
            set {
                this.pagenoField = value;
            }
        }
        
        /// <remarks/>
        public string rows {
            get {
                return this.rowsField;
            }
            set {
                this.rowsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getNoassignTaskResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getBusApproveBillistRequest {
        
        private string fromField;
        
        /// <remarks/>
        public string from {
            get {
                return this.fromField;
            }
            set {
                this.fromField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getBusApproveBillistResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getFeeinfosRequest {
        
        private string lxbhField;
        
        /// <remarks/>
        public string lxbh {
            get {
                return this.lxbhField;
            }
            set {
                this.lxbhField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getFeeinfosResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getStopHisRequest {
        
        private string billnoField;
        
        /// <remarks/>
        public string billno {
            get {
                return this.billnoField;
            }
            set {
                this.billnoField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getStopHisResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class peopleChangeSubmitRequest {
        
        private string billnoField;
        
        /// <remarks/>
        public string billno {
            get {
                return this.billnoField;
            }
            set {
                this.billnoField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class peopleChangeSubmitResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class peopleChangeDealBillRequest {
        
        private string billnoField;
        
        private string actioncodeField;
        
        private string flowcodeField;
        
        /// <remarks/>
        public string billno {
            get {
                return this.billnoField;
            }
            set {
                this.billnoField = value;
            }
        }
        
        /// <remarks/>
        public string actioncode {
            get {
                return this.actioncodeField;
            }
            set {
                this.actioncodeField = value;
            }
        }
        
        /// <remarks/>
        public string flowcode {
            get {
                return this.flowcodeField;
            }
            set {
                this.flowcodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class peopleChangeDealBillResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getFlowStepByFlowCodeRequest {
        
        private string projectidField;
        
        private string flowcodeField;
        
        /// <remarks/>
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
            }
        }
        
        /// <remarks/>
        public string flowcode {
            get {
                return this.flowcodeField;
            }
            set {
                this.flowcodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getFlowStepByFlowCodeResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class addBuildLogDataRequest {
        
        private string projectidField;
        
        private string logTypeField;
        
        private string logTitleField;
        
        private string logOrgField;
        
        private string logTimeField;
        
        private string logWeatherField;
        
        private string logMenField;
        
        private string logPartsField;
        
        private string logToolsField;
        
        private string logRecordField;
        
        private string logQualityField;
        
        private string logSafeField;
        
        private string logMachineField;
        
        private string logMaterialField;
        
        private string logOtherField;
        
        /// <remarks/>
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
            }
        }
        
        /// <remarks/>
        public string logType {
            get {
                return this.logTypeField;
            }
            set {
                this.logTypeField = value;
            }
        }
        
        /// <remarks/>
        public string logTitle {
            get {
                return this.logTitleField;
            }
            set {
                this.logTitleField = value;
            }
        }
        
        /// <remarks/>
        public string logOrg {
            get {
                return this.logOrgField;
            }
            set {
                this.logOrgField = value;
            }
        }
        
        /// <remarks/>
        public string logTime {
            get {
                return this.logTimeField;
            }
            set {
                this.logTimeField = value;
            }
        }
        
        /// <remarks/>
        public string logWeather {
            get {
                return this.logWeatherField;
            }
            set {
                this.logWeatherField = value;
            }
        }
        
        /// <remarks/>
        public string logMen {
            get {
                return this.logMenField;
            }
            set {
                this.logMenField = value;
            }
        }
        
        /// <remarks/>
        public string logParts {
            get {
                return this.logPartsField;
            }
            set {
                this.logPartsField = value;
            }
        }
        
        /// <remarks/>
        public string logTools {
            get {
                return this.logToolsField;
            }
            set {
                this.logToolsField = value;
            }
        }
        
        /// <remarks/>
        public string logRecord {
            get {
                return this.logRecordField;
            }
            set {
                this.logRecordField = value;
            }
        }
        
        /// <remarks/>
        public string logQuality {
            get {
                return this.logQualityField;
            }
            set {
                this.logQualityField = value;
            }
        }
        
        /// <remarks/>
        public string logSafe {
            get {
                return this.logSafeField;
            }
            set {
                this.logSafeField = value;
            }
        }
        
        /// <remarks/>
        public string logMachine {
            get {
                return this.logMachineField;
            }
            set {
                this.logMachineField = value;
            }
        }
        
        /// <remarks/>
        public string logMaterial {
            get {
                return this.logMaterialField;
            }
            set {
                this.logMaterialField = value;
            }
        }
        
        /// <remarks/>
        public string logOther {
            get {
                return this.logOtherField;
            }
            set {
                this.logOtherField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class addBuildLogDataResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class dealBillRequest {
        
        private string billnoField;
        
        private string actioncodeField;
        
        private string flowcodeField;
        
        /// <remarks/>
        public string billno {
            get {
                return this.billnoField;
            }
            set {
                this.billnoField = value;
            }
        }
        
        /// <remarks/>
        public string actioncode {
            get {
                return this.actioncodeField;
            }
            set {
                this.actioncodeField = value;
            }
        }
        
        /// <remarks/>
        public string flowcode {
            get {
                return this.flowcodeField;
            }
            set {
                this.flowcodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class dealBillResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getProjectFinishListRequest {
        
        private string deptidField;
        
        private string pagenoField;
        
        private string rowsField;
        
        private string projectnameField;
        
        /// <remarks/>
        public string deptid {
            get {
                return this.deptidField;
            }
            set {
                this.deptidField = value;
            }
        }
        
        /// <remarks/>
        public string pageno {
            get {
                return this.pagenoField;
            }
            set {
                this.pagenoField = value;
            }
        }
        
        /// <remarks/>
        public string rows {
            get {
                return this.rowsField;
            }
            set {
                this.rowsField = value;
            }
        }
        
        /// <remarks/>
        public string projectname {
            get {
                return this.projectnameField;
            }
            set {
                this.projectnameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getProjectFinishListResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class checkSubmitFlowRequest {
        
        private string billnoField;
        
        private string flowcodeField;
        
        private string stepcodeField;
        
        /// <remarks/>
        public string billno {
            get {
                return this.billnoField;
            }
            set {
                this.billnoField = value;
            }
        }
        
        /// <remarks/>
        public string flowcode {
            get {
                return this.flowcodeField;
            }
            set {
                this.flowcodeField = value;
            }
        }
        
        /// <remarks/>
        public string stepcode {
            get {
                return this.stepcodeField;
            }
            set {
                this.stepcodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class checkSubmitFlowResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class updateProjectDataseRequest {
        
        private string projectidField;
        
        private string billnoField;
        
        private string fgroupField;
        
        /// <remarks/>
        public string projectid {
            get {
                return this.projectidField;
            }
            set {
                this.projectidField = value;
            }
        }
        
        /// <remarks/>
        public string billno {
            get {
                return this.billnoField;
            }
            set {
                this.billnoField = value;
            }
        }
        
        /// <remarks/>
        public string fgroup {
            get {
                return this.fgroupField;
            }
            set {
                this.fgroupField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://service.webservice.com")]
    public partial class WorkFlowWsServiceUnsupportedEncodingException {
        
        private string messageField;
        
        /// <remarks/>
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class updateProjectDataseResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class updateMsrStatusRequest {
        
        private string worknoField;
        
        private string statusField;
        
        /// <remarks/>
        public string workno {
            get {
                return this.worknoField;
            }
            set {
                this.worknoField = value;
            }
        }
        
        /// <remarks/>
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class updateMsrStatusResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class GenerateImageRequest {
        
        private string strFileDIRField;
        
        private string strFileNameField;
        
        private string strBase64DataField;
        
        private string strPathNameField;
        
        /// <remarks/>
        public string strFileDIR {
            get {
                return this.strFileDIRField;
            }
            set {
                this.strFileDIRField = value;
            }
        }
        
        /// <remarks/>
        public string strFileName {
            get {
                return this.strFileNameField;
            }
            set {
                this.strFileNameField = value;
            }
        }
        
        /// <remarks/>
        public string strBase64Data {
            get {
                return this.strBase64DataField;
            }
            set {
                this.strBase64DataField = value;
            }
        }
        
        /// <remarks/>
        public string strPathName {
            get {
                return this.strPathNameField;
            }
            set {
                this.strPathNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class GenerateImageResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getUserWeChatnoRequest {
        private string userListField;

        /// <remarks/>
        public string userList
        {
            get
            {
                return this.userListField;
            }
            set
            {
                this.userListField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getUserWeChatnoResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getSonWorkNoRequest {
        
        private string workidField;
        
        /// <remarks/>
        public string workid {
            get {
                return this.workidField;
            }
            set {
                this.workidField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getSonWorkNoResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getWeChatChangeRequest {
        
        private string worknoField;
        
        /// <remarks/>
        public string workno {
            get {
                return this.worknoField;
            }
            set {
                this.worknoField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class getWeChatChangeResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class appUpliadFilesRequest {
        
        private string pcidField;
        
        private string fileNameField;
        
        private string thisPathField;
        
        private string serverIPField;
        
        private string webPathField;
        
        /// <remarks/>
        public string pcid {
            get {
                return this.pcidField;
            }
            set {
                this.pcidField = value;
            }
        }
        
        /// <remarks/>
        public string fileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        /// <remarks/>
        public string thisPath {
            get {
                return this.thisPathField;
            }
            set {
                this.thisPathField = value;
            }
        }
        
        /// <remarks/>
        public string serverIP {
            get {
                return this.serverIPField;
            }
            set {
                this.serverIPField = value;
            }
        }
        
        /// <remarks/>
        public string webPath {
            get {
                return this.webPathField;
            }
            set {
                this.webPathField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.webservice.com")]
    public partial class appUpliadFilesResponse {
        
        private object returnField;
        
        /// <remarks/>
        public object @return {
            get {
                return this.returnField;
            }
            set {
                this.returnField = value;
            }
        }
    }
}
