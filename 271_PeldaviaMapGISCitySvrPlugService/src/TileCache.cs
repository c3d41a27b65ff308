/*
 * Keeps static per-service dictionaries of projected tiles and their mutexes, with a store call
 * and a lookup keyed by service name, matrix level, column and row. As shown, storing does nothing
 * and the lookup leaves the passed tile unchanged, so callers go on to their disk and server
 * paths.
 */
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans;
using System.Threading;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;


namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public static class TileCache
    {
        /// <summary>
        /// 缓存投影瓦片的Dictionary
        /// </summary>
        private static Dictionary<string, List<TileProjectInfo>> cacheProjectTileDic = new Dictionary<string, List<TileProjectInfo>>();

        /// <summary>
        /// 缓存投影瓦片的线程锁Dictionary
        /// </summary>
        private static Dictionary<string, Mutex> cacheProjectTileMutexDic = new Dictionary<string, Mutex>();
        /// <summary>
        /// 获取配置的最大瓦片缓存数量
        /// </summary>
        private static int GetMemeryTileCacheConfigCount()
        {
            int max = 200;           
            return max;
        }

        /// <summary>
        /// 缓存投影瓦片
        /// </summary>
        public static void CacheProjectTile(string tileName, TileProjectInfo tile)
        {
        }

        /// <summary>
        /// 查找缓存
        /// </summary>
        public static bool GetCacheProjectTile(string tileName, string identify, long col, long row,ref TileProjectInfo tile)
        {
            // Always reports a miss, so WMTSHelper's callers never get a tile from here.
            return false;    
        }
    }
}
