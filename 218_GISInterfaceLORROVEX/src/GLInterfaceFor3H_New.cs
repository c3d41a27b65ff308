/*
 * Entry points through which an external caller drives the meter-installation workflow.
 * AcceptProject opens a new case, PayCost marks bills paid, and AllowBuilding moves a case past
 * its payment step. AcceptProject validates the request, swaps dictionary codes for names, and
 * picks the full or simple flow from SuggestType. It then calls GetFlowNodeData, which starts
 * background FTP downloads of the attachments and posts the first node through FlowConfigOper.
 * AllowBuilding checks the case's current activity and calls AllowBuilding2 once or twice to
 * advance it. Most failures are returned in FuncBackInfo rather than thrown, and failed
 * acceptances are also written to a failure table.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using RalveNia.DAL.PRINOTO_Model.SH3H;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Threading;
using TelnoDex;

namespace GISInterface_LORROVEX
{
    public class GLInterfaceFor3H_New
    {
        
        /// <summary>
        /// Download uses this account, through a NetworkCredential, for every FTP request. The
        /// fields are static, so all instances share it.
        /// </summary>
        private static string FTPUSERNAME = "administrator";
        private static string FTPPASSWORD = "<FTP_PASSWORD>";

        /// <summary>
        /// 业务受理
        /// </summary>
        /// <param name="acceptInfo">业务受理信息</param>
        /// <param name="listMaterialInfo">上传材料列表</param>
        /// <param name="operTime">操作时间</param>
        /// <returns>FuncBackInfo类型的对象,IsResult：操作是否成功，ErrorMsg：错误消息</returns>
        public FuncBackInfo AcceptProject(AcceptedInfo acceptInfo, List<MaterialInfo> listMaterialInfo, DateTime operTime)
        {
            // The result starts as success. Only the failure paths below change it.
            FuncBackInfo result = new FuncBackInfo() { IsResult = true, ErrorMsg = "" };
            try
            {
                
                string statusCode = "0000";
                string retMsg = "";
                if (null == acceptInfo)
                {
                    // Throwing here is caught by the handler at the bottom, which logs the failure
                    // and records it with empty flow and node names.
                    throw new Exception("传入参数错误");
                }
                Logger.Append(DateTime.Now, "业务受理", "AcceptProject", 1, "业务受理信息详情", JsonConvert.SerializeObject(acceptInfo), CityServer.Lawer.DBTool.GetClientIP());

                
                FlowInfoPostParam paraObj = new FlowInfoPostParam();

                //抢修及拆除改造审批制的流程与非拆除改造审批制的流程不同。 
                if (acceptInfo.SuggestType == "05" || acceptInfo.SuggestType == "06" || acceptInfo.SuggestType == "07"
                    || acceptInfo.SuggestType == "08" || acceptInfo.SuggestType == "09" || acceptInfo.SuggestType == "19")
                {

                    // The codes are replaced in place, so later logs and the failure record show
                    // names. An unknown code becomes "".
                    acceptInfo.SuggestType = ChangeTools.GetCodeToWords("户表工程性质", acceptInfo.SuggestType);
                    acceptInfo.ST = ChangeTools.GetCodeToWords("分中心", acceptInfo.ST);
                    acceptInfo.ST2 = ChangeTools.GetCodeToWords("站点", acceptInfo.ST2);

                    //判断申请号是否存在。已经存在不进行操作
                    if (DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select ID from 户表报装事件表 where 申请号='{0}' and (是否删除 is null or 是否删除=0)", ChangeTools.ToSqlText(acceptInfo.ApplyNo)))) > 0)
                    {
                        throw new Exception(string.Format("{0}申请号已存在，无法发起报装", acceptInfo.ApplyNo));
                    }

                    //判断申请号是否存在结束

                   

                    string nextPerson = "";
                    paraObj.caseInfo.BizCode = "HB";
                    paraObj.caseInfo.EventMainTable = "户表报装事件表";
                    paraObj.caseInfo.EventName = "户表报装";
                    paraObj.caseInfo.FlowName = "户表报装";
                    paraObj.caseInfo.IsCreate = 2;
                    paraObj.caseInfo.NodeName = "用户申请";
                    paraObj.caseInfo.Station = "";
                    paraObj.caseInfo.Undertakeman = nextPerson;
                    paraObj.caseInfo.UserID = 1;
                    // Forward: 302 gives a new case to the next step's users only for direction 1 (AllowBuilding2 sets it too).
                    paraObj.caseInfo.Direction = 1;
                    // Either a negative result or any message counts as failure. GetFlowNodeData
                    // has already tried the post up to three times.
                    if (GetFlowNodeData(paraObj, acceptInfo, listMaterialInfo, operTime, out statusCode, out retMsg) < 0 || retMsg != "")
                    {
                        result.IsResult = false;
                        result.ErrorMsg = retMsg;

                        Logger.Append(DateTime.Now, "业务受理", "AcceptProject", 1,  "业务受理失败","params:"+JsonConvert.SerializeObject(acceptInfo)+"err:" + result.ErrorMsg, CityServer.Lawer.DBTool.GetClientIP());
                        // The failure row keeps the flow, node, application number, applicant,
                        // application time, error time and reason. string.Format turns both times
                        // into text using the current culture.
                        string strSql = string.Format(@"insert into 三高接口业务受理失败信息表 (FlowName,NodeName,ApplyNo,ApplyMan,ApplyTime,ErrorTime,ErrorReson) 
                                                    values('{0}','{1}','{2}','{3}','{4}','{5}','{6}')", paraObj.caseInfo.FlowName, paraObj.caseInfo.NodeName, ChangeTools.ToSqlText(acceptInfo.ApplyNo), ChangeTools.ToSqlText(acceptInfo.ApplyMan), acceptInfo.ApplyTime,
                                                                                                                DateTime.Now, ChangeTools.ToSqlText(result.ErrorMsg));
                        string exceptionRecord = "";
                        // If saving the failure row also fails, its message is appended, so the
                        // caller sees both errors.
                        if (DataBaseHelper.ExecuteNonQuery(strSql, out exceptionRecord) < 1 || exceptionRecord != "")
                        {
                            result.ErrorMsg += exceptionRecord;
                        }
                        return result;
                    }
                }
                else
                {
                    // Same steps as the branch above, with the simple flow's names. AllowBuilding2
                    // later closes this flow in one step.
                    acceptInfo.SuggestType = ChangeTools.GetCodeToWords("户表工程性质", acceptInfo.SuggestType);
                    acceptInfo.ST = ChangeTools.GetCodeToWords("分中心", acceptInfo.ST);
                    acceptInfo.ST2 = ChangeTools.GetCodeToWords("站点", acceptInfo.ST2);

                    //判断申请号是否存在。已经存在不进行操作
                    if (DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select ID from 户表报装事件表 where 申请号='{0}' and (是否删除 is null or 是否删除=0)", ChangeTools.ToSqlText(acceptInfo.ApplyNo)))) > 0)
                    {
                        throw new Exception(string.Format("{0}申请号已存在，无法发起报装", acceptInfo.ApplyNo));
                    }
                    //判断申请号是否存在结束



                    paraObj.caseInfo.BizCode = "HB";
                    paraObj.caseInfo.EventMainTable = "户表报装事件表";
                    paraObj.caseInfo.EventName = "户表报装";
                    paraObj.caseInfo.FlowName = "户表简易流程";
                    paraObj.caseInfo.IsCreate = 2;
                    paraObj.caseInfo.NodeName = "前台受理";
                    paraObj.caseInfo.Station = "";
                    paraObj.caseInfo.Undertakeman = "";
                    paraObj.caseInfo.UserID = 1;
                    // Forward: 302 gives a new case to the next step's users only for direction 1 (AllowBuilding2 sets it too).
                    paraObj.caseInfo.Direction = 1;

                    if (GetFlowNodeData(paraObj, acceptInfo, listMaterialInfo, operTime, out statusCode, out retMsg) < 0 || retMsg != "")
                    {
                        result.IsResult = false;
                        result.ErrorMsg = retMsg;

                        Logger.Append(DateTime.Now, "业务受理", "AcceptProject", 1, "业务受理失败", "params:" + JsonConvert.SerializeObject(acceptInfo) + "err:" + result.ErrorMsg, CityServer.Lawer.DBTool.GetClientIP());

                        string strSql = string.Format(@"insert into 三高接口业务受理失败信息表 (FlowName,NodeName,ApplyNo,ApplyMan,ApplyTime,ErrorTime,ErrorReson) 
                                                    values('{0}','{1}','{2}','{3}','{4}','{5}','{6}')", paraObj.caseInfo.FlowName, paraObj.caseInfo.NodeName, ChangeTools.ToSqlText(acceptInfo.ApplyNo), ChangeTools.ToSqlText(acceptInfo.ApplyMan), acceptInfo.ApplyTime,
                                                                                                                DateTime.Now, ChangeTools.ToSqlText(result.ErrorMsg));
                        string exceptionRecord = "";
                        if (DataBaseHelper.ExecuteNonQuery(strSql, out exceptionRecord) < 1 || exceptionRecord != "")
                        {
                            result.ErrorMsg += exceptionRecord;
                        }
                        return result;
                    }
                }




            }
            catch (Exception e)
            {
                // The catch also covers a null acceptInfo, which is why every field in the insert
                // is null-checked.
                result.IsResult = false;
                result.ErrorMsg = e.Message;


                Logger.Append(DateTime.Now, "业务受理", "AcceptProject", 1, "业务受理失败", "params:" + JsonConvert.SerializeObject(acceptInfo) + "err:" + result.ErrorMsg, CityServer.Lawer.DBTool.GetClientIP());

                string strSql = string.Format(@"insert into 三高接口业务受理失败信息表 (FlowName,NodeName,ApplyNo,ApplyMan,ApplyTime,ErrorTime,ErrorReson) 
                                                    values('','','{0}','{1}','{2}','{3}','{4}')",
                                                    null == acceptInfo ? "" : ChangeTools.ToSqlText(acceptInfo.ApplyNo),
                                                    null == acceptInfo ? "" : ChangeTools.ToSqlText(acceptInfo.ApplyMan),
                                                    null == acceptInfo ? null : (object)acceptInfo.ApplyTime,
                                                    DateTime.Now, ChangeTools.ToSqlText(result.ErrorMsg));
                string exceptionRecord = "";
                if (DataBaseHelper.ExecuteNonQuery(strSql, out exceptionRecord) < 1 || exceptionRecord != "")
                {
                    result.ErrorMsg += exceptionRecord;
                }
                return result;
            }
            // Success is reported once the flow post succeeds. Attachment downloads started by
            // GetFlowNodeData may still be running on their own threads.
            Logger.Append(DateTime.Now, "业务受理", "AcceptProject", 1, "业务受理成功", "params:" + JsonConvert.SerializeObject(acceptInfo) + "err:" + result.ErrorMsg, CityServer.Lawer.DBTool.GetClientIP());
            return result;


        }

        /// <summary>
        /// 下载ftp文件
        /// </summary>
        /// <param name="o"></param>
        public void DownFtpFile(object o)
        {
            try
            {
                // Expects "url,relative path" as built by GetFlowNodeData. The text is split on
                // every comma, and only pieces 0 and 1 are read.
                string[] url = o.ToString().Split(',');
                string fileUrl = url[0];
                string fileName = url[1];
                // A relative path such as "A1/guid/scan.pdf" is placed under this upload folder.
                string baseDir = System.IO.Path.Combine(CityServer.Lawer.AppHome.BaseDirectory, @"buffile\OutFiles\UpLoadFiles\");
                string root = System.IO.Path.GetFullPath(baseDir);
                string target = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, fileName));
                // Both paths are resolved in full and the target must start with the root. A name
                // that climbs out with ".." segments fails this check and returns silently,
                // without a log entry.
                if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                // Download returns false instead of throwing, so its failure is logged here.
                if (!Download(fileUrl, baseDir, fileName))
                {
                    Logger.Append(DateTime.Now, "业务受理", "DownFtpFile", 1, "附件下载失败", "params:" + o.ToString(), "");
                }
            }
            catch (Exception e)
            {
                // Logging is guarded too, because this runs on a worker thread. An exception
                // escaping a thread's start method would end the process.
                try
                {
                    Logger.Append(DateTime.Now, "业务受理", "DownFtpFile", 1, "附件下载失败", "params:" + Convert.ToString(o) + "err:" + e.Message, "");
                }
                catch
                {
                }
            }
            
        }

        public static bool Download(string url, string filePath, string fileName)
        {
            try
            {
                // The folder and name are joined directly, so filePath must end with a separator,
                // as baseDir does. Windows accepts the mixed "\" and "/" that result.
                string FilePath = filePath + fileName;
                // Any existing file is removed first, and the output stream below also opens with
                // FileMode.Create.
                if (System.IO.File.Exists(FilePath))
                {
                    System.IO.File.Delete(FilePath);
                }
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(FilePath);
                // Creates the nested application-number and GUID folders on first use.
                if (!fileInfo.Directory.Exists) // 检测本地有没有此路径，如果没有，创建此文件夹
                {
                    fileInfo.Directory.Create();
                }
                int BufferSize = 2048;
                // 根据URI创建FtpWebRequest对象
                FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(new Uri(url));
                reqFTP.UseBinary = true;
                // ftp用户名和密码
                reqFTP.Credentials = new NetworkCredential(FTPUSERNAME, FTPPASSWORD);
                // 返回一个FtpWebResponse对象
                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                System.IO.Stream ftpStream = response.GetResponseStream();
                
                int readCount;
                byte[] buffer = new byte[BufferSize];
                // The first chunk is read before the output file opens, so a failing read creates
                // no file. The loop ends when Read returns 0 at end of stream.
                readCount = ftpStream.Read(buffer, 0, BufferSize);
                System.IO.FileStream outputStream = new System.IO.FileStream(FilePath, System.IO.FileMode.Create);
                while (readCount > 0)
                {
                    outputStream.Write(buffer, 0, readCount);
                    readCount = ftpStream.Read(buffer, 0, BufferSize);
                }
                ftpStream.Close();
                outputStream.Close();
                response.Close();
                return true;
            }
            catch (Exception)
            {
                // Every exception becomes false, so the caller never learns the reason.
                return false;
            }
        }
        /// <summary>
        /// 产生流程节点初始化数据
        /// </summary>
        /// <param name="flowParam"></param>
        /// <param name="acceptInfo"></param>
        /// <param name="listMaterialInfo"></param>
        /// <param name="operTime"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int GetFlowNodeData(FlowInfoPostParam flowParam, AcceptedInfo acceptInfo, List<MaterialInfo> listMaterialInfo, DateTime operTime, out string statusCode, out string errMsg)
        {
            // result stays 1 only if no post attempt assigns it.
            int result = 1;
            statusCode = "0000";
            errMsg = "";
            List<string> fileNameList = new List<string>();
            // listMaterialInfo must not be null. A null list throws here, and AcceptProject
            // catches it. Each attachment starts its own download thread, which is not awaited.
            // Its planned path is listed whether or not the download later succeeds, and the GUID
            // segment keeps equal file names apart.
            for (int i = 0; i < listMaterialInfo.Count; i++)
            {
                string path = listMaterialInfo[i].URL;
                Thread tx = new Thread(new ParameterizedThreadStart(DownFtpFile));
                string paths = listMaterialInfo[i].ApplyNo + "/" + Guid.NewGuid() + "/" + listMaterialInfo[i].FileName;
                string param = path + "," + paths;
                tx.Start(param);
                fileNameList.Add(paths);
            }
            // For example, two files give "A1/g1/a.pdf,A1/g2/b.jpg", which is stored as 用户资料.
            string ss = string.Join(",", fileNameList);

            //工单的其他信息可以通过Values传入也可以通过Param这个字段传入
            List<TableValue> list = new List<TableValue>();
            list.Add(new TableValue("申请号", acceptInfo.ApplyNo));
            list.Add(new TableValue("建议性质", acceptInfo.SuggestType));
            list.Add(new TableValue("分中心", acceptInfo.ST));
            // 站点 is always set to "客服中心", whatever ST2 was translated to.
            list.Add(new TableValue("站点", "客服中心"));
            list.Add(new TableValue("工程名称", acceptInfo.CustomerName));
            list.Add(new TableValue("工程地址", acceptInfo.Address));
            list.Add(new TableValue("联系人", acceptInfo.LinkMan));
            list.Add(new TableValue("联系电话", acceptInfo.ContactPhone));
            list.Add(new TableValue("身份证号", acceptInfo.IDCard));
            list.Add(new TableValue("邮箱", acceptInfo.S_EMAIL));
            list.Add(new TableValue("客户编号", acceptInfo.C_ID));
            list.Add(new TableValue("预约时间", DBTool.ToDateString(acceptInfo.ExploreOrderTime)));
            list.Add(new TableValue("受理时间", DBTool.ToDateString(acceptInfo.ApplyTime)));
            // A HasLargeDiameter of 0 maps to 否 and 1 maps to 是. Any other value adds no 是否大口径
            // field.
            if (acceptInfo.HasLargeDiameter == 0)
            {
                list.Add(new TableValue("是否大口径", "否"));
            }
            if(acceptInfo.HasLargeDiameter ==1)
            {
                list.Add(new TableValue("是否大口径", "是"));
            }
            list.Add(new TableValue("备注", acceptInfo.Remark));
            list.Add(new TableValue("用户资料",ss));
         

            // These fields are appended to any values the caller already put in flowParam.
            flowParam.flowNodeMeta.Values.AddRange(list);

            FlowConfigOper flowOper = new FlowConfigOper();
            // Up to three attempts. The loop stops when the result is non-negative or the message
            // is blank, and an exception counts as result −1 with its message. Example: attempt 1
            // returns −1 with "timeout", attempt 2 returns 5 with "", so 5 is returned.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    result = flowOper.PostFlowNodeData(flowParam, out statusCode, out errMsg);
                    if (result >= 0 || string.IsNullOrWhiteSpace(errMsg))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    result = -1;
                    errMsg = e.Message;
                }
            }

            // A non-negative result that still carries a message also fails. A negative result
            // with no message gets a default message.
            if (result < 0 || errMsg != "")
            {
                errMsg = string.IsNullOrWhiteSpace(errMsg) ? "生成工程失败！" : errMsg;
                return -1;
            }

            return result;
        }


        /// <summary>
        /// 付费确认
        /// </summary>
        /// <param name="AcceptNo"></param>
        /// <param name="Operator"></param>
        /// <param name="listPayIndex"></param>
        /// <param name="Remark"></param>
        /// <param name="OperTime"></param>
        /// <returns></returns>
        public FuncBackInfo PayCost(string AcceptNo,string Operator,List<int> listPayIndex, string Remark, DateTime OperTime)
        {
            FuncBackInfo result = new FuncBackInfo();
            string errMsg = "";
            string sqlResult = "";
            string statusCode = "0000";
            // A null or empty list is rejected before any database call.
            if (null == listPayIndex || listPayIndex.Count == 0)
            {
                result.IsResult = false;
                result.ErrorMsg = "付费信息为空";
                return result;
            }

            try
            {
                for (int i = 0; i < listPayIndex.Count; i++)
                {
                    // Builds one UPDATE per payment number and joins them with semicolons into one
                    // batch. OperTime is formatted with its culture-dependent ToString.
                    sqlResult += "update 户表_用户付费信息表 set 付费状态='已付费',付费时间='" + OperTime.ToString() + "' where 付费编号 = '" + listPayIndex[i] + "';";
                }
                // Only a negative count or a message fails. Zero matching rows passes.
                if (DataBaseHelper.ExecuteNonQuery(sqlResult, out errMsg) < 0 || errMsg != "")
                {
                    result.IsResult = false;
                    result.ErrorMsg = errMsg;
                    return result;
                }
                // Recomputes the order totals once per payment, so several bills on one order
                // recompute the same totals repeatedly. A failure returns at once, and the status
                // changes already written stay in place.
                for (int i = 0; i < listPayIndex.Count; i++)
                {
                    //把已付费金额写到工单中
                    int id = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select ID from 户表_用户付费信息表 where 付费编号='" + listPayIndex[i].ToString() + "' ", out errMsg));//获取该付费账单的ID
                    if (!ChangeTools.AfterTableEdit_YHFFXXB("户表_用户付费信息表", "ID", id.ToString(), null, "", out statusCode, out errMsg))
                    {
                        result.IsResult = false;
                        result.ErrorMsg = "更新已付费金额：" + errMsg;
                        return result;
                    }
                }
                result.IsResult = true;
                return result;
            }
            catch (Exception e)
            {
                result.IsResult = false;
                result.ErrorMsg = e.Message;
                return result;
            }
        }


        /// <summary>
        /// 允许施工
        /// </summary>
        /// <param name="ApplyNo"></param>
        /// <param name="listCustRelnfo"></param>
        /// <param name="OperTime"></param>
        /// <returns></returns>
        public FuncBackInfo AllowBuilding(string ApplyNo, List<CustRelationInfo> listCustRelnfo, DateTime OperTime)
        {
            FuncBackInfo result = new FuncBackInfo();
            // The call is logged before any validation, so rejected calls appear too.
            Logger.Append(DateTime.Now, "允许施工", "AllowBuilding", 1, "允许施工接口调用", "申请号：" + ApplyNo + "\n", CityServer.Lawer.DBTool.GetClientIP());
            if (string.IsNullOrWhiteSpace(ApplyNo))
            {
                result.IsResult = false;
                result.ErrorMsg = "申请号为空";
                return result;
            }
            // Customer updates are optional. Each item updates the row whose ID equals S_ZD_TOKEN,
            // with semicolons in S_HM replaced by commas.
            if (null != listCustRelnfo && listCustRelnfo.Count > 0)
            {
                // 设置更新用户信息的SQL变量
                int count = 0;
                string retMsg = "";
                for (int i = 0; i < listCustRelnfo.Count; i++)
                {
                    string strSql = "update 户表_用户信息整合表 set 客户号 = '" + ChangeTools.ToSqlText(listCustRelnfo[i].S_CID) + "',客户名称 = '" + ChangeTools.ToSqlText(listCustRelnfo[i].S_HM.Replace(";", ",")) +
                        "',客户地址 = '" + ChangeTools.ToSqlText(listCustRelnfo[i].S_DZ) + "' where ID = '" + ChangeTools.ToSqlText(listCustRelnfo[i].S_ZD_TOKEN) + "'";
                    count += DataBaseHelper.ExecuteNonQuery(strSql, out retMsg);
                }

                // Fails only when no row was updated in total, or when the last statement left a
                // message. retMsg holds only the latest statement's message.
                if (count <= 0 || retMsg != "")
                {
                    result.IsResult = false;
                    result.ErrorMsg = "更新用户信息失败：" + retMsg;
                    return result;
                }
            }


            // Finds one running step of this application whose activity is one of 用户付费, 通知缴费, 前台受理
            // or 定价审核. top 1 has no ORDER BY.
            DataTable dtMon = DataBaseHelper.ExecuteDataTable(string.Format(@" select top 1 doing.ID0 ,doing.案件编号,doing.流程名称,t.事件编号,t.事件名称,t1.节点名称
                              from FLOWDOINGCASE doing 
                              join 户表报装事件表 t on doing.案件编号=t.工单编号 
                              join FLOWNODE t1 on doing.流程ID = t1.流程ID and doing.活动ID=t1.活动ID
                              where 申请号='{0}' and 
                              (
                               doing.活动名称='用户付费' or doing.活动名称='通知缴费'
                               or
                               doing.活动名称='前台受理' or doing.活动名称='定价审核'
                               ) ", ChangeTools.ToSqlText(ApplyNo)));
            if (null == dtMon || dtMon.Rows.Count == 0)
            {
                result.IsResult = false;
                result.ErrorMsg = "获取案件信息失败，不允许施工";
                return result;
            }

            string flowName = DBTool.ToString(dtMon.Rows[0]["流程名称"]);
            string nodeName = DBTool.ToString(dtMon.Rows[0]["节点名称"]);
            if (string.IsNullOrWhiteSpace(nodeName) || string.IsNullOrWhiteSpace(flowName))
            {
                result.IsResult = false;
                result.ErrorMsg = "获取案件信息失败，未满足允许施工条件";
                return result;
            }

            // A full-flow case must be at 通知缴费 or 用户付费. At 通知缴费 that step is advanced first, and
            // then the 用户付费 step is advanced, so the first post must leave the case at 用户付费. Other
            // flows advance whichever node was found.
            if (flowName == "户表报装")
            {
                if (nodeName != "用户付费" && nodeName != "通知缴费")
                {
                    result.IsResult = false;
                    result.ErrorMsg = "户表报装流程未到用户付费或通知缴费环节，不允许施工";
                    return result;
                }
                else if (nodeName == "通知缴费")
                {
                    result = AllowBuilding2(ApplyNo, "通知缴费", OperTime);
                    if (!result.IsResult)
                    {
                        return result;
                    }                    
                }
                return AllowBuilding2(ApplyNo, "用户付费", OperTime);
            }
            else 
            {
                return AllowBuilding2(ApplyNo, nodeName, OperTime);
            }
        }

        public FuncBackInfo AllowBuilding2(string ApplyNo, string NodeName, DateTime OperTime)
        {
            FuncBackInfo result = new FuncBackInfo();
            string statusCode = "0000";
            string retMsg = "";
            try
            {
                string error = "";

                FlowInfoPostParam paraObj = new FlowInfoPostParam();
                // Looks up the running step at activity NodeName. Its ID0 becomes StepID for the
                // post.
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@" select top 1 doing.ID0 ,doing.案件编号,doing.流程名称,t.事件编号,t.事件名称,t1.节点名称  from FLOWDOINGCASE doing 
                              join 户表报装事件表 t on doing.案件编号=t.工单编号 
                              join FLOWNODE t1 on doing.流程ID = t1.流程ID and doing.活动ID=t1.活动ID
                              where 申请号='{0}' and doing.[活动名称]='{1}'", ChangeTools.ToSqlText(ApplyNo), ChangeTools.ToSqlText(NodeName)));
                if (null == dt || error != "" || dt.Rows.Count == 0)
                {
                    result.IsResult = false;
                    result.ErrorMsg = "获取案件信息失败";
                    return result;
                }
                paraObj.caseInfo.CaseNo = dt.Rows[0]["案件编号"].ToString();
                paraObj.caseInfo.Direction = 1;
                paraObj.caseInfo.EventCode = dt.Rows[0]["事件编号"].ToString();
                paraObj.caseInfo.EventMainTable = "户表报装事件表";
                paraObj.caseInfo.EventName = dt.Rows[0]["事件名称"].ToString();
                paraObj.caseInfo.FlowName = dt.Rows[0]["流程名称"].ToString();
                paraObj.caseInfo.NodeName = dt.Rows[0]["节点名称"].ToString();
                // A simple-flow case is closed by this post (办理关单 with ToFinishCase 1). A
                // full-flow case is processed normally. Any other flow name leaves OperType unset.
                if (dt.Rows[0]["流程名称"].ToString() == "户表简易流程")
                {
                    paraObj.caseInfo.OperType = "办理关单";
                    paraObj.caseInfo.ToFinishCase = 1;
                }
                if(dt.Rows[0]["流程名称"].ToString() == "户表报装")
                {
                    paraObj.caseInfo.OperType = "办理";
                }
                
                paraObj.caseInfo.Station = "";
                paraObj.caseInfo.StepID = DBTool.ToInt(dt.Rows[0]["ID0"]);
                string undertakeman_id = "";
                
                
                // Handlers are chosen only at 用户付费: users in role 施工派工 whose user name is also in
                // the order's district group, which GetDeptUser finds from 分中心.
                if (paraObj.caseInfo.NodeName == "用户付费")
                {
                        //判断施工在分区中是否存在。施工班组人员
                        List<UserInfo> user_list = new EquipmentMaintenance().GetRoleInfo("施工派工", out statusCode, out retMsg);
                        if (!string.IsNullOrEmpty(retMsg))
                        {
                            result.IsResult = false;
                            result.ErrorMsg = "获取角色信息失败:" +retMsg;
                            Logger.Append(DateTime.Now, "允许施工", "AllowBuilding", 1, "允许施工接口失败", "申请号：" + ApplyNo + "失败原因:" + result.ErrorMsg + "\n", CityServer.Lawer.DBTool.GetClientIP());
                            return result;
                        }
                        //根据工单获取办理部门：分区角色的人员
                        List<string> listDeptUser = ChangeTools.GetDeptUser(paraObj.caseInfo.CaseNo, "", out statusCode, out retMsg);
                        if (!string.IsNullOrEmpty(retMsg))
                        {
                            result.IsResult = false;
                            result.ErrorMsg = "获取角色信息失败:" + retMsg;
                            Logger.Append(DateTime.Now, "允许施工", "AllowBuilding", 1, "允许施工接口失败", "申请号：" + ApplyNo + "失败原因:" + result.ErrorMsg + "\n", CityServer.Lawer.DBTool.GetClientIP());
                            return result;
                        }
                        List<string> list_user = new List<string>();
                        for (int i = 0; i < user_list.Count; i++)
                        {
                            // Matches are made by user name, but user IDs are collected.
                            if (listDeptUser.IndexOf(user_list[i].用户名) > -1)
                            {
                                list_user.Add(user_list[i].用户ID);
                            }
                        }
                        string 施工派工ID = DBTool.ToString(DataBaseHelper.ExecuteScalar("select t.活动ID from FLOWNODE t left join FLOWCTRLTBL t1 on t.流程ID = t1.流程ID where t1.流程名称 = '" + ChangeTools.ToSqlText(paraObj.caseInfo.FlowName) + "' and t.节点名称 = '施工派工'"));
                        for (int i = 0; i < list_user.Count; i++)
                        {
                            // Builds Undertakeman as comma-joined "activityID/userID" pairs.
                            // Example: activity 12 with users 7 and 9 gives "12/7,12/9". With no
                            // matching user it stays "".
                            undertakeman_id = undertakeman_id + 施工派工ID + "/" + list_user[i] + ",";
                        }
                        undertakeman_id = undertakeman_id.Trim(',');


                }
                paraObj.caseInfo.Undertakeman = undertakeman_id;
                List<TableValue> list = new List<TableValue>();
                list.Add(new TableValue("申请号", ApplyNo));
                paraObj.flowNodeMeta.Values.AddRange(list);

                FlowConfigOper flowOper = new FlowConfigOper();

                // This post needs a result above 0, so 0 fails here, while GetFlowNodeData accepts
                // it.
                if (flowOper.PostFlowNodeData(paraObj, out statusCode, out retMsg) <= 0 || !string.IsNullOrWhiteSpace(retMsg))
                {
                    result.IsResult = false;
                    result.ErrorMsg = "获取案件信息失败:" + retMsg;
                    Logger.Append(DateTime.Now, "允许施工", "AllowBuilding", 1, "允许施工接口失败", "申请号：" + ApplyNo + "失败原因:" + result.ErrorMsg + "\n", CityServer.Lawer.DBTool.GetClientIP());
                    return result;
                }
                result.IsResult = true;
                // On success, the application number is returned in ErrorMsg.
                result.ErrorMsg = ApplyNo;
                return result;

            }
            catch (Exception e)
            {
                // Exceptions here return as failures without a log entry.
                result.IsResult = false;
                result.ErrorMsg = e.Message;
                return result;
            }
        }




    }
}
