/*
 * Declares the web service contract: two sample operations that echo input back, and one tile
 * endpoint bound to a fixed URL template. The template maps the path segment and query parameters
 * onto the matching string arguments of GetWMTSMapInfo, which returns a raw Stream so the
 * implementation controls the response body and content type.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CityServer.WMTSServer
{
    // 注意: 使用“重构”菜单上的“重命名”命令，可以同时更改代码和配置文件中的接口名“IREST”。
    [ServiceContract]
    public interface IREST
    {
        /// <summary>
        /// Formats the integer into a text reply.
        /// </summary>
        [OperationContract]
        string GetData(int value);

        /// <summary>
        /// Sample operation that round-trips CompositeType through the data contract serializer.
        /// </summary>
        [OperationContract]
        CompositeType GetDataUsingDataContract(CompositeType composite);

        /// <summary>
        /// SERVICE=WMTS is a literal in the template rather than a placeholder, so it binds to no
        /// parameter; every other placeholder feeds the argument of the same name.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "WMTS/{mapServerName}?request={request}&SERVICE=WMTS&version={version}&layer={layer}&style={style}&format={format}&TILEMATRIXSET={TILEMATRIXSET}&TILEMATRIX={TILEMATRIX}&TILEROW={TILEROW}&TILECOL={TILECOL}")]
        System.IO.Stream GetWMTSMapInfo(string mapServerName, 
                                                    string request, 
                                                    string version,
                                                    string layer,
                                                    string style,
                                                    string format,
                                                    string TILEMATRIXSET,
                                                    string TILEMATRIX,
                                                    string TILEROW,
                                                    string TILECOL);
    }

    // 使用下面示例中说明的数据约定将复合类型添加到服务操作。
    [DataContract]
    public class CompositeType
    {
        /// <summary>
        /// Serialized member; defaults to true through its backing field.
        /// </summary>
        [DataMember]
        public bool BoolValue
        {
            get { return boolValue; }
            set { boolValue = value; }
        }

        /// <summary>
        /// Serialized member; its default comes from the backing field below.
        /// </summary>
        [DataMember]
        public string StringValue
        {
            get { return stringValue; }
            set { stringValue = value; }
        }

        /// <summary>
        /// Field initializers provide the defaults for a freshly constructed instance.
        /// </summary>
        bool boolValue = true;
        string stringValue = "Hello ";
    }
}
