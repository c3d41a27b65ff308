/*
 * Reads hazard-rectification records from the database for display and for a mobile client, looks
 * up a DingTalk user, stores a responsible-person image, and lists geolocated projects with
 * today's clock-ins. GetProjectInfo builds one YHModal from the event row, the rectification
 * work-order row and the earliest matching history records. GetProjectInfoList resolves a DingTalk
 * login code to a user name through GetDDUserId, finds that team's cases still lacking a 劳务责任人,
 * and calls GetProjectInfo for each. UploadImg fills 劳务责任人 with a stored file path, which removes
 * the case from later GetProjectInfoList results. Every query is built by string concatenation,
 * with inputs passed through SqlText first.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityServer.IxreDex.Model;
using CityWorkFlow.FlowCenter.Transact;
using CityWorkFlow.FlowCenter.WorkFlow;
using MelveTec.WorkFlowModel;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web.UI;

namespace CityServer.IxreDex.DAL
{
    public class YHOper
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null input returns null, which concatenates into the SQL as an empty
        /// string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Fills as much of the result as possible before an exception. Because res.data is
        /// assigned after the catch, the returned data is never null, even when errMsg is set. The
        /// only early return, a missing event row, leaves data null.
        /// </summary>
        public ResModal GetProjectInfo(string caseNo, string flowName, string eventNo)
        {
            ResModal res = new ResModal();

            YHModal info = new YHModal();
            try
            {
                caseNo = SqlText(caseNo);
                eventNo = SqlText(eventNo);
                string flowNameSql = SqlText(flowName);
                string sql = "select * from 隐患上报事件表 where 事件编号 = '" + eventNo + "'";
                DataTable dtHdsbsj = DataBaseHelper.ExecuteDataTable(sql);
                // The event row is required. Without it, errMsg is set and the method returns
                // before res.data is assigned.
                if (dtHdsbsj == null || dtHdsbsj.Rows.Count < 1)
                {
                    res.errMsg = "获取事件数据失败";
                    return res;
                }

                info.zgcs = DBTool.ToString(dtHdsbsj.Rows[0]["整改措施"]);
                info.projectName = DBTool.ToString(dtHdsbsj.Rows[0]["工程名称"]);
                info.projectAddress = DBTool.ToString(dtHdsbsj.Rows[0]["工程地点"]);
                info.duiwu = DBTool.ToString(dtHdsbsj.Rows[0]["劳务分包队伍"]);
                info.yhms = DBTool.ToString(dtHdsbsj.Rows[0]["隐患描述"]);
                info.zgcs = DBTool.ToString(dtHdsbsj.Rows[0]["整改措施"]);
                info.reportMan = DBTool.ToString(dtHdsbsj.Rows[0]["上报人名称"]);
                info.reportDepart = DBTool.ToString(dtHdsbsj.Rows[0]["上报人部门"]);
                // 上报时间 is converted without a null check. A DBNull value throws here, and the
                // catch returns a partially filled info with an error message.
                info.reportTime = Convert.ToDateTime(dtHdsbsj.Rows[0]["上报时间"]).ToString("yyyy年MM月dd日");
                info.lwzzrName = DBTool.ToString(dtHdsbsj.Rows[0]["劳务分包队伍"]);
                info.kf = DBTool.ToString(dtHdsbsj.Rows[0]["扣分数"]);
                info.cfje = DBTool.ToString(dtHdsbsj.Rows[0]["施工队处罚金额"]);
                info.cfjexmb = DBTool.ToString(dtHdsbsj.Rows[0]["项目部处罚金额"]);
                info.planTime = DBTool.ToString(dtHdsbsj.Rows[0]["整改期限"]);
                // 整改期限 is optional. It is reformatted only when present, so an empty deadline
                // stays empty.
                if(!string.IsNullOrWhiteSpace(info.planTime))
                {
                    info.planTime = Convert.ToDateTime(info.planTime).ToString("yyyy年MM月dd日");
                }
                // The current activity of the case decides whether the rectification fields below
                // are shown.
                string sql1 = "select 活动名称 from FLOWDOINGCASE where 案件编号 = '" + caseNo + "'";
                string nodeName = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql1));

                string sql0 = "select * from 隐患整改工单表 where 工单编号 = '" + caseNo + "'";
                DataTable dtZg = DataBaseHelper.ExecuteDataTable(sql0);
                // While the case sits at either confirmation node, the rectification text, image
                // and responsible person are blanked, even if a rectification row exists.
                if (!string.IsNullOrWhiteSpace(nodeName) && (nodeName == "项目部经理确认" || nodeName=="安质处领导确认"))
                {
                    info.zgsm = "";
                    info.zgImg = ""; 
                    info.lwzzr = "";
                }
                else
                {
                    // With no rectification row, the deadline is cleared as well, so the caller
                    // sees no plan time at all.
                    if (dtZg == null || dtZg.Rows.Count < 1)
                    {
                        info.zgsm = "";
                        info.zgImg = "";
                        info.planTime = "";
                        info.lwzzr = "";

                    }
                    else
                    {
                        info.zgsm = DBTool.ToString(dtZg.Rows[0]["整改说明"]);
                        info.zgImg = DBTool.ToString(dtZg.Rows[0]["整改照片"]);
                        info.lwzzr = DBTool.ToString(dtZg.Rows[0]["劳务责任人"]);
                        info.planTime = !string.IsNullOrWhiteSpace(info.planTime) ? Convert.ToDateTime(info.planTime).ToString("yyyy年MM月dd日") : "";
                    }
                }

                // Each history lookup takes the earliest record, because of ascending 操作时间 with
                // top 1, for the given case, flow and node where 移交方向 = '1'. A missing record
                // yields an empty string, and the matching time is then left empty rather than
                // parsed.
                info.jlMan = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作人名称 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '项目部经理确认' and 移交方向 = '1' order by 操作时间"));
                info.jlTime = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作时间 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '项目部经理确认' and 移交方向 = '1' order by 操作时间"));
                info.jlTime = !string.IsNullOrWhiteSpace(info.jlTime) ? Convert.ToDateTime(info.jlTime).ToString("yyyy年MM月dd日") : "";
                info.jlDepartment = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作人部门 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '项目部经理确认' and 移交方向 = '1' order by 操作时间"));
                info.jlspMan = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作人名称 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '项目部经理审批' and 移交方向 = '1' order by 操作时间"));
                info.jlspTime = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作时间 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '项目部经理审批' and 移交方向 = '1' order by 操作时间"));
                info.jlspTime = !string.IsNullOrWhiteSpace(info.jlspTime) ? Convert.ToDateTime(info.jlspTime).ToString("yyyy年MM月dd日") : "";
                info.jlspDepartment = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作人部门 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '项目部经理审批' and 移交方向 = '1' order by 操作时间"));

                // The 安质处 leader fields and hasImgForAz are set only for these two flow names. For
                // any other flow they keep their defaults.
                if(flowName == "隐患整改流程_安质处" || flowName == "隐患整改流程_安质处领导")
                {
                    info.ldMan = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作人名称 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '安质处领导确认' and 移交方向 = '1' order by 操作时间"));
                    info.ldTime = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作时间 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '安质处领导确认' and 移交方向 = '1' order by 操作时间"));
                    info.ldTime = !string.IsNullOrWhiteSpace(info.ldTime) ? Convert.ToDateTime(info.ldTime).ToString("yyyy年MM月dd日") : "";
                    info.ldspMan = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作人名称 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '项目部经理审批' and 移交方向 = '1' order by 操作时间"));
                    info.ldspTime = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作时间 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '项目部经理审批' and 移交方向 = '1' order by 操作时间"));
                    info.ldspTime = !string.IsNullOrWhiteSpace(info.ldspTime) ? Convert.ToDateTime(info.ldspTime).ToString("yyyy年MM月dd日") : "";
                    info.hasImgForAz = true;
                }

                // sgy and xmb come from the earliest forwarded 隐患整改 record: the operator's name
                // and that operator's department.
                info.sgy = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作人名称 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '隐患整改' and 移交方向 = '1' order by 操作时间"));
                info.xmb = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 操作人部门 from 工单历史操作记录表 where 工单编号 = '" + caseNo + "' and 流程名称 ='" + flowNameSql + "' and 节点名称 = '隐患整改' and 移交方向 = '1' order by 操作时间"));

                string sqlFbInfo = "select * from 隐患上报条款表 where 工单编号 = '" + caseNo + "'";
                DataTable dtFbInfo = DataBaseHelper.ExecuteDataTable(sqlFbInfo);
                List<string> fbList = new List<string>();
                if (dtFbInfo != null && dtFbInfo.Rows.Count > 0)
                {
                    // Builds a numbered clause summary. Two rows (A, B) and (C, D) produce
                    // "1、A-B；2、C-D；".
                    for(int i=0;i< dtFbInfo.Rows.Count; i++)
                    {
                        string temp = (i + 1) + "、" + DBTool.ToString(dtFbInfo.Rows[i]["一级条款"]) + "-" + DBTool.ToString(dtFbInfo.Rows[i]["三级条款"])+"；";
                        info.fbInfo += temp;
                    }
                }
            }
            catch (Exception ex)
            {
                res.errMsg = "异常消息：" + ex.Message;
            }

            res.data = info;
            return res;
        }


        /// <summary>
        /// Requires a DingTalk login code. With no code, or no matching flow_users row, it returns
        /// an empty result without an error. A DingTalk failure is thrown by GetDDUserId and ends
        /// up in errMsg.
        /// </summary>
        public ProjectInfoModal GetProjectInfoList(string code)
        {
            ProjectInfoModal res = new ProjectInfoModal();

            Logger.Append(DateTime.Now,"获取劳务责任人信息","GetProjectInfoList",1.0,"开始","code:"+code,DBTool.GetClientIP());
            try
            {
                string userName = "";
                List<YHModal> yhlist = new List<YHModal>();
                if(!string.IsNullOrWhiteSpace(code))
                {
                    //获取手机端传过来的用户信息
                    string ddId = GetDDUserId(code);
                    string sql02 = "select 名称 from flow_users where ddid = '" + SqlText(ddId) + "'";
                    userName = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql02));                   
                }

                // userName is the value matched against 劳务分包队伍, so a user only sees their own
                // team's cases.
                if (string.IsNullOrWhiteSpace(userName)) return res;
                // Selects cases whose latest 项目部经理确认 history record was forwarded (移交方向 = '1'),
                // whose 劳务责任人 is still empty, and whose event is not marked deleted.
                string sql = "select A.事件编号,B.流程名称,C.工单编号 from 隐患上报事件表 A join 工单流程状态表 B on A.事件编号 = B.事件编号 join \r\n" +
                            "                                  隐患整改工单表 C on B.工单编号 = C.工单编号 \r\n" +
                            "                                  where C.工单编号 in (select M.工单编号 from 工单历史操作记录表 M join\r\n" +
                            "                                 ( select 工单编号,max(操作时间) as Time from 工单历史操作记录表 where 节点名称 = '项目部经理确认' group by 工单编号) N\r\n" +
                            "                                 on M.工单编号 = N.工单编号 and M.操作时间 = N.Time where M.移交方向 = '1' ) and A.劳务分包队伍 = '" + SqlText(userName) + "' \r\n" +
                            "                                 and (C.劳务责任人 is NULL or C.劳务责任人 = '') and (A.是否删除 is NULL or A.是否删除 <> '1')";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);

                foreach(DataRow row in dt.Rows)
                {
                    string caseNo = DBTool.ToString(row["工单编号"]);
                    string eventCode = DBTool.ToString(row["事件编号"]);
                    string nodeName = DBTool.ToString(row["流程名称"]);
                    // The 流程名称 column is passed as GetProjectInfo's flowName. Its return always
                    // carries data here, because the event row came from the same join, so caseNo
                    // can be set without a null check.
                    ResModal retm = GetProjectInfo(caseNo,nodeName, eventCode);
                    retm.data.caseNo = caseNo;
                    yhlist.Add(retm.data);
                }    
                res.data = yhlist;

            }
            catch (Exception ex)
            {
                res.errMsg = ex.Message;
            }
            return res;
        }

        /// <summary>
        /// Exchanges a DingTalk login code for a user id. It gets an access token, then posts
        /// {"code": ...} as JSON to the getuserinfo endpoint.
        /// </summary>
        public string GetDDUserId(string code)
        {
            DingDingOper oper = new DingDingOper();
            string access_token = oper.GetToken();
            string url = "https://oapi.dingtalk.com/topapi/v2/user/getuserinfo?access_token=" + access_token;
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/json";
            CodeModal ecode = new CodeModal();
            ecode.code = code;
            string content = JsonConvert.SerializeObject(ecode);
            byte[] requestBytes = Encoding.UTF8.GetBytes(content);
            Stream requestStream = request.GetRequestStream();
            requestStream.Write(requestBytes, 0, requestBytes.Length);
            requestStream.Close();
            WebResponse response = request.GetResponse();
            StreamReader STFS = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
            string resultsContent = STFS.ReadToEnd();
            STFS.Close();
            UserInfoModal2 retInfo = JsonConvert.DeserializeObject(resultsContent, typeof(UserInfoModal2)) as UserInfoModal2;
            // A non-zero errcode is logged with the raw response and thrown, so callers never
            // receive a user id on failure.
            if (retInfo.errcode != 0)
            {
                Logger.Append(DateTime.Now, "获取劳务责任人信息", "GetProjectInfoList", 1.0, "获取ddId", "错误:" + resultsContent, DBTool.GetClientIP());
                throw new Exception(retInfo.errmsg);
            }
 
            Logger.Append(DateTime.Now, "获取劳务责任人信息", "GetProjectInfoList", 1.0, "获取ddId", "返回:" + resultsContent, DBTool.GetClientIP());
            // result.userid is read only after errcode is 0. It is what GetProjectInfoList matches
            // against flow_users.ddid.
            return retInfo.result.userid;
        }

        /// <summary>
        /// Returns an empty string on success; otherwise it returns the validation message, the
        /// storage error or the exception message.
        /// </summary>
        public string UploadImg(string caseNo,string name,string data)
        {
            string errMsg = "";
            try
            {
                // Rejects names containing characters invalid in file names. A null name passes
                // and yields a file called ".png".
                if (name != null && name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    errMsg = "文件名称无效";
                    return errMsg;
                }
                // data must be Base64. Malformed input throws FormatException, which the catch
                // returns as the message.
                byte[] shpFileBuf = Convert.FromBase64String(data);
                // A new GUID folder per upload keeps files apart even when the same name is used
                // repeatedly for one case.
                string hdfile = "/隐患整改工单表/劳务责任人/" + Guid.NewGuid().ToString() + "/"+name+".png";
                FileDownload.FileCenter.AddFile(shpFileBuf, hdfile,true,out errMsg);
                // The database is updated only when storage reported no error, so 劳务责任人 never
                // points at a file that failed to save.
                if (string.IsNullOrWhiteSpace(errMsg))
                {
                    string sql = "update 隐患整改工单表 set 劳务责任人 = '" + SqlText(hdfile) + "' where 工单编号 = '" + SqlText(caseNo) + "'";
                    DataBaseHelper.ExecuteNonQuery(sql);
                }

            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return errMsg;
        }

        /// <summary>
        /// Returns only projects not marked deleted that have a non-empty 坐标. Exceptions are not
        /// caught here.
        /// </summary>
        public List<ProjectInfoPositionModal> GetProjectInfoAndPosition()
        {
            List<ProjectInfoPositionModal> res = new List<ProjectInfoPositionModal>();
            string sql = "select * from 工程台账表 where (是否删除 is NULL  or 是否删除 <> '1') and 坐标 is not NULL and 坐标 <> ''";
            DataTable dtPI = DataBaseHelper.ExecuteDataTable(sql);
            foreach(DataRow row in dtPI.Rows)
            {
                ProjectInfoPositionModal temp = new ProjectInfoPositionModal();
                temp.code = DBTool.ToString(row["工程编码"]);
                temp.projectName = DBTool.ToString(row["工程名称"]);
                temp.position = DBTool.ToString(row["坐标"]);
                temp.xmb = DBTool.ToString(row["项目部"]);
                temp.sgy = DBTool.ToString(row["施工员"]);
                temp.status = DBTool.ToString(row["工程状态"]);

                // Queries today's clock-ins once per project. The fzr and xms outputs are received
                // but not used.
                StatisticalOper oper = new StatisticalOper();
                Results<ClockIn> clocklist = new Results<ClockIn>();
                string fzr = "", xms = "";
                clocklist.getMe = oper.GetClockInToday(temp.code, out fzr, out xms);
                // Only the first result's members value is kept as the project's clockMembers.
                temp.clockMembers = DBTool.ToString(clocklist.getMe[0].members);
                res.Add(temp);
            }
            return res;
        }
    }
}
