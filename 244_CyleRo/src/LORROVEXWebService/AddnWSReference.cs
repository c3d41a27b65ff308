/*
 * Declares three message types that the remote proxy exchanges: AcceptedInfo and MaterialInfo for
 * AcceptProject, and CustRelationInfo for AllowBuilding, all in one XML contract namespace. Each
 * type keeps its data in private fields behind public properties marked as data members.
 * DataContractSerializer reads and writes those properties, while the Serializable attribute lets
 * binary serialization work on the fields directly. Every data-property setter compares the new
 * value with the stored one and, only when it differs, stores it and raises PropertyChanged
 * through the class's own RaisePropertyChanged helper. ExtensionData holds XML elements that the
 * serializer receives but cannot map to a member, so they can be carried through a read-and-resend
 * cycle.
 */
namespace CyleRo.LORROVEXWebService {
    using System.Runtime.Serialization;
    
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="AcceptedInfo", Namespace="http://www.mapgis.com.cn/civ")]
    public class AcceptedInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// NonSerialized keeps the extension data out of binary serialization; only the data
        /// contract serializer fills and reads it, through the IExtensibleDataObject member below.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// OptionalField lets binary deserialization accept a stream that lacks this field, leaving
        /// it null; every string field marked this way in the three classes behaves the same.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApplyNoField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomerNameField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LinkManField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ContactPhoneField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IDCardField;
        
        /// <summary>
        /// The two DateTime fields and the int field carry no OptionalField mark, and they back
        /// members with IsRequired=true. They start at DateTime.MinValue or 0, and those values are
        /// written out if nothing else is assigned.
        /// </summary>
        private System.DateTime ApplyTimeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExplorePersonField;
        
        private System.DateTime ExploreOrderTimeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SuggestTypeField;
        
        /// <summary>
        /// Held as an int rather than a bool, so the wire value is a number; an instance that was
        /// never set sends 0.
        /// </summary>
        private int HasLargeDiameterField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string STField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ST2Field;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string C_IDField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_EMAILField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RemarkField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApplyManField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CaliberField;
        
        /// <summary>
        /// Marked non-browsable so designers and property grids hide it; it serves the
        /// IExtensibleDataObject contract and is not part of the message's own data.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            // The setter stores the object without raising PropertyChanged, unlike the data
            // properties below.
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Members without an Order are serialized first, alphabetically, and then the ordered ones
        /// by their Order value. Here that gives ApplyNo, CustomerName, LinkMan, then Address at 3,
        /// ContactPhone at 4, and so on up to Caliber at 17.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string ApplyNo {
            get {
                return this.ApplyNoField;
            }
            set {
                // The check is by reference, so assigning an equal string held in a different
                // object still stores it and raises the event. Assigning the same reference, or
                // null over null, does nothing.
                if ((object.ReferenceEquals(this.ApplyNoField, value) != true)) {
                    this.ApplyNoField = value;
                    // The literal must match the property name exactly, because listeners identify
                    // the changed property by this string.
                    this.RaisePropertyChanged("ApplyNo");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string CustomerName {
            get {
                return this.CustomerNameField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomerNameField, value) != true)) {
                    this.CustomerNameField = value;
                    this.RaisePropertyChanged("CustomerName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string LinkMan {
            get {
                return this.LinkManField;
            }
            set {
                if ((object.ReferenceEquals(this.LinkManField, value) != true)) {
                    this.LinkManField = value;
                    this.RaisePropertyChanged("LinkMan");
                }
            }
        }
        
        /// <summary>
        /// EmitDefaultValue=false means a null Address produces no element at all, so the receiver
        /// sees the member as absent rather than as an empty value.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string Address {
            get {
                return this.AddressField;
            }
            set {
                if ((object.ReferenceEquals(this.AddressField, value) != true)) {
                    this.AddressField = value;
                    this.RaisePropertyChanged("Address");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string ContactPhone {
            get {
                return this.ContactPhoneField;
            }
            set {
                if ((object.ReferenceEquals(this.ContactPhoneField, value) != true)) {
                    this.ContactPhoneField = value;
                    this.RaisePropertyChanged("ContactPhone");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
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
        
        /// <summary>
        /// IsRequired=true makes the element mandatory: it is always written, as DateTime.MinValue
        /// if never set, and reading a message that lacks it throws a SerializationException.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public System.DateTime ApplyTime {
            get {
                return this.ApplyTimeField;
            }
            set {
                // Value types are compared with Equals, so assigning the same moment a second time
                // raises nothing.
                if ((this.ApplyTimeField.Equals(value) != true)) {
                    this.ApplyTimeField = value;
                    this.RaisePropertyChanged("ApplyTime");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string ExplorePerson {
            get {
                return this.ExplorePersonField;
            }
            set {
                if ((object.ReferenceEquals(this.ExplorePersonField, value) != true)) {
                    this.ExplorePersonField = value;
                    this.RaisePropertyChanged("ExplorePerson");
                }
            }
        }
        
        /// <summary>
        /// Required in the same way as ApplyTime, with the same MinValue default when the copied
        /// source value was never set.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=8)]
        public System.DateTime ExploreOrderTime {
            get {
                return this.ExploreOrderTimeField;
            }
            set {
                if ((this.ExploreOrderTimeField.Equals(value) != true)) {
                    this.ExploreOrderTimeField = value;
                    this.RaisePropertyChanged("ExploreOrderTime");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string SuggestType {
            get {
                return this.SuggestTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.SuggestTypeField, value) != true)) {
                    this.SuggestTypeField = value;
                    this.RaisePropertyChanged("SuggestType");
                }
            }
        }
        
        /// <summary>
        /// Required like the two times. Tools copies it straight from the DAL model, so whatever
        /// integer that model holds is sent, 0 by default.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=10)]
        public int HasLargeDiameter {
            get {
                return this.HasLargeDiameterField;
            }
            set {
                if ((this.HasLargeDiameterField.Equals(value) != true)) {
                    this.HasLargeDiameterField = value;
                    this.RaisePropertyChanged("HasLargeDiameter");
                }
            }
        }
        
        /// <summary>
        /// With Order 11 and 12, ST and ST2 follow HasLargeDiameter on the wire, and they are
        /// omitted when null like the other strings.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public string ST {
            get {
                return this.STField;
            }
            set {
                if ((object.ReferenceEquals(this.STField, value) != true)) {
                    this.STField = value;
                    this.RaisePropertyChanged("ST");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=12)]
        public string ST2 {
            get {
                return this.ST2Field;
            }
            set {
                if ((object.ReferenceEquals(this.ST2Field, value) != true)) {
                    this.ST2Field = value;
                    this.RaisePropertyChanged("ST2");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=13)]
        public string C_ID {
            get {
                return this.C_IDField;
            }
            set {
                if ((object.ReferenceEquals(this.C_IDField, value) != true)) {
                    this.C_IDField = value;
                    this.RaisePropertyChanged("C_ID");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=14)]
        public string S_EMAIL {
            get {
                return this.S_EMAILField;
            }
            set {
                if ((object.ReferenceEquals(this.S_EMAILField, value) != true)) {
                    this.S_EMAILField = value;
                    this.RaisePropertyChanged("S_EMAIL");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=15)]
        public string Remark {
            get {
                return this.RemarkField;
            }
            set {
                if ((object.ReferenceEquals(this.RemarkField, value) != true)) {
                    this.RemarkField = value;
                    this.RaisePropertyChanged("Remark");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=16)]
        public string ApplyMan {
            get {
                return this.ApplyManField;
            }
            set {
                if ((object.ReferenceEquals(this.ApplyManField, value) != true)) {
                    this.ApplyManField = value;
                    this.RaisePropertyChanged("ApplyMan");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=17)]
        public string Caliber {
            get {
                return this.CaliberField;
            }
            set {
                if ((object.ReferenceEquals(this.CaliberField, value) != true)) {
                    this.CaliberField = value;
                    this.RaisePropertyChanged("Caliber");
                }
            }
        }
        
        /// <summary>
        /// Raised by each data-property setter only after the field is updated, so a handler that
        /// reads the property sees the new value.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            // With no subscribers nothing is raised and the setter just stores the value.
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="MaterialInfo", Namespace="http://www.mapgis.com.cn/civ")]
    public class MaterialInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Same extension-data handling as in AcceptedInfo. No member here has an Order, so the
        /// four members go out alphabetically: ApplyNo, FileName, FileType, URL.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Carries an application number on each material entry; Tools copies it as given, without
        /// comparing it to the AcceptedInfo's own ApplyNo.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApplyNoField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FileNameField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FileTypeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string URLField;
        
        /// <summary>
        /// Same role as AcceptedInfo.ExtensionData, holding unmapped elements per material entry.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string FileName {
            get {
                return this.FileNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FileNameField, value) != true)) {
                    this.FileNameField = value;
                    this.RaisePropertyChanged("FileName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string FileType {
            get {
                return this.FileTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.FileTypeField, value) != true)) {
                    this.FileTypeField = value;
                    this.RaisePropertyChanged("FileType");
                }
            }
        }
        
        /// <summary>
        /// A null URL drops the element from the message, because EmitDefaultValue is false as on
        /// every string member here.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string URL {
            get {
                return this.URLField;
            }
            set {
                if ((object.ReferenceEquals(this.URLField, value) != true)) {
                    this.URLField = value;
                    this.RaisePropertyChanged("URL");
                }
            }
        }
        
        /// <summary>
        /// Each of the three classes declares its own event and helper with no shared base, so the
        /// notification pattern is repeated in each.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="CustRelationInfo", Namespace="http://www.mapgis.com.cn/civ")]
    public class CustRelationInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// CustRelationInfo keeps the same extension-data field; AllowBuilding sends an array of
        /// these built from the DAL list.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_CIDField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_HMField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_DZField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string S_ZD_TOKENField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// S_CID and S_HM have no Order and so come first, alphabetically, followed by S_DZ at
        /// Order 2 and S_ZD_TOKEN at Order 3.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string S_CID {
            get {
                return this.S_CIDField;
            }
            set {
                // As in the other classes, the event fires only when a different string reference
                // is stored.
                if ((object.ReferenceEquals(this.S_CIDField, value) != true)) {
                    this.S_CIDField = value;
                    this.RaisePropertyChanged("S_CID");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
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
        
        /// <summary>
        /// Copied unchanged by Tools.CloneCustRelationInfo; like the other strings it is left out
        /// of the message when null.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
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
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            // Same copy-then-check pattern as in the other two classes, so an unsubscribe during
            // the call cannot turn the delegate null.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
