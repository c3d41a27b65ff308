/*
 * Reads and saves SUPERVISEINFO records through DAO4SUPERVISEINFO, using a handler supplied at
 * construction. Records are looked up either by ID0 or by owner code, and both readers return null
 * when GetOne finds nothing. SaveData first looks up the owner code, so an existing entity is
 * reused and saved with its unchanged fields.
 */
using System;
using ZalraVia.ORM.DataEntities;
using ZalraVia.ORM.DbQueryAdapter;
using ZalraVia.QuickDataBase;
using MelveTec.Communication;
using MelveTec.WorkFlowDotNet.Engine;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.WorkFlowDotNet.Implement
{
    /// <summary>
    /// 督办设置
    /// </summary>
    internal class SuperviseSetting
    {
        IDataBaseHandler m_handler;
        public SuperviseSetting(IDataBaseHandler handler)
        {
            m_handler = handler;
        }
        internal MwFlowSuperviseInfo GetInfoByID(long id)
        {
            SUPERVISEINFO superviseInfo = new SUPERVISEINFO();
            // Convert.ToInt32 throws OverflowException for an id outside the int range.
            superviseInfo.ID0 = Convert.ToInt32(id);
            DAO4SUPERVISEINFO dao = new DAO4SUPERVISEINFO(superviseInfo,m_handler);
            superviseInfo = dao.GetOne();
            if (superviseInfo == null) { return null; }
            return new MwFlowSuperviseInfo(superviseInfo);
        }

        /// <summary>
        /// 根据ownerCode 得到
        /// </summary>
        /// <param name="ownerID"></param>
        /// <returns></returns>
        internal MwFlowSuperviseInfo GetInfoByOwnerID(long ownerID)
        {
            SUPERVISEINFO superviseInfo = new SUPERVISEINFO();
            // Owner codes are stored as text, so the long is matched by its decimal string, e.g.
            // 42 as "42".
            superviseInfo.OWNERCODE = ownerID.ToString();
            DAO4SUPERVISEINFO dao = new DAO4SUPERVISEINFO(superviseInfo, m_handler);
            superviseInfo = dao.GetOne();
            if (superviseInfo != null)
            {
                return new MwFlowSuperviseInfo(superviseInfo);
            }
            return null;
        }
        internal bool SaveData(MwFlowSuperviseInfo info)
        {
            SUPERVISEINFO superviseInfo = new SUPERVISEINFO();
            superviseInfo.OWNERCODE = info.OwerCode.ToString();
            DAO4SUPERVISEINFO dao = new DAO4SUPERVISEINFO(superviseInfo, m_handler);
            superviseInfo = dao.GetOne();
            if (superviseInfo == null)
            {
                // Without an existing record a fresh entity is filled; otherwise fields not set
                // below keep their stored values.
                superviseInfo = new SUPERVISEINFO();
            }
            superviseInfo.OWNERCODE = info.OwerCode.ToString();
            superviseInfo.FLOWIDS = info.FlowCodes;
            superviseInfo.FLOWNAMES = info.FlowNames;
            
            if (info.FilterByChangerMan)
            {
                // With FilterByChangerMan set, OWNERNAME holds the marker "1" instead of the
                // owner's name.
                superviseInfo.OWNERNAME = "1";
            }
            else
            {
                superviseInfo.OWNERNAME =  info.OwnerName;
            }
            // The DAO was built with the probe entity, so the entity to save is set on it
            // explicitly. The method returns true whenever Save completes without throwing.
            dao.SetEntity(superviseInfo);
            dao.Save();
            return true;
        }
        
    }
}
