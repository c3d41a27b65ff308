/*
 * Implements IREST by mapping each request to a file under a configured data folder and returning
 * its content. Metadata operations read a .txt file whole and return it as UTF-8 JSON text, while
 * geometry and texture operations open the node's file as a read-only stream for the host to send.
 * Each file path goes through DataPath, so URL segments whose ".." would climb out of the data
 * folder raise UnauthorizedAccessException. The attribute operation is the exception, serving
 * bytes embedded in the assembly's resources.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.IO;

namespace CityServer.SceneServer
{
    public class REST : IREST
    {

        /// <summary>
        /// Resolves a request-relative path under the data root (the SceneServerDataPath setting,
        /// taken from the application folder when relative). GetFullPath collapses ".."
        /// segments first, so the prefix check sees the real target. The root ends with a
        /// separator, so a sibling folder whose name merely starts with the same text fails the
        /// check. Anything outside the root throws UnauthorizedAccessException.
        /// </summary>
        private static string DataPath(string relativePath)
        {
            // A relative setting resolves against the application base directory, while an
            // absolute one replaces it entirely in Combine. A built-in default folder applies when
            // the setting is absent.
            string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                System.Configuration.ConfigurationManager.AppSettings["SceneServerDataPath"] ?? @"E:\zenmero\CityServer10\资料\三维WebGIS\数据\"));
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, relativePath));
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException();
            }
            return fullPath;
        }

        public Message GetLayerInfo(string mapService, string layer)
        {
            // Each layer reads the same 0.txt, e.g. mapService "city" reads city\SceneServer\0.txt
            // under the root.
            string textFile = System.IO.File.ReadAllText(DataPath(mapService + @"\SceneServer\0.txt"));
            return WebOperationContext.Current.CreateTextResponse(textFile, "application/json; charset=utf-8");
        }

        public Message GetSceneServiceInfo(string mapService)
        {
            string textFile = System.IO.File.ReadAllText(DataPath(mapService + @"\SceneServer\SceneServer.txt"));
            return WebOperationContext.Current.CreateTextResponse(textFile, "application/json; charset=utf-8");
        }

        public Message GetLayerNodeInfo(string mapService, string layer, string node)
        {
            // The node segment becomes the file name, e.g. node "3" under "city" reads
            // city\MetaData\3.txt. A missing file throws from ReadAllText.
            string textFile = System.IO.File.ReadAllText(DataPath(mapService + @"\MetaData\" + node + ".txt"));
            return WebOperationContext.Current.CreateTextResponse(textFile, "application/json; charset=utf-8");
        }

        public Message GetLayerNodeSharedInfo(string mapService, string layer, string node)
        {
            string textFile = System.IO.File.ReadAllText(DataPath(mapService + @"\Shared\" + node + ".txt"));
            return WebOperationContext.Current.CreateTextResponse(textFile, "application/json; charset=utf-8");
        }

        public Stream GetLayerNodeAttributeStorageInfo(string mapService, string layer, string node, string attributeStorage, string num)
        {
            // A new MemoryStream per call gives each response its own read position over the
            // resource bytes.
            return new MemoryStream(SceneServer.Properties.Resources.attributebin);
        }

        public Stream GetLayerNodeGeometryInfo(string mapService, string layer, string node, string geometry)
        {
            // FileMode.Open throws when the file is missing. FileShare.Read lets concurrent
            // requests open the same file.
            return System.IO.File.Open(DataPath(mapService + @"\Geometry\" + node), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
        }

        public Stream GetLayerNodeTextureInfo(string mapService, string layer, string node, string texture)
        {
            // Only the exact, case-sensitive texture value "0_0_1" selects TextureDDS. Any other
            // value reads TextureJPG, with node naming the file in both cases.
            if (texture == "0_0_1")
            {
                return System.IO.File.Open(DataPath(mapService + @"\TextureDDS\" + node), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            }
                return System.IO.File.Open(DataPath(mapService + @"\TextureJPG\" + node), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);            
        }

        public Message GetFeatureServiceInfo(string mapService)
        {
            // Reads FeatureServer.txt, a sibling of the SceneServer folder under the map service.
            string textFile = System.IO.File.ReadAllText(DataPath(mapService + @"\FeatureServer\FeatureServer.txt"));
            return WebOperationContext.Current.CreateTextResponse(textFile, "application/json; charset=utf-8");
        }

    }
}
