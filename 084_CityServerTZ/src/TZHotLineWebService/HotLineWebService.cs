using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace CityServer.TZ.TZHotLineWebService
{
    /// <summary>
    ///     TZHotLineWebService 的客户端代理类，根据服务器端定义的协议自动生成。
    /// </summary>
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class CallServicePortTypeClient : ClientBase<CallServicePortType>, CallServicePortType
    {
        #region .ctor

        public CallServicePortTypeClient()
        {
        }

        public CallServicePortTypeClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public CallServicePortTypeClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public CallServicePortTypeClient(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public CallServicePortTypeClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        #endregion

        #region CallServicePortType Member

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        delayApprovalBillResponse CallServicePortType.delayApprovalBill(delayApprovalBillRequest request)
        {
            return Channel.delayApprovalBill(request);
        }

        //TZHotLineWebService接口
        //受理件延期
        public string delayApprovalBill(string xml)
        {
            var inValue = new delayApprovalBillRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).delayApprovalBill(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        uselessAcceptBillResponse CallServicePortType.uselessAcceptBill(uselessAcceptBillRequest request)
        {
            return Channel.uselessAcceptBill(request);
        }

        //作废受理件
        public string uselessAcceptBill(string xml)
        {
            var inValue = new uselessAcceptBillRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).uselessAcceptBill(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        void CallServicePortType.main(MainRequest request)
        {
            Channel.main(request);
        }

        public void Run(string[] args)
        {
            var inValue = new MainRequest();
            inValue.args = args;
            ((CallServicePortType)(this)).main(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        backAcceptBillResponse CallServicePortType.backAcceptBill(backAcceptBillRequest request)
        {
            return Channel.backAcceptBill(request);
        }

        //受理件回单
        public string backAcceptBill(string xml)
        {
            var inValue = new backAcceptBillRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).backAcceptBill(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        addDealMaterialResponse CallServicePortType.addDealMaterial(addDealMaterialRequest request)
        {
            return Channel.addDealMaterial(request);
        }

        //addDealMaterial
        public string addDealMaterial(string xml)
        {
            var inValue = new addDealMaterialRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).addDealMaterial(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getBillStatusResponse CallServicePortType.getBillStatus(getBillStatusRequest request)
        {
            return Channel.getBillStatus(request);
        }

        //获取单据状态
        public string getBillStatus(string xml)
        {
            var inValue = new getBillStatusRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).getBillStatus(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getBillInfoResponse CallServicePortType.getBillInfo(getBillInfoRequest request)
        {
            return Channel.getBillInfo(request);
        }

        //获取受理件信息
        public string getBillInfo(string xml)
        {
            var inValue = new getBillInfoRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).getBillInfo(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        deliveryBillToOtherDeptResponse CallServicePortType.deliveryBillToOtherDept(
            deliveryBillToOtherDeptRequest request)
        {
            return Channel.deliveryBillToOtherDept(request);
        }

        //转交受理件或任务单
        public string deliveryBillToOtherDept(string xml)
        {
            var inValue = new deliveryBillToOtherDeptRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).deliveryBillToOtherDept(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        dealAcceptBillPublicResponse CallServicePortType.dealAcceptBillPublic(dealAcceptBillPublicRequest request)
        {
            return Channel.dealAcceptBillPublic(request);
        }

        //受理件处理(公用)
        public string dealAcceptBillPublic(string xml)
        {
            var inValue = new dealAcceptBillPublicRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).dealAcceptBillPublic(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        updateBillPublicResponse CallServicePortType.updateBillPublic(updateBillPublicRequest request)
        {
            return Channel.updateBillPublic(request);
        }

        //更新受理件
        public string updateBillPublic(string xml)
        {
            var inValue = new updateBillPublicRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).updateBillPublic(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        repairAcceptBillPublicResponse CallServicePortType.repairAcceptBillPublic(repairAcceptBillPublicRequest request)
        {
            return Channel.repairAcceptBillPublic(request);
        }

        //修改网上预约受理件
        public string repairAcceptBillPublic(string xml)
        {
            var inValue = new repairAcceptBillPublicRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).repairAcceptBillPublic(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        uploadImageResponse CallServicePortType.uploadImage(uploadImageRequest request)
        {
            return Channel.uploadImage(request);
        }

        public string uploadImage(byte[] bytearr)
        {
            var inValue = new uploadImageRequest();
            inValue.bytearr = bytearr;
            var retVal = ((CallServicePortType)(this)).uploadImage(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        acceptBillToWorkflowResponse CallServicePortType.acceptBillToWorkflow(acceptBillToWorkflowRequest request)
        {
            return Channel.acceptBillToWorkflow(request);
        }

        //受理件进工作流
        public string acceptBillToWorkflow(string xml)
        {
            var inValue = new acceptBillToWorkflowRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).acceptBillToWorkflow(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        updateBillResponse CallServicePortType.updateBill(updateBillRequest request)
        {
            return Channel.updateBill(request);
        }

        //单据更新
        public string updateBill(string xml)
        {
            var inValue = new updateBillRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).updateBill(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getBillInfoPublicResponse CallServicePortType.getBillInfoPublic(getBillInfoPublicRequest request)
        {
            return Channel.getBillInfoPublic(request);
        }

        //获取受理件或任务单信息
        public string getBillInfoPublic(string xml)
        {
            var inValue = new getBillInfoPublicRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).getBillInfoPublic(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getBillListResponse CallServicePortType.getBillList(getBillListRequest request)
        {
            return Channel.getBillList(request);
        }

        //获取受理件列表
        public string getBillList(string xml)
        {
            var inValue = new getBillListRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).getBillList(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        deleteDealMaterialResponse CallServicePortType.deleteDealMaterial(deleteDealMaterialRequest request)
        {
            return Channel.deleteDealMaterial(request);
        }

        //deleteDealMaterial
        public string deleteDealMaterial(string xml)
        {
            var inValue = new deleteDealMaterialRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).deleteDealMaterial(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getStopWaterInfosResponse CallServicePortType.getStopWaterInfos(getStopWaterInfosRequest request)
        {
            return Channel.getStopWaterInfos(request);
        }

        //根据水表电话号码获得停水户信息
        public string getStopWaterInfos(string xml)
        {
            var inValue = new getStopWaterInfosRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).getStopWaterInfos(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getStopWaterInfosNhResponse CallServicePortType.getStopWaterInfosNh(getStopWaterInfosNhRequest request)
        {
            return Channel.getStopWaterInfosNh(request);
        }

        //根据用户号获得停水户信息
        public string getStopWaterInfosNh(string xml)
        {
            var inValue = new getStopWaterInfosNhRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).getStopWaterInfosNh(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        addmaterialResponse CallServicePortType.addmaterial(addmaterialRequest request)
        {
            return Channel.addmaterial(request);
        }

        //添加附件
        public string addmaterial(string xml)
        {
            var inValue = new addmaterialRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).addmaterial(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        backDealAcceptBillPublicResponse CallServicePortType.backDealAcceptBillPublic(
            backDealAcceptBillPublicRequest request)
        {
            return Channel.backDealAcceptBillPublic(request);
        }

        //受理件退回
        public string backDealAcceptBillPublic(string xml)
        {
            var inValue = new backDealAcceptBillPublicRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).backDealAcceptBillPublic(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        addStopWaterInfosNhResponse CallServicePortType.addStopWaterInfosNh(addStopWaterInfosNhRequest request)
        {
            return Channel.addStopWaterInfosNh(request);
        }

        //通过停水户用户号登记
        public string addStopWaterInfosNh(string xml)
        {
            var inValue = new addStopWaterInfosNhRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).addStopWaterInfosNh(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        addVisitAcceptBillResponse CallServicePortType.addVisitAcceptBill(addVisitAcceptBillRequest request)
        {
            return Channel.addVisitAcceptBill(request);
        }

        //添加热线回访受理件
        public string addVisitAcceptBill(string xml)
        {
            var inValue = new addVisitAcceptBillRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).addVisitAcceptBill(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getStrResponse CallServicePortType.getStr(getStrRequest request)
        {
            return Channel.getStr(request);
        }

        //getStr
        public string getStr(string xml)
        {
            var inValue = new getStrRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).getStr(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        addStopWaterInfosResponse CallServicePortType.addStopWaterInfos(addStopWaterInfosRequest request)
        {
            return Channel.addStopWaterInfos(request);
        }

        //通过水表电话号码登记
        public string addStopWaterInfos(string xml)
        {
            var inValue = new addStopWaterInfosRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).addStopWaterInfos(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        acceptBillResponse CallServicePortType.acceptBill(acceptBillRequest request)
        {
            return Channel.acceptBill(request);
        }

        //登记受理件
        public string acceptBill(string xml)
        {
            var inValue = new acceptBillRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).acceptBill(inValue);
            return retVal.@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        dealAcceptBillResponse CallServicePortType.dealAcceptBill(dealAcceptBillRequest request)
        {
            return Channel.dealAcceptBill(request);
        }

        //受理件处理
        public string dealAcceptBill(string xml)
        {
            var inValue = new dealAcceptBillRequest();
            inValue.xml = xml;
            var retVal = ((CallServicePortType)(this)).dealAcceptBill(inValue);
            return retVal.@return;
        }

        #endregion
    }
}

internal sealed class StringHasher
{
    internal static uint ComputeStringHash(string s)
    {
        uint num = 0;
        if (s != null)
        {
            num = 0x811c9dc5;
            for (var index = 0; index < s.Length; ++index)
                num = (s[index] ^ num) * 0x1000193;
        }

        return num;
    }
}
