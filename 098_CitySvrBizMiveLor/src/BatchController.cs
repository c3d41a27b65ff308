/*
 * Declares plain data holders: a batch case-return request with ids, opinion, user id and level,
 * and a record of four string fields; neither type has any behavior.
 */
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using Robot;

namespace CitySvr_Biz_MiveLor
{
    #region [数据定义]
    /// <summary>
    /// 事件批量退单参数实体；
    /// </summary>
    public class BateBackEntity
    {
        public int[] idArr;
        public string opinion;
        public int  uid;
        public int level;
    }

    public class PlugFBInfo
    {
        public string qxd;
        public string kj;
        public string meto;
        public string cz;
    }
    #endregion
}
