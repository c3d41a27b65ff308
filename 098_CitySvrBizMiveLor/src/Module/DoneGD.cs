/*
 * Lists finished work orders for a user by passing level, uid and a shortened department code to
 * one stored procedure through Utils.GetByProc.
 */
namespace CitySvr_Biz_MiveLor.Module
{
    class DoneGD
    {
        /// <summary>
        /// 获取已完成的工单列表sql()
        /// </summary>
        /// <param name="level">登录用户角色 0为管理员  1为维修点管理员(站长) 2为维修人</param>
        /// <param name="uid">维修点ID</param>
        /// <param name="departCode">登录用户机构编码</param>
        /// <returns></returns>
        public static CityServer.Lawer.ResultDataTable GetAllDoneGDList(string level, string uid, string departCode)
        {
            System.Data.Common.DbParameter dbp1 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("level");
            dbp1.Value = level;
            System.Data.Common.DbParameter dbp2 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
            dbp2.Value = uid;
            System.Data.Common.DbParameter dbp3 = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("departCode",50);
            // Only the first three characters are sent, e.g. "42001" becomes "420". A null or
            // shorter code throws here, before the helper's try block can catch it.
            dbp3.Value = departCode.Substring(0, 3); ;

            return Util.Utils.GetByProc("GD_PROC_DoneList", dbp1, dbp2, dbp3);
        }
    }
}
