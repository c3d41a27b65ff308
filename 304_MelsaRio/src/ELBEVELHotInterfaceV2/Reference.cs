namespace MelsaRio.ELBEVELHotInterfaceV2 {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.CaltaVik.com/", ConfigurationName="ELBEVELHotInterfaceV2.ELBEVELHotInterfaceSoap")]
    public interface ELBEVELHotInterfaceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.CaltaVik.com/HelloWorld", ReplyAction="*")]
        HelloWorldResponse HelloWorld(HelloWorldRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.CaltaVik.com/Communication", ReplyAction="*")]
        CommunicationResponse Communication(CommunicationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.CaltaVik.com/ConditionConfirmation", ReplyAction="*")]
        ConditionConfirmationResponse ConditionConfirmation(ConditionConfirmationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.CaltaVik.com/GetZZInfo", ReplyAction="*")]
        GetZZInfoResponse GetZZInfo(GetZZInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.CaltaVik.com/GetDelayInfo", ReplyAction="*")]
        GetDelayInfoResponse GetDelayInfo(GetDelayInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.CaltaVik.com/GetFinishInfo", ReplyAction="*")]
        GetFinishInfoResponse GetFinishInfo(GetFinishInfoRequest request);
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.CaltaVik.com/")]
    public partial class DataList {
        
        private string acceptTimeField;
        
        private string casenoField;
        
        private string commandObjectField;
        
        private string eventReportedTimeField;
        
        private string solveTimeField;
        
        private string systemTimerField;
        
        private string transactObjectField;
        
        private string transactTypeField;
        
        private string unitDataField;
        
        private string unitNameField;
        
        private string unitTipField;
        
        private string usernameField;
        
        /// <remarks/>
        public string acceptTime {
            get {
                return this.acceptTimeField;
            }
            set {
                this.acceptTimeField = value;
            }
        }
        
        /// <remarks/>
        public string caseno {
            get {
                return this.casenoField;
            }
            set {
                this.casenoField = value;
            }
        }
        
        /// <remarks/>
        public string commandObject {
            get {
                return this.commandObjectField;
            }
            set {
                this.commandObjectField = value;
            }
        }
        
        /// <remarks/>
        public string eventReportedTime {
            get {
                return this.eventReportedTimeField;
            }
            set {
                this.eventReportedTimeField = value;
            }
        }
        
        /// <remarks/>
        public string solveTime {
            get {
                return this.solveTimeField;
            }
            set {
                this.solveTimeField = value;
            }
        }
        
        /// <remarks/>
        public string systemTimer {
            get {
                return this.systemTimerField;
            }
            set {
                this.systemTimerField = value;
            }
        }
        
        /// <remarks/>
        public string transactObject {
            get {
                return this.transactObjectField;
            }
            set {
                this.transactObjectField = value;
            }
        }
        
        /// <remarks/>
        public string transactType {
            get {
                return this.transactTypeField;
            }
            set {
                this.transactTypeField = value;
            }
        }
        
        /// <remarks/>
        public string UnitData {
            get {
                return this.unitDataField;
            }
            set {
                this.unitDataField = value;
            }
        }
        
        /// <remarks/>
        public string UnitName {
            get {
                return this.unitNameField;
            }
            set {
                this.unitNameField = value;
            }
        }
        
        /// <remarks/>
        public string UnitTip {
            get {
                return this.unitTipField;
            }
            set {
                this.unitTipField = value;
            }
        }
        
        /// <remarks/>
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.CaltaVik.com/")]
    public partial class Data {
        
        private DataList dataListField;
        
        /// <remarks/>
        public DataList dataList {
            get {
                return this.dataListField;
            }
            set {
                this.dataListField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.CaltaVik.com/")]
    public partial class ArrayOfString : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string[] stringField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("string", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @string {
            get {
                return this.stringField;
            }
            set {
                this.stringField = value;
                this.RaisePropertyChanged("string");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
