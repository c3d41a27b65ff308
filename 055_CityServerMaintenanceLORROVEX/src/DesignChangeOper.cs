/*
 * Sends the customer records of a water-meter installation work order to an external service
 * through SH3HBZInterfaceClient, then writes the results back to 户表_用户信息整合表. Each public entry
 * point first checks the case with IsAble2H3. It then loads the order's explore feedback
 * (GetExploreFBInfo) and event row (GetDataRowEventInfo), and turns each user row into a
 * ModifyUsers with CreateModifyUsers, using 1 for add, 0 for update and -1 for delete. The batch
 * goes to BaseChangeUsers. That is the only method that calls the service and sets IsConfirm=1,
 * and IsConfirm later decides whether a row is sent as an update or as new. The static dictionary
 * lists map display names in the rows to codes for the service.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using RalveNia.DAL.SoldeNex.SH3HWebServiceInterface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;

namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// 同步桂林用户信息到三高系统
    /// </summary>
    public class DesignChangeOper
    {
        /// <summary>
        /// Lookup lists are read once, when the class is first used, and every call shares them.
        /// Each lookup matches a row value against NODENAME and uses the NODEVALUE of the first
        /// match.
        /// </summary>
        private static List<CityWorkFlow.Entity.DataDict> dicsKj = WorkFlowSupport.getDataDict("水表口径");
        private static List<CityWorkFlow.Entity.DataDict> dicsKHH = WorkFlowSupport.getDataDict("桂林开户总行");
        private static List<CityWorkFlow.Entity.DataDict> dicsSBLX = WorkFlowSupport.getDataDict("水表型号");
        private static List<CityWorkFlow.Entity.DataDict> dicsJYXZ = WorkFlowSupport.getDataDict("户表工程性质");
        private static List<CityWorkFlow.Entity.DataDict> dicsJH = WorkFlowSupport.getDataDict("简号");
        private static List<CityWorkFlow.Entity.DataDict> dicsZD = WorkFlowSupport.getDataDict("站点");
        private static List<CityWorkFlow.Entity.DataDict> dicsFZX = WorkFlowSupport.getDataDict("分中心");
        private static List<CityWorkFlow.Entity.DataDict> dicsKZFL = WorkFlowSupport.getDataDict("开账分类");

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal. For example, A'B
        /// becomes A''B.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Yields a bracketed column name for GetUserInfoRow. Surrounding spaces are trimmed, and
        /// one existing outer bracket pair is unwrapped with its doubled ]] restored. Any ] is then
        /// doubled again. For example, " 客户号 " becomes "[客户号]", and "[a]]b]" becomes "a]b" and then
        /// "[a]]b]" again.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            string n = (name ?? "").Trim();
            if (n.Length >= 2 && n.StartsWith("[") && n.EndsWith("]"))
                n = n.Substring(1, n.Length - 2).Replace("]]", "]");
            return "[" + n.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Normalises a comma-separated id string for an IN (...) clause. For example, "'12', 3,,"
        /// becomes "12,3". If any part is not an integer, the whole result is null, and so is a
        /// list with no parts.
        /// </summary>
        private static string ToIdList(string ids)
        {
            if (ids == null)
                return null;
            List<string> list = new List<string>();
            foreach (var part in ids.Split(','))
            {
                // Outer spaces and single quotes are stripped, so quoted ids such as '12' are
                // accepted.
                string p = part.Trim().Trim('\'').Trim();
                if (p.Length == 0)
                    continue;
                long v;
                if (!long.TryParse(p, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                    return null;
                // Prints the parsed number back, so "007" becomes "7" and only digits and a sign
                // reach the SQL.
                list.Add(v.ToString(CultureInfo.InvariantCulture));
            }
            return list.Count == 0 ? null : string.Join(",", list);
        }
        /// <summary>
        /// 工单是否存在新装勘探反馈信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static bool IsAble2H3(string caseNo)
        {
            // A blank case number never qualifies.
            if (string.IsNullOrWhiteSpace(caseNo)) return false;
            //户表报装事件表
            string strSql = @"select t.ID0 from LANDFLOWGLOB t left join FLOWCTRLTBL t1 on t.流程ID = t1.流程ID 
                              left join FLOWNODE t2 on t.活动ID = t2.活动ID where t1.流程名称 = '户表报装' 
                              and t2.节点名称 = '通知缴费' and t.案件编号 = '" + EscapeSql(caseNo) + "'";

            // The scalar ID0 is converted to int and must be positive for the case to count as
            // eligible.
            return DBTool.ToInt(CityServer.Lawer.DataBaseHelper.ExecuteScalar(strSql)) > 0;
        }
        /// <summary>
        /// 将用户信息变更提交到三高，成功后回写客户号并标记为已确认
        /// </summary>
        /// <param name="modifyUsers"></param>
        /// <param name="operatorName"></param>
        /// <returns></returns>
        public static bool BaseChangeUsers(List<ModifyUsers> modifyUsers,string operatorName)
        {
            // An empty batch counts as success, and the service is not called.
            if (modifyUsers == null || modifyUsers.Count == 0)
                return true;
            if (string.IsNullOrWhiteSpace(operatorName))
            {
                // Default operator name used when the caller gives none. FixSyncUser3H relies on
                // this because it passes an empty name.
                operatorName = "系统管理员";
            }

            SH3HBZInterfaceClient h3Service = new SH3HBZInterfaceClient();
            
            List<BackAddCIDS> newCIDs = new List<BackAddCIDS>();
            // On return, newCIDs holds the customer numbers the service assigned, each paired with
            // the local row ID.
            var result = h3Service.ChangeUsers(out newCIDs,modifyUsers, operatorName, DateTime.Now);
            // A null reply is logged as a failed call and reported as false. Nothing is written
            // back.
            if (result == null)
            {
                Logger.Append(DateTime.Now, "用户信息变更", "桂林工程管理", 1.0, "用户信息变更失败", "ChangeUsers调用返回异常", DBTool.GetClientIP());
                return false;
            }
            if (!result.IsResult)
            {
                Logger.Append(DateTime.Now, "用户信息变更", "桂林工程管理", 1.0, "用户信息变更失败", result.ErrorMsg, DBTool.GetClientIP());
                return result.IsResult;
            }
            else
            {
                Logger.Append(DateTime.Now, "用户信息变更", "桂林工程管理", 1.0, "用户信息变更成功", "operatorName:"+operatorName+JsonConvert.SerializeObject(modifyUsers), DBTool.GetClientIP());
                // Writes assigned customer numbers back, skipping entries whose S_CID is blank.
                if (newCIDs != null && newCIDs.Count > 0)
                {
                    foreach (var item in newCIDs)
                    {
                        if (string.IsNullOrWhiteSpace(item.S_CID))
                            continue;
                        // Only rows whose 表务类型 is empty or 新装 receive the new 客户号. Rows for 换表, 拆表
                        // and similar types keep their existing number.
                        string sql = $@"update [户表_用户信息整合表] set [客户号]='{EscapeSql(item.S_CID)}'
                                    where ID={item.S_UserID} 
                                    and (表务类型 is null or 表务类型 = '' or 表务类型 = '新装')";
                        Lawer.DataBaseHelper.ExecuteNonQuery(sql);
                    }
                }

                // Every entry in the batch is marked IsConfirm=1, deletions included. SyncUser3H
                // and MergeUser3H later treat such rows as existing records rather than new ones.
                foreach (CustomerInfo item in modifyUsers)
                {
                    string sql = $@"update [户表_用户信息整合表] set [IsConfirm]=1
                                    where ID={item.S_USERID}";
                    Lawer.DataBaseHelper.ExecuteNonQuery(sql);
                }
                return result.IsResult;
            }
        }
        /// <summary>
        /// 表务类型转换字典
        /// </summary>
        /// <param name="BUSTYPEName"></param>
        /// <returns></returns>
        public static int GetBUSTYPE(string BUSTYPEName)
        {
            int BUSTYPEValue = 0;
            // Converts the service-type name into the service code: 新装 0, 拆表 1, 换表 2, 迁移 3, and 4
            // for both 装管 and 附属.
            switch (BUSTYPEName)
            {
                case "新装":
                    { BUSTYPEValue = 0; break; }
                case "拆表":
                    { BUSTYPEValue = 1; break; }
                case "换表":
                    { BUSTYPEValue = 2; break; }
                case "迁移":
                    { BUSTYPEValue = 3; break; }
                case "装管":
                    { BUSTYPEValue = 4; break; }
                case "附属":
                    { BUSTYPEValue = 4; break; }
                // Unknown names, and a null name, fall here and get 0, the same code as 新装.
                default:
                    { BUSTYPEValue = 0; break; }
            }
            return BUSTYPEValue;
        }
        /// <summary>
        /// 编辑的用户信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static DataRow[] GetUserInfoRow(string id)
        {
            // For example, "'5','9'" gives the query ... where ID in (5,9). An unparsable id
            // string returns null without touching the database.
            string idList = ToIdList(id);
            if (idList == null)
                return null;
            string sql = @"select * from 户表_用户信息整合表 where ID in ("+idList+")";
            var dt = Lawer.DataBaseHelper.ExecuteDataTable(sql);
            if (dt != null)
                return dt.Select();
            return null;
        }
        /// <summary>
        /// 编辑的用户信息
        /// </summary>
        /// <param name="key">查询的字段</param>
        /// <param name="value">字段对应值</param>
        /// <returns></returns>
        public static DataRow[] GetUserInfoRow(string key,string value)
        {
            // The column name is bracketed and the value is quoted. For example, key 客户号 with
            // value A'1 gives where [客户号]='A''1'.
            string sql = @"select * from 户表_用户信息整合表 where " + QuoteIdentifier(key) + "='"+EscapeSql(value)+"'";
            var dt = Lawer.DataBaseHelper.ExecuteDataTable(sql);
            if (dt != null)
                return dt.Select();
            return null;
        }
        /// <summary>
        /// 创建实体类
        /// 装管的是客户号为99999
        /// </summary>
        /// <param name="type">-1删除,0更新,1新建</param>
        /// <param name="userInfoDr"></param>
        /// <param name="exploreFBInfo"></param>
        /// <param name="eventInfoDr"></param>
        /// <returns></returns>
        public static ModifyUsers CreateModifyUsers(int type, DataRow userInfoDr, ExploreFBInfo exploreFBInfo,DataRow eventInfoDr)
        {
            // Returns null whenever the row must not be sent. Every caller drops null results from
            // its batch.
            if (userInfoDr == null || exploreFBInfo == null)
                return null;
            string cid = DBTool.ToString(userInfoDr["客户号"]);
            string BUSTYPEName= DBTool.ToString(userInfoDr["表务类型"]);
            // 附属 rows are never sent, whatever the operation type.
            if (BUSTYPEName == "附属")
            {
                return null;
            }
            // 装管 rows are always sent with the fixed customer number 99999, so they pass the
            // blank-number checks below.
            if(BUSTYPEName == "装管")
            {
                cid = "99999";
            }
            // A new 新装 user is sent without a customer number, even if the row already holds one,
            // so the service can assign one. BaseChangeUsers writes that number back.
            if(type == 1 && BUSTYPEName == "新装")
            {
                cid = null;
            }
            // Updates (0) and deletes (-1) need an existing customer number. For example, an
            // update of a row with an empty 客户号 is skipped.
            if (string.IsNullOrWhiteSpace(cid) && (type == 0 || type == -1))
            {
                return null;
            }
            // 换表, 拆表 and 迁移 rows also need a customer number when added with type 1. For example,
            // type 1, 换表 and an empty 客户号 returns null.
            if(( BUSTYPEName == "换表" || BUSTYPEName == "拆表" || BUSTYPEName == "迁移") && string.IsNullOrWhiteSpace(cid))
            {
                return null;
            }
            ModifyUsers result = new ModifyUsers();
            // The row ID is used both as the user id and as the token.
            result.S_USERID = DBTool.ToString(userInfoDr["ID"]);
            result.S_CID = cid;
            result.I_Type = type;
            result.exploreInfo = exploreFBInfo;
            result.S_DZ = DBTool.ToString(userInfoDr["客户地址"]);
            result.S_HM = DBTool.ToString(userInfoDr["客户名称"]);
            result.OrderID = 0;
            result.S_ZD_TOKEN = DBTool.ToString(userInfoDr["ID"]);
            result.Telphone = DBTool.ToString(userInfoDr["手机号码"]);
            // A number starting with 0 that contains "-" is cut to 12 characters, and any other
            // number to 11. For example, "13800138000 ext" becomes "13800138000". A shorter number
            // makes Substring throw, and the catch then leaves it as it was.
            if (!string.IsNullOrWhiteSpace(result.Telphone))
            {
                try
                {
                    if (result.Telphone.StartsWith("0"))
                    {
                        if (result.Telphone.Contains("-"))
                        {
                            result.Telphone = result.Telphone.Substring(0, 12);
                        }
                        else
                        {
                            result.Telphone = result.Telphone.Substring(0, 11);
                        }
                    }
                    else
                    {
                        result.Telphone = result.Telphone.Substring(0, 11);
                    }
                }
                catch { }
            }
            result.IDCard = DBTool.ToString(userInfoDr["身份证号"]);
            if (!string.IsNullOrWhiteSpace(result.IDCard))
            {
                try
                {
                    // Cut to 18 characters. A shorter value makes Substring throw, and the catch
                    // leaves it unchanged.
                    result.IDCard = result.IDCard.Substring(0, 18);
                }
                catch { }
            }
            result.S_KaiHuYH = DBTool.ToString(userInfoDr["开户银行"]);
            result.S_KaiHuHM = DBTool.ToString(userInfoDr["银行户名"]);
            result.S_YinHangZH = DBTool.ToString(userInfoDr["银行账号"]);
            result.S_Floor = DBTool.ToString(userInfoDr["楼层"]);
            result.I_BUSTYPE = GetBUSTYPE(DBTool.ToString(userInfoDr["表务类型"]));
            // These defaults stay unless the event row's 分中心 or 站点 matches an entry in the
            // dictionaries below.
            result.S_ST = "0";//供应基地，默认值为0
            result.S_ST2 = "1";//管理营业所，跟供应基地。默认值为1

            #region 默认值设置
            // Without an event row, S_ST and S_ST2 keep their defaults of "0" and "1".
            if (eventInfoDr != null)
            {
                string fzx = DBTool.ToString(eventInfoDr["分中心"]);
                string zd = DBTool.ToString(eventInfoDr["站点"]);
                var fzxDc = dicsFZX.FirstOrDefault(k => k.NODENAME.ToString() == fzx);
                if (fzxDc != null)
                {
                    result.S_ST = DBTool.ToString(fzxDc.NODEVALUE);
                }
                var zdDc = dicsZD.FirstOrDefault(k => k.NODENAME.ToString() == zd);
                if (zdDc != null)
                {
                    result.S_ST2 = DBTool.ToString(zdDc.NODEVALUE);
                }
            }
            // Water type defaults to A003 unless the row's 简号 matches the 简号 dictionary.
            result.WaterType = "A003";//水类型
            var boxJH = dicsJH.FirstOrDefault(k => k.NODENAME.ToString() == DBTool.ToString(userInfoDr["简号"]));
            if (boxJH != null)
            {
                result.WaterType = boxJH.NODEVALUE;
            }
            var boxKZFL = dicsKZFL.FirstOrDefault(k => k.NODENAME.ToString() == DBTool.ToString(userInfoDr["开账分类"]));
            // The billing class stays 0 when 开账分类 has no dictionary match.
            result.I_BiaoFenL = 0;
            if (boxKZFL != null)
            {
                result.I_BiaoFenL = DBTool.ToInt(boxKZFL.NODEVALUE);
            }
            var boxKj = dicsKj.FirstOrDefault(k => k.NODENAME.ToString() == DBTool.ToString(userInfoDr["表径"]));
            // The caliber defaults to "01" unless 表径 matches the 水表口径 dictionary.
            result.caliber = "01";//水表口径
            if (boxKj != null)
            {
                result.caliber = boxKj.NODEVALUE;
            }
            var boxKHH = dicsKHH.FirstOrDefault(k => k.NODENAME.ToString() == DBTool.ToString(userInfoDr["开户银行"]));
            // Overwrites the raw bank name set earlier with the mapped code from 桂林开户总行, or with
            // empty text when there is no match.
            result.S_KaiHuYH = "";
            if (boxKHH != null)
            {
                result.S_KaiHuYH = boxKHH.NODEVALUE;
            }
            // The head-office number is the integer form of that mapped bank code.
            result.I_ZongHangBH = DBTool.ToInt(result.S_KaiHuYH);
            result.N_JE = DBTool.ToDecimal(userInfoDr["合计"]);
#endregion
            return result;
        }
        /// <summary>
        /// 获取表务信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static DataRow GetDataRowEventInfo(string caseNo)
        {
            // Only the first row that is not deleted is used. Null is returned when none exists,
            // and CreateModifyUsers then keeps its defaults.
            string strSql = @"select * from [户表报装事件表] 
                            where [工单编号]='" + EscapeSql(caseNo) + "' and ([是否删除]=0 or [是否删除] is null)";
            var dt = Lawer.DataBaseHelper.ExecuteDataTable(strSql);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            return dt.Rows[0];
        }
        /// <summary>
        /// 根据【案件编号】得到勘探返信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static ExploreFBInfo GetExploreFBInfo(string caseNo)
        {
            // Reads the order row of the case. Null means no order exists, and CreateModifyUsers
            // then returns null for every user.
            string sql = @"select * from [户表报装工单表] 
                           where [工单编号]='" + EscapeSql(caseNo) + "' and ([是否删除] is null or [是否删除]=0)";
            var dt = Lawer.DataBaseHelper.ExecuteDataTable(sql);
            if(dt == null || dt.Rows.Count == 0)
                return null;
            var dr = dt.Rows[0];
            ExploreFBInfo result= new ExploreFBInfo();
            result.ApplyNo = DBTool.ToString(dr["申请号"]);
            result.AcceptNo = DBTool.ToString(dr["受理号"]);
            // Acceptance type defaults to "06" unless 建议性质 matches the 户表工程性质 dictionary.
            result.AcceptType = "06";
            string jyxz = DBTool.ToString(dr["建议性质"]);
            var boxJYXZ = dicsJYXZ.FirstOrDefault(k => k.NODENAME.ToString() == jyxz);
            if (boxJYXZ != null)
            {
                result.AcceptType = boxJYXZ.NODEVALUE;
            }
            return result;
        }
        /// <summary>
        /// 客户信息新增
        /// 只有新装时调用。,工单流程执行到通知开户，如果现用户户名为空或者新装，则同步到三高，其余不同步
        /// 相关节点：户表报装（通知开户）、户表装拆表核实
        /// </summary>
        /// <param name="userInfos"></param>
        /// <returns></returns>
        public static bool AddUser3H(DataRow[] userInfos,string operName)
        {
            // An empty or null batch reports false. MergeUser3H ignores this value.
            if (userInfos == null || userInfos.Length == 0)
                return false;
            if (string.IsNullOrWhiteSpace(operName))
            {
                operName = "系统管理员";
            }
            // The whole batch is checked and described by the first row's 工单编号.
            string caseNo = DBTool.ToString(userInfos[0]["工单编号"]);
            // A case that is not yet eligible counts as success, and nothing is sent.
            if(!IsAble2H3(caseNo))
                return true;
            ExploreFBInfo explorerInfo = GetExploreFBInfo(caseNo);
            var  dr =  GetDataRowEventInfo(caseNo);
            List<ModifyUsers> lstModifyUsers = new List<ModifyUsers>();
            foreach (var userInfoDr in userInfos)
            {
                // Every row is built as an addition (type 1), so 新装 rows go out without a customer
                // number.
                var modifyUsers = CreateModifyUsers(1, userInfoDr, explorerInfo, dr);
                if (modifyUsers == null)
                    continue;
                lstModifyUsers.Add(modifyUsers);
            }
            // When every row was filtered out, the method returns success without calling the
            // service.
            if (lstModifyUsers.Count == 0) return true;
            Logger.Append(DateTime.Now, "AddUser3H", "CityServer.Maintenance.LORROVEX", 1.0, "info", "新增用户信息：" + JsonConvert.SerializeObject(lstModifyUsers), DBTool.GetClientIP());
            return BaseChangeUsers(lstModifyUsers, operName);
        }
        /// <summary>
        /// 用户信息修改
        /// 只有修改，修改时如果用户信息里面户名为空则只能是执行流程户表装拆表核实
        /// 相关节点：户表装拆表核实
        /// </summary>
        /// <param name="userInfos"></param>
        /// <returns></returns>
        public static bool EditUser3H(DataRow[] userInfos,string operName)
        {
            if (userInfos == null || userInfos.Length == 0)
                return false;
            if (string.IsNullOrWhiteSpace(operName))
            {
                operName = "系统管理员";
            }
            // As in AddUser3H, the first row's case number decides eligibility for the whole
            // batch.
            string caseNo = DBTool.ToString(userInfos[0]["工单编号"]);
            if (!IsAble2H3(caseNo))
                return true;
            ExploreFBInfo explorerInfo = GetExploreFBInfo(caseNo);
            var dr = GetDataRowEventInfo(caseNo);
            List<ModifyUsers> lstModifyUsers = new List<ModifyUsers>();
            foreach (var userInfoDr in userInfos)
            {
                // Every row is built as an update (type 0), so rows without a customer number are
                // dropped.
                var modifyUsers = CreateModifyUsers(0, userInfoDr, explorerInfo, dr);
                if (modifyUsers == null)
                    continue;
                lstModifyUsers.Add(modifyUsers);
            }
            if (lstModifyUsers.Count == 0) return true;

            Logger.Append(DateTime.Now, "EditUser3H", "CityServer.Maintenance.LORROVEX", 1.0, "info", "修改用户信息：" + JsonConvert.SerializeObject(lstModifyUsers), DBTool.GetClientIP());
            return BaseChangeUsers(lstModifyUsers, operName);
        }
        /// <summary>
        /// 用户信息删除接口
        /// </summary>
        /// <param name="userInfos"></param>
        /// <returns></returns>
        public static bool DelUser3H(DataRow[] userInfos, string operName)
        {
            if (userInfos == null || userInfos.Length == 0)
                return false;
            if (string.IsNullOrWhiteSpace(operName))
            {
                operName = "系统管理员";
            }
            string caseNo = DBTool.ToString(userInfos[0]["工单编号"]);
            if (!IsAble2H3(caseNo))
                return true;
            ExploreFBInfo explorerInfo = GetExploreFBInfo(caseNo);
            var dr = GetDataRowEventInfo(caseNo);
            List<ModifyUsers> lstModifyUsers = new List<ModifyUsers>();
            foreach (var userInfoDr in userInfos)
            {
                // Every row is built as a removal (-1), which also needs an existing customer
                // number.
                var modifyUsers = CreateModifyUsers(-1, userInfoDr, explorerInfo, dr);
                if (modifyUsers == null)
                    continue;
                lstModifyUsers.Add(modifyUsers);
            }
            if (lstModifyUsers.Count == 0) return true;
            Logger.Append(DateTime.Now, "DelUser3H", "CityServer.Maintenance.LORROVEX", 1.0, "DelUser3H", "删除用户信息：" + JsonConvert.SerializeObject(lstModifyUsers), DBTool.GetClientIP());
            return BaseChangeUsers(lstModifyUsers, operName);
        }

        /// <summary>
        /// Collects the ID column as integers. A null table gives an empty list, so every ID on the
        /// other side counts as present or absent against nothing.
        /// </summary>
        private static List<int> DtInfo2ListId(DataTable dt)
        {
            List<int> lstInt = new List<int>();
            if (dt == null)
                return lstInt;
            foreach (DataRow dr in dt.Rows)
            {
                int id = DBTool.ToInt(dr["ID"]);
                lstInt.Add(id);
            }
            return lstInt;
        }

        /// <summary>
        /// 合并表书户号接口
        /// </summary>
        /// <param name="userInfos"></param>
        /// <returns></returns>
        public static bool MergeUser3H(DataTable dtAfter, DataTable dtPre, string operUserName)
        {
            // The case number comes from the first row after the change, or from the first row
            // before it when that is blank.
            string caseNo = "";
            if (dtAfter != null && dtAfter.Rows.Count > 0)
            {
                caseNo = DBTool.ToString(dtAfter.Rows[0]["工单编号"]);
            }
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                if (dtPre != null && dtPre.Rows.Count > 0)
                {
                    caseNo = DBTool.ToString(dtPre.Rows[0]["工单编号"]);
                }
            }
            if (!IsAble2H3(caseNo))
                return true;
            // IDs from before and after the change are compared to find the rows that were
            // removed.
            var preId = DtInfo2ListId(dtPre);
            var afterId = DtInfo2ListId(dtAfter);

            // When dtAfter is null no rows are edited or added, and only removals are sent.
            var userInfosChange = dtAfter == null ? null : dtAfter.Select("IsConfirm=1");
            // Confirmed rows already exist in the service and are sent as updates. Unconfirmed
            // rows are sent as additions next.
            EditUser3H(userInfosChange, operUserName);
            var userInfosAdd = dtAfter == null ? null : dtAfter.Select("IsConfirm=0");
            AddUser3H(userInfosAdd, operUserName);
            // IDs present before but not after are removed. For example, before {1,2,3} and after
            // {2,3,4} give {1}.
            var userInfosDel = preId.Except(afterId).ToList();
            if (userInfosDel.Count > 0)
            {
                //删除
                string filter = $" IsConfirm=1 and (ID in ({string.Join(",", userInfosDel)}))";
                // Only removed rows that had been confirmed are sent as deletions. Unconfirmed
                // ones were never sent to the service.
                var drsDel = dtPre.Select(filter);
                DelUser3H(drsDel, operUserName);
            }
            // Always reports true. The results of the edit, add and delete calls are not passed
            // on.
            return true;
        }
        /// <summary>
        /// 用户信息（户表_用户信息整合表）提交后同步到三高
        /// </summary>
        /// <param name="userInfos"></param>
        /// <returns></returns>

        internal static ResultWithoutData SyncUser3H(string caseNo, string operUid)
        {
            // The result starts as success. Every early exit below therefore reports success.
            var result = new ResultWithoutData();
            result.Success();
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                return result;
            }
            if (!IsAble2H3(caseNo))
                return result;
            string strSql = @"select * from [户表_用户信息整合表] where [工单编号]='" + EscapeSql(caseNo) + "'";
            var dt = Lawer.DataBaseHelper.ExecuteDataTable(strSql);
            if (dt == null)
                return result;
            // Looks up the operator's name from the numeric user id.
            string operName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(operUid));
            var explorerInfo = GetExploreFBInfo(caseNo);
            var dr = GetDataRowEventInfo(caseNo);
            List<ModifyUsers> lstModifyUsers = new List<ModifyUsers>();
            foreach (DataRow dr1 in dt.Rows)
            {
                // Each row's two flags choose the action.
                var isConfirm = DBTool.ToInt(dr1["IsConfirm"]);//是否确定成立。0否，1是
                var isDel = DBTool.ToInt(dr1["是否删除"]);//0否，1是
                // A row that is both deleted and confirmed is sent as a removal (-1).
                var isModifyOrAdd = isDel == 1 && isConfirm == 1;
                ModifyUsers modifyUsers = null;
                if (isModifyOrAdd)
                {
                    modifyUsers = CreateModifyUsers(-1, dr1, explorerInfo, dr);
                }
                else
                {
                    bool isOnlyDel = isDel == 1;
                    // Deleted rows that were never confirmed were never sent, so they are skipped.
                    if (isOnlyDel)
                        continue;
                    // A confirmed, live row is sent as an update (0). An unconfirmed one is sent
                    // as an addition (1).
                    modifyUsers = CreateModifyUsers(isConfirm == 1 ? 0 : 1, dr1, explorerInfo, dr);
                }
                if (modifyUsers == null)
                    continue;
                lstModifyUsers.Add(modifyUsers);
            }
            bool flag = true;
            if (lstModifyUsers.Count > 0)
            {
                flag = BaseChangeUsers(lstModifyUsers, operName);
            }
            // Only a failed service call turns the result into an exception. An empty batch stays
            // a success.
            if (!flag)
            {
                result.Exception(new Exception("同步用户信息到三高失败"));
            }
            return result;
        }
        /// <summary>
        /// 将数据同步到三高，该接口的调用是为了弥补调用用户接口失败的后果
        /// 该接口的使用方式的原则就是调用起有责任担保没同步信息同步
        /// 三高也只是用户信息是否有修改，有则进行更新，无则会出现错误。
        /// 具体做法：先获取工单下的用户信息表数据，然后将数据同步到三高
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        internal static ResultWithoutData FixSyncUser3H(string caseNo)
        {
            // Starts as success, so a blank, ineligible or missing case reports success.
            var result = new ResultWithoutData();
            result.Success();
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                return result;
            }
            if (!IsAble2H3(caseNo))
                return result;
            string strSql = @"select * from [户表_用户信息整合表] where [工单编号]='" + EscapeSql(caseNo) + "'";
            var dt = Lawer.DataBaseHelper.ExecuteDataTable(strSql);
            if (dt == null)
                return result;
            // The empty operator name is replaced by the default in BaseChangeUsers.
            string operName = "";
            var explorerInfo = GetExploreFBInfo(caseNo);
            // Reads the whole 三高用户信息临时表, with no filter by case.
            string strSql1 = @"select * from 三高用户信息临时表";
            var dt1 = Lawer.DataBaseHelper.ExecuteDataTable(strSql1);
            List<ModifyUsers> lstModifyUsers = new List<ModifyUsers>();
            int type = -1;
            foreach (DataRow dr in dt1.Rows)
            {
                var cid = DBTool.ToString(dr["客户号"]);
                // A customer number from that table counts as still present when any row of this
                // case carries the same 客户号.
                var draCur = dt.Select("客户号='"+ EscapeSql(cid)+ "'");
                // Numbers not found among the case's rows are sent as removals.
                if (draCur.Length == 0)
                {
                    var S_USERID = DBTool.ToString(dr["USERID"]);

                    // The removal entry carries only the ids, the customer number, the type and
                    // the explore info. Its other fields keep whatever ModifyUsers initialises
                    // them to.
                    var modifyUsers= new RalveNia.DAL.SoldeNex.SH3HWebServiceInterface.ModifyUsers();
                    modifyUsers.S_USERID = S_USERID;
                    modifyUsers.S_CID = cid;
                    modifyUsers.I_Type = type;
                    modifyUsers.S_ZD_TOKEN = S_USERID;
                    modifyUsers.exploreInfo = explorerInfo;
                    lstModifyUsers.Add(modifyUsers);
                }
            }
            bool flag = true;
            if (lstModifyUsers.Count > 0)
            {
                flag = BaseChangeUsers(lstModifyUsers, operName);
            }
            // The physical delete runs even when the batch was empty. The returned result reports
            // an exception when the call fails.
            if (flag)
            {
                // Physically removes this case's rows that are marked deleted, and logs the SQL
                // text.
                string strSql11 = @"delete 户表_用户信息整合表 
                                    where  [工单编号]='" + EscapeSql(caseNo) + "' and 是否删除=1";
                Lawer.DataBaseHelper.ExecuteNonQuery(strSql11);
                Logger.Append("SyncUser3H", "桂林户表升级", 1.0,"删除", strSql11, DBTool.GetClientIP());
            }
            else
            {
                result.Exception(new Exception("同步用户信息到三高失败"));
            }
            return result;
        }
    }
}
