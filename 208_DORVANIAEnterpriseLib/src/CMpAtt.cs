/*
 * Keeps the combined selection results of several layers in one OpCSelectResult whose slots are
 * fixed when it is built. addLayerAttStru merges further results into it and skips layers already
 * held. The query methods look a layer up by comparing each held entry's LayerIndex with the
 * requested value. They report through short status codes (1 success, -1 bad input, -2 layer not
 * found) and leave their out values at 0 or null on failure.
 */
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 图区属性结构体，管理多图层属性
    /// </summary>
    public class CMpAtt
    {
        private OpCSelectResult m_SelectRltObj;

        public CMpAtt(int layerCount)
        {
            // The LayerSelectResults array of this object is the storage that addLayerAttStru
            // fills; nothing else in this class resizes it.
            m_SelectRltObj = new OpCSelectResult(layerCount);
        }

        /// <summary>
        /// 添加图层属性结构
        /// </summary>
        /// <param name="selectRlt"></param>
        /// <returns></returns>
        public int addLayerAttStru(OpCSelectResult selectRlt)
        {
            try
            {
                if (selectRlt == null)
                {
                    return -1;
                }

                // A result with no layers is rejected with -2 before the stored object is touched.
                if (selectRlt.LayerCount < 1)
                {
                    return -2;
                }

                //存储空间已耗
                if (m_SelectRltObj.LayerCount == m_SelectRltObj.LayerSelectResults.Length)
                {
                    return 1;
                }
                
                //没有图层属性结构体
                if (m_SelectRltObj == null)
                {
                    m_SelectRltObj = selectRlt;
                    return 1;
                }

                //查找属性结构是否重复
                int i;
                int j;
                // For each incoming layer, the loop scans the held entries for the same
                // LayerIndex; only an unmatched layer with a free slot is appended at position
                // LayerCount. Example with held indexes 2 and 5, four slots, and incoming 5, 7, 9:
                // 5 is skipped, 7 goes to slot 2 and 9 to slot 3, leaving LayerCount 4. A repeated
                // index inside one incoming result is skipped on its second appearance, because
                // the first one has already raised LayerCount.
                for (i = 0; i < selectRlt.LayerCount; i++)
                {
                    for (j = 0; j < m_SelectRltObj.LayerCount; j++)
                    {
                        if (m_SelectRltObj.LayerSelectResults[j].LayerIndex == selectRlt.LayerSelectResults[i].LayerIndex)
                        {
                            break;
                        }
                    }
                    // j equals LayerCount only when the inner loop ran to the end without a match.
                    // The length test stops writes once the slots are full, and later unmatched
                    // layers are dropped silently.
                    if (j == m_SelectRltObj.LayerCount && j < m_SelectRltObj.LayerSelectResults.Length)
                    {
                        m_SelectRltObj.LayerSelectResults[j] = selectRlt.LayerSelectResults[i];
                        m_SelectRltObj.LayerCount++;
                    }
                }

                return 1;
            }
            catch
            {
                // Any exception, including a null entry in either LayerSelectResults array,
                // becomes -3.
                return -3;
            }
        }


        /// <summary>
        /// 图区中记录总数
        /// </summary>
        public long lTotalFNum
        {
            get
            {
                if (m_SelectRltObj == null)
                {
                    return 0;
                }

                // TotalCount comes from the result object and is not recomputed from the per-layer
                // counts after a merge.
                return m_SelectRltObj.TotalCount;
            }
        }

        /// <summary>
        /// 属性管理图层数目
        /// </summary>
        public short sLayerNum
        {
            get
            {
                if (m_SelectRltObj == null)
                {
                    return 0;
                }
                return m_SelectRltObj.LayerCount;
            }
        }

        /// <summary>
        /// 图层中记录总数
        /// </summary>
        /// <param name="LayerIndex"></param>
        /// <returns></returns>
        public short GetLayerRecordCount(int LayerIndex, out long lCount)
        {
            lCount = 0;
            // LayerIndex is a layer id matched against the stored entries, not a position in the
            // array.
            if (m_SelectRltObj == null || LayerIndex < 0)
            {
                return -1;//参数输入错误
            }

            int i = 0;
            for (i = 0; i < m_SelectRltObj.LayerCount; i++)
            {
                if (m_SelectRltObj.LayerSelectResults[i].LayerIndex == LayerIndex)
                {
                    lCount = m_SelectRltObj.LayerSelectResults[i].Count;
                    break;
                }
            }
            // The loop leaves i equal to LayerCount only when no entry matched, which is how
            // not-found is detected.
            if (i == m_SelectRltObj.LayerCount)
            {
                return -2; //图层未找到
            }
            return 1;
        }

        /// <summary>
        /// 图层中地物在已选择地物队列中的序号
        /// </summary>
        /// <param name="sLayerIndex"></param>
        /// <param name="index"></param>
        /// <param name="featureID"></param>
        /// <returns></returns>
        public short GetFeatureIDByIndex(short sLayerIndex, short index, out long featureID)
        {
            featureID = 0;
            // Here sLayerIndex is checked as a position against LayerCount, unlike the id matching
            // used by GetLayerRecordCount.
            if (m_SelectRltObj == null || m_SelectRltObj.LayerCount <= sLayerIndex)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// 某图层中属性结构的总字段数
        /// </summary>
        /// <param name="LayerIndex"></param>
        /// <param name="sFldNum"></param>
        /// <returns></returns>
        public short GetFieldNumber(int LayerIndex, out int sFldNum)
        {
            sFldNum = 0;
            if (m_SelectRltObj == null || LayerIndex < 0)
            {
                return -1;
            }
            int i = 0;
            for (i = 0; i < m_SelectRltObj.LayerCount; i++)
            {
                if (m_SelectRltObj.LayerSelectResults[i].LayerIndex == LayerIndex)
                {
                    sFldNum = m_SelectRltObj.LayerSelectResults[i].FieldNumber;
                    break;
                }
            }
            if (i == m_SelectRltObj.LayerCount)
            {
                return -2; //图层未找到
            }
            return 1;
        }

        /// <summary>
        /// 图层中某个属性字段名 
        /// </summary>
        /// <param name="LayerIndex"></param>
        /// <param name="FldName"></param>
        /// <returns></returns>
        public short GetFieldName(int LayerIndex, out string[] FldName)
        {
            FldName = null;
            if (m_SelectRltObj == null || LayerIndex < 0)
            {
                return -1;
            }
            int i = 0;
            for (i = 0; i < m_SelectRltObj.LayerCount; i++)
            {
                if (m_SelectRltObj.LayerSelectResults[i].LayerIndex == LayerIndex)
                {
                    // Returns the layer's FieldNames as stored; FieldNumber is not compared with
                    // its length.
                    FldName = new string[m_SelectRltObj.LayerSelectResults[i].FieldNumber];
                    FldName = m_SelectRltObj.LayerSelectResults[i].FieldNames;
                    break;
                }
            }
            if (i == m_SelectRltObj.LayerCount)
            {
                return -2; //图层未找到
            }
            return 1;
        }

        /// <summary>
        /// 图区某图层中第index（第几个已选择地物的序号）个地物中的第fldId个字段的属性值
        /// </summary>
        /// <param name="sLayerIndex"></param>
        /// <param name="index"></param>
        /// <param name="fldId"></param>
        /// <param name="valObj"></param>
        /// <returns></returns>
        public short GetRecordByID(short sLayerIndex, short index, short fldId, out object valObj)
        {
            valObj = null;
            if (m_SelectRltObj == null || m_SelectRltObj.LayerCount <= sLayerIndex)
            {
                return -1;
            }
            return 1;
        }
    }

}
