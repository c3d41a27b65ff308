/*
 * Describes a scene as a named list of view points, each carrying view, layer, base map and
 * display settings.
 */
using System.Collections.Generic;

namespace CityServer.SCADAServer
{
    public class SceneItem
    {
        public string ID;
        public string name;
        /// <summary>
        /// count is set independently of pointData, and nothing here keeps it equal to
        /// pointData.Count.
        /// </summary>
        public int count;
        public List<ScenePoint> pointData;
        /// <summary>
        /// pointData starts empty, not null, after construction.
        /// </summary>
        public SceneItem()
        {
            pointData = new List<ScenePoint>();
        }
    }

    public class ScenePoint
    {
        public string ID;
        public string name;
        public string sceneID;
        public string viewParam;
        public double jumpTime;
        public string stationTypeID;
        public string stationTypeName;
        public int isRotate;
        public int isSnow;
        public string imgUrl;
        public string layerNames;
        public string color;
        public string alpha;
        public int order;
        public string baseMapName;
        public string flowLayerNames;
        public double baseMapOpacity;
    }
}
