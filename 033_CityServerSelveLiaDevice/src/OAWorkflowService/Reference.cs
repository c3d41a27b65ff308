namespace CityServer.SelveLia.Device.OAWorkflowService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WorkflowMainTableInfo", Namespace="http://webservices.workflow.weaver")]
    public class WorkflowMainTableInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WorkflowRequestTableRecord[] requestRecordsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string tableDBNameField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WorkflowRequestTableRecord[] requestRecords {
            get {
                return this.requestRecordsField;
            }
            set {
                if ((object.ReferenceEquals(this.requestRecordsField, value) != true)) {
                    this.requestRecordsField = value;
                    this.RaisePropertyChanged("requestRecords");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string tableDBName {
            get {
                return this.tableDBNameField;
            }
            set {
                if ((object.ReferenceEquals(this.tableDBNameField, value) != true)) {
                    this.tableDBNameField = value;
                    this.RaisePropertyChanged("tableDBName");
                }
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WorkflowDetailTableInfo", Namespace="http://webservices.workflow.weaver")]
    public class WorkflowDetailTableInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string tableDBNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ArrayOfString tableFieldNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string tableTitleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WorkflowRequestTableRecord[] workflowRequestTableRecordsField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string tableDBName {
            get {
                return this.tableDBNameField;
            }
            set {
                if ((object.ReferenceEquals(this.tableDBNameField, value) != true)) {
                    this.tableDBNameField = value;
                    this.RaisePropertyChanged("tableDBName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ArrayOfString tableFieldName {
            get {
                return this.tableFieldNameField;
            }
            set {
                if ((object.ReferenceEquals(this.tableFieldNameField, value) != true)) {
                    this.tableFieldNameField = value;
                    this.RaisePropertyChanged("tableFieldName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string tableTitle {
            get {
                return this.tableTitleField;
            }
            set {
                if ((object.ReferenceEquals(this.tableTitleField, value) != true)) {
                    this.tableTitleField = value;
                    this.RaisePropertyChanged("tableTitle");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WorkflowRequestTableRecord[] workflowRequestTableRecords {
            get {
                return this.workflowRequestTableRecordsField;
            }
            set {
                if ((object.ReferenceEquals(this.workflowRequestTableRecordsField, value) != true)) {
                    this.workflowRequestTableRecordsField = value;
                    this.RaisePropertyChanged("workflowRequestTableRecords");
                }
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfString", Namespace="webservices.services.weaver.com.cn", ItemName="string")]
    public class ArrayOfString : System.Collections.Generic.List<string> {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WorkflowRequestLog", Namespace="http://webservices.workflow.weaver")]
    public class WorkflowRequestLog : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string agentorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string agentorDeptField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string annexDocHtmlsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string nodeIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string nodeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string operateDateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string operateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string operateTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string operatorDeptField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string operatorIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string operatorNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string operatorSignField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string receivedPersonsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string remarkField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string remarkSignField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string signDocHtmlsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string signWorkFlowHtmlsField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string agentor {
            get {
                return this.agentorField;
            }
            set {
                if ((object.ReferenceEquals(this.agentorField, value) != true)) {
                    this.agentorField = value;
                    this.RaisePropertyChanged("agentor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string agentorDept {
            get {
                return this.agentorDeptField;
            }
            set {
                if ((object.ReferenceEquals(this.agentorDeptField, value) != true)) {
                    this.agentorDeptField = value;
                    this.RaisePropertyChanged("agentorDept");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string annexDocHtmls {
            get {
                return this.annexDocHtmlsField;
            }
            set {
                if ((object.ReferenceEquals(this.annexDocHtmlsField, value) != true)) {
                    this.annexDocHtmlsField = value;
                    this.RaisePropertyChanged("annexDocHtmls");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string id {
            get {
                return this.idField;
            }
            set {
                if ((object.ReferenceEquals(this.idField, value) != true)) {
                    this.idField = value;
                    this.RaisePropertyChanged("id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string nodeId {
            get {
                return this.nodeIdField;
            }
            set {
                if ((object.ReferenceEquals(this.nodeIdField, value) != true)) {
                    this.nodeIdField = value;
                    this.RaisePropertyChanged("nodeId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string nodeName {
            get {
                return this.nodeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.nodeNameField, value) != true)) {
                    this.nodeNameField = value;
                    this.RaisePropertyChanged("nodeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string operateDate {
            get {
                return this.operateDateField;
            }
            set {
                if ((object.ReferenceEquals(this.operateDateField, value) != true)) {
                    this.operateDateField = value;
                    this.RaisePropertyChanged("operateDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string operateTime {
            get {
                return this.operateTimeField;
            }
            set {
                if ((object.ReferenceEquals(this.operateTimeField, value) != true)) {
                    this.operateTimeField = value;
                    this.RaisePropertyChanged("operateTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string operateType {
            get {
                return this.operateTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.operateTypeField, value) != true)) {
                    this.operateTypeField = value;
                    this.RaisePropertyChanged("operateType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string operatorDept {
            get {
                return this.operatorDeptField;
            }
            set {
                if ((object.ReferenceEquals(this.operatorDeptField, value) != true)) {
                    this.operatorDeptField = value;
                    this.RaisePropertyChanged("operatorDept");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string operatorId {
            get {
                return this.operatorIdField;
            }
            set {
                if ((object.ReferenceEquals(this.operatorIdField, value) != true)) {
                    this.operatorIdField = value;
                    this.RaisePropertyChanged("operatorId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string operatorName {
            get {
                return this.operatorNameField;
            }
            set {
                if ((object.ReferenceEquals(this.operatorNameField, value) != true)) {
                    this.operatorNameField = value;
                    this.RaisePropertyChanged("operatorName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string operatorSign {
            get {
                return this.operatorSignField;
            }
            set {
                if ((object.ReferenceEquals(this.operatorSignField, value) != true)) {
                    this.operatorSignField = value;
                    this.RaisePropertyChanged("operatorSign");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string receivedPersons {
            get {
                return this.receivedPersonsField;
            }
            set {
                if ((object.ReferenceEquals(this.receivedPersonsField, value) != true)) {
                    this.receivedPersonsField = value;
                    this.RaisePropertyChanged("receivedPersons");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string remark {
            get {
                return this.remarkField;
            }
            set {
                if ((object.ReferenceEquals(this.remarkField, value) != true)) {
                    this.remarkField = value;
                    this.RaisePropertyChanged("remark");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string remarkSign {
            get {
                return this.remarkSignField;
            }
            set {
                if ((object.ReferenceEquals(this.remarkSignField, value) != true)) {
                    this.remarkSignField = value;
                    this.RaisePropertyChanged("remarkSign");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string signDocHtmls {
            get {
                return this.signDocHtmlsField;
            }
            set {
                if ((object.ReferenceEquals(this.signDocHtmlsField, value) != true)) {
                    this.signDocHtmlsField = value;
                    this.RaisePropertyChanged("signDocHtmls");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string signWorkFlowHtmls {
            get {
                return this.signWorkFlowHtmlsField;
            }
            set {
                if ((object.ReferenceEquals(this.signWorkFlowHtmlsField, value) != true)) {
                    this.signWorkFlowHtmlsField = value;
                    this.RaisePropertyChanged("signWorkFlowHtmls");
                }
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WorkflowRequestTableRecord", Namespace="http://webservices.workflow.weaver")]
    public class WorkflowRequestTableRecord : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int recordOrderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WorkflowRequestTableField[] workflowRequestTableFieldsField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int recordOrder {
            get {
                return this.recordOrderField;
            }
            set {
                if ((this.recordOrderField.Equals(value) != true)) {
                    this.recordOrderField = value;
                    this.RaisePropertyChanged("recordOrder");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WorkflowRequestTableField[] workflowRequestTableFields {
            get {
                return this.workflowRequestTableFieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.workflowRequestTableFieldsField, value) != true)) {
                    this.workflowRequestTableFieldsField = value;
                    this.RaisePropertyChanged("workflowRequestTableFields");
                }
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="WorkflowRequestTableField", Namespace="http://webservices.workflow.weaver")]
    public class WorkflowRequestTableField : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string browserurlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool editField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fieldDBTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fieldFormNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fieldHtmlTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fieldIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fieldNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int fieldOrderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fieldShowNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fieldShowValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fieldTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fieldValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string filedHtmlShowField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool mandField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ArrayOfString selectnamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ArrayOfString selectvaluesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool viewField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string browserurl {
            get {
                return this.browserurlField;
            }
            set {
                if ((object.ReferenceEquals(this.browserurlField, value) != true)) {
                    this.browserurlField = value;
                    this.RaisePropertyChanged("browserurl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool edit {
            get {
                return this.editField;
            }
            set {
                if ((this.editField.Equals(value) != true)) {
                    this.editField = value;
                    this.RaisePropertyChanged("edit");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fieldDBType {
            get {
                return this.fieldDBTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.fieldDBTypeField, value) != true)) {
                    this.fieldDBTypeField = value;
                    this.RaisePropertyChanged("fieldDBType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fieldFormName {
            get {
                return this.fieldFormNameField;
            }
            set {
                if ((object.ReferenceEquals(this.fieldFormNameField, value) != true)) {
                    this.fieldFormNameField = value;
                    this.RaisePropertyChanged("fieldFormName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fieldHtmlType {
            get {
                return this.fieldHtmlTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.fieldHtmlTypeField, value) != true)) {
                    this.fieldHtmlTypeField = value;
                    this.RaisePropertyChanged("fieldHtmlType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fieldId {
            get {
                return this.fieldIdField;
            }
            set {
                if ((object.ReferenceEquals(this.fieldIdField, value) != true)) {
                    this.fieldIdField = value;
                    this.RaisePropertyChanged("fieldId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fieldName {
            get {
                return this.fieldNameField;
            }
            set {
                if ((object.ReferenceEquals(this.fieldNameField, value) != true)) {
                    this.fieldNameField = value;
                    this.RaisePropertyChanged("fieldName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int fieldOrder {
            get {
                return this.fieldOrderField;
            }
            set {
                if ((this.fieldOrderField.Equals(value) != true)) {
                    this.fieldOrderField = value;
                    this.RaisePropertyChanged("fieldOrder");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fieldShowName {
            get {
                return this.fieldShowNameField;
            }
            set {
                if ((object.ReferenceEquals(this.fieldShowNameField, value) != true)) {
                    this.fieldShowNameField = value;
                    this.RaisePropertyChanged("fieldShowName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fieldShowValue {
            get {
                return this.fieldShowValueField;
            }
            set {
                if ((object.ReferenceEquals(this.fieldShowValueField, value) != true)) {
                    this.fieldShowValueField = value;
                    this.RaisePropertyChanged("fieldShowValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fieldType {
            get {
                return this.fieldTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.fieldTypeField, value) != true)) {
                    this.fieldTypeField = value;
                    this.RaisePropertyChanged("fieldType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fieldValue {
            get {
                return this.fieldValueField;
            }
            set {
                if ((object.ReferenceEquals(this.fieldValueField, value) != true)) {
                    this.fieldValueField = value;
                    this.RaisePropertyChanged("fieldValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string filedHtmlShow {
            get {
                return this.filedHtmlShowField;
            }
            set {
                if ((object.ReferenceEquals(this.filedHtmlShowField, value) != true)) {
                    this.filedHtmlShowField = value;
                    this.RaisePropertyChanged("filedHtmlShow");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool mand {
            get {
                return this.mandField;
            }
            set {
                if ((this.mandField.Equals(value) != true)) {
                    this.mandField = value;
                    this.RaisePropertyChanged("mand");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ArrayOfString selectnames {
            get {
                return this.selectnamesField;
            }
            set {
                if ((object.ReferenceEquals(this.selectnamesField, value) != true)) {
                    this.selectnamesField = value;
                    this.RaisePropertyChanged("selectnames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ArrayOfString selectvalues {
            get {
                return this.selectvaluesField;
            }
            set {
                if ((object.ReferenceEquals(this.selectvaluesField, value) != true)) {
                    this.selectvaluesField = value;
                    this.RaisePropertyChanged("selectvalues");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool view {
            get {
                return this.viewField;
            }
            set {
                if ((this.viewField.Equals(value) != true)) {
                    this.viewField = value;
                    this.RaisePropertyChanged("view");
                }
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
