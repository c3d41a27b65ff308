namespace CityServer.Maintenance.Zallato.ZallaToHotlineInterface
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HotlineInfo", Namespace="http://www.CaltaVik.com/")]
    public partial class HotlineInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SerialNumberField;
        
        private System.DateTime JbsjField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DlzdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FyxsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string KhbhField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FynField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FydwField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FyqmField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FsdzField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LxdhField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SjField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FylyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FylbField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FynrField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CljbField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SlbzField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SldlrField;
        
        private System.DateTime FsrqField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string JbyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TaskNumberField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SlzdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string JjcdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PqbzField;

        private System.DateTime JzsjField;

        private System.DateTime LastArriveTimeField;

        private System.DateTime ClqxField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string YpdzField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string SerialNumber {
            get {
                return this.SerialNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.SerialNumberField, value) != true)) {
                    this.SerialNumberField = value;
                    this.RaisePropertyChanged("SerialNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public System.DateTime Jbsj {
            get {
                return this.JbsjField;
            }
            set {
                if ((this.JbsjField.Equals(value) != true)) {
                    this.JbsjField = value;
                    this.RaisePropertyChanged("Jbsj");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Dlzd {
            get {
                return this.DlzdField;
            }
            set {
                if ((object.ReferenceEquals(this.DlzdField, value) != true)) {
                    this.DlzdField = value;
                    this.RaisePropertyChanged("Dlzd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string Fyxs {
            get {
                return this.FyxsField;
            }
            set {
                if ((object.ReferenceEquals(this.FyxsField, value) != true)) {
                    this.FyxsField = value;
                    this.RaisePropertyChanged("Fyxs");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string Khbh {
            get {
                return this.KhbhField;
            }
            set {
                if ((object.ReferenceEquals(this.KhbhField, value) != true)) {
                    this.KhbhField = value;
                    this.RaisePropertyChanged("Khbh");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string Fyn {
            get {
                return this.FynField;
            }
            set {
                if ((object.ReferenceEquals(this.FynField, value) != true)) {
                    this.FynField = value;
                    this.RaisePropertyChanged("Fyn");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string Fydw {
            get {
                return this.FydwField;
            }
            set {
                if ((object.ReferenceEquals(this.FydwField, value) != true)) {
                    this.FydwField = value;
                    this.RaisePropertyChanged("Fydw");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string Fyqm {
            get {
                return this.FyqmField;
            }
            set {
                if ((object.ReferenceEquals(this.FyqmField, value) != true)) {
                    this.FyqmField = value;
                    this.RaisePropertyChanged("Fyqm");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string Fsdz {
            get {
                return this.FsdzField;
            }
            set {
                if ((object.ReferenceEquals(this.FsdzField, value) != true)) {
                    this.FsdzField = value;
                    this.RaisePropertyChanged("Fsdz");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string Lxdh {
            get {
                return this.LxdhField;
            }
            set {
                if ((object.ReferenceEquals(this.LxdhField, value) != true)) {
                    this.LxdhField = value;
                    this.RaisePropertyChanged("Lxdh");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string Sj {
            get {
                return this.SjField;
            }
            set {
                if ((object.ReferenceEquals(this.SjField, value) != true)) {
                    this.SjField = value;
                    this.RaisePropertyChanged("Sj");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public string Fyly {
            get {
                return this.FylyField;
            }
            set {
                if ((object.ReferenceEquals(this.FylyField, value) != true)) {
                    this.FylyField = value;
                    this.RaisePropertyChanged("Fyly");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=12)]
        public string Fylb {
            get {
                return this.FylbField;
            }
            set {
                if ((object.ReferenceEquals(this.FylbField, value) != true)) {
                    this.FylbField = value;
                    this.RaisePropertyChanged("Fylb");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=13)]
        public string Fynr {
            get {
                return this.FynrField;
            }
            set {
                if ((object.ReferenceEquals(this.FynrField, value) != true)) {
                    this.FynrField = value;
                    this.RaisePropertyChanged("Fynr");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=14)]
        public string Cljb {
            get {
                return this.CljbField;
            }
            set {
                if ((object.ReferenceEquals(this.CljbField, value) != true)) {
                    this.CljbField = value;
                    this.RaisePropertyChanged("Cljb");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=15)]
        public string Slbz {
            get {
                return this.SlbzField;
            }
            set {
                if ((object.ReferenceEquals(this.SlbzField, value) != true)) {
                    this.SlbzField = value;
                    this.RaisePropertyChanged("Slbz");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=16)]
        public string Sldlr {
            get {
                return this.SldlrField;
            }
            set {
                if ((object.ReferenceEquals(this.SldlrField, value) != true)) {
                    this.SldlrField = value;
                    this.RaisePropertyChanged("Sldlr");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=17)]
        public System.DateTime Fsrq {
            get {
                return this.FsrqField;
            }
            set {
                if ((this.FsrqField.Equals(value) != true)) {
                    this.FsrqField = value;
                    this.RaisePropertyChanged("Fsrq");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=18)]
        public string Jby {
            get {
                return this.JbyField;
            }
            set {
                if ((object.ReferenceEquals(this.JbyField, value) != true)) {
                    this.JbyField = value;
                    this.RaisePropertyChanged("Jby");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=19)]
        public string TaskNumber {
            get {
                return this.TaskNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.TaskNumberField, value) != true)) {
                    this.TaskNumberField = value;
                    this.RaisePropertyChanged("TaskNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=20)]
        public string Slzd {
            get {
                return this.SlzdField;
            }
            set {
                if ((object.ReferenceEquals(this.SlzdField, value) != true)) {
                    this.SlzdField = value;
                    this.RaisePropertyChanged("Slzd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=21)]
        public string Jjcd {
            get {
                return this.JjcdField;
            }
            set {
                if ((object.ReferenceEquals(this.JjcdField, value) != true)) {
                    this.JjcdField = value;
                    this.RaisePropertyChanged("Jjcd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=22)]
        public string Pqbz {
            get {
                return this.PqbzField;
            }
            set {
                if ((object.ReferenceEquals(this.PqbzField, value) != true)) {
                    this.PqbzField = value;
                    this.RaisePropertyChanged("Pqbz");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=23)]
        public System.DateTime Jzsj {
            get {
                return this.JzsjField;
            }
            set {
                if ((this.JzsjField.Equals(value) != true)) {
                    this.JzsjField = value;
                    this.RaisePropertyChanged("Jzsj");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=24)]
        public System.DateTime LastArriveTime {
            get {
                return this.LastArriveTimeField;
            }
            set {
                if ((this.LastArriveTimeField.Equals(value) != true)) {
                    this.LastArriveTimeField = value;
                    this.RaisePropertyChanged("LastArriveTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=25)]
        public System.DateTime Clqx {
            get {
                return this.ClqxField;
            }
            set {
                if ((this.ClqxField.Equals(value) != true)) {
                    this.ClqxField = value;
                    this.RaisePropertyChanged("Clqx");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=26)]
        public string Ypdz {
            get {
                return this.YpdzField;
            }
            set {
                if ((object.ReferenceEquals(this.YpdzField, value) != true)) {
                    this.YpdzField = value;
                    this.RaisePropertyChanged("Ypdz");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="BackInfo", Namespace="http://www.CaltaVik.com/")]
    public partial class BackInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SerialNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string YzdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TaskNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TdyyField;
        
        private System.DateTime TdsjField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CzyField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string SerialNumber {
            get {
                return this.SerialNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.SerialNumberField, value) != true)) {
                    this.SerialNumberField = value;
                    this.RaisePropertyChanged("SerialNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Yzd {
            get {
                return this.YzdField;
            }
            set {
                if ((object.ReferenceEquals(this.YzdField, value) != true)) {
                    this.YzdField = value;
                    this.RaisePropertyChanged("Yzd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string TaskNumber {
            get {
                return this.TaskNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.TaskNumberField, value) != true)) {
                    this.TaskNumberField = value;
                    this.RaisePropertyChanged("TaskNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string Tdyy {
            get {
                return this.TdyyField;
            }
            set {
                if ((object.ReferenceEquals(this.TdyyField, value) != true)) {
                    this.TdyyField = value;
                    this.RaisePropertyChanged("Tdyy");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public System.DateTime Tdsj {
            get {
                return this.TdsjField;
            }
            set {
                if ((this.TdsjField.Equals(value) != true)) {
                    this.TdsjField = value;
                    this.RaisePropertyChanged("Tdsj");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string Czy {
            get {
                return this.CzyField;
            }
            set {
                if ((object.ReferenceEquals(this.CzyField, value) != true)) {
                    this.CzyField = value;
                    this.RaisePropertyChanged("Czy");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
