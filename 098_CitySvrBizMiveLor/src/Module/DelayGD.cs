/*
 * Does the same for delay (延期) requests as the return-request module does for returns. It lists
 * the delay-request orders visible to a user, fetches the raw delay rows for a case number,
 * fetches request details for one order, and runs the post-approval clean-up procedure. Every
 * method only builds typed DbParameters and hands them to a Utils helper, so error handling and
 * result packing live there.
 */
namespace CitySvr_Biz_MiveLor.Module
{
    class DelayGD
    {
        /// <summary>
        /// 获取延期申请工单案件默认过滤所有直接完成的案件
        /// </summary>
        /// <param name="uid">当前用户ID</param>
        /// <param name="level">用户级别</param>
        /// <param name="departCode">当前用户机构编码</param>
        /// <returns></returns>
        public static CityServer.Lawer.ResultDataTable FetchAllHasApplyYQGDList(int uid, int level, string departCode)
        {
            System.Data.Common.DbParameter dbp1 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
            dbp1.Value = uid;
            System.Data.Common.DbParameter dbp2 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("level");
            dbp2.Value = level;
            System.Data.Common.DbParameter dbp3 = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("departCode", 50);
            dbp3.Value = departCode;
            return Util.Utils.GetByProc("GD_PROC_GetApplyDelayGDList", dbp1, dbp2, dbp3);
        }
        public static System.Data.DataTable GetApplyDelayData(CitySvr_Biz_MiveLor.Entity.ApplyDelay ad) 
        {
            System.Data.Common.DbParameter dbp1 = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("CaseNO", 50);
            dbp1.Value = ad.CaseNO;
            // On any failure this yields an empty DataTable, never null.
            return Util.Utils.GetTableByProc("GD_Proc_GetDelayData", dbp1);
        }
        /// <summary>
        /// type is forwarded unchanged to the procedure; this code does not check its value.
        /// </summary>
        public static CityServer.Lawer.ResultDataTable GetSomeGDApplyTDOrYQDetail(int GDID,int type) 
        {
            System.Data.Common.DbParameter dbp = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("GDID");
            dbp.Value = GDID;
            System.Data.Common.DbParameter dbp2 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("type");
            dbp2.Value = type;
            return Util.Utils.GetByProc("GD_Proc_GetSomeGDApplyTDOrYQDetail", dbp, dbp2);
        }
        /// <summary>
        /// 调用存储过程 审核延期成功后的洗数据
        /// </summary>
        /// <param name="CASENO"></param>
        /// <returns></returns>
        public static int AfterPGCheckDelay(string CASENO) 
        {
            System.Data.Common.DbParameter dbp1 = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("CASENO", 50);
            dbp1.Value = CASENO;
            // Only ResultCode is kept. The error text that OnlyEXECPro puts in ResultMessage is
            // dropped, so callers see success or failure but not why.
            return Util.Utils.OnlyEXECPro("GD_Proc_after_PG_Check_Delay",dbp1).ResultCode;
        }
    }
}
