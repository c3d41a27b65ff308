/*
 * Holds one map layer's state: the layer information record, its attribute structure, a separately
 * set layer type, and a display order taken from the layer information. The constructor fills both
 * records with fresh empty instances, so the getters never return null before the setters run.
 * Each setter rejects null with -1 and keeps the previous value. CWebMap creates one instance per
 * top-level layer and marks its type -99 until setLayerType replaces it.
 */
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 图层对象
    /// </summary>
    public class CLayerObj
    {
        //图层查询得到的图层信息
        private OpCLayerInformation layerInfo;
	    //图层对象管理的图层属性结构
        private OpCLayerAttStructure layerAtt;
        //图层类型
        private int layerType;
        //图层显示顺序
        private int DisPlayIndex;

        public CLayerObj()
        {
            layerInfo = new OpCLayerInformation();            
            layerAtt = new OpCLayerAttStructure();
            
        }

        /// <summary>
        /// 设置外部图层信息
        /// </summary>
        /// <param name="layerInformation">图层信息结构体</param>
        /// <returns></returns>
        public int SetLayerInfo(OpCLayerInformation layerInformation)
        {
            if (layerInformation == null)
            {
                return -1;
            }
            layerInfo = layerInformation;
            // The display order is copied as a value when the info is set, so later changes to the
            // info's DisplayIndex are not seen by GetLayerDispIndex.
            DisPlayIndex = layerInformation.DisplayIndex;
            return 1;
        }

        /// <summary>
        /// 设置图层属性结构
        /// </summary>
        /// <param name="layerAttStru">图层属性结构</param>
        /// <returns></returns>
        public int SetLayerAttStruct(OpCLayerAttStructure layerAttStru)
        {
            if (layerAttStru == null)
            {
                return -1;
            }
            layerAtt = layerAttStru;
            return 1;
        }

        /// <summary>
        /// 得到指定层的图层信息
        /// </summary>
        /// <returns></returns>
        public OpCLayerInformation GetLayerInfo()
        {
            return layerInfo;
        }

        /// <summary>
        /// 得到指定图层的属性结构结构体
        /// </summary>
        /// <returns></returns>
        public OpCLayerAttStructure GetLayerAttStruct()
        {
            return layerAtt;
        }

        /// <summary>
        /// 得到图层范围
        /// </summary>
        /// <returns></returns>
        public OpCRect GetLayerBound()
        {
            return layerInfo.LayerBound;
        }

        /// <summary>
        /// 设置图层类型
        /// </summary>
        /// <param name="type">图层类型</param>
        /// <returns></returns>
        public int SetLayerType(int type)
        {
            // There is no range check: any int is stored, including the -99 marker that CWebMap
            // uses for a type not yet set.
            layerType = type;
            return 1;
        }

        /// <summary>
        /// 取得图层类型
        /// </summary>
        /// <returns></returns>
        public int GetLayerType()
        {
            return layerType;
        }

        /// <summary>
        /// 取得图层要素类型
        /// </summary>
        /// <returns></returns>
        public int GetLayerFeaType()
        {
            // Unlike GetLayerType, this reads the type held inside the layer information, not the
            // separately set field.
            return layerInfo.LayerType;
        }

        /// <summary>
        /// 得到图层显示顺序
        /// </summary>
        /// <returns></returns>
        public int GetLayerDispIndex()
        {
            return DisPlayIndex;
        }
    }
}
