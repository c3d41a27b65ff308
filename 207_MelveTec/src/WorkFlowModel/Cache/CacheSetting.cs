/*
 * Gives a single setting that tells whether flow activity information is cached, and it always
 * returns true.
 */
using MelveTec.WorkFlowModel.Entity;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.QuickDataBase.Cache;

namespace MelveTec.WorkFlowModel.Cache
{
    /// <summary>
    /// 系统缓存设置
    /// </summary>
    public class CacheSetting
    {
        /// <summary>
        /// 是否缓存流程活动信息
        /// </summary>
        public static bool UserCache
        {
            get 
            {
                return true; 
            }
        }
    }    
}
