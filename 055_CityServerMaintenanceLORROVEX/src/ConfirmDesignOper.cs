/*
 * Runs the design-confirmation step for a household meter installation case. It marks the case
 * confirmed, builds survey feedback and per-customer records from the database, sends them through
 * the remote client's ConfirmDesign call, and then writes the returned customer numbers and the
 * confirm flags back. ConfirmDesignInterface drives the sequence, and
 * GetExploreFBInfoForConfirmDesign and GetCustomerInfoFor3H supply its inputs. The case-level
 * IsConfirm column in 户表报装工单表 acts as a guard: it is set before any remote work and cleared again
 * when customer data is incomplete or the remote call fails. Text values placed into SQL strings
 * go through EscapeSql.
 */
using CityServer.Lawer;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using GISInterface_LORROVEX;
using RalveNia.DAL.SoldeNex.SH3HWebServiceInterface;
using System.Collections.Generic;
using System.Linq;
using RalveNia.DAL.PRINOTO_Model;
using RalveNia.DAL.SoldeNex;
using TelnoDex;
using System.Data;
using Newtonsoft.Json;
using CityServer.LORROVEX.WeiXin;
using CityServer.LogManager;
using System;
using CityServer.Maintenance.LORROVEX;

namespace CityServer.Maintenance.LORROVEX
{
    public class ConfirmDesignOper
    {
        #region 3H接口
        /// <summary>
        /// 确认设计接口-用户付费中确认设计环节调用
        /// </summary>
        /// <param name="client"></param>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool ConfirmDesignInterface(SH3HBZInterfaceClient client, FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            string statusCode = "0000";
            // A case whose IsConfirm is already 1 counts as done and reports success without
            // contacting the remote service, so repeated calls do not resend its customers.
            if (CaseIsComfirmed(param.caseInfo.CaseNo))
            {
                return true;
            }
            else
            {
                // The flag is written before the remote call, so a repeated call sees the case as
                // confirmed. The failure paths for incomplete customer data and for a failed
                // remote call set it back to 0.
                SetCaseIsComfirm(param.caseInfo.CaseNo);
            }
            //确认设计环节操作人为平台的操作人
            string userName = WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID).UserName;
            //工程编号
            string caseNo = param.caseInfo.CaseNo;
            //事件编号
            string eventCode = param.caseInfo.EventCode;
            //申请号
            string applyNo = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 申请号 from 户表报装事件表 where 事件编号='{EscapeSql(eventCode)}'"));
            FuncBackInfo funcInfo = new FuncBackInfo();
            funcInfo.IsResult = true;
            //获取工程的探勘反馈信息
            ExploreFBInfo exploreInfo = GetExploreFBInfoForConfirmDesign(caseNo, out errMsg);
            // The log text builds up the application number, the serialized survey feedback and,
            // further down, the customer list and operator, so each log entry shows what was sent.
            string logParamStr = $"ApplyNo:{applyNo}；探勘反馈信息:{JsonConvert.SerializeObject(exploreInfo)}；";
            // Either an error message or a null result stops the call.
            // GetExploreFBInfoForConfirmDesign returns null when the case row or the acceptance
            // number (受理号) is missing.
            if (errMsg != "" || exploreInfo == null)
            {
                errMsg = "获取工程的探勘反馈信息查询错误！" + errMsg;
                Logger.Append(DateTime.Now, "用户确认设计", "ConfirmDesign", 1, "用户确认设计失败", errMsg + "；传入参数信息：" + logParamStr, DBTool.GetClientIP());
                return false;
            }
            //获取用户信息
            List<CustomerWatermeterDetailInfo> customerInfos = GetCustomerInfoFor3H(caseNo, out statusCode, out errMsg);
            //判断客户名称或客户地址为空的情况
            int Index = customerInfos.FindIndex(item => string.IsNullOrWhiteSpace(item.客户名称) || string.IsNullOrWhiteSpace(item.客户地址));
            // FindIndex returns -1 only when every customer has both a non-blank name and a
            // non-blank address. Any row with a blank or whitespace-only value aborts the whole
            // confirmation and clears the case flag so it can run again.
            if (Index > -1)
            {

                errMsg = "存在客户名称或客户地址为空的错误数据！";
                RevertCaseIsComfirm(caseNo);
                Logger.Append(DateTime.Now, "用户确认设计", "ConfirmDesign", 1, "用户确认设计失败", errMsg + "；传入参数信息：" + logParamStr, DBTool.GetClientIP());
                return false;
            }
            //客户数据集合
            List<CustomerInfo> customerInfoList = new List<CustomerInfo>();
            // Builds one outgoing record per customer row that is not yet confirmed. Rows with
            // IsConfirm above 0 and 附属 rows are left out of customerInfoList.
            foreach (CustomerWatermeterDetailInfo customer in customerInfos)
            {
                CustomerInfo customerInfoInternal = new CustomerInfo();
                //已经确认设计过的不需要重新返回3H，故进行IsConfirm的判断
                if (customer.IsConfirm > 0)
                {
                    continue;
                }
                // 开账分类 already holds a dictionary code here because GetCustomerInfoFor3H replaced
                // the text, so it is converted straight to an integer.
                customerInfoInternal.I_BiaoFenL = DBTool.ToInt(customer.开账分类);
                customerInfoInternal.S_DZ = customer.客户地址;
                customerInfoInternal.S_HM = customer.客户名称;
                customerInfoInternal.S_ST = customer.分中心;
                customerInfoInternal.S_ST2 = customer.站点;

                // Maps the meter business type to a numeric code. For example, 换表 gives 2, and an
                // empty or unlisted type falls back to 0, the same as 新装.
                switch (customer.表务类型)
                {
                    case "新装":
                        customerInfoInternal.I_BUSTYPE = 0;
                        break;
                    case "拆表":
                        customerInfoInternal.I_BUSTYPE = 1;
                        break;
                    case "换表":
                        customerInfoInternal.I_BUSTYPE = 2;
                        break;
                    case "迁移":
                        customerInfoInternal.I_BUSTYPE = 3;
                        break;
                    case "装管":
                        customerInfoInternal.I_BUSTYPE = 4;
                        break;
                    case "附属":
                        // Because the loop moves on before Add, 附属 rows are never sent and their
                        // in-memory IsConfirm is not set to 1.
                        customerInfoInternal.I_BUSTYPE = 4;
                        //因附属的客户号存储同装管客户号，故附属不新增客户号
                        continue;
                    default:
                        customerInfoInternal.I_BUSTYPE = 0;
                        break;
                }
                // Only removal, replacement and relocation rows send their existing customer
                // number. Returned numbers are later written only to rows whose type is empty or
                // 新装, through UpdateCustomerID.
                if (customer.表务类型 == "拆表" || customer.表务类型 == "换表" || customer.表务类型 == "迁移")
                {
                    customerInfoInternal.S_CID = customer.客户号;
                }
                if (customer.表务类型 == "装管" || customer.表务类型 == "附属")
                {
                    customerInfoInternal.S_CID = "99999";
                }
                // The local row ID is sent both as S_ZD_TOKEN and as S_USERID. The response's
                // S_UserID is what maps each returned customer number back to a local row.
                customerInfoInternal.S_ZD_TOKEN = customer.ID.ToString();
                customerInfoInternal.Telphone = customer.手机号码;
                customerInfoInternal.IDCard = customer.身份证号.Trim();
                customerInfoInternal.WaterType = customer.简号;
                int bankBH = 0;
                // A bank code that does not parse as an integer, such as one cleared because it
                // had no dictionary match, is sent as 0.
                int.TryParse(customer.开户银行, out bankBH);
                customerInfoInternal.I_ZongHangBH = bankBH;
                customerInfoInternal.S_KaiHuHM = customer.银行户名;
                customerInfoInternal.S_YinHangZH = customer.银行账号;

                customerInfoInternal.S_KaiHuYH = "";
                customerInfoInternal.caliber = customer.表径;
                customerInfoInternal.S_Floor = customer.楼层.ToString();
                customerInfoInternal.S_USERID = customer.ID.ToString();
                // Marks the in-memory row as confirmed. UpdateCustomerInfoConfirmFlag persists
                // this only after the remote call succeeds, because every failure path returns
                // before that point.
                customer.IsConfirm = 1;
                customerInfoInternal.N_JE = DBTool.ToDecimal(customer.合计);
                //客户名字为空就用 “临时用户”替代
                if (String.IsNullOrEmpty(customerInfoInternal.S_HM))
                {
                    customerInfoInternal.S_HM = "临时用户";
                }
                //客户地址为空就用 0 替代
                if (String.IsNullOrEmpty(customerInfoInternal.S_DZ))
                {
                    customerInfoInternal.S_DZ = "0";
                }
                //手机号为空就用 0 替代
                if (String.IsNullOrEmpty(customerInfoInternal.Telphone))
                {
                    customerInfoInternal.Telphone = "0";
                }

                customerInfoList.Add(customerInfoInternal);
            }
            //状态返回值的集合
            List<BackAddCIDS> listCus = new List<BackAddCIDS>();
            logParamStr += $"客户信息集合:{JsonConvert.SerializeObject(customerInfoList)}；";
            logParamStr += $"userName:{userName}； OperTime{DateTime.Now}";
            // Sends the application number, the unconfirmed customers, the survey feedback and the
            // operator name. listCus comes back holding customer-number and user-ID pairs.
            funcInfo = client.ConfirmDesign(out listCus, applyNo, customerInfoList, exploreInfo, userName, "用户确认设计", DateTime.Now);
            // A null response and a response with IsResult false both count as failure. The case
            // flag is cleared so the step can run again, and no local customer row is updated.
            if (funcInfo == null || !funcInfo.IsResult)
            {
                errMsg = funcInfo != null ? funcInfo.ErrorMsg : "确认设计接口无返回结果！";
                Logger.Append(DateTime.Now, "用户确认设计", "ConfirmDesign", 1, "用户确认设计失败", errMsg + "；传入参数信息：" + logParamStr, DBTool.GetClientIP());
                RevertCaseIsComfirm(caseNo);
                return false;
            }
            else
            {
                Logger.Append(DateTime.Now, "用户确认设计", "ConfirmDesign", 1, "用户确认设计成功", errMsg + "；传入参数信息：" + logParamStr, DBTool.GetClientIP());
            }
            //根据返回结果更新本地客户号
            CustomerWatermeterDetailInfo custom = new CustomerWatermeterDetailInfo();
            // Each returned pair updates the row whose ID equals S_UserID. Convert.ToInt32 gives 0
            // for null and throws on non-numeric text. One object is reused because each pass sets
            // both fields that UpdateCustomerID reads.
            foreach (BackAddCIDS list in listCus)
            {
                custom.客户号 = list.S_CID;
                custom.ID = System.Convert.ToInt32(list.S_UserID);
                UpdateCustomerID(custom, out errMsg);//更新营销系统中的客户号
            }
            // Runs after the customer numbers are stored and writes IsConfirm for every row that
            // was read, including rows that were skipped. Each call here overwrites errMsg.
            UpdateCustomerInfoConfirmFlag(customerInfos, out errMsg);
            return true;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal. For
            // example, O'Neil becomes O''Neil, and null becomes an empty string.
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// 工单是否已经确认环节
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        private bool CaseIsComfirmed(string caseNo)
        {
            string sql = "select IsConfirm from 户表报装工单表 where 工单编号='" + EscapeSql(caseNo) + "'";
            // Any stored value other than 1 counts as not confirmed.
            int value = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));
            if (value != 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 设置工单已经确认
        /// </summary>
        /// <param name="caseNo"></param>
        private void SetCaseIsComfirm(string caseNo)
        {
            string sql = "update 户表报装工单表 set IsConfirm=1 where 工单编号='" + EscapeSql(caseNo) + "'";
            DataBaseHelper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 重设为未确认环节
        /// </summary>
        /// <param name="caseNo"></param>
        private void RevertCaseIsComfirm(string caseNo)
        {
            string sql = "update 户表报装工单表 set IsConfirm=0 where 工单编号='" + EscapeSql(caseNo) + "'";
            // Called on the failure paths so that a later call does not take the early success
            // return.
            DataBaseHelper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 户表-更新用户表中是否已经现场设计ID
        /// </summary>
        /// <param name="listCustomer"></param>
        /// <returns></returns>
        public int UpdateCustomerInfoConfirmFlag(List<CustomerWatermeterDetailInfo> listCustomer, out string errMsg)
        {
            errMsg = "";
            // A null list does nothing and returns 0. Otherwise one UPDATE runs per row, and 1 is
            // returned regardless of how many rows each statement touched.
            if (listCustomer == null) return 0;
            foreach (CustomerWatermeterDetailInfo customer in listCustomer)
            {
                string sql = $@"update 户表_用户信息整合表 set 
                    IsConfirm={customer.IsConfirm} where ID = {customer.ID}";
                DataBaseHelper.ExecuteNonQuery(sql);
            }
            return 1;
        }


        /// <summary>
        /// 户表-更新客户号
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateCustomerID(CustomerWatermeterDetailInfo customer, out string errMsg)
        {
            errMsg = "";
            string sql = $@"update 户表_用户信息整合表 set 
                    客户号='{EscapeSql(customer.客户号)}' where ID = {customer.ID} and (表务类型 is null or 表务类型 = '' or 表务类型 = '新装')";
            return DataBaseHelper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 确认设计-向3H返回探勘反馈信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public ExploreFBInfo GetExploreFBInfoForConfirmDesign(string caseNo, out string errMsg)
        {
            errMsg = "";
            string sql = "";
            ExploreFBInfo exploreInfo = new ExploreFBInfo();
            string eventTableName = "户表报装事件表";
            string caseTableName = "户表报装工单表";
            // Case numbers starting with JYLC are read from the simple-flow table, and every other
            // number uses the installation case table.
            if (caseNo.StartsWith("JYLC"))
            {
                caseTableName = "户表简易流程工单表";
            }
            sql = "select * from " + caseTableName + " where 工单编号='" + EscapeSql(caseNo) + "'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A query failure, an error message or an empty result all return null with the same
            // message.
            if (dt == null || errMsg != "" || dt.Rows.Count < 1)
            {
                errMsg = "未查询到工程信息！";
                return null;
            }

            exploreInfo.ApplyNo = dt.Rows[0]["申请号"].ToString();
            exploreInfo.AcceptNo = dt.Rows[0]["受理号"].ToString();
            // When the case row has no acceptance number, it is looked up in the event table by
            // case number. If found, it is copied back into the case table so later calls read it
            // directly.
            if (string.IsNullOrWhiteSpace(exploreInfo.AcceptNo))
            {
                Logger.Append(DateTime.Now, "用户确认设计", "ConfirmDesign", 1, "受理号缺失", "工单表受理号缺少：" + sql, DBTool.GetClientIP());
                string acceptSql = "select 受理号 from " + eventTableName + " where 工单编号='" + EscapeSql(caseNo) + "'";
                string acceptNo = DBTool.ToString(DataBaseHelper.ExecuteScalar(acceptSql));
                if (!string.IsNullOrWhiteSpace(acceptNo))
                {
                    string updateSql = "update " + caseTableName + " set 受理号='" + EscapeSql(acceptNo) + "' where 工单编号='" + EscapeSql(caseNo) + "' ";
                    DataBaseHelper.ExecuteNonQuery(updateSql);
                }
                exploreInfo.AcceptNo = acceptNo;
            }
            // If neither table has an acceptance number, null is returned while errMsg stays
            // empty. The caller treats the null itself as the failure.
            if (string.IsNullOrWhiteSpace(exploreInfo.AcceptNo))
            {
                Logger.Append(DateTime.Now, "用户确认设计", "ConfirmDesign", 1, "受理号缺失", "事件表受理号缺少：" + sql, DBTool.GetClientIP());
                return null;
            }

            string applytypeFrom3H = "";
            // The 建议性质 text is turned into a code through ChangeTools.GetWordToCode, and an empty
            // value leaves AcceptType empty.
            if (!string.IsNullOrWhiteSpace(dt.Rows[0]["建议性质"].ToString()))
            {
                applytypeFrom3H = ChangeTools.GetWordToCode("户表工程性质", DBTool.ToString(dt.Rows[0]["建议性质"]));
            }

            exploreInfo.AcceptType = applytypeFrom3H;
            exploreInfo.ProjectBudgetBill = "URL";
            return exploreInfo;
        }

        /// <summary>
        /// 获取就绪信息整合表的用户信息（同3H的HuFilingInfo）
        /// </summary>
        /// <param name="caseNo">工程编号</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CustomerWatermeterDetailInfo> GetCustomerInfoFor3H(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A blank case number returns null with status 3001. A failed customer query instead
            // returns an empty list with status 1004.
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            List<CustomerWatermeterDetailInfo> customers = new List<CustomerWatermeterDetailInfo>();

            //字段转成接口需求
            List<DataDict> diameterlist = WorkFlowSupport.getDataDict("水表口径");
            List<DataDict> bankcodelist = WorkFlowSupport.getDataDict("桂林开户总行");
            List<DataDict> metertypelist = WorkFlowSupport.getDataDict("水表型号");
            List<DataDict> stationlist = WorkFlowSupport.getDataDict("站点");
            List<DataDict> branchlist = WorkFlowSupport.getDataDict("分中心");
            List<DataDict> waterTypelist = WorkFlowSupport.getDataDict("简号");
            List<DataDict> TypeBillCategorytlist = WorkFlowSupport.getDataDict("开账分类");

            // Rows with 是否删除 = 1 are excluded, and a NULL value counts as not deleted.
            string sql = $@"select * from 户表_用户信息整合表 
                                        where (是否删除<>1 or 是否删除 is null) 
                                        and 工单编号='{EscapeSql(caseNo)}'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX21004:获取用户信息整合表信息失败";
                return customers;
            }
            //默认分中心和站点取自工单表
            string workFlowTableName = "";
            // Only the HBBZ prefix selects 户表报装工单表, and every other number, JYLC included, reads
            // the simple-flow table. GetExploreFBInfoForConfirmDesign tests for JYLC instead.
            if (caseNo.StartsWith("HBBZ"))
            {
                workFlowTableName = "户表报装工单表";
            }
            else
            {
                workFlowTableName = "户表简易流程工单表";
            }
            string sql1 = $"select 站点,分中心 from {workFlowTableName} where 1=1 and 工单编号='{EscapeSql(caseNo)}'";
            DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql1, out errMsg);
            // Every customer gets the branch and station from the first row of the case query, not
            // from the customer rows. Those texts are then translated by the station and branch
            // dictionaries below.
            string defBraID = DBTool.ToString(dt1.Rows[0]["分中心"]);
            string defStaID = DBTool.ToString(dt1.Rows[0]["站点"]);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow datarow = dt.Rows[i];
                CustomerWatermeterDetailInfo customer = new CustomerWatermeterDetailInfo();
                customer.ID = DBTool.ToInt(datarow["ID"]);
                customer.表务类型 = DBTool.ToString(datarow["表务类型"]);
                customer.客户号 = DBTool.ToString(datarow["客户号"]);
                customer.客户名称 = DBTool.ToString(datarow["客户名称"]);
                customer.简号 = DBTool.ToString(datarow["简号"]);
                customer.表径 = DBTool.ToString(datarow["表径"]);
                customer.水表类型 = DBTool.ToString(datarow["水表类型"]);
                customer.客户地址 = DBTool.ToString(datarow["客户地址"]);
                customer.开户银行 = DBTool.ToString(datarow["开户银行"]);
                customer.银行户名 = DBTool.ToString(datarow["银行户名"]);
                customer.银行账号 = DBTool.ToString(datarow["银行账号"]);
                customer.手机号码 = DBTool.ToString(datarow["手机号码"]);
                customer.楼层 = DBTool.ToInt(datarow["楼层"]);
                customer.标准工程款 = DBTool.ToDouble(datarow["标准工程款"]);
                customer.增加其他费用 = DBTool.ToDouble(datarow["增加其他费用"]);
                customer.勘察设计费 = DBTool.ToDouble(datarow["勘察设计费"]);
                customer.批减 = DBTool.ToDouble(datarow["批减"]);
                customer.合计 = DBTool.ToDouble(datarow["合计"]);
                customer.备注 = DBTool.ToString(datarow["备注"]);

                customer.条形码 = DBTool.ToString(datarow["条形码"]);
                customer.钢印号 = DBTool.ToString(datarow["钢印号"]);
                customer.水表度数 = DBTool.ToDouble(datarow["水表度数"]);
                customer.挂接人 = DBTool.ToString(datarow["挂接人"]);
                customer.挂接时间 = DBTool.ToDateString(datarow["挂接时间"]);
                customer.原表条形码 = DBTool.ToString(datarow["原表条形码"]);
                customer.原表钢印号 = DBTool.ToString(datarow["原表钢印号"]);
                customer.原表底数 = DBTool.ToDouble(datarow["原表底数"]);
                customer.是否立即供水 = DBTool.ToString(datarow["是否立即供水"]);
                customer.是否挂接 = DBTool.ToString(datarow["是否挂接"]);
                customer.是否签字 = DBTool.ToString(datarow["是否签字"]);
                customer.是否验收 = DBTool.ToString(datarow["是否验收"]);
                customer.IsConfirm = DBTool.ToInt(datarow["IsConfirm"]);
                customer.IsEnsure = DBTool.ToInt(datarow["IsEnsure"]);
                customer.开账分类 = DBTool.ToString(datarow["开账分类"]);
                customer.分中心 = defBraID;
                customer.站点 = defStaID;

                //字典中找不到对应项时使用默认值
                DataDict dpart = diameterlist.FirstOrDefault(k => k.NODENAME.ToString() == customer.表径);
                if (dpart != null)
                {
                    customer.表径 = dpart.NODEVALUE;
                }
                else
                {
                    customer.表径 = "01";
                }

                DataDict dbank = bankcodelist.FirstOrDefault(k => k.NODENAME.ToString() == customer.开户银行);
                if (dbank != null)
                {
                    customer.开户银行 = dbank.NODEVALUE;
                }
                else
                {
                    customer.开户银行 = "";
                }

                DataDict dmeter = metertypelist.FirstOrDefault(k => k.NODENAME.ToString() == customer.水表类型);
                if (dmeter != null)
                {
                    customer.水表类型 = DBTool.ToString(dmeter.NODEVALUE);
                }
                else
                {
                    customer.水表类型 = "01";
                }
                DataDict sta = stationlist.FirstOrDefault(k => k.NODENAME.ToString() == customer.站点);
                if (sta != null)
                {
                    customer.站点 = DBTool.ToString(sta.NODEVALUE);
                }
                else
                {
                    customer.站点 = "1";
                }
                DataDict bra = branchlist.FirstOrDefault(k => k.NODENAME.ToString() == customer.分中心);
                if (bra != null)
                {
                    customer.分中心 = DBTool.ToString(bra.NODEVALUE);
                }
                else
                {
                    customer.分中心 = "4";
                }
                DataDict waterType = waterTypelist.FirstOrDefault(k => k.NODENAME.ToString() == customer.简号);
                if (waterType != null)
                {
                    customer.简号 = DBTool.ToString(waterType.NODEVALUE);
                }
                else
                {
                    customer.简号 = "";
                }
                DataDict TypeBill = TypeBillCategorytlist.FirstOrDefault(k => k.NODENAME.ToString() == customer.开账分类);
                if (TypeBill != null)
                {
                    customer.开账分类 = DBTool.ToString(TypeBill.NODEVALUE);
                }
                else
                {
                    customer.开账分类 = "";
                }

                customers.Add(customer);
            }
            // Rows come back in the order the query returned them, and the dictionary fields now
            // hold codes rather than display text.
            return customers;

        }

    }
    #endregion
}
