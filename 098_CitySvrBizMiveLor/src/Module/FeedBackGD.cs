/*
 * Reads the feedback history of a work order and records the area and material used on a case,
 * each by one stored procedure call through Utils. The one-argument fetch is a shortcut for the
 * two-argument one with the image-path flag set to 0.
 */
namespace CitySvr_Biz_MiveLor.Module
{
    /// <summary>
    /// 工单反馈
    /// </summary>
    public class FeedBackGD
    {
        /// <summary>
        /// 获取某一个工单 的所有反馈信息
        /// </summary>
        /// <param name="GDID"></param>
        /// <returns></returns>
        public static CityServer.Lawer.ResultDataTable FetchSomeGDAllFeedBack(int GDID) 
        {
            return FetchSomeGDAllFeedBack(GDID,0);
        }
        /// <summary>
        /// 获取某一个工单 的所有反馈信息
        /// isImgFullPath:图片路径形式
        /// </summary>
        /// <param name="GDID"></param>
        /// <param name="isImgFullPath"></param>
        /// <returns></returns>
        public static CityServer.Lawer.ResultDataTable FetchSomeGDAllFeedBack(int GDID, int isImgFullPath) 
        {
            System.Data.Common.DbParameter dbp1 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("GDID");
            dbp1.Value = GDID;
            // The flag travels as the int parameter fullPath; any value is passed through
            // unchecked.
            System.Data.Common.DbParameter dbp2 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("fullPath");
            dbp2.Value = isImgFullPath;
            return Util.Utils.GetByProc("GD_PROC_GetSomeGDAllFB", dbp1, dbp2);
        }
        /// <summary>
        /// Writes the case number, area and material for a case. Success or failure, with the error
        /// text, comes back in the ResultWithoutData from OnlyEXECPro rather than as an exception.
        /// </summary>
        public static CityServer.Lawer.ResultWithoutData AddInfo(CitySvr_Biz_MiveLor.Entity.AreaAndMaterial info)
        {
            System.Data.Common.DbParameter dbp1 = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("caseNO", 50);
            dbp1.Value = info.caseNO;
            System.Data.Common.DbParameter dbp2 = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("area", 200);
            dbp2.Value = info.propertyOrArea;
            System.Data.Common.DbParameter dbp3 = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("material", 500);
            dbp3.Value = info.material;
            return Util.Utils.OnlyEXECPro("GD_Proc_AddAreaAndMaterial", dbp1, dbp2, dbp3);
        }
    }
}
