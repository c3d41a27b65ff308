/*
 * Checks over HTTP that the scene service serves each resource of the layer "sample" and that its
 * answers agree with each other. The service and layer JSON point by relative hrefs to the root
 * node, and the node index points to its geometry. Binary buffers must match their headers, and a
 * texture's format follows from the name it is asked for. The feature service is read on the same
 * route, and an unknown service name is refused with an error that names it. Every test only
 * reads, so the tests may run in any order.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 073_CityServerSceneServer at rest/services/sceneserver.svc, serving the scene service "sample"
    /// from web/App_Data/SceneServer (the SceneServerDataPath setting).
    /// </summary>
    [TestFixture]
    public class SceneServerTests
    {
        /// <summary>
        /// Every node-level resource below is a suffix of this path, so changing the layer or node
        /// id here moves every node test at once.
        /// </summary>
        private const string Service = "/rest/services/sceneserver.svc";
        private const string Node = Service + "/sample/SceneServer/layers/0/nodes/root";

        [Test]
        public void SceneServiceListsItsLayer()
        {
            JObject info = JObject.Parse(Site.Get(Service + "/sample/SceneServer"));
            Assert.That((string)info["serviceName"], Is.EqualTo("sample"));
            // The href is relative to the service, so a client resolves "./layers/0" against the
            // service URL it asked for.
            Assert.That((string)info["layers"][0]["href"], Is.EqualTo("./layers/0"));
        }

        [Test]
        public void LayerAnnouncesItsRootNodeAndAttributeStorage()
        {
            JObject layer = JObject.Parse(Site.Get(Service + "/sample/SceneServer/layers/0"));
            // The layer's rootNode "./nodes/root" is the same node the Node constant targets, so
            // this test and NodeIndexPointsAtItsResources must agree on the node id.
            Assert.That((string)layer["store"]["rootNode"], Is.EqualTo("./nodes/root"));
            // The attribute key "f_0" is the path segment that AttributeBufferHoldsOneObjectId
            // asks for under attributes.
            Assert.That((string)layer["attributeStorageInfo"][0]["key"], Is.EqualTo("f_0"));
        }

        [Test]
        public void NodeIndexPointsAtItsResources()
        {
            JObject node = JObject.Parse(Site.Get(Node));
            Assert.That((string)node["id"], Is.EqualTo("root"));
            Assert.That((string)node["geometryData"][0]["href"], Is.EqualTo("./geometries/0"));
        }

        [Test]
        public void SharedResourceIsReachedBesideTheNodeRoute()
        {
            // The trailing slash belongs to the route being tested. The texture definitions are
            // keyed by the string "0", not by an array index, and the second entry of that
            // definition's encoding list must be the DDS media type.
            JObject shared = JObject.Parse(Site.Get(Node + "/shared/"));
            Assert.That(shared["textureDefinitions"]["0"]["encoding"][1].ToString(), Is.EqualTo("image/vnd-ms.dds"));
        }

        [Test]
        public void AttributeBufferHoldsOneObjectId()
        {
            // The buffer route also ends in a slash, and the attribute key f_0 and buffer index 0
            // come from the layer's attributeStorageInfo.
            byte[] buffer = Site.GetBytes(Node + "/attributes/f_0/0/");
            // Read as two little-endian 32-bit values, the eight bytes are 1 and 1: a count of one
            // followed by a single value of one.
            Assert.That(buffer, Is.EqualTo(new byte[] { 1, 0, 0, 0, 1, 0, 0, 0 }));
        }

        [Test]
        public void GeometryBufferMatchesItsHeader()
        {
            byte[] geometry = Site.GetBytes(Node + "/geometries/0");
            // BitConverter reads in the machine's byte order. The header is two Int32 values at
            // offsets 0 and 4, so it is 8 bytes long.
            int vertexCount = BitConverter.ToInt32(geometry, 0);
            int featureCount = BitConverter.ToInt32(geometry, 4);
            Assert.That(vertexCount, Is.EqualTo(3));
            // position, normal (3 x Float32), uv0 (2 x Float32), color (4 x UInt8); id (UInt64), faceRange (2 x UInt32)
            Assert.That(geometry.Length, Is.EqualTo(8 + vertexCount * 36 + featureCount * 16));
        }

        [Test]
        public void Texture001IsDdsAndAnyOtherIsJpeg()
        {
            // Only the name with the trailing "_1" is expected as DDS; a DDS file starts with the
            // four ASCII bytes "DDS ".
            byte[] dds = Site.GetBytes(Node + "/textures/0_0_1");
            Assert.That(Encoding.ASCII.GetString(dds, 0, 4), Is.EqualTo("DDS "));
            byte[] jpg = Site.GetBytes(Node + "/textures/0_0");
            // Any other texture name must be a JPEG, which starts with the start-of-image marker
            // 0xFF 0xD8.
            Assert.That(new[] { jpg[0], jpg[1] }, Is.EqualTo(new byte[] { 0xFF, 0xD8 }));
        }

        [Test]
        public void FeatureServiceIsReadBesideTheSceneService()
        {
            JObject info = JObject.Parse(Site.Get(Service + "/sample/FeatureServer"));
            Assert.That((string)info["layers"][0]["geometryType"], Is.EqualTo("esriGeometryMultiPatch"));
        }

        [Test]
        public void UnknownSceneServiceIsRefused()
        {
            // The response is disposed by the using block. An unknown service is expected to give
            // status 500, not 404, with a body that names the service asked for.
            using (HttpWebResponse response = Site.Send("GET", "/rest/services/sceneserver.svc/nosuch/SceneServer"))
            {
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                Assert.That(Site.Read(response), Does.Contain("nosuch"));
            }
        }
    }
}
