/*
 * Declares scene overlay items: videos, labels, a combined public item and nested areas.
 * ScenePublicItem holds every VideoItem and LabelItem field, plus stationTypeID and type. AreaItem
 * forms a tree.
 */
using System.Collections.Generic;

namespace CityServer.SCADAServer
{
    public class VideoItem
    {
        public string ID;
        public string Name;
        public string link;
        /// <summary>
        /// Coordinates are strings, so numeric use needs a parse.
        /// </summary>
        public string x;
        public string y;
        public string z;
        public string stationTypeName;
    }

    public class LabelItem
    {
        public string ID;
        public string Name;
        public string remarks;
        public string imgUrl;
        public string x;
        public string y;
        public string z;
        public string stationTypeName;

        public string viewParam;
        public int isRotate;
    }

    public class ScenePublicItem
    {
        public string ID;
        public string Name;
        public string remarks;
        public string imgUrl;
        public string x;
        public string y;
        public string z;
        public string stationTypeID;
        public string stationTypeName;
        public string link;
        public string type;
       
        public string viewParam;
        public int isRotate;
    }

    public class AreaItem
    {
        public string ID;
        public string name;
        public string level;
        public string geometry;
        public string color;
        public string alpha;
        /// <summary>
        /// An area stores both its parentID and a children list, and nothing here keeps the two
        /// consistent.
        /// </summary>
        public string parentID;
        public string viewParam;
        public string linkArea;
        public List<AreaItem> children;     //子节点
        /// <summary>
        /// Each node starts with an empty children list, so walking the tree needs no null check
        /// unless a caller replaces it.
        /// </summary>
        public AreaItem()
        {
            children = new List<AreaItem>();
        }
    }
}
