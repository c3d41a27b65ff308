/*
 * Counts one user's in-progress work orders for a menu tip badge. System type and flow name come
 * from the tag, which is parsed as "key=value" pairs when it contains "=" and is otherwise taken
 * whole as the system type. Menu parameters can then set flowName and nodeName. Instead of
 * counting rows of built SQL, the method takes the count straight from EventMethod.GetDoingRecord.
 */
using EngineNetComm;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 工单-处理中的工单-消息通知
    /// </summary>
    public class CaseDealNotificationV2 : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            #region 获取参数
            string strSql = "";
            string moduleType = "业务系统";
            string flowName = "";
            string nodeName = "";
            //tag = [xmlHttp: TelnoDex.CaseManageLife.GetDoingBoxNotification,moduleType=业务系统,flowName=]
            if (tag.Contains("="))
            {
                var dic = DBTool.ResolveTagParams(tag);
                if (dic != null)
                {
                    if (dic.ContainsKey("sysType"))
                    {
                        dic.TryGetValue("sysType", out moduleType);
                    }
                    if (dic.ContainsKey("flowName"))
                    {
                        dic.TryGetValue("flowName", out flowName);
                    }
                }
            }
            else
            {
                moduleType = tag;
            }

            // Menu parameters are read after the tag, so their flowName replaces the tag's.
            if (tip.MenuParamArr != null)
            {
                foreach (string strarg in tip.MenuParamArr)
                {
                    string[] pa = strarg.Split('=');

                    if (pa[0] == "flowName")
                    {
                        flowName = pa[1];
                    }
                    else if (pa[0] == "nodeName")
                    {
                        nodeName = pa[1];
                    }
                    else ;
                }
            }
            #endregion
            // No error is checked; whatever GetDoingRecord returns becomes the count. moduleType
            // and flowName are passed without trimming.
            tip.Count = EventMethod.GetDoingRecord(userID.ToString(), moduleType, "",
           "", "", flowName, "", "", "",
             nodeName, "");
            return true;
        }
    }
}
