/*
 * Serves the water-meter hook-up stage of the 户表报装 workflow, mostly by building SQL text and
 * running it through DataBaseHelper. A crew member lists their construction-stage projects with
 * hooked and unhooked counts, opens a project's users, and reports one hook at a time. ReportHook
 * validates the report against the database and, when configured, against the external SH3H meter
 * service before it writes the row. Every public method reports through statusCode and errMsg,
 * with "0000" for success, and it starts with those values so early returns need not set them.
 * EscapeSql and IsSafeSortFields filter every caller-supplied value placed into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using CityServer.Lawer;
using RalveNia.DAL.PRINOTO_Model;
using RalveNia.DAL.PRINOTO_Model.MobileDataModel;
using System.ServiceModel;
//using CityWorkFlow.Business;
using MelveTec.WorkFlowDotNet;
//using RalveNia.DAL.PRINOTO_Model.MobileWaterMeterModel;
using CityWorkFlow.Module;
using CityServer.LogManager;
using System.Data.SqlClient;
using Robot;
using System.Web;
using RalveNia.DAL.SoldeNex.SH3HWebServiceInterface;
using System.Configuration;
//using MapGisCity_PRINOTO_Statistic.DAL;

namespace CityServer.Maintenance.LORROVEX
{
    public partial class CaseManageOper
    {
        /// <summary>
        /// 获取户表工程列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<HookProjectItem> GetWaterMeterHookProjectList(string UserID, string sortFields, string direction, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Keeps only work orders whose current workflow activity is 施工 and whose
            // comma-separated 当前挂接人 list holds this user's name. Both sides are wrapped in commas
            // so only whole names match: for 当前挂接人 "A,AB" the search text is ",A,AB,", so "A"
            // matches as ",A," and "B" does not.
            string sql = string.Format(@"SELECT distinct a.*, b.申请号 AS 事件表_申请号, b.联系人, b.联系电话 FROM 户表报装工单表 a 
                    LEFT JOIN 户表报装事件表 b ON a.工单编号 = b.工单编号
                    LEFT JOIN FLOWDOINGCASE f ON f.案件编号 = a.工单编号
                WHERE f.活动名称 = '施工' AND CHARINDEX(',' + (SELECT 名称 FROM FLOW_USERS WHERE 用户ID = '{0}') + ',', ',' + 当前挂接人 + ',') > 0", EscapeSql(UserID));
            // Sorting is optional; a sort list that fails IsSafeSortFields is dropped without any
            // error. Any direction other than "asc", in any letter case, sorts descending.
            if (!string.IsNullOrWhiteSpace(sortFields) && IsSafeSortFields(sortFields))
            {
                sql += string.Format(" ORDER BY {0} {1}", sortFields, string.Equals(direction, "asc", StringComparison.OrdinalIgnoreCase) ? "ASC" : "DESC");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = errMsg + errMsg;
                return null;
            }
            else
            {
                // Filled in step with caseList, so the same index in both lists points at the same
                // work order; the count loop below uses it to find the item by case number.
                List<string> caseNoList = new List<string>();
                
                List<HookProjectItem> caseList = new List<HookProjectItem>();
                foreach (DataRow dr in dt.Rows)
                {
                    HookProjectItem item = new HookProjectItem();
                    item.projectID = DBTool.ToString(dr["ID"]);
                    item.applyNo = DBTool.ToString(dr["事件表_申请号"]);
                    item.acceptNo = DBTool.ToString(dr["受理号"]);
                    item.caseNo = DBTool.ToString(dr["工单编号"]);
                    item.projectName = DBTool.ToString(dr["工程名称"]);
                    item.projectAdd = DBTool.ToString(dr["工程地址"]);
                    item.projectGeometry = DBTool.ToString(dr["工程区域"]);
                    item.projectNature = DBTool.ToString(dr["建议性质"]);
                    item.customerName = DBTool.ToString(dr["工程名称"]);
                    item.contactMen = DBTool.ToString(dr["联系人"]);
                    item.phone = DBTool.ToString(dr["联系电话"]);
                    caseNoList.Add(item.caseNo);
                    caseList.Add(item);
                }

                // Returns before the count query, because an empty IN () list is not valid SQL.
                if (caseList.Count == 0)
                {
                    return caseList;
                }
                StringBuilder caseNoSb = new StringBuilder();
                caseList.ForEach(item => { caseNoSb.Append("'").Append(EscapeSql(item.caseNo)).Append("',"); });
                // Drops the trailing comma; two cases C1 and C2 give 'C1','C2'.
                caseNoSb.Remove(caseNoSb.Length - 1, 1);
                // Gives at most one row per case for each value of 是否挂接, counting only rows not
                // deleted. Rows with 是 go to doneNum and every other value, null included, goes to
                // unDoneNum.
                sql = string.Format(@"SELECT 工单编号, 是否挂接, COUNT(*) AS 数量 FROM 户表_用户信息整合表
                WHERE 工单编号 IN ({0}) AND (是否删除 = 0 OR 是否删除 IS NULL) GROUP BY 工单编号, 是否挂接 ORDER BY 工单编号", caseNoSb.ToString());
                DataTable userDt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (userDt == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = errMsg + errMsg;
                    return null;
                }
                else
                {
                    foreach (DataRow dr in userDt.Rows)
                    {
                        string caseNo = DBTool.ToString(dr["工单编号"]);
                        string count = DBTool.ToString(dr["数量"]);
                        HookProjectItem item = caseList[caseNoList.IndexOf(caseNo)];
                        if ("是".Equals(DBTool.ToString(dr["是否挂接"])))
                            item.doneNum = count;
                        else
                            item.unDoneNum = count;
                    }
                    caseList.ForEach(item => 
                    {
                        // A case with no user rows, or with only one kind, gets "0" so int.Parse
                        // below always has a number. For 3 hooked and 2 unhooked, userNum is "5".
                        if (string.IsNullOrWhiteSpace(item.doneNum)) item.doneNum = "0";
                        if (string.IsNullOrWhiteSpace(item.unDoneNum)) item.unDoneNum = "0";
                        item.userNum = (int.Parse(item.doneNum) + int.Parse(item.unDoneNum)).ToString();
                    });
                    return caseList;
                }
            }
        }

        /// <summary>
        /// 获取挂接用户列表
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HookUserItem> GetHookUserList(string caseNo, string sortFields, string direction, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Lists the case's users that are not 附属 and not deleted; the optional sort follows
            // the same rules as the project list.
            string sql = string.Format("SELECT * FROM 户表_用户信息整合表 WHERE 工单编号 = '{0}' AND 表务类型 != '附属' AND (是否删除 = 0 OR 是否删除 IS NULL)", EscapeSql(caseNo));
            if (!string.IsNullOrWhiteSpace(sortFields) && IsSafeSortFields(sortFields))
            {
                sql += string.Format(" ORDER BY {0} {1}", sortFields, string.Equals(direction, "asc", StringComparison.OrdinalIgnoreCase) ? "ASC" : "DESC");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = errMsg + errMsg;
                return null;
            }
            else
            {
                List<HookUserItem> hookUserList = new List<HookUserItem>();
                foreach (DataRow dr in dt.Rows)
                {
                    HookUserItem item = new HookUserItem();
                    item.UserID = DBTool.ToString(dr["ID"]);
                    item.ID = Convert.ToInt32(item.UserID);
                    item.CaseNo = DBTool.ToString(dr["工单编号"]);
                    item.S_CID = DBTool.ToString(dr["客户号"]);
                    item.S_HM = DBTool.ToString(dr["客户名称"]);
                    item.ApplyAddr = DBTool.ToString(dr["客户地址"]);
                    item.Bore = DBTool.ToString(dr["表径"]);
                    item.NewBarCode = DBTool.ToString(dr["条形码"]);
                    item.OldBarCode = DBTool.ToString(dr["原表条形码"]);
                    item.NewGYH = DBTool.ToString(dr["钢印号"]);
                    item.OldGYH = DBTool.ToString(dr["原表钢印号"]);
                    item.NewDS = DBTool.ToString(dr["水表度数"]);
                    item.OldDS = DBTool.ToString(dr["原表底数"]);
                    item.MeterEditType = DBTool.ToString(dr["表务类型"]);
                    // A user with an empty meter type is shown as a new install (新装), which also
                    // takes ReportHook's new-install path when the item comes back.
                    if(string.IsNullOrEmpty(item.MeterEditType))
                    {
                        item.MeterEditType = "新装";
                    }
                    item.IsHooked = DBTool.ToString(dr["是否挂接"]);
                    item.IsPartChecked = DBTool.ToString(dr["是否验收"]);
                    item.Telphone = DBTool.ToString(dr["手机号码"]);
                    item.HookMan = DBTool.ToString(dr["挂接人"]);
                    item.IsSupplyWaterNow = DBTool.ToString(dr["是否立即供水"]);
                    item.URL = DBTool.ToString(dr["是否签字"]);

                    hookUserList.Add(item);
                }
                return hookUserList;
            }
        }

        /// <summary>
        /// 上报挂接数据
        /// </summary>
        /// <param name="hookUserItem"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public void ReportHook(HookUserItem hookUserItem, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> fileList = new List<string>();
            //字段检查
            if (hookUserItem == null)
            {
                statusCode = "1001";
                errMsg = "参数不能为空";
            }
            else
            {
                //检查挂接数据，是否验收
                string sql = string.Format(@"SELECT COUNT(*) FROM 户表局部验收事件工单表 J, 户表_用户信息整合表 U WHERE J.工单编号 = U.局验工单编号 AND U.工单编号 = '{0}' AND U.客户号 = '{1}'",
                    EscapeSql(hookUserItem.CaseNo), EscapeSql(hookUserItem.S_CID));
                //检查事件工单表里面是否存在记录，如果存在记录，则表示已经挂接过了
                object obj = DataBaseHelper.ExecuteScalar(sql);
                if (obj != null && Convert.ToInt32(obj) > 0)
                {
                    statusCode = "1004";
                    errMsg = "此用户挂接数据已验收";
                    return;
                }
                
                // Rows of type 拆表, 换表, 装管 or 附属 never match, so this check cannot stop them. For
                // other users IsEnsure is set to 1 by an earlier successful report, at the end of
                // this method, so a second report for the same user is refused here.
                sql = "SELECT IsEnsure FROM 户表_用户信息整合表 WHERE 表务类型 NOT IN ('拆表','换表','装管','附属') AND ID=" + hookUserItem.ID;
                obj = DataBaseHelper.ExecuteScalar(sql);
                if (obj != null && "1".Equals(obj.ToString()))
                {
                    statusCode = "1004";
                    errMsg = "此用户挂接数据已验收";
                    return;
                }

                //获取挂接人的信息
                DataTable vDt = DataBaseHelper.ExecuteDataTable(string.Format("SELECT 名称,工号 FROM FLOW_USERS WHERE 用户ID='{0}'", EscapeSql(hookUserItem.HookMan)), out errMsg);
                // Takes the hooker's display name and staff number from FLOW_USERS. The name is
                // what gets written to 挂接人, and the staff number is sent to the meter service as
                // the worker.
                if (!(string.IsNullOrEmpty(errMsg) && vDt != null) || vDt.Rows.Count == 0)
                {
                    statusCode = "1004";
                    errMsg = "用户挂接失败:未能查询到相关的挂接人信息";
                    return;
                }
                DataRow userRow = vDt.Rows[0];
                string tmpAssigneeName = DBTool.ToString(userRow["名称"]);//挂接人名称
                string tmpAssigneeCode = DBTool.ToString(userRow["工号"]);
              
                //检查是否存在相同条形码挂接的信息
                sql = string.Format(@"SELECT 客户号 FROM 户表_用户信息整合表 WHERE 工单编号 = '{0}' AND ID != {1} AND (是否删除 = 0 OR 是否删除 IS NULL)
                    AND ((条形码 IS NOT NULL AND 条形码 != '' AND 条形码 = '{2}') OR (钢印号 IS NOT NULL AND 钢印号 != '' AND 钢印号 = '{3}'))",
                    EscapeSql(hookUserItem.CaseNo), hookUserItem.ID, EscapeSql(hookUserItem.NewBarCode), EscapeSql(hookUserItem.NewGYH));
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string customerNo = DBTool.ToString(dt.Rows[0]["客户号"]);
                    statusCode = "1004";
                    errMsg = string.Format("挂接失败:该条形码已与客户号[{0}]挂接", customerNo);
                    return;
                }


                try
                {
                    //同步水表出库状态
                    string strMessage = "";
                    FuncBackInfo fb = new FuncBackInfo();
                    string url = ConfigurationManager.AppSettings["SH3HWebServiceAddr"];
                    // With no SH3HWebServiceAddr setting, the whole external sync is skipped and
                    // the report goes straight to the update.
                    if (!string.IsNullOrEmpty(url))
                    {
                        SH3HBZInterfaceClient sc = new SH3HBZInterfaceClient(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(url));
                        //验证表是否允许入库
                        if (!string.IsNullOrWhiteSpace(hookUserItem.NewBarCode) && !string.IsNullOrWhiteSpace(hookUserItem.AcceptNO))
                        {
                            fb = sc.GetBarCodeState(out strMessage, hookUserItem.NewBarCode, hookUserItem.AcceptNO);
                            if (!fb.IsResult)
                                throw new Exception("水表验证失败，错误原因为：" + strMessage);
                        }
                        //获取水表钢号信息(插入)
                        if ((hookUserItem.MeterEditType == "新装" || string.IsNullOrWhiteSpace(hookUserItem.NewGYH)) && !string.IsNullOrWhiteSpace(hookUserItem.NewBarCode))
                        {
                            // The steel stamp number is written straight into hookUserItem.NewGYH
                            // through the out parameter, so the service value is the one saved by
                            // the update below. For a new install, a number the client supplied is
                            // replaced.
                            fb = sc.GetBarCodeInformation(out hookUserItem.NewGYH, out strMessage, hookUserItem.NewBarCode);
                            if (string.IsNullOrEmpty(hookUserItem.NewGYH))
                            {
                                throw new Exception("表钢号获取失败：" + fb.ErrorMsg);
                            }
                        }
                        //获取水表钢号信息(拆换表)
                        if (string.IsNullOrWhiteSpace(hookUserItem.OldGYH) && !string.IsNullOrWhiteSpace(hookUserItem.OldBarCode))
                        {
                            fb = sc.GetBarCodeInformation(out hookUserItem.OldGYH, out strMessage, hookUserItem.OldBarCode);
                        }
                        //拆换表时调用接口出库新旧钢印号
                        if (hookUserItem.MeterEditType == "拆表" || hookUserItem.MeterEditType == "换表")
                        {
                            WaterMeterInfo meterInfo = new WaterMeterInfo();
                            meterInfo.I_LEIXING = (hookUserItem.MeterEditType == "拆表" ? 1 : 2);
                            meterInfo.S_CID = hookUserItem.S_CID;
                            meterInfo.S_SHUIBIAOTXM = hookUserItem.OldBarCode;
                            meterInfo.S_SHUIBIAOGYH = hookUserItem.OldGYH;
                            meterInfo.S_SHIGONGR = tmpAssigneeCode;
                            meterInfo.D_SHIGONGRQ = DateTime.Now;
                            int tmp = 0;
                            // A reading that is not a whole number, empty included, is sent as
                            // null.
                            if (Int32.TryParse(hookUserItem.OldDS, out tmp))
                                meterInfo.I_JIUBIAODS = tmp;
                            else
                                meterInfo.I_JIUBIAODS = null;
                            if (Int32.TryParse(hookUserItem.NewDS, out tmp))
                                meterInfo.I_XINBIAODS = tmp;
                            else
                                meterInfo.I_XINBIAODS = null;
                            meterInfo.S_XINBIAOTXM = hookUserItem.NewBarCode;
                            meterInfo.S_XINBIAOGYH = hookUserItem.NewGYH;
                            // D_SHIGONGRQ was set just above, so the fallback to DateTime.Now is
                            // not reached.
                            fb = sc.RemoveOrChangeTheWaterMeter(new List<WaterMeterInfo>() { meterInfo }, meterInfo.S_SHIGONGR, meterInfo.D_SHIGONGRQ ?? DateTime.Now);
                            if (!fb.IsResult)
                            {
                                throw new Exception(fb.ErrorMsg);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Append(DateTime.Now, "户表挂接", "ReportHook", 1, hookUserItem.MeterEditType, ex.Message + "-" + hookUserItem.NewBarCode, DBTool.GetClientIP());
                    statusCode = "1005";
                    errMsg = ex.Message;
                    return;
                }

                //如果不存在，则更新挂接信息
                string dateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Matches on both ID and case number, so an ID that belongs to another case
                // updates nothing and ends in the "用户挂接失败" branch below.
                sql = string.Format(@"UPDATE 户表_用户信息整合表 SET 是否挂接='是', 挂接时间='{0}', 条形码='{1}', 原表条形码='{2}', 钢印号='{3}', 原表钢印号='{4}', 
                    水表度数='{5}', 原表底数='{6}', 是否立即供水='{7}', 挂接人='{8}', 是否签字='{9}' WHERE ID={10} AND 工单编号='{11}'",
                    dateTime, EscapeSql(hookUserItem.NewBarCode), EscapeSql(hookUserItem.OldBarCode), EscapeSql(hookUserItem.NewGYH), EscapeSql(hookUserItem.OldGYH),
                    EscapeSql(hookUserItem.NewDS), EscapeSql(hookUserItem.OldDS), EscapeSql(hookUserItem.IsSupplyWaterNow), EscapeSql(tmpAssigneeName), EscapeSql(hookUserItem.URL),
                    hookUserItem.ID, EscapeSql(hookUserItem.CaseNo));
                int i = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1004";
                    return;
                }
                if (i <= 0)
                {
                    statusCode = "1004";
                    errMsg = "用户挂接失败";
                    return;
                }

                //如果为附属表，则不用走下一步验收流程
                if (hookUserItem.MeterEditType == "拆表" || hookUserItem.MeterEditType == "换表" || hookUserItem.MeterEditType == "装管" || hookUserItem.MeterEditType == "附属")
                {
                    return;
                }

                // Ordinary meters are marked IsEnsure=1 and IsConfirm=1. That makes the IsEnsure
                // check at the top refuse any later report for this user. The update's result is
                // not checked.
                sql = "UPDATE 户表_用户信息整合表 SET IsEnsure=1,IsConfirm=1 WHERE ID=" + hookUserItem.ID;
                DataBaseHelper.ExecuteNonQuery(sql, new CityServer.Lawer.DbPara[] { });
            }
        }

        /// <summary>
        /// 获取沉淀人列表
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetDepositManList(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> userList = new List<string>();
            // Names of every user who has deposited any case, each listed once. An empty table
            // gives an empty list, not null.
            string sql = " select distinct u.名称 from FLOW_DEPOIST f join dbo.FLOW_USERS u on f.沉淀人=u.用户ID";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = errMsg + errMsg;
                return null;
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        userList.Add(DBTool.ToString(dr["名称"]));
                    }
                }
                return userList;
            }
        }

        /// <summary>
        /// 获取工程SQL
        /// </summary>
        /// <returns></returns>
        public static string GetCaseDepositBoxSql(string businessType = "", string station = "", string projectState = "", string depositMan = "",
            string eventInfo = "", string dateFrom = "", string dateTo = "")
        {
            // Only builds and returns the query text; the caller runs it. It returns "" when no
            // event configuration exists for 户表报装.
            string errMsg = "";

            string sql = "";
            //查找依据户表报装获取相关表的配置
            string strSql = "select * from 工单事件配置表 where 1=1 ";

            strSql += " and 业务类型='户表报装' and 事件主表='户表报装事件表'";

            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (table == null || table.Rows.Count == 0)
            {
                return "";
            }
            //遍历表
            int maxSummary = 0;
            // Finds the largest number of summary fields over all configured event tables, so that
            // every branch of the union has the same column count. An empty 摘要字段 still counts as
            // 1, because "".Split(',') has one element.
            foreach (DataRow dr in table.Rows)
            {
                int cnt = dr["摘要字段"].ToString().Split(',').Length;
                maxSummary = Math.Max(cnt, maxSummary);
            }
            strSql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,工程名称,是否删除";
            List<string> allTable = new List<string>();
            for (int i = 0; i < table.Rows.Count; i++)
            {

                DataRow dr = table.Rows[i];
                string name = dr["事件主表"].ToString();
                string[] summarys = dr["摘要字段"].ToString().Split(',');
                // Pads short summary lists with '' columns. For configs "a,b,c" and "x", the
                // second branch selects cast(x) as 摘要0, '' as 摘要1 and '' as 摘要2.
                for (int j = 0; j < maxSummary; j++)
                {
                    if (summarys.Length <= j || summarys[j] == "")
                    {
                        strSql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Summary entries are placed into the SQL as raw column expressions, and
                        // each is cast to varchar(500) so the union branches share one type.
                        strSql += ",cast(" + summarys[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                // Collects event tables for which ExistColumn reports no 是否删除 column. Each union
                // branch selects that column, so these tables have it added as an int column
                // below.
                if (!DataBaseHelper.ExistColumn(dr["事件主表"].ToString(), "是否删除", out errMsg))
                {
                    allTable.Add(dr["事件主表"].ToString());
                }
                strSql += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + EscapeSql(dr["事件名称"].ToString()) + "'";
                // Stops after the last table so no dangling "union all" is appended.
                if (i + 1 >= table.Rows.Count)
                {
                    break;
                }
                strSql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,工程名称,是否删除";
            }

            if (allTable.Count > 0)
            {
                // Runs while the text is being built, so the column already exists by the time the
                // caller executes the returned query.
                bool result = DatabaseHelper.Instance.InsertColumn(allTable.ToArray(), 
                    new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }

            //把户表报装的信息查出来
            int projectManageFlowID = WorkFlowSupport.GetFlowIDByName("户表报装");
            //查找工单对应的信息
            sql += string.Format(@"select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0,landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人
            ,landNow.承办时间,landNow.承办意见,landNow.移交方向,caseInfo.流程名称,node.节点ID,node.节点名称
            ,node.节点类型,caseJoin.工单编号,caseJoin.开始时间,caseJoin.结束时间,caseJoin.是否结束
            ,nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            ,depot.最后沉淀时间
            ,FLOW_DEPOIST.沉淀时间
		    ,FLOW_DEPOIST.沉淀意见
		    ,FLOW_USERS.名称 as 沉淀人
            ,case when caseJoin.是否结束 = 1 then '已完成'
			    when FLOW_CASEINFO.历史标志 = 1 then '注销'
			    when FLOW_CASEINFO.历史标志 = 16 then '挂起'
			    else '进行中' end as 状态
            from ({0}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
				landEx.*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM LANDFLOWGLOB landEx where landEx.流程ID={1}
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
            left join FLOW_CASEINFO on caseJoin.工单编号 = FLOW_CASEINFO.案件编号
            left join FLOW_DEPOIST on FLOW_DEPOIST.案件记录 = landNow.ID0 and FLOW_DEPOIST.沉淀状态 = 1
            left join FLOW_USERS on FLOW_DEPOIST.沉淀人 = FLOW_USERS.用户ID
            left join (select 案件记录,沉淀时间 as 最后沉淀时间 from FLOW_DEPOIST where FLOW_DEPOIST.沉淀ID in (select MAX(沉淀ID) from FLOW_DEPOIST where 沉淀状态=0 group by 案件记录)) depot on landNow.ID0 = depot.案件记录", strSql, projectManageFlowID);


            // The inner query joins each event to its work order and takes that case's latest flow
            // step in the 户表报装 flow. That step is the row with the highest ID0 per case, chosen by
            // Row_Number. The inner query also derives 状态 and joins the open deposit record.
            // Wrapping it lets the filters below use the derived columns (状态, 沉淀人, 摘要N) by name.
            sql = string.Format(@"select * from ({0}) mainTable where 1=1 and 流程名称='户表报装'", sql);
            //判断右侧条件，组成SQL
            //所属站点
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and 处理站点 = '{0}'", EscapeSql(station));
            }
            //事件状态
            if (!string.IsNullOrWhiteSpace(projectState))
            {
                sql += string.Format(" and 状态 = '{0}'", EscapeSql(projectState));
            }
            //沉淀人
            if (!string.IsNullOrWhiteSpace(depositMan))
            {
                sql += string.Format(" and 沉淀人 = '{0}'", EscapeSql(depositMan));
            }
            //查询内容
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The search text is trimmed and escaped once, then matched as a substring in the
                // fixed columns and in every 摘要 column up to maxSummary.
                eventInfo = EscapeSql(eventInfo.Trim());
                sql += string.Format(@" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string sSql = "";
                for (int i = 0; i < maxSummary; i++) sSql += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                sql += sSql + ")";
            }
            //日期
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtStart = DateTime.MinValue;
                DateTime dtEnd = DateTime.MinValue;
                DateTime.TryParse(dateFrom, out dtStart);
                DateTime.TryParse(dateTo, out dtEnd);

                // dateTo is moved one day forward and compared with <=, so deposits made during
                // the dateTo day itself are included.
                dtEnd = dtEnd.AddDays(1);

                sql += string.Format(" and 沉淀时间 > '{0}' and 沉淀时间 <= '{1}'", dtStart.ToString(), dtEnd.ToString());
            }
            // Leaves out rows flagged as deleted and keeps rows whose flag is null.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal: a'b
            // becomes a''b. Null stays null, and string.Format then renders it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 检查排序字段是否只含字段名
        /// </summary>
        private static bool IsSafeSortFields(string value)
        {
            // Allows only word characters, dots, square brackets, commas and spaces. In .NET, \w
            // also matches Chinese characters, so "a.工单编号, [ID]" passes, while "len(ID)" fails
            // because of the parentheses.
            return Regex.IsMatch(value, @"^[\w\.\[\], ]+$");
        }
    }
}
