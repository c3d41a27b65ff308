/*
 * Returns the grant object ids stored for one node attribute and one grant type. It queries
 * through a DAO on the handler given at construction.
 */
using System;
using System.Collections.Generic;
using ZalraVia.QuickDataBase;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.ORM.Common;

namespace MelveTec.WorkFlowDotNet.Engine
{
    /// <summary>
    /// 模板环节属性权限操作临时模块类
    /// </summary>
    public class TempRightManage
    {
        private  IDataBaseHandler m_Handler;

        public TempRightManage(IDataBaseHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException();
            this.m_Handler = handler;
        }

        /// <summary>
        /// 根据环节属性ID和授权类型获取授权id列表
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="type"></param>
        public List<string> GetTempRightIDs(int nodeID, int type)
        {
            List<string> list = new List<string>();
            ZDBWF_TEMPRIGHT trInfo = new ZDBWF_TEMPRIGHT();
            // Both NodeAttribleId and GrantType are set on the row handed to the DAO.
            trInfo.NodeAttribleId = nodeID;
            trInfo.GrantType = type;
            List<ZDBWF_TEMPRIGHT> lisRi = ((EntityHandler<ZDBWF_TEMPRIGHT>)(new DAO4ZDBWF_TEMPRIGHT(trInfo, m_Handler))).GetArrayList();
            // A null or empty result returns an empty list, never null. This differs from
            // GetTempNodeAttInfosByID, which can return null.
            if (lisRi == null || lisRi.Count == 0) return list;
            foreach (ZDBWF_TEMPRIGHT ri in lisRi)
            {
                // Ids keep the order of the rows, and duplicates are kept.
                list.Add(ri.GrantObjId);
            }
            return list;
        }
    }
}
