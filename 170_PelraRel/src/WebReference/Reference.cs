namespace PelraRel.WebReference {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SityComboItem {
        
        private int popIDField;
        
        private string nameField;
        
        private string eXNameField;
        
        private object itemField;
        
        /// <remarks/>
        public int PopID {
            get {
                return this.popIDField;
            }
            set {
                this.popIDField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string EXName {
            get {
                return this.eXNameField;
            }
            set {
                this.eXNameField = value;
            }
        }
        
        /// <remarks/>
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SityEmployee {
        
        private System.Nullable<int> sityEMPIDField;
        
        private string sityNameField;
        
        private string sityPhoneNOField;
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityEMPID {
            get {
                return this.sityEMPIDField;
            }
            set {
                this.sityEMPIDField = value;
            }
        }
        
        /// <remarks/>
        public string SityName {
            get {
                return this.sityNameField;
            }
            set {
                this.sityNameField = value;
            }
        }
        
        /// <remarks/>
        public string SityPhoneNO {
            get {
                return this.sityPhoneNOField;
            }
            set {
                this.sityPhoneNOField = value;
            }
        }
        
        /// <remarks/>
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SityExamineInfo {
        
        private System.Nullable<int> sityMIDField;
        
        private string sityHRHMField;
        
        private System.Nullable<System.DateTime> sityFYSJField;
        
        private System.Nullable<System.DateTime> sityDQSJField;
        
        private string sityLXRField;
        
        private string sityLXDHField;
        
        private string sityFWDLField;
        
        private string sityFWXLField;
        
        private string sityXXFLField;
        
        private string sityGZDZField;
        
        private string sityFYNRField;
        
        private string sityCBBMField;
        
        private string sityDJRField;
        
        private string sityZTField;
        
        private System.Nullable<int> sitySHBHField;
        
        private string sitySHRField;

        private System.Nullable<System.DateTime> sitySPSJField;
        
        private string sitySPNRField;
        
        private string sitySPJGField;
        
        private string sityBZField;
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityMID {
            get {
                return this.sityMIDField;
            }
            set {
                this.sityMIDField = value;
            }
        }
        
        /// <remarks/>
        public string SityHRHM {
            get {
                return this.sityHRHMField;
            }
            set {
                this.sityHRHMField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SityFYSJ {
            get {
                return this.sityFYSJField;
            }
            set {
                this.sityFYSJField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SityDQSJ {
            get {
                return this.sityDQSJField;
            }
            set {
                this.sityDQSJField = value;
            }
        }
        
        /// <remarks/>
        public string SityLXR {
            get {
                return this.sityLXRField;
            }
            set {
                this.sityLXRField = value;
            }
        }
        
        /// <remarks/>
        public string SityLXDH {
            get {
                return this.sityLXDHField;
            }
            set {
                this.sityLXDHField = value;
            }
        }
        
        /// <remarks/>
        public string SityFWDL {
            get {
                return this.sityFWDLField;
            }
            set {
                this.sityFWDLField = value;
            }
        }
        
        /// <remarks/>
        public string SityFWXL {
            get {
                return this.sityFWXLField;
            }
            set {
                this.sityFWXLField = value;
            }
        }
        
        /// <remarks/>
        public string SityXXFL {
            get {
                return this.sityXXFLField;
            }
            set {
                this.sityXXFLField = value;
            }
        }
        
        /// <remarks/>
        public string SityGZDZ {
            get {
                return this.sityGZDZField;
            }
            set {
                this.sityGZDZField = value;
            }
        }
        
        /// <remarks/>
        public string SityFYNR {
            get {
                return this.sityFYNRField;
            }
            set {
                this.sityFYNRField = value;
            }
        }
        
        /// <remarks/>
        public string SityCBBM {
            get {
                return this.sityCBBMField;
            }
            set {
                this.sityCBBMField = value;
            }
        }
        
        /// <remarks/>
        public string SityDJR {
            get {
                return this.sityDJRField;
            }
            set {
                this.sityDJRField = value;
            }
        }
        
        /// <remarks/>
        public string SityZT {
            get {
                return this.sityZTField;
            }
            set {
                this.sityZTField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SitySHBH {
            get {
                return this.sitySHBHField;
            }
            set {
                this.sitySHBHField = value;
            }
        }
        
        /// <remarks/>
        public string SitySHR {
            get {
                return this.sitySHRField;
            }
            set {
                this.sitySHRField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SitySPSJ {
            get {
                return this.sitySPSJField;
            }
            set {
                this.sitySPSJField = value;
            }
        }
        
        /// <remarks/>
        public string SitySPNR {
            get {
                return this.sitySPNRField;
            }
            set {
                this.sitySPNRField = value;
            }
        }
        
        /// <remarks/>
        public string SitySPJG {
            get {
                return this.sitySPJGField;
            }
            set {
                this.sitySPJGField = value;
            }
        }
        
        /// <remarks/>
        public string SityBZ {
            get {
                return this.sityBZField;
            }
            set {
                this.sityBZField = value;
            }
        }
        
        /// <remarks/>
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Image_Info {
        
        private int i_MidField;
        
        private string c_FileNameField;
        
        private string c_FilePathField;
        
        private int i_LxField;
        
        private object itemField;
        
        /// <remarks/>
        public int I_Mid {
            get {
                return this.i_MidField;
            }
            set {
                this.i_MidField = value;
            }
        }
        
        /// <remarks/>
        public string C_FileName {
            get {
                return this.c_FileNameField;
            }
            set {
                this.c_FileNameField = value;
            }
        }
        
        /// <remarks/>
        public string C_FilePath {
            get {
                return this.c_FilePathField;
            }
            set {
                this.c_FilePathField = value;
            }
        }
        
        /// <remarks/>
        public int I_Lx {
            get {
                return this.i_LxField;
            }
            set {
                this.i_LxField = value;
            }
        }
        
        /// <remarks/>
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SityYSSB {
        
        private System.Nullable<int> i_midField;
        
        private string c_ysyyField;
        
        private int i_ysbzField;
        
        private string c_gzfzrField;
        
        private string c_pzrField;
        
        private System.Nullable<System.DateTime> d_yjclsjField;
        
        private System.Nullable<int> i_djrField;
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> I_mid {
            get {
                return this.i_midField;
            }
            set {
                this.i_midField = value;
            }
        }
        
        /// <remarks/>
        public string C_ysyy {
            get {
                return this.c_ysyyField;
            }
            set {
                this.c_ysyyField = value;
            }
        }
        
        /// <remarks/>
        public int I_ysbz {
            get {
                return this.i_ysbzField;
            }
            set {
                this.i_ysbzField = value;
            }
        }
        
        /// <remarks/>
        public string C_gzfzr {
            get {
                return this.c_gzfzrField;
            }
            set {
                this.c_gzfzrField = value;
            }
        }
        
        /// <remarks/>
        public string C_pzr {
            get {
                return this.c_pzrField;
            }
            set {
                this.c_pzrField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> D_yjclsj {
            get {
                return this.d_yjclsjField;
            }
            set {
                this.d_yjclsjField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> I_djr {
            get {
                return this.i_djrField;
            }
            set {
                this.i_djrField = value;
            }
        }
        
        /// <remarks/>
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SityHotHTInfo {
        
        private System.Nullable<int> sityMIDField;
        
        private System.Nullable<int> sitySLBHField;
        
        private System.Nullable<int> sitySQLXField;
        
        private System.Nullable<int> sityCDBHField;
        
        private System.Nullable<int> sityXZBMField;
        
        private string sityCLJGField;
        
        private string sityDWField;

        private System.Nullable<int> sityKJField;

        private System.Nullable<System.DateTime> sityKSSJField;

        private System.Nullable<System.DateTime> sityJSSJField;

        private string sityXCRYField;
        
        private System.Nullable<int> sityRSField;
        
        private string sityBZField;
        
        private System.Nullable<int> sityDJRField;
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityMID {
            get {
                return this.sityMIDField;
            }
            set {
                this.sityMIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SitySLBH {
            get {
                return this.sitySLBHField;
            }
            set {
                this.sitySLBHField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SitySQLX {
            get {
                return this.sitySQLXField;
            }
            set {
                this.sitySQLXField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityCDBH {
            get {
                return this.sityCDBHField;
            }
            set {
                this.sityCDBHField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityXZBM {
            get {
                return this.sityXZBMField;
            }
            set {
                this.sityXZBMField = value;
            }
        }
        
        /// <remarks/>
        public string SityCLJG {
            get {
                return this.sityCLJGField;
            }
            set {
                this.sityCLJGField = value;
            }
        }
        
        /// <remarks/>
        public string SityDW {
            get {
                return this.sityDWField;
            }
            set {
                this.sityDWField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityKJ {
            get {
                return this.sityKJField;
            }
            set {
                this.sityKJField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SityKSSJ {
            get {
                return this.sityKSSJField;
            }
            set {
                this.sityKSSJField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SityJSSJ {
            get {
                return this.sityJSSJField;
            }
            set {
                this.sityJSSJField = value;
            }
        }
        
        /// <remarks/>
        public string SityXCRY {
            get {
                return this.sityXCRYField;
            }
            set {
                this.sityXCRYField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityRS {
            get {
                return this.sityRSField;
            }
            set {
                this.sityRSField = value;
            }
        }
        
        /// <remarks/>
        public string SityBZ {
            get {
                return this.sityBZField;
            }
            set {
                this.sityBZField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityDJR {
            get {
                return this.sityDJRField;
            }
            set {
                this.sityDJRField = value;
            }
        }
        
        /// <remarks/>
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SityHTInfo {
        
        private System.Nullable<int> sityMIDField;
        
        private string sityHRHMField;
        
        private System.Nullable<System.DateTime> sityFYSJField;
        
        private System.Nullable<System.DateTime> sityDQSJField;
        
        private string sityLXRField;
        
        private string sityLXDHField;
        
        private string sityFWDLField;
        
        private string sityFWXLField;
        
        private string sityXXFLField;
        
        private string sityGZDZField;
        
        private string sityFYNRField;
        
        private string sityCBBMField;
        
        private string sityDJRField;
        
        private string sityZTField;
        
        private System.Nullable<int> sityHTBHField;
        
        private string sityHTRField;
        
        private string sityCDBHField;
        
        private System.Nullable<System.DateTime> sityHTSJField;
        
        private System.Nullable<System.DateTime> sityKSSJField;
        
        private System.Nullable<System.DateTime> sityJSSJField;
        
        private string sitySQLXField;
        
        private string sityKJField;
        
        private string sityRSField;
        
        private string sityXCRYField;
        
        private string sityCLJGField;
        
        private string sityXZBMField;
        
        private string sityBZField;
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityMID {
            get {
                return this.sityMIDField;
            }
            set {
                this.sityMIDField = value;
            }
        }
        
        /// <remarks/>
        public string SityHRHM {
            get {
                return this.sityHRHMField;
            }
            set {
                this.sityHRHMField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SityFYSJ {
            get {
                return this.sityFYSJField;
            }
            set {
                this.sityFYSJField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SityDQSJ {
            get {
                return this.sityDQSJField;
            }
            set {
                this.sityDQSJField = value;
            }
        }
        
        /// <remarks/>
        public string SityLXR {
            get {
                return this.sityLXRField;
            }
            set {
                this.sityLXRField = value;
            }
        }
        
        /// <remarks/>
        public string SityLXDH {
            get {
                return this.sityLXDHField;
            }
            set {
                this.sityLXDHField = value;
            }
        }
        
        /// <remarks/>
        public string SityFWDL {
            get {
                return this.sityFWDLField;
            }
            set {
                this.sityFWDLField = value;
            }
        }
        
        /// <remarks/>
        public string SityFWXL {
            get {
                return this.sityFWXLField;
            }
            set {
                this.sityFWXLField = value;
            }
        }
        
        /// <remarks/>
        public string SityXXFL {
            get {
                return this.sityXXFLField;
            }
            set {
                this.sityXXFLField = value;
            }
        }
        
        /// <remarks/>
        public string SityGZDZ {
            get {
                return this.sityGZDZField;
            }
            set {
                this.sityGZDZField = value;
            }
        }
        
        /// <remarks/>
        public string SityFYNR {
            get {
                return this.sityFYNRField;
            }
            set {
                this.sityFYNRField = value;
            }
        }
        
        /// <remarks/>
        public string SityCBBM {
            get {
                return this.sityCBBMField;
            }
            set {
                this.sityCBBMField = value;
            }
        }
        
        /// <remarks/>
        public string SityDJR {
            get {
                return this.sityDJRField;
            }
            set {
                this.sityDJRField = value;
            }
        }
        
        /// <remarks/>
        public string SityZT {
            get {
                return this.sityZTField;
            }
            set {
                this.sityZTField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityHTBH {
            get {
                return this.sityHTBHField;
            }
            set {
                this.sityHTBHField = value;
            }
        }
        
        /// <remarks/>
        public string SityHTR {
            get {
                return this.sityHTRField;
            }
            set {
                this.sityHTRField = value;
            }
        }
        
        /// <remarks/>
        public string SityCDBH {
            get {
                return this.sityCDBHField;
            }
            set {
                this.sityCDBHField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SityHTSJ {
            get {
                return this.sityHTSJField;
            }
            set {
                this.sityHTSJField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SityKSSJ {
            get {
                return this.sityKSSJField;
            }
            set {
                this.sityKSSJField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SityJSSJ {
            get {
                return this.sityJSSJField;
            }
            set {
                this.sityJSSJField = value;
            }
        }
        
        /// <remarks/>
        public string SitySQLX {
            get {
                return this.sitySQLXField;
            }
            set {
                this.sitySQLXField = value;
            }
        }
        
        /// <remarks/>
        public string SityKJ {
            get {
                return this.sityKJField;
            }
            set {
                this.sityKJField = value;
            }
        }
        
        /// <remarks/>
        public string SityRS {
            get {
                return this.sityRSField;
            }
            set {
                this.sityRSField = value;
            }
        }
        
        /// <remarks/>
        public string SityXCRY {
            get {
                return this.sityXCRYField;
            }
            set {
                this.sityXCRYField = value;
            }
        }
        
        /// <remarks/>
        public string SityCLJG {
            get {
                return this.sityCLJGField;
            }
            set {
                this.sityCLJGField = value;
            }
        }
        
        /// <remarks/>
        public string SityXZBM {
            get {
                return this.sityXZBMField;
            }
            set {
                this.sityXZBMField = value;
            }
        }
        
        /// <remarks/>
        public string SityBZ {
            get {
                return this.sityBZField;
            }
            set {
                this.sityBZField = value;
            }
        }
        
        /// <remarks/>
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1064.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SityAcceptInfo {
        
        private System.Nullable<int> sityMIDField;
        
        private string sityHRHMField;
        
        private System.Nullable<System.DateTime> sityFYSJField;
        
        private System.Nullable<System.DateTime> sityDQSJField;
        
        private string sityLXRField;
        
        private string sityLXDHField;
        
        private string sityFWDLField;
        
        private string sityFWXLField;
        
        private string sityXXFLField;
        
        private string sityGZDZField;
        
        private string sityFYNRField;
        
        private string sityCBBMField;
        
        private string sityDJRField;
        
        private string sityZTField;
        
        private System.Nullable<int> sitySLBHField;
        
        private string sitySLRField;
        
        private string sityCDBHField;
        
        private System.Nullable<System.DateTime> sitySLSJField;
        
        private string sityCLGCField;
        
        private System.Nullable<int> sityXCXLBZField;
        
        private string sityXCFZRField;
        
        private string sityBZField;
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityMID {
            get {
                return this.sityMIDField;
            }
            set {
                this.sityMIDField = value;
            }
        }
        
        /// <remarks/>
        public string SityHRHM {
            get {
                return this.sityHRHMField;
            }
            set {
                this.sityHRHMField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SityFYSJ {
            get {
                return this.sityFYSJField;
            }
            set {
                this.sityFYSJField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SityDQSJ {
            get {
                return this.sityDQSJField;
            }
            set {
                this.sityDQSJField = value;
            }
        }
        
        /// <remarks/>
        public string SityLXR {
            get {
                return this.sityLXRField;
            }
            set {
                this.sityLXRField = value;
            }
        }
        
        /// <remarks/>
        public string SityLXDH {
            get {
                return this.sityLXDHField;
            }
            set {
                this.sityLXDHField = value;
            }
        }
        
        /// <remarks/>
        public string SityFWDL {
            get {
                return this.sityFWDLField;
            }
            set {
                this.sityFWDLField = value;
            }
        }
        
        /// <remarks/>
        public string SityFWXL {
            get {
                return this.sityFWXLField;
            }
            set {
                this.sityFWXLField = value;
            }
        }
        
        /// <remarks/>
        public string SityXXFL {
            get {
                return this.sityXXFLField;
            }
            set {
                this.sityXXFLField = value;
            }
        }
        
        /// <remarks/>
        public string SityGZDZ {
            get {
                return this.sityGZDZField;
            }
            set {
                this.sityGZDZField = value;
            }
        }
        
        /// <remarks/>
        public string SityFYNR {
            get {
                return this.sityFYNRField;
            }
            set {
                this.sityFYNRField = value;
            }
        }
        
        /// <remarks/>
        public string SityCBBM {
            get {
                return this.sityCBBMField;
            }
            set {
                this.sityCBBMField = value;
            }
        }
        
        /// <remarks/>
        public string SityDJR {
            get {
                return this.sityDJRField;
            }
            set {
                this.sityDJRField = value;
            }
        }
        
        /// <remarks/>
        public string SityZT {
            get {
                return this.sityZTField;
            }
            set {
                this.sityZTField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SitySLBH {
            get {
                return this.sitySLBHField;
            }
            set {
                this.sitySLBHField = value;
            }
        }
        
        /// <remarks/>
        public string SitySLR {
            get {
                return this.sitySLRField;
            }
            set {
                this.sitySLRField = value;
            }
        }
        
        /// <remarks/>
        public string SityCDBH {
            get {
                return this.sityCDBHField;
            }
            set {
                this.sityCDBHField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SitySLSJ {
            get {
                return this.sitySLSJField;
            }
            set {
                this.sitySLSJField = value;
            }
        }
        
        /// <remarks/>
        public string SityCLGC {
            get {
                return this.sityCLGCField;
            }
            set {
                this.sityCLGCField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SityXCXLBZ {
            get {
                return this.sityXCXLBZField;
            }
            set {
                this.sityXCXLBZField = value;
            }
        }
        
        /// <remarks/>
        public string SityXCFZR {
            get {
                return this.sityXCFZRField;
            }
            set {
                this.sityXCFZRField = value;
            }
        }
        
        /// <remarks/>
        public string SityBZ {
            get {
                return this.sityBZField;
            }
            set {
                this.sityBZField = value;
            }
        }
        
        /// <remarks/>
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1055.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SityMobileAcceptInfoInsertCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SityMobileAcceptInfoInsertCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string Res {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }
}
