/*
 * Reads the temporary attribute rows of a template node through a DAO built on the given database
 * handler and wraps each row as MwTempNodeAttInfo. The two lookup methods build on the list
 * method: one returns the first row of a given operation type, the other only reports whether such
 * a row exists. Every call goes to the database again and nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using ZalraVia.QuickDataBase;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowDotNet.Entity;
using ZalraVia.ORM.Common;

namespace MelveTec.WorkFlowDotNet.Engine
{
    /// <summary>
    /// 流程模板环节操作模块
    /// </summary>
    public class TempNodeAttManage
    {
        private  IDataBaseHandler m_Handler;

        public TempNodeAttManage(IDataBaseHandler handler)
        {
            // A null handler is rejected here, so every later DAO call has one.
            if (handler == null)
                throw new ArgumentNullException();
            this.m_Handler = handler;
        }
        
        /// <summary>
        /// 根据环节模板ID获取临时环节属性信息
        /// </summary>
        /// <param name="nodeID"></param>
        public List<MwTempNodeAttInfo> GetTempNodeAttInfosByID(int nodeID)
        {
            List<MwTempNodeAttInfo> list = new List<MwTempNodeAttInfo>();
            ZDBWF_TEMPNODEBUSSATT tempNodeAttInfo = new ZDBWF_TEMPNODEBUSSATT();
            tempNodeAttInfo.NodeId = nodeID;
            // A ZDBWF_TEMPNODEBUSSATT with only NodeId set is handed to DAO4ZDBWF_TEMPNODEBUSSATT.
            // Each row that GetArrayList returns is wrapped in order.
            List<ZDBWF_TEMPNODEBUSSATT> lisInfo = ((EntityHandler<ZDBWF_TEMPNODEBUSSATT>)(new DAO4ZDBWF_TEMPNODEBUSSATT(tempNodeAttInfo, m_Handler))).GetArrayList();
            // A null from the DAO is passed on as null. An empty result gives an empty list.
            if (lisInfo == null) return null;
            foreach (ZDBWF_TEMPNODEBUSSATT info in lisInfo)
            {
                list.Add(new MwTempNodeAttInfo(info));
            }
            return list;
        }

        /// <summary>
        /// 根据环节模板ID和操作类型获取环节属性
        /// </summary>
        /// <param name="nodeID">环节模板属性ID</param>
        /// <param name="type">操作类型</param>
        /// <returns>临时环节信息</returns>
        public MwTempNodeAttInfo GetTypeTempNodeAttInfo(int nodeID, NodeDoingType type)
        {
            // The full list is fetched afresh on each call. The first row whose Type equals the
            // numeric value of type is returned, and later matches are ignored.
            List<MwTempNodeAttInfo> list = GetTempNodeAttInfosByID(nodeID);
            if (list ==null || list.Count==0) return null;
            foreach (MwTempNodeAttInfo info in list)
            {
                if (info.Type == (int)type)
                {
                    return info;
                }
            }
            return null;
        }
        
        /// <summary>
        /// 根据环节模板ID和操作类型判断该环节是否存在此类属性
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="type"></param>
        /// <returns>true or false</returns>
        public bool IsNodeHasType(int nodeID,NodeDoingType type)
        {
            // This uses the same query and the same match as GetTypeTempNodeAttInfo, but only
            // reports whether any row matches.
            List<MwTempNodeAttInfo> list = GetTempNodeAttInfosByID(nodeID);
            if (list == null || list.Count == 0) return false;
            foreach (MwTempNodeAttInfo info in list)
            {
                if (info.Type == (int)type)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
