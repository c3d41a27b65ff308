namespace RalveNia.DAL.SoldeNex.SH3HWebServiceInterface {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FuncBackInfo", Namespace="http://schemas.datacontract.org/2004/07/CSMS2.Application.DTO.CalriTixJK")]
    [System.SerializableAttribute()]
    public partial class FuncBackInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ErrorMsgField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsResultField;
        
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
        public string ErrorMsg {
            get {
                return this.ErrorMsgField;
            }
            set {
                if ((object.ReferenceEquals(this.ErrorMsgField, value) != true)) {
                    this.ErrorMsgField = value;
                    this.RaisePropertyChanged("ErrorMsg");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsResult {
            get {
                return this.IsResultField;
            }
            set {
                if ((this.IsResultField.Equals(value) != true)) {
                    this.IsResultField = value;
                    this.RaisePropertyChanged("IsResult");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomerInfo", Namespace="http://schemas.datacontract.org/2004/07/CSMS2.Application.DTO.CalriTixJK")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RalveNia.DAL.SoldeNex.SH3HWebServiceInterface.ModifyUsers))]
    public partial class CustomerInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IDCardField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int I_BUSTYPEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int I_BiaoFenLField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int I_ZongHangBHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal N_JEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int OrderIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_CIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_DZField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_FloorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_HMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_KaiHuHMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_KaiHuYHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_STField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_ST2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_USERIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_YinHangZHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_ZD_TOKENField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelphoneField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WaterTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string caliberField;
        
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
        public string IDCard {
            get {
                return this.IDCardField;
            }
            set {
                if ((object.ReferenceEquals(this.IDCardField, value) != true)) {
                    this.IDCardField = value;
                    this.RaisePropertyChanged("IDCard");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int I_BUSTYPE {
            get {
                return this.I_BUSTYPEField;
            }
            set {
                if ((this.I_BUSTYPEField.Equals(value) != true)) {
                    this.I_BUSTYPEField = value;
                    this.RaisePropertyChanged("I_BUSTYPE");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int I_BiaoFenL {
            get {
                return this.I_BiaoFenLField;
            }
            set {
                if ((this.I_BiaoFenLField.Equals(value) != true)) {
                    this.I_BiaoFenLField = value;
                    this.RaisePropertyChanged("I_BiaoFenL");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int I_ZongHangBH {
            get {
                return this.I_ZongHangBHField;
            }
            set {
                if ((this.I_ZongHangBHField.Equals(value) != true)) {
                    this.I_ZongHangBHField = value;
                    this.RaisePropertyChanged("I_ZongHangBH");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal N_JE {
            get {
                return this.N_JEField;
            }
            set {
                if ((this.N_JEField.Equals(value) != true)) {
                    this.N_JEField = value;
                    this.RaisePropertyChanged("N_JE");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int OrderID {
            get {
                return this.OrderIDField;
            }
            set {
                if ((this.OrderIDField.Equals(value) != true)) {
                    this.OrderIDField = value;
                    this.RaisePropertyChanged("OrderID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_CID {
            get {
                return this.S_CIDField;
            }
            set {
                if ((object.ReferenceEquals(this.S_CIDField, value) != true)) {
                    this.S_CIDField = value;
                    this.RaisePropertyChanged("S_CID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_DZ {
            get {
                return this.S_DZField;
            }
            set {
                if ((object.ReferenceEquals(this.S_DZField, value) != true)) {
                    this.S_DZField = value;
                    this.RaisePropertyChanged("S_DZ");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_Floor {
            get {
                return this.S_FloorField;
            }
            set {
                if ((object.ReferenceEquals(this.S_FloorField, value) != true)) {
                    this.S_FloorField = value;
                    this.RaisePropertyChanged("S_Floor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_HM {
            get {
                return this.S_HMField;
            }
            set {
                if ((object.ReferenceEquals(this.S_HMField, value) != true)) {
                    this.S_HMField = value;
                    this.RaisePropertyChanged("S_HM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_KaiHuHM {
            get {
                return this.S_KaiHuHMField;
            }
            set {
                if ((object.ReferenceEquals(this.S_KaiHuHMField, value) != true)) {
                    this.S_KaiHuHMField = value;
                    this.RaisePropertyChanged("S_KaiHuHM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_KaiHuYH {
            get {
                return this.S_KaiHuYHField;
            }
            set {
                if ((object.ReferenceEquals(this.S_KaiHuYHField, value) != true)) {
                    this.S_KaiHuYHField = value;
                    this.RaisePropertyChanged("S_KaiHuYH");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_ST {
            get {
                return this.S_STField;
            }
            set {
                if ((object.ReferenceEquals(this.S_STField, value) != true)) {
                    this.S_STField = value;
                    this.RaisePropertyChanged("S_ST");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_ST2 {
            get {
                return this.S_ST2Field;
            }
            set {
                if ((object.ReferenceEquals(this.S_ST2Field, value) != true)) {
                    this.S_ST2Field = value;
                    this.RaisePropertyChanged("S_ST2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_USERID {
            get {
                return this.S_USERIDField;
            }
            set {
                if ((object.ReferenceEquals(this.S_USERIDField, value) != true)) {
                    this.S_USERIDField = value;
                    this.RaisePropertyChanged("S_USERID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_YinHangZH {
            get {
                return this.S_YinHangZHField;
            }
            set {
                if ((object.ReferenceEquals(this.S_YinHangZHField, value) != true)) {
                    this.S_YinHangZHField = value;
                    this.RaisePropertyChanged("S_YinHangZH");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_ZD_TOKEN {
            get {
                return this.S_ZD_TOKENField;
            }
            set {
                if ((object.ReferenceEquals(this.S_ZD_TOKENField, value) != true)) {
                    this.S_ZD_TOKENField = value;
                    this.RaisePropertyChanged("S_ZD_TOKEN");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Telphone {
            get {
                return this.TelphoneField;
            }
            set {
                if ((object.ReferenceEquals(this.TelphoneField, value) != true)) {
                    this.TelphoneField = value;
                    this.RaisePropertyChanged("Telphone");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WaterType {
            get {
                return this.WaterTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.WaterTypeField, value) != true)) {
                    this.WaterTypeField = value;
                    this.RaisePropertyChanged("WaterType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string caliber {
            get {
                return this.caliberField;
            }
            set {
                if ((object.ReferenceEquals(this.caliberField, value) != true)) {
                    this.caliberField = value;
                    this.RaisePropertyChanged("caliber");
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExploreFBInfo", Namespace="http://schemas.datacontract.org/2004/07/CSMS2.Application.DTO.CalriTixJK")]
    [System.SerializableAttribute()]
    public partial class ExploreFBInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AcceptNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AcceptTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApplyNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProjectBudgetBillField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_CIDField;
        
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
        public string AcceptNo {
            get {
                return this.AcceptNoField;
            }
            set {
                if ((object.ReferenceEquals(this.AcceptNoField, value) != true)) {
                    this.AcceptNoField = value;
                    this.RaisePropertyChanged("AcceptNo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AcceptType {
            get {
                return this.AcceptTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.AcceptTypeField, value) != true)) {
                    this.AcceptTypeField = value;
                    this.RaisePropertyChanged("AcceptType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ApplyNo {
            get {
                return this.ApplyNoField;
            }
            set {
                if ((object.ReferenceEquals(this.ApplyNoField, value) != true)) {
                    this.ApplyNoField = value;
                    this.RaisePropertyChanged("ApplyNo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProjectBudgetBill {
            get {
                return this.ProjectBudgetBillField;
            }
            set {
                if ((object.ReferenceEquals(this.ProjectBudgetBillField, value) != true)) {
                    this.ProjectBudgetBillField = value;
                    this.RaisePropertyChanged("ProjectBudgetBill");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_CID {
            get {
                return this.S_CIDField;
            }
            set {
                if ((object.ReferenceEquals(this.S_CIDField, value) != true)) {
                    this.S_CIDField = value;
                    this.RaisePropertyChanged("S_CID");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BackAddCIDS", Namespace="http://schemas.datacontract.org/2004/07/CSMS2.Application.DTO.CalriTixJK")]
    [System.SerializableAttribute()]
    public partial class BackAddCIDS : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_CIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_UserIDField;
        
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
        public string S_CID {
            get {
                return this.S_CIDField;
            }
            set {
                if ((object.ReferenceEquals(this.S_CIDField, value) != true)) {
                    this.S_CIDField = value;
                    this.RaisePropertyChanged("S_CID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_UserID {
            get {
                return this.S_UserIDField;
            }
            set {
                if ((object.ReferenceEquals(this.S_UserIDField, value) != true)) {
                    this.S_UserIDField = value;
                    this.RaisePropertyChanged("S_UserID");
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
    
    /// <summary>
    /// 缴费单信息
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PayingInfo", Namespace="http://schemas.datacontract.org/2004/07/CSMS2.Application.DTO.CalriTixJK")]
    [System.SerializableAttribute()]
    public partial class PayingInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime D_PayTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal N_JEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProjectPaymentBillField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_PayIndexField;
        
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
        public System.DateTime D_PayTime {
            get {
                return this.D_PayTimeField;
            }
            set {
                if ((this.D_PayTimeField.Equals(value) != true)) {
                    this.D_PayTimeField = value;
                    this.RaisePropertyChanged("D_PayTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal N_JE {
            get {
                return this.N_JEField;
            }
            set {
                if ((this.N_JEField.Equals(value) != true)) {
                    this.N_JEField = value;
                    this.RaisePropertyChanged("N_JE");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProjectPaymentBill {
            get {
                return this.ProjectPaymentBillField;
            }
            set {
                if ((object.ReferenceEquals(this.ProjectPaymentBillField, value) != true)) {
                    this.ProjectPaymentBillField = value;
                    this.RaisePropertyChanged("ProjectPaymentBill");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_PayIndex {
            get {
                return this.S_PayIndexField;
            }
            set {
                if ((object.ReferenceEquals(this.S_PayIndexField, value) != true)) {
                    this.S_PayIndexField = value;
                    this.RaisePropertyChanged("S_PayIndex");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="InstallMeterInfo", Namespace="http://schemas.datacontract.org/2004/07/CSMS2.Application.DTO.CalriTixJK")]
    [System.SerializableAttribute()]
    public partial class InstallMeterInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BarCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BuildersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ConstructionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FinishTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GISXField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GISYField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MeterGroupNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MeterReadingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_CHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_CIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_MCIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime SurveyTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SurveyorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WaterMeterNoField;
        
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
        public string BarCode {
            get {
                return this.BarCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.BarCodeField, value) != true)) {
                    this.BarCodeField = value;
                    this.RaisePropertyChanged("BarCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Builders {
            get {
                return this.BuildersField;
            }
            set {
                if ((object.ReferenceEquals(this.BuildersField, value) != true)) {
                    this.BuildersField = value;
                    this.RaisePropertyChanged("Builders");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Construction {
            get {
                return this.ConstructionField;
            }
            set {
                if ((object.ReferenceEquals(this.ConstructionField, value) != true)) {
                    this.ConstructionField = value;
                    this.RaisePropertyChanged("Construction");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FinishTime {
            get {
                return this.FinishTimeField;
            }
            set {
                if ((this.FinishTimeField.Equals(value) != true)) {
                    this.FinishTimeField = value;
                    this.RaisePropertyChanged("FinishTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GISX {
            get {
                return this.GISXField;
            }
            set {
                if ((object.ReferenceEquals(this.GISXField, value) != true)) {
                    this.GISXField = value;
                    this.RaisePropertyChanged("GISX");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GISY {
            get {
                return this.GISYField;
            }
            set {
                if ((object.ReferenceEquals(this.GISYField, value) != true)) {
                    this.GISYField = value;
                    this.RaisePropertyChanged("GISY");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MeterGroupNo {
            get {
                return this.MeterGroupNoField;
            }
            set {
                if ((object.ReferenceEquals(this.MeterGroupNoField, value) != true)) {
                    this.MeterGroupNoField = value;
                    this.RaisePropertyChanged("MeterGroupNo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MeterReading {
            get {
                return this.MeterReadingField;
            }
            set {
                if ((object.ReferenceEquals(this.MeterReadingField, value) != true)) {
                    this.MeterReadingField = value;
                    this.RaisePropertyChanged("MeterReading");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_CH {
            get {
                return this.S_CHField;
            }
            set {
                if ((object.ReferenceEquals(this.S_CHField, value) != true)) {
                    this.S_CHField = value;
                    this.RaisePropertyChanged("S_CH");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_CID {
            get {
                return this.S_CIDField;
            }
            set {
                if ((object.ReferenceEquals(this.S_CIDField, value) != true)) {
                    this.S_CIDField = value;
                    this.RaisePropertyChanged("S_CID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_MCID {
            get {
                return this.S_MCIDField;
            }
            set {
                if ((object.ReferenceEquals(this.S_MCIDField, value) != true)) {
                    this.S_MCIDField = value;
                    this.RaisePropertyChanged("S_MCID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime SurveyTime {
            get {
                return this.SurveyTimeField;
            }
            set {
                if ((this.SurveyTimeField.Equals(value) != true)) {
                    this.SurveyTimeField = value;
                    this.RaisePropertyChanged("SurveyTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Surveyor {
            get {
                return this.SurveyorField;
            }
            set {
                if ((object.ReferenceEquals(this.SurveyorField, value) != true)) {
                    this.SurveyorField = value;
                    this.RaisePropertyChanged("Surveyor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WaterMeterNo {
            get {
                return this.WaterMeterNoField;
            }
            set {
                if ((object.ReferenceEquals(this.WaterMeterNoField, value) != true)) {
                    this.WaterMeterNoField = value;
                    this.RaisePropertyChanged("WaterMeterNo");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MovedMeterInfo", Namespace="http://schemas.datacontract.org/2004/07/CSMS2.Application.DTO.CalriTixJK")]
    [System.SerializableAttribute()]
    public partial class MovedMeterInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GISXField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GISYField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MeterGroupNoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_CIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_DZField;
        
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
        public string GISX {
            get {
                return this.GISXField;
            }
            set {
                if ((object.ReferenceEquals(this.GISXField, value) != true)) {
                    this.GISXField = value;
                    this.RaisePropertyChanged("GISX");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GISY {
            get {
                return this.GISYField;
            }
            set {
                if ((object.ReferenceEquals(this.GISYField, value) != true)) {
                    this.GISYField = value;
                    this.RaisePropertyChanged("GISY");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MeterGroupNo {
            get {
                return this.MeterGroupNoField;
            }
            set {
                if ((object.ReferenceEquals(this.MeterGroupNoField, value) != true)) {
                    this.MeterGroupNoField = value;
                    this.RaisePropertyChanged("MeterGroupNo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_CID {
            get {
                return this.S_CIDField;
            }
            set {
                if ((object.ReferenceEquals(this.S_CIDField, value) != true)) {
                    this.S_CIDField = value;
                    this.RaisePropertyChanged("S_CID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_DZ {
            get {
                return this.S_DZField;
            }
            set {
                if ((object.ReferenceEquals(this.S_DZField, value) != true)) {
                    this.S_DZField = value;
                    this.RaisePropertyChanged("S_DZ");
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
