/*
 * Turns submissions from the WeChat official account into workflow cases and related records. It
 * handles a household-meter installation application, a secondary-supply or no-negative-pressure
 * approval, meter rows, the attachment node, and status lookup. Each entry point checks the
 * incoming TableValue list, fills a CaseInfo and FlowNodeMeta, and passes them to a workflow
 * service. Failures come back as an error string instead of an exception. Attachment names are
 * mapped to paths under BufFilePath's upload folder and checked by IsInUploadFolder. The files are
 * then fetched on background threads by DownLoadUrlImg, so the stored paths can exist before the
 * files do.
 */
using System;
using System.Net;
using System.IO;
using System.Collections.Generic;
using TelnoDex;
using Robot;
using CityServer.Lawer;
using PelraRel;
using System.Threading;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer.Base;
using CityServer.ZenreNo;
using System.Linq;
using MelveTec.WorkFlowDotNet.Utility;
using CityServer.LogManager;

namespace PelraRel_WeiXin
{
    /// <summary>
    /// Stateless helper: every member is static, and the only shared resources are the
    /// DatabaseHelper singleton and the upload folder on disk.
    /// </summary>
    class WXManageOper
    {
        /// <summary>
        /// Returns the new case number in applyNo, or an error text with applyNo cleared. 工程名称,
        /// 工程地址, 申报业务类型 and 业务性质 are required. The last two must each equal exactly one NODENAME in
        /// the data dictionary of the same name.
        /// </summary>
        internal static WXRet WatermeterPojApply(List<TableValue> values)
        {
            WXRet result = new WXRet();
            result.errMsg = "";
            result.applyNo = "";
            try
            {
                // The raw input is logged before any check, so rejected requests also leave a log
                // entry.
                Logger.Append(DateTime.Now, "微信公众号户表报装申请", "WatermeterPojApply", 1, "初始信息记录", Newtonsoft.Json.JsonConvert.SerializeObject(values), DBTool.GetClientIP());
                if (values == null || values.Count == 0)
                {
                    throw new Exception("申请信息不能为空");
                }
                    // A fresh list is built so only the fields added below reach the event table;
                    // any other field the caller sent is dropped.
                    List<TableValue> newValues = new List<TableValue>();
                // The query gathers every value with this name and [0] below keeps the first, so a
                // repeated field name uses its first occurrence.
                var gcmcValue = (from item in values where item.FieldName == "工程名称" select item.FieldValue).ToList();
                if (gcmcValue == null || gcmcValue.Count == 0)
                {
                    throw new Exception("工程名称不能为空");
                }
                string gcmc = gcmcValue[0];
                if (string.IsNullOrWhiteSpace(gcmc))
                {
                    throw new Exception("工程名称不能为空");
                }
                var gcdzValue = (from item in values where item.FieldName == "工程地址" select item.FieldValue).ToList();
                if (gcdzValue == null || gcdzValue.Count == 0)
                {
                    throw new Exception("工程名称不能为空");
                }
                string gcdz = gcdzValue[0];
                if (string.IsNullOrWhiteSpace(gcdz))
                {
                    throw new Exception("工程地址不能为空");
                }
                var ssfeValue = (from item in values where item.FieldName == "申报业务类型" select item.FieldValue).ToList();
                if (ssfeValue == null || ssfeValue.Count == 0)
                {
                    throw new Exception("申报业务类型不能为空");
                }
                string biz = ssfeValue[0];
                if (string.IsNullOrWhiteSpace(biz))
                {
                    throw new Exception("申报业务类型不能为空");
                }
                // Count != 1 rejects a value absent from the dictionary and also a value listed
                // there more than once.
                var bizOld = (from item in WorkFlowSupport.getDataDict("申报业务类型") where item.NODENAME == biz select item.NODENAME).ToList();
                if (bizOld == null || bizOld.Count != 1)
                {
                    throw new Exception("申报业务类型传入不正确");
                }
                var ssqzValue = (from item in values where item.FieldName == "业务性质" select item.FieldValue).ToList();
                if (ssqzValue == null || ssqzValue.Count == 0)
                {
                    throw new Exception("业务性质不能为空");
                }
                string type = ssqzValue[0];
                if (string.IsNullOrWhiteSpace(type))
                {
                    throw new Exception("业务性质不能为空");
                }
                var typeOld = (from item in WorkFlowSupport.getDataDict("业务性质") where item.NODENAME == type select item.NODENAME).ToList();
                if (typeOld == null || typeOld.Count != 1)
                {
                    throw new Exception("业务性质传入不正确");
                }
                // Reporter department, reporter name and report time are fixed by the server, not
                // taken from the caller.
                newValues.Add(new TableValue("上报人部门", "平台管理员"));
                newValues.Add(new TableValue("上报人名称", "微信公众号"));
                newValues.Add(new TableValue("上报时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                newValues.Add(new TableValue("申报业务类型", biz));
                newValues.Add(new TableValue("业务性质", type));
                newValues.Add(new TableValue("工程地址", gcdz));
                newValues.Add(new TableValue("工程名称", gcmc));
                // Optional fields default to an empty string and are still added, so the record
                // always gets these four columns.
                string sbrxm = "";
                var sbrxmValue = (from item in values where item.FieldName == "用户名称" select item.FieldValue).ToList();
                if (sbrxmValue != null && sbrxmValue.Count > 0)
                {
                    sbrxm = sbrxmValue[0];
                }
                newValues.Add(new TableValue("申报人姓名", sbrxm));
                string bzbz = "";
                var bzbzValue = (from item in values where item.FieldName == "报装备注" select item.FieldValue).ToList();
                if (bzbzValue != null && bzbzValue.Count > 0)
                {
                    bzbz = bzbzValue[0];
                }
                newValues.Add(new TableValue("报装备注", bzbz));
                string lxrxm = "";
                var lxrxmValue = (from item in values where item.FieldName == "联系人姓名" select item.FieldValue).ToList();
                if (lxrxmValue != null && lxrxmValue.Count > 0)
                {
                    lxrxm = lxrxmValue[0];
                }
                newValues.Add(new TableValue("联系人姓名", lxrxm));
                string lxrdh = "";
                var lxrdhValue = (from item in values where item.FieldName == "联系人电话号码" select item.FieldValue).ToList();
                if (lxrdhValue != null && lxrdhValue.Count > 0)
                {
                    lxrdh = lxrdhValue[0];
                }
                newValues.Add(new TableValue("联系人电话号码", lxrdh));
                // First of two steps: PostEventData stores the event under BizCode HBBZ with flow
                // 户表报装流程 and node 报装申请. Its event number is needed by the handover step below.
                ProjectManageREST server = new ProjectManageREST();
                EventInfoPostParam epp = new EventInfoPostParam();
                epp.BizCode = "HBBZ";
                epp.EventName = "户表报装申请";
                epp.TableName = "户表报装申请";
                FlowInfoPostParam fipp = new FlowInfoPostParam();
                CaseInfo info = new CaseInfo();
                info.BizCode = epp.BizCode;
                info.EventMainTable = epp.TableName;
                info.EventName = epp.EventName;
                info.FlowName = "户表报装流程";
                info.NodeName = "报装申请";
                // The submitting user id is a fixed 290 here, unlike TwoSuppliesWork_BH, which
                // looks its user up by name.
                info.UserID = 290;
                FlowNodeMeta meta = new FlowNodeMeta();
                meta.Values = newValues;
                fipp.caseInfo = info;
                fipp.flowNodeMeta = meta;
                epp.DataParam = fipp;
                Results<string> results = server.PostEventData(epp);
                // A non-blank errMsg in the response counts as failure, and its text becomes the
                // returned error.
                if (results == null || !string.IsNullOrWhiteSpace(results.say.errMsg))
                {
                    throw new Exception(results.say.errMsg);
                }
                // Element 1 of getMe is taken as the event number; it links the handover and the
                // 申请来源 update to this event.
                string theEventNumber = results.getMe[1];



                // The tree is expected to hold the second node's users at
                // ChildNodes[0].ChildNodes[0].ChildNodes; a null tree aborts the application.
                TreeNodeSerializable nodeTree = TelnoDex.WorkFlowManageOper.WFGetSecondNodeMenTreeByStation("户表报装流程", "", "");
                if (nodeTree == null)
                {
                    throw new Exception("网络不通，请联系管理员");
                }
                string mcdwStr = "";
                // Any failure in this block is swallowed, such as a missing tree level or a Value
                // without '/'. mcdwStr then stays empty, and the handover goes ahead without
                // undertakers.
                try
                {
                    // Accepted handler names come from dictionary entry 微信报装受理人 as a
                    // comma-separated list; a blank entry falls back to the built-in list below.
                    string mcDwsStr = WorkFlowSupport.getDataDictValue("微信报装受理人");
                    if (string.IsNullOrWhiteSpace(mcDwsStr))
                    {
                        mcDwsStr = "张一,王二,admin,李三,赵四";
                    }
                    string[] mcDws = mcDwsStr.Split(',');
                    List<string> uidList = new List<string>();
                    // Matching is exact on node Text; for a match, the part after the first '/' in
                    // Value is kept as the user id. For example, a Value of "a/15" adds "15".
                    foreach (var item in nodeTree.ChildNodes[0].ChildNodes[0].ChildNodes)
                    {
                        var name = item.Text;
                        if (mcDws.Contains(name))
                        {
                            uidList.Add(item.Value.Split('/')[1]);
                        }
                    }
                    // For example, ids 15 and 22 become "15,22", which is written into
                    // Undertakeman and echoed in the success log.
                    mcdwStr = string.Join(",", uidList);
                }
                catch
                {

                }

                // The same CaseInfo object is reused with the event code, Direction 1 and IsCreate
                // 1 added, so flow, node, table and user id carry over into the handover.
                FlowInfoPostParam fipp2 = new FlowInfoPostParam();
                info.Direction = 1;
                info.EventCode = theEventNumber;
                info.IsCreate = 1;
                info.Undertakeman = mcdwStr;
                fipp2.caseInfo = info;
                ProjectApproval service = new ProjectApproval();
                string pcode = "";
                string message = "";
                // Only a blank return counts as failure here; message and pcode are not inspected.
                // The returned case number is what the caller receives as applyNo.
                string applyNo = service.CaseHandOver(fipp2, out message, out pcode);
                if (string.IsNullOrWhiteSpace(applyNo))
                {
                    throw new Exception("网络不通，请联系管理员");
                }
                string addre = "";
                // The 申请来源 column is created on first use, so the update below works on a table
                // that lacks it.
                if (!DatabaseHelper.Instance.ExistColumn("户表报装申请", "申请来源", ref addre))
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { "户表报装申请" }, new string[] { "申请来源" }, new string[] { "varchar(50)" }, ref addre);
                }
                // Marks the new row, found by its event number, as coming from the official
                // account.
                string sqlupdateinfo = "update 户表报装申请 set 申请来源='微信公众号' where 事件编号='" + theEventNumber + "'";
                DatabaseHelper.Instance.ExecuteNonQuery(sqlupdateinfo);
                // Pushes the initial status 待审核 back to the WeChat side under the case number.
                PelraRel.WorkFlowManageOper.SyncState2WX(applyNo, "待审核");
                
                result.errMsg = "";
                result.applyNo = applyNo;
                // The success log records the case number and the resolved undertaker ids in
                // brackets.
                Logger.Append(DateTime.Now, "微信公众号户表报装申请成功", "WatermeterPojApply", 1, "公众号报装成功", applyNo + "[" + mcdwStr + "]:" + Newtonsoft.Json.JsonConvert.SerializeObject(values), DBTool.GetClientIP());
                return result;
            }
            catch (Exception e)
            {
                // Every exception, validation ones included, ends here: errMsg carries its message
                // and applyNo is reset to empty.
                result.errMsg = e.Message;
                result.applyNo = "";
                Logger.Append(DateTime.Now, "微信公众号户表报装申请失败", "WatermeterPojApply", 1, "公众号报装失败", e.Message + ":" + Newtonsoft.Json.JsonConvert.SerializeObject(values), DBTool.GetClientIP());
                return result;
            }
        }
        /// <summary>
        /// The pressurisation method decides the flow. Exactly "水箱+变频" starts the secondary-supply
        /// filing (table code 1, BizCode EC). Any other non-blank value starts the
        /// no-negative-pressure approval (table code 0, BizCode WF). Returns the work order number
        /// read back from the chosen table, or an error text.
        /// </summary>
        internal static WXRet TwoSuppliesWork_BH(List<TableValue> values)
        {
            WXRet result = new WXRet();
            result.errMsg = "";
            result.applyNo = "";
            try
            {
                // The raw input is logged before any check is made.
                Logger.Append(DateTime.Now, "微信接口二供审批发起", "TwoSuppliesWork_BH", 1, "初始信息记录", Newtonsoft.Json.JsonConvert.SerializeObject(values), DBTool.GetClientIP());
                if (values == null || values.Count == 0)
                {
                    throw new Exception("申请信息不能为空");
                }
                string ywlx = "";
                string yhmc = "";
                string lxr = "";//联系人
                string lxsj = "";//联系手机          
                string dwzj = "";//单位座机
                string lxyx = "";//联系邮箱
                string xmmc = "";//项目名称
                string dz = "";//地址
                string remark = "";//备注
                string jyfs = "";//加压方式
                string jswsjltq = "";//给排水施工图全套
                string ejgssbfa = "";//二次供水设备方案   
                string fileNoFix = "";
                // Values are taken by a switch: a later duplicate overwrites an earlier one, and
                // unlisted field names are ignored.
                foreach (var item in values)
                {
                    string fieldvalue = item.FieldValue;
                    switch (item.FieldName)
                    {
                        case "业务类型":
                            ywlx = fieldvalue;
                            break;
                        case "用户名称":
                            yhmc = fieldvalue;
                            break;
                        case "联系人":
                            lxr = fieldvalue;
                            break;
                        case "联系手机":
                            lxsj = fieldvalue;
                            break;
                        case "单位座机":
                            dwzj = fieldvalue;
                            break;
                        case "联系邮箱":
                            lxyx = fieldvalue;
                            break;
                        case "项目名称":
                            xmmc = fieldvalue;
                            break;
                        case "工程地址":
                            dz = fieldvalue;
                            break;
                        case "备注信息":
                            remark = fieldvalue;
                            break;
                        case "加压方式":
                            jyfs = fieldvalue;
                            break;
                        case "给排水施工图全套":
                            jswsjltq = fieldvalue;
                            break;
                        case "二次供水设备方案":
                            ejgssbfa = fieldvalue;
                            break;
                    }
                }
                string blsx = "";
                // 加压方式 is the only caller field that is required; all other fields may be empty.
                if (string.IsNullOrWhiteSpace(jyfs))
                {
                    throw new Exception("加压方式不能为空");
                }
                // Both deadline entries must be set in the dictionary even though each request
                // uses only one, so a missing entry of either kind fails every request.
                blsx = WorkFlowSupport.getDataDictValue("二供默认办结时限");
                if (string.IsNullOrWhiteSpace(blsx))
                {
                    throw new Exception("二供默认办结时限不正确");
                }
                string wfyBlsx = WorkFlowSupport.getDataDictValue("无负压默认办结时限");
                if (string.IsNullOrWhiteSpace(wfyBlsx))
                {
                    throw new Exception("无负压默认办结时限不正确");
                }
                if (!string.IsNullOrWhiteSpace(jyfs))
                {
                    string message = "";
                    string caseCode = "";
                    List<TableValue> values2 = new List<TableValue>();
                    FlowInfoPostParam fipp = new FlowInfoPostParam();
                    FlowConfigOper server = new FlowConfigOper();
                    CaseInfo info = new CaseInfo();
                    // The submitting user id is looked up by the name 微信公众号; any text returned in
                    // message aborts before the case is built.
                    int uid = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select 用户ID from FLOW_USERS where 名称='微信公众号'", ref message));
                    if (message != "")
                    {
                        throw new Exception("申请用户不正确");
                    }
                    // The comparison is exact and case-sensitive; any other spelling falls through
                    // to the no-negative-pressure branch.
                    if (jyfs.Equals("水箱+变频"))
                    {
                        // GetCaseNo and UnderTakeMan get the same table code, so the acceptance
                        // number prefix and the undertaker tree both follow the chosen branch.
                        fileNoFix = GetCaseNo(1);
                        info.BizCode = "EC";
                        info.EventMainTable = "北海_二次供水项目审批事件工单表";
                        info.EventName = "二次供水备案";
                        info.FlowName = "二次供水项目审批管理";
                        info.IsCreate = 1;
                        info.NodeName = "申报受理";
                        info.UserID = uid;
                        info.Undertakeman = UnderTakeMan(1);
                        values2.Add(new TableValue("办结时限", blsx));
                    }
                    else
                    {
                        fileNoFix = GetCaseNo(0);
                        info.BizCode = "WF";
                        info.EventMainTable = "北海_无负压项目审批事件工单表";
                        info.EventName = "无负压项目审批";
                        info.FlowName = "无负压项目审批流程";
                        info.IsCreate = 1;
                        info.NodeName = "申报受理";
                        info.UserID = uid;
                        info.Undertakeman = UnderTakeMan(0);
                        values2.Add(new TableValue("办结时限", wfyBlsx));
                    }
                    // The acceptance number is stored in the record and is the key used below to
                    // find the new row again.
                    values2.Add(new TableValue("受理编号", fileNoFix));
                    values2.Add(new TableValue("业务类型", ywlx));
                    values2.Add(new TableValue("用户名称", yhmc));
                    values2.Add(new TableValue("联系人", lxr));
                    values2.Add(new TableValue("联系手机", lxsj));
                    values2.Add(new TableValue("单位座机", dwzj));
                    values2.Add(new TableValue("联系邮箱", lxyx));
                    values2.Add(new TableValue("项目名称", xmmc));
                    values2.Add(new TableValue("工程地址", dz));
                    values2.Add(new TableValue("备注信息", remark));
                    values2.Add(new TableValue("受理部门", "平台管理员"));
                    values2.Add(new TableValue("受理人", "微信公众号"));
                    values2.Add(new TableValue("受理时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    // Attachment URLs are turned into local paths and their downloads start on
                    // background threads. The stored paths can point to files that are still being
                    // written.
                    values2.Add(new TableValue("给排水施工图全套", Get2SupplyPathByUrl(jswsjltq)));
                    values2.Add(new TableValue("二次供水设备方案", Get2SupplyPathByUrl(ejgssbfa)));
                    values2.Add(new TableValue("加压方式", jyfs));
                    // Unlike WatermeterPojApply, the source is written as a field with the case
                    // data rather than by a later update.
                    values2.Add(new TableValue("申请来源", "微信公众号"));
                    fipp.caseInfo = info;
                    fipp.flowNodeMeta.Values = values2;
                    // caseCode is not used; the work order number is read from the event table
                    // instead, and only a non-empty message counts as failure.
                    server.PostFlowNodeData(fipp, out caseCode, out message);
                    if (message != "")
                    {
                        throw new Exception("审批发起失败");
                    }
                    // The work order number is looked up in the branch's own table by the
                    // acceptance number generated above.
                    result.applyNo = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 工单编号 from " + info.EventMainTable + " where 受理编号='" + fileNoFix + "'", ref message));
                }
                else
                {
                    throw new Exception("业务类型信息不能为空");
                }
                return result;
            }
            catch (Exception e)
            {
                // Failures clear applyNo and return the exception text in errMsg.
                result.errMsg = e.Message;
                result.applyNo = "";
                Logger.Append(DateTime.Now, "微信公众号户表报装申请失败", "WatermeterPojApply", 1, "公众号报装失败", e.Message + ":" + Newtonsoft.Json.JsonConvert.SerializeObject(values), DBTool.GetClientIP());
                return result;
            }
        }
        /// <summary>
        /// 0:无负压表
        /// 1：二供
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static string GetCaseNo(int table)
        {
            // Builds the acceptance number as table code, then two-digit year, then two-digit
            // month, then totalRcdNum + 1 padded to four digits. For example, table 1 with
            // totalRcdNum 41 gives "1" + yy + MM + "0042".
            REST wwwservice = new REST();
            var d = wwwservice.GetCaseNO(table);

            // The sequence depends on the count returned at this moment, not on a reserved value.
            var count = (d.totalRcdNum + 1).ToString();
            if (count.Trim().Length <= 4)
            {
                count = count.Trim().PadLeft(4, '0');
            }
            // Counts of five or more digits are appended unpadded, so the number grows longer
            // instead of wrapping.
            return table.ToString() + DateTime.Now.ToString("yy") + DateTime.Now.ToString("MM") + count;
        }


        /// <summary>
        /// 0:无负压表
        /// 1：二供
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static string UnderTakeMan(int table)
        {
            // Returns the Value of every user node under ChildNodes[0].ChildNodes[0], joined with
            // commas. Unlike WatermeterPojApply, values are neither filtered by name nor split on
            // '/'.
            string undertakeman = "";
            string flowName = "无负压项目审批流程";
            // Only 1 selects the secondary-supply flow; any other code falls back to the
            // no-negative-pressure flow.
            if (table == 1)
            {
                flowName = "二次供水项目审批管理";
            }
            // A null tree throws and reaches the caller's catch; a tree missing the expected
            // levels is caught below and yields "".
            TreeNodeSerializable nodeTree = TelnoDex.WorkFlowManageOper.WFGetSecondNodeMenTreeByStation(flowName, "", "");
            if (nodeTree == null)
            {
                throw new Exception("网络不通，请联系管理员");
            }
            try
            {
                List<string> uidList = new List<string>();
                // Each node's whole Value string is kept as is.
                foreach (var item in nodeTree.ChildNodes[0].ChildNodes[0].ChildNodes)
                {
                    var name = item.Text;
                    uidList.Add(item.Value);
                }
                // For example, two nodes with Values "a/3" and "b/7" give "a/3,b/7".
                undertakeman = string.Join(",", uidList);
            }
            catch
            {

            }
            return undertakeman;
        }

        /// <summary>
        /// 调用该类库接口进行开发
        /// 图片上传接口
        /// </summary>
        /// <returns></returns>
        internal static string ImgFetchTest()
        {
            // Fetches three fixed sample files into one fixed case folder. The threads are not
            // awaited, so the method returns "" before any download ends.
            string[] strs = new string[] { "qPGTmKBa_产权证0__pPGTmKBa.jpg",
                            "sPGTmKBa_身份证0__rPGTmKBa.jpg",
                            "uPGTmKBa_身份证1__tPGTmKBa.jpg" };
            string baseUrl = "http://media.example/MEDIA/REALFILE";
            foreach (string item in strs)
            {
                string path = @"/微信公众号图片/HBBZ-2019-0000847/20190830" + "/" + item;
                // The part before the first '_' is lower-cased into the URL folder and the rest
                // becomes the file name. For example, "sPGTmKBa_身份证0__rPGTmKBa.jpg" maps to folder
                // spgtmkba and file 身份证0__rPGTmKBa.jpg.
                int index = item.IndexOf('_');
                string fix1 = item.Substring(0, index);
                string fix2 = item.Substring(index + 1);
                string url = baseUrl + "/" + fix1.ToLower() + "/" + fix2;
                try
                {
                    // Start failures are swallowed, so one failed thread does not stop the other
                    // files.
                    Thread t = new Thread(new ParameterizedThreadStart(DownLoadUrlImg));
                    t.Start(url + "," + Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.BufFilePath + @"\OutFiles\UpLoadFiles\" + path);
                }
                catch
                {

                }
            }
            return "";
        }
        /// <summary>
        /// 调用该类库接口进行开发
        /// 图片上传接口
        /// </summary>
        /// <returns></returns>
        internal static string ImgFetch()
        {
            // Re-fetches attachments for official-account applications: every non-empty 房屋及身份证件
            // value of a record whose application was reported by 微信公众号.
            string sql = @" select   T.房屋及身份证件 from 户表报装资料录入 T  join 户表报装申请 T1
                            on T.工单编号 = T1.工单编号
                            where T1.上报人名称 = '微信公众号' and T.房屋及身份证件 is not null and T.房屋及身份证件 <> ''";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            string baseUrl = "http://media.example/MEDIA/REALFILE";
            foreach (DataRow tempRow in dt.Rows)
            {
                foreach (string item in DBTool.ToString(tempRow["房屋及身份证件"]).Split(','))
                {
                    // Only entries that split into exactly two parts on '_' are used. The first
                    // part, lower-cased, becomes the URL folder and the second the file name;
                    // other entries are skipped.
                    var fixName = item.Split('_');
                    if (fixName.Length == 2)
                    {
                        string path = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.BufFilePath + @"\OutFiles\UpLoadFiles\" + item;
                        // Paths resolving outside the upload folder and files already on disk are
                        // skipped, so a rerun only fetches what is missing.
                        if (!IsInUploadFolder(path))
                        {
                            continue;
                        }
                        if (File.Exists(path))
                        {
                            continue;
                        }
                        // One thread is started per missing file, and none is awaited before
                        // returning "".
                        string url = baseUrl + "/" + fixName[0].ToLower() + "/" + fixName[1];
                        Thread t = new Thread(new ParameterizedThreadStart(DownLoadUrlImg));
                        t.Start(url + "," + path);
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// 调用该类库接口进行开发
        /// 获取申请的当前办理状态
        /// </summary>
        /// <param name="applyNo">申请编号</param>
        /// <returns></returns>
        internal static PojStatus GetPojStatus(string applyNo)
        {
            // Returns the activity name of the newest FLOWDOINGCASE row by 承办时间 for the case
            // number, or an error text with an empty status.
            PojStatus reulst = new PojStatus();
            string e = "";
            try
            {
                if (string.IsNullOrWhiteSpace(applyNo))
                {
                    throw new Exception("申请号不能为空");
                }
                // Single quotes in applyNo are doubled before being placed in the SQL literal.
                string sql = @"select top(1) T1.活动名称 from [FLOW_CASEINFO] T
                           left join [FLOWDOINGCASE] T1 on T.案件编号=T1.案件编号
                           where T1.案件编号='" + applyNo.Replace("'", "''") + "' order by T1.承办时间 desc";
                // ExecuteScalar reports database errors through e; they are rethrown so the catch
                // fills errMsg.
                string status = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref e));
                if (!string.IsNullOrWhiteSpace(e))
                {
                    throw new Exception(e);
                }
                // No matching row, or a blank activity name, is reported as a missing application.
                if (string.IsNullOrWhiteSpace(status))
                {
                    throw new Exception("申请号不存在");
                }
                reulst.status = status;
                reulst.errMsg = "";
                return reulst;
            }
            catch (Exception ex)
            {
                e = ex.Message;
                reulst.errMsg = e;
                reulst.status = "";
                return reulst;
            }
        }
        /// <summary>
        /// 调用该类库接口进行开发
        /// 保存水表信息
        /// </summary>
        /// <param name="applyNo">申请编号</param>
        /// <param name="values">需要登记的信息 格式：key;value,key1;value1</param>
        /// <returns>成功返回json保存的失败错误</returns>
        internal static string AddWatermeterInfo(string applyNo, List<TableValue> values)
        {
            // Saves meter rows into 户表报装用户水表表 under the work order. Returns the error text from
            // SaveTableDataInfo, or an exception message, as a string.
            try
            {
                if (string.IsNullOrWhiteSpace(applyNo))
                {
                    throw new Exception("申请号不能为空");
                }
                if (values == null || values.Count == 0)
                {
                    throw new Exception("没有需要保存的数据");
                }
                //规定向户表报装用户水表表存数据
                string ex = "";
                string err = "";
                string tableName = "户表报装用户水表表";
                FlowConfigOper wwww = new FlowConfigOper();
                // Only non-deleted applications count: 是否删除 equal to 0 or null.
                string sql = "select 申报人姓名 , 业务性质 from  户表报装申请 where 工单编号='" + applyNo.Replace("'", "''") + "' and (是否删除=0 or 是否删除 is null)";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // Adjustments apply only when exactly one application matches. With no match or
                // several, the caller's values are saved unchanged.
                if (dt != null && dt.Rows.Count == 1)
                {
                    DataRow dr = dt.Rows[0];
                    string flowType = DBTool.ToString(dr["业务性质"]);
                    // For 单位用户 applications nothing is saved and "" is returned, which reads like
                    // success.
                    if ("单位用户" == flowType)
                    {
                        return "";
                    }
                    string declarer = DBTool.ToString(dr["申报人姓名"]);
                    if (!string.IsNullOrWhiteSpace(declarer))
                    {
                        // The declarer name overwrites the first 用户名称 entry in place, changing the
                        // caller's own TableValue object; if there is no such entry, nothing is
                        // replaced.
                        TableValue tv = values.Find(item =>
                        {
                            return item.FieldName == "用户名称";
                        });
                        if (tv != null) tv.FieldValue = declarer;
                    }
                }
                FlowNodeMeta fnm = new FlowNodeMeta();
                // 工单编号 goes first, followed by all caller fields in their order.
                fnm.Values.Add(new TableValue("工单编号", applyNo));
                fnm.Values.AddRange(values);
                // ex is ignored; only err is returned.
                wwww.SaveTableDataInfo(tableName, fnm, out ex, out err);
                return err;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        /// <summary>
        /// 调用该类库接口进行开发
        /// 保存上传图片信息
        /// </summary>
        /// <param name="applyNo">申请编号</param>
        /// <param name="values">需要登记的信息 格式：key;value,key1;value1</param>
        /// <returns></returns>
        internal static string WatermeterPojPlug(string applyNo, List<TableValue> values)
        {
            // Saves the 报装资料录入 node of an existing case. result starts as "0000" but is
            // overwritten by SaveFlowNodeData and never returned; only resultErr goes back.
            string result = "0000";
            string resultErr = "";
            try
            {
                if (string.IsNullOrWhiteSpace(applyNo))
                {
                    throw new Exception("申请号不能为空");
                }
                if (values == null || values.Count == 0)
                {
                    throw new Exception("没有需要保存的数据");
                }
                FlowInfoPostParam factory = new FlowInfoPostParam();
                // CaseNo identifies the case, and flow and node name select which node's data is
                // saved.
                factory.caseInfo.CaseNo = applyNo;
                factory.caseInfo.EventMainTable = "户表报装申请";
                factory.caseInfo.FlowName = "户表报装流程";
                factory.caseInfo.NodeName = "报装资料录入";
                try
                {
                    // For 房屋及身份证件 and 其他资料, the file list is swapped for local paths and downloads
                    // are started. Errors are swallowed, so a field not yet replaced keeps the
                    // caller's original value.
                    TableValue imgTb = values.Find((TableValue item) => { return item.FieldName == "房屋及身份证件"; });
                    if (imgTb != null && !string.IsNullOrWhiteSpace(imgTb.FieldValue))
                    {
                        // Remove then Add moves the replaced entry to the end of the caller's own
                        // list, which this method modifies.
                        values.Remove(imgTb);
                        values.Add(new TableValue("房屋及身份证件", GetImgPathByUrl(applyNo, imgTb.FieldValue)));
                    }
                    TableValue otherTb = values.Find((TableValue item) => { return item.FieldName == "其他资料"; });
                    if (otherTb != null && !string.IsNullOrWhiteSpace(otherTb.FieldValue))
                    {
                        values.Remove(otherTb);
                        values.Add(new TableValue("其他资料", GetImgPathByUrl(applyNo, otherTb.FieldValue)));
                    }
                }
                catch
                {

                }
                // The caller's list, with any replacements, becomes the node data.
                factory.flowNodeMeta.Values = values;
                FlowConfigOper oper = new FlowConfigOper();
                // result and resultErr are filled by SaveFlowNodeData; resultErr is the value
                // returned.
                oper.SaveFlowNodeData(factory, out result, out resultErr);
            }
            catch (Exception e)
            {
                resultErr = e.Message;
            }
            return resultErr;
        }
        /// <summary>
        /// 返回 申请单编号/获取图片名字 
        /// </summary>
        /// <param name="caseNO">申请单编号</param>
        /// <param name="urls">以逗号分隔 的网址</param>
        /// <returns>左边是申请单编号，右边是获取的图片名字</returns>
        private static string GetImgPathByUrl(string caseNO, string urls)
        {
            // Each comma-separated item is a file token, not a full URL. Blank tokens are skipped.
            // The result holds the paths relative to the upload folder, joined with commas.
            if (string.IsNullOrWhiteSpace(urls))
            {
                return "";
            }
            string baseUrl = "http://media.example/MEDIA/REALFILE";
            string[] urlList = urls.Split(',');
            List<string> fileNameList = new List<string>();
            // The date folder is the day of the call, so the same case saved on different days
            // spreads its files over several folders.
            string dataName = DateTime.Now.ToString("yyyyMMdd");
            foreach (string item in urlList)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    // The token itself becomes the local file name, under
                    // /微信公众号图片/caseNO/yyyyMMdd/.
                    var path = @"/微信公众号图片/" + caseNO + "/" + dataName + "/" + item;
                    string localPath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.BufFilePath + @"\OutFiles\UpLoadFiles\" + path;
                    // Tokens whose path resolves outside the upload folder are dropped from both
                    // the result and the downloads.
                    if (!IsInUploadFolder(localPath))
                    {
                        continue;
                    }
                    fileNameList.Add(path);
                    // A token without '_' gives index -1, and Substring(0, -1) throws out of this
                    // method. WatermeterPojPlug swallows that, and the original value stays in
                    // place.
                    int index = item.IndexOf('_');
                    string fix1 = item.Substring(0, index);
                    string fix2 = item.Substring(index + 1);
                    string url = baseUrl + "/" + fix1.ToLower() + "/" + fix2;
                    try
                    {
                        // The path is already in the result before the download starts; the return
                        // does not wait for the file.
                        Thread t = new Thread(new ParameterizedThreadStart(DownLoadUrlImg));
                        t.Start(url + "," + localPath);
                    }
                    catch
                    {

                    }
                }
            }
            // For example, tokens "A_x.jpg,B_y.jpg" give two paths under the same dated case
            // folder.
            return string.Join(",", fileNameList);
        }
        /// <summary>
        /// 返回 日期/随机目录/文件名 形式的本地资料路径（只取营业厅媒体服务器上的网址）
        /// </summary>
        /// <param name="urls">以逗号分隔 的网址</param>
        /// <returns>以逗号分隔的本地资料路径</returns>
        private static string Get2SupplyPathByUrl(string urls)
        {
            // Each item is a full URL, kept only if it starts with the media base URL plus '/',
            // compared without regard to case. Returns the relative local paths joined with
            // commas, or "" for blank input.
            if (string.IsNullOrWhiteSpace(urls))
            {
                return "";
            }
            string baseUrl = "http://media.example/MEDIA/REALFILE";
            string[] urlList = urls.Split(',');
            List<string> fileNameList = new List<string>();
            string dataName = DateTime.Now.ToString("yyyyMMdd");
            foreach (string item in urlList)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    // The file name is the text after the last '/'; a URL ending in '/' yields an
                    // empty name.
                    string fileName = item.Substring(item.LastIndexOf('/') + 1);
                    // A new GUID folder under the dated folder keeps files with the same name
                    // apart, even within one request.
                    var path = @"/微信公众号二供资料/" + dataName + "/" + Guid.NewGuid().ToString() + "/" + fileName;
                    string localPath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.BufFilePath + @"\OutFiles\UpLoadFiles\" + path;
                    // Both the URL prefix and the resolved local path must pass; otherwise the
                    // item is skipped without being recorded.
                    if (!item.StartsWith(baseUrl + "/", StringComparison.OrdinalIgnoreCase) || !IsInUploadFolder(localPath))
                    {
                        continue;
                    }
                    fileNameList.Add(path);
                    try
                    {
                        Thread t = new Thread(new ParameterizedThreadStart(DownLoadUrlImg));
                        // The original URL is downloaded as given, unlike GetImgPathByUrl, which
                        // rebuilds it from the token.
                        t.Start(item + "," + localPath);
                    }
                    catch
                    {

                    }
                }
            }
            return string.Join(",", fileNameList);
        }
        /// <summary>
        /// 判断本地路径是否位于上传资料目录之内
        /// </summary>
        private static bool IsInUploadFolder(string localPath)
        {
            // Returns true only if the normalised path lies inside the upload folder; any
            // exception from path handling returns false.
            try
            {
                // GetFullPath resolves "." and ".." segments, so a name like "../x" that climbs
                // out of the folder fails the prefix check below.
                string baseDir = Path.GetFullPath(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.BufFilePath + @"\OutFiles\UpLoadFiles\");
                string fullPath = Path.GetFullPath(localPath);
                // baseDir ends with a separator, so a sibling folder whose name starts with
                // "UpLoadFiles" does not pass.
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 下载网络图片落实到本地
        /// </summary>
        /// <param name="o">放入的参数 :字符串格式下载地址+",本地地址\文件名"</param>
        /// <returns></returns>
        public static void DownLoadUrlImg(object o)
        {
            // Takes "url,localPath" as one string because ParameterizedThreadStart passes a single
            // object. Any exception ends the thread silently, with no result reported to the
            // starter.
            try
            {
            // Only the first two comma-separated parts are read, so a comma inside the URL or the
            // path shifts the split.
            string[] objs = o.ToString().Split(',');
            string url = objs[0];
            string fileName = objs[1];
            // An existing file is deleted first, so the download replaces it rather than being
            // skipped.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            // Missing parent folders, including the dated and GUID folders, are created before
            // writing.
            FileInfo file = new FileInfo(fileName);
            if (!file.Directory.Exists)
            {
                file.Directory.Create();
            }

            // The response body is streamed straight to disk without checking its status or
            // content type.
            WebResponse response = WebRequest.Create(url).GetResponse();
            Stream stream = response.GetResponseStream();

            int bufferSize = 2048;
            int readLength = 0;
            byte[] buffer = new byte[bufferSize];
            // The first chunk is read before the output file is opened. The loop then writes each
            // chunk and reads the next, up to 2048 bytes at a time.
            readLength = stream.Read(buffer, 0, bufferSize);
            FileStream outStream = new FileStream(fileName, FileMode.Create);
            // Read returning 0 marks the end of the response stream and ends the copy.
            while (readLength > 0)
            {
                outStream.Write(buffer, 0, readLength);
                readLength = stream.Read(buffer, 0, bufferSize);
            }
            stream.Close();
            outStream.Close();
            response.Close();
            }
            catch
            {

            }
        }
    }
}
