/*
 * Declares the WCF web contract for a read-only HTTP service that serves scene-layer data. Every
 * operation is a GET bound by a UriTemplate whose braced segments become the string parameters of
 * the same name. Operations returning Message deliver JSON text built by the implementation, while
 * those returning Stream send bytes for attribute, geometry and texture content.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.IO;

namespace CityServer.SceneServer
{
    [ServiceContract(Namespace = "http://www.scenedata.example/civ")]
    public interface IREST
    {
        [OperationContract]
        [WebGet(UriTemplate = "{mapService}/SceneServer/layers/{layer}", ResponseFormat = WebMessageFormat.Json)]
        Message GetLayerInfo(string mapService, string layer);

        [OperationContract]
        [WebGet(UriTemplate = "{mapService}/SceneServer", ResponseFormat = WebMessageFormat.Json)]
        Message GetSceneServiceInfo(string mapService);

        /// <summary>
        /// UriTemplate segments match one to one, so longer URLs under nodes/{node}/ go to the
        /// templates below instead of this one.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapService}/SceneServer/layers/{layer}/nodes/{node}", ResponseFormat = WebMessageFormat.Json)]
        Message GetLayerNodeInfo(string mapService, string layer, string node);

        [OperationContract]
        [WebGet(UriTemplate = "{mapService}/SceneServer/layers/{layer}/nodes/{node}/shared/", ResponseFormat = WebMessageFormat.Json)]
        Message GetLayerNodeSharedInfo(string mapService, string layer, string node);

        /// <summary>
        /// A Stream result is written as the raw response body, so its bytes are whatever the
        /// implementation supplies and are not JSON-serialized.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapService}/SceneServer/layers/{layer}/nodes/{node}/attributes/{attributeStorage}/{num}/", ResponseFormat = WebMessageFormat.Json)]
        Stream GetLayerNodeAttributeStorageInfo(string mapService, string layer, string node, string attributeStorage, string num);

        [OperationContract]
        [WebGet(UriTemplate = "{mapService}/SceneServer/layers/{layer}/nodes/{node}/geometries/{geometry}", ResponseFormat = WebMessageFormat.Json)]
        Stream GetLayerNodeGeometryInfo(string mapService, string layer, string node, string geometry);

        [OperationContract]
        [WebGet(UriTemplate = "{mapService}/SceneServer/layers/{layer}/nodes/{node}/textures/{texture}", ResponseFormat = WebMessageFormat.Json)]
        Stream GetLayerNodeTextureInfo(string mapService, string layer, string node, string texture);

        /// <summary>
        /// FeatureServer sits beside SceneServer under the same {mapService} segment.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapService}/FeatureServer", ResponseFormat = WebMessageFormat.Json)]
        Message GetFeatureServiceInfo(string mapService);


    }
}
