namespace CityServer.GeneralPorject {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WorkFlowWsServiceSoap11Binding", Namespace="http://service.webservice.com")]
    public partial class WorkFlowWsService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback getCheckMeterOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBillDataInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback getUserWeChatnoOperationCompleted;
        
        private System.Threading.SendOrPostCallback getCardInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSelfLoglistOperationCompleted;
        
        private System.Threading.SendOrPostCallback getcredFilesListOperationCompleted;
        
        private System.Threading.SendOrPostCallback getclientnoOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateMsrStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateSonFlowOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteBuildListOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBillnoProcesOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBillStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSelfPeramlistOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjlistOperationCompleted;
        
        private System.Threading.SendOrPostCallback addbuilduserDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback getProjectUserListOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateProjlistOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBillListStopHOperationCompleted;
        
        private System.Threading.SendOrPostCallback getWbTypeOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBillStepColumnOperationCompleted;
        
        private System.Threading.SendOrPostCallback checkUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback getMeterAllCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback pldealBillsOperationCompleted;
        
        private System.Threading.SendOrPostCallback addUserWaterDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback getCascadeDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback dowloadFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteQuotaListOperationCompleted;
        
        private System.Threading.SendOrPostCallback getGridInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback getComJsonDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteLoglistOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSelfVerifListOperationCompleted;
        
        private System.Threading.SendOrPostCallback setWorkFlowServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback spdealBillsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getFlowcodeOperationCompleted;
        
        private System.Threading.SendOrPostCallback stopProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback cancelProjectOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBusMonitorBillistOperationCompleted;
        
        private System.Threading.SendOrPostCallback printEInvoiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback addSurveyDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback getMeetingUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback setDeptNoServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback getDeptUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback getNextUserByStepNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBillnoByWorknoOperationCompleted;
        
        private System.Threading.SendOrPostCallback uploadsqlFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback getMeternoallocationOperationCompleted;
        
        private System.Threading.SendOrPostCallback getDossierTypeOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSelfBuildTaskOperationCompleted;
        
        private System.Threading.SendOrPostCallback getProjectPicOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBusFinishBillistOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateProjectDataseOperationCompleted;
        
        private System.Threading.SendOrPostCallback operationOperationCompleted;
        
        private System.Threading.SendOrPostCallback checkSubmitFlowOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBillStatusdatOperationCompleted;
        
        private System.Threading.SendOrPostCallback getProjectDetailOperationCompleted;
        
        private System.Threading.SendOrPostCallback getNextAppuserByStepNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback getFlowStepByFlowCodeOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSelfUserCardnoOperationCompleted;
        
        private System.Threading.SendOrPostCallback peopleChangeDealBillOperationCompleted;
        
        private System.Threading.SendOrPostCallback getStopHisOperationCompleted;
        
        private System.Threading.SendOrPostCallback getFeeinfosOperationCompleted;
        
        private System.Threading.SendOrPostCallback getDossiernameOperationCompleted;
        
        private System.Threading.SendOrPostCallback saveFormQuotapriceOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBusApproveBillistOperationCompleted;
        
        private System.Threading.SendOrPostCallback getMeterByNoOperationCompleted;
        
        private System.Threading.SendOrPostCallback upAppcidOperationCompleted;
        
        private System.Threading.SendOrPostCallback getFlowStepListOperationCompleted;
        
        private System.Threading.SendOrPostCallback appUpliadFilesOperationCompleted;
        
        private System.Threading.SendOrPostCallback getFlowBillSendContentDataByAllOperationCompleted;
        
        private System.Threading.SendOrPostCallback getProjUsernoListOperationCompleted;
        
        private System.Threading.SendOrPostCallback getNoassignTaskOperationCompleted;
        
        private System.Threading.SendOrPostCallback GenerateImageOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSelfQuotaTaskOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBusFinishBillisttsOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSelfUserApCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeletePeramlistOperationCompleted;
        
        private System.Threading.SendOrPostCallback getUpFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAttFilesListOperationCompleted;
        
        private System.Threading.SendOrPostCallback getUserByNoOperationCompleted;
        
        private System.Threading.SendOrPostCallback getDataDictionaryOperationCompleted;
        
        private System.Threading.SendOrPostCallback getWeChatChangeOperationCompleted;
        
        private System.Threading.SendOrPostCallback getMeternoOutputOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSonWorkNoOperationCompleted;
        
        private System.Threading.SendOrPostCallback getGridListOperationCompleted;
        
        private System.Threading.SendOrPostCallback addVerifDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback getFlowBillSendContentDataByBillnoOperationCompleted;
        
        private System.Threading.SendOrPostCallback getFlowBillSendContentDataByCIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback saveDelayedOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSelfUserTaskCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback delAttachFileOperationCompleted;
        
        private System.Threading.SendOrPostCallback peopleChangeSubmitOperationCompleted;
        
        private System.Threading.SendOrPostCallback getPrintProSJOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateBillMsrStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback submitOperationCompleted;
        
        private System.Threading.SendOrPostCallback getStatisticOperationCompleted;
        
        private System.Threading.SendOrPostCallback addBuildLogDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback getWeChatUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCheckUpdataOperationCompleted;
        
        private System.Threading.SendOrPostCallback getWorkNoOperationCompleted;
        
        private System.Threading.SendOrPostCallback chargeWorkFeeOperationCompleted;
        
        private System.Threading.SendOrPostCallback addCardByOldcardOperationCompleted;
        
        private System.Threading.SendOrPostCallback saveFlowFilesOperationCompleted;
        
        private System.Threading.SendOrPostCallback addAssignuserOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSelfUserTaskapOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteCheckdataOperationCompleted;
        
        private System.Threading.SendOrPostCallback updateProjectDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback getSelfUserTaskOperationCompleted;
        
        private System.Threading.SendOrPostCallback getMethodValByBillnoOperationCompleted;
        
        private System.Threading.SendOrPostCallback getProjectListOperationCompleted;
        
        private System.Threading.SendOrPostCallback getBusFinishBillistapOperationCompleted;
        
        private System.Threading.SendOrPostCallback dealBillOperationCompleted;
        
        private System.Threading.SendOrPostCallback getDealuserOperationCompleted;
        
        private System.Threading.SendOrPostCallback getProjectFinishListOperationCompleted;
        
        public WorkFlowWsService() {
            this.Url = System.Configuration.ConfigurationManager.AppSettings["WorkFlowWsServiceUrl"] ?? "http://192.168.1.103:8080/workflow/services/WorkFlowWsService.WorkFlowWsServiceHttpSoap11Endpoint/";
        }
        
        public event getCheckMeterCompletedEventHandler getCheckMeterCompleted;
        
        public event getBillDataInfoCompletedEventHandler getBillDataInfoCompleted;
        
        public event getUserWeChatnoCompletedEventHandler getUserWeChatnoCompleted;
        
        public event getCardInfoCompletedEventHandler getCardInfoCompleted;
        
        public event getSelfLoglistCompletedEventHandler getSelfLoglistCompleted;
        
        public event getcredFilesListCompletedEventHandler getcredFilesListCompleted;
        
        public event getclientnoCompletedEventHandler getclientnoCompleted;
        
        public event updateMsrStatusCompletedEventHandler updateMsrStatusCompleted;
        
        public event updateSonFlowCompletedEventHandler updateSonFlowCompleted;
        
        public event DeleteBuildListCompletedEventHandler DeleteBuildListCompleted;
        
        public event getBillnoProcesCompletedEventHandler getBillnoProcesCompleted;
        
        public event getBillStatusCompletedEventHandler getBillStatusCompleted;
        
        public event getSelfPeramlistCompletedEventHandler getSelfPeramlistCompleted;
        
        public event GetProjlistCompletedEventHandler GetProjlistCompleted;
        
        public event addbuilduserDataCompletedEventHandler addbuilduserDataCompleted;
        
        public event getProjectUserListCompletedEventHandler getProjectUserListCompleted;
        
        public event UpdateProjlistCompletedEventHandler UpdateProjlistCompleted;
        
        public event getBillListStopHCompletedEventHandler getBillListStopHCompleted;
        
        public event getWbTypeCompletedEventHandler getWbTypeCompleted;
        
        public event getBillStepColumnCompletedEventHandler getBillStepColumnCompleted;
        
        public event checkUserCompletedEventHandler checkUserCompleted;
        
        public event getMeterAllCountCompletedEventHandler getMeterAllCountCompleted;
        
        public event pldealBillsCompletedEventHandler pldealBillsCompleted;
        
        public event addUserWaterDataCompletedEventHandler addUserWaterDataCompleted;
        
        public event getCascadeDataCompletedEventHandler getCascadeDataCompleted;
        
        public event dowloadFileCompletedEventHandler dowloadFileCompleted;
        
        public event DeleteQuotaListCompletedEventHandler DeleteQuotaListCompleted;
        
        public event getGridInfoCompletedEventHandler getGridInfoCompleted;
        
        public event getComJsonDataCompletedEventHandler getComJsonDataCompleted;
        
        public event DeleteLoglistCompletedEventHandler DeleteLoglistCompleted;
        
        public event getSelfVerifListCompletedEventHandler getSelfVerifListCompleted;
        
        public event setWorkFlowServiceCompletedEventHandler setWorkFlowServiceCompleted;
        
        public event spdealBillsCompletedEventHandler spdealBillsCompleted;
        
        public event getFlowcodeCompletedEventHandler getFlowcodeCompleted;
        
        public event stopProjectCompletedEventHandler stopProjectCompleted;
        
        public event cancelProjectCompletedEventHandler cancelProjectCompleted;
        
        public event getBusMonitorBillistCompletedEventHandler getBusMonitorBillistCompleted;
        
        public event printEInvoiceCompletedEventHandler printEInvoiceCompleted;
        
        public event addSurveyDataCompletedEventHandler addSurveyDataCompleted;
        
        public event getMeetingUserCompletedEventHandler getMeetingUserCompleted;
        
        public event setDeptNoServiceCompletedEventHandler setDeptNoServiceCompleted;
        
        public event getDeptUserCompletedEventHandler getDeptUserCompleted;
        
        public event getNextUserByStepNameCompletedEventHandler getNextUserByStepNameCompleted;
        
        public event getBillnoByWorknoCompletedEventHandler getBillnoByWorknoCompleted;
        
        public event uploadsqlFileCompletedEventHandler uploadsqlFileCompleted;
        
        public event getMeternoallocationCompletedEventHandler getMeternoallocationCompleted;
        
        public event getDossierTypeCompletedEventHandler getDossierTypeCompleted;
        
        public event getSelfBuildTaskCompletedEventHandler getSelfBuildTaskCompleted;
        
        public event getProjectPicCompletedEventHandler getProjectPicCompleted;
        
        public event getBusFinishBillistCompletedEventHandler getBusFinishBillistCompleted;
        
        public event updateProjectDataseCompletedEventHandler updateProjectDataseCompleted;
        
        public event operationCompletedEventHandler operationCompleted;
        
        public event checkSubmitFlowCompletedEventHandler checkSubmitFlowCompleted;
        
        public event getBillStatusdatCompletedEventHandler getBillStatusdatCompleted;
        
        public event getProjectDetailCompletedEventHandler getProjectDetailCompleted;
        
        public event getNextAppuserByStepNameCompletedEventHandler getNextAppuserByStepNameCompleted;
        
        public event getFlowStepByFlowCodeCompletedEventHandler getFlowStepByFlowCodeCompleted;
        
        public event getSelfUserCardnoCompletedEventHandler getSelfUserCardnoCompleted;
        
        public event peopleChangeDealBillCompletedEventHandler peopleChangeDealBillCompleted;
        
        public event getStopHisCompletedEventHandler getStopHisCompleted;
        
        public event getFeeinfosCompletedEventHandler getFeeinfosCompleted;
        
        public event getDossiernameCompletedEventHandler getDossiernameCompleted;
        
        public event saveFormQuotapriceCompletedEventHandler saveFormQuotapriceCompleted;
        
        public event getBusApproveBillistCompletedEventHandler getBusApproveBillistCompleted;
        
        public event getMeterByNoCompletedEventHandler getMeterByNoCompleted;
        
        public event upAppcidCompletedEventHandler upAppcidCompleted;
        
        public event getFlowStepListCompletedEventHandler getFlowStepListCompleted;
        
        public event appUpliadFilesCompletedEventHandler appUpliadFilesCompleted;
        
        public event getFlowBillSendContentDataByAllCompletedEventHandler getFlowBillSendContentDataByAllCompleted;
        
        public event getProjUsernoListCompletedEventHandler getProjUsernoListCompleted;
        
        public event getNoassignTaskCompletedEventHandler getNoassignTaskCompleted;
        
        public event GenerateImageCompletedEventHandler GenerateImageCompleted;
        
        public event getSelfQuotaTaskCompletedEventHandler getSelfQuotaTaskCompleted;
        
        public event getBusFinishBillisttsCompletedEventHandler getBusFinishBillisttsCompleted;
        
        public event getSelfUserApCountCompletedEventHandler getSelfUserApCountCompleted;
        
        public event DeletePeramlistCompletedEventHandler DeletePeramlistCompleted;
        
        public event getUpFileCompletedEventHandler getUpFileCompleted;
        
        public event getAttFilesListCompletedEventHandler getAttFilesListCompleted;
        
        public event getUserByNoCompletedEventHandler getUserByNoCompleted;
        
        public event getDataDictionaryCompletedEventHandler getDataDictionaryCompleted;
        
        public event getWeChatChangeCompletedEventHandler getWeChatChangeCompleted;
        
        public event getMeternoOutputCompletedEventHandler getMeternoOutputCompleted;
        
        public event getSonWorkNoCompletedEventHandler getSonWorkNoCompleted;
        
        public event getGridListCompletedEventHandler getGridListCompleted;
        
        public event addVerifDataCompletedEventHandler addVerifDataCompleted;
        
        public event getFlowBillSendContentDataByBillnoCompletedEventHandler getFlowBillSendContentDataByBillnoCompleted;
        
        public event getFlowBillSendContentDataByCIDCompletedEventHandler getFlowBillSendContentDataByCIDCompleted;
        
        public event saveDelayedCompletedEventHandler saveDelayedCompleted;
        
        public event getSelfUserTaskCountCompletedEventHandler getSelfUserTaskCountCompleted;
        
        public event delAttachFileCompletedEventHandler delAttachFileCompleted;
        
        public event peopleChangeSubmitCompletedEventHandler peopleChangeSubmitCompleted;
        
        public event getPrintProSJCompletedEventHandler getPrintProSJCompleted;
        
        public event updateBillMsrStatusCompletedEventHandler updateBillMsrStatusCompleted;
        
        public event submitCompletedEventHandler submitCompleted;
        
        public event getStatisticCompletedEventHandler getStatisticCompleted;
        
        public event addBuildLogDataCompletedEventHandler addBuildLogDataCompleted;
        
        public event getWeChatUserCompletedEventHandler getWeChatUserCompleted;
        
        public event GetCheckUpdataCompletedEventHandler GetCheckUpdataCompleted;
        
        public event getWorkNoCompletedEventHandler getWorkNoCompleted;
        
        public event chargeWorkFeeCompletedEventHandler chargeWorkFeeCompleted;
        
        public event addCardByOldcardCompletedEventHandler addCardByOldcardCompleted;
        
        public event saveFlowFilesCompletedEventHandler saveFlowFilesCompleted;
        
        public event addAssignuserCompletedEventHandler addAssignuserCompleted;
        
        public event getSelfUserTaskapCompletedEventHandler getSelfUserTaskapCompleted;
        
        public event DeleteCheckdataCompletedEventHandler DeleteCheckdataCompleted;
        
        public event updateProjectDataCompletedEventHandler updateProjectDataCompleted;
        
        public event getSelfUserTaskCompletedEventHandler getSelfUserTaskCompleted;
        
        public event getMethodValByBillnoCompletedEventHandler getMethodValByBillnoCompleted;
        
        public event getProjectListCompletedEventHandler getProjectListCompleted;
        
        public event getBusFinishBillistapCompletedEventHandler getBusFinishBillistapCompleted;
        
        public event dealBillCompletedEventHandler dealBillCompleted;
        
        public event getDealuserCompletedEventHandler getDealuserCompleted;
        
        public event getProjectFinishListCompletedEventHandler getProjectFinishListCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getCheckMeter", RequestNamespace="http://service.webservice.com", ResponseNamespace="http://service.webservice.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string getCheckMeter([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)] string data) {
            object[] results = this.Invoke("getCheckMeter", new object[] {
                        data});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BegingetCheckMeter(string data, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getCheckMeter", new object[] {
                        data}, callback, asyncState);
        }
        
        public string EndgetCheckMeter(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void getCheckMeterAsync(string data) {
            this.getCheckMeterAsync(data, null);
        }
        
        public void getCheckMeterAsync(string data, object userState) {
            if ((this.getCheckMeterOperationCompleted == null)) {
                this.getCheckMeterOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCheckMeterOperationCompleted);
            }
            this.InvokeAsync("getCheckMeter", new object[] {
                        data}, this.getCheckMeterOperationCompleted, userState);
        }
        
        private void OngetCheckMeterOperationCompleted(object arg) {
            if ((this.getCheckMeterCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCheckMeterCompleted(this, new getCheckMeterCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getBillDataInfo", RequestNamespace="http://service.webservice.com", ResponseNamespace="http://service.webservice.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string getBillDataInfo([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)] string data) {
            object[] results = this.Invoke("getBillDataInfo", new object[] {
                        data});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BegingetBillDataInfo(string data, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getBillDataInfo", new object[] {
                        data}, callback, asyncState);
        }
        
        public string EndgetBillDataInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void getBillDataInfoAsync(string data) {
            this.getBillDataInfoAsync(data, null);
        }
        
        public void getBillDataInfoAsync(string data, object userState) {
            if ((this.getBillDataInfoOperationCompleted == null)) {
                this.getBillDataInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetBillDataInfoOperationCompleted);
            }
            this.InvokeAsync("getBillDataInfo", new object[] {
                        data}, this.getBillDataInfoOperationCompleted, userState);
        }
        
        private void OngetBillDataInfoOperationCompleted(object arg) {
            if ((this.getBillDataInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getBillDataInfoCompleted(this, new getBillDataInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getUserWeChatno", RequestNamespace="http://service.webservice.com", ResponseNamespace="http://service.webservice.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string getUserWeChatno([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)] string data) {
            object[] results = this.Invoke("getUserWeChatno", new object[] {
                        data});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BegingetUserWeChatno(string data, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getUserWeChatno", new object[] {
                        data}, callback, asyncState);
        }
        
        public string EndgetUserWeChatno(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void getUserWeChatnoAsync(string data) {
            this.getUserWeChatnoAsync(data, null);
        }
        
        public void getUserWeChatnoAsync(string data, object userState) {
            if ((this.getUserWeChatnoOperationCompleted == null)) {
                this.getUserWeChatnoOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetUserWeChatnoOperationCompleted);
            }
            this.InvokeAsync("getUserWeChatno", new object[] {
                        data}, this.getUserWeChatnoOperationCompleted, userState);
        }
        
        private void OngetUserWeChatnoOperationCompleted(object arg) {
            if ((this.getUserWeChatnoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getUserWeChatnoCompleted(this, new getUserWeChatnoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getCardInfo", RequestNamespace="http://service.webservice.com", ResponseNamespace="http://service.webservice.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string getCardInfo([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)] string param) {
            object[] results = this.Invoke("getCardInfo", new object[] {
                        param});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BegingetCardInfo(string param, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getCardInfo", new object[] {
                        param}, callback, asyncState);
        }
        
        public string EndgetCardInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void getCardInfoAsync(string param) {
            this.getCardInfoAsync(param, null);
        }
        
        public void getCardInfoAsync(string param, object userState) {
            if ((this.getCardInfoOperationCompleted == null)) {
                this.getCardInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetCardInfoOperationCompleted);
            }
            this.InvokeAsync("getCardInfo", new object[] {
                        param}, this.getCardInfoOperationCompleted, userState);
        }
        
        private void OngetCardInfoOperationCompleted(object arg) {
            if ((this.getCardInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCardInfoCompleted(this, new getCardInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getSelfLoglist", RequestNamespace="http://service.webservice.com", ResponseNamespace="http://service.webservice.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string getSelfLoglist([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)] string data) {
            object[] results = this.Invoke("getSelfLoglist", new object[] {
                        data});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BegingetSelfLoglist(string data, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getSelfLoglist", new object[] {
                        data}, callback, asyncState);
        }
        
        public string EndgetSelfLoglist(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void getSelfLoglistAsync(string data) {
            this.getSelfLoglistAsync(data, null);
        }
        
        public void getSelfLoglistAsync(string data, object userState) {
            if ((this.getSelfLoglistOperationCompleted == null)) {
                this.getSelfLoglistOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetSelfLoglistOperationCompleted);
            }
            this.InvokeAsync("getSelfLoglist", new object[] {
                        data}, this.getSelfLoglistOperationCompleted, userState);
        }
        
        private void OngetSelfLoglistOperationCompleted(object arg) {
            if ((this.getSelfLoglistCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getSelfLoglistCompleted(this, new getSelfLoglistCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getcredFilesList", RequestNamespace="http://service.webservice.com", ResponseNamespace="http://service.webservice.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string getcredFilesList([System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)] string param) {
            object[] results = this.Invoke("getcredFilesList", new object[] {
                        param});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BegingetcredFilesList(string param, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getcredFilesList", new object[] {
                        param}, callback, asyncState);
        }
        
        public string EndgetcredFilesList(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void getcredFilesListAsync(string param) {
            this.getcredFilesListAsync(param, null);
        }
        
        public void getcredFilesListAsync(string param, object userState) {
            if ((this.getcredFilesListOperationCompleted == null)) {
                this.getcredFilesListOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetcredFilesListOperationCompleted);
            }
            this.InvokeAsync("getcredFilesList", new object[] {
                        param}, this.getcredFilesListOperationCompleted, userState);
        }
        
        private void OngetcredFilesListOperationCompleted(object arg) {
            if ((this.getcredFilesListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getcredFilesListCompleted(this, new getcredFilesListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:getclientno", RequestNamespace="http://service.webservice.com", ResponseNamespace="http://service.webservice.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string getclientno() {
            object[] results = this.Invoke("getclientno", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult Begingetclientno(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getclientno", new object[0], callback, asyncState);
        }
    }
}
