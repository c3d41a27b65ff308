// The OA workflow and document services' data types that the service references (OAWorkflowService,
// PdaFile) name and hold no file of, and the document service's client that SyncOper calls: written from
// their callers (PatrolInterface.BeforeHandover, SyncOper, the proxies' members), the members those use.
namespace CityServer.SelveLia.Device.OAWorkflowService
{
    /// <summary>
    /// Name and Namespace fix the XML element name and namespace the serializer uses for this type,
    /// so they stay as the service expects even if the C# class is renamed.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "WorkflowRequestInfo", Namespace = "http://webservices.workflow.weaver")]
    public class WorkflowRequestInfo
    {
        /// <summary>
        /// These members set no Name or Order, so each is sent under its property name and written
        /// in alphabetical order of those names; renaming a property changes both its element name
        /// and its place in the message.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool canEdit { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool canView { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string createTime { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string creatorId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string isnextflow { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string requestName { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WorkflowBaseInfo workflowBaseInfo { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WorkflowMainTableInfo workflowMainTableInfo { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name = "WorkflowBaseInfo", Namespace = "http://webservices.workflow.weaver")]
    public class WorkflowBaseInfo
    {
        /// <summary>
        /// Both ids travel as strings on the wire, not as numbers.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string workflowId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string workflowTypeId { get; set; }
    }
}

namespace CityServer.SelveLia.Device.PdaFile
{
    /// <summary>
    /// With no data members, an instance serializes with no content, and any child elements
    /// received for it are skipped when reading.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "DocAttachment", Namespace = "http://localhost/services/DocService")]
    public class DocAttachment
    {
    }

    [System.Runtime.Serialization.DataContractAttribute(Name = "DocCustomField", Namespace = "http://localhost/services/DocService")]
    public class DocCustomField
    {
    }

    /// <summary>
    /// CollectionDataContract makes the list travel as an ArrayOfInt element whose items are each
    /// named int, while code uses it as a plain List&lt;int&gt;.
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "ArrayOfInt", Namespace = "http://localhost/services/DocService", ItemName = "int")]
    public class ArrayOfInt : System.Collections.Generic.List<int>
    {
    }

    /// <summary>
    /// Same collection contract for strings, with each item named string.
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "ArrayOfString", Namespace = "http://localhost/services/DocService", ItemName = "string")]
    public class ArrayOfString : System.Collections.Generic.List<string>
    {
    }
}

namespace CityServer.SelveLia.Device.PdaFile
{
    /// <summary>
    /// Every operation forwards its arguments unchanged to base.Channel, the proxy that ClientBase
    /// builds for the DocServicePortType contract; that channel opens on first use, and a failed
    /// call surfaces as an exception thrown from it.
    /// </summary>
    public class DocServicePortTypeClient : System.ServiceModel.ClientBase<DocServicePortType>, DocServicePortType
    {
        /// <summary>
        /// With no arguments, the base class takes its binding and address from the endpoint
        /// configured for this contract in the application's configuration.
        /// </summary>
        public DocServicePortTypeClient()
        {
        }

        public string getFileByFileId(string in0)
        {
            return base.Channel.getFileByFileId(in0);
        }

        public int deleteDoc(int in0, string in1)
        {
            return base.Channel.deleteDoc(in0, in1);
        }

        public int createDoc(DocInfo in0, string in1)
        {
            return base.Channel.createDoc(in0, in1);
        }

        public DocInfo[] getList(string in0, int in1, int in2)
        {
            return base.Channel.getList(in0, in1, in2);
        }

        public DocInfo getDoc(int in0, string in1)
        {
            return base.Channel.getDoc(in0, in1);
        }

        public int getDocCount(string in0)
        {
            return base.Channel.getDocCount(in0);
        }

        /// <summary>
        /// Each call is one synchronous round trip; the meaning of the in0 to in3 arguments is set
        /// by the service contract, not by this class.
        /// </summary>
        public string login(string in0, string in1, int in2, string in3)
        {
            return base.Channel.login(in0, in1, in2, in3);
        }

        public int updateDoc(DocInfo in0, string in1)
        {
            return base.Channel.updateDoc(in0, in1);
        }
    }
}
