/*
 * Holds a blockage-analysis result: a count kept as text and groups of layer and feature id pairs.
 */
using System.Collections.Generic;

namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// 堵塞分析
    /// </summary>
    public class Layer {
        //图层id
        public string layerID;
        //要素id
        public string noid;
    }
    public class BlockageAnalysis
    {
        public string count;
        public List<List<Layer>> layer;
        public BlockageAnalysis() {
            // Only the outer list is created, so each inner group must be created before it is
            // added.
            layer = new List<List<Layer>>();
        }

    }

}
