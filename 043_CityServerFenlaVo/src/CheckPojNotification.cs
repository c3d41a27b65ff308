/*
 * Answers workflow to-do notifications by counting the projects a user still has to check.
 * GetMyNotification splits the tag into a project node and a stage. When the stage lists units, it
 * keeps only those whose group matches one of the user's type-2 groups. For '施工管理' it takes the
 * order field from the user's type-1 group. It then asks ProManageOper.GetProData for the matching
 * total and writes that number into tip.Count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CityWorkFlow.Module;
using CityServer.Lawer;
using Robot;

namespace CityServer.FenlaVo
{
    /// <summary>
    /// 工程审核代办回调
    /// </summary>
    public class CheckPojNotification : INewTaskNotification
    {
        /// <summary>
        /// 通知必须实现该接口
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="tag">自定义的标志类型,我们的数据为工程节点-工程阶段,如: 竣工管理-竣工初审</param>
        /// <param name="tip">自定义提示信息，如代办的数量或者其它特殊的说明等</param>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {

            // The tag is either node-stage or node-stage|unit:group;unit:group. tagArray[0] is
            // always the node; a tag with more than one '-' leaves proStage empty.
            string[] tagArray = tag.Split('-');
            int totalRcdNum = 0;

            ProManageOper proManage = new ProManageOper();
            string proNode = tagArray[0];
            string unitName = "";
            string proStage = tagArray.Length == 2 ? tagArray[1] : "";
            // Example: the stage '竣工初审|A:G1;B:G2' for a user who belongs to group G2 gives
            // proStage '竣工初审' and unitName 'B'. Every unit entry needs a ':', because
            // Split(':')[1] throws without one.
            if (proStage.IndexOf('|') > -1)
            {
                string[] units = proStage.Split('|')[1].Split(';');
                proStage = proStage.Split('|')[0];

                List<string> groupnames=new List<string>();

                string sql = string.Format("SELECT G.名称 FROM FLOW_USERS T JOIN FLOW_USER_ROLE R ON T.用户ID = R.用户ID " +
                                           "JOIN FLOW_GROUPS G ON R.机构ID = G.机构ID " +
                                           "WHERE T.用户ID = {0} AND G.类型 = 2", userID);
                string errMsg;
                var groupnamesdt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql,out errMsg);
                foreach (DataRow dataRow in groupnamesdt.Rows)
                {
                    groupnames.Add(DBTool.ToString(dataRow["名称"]));
                }

                foreach (string pair in units)
                {
                    // Group names are matched exactly. Matching units are collected with a
                    // trailing comma, which the Trim(',') below removes, so 'A' and 'B' end up as
                    // 'A,B'.
                    if(groupnames.IndexOf(pair.Split(':')[1])>-1)
                        unitName += pair.Split(':')[0] + ",";
                } 
                unitName = unitName.Trim(',');
            }
            else if (tagArray.Length == 2)
            {
                proStage = tagArray[1];
            }
            // isCheck '1' and region '0' are fixed filter values handed to GetProData unchanged.
            string isCheck = "1";
            string region = "0";
            string orderField = "";
            string userLoginName = WorkFlowSupport.GetUserInfoByUserID(userID).UserLoginName;
            // For '施工管理' the name of the user's type-1 group becomes orderField. ExecuteScalar
            // returns only the first row, so when the user has several such groups, only one of
            // them is used.
            if (proNode == "施工管理")
            {
                string sql = string.Format("SELECT G.名称 FROM FLOW_USERS T JOIN FLOW_USER_ROLE R ON T.用户ID = R.用户ID " +
                                              "JOIN FLOW_GROUPS G ON R.机构ID = G.机构ID " +
                                              "WHERE T.用户ID = {0} AND G.类型 = 1", userID);
                string errMsg;
                orderField = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));
            }
            // The final completion stage '竣工终审' is counted with an empty login name instead of the
            // user's own.
            if (proNode == "竣工管理" && proStage == "竣工终审")
                userLoginName = "";

            string statusCode;
            string proErrMsg;
            // Only totalRcdNum is used from this call. statusCode and proErrMsg are not read, and
            // the method returns true whatever GetProData reports.
            proManage.GetProData(proNode, proStage, "", userLoginName, isCheck, "", "", "",
                unitName, "", "", -1, -1, "", "", region, "", 0, "", orderField,
                "", "", out totalRcdNum, out statusCode, out proErrMsg);
            tip.Count = totalRcdNum;
            return true;

        }
    }

}
