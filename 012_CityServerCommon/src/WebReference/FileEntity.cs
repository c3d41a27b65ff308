namespace CityServer.Common.WebReference {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1081.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.documentum.docvendor.example/")]
    public class fileEntity {
        
        private string c_doc_numberField;
        
        private string c_titleField;
        
        private string r_object_idField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string c_doc_number {
            get {
                return this.c_doc_numberField;
            }
            set {
                this.c_doc_numberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string c_title {
            get {
                return this.c_titleField;
            }
            set {
                this.c_titleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string r_object_id {
            get {
                return this.r_object_idField;
            }
            set {
                this.r_object_idField = value;
            }
        }
    }
}
