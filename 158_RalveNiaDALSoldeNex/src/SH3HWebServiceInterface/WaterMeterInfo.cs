// 此代码由服务引用工具自动生成。
//     运行时版本:4.0.30319.42000
//
//     对此文件的更改可能会导致不正确的行为，并且如果
//     重新生成代码，则所做更改将丢失。
// </auto-generated>

namespace RalveNia.DAL.SoldeNex.SH3HWebServiceInterface {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WaterMeterInfo", Namespace="http://schemas.datacontract.org/2004/07/CSMS2.Application.DTO.XinZhuangJK")]
    [System.SerializableAttribute()]
    public partial class WaterMeterInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> D_SHIGONGRQField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> I_JIUBIAODSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> I_LEIXINGField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> I_XINBIAODSField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_CIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_SHIGONGRField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_SHUIBIAOGYHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_SHUIBIAOTXMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_XINBIAOGYHField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_XINBIAOTXMField;
        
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
        public System.Nullable<System.DateTime> D_SHIGONGRQ {
            get {
                return this.D_SHIGONGRQField;
            }
            set {
                if ((this.D_SHIGONGRQField.Equals(value) != true)) {
                    this.D_SHIGONGRQField = value;
                    this.RaisePropertyChanged("D_SHIGONGRQ");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> I_JIUBIAODS {
            get {
                return this.I_JIUBIAODSField;
            }
            set {
                if ((this.I_JIUBIAODSField.Equals(value) != true)) {
                    this.I_JIUBIAODSField = value;
                    this.RaisePropertyChanged("I_JIUBIAODS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> I_LEIXING {
            get {
                return this.I_LEIXINGField;
            }
            set {
                if ((this.I_LEIXINGField.Equals(value) != true)) {
                    this.I_LEIXINGField = value;
                    this.RaisePropertyChanged("I_LEIXING");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> I_XINBIAODS {
            get {
                return this.I_XINBIAODSField;
            }
            set {
                if ((this.I_XINBIAODSField.Equals(value) != true)) {
                    this.I_XINBIAODSField = value;
                    this.RaisePropertyChanged("I_XINBIAODS");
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
        public string S_SHIGONGR {
            get {
                return this.S_SHIGONGRField;
            }
            set {
                if ((object.ReferenceEquals(this.S_SHIGONGRField, value) != true)) {
                    this.S_SHIGONGRField = value;
                    this.RaisePropertyChanged("S_SHIGONGR");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_SHUIBIAOGYH {
            get {
                return this.S_SHUIBIAOGYHField;
            }
            set {
                if ((object.ReferenceEquals(this.S_SHUIBIAOGYHField, value) != true)) {
                    this.S_SHUIBIAOGYHField = value;
                    this.RaisePropertyChanged("S_SHUIBIAOGYH");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_SHUIBIAOTXM {
            get {
                return this.S_SHUIBIAOTXMField;
            }
            set {
                if ((object.ReferenceEquals(this.S_SHUIBIAOTXMField, value) != true)) {
                    this.S_SHUIBIAOTXMField = value;
                    this.RaisePropertyChanged("S_SHUIBIAOTXM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_XINBIAOGYH {
            get {
                return this.S_XINBIAOGYHField;
            }
            set {
                if ((object.ReferenceEquals(this.S_XINBIAOGYHField, value) != true)) {
                    this.S_XINBIAOGYHField = value;
                    this.RaisePropertyChanged("S_XINBIAOGYH");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string S_XINBIAOTXM {
            get {
                return this.S_XINBIAOTXMField;
            }
            set {
                if ((object.ReferenceEquals(this.S_XINBIAOTXMField, value) != true)) {
                    this.S_XINBIAOTXMField = value;
                    this.RaisePropertyChanged("S_XINBIAOTXM");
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
