/*
 * Gives the duty-officer review list: FetchZBYCheckList binds the department name, up to 50
 * characters, as the parameter departName. It returns what Utils.GetByProc gives for
 * GD_PROC_ZBYCheckList, and the class keeps no state between calls.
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
    /// 值班员审核
    /// </summary>
    public class ZBYCheckModule
    {
        public static ResultDataTable FetchZBYCheckList(string departName)
        {
            DbParameter dbParameterDepartCode = DatabaseHelper.Instance.Oper.GetStringDbParameter("departName", 50);
            dbParameterDepartCode.Value = departName;
            return Utils.GetByProc("GD_PROC_ZBYCheckList", dbParameterDepartCode);
        }
    }
}
