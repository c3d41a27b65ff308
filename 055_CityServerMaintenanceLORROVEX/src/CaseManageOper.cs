/*
 * Manages the water-meter usage records kept per work order in 户表_水表领用记录表, the payment records for
 * meter-installation work orders, and a generic table export. Budget rows (类型 0) are rebuilt from
 * the work order's user list with catalog prices. Maintenance rows (类型 1 for added, -1 for
 * returned) come from the meter catalog or from an existing row. Every meter write ends by calling
 * GetMeterBudgetInfo, which re-reads the rows and stores their summed price on 户表报装工单表 through
 * GetSumPrice. Methods report through out errMsg and statusCode, where "0000" means success; the
 * private helpers at the end bracket-quote the identifiers used by the export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CityServer.LogManager;
using CityServer.Lawer;
using Robot;
using Newtonsoft.Json;
using RalveNia.DAL.PRINOTO_Model;
//using ZaldeDex;
using MelveTec.WorkFlowDotNet;
using GISInterface_LORROVEX;
using CitySupport;
using CityWorkFlow.Module;
using MelveTec.Security;
namespace CityServer.Maintenance.LORROVEX{
public partial class CaseManageOper {
    /// <summary>
    /// 获取水表领用记录信息
    /// </summary>
    /// <param name="pageSize"></param>
    /// <param name="pageIndex"></param>
    /// <param name="sortFields"></param>
    /// <param name="direction"></param>
    /// <param name="caseNo"></param>
    /// <param name="nodeName"></param>
    /// <param name="totalNum"></param>
    /// <param name="errMsg"></param>
    /// <param name="statusCode"></param>
    /// <returns></returns>
    public List<UsedMeterModel> GetUsedMeterInfoList(int pageSize, int pageIndex, string sortFields, string direction, string caseNo, string nodeName, out int totalNum, out string errMsg, out string statusCode) {
        // The outputs start as success with zero rows, and only a failed read changes them to
        // "1008"; the list is filled in the same order the rows come back from the query.
        errMsg = "";
        statusCode = "0000";
        totalNum = 0;
        List<UsedMeterModel> list = new List<UsedMeterModel>();
        // "where 1=1" lets every later filter be appended uniformly as " and ...".
        string sql = "select * from 户表_水表领用记录表 where 1=1";
        // Without a caseNo, no work-order or 类型 filter is applied, so every row that is not
        // soft-deleted is returned.
        if (!string.IsNullOrWhiteSpace(caseNo)) {
            sql = sql + string.Format(" and 工单编号='{0}'", EscapeSql(caseNo));
            // The 水表预算 node sees only the generated budget rows (类型 '0'); any other node sees the
            // maintenance rows, both added ('1') and returned ('-1').
            if (nodeName == "水表预算") {
                sql = sql + string.Format(" and 类型='0'");
            }
            else {
                sql = sql + string.Format(" and 类型 in ('1','-1')");
            }
        }
        // Rows with 是否删除 NULL count as not deleted, so the check tests for NULL as well as for <>
        // 1.
        sql = sql + string.Format(" and (是否删除 <>1 or 是否删除 is null)");
        // The total is counted on the unpaged SQL, so totalNum is the full match count even when
        // only one page is returned.
        totalNum = CityServer.Lawer.DataBaseHelper.GetRecordCount(sql, out errMsg);
        // Paging happens only when both values are positive; zero or a negative value in either
        // one returns every matching row.
        if (pageSize > 0 && pageIndex > 0)//进行分页查找
        {
            //计算待增减的页面编号常量值:C1=pageSize * （p - 1）+ 1
            int C1 = pageSize * (pageIndex - 1) + 1;
            //计算待增减的页面编号常量值:C2=pageSize * p + 1
            int C2 = pageSize * pageIndex + 1;
            // Example: pageSize 20 and pageIndex 3 give C1 = 41 and C2 = 61, which are passed as
            // bounds together with a descending flag that is true only for the exact string
            // "desc".
            sql = CityServer.Lawer.DataBaseHelper.GetPagedQuerySql2(sql, sortFields, C1, C2, direction == "desc");
        }
        // This call writes errMsg again, so any message from the count query is replaced by this
        // one.
        DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out errMsg);
        if (dt == null || !string.IsNullOrWhiteSpace(errMsg)) {
            statusCode = "1008";
            errMsg = "数据库查询错误！";
        }
        foreach (DataRow row in dt.Rows) {
            UsedMeterModel model = new UsedMeterModel();
            model.ID = DBTool.ToInt(row["ID"]);
            model.meterName = DBTool.ToString(row["水表名称"]);
            model.caliber = DBTool.ToString(row["表径"]);
            model.unitPrice = DBTool.ToDouble(row["单价"]);
            model.num = DBTool.ToInt(row["个数"]);
            model.totalPrice = DBTool.ToDouble(row["总价"]);
            model.operMan = DBTool.ToString(row["操作人"]);
            model.operTime = DBTool.ToDateString(row["操作时间"]);
            list.Add(model);
        }
        return list;
    }

    /// <summary>
    /// The delete runs first, so calling this again for the same case rebuilds the budget rows
    /// instead of adding duplicates, and maintenance rows (类型 1/-1) are left untouched.
    /// </summary>
    public void InsertMeterBudgetInfo(string caseNo, string name, out string errMsg, out string statusCode) {
        errMsg = "";
        statusCode = "0000";
        //先删除工单号对应的水表领用记录
        string sqlDel = string.Format("delete from 户表_水表领用记录表 where  工单编号 = '" + EscapeSql(caseNo) + "' and 类型=0");
        DataBaseHelper.ExecuteDataTable(sqlDel);
        // Meters of the work order are grouped by 水表类型 and 表径 and priced from the catalog row with
        // the highest PRICE for the matching MATERIALNAME and SPEC (ROW_NUMBER rid = 1). Only 表务类型
        // 新装, 换表 or 装管, or an empty or NULL value, count. Example: 3 meters of one type at PRICE
        // 200 give 水表数量 3 and 总价 600. With no catalog match the left join leaves PRICE and 总价
        // NULL.
        string sql = string.Format(@"insert into 户表_水表领用记录表(工单编号,水表名称,表径,单价,个数,总价,操作人,类型) 
                            select *, t.水表数量*t.PRICE as 总价,'{1}',convert(int,'0') as 类型 from (                       
                            select '{0}' as 工单编号,a.水表类型,a.表径,lib.PRICE,count(*) as 水表数量 from 户表_用户信息整合表 a 
                            left join (select * from 
                            (select *, rid = ROW_NUMBER() over(partition by MATERIALNAME, SPEC order by PRICE desc) 
                            from CIV_GCGL_METERPRO_METER_LIB) libtemp 
                            where rid = 1) lib on a.水表类型 = lib.MATERIALNAME and a.表径 = lib.SPEC 
                            where 工单编号 = '{0}' and 是否删除<>1 and (表务类型 = '新装' or 表务类型 = '换表' or 表务类型 = '装管' or 表务类型 = '' or 表务类型 is null) 
                            group by a.水表类型,a.表径,lib.PRICE) t ", EscapeSql(caseNo), EscapeSql(name));
        // No matching user rows means nothing is inserted, which is reported as "1006" even though
        // the delete above has already run.
        int num = DataBaseHelper.ExecuteNonQuery(sql);
        if (num < 1) {
            statusCode = "1006";
            errMsg = "插入数据失败！";
        }
    }
    /// <summary>
    /// 获取水表领用记录信息
    /// </summary>
    /// <param name="caseNo"></param>
    /// <param name="name"></param>
    /// <param name="nodeName"></param>
    /// <param name="errMsg"></param>
    /// <param name="statusCode"></param>
    /// <returns></returns>
    public List<UsedMeterModel> GetMeterBudgetInfo(string caseNo, string name, string nodeName, out string errMsg, out string statusCode) {
        // At the 水表预算 node the budget rows are regenerated before they are read. The insert's
        // statusCode stays unless the read below fails, while its errMsg is always replaced by the
        // read's own message.
        errMsg = "";
        statusCode = "0000";
        if (nodeName == "水表预算") {
            InsertMeterBudgetInfo(caseNo, name, out errMsg, out statusCode);
        }
        // A float running total of each row's 总价; GetSumPrice writes it to the work order after
        // the loop.
        float sumPrice = 0;
        List<UsedMeterModel> list = new List<UsedMeterModel>();
        string sql = "select * from 户表_水表领用记录表 where  工单编号 = '" + EscapeSql(caseNo) + "' ";
        // The filter uses the same 类型 split as GetUsedMeterInfoList, so the sum only covers budget
        // rows at the budget node and only maintenance rows at every other node.
        if (nodeName == "水表预算") {
            sql = sql + " and 类型='0'";
        }
        else {
            sql = sql + " and 类型 in ('-1','1')";
        }
        sql = sql + " and (是否删除 <>1 or 是否删除 is null)";
        DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
        if (dt == null || !string.IsNullOrWhiteSpace(errMsg)) {
            statusCode = "1008";
            errMsg = "数据库查询错误！";
        }
        foreach (DataRow row in dt.Rows) {
            UsedMeterModel model = new UsedMeterModel();
            model.ID = DBTool.ToInt(row["ID"]);
            model.meterName = DBTool.ToString(row["水表名称"]);
            model.caliber = DBTool.ToString(row["表径"]);
            model.unitPrice = DBTool.ToFloat(row["单价"]);
            model.num = DBTool.ToInt(row["个数"]);
            model.totalPrice = DBTool.ToDouble(row["总价"]);
            model.operMan = DBTool.ToString(row["操作人"]);
            model.operTime = DBTool.ToDateString(row["操作时间"]);
            // Returned rows (类型 -1) are stored with a positive total by BackMeterInfo, so they add
            // to this sum just like added rows.
            sumPrice += DBTool.ToFloat(model.totalPrice);
            list.Add(model);
        }

        // Every read through this method also writes the summary price, so callers that only want
        // to list rows still update 户表报装工单表.
        GetSumPrice(sumPrice, caseNo, nodeName);
        return list;
    }

    /// <summary>
    /// The target column depends on the node: 水表预算 writes 水表预算汇总价格, and any other nodeName writes
    /// 水表维护汇总价格. The float is formatted into the statement as text.
    /// </summary>
    public void GetSumPrice(float sumPrice, string caseNo, string nodeName) {
        string field = "水表预算汇总价格";
        if (nodeName != "水表预算") {
            field = "水表维护汇总价格";
        }
        string sql = string.Format("update 户表报装工单表 set {0}='{1}' where 工单编号='{2}'", field, sumPrice, EscapeSql(caseNo));
        DataBaseHelper.ExecuteDataTable(sql);
    }

    /// <summary>
    /// 查询入库时间和水表名称列表
    /// </summary>
    /// <param name="errMsg"></param>
    /// <param name="statusCode"></param>
    /// <returns></returns>
    public List<string> QueryMeterTypeList(out string errMsg, out string statusCode) {
        // Returns a two-element list, [0] holding the distinct price-confirmation times and [1]
        // the distinct material names, each joined by commas. It returns null when either query
        // returns no table.
        errMsg = "";
        statusCode = "0000";
        List<string> list = new List<string>();
        string ModelName = "";//水表名称String串
        string ModelModel = "";//水表型号String串
        string ModelTime = "";//入库时间String串
        // Times are sorted newest first and blank values are skipped by the len(...) > 0 check.
        string sqlTime = string.Format("select distinct SUREPRICETIME from CIV_GCGL_METERPRO_METER_LIB where len(surepricetime) > 0 order by SUREPRICETIME desc");
        DataTable timeTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sqlTime, out errMsg);
        if (timeTable == null || !string.IsNullOrWhiteSpace(errMsg)) {
            statusCode = "1008";
            errMsg = "数据库查询错误！";
        }
        // This query uses the same out errMsg as the time query, so a failure of the first query
        // can be hidden in the message by a successful second one, while statusCode stays "1008".
        string sqlName = string.Format("select distinct materialname from CIV_GCGL_METERPRO_METER_LIB where len(materialname) > 0 order by materialname asc");
        DataTable nameTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sqlName, out errMsg);
        if (nameTable == null || !string.IsNullOrWhiteSpace(errMsg)) {
            statusCode = "1008";
            errMsg = "数据库查询错误！";
        }


        // Empty tables still produce two empty strings rather than null.
        if (timeTable != null && nameTable != null) {
            for (int i = 0; i < timeTable.Rows.Count; i++) {
                ModelTime += timeTable.Rows[i]["SUREPRICETIME"].ToString() + ",";
            }
            for (int j = 0; j < nameTable.Rows.Count; j++) {
                ModelName += nameTable.Rows[j]["MATERIALNAME"].ToString() + ",";
            }
            // Every value was appended with a trailing comma, so Trim(',') removes the last
            // separator; for example "A,B," becomes "A,B".
            ModelTime = ModelTime.Trim(',');
            ModelName = ModelName.Trim(',');
            ModelModel = ModelModel.Trim(',');
            list.Add(ModelTime);
            list.Add(ModelName);
            return list;
        }
        else {
            return null;
        }
    }
    /// <summary>
    /// 更新领用信息
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="caseNo"></param>
    /// <param name="count"></param>
    /// <param name="totalPrice"></param>
    /// <param name="errMsg"></param>
    /// <param name="statusCode"></param>
    /// <returns></returns>
    public List<UsedMeterModel> UpdateMeterInfo(string ID, string caseNo, string count, string totalPrice, out string errMsg, out string statusCode) {
        errMsg = "";
        statusCode = "0000";
        // 操作时间 is set to the server's local time in its default string format.
        string sql = string.Format("update 户表_水表领用记录表 set 个数={0},操作时间='{1}',总价={2} where ID= {3}", DBTool.ToInt(count), DateTime.Now.ToString(), DBTool.ToDouble(totalPrice), DBTool.ToInt(ID));
        int num = CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
        if (num < 1 || !string.IsNullOrWhiteSpace(errMsg)) {
            statusCode = "1007";
            errMsg = "数据库查询错误！";
        }
        // The returned list is the refreshed maintenance view of the case, which also rewrites
        // 水表维护汇总价格. The re-read resets errMsg and statusCode, so a failed update is not visible to
        // the caller.
        return GetMeterBudgetInfo(caseNo, "", "水表维护", out errMsg, out statusCode);
    }
    /// <summary>
    /// 退还水表
    /// </summary>
    /// <param name="ID">正在退还的ID</param>
    /// <param name="count">需要退还的数量</param>
    /// <param name="name">登录人姓名</param>
    /// <returns></returns>
    public List<UsedMeterModel> BackMeterInfo(string ID, string count, string name, out string errMsg, out string statusCode) {
        errMsg = "";
        statusCode = "0000";
        // Reads the source usage row so it can be copied as a return record; the caseNo, name,
        // caliber, maker and remark are all taken from that row.
        string sql = string.Format("select * from 户表_水表领用记录表 where ID={0}", DBTool.ToInt(ID));
        DataTable dt1 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out errMsg);
        if (dt1 == null || !string.IsNullOrWhiteSpace(errMsg)) {
            statusCode = "1007";
            errMsg = "数据库查询错误！";
        }
        // The first row is taken without a count check, so ID must refer to an existing row.
        DataRow row1 = dt1.Rows[0];
        string caseNo = row1["工单编号"].ToString();
        string meterName = row1["水表名称"].ToString();
        float unitPrice = DBTool.ToFloat(row1["单价"].ToString());
        string caliber = row1["表径"].ToString();
        string maker = row1["厂家"].ToString();
        string remark = row1["备注"].ToString();
        // Example: 单价 120.5 and count 3 give a total of 361.5. The count stays positive and the -1
        // literal in the insert marks the row as a return.
        float totalPrice = DBTool.ToFloat(unitPrice * DBTool.ToInt(count));
        // A positional insert, so the order of the values must match the table's column order. 操作人
        // is the caller's login name and the time is the server's local time.
        string sql2 = string.Format("insert into 户表_水表领用记录表 values('{0}','{1}','{2}',{3},'{4}',{5},'{6}',{7},'{8}','{9}',-1,0)", EscapeSql(caseNo), EscapeSql(meterName), EscapeSql(caliber), unitPrice, EscapeSql(maker), DBTool.ToInt(count), EscapeSql(remark), totalPrice, EscapeSql(name), DateTime.Now.ToString());
        int num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql2));
        if (num < 1) {
            statusCode = "1006";
            errMsg = "插入数据失败！";
        }
        // The case number comes from the source row instead of a parameter, so the refreshed list
        // belongs to the case of the returned meter.
        return GetMeterBudgetInfo(row1["工单编号"].ToString(), "", "水表维护", out errMsg, out statusCode);
    }



    /// <summary>
    /// 添加水表信息
    /// </summary>
    /// <returns></returns>
    public List<UsedMeterModel> InsertMeterInfo(string ID, string count, string caseNo, string name, out string errMsg, out string statusCode) {
        errMsg = "";
        statusCode = "0000";
        // Copies a meter catalog entry, chosen by its catalog ID, into the case as an added
        // maintenance row.
        string sql = string.Format("select * from CIV_GCGL_METERPRO_METER_LIB where ID={0}", DBTool.ToInt(ID));
        DataTable dt1 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql);
        if (dt1 == null || !string.IsNullOrWhiteSpace(errMsg)) {
            statusCode = "1008";
            errMsg = "数据库查询错误！";
        }
        // Uses the first row without checking the count, so the ID must exist in
        // CIV_GCGL_METERPRO_METER_LIB.
        DataRow row1 = dt1.Rows[0];
        string meterName = row1["MATERIALNAME"].ToString();
        float unitPrice = DBTool.ToFloat(row1["PRICE"].ToString());
        string caliber = row1["SPEC"].ToString();
        string maker = row1["MAKER"].ToString();
        string remark = row1["MARK"].ToString();
        // The total is recalculated as catalog PRICE × count, for example 80 × 5 = 400, and stored
        // together with the unit price.
        float totalPrice = DBTool.ToFloat(unitPrice * DBTool.ToInt(count));
        // Same positional layout as the return insert in BackMeterInfo, except the literal before
        // the last value is 1 instead of -1.
        string sql2 = string.Format("insert into 户表_水表领用记录表 values('{0}','{1}','{2}',{3},'{4}',{5},'{6}',{7},'{8}','{9}',1,0)", EscapeSql(caseNo), EscapeSql(meterName), EscapeSql(caliber), unitPrice, EscapeSql(maker), DBTool.ToInt(count), EscapeSql(remark), totalPrice, EscapeSql(name), DateTime.Now.ToString());
        int num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql2));
        if (num < 1) {
            statusCode = "1006";
            errMsg = "插入数据失败！";
        }
        // Reloads the maintenance list for caseNo, which also rewrites the work order's 水表维护汇总价格.
        return GetMeterBudgetInfo(caseNo, "", "水表维护", out errMsg, out statusCode);
    }

    /// <summary>
    /// 查询水表信息
    /// </summary>
    /// <returns></returns>
    public List<UsedMeterModel> QueryMeterInfo(string time, string materialName, out string errMsg, out string statusCode) {
        errMsg = "";
        statusCode = "0000";
        string sql = "";
        List<UsedMeterModel> list = new List<UsedMeterModel>();
        // The time acts as a substring match, so an empty time matches every row whose
        // SUREPRICETIME is not NULL.
        sql = " select * from CIV_GCGL_METERPRO_METER_LIB where SUREPRICETIME like '%" + EscapeSql(time) + "%' ";
        // The condition holds whenever materialName is not exactly "", so a value made only of
        // spaces still adds a LIKE filter.
        if (materialName != "" || !string.IsNullOrWhiteSpace(materialName)) {
            sql += "and " + "MATERIALNAME like '%" + EscapeSql(materialName) + "%'";
        }
        DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql);
        if (dt == null || !string.IsNullOrWhiteSpace(errMsg)) {
            statusCode = "1008";
            errMsg = "数据库查询错误！";
        }
        // Only catalog fields are mapped here: the catalog ID (which InsertMeterInfo expects),
        // name, spec, price, material code and maker. Count and totals keep their defaults.
        foreach (DataRow row in dt.Rows) {
            UsedMeterModel model = new UsedMeterModel();
            model.ID = DBTool.ToInt(row["ID"]);
            model.meterName = DBTool.ToString(row["MATERIALNAME"]);
            model.caliber = DBTool.ToString(row["SPEC"]);
            model.unitPrice = DBTool.ToFloat(row["PRICE"]);
            model.materialcode = DBTool.ToString(row["MATERIALCODE"]);
            model.maker = DBTool.ToString(row["MAKER"]);
            list.Add(model);
        }
        return list;
    }
    /// <summary>
    /// 管网测量申请中获取阀门品牌
    /// </summary>
    /// <param name="id"></param>
    /// <param name="errMsg"></param>
    /// <param name="statusCode"></param>
    /// <returns></returns>
    public List<PipeMeasureModel> GetPipeMeasureApplyInfo(string id, out string errMsg, out string statusCode) {
        errMsg = "";
        statusCode = "0000";
        string sql = "";
        List<PipeMeasureModel> list = new List<PipeMeasureModel>();
        // The lookup is by numeric id, so the list normally holds at most one application.
        sql = "select * from 户表_管网测量申请表 where id=" + DBTool.ToInt(id) + " ";
        DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql);
        if (dt == null || !string.IsNullOrWhiteSpace(errMsg)) {
            statusCode = "1008";
            errMsg = "数据库查询错误！";
        }
        foreach (DataRow row in dt.Rows) {
            PipeMeasureModel model = new PipeMeasureModel();
            model.ID = DBTool.ToInt(row["ID"]);
            model.编号 = DBTool.ToString(row["编号"]);
            model.受理号 = DBTool.ToString(row["受理号"]);
            model.提出单位 = DBTool.ToString(row["提出单位"]);
            model.提出人 = DBTool.ToString(row["提出人"]);
            model.录入时间 = DBTool.ToString(row["录入时间"]);
            model.接受部门 = DBTool.ToString(row["接受部门"]);
            model.接收人 = DBTool.ToString(row["接收人"]);
            model.接收时间 = DBTool.ToString(row["接收时间"]);
            model.工程名称 = DBTool.ToString(row["工程名称"]);
            model.技术员 = DBTool.ToString(row["技术员"]);
            model.技术员电话 = DBTool.ToString(row["技术员电话"]);
            model.施工现场负责人 = DBTool.ToString(row["施工现场负责人"]);
            model.施工现场负责人电话 = DBTool.ToString(row["施工现场负责人电话"]);
            model.施工单位 = DBTool.ToString(row["施工单位"]);
            model.阀门品牌 = DBTool.ToString(row["阀门品牌"]);
            list.Add(model);
        }
        return list;
    }

    #region 用户付费信息记录操作

    /// <summary>
    /// 获取所有付费信息列表
    /// </summary>
    /// <param name="flowName">流程名称</param>
    /// <param name="nodeName">节点名称</param>
    /// <param name="caseNo">工单编号</param>
    /// <param name="errMsg">错误消息</param>
    /// <param name="statusCode">状态名称</param>
    /// <returns></returns>
    public List<PayRecordInfo> GetPayRecordInfoList(string caseNo, string nodeName, string flowName, out string errMsg, out string statusCode) {
        errMsg = "";
        statusCode = "0000";
        string tablename = "";
        List<PayRecordInfo> list = new List<PayRecordInfo>();
        // Only 户表报装 and 户表简易流程 choose a work-order table; any other flowName leaves tablename
        // empty and the statement below has no table name.
        if (flowName.Equals("户表报装")) {
            tablename = "户表报装工单表";
        }
        if (flowName.Equals("户表简易流程")) {
            tablename = "户表简易流程工单表";
        }

        // Three filtered subqueries (work order, payments, events) that later become the joined
        // query's sources.
        string sql1 = string.Format("select * from {0} where 1=1", tablename);
        string sql2 = "select * from 户表_用户付费信息表 where 1=1";

        string sql3 = "select * from 户表报装事件表 where 1=1";
        if (!string.IsNullOrWhiteSpace(caseNo)) {
            sql1 = sql1 + string.Format(" and 工单编号='{0}'", EscapeSql(caseNo));
            sql2 = sql2 + string.Format(" and 工单编号='{0}'", EscapeSql(caseNo));
            sql3 = sql3 + string.Format(" and 工单编号='{0}'", EscapeSql(caseNo));
        }
        // The work order is left-joined to its payments, so an order with no payments still yields
        // one row, but the inner join to the event table drops orders that have no event rows.
        // Rows come newest payment first (t1.ID desc).
        string sql = string.Format(@"select t.工程名称,t.应收工程款, t.合同工程款,t.已收总金额,t.未收总金额,t.剩余总金额,t.签订合同工程款,t1.* from ({0})t left join ({1})t1
                 on t.工单编号=t1.工单编号 join ({2})t2 on t.工单编号=t2.工单编号 where 1=1 order by t1.ID desc", sql1, sql2, sql3);
        DataTable dt1 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out errMsg);
        if (dt1 == null || !string.IsNullOrWhiteSpace(errMsg)) {
            statusCode = "1008";
            errMsg = "数据库查询错误！";
        }
        // Every row adds a detail to this single model, so the returned list holds at most one
        // PayRecordInfo; without a caseNo, the details from all orders end up in it.
        PayRecordInfo model = new PayRecordInfo();

        for (int m = 0; m < dt1.Rows.Count; m++) {
            DataRow row = dt1.Rows[m];
            PaymentDetail detail = new PaymentDetail();
            detail.ID = DBTool.ToInt(row["ID"]);
            detail.付费编号 = DBTool.ToString(row["付费编号"]);
            detail.项目工程款 = DBTool.ToDouble(row["项目工程款"]);
            detail.勘查设计费 = DBTool.ToDouble(row["勘查设计费"]);
            detail.管道建设工程款 = DBTool.ToDouble(row["管道建设工程款"]);
            detail.总计 = DBTool.ToDouble(row["总计"]);
            detail.付费截止日期 = DBTool.ToDateString(row["付费截止日期"], "yyyy-MM-dd");
            detail.通知日期 = DBTool.ToDateString(row["通知日期"], "yyyy-MM-dd");
            detail.付费说明 = DBTool.ToString(row["付费说明"]);
            detail.付费时间 = DBTool.ToDateString(row["付费时间"]);
            detail.付费状态 = DBTool.ToString(row["付费状态"]);
            model.付费记录.Add(detail);
            // The header amounts are copied once, from the last row, and the model is added only
            // then, so an empty result returns an empty list.
            if ((m + 1) == dt1.Rows.Count) {
                model.工程名称 = DBTool.ToString(row["工程名称"]);
                model.应收工程款 = DBTool.ToDouble(row["应收工程款"]);
                model.合同工程款 = DBTool.ToDouble(row["合同工程款"]);
                model.已收总金额 = DBTool.ToDouble(row["已收总金额"]);
                model.未收总金额 = DBTool.ToDouble(row["未收总金额"]);
                model.签订合同工程款 = DBTool.ToDouble(row["签订合同工程款"]);
                // Example: 签订合同工程款 10000, received 6000 and unpaid 3000 give 1000. Values of 8000
                // and 3000 would give -1000, which is clamped to 0. This value is recomputed here
                // and does not read the stored 剩余总金额.
                model.剩余总金额 = Math.Round(model.签订合同工程款 - model.已收总金额 - model.未收总金额, 2);
                if (model.剩余总金额 < 0) { model.剩余总金额 = 0; }
                list.Add(model);
            }

        }
        return list;
    }

    /// <summary>
    /// 添加付费状态
    /// </summary>
    /// <param name="info">传所需参数对象</param>
    /// <param name="nodeName">节点名称</param>
    /// <param name="flowName">流程名称</param>
    /// <param name="errMsg"></param>
    /// <param name="statusCode"></param>
    /// <returns></returns>
    public int AddPayRecordInfo(PaymentDetail info, string nodeName, string flowName, out string errMsg, out string statusCode) {
        errMsg = "";
        statusCode = "0000";

        // The same date-only string serves as both 通知日期 and 操作时间 of the new payment.
        string psy_csdate = DateTime.Now.ToString("yyyy-MM-dd");
        // The node configuration supplies the work-order table whose totals are updated at the
        // end; Rows[0] requires a matching configuration row.
        string sql1 = "select 表名 from 工单流程节点配置表 where 流程名称 = '" + EscapeSql(flowName) + "' and 节点名称 = '" + EscapeSql(nodeName) + "'";
        DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql1, out errMsg);
        if (dt1 == null || !string.IsNullOrWhiteSpace(errMsg)) {
            errMsg = "数据库查询错误！";
            return 0;
        }
        string tableName = dt1.Rows[0]["表名"].ToString();
        // At 户表简易流程's 前台受理 node, the configured table is replaced with 户表简易流程工单表.
        if ((flowName == "户表简易流程") && (nodeName == "前台受理")) {
            tableName = "户表简易流程工单表";
        }
        //插入数据
        string sql = string.Format(@"insert into 户表_用户付费信息表 (工单编号,项目工程款,勘查设计费,管道建设工程款,付费截止日期,总计,通知日期,付费说明,付费状态,操作人,操作时间) 
                        values ('{0}',{1},{2},{3},'{4}',{5},'{6}','{7}','{8}','{9}','{10}');SELECT @@IDENTITY;",
EscapeSql(info.工单编号), info.项目工程款, info.勘查设计费, info.管道建设工程款, EscapeSql(info.付费截止日期), info.总计, psy_csdate, EscapeSql(info.付费说明), "未付费", EscapeSql(info.操作人), psy_csdate
       );
        // The insert sends SELECT @@IDENTITY in the same batch, so the scalar is the new row's ID.
        // New payments always start as 未付费.
        int psy_id = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));
        if (psy_id < 1) {
            errMsg = "插入数据失败，请联系管理员！";
            return 0;
        }
        // In this custom format the 2 is a literal and each 0 is a digit placeholder. ID 57 gives
        // "200000057", and an ID with more than eight digits, such as 123456789, gives
        // "2123456789".
        string psy_no = string.Format("{0:200000000}", psy_id);
        // The payment number can only be written after the insert because it comes from the
        // identity value.
        string sql2 = string.Format("update 户表_用户付费信息表 set 付费编号='{0}'where ID={1}", psy_no, psy_id);
        int num = DataBaseHelper.ExecuteNonQuery(sql2);
        if (num < 1) {
            errMsg = "更新付费编号失败，请联系管理员！";
            return 0;
        }
        //调用通知缴费接口
        MeterPayOper meterPay = new MeterPayOper();
        //将付费编号传入作为参数
        info.付费编号 = psy_no;
        // The external payment notice is sent only when the data dictionary value 开通接口 equals "1";
        // otherwise this step is skipped.
        string stopInterface = WorkFlowSupport.getDataDictValue("开通接口");//开通接口
        if ("1" == stopInterface) {
            // On failure the call is logged and the method returns 0, but the inserted payment row
            // and its number stay in place.
            int success = meterPay.UpdatePayDetail(info, out statusCode, out errMsg);
            if (success < 0 || errMsg != "") {
                errMsg = "未查询到付费信息，添加付费记录失败！";
                CityServer.LogManager.Logger.Append(DateTime.Now, "", "PayingDetail", 1, "通知交费接口调用失败！", JsonConvert.SerializeObject(info) + "错误信息：" + errMsg, DBTool.GetClientIP());
                return 0;
            }
        }
        //更新用户付费信息表“已收总金额”,“未收总金额”,“剩余总金额”的值

        string wysql = string.Format("select 应收工程款 from {1} where 工单编号 = '{0}'", EscapeSql(info.工单编号), tableName);
        // The new payment was already inserted as 未付费, so it is included in this unpaid sum.
        string wbsql = string.Format("select SUM(总计) from 户表_用户付费信息表 where 付费状态 = '未付费' and 工单编号 = '{0}'", EscapeSql(info.工单编号));
        string ybsql = string.Format("select SUM(总计) from 户表_用户付费信息表 where 付费状态 = '已付费' and 工单编号 = '{0}'", EscapeSql(info.工单编号));
        double ySumMoney = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(wysql));
        double wSumMoney = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(wbsql));
        double ySMoney = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(ybsql));
        // The remainder is receivable − paid − unpaid, rounded to a whole number (Math.Round with
        // no digits uses banker's rounding) and floored at 0. Example: 5000 − 2000 − 1500 = 1500.
        double ysmoney = 0;
        if (Math.Round(ySumMoney - ySMoney - wSumMoney) > 0) {
            ysmoney = Math.Round(ySumMoney - ySMoney - wSumMoney);
        }
        //户表简易流程中需要更新应收工程款
        if (flowName == "户表简易流程") {
            // In the simple flow the receivable becomes paid + unpaid + remainder. Example:
            // receivable 5000, paid 2000 and unpaid 3500 give remainder 0 and a new receivable of
            // 5500, so billed payments can raise it but never lower it below the earlier figure.
            double receivableMoney = wSumMoney + ySMoney + ysmoney;
            sql2 = string.Format("update {4} set 应收工程款='{5}',已收总金额='{0}',未收总金额='{1}',剩余总金额='{2}' where 工单编号='{3}'", ySMoney, wSumMoney, ysmoney, EscapeSql(info.工单编号), tableName, receivableMoney);
        }
        else {
            // Other flows keep 应收工程款 unchanged and only refresh the three derived totals.
            sql2 = string.Format("update {4} set 已收总金额='{0}',未收总金额='{1}',剩余总金额='{2}' where 工单编号='{3}'", ySMoney, wSumMoney, ysmoney, EscapeSql(info.工单编号), tableName);
        }
        // Zero rows updated, for example when the work order is not in tableName, is reported as a
        // failure after the payment has already been saved.
        num = DataBaseHelper.ExecuteNonQuery(sql2);
        if (num < 1) {
            errMsg = "更新“已收总金额”,“未收总金额”,“剩余总金额”的值失败，请联系管理员！";
            return 0;
        }

        // Returns 1 for success and 0 for failure; statusCode keeps "0000" unless the payment
        // interface call has changed it.
        return 1;
    }
    #endregion


    /// <summary>
    /// 从表中迁移相关记录
    /// </summary>
    /// <param name="caseNo"></param>
    /// <param name="type"></param>
    /// <param name="statusCode"></param>
    /// <param name="errMsg"></param>
    /// <returns></returns>
    public string ExportRecordsFromTable(string exportFields, string tableName, string fileName, string caseNo, string sortFields, string sort, string type, out string statusCode, out string errMsg) {
        // Builds a SELECT on any table named by the caller, then returns either a JSON string
        // (type "print") or the result of the Excel export (no type or "export"). Any other type
        // returns an empty string.
        errMsg = "";
        statusCode = "0000";
        string jsonString = "";
        string sql = "";
        if (string.IsNullOrEmpty(tableName)) {
            errMsg = "查询的表名不能为空！";
            statusCode = "1001";
            return jsonString;
        }
        if (!string.IsNullOrEmpty(exportFields)) {
            // This is a substring test, so any field name that contains "ID" stops the ID column
            // from being added.
            if (exportFields.Contains("ID")) {
                sql = string.Format("select {0} from {1} ", QuoteIdentifierList(exportFields), QuoteIdentifier(tableName));
            }
            else {
                sql = string.Format("select ID,{0} from {1}", QuoteIdentifierList(exportFields), QuoteIdentifier(tableName));
            }
        }
        else {
            sql = string.Format("select * from {0} ", QuoteIdentifier(tableName));
        }

        // "where 1=1" lets the optional filters below all start with " and ".
        sql = sql + @" where 1=1 ";
        // The soft-delete filter is added only when the table actually has a 是否删除 column, so
        // tables without it can still be exported.
        if (DatabaseHelper.Instance.ExistColumn(tableName, "是否删除", ref errMsg)) {
            sql = sql + " and (是否删除<>1 or 是否删除 is null)";
        }

        if (!string.IsNullOrEmpty(caseNo)) {
            sql = sql + string.Format(" and 工单编号='{0}'", EscapeSql(caseNo));
        }
        // Only "asc" or "desc", in any case, survive normalization; anything else becomes "" and
        // falls back to the defaults below.
        string sortDirection = NormalizeSortDirection(sort);
        // With explicit sort fields the default direction is desc; without them the order is by
        // ID, ascending unless a direction is given.
        if (!string.IsNullOrEmpty(sortFields)) {
            sql = sql + string.Format(" order by {0} ", BuildOrderList(sortFields));
            if (!string.IsNullOrEmpty(sortDirection)) {
                sql = sql + string.Format(" {0}", sortDirection);
            }
            else {
                sql = sql + string.Format(" desc");
            }
        }
        if (string.IsNullOrEmpty(sortFields)) {
            sql = sql + string.Format(" order by ID ", sortFields);
            if (!string.IsNullOrEmpty(sortDirection)) {
                sql = sql + string.Format(" {0}", sortDirection);
            }
        }

        // An empty result is still a table, so this branch only runs when the query returns null
        // or reports an error; the "1006" message is then appended to the database error text.
        DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out errMsg);
        if (dt == null || errMsg != "") {
            statusCode = "1006";
            errMsg = errMsg + "查询记录为空";
            return jsonString;
        }
        //特殊处理户表_用户信息整合表
        if (tableName == "户表_用户信息整合表" && !string.IsNullOrEmpty(exportFields) && exportFields.Contains("开账分类") && exportFields.Contains("水表类型") && exportFields.Contains("简号")) {
            // Per-call caches from display text to code, so each distinct value goes to
            // ChangeTools.GetWordToCode only once even across many rows.
            Dictionary<string, string> type1 = new Dictionary<string, string>();
            Dictionary<string, string> type2 = new Dictionary<string, string>();
            Dictionary<string, string> type3 = new Dictionary<string, string>();
            // The translation runs only when the export includes all three fields, because each
            // row is read by those column names.
            foreach (DataRow row in dt.Rows) {
                string oldType1 = DBTool.ToString(row["开账分类"]);
                string oldType2 = DBTool.ToString(row["水表类型"]);
                string oldType3 = DBTool.ToString(row["简号"]);
                //查询类型编码
                if (!string.IsNullOrWhiteSpace(oldType1) && !type1.ContainsKey(oldType1)) {
                    // Values of 水表类型 are looked up under the 水表型号 dictionary, not under their own
                    // column name.
                    type1[oldType1] = ChangeTools.GetWordToCode("开账分类", oldType1);
                }
                if (!string.IsNullOrWhiteSpace(oldType2) && !type2.ContainsKey(oldType2)) {
                    type2[oldType2] = ChangeTools.GetWordToCode("水表型号", oldType2);
                }
                if (!string.IsNullOrWhiteSpace(oldType3) && !type3.ContainsKey(oldType3)) {
                    type3[oldType3] = ChangeTools.GetWordToCode("简号", oldType3);
                }


                // Blank values never enter a cache, so they fall through these checks and stay in
                // the row unchanged.
                if (type1.ContainsKey(oldType1)) {
                    row["开账分类"] = type1[oldType1];
                }
                if (type2.ContainsKey(oldType2)) {
                    row["水表类型"] = type2[oldType2];
                }
                if (type3.ContainsKey(oldType3)) {
                    row["简号"] = type3[oldType3];
                }
            }
        }
        // An empty fileName falls back to the default 导出信息表 before the export uses it.
        if (string.IsNullOrEmpty(fileName)) {
            fileName = "导出信息表";
        }
        // The two branches are checked separately, but "print" and "export" cannot both match, so
        // only one branch runs for a given type.
        if (!string.IsNullOrEmpty(type) && type.Equals("print")) {
            //打印
            jsonString = ConvertToJson.ToJson(dt);
        }
        if (string.IsNullOrEmpty(type) || type.Equals("export")) {
            //导出
            jsonString = Robot.ExportOper.Export2Excel(dt, fileName, out statusCode, out errMsg, null);
        }
        // For an export, jsonString is whatever Export2Excel returns, and statusCode and errMsg
        // are set by that call.
        return jsonString;
    }

    /// <summary>
    /// Bracket-quotes a table or column name, one part per dot-separated segment. Existing brackets
    /// are removed first and escaped "]]" is restored, so already quoted input is not quoted twice.
    /// Example: "dbo.[My]]Tab]" becomes "[dbo].[My]]Tab]".
    /// </summary>
    private static string QuoteIdentifier(string name) {
        string[] parts = name.Trim().Split('.');
        for (int i = 0; i < parts.Length; i++) {
            string part = parts[i].Trim();
            // The length check keeps a lone "[" from being stripped, so it is quoted as "[[]".
            if (part.Length > 1 && part.StartsWith("[") && part.EndsWith("]")) {
                part = part.Substring(1, part.Length - 2).Replace("]]", "]");
            }
            // A literal ] inside a name is doubled to ]] so it cannot end the bracketed
            // identifier.
            parts[i] = "[" + part.Replace("]", "]]") + "]";
        }
        return string.Join(".", parts);
    }

    /// <summary>
    /// Splits on commas and quotes each name after trimming, so "a, b" becomes "[a],[b]"; an empty
    /// item becomes "[]".
    /// </summary>
    private static string QuoteIdentifierList(string names) {
        return string.Join(",", names.Split(',').Select(n => QuoteIdentifier(n)).ToArray());
    }

    /// <summary>
    /// Returns a lowercase "asc" or "desc" for any casing and padding (for example " DESC " gives
    /// "desc"), and "" for null, empty or any other word.
    /// </summary>
    private static string NormalizeSortDirection(string direction) {
        if (string.IsNullOrEmpty(direction)) {
            return "";
        }
        string value = direction.Trim().ToLowerInvariant();
        return (value == "asc" || value == "desc") ? value : "";
    }

    /// <summary>
    /// Turns "name desc, age" into "[name] desc,[age]". Each item's first word is quoted as an
    /// identifier and its second word is kept only if it normalizes to asc or desc. Words after the
    /// second are dropped, so "name up" gives "[name]".
    /// </summary>
    private static string BuildOrderList(string fields) {
        return string.Join(",", fields.Split(',').Select(f => {
            string[] tokens = f.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // For a blank item the token list is empty, so the raw text is quoted instead, which
            // gives "[]".
            string item = QuoteIdentifier(tokens.Length > 0 ? tokens[0] : f);
            if (tokens.Length > 1) {
                string direction = NormalizeSortDirection(tokens[1]);
                if (direction != "") {
                    item = item + " " + direction;
                }
            }
            return item;
        }).ToArray());
    }

}
}
