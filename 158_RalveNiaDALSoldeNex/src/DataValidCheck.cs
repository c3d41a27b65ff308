/*
 * Checks whether a water-meter project may pass each workflow step, returning false with a Chinese
 * message in errorMsg when a rule fails. The methods read the patrol database through SQL built
 * with string.Format, and read customer records through MeterExploreMgr. Several checks also write
 * data. CheckCJSJNode pads the customer list, CheckCJSJDETAILNode inserts a meter budget, and
 * CheckSJ finishes pending meter-hook workflow cases. Apply numbers have their quotes doubled, and
 * project ids pass through SqlNumber before they reach SQL.
 */
using DatabaseDAL;
using MapLocation;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace RalveNia.DAL.SoldeNex
{
    public class DataValidCheck
    {
        /// <summary>
        /// Renders a project id as SQL text. A parsable long is written back with ToString, and
        /// anything else becomes the literal NULL. So "42" gives 42 and "4a" gives NULL, and under
        /// standard SQL null comparison a NULL id matches no rows instead of breaking the
        /// statement.
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        /// <summary>
        /// Requires apply number, accept number and project name on the first joined row, then adds
        /// blank customer records until the customer count reaches the surveyed meter count.
        /// </summary>
        public static bool CheckCJSJNode(string applyID, string projectID, out string errorMsg)
        {
            errorMsg = "";
            // A null applyID becomes an empty string, and single quotes are doubled so the value
            // stays inside the SQL literal.
            string sql = string.Format(@"select APPLYNO,ACCEPTNO,PROJECTNAME,Geometry,
            explore.MeterNum from 
            CIV_GCGL_PROJECT_MAIN main
            left join CIV_GCGL_PROJECT_GEOM geom on main.ProjectID = geom.ProjectID
            left join CIV_GCGL_METERPRO_EXPLORE_RESULT explore on main.PROJECTID = explore.PROJECTID
            where APPLYNO = '{0}'", (applyID ?? "").Replace("'", "''"));
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
            if (dt == null || dt.Rows.Count < 1)
            {
                errorMsg = "未填写受理号,工程名称,工程范围";
                return false;
            }
            // Only the first row is checked; a DBNull column gives an empty string from ToString,
            // so null columns count as missing.
            if (string.IsNullOrEmpty(dt.Rows[0]["APPLYNO"].ToString()) || string.IsNullOrEmpty(dt.Rows[0]["ACCEPTNO"].ToString()) || string.IsNullOrEmpty(dt.Rows[0]["PROJECTNAME"].ToString()))
            {
                errorMsg = "未填写受理号,工程名称,工程范围";
                return false;
            }
            string meterNum = dt.Rows[0]["MeterNum"].ToString();
            int iMeterNum = 0;
            // An empty MeterNum means zero meters; non-integer text would make Convert.ToInt32
            // throw.
            if (!string.IsNullOrEmpty(meterNum))
            {
                iMeterNum = Convert.ToInt32(meterNum);
            }

            // Counts only customers whose EXIST flag is 1.
            sql = string.Format(@"select COUNT(*) as Num from CIV_GCGL_METERPRO_CUSTOMER_INFO customer
                    where customer.PROJECTID = {0} and customer.EXIST=1", SqlNumber(projectID));
            DataTable dtCustomer = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
            int custMerNum = 0;
            // No result rows is treated as zero customers.
            if (dtCustomer == null || dtCustomer.Rows.Count < 1)
            {
                custMerNum = 0;
            }
            else
            {
                string customerNum = dtCustomer.Rows[0]["Num"].ToString();
                if (!string.IsNullOrEmpty(customerNum))
                {
                    custMerNum = Convert.ToInt32(customerNum);
                }
            }
            MeterExploreMgr meterMgr = new MeterExploreMgr();
            if (iMeterNum > custMerNum)//水表数大于用户数
            {
                string name, custMer;
                // Loops once per missing customer, e.g. 5 meters and 2 customers gives 3 calls.
                for (int i = 0; i < (iMeterNum - custMerNum); i++)
                {
                    CustomerInfo custInfo = new CustomerInfo();
                    // Each new CustomerInfo carries only ProjectID; the name and customer outputs
                    // are discarded. Convert.ToInt32 throws if projectID is not an int.
                    custInfo.ProjectID = Convert.ToInt32(projectID);
                    meterMgr.UpdateCustomerInfo(custInfo, out name, out custMer);
                }
            }
            return true;
        }

        /// <summary>
        /// Validates every customer of the project, stopping at the first failure, and only then
        /// inserts the meter budget.
        /// </summary>
        public static bool CheckCJSJDETAILNode(string projectID, string userID, out string errorMsg)
        {
            errorMsg = "";
            string businessType = "";
            MeterExploreMgr meterExploreMgr = new MeterExploreMgr();
            List<CustomerInfo> customerList = meterExploreMgr.GetCustomerInfo(Convert.ToInt32(projectID), out businessType, out errorMsg);
            // An empty list fails here, replacing any message GetCustomerInfo set.
            if (customerList.Count < 1)
            {
                errorMsg = "未填入客户信息";
                return false;
            }
            for (int i = 0; i < customerList.Count; i++)
            {
                CustomerInfo customerInfo = customerList[i];
                // Each rule throws so that the catch below can add the 1-based position of the
                // failing customer.
                try
                {
                    if (string.IsNullOrEmpty(customerInfo.S_HM))
                    {
                        throw new Exception("未填写户名");
                    }
                    if (string.IsNullOrEmpty(customerInfo.ApplyAddr))
                    {
                        throw new Exception("未填写地址");
                    }
                    // An empty edit type is treated as a new installation, which may carry a
                    // customer number only when IsConfirm is 1.
                    if (customerInfo.MeterEditType == "新装" || string.IsNullOrEmpty(customerInfo.MeterEditType))
                    {
                        if (!string.IsNullOrEmpty(customerInfo.S_CID) && customerInfo.IsConfirm != 1)
                        {
                            throw new Exception("新增水表不能填写客户号");
                        }
                    }
                    // Removal, replacement and relocation all refer to an existing meter, so they
                    // need a customer number.
                    if (customerInfo.MeterEditType == "拆表" || customerInfo.MeterEditType == "换表" || customerInfo.MeterEditType == "迁移")
                    {
                        if (string.IsNullOrEmpty(customerInfo.S_CID))
                        {
                            throw new Exception("拆表或换表或迁移表必须填写客户号");
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message + ", 客户序号为: " + (i + 1).ToString();
                    return false;
                }
            }
            MeterListMaintenance meterListMaintenance = new MeterListMaintenance();
            // The timestamp is passed as DateTime.Now.ToString(), so its format follows the
            // current culture.
            meterListMaintenance.BatchInsertMeterBudget(userID, projectID, DateTime.Now.ToString());
            return true;
        }

        public static bool CheckUserConfirmNode(string projectID, out string errorMsg)
        {
            errorMsg = "";
            string businessType = "";
            MeterExploreMgr meterExploreMgr = new MeterExploreMgr();
            // Takes the first explore record; an ApplyNO longer than 8 characters skips all
            // customer checks.
            if (meterExploreMgr.GetMeterExploreInfo(projectID, out businessType, out errorMsg)[0].ApplyNO.Length > 8)//从计费搬过来的
            {
                return true;
            }
            List<CustomerInfo> customerList = meterExploreMgr.GetCustomerInfo(Convert.ToInt32(projectID), out businessType, out errorMsg);
            if (customerList.Count < 1)
            {
                errorMsg = "未填入客户信息";
                return false;
            }
            for (int i = 0; i < customerList.Count; i++)
            {
                CustomerInfo customerInfo = customerList[i];
                try
                {
                    // Every customer needs a customer number unless its edit type is 附属 or 装管; a
                    // null edit type differs from both, so it also needs one.
                    if (string.IsNullOrEmpty(customerInfo.S_CID) && customerInfo.MeterEditType != "附属" && customerInfo.MeterEditType != "装管")
                    {
                        throw new Exception("有用户数据不存在客户号，请补全客户号");
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message + ", 客户序号为: " + (i + 1).ToString();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Passes only when an existing project row (EXIST = 1) has a non-empty BUILDER.
        /// </summary>
        public static bool CheckSGPGNode(string projectID, out string errorMsg)
        {
            errorMsg = "";
            string sql = string.Format(@"select BUILDER from CIV_GCGL_PROJECT_MAIN where PROJECTID = {0} and EXIST = 1", SqlNumber(projectID));
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
            if (dt == null || dt.Rows.Count < 1)
            {
                errorMsg = "未保存施工单位";
                return false;
            }
            if (string.IsNullOrEmpty(dt.Rows[0]["BUILDER"].ToString()))
            {
                errorMsg = "未保存施工单位";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Blocks handover while meters are unlinked or partial acceptance cases are open. Open
        /// meter-hook cases are then finished as a side effect before it returns true.
        /// </summary>
        public static bool CheckSJ(string projectID, out string errorMsg)
        {
            errorMsg = "";
            MeterExploreMgr meterExploreMgr = new MeterExploreMgr();
            string businessType;
            List<MeterExploreInfo> meterExploreList = meterExploreMgr.GetMeterExploreInfo(projectID, out businessType, out errorMsg);
            if (meterExploreList == null || meterExploreList.Count < 1)
            {
                errorMsg = "获取工程类型失败";
                return false;
            }
            MeterExploreInfo meterExploreInfo = meterExploreList[0];//暂不做多工程

            // The left join means a customer with no water-info row also has null BarCode and
            // OldBarCode, so it counts as unlinked. Rows with a null MeterEditType fail the !=
            // '-1' test and are not counted.
            string sql = string.Format(@"
                select count(*) as Num from CIV_GCGL_METERPRO_CUSTOMER_INFO customer
                left join CIV_GCGL_METERPRO_CUSTOMER_WATERINFO waterInfo
                on customer.ID = waterInfo.UserID
                where customer.EXIST = 1
                and customer.IsConfirm > 0
                and waterInfo.BarCode is null and waterInfo.OldBarCode is null
                and customer.MeterEditType != '-1'
                and customer.PROJECTID = {0}
                ", SqlNumber(projectID));
            DataTable dtCount = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
            if (dtCount != null && dtCount.Rows.Count > 0)
            {
                int count = 0;
                // An unparsable count stays zero and does not block.
                int.TryParse(dtCount.Rows[0]["Num"].ToString(), out count);
                if (count > 0)
                {
                    errorMsg = "还有未完成挂接的水表，请完成后再移交";
                    return false;
                }
            }

            sql = string.Format(@"select partCheck.MeterCheckCaseNO as CaseNO from
            CIV_GCGL_METERPRO_FLOW_PARTCHECK partCheck,
            CIV_GCGL_METERPRO_FLOW_CASEINFO caseInfo
            where partCheck.MeterCheckCaseNO = caseInfo.CaseNO
            and caseInfo.FinishFlag != 1
            and partCheck.ProjectID = {0}", SqlNumber(projectID));
            // GetRecordCount also overwrites errorMsg, so on success errorMsg holds whatever that
            // call set.
            if (DatabaseHelper.PatrolDBInstance.GetRecordCount(sql, out errorMsg) > 0)
            {
                errorMsg = "还有未完成的局部验收流程，局部验收流程完成后才能移交";
                return false;
            }
            //CIV_GCGL_METERPRO_FLOW_METERJOIN
            sql = string.Format(@"select MAX(ID0) as ID0 from LANDFLOWGLOB globe
            where globe.案件编号 in 
            (select meterJoin.METERHOOKCASENO as CaseNO from
            CIV_GCGL_METERPRO_FLOW_METERJOIN meterJoin,
            CIV_GCGL_METERPRO_FLOW_CASEINFO caseInfo
            where meterJoin.METERHOOKCASENO = caseInfo.CaseNO
            and caseInfo.FinishFlag != 1
            and meterJoin.ProjectID = {0})
            group by globe.案件编号", SqlNumber(projectID));
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out errorMsg);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string id0 = dt.Rows[i]["ID0"].ToString();
                    // Empty ID0 values are skipped; each remaining id is closed through
                    // WFCaseFinish.
                    if (!string.IsNullOrEmpty(id0))
                    {
                        CityWorkFlow.Module.WorkFlowSupport.WFCaseFinish(Convert.ToInt64(id0));
                    }
                }
            }
            return true;
        }
        
    }
}
