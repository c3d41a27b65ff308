/*
 * Handles hotline work orders and the material catalogue on top of the workflow tables. Hotline
 * dispatch, hand-back and closing find a case by its hotline bill number, move it through the
 * "热线工单流程" flow, and copy attachments and reflection categories onto the work order afterwards.
 * The material methods read and edit active rows of the TB_SYS_WORDBOOK dictionary, which links
 * type, name, spec and unit levels through its wbval columns. The overview query is built in three
 * steps: an SQL builder, a paged reader that fills one CaseEditableItem per case, and an Excel
 * export of those rows. Every value placed into SQL text goes through EscapeSql, and filter column
 * names go through QuoteIdentifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CityServer.TZ.DAL;
using TelnoDex;
using CityServer.LogManager;
using CityServer.Lawer;
using Newtonsoft.Json;
using CityServer.TZ.Model;
using CityServer.TZ.Model.ReturnChange;
using System.IO;
using System.Net;
using Robot;
using ExportOper = Robot.ExportOper;
using DBTool = CityServer.Lawer.DBTool;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using System.Web;
using System.Data;

namespace CityServer.TZ.DAL
{
    /// <summary>
    /// Has no fields, so every method depends only on its arguments and the database. Methods
    /// report problems through errMsg and statusCode out parameters and do not throw; "0000" is the
    /// value each one starts from.
    /// </summary>
    public class CaseManageOper
    {
        /// <summary>
        /// Takes a hotline bill number and its form fields, then creates, advances, hands back or
        /// skips the matching work order depending on the case's current activity. The finally
        /// block runs after every outcome inside the try, including failures, and updates
        /// attachments and reflection categories on the work order. It does not run after the early
        /// return from a failed case query, because that return comes before the try.
        /// </summary>
        public bool HotLineAssign(string hotCaseNo, List<TableValue> items, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            // Logs the raw parameters before any work. A failed call can then be traced by its
            // bill number and the field list that was sent.
            Logger.Append(DateTime.Now, "热线分派", "HotLineAssign", 2, "参数记录", "hotCaseNo：" + hotCaseNo + ";items:" + JsonConvert.SerializeObject(items), DBTool.GetClientIP());
            // Finds the work order by hotline bill number and left-joins its status, event config
            // and current doing-case row, giving the current activity name, step ID0, event code
            // and event main table. The same text is run again after a new event is created so
            // that the new work order's step can be read.
            string caseSql = @"select flow.活动名称,work.工单编号,status.事件编号,flow.ID0,sets.事件主表,status.流程名称 from 爆漏维修工单表 work
                            left join 工单流程状态表 status on status.工单编号=work.工单编号
                            left join 工单事件配置表 sets on sets.事件名称 =status.事件名称
                            left join FLOWDOINGCASE flow on work.工单编号=flow.案件编号 where work.热线单据编号='" + EscapeSql(hotCaseNo) + "'";
            DataTable table = DataBaseHelper.ExecuteDataTable(caseSql, out errMsg);
            // An error from the query returns at once with a fixed message, before the try block.
            // No attachment or category update is attempted in that case.
            if (errMsg != "")
            {
                statusCode = "1008";
                errMsg = "工单信息查询错误！";
                Logger.Append(DateTime.Now, "热线分派", "HotLineAssign", 2, "查询工单编号相关信息", caseSql + "错误", DBTool.GetClientIP());
                return false;
            }
            // Records whether a work order already existed before this call. The finally block
            // reads it to decide whether the hotline event table also needs the attachment paths.
            bool isOut = table.Rows.Count > 0;
            try
            {
                if (isOut)
                {
                    // Only the first row is used. If the left joins give several rows for one
                    // bill, whichever row comes first decides the branch.
                    DataRow row = table.Rows[0];
                    // The case already waits at "接单", so the call is treated as done and nothing
                    // is changed.
                    if (DBTool.ToString(row["活动名称"]).Equals("接单"))
                    {
                        return true;
                    }
                    else if (DBTool.ToString(row["活动名称"]).Equals("热线结案"))
                    {
                        // At "热线结案" the case is sent back to the previous node with a fixed
                        // opinion. Success means CaseHandBack returned a blank string; any
                        // non-blank text counts as failure and the method returns false.
                        return string.IsNullOrWhiteSpace(WorkFlowManageOper.CaseHandBack(new CaseInfo()
                        {
                            FlowName = DBTool.ToString(row["流程名称"]),
                            NodeName = "热线结案",
                            StepID = DBTool.ToInt(row["ID0"]),
                            Opinion = "回访不满意",
                            BackToNode = "(上一节点)",
                            IsCreate = 2,
                            CaseNo = DBTool.ToString(row["工单编号"]),
                            EventCode = DBTool.ToString(row["事件编号"]),
                            EventMainTable = DBTool.ToString(row["事件主表"])
                        }));
                    }
                    else if (DBTool.ToString(row["活动名称"]).Equals("热线派单"))
                    {
                        // At "热线派单" the incoming fields are first saved on the node and then the
                        // case is handed over. The status and message from the save are replaced
                        // by those from handOver, so only the handover result reaches the caller.
                        FlowConfigOper oper = new FlowConfigOper();
                        FlowInfoPostParam param = new FlowInfoPostParam();

                        param.caseInfo.CaseNo = DBTool.ToString(row["工单编号"]);
                        param.caseInfo.EventCode = DBTool.ToString(row["事件编号"]);
                        param.caseInfo.EventMainTable = DBTool.ToString(row["事件主表"]);
                        param.caseInfo.FlowName = "热线工单流程";
                        param.caseInfo.NodeName = "热线派单";
                        param.caseInfo.StepID = DBTool.ToInt(row["ID0"]);
                        param.caseInfo.UserID = 23;
                        param.flowNodeMeta.Values = items;
                        oper.SaveFlowNodeData(param, out statusCode, out errMsg);//先保存，在做处理，不做修改。
                        bool result = handOver(param, DBTool.ToInt(row["ID0"]), DBTool.ToString(row["工单编号"]), items, out statusCode, out errMsg);
                        if (!result)
                        {
                            // Throwing sends a handover failure to the catch block, which logs it
                            // and returns false. The statusCode and errMsg set by handOver stay as
                            // they were.
                            throw new Exception(errMsg);
                        }
                        return result;
                    }
                    else
                    {
                        // Any other activity is logged and reported as success, so a repeat call
                        // for a case that has moved on does not count as an error.
                        Logger.Append(DateTime.Now, "热线分派", "HotLineAssign", 2, "err", hotCaseNo + "在" + DBTool.ToString(row["活动名称"]) + "节点无需调用热线派单接口", DBTool.GetClientIP());
                        return true;
                    }
                }
                else
                {
                    // No work order exists yet, so a new hotline event is reported at the "上报"
                    // node of the hotline flow, built from the incoming fields.
                    FlowInfoPostParam param = new FlowInfoPostParam();
                    param.caseInfo.BizCode = "RX";
                    param.caseInfo.EventMainTable = "热线事件表";
                    param.caseInfo.FlowName = "热线工单流程";
                    param.caseInfo.EventName = "热线上报";
                    param.caseInfo.IsCreate = 2;
                    param.caseInfo.UserID = 23;
                    param.caseInfo.NodeName = "上报";
                    param.flowNodeMeta.Values = items;
                    // The bill number is added as a field of the new event. This is what lets the
                    // re-run of caseSql, which filters on 热线单据编号, find the work order that is
                    // created.
                    param.flowNodeMeta.Values.Add(new TableValue("热线单据编号", hotCaseNo));

                    FlowConfigOper oper = new FlowConfigOper();
                    // A result below 1 from PostFlowNodeData counts as failure. The message is
                    // logged, prefixed and returned with status "1007", and the finally block
                    // still processes attachments.
                    if (oper.PostFlowNodeData(param, out statusCode, out errMsg) < 1)
                    {
                        Logger.Append(DateTime.Now, "热线分派", "HotLineAssign", 2, "err", hotCaseNo + "派单失败；原因:" + errMsg, DBTool.GetClientIP());
                        errMsg = "创建热线事件失败:" + errMsg;
                        statusCode = "1007";
                        return false;
                    }
                    // Re-runs the lookup to get the step ID0 and work order number the new event
                    // produced, then hands the case over the same way as the "热线派单" branch.
                    DataTable newtable = DataBaseHelper.ExecuteDataTable(caseSql, out errMsg);
                    if (newtable != null && newtable.Rows.Count > 0 && errMsg == "")
                    {
                        DataRow row = newtable.Rows[0];
                        bool result = handOver(param, DBTool.ToInt(row["ID0"]), DBTool.ToString(row["工单编号"]), items, out statusCode, out errMsg);
                        if (!result)
                        {
                            throw new Exception(errMsg);
                        }
                        return result;
                    }
                    else
                    {
                        // The new case could not be found, or the lookup failed. The method
                        // reports false and keeps whatever statusCode PostFlowNodeData left.
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception inside the try, including the handover failures rethrown above,
                // ends here and is logged with the bill number. The return value becomes false.
                Logger.Append(DateTime.Now, "热线分派", "HotLineAssign", 2, "err", hotCaseNo + "派单失败；原因:" + ex.Message, DBTool.GetClientIP());
                return false;
            }
            finally
            {
                #region 更新回调附件地址
                // "上传附件" holds a comma-separated list of file numbers. Each one is downloaded and
                // stored locally, and the stored relative paths replace the numbers in the
                // database.
                TableValue fileTable = items.Find(item => item.FieldName == "上传附件");
                if (fileTable != null && !string.IsNullOrWhiteSpace(fileTable.FieldValue))
                {
                    string filenos = fileTable.FieldValue.Trim();
                    // The download URL prefix comes from the data dictionary. Bill number and file
                    // number are appended as query parameters, for example prefix +
                    // "&billno=H1&fileno=3".
                    string hoturl = WorkFlowSupport.getDataDictValue("热线附件前缀");
                    List<string> fileNames = new List<string>();
                    foreach (string fileno in filenos.Split(','))
                    {
                        try
                        {
                            string fileurl = hoturl + "&billno=" + hotCaseNo + "&fileno=" + fileno;
                            // Files are grouped per bill and per day under
                            // "/热线图片/{bill}/{yyyyMMdd}", and that relative path also becomes part
                            // of the value stored in the database.
                            string realativePath = "/热线图片/" + hotCaseNo + "/" + DateTime.Now.ToString("yyyyMMdd");
                            fileNames.Add(DownFile(realativePath, fileurl));
                        }
                        catch (Exception ex)
                        {
                            // A failed download is logged and skipped. The other files are still
                            // stored, so the joined list only contains the files that arrived.
                            Logger.Append(DateTime.Now, "热线分派", "HotLineAssign", 2, "参数记录", hotCaseNo + "附件下载失败：" + ex.Message, DBTool.GetClientIP());
                        }
                    }
                    // The relative paths are joined with commas, for example
                    // "/热线图片/H1/{yyyyMMdd}/a.jpg,/热线图片/H1/{yyyyMMdd}/b.jpg". When every download
                    // fails this is an empty string, and the empty string is still written.
                    string filetxts = string.Join(",", fileNames);
                    DataBaseHelper.ExecuteNonQuery("update 爆漏维修工单表 set 热线回传附件='" + EscapeSql(filetxts) + "' where 热线单据编号='" + EscapeSql(hotCaseNo) + "'");
                    // Only a newly created event also gets the local paths in its 上传附件 column. For
                    // an existing case only the work order's 热线回传附件 column is updated.
                    if (!isOut)
                    {
                        DataBaseHelper.ExecuteNonQuery("update 热线事件表 set 上传附件='" + EscapeSql(filetxts) + "' where 热线单据编号='" + EscapeSql(hotCaseNo) + "'");
                    }
                }
                #endregion
                #region 更新回调反映类别
                try
                {
                    // "反映类型" and "反映内容" become 反映问题大类 and 反映问题小类. Only the fields that are present
                    // are set, and the update is skipped when neither is present.
                    TableValue reportType = items.Find(item => item.FieldName == "反映类型");
                    TableValue reportContent = items.Find(item => item.FieldName == "反映内容");
                    List<string> wheres = new List<string>();
                    if (reportType != null) wheres.Add("反映问题大类='" + EscapeSql(reportType.FieldValue) + "'");
                    if (reportContent != null) wheres.Add("反映问题小类='" + EscapeSql(reportContent.FieldValue) + "'");
                    if (wheres.Count > 0)
                    {
                        // With both fields present the statement reads "update 爆漏维修工单表 set
                        // 反映问题大类='x',反映问题小类='y' where 热线单据编号='H1'". The same SET list is applied
                        // to 爆漏维修事件, and any error in this region is swallowed.
                        string workSql = "update 爆漏维修工单表 set " + string.Join(",", wheres) + " where 热线单据编号='" + EscapeSql(hotCaseNo) + "'";
                        DataBaseHelper.ExecuteNonQuery(workSql);
                        string eventSql = "update 爆漏维修事件 set " + string.Join(",", wheres) + " where 热线单据编号='" + EscapeSql(hotCaseNo) + "'";
                        DataBaseHelper.ExecuteNonQuery(eventSql);
                    }
                }
                catch { }
                #endregion
            }
        }
        /// <summary>
        /// 下载图片
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="url"></param>
        public static string DownFile(string relativePath, string url)
        {
            // Downloads a file through a relay service and writes it under the application's
            // upload folder, returning the path relative to that folder. The relay base address is
            // read from the data dictionary, with a built-in local default when the entry is
            // blank. The target URL is URL-encoded into the relay's "url" parameter.
            string ip = WorkFlowSupport.getDataDictValue("微服务图片下载地址");
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create((string.IsNullOrWhiteSpace(ip) ? "http://127.0.0.1:8092/proxy/" : ip) + "relay?url=" + HttpUtility.UrlEncode(url));
            WebResponse resp = req.GetResponse();
            // The file name comes from the Content-Disposition header. The "attachment;filename="
            // prefix and any double quotes are removed, and then the name is URL-decoded as UTF-8,
            // so a header like attachment;filename="%E5%9B%BE.jpg" becomes "图.jpg".
            string fileName = resp.Headers["Content-Disposition"].Replace("attachment;filename=", "").Replace("\"", "");
            fileName = HttpUtility.UrlDecode(fileName, Encoding.UTF8);
            // Path.GetFileName keeps only the last segment of the decoded name. Any directory part
            // sent by the server is dropped before the name is joined to the local path.
            fileName = Path.GetFileName(fileName);
            // The relative path is appended as-is with its forward slashes, followed by a
            // backslash and the file name, under "buffile\OutFiles\UpLoadFiles" in the application
            // base directory.
            string path = Path.Combine(AppHome.BaseDirectory, "buffile\\OutFiles\\UpLoadFiles") + relativePath + "\\" + fileName;
            // An existing file with the same name is deleted first. The same bill, day and file
            // name therefore overwrites the earlier download.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            FileInfo info = new FileInfo(path);
            if (!info.Directory.Exists)
            {
                info.Directory.Create();
            }
            Stream fs = resp.GetResponseStream();
            int n = 2048;
            int readbytes;
            byte[] bs = new byte[n];
            // Copies the response in 2048-byte chunks. A read of 0 bytes marks the end of the
            // stream.
            readbytes = fs.Read(bs, 0, n);
            FileStream fos = new FileStream(path, FileMode.Create);
            while (readbytes > 0)
            {
                fos.Write(bs, 0, readbytes);
                readbytes = fs.Read(bs, 0, n);
            }
            fs.Close();
            fos.Close();
            resp.Close();
            // Returns the relative path with a forward slash before the file name. This is the
            // form HotLineAssign stores in the database.
            return relativePath + "/" + fileName;
        }
        /// <summary>
        /// 执行派单操作
        /// </summary>
        public bool handOver(FlowInfoPostParam param, int IDO, string caseNo, List<TableValue> items, out string statusCode, out string errMsg)
        {
            // Sets the handover fields on param (forward direction, step, case number) and
            // converts the "承办人员" field into an undertaker list before calling WorkFlowHandover.
            // When no non-blank "承办人员" field exists, the handover still runs with whatever
            // Undertakeman param already had.
            statusCode = "0000";
            errMsg = "";
            param.caseInfo.Direction = 1;
            param.caseInfo.UserID = 23;
            param.caseInfo.StepID = IDO;
            param.caseInfo.CaseNo = caseNo;
            foreach (TableValue value in items)
            {
                if (value.FieldName.Equals("承办人员") && !string.IsNullOrWhiteSpace(value.FieldValue))
                {
                    List<int> UserIds = new List<int>();
                    // The value holds entries separated by '|'. An entry without ':' is a
                    // department code; an entry with ':' carries comma-separated job numbers after
                    // the colon, and the part before the colon is not used. For example
                    // "D01|X:1001,1002" adds the users of department D01 plus users 1001 and 1002.
                    string[] Departs = value.FieldValue.Split('|');
                    List<DataDict> depCodeInfos = WorkFlowSupport.getDataDict("工单分配部门编号");
                    foreach (string item in Departs)
                    {
                        string[] subItems = item.Split(':');
                        if (subItems.Length == 1)
                        {
                            string depCode = subItems[0];
                            // A department code is mapped to a group name through the "工单分配部门编号"
                            // dictionary (NODENAME to NODEVALUE). An unknown code adds no users
                            // and raises no error.
                            DataDict dic = depCodeInfos.Find(d => d.NODENAME == depCode);
                            if (dic != null)
                            {
                                // Collects every user with a role in the group of that name. Query
                                // errors only set errMsg and do not stop the loop.
                                DataTable depTable = DataBaseHelper.ExecuteDataTable(@"select users.用户ID from FLOW_USERS users 
                                                            left join FLOW_USER_ROLE role on users.用户ID = role.用户ID
                                                            left join FLOW_GROUPS groups on groups.机构ID = role.机构ID 
                                                            where groups.名称 = '" + EscapeSql(dic.NODEVALUE) + "'", out errMsg);
                                if (depTable != null)
                                {
                                    foreach (DataRow row in depTable.Rows)
                                    {
                                        UserIds.Add(DBTool.ToInt(row["用户ID"]));
                                    }
                                }
                            }
                        }
                        else
                        {
                            string[] userNos = subItems[1].Split(',');
                            // Looks up user IDs by job number with an IN list of escaped, quoted
                            // values. Unknown job numbers are simply missing from the result.
                            DataTable hoturls = DataBaseHelper.ExecuteDataTable(string.Format(@"select 用户ID from FLOW_USERS where 工号 in({0})", string.Join(",", userNos.Select(userNo => string.Format("'{0}'", EscapeSql(userNo))))), out errMsg);
                            if (hoturls != null)
                            {
                                foreach (DataRow userRow in hoturls.Rows)
                                {
                                    UserIds.Add(DBTool.ToInt(userRow["用户ID"]));
                                }
                            }
                        }
                    }

                    // If no entry produced a user, the handover is refused and the raw field value
                    // is included in the message.
                    if (UserIds.Count == 0)
                    {
                        errMsg = "巡检系统未找到对应的承办人员" + value.FieldValue;
                        statusCode = "1008";
                        return false;
                    }
                    else
                    {
                        int actId = WorkFlowSupport.GetFlowIDByName("热线工单流程");
                        // Gets the activity ID of the "接单" node of the hotline flow. Each
                        // undertaker is addressed as that node plus a user.
                        int nodeId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 活动ID from FLOWNODE where 流程ID='" + actId + "' and 节点名称='接单'", out errMsg));
                        if (nodeId <= 0)
                        {
                            errMsg = "接单节点活动ID查询错误：" + errMsg;
                            statusCode = "1007";
                            return false;
                        }
                        List<string> subnodes = new List<string>();
                        foreach (int userId in UserIds)
                        {
                            // Builds "node/user" pairs; for example node 57 and users 3 and 9 give
                            // "57/3,57/9" in Undertakeman.
                            subnodes.Add(nodeId + "/" + userId);
                        }
                        param.caseInfo.Undertakeman = string.Join(",", subnodes);
                        // Only the first non-blank "承办人员" field is used; the loop stops once the
                        // undertakers are set.
                        break;
                    }
                }
            }
            // The handover counts as successful only when WorkFlowHandover returns a positive
            // number.
            return FlowMethod.WorkFlowHandover(param, out statusCode, out errMsg, "爆漏维修工单表") > 0;
        }

        ///描述：获取材料库中的材料信息 
        public List<MaterialStore> GetMaterialInfo(string materialTypeNo, string materialNameNo, string materialUnitNo, out string statusCode, out string errMsg)
        {
            // Returns one MaterialStore holding the four catalogue lists: names, specs, types and
            // units. Each list comes from a separate DealMaterial query, and the out parameters
            // carry the values from the last of the four calls.
            errMsg = "";
            statusCode = "0000";
            List<MaterialStore> result = new List<MaterialStore>();
            // The type number filters only the name list and the spec list. Name and unit numbers
            // filter only the spec list, following DealMaterial's rules.
            DataTable materialName = DealMaterial("materialName", materialTypeNo, materialNameNo, materialUnitNo, out statusCode, out errMsg);
            DataTable materialSpec = DealMaterial("materialSpec", materialTypeNo, materialNameNo, materialUnitNo, out statusCode, out errMsg);
            DataTable materialType = DealMaterial("materialType", materialTypeNo, materialNameNo, materialUnitNo, out statusCode, out errMsg);
            DataTable MaterialUnit = DealMaterial("materialUnit", materialTypeNo, materialNameNo, materialUnitNo, out statusCode, out errMsg);
            MaterialStore materialStore = new MaterialStore();

            //材料名称
            foreach (DataRow row in materialName.Rows)
            {
                Value value = new Value();
                // Every list entry takes its display text from wbval2 and its code from wbno, the
                // same column mapping used by the other catalogue readers.
                value.name = DBTool.ToString(row["wbval2"]);
                value.number = DBTool.ToString(row["wbno"]);
                materialStore.materialName.Add(value);
            }

            //材料规格
            foreach (DataRow row in materialSpec.Rows)
            {
                Value value = new Value();
                value.name = DBTool.ToString(row["wbval2"]);
                value.number = DBTool.ToString(row["wbno"]);
                materialStore.materialSpec.Add(value);
            }

            //材料类型
            foreach (DataRow row in materialType.Rows)
            {
                Value value = new Value();
                value.name = DBTool.ToString(row["wbval2"]);
                value.number = DBTool.ToString(row["wbno"]);
                materialStore.materialType.Add(value);
            }

            //材料单位
            foreach (DataRow row in MaterialUnit.Rows)
            {
                Value value = new Value();
                value.name = DBTool.ToString(row["wbval2"]);
                value.number = DBTool.ToString(row["wbno"]);
                materialStore.materialUnit.Add(value);
            }

            result.Add(materialStore);

            return result;
        }

        /// <summary>
        /// Builds the catalogue as a tree: types at the top, names under each type, specs under
        /// each name, and the spec's unit below the spec. All active dictionary rows are read once
        /// and then filtered in memory. A failed or empty read returns an empty list with status
        /// "1008".
        /// </summary>
        public List<MaterialItem> GetAllMaterialInfo(out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<MaterialItem> result = new List<MaterialItem>();

            string sql = @"select * from tb_sys_wordbook where state = 1";
            string connString = ConnectionStringManager.GetConnString("TZ_CLDB");
            DataTable allTable = DataBaseHelper.ExecuteDataTable(sql, connString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg) || allTable == null || allTable.Rows.Count < 1)
            {
                statusCode = "1008";
                errMsg = "材料库查询错误！";
                return result;
            }
            // Top level: each active "materialType" row becomes one item coded by wbno.
            var typeTable = allTable.Select("wbname = 'materialType'");
            foreach (var row in typeTable)
            {
                var mItem = new MaterialItem()
                {
                    name = DBTool.ToString(row["wbval2"]),
                    no = DBTool.ToString(row["wbno"]),
                };
                result.Add(mItem);
            }
            foreach (var parItem in result)
            {
                // A name belongs to a type when its wbval3 equals the type's wbno.
                var subRows = allTable.Select($"wbname = 'materialName' and wbval3 ='{parItem.no}'");
                var subList = new List<MaterialItem>(subRows.Length);
                foreach (var row in subRows)
                {
                    var subItem = new MaterialItem()
                    {
                        name = DBTool.ToString(row["wbval2"]),
                        no = DBTool.ToString(row["wbno"]),
                    };
                    subList.Add(subItem);
                }
                parItem.subItems = subList;
            }

            // Unit字典
            var unitRows = allTable.Select("wbname = 'materialUnit'");
            // Units are indexed by wbno so each spec can find its unit. Dictionary.Add throws if
            // two active unit rows share a wbno.
            var UnitDict = new Dictionary<string, MaterialItem>();
            foreach (var row in unitRows)
            {
                var item = new MaterialItem()
                {
                    name = DBTool.ToString(row["wbval2"]),
                    no = DBTool.ToString(row["wbno"]),
                };
                UnitDict.Add(item.no, item);
            }

            // Spec字典
            var specRows = allTable.Select("wbname = 'materialSpec'");
            var specList = new List<MaterialRaw>(specRows.Length);
            foreach (var row in specRows)
            {
                // A spec row keeps wbval1 (type number), wbval3 (name number) and wbval4 (unit
                // number) so it can be attached to its parents below.
                var item = new MaterialRaw()
                {
                    name = DBTool.ToString(row["wbval2"]),
                    no = DBTool.ToString(row["wbno"]),
                    wbval1 = DBTool.ToString(row["wbval1"]),
                    wbval3 = DBTool.ToString(row["wbval3"]),
                    wbval4 = DBTool.ToString(row["wbval4"]),
                };
                item.subItems = new List<MaterialItem>();
                // A spec whose unit number matches no active unit keeps an empty sub-list instead
                // of failing.
                if (UnitDict.ContainsKey(item.wbval4))
                {
                    item.subItems.Add(UnitDict[item.wbval4]);
                }

                specList.Add(item);
            }
            foreach (var typeItem in result)
            {
                foreach (var nameItem in typeItem.subItems)
                {
                    // Specs are matched on both the type and the name number. A name listed under
                    // two types only gets the specs tagged with the current type.
                    var rowQ = specList.Where(item => item.wbval1 == typeItem.no && item.wbval3 == nameItem.no).ToList();
                    nameItem.subItems = MaterialRaw.convertToItemList(rowQ);
                }
            }
            return result;
        }

        /// <summary>
        /// 材料库必须项查询
        /// </summary>
        /// <returns></returns>
        public DataTable DealMaterial(string Ma, string materialTypeNo, string materialNameNo, string materialUnitNo, out string statusCode, out string errMsg)
        {
            // Reads the active dictionary rows of one kind (Ma). Filters are added only for the
            // kinds that carry parent numbers, and blank filter values are skipped.
            errMsg = "";
            statusCode = "0000";

            string sql = @"select * from tb_sys_wordbook where wbname = '" + EscapeSql(Ma) + "' and state = 1";
            // For specs, wbval1 is the type number, wbval3 the name number and wbval4 the unit
            // number, and each filter is optional. For example ("materialSpec", "T1", "", "U2")
            // keeps specs of type T1 with unit U2.
            if (Ma.Equals("materialSpec"))
            {
                if (!string.IsNullOrWhiteSpace(materialTypeNo))
                {
                    sql += @" and wbval1 = '" + EscapeSql(materialTypeNo) + @"'";
                }
                if (!string.IsNullOrWhiteSpace(materialNameNo))
                {
                    sql += @" and wbval3 = '" + EscapeSql(materialNameNo) + @"'";
                }
                if (!string.IsNullOrWhiteSpace(materialUnitNo))
                {
                    sql += @" and wbval4 = '" + EscapeSql(materialUnitNo) + @"'";
                }
            }
            // Names link to their type through wbval3. Kinds other than "materialSpec" and
            // "materialName" are returned unfiltered.
            if (Ma.Equals("materialName") && !string.IsNullOrWhiteSpace(materialTypeNo))
            {
                sql += @" and wbval3 = '" + EscapeSql(materialTypeNo) + @"'";
            }
            string connString = ConnectionStringManager.GetConnString("TZ_CLDB");
            DataTable materialTable = DataBaseHelper.ExecuteDataTable(sql, connString, out errMsg);
            // On error the fixed message replaces the database text. The table is still returned
            // and may be null.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "材料库查询错误！";
            }
            return materialTable;
        }

        /// <summary>
        /// 热线关单
        /// </summary>
        public void CloseWork(out string errMsg, out string statusCode)
        {
            // Finishes the hotline flow for cases waiting at "热线结案" once the hotline system
            // reports their bill in status "5" or "6". Cases in any other status, and failed
            // lookups, are left at the node for a later run.
            errMsg = "";
            statusCode = "0000";
            // Selects every case whose current activity is "热线结案", together with its bill number,
            // event code and event main table for the finish call.
            string sql = @"select distinct flow.活动名称,work.工单编号,work.热线单据编号,status.事件编号,sets.事件主表,status.流程名称 from 爆漏维修工单表 work
                                    left join 工单流程状态表 status on status.工单编号=work.工单编号
                                    left join 工单事件配置表 sets on sets.事件名称 =status.事件名称
                                    left join FLOWDOINGCASE flow on work.工单编号=flow.案件编号 where flow.活动名称='热线结案'";
            DataTable baseTable = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (errMsg != "" || baseTable == null)
            {
                errMsg = "查询热线结案节点的工单失败";
                statusCode = "1008";
            }
            PatrolInterface hoturl = new PatrolInterface();
            foreach (DataRow row in baseTable.Rows)
            {
                List<HotLineParams> hotparamsList = new List<HotLineParams>();
                hotparamsList.Add(new HotLineParams("billno", DBTool.ToString(row["热线单据编号"])));
                hotparamsList.Add(new HotLineParams("authcode", "YOUR_AUTH_CODE"));
                // Asks the hotline interface for the bill's status with the bill number and auth
                // code as parameters, then parses the "result" element of the XML reply into
                // HotLineStatusResult.
                string xmlResult = hoturl.GetXML(hotparamsList);
                HotLineStatusResult update = hoturl.XMLToObject<HotLineStatusResult>(xmlResult, 2, Encoding.UTF8, "result");
                if (update.success)
                {
                    if (update.billstatus.Equals("5") || update.billstatus.Equals("6"))
                    {
                        FlowInfoPostParam param = new FlowInfoPostParam();
                        param.caseInfo.FlowName = "热线工单流程";
                        param.caseInfo.CaseNo = DBTool.ToString(row["工单编号"]);
                        // Step ID0 and the undertaker ID are taken from the first FLOWDOINGCASE
                        // row of the case. The finish is run as that undertaker at that step.
                        param.caseInfo.StepID = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select top(1) ID0 from FLOWDOINGCASE where 案件编号='" + EscapeSql(DBTool.ToString(row["工单编号"])) + "'"));
                        param.caseInfo.UserID = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select top(1) 承办人ID from FLOWDOINGCASE where 案件编号='" + EscapeSql(DBTool.ToString(row["工单编号"])) + "'"));
                        param.caseInfo.EventCode = DBTool.ToString(row["事件编号"]);
                        param.caseInfo.CloseEvent = 2;
                        param.caseInfo.Direction = 1;
                        param.caseInfo.EventMainTable = DBTool.ToString(row["事件主表"]);
                        param.caseInfo.NodeName = "热线结案";
                        // A result of 0 from WorkFlowFinish is logged with the full parameters and
                        // the loop moves on. One failed case does not stop the others.
                        if (FlowMethod.WorkFlowFinish(param, out statusCode, out errMsg, "爆漏维修工单表") == 0)
                        {
                            Logger.Append(DateTime.Now, "热线结案节点关单", "CloseWork", 1, "结案关单：", "BeforeFinish:巡检系统关单失败:" + errMsg + ",参数为：" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 材料信息录入(人工上报热线的材料信息也录入)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int SaveMaterialInfo(MaterialInfo data, out string statusCode, out string errMsg)
        {
            // Stores a material entry for a work order in two steps: the hotline interface first
            // issues a batch number, and the local row is written with that batch. No local row is
            // written when the batch step fails. Any result below 1 then sets status "1003",
            // replacing the batch step's status, while errMsg keeps its message.
            statusCode = "0000";
            errMsg = "";
            int result = 0;

            //拿到批次号
            string batch = RXInsertMaterail(data, out statusCode, out errMsg);

            //批次号成功后插入
            if (statusCode == "0000" && errMsg == "")
            {
                //批次号已经生成        
                result = DataBaseHelper.ExecuteNonQuery(@"insert into 材料信息表(工单编号,材料类型,材料名称,材料规格,材料单位,数量,录入时间,录入人,录入部门,批次号) 
                                            values('" + EscapeSql(data.caseCode) + "','" + EscapeSql(data.materialType) + "','" + EscapeSql(data.materialName) + "','" + EscapeSql(data.materialSpec) + @"',
                                                  '" + EscapeSql(data.materialUnit) + "','" + EscapeSql(data.materialNub) + "','" + DBTool.ToDateString(data.reportTime) + "','" + EscapeSql(data.reportUser) + "','" + EscapeSql(data.reportDept) + @"','" + EscapeSql(batch) + @"')", out errMsg);
            }
            if (errMsg != "" || result < 1)
            {
                statusCode = "1003";
            }
            return result;
        }

        /// <summary>
        /// 热线材料录入
        /// </summary>
        public string RXInsertMaterail(MaterialInfo data, out string statusCode, out string errMsg)
        {
            // Sends a material record to the hotline interface and returns the batch number it
            // issues, or an empty string with status "1006" on failure. The bill number and
            // department number come from two separate database lookups.
            statusCode = "0000";
            errMsg = "";
            string billNo = "";
            string noteUser = data.reportUser;
            string noteDept = "";
            string materialType = data.materialType;
            string materialName = data.materialName;
            string materialSpec = data.materialSpec;
            string materialCount = data.materialNub;
            string materialUnit = data.materialUnit;

            //1、拿到热线单据编号
            billNo = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 热线单据编号 from 爆漏维修工单表 where 工单编号='" + EscapeSql(data.caseCode) + @"'", out errMsg));

            //2、拿到上报人登录名和上报部门编号
            noteUser = WorkFlowSupport.GetUserLoginNameByTrueName(noteUser);
            noteDept = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 部门编号 from 部门信息表 where 部门名称='" + EscapeSql(data.reportDept) + "'", out errMsg));

            //3、动态Xml
            string XML = "<params>" +
                "<param name ='billno'>" + billNo + "</param>" +
                "<param name ='notedeptno'>" + noteDept + "</param>" +
                "<param name ='noteuser'>" + noteUser + "</param>" +
                "<param name ='authcode'>YOUR_AUTH_CODE</param>" +
                "<materials>" +
                "<material>" +
                "<param name ='materialtype'>" + materialType + "</param>" +
                "<param name ='materialname'><![CDATA[" + materialName + "]]> </param>" +
                "<param name ='materialspec'><![CDATA[" + materialSpec + "]]> </param>" +
                "<param name ='num'>" + materialCount + "</param>" +
                "<param name ='materialunit'>" + materialUnit + "</param>" +
                "</material>" +
                "</materials>" +
                "</params>";
            PatrolInterface interf = new PatrolInterface();
            // The request XML is passed to XMLToObject with mode 4, and the "result" element of
            // the reply is parsed into AddMaterial. success and batch are read from that object.
            AddMaterial addMaterial = interf.XMLToObject<AddMaterial>(XML, 4, Encoding.UTF8, "result");
            if (addMaterial.success == true)
            {
                Logger.Append(DateTime.Now, "PC端添加热线材料", "MaterialAdd", 1, "掉接口成功", "返回的批次号：" + addMaterial.batch, DBTool.GetClientIP());
                return addMaterial.batch;
            }
            else
            {
                Logger.Append(DateTime.Now, "PC端添加热线材料", "MaterialAdd", 1, "掉接口失败", "返回的错误信息：" + addMaterial.error, DBTool.GetClientIP());
                statusCode = "1006";
                errMsg = "热线批次号生成失败！" + addMaterial.error;
                return "";
            }
        }

        /// <summary>
        /// 爆漏维修报表
        /// </summary>
        /// <returns></returns>
        public List<RepairModel> RepairFormsInfo(int pageSize, int pageIndex, string dateFrom, string dateTo, string fields, string isRepair, bool print, out int totalNum, out string errMsg, out string statusCode)
        {
            // Builds the repair report for hotline work orders reported through "上报热线" or "热线上报".
            // It has one row per work order and material, optional date, keyword and repair-state
            // filters, and optional paging. totalNum counts the filtered rows before paging.
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            //1、查询条件
            string baseSql = @"select max(logs.ID0) ID0,works.工单编号,works.热线单据编号, sta.事件编号,
                            sta.开始时间 as 上报时间,
                            works.维修开始时间,works.维修完成时间,works.维修人员,works.发生地址,works.反映问题大类,works.反映问题小类,
                            works.口径,material.材料名称,material.材料规格,material.数量,material.材料单位,works.反映来源,works.备注 from 爆漏维修工单表 works
                            left join 工单流程状态表 sta on works.工单编号=sta.工单编号 
                            left join 爆漏维修事件 event1 on sta.事件编号=event1.事件编号
                            left join 热线事件表 event2 on sta.事件编号=event2.事件编号
                            left join 材料信息表 material on material.工单编号=sta.工单编号
                            left join LANDFLOWGLOB logs on logs.案件编号=works.工单编号
                            where (material.是否删除=0 or material.是否删除 is null) and works.热线单据编号 is not null and  works.热线单据编号!='' and sta.事件名称 in ('上报热线','热线上报')  and (event1.是否删除=0 or event1.是否删除 is null)
							and (event2.是否删除=0 or event2.是否删除 is null)";
            // The date filter applies only when both ends are given. The values are compared as
            // text against sta.开始时间.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                baseSql += @" and sta.开始时间>='" + EscapeSql(dateFrom) + @"' and sta.开始时间<='" + EscapeSql(dateTo) + @"'";
            }
            if (!string.IsNullOrWhiteSpace(fields))
            {
                // The keyword is matched with LIKE against bill number, repairer, address and
                // material name. It is escaped only for single quotes, so '%' or '_' in it still
                // act as wildcards.
                string likeText = EscapeSql(fields);
                baseSql += @" and (works.热线单据编号 like '%" + likeText + @"%' or works.维修人员 like '%" + likeText + @"%' or works.发生地址 like '%" + likeText + @"%' or material.材料名称 like '%" + likeText + @"%')";
            }
            // Grouping by every output column and taking max(logs.ID0) gives, for each row, the ID
            // of the latest workflow log entry of its case.
            baseSql += @" group by works.工单编号,works.热线单据编号,works.维修开始时间,works.维修完成时间,works.维修人员,works.发生地址,works.反映问题大类,works.反映问题小类,
                            works.口径,material.材料名称,material.材料规格,material.数量,material.材料单位,works.反映来源,works.备注, sta.事件编号,event1.事件编号,event2.上报时间,event1.上报时间,sta.开始时间";
            // The outer query joins that latest log entry to its node, so the repair-state filter
            // below looks at each case's current node.
            baseSql = "select  t.* from ( " + baseSql + " )t  join LANDFLOWGLOB logs1 on logs1.ID0=t.ID0\r\n\t\t\t\t\t\t\t join FLOWNODE node1 on node1.活动ID=logs1.活动ID\r\n                             where 1=1";
            // isRepair "1" keeps cases now at "审核" or "热线结案"; "2" keeps cases at "上报", "热线派单",
            // "接单" or "处理". Any other value applies no node filter.
            if (!string.IsNullOrWhiteSpace(isRepair) && isRepair.Equals("1"))
            {
                baseSql += @" and  node1.节点名称 in ('审核','热线结案') ";
            }
            if (!string.IsNullOrWhiteSpace(isRepair) && isRepair.Equals("2"))
            {
                baseSql += @" and node1.节点名称 in('上报','热线派单','接单','处理')";
            }
            totalNum = DataBaseHelper.GetRecordCount(baseSql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                // Page bounds for GetPagedQuerySql2; for example pageSize 20 and pageIndex 3 give
                // startNum 41 and endNum 61. Paging is skipped when either value is 0 or negative.
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * pageIndex + 1;
                baseSql = DataBaseHelper.GetPagedQuerySql2(baseSql, "热线单据编号", startNum, endNum, true);
            }

            DataTable data = DataBaseHelper.ExecuteDataTable(baseSql, out errMsg);
            if (data == null || errMsg != "")
            {
                errMsg = "查询失败！" + errMsg;
                statusCode = "1007";
            }

            //2 数据转换
            List<RepairModel> repairs = new List<RepairModel>();
            // The print and non-print branches map the same columns. The only difference is that
            // printing turns the spec value "DN63*2\"" into "DN63*2".
            if (print)
            {
                foreach (DataRow item in data.Rows)
                {
                    RepairModel repair = new RepairModel();
                    repair.热线单据编号 = DBTool.ToString(item["热线单据编号"]);
                    repair.接报时间 = DBTool.ToString(item["上报时间"]);
                    repair.维修开始时间 = DBTool.ToString(item["维修开始时间"]);
                    repair.维修完成时间 = DBTool.ToString(item["维修完成时间"]);
                    repair.处理人员 = DBTool.ToString(item["维修人员"]);
                    repair.客户地址 = DBTool.ToString(item["发生地址"]);
                    repair.反映问题大类 = DBTool.ToString(item["反映问题大类"]);
                    repair.反映问题小类 = DBTool.ToString(item["反映问题小类"]);
                    repair.管径 = DBTool.ToString(item["口径"]);
                    repair.材料名称 = DBTool.ToString(item["材料名称"]);
                    repair.材料规格 = DBTool.ToString(item["材料规格"]).Equals("DN63*2\"") ? "DN63*2" : DBTool.ToString(item["材料规格"]);
                    repair.数量 = DBTool.ToString(item["数量"]);
                    repair.材料单位 = DBTool.ToString(item["材料单位"]);
                    repair.信息来源 = DBTool.ToString(item["反映来源"]);
                    repair.备注 = DBTool.ToString(item["备注"]);
                    repairs.Add(repair);
                }
            }
            else
            {
                foreach (DataRow item in data.Rows)
                {
                    RepairModel repair = new RepairModel();
                    repair.热线单据编号 = DBTool.ToString(item["热线单据编号"]);
                    repair.接报时间 = DBTool.ToString(item["上报时间"]);
                    repair.维修开始时间 = DBTool.ToString(item["维修开始时间"]);
                    repair.维修完成时间 = DBTool.ToString(item["维修完成时间"]);
                    repair.处理人员 = DBTool.ToString(item["维修人员"]);
                    repair.客户地址 = DBTool.ToString(item["发生地址"]);
                    repair.反映问题大类 = DBTool.ToString(item["反映问题大类"]);
                    repair.反映问题小类 = DBTool.ToString(item["反映问题小类"]);
                    repair.管径 = DBTool.ToString(item["口径"]);
                    repair.材料名称 = DBTool.ToString(item["材料名称"]);
                    repair.材料规格 = DBTool.ToString(item["材料规格"]);
                    repair.数量 = DBTool.ToString(item["数量"]);
                    repair.材料单位 = DBTool.ToString(item["材料单位"]);
                    repair.信息来源 = DBTool.ToString(item["反映来源"]);
                    repair.备注 = DBTool.ToString(item["备注"]);
                    repairs.Add(repair);
                }
            }

            return repairs;
        }




        /// <summary>
        /// 材料库列表
        /// </summary>
        /// <returns></returns>
        public List<MaterialStoreInfo> MaterialStoreInfos(int pageSize, int pageIndex, string materialType, string materialName, string materialSpec, string fields, out int totalNum, out string errMsg, out string statusCode)
        {
            // Lists active specs together with their type, name, unit and last editor, with
            // optional filters and paging ordered by spec number. The inner query reads the
            // TZ_CLDB database and joins FLOW_USERS from the TZXJ database by job number.
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            //1、查询条件
            string baseSql = @"select distinct t3.WBNO 编号,t1.WBNO 材料类型编号,t2.WBNO 材料名称编号,t4.WBNO 材料单位编号,t1.WBVAL2 材料类型,t2.WBVAL2 材料名称,t3.WBVAL2 材料规格,t4.WBVAL2 材料单位,t3.UPDATETIME 更新时间,t3.UPDATEMAN 更新人员
                            ,users.名称 
                            from TB_SYS_WORDBOOK t1 
                            left join TB_SYS_WORDBOOK t2 on t1.WBNO=t2.WBVAL3 and t2.WBNAME='materialName' 
                            left join TB_SYS_WORDBOOK t3 on t2.WBNO=t3.WBVAL3 and t3.WBNAME='materialSpec'
                            left join TB_SYS_WORDBOOK t4 on t4.WBNO=t3.WBVAL4 and t4.WBNAME='materialUnit'
                            left join TZXJ.dbo.FLOW_USERS users on t3.UPDATEMAN=users.工号
                            where t1.WBNAME='materialType' and t3.WBNO is not null and t1.state=1 and t2.state=1 and t3.state=1 and t4.state=1";
            if (!string.IsNullOrWhiteSpace(materialType))
            {
                baseSql += @" and t1.WBNO='" + EscapeSql(materialType) + @"'";
            }
            if (!string.IsNullOrWhiteSpace(materialName))
            {
                baseSql += @" and t2.WBNO='" + EscapeSql(materialName) + @"'";
            }
            // The type and name filters match exact numbers. The spec filter is a LIKE on the spec
            // text, so "63" matches "DN63*2".
            if (!string.IsNullOrWhiteSpace(materialSpec))
            {
                baseSql += @" and t3.WBVAL2 like '%" + EscapeSql(materialSpec) + @"%'";
            }

            //2 数据转换
            List<MaterialStoreInfo> materials = new List<MaterialStoreInfo>();

            string connString = ConnectionStringManager.GetConnString("TZ_CLDB");
            totalNum = DataBaseHelper.GetRecordCount(baseSql, connString, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                // Same page bounds as the other paged queries; for example page 2 of size 10 gives
                // 11 and 21.
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * pageIndex + 1;
                baseSql = DataBaseHelper.GetPagedQuerySql2(baseSql, "编号", startNum, endNum, false);
            }

            DataTable data = DataBaseHelper.ExecuteDataTable(baseSql, connString, out errMsg);

            if (errMsg != "" || data == null)
            {
                errMsg = "材料库数据查询失败：" + errMsg;
                statusCode = "1007";
            }

            foreach (DataRow item in data.Rows)
            {
                MaterialStoreInfo School = new MaterialStoreInfo();
                School.编号 = DBTool.ToString(item["编号"]);
                School.材料类型 = DBTool.ToString(item["材料类型"]);
                School.材料名称 = DBTool.ToString(item["材料名称"]);
                School.材料规格 = DBTool.ToString(item["材料规格"]);
                School.材料单位 = DBTool.ToString(item["材料单位"]);
                School.更新时间 = DBTool.ToString(item["更新时间"]);
                School.更新人员 = DBTool.ToString(item["名称"]);
                School.材料类型编号 = DBTool.ToString(item["材料类型编号"]);
                School.材料名称编号 = DBTool.ToString(item["材料名称编号"]);
                School.材料单位编号 = DBTool.ToString(item["材料单位编号"]);
                materials.Add(School);
            }
            return materials;
        }

        /// <summary>
        /// 删除材料规格
        /// </summary>
        /// <returns></returns>
        public void DeleteMaterialSpec(string deleteMaterialSpecNo, out string errMsg, out string statusCode)
        {
            // Marks a dictionary row inactive (STATE=0, datafrom=3) instead of deleting it. The
            // row then drops out of every reader in this class, because they all require state 1.
            errMsg = "";
            statusCode = "0000";

            if (string.IsNullOrWhiteSpace(deleteMaterialSpecNo))
            {
                errMsg = "删除材料库编号为空！";
                statusCode = "1003";
                return;
            }

            // The WHERE clause matches only WBNO, so any dictionary row with that number is
            // deactivated, whatever its kind.
            string sql = "update  TB_SYS_WORDBOOK set STATE=0,datafrom=3 where 1=1";

            if (!string.IsNullOrWhiteSpace(deleteMaterialSpecNo))
            {
                sql += @" and WBNO='" + EscapeSql(deleteMaterialSpecNo) + @"'";
            }

            string connString = ConnectionStringManager.GetConnString("TZ_CLDB");
            int result = DataBaseHelper.ExecuteNonQuery(sql, connString, out errMsg);
            // A negative affected-row count or any error gives status "1003". Zero affected rows,
            // such as an unknown number, is not reported as an error.
            if (errMsg != "" || result < 0)
            {
                errMsg = "删除材料库编号" + deleteMaterialSpecNo + "失败:" + errMsg;
                statusCode = "1003";
            }
        }

        /// <summary>
        /// 获取材料列表下拉列表差异
        /// </summary>
        /// <returns></returns>
        public List<Value> GetMaterialDiffInfo(string no, string type, out string errMsg, out string statusCode)
        {
            // Returns dropdown options for one catalogue level: all units, all types, or the names
            // under one type number. An unknown type, or "materialName" without a number, adds no
            // filter, and every active dictionary row is returned.
            errMsg = "";
            statusCode = "0000";
            string sql = @"select * from TB_SYS_WORDBOOK where STATE=1";
            if (!string.IsNullOrWhiteSpace(type))
            {
                if (type.Equals("materialUnit"))
                {
                    sql += @" and WBNAME='materialUnit'";
                }
                if (type.Equals("materialType"))
                {
                    sql += @" and WBNAME='materialType'";
                }
                if (type.Equals("materialName") && !string.IsNullOrWhiteSpace(no))
                {
                    sql += @" and WBNAME='materialName' and WBVAL3='" + EscapeSql(no) + @"'";
                }
            }
            string connString = ConnectionStringManager.GetConnString("TZ_CLDB");
            DataTable table = DataBaseHelper.ExecuteDataTable(sql, connString, out errMsg);
            if (table == null || errMsg != "")
            {
                errMsg = "材料库查询失败！" + errMsg;
                statusCode = "1007";
            }
            List<Value> result = new List<Value>();
            foreach (DataRow row in table.Rows)
            {
                Value value = new Value();
                value.number = DBTool.ToString(row["WBNO"]);
                value.name = DBTool.ToString(row["WBVAL2"]);
                result.Add(value);
            }
            return result;
        }

        /// <summary>
        /// 更新材料库信息
        /// </summary>
        /// <returns></returns>
        public void UpdateMaterialInfo(string wbno, string materialtype, string materialName, string materialSpec, string materialUnit, string dealPerson, out string errMsg, out string statusCode)
        {
            // Rewrites one spec row in full: type number into wbval1, spec text into WBVAL2, name
            // number into wbval3 and unit number into wbval4. It also sets datafrom=2 and records
            // the editor and the current time as "yyyy-MM-dd HH:mm:ss".
            errMsg = "";
            statusCode = "0000";
            string time = (System.DateTime.Now.ToString("yyyy-MM-dd")) + " " + DateTime.Now.ToString("HH:mm:ss");
            string sql = "update TB_SYS_WORDBOOK set " +
                            "datafrom=2,wbval1='" + EscapeSql(materialtype) + "',WBVAL2='" + EscapeSql(materialSpec) + "',wbval3='" + EscapeSql(materialName) + "',wbval4='" + EscapeSql(materialUnit) + "'," +
                            "UPDATEMAN='" + EscapeSql(dealPerson) + "',UPDATETIME='" + time + "' where WBNO='" + EscapeSql(wbno) + "'";
            string connString = ConnectionStringManager.GetConnString("TZ_CLDB");
            int result = DataBaseHelper.ExecuteNonQuery(sql, connString, out errMsg);
            if (errMsg != "" || result < 0)
            {
                errMsg = "更新材料库编号" + wbno + "失败:" + errMsg;
                statusCode = "1003";
            }
        }

        /// <summary>
        /// 新增材料库信息
        /// </summary>
        /// <returns></returns>
        public string AddMaterialInfo(string text, string materialtypeNo, string materialNameNo, string materialUnitNo, string userNo, out string errMsg, out string statusCode)
        {
            // Inserts a new catalogue row and returns its generated number. The numbers passed in
            // decide the kind: a unit number makes a spec, a type number alone makes a name, and
            // none makes a type.
            errMsg = "";
            statusCode = "0000";
            string time = (System.DateTime.Now.ToString("yyyy-MM-dd")) + " " + DateTime.Now.ToString("HH:mm:ss");
            string connString = ConnectionStringManager.GetConnString("TZ_CLDB");
            // The next number continues from the highest "XJW" number as a string, so the numeric
            // part must keep its five-digit width for the string maximum to match the numeric one.
            string maxwbno = DBTool.ToString(DataBaseHelper.ExecuteScalar("select max(WBNO) from TB_SYS_WORDBOOK where WBNO like 'XJW%'", connString, out errMsg));
            if (errMsg != "")
            {
                errMsg = "巡检编号查询出错！";
                statusCode = "1008";
            }
            if (string.IsNullOrEmpty(maxwbno))
            {
                maxwbno = "XJW00001";
            }
            else
            {
                // For example "XJW00042" splits at 'W' to "00042", which is incremented and padded
                // to "XJW00043". An empty table starts at "XJW00001".
                maxwbno = "XJW" + (DBTool.ToInt(maxwbno.Split('W')[1]) + 1).ToString().PadLeft(5, '0');
            }
            string sql = "insert into TB_SYS_WORDBOOK ";
            if (!string.IsNullOrEmpty(materialUnitNo))
            {
                // Values are positional and follow the table's column order. A spec row stores the
                // type number, spec text, name number and unit number in the places
                // UpdateMaterialInfo later writes as wbval1, WBVAL2, wbval3 and wbval4.
                sql += " values('" + maxwbno + "','materialSpec','" + EscapeSql(materialtypeNo) + "','" + EscapeSql(text) + "','" + EscapeSql(materialNameNo) + "','0','" + EscapeSql(userNo) + "','" + time + "',null,1,null,'材料规格','" + EscapeSql(materialUnitNo) + "',1)";
            }
            else if (!string.IsNullOrEmpty(materialtypeNo))
            {
                // Name and type rows repeat their own number in the wbval1 position. A name row
                // carries its type number in wbval3, which is how DealMaterial and
                // GetAllMaterialInfo find it.
                sql += " values('" + maxwbno + "','materialName','" + maxwbno + "','" + EscapeSql(text) + "','" + EscapeSql(materialtypeNo) + "','0','" + EscapeSql(userNo) + "','" + time + "',null,1,null,'材料名称',null,1)";
            }
            else
            {
                sql += " values('" + maxwbno + "','materialType','" + maxwbno + "','" + EscapeSql(text) + "',null,'0','" + EscapeSql(userNo) + "','" + time + "',null,1,null,'材料类型',null,1)";
            }
            int result = DataBaseHelper.ExecuteNonQuery(sql, connString, out errMsg);
            if (errMsg != "" || result < 0)
            {
                errMsg = "插入材料信息出错！";
                statusCode = "1004";
            }
            return maxwbno;
        }

        /// <summary>
        /// Exports the case overview as an Excel sheet: the same query as the overview screen, one
        /// row per case, with a "序号" column followed by the case's web-row fields. Returns the
        /// result of Export2Excel, or null when the overview query fails.
        /// </summary>
        public string ExportCase(CaseOverviewParam param, out string statusCode, out string errMsg)
        {
            #region 整理数据
            statusCode = "0000";
            errMsg = "";
            int pageSize = 0;
            int pageIndex = 0;
            int totalNum = 0;
            // Page values that fail to parse become 0. The overview query then skips paging and
            // the export contains every matching case.
            int.TryParse(param.pageIndex, out pageIndex);
            int.TryParse(param.pageSize, out pageSize);
            var data = GetCaseEditableOverviewBoxWithPaging(pageSize, pageIndex, param.sortFields,
                                param.direction, param.sysType, param.eventType, param.businessType, param.operType, param.station, param.eventState,
                                param.eventInfo, param.dateFrom, param.dateTo, param.flowName, param.flowNodeName,
                                param.caseState, param.userId, param.filerList, out totalNum, out statusCode, out errMsg);
            if (data == null)
            {
                return null;
            }
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("序号");
            // Column names come from the first case's WebRow only. GetWebRow gives every case the
            // same field list, and duplicate field names would make Columns.Add throw.
            for (int filed = 0; data.Count > 0 && filed < data[0].WebRow.Count; filed++)
            {
                dataTable.Columns.Add(data[0].WebRow[filed].FieldName);
            }
            //循环增加数据
            for (int i = 0; i < data.Count; i++)
            {
                DataRow tb = dataTable.NewRow();
                // Row numbers start at 1 and follow the order the overview query returned.
                tb["序号"] = (i + 1).ToString();
                for (int j = 0; j < data[i].WebRow.Count; j++)
                {
                    tb[data[i].WebRow[j].FieldName] = data[i].WebRow[j].FieldValue;
                }
                dataTable.Rows.Add(tb);
            }
            string result = ExportOper.Export2Excel(dataTable, "工单总览", out statusCode, out errMsg);
            return result;
            #endregion
        }

        /// <summary>
        /// 获取分页数据
        /// </summary>
        /// <param name="pageSize">一页显示条数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="operType">操作类型</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="station">处理站点</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">模糊查询参数</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">流程节点名称</param>
        /// <param name="caseState">工单状态</param>
        /// <param name="userId">用户id</param>
        /// <param name="filerList">过滤</param>
        /// <param name="totalNum">总数</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseEditableItem> GetCaseEditableOverviewBoxWithPaging(
                            int pageSize, int pageIndex, string sortFields,
                            string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState,
                            string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName,
                            string caseState, string userId, List<FilerParam> filerList, out int totalNum, out string statusCode, out string errMsg)
        {
            // Runs the overview SQL from GetCaseOverviewBoxSqlV2, pages it, and builds one
            // CaseEditableItem per case, adding header fields, summaries, delay and overtime
            // state, and read time. Returns an empty list when no SQL could be built, and null
            // with a status code on any query failure.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            string eventTable = "";
            List<CaseEditableItem> result = new List<CaseEditableItem>();
            //获取概要sql
            sql = GetCaseOverviewBoxSqlV2(filerList, sysType, eventType,
                                 businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName,
                                                         caseState, userId);
            if (string.IsNullOrEmpty(sql))
            {
                return result;
            }
            // The total is counted on the unpaged SQL, so totalNum is the full match count
            // whatever page is requested.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            // Paging also needs sortFields; without it every row is read. "desc" is the only
            // direction value treated as descending.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageIndex - 1) + 1;
                int endNum = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, direction == "desc");
            }

            DataTable caseTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (caseTable == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            //获取所有表头 字段名必须不能重复，不然造成查询失败，所以外层查询语句表头的内容和config里配置的表头内容要一致。
            sql = " select 列表表头 from 工单流程配置表 where 流程名称 = '" + EscapeSql(flowName) + "' ";
            // The header field list is fixed here; GetWebRow returns one column per field that
            // GetFieldTableInfo resolves from it.
            string flowConfigEventList = "热线单据编号,反映问题大类,反映问题小类,发生地址,维修人员,漏水形式,爆管原因,管道类别,爆管类型,口径,管材,埋深,安装年限,漏水管径,漏水量,维修耗水量,工单耗时,是否超时,超时原因,意见,坐标位置,维修开始时间,维修完成时间,耗时,影响程度,停水开始时间,停水结束时间,停水类型,停水区域,停水时长,备注,反映来源,户号,加压级别,客户类别,客户名称,联系电话,水表编号,受理部门,受理内容,受理时间,反映方式,受理人员,来电号码,水表底度,GIS图层,GIS编号,电话号码,上报时间,上报人名称,上报人部门";
            if (string.IsNullOrEmpty(flowConfigEventList))
            {
                statusCode = "1001";
                errMsg = "未配置列表表头！";
                return null;
            }
            List<string> allField = flowConfigEventList.Split(',').ToList();

            #region 查询摘要sql
            // Maps each event name of the flow to its event main table. This is used per case to
            // choose the table that GetWebRow joins.
            sql = @" select t.事件主表,t1.事件名称 from 工单事件配置表 t left join 工单事件流程配置表 t1 on t.事件名称 = t1.事件名称  where 流程名称 = '" + EscapeSql(flowName) + @"'";
            DataTable eventTableInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                return null;
            }
            sql = @"  select 表名 from 工单流程节点配置表 where 流程名称 = '" + EscapeSql(flowName) + @"'";
            string caseTableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1001";
                return null;
            }
            //先拿到延期工单，然后加入到对应的概要id，方便下边属性赋值
            List<DelayInfo> delayCaseNos = EventMethod.ApplyDelayQuery(caseTable.AsEnumerable().Select(caseRow => caseRow.Field<string>("工单编号")).ToList());

            Dictionary<string, List<string>> eventSummaryDict = new Dictionary<string, List<string>>();
            for (int i = 0; i < caseTable.Rows.Count; i++)
            {
                DataRow row = caseTable.Rows[i];
                CaseEditableItem item = new CaseEditableItem();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);

                //获取获取对应工单的自定义表头  
                DataRow[] rows = null;
                try
                {
                    // The event name is inserted into the filter expression unescaped, and a
                    // failure of Select is swallowed. rows then stays null.
                    rows = eventTableInfo.Select(" 事件名称 = '" + item.EventName + "'");
                }
                catch { }

                #region 根据config的表关联拿到最后列表的工程类别的值
                // When no config row matches, eventTable keeps the value set for the previous case
                // (empty for the first one), and that value is used for GetWebRow.
                if (rows != null && rows.Length > 0)
                {
                    eventTable = DBTool.ToString(rows[0]["事件主表"]);
                }
                #endregion
                List<FieldSchema> fieldsInfo = EquipmentMaintenance.GetFieldTableInfo(allField, eventTable, caseTableName, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }
                item.WebRow = GetWebRow(item.CaseNo, eventTable, caseTableName, fieldsInfo, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }

                // The "关注" column exists only when the SQL builder was given a user ID, so it is
                // read under the same condition.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.IsFav = DBTool.ToInt(row["关注"]);
                }

                //工单级信息
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.caseState = DBTool.ToString(row["工单当前状态"]);
                List<string> finalSummaryDict = new List<string>();
                // Summary field names are cached per event name, so each event type is looked up
                // only once per page.
                if (!eventSummaryDict.ContainsKey(item.EventName))
                {
                    finalSummaryDict = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName);
                    eventSummaryDict.Add(item.EventName, finalSummaryDict);
                }
                else
                {
                    finalSummaryDict = eventSummaryDict[item.EventName];
                }
                // The first entry holds the comma-separated summary field names. The SQL builder
                // produced matching columns "摘要0", "摘要1"… in the same order, so cols[j] labels
                // 摘要j.
                string[] cols = finalSummaryDict[0].Split(',');
                for (int j = 0; j < cols.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(caseTable.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary = item.Summary + caseTable.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += cols[j] + "：" + caseTable.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }

                // Removes the separator after the last part. For example, parts "A" and "B" with
                // labels 地址 and 口径 give "地址：A&emsp;口径：B&emsp;", whose final "&emsp;" (6 characters
                // from the last '&') is cut off, and "A — B — ", which trims to end in '—' and is
                // cut to "A — B".
                int sameCharLoc = item.SummaryDetail.Trim().LastIndexOf('&');
                if (sameCharLoc >= 0 && item.SummaryDetail.Trim().Substring(sameCharLoc).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(sameCharLoc).Trim();
                }
                sameCharLoc = item.Summary.Trim().LastIndexOf('—');
                if (sameCharLoc >= 0 && item.Summary.Trim().Substring(sameCharLoc).Length == 1)
                {
                    item.Summary = item.Summary.Remove(sameCharLoc).Trim();
                }
                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                // The first element is used as the overtime flag and the second as the overtime
                // text.
                List<string> overStatus = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = overStatus[0];
                item.OverTimeInfo = overStatus[1];
                item.delayInfo = delayCaseNos.Where(d => { return d.caseNo == item.CaseNo; }).ToList();
                // A case is marked as having applied for delay when any delay record matched its
                // number.
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                //已阅读时间
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName);
                //添加工程类别的编号传值到客户端，编号对应类别，业务编码，因为业务系统判断需要，就增加而已。
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                result.Add(item);
            }
            #endregion
            return result;
        }

        /// <summary>
        /// Returns when the given node of the case was first recorded as opened (history rows with
        /// 移交方向 = 0), optionally only for one user, or "" when no such record exists. "top 1" has
        /// no ORDER BY, so with several matches the row returned is the one the database picks.
        /// </summary>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            string userName = "";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // The user ID is converted to the user's name because the history table records
                // operator names, not IDs.
                userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }
            string sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", EscapeSql(caseNo), EscapeSql(nodeName));
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += string.Format(" and 操作人名称 = '{0}'", EscapeSql(userName));
            }
            var time = DatabaseHelper.Instance.ExecuteScalar(sql);
            if (time == null)
                return "";
            return DBTool.ToDateString(time);
        }

        /// <summary>
        /// 新建工单总览概要查询sql  
        /// </summary>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">操作类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">模糊查询参数</param>
        /// <returns></returns>
        public static string GetCaseOverviewBoxSqlV2(List<FilerParam> filerList, string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "")
        {
            // Builds the overview SQL. It unions the common columns of every matching event main
            // table, adds enough summary columns for all events, joins each case to its latest
            // workflow step and configuration, and then applies the filters. Returns "" when no
            // event configuration matches, which the caller treats as no results.
            string errMsg = "";
            string caseTable = "";
            string sql = "";

            //拿到这个流程全部的事件类型
            if (!string.IsNullOrEmpty(flowName))
            {
                // With a flow name, all event names of that flow are appended to eventType, so the
                // event filter below covers the whole flow together with any types the caller
                // passed. The flow's case table is read for the filerList conditions at the end.
                sql = @"select 事件名称 from 工单事件流程配置表 where 流程名称 = '" + EscapeSql(flowName) + @"' ";
                DataTable eventTab = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                //拿到流程名称
                if (errMsg == "" && eventTab.Rows.Count > 0)
                {
                    foreach (DataRow row in eventTab.Rows)
                    {
                        eventType = eventType + "," + DBTool.ToString(row["事件名称"]);
                    }
                    eventType = eventType.Trim(',');
                }
                sql = @"select 表名 from 工单流程节点配置表 where 流程名称 = '" + EscapeSql(flowName) + @"'";
                caseTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            }

            sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Comma lists become IN lists of escaped literals, for example "A,B" gives "in
                // ('A','B')".
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(name => string.Format("'{0}'", EscapeSql(name)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(name => string.Format("'{0}'", EscapeSql(name)))));
            }

            #region 处理系统类型过滤 业务系统类型也包含了工程类别，所以两行代码会重复，要修改sql取消权限列是否包含工程类别的判断。要和报表界面的sql一致。
            // "业务系统" keeps events whose permission text lacks ",工程管理". Every other system type
            // keeps events whose permission text contains ",<type>". The permission lists are
            // therefore matched on a leading comma.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                }
            }
            #endregion
            DataTable eventInfoConfigTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventInfoConfigTable == null || eventInfoConfigTable.Rows.Count == 0)
                return "";
            #region 查询公共的sql语句
            // Every UNION ALL branch needs the same number of columns, so the widest summary list
            // sets how many 摘要 columns each branch gets. An empty summary config still counts as
            // one field, because splitting "" gives one empty entry.
            int maxAbstractCount = 0;//获取摘要最大字段集合数目
            foreach (DataRow abstractRow in eventInfoConfigTable.Rows)
            {
                maxAbstractCount = Math.Max(abstractRow["摘要字段"].ToString().Split(',').Length, maxAbstractCount);
            }

            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> lstNotHaveDel = new List<string>();//不存在是否删除的
            for (int i = 0; i < eventInfoConfigTable.Rows.Count; i++)
            {
                DataRow row = eventInfoConfigTable.Rows[i];
                var summaryCol = row["摘要字段"].ToString().Split(',');
                // Reads the configured fields of the event table together with their database data
                // types. The type decides how each summary column is converted to text.
                var sqlColInfo = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", EscapeSql(row["事件主表"].ToString()));
                if (summaryCol.Length > 0)
                { sqlColInfo += string.Format(" and 字段名 in ({0})", string.Join(",", summaryCol.Select(name => string.Format("'{0}'", EscapeSql(name))))); }
                var dtColInfo = DatabaseHelper.Instance.ExecuteDataTable(sqlColInfo);
                for (int j = 0; j < maxAbstractCount; j++)
                {
                    bool find = false;
                    //字段不存在直接赋值null
                    if (summaryCol.Length <= j || summaryCol[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                        continue;
                    }
                    for (int x = 0; x < dtColInfo.Rows.Count; x++)
                    {
                        if (dtColInfo.Rows[x]["字段名"].ToString().Equals(summaryCol[j]))
                        {
                            // Date and datetime values are converted with style 20 (yyyy-mm-dd
                            // hh:mi:ss). Everything else becomes varchar(500), so every 摘要 column
                            // has the same text type across the union.
                            if (dtColInfo.Rows[x]["DATA_TYPE"].ToString().Equals("datetime") || dtColInfo.Rows[x]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sql += ", convert(varchar(500)," + summaryCol[j] + ",20) as 摘要" + j;
                            }
                            else
                            {
                                sql += ", convert(varchar(500)," + summaryCol[j] + ") as 摘要" + j;
                            }
                            find = true;
                            break;
                        }
                    }
                    // A summary field that is not a configured column of the table becomes ''
                    // instead of a column reference that would fail.
                    if (!find)
                    {
                        sql += ",'' as 摘要" + j;
                    }
                }
                // Every branch selects 是否删除, so tables without that column are collected and the
                // column is added to them below, before the SQL is run.
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    lstNotHaveDel.Add(row["事件主表"].ToString());
                }
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + EscapeSql(row["事件名称"].ToString()) + "'";
                // Stops after the last event, so "union all" is only written between branches.
                if (i + 1 >= eventInfoConfigTable.Rows.Count)
                    break;
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            //检索处理不存在是否删除字段，创建并填充该字段
            if (lstNotHaveDel.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(lstNotHaveDel.ToArray(),
                    new string[] { "是否删除" },
                    new string[] { "int" },
                    ref errMsg);
            }
            #endregion

            #region 查询 工单-概要总表 sql语句
            // Wraps the union as T and joins each event to its case status, its current workflow
            // step (landNow), flow, node, undertaker name and the event, node and flow
            // configuration.
            sql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
				*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
             or (历史标志=16 and 已办事件 is NULL) 
             --or (历史标志=1 and 已办事件 is NULL)
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);
            //是否关注：根据工单编号和用户ID关联工单用户关注表
            if (string.IsNullOrWhiteSpace(userId))
            {
                sql = string.Format("select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                // With a user ID, each row gets 关注 = 1 when the case is in that user's favourites
                // and 0 otherwise. The reader reads this column only in the same case.
                sql = string.Format("select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, EscapeSql(userId));
            }
            sql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Several stations become OR-ed LIKE conditions, for example "S1,S2" gives "(处理站点
                // like '%S1%' or 处理站点 like '%S2%')".
                if (station.Split(',').Length > 1)
                {
                    string[] stationNo = station.Split(',');
                    sql += " and (";
                    for (int i = 0; i < stationNo.Length; i++)
                    {
                        sql += @"处理站点 like '%" + EscapeSql(stationNo[i]) + @"%' ";
                        if (i < stationNo.Length - 1)
                        {
                            sql += " or ";
                        }

                    }
                    sql += ") ";
                }
                else
                { sql += " and 处理站点 like '%" + EscapeSql(station) + "%'"; }
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(state => string.Format("'{0}'", EscapeSql(state)))));
            }

            //模糊查询
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword is matched against case and event numbers, reporter, flow, node and
                // every 摘要 column, the same set of columns that
                // GetCaseEditableOverviewBoxWithPaging turns into summaries.
                eventInfo = EscapeSql(eventInfo.Trim());
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string tempText = "";
                for (int j = 0; j < maxAbstractCount; j++)
                {
                    tempText += string.Format(" or 摘要" + j + " like '%{0}%'", eventInfo);
                }
                sql += tempText + ")";
            }
            //时间格式处理
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // An unparsable dateFrom leaves timeFrom at DateTime.MinValue. The culture change
                // lasts for the rest of the current thread, and both dates are then written with
                // zh-CN formatting.
                DateTime timeFrom;
                DateTime.TryParse(dateFrom, out timeFrom);
                //时间格式处理
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime timeTo = ToolMethod.GetRightDateTo(dateTo);
                sql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", timeFrom.ToString(), timeTo.ToString());
            }
            //操作类型过滤
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", EscapeSql(operType));
            }
            //单个流程
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(name => string.Format("'{0}'", EscapeSql(name)))));
            }
            //单个流程节点
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称='{0}'", EscapeSql(flowNodeName));
            }
            //单个工单状态
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(state => string.Format("'{0}'", EscapeSql(state.Trim())))));
            }
            // Rows marked deleted are excluded; rows with a null flag, including those in the
            // newly added columns, are kept.
            sql += " and (是否删除 is null or 是否删除 <> 1)";

            //配置了工单表时关联工单表，按过滤条件查询
            if (!string.IsNullOrEmpty(caseTable))
            {
                // With a configured case table, each filter becomes a condition on that table.
                // Entries with an empty value, a blank column or an operator outside the allowed
                // list are skipped, and a valid one looks like "t1.[口径] >= 'DN100'".
                sql = @"select t.* from (" + sql + @") t left join " + caseTable + @" t1 on t.工单编号 = t1.工单编号 where 1=1";
                for (int j = 0; j < filerList.Count; j++)
                {
                    if (!string.IsNullOrEmpty(filerList[j].columnValue)
                        && !string.IsNullOrWhiteSpace(filerList[j].columnName)
                        && IsComparisonOperator(filerList[j].columnWhere))
                    {
                        sql += string.Format(" and t1.{0} {2} '{1}'", QuoteIdentifier(filerList[j].columnName.Trim()), EscapeSql(filerList[j].columnValue), filerList[j].columnWhere.Trim());
                    }
                }
            }


            return sql;
            #endregion
        }

        /// <summary>
        /// 获取同一个工单编号工程类别的表头值
        /// </summary>
        public List<TableColumn> GetWebRow(string caseNo, string eventTableName, string caseTableName, List<FieldSchema> fieldsInfo, out string errMsg)
        {
            // Reads the header fields of one case and returns them as name/value pairs in
            // fieldsInfo order, with the alias as the name. The case table is joined to the event
            // table through the case status.
            errMsg = "";
            string sqlDic = "";
            string sqlText = "";
            List<TableColumn> tableField = new List<TableColumn>();
            sqlText = EquipmentMaintenance.GetMultiTableQueryString(fieldsInfo);
            sqlDic = "select " + sqlText + " from " + caseTableName + " join 工单流程状态表 t on " + caseTableName + ".工单编号 = t.工单编号\r\n" +
                           "                                  join " + eventTableName + " on t.事件编号 = " + eventTableName + ".事件编号 where " + caseTableName + ".工单编号 = '" + EscapeSql(caseNo) + "'";
            // When the event table is also the case table, only the status join is kept, so the
            // table is not joined to itself.
            if (eventTableName == caseTableName)
            {
                sqlDic = "select " + sqlText + " from " + caseTableName + " join 工单流程状态表 t on " + caseTableName + ".工单编号 = t.工单编号 where " + caseTableName + ".工单编号 = '" + EscapeSql(caseNo) + "'";
            }
            DataTable tableQ = DatabaseHelper.Instance.ExecuteDataTable(sqlDic, ref errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                return null;
            }
            foreach (FieldSchema value in fieldsInfo)
            {
                TableColumn tableTds = new TableColumn();
                // Only the first row is read, and datetime columns are formatted as "yyyy-MM-dd
                // HH:mm:ss". When the case has no row, every field is still returned with an empty
                // value, so all cases have the same column set that ExportCase builds its sheet
                // from.
                if (tableQ.Rows.Count > 0)
                {
                    tableTds.FieldName = value.Alias;
                    tableTds.FieldValue = tableQ.Rows[0][value.FieldName].ToString();
                    if (tableQ.Rows[0].Table.Columns[value.FieldName].DataType.FullName == "System.DateTime")
                    {
                        tableTds.FieldValue = DBTool.ToDateString(tableQ.Rows[0][value.FieldName], "yyyy-MM-dd HH:mm:ss");
                    }
                }
                else
                {
                    tableTds.FieldName = value.Alias;
                    tableTds.FieldValue = "";
                }
                tableField.Add(tableTds);
            }
            return tableField;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so a value can sit inside a quoted SQL literal, for example
            // "O'Neil" becomes "O''Neil". Null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 以方括号包裹列名
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            // Wraps a column name in brackets and doubles any closing bracket, for example "a]b"
            // becomes "[a]]b]".
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 判断过滤条件是否为比较运算符
        /// </summary>
        private static bool IsComparisonOperator(string op)
        {
            // Allows only the listed comparison operators, compared after trimming and
            // lowercasing, so " LIKE " is accepted while "in" or an empty value is rejected.
            if (string.IsNullOrWhiteSpace(op))
            {
                return false;
            }
            string[] operators = { "=", "<>", "!=", ">", "<", ">=", "<=", "like", "not like" };
            return operators.Contains(op.Trim().ToLowerInvariant());
        }
    }
}
