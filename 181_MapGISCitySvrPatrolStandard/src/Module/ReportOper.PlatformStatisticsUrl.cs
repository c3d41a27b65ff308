/*
 * Wraps one instance call on ReportOper in a static method, packing its string result and the
 * status code and error message it reports into a single ResultsEx<string> reply.
 */
using Robot;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 数据统计报表相关处理
    /// </summary>
    partial class ReportOper
    {
        #region 运维国建系统数据统计情况

        /// <summary>
        /// 获取运维国建系统数据统计情况文档下载地址
        /// </summary>
        /// <param name="dateFrom">起始日期</param>
        /// <param name="dateTo">终止日期</param>
        /// <returns>应答对象</returns>

        public static ResultsEx<string> GetOperationManagementPlatformDataStatisticsExportUrl(string dateFrom, string dateTo)
        {
            var me = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            var repOperate = new ReportOper();
            me.getMe = repOperate.GetOperationManagementPlatformDataStatisticsFromUrl(
                dateFrom, dateTo, out statusCode, out errMsg);
            me.say.statusCode = statusCode; me.say.errMsg = errMsg;
            return me;
        }
        #endregion
    }
}
