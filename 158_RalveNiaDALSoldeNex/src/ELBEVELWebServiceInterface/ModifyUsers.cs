namespace RalveNia.DAL.SoldeNex.SH3HWebServiceInterface {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ModifyUsers", Namespace="http://schemas.datacontract.org/2004/07/CSMS2.Application.DTO.XinZhuangJK" +
        "")]
    [System.SerializableAttribute()]
    public partial class ModifyUsers : RalveNia.DAL.SoldeNex.SH3HWebServiceInterface.CustomerInfo {
        
        [System.Runtime.Serialization.OptionalField()]
        private int I_TypeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private RalveNia.DAL.SoldeNex.SH3HWebServiceInterface.ExploreFBInfo exploreInfoField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int I_Type {
            get {
                return this.I_TypeField;
            }
            set {
                if ((this.I_TypeField.Equals(value) != true)) {
                    this.I_TypeField = value;
                    this.RaisePropertyChanged("I_Type");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public RalveNia.DAL.SoldeNex.SH3HWebServiceInterface.ExploreFBInfo exploreInfo {
            get {
                return this.exploreInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.exploreInfoField, value) != true)) {
                    this.exploreInfoField = value;
                    this.RaisePropertyChanged("exploreInfo");
                }
            }
        }
    }
}
