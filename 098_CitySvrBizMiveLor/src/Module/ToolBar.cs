/*
 * Static helpers behind toolbar requests: reading one monthly work-order indicator from a stored
 * procedure, converting up to three comma-separated image URLs to Base64, and listing
 * data-dictionary values under a named node as JSON. No state is shared between the methods.
 */
using System;
using System.Linq;
using System.Data;
using Robot;
using CityServer.Lawer;
using Utils = CitySvr_Biz_MiveLor.Util.Utils;
using CitySvr_Biz_MiveLor.Util;
using Newtonsoft.Json;

namespace CitySvr_Biz_MiveLor.Module
{
    /// <summary>
    /// 工具栏
    /// </summary>
    class ToolBar
    {
        /// <summary>
        /// 获取任意组织任意人本月工单监控指标
        /// </summary>
        public static ResultWithoutData GetCurrentMonthIndex(int GDID,string qxzName)
        {
            // These defaults are what the caller gets when the table is null or has no rows.
            ResultWithoutData result = new ResultWithoutData();
            result.ResultCode = -1;
            result.ResultMessage = "存储过程执行错误！";
            System.Data.Common.DbParameter dGDID = DatabaseHelper.Instance.Oper.GetIntDbParameter("GDID");
            dGDID.Value = GDID;
            System.Data.Common.DbParameter dDwmc = DatabaseHelper.Instance.Oper.GetStringDbParameter("qxzName",50);
            dDwmc.Value = qxzName;
            DataTable dt= Utils.GetTableByProc("GetGDCurrentMonthIndex", dGDID,dDwmc);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The indicator travels in ResultCode, not in a data field: the first cell of the
                // first row is converted with Convert.ToInt32 and the message is cleared.
                result.ResultCode = Convert.ToInt32(dt.Rows[0][0]);
                result.ResultMessage = "";
            }
            return result;
        }
        /// <summary>
        /// 将图片地址转为Base64字符串
        /// </summary>
        /// <param name="imgUrl">图片url地址</param>
        public static ResultWithoutData ImgToBase64String(string imgUrl)
        {
            ResultWithoutData result = new ResultWithoutData();
            string error="";
            string imgStr = "";
            string[] urlList = imgUrl.Split(',');
            // At most three URLs are converted; for "a,b,c,d" only a, b and c are processed, each
            // followed by a comma, so the message ends with a trailing comma.
            for (int i = 0; i < urlList.Length && i<3; i++)
            {
                imgStr = imgStr + Utils.ImgToBase64String(urlList[i], out error) + ",";
                // The first failing URL stops the loop, and the partly built string is dropped in
                // favour of that error with -400.
                if (!string.IsNullOrEmpty(error))
                {
                    break;
                }
            }
            if (string.IsNullOrEmpty(error))
            {
                result.ResultCode = 200;
                result.ResultMessage = imgStr;
            }
            else
            {
                result.ResultCode = -400;
                result.ResultMessage = error;
            }
            return result;
        }

        public static ResultData<string> GetDicByName(string nodeName) {
            ResultData<string> result = new ResultData<string>();

            try {
                string errorMsg = string.Empty;
                // Null becomes an empty name and each single quote is doubled, so a'b becomes a''b
                // inside the quoted SQL literal.
                string safeNodeName = (nodeName ?? string.Empty).Replace("'", "''");
                // The subquery picks one NODEID whose NODENAME matches, then every row with that
                // node as PARENTID supplies a NODEVALUE; an unknown name gives an empty table.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select [NODEVALUE] from [SYSDATADICTIONARY] where [PARENTID]=(select top(1) [NODEID] from [SYSDATADICTIONARY] where  [NODENAME]='"+safeNodeName+"')");
                if (dt != null) {
                    // The whole table becomes one JSON string, added as a single DataList entry.
                    result.DataList.Add(JsonConvert.SerializeObject(dt));
                    result.Success();
                    return result;
                }
                else {
                    result.Exception(new Exception(errorMsg));
                    return result;
                }
            }
            catch (Exception ex) {
                result.Exception(ex);
                return result;
            }
        }
    }
}
