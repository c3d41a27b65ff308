/*
 * Reads return-request (退单) data for work orders through stored procedures. One call lists the
 * orders visible to a user, chosen by user id, level and department code, and packs them as JSON
 * in a ResultDataTable via Utils.GetByProc. The other returns the raw request rows for one case
 * number via Utils.GetTableByProc.
 */
namespace CitySvr_Biz_MiveLor.Module
{
    class BackGD
    {
        /// <summary>
        /// 获取退单申请工单案件默认过滤所有直接完成的案件(由PDA前台进行筛选)
        /// </summary>
        /// <param name="uid">当前用户ID</param>
        /// <param name="level">用户级别</param>
        /// <param name="departCode">当前用户机构编码</param>
        /// <returns></returns>
        public static CityServer.Lawer.ResultDataTable FetchAllHasApplyTDGDList(int uid, int level, string departCode) {
            System.Data.Common.DbParameter dbp1 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
            dbp1.Value = uid;
            System.Data.Common.DbParameter dbp2 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("level");
            dbp2.Value = level;
            System.Data.Common.DbParameter dbp3 = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("departCode", 50);
            dbp3.Value = departCode;
            return Util.Utils.GetByProc("GD_PROC_GetApplyBackGDList", dbp1, dbp2, dbp3);
        }
        /// <summary>
        /// 获取退单申请信息
        /// </summary>
        /// <param name="ab"></param>
        /// <returns></returns>
        public static System.Data.DataTable GetApplyBackData(CitySvr_Biz_MiveLor.Entity.ApplyBack ab)
        {
            System.Data.Common.DbParameter dbp1 = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("CaseNO", 50);
            dbp1.Value = ab.CaseNO;
            // GetTableByProc returns an empty table rather than null on any failure, so an error
            // and a case with no request look the same to the caller.
            return Util.Utils.GetTableByProc("GD_Proc_GetBackData", dbp1);
        }
    }
}
