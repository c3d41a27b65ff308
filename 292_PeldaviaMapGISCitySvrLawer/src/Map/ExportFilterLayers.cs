/*
 * Describes which map layers an export should draw, as a filter mode plus a list of integer layer
 * IDs, and turns that filter into concrete IDs or names for a FeatureLayers set. Serialization is
 * the only serialized member: its setter parses text such as "show:1,2,3" into the mode and the
 * list, and its getter rebuilds that text. GetLayerIDs applies the mode to FeatureLayers.AllIDs,
 * and GetLayerNames maps that result to feature names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class ExportFilterLayers : IExtensibleDataObject
    {
        #region 枚举变量
        /// <summary>
        /// Modes are parsed and written by their exact lower-case names; show, include and visible
        /// keep the listed IDs, while hide and exclude remove them.
        /// </summary>
        private enum ExportFilterLayersTypes
        {
            show,
            hide,
            include,
            exclude,
            visible
        }
        #endregion

        #region 私有字段变量
        private ExportFilterLayersTypes type;
        /// <summary>
        /// A null list means no filter and serializes as "*"; GetLayerIDs also treats an empty list
        /// as "all layers".
        /// </summary>
        private List<int> layerLst;
        #endregion

        #region 构造函数
        public ExportFilterLayers()
        {
            type = ExportFilterLayersTypes.show;
            type = ExportFilterLayersTypes.show;
            layerLst = new List<int>();
        }
        #endregion

        #region 属性
        /// <summary>
        /// Not a data member, so it changes the filter in memory only; setting null has the same
        /// effect as "*".
        /// </summary>
        public List<int> LayerLst
        {
            get
            {
                return layerLst;
            }
            set
            {
                layerLst = value;
            }
        }
        [DataMember]
        public string Serialization
        {
            set
            {
                // "*" or empty sets the list to null, meaning all layers. The getter then gives
                // "*" back, and a later setter call makes a new list.
                if (string.IsNullOrEmpty(value) || value == "*")
                {
                    layerLst = null;
                    return;
                }
                // Anything other than exactly one ':' is ignored and leaves the previous mode and
                // list untouched, so "show" or "show:1:2" changes nothing.
                string[] str = value.Split(':');
                if (str.Length == 2)
                {
                    // The parse is case-sensitive, so "Show" throws; the mode is set before the
                    // list is parsed.
                    type = (ExportFilterLayersTypes)Enum.Parse(typeof(ExportFilterLayersTypes), str[0], false);
                    string[] strArray = str[1].Split(',');
                    if (layerLst == null)
                    {
                        layerLst = new List<int>();
                    }
                    layerLst.Clear();
                    // An empty part after the colon, as in "hide:", leaves an empty list; each
                    // comma-separated part must be an integer or int.Parse throws.
                    if (!string.IsNullOrEmpty(str[1]))
                    {
                        for (int i = 0; i < (strArray.Length); i++)
                        {
                            layerLst.Add(int.Parse(strArray[i]));
                        }
                    }
                }
            }
            get
            {
                if (layerLst == null)
                {
                    return "*";
                }
                string strType = "";
                for (int i = 0; i < layerLst.Count; i++)
                {
                    strType += layerLst[i].ToString();
                    // Commas go only between items, so the list [3,1] with mode include gives
                    // "include:3,1", and an empty list gives the mode followed by a bare colon.
                    if (layerLst.Count > 1 && i != layerLst.Count-1)
                    {
                        strType += ",";
                    }
                }
                return type.ToString() + ":" + strType;
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 返回最终的layerLst
        /// </summary>
        public int[] GetLayerIDs(FeatureLayers layers)
        {
            //首先要判断是否有图层要素类
            if (layers.Layers == null || layers.Layers.Count < 1)
            {
                return null;
            }
            
            //如果type层为null，直接显示所有AllLayers
            if (layerLst == null || layerLst.Count < 1)
            {
                // A null or empty list returns every ID whatever the mode, including hide and
                // exclude.
                return layers.AllIDs();
            }
            //如果显示类型为show并且列表中的IDS小于0,返回所有IDS
            if (type == ExportFilterLayersTypes.show && layerLst.Count < 1)
            {
                return layers.AllIDs();
            }
            //根据列表获取指定的下的IDS，对列表中包含的IDS，根据空间数据中含有的图层进行重叠部分处理
            if ((type == ExportFilterLayersTypes.show || type == ExportFilterLayersTypes.include) || type == ExportFilterLayersTypes.visible)
            {
                List<int> AllIDS = new List<int>(layers.AllIDs());
                if (AllIDS == null || AllIDS.Count < 1)
                    return null;
                // Intersect keeps the order of AllIDs and drops duplicates, so AllIDs [0,1,2,3]
                // with list [3,1,9] gives [1,3]; IDs not present, such as 9, vanish.
                return AllIDS.Intersect(layerLst).ToArray();
            }
            //根据类型获得隐藏的层的数量
            if (type == ExportFilterLayersTypes.hide || type == ExportFilterLayersTypes.exclude)
            {
                List<int> AllIDS = new List<int>(layers.AllIDs());
                if (AllIDS == null || AllIDS.Count < 1)
                    return null;
                // Except also keeps the order of AllIDs: [0,1,2,3] minus [3,1,9] gives [0,2].
                return AllIDS.Except(layerLst).ToArray();
            }
            return null;
        }
        /// <summary>
        /// 返回过滤图层的名称
        /// </summary>
        public string[] GetLayerNames(FeatureLayers layers)
        {
            // Names come out in the same order as the IDs from GetLayerIDs, one per ID, each
            // looked up through GetFeatureByID.
            int[] ids = GetLayerIDs(layers);
            List<int> layerIDs = ids == null ? null : new List<int>(ids);
            //如果没有过滤图层,则返回null
            if (layerIDs == null || layerIDs.Count < 1)
            {
                // Both the no-layers case and an empty filtered result give null rather than an
                // empty array.
                return null;
            }

            List<string> names = new List<string>();
            for (int i = 0; i < layerIDs.Count; i++)
            {
                names.Add(layers.GetFeatureByID(layerIDs[i]).FeatureName);
            }
            return names.ToArray();
        }
        #endregion

    #region  IExtensibleDataObject 成员

        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

        #endregion
    }
}
