/*
 * Declares the web service contract: a request template on each method binds URL path and query
 * values to the method's string parameters. GetCapabilities, GetMap, GetMapNote and WMS each
 * return a raw Stream, so the service writes the response body itself. CompositeType is a data
 * contract with two serializable properties that GetDataUsingDataContract receives and returns.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
namespace CityServer.WMSServer
{
    // 注意: 使用“重构”菜单上的“重命名”命令，可以同时更改代码、svc 和配置文件中的接口名“IREST”。
    [ServiceContract]
    public interface IREST
    {
        /// <summary>
        /// Plain operation with no web template, so it is reached only through a non-REST binding.
        /// </summary>
        [OperationContract]
        string GetData(int value);

        /// <summary>
        /// Takes and returns a CompositeType, so both properties travel through data contract
        /// serialization.
        /// </summary>
        [OperationContract]
        CompositeType GetDataUsingDataContract(CompositeType composite);

        //GetCapabilities 获取的是服务能力
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetCapabilities?service={wms}&request={GetCapabilities}&version={version}&format={format}")]
        Stream GetCapabilities(string mapServerName, string wms, string GetCapabilities, string version, string format);

        //GetMap获取的是地图
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetMap?request={GetMap}&version={version}&format={format}&layers={layers}&styles={styles}&bbox={bbox}&crs={crs}&width={width}&height={height}&transparent={transparent}&bgcolor={bgcolor}&time={time}&elevation={elevation}&size={size}&layerDefs={layerDefs}")]
        Stream GetMap(string mapServerName, string GetMap, string version, string format, string layers, string styles, string bbox, string crs, string width, string height, string transparent, string bgcolor, string time, string elevation, string size, string layerDefs);

        /// <summary>
        /// Catch-all endpoint: only the service name is in the path and the operation comes from
        /// the request query value, so one URL form can carry capabilities, map and note requests.
        /// </summary>
        [OperationContract]    
        [WebGet(UriTemplate = "{mapServerName}?service={wms}&request={request}&version={version}&format={format}&layers={layers}&styles={styles}&bbox={bbox}&crs={crs}&width={width}&height={height}&transparent={transparent}&bgcolor={bgcolor}&time={time}&elevation={elevation}&size={size}&layerDefs={layerDefs}")]
        Stream WMS(string mapServerName, string wms, string request, string version, string format, string layers, string styles, string bbox, string crs, string width, string height, string transparent, string bgcolor, string time, string elevation, string size, string layerDefs);	 

        //GetMap获取的是地图
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetMapNote/?request=GetMap&version={version}&format={format}&layers={layers}&styles={styles}&bbox={bbox}&crs={crs}&width={width}&height={height}&transparent={transparent}&bgcolor={bgcolor}&time={time}&elevation={elevation}&size={size}")]
        Stream GetMapNote(string mapServerName, string version, string format, string layers, string styles, string bbox, string crs, string width, string height, string transparent, string bgcolor, string time, string elevation, string size);
    }


    // 使用下面示例中说明的数据约定将复合类型添加到服务操作。
    [DataContract]
    public class CompositeType
    {
        /// <summary>
        /// Field defaults apply to instances created in code; the getters return them until they
        /// are set.
        /// </summary>
        bool boolValue = true;
        /// <summary>
        /// Trailing space is kept so an appended suffix reads as a separate word.
        /// </summary>
        string stringValue = "Hello ";

        [DataMember]
        public bool BoolValue
        {
            get { return boolValue; }
            set { boolValue = value; }
        }

        [DataMember]
        public string StringValue
        {
            get { return stringValue; }
            set { stringValue = value; }
        }
    }
}
