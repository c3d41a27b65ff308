/*
 * Connects the workflow's case and event hooks to an external hotline SOAP service and to the
 * local work-order and event tables. For the 热线工单流程 flow, the hooks read field values from the
 * posted node or from the 爆漏维修工单表 row. They map the problem category names to codes through the
 * two dictionary tables, build a flat params XML with GetXML, and send it through XMLToObject.
 * XMLToObject picks the service operation, logs the request with the auth code masked, and
 * deserializes the reply; its success flag decides whether rows are updated or a failure is only
 * logged. AfterCreate stores the returned 热线单据编号, which the handover, drawback, save and material
 * hooks later read back, so they depend on that write having happened. Material rows get a batch
 * number from the service on insert, BeforeTableDelete sends that batch back for removal, and
 * BeforeTableEdit rejects edits to them.
 */
using Newtonsoft.Json;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using TelnoDex;
using CityServer.LogManager;
using CityServer.Lawer;
using CityServer.TZ.Model.ReturnChange;
using CityServer.TZ.Model;
using CityServer.TZ.TZHotLineWebService;
using CityWorkFlow.Module;
using System.Linq;
using System.Security;
namespace CityServer.TZ {
    /// <summary>
    /// 项目业务接口实现
    /// </summary>
    class PatrolInterface : CaseManagerInjection {
        /// <summary>
        /// 保存节点数据前执行
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeSaveFlowNodeData(FlowInfoPostParam param, out string errMsg) {
            // An empty errMsg with a true result means the save may go ahead.
            errMsg = "";
            if (param.caseInfo.FlowName == "热线工单流程") {
                if (param.caseInfo.NodeName == "处理" || param.caseInfo.NodeName == "审核") {
                    string statrtTime = "";
                    string endtime = "";
                    string affoctLev = "";
                    // Every node value is scanned, so if a field name appears twice the later
                    // value wins.
                    foreach (TableValue tv in param.flowNodeMeta.Values) {
                        if (tv.FieldName == "停水开始时间") {
                            statrtTime = tv.FieldValue;
                        }
                        if (tv.FieldName == "停水结束时间") {
                            endtime = tv.FieldValue;
                        }
                        if (tv.FieldName == "影响程度") {
                            affoctLev = tv.FieldValue;
                        }
                    }

                    // The check runs only when an impact level other than 无影响 is set and both
                    // times are filled. Only a start strictly later than the end is rejected:
                    // start 10:00 with end 09:00 fails, while equal times pass. If either
                    // converted string cannot be parsed, Convert.ToDateTime throws instead of
                    // returning false.
                    if (!string.IsNullOrWhiteSpace(affoctLev) && affoctLev != "无影响" && !string.IsNullOrWhiteSpace(statrtTime) && !string.IsNullOrWhiteSpace(endtime) && Convert.ToDateTime(DBTool.ToDateString(statrtTime)) > Convert.ToDateTime(DBTool.ToDateString(endtime))) {
                        errMsg = " 停水结束时间 必须大于 停水开始时间！";
                        return false;
                    }
                }
            }
            // Any other flow or node is saved without checks.
            return true;
        }
        /// <summary>
        /// 工单节点保存后
        /// 只有这个节点才可以编辑反映问题大类小类
        /// 一个工单流程记录一次
        /// </summary>
        /// <param name="param"></param>
        public override void AfterCreate(FlowInfoPostParam param) {
            // AfterCreate runs independent branches keyed on EventMainTable. The three table names
            // differ, so at most one branch applies to a case.
            if (param.caseInfo.EventMainTable == "爆漏维修事件") {
                string bldTable = "爆漏维修工单表";
                //接收指定来源的反映问题（从对应的字典表里面找到反映编号）
                #region  接收指定来源的反映问题
                if (param.caseInfo.FlowName == "热线工单流程") {
                    List<TelnoDex.TableValue> tableV = param.flowNodeMeta.Values;
                    string clientname = "";//客户名称                   
                    string tel = "";//电话                   
                    string incomingtel = "";//来电电话
                    string address = "";//地址
                    string reflectform = "W925";//反映方式（在外部系统的编号）              
                    string reflectsource = "W947";//反映来源（在外部系统的编号）
                    string bfOutter = "";//反映问题大类
                    string scOutter = "";//反映问题小类
                    string reflecttype = "";//反映类型
                    string reflectcontent = "";//反映内容
                    string area = "tanzhou";//地市(行政区域)
                    string authcode = "YOUR_AUTH_CODE";//认证码
                    string noteuser = "";//录入人
                    string notetime = "";//录入时间
                    string levelvalue = "";//紧急程度
                    string clientid = "";//客户编号
                    string meterno = "";//水表编号
                    string meternum = "";//水表读数
                    string caliber = "";//口径
                    string pressclass = "";//加压级别
                    string clienttype = "";//客服类别
                    string fileno = "";//文件编号
                    string dealinfo = "";//处理情况
                    string fileList = "";//现场图片

                    // Only the listed field names are read. Both 受理内容 and 备注 append to dealinfo
                    // with a trailing semicolon, so the values A and B give "A;B;". Variables not
                    // filled here are sent as empty strings.
                    foreach (TelnoDex.TableValue tmt in tableV) {
                        switch (tmt.FieldName) {

                            case "电话号码":
                                tel = tmt.FieldValue;
                                break;
                            case "地址":
                                address = tmt.FieldValue;
                                break;
                            case "受理内容":
                                dealinfo += tmt.FieldValue + ";";
                                break;
                            case "备注":
                                dealinfo += tmt.FieldValue + ";";
                                break;
                            case "反映问题大类":
                                bfOutter = tmt.FieldValue;
                                break;
                            case "反映问题小类":
                                scOutter = tmt.FieldValue;
                                break;
                            case "现场图片":
                                fileList = tmt.FieldValue;
                                break;
                        }
                    }

                    //在字典表中查询反映编号
                    string bfInner = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 参数编号 from 反映问题大类表 where 参数值2='" + SqlText(bfOutter) + "'"));
                    // The category names are matched against 参数值2, and the matching 参数编号 is what
                    // gets sent. Unlike BeforeEventReport, a name with no dictionary entry is not
                    // rejected here; the lookup result is sent as it comes back.
                    string scIiner = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 参数编号 from 反映问题小类表 where 参数值2='" + SqlText(scOutter) + "'"));

                    //构建报文
                    List<HotLineParams> HLParams = new List<HotLineParams>();
                    // Parameters appear in the XML in the order they are added to this list.
                    HLParams.Add(new HotLineParams("clientname", clientname));
                    HLParams.Add(new HotLineParams("tel", tel));
                    HLParams.Add(new HotLineParams("incomingtel", incomingtel));
                    HLParams.Add(new HotLineParams("address", address));
                    HLParams.Add(new HotLineParams("reflectform", reflectform));
                    HLParams.Add(new HotLineParams("reflectsource", reflectsource));
                    // The major category code goes out as reflecttype and the minor category code
                    // as reflectcontent.
                    HLParams.Add(new HotLineParams("reflecttype", bfInner));
                    HLParams.Add(new HotLineParams("reflectcontent", scIiner));
                    HLParams.Add(new HotLineParams("dealinfo", dealinfo));
                    HLParams.Add(new HotLineParams("area", area));
                    HLParams.Add(new HotLineParams("authcode", authcode));
                    HLParams.Add(new HotLineParams("noteuser", noteuser));
                    HLParams.Add(new HotLineParams("notetime", notetime));
                    HLParams.Add(new HotLineParams("levelvalue", levelvalue));
                    HLParams.Add(new HotLineParams("clientid", clientid));
                    HLParams.Add(new HotLineParams("meterno", meterno));
                    HLParams.Add(new HotLineParams("meternum", meternum));
                    HLParams.Add(new HotLineParams("caliber", caliber));
                    HLParams.Add(new HotLineParams("pressclass", pressclass));
                    HLParams.Add(new HotLineParams("clienttype", clienttype));
                    HLParams.Add(new HotLineParams("fileno", fileno));
                    HLParams.Add(new HotLineParams("othersystemfilestr", fileList));
                    // GetXML escapes every name and value, so form text containing & or < cannot
                    // break the request.
                    string XML = GetXML(HLParams);
                    // success is false both when the service reports failure and when its reply
                    // cannot be parsed. An exception from the service call itself is not caught in
                    // XMLToObject, so it propagates out of this hook.
                    HotLineNoResult result = XMLToObject<HotLineNoResult>(XML, (int)HotLineType.AcceptBill, Encoding.UTF8);
                    if (result.success) {
                        string billno = result.billno;
                        #region 生成单据号自动更新到工单表中
                        // The returned bill number is written to the work-order row (by CaseNo)
                        // and to the event row (by EventCode). The handover, drawback, save and
                        // material hooks read 热线单据编号 from 爆漏维修工单表, so without this write they have
                        // no bill number to send.
                        DataBaseHelper.ExecuteNonQuery("update " + bldTable + " set 热线单据编号 = '" + SqlText(billno) + "' , 反映方式='接口' ,反映来源='巡检系统' where 工单编号 = '" + SqlText(param.caseInfo.CaseNo) + "'");
                        DataBaseHelper.ExecuteNonQuery("update 爆漏维修事件 set 热线单据编号 = '" + SqlText(billno) + "' where 事件编号 = '" + SqlText(param.caseInfo.EventCode) + "'");
                        Logger.Append(DateTime.Now, "生成热线单据号", "AfterCreate", 1, "热线接口生成单据成功", JsonConvert.SerializeObject(result), DBTool.GetClientIP());
                        #endregion
                    }
                    else {
                        // A failure is only logged. The case stays created, because this hook
                        // returns nothing to the caller.
                        Logger.Append(DateTime.Now, "生成热线单据号", "AfterCreate", 1, "热线接口生成单据失败", "单据生成失败", DBTool.GetClientIP());
                    }
                }
                #endregion
            }

            #region 热线事件表工单的处理
            //热线事件表工单的处理
            if (param.caseInfo.EventMainTable == "热线事件表") {
                //分发出来更改反映问题大类小类到工单表中（字段选择上报选择的“反映类型”字段和“反映内容”字段更改）
                //更改字段为：反映问题大类 反映问题小类
                TelnoDex.TableValue fanyingType = param.flowNodeMeta.Values.Find(delegate (TelnoDex.TableValue item) { return item.FieldName == "反映类型"; });
                // Find returns null when no field has that name. Each field that is found adds one
                // SET clause to the list.
                TelnoDex.TableValue fanyingContent = param.flowNodeMeta.Values.Find(delegate (TelnoDex.TableValue item) { return item.FieldName == "反映内容"; });
                List<string> list = new List<string>();
                if (fanyingType != null) {
                    list.Add("反映问题大类='" + SqlText(fanyingType.FieldValue) + "'");
                }

                if (fanyingContent != null) {
                    list.Add("反映问题小类='" + SqlText(fanyingContent.FieldValue) + "'");
                }
                // The update is skipped when neither field was posted, since an empty SET list
                // would give invalid SQL. If only 反映类型 = X is posted, the statement sets
                // 反映问题大类='X' for this CaseNo.
                if (list.Count > 0) {
                    DataBaseHelper.ExecuteNonQuery("update " + "爆漏维修工单表 " + " set " + string.Join(",", list) + @" where 工单编号='" + SqlText(param.caseInfo.CaseNo) + "'");
                }

            }
            #endregion

            //阀门启闭事件处理
            if (param.caseInfo.EventMainTable == "阀门启闭事件") {
                string strFMJState = "";
                string strCZWCQBZT = "";
                string strMQZT = "";

                // Each of the three status fields keeps the last value posted under its name; a
                // field that is absent stays empty.
                foreach (TableValue tmt in param.flowNodeMeta.Values) {
                    string value = tmt.FieldValue;
                    switch (tmt.FieldName) {
                        case "阀门井情况":
                            strFMJState = value;
                            break;
                        case "操作完成启闭状态":
                            strCZWCQBZT = value;
                            break;
                        case "目前状态":
                            strMQZT = value;
                            break;
                    }
                }
                //状态不正常则撤回并关闭此次工作流
                if (strFMJState != "井内清洁" && strFMJState != "井内积水") {
                    // Any well condition other than 井内清洁 or 井内积水, including an empty one, triggers
                    // the revert and close.
                    RevertWorkAndClose(param);
                }
                else {
                    // With an accepted well condition, the event is still reverted when the
                    // operation reports 未能操作, or when 目前状态 is anything but exactly 正常, including
                    // empty. For example, 井内积水 with status 正常 and any other operation value keeps
                    // the work order.
                    if (strCZWCQBZT == "未能操作" || strMQZT != "正常") {
                        RevertWorkAndClose(param);
                    }
                }

            }


        }
        /// <summary>
        /// 撤回工作流并关闭
        /// </summary>
        /// <param name="param"></param>
        public void RevertWorkAndClose(FlowInfoPostParam param) {
            string state = "0000";
            string errMsg = "";
            // Both calls run in order whatever the first returns. A return of 0 from either is
            // treated as failure and is only logged, so the caller of this method is never told.
            // The "0000" and "" initial values are replaced through the out parameters.
            EventManageOper op = new EventManageOper();
            //撤回已完成的阀门启闭工单
            if (op.DrawbackEvent(param.caseInfo.EventCode, param.caseInfo.EventName, param.caseInfo.EventMainTable, "1", out state, out errMsg) == 0) {
                Logger.Append(DateTime.Now, "阀门启闭事件", "AfterCreate", 1, "DrawbackEvent", "BeforeFinish:撤回生成工单失败:" + errMsg, DBTool.GetClientIP());
            }
            //关闭此次事件 （前提，事件还没关闭）
            if (op.EditEventState(param.caseInfo.EventMainTable, param.caseInfo.EventCode, "已处理", "自动关单", out state, out errMsg) == 0) {
                Logger.Append(DateTime.Now, "关闭事件", "AfterCreate", 2, "EditEventState", "BeforeFinish:上报并结案失败:" + errMsg, DBTool.GetClientIP());
            }
        }

        /// <summary>
        /// register的XML报文转换成对应对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml"></param>
        /// <param name="type"></param>
        /// <param name="encoding"></param>
        /// <param name="rootName"></param>
        /// <returns></returns>
        public T XMLToObject<T>(string xml, int type, Encoding encoding, string rootName = "result") {
            // If type is outside 1 to 7, serviceName stays empty and source stays "". The
            // deserialization below then fails inside the try, and the fallback instance is
            // returned.
            string serviceName = "";
            string source = "";
            // A new client is created for every call. The service call runs before the try block,
            // so transport errors reach the hook that called this method.
            CallServicePortTypeClient client = new CallServicePortTypeClient();
            switch (type) {
                case 1://上报    
                    source = client.acceptBill(xml);
                    serviceName = "acceptBill";
                    break;
                case 2://查询工单状态
                    source = client.getBillStatus(xml);
                    serviceName = "getBillStatus";
                    break;
                case 3://更改工单状态
                    source = client.dealAcceptBillPublic(xml);
                    serviceName = "dealAcceptBillPublic";
                    break;
                case 4://增加材料信息
                    source = client.addDealMaterial(xml);
                    serviceName = "addDealMaterial";
                    break;
                case 5://删除材料信息
                    source = client.deleteDealMaterial(xml);
                    serviceName = "deleteDealMaterial";
                    break;
                case 6://维修内容同步
                    source = client.updateBillPublic(xml);
                    serviceName = "updateBillPublic";
                    break;
                case 7://工单撤回接口
                    source = client.backDealAcceptBillPublic(xml);
                    serviceName = "backDealAcceptBillPublic";
                    break;
            }
            // The request is logged with the auth code masked before the reply is parsed, so a
            // record exists even when parsing fails.
            Logger.Append(DateTime.Now, serviceName, "城区热线接口", 1, "参数记录", MaskAuthCode(xml), DBTool.GetClientIP());
            try {
                // The reply's root element must be named rootName, which defaults to "result", or
                // deserialization throws and falls through to the catch.
                XmlSerializer mySerializer = GetSerializer(typeof(T), rootName);
                // The reply string is turned into bytes with the caller's encoding; every caller
                // here passes UTF-8.
                using (MemoryStream ms = new MemoryStream(encoding.GetBytes(source))) {
                    ms.Position = 0;
                    return (T)mySerializer.Deserialize(ms);
                }
            }
            catch (Exception ex) {
                // The exception message and the raw reply are logged together, so the failing
                // payload can be seen.
                Logger.Append(DateTime.Now, serviceName, "城区热线接口", 1, "接口异常", ex.Message + ";source:" + source, DBTool.GetClientIP());
            }

            // On a parse failure this returns a new empty T, whose success is false, so callers
            // that read result.success straight away see a logged failure.
            return Activator.CreateInstance<T>();
        }
        /// <summary>
        /// Shared by all instances. An XmlSerializer built with an XmlRootAttribute is not cached
        /// by the framework and generates a new assembly on each construction, so reusing one per
        /// type and root avoids that cost on every call.
        /// </summary>
        private static readonly Dictionary<string, XmlSerializer> serializerCache = new Dictionary<string, XmlSerializer>();
        private static XmlSerializer GetSerializer(Type type, string rootName) {
            // The key joins the type's assembly-qualified name and the root name with "|", so the
            // same type under two different root names gets two serializers.
            string key = type.AssemblyQualifiedName + "|" + rootName;
            // Dictionary is not safe for concurrent writes, so the lookup and the insert happen
            // under one lock on the cache itself.
            lock (serializerCache) {
                XmlSerializer serializer;
                if (!serializerCache.TryGetValue(key, out serializer)) {
                    serializer = new XmlSerializer(type, new XmlRootAttribute(rootName));
                    serializerCache[key] = serializer;
                }
                return serializer;
            }
        }
        /// <summary>
        /// 构建参数XML报文
        /// </summary>
        /// <param name="HLParams"></param>
        /// <returns></returns>
        public string GetXML(List<HotLineParams> HLParams) {
            // The XML is built by string concatenation. Two parameters billno=B1 and tel=T give
            // <params><param name='billno'>B1</param><param name='tel'>T</param></params>. A null
            // value becomes an empty element, because XmlText returns null and concatenation
            // treats it as empty.
            string XML = @"<" + "params" + @">";
            foreach (HotLineParams param in HLParams) {
                XML += @"<" + "param" + @" name='" + XmlText(param.FieldName) + @"'>" + XmlText(param.FieldValue) + @"</" + "param" + @">";
            }
            XML += "</" + "params" + ">";
            return XML;
        }
        /// <summary>
        /// 工单节点流转
        /// </summary>
        /// <param name="param"></param>
        public override void AfterHandover(FlowInfoPostParam param) {
            //流转到处理节点之后 事件案卷表存储位置（将位置更改为工单表的位置）
            if (param.caseInfo.FlowName == "热线工单流程" && param.caseInfo.NodeName == "处理") {
                // Entering the 处理 node copies the work order's 坐标位置 to both event tables under the
                // same EventCode. The error outputs of these updates are ignored.
                string strPosition = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 坐标位置 from 爆漏维修工单表 where 工单编号 = '{SqlText(param.caseInfo.CaseNo)}'"));
                if (!string.IsNullOrWhiteSpace(strPosition)) {
                    string error = "";
                    DataBaseHelper.ExecuteNonQuery($"update 爆漏维修事件 set 坐标位置 = '{SqlText(strPosition)}' where 事件编号 = '{SqlText(param.caseInfo.EventCode)}'", out error);
                    DataBaseHelper.ExecuteNonQuery($"update 热线事件表 set 坐标位置 = '{SqlText(strPosition)}' where 事件编号 = '{SqlText(param.caseInfo.EventCode)}'", out error);
                }
            }



            // This block is independent of the one above, so on the 处理 node both run.
            if (param.caseInfo.FlowName == "热线工单流程") {
                if (param.caseInfo.NodeName == "接单" || param.caseInfo.NodeName == "处理" || param.caseInfo.NodeName == "审核") {
                    // taskId is sent as the state parameter: 1 for 接单 and 处理, 2 for 审核. The state
                    // variable is sent as pointtype: 1 for 接单, 3 for 处理, 5 for 审核.
                    string taskId = "1";
                    string state = "1";
                    if (param.caseInfo.NodeName == "审核") {
                        taskId = "2";
                    }
                    // The work-order row for this CaseNo must exist. Rows[0] on an empty result
                    // throws.
                    DataRow drCase = DataBaseHelper.ExecuteDataTable("select * from 爆漏维修工单表 where 工单编号 = '" + SqlText(param.caseInfo.CaseNo) + "'").Rows[0];
                    string stopStart = DBTool.ToString(drCase["停水开始时间"]);
                    string stopEnd = DBTool.ToString(drCase["停水结束时间"]);
                    string remark = DBTool.ToString(drCase["备注"]);
                    // The stop times are appended only when both are set and neither contains
                    // "1900"; such values are treated as unset. Remark R with times S and E
                    // becomes "R停水时间S至E", with no separator before 停水时间.
                    if (!string.IsNullOrWhiteSpace(stopStart) && !stopStart.Contains("1900") && !string.IsNullOrWhiteSpace(stopEnd) && !stopEnd.Contains("1900")) {
                        remark = remark + "停水时间" + stopStart + "至" + stopEnd;
                    }
                    string deptDealer = DBTool.ToString(drCase["维修人员"]);
                    string dealStartTime = DBTool.ToString(drCase["维修开始时间"]);
                    string dealEndTime = DBTool.ToString(drCase["维修完成时间"]);
                    string currentTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // A blank repair start or end, or one containing "1900", is replaced with the
                    // current time in yyyy-MM-dd HH:mm:ss.
                    if (string.IsNullOrWhiteSpace(dealStartTime) || dealStartTime.Contains("1900")) {
                        dealStartTime = currentTime;
                    }
                    if (string.IsNullOrWhiteSpace(dealEndTime) || dealEndTime.Contains("1900")) {
                        dealEndTime = currentTime;
                    }
                    List<string> dealUsers = new List<string>();
                    // 维修人员 is split on commas, each name is trimmed and converted to a login name,
                    // and names with no login are dropped. "A, B" where only A has a login gives
                    // just A's login name.
                    foreach (string user in deptDealer.Split(',')) {
                        string userName = WorkFlowSupport.GetUserLoginNameByTrueName(user.Trim());
                        if (!string.IsNullOrWhiteSpace(userName)) {
                            dealUsers.Add(userName);
                        }
                    }
                    string strDealUsers = string.Join(",", dealUsers);

                    // This takes the department and display name from the first role row of type 1
                    // for the acting user. A user with no such row makes Rows[0] throw.
                    DataRow drNode = DataBaseHelper.ExecuteDataTable($@"select groups.名称 as 处理部门,users.名称 as 录入人员 from FLOW_USER_ROLE role
                                               join FLOW_USERS users on users.用户ID = role.用户ID
                                               join FLOW_GROUPS groups on role.机构ID = groups.机构ID where role.用户ID={param.caseInfo.UserID} and 类型 = 1").Rows[0];
                    string noteUser = WorkFlowSupport.GetUserLoginNameByTrueName(DBTool.ToString(drNode["录入人员"]));
                    string deptCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 部门编号 from 部门信息表 where 部门名称='" + SqlText(DBTool.ToString(drNode["处理部门"])) + "'"));
                    string picIds = "";
                    switch (param.caseInfo.NodeName) {
                        case "接单":
                            state = "1";
                            break;
                        case "处理":
                            state = "3";
                            // If either photo field is missing, Find returns null and reading
                            // FieldValue throws; the empty catch keeps whatever picIds held
                            // before. Photos p1 and p2 give "p1,p2". An empty before-photo with p2
                            // gives ",p2".
                            try {
                                string before = param.flowNodeMeta.Values.Find(tv => tv.FieldName == "施工前照片").FieldValue;
                                string after = param.flowNodeMeta.Values.Find(tv => tv.FieldName == "施工完成照片").FieldValue;
                                if (!string.IsNullOrWhiteSpace(before)) {
                                    picIds += before;
                                }
                                if (!string.IsNullOrWhiteSpace(after)) {
                                    picIds += "," + after;
                                }
                            }
                            catch { }
                            break;
                        case "审核":
                            state = "5";
                            break;
                    }

                    //处理
                    List<HotLineParams> HLParams = new List<HotLineParams>();
                    HLParams.Add(new HotLineParams("taskid", ""));
                    HLParams.Add(new HotLineParams("billno", DBTool.ToString(drCase["热线单据编号"])));
                    HLParams.Add(new HotLineParams("pointtype", state));
                    HLParams.Add(new HotLineParams("remark", remark));
                    HLParams.Add(new HotLineParams("noteuser", noteUser));
                    HLParams.Add(new HotLineParams("starttime", dealStartTime));
                    HLParams.Add(new HotLineParams("endtime", dealEndTime));
                    HLParams.Add(new HotLineParams("dealdept", deptCode));
                    HLParams.Add(new HotLineParams("dealuser", strDealUsers));
                    HLParams.Add(new HotLineParams("fileno", ""));
                    HLParams.Add(new HotLineParams("dealtime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    HLParams.Add(new HotLineParams("state", taskId));
                    HLParams.Add(new HotLineParams("authcode", "YOUR_AUTH_CODE"));
                    HLParams.Add(new HotLineParams("othersystemfilestr", picIds));
                    string XML = GetXML(HLParams);
                    // A failed status sync is only logged; the handover itself is not stopped.
                    WorkStatusResult result = XMLToObject<WorkStatusResult>(XML, (int)HotLineType.DealAcceptBillPublic, Encoding.UTF8);


                    if (!result.success) {
                        Logger.Append(DateTime.Now, "热线状态同步到热线", "AfterHandover", 1, "热线状态同步到热线Step1", ":" + "同步失败", DBTool.GetClientIP());
                    }
                }
            }
        }
        /// <summary>
        /// 工作流告一段落的回退
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        public override void AfterDrawBack(CaseInfo param, out string errMsg) {
            errMsg = "";
            // Only a drawback from the 审核 node talks to the hotline. It first asks for the bill's
            // status and calls the withdrawal operation only when that status is "3".
            if (param.FlowName == "热线工单流程" && param.NodeName == "审核") {
                //再次调用热线接口，判断撤回是否成功，根据此次工单撤回成功与否判断  
                string billNo = "";
                billNo = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 热线单据编号 from 爆漏维修工单表 where 工单编号='" + SqlText(param.CaseNo) + "'"));
                List<HotLineParams> HLParams_query = new List<HotLineParams>();
                HLParams_query.Add(new HotLineParams("billno", billNo));
                HLParams_query.Add(new HotLineParams("authcode", "YOUR_AUTH_CODE"));
                string XML_query = GetXML(HLParams_query);
                HotLineStatusResult result = XMLToObject<HotLineStatusResult>(XML_query, (int)HotLineType.GetBillStatus, Encoding.UTF8);
                if (result.success) {
                    //只有为待回访(3)的状态才可以调用工单撤回接口
                    if (result.billstatus.Equals("3")) {
                        List<HotLineParams> HLParams = new List<HotLineParams>();
                        //工单撤回
                        HLParams.Add(new HotLineParams("billno", billNo));
                        HLParams.Add(new HotLineParams("authcode", "YOUR_AUTH_CODE"));
                        string XML = GetXML(HLParams);
                        // 以下是调用工单撤回接口
                        WorkStatusResult result2 = XMLToObject<WorkStatusResult>(XML, (int)HotLineType.BackDealAcceptBillPublic, Encoding.UTF8);
                        // errMsg is set only when the withdrawal call fails. A failed status
                        // query, or a status other than "3", leaves errMsg empty. The log entry is
                        // labelled AfterHandback.
                        if (!result2.success) {
                            errMsg = "调用热线撤回接口失败！";
                            Logger.Append(DateTime.Now, "审核节点撤回待回访单子", "AfterHandback", 1, "撤回Step1", ":" + "撤回失败", DBTool.GetClientIP());
                        }


                    }

                }
            }

        }

        /// <summary>
        /// 事件上报前：校验反映问题大类小类在数据字典中存在
        /// </summary>
        /// <param name="param"></param>
        /// <param name="eventName"></param>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeEventReport(EventInfoPostParam param, string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg) {
            // Only reports into 爆漏维修事件 are checked. Both category names must map to a dictionary
            // code before the report may go ahead.
            if (param.TableName == "爆漏维修事件") {
                List<TelnoDex.TableValue> tableV = param.DataParam.flowNodeMeta.Values;
                string bfOutter = "";//反映问题大类
                string scOutter = "";//反映问题小类
                foreach (TelnoDex.TableValue tmt in tableV) {
                    switch (tmt.FieldName) {
                        case "反映问题大类":
                            bfOutter = tmt.FieldValue;
                            break;
                        case "反映问题小类":
                            scOutter = tmt.FieldValue;
                            break;
                    }
                }

                //在字典表中查询反映编号
                string bfInner = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 参数编号 from 反映问题大类表 where 参数值2='" + SqlText(bfOutter) + "'"));
                // Both lookups run before either check, and the major category is checked first.
                // When both entries are missing, the result is status 0001 with the major-category
                // message.
                string scInner = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 参数编号 from 反映问题小类表 where 参数值2='" + SqlText(scOutter) + "'"));
                if (string.IsNullOrWhiteSpace(bfInner)) {
                    statusCode = "0001";
                    errMsg = "反映问题大类中" + bfOutter + "数据字典缺失，请联系管理员";
                    return false;
                }
                if (string.IsNullOrWhiteSpace(scInner)) {
                    statusCode = "0002";
                    errMsg = "反映问题小类" + scOutter + "数据字典缺失，请联系管理员";
                    return false;
                }
            }
            // Reports that pass, and reports for other tables, return whatever the base
            // implementation returns and use its status and message.
            return base.BeforeEventReport(param, eventName, eventMainTable, eventCode, out statusCode, out errMsg);
        }

        /// <summary>
        /// 事件上报后：关闭事件
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg) {
            errMsg = "";
            statusCode = "0000";
            // Reports into these six event tables are closed as 已处理 straight after reporting; any
            // other table returns true untouched.
            if ("测漏事件表" == eventMainTable || "疑漏点事件表" == eventMainTable || "稽查事件表" == eventMainTable || "阀门管理事件表" == eventMainTable || "巡检事件表" == eventMainTable|| "二次供水巡检上报事件表" == eventMainTable) {
                EventManageOper op = new EventManageOper();
                // A return of 0 means the close failed. The hook then returns false, leaving
                // statusCode and errMsg as EditEventState set them.
                if (op.EditEventState(eventMainTable, eventCode, "已处理", "自动关单", out statusCode, out errMsg) == 0) {
                    Logger.Append(DateTime.Now, "关闭事件", "WorkFlowFinish", 1, "结案失败", "BeforeFinish:上报并结案失败:" + errMsg, DBTool.GetClientIP());
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 工作流表增加记录后
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        /// <param name="nodeMeta"></param>
        /// <param name="eventTableName"></param>
        /// <param name="eventCode"></param>
        /// <param name="operUid"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg) {
            statusCode = "0000";
            errMsg = "";
            //材料信息插入后保存在接口生成了批次号
            if (tableName.Equals("材料信息表")) {
                string formID = "";
                string userName = "";
                string deptName = "";
                string billno = "";
                string noteuserno = "";
                string notedeptno = "";
                string materialtype = "";
                string materialname = "";
                string materialspec = "";
                string num = "";
                string materialunit = "";
                //遍历字段，获取所需字段值
                for (int i = 0; i < nodeMeta.Values.Count; i++) {
                    switch (nodeMeta.Values[i].FieldName) {
                        case "工单编号":
                            formID = nodeMeta.Values[i].FieldValue;
                            break;
                        case "录入人":
                            userName = nodeMeta.Values[i].FieldValue;
                            break;
                        case "录入部门":
                            deptName = nodeMeta.Values[i].FieldValue;
                            break;
                        case "材料类型":
                            materialtype = nodeMeta.Values[i].FieldValue;
                            break;
                        case "材料名称":
                            materialname = nodeMeta.Values[i].FieldValue;
                            break;
                        case "材料规格":
                            materialspec = nodeMeta.Values[i].FieldValue;
                            break;
                        case "数量":
                            num = nodeMeta.Values[i].FieldValue;
                            break;
                        case "材料单位":
                            materialunit = nodeMeta.Values[i].FieldValue;
                            break;
                    }
                }

                //根据工单编号获取热线单据编号
                billno = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 热线单据编号 from 爆漏维修工单表 where 工单编号='" + SqlText(formID) + "'", out errMsg));                
                //根据用户姓名获取录入人登录账号
                noteuserno = WorkFlowSupport.GetUserLoginNameByTrueName(userName);
                //根据部门名称获取录入部门编号
                notedeptno = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 部门编号 from 部门信息表 where 部门名称='" + SqlText(deptName) + "'", out errMsg));

                //构建报文
                string XML = "<params><param name ='billno'>" + XmlText(billno) + "</param><param name ='notedeptno'>" + XmlText(notedeptno) + "</param><param name ='noteuser'>" + XmlText(noteuserno) + "</param><param name ='authcode'>YOUR_AUTH_CODE</param><materials><material><param name ='materialtype'>" + XmlText(materialtype) + "</param><param name ='materialname'><![CDATA[" + CDataText(materialname) + "]]></param><param name ='materialspec'><![CDATA[" + CDataText(materialspec) + "]]></param><param name ='num'>" + XmlText(num) + "</param><param name ='materialunit'>" + XmlText(materialunit) + "</param></material></materials></params>";
                // 以下是调用添加工单材料接口
                Logger.Append(DateTime.Now, "AfterTableInsert", "xml", 4, "id：" + id, MaskAuthCode(XML), DBTool.GetClientIP());
                // The request is written by hand because materials nest inside params. Name and
                // spec are wrapped in CDATA, and the other values are escaped with XmlText. errMsg
                // from the two lookups above is overwritten by the outcome below.
                AddMaterial result = XMLToObject<AddMaterial>(XML, (int)HotLineType.AddDealMaterial, Encoding.UTF8);
                if (result.success) {
                    // Writing the batch counts as successful only when at least one row changed
                    // and the update reported no error; otherwise the status is 1007.
                    if (DataBaseHelper.ExecuteNonQuery("update " + tableName + " set 批次号 ='" + SqlText(result.batch) + "' where ID='" + SqlText(id) + "'", out errMsg) < 1 || errMsg != "") {
                        statusCode = "1007";
                        errMsg = "插入批次号失败！";
                        Logger.Append(DateTime.Now, "AfterTableInsert", "插入批次号失败", 1, "id：" + id + " 批次号记录：" + result.batch, MaskAuthCode(XML), DBTool.GetClientIP());
                    }
                    else {
                        Logger.Append(DateTime.Now, "AfterTableInsert", "插入批次号成功", 1, "id：" + id + " 批次号记录：" + result.batch, MaskAuthCode(XML), DBTool.GetClientIP());
                    }
                }

                else {
                    // A service failure gives status 1006, and the service's error text is logged.
                    statusCode = "1006";
                    errMsg = "热线批次号生成失败！";
                    Logger.Append(DateTime.Now, "AfterTableInsert", "生成批次号失败", 2, "id为" + id + ";错误结果：" + result.error, MaskAuthCode(XML), DBTool.GetClientIP());
                }
            }
            // The single return is true, so insert failures surface only through statusCode and
            // errMsg.
            return true;
        }
        /// <summary>
        /// 在工作流表删除记录前执行
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        /// <param name="operUid"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeTableDelete(string tableName, string id, string operUid, out string statusCode, out string errMsg) {
            statusCode = "0000";
            errMsg = "";
            if (tableName.Equals("材料信息表")) {
                // The material row is joined to its work order on 工单编号 to get the bill number and
                // batch number. The row must exist, or Rows[0] throws.
                DataRow dr = DataBaseHelper.ExecuteDataTable("select b.热线单据编号,a.批次号 from " + tableName + @" a join 爆漏维修工单表 b 
                                on a.工单编号=b.工单编号 where a.ID = '" + SqlText(id) + "'", out errMsg).Rows[0];
                List<HotLineParams> HLParams = new List<HotLineParams>();
                HLParams.Add(new HotLineParams("billno", DBTool.ToString(dr["热线单据编号"])));
                HLParams.Add(new HotLineParams("batch", DBTool.ToString(dr["批次号"])));
                HLParams.Add(new HotLineParams("authcode", "YOUR_AUTH_CODE"));
                string XML = GetXML(HLParams);
                WorkStatusResult result = XMLToObject<WorkStatusResult>(XML, (int)HotLineType.DeleteDealMaterial, Encoding.UTF8);
                if (result.success) {
                    Logger.Append(DateTime.Now, "删除热线材料", "TableDelete", 1, "删除之前：" + id + "删除成功", MaskAuthCode(XML), DBTool.GetClientIP());
                }
                else {
                    Logger.Append(DateTime.Now, "删除热线材料", "TableDelete", 1, "删除之前：" + id + "删除失败:" + result.error, MaskAuthCode(XML), DBTool.GetClientIP());
                }

            }

            // Deletion goes ahead even when the hotline delete fails; the failure is only logged.
            return true;
        }
        /// <summary>
        /// 保存节点之后
        /// </summary>
        /// <param name="param"></param>
        public override void AfterSaveFlowNodeData(FlowInfoPostParam param) {
            if (param.caseInfo.FlowName == "热线工单流程") {
                //将变更的值同步到热线（部门，作业时间，维修人员，联系电话，客户姓名，发生地址，反映类型，反映内容）
                //（但各个节点更改的内容不一样）
                //更改受理时间和维修完成时间后，计算工单耗时
                if (param.caseInfo.NodeName.Equals("处理") || param.caseInfo.NodeName.Equals("审核")) {
                    // The whole work-order row is read again after the save, so the values synced
                    // come from the stored row rather than the posted form.
                    string bigHodler = "";
                    string smallHodler = "";
                    string deal = "YOUR_AUTH_CODE";
                    DataRow drCase = DataBaseHelper.ExecuteDataTable("select * from 爆漏维修工单表 where 工单编号='" + SqlText(param.caseInfo.CaseNo) + "'").Rows[0];
                    string bypf = DBTool.ToString(drCase["反映问题大类"]);
                    string smpf = DBTool.ToString(drCase["反映问题小类"]);
                    List<HotLineParams> XMLValues = new List<HotLineParams>();
                    XMLValues.Add(new HotLineParams("clientname", DBTool.ToString(drCase["客户名称"])));
                    XMLValues.Add(new HotLineParams("tel", DBTool.ToString(drCase["联系电话"])));
                    XMLValues.Add(new HotLineParams("address", DBTool.ToString(drCase["发生地址"])));
                    // The category names are mapped to dictionary codes the same way as in
                    // AfterCreate, and a missing entry is sent as returned.
                    bigHodler = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 参数编号 from 反映问题大类表 where 参数值2='" + SqlText(bypf) + "'"));
                    XMLValues.Add(new HotLineParams("reflecttype", bigHodler));
                    smallHodler = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 参数编号 from 反映问题小类表 where 参数值2='" + SqlText(smpf) + "'"));
                    XMLValues.Add(new HotLineParams("reflectcontent", smallHodler));
                    XMLValues.Add(new HotLineParams("dealinfo", DBTool.ToString(drCase["受理内容"])));
                    XMLValues.Add(new HotLineParams("area", "tanzhou"));
                    XMLValues.Add(new HotLineParams("authcode", deal));
                    XMLValues.Add(new HotLineParams("clientid", DBTool.ToString(drCase["户号"])));
                    XMLValues.Add(new HotLineParams("meterno", DBTool.ToString(drCase["水表编号"])));
                    XMLValues.Add(new HotLineParams("meternum", DBTool.ToString(drCase["水表底度"])));
                    XMLValues.Add(new HotLineParams("caliber", DBTool.ToString(drCase["口径"])));
                    XMLValues.Add(new HotLineParams("pressclass", DBTool.ToString(drCase["加压级别"])));
                    XMLValues.Add(new HotLineParams("clienttype", DBTool.ToString(drCase["客服类别"])));
                    // billno, read from the work-order row, is sent along with the rest of these
                    // parameters.
                    XMLValues.Add(new HotLineParams("billno", DBTool.ToString(drCase["热线单据编号"])));
                    string XML = GetXML(XMLValues);
                    // A sync failure is logged with the service's error text; the save is not
                    // undone.
                    HotLineNoResult result = XMLToObject<HotLineNoResult>(XML, (int)HotLineType.UpdateBillPublic, Encoding.UTF8);
                    if (!result.success) {
                        Logger.Append(DateTime.Now, "同步工单信息到热线", "AfterSaveFlowNodeData", 1, "err", "同步工单信息到热线失败:" + result.error, DBTool.GetClientIP());
                    }


                    string receiveTime = DBTool.ToString(drCase["受理时间"]);
                    string finishTime = DBTool.ToString(drCase["维修完成时间"]);

                    //更新工单耗时
                    if (!string.IsNullOrWhiteSpace(receiveTime) && !string.IsNullOrWhiteSpace(finishTime)) {
                        // Elapsed time is stored in hours rounded to two decimals: received 08:00
                        // and finished 10:20 gives 140 minutes, so 2.33. A finish time before the
                        // receive time gives a negative value. DateTime.Parse throws on text it
                        // cannot parse.
                        TimeSpan ts = DateTime.Parse(finishTime).Subtract(DateTime.Parse(receiveTime));
                        double time = Math.Round(ts.TotalMinutes / 60.0, 2);//保留两位小数
                        DataBaseHelper.ExecuteNonQuery(string.Format("update 爆漏维修工单表 set 工单耗时='{0}' where 工单编号='{1}' ", time, SqlText(param.caseInfo.CaseNo)));

                    }

                    //需要将部分信息更新回原始事件表
                    string eventTableName = param.caseInfo.EventMainTable;

                    string addre = "";
                    // The event table is named by EventMainTable. Each address column it has is
                    // updated from 发生地址, so a table with both 地址 and 发生地址 gets both.
                    if (DataBaseHelper.ExistColumn(eventTableName, "地址", out addre)) {
                        DataBaseHelper.ExecuteNonQuery("update " + eventTableName + " set 地址='" + SqlText(DBTool.ToString(drCase["发生地址"])) + @"'
                                where 事件编号='" + SqlText(param.caseInfo.EventCode) + "'");
                    }
                    string address = "";
                    if (DataBaseHelper.ExistColumn(eventTableName, "发生地址", out address)) {
                        DataBaseHelper.ExecuteNonQuery("update " + eventTableName + " set 发生地址='" + SqlText(DBTool.ToString(drCase["发生地址"])) + @"'
                                where 事件编号='" + SqlText(param.caseInfo.EventCode) + "'");
                    }
                }             
            }
        }
        /// <summary>
        /// 编辑工作流表记录前执行
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="nodeMeta"></param>
        /// <param name="operUid"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeTableEdit(string tableName, string key, string value, FlowNodeMeta nodeMeta, string operUid, out string statusCode, out string errMsg) {
            statusCode = "0000";
            errMsg = "";
            bool flag = true;
            // Material rows cannot be edited and are rejected with status 1000. Rows in any other
            // table pass.
            if (tableName == "材料信息表") {
                statusCode = "1000";
                errMsg = "不能编辑材料信息！";
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// SQL 字符串值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value) {
            // Single quotes are doubled, so a'b becomes a''b inside a quoted SQL literal. Null
            // stays null, which concatenates as empty and gives ''.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// XML 文本值转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string XmlText(string value) {
            // SecurityElement.Escape replaces <, >, &, " and ' with XML entities, so A&B becomes
            // A&amp;B.
            return value == null ? null : SecurityElement.Escape(value);
        }
        /// <summary>
        /// CDATA 内容中拆分结束标记
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string CDataText(string value) {
            // Any "]]>" is split across two CDATA sections. a]]>b becomes a]]]]><![CDATA[>b, which
            // a parser joins back into a]]>b.
            return value == null ? null : value.Replace("]]>", "]]]]><![CDATA[>");
        }
        /// <summary>
        /// 日志中隐藏认证码
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private static string MaskAuthCode(string xml) {
            // The text after the authcode element's opening tag, up to the next <, is replaced
            // with ***. \s* allows spaces around =, which covers the hand-built material XML's
            // name ='authcode'.
            return xml == null ? null : Regex.Replace(xml, "(name\\s*=\\s*'authcode'>)[^<]*", "$1***");
        }
    }
}
