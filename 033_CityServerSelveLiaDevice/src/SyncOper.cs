/*
 * Receives equipment records from an outside system and writes them into the equipment ledger,
 * lifecycle history, workflow engine and request tables. Stock-in, transfer and repair calls each
 * find the one ledger table that holds the equipment number. They do this by asking every table
 * listed in 设备养护配置表. Then they record a lifecycle history entry through AccountOper and run their
 * SQL updates through DataBaseHelper. Transfer and repair also push workflow data through
 * FlowConfigOper: repair creates a case and drives it to closure, or updates an existing one. PDA
 * and system-change requests only insert one row each. Every entry point logs its start and its
 * result and returns a Status that the caller inspects.
 */
using CityServer.SelveLia.Device.PdaFile;
using CityServer.Lawer;
using CityServer.LogManager;
using CityServer.Maintenance;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using TelnoDex;

namespace CityServer.SelveLia.Device
{
    /// <summary>
    /// Static entry points; no state is kept between calls, and every method builds its own Status,
    /// SQL and workflow parameters.
    /// </summary>
    public class SyncOper
    {
        /// <summary>
        /// 同步设备入库信息，将入库信息同步到市政设备管理系统中
        /// </summary>
        /// <param name="param">设备入库信息实体</param> 
        /// <returns></returns> 
        public static Status SyncEquipInfo(EquipInfo param)
        {
            // The full request is serialized into the log before any check, so even rejected calls
            // leave a trace with the client IP.
            Logger.Append(DateTime.Now, "同步设备入库信息", "SyncEquipInfo", 1, "同步开始", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            Status status = new Status();
            string err = "";
            // Passed as the out message of InsertEquipHistory below; its starting value is
            // overwritten there and never read afterwards.
            string message = "0000";
            string equipNo = param.equipNo;
            string equipName = param.equipName;
            // Checks run in order and the first empty field returns at once, so a request missing
            // several fields reports only the first one. Every rejection in this class sets
            // statusCode "1000".
            if (string.IsNullOrEmpty(equipNo))
            {
                status.statusCode = "1000";
                status.errMsg = "设备编号不能为空！";
                Logger.Append(DateTime.Now, "同步设备入库信息", "SyncEquipInfo", 1, "同步失败", "errMsg:设备编号equipNo不能为空"+ JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(equipName))
            {
                status.statusCode = "1000";
                status.errMsg = "设备名称，设备名称不能为空！";
                Logger.Append(DateTime.Now, "同步设备入库信息", "SyncEquipInfo", 1, "同步失败", "errMsg:设备名称equipName不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(param.pcUrl))
            {
                status.statusCode = "1000";
                status.errMsg = "设备名称，pcUrl不能为空！";
                Logger.Append(DateTime.Now, "同步设备入库信息", "SyncEquipInfo", 1, "同步失败", "errMsg:pcUrl不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            // A missing appUrl is rejected here with the same errMsg text as the pcUrl check; only
            // the log line names appUrl.
            if (string.IsNullOrEmpty(param.appUrl))
            {
                status.statusCode = "1000";
                status.errMsg = "设备名称，pcUrl不能为空！";
                Logger.Append(DateTime.Now, "同步设备入库信息", "SyncEquipInfo", 1, "同步失败", "errMsg:appUrl不能为空"+ JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            //先查找数据是否存在，并获取设备的tableName
            string findTable = "";
            // Each distinct value of 设备台账表 is the name of a ledger table that may hold this
            // equipment number; all of them are searched below.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select distinct 设备台账表 as tableName from 设备养护配置表");
            foreach (DataRow row in dt.Rows)
            {
                // A table matches only when exactly one live row (是否删除 null or not 1) carries the
                // number. A table holding two live rows with the number is therefore skipped, just
                // like a table holding none.
                if (DataBaseHelper.GetRecordCount("select 设备编号 from " + row["tableName"].ToString() + " where 设备编号 = '" + EscapeSql(equipNo) + "' and (是否删除 is NULL or 是否删除 != 1)", out err) == 1)
                {
                    if (findTable == "")
                    {
                        findTable = row["tableName"].ToString();
                    }
                    else
                    {
                        // A second matching table makes the number ambiguous, so the call stops
                        // before anything is written.
                        status.statusCode = "1000";
                        status.errMsg = "同步设备入库信息失败，可能有重复的设备编号，设备资产号！";
                        Logger.Append(DateTime.Now, "同步设备入库信息", "SyncEquipInfo", 1, "同步失败", "errMsg:可能有重复的设备编号，设备资产号！" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                        return status;
                    }
                }
            }

            // No table matched, so there is nothing to update; stock-in only completes equipment
            // that already exists in a ledger.
            if (findTable == "")
            {
                status.statusCode = "1000";
                status.errMsg = "同步设备入库信息失败，采购前没有在设备管理系统中进行采购操作";
                Logger.Append(DateTime.Now, "同步设备入库信息", "SyncEquipInfo", 1, "同步失败", "errMsg:采购前没有在设备管理系统中进行采购操作！"+ JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            //开始操作
            string appUrl = param.appUrl;
            string pcUrl = param.pcUrl;
            // The update is built now but only runs after the history insert succeeds. It marks
            // the device 启用 and writes receiveDate into both 采购时间 and 启用时间.
            string sql = "update " + findTable + " set 设备名称 = '" + EscapeSql(param.equipName) + "',制造商 = '" + EscapeSql(param.equipFactory) + "',规格型号 = '" + EscapeSql(param.specificationModal) + "',备注 = '" + EscapeSql(param.remark) +
                "',状态 ='启用',\r\n                               采购时间='" + EscapeSql(param.receiveDate) + "',所属部门 = '" + EscapeSql(param.receiveDepartment) + "',操作人='" + EscapeSql(param.operName) + "',操作时间 = '" + EscapeSql(param.operTime) +
                "',操作人ID = '" + EscapeSql(param.operId) + "',启用时间='" + EscapeSql(param.receiveDate) + "'  where 设备编号 = '" + EscapeSql(param.equipNo) +
                "'";
            // Reads the ledger row's ID and 业务名称 for the history entry; this query has no deletion
            // filter, and Rows[0] is taken as the row found above.
            DataTable findEquip = DataBaseHelper.ExecuteDataTable("select ID,业务名称 from " + findTable + " where 设备编号 ='" + EscapeSql(param.equipNo) + "'");
            string tableId = findEquip.Rows[0]["ID"].ToString();
            string bizName = findEquip.Rows[0]["业务名称"].ToString();
            string datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The history row is written before the ledger update. If the update transaction below
            // fails, the history entry for 入库 stays in place while the ledger row is unchanged.
            new AccountOper().InsertEquipHistory(bizName, Convert.ToInt32(tableId), param.equipName, "入库", param.operName, "设备入库", findTable, tableId, "", "", param.pcUrl, param.appUrl,out message, out err);
            // AccountOper reports failure only through err; any non-empty text aborts the stock-in
            // before the ledger update.
            if (err != "")
            {
                status.statusCode = "1000";
                status.errMsg = "同步入库信息失败，请联系系统管理员:" + err;
                Logger.Append(DateTime.Now, "同步设备入库信息", "SyncEquipInfo", 1, "同步失败", "errMsg:更新生命周期表数据表失败！" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            // A single statement is still sent through ExecuteTransation, which returns false on
            // failure instead of a row count.
            ArrayList list = new ArrayList();
            list.Add(sql);
            if (!DataBaseHelper.ExecuteTransation(list))
            {
                status.statusCode = "1000";
                status.errMsg = "同步入库信息失败，请联系系统管理员";
                Logger.Append(DateTime.Now, "同步设备入库信息", "SyncEquipInfo", 1, "同步失败", "errMsg:更新数据表失败！" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            // On success the Status is returned as constructed, with no fields set here.
            Logger.Append(DateTime.Now, "同步设备入库信息", "SyncEquipInfo", 1, "同步成功！", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            return status;
        }

        /// <summary>
        /// 设备调拨
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static Status SyncEquipAllocateInfo(AllocateInfo param)
        {
            // Transfers equipment to a new user and department. It validates the request and finds
            // the ledger table the same way as stock-in, then raises a 设备调拨 event, records history
            // against the event's case, and finally updates the ledger.
            Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "同步开始！", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            Status status = new Status();
            string equipName = param.equipName;
            string equipNo = param.equipNo;
            string newUser = param.newUser;
            string newDepartment = param.newDepartment;
            string pcUrl = param.pcUrl;
            string appUrl = param.appUrl;
            string operName = param.operName;
            // Only equipNo, newUser, newDepartment, pcUrl and appUrl are required; old user and
            // department, IDs and remark may be empty and are passed on as they are.
            if (string.IsNullOrEmpty(equipNo))
            {
                status.statusCode = "1000";
                status.errMsg = "参数传入错误，设备编号equipNo不能为空";
                Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "同步失败", "errMsg:设备编号equipNo不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(newUser))
            {
                status.statusCode = "1000";
                status.errMsg = "参数传入错误，接收人员newUser不能为空";
                Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "同步失败", "errMsg:接收人员newUser不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(newDepartment))
            {
                status.statusCode = "1000";
                status.errMsg = "参数传入错误，接收部门newDepartment不能为空";
                Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "同步失败", "errMsg:接收部门newDepartment不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(pcUrl))
            {
                status.statusCode = "1000";
                status.errMsg = "参数传入错误，pcUrl不能为空";
                Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "同步失败", "errMsg:pcUrl不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(appUrl))
            {
                status.statusCode = "1000";
                status.errMsg = "参数传入错误，appUrl不能为空";
                Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "同步失败", "errMsg:appUrl不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            string findTable = "";
            string err = "";
            string sql = "select distinct 设备台账表 as tableName from 设备养护配置表";
            Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "查找表数据", JsonConvert.SerializeObject(sql), DBTool.GetClientIP());
            // Same single-owner search as in SyncEquipInfo. A live row in two ledger tables is
            // rejected as a duplicate, and a table with more than one live row is not a match.
            foreach (DataRow row in DataBaseHelper.ExecuteDataTable(sql).Rows)
            {
                if (DataBaseHelper.GetRecordCount("select 设备编号 from " + row["tableName"].ToString() + " where 设备编号 = '" + EscapeSql(equipNo) + "' and  (是否删除 is null or 是否删除 != 1)", out err) == 1)
                {
                    if (findTable == "")
                    {
                        findTable = row["tableName"].ToString();
                    }
                    else
                    {
                        status.statusCode = "1000";
                        status.errMsg = "同步设备调拨信息失败，可能有重复的设备编号，设备资产号！";
                        Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "同步失败", "errMsg:可能有重复的设备编号，设备资产号！" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                        return status;
                    }
                }
            }
            // The equipment must already be in a ledger table before it can be transferred.
            if (findTable == "")
            {
                status.statusCode = "1000";
                status.errMsg = "没有找到该设备，请检查该设备是否在设备管理系统中";
                Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "同步失败", "errMsg:请检查该设备是否在设备管理系统中！" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            //开始操作
            string message = "";
            // The ledger row supplies 设备名称 and 规格型号 for the event record, so the caller does not
            // need to send them.
            DataRow findequipInfo = DataBaseHelper.ExecuteDataTable("select * from " + findTable + " where 设备编号 = '" + EscapeSql(equipNo) + "'").Rows[0];
            //发起流程
            FlowConfigOper oper = new FlowConfigOper();
            // The event targets 设备管理_调拨记录表 with business code SBDB. The same code and table are
            // set on both the outer parameter and its caseInfo.
            EventInfoPostParam param1 = new EventInfoPostParam();
            List<TableValue> tableValueList = new List<TableValue>();
            param1.BizCode = "SBDB";
            param1.TableName = "设备管理_调拨记录表";
            param1.EventName = "设备调拨";
            param1.DataParam.caseInfo.BizCode = "SBDB";
            param1.DataParam.caseInfo.EventMainTable = "设备管理_调拨记录表";
            param1.DataParam.caseInfo.EventName = "设备调拨";
            param1.DataParam.caseInfo.Station = "";
            // The event is always posted as user ID 1 with an empty station, whoever operated the
            // transfer.
            param1.DataParam.caseInfo.UserID = 1;
            // Each TableValue pairs a column of 设备管理_调拨记录表 with the value to store; the last two
            // come from the ledger row read above.
            tableValueList.Add(new TableValue("接收人名称", param.newUser));
            tableValueList.Add(new TableValue("接收部门", param.newDepartment));
            tableValueList.Add(new TableValue("原部门", param.oldDepartment));
            tableValueList.Add(new TableValue("原使用人", param.oldUser));
            tableValueList.Add(new TableValue("调拨备注", param.remark));
            tableValueList.Add(new TableValue("设备编号", param.equipNo));
            tableValueList.Add(new TableValue("接收人ID", param.newUserId));
            tableValueList.Add(new TableValue("原使用人ID", param.oldUserId));
            tableValueList.Add(new TableValue("操作时间", param.operTime));
            tableValueList.Add(new TableValue("操作人ID", param.operId));
            tableValueList.Add(new TableValue("PcUrl", param.pcUrl));
            tableValueList.Add(new TableValue("AppUrl", param.appUrl));
            tableValueList.Add(new TableValue("设备名称", findequipInfo["设备名称"].ToString()));
            tableValueList.Add(new TableValue("规格型号", findequipInfo["规格型号"].ToString()));
            Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipInfo", 1, "开始发起调拨", "", DBTool.GetClientIP());
            // The values only reach the workflow engine once they are in flowNodeMeta.Values;
            // building the list alone posts nothing.
            param1.DataParam.flowNodeMeta.Values.AddRange(tableValueList);
            string caseId = "";
            // The returned count is only logged. The case identifier comes back through message
            // and errors through err.
            int num = oper.PostEventData(param1, out message, out err);
            Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipInfo", 1, "开始发起调拨", "调拨返回信息" + num + err, DBTool.GetClientIP());
            // errMsg is assigned before the check, so on success it carries whatever err holds,
            // normally an empty string.
            status.errMsg = err;
            if (err != "")
            {
                status.statusCode = "1000";
                return status;
            }
            // The case identifier from PostEventData becomes the detail-record ID stored in the
            // lifecycle history below.
            caseId = message;
            //更新设备信息
            string sql2 = "update " + findTable + " set 所属部门 = '" + EscapeSql(newDepartment) + "',责任人 = '" + EscapeSql(newUser) + "' where 设备编号 = '" + EscapeSql(equipNo) + "'";
            // Re-reads the live ledger row for its ID, 业务名称 and 设备名称. The history uses the
            // ledger's name rather than param.equipName.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select ID,业务名称,设备名称 from " + findTable + " where 设备编号 = '" + EscapeSql(equipNo) + "' and (是否删除 is NULL or 是否删除 != 1)");
            string tableId = dt.Rows[0]["ID"].ToString();
            string bizName = dt.Rows[0]["业务名称"].ToString();
            string equipName1 = dt.Rows[0]["设备名称"].ToString();
            string datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The history entry points at 设备管理_调拨记录表 and the case ID, and its description is
            // "设备调拨给了" followed by the receiving user.
            new AccountOper().InsertEquipHistory(bizName, Convert.ToInt32(tableId), equipName1, "调拨", param.operName, "设备调拨给了" + newUser, "设备管理_调拨记录表", caseId, "", "", param.pcUrl, param.appUrl, out message, out err);
            if (err != "")
            {
                status.statusCode = "1000";
                status.errMsg = "同步设备调拨信息失败，请联系系统管理员:" + err;
                Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "同步失败", "errMsg:更新生命周期表数据表失败！" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            // If this update fails, the transfer event and history entry already exist, and only
            // the ledger's department and owner stay unchanged.
            ArrayList list = new ArrayList();
            list.Add(sql2);
            if (!DataBaseHelper.ExecuteTransation(list))
            {
                status.statusCode = "1000";
                status.errMsg = "同步信息失败，请联系系统管理员";
                Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "同步失败", "errMsg:更新表数据失败！" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            Logger.Append(DateTime.Now, "同步设备调拨信息", "SyncEquipAllocateInfo", 1, "同步成功", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            return status;
        }

        /// <summary>
        /// 同步维修信息
        /// </summary>
        /// <param name="flowID">如果有传进来的flowID就进行修改操作</param>
        /// <param name="param">维修信息实体</param>
        /// <returns></returns>
        public static Status SyncEquipMaintenanceInfo(string flowID, MaintenanceInfo param)
        {
            // Creates or updates a repair workflow. Validation happens here, and the choice
            // between creatFlow and updateFlow depends on flowID and on whether a repair record
            // already carries it.
            Logger.Append(DateTime.Now, "同步设备维修信息", "SyncEquipMaintenanceInfo", 1, "同步开始！flowID" + flowID, JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            Status status = new Status();
            string reportDepartment = param.reportDepartment;
            string reportMan = param.reportMan;
            string equipType = param.equipType;
            string specificationModal = param.specificationModal;
            string equipNo = param.equipNo;
            string repairDate = param.repairDate;
            string repairMan = param.repairMan;
            string faultCondition = param.faultCondition;
            string handleProcess = param.handleResult;
            string handleResult = param.handleResult;
            List<MaterialConsumption> materialConsumption = param.materialConsumption;
            string pcUrl = param.pcUrl;
            string appUrl = param.appUrl;
            // Only reportMan, equipNo, equipType and reportId are required here.
            // materialConsumption is read with .Count in both branches, so it must not be null.
            if (string.IsNullOrEmpty(reportMan))
            {
                status.statusCode = "1000";
                status.errMsg = "同步信息失败，上报人reportMan不能为空";
                Logger.Append(DateTime.Now, "同步设备维修信息", "SyncEquipMaintenanceInfo", 1, "失败", "errMsg:上报人reportMan不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(equipNo))
            {
                status.statusCode = "1000";
                status.errMsg = "同步信息失败，设备编号equipNo不能为空";
                Logger.Append(DateTime.Now, "同步设备维修信息", "SyncEquipMaintenanceInfo", 1, "失败", "errMsg:设备编号equipNo不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(equipType))
            {
                status.statusCode = "1000";
                status.errMsg = "同步信息失败，设备类别equipType不能为空";
                Logger.Append(DateTime.Now, "同步设备维修信息", "SyncEquipMaintenanceInfo", 1, "失败", "errMsg:设备类别equipType不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(param.reportId))
            {
                status.statusCode = "1000";
                status.errMsg = "同步信息失败，上报人IDreportId不能为空";
                Logger.Append(DateTime.Now, "同步设备维修信息", "SyncEquipMaintenanceInfo", 1, "失败", "errMsg:上报人IDreportId不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            // With no flowID a new repair case is always created.
            if (string.IsNullOrEmpty( flowID))
            {
                status = creatFlow(param);
            }
            else
            {
                // A flowID that matches no repair record also leads to creatFlow. creatFlow never
                // receives flowID, so the new record is not tied to the value the caller sent.
                if (Convert.ToInt32(DataBaseHelper.ExecuteScalar("select count(ID) as 数量 from 设备管理_维修记录表 where flowId = '" + EscapeSql(flowID) + "'")) > 0)
                {
                    status = updateFlow(flowID, param);
                }
                else
                {
                    status = creatFlow(param);
                }
            }
            // Success and failure are told apart only by errMsg, because the branches set
            // statusCode differently, including to the workflow engine's message.
            if (status.errMsg == "")
            {
                Logger.Append(DateTime.Now, "同步设备维修信息", "SyncEquipMaintenanceInfo", 1, "成功flowID" + flowID, JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            }
            else
            {
                Logger.Append(DateTime.Now, "同步设备维修信息", "SyncEquipMaintenanceInfo", 1, "失败flowID" + flowID, "errMsg:"+status.errMsg + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            }
            return status;
        }

        /// <summary>
        /// 创建维修信息流程
        /// </summary>
        /// <param name="param">维修信息实体</param>
        /// <returns></returns>
        public static Status creatFlow(MaintenanceInfo param)
        {
            // Opens a repair case in the workflow engine as the OA repair administrator. It then
            // writes history and consumables, copies ledger details into the repair record, and
            // pushes the case through two further steps so it ends closed.
            Logger.Append(DateTime.Now, "同步设备维修信息", "creatFlow", 1, "创建流程", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            Status status = new Status();
            string message;
            string err;
            string findequip = "select distinct 设备台账表 as tableName from 设备养护配置表";
            DataTable dt = DataBaseHelper.ExecuteDataTable(findequip);
            string table = "";
            // Unlike the other lookups, the first ledger table with exactly one live row wins and
            // the loop stops, so duplicates in later tables are not detected.
            foreach (DataRow row in dt.Rows)
            {
                if (DataBaseHelper.GetRecordCount("select 设备编号 from " + row["tableName"].ToString() + " where 设备编号 = '" + EscapeSql(param.equipNo) + "' and (是否删除 is NULL or 是否删除 != 1)", out err) == 1)
                {
                    table = row["tableName"].ToString();
                    break;
                }
            }
            // The equipment must exist in a ledger table before a repair can be opened for it.
            if (table == "")
            {
                status.statusCode = "1000";
                status.errMsg = "没有找到该设备，请检查该设备是否在设备管理系统中";
                Logger.Append(DateTime.Now, "同步设备维修信息", "creatFlow", 1, "同步失败", "errMsg:请检查该设备是否在设备管理系统中！" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            //获取流程管理id 
            int flowUserId = Convert.ToInt32(DataBaseHelper.ExecuteScalar("select 用户ID from FLOW_USERS where 名称 = 'OA维修流程管理员'"));
            //发起流程
            FlowConfigOper oper = new FlowConfigOper();
            // FlowInfoPostParam drives a flow node, unlike the event post used for transfers.
            // IsCreate = 1 below makes this call open a new case at node 设备维修上报.
            FlowInfoPostParam param1 = new FlowInfoPostParam();
            List<TableValue> tableValueList = new List<TableValue>();
            param1.caseInfo.BizCode = "SBWX";
            param1.caseInfo.FlowName = "设备维修流程";
            param1.caseInfo.EventName = "设备维修";
            param1.caseInfo.EventMainTable = "设备管理_维修记录表";
            param1.caseInfo.UserID = flowUserId;
            param1.caseInfo.Undertakeman = flowUserId.ToString();
            param1.caseInfo.NodeName = "设备维修上报";
            param1.caseInfo.IsCreate = 1;
            param1.caseInfo.Opinion = "";
            param1.caseInfo.TableGroup = "";
            // These values fill the columns of 设备管理_维修记录表 for the new case. 来源 is fixed to OA and
            // 事件状态 starts as 处理中.
            tableValueList.Add(new TableValue("上报人部门", param.reportDepartment));
            tableValueList.Add(new TableValue("上报人名称", param.reportMan));
            tableValueList.Add(new TableValue("维修人", param.repairMan));
            tableValueList.Add(new TableValue("维修时间", param.repairDate));
            tableValueList.Add(new TableValue("维修原因", param.faultCondition));
            tableValueList.Add(new TableValue("处理过程", param.handleProcess));
            tableValueList.Add(new TableValue("处理结果", param.handleResult));
            tableValueList.Add(new TableValue("来源", "OA"));
            tableValueList.Add(new TableValue("上报人ID", param.reportId));
            tableValueList.Add(new TableValue("维修人ID", param.repairId));
            tableValueList.Add(new TableValue("操作人ID", param.operId));
            tableValueList.Add(new TableValue("操作人", param.operName));
            tableValueList.Add(new TableValue("操作时间", param.operTime));
            tableValueList.Add(new TableValue("PcUrl", param.pcUrl));
            tableValueList.Add(new TableValue("AppUrl", param.appUrl));
            tableValueList.Add(new TableValue("事件状态", "处理中"));

            param1.flowNodeMeta.Values.AddRange(tableValueList);
            string caseId = "";
            // On success message carries the ID of the new row in 设备管理_维修记录表. The call's return
            // value is not used.
            oper.PostFlowNodeData(param1, out message, out err);
            status.errMsg = err;
            if (err != "")
            {
                status.statusCode = "1000";
                return status;
            }
            // caseId is used both as the record ID for the lookup below and as the detail ID in
            // the lifecycle history.
            caseId = message;

            // Reads the record just created to get values the workflow engine filled in, such as
            // 事件编号, 工单编号, 上报时间, 维修时间 and 上报站点.
            DataRow findMaintainInfo = DataBaseHelper.ExecuteDataTable("select * from 设备管理_维修记录表 where ID = '" + caseId + "'").Rows[0];
            // The live ledger row supplies business name, model and equipment name for the
            // history, the consumables and the repair record.
            DataRow equipRow = DataBaseHelper.ExecuteDataTable("select * from " + table + " where 设备编号 = '" + EscapeSql(param.equipNo) + "' and (是否删除 is NULL or 是否删除 != 1)").Rows[0];
            ArrayList sqlList = new ArrayList();
            AccountOper accountOper = new AccountOper();
            // The history's operator and reporter both come from the stored record's 上报人名称, and
            // its time from 上报时间, not from the request.
            accountOper.InsertEquipHistory(equipRow["业务名称"].ToString(), Convert.ToInt32(equipRow["ID"].ToString()), equipRow["设备名称"].ToString(), "维修", findMaintainInfo["上报人名称"].ToString(), "设备维修", "设备管理_维修记录表", caseId, findMaintainInfo["上报人名称"].ToString(), findMaintainInfo["上报时间"].ToString(), param.pcUrl, param.appUrl,out message, out err);
            if (err != "")
            {
                status.statusCode = "1000";
                status.errMsg = "插入生命周期表失败，请联系系统管理员:" + err;
                Logger.Append(DateTime.Now, "同步设备维修信息", "SyncEquipInfo", 1, "同步失败", "errMsg:更新生命周期表数据表失败！" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            //耗材记录
            if (param.materialConsumption.Count > 0)
            {
                // The prefix is the two-digit year and month as a number; for a call in March 2024
                // it is 2403.
                int now = Convert.ToInt32(DateTime.Now.ToString("yyMM"));
                string last = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select top 1 耗材编号 from 设备管理_维修耗材记录表 where 耗材编号 like '{0}%' order by ID desc", now)));
                // With no earlier number under the prefix the result is "2403001". If the latest
                // row by ID holds "2403007", it becomes 2403008.
                string nextMessage = string.IsNullOrEmpty(last) ? now + "001" : Convert.ToInt32(last) + 1 + "";
                // nextMessage is computed once before the loop, so every consumable row inserted
                // by one call gets the same 耗材编号.
                for (int i = 0; i < param.materialConsumption.Count; i++)
                {
                    MaterialConsumption material = param.materialConsumption[i];
                    // 事件编号, 维修时间 and 工单编号 come from the stored repair record, while 设备类别 and 规格型号
                    // come from the ledger row, not from the request.
                    string insertMaterial = "insert into 设备管理_维修耗材记录表(事件编号,材料名称,单价,单位,数量,费用消耗,录入时间,设备编号,上报人名称,上报人部门,设备类别,规格型号,PcUrl,耗材编号,维修时间,工单编号) values('" + findMaintainInfo["事件编号"].ToString() + "',\r\n                                        '" + EscapeSql(material.materialName) + "','" + EscapeSql(material.unitPrice) + "','" + EscapeSql(material.unit) + "','" + EscapeSql(material.count) + "','" + EscapeSql(material.money) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','" + EscapeSql(param.equipNo) + "','" + EscapeSql(param.reportMan) + "','" + EscapeSql(param.reportDepartment) + "',\r\n                                        '" + equipRow["业务名称"].ToString() + "','" + equipRow["规格型号"].ToString() + "','" + EscapeSql(param.pcUrl) + "','" + nextMessage + "','" + findMaintainInfo["维修时间"].ToString() + "','" +DBTool.ToString(findMaintainInfo["工单编号"]) + "')";
                    sqlList.Add(insertMaterial);
                }
            }
            //存储资产编号名称，型号规格和业务名称
            string updateMessgae = string.Format("update 设备管理_维修记录表 set 资产号 = '{0}',设备名称 = '{1}',型号规格 = '{2}',业务名称 = '{3}' where ID = {4}",
                                    equipRow["设备编号"].ToString(), equipRow["设备名称"].ToString(), equipRow["规格型号"].ToString(), equipRow["业务名称"].ToString(),Convert.ToInt32(caseId));
            // Copies the ledger's number, name, model and business name into the repair record
            // identified by caseId; the values are formatted into the SQL as read from the ledger
            // row.
            sqlList.Add(updateMessgae);
            // A failed transaction sets the error but does not return, so the case is still closed
            // below and the Status keeps this message unless a later step overwrites it.
            if (!DataBaseHelper.ExecuteTransation(sqlList))
            {
                status.statusCode = "1000";
                status.errMsg = "更新数据表信息失败！";
            }
            //关单操作
            string selectSql = "select ID0 from FLOWDOINGCASE where 案件编号 = '" + findMaintainInfo["工单编号"].ToString() + "'";
            // The current step ID of the case is read from FLOWDOINGCASE by 工单编号 and must be
            // current for the engine to accept the move.
            FlowInfoPostParam param2 = new FlowInfoPostParam();
            param2.caseInfo.EventMainTable = "设备管理_维修记录表";
            param2.caseInfo.EventName = "设备维修";
            param2.caseInfo.FlowName = "设备维修流程";
            param2.caseInfo.Station = findMaintainInfo["上报站点"].ToString();
            param2.caseInfo.UserID = flowUserId;
            param2.caseInfo.StepID = Convert.ToInt32(DataBaseHelper.ExecuteScalar(selectSql));
            param2.caseInfo.CloseEvent = 1;
            // Undertakeman is "81/" followed by the administrator's ID; the creating node used the
            // bare ID.
            param2.caseInfo.Undertakeman = "81/" + flowUserId;
            param2.caseInfo.NodeName = "维修自处理";
            param2.caseInfo.OperType = "办理关单";
            param2.caseInfo.CaseNo = findMaintainInfo["工单编号"].ToString();
            param2.caseInfo.EventCode = findMaintainInfo["事件编号"].ToString();//事件编号
            param2.caseInfo.Opinion = "";
            // Closes the 维修自处理 node with 办理关单. On failure errMsg names the work-order number, and
            // statusCode takes the engine's message instead of "1000".
            oper.PostFlowNodeData(param2, out message, out err);
            if (err != "")
            {
                status.errMsg = "工单编号:" + findMaintainInfo["工单编号"].ToString() + "更新流程失败" + err;
                status.statusCode = message;
                return status;
            }
            //结单
            string selectSql2 = "select ID0 from FLOWDOINGCASE where 案件编号 = '" + findMaintainInfo["工单编号"].ToString() + "'";
            // The step ID is read again because the previous post advanced the case to a new
            // current step.
            FlowInfoPostParam param3 = new FlowInfoPostParam();
            param3.caseInfo.StepID = Convert.ToInt32(DataBaseHelper.ExecuteScalar(selectSql2));
            param3.caseInfo.CloseEvent = 1;
            param3.caseInfo.CaseNo = findMaintainInfo["工单编号"].ToString();
            param3.caseInfo.EventCode = findMaintainInfo["事件编号"].ToString();
            param3.caseInfo.NodeName = "维修OA处理";
            param3.caseInfo.OperType = "办理";
            param3.caseInfo.EventMainTable = "设备管理_维修记录表";
            param3.caseInfo.EventName = "设备维修";
            param3.caseInfo.FlowName = "设备维修流程";
            param3.caseInfo.Station = findMaintainInfo["上报站点"].ToString();
            param3.caseInfo.UserID = flowUserId;
            // Direction = 1 is set only on this final 办理 step at 维修OA处理, which ends the flow
            // started above.
            param3.caseInfo.Direction = 1;
            // A failure here leaves the case past 维修自处理 but not finished. The repair record,
            // history and consumables are already written.
            oper.PostFlowNodeData(param3, out message, out err);
            if (err != "")
            {
                status.errMsg = "工单编号:" + findMaintainInfo["工单编号"].ToString() + "更新流程失败" + err;
                status.statusCode = message;
                return status;
            }
            Logger.Append(DateTime.Now, "同步设备维修信息", "creatFlow", 1, "创建维修流程成功", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            return status;
        }

        /// <summary>
        /// 更新维修信息流程
        /// </summary>
        /// <param name="flowID">维修信息的流程id</param>
        /// <param name="param">维修信息实体</param>
        /// <returns></returns>
        public static Status updateFlow(string flowID, MaintenanceInfo param)
        {
            // Completes an existing repair record found by flowID. It marks the record 已处理,
            // refreshes the history URLs, adds consumables, and posts the closing 维修OA处理 step.
            Logger.Append(DateTime.Now, "同步设备维修信息", "creatFlow", 1, "更新流程信息", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            string message;
            string err;
            Status status = new Status();
            ArrayList sqlList = new ArrayList();
            // Finds the lifecycle-history ID of the 维修 entry whose detail ID is the repair record
            // carrying this flowID; the subquery expects one such record.
            string selectLife = DataBaseHelper.ExecuteScalar("select ID from 设备管理_设备生命周期记录表 where 操作类型 = '维修' and 操作详情记录表 = '设备管理_维修记录表' and 操作详情记录ID = (select ID from 设备管理_维修记录表\r\n                                where flowId = '" + EscapeSql(flowID) + "')").ToString();
            // Rows[0] is taken directly; SyncEquipMaintenanceInfo only calls this after counting
            // at least one record with the flowID.
            DataRow findMaintainInfo = DataBaseHelper.ExecuteDataTable("select * from 设备管理_维修记录表 where flowId = '" + EscapeSql(flowID) + "'").Rows[0];
            // Only the repair fields, URLs and status change; report data set when the case was
            // created is kept.
            string sql = "update 设备管理_维修记录表 set 维修人='" + EscapeSql(param.repairMan) + "',处理过程='" + EscapeSql(param.handleProcess)
                + "',处理结果 = '" + EscapeSql(param.handleResult) + "',PcUrl='" + EscapeSql(param.pcUrl) + "',AppUrl='" + EscapeSql(param.appUrl) + "',事件状态 = '已处理' where flowId = '" + EscapeSql(flowID) + "'";
            // Keeps the history entry's PC and app links in step with the repair record.
            // selectLife is compared as text in the WHERE clause.
            string sql2 = "update 设备管理_设备生命周期记录表 set PCUrl = '" + EscapeSql(param.pcUrl) + "',AppUrl = '" + EscapeSql(param.appUrl) + "' where ID = '" + selectLife + "'";
            // Both updates and any consumable inserts share one transaction, so either all of them
            // apply or none do.
            sqlList.Add(sql);
            sqlList.Add(sql2);
            //耗材记录
            if (param.materialConsumption.Count > 0)
            {
                // Same numbering as in creatFlow: yyMM plus "001" for the first entry, otherwise
                // the latest number plus one, shared by all rows of this call.
                int now = Convert.ToInt32(DateTime.Now.ToString("yyMM"));
                string last = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select top 1 耗材编号 from 设备管理_维修耗材记录表 where 耗材编号 like '{0}%' order by ID desc", now)));
                string nextMessage = string.IsNullOrEmpty(last) ? now + "001" : Convert.ToInt32(last) + 1 + "";
                for (int i = 0; i < param.materialConsumption.Count; i++)
                {
                    MaterialConsumption material = param.materialConsumption[i];
                    // Reporter, department and business name come from the stored repair record,
                    // while 规格型号 comes from the request's specificationModal.
                    string insertMaterial = "insert into 设备管理_维修耗材记录表(事件编号,材料名称,单价,单位,数量,费用消耗,录入时间,设备编号,上报人名称,上报人部门,设备类别,规格型号,PcUrl,耗材编号,维修时间,工单编号) values('" + findMaintainInfo["事件编号"].ToString() + "',\r\n                                        '" + EscapeSql(material.materialName) + "','" + EscapeSql(material.unitPrice) + "','" + EscapeSql(material.unit) + "','" + EscapeSql(material.count) + "','" + EscapeSql(material.money) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','" + EscapeSql(param.equipNo) + "',\r\n                                        '" + DBTool.ToString(findMaintainInfo["上报人名称"]) + "','" + DBTool.ToString(findMaintainInfo["上报人部门"]) + "','" + DBTool.ToString(findMaintainInfo["业务名称"]) + "','" + EscapeSql(param.specificationModal) + "','" + EscapeSql(param.pcUrl) + "','" + nextMessage + "','" + DBTool.ToString(findMaintainInfo["维修时间"]) + "','"  + findMaintainInfo["工单编号"].ToString() +"')";
                    sqlList.Add(insertMaterial);
                }
            }
            // A failed transaction records the error but does not return, so the closing step
            // below is still posted.
            if (!DataBaseHelper.ExecuteTransation(sqlList))
            {
                status.statusCode = "1000";
                status.errMsg = "更新数据表信息失败！";
            }
            //结单
            int flowUserId = Convert.ToInt32(DataBaseHelper.ExecuteScalar("select 用户ID from FLOW_USERS where 名称 = 'OA维修流程管理员'"));
            string selectSql = "select ID0 from FLOWDOINGCASE where 案件编号 = '" + findMaintainInfo["工单编号"].ToString() + "'";
            FlowInfoPostParam param1 = new FlowInfoPostParam();
            // The current step ID is looked up by 工单编号 just before posting, so the engine gets the
            // step the case is on now.
            param1.caseInfo.StepID = Convert.ToInt32(DataBaseHelper.ExecuteScalar(selectSql));
            param1.caseInfo.CloseEvent = 1;
            param1.caseInfo.CaseNo = findMaintainInfo["工单编号"].ToString();
            param1.caseInfo.EventCode = findMaintainInfo["事件编号"].ToString();
            param1.caseInfo.NodeName = "维修OA处理";
            param1.caseInfo.OperType = "办理";
            param1.caseInfo.EventMainTable = "设备管理_维修记录表";
            param1.caseInfo.EventName = "设备维修";
            param1.caseInfo.FlowName = "设备维修流程";
            // The station comes from 处理站点 of the record, while creatFlow uses 上报站点.
            param1.caseInfo.Station = findMaintainInfo["处理站点"].ToString();
           param1.caseInfo.UserID = flowUserId;
            param1.caseInfo.Direction = 1;
            FlowConfigOper oper = new FlowConfigOper();
            // On failure statusCode carries the engine's message and errMsg names the work-order
            // number. A database error set above is replaced.
            oper.PostFlowNodeData(param1, out message, out err);
            if (err != "")
            {
                status.errMsg = "工单编号:" + findMaintainInfo["工单编号"].ToString() + "更新流程信息失败" + err;
                status.statusCode = message;
                return status;
            }
            Logger.Append(DateTime.Now, "同步设备维修信息", "creatFlow", 1, "更新维修流程信息成功", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            return status;
        }

        /// <summary>
        /// 同步PDA使用申请变更信息
        /// </summary>
        /// <param name="param">PDA信息实体</param>
        /// <returns></returns>
        public static Status SyncApllyPDAInfo(ApllyPDAInfo param)
        {
            // Records a PDA usage or change request as one row. Before that, up to two documents
            // referenced by URL are fetched from the document service and saved into the file
            // center.
            Logger.Append(DateTime.Now, "同步PDA使用申请变更信息", "SyncApllyPDAInfo", 1, "同步开始", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            Status status = new Status();
            string applyDepartment = param.applyDepartment;
            string applyMan = param.applyMan;
            string postName = param.postName;
            string applyType = param.applyType;
            string equipNo = param.equipNo;
            string pcUrl = param.pcUrl;
            string appUrl = param.appUrl;
            // applyDepartment, applyMan, pcUrl and appUrl are required; equipNo, postName and
            // applyType may be empty.
            if (string.IsNullOrEmpty(applyDepartment))
            {
                status.statusCode = "1000";
                status.errMsg = "申请部门applyDepartment不能为空";
                Logger.Append(DateTime.Now, "同步PDA使用申请变更信息", "SyncApllyPDAInfo", 1, "同步失败", "errMsg:申请部门不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(applyMan))
            {
                status.statusCode = "1000";
                status.errMsg = "申请人applyMan不能为空";
                Logger.Append(DateTime.Now, "同步PDA使用申请变更信息", "SyncApllyPDAInfo", 1, "同步失败", "errMsg:申请人不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
           
            if (string.IsNullOrEmpty(pcUrl))
            {
                status.statusCode = "1000";
                status.errMsg = "pcUrl不能为空";
                Logger.Append(DateTime.Now, "同步PDA使用申请变更信息", "SyncApllyPDAInfo", 1, "同步失败", "errMsg:pcUrl不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(appUrl))
            {
                status.statusCode = "1000";
                status.errMsg = "appUrl不能为空";
                Logger.Append(DateTime.Now, "同步PDA使用申请变更信息", "SyncApllyPDAInfo", 1, "同步失败", "errMsg:appUrl不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }

            string message = "";
            string err = "";
            string copies = "";
            string relaiteFiles = "";
            // One document-service client serves both file downloads below; it is created even
            // when neither document is sent.
            DocServicePortTypeClient fileClient = new DocServicePortTypeClient();
            //复印件复制并保存服务器地址
            if (!string.IsNullOrEmpty(param.copies))
            {
                // Takes the part after the first '?' and finds the fileid parameter, so the value
                // must contain a '?'. For "…/view?x=1&fileid=abc" fileid is "abc"; if no fileid
                // key exists it stays "".
                string[] copyspath = param.copies.Split(new char[] { '?' });
                string str = copyspath[1];
                string fileid = "";
                for (int k = 0; k < str.Split(new char[] { '&' }).Length; k++)
                {
                    if (str.Split(new char[] { '&' })[k].Split(new char[] { '=' })[0] == "fileid")
                        fileid = str.Split(new char[] { '&' })[k].Split(new char[] { '=' })[1];
                }
              
                // The service returns JSON whose imageFileByte holds Base64 content and whose
                // imageFileName holds the file's name.
                JObject json = (JObject)JsonConvert.DeserializeObject(fileClient.getFileByFileId(fileid));
                string fileStr = json["imageFileByte"].ToString();
                // Path.GetFileName keeps only the last path segment, so directory parts sent by
                // the service never reach the target path.
                string fileName = Path.GetFileName(json["imageFileName"].ToString());
                // Each save goes into a folder named from the current time. Two requests in the
                // same minute share a folder, and a file with the same name is passed to AddFile
                // with true.
                string path = @"\示例设备管理系统\PDA数据同步复印件\" + DateTime.Now.ToString("yy-MM-dd-hh-HH-mm") + @"\" + fileName;
                // Everything up to the first comma is dropped, so "data:image/png;base64,AAAA"
                // decodes "AAAA". With no comma IndexOf gives -1 and the whole string is decoded.
                // If the name check or AddFile fails, copies stays "".
                if (!string.IsNullOrEmpty(fileName) && fileName != "." && fileName != ".." &&
                    FileDownload.FileCenter.AddFile(Convert.FromBase64String(fileStr.Substring(fileStr.IndexOf(",") + 1)), path, true, out message))
                {
                    copies = path;
                }
            }
            //相关附件复制并保存地址
            if (!string.IsNullOrEmpty(param.relatedAttachments))
            {
                // Same retrieval and save as for the copy, for the related attachment, stored
                // under a separate folder.
                string[] copyspath = param.relatedAttachments.Split(new char[] { '?' });
                string str = copyspath[1];
                string fileid = "";
                for (int k = 0; k < str.Split(new char[] { '&' }).Length; k++)
                {
                    if (str.Split(new char[] { '&' })[k].Split(new char[] { '=' })[0] == "fileid")
                        fileid = str.Split(new char[] { '&' })[k].Split(new char[] { '=' })[1];
                }
                JObject json = (JObject)JsonConvert.DeserializeObject(fileClient.getFileByFileId(fileid));
                string fileStr = json["imageFileByte"].ToString();
                string fileName = Path.GetFileName(json["imageFileName"].ToString());
                string path = @"\示例设备管理系统\PDA数据同步相关附件\" + DateTime.Now.ToString("yy-MM-dd-hh-HH-mm") + @"\" + fileName;
                if (!string.IsNullOrEmpty(fileName) && fileName != "." && fileName != ".." &&
                    FileDownload.FileCenter.AddFile(Convert.FromBase64String(fileStr.Substring(fileStr.IndexOf(",") + 1)), path, true, out message))
                {
                    relaiteFiles = path;
                }
            }
            // The stored paths are the file-center paths saved above, or "" when a document was
            // absent or not saved. Fewer than one affected row counts as failure.
            if (DataBaseHelper.ExecuteNonQuery("insert into 设备管理_PDA申请变更记录表(申请部门,申请人,岗位名称,上岗证编号,复印件,申请类型,设备使用时长,情况说明,设备系统编号,相关附件,PCUrl,AppUrl,申请人ID,申请时间,操作人,操作人ID,操作时间,录入时间,上次申请时间) values('" + EscapeSql(applyDepartment) + "',\r\n                                  '" + EscapeSql(applyMan) + "','" + EscapeSql(postName) + "','" + EscapeSql(param.workLicenseNo) + "','" + EscapeSql(copies) + "','" + EscapeSql(applyType) + "','" + EscapeSql(param.useTimes) + "','" + EscapeSql(param.explain) + "','" + EscapeSql(equipNo) + "','" + EscapeSql(relaiteFiles) + "','" + EscapeSql(pcUrl) + "','"+ EscapeSql(appUrl) + "','" + EscapeSql(param.applyId) + "','" + EscapeSql(param.applyTime) + "','" + EscapeSql(param.operName) + "','" + EscapeSql(param.operId) + "','" + EscapeSql(param.operTime) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','" + EscapeSql(param.lastApplyTime) + "')") < 1)
            {
                status.statusCode = "1000";
                status.errMsg = "同步数据失败，请联系系统管理员！";
                Logger.Append(DateTime.Now, "同步PDA使用申请变更信息", "SyncApllyPDAInfo", 1, "同步失败", "errMsg:更新数据表信息失败" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            Logger.Append(DateTime.Now, "同步PDA使用申请变更信息", "SyncApllyPDAInfo", 1, "成功", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            return status;
        }

        /// <summary>
        /// 同步系统变更信息
        /// </summary>
        /// <param name="param">系统变更信息实体</param>
        /// <returns></returns>
        public static Status SyncSystemChangeInfo(SystemChangeInfo param)
        {
            // Records a system change request as a single row after checking four required fields;
            // no equipment lookup or workflow is involved.
            Logger.Append(DateTime.Now, "同步系统变更信息", "SyncSystemChangeInfo", 1, "同步开始", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            Status status = new Status();
            string applyDepartment = param.applyDepartment;
            string applyMan = param.applyMan;
            string systemName = param.systemName;
            string equipNo = param.equipNo;
            string pcUrl = param.pcUrl;
            string appUrl = param.appUrl;
            if (string.IsNullOrEmpty(applyDepartment))
            {
                status.statusCode = "1000";
                status.errMsg = "申请部门不能为空！";
                Logger.Append(DateTime.Now, "同步系统变更信息", "SyncSystemChangeInfo", 1, "失败", "errMsg:申请部门applyDepartment不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(applyMan))
            {
                status.statusCode = "1000";
                status.errMsg = "申请人不能为空！";
                Logger.Append(DateTime.Now, "同步系统变更信息", "SyncSystemChangeInfo", 1, "失败", "errMsg:申请人applyMan不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(pcUrl))
            {
                status.statusCode = "1000";
                status.errMsg = "pcUrl不能为空！";
                Logger.Append(DateTime.Now, "同步系统变更信息", "SyncSystemChangeInfo", 1, "失败", "errMsg:pcUrl不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            if (string.IsNullOrEmpty(appUrl))
            {
                status.statusCode = "1000";
                status.errMsg = "AppUrl不能为空！";
                Logger.Append(DateTime.Now, "同步系统变更信息", "SyncSystemChangeInfo", 1, "失败", "errMsg:appUrl不能为空" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }

            // equipNo, systemName and changeType may be empty and are stored as given; 录入时间 is the
            // server's current time.
            if (DataBaseHelper.ExecuteNonQuery("insert into 设备管理_系统变更记录表(申请部门,申请人,系统名称,设备系统编号,变更类型,备注,PCUrl,AppUrl,申请人ID,申请时间,操作人,操作人ID,操作时间,录入时间) values('" + EscapeSql(applyDepartment) + "',\r\n                        '" + EscapeSql(applyMan) + "','" + EscapeSql(systemName) + "','" + EscapeSql(equipNo) + "','" + EscapeSql(param.changeType) + "','" + EscapeSql(param.remark) + "','" + EscapeSql(pcUrl) + "','" + EscapeSql(appUrl) + "','" + EscapeSql(param.applyId) + "','" + EscapeSql(param.applyTime) + "','" + EscapeSql(param.operName) + "','" + EscapeSql(param.operId) + "','" + EscapeSql(param.operTime) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')") < 1)
            {
                status.statusCode = "1000";
                status.errMsg = "同步数据失败，请联系系统管理员！";
                Logger.Append(DateTime.Now, "同步系统变更信息", "SyncSystemChangeInfo", 1, "失败", "errMsg:插入表数据失败" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return status;
            }
            Logger.Append(DateTime.Now, "同步系统变更信息", "SyncSystemChangeInfo", 1, "成功", JsonConvert.SerializeObject(param), DBTool.GetClientIP());
            return status;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">要拼入SQL的值</param>
        /// <returns></returns>
        private static string EscapeSql(object value)
        {
            // Doubles every single quote so a value stays inside its quoted SQL literal, for
            // example a'b becomes a''b. Null becomes "", and non-strings go through ToString
            // first.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
