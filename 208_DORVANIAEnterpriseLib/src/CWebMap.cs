/*
 * Wraps a loaded map result: the constructor turns each top-level entry of LayerInfoTree into a
 * CLayerObj. The accessor methods then find layers either by position in that array or by matching
 * the LayerIndex stored in each layer's information. Layer types start at -99, which getLayerType
 * reports as -96 until setLayerType stores a real value. GetItem walks the layer tree along an
 * index path, and getLayerGdb reads a second, optional load result that only the two-argument
 * constructor sets.
 */
using System;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 地图对象
    /// </summary>
    public class CWebMap
    {

        /// <summary>
        /// This array is null when the load result reports no layers, and every lookup method
        /// treats null as empty.
        /// </summary>
        public CLayerObj[] m_layerObj;
        public OpCLoadMapResult m_LoadMapRlt;

        public OpCRect MapRect
        {
            get
            {
                if (m_LoadMapRlt == null)
                {
                    // A fresh OpCRect is returned when no load result is held, so callers never
                    // receive null.
                    return new OpCRect();
                }
                return m_LoadMapRlt.MapBound;
            }
        }

        public OpCLoadMapResult loadMapRlt
        {
            get { return m_LoadMapRlt; }
            set { m_LoadMapRlt = value; }
        }

        public int mapCount
        {
            get
            {
                if (m_LoadMapRlt == null)
                {
                    return 0;
                }
                return m_LoadMapRlt.LayerNumber;
            }
        }

        //支持多数据源
        private CLoadMapRlt loadResult2;

        /// <summary>
        /// 链表中查找图层信息
        /// </summary>
        /// <param name="rdat">图层关系数组，数组中，下表为 i 的数据为第 i 层下者的图层索引值</param>
        /// <param name="pLayer">返回图层信息结构体</param>
        /// <returns></returns>
        public short GetItem(IMSOBJArray rdat, out OpCLayerInformation pLayer)
        {
            pLayer = null;
            if (rdat == null)
            {
                return -1;
            }
            if (m_LoadMapRlt == null)
            {
                return -1;
            }
            int count = rdat.Count;
            if (count <= 0)
            {
                return -2;
            }
            int i;
            short index;
            // Walks the tree along the path in rdat: the first entry picks a top-level layer, and
            // each later entry picks a child of the node reached so far. Example: path 2, 1 takes
            // LayerInfoTree[2], then its ChildLayers[1]. A nonzero index that is not below the
            // current node's ChildLayerCount ends the walk early with 1, leaving pLayer on the
            // last node reached.
            for (i = 0; i < count; i++)
            {
                if (i == 0)
                {
                    object datLay;

                    rdat.GetItem(i, out datLay);
                    // Convert.ToInt16 throws if an entry cannot be converted or does not fit in a
                    // short, and this method does not catch it.
                    index = Convert.ToInt16(datLay);
                    pLayer = m_LoadMapRlt.LayerInfoTree[index];
                    // This writes into the node held by the load result, so the index changes in
                    // the shared tree, not in a copy.
                    pLayer.LayerIndex = index;
                }
                else
                {
                    object datLay;

                    rdat.GetItem(i, out datLay);
                    index = Convert.ToInt16(datLay);
                    if (index != 0 && index >= pLayer.ChildLayerCount)
                    {
                        return 1;
                    }
                    pLayer = pLayer.ChildLayers[index];
                    pLayer.LayerIndex = index;
                    // Child nodes also get DisplayIndex set to their position among siblings; the
                    // top-level node does not.
                    pLayer.DisplayIndex = index;
                }
            }

            return 1;
        }

        /// <summary>
        /// 设置图层属性结构
        /// </summary>
        /// <param name="layerAttStru">属性结构结构体</param>
        /// <param name="layerIndex">图层顺序号</param>
        /// <returns></returns>
        public int setLayerAttStru(OpCLayerAttStructure layerAttStru, long layerIndex)
        {
            if (layerAttStru == null || layerIndex < 0)
            {
                return -1;
            }
            int i;
            // Matching is by the LayerIndex in each layer's information, and the method returns 1
            // whether or not a layer matched.
            for (i = 0; m_layerObj != null && i < m_layerObj.Length; i++)
            {
                if (m_layerObj[i].GetLayerInfo().LayerIndex == layerIndex)
                {
                    m_layerObj[i].SetLayerAttStruct(layerAttStru);
                    break;
                }
            }
            return 1;
        }

        /// <summary>
        /// 得到指定层的图层信息
        /// </summary>
        /// <param name="layerIndex">图层顺序号</param>
        /// <returns></returns>
        public OpCLayerInformation getLayerInformation(long layerIndex)
        {
            // Unlike setLayerAttStru, this treats layerIndex as a position in m_layerObj.
            if (layerIndex < 0 || m_layerObj == null || m_layerObj.Length <= layerIndex)
            {
                return null;
            }
            return m_layerObj[layerIndex].GetLayerInfo();
        }

        /// <summary>
        /// 获取图层类型
        /// </summary>
        /// <param name="layerIndex">图层索引</param>
        /// <returns></returns>
        public LayerTypeEnum GetLayerType(int layerIndex)
        {
            if (layerIndex < 0 || m_layerObj == null || m_layerObj.Length <= layerIndex)
            {
                return LayerTypeEnum.None;
            }
            try
            {
                // The numeric type from the layer information is cast to LayerTypeEnum, and any
                // exception while reading it yields None.
                LayerTypeEnum layerType = (LayerTypeEnum)(m_layerObj[layerIndex].GetLayerInfo().LayerType);
                return layerType;
            }
            catch 
            {
                return LayerTypeEnum.None;
            }
        }

        /// <summary>
        /// 得到指定图层的属性结构结构体
        /// </summary>
        /// <param name="layerIndex">图层顺序号</param>
        /// <returns></returns>
        public OpCLayerAttStructure getLayerAttStruct(long layerIndex)
        {
            if (layerIndex < 0)
            {
                return null;
            }
            if (m_layerObj == null || m_layerObj.Length < 1)
            {
                return null;
            }
            int length = m_layerObj.Length;
            int i = 0;
            for (i = 0; i < length; i++)
            {
                if (m_layerObj[i].GetLayerInfo().LayerIndex == layerIndex)
                {
                    break;
                }
            }
            // i reaching length means no stored LayerIndex matched.
            if (i == length)
            {
                return null;
            }
            return m_layerObj[i].GetLayerAttStruct();
        }

        /// <summary>
        /// 取得图层类型
        /// </summary>
        /// <param name="layerIndex">图层顺序号</param>
        /// <returns></returns>
        public int getLayerType(long layerIndex)
        {
            // Status codes are -99 for a negative index, -98 for no layers, -97 for no match and
            // -96 for a type never set; otherwise the stored type is returned. Example: a layer
            // built by the constructor and never passed to setLayerType holds -99 and is reported
            // as -96.
            if (layerIndex < 0)
            {
                return -99;
            }
            if (m_layerObj == null || m_layerObj.Length < 1)
            {
                return -98;
            }
            int length = m_layerObj.Length;
            int i = 0;
            for (i = 0; i < length; i++)
            {
                if (m_layerObj[i].GetLayerInfo().LayerIndex == layerIndex)
                {
                    break;
                }
            }
            if (i == length)
            {
                return -97;
            }
            int m = m_layerObj[i].GetLayerType();
            if (m == -99)
            {
                return -96;//图层未初始化
            }
            return m;
        }

        /// <summary>
        /// 设置图层类型
        /// </summary>
        /// <param name="layerType">图层类型</param>
        /// <param name="layerIndex">图层顺序号</param>
        /// <returns></returns>
        public int setLayerType(int layerType, long layerIndex)
        {
            if (layerIndex < 0)
            {
                return -99;
            }
            if (m_layerObj == null || m_layerObj.Length < 1)
            {
                return -98;
            }
            int length = m_layerObj.Length;
            int i = 0;
            for (i = 0; i < length; i++)
            {
                if (m_layerObj[i].GetLayerInfo().LayerIndex == layerIndex)
                {
                    break;
                }
            }
            if (i == length)
            {
                return -97;
            }
            // Returns the result of CLayerObj.SetLayerType, which is always 1; the error codes
            // match getLayerType's, except -96.
            return m_layerObj[i].SetLayerType(layerType);
        }

        /// <summary>
        /// 支持多数据源
        /// </summary>
        /// <param name="layerIndex"></param>
        /// <returns></returns>
        public CGdbInfo getLayerGdb(long layerIndex)
        {
            if (loadResult2 == null)
            {
                throw new Exception("");
            }
            // Reads the access information of the second load result directly, and throws when
            // only the one-argument constructor was used.
            return loadResult2.LayerAccessInfo.LayerAccessInfo[layerIndex].GdbInfo;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CWebMap(OpCLoadMapResult loadMapRlt)
        {
            m_LoadMapRlt = loadMapRlt;
            // Assumes LayerInfoTree holds at least LayerNumber entries; only that many top-level
            // layers become CLayerObj instances.
            if (loadMapRlt.LayerNumber > 0)
            {
                m_layerObj = new CLayerObj[loadMapRlt.LayerNumber];
                for (int i = 0; i < loadMapRlt.LayerNumber; i++)
                {
                    m_layerObj[i] = new CLayerObj();
                    m_layerObj[i].SetLayerInfo(loadMapRlt.LayerInfoTree[i]);
                    m_layerObj[i].SetLayerType(-99);
                }
            }
        }

        public CWebMap(OpCLoadMapResult loadMapRlt, CLoadMapRlt loadResult)
        {
            m_LoadMapRlt = loadMapRlt;
            if (loadMapRlt.LayerNumber > 0)
            {
                m_layerObj = new CLayerObj[loadMapRlt.LayerNumber];
                for (int i = 0; i < loadMapRlt.LayerNumber; i++)
                {
                    m_layerObj[i] = new CLayerObj();
                    m_layerObj[i].SetLayerInfo(loadMapRlt.LayerInfoTree[i]);
                    m_layerObj[i].SetLayerType(-99);
                }
            }
            // Only this constructor keeps the second load result that getLayerGdb needs.
            loadResult2 = loadResult;
        }

        /// <summary>
        /// 取层数
        /// </summary>
        /// <returns></returns>
        public short GetLayerNum(out int LayerNum)
        {
            LayerNum = 0;
            if (m_LoadMapRlt == null)
            {
                // Returns 0 with LayerNum 0 when no load result is held, and 1 otherwise.
                return 0;
            }
            LayerNum = m_LoadMapRlt.LayerNumber;
            return 1;
        }
    }
}
