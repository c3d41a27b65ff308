/*
 * Serves tiles of a composite map service whose levels each borrow a level from another service.
 * GetTile reads the level's levelRef, shaped service:level, looks up that service and, by its
 * server type, reads the tile from a local png folder, from a remote tile service through
 * CivTileService or from a bundle cache through ArcGISTille, setting the response content type to
 * match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel.Web;
using System.Web;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.DataTypes;

namespace CityServer.MapServer.supportClasses
{
    /// <summary>
    /// 复合型切片的读取,这里他应该调用civtiled,因为复合型切片以缓存为基础，直接调用缓存接口就好
    /// </summary>
    public class CombinedTile
    {
  
        public static Stream GetTile(MapServiceInfo server, string level, string row, string col)
        {
         
            // level indexes lods directly, so a level outside the list throws, and a levelRef
            // without a colon makes the second index throw.
            LOD levelInfo = server.tileInfo.lods[int.Parse(level)];
            string[] referenceLevelInfo = levelInfo.levelRef.Split(':');
            string currentMapServerName = referenceLevelInfo[0];
            string currentLevel = referenceLevelInfo[1];

            MapServiceInfo currentServerInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(currentMapServerName);
            string serverType = currentServerInfo.GetServerType();
           
                switch (serverType)
                {
                    case "civtiled":
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                        // Only referenced levels below the target service's initLevel are fetched;
                        // at or above it the blank image is returned.
                        if(Convert.ToInt32(currentLevel) < currentServerInfo.tileInfo.initLevel)
                        {
                            // For a map name starting with Directory, the text after the first bar
                            // is the root folder and the file is level\row\col.png built from the
                            // requested level, row and col rather than the referenced level.
                            if (currentServerInfo.mapName != null && currentServerInfo.mapName.StartsWith("Directory"))
                            {
                                WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                                string tileDir = currentServerInfo.mapName.Split('|')[1];
                                string tilePath = tileDir + "\\" + level + "\\" + row + "\\" + col + ".png";
                                // A row or col containing .. could resolve outside the root; such
                                // a path gets the blank image instead of a file read.
                                if (!IsInsideDirectory(tileDir, tilePath))
                                {
                                    return GISServerK9ClientUtils.BlankImg();
                                }
                                return new MemoryStream(File.ReadAllBytes(tilePath));
                            }
                            string etag;
                            // The remote ETag is not used here.
                            return CivTileService.GetTile(currentServerInfo.mapName, currentServerInfo.GetGISServerIP(), currentServerInfo.GetGISServerPort(),
                                currentLevel, row, col, out etag);
                        }
                        else
                        {
                            return GISServerK9ClientUtils.BlankImg();
                        }      
                   case "arcgistiled":
                        // Turns the configured format into a content type: image/PNG lowercases to
                        // image/png, loses its image/ prefix and becomes image/png again, while a
                        // bare jpg becomes image/jpg.
                        string imageType = currentServerInfo.tileInfo.format.ToLower();
                        if (imageType.IndexOf("image/") == 0)
                        {
                            imageType = imageType.Remove(0, 6);
                        }
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/" + imageType;
                        // The value from GetGISServerIP is passed as the bundle cache root folder.
                        return  ArcGISTille.GetTile(currentServerInfo.GetGISServerIP(), currentLevel, row, col);
                        
                    // Unknown server types return null rather than the blank image.
                    default:
                        return null;
            }
            
        }

        /// <summary>
        /// Appending a separator to the base stops sibling folders matching by prefix: with base
        /// C:\tiles, C:\tiles2\a.png is rejected while C:\tiles\a.png passes; case is ignored.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            string fullBase = Path.GetFullPath(baseDir + "\\");
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
    }   
}
