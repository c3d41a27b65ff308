/*
 * Connects work orders to an Oracle database of material slips. It lists slip headers with
 * optional filters, ordering and paging, returns the line items of one slip, and copies the lines
 * of chosen slips into a local table tied to a work order, or marks them unbound there. The
 * constructor reads a data-dictionary entry to build the Oracle connection string and a schema
 * prefix, and keeps both in static fields that every instance shares; OracleInstance builds a
 * single helper from that string on first use. Oracle queries use ':' named parameters through
 * OracleInstance, while the local binding table is read and written through
 * Robot.DatabaseHelper.Instance with '@' parameters. Each public method reports through a
 * ResultData with code 200 on success; the two query methods turn exceptions into the message, and
 * the save method does not catch them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Data.Common;
using System.Linq;
using Robot;
using CityServer.Lawer;
using Newtonsoft.Json;
using VelroMex.Code.Entity.Matrial;
using TelnoDex;


namespace VelroMex.Code.Common
{
    /// <summary>
    /// Implements ISXThirdPartMaterialREST. The constructor must run before any query, because the
    /// Oracle helper and the view-name prefix both come from the static fields it fills.
    /// </summary>
    public class SXThirdPartMaterialREST : ISXThirdPartMaterialREST
    {


        /// <summary>
        /// Oracle connection string built by the constructor. OracleInstance reads it only on its
        /// first access, so a later reassignment does not change the cached helper.
        /// </summary>
        public static string connString;
        /// <summary>
        /// Schema prefix placed directly in front of view names with no separator added. With a
        /// prefix "S." the query reads from S.VM_IC_MATERIAL_H, so the prefix must include its own
        /// dot if one is needed.
        /// </summary>
        public static string dbName;
        public SXThirdPartMaterialREST()
        {
            // The entry must have at least five '|'-separated parts; fewer parts make the indexing
            // below throw IndexOutOfRangeException, and a null entry makes Split throw
            // NullReferenceException.
            connString = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("绍兴第三方材料_数据库连接字符串");

            string[] array = connString.Split('|');
            // Parts are read as host, prefix, SID, user and password. Part 1 is kept aside as
            // dbName, and the port is fixed at 1521.
            connString = string.Format("Data Source=(DESCRIPTION = (ADDRESS_LIST = (ADDRESS = (PROTOCOL = TCP)(HOST = {0})(PORT = 1521)))(CONNECT_DATA = (SID = {1})));User Id={2};Password={3};", array[0], array[2], array[3], array[4]);
            dbName = array[1];
        }

        
        #region 供服务调用的方法
        /// <summary>
        /// 查询历史物质
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="userName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="orderField"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public ResultData<MaterialHistory> getMaterailHistory(string caseNo, string userName, string
            dateFrom, string dateTo, int page, int pageSize, string orderField, string direction)
        {
            // Starts as a failure (-100) and becomes 200 only after all rows are mapped; each
            // early return and the catch leave -100 with a message.
            ResultData<MaterialHistory> result = new ResultData<MaterialHistory>();
            result.ResultMessage = "";
            result.ResultCode = -100;
            string errorMsg = "";
            try
            {
                if (string.IsNullOrEmpty(caseNo))
                {
                    result.ResultMessage = "CaseNo不能为空";
                    return result;
                }
                //1 检查案件对应的物资
                List<string> vbillcodeList = getBindedVbillcode(caseNo, out errorMsg);
                // getBindedVbillcode signals failure through errorMsg and returns null, so the
                // check tests the message and not the list. An empty list, meaning nothing is
                // bound yet, still goes on to the query.
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    result.ResultMessage = errorMsg;
                    return result;
                }
                //2 查询历史物质列表
                //带分表，写死 VM_IC_MATERIAL_H 表
                string sql1 = string.Format("select * from {0}VM_IC_MATERIAL_H H  where 1=1 ", dbName);
                // The base query ends in "where 1=1" so each optional filter can be appended as "
                // AND ..." without tracking whether it is the first. The user filter is an exact
                // match on CBIZNAME.
                if (!string.IsNullOrEmpty(userName))
                {
                    sql1 += " AND H.CBIZNAME =:CBIZNAME ";
                }
                // Applied only when both bounds are given; a single bound is ignored. DBILLDATE is
                // stored as text and parsed with a time part, and the upper bound is dateTo plus
                // one day compared with '<', so rows from any time on the dateTo day are included.
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    sql1 += " AND TO_DATE(H.DBILLDATE, 'yyyy-mm-dd hh24:mi:ss') >= to_date(:dateFrom , 'yyyy-mm-dd') and TO_DATE(H.DBILLDATE, 'yyyy-mm-dd hh24:mi:ss') < to_date(:dateTo, 'yyyy-mm-dd') + 1";
                }
                //排序
                if (string.IsNullOrEmpty(orderField) || !orderField.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
                {
                    // orderField is concatenated into the SQL because column names cannot be bound
                    // as parameters. An empty value, or one containing any character other than a
                    // letter, digit or underscore, is replaced by DBILLDATE.
                    orderField = "DBILLDATE";
                }
                // Only an empty value or exactly "ASC" sorts ascending; any other text, including
                // lowercase "asc", becomes DESC.
                if (string.IsNullOrEmpty(direction) || direction == "ASC")
                {
                    direction = "ASC";
                }
                else
                {
                    direction = "DESC";
                }
                sql1 = sql1 + " ORDER  BY " + orderField + " " + direction;
                //分页
                if (page > 0 && pageSize > 0)
                {
                    // Wraps the ordered query so that ROWNUM numbers rows after ORDER BY has
                    // sorted them; ROWNUM in the same query would number rows before sorting. When
                    // page or pageSize is zero or negative, the full list is returned unpaged.
                    sql1 = "SELECT * FROM ( select ROWNUM AS no, result.* from (" + sql1 + ") result )  where no BETWEEN :startNo and :endNo";
                }
                // Example: page 3 with pageSize 20 gives startNo 41 and endNo 60, and BETWEEN
                // keeps rows 41 through 60 inclusive.
                int startNo = (page - 1) * pageSize + 1;
                int endNo = page * pageSize;
                DbParameter[] paramArray = { new OracleParameter(":CBIZNAME", userName), new OracleParameter(":dateFrom", dateFrom), new OracleParameter(":dateTo", dateTo),
                new OracleParameter(":startNo", startNo),     new OracleParameter(":endNo", endNo)           
                };
                // Returns null on failure and writes the reason into errorMsg through the ref
                // argument.
                DataSet dataSet = Code.Common.SXThirdPartMaterialREST.OracleInstance.ParameterExecuteDataSet(sql1, paramArray, CommandType.Text, ref errorMsg);
                if (dataSet == null)
                {
                    result.ResultMessage = errorMsg;
                    return result;
                }
                List<MaterialHistory> historyList = new List<MaterialHistory>();
                // Each column is read by name, so a result missing any of these columns makes the
                // indexer throw, and the catch returns that message with code -100.
                foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                {
                    MaterialHistory history = new MaterialHistory();
                    history.vbillcode = DBTool.ToString(dataRow["VBILLCODE"]);
                    history.creator = DBTool.ToString(dataRow["CREATOR"]);
                    history.creatorname = DBTool.ToString(dataRow["CREATORNAME"]);
                    history.billmaker = DBTool.ToString(dataRow["BILLMAKER"]);
                    history.billmakername = DBTool.ToString(dataRow["BILLMAKERNAME"]);
                    history.dbilldate = DBTool.ToString(dataRow["DBILLDATE"]);
                    history.creationtime = DBTool.ToString(dataRow["CREATIONTIME"]);
                    history.modifier = DBTool.ToString(dataRow["MODIFIER"]);
                    history.modifiername = DBTool.ToString(dataRow["MODIFIERNAME"]);
                    history.approver = DBTool.ToString(dataRow["APPROVER"]);
                    history.approvername = DBTool.ToString(dataRow["APPROVERNAME"]);
                    history.cwarehouseid = DBTool.ToString(dataRow["CWAREHOUSEID"]);
                    history.cwarehousename = DBTool.ToString(dataRow["CWAREHOUSENAME"]);
                    history.modifiedtime = DBTool.ToString(dataRow["MODIFIEDTIME"]);
                    history.taudittime = DBTool.ToString(dataRow["TAUDITTIME"]);
                    history.ctrantypeid = DBTool.ToString(dataRow["CTRANTYPEID"]);
                    history.ctrantypename = DBTool.ToString(dataRow["CTRANTYPENAME"]);
                    history.cdptid = DBTool.ToString(dataRow["CDPTID"]);
                    history.cdptname = DBTool.ToString(dataRow["CDPTNAME"]);
                    history.cbizid = DBTool.ToString(dataRow["CBIZID"]);
                    history.cbizname = DBTool.ToString(dataRow["CBIZNAME"]);
                    history.cwhsmanagerid = DBTool.ToString(dataRow["CWHSMANAGERID"]);
                    history.cwhsmanagername = DBTool.ToString(dataRow["CWHSMANAGERNAME"]);
                    history.pk_org = DBTool.ToString(dataRow["PK_ORG"]);
                    history.pk_orgcode = DBTool.ToString(dataRow["PK_ORGCODE"]);
                    history.pk_orgname = DBTool.ToString(dataRow["PK_ORGNAME"]);
                    history.cgeneralhid = DBTool.ToString(dataRow["CGENERALHID"]);
                    historyList.Add(history);
                }
                result.ResultCode = 200;
                // On success the message holds the slip codes already bound to caseNo, joined by
                // commas (for example "B1,B2"), or "" when nothing is bound.
                result.ResultMessage = ListToString(vbillcodeList);
                result.DataList = historyList;
            }
            catch (Exception ex)
            {
                result.ResultMessage = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// Name of the local table that stores material lines bound to work orders. Saving, soft
        /// unbinding and listing bound slip codes all use it.
        /// </summary>
        public static string YWTbanleName = "维修材料NC";
        /// <summary>
        /// 提交物资登记表数据
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="eventCode"></param>
        /// <param name="eventTableName"></param>
        /// <param name="vbillcodes"></param>
        /// <param name="unbindCodes"></param>
        /// <returns></returns>
        public ResultData<int> SXSavaTableDataData(
                    string caseNo,
                    string eventCode,
                    string eventTableName,
                    string vbillcodes,
                    string unbindCodes)
        {
            // No try block here, so an exception from a query or a save reaches the caller.
            ResultData<int> result = new ResultData<int>();

            string msg = "";
            string resultMessage = "";
            FlowConfigOper flowOper = new FlowConfigOper();
          
            // At least one of the two comma-separated lists must be non-empty; otherwise -100 is
            // returned before any database is touched.
            if (string.IsNullOrEmpty(vbillcodes) && string.IsNullOrEmpty(unbindCodes))
            {
                result.ResultCode = -100;
                result.ResultMessage = "绑定或解绑的 单据号都不能为空";
                return result;
            }

            if (!string.IsNullOrEmpty(vbillcodes))
            {
                // Codes are split on commas without trimming, so "B1, B2" looks up " B2" with its
                // leading space.
                string[] vbillcodeArray = vbillcodes.Split(',');
                //查询本次绑定的历史物资
                string sql1 = string.Format("select *  from {0}VM_IC_MATERIAL_H H LEFT JOIN {0}VM_IC_MATERIAL_B B ON B.CGENERALHID=H.CGENERALHID where H.VBILLCODE IN ({1})", dbName, getSqlIn(vbillcodeArray.Length));
                // Rows are sorted by slip and material, so repeated lines of one material on one
                // slip sit next to each other. The loop below depends on this to merge them.
                sql1 += " ORDER  BY H.VBILLCODE ASC, cmaterialoid ASC";
                // The IN placeholders from getSqlIn and the parameters from getInDbParameter are
                // built from the same array length, so :pram0 through :pramN-1 match one to one.
                // An empty result returns -100 and also skips the unbind step.
                DataSet dataset = Code.Common.SXThirdPartMaterialREST.OracleInstance.ParameterExecuteDataSet(sql1, getInDbParameter(vbillcodeArray), CommandType.Text, ref resultMessage);
                if (dataset == null || dataset.Tables[0].Rows.Count == 0)
                {
                    result.ResultCode = -100;
                    result.ResultMessage = resultMessage;
                    return result;
                }
                int AssistNum = 0;
                int ShouldAssistNum = 0;
                // Quantities of consecutive rows with the same slip and the same non-empty
                // material are summed, and only the last row of each run is saved with the totals.
                // Example: rows (B1,m1,should 2,assist 2), (B1,m1,3,1), (B1,m2,1,1) save two
                // lines: m1 with 5 and 3, then m2 with 1 and 1.
                for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
                {
                    DataRow currentRow = dataset.Tables[0].Rows[i];
                    string currentCode = DBTool.ToString(currentRow["CMATERIALOID"]);
                    string currentVbillCode = DBTool.ToString( currentRow["VBILLCODE"]);
                    string nextCode = "";
                    string nextVbillCode = "";
                    // The last row has no successor, so the next values stay empty and that row is
                    // always saved.
                    if (i != dataset.Tables[0].Rows.Count - 1)
                    {
                        nextCode = DBTool.ToString(dataset.Tables[0].Rows[i + 1]["CMATERIALOID"]);
                        nextVbillCode = DBTool.ToString(dataset.Tables[0].Rows[i + 1]["VBILLCODE"]);
                    }

                    int curShouldAssistNum;
                    int curAssistNum;
                    // TryParse leaves 0 when the text is empty or not a whole number, so decimal
                    // text such as "2.5" also counts as 0.
                    int.TryParse(DBTool.ToString(currentRow["NSHOULDASSISTNUM"]), out curShouldAssistNum);
                    int.TryParse(DBTool.ToString(currentRow["NASSISTNUM"]), out curAssistNum);
                    ShouldAssistNum += curShouldAssistNum;
                    AssistNum = AssistNum + curAssistNum; ;

                    // A row with an empty material id is never merged, even when its neighbour
                    // also has no material id.
                    if (!string.IsNullOrEmpty(currentCode) && currentCode == nextCode && currentVbillCode == nextVbillCode)
                    {
                        continue;
                    }
                    // All fields except the two summed quantities come from the last row of the
                    // run, so values such as CROWNO or NCOSTMNY from earlier rows of the run are
                    // not stored.
                    FlowNodeMeta meta = new FlowNodeMeta();
                    List<TableValue> values = new List<TableValue>();
                    meta.Values = values;
                    values.Add(new TableValue("VBILLCODE", DBTool.ToString(currentRow["VBILLCODE"])));
                    values.Add(new TableValue("CREATOR", DBTool.ToString(currentRow["CREATOR"])));
                    values.Add(new TableValue("CREATORNAME", DBTool.ToString(currentRow["CREATORNAME"])));
                    values.Add(new TableValue("BILLMAKER", DBTool.ToString(currentRow["BILLMAKER"])));
                    values.Add(new TableValue("BILLMAKERNAME", DBTool.ToString(currentRow["BILLMAKERNAME"])));
                    values.Add(new TableValue("DBILLDATE", DBTool.ToString(currentRow["DBILLDATE"])));
                    values.Add(new TableValue("CREATIONTIME", DBTool.ToString(currentRow["CREATIONTIME"])));
                    values.Add(new TableValue("MODIFIER", DBTool.ToString(currentRow["MODIFIER"])));
                    values.Add(new TableValue("MODIFIERNAME", DBTool.ToString(currentRow["MODIFIERNAME"])));
                    values.Add(new TableValue("APPROVER", DBTool.ToString(currentRow["APPROVER"])));
                    values.Add(new TableValue("APPROVERNAME", DBTool.ToString(currentRow["APPROVERNAME"])));
                    values.Add(new TableValue("CWAREHOUSEID", DBTool.ToString(currentRow["CWAREHOUSEID"])));
                    values.Add(new TableValue("CWAREHOUSENAME", DBTool.ToString(currentRow["CWAREHOUSENAME"])));
                    values.Add(new TableValue("MODIFIEDTIME", DBTool.ToString(currentRow["MODIFIEDTIME"])));
                    values.Add(new TableValue("TAUDITTIME", DBTool.ToString(currentRow["TAUDITTIME"])));
                    values.Add(new TableValue("CTRANTYPEID", DBTool.ToString(currentRow["CTRANTYPEID"])));
                    values.Add(new TableValue("CTRANTYPENAME", DBTool.ToString(currentRow["CTRANTYPENAME"])));
                    values.Add(new TableValue("CDPTID", DBTool.ToString(currentRow["CDPTID"])));
                    values.Add(new TableValue("CDPTNAME", DBTool.ToString(currentRow["CDPTNAME"])));
                    values.Add(new TableValue("CBIZID", DBTool.ToString(currentRow["CBIZID"])));
                    values.Add(new TableValue("CBIZNAME", DBTool.ToString(currentRow["CBIZNAME"])));
                    values.Add(new TableValue("CWHSMANAGERID", DBTool.ToString(currentRow["CWHSMANAGERID"])));
                    values.Add(new TableValue("CWHSMANAGERNAME", DBTool.ToString(currentRow["CWHSMANAGERNAME"])));
                    values.Add(new TableValue("PK_ORG", DBTool.ToString(currentRow["PK_ORG"])));
                    values.Add(new TableValue("PK_ORGCODE", DBTool.ToString(currentRow["PK_ORGCODE"])));
                    values.Add(new TableValue("PK_ORGNAME", DBTool.ToString(currentRow["PK_ORGNAME"])));
                    values.Add(new TableValue("CGENERALHID", DBTool.ToString(currentRow["CGENERALHID"])));
                    values.Add(new TableValue("CROWNO", DBTool.ToString(currentRow["CROWNO"])));
                    values.Add(new TableValue("DBIZDATE", DBTool.ToString(currentRow["DBIZDATE"])));
                    values.Add(new TableValue("CMATERIALOID", DBTool.ToString(currentRow["CMATERIALOID"])));
                    values.Add(new TableValue("MATERIALCODE", DBTool.ToString(currentRow["MATERIALCODE"])));
                    values.Add(new TableValue("MATERIALNAME", DBTool.ToString(currentRow["MATERIALNAME"])));
                    values.Add(new TableValue("MATERIALSPEC", DBTool.ToString(currentRow["MATERIALSPEC"])));
                    values.Add(new TableValue("MATERIALTYPE", DBTool.ToString(currentRow["MATERIALTYPE"])));
                    values.Add(new TableValue("CASTUNITID", DBTool.ToString(currentRow["CASTUNITID"])));
                    values.Add(new TableValue("CASTUNITNAME", DBTool.ToString(currentRow["CASTUNITNAME"])));
                    values.Add(new TableValue("CPROJECTID", DBTool.ToString(currentRow["CPROJECTID"])));
                    values.Add(new TableValue("CPROJECTNAME", DBTool.ToString(currentRow["CPROJECTNAME"])));
                    values.Add(new TableValue("NSHOULDASSISTNUM", ShouldAssistNum.ToString()));
                    values.Add(new TableValue("NASSISTNUM", AssistNum.ToString()));
                    values.Add(new TableValue("NCOSTPRICE", DBTool.ToString(currentRow["NCOSTPRICE"])));
                    values.Add(new TableValue("NCOSTMNY", DBTool.ToString(currentRow["NCOSTMNY"])));
                    values.Add(new TableValue("VSERIALCODE", DBTool.ToString(currentRow["VSERIALCODE"])));
                    values.Add(new TableValue("VNOTEBODY", DBTool.ToString(currentRow["VNOTEBODY"])));
                    values.Add(new TableValue("VBDEF10", DBTool.ToString(currentRow["VBDEF10"])));
                    values.Add(new TableValue("VBDEF8", DBTool.ToString(currentRow["VBDEF8"])));
                    values.Add(new TableValue("VBDEF8NAME", DBTool.ToString(currentRow["VBDEF8NAME"])));
                    values.Add(new TableValue("VBDEF11", DBTool.ToString(currentRow["VBDEF11"])));
                    // Adds the work-order number column that getBindedVbillcode and the unbind
                    // update both filter on.
                    values.Add(new TableValue("工单编号", caseNo));
                    // The returned row count is appended to DataList for each saved line. Its out
                    // arguments overwrite resultMessage and msg on every call, so after the loop
                    // msg holds what the last call returned.
                    int rows = flowOper.SaveTableDataAndSyncInfo(YWTbanleName, eventCode, eventTableName, meta, out resultMessage, out msg);
                    result.DataList.Add(rows);
                    // The counters are reset only after a save, so the next run starts from zero.
                    AssistNum = 0;
                    ShouldAssistNum = 0;
                }
                // The success text is appended whatever row counts the individual saves returned.
                msg = msg + "新增成功" + "\n";
            }
            else
            {
                msg = msg + "无新增" + "\n";
            }

            if (!string.IsNullOrEmpty(unbindCodes))
            {
                //如果有解绑的物资则进行解绑
                DbInClauseParam<string> param2 = new DbInClauseParam<string>(unbindCodes.Split(',').ToList(), "");
                // Unbinding is a soft delete: the flag column is set to 1 and the rows stay in
                // place. getBindedVbillcode lists only rows whose flag is null, so unbound slips
                // drop out of its list.
                List<DbParam> dbParam = new List<DbParam>();
                dbParam.AddRange(param2.ToDbParamList());
                dbParam.Add(new DbParam("caseNo", caseNo));
                string sql = string.Format("update {0} set 是否删除 = 1 where VBILLCODE in ( {1}) and 工单编号= @caseNo", YWTbanleName, param2.ParamsInSql());
                // Runs on the local database helper with '@' placeholders, unlike the ':'
                // placeholders used for Oracle.
                int rel = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref resultMessage, dbParam);
                // When no row is affected, the text appended is whatever resultMessage holds,
                // which after a save step may be text from the last save call.
                if (rel > 0)
                {
                    msg = msg + "解绑成功";
                }
                else
                {
                    msg = msg + resultMessage;
                }
            }
            // Code 200 is returned even when the unbind updated nothing; the outcome appears only
            // in the message text.
            result.ResultCode = 200;
            result.ResultMessage = msg;
            return result;
        }

        /// <summary>
        /// 获取物资单据详细信息
        /// </summary>
        /// <param name="cgeneralhid"></param>
        /// <returns></returns>
        public ResultData<MaterialInfo> getMaterailInfos(
                    string cgeneralhid)
        {
            ResultData<MaterialInfo> result = new ResultData<MaterialInfo>();
            string errorMsg = "";
            result.ResultMessage = "";
            // -100 covers a query failure or no rows; -101 is returned for a missing id.
            result.ResultCode = -100;


            if (string.IsNullOrEmpty(cgeneralhid))
            {
                result.ResultMessage = "cgeneralhid 不能为空";
                result.ResultCode = -101;
                return result;
            }
            try
            {

                string sql1 = string.Format("select B.* from {0}VM_IC_MATERIAL_B B  where CGENERALHID = : CGENERALHID", dbName);
                DbParameter[] paramArray = { new OracleParameter(":CGENERALHID", cgeneralhid) };

                DataSet dataSet = Code.Common.SXThirdPartMaterialREST.OracleInstance.ParameterExecuteDataSet(sql1, paramArray, CommandType.Text, ref errorMsg);
                // No rows is treated like a failure: the result is -100 with errorMsg, which is
                // empty when the query itself succeeded.
                if (dataSet == null || dataSet.Tables[0].Rows.Count == 0)
                {
                    result.ResultMessage = errorMsg;
                    return result;
                }
                List<MaterialInfo> materialList = new List<MaterialInfo>();
                foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                {
                    MaterialInfo material = new MaterialInfo();
                    material.cgeneralhid = DBTool.ToString(dataRow["CGENERALHID"]);
                    material.crowno = DBTool.ToString(dataRow["CROWNO"]);
                    material.dbizdate = DBTool.ToString(dataRow["DBIZDATE"]);
                    material.cmaterialoid = DBTool.ToString(dataRow["CMATERIALOID"]);
                    material.materialcode = DBTool.ToString(dataRow["MATERIALCODE"]);
                    material.materialname = DBTool.ToString(dataRow["MATERIALNAME"]);
                    material.materialspec = DBTool.ToString(dataRow["MATERIALSPEC"]);
                    material.materialtype = DBTool.ToString(dataRow["MATERIALTYPE"]);
                    material.castunitid = DBTool.ToString(dataRow["CASTUNITID"]);
                    material.castunitname = DBTool.ToString(dataRow["CASTUNITNAME"]);
                    material.cprojectid = DBTool.ToString(dataRow["CPROJECTID"]);
                    material.cprojectname = DBTool.ToString(dataRow["CPROJECTNAME"]);
                    material.nshouldassistnum = DBTool.ToString(dataRow["NSHOULDASSISTNUM"]);
                    material.nassistnum = DBTool.ToString(dataRow["NASSISTNUM"]);
                    material.ncostprice = DBTool.ToString(dataRow["NCOSTPRICE"]);
                    material.ncostmny = DBTool.ToString(dataRow["NCOSTMNY"]);
                    material.vserialcode = DBTool.ToString(dataRow["VSERIALCODE"]);
                    material.vnotebody = DBTool.ToString(dataRow["VNOTEBODY"]);
                    material.vbdef10 = DBTool.ToString(dataRow["VBDEF10"]);
                    material.vbdef8 = DBTool.ToString(dataRow["VBDEF8"]);
                    material.vbdef8name = DBTool.ToString(dataRow["VBDEF8NAME"]);
                    material.vbdef11 = DBTool.ToString(dataRow["VBDEF11"]);
                    materialList.Add(material);
                }
                result.ResultCode = 200;
                result.DataList = materialList;
            }
            catch (Exception ex)
            {
                result.ResultMessage = ex.Message;
            }
            return result;

        }
        #endregion

        #region 供方法 调用的 一些小工具
        /// <summary>
        /// Builds one shared helper from connString on first access and reuses it afterwards; later
        /// constructors reassign connString but do not rebuild the helper.
        /// </summary>
        public static DatabaseHelper OracleInstance
        {
            get
            {
                if (oracleInstance == null)
                {
                    oracleInstance = new DatabaseHelper("ORACLE", connString);
                }
                return oracleInstance;
            }
        }

        private static DatabaseHelper oracleInstance = null;
        /// <summary>
        /// Joins the items with commas and no trailing separator; a null or empty list gives "".
        /// Example: ["B1","B2","B3"] gives "B1,B2,B3".
        /// </summary>
        private string ListToString(List<string> list)
        {
            string msg = "";
            if (list == null || list.Count == 0)
                return msg;
            for (int i = 0; i < list.Count; i++)
            {
                if (i == list.Count - 1)
                {
                    msg = msg + list[i];
                }
                else
                {
                    msg = msg + list[i] + ",";
                }
            }
            return msg;
        }

        /// <summary>
        /// Names parameters :pram0, :pram1 and so on by position to match the placeholders from
        /// getSqlIn, so both must be called with the same count.
        /// </summary>
        private DbParameter[] getInDbParameter(string[] vs)
        {
            DbParameter[] param = new DbParameter[vs.Length];
            for (int i = 0; i < vs.Length; i++)
            {
                OracleParameter oracleParam = new OracleParameter(string.Format(":pram{0}", i), vs[i]);
                param[i] = oracleParam;
            }
            return param;
        }

        /// <summary>
        /// Example: 3 gives ":pram0,:pram1,:pram2" after Substring removes the last comma. A count
        /// of 0 would throw ArgumentOutOfRangeException, but the caller passes the split of a
        /// non-empty string, which has at least one element.
        /// </summary>
        private string getSqlIn(int inCount)
        {
            string sql = "";
            for (int i = 0; i < inCount; i++)
            {
                sql += string.Format(":pram{0},", i);
            }
            return sql.Substring(0, sql.Length - 1);
        }

        /// <summary>
        /// 查询案件对应的已绑定物资
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        private List<string> getBindedVbillcode(string caseNo, out string msg)
        {
            // Returns null with a prefixed message when the query fails; otherwise returns the
            // distinct codes in first-seen order, or an empty list when nothing is bound. Rows
            // whose flag is set to 1 are excluded.
            msg = "";
            List<string> rel = new List<string>();
            List<DbParam> param = new List<DbParam>();
            param.Add(new DbParam("caseNo", caseNo));
            string sql = string.Format("select ID,VBILLCODE from {0}  where 工单编号= @caseNo and 是否删除 is null", YWTbanleName);

            System.Data.DataTable dataTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out msg, param);

            if (dataTable == null)
            {
                msg = "查询已绑定数据失败：" + msg;
                return null;
            }
            if (dataTable != null && dataTable.Rows != null && dataTable.Rows.Count > 0)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    string code = DBTool.ToString(dataTable.Rows[i]["VBILLCODE"]);
                    // Duplicates are skipped because the save step writes one row per merged
                    // material line, so a slip with several materials appears several times for
                    // the same work order.
                    if (!rel.Contains(code))
                    {
                        rel.Add(code);
                    }
                }
            }
            return rel;

        }
        #endregion


    }
}
