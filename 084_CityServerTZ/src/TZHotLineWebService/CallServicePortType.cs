namespace CityServer.TZ.TZHotLineWebService {
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://service.webservice.com", ConfigurationName="TZHotLineWebService.CallServicePortType")]
    public interface CallServicePortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:delayApprovalBill", ReplyAction="urn:delayApprovalBillResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        delayApprovalBillResponse delayApprovalBill(delayApprovalBillRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:uselessAcceptBill", ReplyAction="urn:uselessAcceptBillResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        uselessAcceptBillResponse uselessAcceptBill(uselessAcceptBillRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:main")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void main(MainRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:backAcceptBill", ReplyAction="urn:backAcceptBillResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        backAcceptBillResponse backAcceptBill(backAcceptBillRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:addDealMaterial", ReplyAction="urn:addDealMaterialResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addDealMaterialResponse addDealMaterial(addDealMaterialRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillStatus", ReplyAction="urn:getBillStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillStatusResponse getBillStatus(getBillStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillInfo", ReplyAction="urn:getBillInfoResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillInfoResponse getBillInfo(getBillInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:deliveryBillToOtherDept", ReplyAction="urn:deliveryBillToOtherDeptResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        deliveryBillToOtherDeptResponse deliveryBillToOtherDept(deliveryBillToOtherDeptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:dealAcceptBillPublic", ReplyAction="urn:dealAcceptBillPublicResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        dealAcceptBillPublicResponse dealAcceptBillPublic(dealAcceptBillPublicRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:updateBillPublic", ReplyAction="urn:updateBillPublicResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        updateBillPublicResponse updateBillPublic(updateBillPublicRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:repairAcceptBillPublic", ReplyAction="urn:repairAcceptBillPublicResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        repairAcceptBillPublicResponse repairAcceptBillPublic(repairAcceptBillPublicRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:uploadImage", ReplyAction="urn:uploadImageResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        uploadImageResponse uploadImage(uploadImageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:acceptBillToWorkflow", ReplyAction="urn:acceptBillToWorkflowResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        acceptBillToWorkflowResponse acceptBillToWorkflow(acceptBillToWorkflowRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:updateBill", ReplyAction="urn:updateBillResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        updateBillResponse updateBill(updateBillRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillInfoPublic", ReplyAction="urn:getBillInfoPublicResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillInfoPublicResponse getBillInfoPublic(getBillInfoPublicRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getBillList", ReplyAction="urn:getBillListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBillListResponse getBillList(getBillListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:deleteDealMaterial", ReplyAction="urn:deleteDealMaterialResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        deleteDealMaterialResponse deleteDealMaterial(deleteDealMaterialRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getStopWaterInfos", ReplyAction="urn:getStopWaterInfosResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getStopWaterInfosResponse getStopWaterInfos(getStopWaterInfosRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getStopWaterInfosNh", ReplyAction="urn:getStopWaterInfosNhResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getStopWaterInfosNhResponse getStopWaterInfosNh(getStopWaterInfosNhRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:addmaterial", ReplyAction="urn:addmaterialResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addmaterialResponse addmaterial(addmaterialRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:backDealAcceptBillPublic", ReplyAction="urn:backDealAcceptBillPublicResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        backDealAcceptBillPublicResponse backDealAcceptBillPublic(backDealAcceptBillPublicRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:addStopWaterInfosNh", ReplyAction="urn:addStopWaterInfosNhResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addStopWaterInfosNhResponse addStopWaterInfosNh(addStopWaterInfosNhRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:addVisitAcceptBill", ReplyAction="urn:addVisitAcceptBillResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addVisitAcceptBillResponse addVisitAcceptBill(addVisitAcceptBillRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:getStr", ReplyAction="urn:getStrResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getStrResponse getStr(getStrRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:addStopWaterInfos", ReplyAction="urn:addStopWaterInfosResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        addStopWaterInfosResponse addStopWaterInfos(addStopWaterInfosRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:acceptBill", ReplyAction="urn:acceptBillResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        acceptBillResponse acceptBill(acceptBillRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:dealAcceptBill", ReplyAction="urn:dealAcceptBillResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        dealAcceptBillResponse dealAcceptBill(dealAcceptBillRequest request);
    }
}
