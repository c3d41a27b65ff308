namespace CityServer.SelveLia.Device.PdaFile {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DocInfo", Namespace="http://webservices.docs.weaver")]
    [System.SerializableAttribute()]
    public partial class DocInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [global::System.Runtime.Serialization.OptionalField()]
        private int accessorycountField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string allParentNameField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int assetidField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private CityServer.SelveLia.Device.PdaFile.DocAttachment[] attachmentsField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private CityServer.SelveLia.Device.PdaFile.ArrayOfInt childdocField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private CityServer.SelveLia.Device.PdaFile.ArrayOfString chiledocnameField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int crmidField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docCodeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docEditionField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docEditionIdField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docEditionStrField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docExtendNameField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docPublishTypeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docStatusField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docStatusStrField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docSubjectField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docTypeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docapprovedateField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docapprovetimeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docapproveuseridField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docapproveusernameField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docapproveusertypeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docarchivedateField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docarchivetimeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docarchiveuseridField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docarchiveusernameField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docarchiveusertypeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string doccanceldateField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string doccanceltimeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int doccanceluseridField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string doccancelusernameField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int doccancelusertypeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string doccontentField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string doccreatedateField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int doccreateridField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string doccreaternameField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int doccreatertypeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string doccreatetimeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private CityServer.SelveLia.Device.PdaFile.DocCustomField[] doccustomfieldsField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docdepartmentStrField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docdepartmentidField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docinvaldateField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docinvaltimeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docinvaluseridField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string docinvalusernameField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int docinvalusertypeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int doclangurageField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string doclangurageStrField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string doclastmoddateField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string doclastmodtimeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int doclastmoduseridField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string doclastmodusernameField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int doclastmodusertypeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private CityServer.SelveLia.Device.PdaFile.ArrayOfInt dummyIdsField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private CityServer.SelveLia.Device.PdaFile.ArrayOfString dummyNamesField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int financeidField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int hrmresidField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int idField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int imagefileIdField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string invalidationdateField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string isreplyField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int itemidField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string keywordField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int maincategoryField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string maincategoryStrField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int maindocField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string maindocnameField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int owneridField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string ownernameField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int ownertypeField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string parentidsField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private CityServer.SelveLia.Device.PdaFile.DocAttachment[] picturesField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int projectidField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string publishableField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int replaydoccountField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int replydocidField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int seccategoryField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string seccategoryStrField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int subcategoryField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private string subcategoryStrField;
        
        [global::System.Runtime.Serialization.OptionalField()]
        private int versionIdField;
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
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
        public int accessorycount {
            get {
                return this.accessorycountField;
            }
            set {
                if ((this.accessorycountField.Equals(value) != true)) {
                    this.accessorycountField = value;
                    this.RaisePropertyChanged("accessorycount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string allParentName {
            get {
                return this.allParentNameField;
            }
            set {
                if ((object.ReferenceEquals(this.allParentNameField, value) != true)) {
                    this.allParentNameField = value;
                    this.RaisePropertyChanged("allParentName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int assetid {
            get {
                return this.assetidField;
            }
            set {
                if ((this.assetidField.Equals(value) != true)) {
                    this.assetidField = value;
                    this.RaisePropertyChanged("assetid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CityServer.SelveLia.Device.PdaFile.DocAttachment[] attachments {
            get {
                return this.attachmentsField;
            }
            set {
                if ((object.ReferenceEquals(this.attachmentsField, value) != true)) {
                    this.attachmentsField = value;
                    this.RaisePropertyChanged("attachments");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CityServer.SelveLia.Device.PdaFile.ArrayOfInt childdoc {
            get {
                return this.childdocField;
            }
            set {
                if ((object.ReferenceEquals(this.childdocField, value) != true)) {
                    this.childdocField = value;
                    this.RaisePropertyChanged("childdoc");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CityServer.SelveLia.Device.PdaFile.ArrayOfString chiledocname {
            get {
                return this.chiledocnameField;
            }
            set {
                if ((object.ReferenceEquals(this.chiledocnameField, value) != true)) {
                    this.chiledocnameField = value;
                    this.RaisePropertyChanged("chiledocname");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int crmid {
            get {
                return this.crmidField;
            }
            set {
                if ((this.crmidField.Equals(value) != true)) {
                    this.crmidField = value;
                    this.RaisePropertyChanged("crmid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docCode {
            get {
                return this.docCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.docCodeField, value) != true)) {
                    this.docCodeField = value;
                    this.RaisePropertyChanged("docCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docEdition {
            get {
                return this.docEditionField;
            }
            set {
                if ((this.docEditionField.Equals(value) != true)) {
                    this.docEditionField = value;
                    this.RaisePropertyChanged("docEdition");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docEditionId {
            get {
                return this.docEditionIdField;
            }
            set {
                if ((this.docEditionIdField.Equals(value) != true)) {
                    this.docEditionIdField = value;
                    this.RaisePropertyChanged("docEditionId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docEditionStr {
            get {
                return this.docEditionStrField;
            }
            set {
                if ((object.ReferenceEquals(this.docEditionStrField, value) != true)) {
                    this.docEditionStrField = value;
                    this.RaisePropertyChanged("docEditionStr");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docExtendName {
            get {
                return this.docExtendNameField;
            }
            set {
                if ((object.ReferenceEquals(this.docExtendNameField, value) != true)) {
                    this.docExtendNameField = value;
                    this.RaisePropertyChanged("docExtendName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docPublishType {
            get {
                return this.docPublishTypeField;
            }
            set {
                if ((this.docPublishTypeField.Equals(value) != true)) {
                    this.docPublishTypeField = value;
                    this.RaisePropertyChanged("docPublishType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docStatus {
            get {
                return this.docStatusField;
            }
            set {
                if ((this.docStatusField.Equals(value) != true)) {
                    this.docStatusField = value;
                    this.RaisePropertyChanged("docStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docStatusStr {
            get {
                return this.docStatusStrField;
            }
            set {
                if ((object.ReferenceEquals(this.docStatusStrField, value) != true)) {
                    this.docStatusStrField = value;
                    this.RaisePropertyChanged("docStatusStr");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docSubject {
            get {
                return this.docSubjectField;
            }
            set {
                if ((object.ReferenceEquals(this.docSubjectField, value) != true)) {
                    this.docSubjectField = value;
                    this.RaisePropertyChanged("docSubject");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docType {
            get {
                return this.docTypeField;
            }
            set {
                if ((this.docTypeField.Equals(value) != true)) {
                    this.docTypeField = value;
                    this.RaisePropertyChanged("docType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docapprovedate {
            get {
                return this.docapprovedateField;
            }
            set {
                if ((object.ReferenceEquals(this.docapprovedateField, value) != true)) {
                    this.docapprovedateField = value;
                    this.RaisePropertyChanged("docapprovedate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docapprovetime {
            get {
                return this.docapprovetimeField;
            }
            set {
                if ((object.ReferenceEquals(this.docapprovetimeField, value) != true)) {
                    this.docapprovetimeField = value;
                    this.RaisePropertyChanged("docapprovetime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docapproveuserid {
            get {
                return this.docapproveuseridField;
            }
            set {
                if ((this.docapproveuseridField.Equals(value) != true)) {
                    this.docapproveuseridField = value;
                    this.RaisePropertyChanged("docapproveuserid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docapproveusername {
            get {
                return this.docapproveusernameField;
            }
            set {
                if ((object.ReferenceEquals(this.docapproveusernameField, value) != true)) {
                    this.docapproveusernameField = value;
                    this.RaisePropertyChanged("docapproveusername");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docapproveusertype {
            get {
                return this.docapproveusertypeField;
            }
            set {
                if ((this.docapproveusertypeField.Equals(value) != true)) {
                    this.docapproveusertypeField = value;
                    this.RaisePropertyChanged("docapproveusertype");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docarchivedate {
            get {
                return this.docarchivedateField;
            }
            set {
                if ((object.ReferenceEquals(this.docarchivedateField, value) != true)) {
                    this.docarchivedateField = value;
                    this.RaisePropertyChanged("docarchivedate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docarchivetime {
            get {
                return this.docarchivetimeField;
            }
            set {
                if ((object.ReferenceEquals(this.docarchivetimeField, value) != true)) {
                    this.docarchivetimeField = value;
                    this.RaisePropertyChanged("docarchivetime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docarchiveuserid {
            get {
                return this.docarchiveuseridField;
            }
            set {
                if ((this.docarchiveuseridField.Equals(value) != true)) {
                    this.docarchiveuseridField = value;
                    this.RaisePropertyChanged("docarchiveuserid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docarchiveusername {
            get {
                return this.docarchiveusernameField;
            }
            set {
                if ((object.ReferenceEquals(this.docarchiveusernameField, value) != true)) {
                    this.docarchiveusernameField = value;
                    this.RaisePropertyChanged("docarchiveusername");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docarchiveusertype {
            get {
                return this.docarchiveusertypeField;
            }
            set {
                if ((this.docarchiveusertypeField.Equals(value) != true)) {
                    this.docarchiveusertypeField = value;
                    this.RaisePropertyChanged("docarchiveusertype");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string doccanceldate {
            get {
                return this.doccanceldateField;
            }
            set {
                if ((object.ReferenceEquals(this.doccanceldateField, value) != true)) {
                    this.doccanceldateField = value;
                    this.RaisePropertyChanged("doccanceldate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string doccanceltime {
            get {
                return this.doccanceltimeField;
            }
            set {
                if ((object.ReferenceEquals(this.doccanceltimeField, value) != true)) {
                    this.doccanceltimeField = value;
                    this.RaisePropertyChanged("doccanceltime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int doccanceluserid {
            get {
                return this.doccanceluseridField;
            }
            set {
                if ((this.doccanceluseridField.Equals(value) != true)) {
                    this.doccanceluseridField = value;
                    this.RaisePropertyChanged("doccanceluserid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string doccancelusername {
            get {
                return this.doccancelusernameField;
            }
            set {
                if ((object.ReferenceEquals(this.doccancelusernameField, value) != true)) {
                    this.doccancelusernameField = value;
                    this.RaisePropertyChanged("doccancelusername");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int doccancelusertype {
            get {
                return this.doccancelusertypeField;
            }
            set {
                if ((this.doccancelusertypeField.Equals(value) != true)) {
                    this.doccancelusertypeField = value;
                    this.RaisePropertyChanged("doccancelusertype");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string doccontent {
            get {
                return this.doccontentField;
            }
            set {
                if ((object.ReferenceEquals(this.doccontentField, value) != true)) {
                    this.doccontentField = value;
                    this.RaisePropertyChanged("doccontent");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string doccreatedate {
            get {
                return this.doccreatedateField;
            }
            set {
                if ((object.ReferenceEquals(this.doccreatedateField, value) != true)) {
                    this.doccreatedateField = value;
                    this.RaisePropertyChanged("doccreatedate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int doccreaterid {
            get {
                return this.doccreateridField;
            }
            set {
                if ((this.doccreateridField.Equals(value) != true)) {
                    this.doccreateridField = value;
                    this.RaisePropertyChanged("doccreaterid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string doccreatername {
            get {
                return this.doccreaternameField;
            }
            set {
                if ((object.ReferenceEquals(this.doccreaternameField, value) != true)) {
                    this.doccreaternameField = value;
                    this.RaisePropertyChanged("doccreatername");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int doccreatertype {
            get {
                return this.doccreatertypeField;
            }
            set {
                if ((this.doccreatertypeField.Equals(value) != true)) {
                    this.doccreatertypeField = value;
                    this.RaisePropertyChanged("doccreatertype");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string doccreatetime {
            get {
                return this.doccreatetimeField;
            }
            set {
                if ((object.ReferenceEquals(this.doccreatetimeField, value) != true)) {
                    this.doccreatetimeField = value;
                    this.RaisePropertyChanged("doccreatetime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CityServer.SelveLia.Device.PdaFile.DocCustomField[] doccustomfields {
            get {
                return this.doccustomfieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.doccustomfieldsField, value) != true)) {
                    this.doccustomfieldsField = value;
                    this.RaisePropertyChanged("doccustomfields");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docdepartmentStr {
            get {
                return this.docdepartmentStrField;
            }
            set {
                if ((object.ReferenceEquals(this.docdepartmentStrField, value) != true)) {
                    this.docdepartmentStrField = value;
                    this.RaisePropertyChanged("docdepartmentStr");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docdepartmentid {
            get {
                return this.docdepartmentidField;
            }
            set {
                if ((this.docdepartmentidField.Equals(value) != true)) {
                    this.docdepartmentidField = value;
                    this.RaisePropertyChanged("docdepartmentid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docinvaldate {
            get {
                return this.docinvaldateField;
            }
            set {
                if ((object.ReferenceEquals(this.docinvaldateField, value) != true)) {
                    this.docinvaldateField = value;
                    this.RaisePropertyChanged("docinvaldate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docinvaltime {
            get {
                return this.docinvaltimeField;
            }
            set {
                if ((object.ReferenceEquals(this.docinvaltimeField, value) != true)) {
                    this.docinvaltimeField = value;
                    this.RaisePropertyChanged("docinvaltime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docinvaluserid {
            get {
                return this.docinvaluseridField;
            }
            set {
                if ((this.docinvaluseridField.Equals(value) != true)) {
                    this.docinvaluseridField = value;
                    this.RaisePropertyChanged("docinvaluserid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string docinvalusername {
            get {
                return this.docinvalusernameField;
            }
            set {
                if ((object.ReferenceEquals(this.docinvalusernameField, value) != true)) {
                    this.docinvalusernameField = value;
                    this.RaisePropertyChanged("docinvalusername");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int docinvalusertype {
            get {
                return this.docinvalusertypeField;
            }
            set {
                if ((this.docinvalusertypeField.Equals(value) != true)) {
                    this.docinvalusertypeField = value;
                    this.RaisePropertyChanged("docinvalusertype");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int doclangurage {
            get {
                return this.doclangurageField;
            }
            set {
                if ((this.doclangurageField.Equals(value) != true)) {
                    this.doclangurageField = value;
                    this.RaisePropertyChanged("doclangurage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string doclangurageStr {
            get {
                return this.doclangurageStrField;
            }
            set {
                if ((object.ReferenceEquals(this.doclangurageStrField, value) != true)) {
                    this.doclangurageStrField = value;
                    this.RaisePropertyChanged("doclangurageStr");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string doclastmoddate {
            get {
                return this.doclastmoddateField;
            }
            set {
                if ((object.ReferenceEquals(this.doclastmoddateField, value) != true)) {
                    this.doclastmoddateField = value;
                    this.RaisePropertyChanged("doclastmoddate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string doclastmodtime {
            get {
                return this.doclastmodtimeField;
            }
            set {
                if ((object.ReferenceEquals(this.doclastmodtimeField, value) != true)) {
                    this.doclastmodtimeField = value;
                    this.RaisePropertyChanged("doclastmodtime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int doclastmoduserid {
            get {
                return this.doclastmoduseridField;
            }
            set {
                if ((this.doclastmoduseridField.Equals(value) != true)) {
                    this.doclastmoduseridField = value;
                    this.RaisePropertyChanged("doclastmoduserid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string doclastmodusername {
            get {
                return this.doclastmodusernameField;
            }
            set {
                if ((object.ReferenceEquals(this.doclastmodusernameField, value) != true)) {
                    this.doclastmodusernameField = value;
                    this.RaisePropertyChanged("doclastmodusername");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int doclastmodusertype {
            get {
                return this.doclastmodusertypeField;
            }
            set {
                if ((this.doclastmodusertypeField.Equals(value) != true)) {
                    this.doclastmodusertypeField = value;
                    this.RaisePropertyChanged("doclastmodusertype");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CityServer.SelveLia.Device.PdaFile.ArrayOfInt dummyIds {
            get {
                return this.dummyIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.dummyIdsField, value) != true)) {
                    this.dummyIdsField = value;
                    this.RaisePropertyChanged("dummyIds");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CityServer.SelveLia.Device.PdaFile.ArrayOfString dummyNames {
            get {
                return this.dummyNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.dummyNamesField, value) != true)) {
                    this.dummyNamesField = value;
                    this.RaisePropertyChanged("dummyNames");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int financeid {
            get {
                return this.financeidField;
            }
            set {
                if ((this.financeidField.Equals(value) != true)) {
                    this.financeidField = value;
                    this.RaisePropertyChanged("financeid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int hrmresid {
            get {
                return this.hrmresidField;
            }
            set {
                if ((this.hrmresidField.Equals(value) != true)) {
                    this.hrmresidField = value;
                    this.RaisePropertyChanged("hrmresid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int id {
            get {
                return this.idField;
            }
            set {
                if ((this.idField.Equals(value) != true)) {
                    this.idField = value;
                    this.RaisePropertyChanged("id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int imagefileId {
            get {
                return this.imagefileIdField;
            }
            set {
                if ((this.imagefileIdField.Equals(value) != true)) {
                    this.imagefileIdField = value;
                    this.RaisePropertyChanged("imagefileId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string invalidationdate {
            get {
                return this.invalidationdateField;
            }
            set {
                if ((object.ReferenceEquals(this.invalidationdateField, value) != true)) {
                    this.invalidationdateField = value;
                    this.RaisePropertyChanged("invalidationdate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string isreply {
            get {
                return this.isreplyField;
            }
            set {
                if ((object.ReferenceEquals(this.isreplyField, value) != true)) {
                    this.isreplyField = value;
                    this.RaisePropertyChanged("isreply");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int itemid {
            get {
                return this.itemidField;
            }
            set {
                if ((this.itemidField.Equals(value) != true)) {
                    this.itemidField = value;
                    this.RaisePropertyChanged("itemid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string keyword {
            get {
                return this.keywordField;
            }
            set {
                if ((object.ReferenceEquals(this.keywordField, value) != true)) {
                    this.keywordField = value;
                    this.RaisePropertyChanged("keyword");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int maincategory {
            get {
                return this.maincategoryField;
            }
            set {
                if ((this.maincategoryField.Equals(value) != true)) {
                    this.maincategoryField = value;
                    this.RaisePropertyChanged("maincategory");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string maincategoryStr {
            get {
                return this.maincategoryStrField;
            }
            set {
                if ((object.ReferenceEquals(this.maincategoryStrField, value) != true)) {
                    this.maincategoryStrField = value;
                    this.RaisePropertyChanged("maincategoryStr");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int maindoc {
            get {
                return this.maindocField;
            }
            set {
                if ((this.maindocField.Equals(value) != true)) {
                    this.maindocField = value;
                    this.RaisePropertyChanged("maindoc");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string maindocname {
            get {
                return this.maindocnameField;
            }
            set {
                if ((object.ReferenceEquals(this.maindocnameField, value) != true)) {
                    this.maindocnameField = value;
                    this.RaisePropertyChanged("maindocname");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ownerid {
            get {
                return this.owneridField;
            }
            set {
                if ((this.owneridField.Equals(value) != true)) {
                    this.owneridField = value;
                    this.RaisePropertyChanged("ownerid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ownername {
            get {
                return this.ownernameField;
            }
            set {
                if ((object.ReferenceEquals(this.ownernameField, value) != true)) {
                    this.ownernameField = value;
                    this.RaisePropertyChanged("ownername");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ownertype {
            get {
                return this.ownertypeField;
            }
            set {
                if ((this.ownertypeField.Equals(value) != true)) {
                    this.ownertypeField = value;
                    this.RaisePropertyChanged("ownertype");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parentids {
            get {
                return this.parentidsField;
            }
            set {
                if ((object.ReferenceEquals(this.parentidsField, value) != true)) {
                    this.parentidsField = value;
                    this.RaisePropertyChanged("parentids");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CityServer.SelveLia.Device.PdaFile.DocAttachment[] pictures {
            get {
                return this.picturesField;
            }
            set {
                if ((object.ReferenceEquals(this.picturesField, value) != true)) {
                    this.picturesField = value;
                    this.RaisePropertyChanged("pictures");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int projectid {
            get {
                return this.projectidField;
            }
            set {
                if ((this.projectidField.Equals(value) != true)) {
                    this.projectidField = value;
                    this.RaisePropertyChanged("projectid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string publishable {
            get {
                return this.publishableField;
            }
            set {
                if ((object.ReferenceEquals(this.publishableField, value) != true)) {
                    this.publishableField = value;
                    this.RaisePropertyChanged("publishable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int replaydoccount {
            get {
                return this.replaydoccountField;
            }
            set {
                if ((this.replaydoccountField.Equals(value) != true)) {
                    this.replaydoccountField = value;
                    this.RaisePropertyChanged("replaydoccount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int replydocid {
            get {
                return this.replydocidField;
            }
            set {
                if ((this.replydocidField.Equals(value) != true)) {
                    this.replydocidField = value;
                    this.RaisePropertyChanged("replydocid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int seccategory {
            get {
                return this.seccategoryField;
            }
            set {
                if ((this.seccategoryField.Equals(value) != true)) {
                    this.seccategoryField = value;
                    this.RaisePropertyChanged("seccategory");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string seccategoryStr {
            get {
                return this.seccategoryStrField;
            }
            set {
                if ((object.ReferenceEquals(this.seccategoryStrField, value) != true)) {
                    this.seccategoryStrField = value;
                    this.RaisePropertyChanged("seccategoryStr");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int subcategory {
            get {
                return this.subcategoryField;
            }
            set {
                if ((this.subcategoryField.Equals(value) != true)) {
                    this.subcategoryField = value;
                    this.RaisePropertyChanged("subcategory");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string subcategoryStr {
            get {
                return this.subcategoryStrField;
            }
            set {
                if ((object.ReferenceEquals(this.subcategoryStrField, value) != true)) {
                    this.subcategoryStrField = value;
                    this.RaisePropertyChanged("subcategoryStr");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int versionId {
            get {
                return this.versionIdField;
            }
            set {
                if ((this.versionIdField.Equals(value) != true)) {
                    this.versionIdField = value;
                    this.RaisePropertyChanged("versionId");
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
