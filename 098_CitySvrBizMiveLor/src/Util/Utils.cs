/*
 * Shared data-access helpers for the work-order modules. One group builds SQL text for queries and
 * updates, passing free-text values through EscapeSql. Another group runs stored procedures
 * through Robot.DatabaseHelper and turns the first result table into a ResultDataTable whose
 * DataList holds one JSON string; these report ResultCode Succeed, SelectEmpty or Fail instead of
 * throwing. The rest are small utilities: role-to-company matching, workflow step lookups, an HTTP
 * GET wrapper, image-to-Base64 conversion and a daily log file.
 */
using System;
using Robot;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CitySvr_Biz_MiveLor.Util
{
    class Utils
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so the value stays inside a quoted SQL literal, e.g. it's
            // becomes it''s; null gives an empty string. Only text placed between quotes goes
            // through here.
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// 获取调度之后的工单状态SQL
        /// </summary>
        /// <param name="ae"></param>
        /// <returns></returns>
        public static string GetUpdateSqlForAssign(CitySvr_Biz_MiveLor.Entity.AssignEntity ae)
        {
            // Maps the dispatch result to the new order status: ae.state 2 gives 3, any other
            // value gives 2. The update also marks the order as looked at and stores the dispatch
            // time as lookTime.
            int state = 2;// 调度成功1为成功 2为失败
            if (ae.state == 2) {//若为调度失败
                state = 3;
            }
            string sql = "update [CIV_GD_WX_CASELIST] set [工单状态]=" + state + " , isLook=1 ,lookTime='"+EscapeSql(Convert.ToString(ae.dispatchTime))+"' where id=" + ae.GDID;
            return sql;
        }
        /// <summary>
        /// 获取等待调度的工单SQL
        /// </summary>
        /// <param name="role"></param>
        /// <param name="level"></param>
        /// <param name="departCode"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static string GetWaitGDSql(string role,string level,string departCode,string uid)
        {
            // The company matched from the role restricts orders to those whose current handler
            // text contains it.
            string wxdw = GetCompany(role);
            string sql = "SELECT * FROM CIV_GD_WX_CASELIST where [当前受理人员] like '%" + wxdw + "%' and ";
            
            if (level == "1")//处理级别1级为维修点管理员
            {
                sql += "工单状态=1";
            }
            else//维修人
            {
                // For any level other than "1" the whole query is replaced. The company filter
                // built above is dropped, and orders in status 2 are joined to their OPERTYPE 0
                // log rows, whose time and memo are returned as isLook, lookTime, 派遣时间 and 派遣备注.
                sql = "SELECT  GD.[id] ,GD.[EVENTSOURCE] ,GD.[EVENTID],GD.[CASENO] ,GD.[工单状态] ,GD.[片区管理员],GD.[信息编号],GD.[登录站点],GD.[接报日期],GD.[处理级别],GD.[当前受理人员] ,GD.[上报人] ,GD.[联系电话] ,GD.[手机号码] ,GD.[反映单位],GD.[反映类别],GD.[反映内容] ,GD.[反映来源],GD.[反映形式],GD.[信息性质],GD.[发生时间] ,GD.[发生地址] ,OPER.[ISOPER] as isLook ,OPER.OPERTIME as lookTime ,GD.[工单接收时间] ,GD.[是否存在],GD.[打印情况] ,OPER.OPERTIME 派遣时间,OPER.OPERMEMO as 派遣备注 FROM CIV_GD_WX_CASELIST as GD inner join [CIZ_GD_OPERLOG] as OPER on GD.id=OPER.GDID  where GD.工单状态=2 and OPER.OPERTYPE=0";
            }
            return sql;
        }
        /// <summary>
        /// 获取区县长或区县员SQL
        /// </summary>
        /// <param name="role"></param>
        /// <param name="level"></param>
        /// <param name="departCode"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static string GetQXZOrQXYsSql(string role,string level, string departCode,string uid) { 
            string sql="";
            // Level "1" lists the child groups of the user's department: codes that start with
            // departCode but are not equal to it. For example, departCode 420 matches 42001 and
            // 42002 but not 420 itself.
            if (level=="1") {   //表示当前用户为区县长  (RepaireObjectName对象名称)
                sql = "select 机构ID as RepaireObjectID, 名称 as RepaireObjectName from [FLOW_GROUPS] where 编码 like '" + EscapeSql(departCode) + "%' and 编码!='" + EscapeSql(departCode) + "'";
            }else{   //当前用户为区县员
                string wxdw = GetCompany(role);
                // Otherwise lists the users of the department's group, minus the users of the
                // group whose name contains the company and 站长. EXCEPT also removes duplicate
                // rows.
                sql = @"  select [用户ID] as RepaireObjectID,[名称] as RepaireObjectName from [FLOW_USERS] where [用户ID] in (select [用户ID] from FLOW_USER_ROLE where [机构ID]=(select 机构ID as RepairePointID from [FLOW_GROUPS] where [编码]='"+EscapeSql(departCode)+"'))"+
" except "+
" select [用户ID] as RepaireObjectID,[名称] as RepaireObjectName from [FLOW_USERS] where [用户ID] in (select [用户ID] from FLOW_USER_ROLE where [机构ID]=(select 机构ID as RepairePointID from [FLOW_GROUPS] where 名称 like '%" + wxdw + "%站长%'))";
            }
            return sql;
        }
        /// <summary>
        /// 获取区县所属的所有站长
        /// </summary>
        /// <param name="QXZID"></param>
        /// <returns></returns>
        public static System.Data.DataTable GetSomeQXZAllZZ(int QXZID)
        {
            string err = "";
            System.Data.Common.DbParameter dbp1 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("QXZID");
            dbp1.Value = QXZID;
            System.Data.Common.DbParameter[] ps = new System.Data.Common.DbParameter[1] { dbp1 };
            // Runs the procedure with the single QXZID parameter; only the first result table is
            // used.
            System.Data.DataSet ds = Robot.DatabaseHelper.Instance.ParameterExecuteDataSet("Gd_getsomeqxzzz", ps, System.Data.CommandType.StoredProcedure, out err);
            // A reported error or a missing DataSet gives null, which GetUnderTakeMan turns into
            // an empty string.
            if (string.IsNullOrEmpty(err) && ds != null && ds.Tables != null)
            {
                return ds.Tables[0];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获取指派给二个区县站长的活动id/用户id
        /// </summary>
        /// <returns></returns>
        public static string GetUnderTakeMan(int nextActitveID, int QXZID)
        {//获取指派给二个区县站长的活动id/用户id

            //传进来的调度用户必须是区县长 不然默认给两个区县的站长;
            //方法内部再做判断其他角色  应在属于他的站点范围内调度
            System.Data.DataTable dt = GetSomeQXZAllZZ(QXZID);
            if (dt == null)
            {
                return "";
            }
            List<string> stringList = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Data.DataRow dr = dt.Rows[i];
                // Each row becomes an activity/user pair. For example, activity 7 with users 5 and
                // 9 yields "7/5,7/9"; an empty table yields an empty string.
                stringList.Add(nextActitveID + "/" + dr["用户ID"]);
            }
            return string.Join(",", stringList.ToArray());
        }
        /// <summary>
        ///  获取某一工单的所有点位信息
        /// </summary>
        /// <param name="GDID"></param>
        /// <param name="level"></param>
        /// <param name="departCode"></param>
        /// <returns></returns>
        //根据工单服务器ID获取点位信息
        public static string GetTaskPointSql(int GDID, string level, string departCode)
        {
            string sql = "";
            // Level "1" sees every task point of the order. Any other level only sees points
            // dispatched through CIV_EVENT_TASKDISPATCH to the group whose code equals departCode.
            if (level == "1")//区县长/员查看
            {
                sql = "SELECT * FROM CIV_GD_TaskPoint where GDID=" + GDID;
            }
            else//维修点管理员/维修人查看
            {
                sql = "select Task.* from [CIV_GD_TaskPoint] as Task inner join [CIV_EVENT_TASKDISPATCH] as taskDispatch on taskDispatch.[TaskID]=Task.ID where taskDispatch.[DisPatchToID]=(select [机构ID] from [FLOW_GROUPS] where [编码]='" + EscapeSql(departCode) + "') and Task.[GDID]="+GDID;
            }
            return sql;
        }
        /// <summary>
        /// Builds the plain list query for a role: orders whose current handler contains the role's
        /// company. It selects status 1 for level "1" and status 2 for any other level, including
        /// null.
        /// </summary>
        public static string GetSql(string role, string level)
        {
            string wxdw = GetCompany(role);


            string sql = "SELECT * FROM CIV_GD_WX_CASELIST where [当前受理人员] like '%" + wxdw + "%' and ";
            //if you are 维修点管理员 you can see your gd`s which`status is 1 and else you are 维修人员
            if (level == "1")
            {
                sql += "工单状态=1";
            }
            else 
            {
                sql += "工单状态=2";
            }
            return sql;
        }

        /// <summary>
        /// 获取公司名称
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public static string GetCompany(string role) {
            // Checks entries 1 to 4 in order and returns the first one contained in role, so a
            // role containing two of them gets the earlier entry. If none matches, entry 0 is the
            // fallback. A null role throws NullReferenceException.
            string[] RepairePointArray = new string[] { "给排水", "萨德", "霞辉", "绿玉", "帝豪" };//公司名称
            if (role.Contains(RepairePointArray[1])) {
                return RepairePointArray[1];
            }
            if (role.Contains(RepairePointArray[2])) {
                return RepairePointArray[2];
            }
            if (role.Contains(RepairePointArray[3]))
            {
                return RepairePointArray[3];
            }
            if (role.Contains(RepairePointArray[4]))
            {
                return RepairePointArray[4];
            }
            return RepairePointArray[0];
        }

        /// <summary>
        /// 调用非带返回值存储过程
        /// </summary>
        /// <param name="ProcName">存储过程名称</param>
        /// <param name="ps">输入输出参数集合</param>
        /// <returns></returns>
        public static CityServer.Lawer.ResultDataTable EXECProc(string ProcName, params System.Data.Common.DbParameter[] ps)
        {
            CityServer.Lawer.ResultDataTable ret = new CityServer.Lawer.ResultDataTable();
            try
            {
                string err = "";
                System.Data.DataSet ds = Robot.DatabaseHelper.Instance.ParameterExecuteDataSet(ProcName, ps, System.Data.CommandType.StoredProcedure, out err);
                // A non-empty err is turned into an exception so that the one catch block builds
                // the Fail result. Every ResultDataTable helper below uses the same pattern.
                if (!string.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }
                


                //没有返回结果
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    ret.ResultCode = (int)Robot.ResultCodeType.SelectEmpty;
                    ret.ResultMessage = "不需要获取数据，仅执行存储过程，成功！";
                    return ret;
                }
                // Total is the row count of the first table; any further result sets are ignored.
                ret.Total = ds.Tables[0].Rows.Count;
                ret.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]));
                ret.ResultCode = (int)Robot.ResultCodeType.Succeed;
                ret.ResultMessage = (int)Robot.ResultCodeType.Succeed + "。" + "获取工单成功";
                return ret;
            }
            catch (Exception ec)
            {
                ret.ResultCode = (int)Robot.ResultCodeType.Fail;
                ret.ResultMessage =  "异常可能原因:\n" + ec.Message;
                return ret;
            }
        }
        
        /// <summary>
        ///  通用存储查询 返回字典给JS
        /// </summary>
        /// <param name="ProcName">存储名字</param>
        /// <param name="ps">存储参数</param>
        /// <returns></returns>
        public static CityServer.Lawer.ResultDataTable GetByProc(string ProcName,params System.Data.Common.DbParameter[] ps) 
        {
            CityServer.Lawer.ResultDataTable ret = new CityServer.Lawer.ResultDataTable();
            try 
            {
                string err = "";
                System.Data.DataSet ds = Robot.DatabaseHelper.Instance.ParameterExecuteDataSet(ProcName, ps, System.Data.CommandType.StoredProcedure, out err);
                if (!string.IsNullOrEmpty(err)) 
                {
                    throw new Exception(err);
                }
                //没有返回结果
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    ret.ResultCode = (int)Robot.ResultCodeType.SelectEmpty;
                    ret.ResultMessage = "没有查询到工单";
                    return ret;
                }
                    ret.Total = ds.Tables[0].Rows.Count;
                    // Newtonsoft serializes a DataTable as a JSON array of objects keyed by column
                    // name.
                    ret.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]));
                ret.ResultCode = (int)Robot.ResultCodeType.Succeed;
                ret.ResultMessage = (int)Robot.ResultCodeType.Succeed + "。" + "获取工单成功";
                return ret;
            }
            catch (Exception ec) {
                ret.ResultCode = (int)Robot.ResultCodeType.Fail;
                ret.ResultMessage = "异常可能原因:\n"+ec.Message;
                return ret;
            }
        }
        /// <summary>
        ///  通用存储查询 返回字典给JS
        /// </summary>
        /// <param name="ProcName">存储名字</param>
        /// <param name="ps">存储参数</param>
        /// <returns></returns>
        public static CityServer.Lawer.ResultDataTable GetByProc(string ProcName, string filterDisct, params System.Data.Common.DbParameter[] ps)
        {
            CityServer.Lawer.ResultDataTable ret = new CityServer.Lawer.ResultDataTable();
            try
            {
                string err = "";
                System.Data.DataSet ds = Robot.DatabaseHelper.Instance.ParameterExecuteDataSet(ProcName, ps, System.Data.CommandType.StoredProcedure, out err);
                if (!string.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }
                //没有返回结果
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    ret.ResultCode = (int)Robot.ResultCodeType.SelectEmpty;
                    ret.ResultMessage = "没有查询到工单";
                    return ret;
                }
                //过滤是否有重复行
                System.Data.DataTable src = ds.Tables[0];
                // Total counts rows before duplicates are removed, so it can be larger than the
                // number of rows in the serialized table.
                ret.Total = src.Rows.Count;
               
                // The table has at least one row here, which ExceptRepeatRowByOneField needs
                // because CopyToDataTable throws on an empty sequence.
                System.Data.DataTable dt = ExceptRepeatRowByOneField(src,out err);
                ret.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
               
                ret.ResultCode = (int)Robot.ResultCodeType.Succeed;
                ret.ResultMessage = (int)Robot.ResultCodeType.Succeed + "。" + "获取工单成功";
                return ret;
            }
            catch (Exception ec)
            {
                ret.ResultCode = (int)Robot.ResultCodeType.Fail;
                ret.ResultMessage = "异常可能原因:\n" + ec.Message;
                return ret;
            }
        }
        /// <summary>
        ///  过滤datatable指定字段重复的项 仅取其一
        /// </summary>
        /// <param name="dt">指定datatable</param>
        /// <param name="err">传出错误</param>
        /// <param name="field">指定字段 默认:ID0</param>
        /// <returns>返回成功:过滤后的datatable 返回失败:错误NULL</returns>
        public static System.Data.DataTable ExceptRepeatRowByOneField(System.Data.DataTable dt, out string err, string field = "ID0") 
        {
            try
            {
                err = "";
                // Distinct keeps the first row of each group that DataTableRowCompare reports as
                // equal, in the original order. CopyToDataTable then builds a new table with the
                // source's columns.
                return dt.AsEnumerable().Distinct(new DataTableRowCompare()).CopyToDataTable();
            }
            catch (Exception ec)
            {
                // Any exception ends here, including the InvalidOperationException that
                // CopyToDataTable raises for an empty input; err gets the message and the result
                // is null.
                err = ec.Message;
                return null;
            }
        }

        /// <summary>
        /// Paged variant of GetByProc: DataList holds only the current page, while Total holds the
        /// overall count.
        /// </summary>
        public static CityServer.Lawer.ResultDataTable GetByProcForPageBehind(string ProcName, params System.Data.Common.DbParameter[] ps)
        {
            CityServer.Lawer.ResultDataTable ret = new CityServer.Lawer.ResultDataTable();
            try
            {
                string err = "";
                System.Data.DataSet ds = Robot.DatabaseHelper.Instance.ParameterExecuteDataSet(ProcName, ps, System.Data.CommandType.StoredProcedure, out err);
                if (!string.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }
                //没有返回结果
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    ret.ResultCode = (int)Robot.ResultCodeType.SelectEmpty;
                    ret.ResultMessage = "没有查询到工单";
                    return ret;
                }
                // Total comes from the first cell of the second result set, so the procedure must
                // return the page rows first and a count second. If the second set is missing, the
                // IndexOutOfRangeException is caught and the call reports Fail.
                ret.Total = Convert.ToInt32(ds.Tables[1].Rows[0][0]);
                ret.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]));
                ret.ResultCode = (int)Robot.ResultCodeType.Succeed;
                ret.ResultMessage = (int)Robot.ResultCodeType.Succeed + "。" + "获取工单成功";
                return ret;
            }
            catch (Exception ec)
            {
                ret.ResultCode = (int)Robot.ResultCodeType.Fail;
                ret.ResultMessage = "异常可能原因:\n" + ec.Message;
                return ret;
            }
        }

        /// <summary>
        /// Returns the first result table, or a new empty DataTable on any failure: a reported
        /// error, a null DataSet or a DataSet with no tables. The error itself is not passed on.
        /// </summary>
        public static System.Data.DataTable GetTableByProc(string ProcName, params System.Data.Common.DbParameter[] ps)
        {
            System.Data.DataTable ret = new System.Data.DataTable();
            try
            {
                string err = "";
                System.Data.DataSet ds = Robot.DatabaseHelper.Instance.ParameterExecuteDataSet(ProcName, ps, System.Data.CommandType.StoredProcedure, out err);
                if (!string.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }
                return ds.Tables[0];
                
            }
            catch (Exception ex) {
                return ret;
            }
        }
        /// <summary>
        /// 获取数据表
        /// </summary>
        /// <param name="ProcName">存储过程名</param>
        /// <param name="filterDisct">是否过滤(true:过滤 并不出现重复ID0/false:不过滤)</param>
        /// <param name="err">错误</param>
        /// <param name="ps">参数</param>
        /// <returns>返回执行成功的数据表 反之返回空数据表</returns>
        public static System.Data.DataTable GetTableByProc(string ProcName,string filterDisct,out string err, params System.Data.Common.DbParameter[] ps)
        {
            System.Data.DataTable ret = new System.Data.DataTable();
            try
            {
                System.Data.DataSet ds = Robot.DatabaseHelper.Instance.ParameterExecuteDataSet(ProcName, ps, System.Data.CommandType.StoredProcedure, out err);
                if (!string.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }
                ret = ds.Tables[0];
                // Deduplication runs only when filterDisct is non-empty (any text, not just
                // "true") and there is at least one row, since CopyToDataTable cannot build from
                // an empty sequence.
                if (!string.IsNullOrEmpty(filterDisct) && ret.Rows.Count>0)
                {
                    System.Data.DataTable dt = ExceptRepeatRowByOneField(ret, out err);
                    // If deduplication fails, the unfiltered table is returned, but err still
                    // holds the deduplication message. A non-empty err therefore does not always
                    // mean the table is empty.
                    if (string.IsNullOrEmpty(err))
                    {
                        return dt;
                    }
                }
                return ret;
            }
            catch (Exception ec)
            {
                // On failure err gets the message and the empty table created above is returned.
                err=ec.Message;
                return ret;
            }
        }

        /// <summary>
        /// Unlike the helpers above it has no catch, so a reported error is thrown to the caller.
        /// Only aaData of the JqTable is filled.
        /// </summary>
        public static Module.JqTable GetByProcpagination(string ProcName, params System.Data.Common.DbParameter[] ps)
        {
            Module.JqTable ret = new Module.JqTable();
            string err = "";
            System.Data.DataSet ds = Robot.DatabaseHelper.Instance.ParameterExecuteDataSet(ProcName, ps, System.Data.CommandType.StoredProcedure, out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            ret.aaData = Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]);
            return ret;
        }


        /// <summary>
        /// Runs raw SQL text. There is no empty-result branch, so an empty table still gives
        /// Succeed, and Total is not set.
        /// </summary>
        public static CityServer.Lawer.ResultDataTable GetBySql(string sql)
        {
            CityServer.Lawer.ResultDataTable ret = new CityServer.Lawer.ResultDataTable();
            try
            {
                string err = "";
                System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                if (!string.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }
                ret.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
                ret.ResultCode = (int)Robot.ResultCodeType.Succeed;
                ret.ResultMessage = (int)Robot.ResultCodeType.Succeed + "。" + "获取所有工单成功";
                return ret;
            }
            catch (Exception ec)
            {
                ret.ResultCode = (int)Robot.ResultCodeType.Fail;
                ret.ResultMessage =  "异常可能原因:\n" + ec.Message;
                return ret;
            }
        }
        /// <summary>
        /// 获取记录派遣的SQL
        /// </summary>
        /// <param name="ae"></param>
        /// <returns></returns>
        public static string GetRecordAssignSql(CitySvr_Biz_MiveLor.Entity.AssignEntity ae)
        {
            // Log row for a dispatch: OPERTYPE is always 1 and EXIST 1. Time and memo go through
            // EscapeSql, while the numeric ids are written as numbers.
            return "insert into [CIZ_GD_OPERLOG] (GDID,OPERID,OPERTYPE,OPERTIME,OPERMEMO,EXIST) values(" + ae.GDID + "," + ae.dispatchPeopleID + ",1,'" + EscapeSql(Convert.ToString(ae.dispatchTime)) + "','" + EscapeSql(Convert.ToString(ae.dispatchMemo)) + "',1)";
        }
        /// <summary>
        /// 获取插入派遣日志信息
        /// </summary>
        /// <param name="ae"></param>
        /// <returns></returns>
        public static string GetInsertDispLogSql(CitySvr_Biz_MiveLor.Entity.AssignEntity ae)
        {
            // OPERTYPE records the outcome: 1 when the dispatch succeeded, 2 when ae.state is 2.
            // The new row starts with ISOPER 0.
            int bool_int = 1;//派遣成功
            if (ae.state == 2) {//如果deliverState为2则派遣失败
                bool_int = 2;
            }
            string insertSql = "insert into [CIZ_GD_OPERLOG](GDID,OPERID,OPERTYPE,OPERTIME,OPERMEMO,EXIST,ISOPER) values(" + ae.GDID + "," + ae.dispatchPeopleID + "," + bool_int + ",'" + EscapeSql(Convert.ToString(ae.dispatchTime)) + "','" + EscapeSql(Convert.ToString(ae.dispatchMemo)) + "',1,0)";
            // A second statement, after a semicolon, copies the same memo onto the order's
            // OPERTYPE 0 row. The string must run as one batch for both changes to happen.
            insertSql += "; update CIZ_GD_OPERLOG set OPERMEMO='"+EscapeSql(Convert.ToString(ae.dispatchMemo))+"' where GDID=" + ae.GDID + " and [OPERTYPE]=0";
            return insertSql;
        }
        /// <summary>
        /// 获取指派给区县站长的工单
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable GetAllUptoZBYActID(int uid, int GDID)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // Returns ID0 and case number of the flow-4 rows held by uid for the case number of
            // one task point of the order. The = comparison needs the subquery to yield at most
            // one value, which top(1) ensures.
            dt = Robot.DatabaseHelper.Instance.ExecuteDataTable("SELECT ID0,案件编号 FROM FLOWDOINGCASE WHERE [流程ID]=4 and [承办人ID]=" + uid + " and 案件编号 = (select top(1) CaseNo from CIV_GD_TaskPoint where GDID="+GDID+")");
            return dt;
        }
        /// <summary>
        /// 获取指派给维修点管理员的工单
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable GetAllUptoPGYActID(int uid, int GDID)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            // Like GetAllUptoZBYActID, but limited to activity 12 and matching every case number
            // of the order's task points through IN.
            dt = Robot.DatabaseHelper.Instance.ExecuteDataTable("SELECT ID0 FROM FLOWDOINGCASE WHERE [流程ID]=4 and [活动ID]=12 and [承办人ID]=" + uid + " and 案件编号 in (select CaseNo from CIV_GD_TaskPoint where GDID=" + GDID + ")");
            return dt;
        }
        /// <summary>
        /// 获取目前工单处理人
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static int GetCurGDZBYID(string caseNo){
            // Picks the newest (highest ID0) flow-4, activity-8 record for the case.
            // Convert.ToInt16 limits the id to -32768..32767, and a larger value raises
            // OverflowException.
            return Convert.ToInt16(Robot.DatabaseHelper.Instance.ExecuteScalar("select top(1) 承办人ID from [LANDFLOWGLOB] where 案件编号='"+EscapeSql(caseNo)+"' and [流程ID]=4 and [活动ID]=8 order by ID0 DESC"));
        }
        /// <summary>
        /// 获取工单查询sql
        /// </summary>
        /// <param name="address"></param>
        /// <param name="startTime"></param>
        /// <param name="handLevel"></param>
        /// <returns></returns>
        public static string GetQuerySql(string address, string startTime, string handLevel) {
            string str = "select * from CIV_GD_WX_CASELIST where ";
            bool addressFlag = string.IsNullOrEmpty(address);
            bool startTimeFlag = string.IsNullOrEmpty(startTime);
            bool handLevelFlag = string.IsNullOrEmpty(handLevel);
            // Every condition starts with "and"; the regex below removes only the first
            // occurrence, so the first condition present follows where directly.
            if (!addressFlag)
            {
                str += "and [发生地址] like '%" + EscapeSql(address) + "%' ";
            }
            if (!startTimeFlag)
            {
               str+="and convert(char(10),派遣时间,120) ='" + EscapeSql(startTime) + "'";
            }
            if (!handLevelFlag)
            {
                str+="and [处理级别]='" + EscapeSql(handLevel) + "' ";
            }


            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("and");
            if (reg.IsMatch(str))
            {
                // The base text contains no "and", so the first match is always a condition
                // prefix. For example, only handLevel "2" gives "...where  [处理级别]='2' ".
                str = reg.Replace(str, " ", 1);
            }

                // With no conditions the text ends in a bare where, so it is replaced by a query
                // without a WHERE clause.
                if (addressFlag && startTimeFlag && handLevelFlag)
                {
                    str = "select * from CIV_GD_WX_CASELIST";
                }
               
            return str;
        }
        /// <summary>
        /// Performs an HTTP GET of url and returns the body. On any failure the result is an empty
        /// string and err holds the message, so callers must check err to tell a failed call from
        /// an empty response.
        /// </summary>
        public static string InvokePDAOneService(string url, out string err)
        {
            string result = "";
            err = "";
            try
            {
                System.Net.WebClient wc = new System.Net.WebClient();
                result = wc.DownloadString(new Uri(url));
            }
            catch (Exception ec)
            {
                err = ec.Message;
            }
            return result;
        }
        /// <summary>
        /// 仅仅执行存储过程 IN
        /// </summary>
        /// <param name="ProcName"></param>
        /// <param name="ps"></param>
        /// <returns></returns>
        public static CityServer.Lawer.ResultWithoutData OnlyEXECPro(string ProcName, params System.Data.Common.DbParameter[] ps) 
        {
            CityServer.Lawer.ResultWithoutData ret = new CityServer.Lawer.ResultWithoutData();
            string err = "";
            // The helper takes a List, so the params array is copied into one.
            List<System.Data.Common.DbParameter> lstp = new List<System.Data.Common.DbParameter>(ps);
            Robot.DatabaseHelper.Instance.ParameterExecuteNoQuery(ProcName, lstp, System.Data.CommandType.StoredProcedure, ref err);
            if (string.IsNullOrEmpty(err))
            {
                ret.ResultCode = (int)Robot.ResultCodeType.Succeed;
            }
            else
            {
                ret.ResultCode = (int)Robot.ResultCodeType.Fail; 
            }
            // ResultMessage is the helper's error text, empty on success.
            ret.ResultMessage = err;
            return ret;
        }
        /// <summary>
        /// 图片转Base64字符串
        /// </summary>
        /// <param name="Imagefilename"></param>
        /// <returns></returns>
        public static string ImgToBase64String(string Imagefilename, out string err)
        {
            try
            {
                // Files are read from the upload folder under the server root. Every image is
                // re-encoded as PNG before Base64, whatever its original format.
                string path = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.RootPath + "/buffile/OutFiles/UpLoadFiles/" + Imagefilename;
               
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(path);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                bmp.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                byte[] bytes = new byte[memoryStream.Length];
                // The stream is rewound to the start before its bytes are copied out.
                memoryStream.Position = 0;
                memoryStream.Read(bytes, 0, (int)memoryStream.Length);
                memoryStream.Close();
                string result = Convert.ToBase64String(bytes);

                err = "";
                return result;
            }
            catch (Exception ec)
            {
                // Any failure, such as a missing file or an unreadable image, gives null with err
                // set.
                err = ec.Message;
                return null;
            }
        }
        
        /// <summary>
        /// 服务退回获取对应点位的id0
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="GDID"></param>
        /// <returns></returns>
        public static System.Data.DataTable GetBackID0(int uid, int GDID)
        {
            // Selects every ID0 held by uid across all case numbers attached to the order's task
            // points; the ints are formatted directly into the text.
            string sql = string.Format("select ID0 from [FLOWDOINGCASE] where [承办人ID]={0} and [案件编号] in(select CaseNo from [CIV_GD_TaskPoint] where GDID={1}) ",uid,GDID);
            return Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
        }
        
        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="msg"></param>
        public static void WriteLog(string msg)
        {
            // Each entry gets a yyyy-MM-dd HH:mm:ss timestamp prefix and a trailing newline.
            // Entries go to one file per day, named yyyyMMdd.log, in the logs folder under the
            // server root.
            msg = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + msg + Environment.NewLine;

            string logDir = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.RootPath + "\\CityInterface\\logs\\";

            // The directory is created on first use. Any I/O failure is swallowed, so logging
            // never makes the caller fail, and a lost entry leaves no trace.
            try
            {
                //创建目录
                if (!System.IO.Directory.Exists(logDir)) System.IO.Directory.CreateDirectory(logDir);

                //写文件
                System.IO.File.AppendAllText(logDir + DateTime.Now.ToString("yyyyMMdd") + ".log", msg);
            }
            catch { }
        }


    }
}
