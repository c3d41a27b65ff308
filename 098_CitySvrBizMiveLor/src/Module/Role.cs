/*
 * Role lookup by level: FetchAllRole puts the level in an integer parameter named level and
 * returns whatever Utils.GetByProc gives for GD_PROC_FetchAllRole. The class keeps no state.
 */
using Robot;
using CityServer.Lawer;
using Utils = CitySvr_Biz_MiveLor.Util.Utils;
using System.Data.Common;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using CitySvr_Biz_MiveLor.Util;

namespace CitySvr_Biz_MiveLor.Module
{
    /// <summary>
    /// 封装获取角色信息的操作
    /// </summary>
    class Role
    {
        public static ResultDataTable FetchAllRole(int level)
        {
            DbParameter dbParameterUID = DatabaseHelper.Instance.Oper.GetIntDbParameter("level");
            dbParameterUID.Value = level;
            return Utils.GetByProc("GD_PROC_FetchAllRole", dbParameterUID);
        }
    }
}
