/*
 * Builds Oracle SQL text for leak-detection and repair orders, valve-operation sheets, facility
 * maintenance orders and their budgets and payments. The text is run through three executors, each
 * of which opens a new Oracle connection from the configured connection string. GetQueryResult,
 * GetOpeResult and GetScalarObject only reach the database when the configured server type parses
 * as ORACLE; otherwise, and on any database error, they return null or -1 instead of throwing.
 * Query methods return the DataSet only when its first table has rows and null otherwise; update
 * methods return the affected-row count or -1; text-returning inserts give an empty string on
 * success and a message on failure. Single values are escaped with SqlText before they go between
 * quotes, while the many condition arguments are pasted in as raw SQL predicates, so callers must
 * supply that text ready to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OracleClient;
using System.Web;
using System.Web.Configuration;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data.Common;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// 数据库操作类
    /// </summary>
    public class DBOper
    {
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string ConStr
        {
            get
            {
                // The value is read through WatermeterCopyoutTool.GetInfoItem on every access and
                // nothing is cached, so each executor builds its connection from whatever the
                // configuration holds at that moment.
                return WatermeterCopyoutTool.GetInfoItem("DataSource", "ConnectionString");
            }
        }

        /// <summary>
        /// 数据库类型
        /// </summary>
        private static DBType DataType
        {
            get
            {
                // The type starts as UnKnown and stays UnKnown whenever reading or parsing the
                // configured text throws, for example when it is not an enum member name. The text
                // is upper-cased first, so "oracle" and "Oracle" both parse to ORACLE. Every
                // executor checks this property, and only ORACLE leads to a database call.
                DBType type = DBType.UnKnown;
                try
                {
                    //类型在DataSource节点添加DataServerType属性指定
                    type = (DBType)Enum.Parse(typeof(DBType), WatermeterCopyoutTool.GetInfoItem("DataSource", "DataServerType").ToString().ToUpper());
                }
                catch
                {
                    type = DBType.UnKnown;
                }
                return type;
            }
        }

        #region 数据库常用操作

        /// <summary>
        /// 获取数据操作结果
        /// </summary>
        /// <param name="condition">SQL语句</param>
        /// <returns>插入/更新/删除集</returns>
        public static int GetOpeResult(string condition)
        {
            // Returns the affected-row count from ExecuteNonQuery, or -1 when the server type is
            // not ORACLE or the statement throws. Most callers test the result with > 0, so for
            // them a statement that matched no rows looks the same as a failure.
            int result = -1;

            if (DataType == DBType.ORACLE)
            {
                // The connection is created outside the try, so an exception from the
                // OracleConnection constructor (for example a malformed connection string) leaves
                // this method and lands in the caller's own catch. Failures in Open or
                // ExecuteNonQuery are absorbed here instead. The using block disposes the
                // connection on every path.
                using (OracleConnection myCon = new OracleConnection(ConStr))
                {
                    try
                    {
                        myCon.Open();
                        // The statement runs exactly as given; callers escape each quoted value
                        // with SqlText when they build it.
                        OracleCommand myCom = new OracleCommand(condition, myCon);
                        result = myCom.ExecuteNonQuery();
                        myCon.Close();
                    }
                    catch
                    {
                        if (myCon.State == ConnectionState.Open)
                        {
                            myCon.Close();
                        }
                        return -1;
                    }
                }
            }
            else
            {
                return -1;
            }

            return result;
        }

        /// <summary>
        /// 获取条件查询结果
        /// </summary>
        /// <param name="condition">SQL语句</param>
        /// <returns>数据集</returns>
        public static DataSet GetQueryResult(string condition)
        {
            // Returns the filled DataSet, possibly with zero rows, on success. It returns null
            // when the server type is not ORACLE or the query fails, so every caller has to cope
            // with null; IsDataSetEmpty treats null as having no data, and that is how most
            // callers absorb it.
            DataSet dataSet = new DataSet();

            if (DataType == DBType.ORACLE)
            {
                using (OracleConnection myCon = new OracleConnection(ConStr))
                {
                    try
                    {
                        myCon.Open();

                        OracleCommand myCom = new OracleCommand(condition, myCon);
                        // Fill puts the result set into the DataSet's first table, which callers
                        // read as Tables[0].
                        OracleDataAdapter myDat = new OracleDataAdapter(myCom);

                        myDat.Fill(dataSet);
                        myCon.Close();

                        return dataSet;
                    }
                    catch
                    {
                        if (myCon.State == ConnectionState.Open)
                        {
                            myCon.Close();
                        }
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取条件查询数值型结果
        /// </summary>
        /// <param name="condition">SQL语句</param>
        /// <returns>查询结果</returns>
        public static object GetScalarObject(string condition)
        {
            // Returns ExecuteScalar's value, the first column of the first row, or null when the
            // server type is not ORACLE or the query fails. ExecuteScalar itself gives null for an
            // empty result and DBNull for a SQL NULL, so a null return alone does not tell an
            // empty result from a failure.
            object obj = new object();

            if (DataType == DBType.ORACLE)
            {
                using (OracleConnection myCon = new OracleConnection(ConStr))
                {
                    try
                    {
                        myCon.Open();

                        OracleCommand myCom = new OracleCommand(condition, myCon);
                        obj = myCom.ExecuteScalar();

                        myCon.Close();

                        return obj;
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 数据库操作方法(带参数的)
        /// </summary>
        /// <param name="condition">SQL语句</param>
        /// <param name="parameters">数据库参数</param>
        /// <returns>SQL语句执行操作</returns>
        public static int GetOpeResultP(string condition, List<DbParameter> parameters)
        {
            // Parameterised executor that returns the affected count. It returns 0, not -1, when
            // the server type is not ORACLE, and -1 on any exception. A null list also ends in -1,
            // because the foreach dereferences it inside the try.
            try
            {
                if (DataType == DBType.ORACLE)
                {
                    using (OracleConnection myCon = new OracleConnection(ConStr))
                    {
                        myCon.Open();
                        OracleCommand myCom = new OracleCommand(condition, myCon);

                        foreach (DbParameter para in parameters)
                        {
                            // Each parameter is added to the Oracle command's collection, which
                            // holds only OracleParameter objects; another DbParameter kind throws
                            // here, is caught below and yields -1.
                            myCom.Parameters.Add(para);
                        }

                        return myCom.ExecuteNonQuery();
                    }
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return -1;
            }
        }
        #endregion

        #region 漏水检漏信息

        /// <summary>
        /// 查询维修信息返回记录集(条件为筛选方式)
        /// </summary>
        /// <param name="BreakAdd">漏水地址</param>
        /// <param name="HotLineNO">漏水工号</param>
        /// <param name="gdState">工单状态</param>
        /// <param name="userDept">漏水分区</param>
        /// <param name="condition">筛选方式(Where 后面的带and置于后方)</param>
        /// <returns>查询结果集合</returns>
        public static DataSet GetFixList(string BreakAdd, string HotLineNO, int gdState, string userDept, string condition)
        {
            // 工作时间 is the gap between dispatch and feedback in whole minutes, rounded up: Oracle
            // date subtraction yields days, and ×24×60 turns that into minutes. A gap of 90 min 10
            // s is 90.17 minutes, so ceil gives 91.
            string str_condition = "SELECT 漏水地址,编号,派工时间,ceil((反馈时间-派工时间)*24*60) AS 工作时间,反馈时间,反馈人员,用户意见,热线工单号,处结时间,是否审核通过,是否删除标志 FROM JINANFIXINFO ";

            // The base filter drops rows whose 是否审核通过 is 2. Every filter added after it ends with
            // "AND ", so the trailing one can be cut off afterwards.
            str_condition += " WHERE 是否审核通过 <> 2 AND ";

            // All string arguments must be non-null because their Length is read before the try;
            // callers pass empty strings for filters they do not use.
            if ((BreakAdd.Length > 0) || (HotLineNO.Length > 0) || gdState >= 0 || userDept.Length > 0)
            {
                if (BreakAdd.Length > 0)
                {
                    // Address and hotline number match as substrings through LIKE '%…%'. SqlText
                    // only doubles quotes, so a % or _ in the input also acts as a wildcard.
                    str_condition += " 漏水地址 LIKE '%" + SqlText(BreakAdd) + "%' AND ";
                }
                if (HotLineNO.Length > 0)
                {
                    str_condition += " 热线工单号 LIKE '%" + SqlText(HotLineNO) + "%' AND ";
                }
                // gdState 0 adds a clause for 是否审核通过 at or below 0 or equal to 2, and gdState 1
                // adds one for values of 1 or more. Any other non-negative value passes the outer
                // test but adds no state filter.
                if (gdState == 0)
                {
                    str_condition += " (是否审核通过 <=" + gdState + " OR 是否审核通过=2) AND ";
                }
                if (gdState == 1)
                {
                    str_condition += " 是否审核通过>=" + gdState + " AND ";
                }
                if (userDept.Length > 0)
                {
                    str_condition += " 漏水区域='" + SqlText(userDept) + "' AND ";
                }
            }
            // The caller's condition is appended as raw SQL with no AND of its own. It therefore
            // has to be a complete predicate that itself ends in "AND ", because the next step
            // removes the last four characters without checking.
            if (condition.Length > 0)
            {
                str_condition += condition;
            }
            // Removes the "AND " left by the last filter. With no filters at all, " WHERE 是否审核通过
            // <> 2 AND " becomes " WHERE 是否审核通过 <> 2 ".
            str_condition = str_condition.Substring(0, str_condition.Length - 4);

            str_condition += " ORDER BY 派工时间 DESC ";

            try
            {
                DataSet ds = GetQueryResult(str_condition);
                // IsDataSetEmpty returns true when the first table has rows, so this branch hands
                // back real data, and an empty or failed query yields null. Every query method
                // below follows the same pattern.
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 漏水检漏信息录入
        /// </summary>
        /// <param name="hotLineNo">热线工单号</param>
        /// <param name="breakAdd">漏水地址</param>
        /// <param name="sendTime">派工时间</param>
        /// <param name="fedbackTime">反馈时间</param>
        /// <param name="fedbackMan">反馈人员</param>
        /// <param name="userOpinion">用户意见</param>
        /// <param name="needTime">处结时限</param>
        /// <returns>成功则空字符串,失败则返回失败原因</returns>
        public static string InsertFixInfo(string hotLineNo, string breakAdd, string sendTime, string fedbackTime, string fedbackMan, string userOpinion, int needTime)
        {
            string condition = string.Empty;

            // Looks up the hotline number before inserting, so each number is stored at most once
            // through this method.
            condition = "SELECT 热线工单号 FROM JINANFIXINFO WHERE 热线工单号='" + SqlText(hotLineNo) + "'";

            DataSet _ds = new DataSet();
            try
            {
                _ds = GetQueryResult(condition);
                // Rows found mean the number is already taken, and the method returns a message
                // without inserting. A failed lookup comes back as null and is treated as "not
                // found", so the insert is still attempted and its own failure reports 插入数据失败.
                if (DBOper.IsDataSetEmpty(_ds))
                {
                    return "该热线工单号对应的记录已经存在";
                }
                else
                {
                    // Oracle parses both times with the pattern yyyy-mm-dd hh24:mi:ss, so sendTime
                    // and fedbackTime need a four-digit year, a 24-hour clock and seconds. Text in
                    // another shape makes to_date fail, which comes back as 插入数据失败. needTime is
                    // written unquoted as a number into 处结时间, the minute limit that GetFixInfo and
                    // GetFixStat compare against.
                    condition = "INSERT INTO JINANFIXINFO (热线工单号,漏水地址,派工时间,反馈时间,反馈人员,用户意见,处结时间) VALUES ('" + SqlText(hotLineNo) + "','" + SqlText(breakAdd) + "',to_date('" + SqlText(sendTime) + "','yyyy-mm-dd hh24:mi:ss'),to_date('" + SqlText(fedbackTime) + "','yyyy-mm-dd hh24:mi:ss'),'" + SqlText(fedbackMan) + "','" + SqlText(userOpinion) + "'," + needTime + ")";
                    if (GetOpeResult(condition) > 0)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return "插入数据失败";
                    }
                }
            }
            catch
            {
                // Reached only when an exception escapes the helpers' own catch blocks, such as
                // one from the connection constructor.
                return "数据库连接异常";
            }
        }

        /// <summary>
        /// 获取漏水检漏信息
        /// </summary>
        /// <param name="hotLineNo">热线工单号</param>
        /// <param name="anlouState">工单状态</param>
        /// <param name="condition">附加查询条件</param>
        /// <returns>检漏信息</returns>
        public static DataSet GetAnLouInfo(string hotLineNo, string anlouState, string condition)
        {
            // Filters begin after "WHERE 1=1 AND ", so each can be appended with a trailing "AND "
            // and the last one trimmed. The extra condition gets its own "  AND " suffix, so
            // unlike the five-argument GetFixList it needs no trailing AND.
            string condition_string = "SELECT 热线工单号,派工人,派工时间,工单状态,处理级别,故障类别,联系电话,处结时间,检漏地址 FROM JINANANLOUINFO ";

            // When all three inputs are empty, no WHERE clause is added and every row of
            // JINANANLOUINFO is returned, newest dispatch first. Null inputs throw here, before
            // the try.
            if (anlouState.Length > 0 || hotLineNo.Length > 0 || condition.Length > 0)
            {
                condition_string += " WHERE 1=1 AND ";
                if (anlouState.Length > 0)
                {
                    condition_string += " 工单状态 LIKE '%" + SqlText(anlouState) + "%' AND ";
                }
                if (hotLineNo.Length > 0)
                {
                    condition_string += " 热线工单号 LIKE '%" + SqlText(hotLineNo) + "%' AND ";
                }
                if (condition.Length > 0)
                {
                    condition_string += condition + "  AND ";
                }
                // Cuts the last four characters, which are always the "AND " of the final filter
                // added above.
                condition_string = condition_string.Substring(0, condition_string.Length - 4);
            }

            condition_string += " ORDER BY 派工时间 DESC";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取台账情况
        /// </summary>
        /// <param name="filterTime">时间过滤条件</param>
        /// <param name="condition">附加查询条件</param>
        /// <returns>检漏信息</returns>
        public static DataSet GetAnLouTaiZhang(string filterTime, string condition)
        {
            // filterTime is pasted after "AND " as raw SQL and is required: an empty value leaves
            // the statement ending in "AND ", the query fails and null is returned. Only rows
            // whose 工单状态 is 已签证 are included, ordered by area and then by dispatch time.
            string condition_string = "SELECT 热线工单号,定点编号,接单时间,漏水区域,漏水地址,派工时间,单位,反馈时间,管材,管道口径,处理结果,漏水原因,安全负责人,漏水量,备注 FROM JINANANLOUINFO WHERE 工单状态 = '已签证' AND " + filterTime;
            if (condition.Length > 0)
            {
                condition_string += " AND " + condition;
            }
            condition_string += " ORDER BY 漏水区域,派工时间 ";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取台账情况
        /// </summary>
        /// <param name="condition">附加查询条件</param>
        /// <returns>检漏信息</returns>
        public static DataSet GetAnLou(string condition)
        {
            // condition is required raw SQL after WHERE. An empty value produces an incomplete
            // statement, and the method returns null.
            string condition_string = "SELECT 热线工单号,接单人,定点编号,工单状态,处理级别,故障类别,联系电话,接单时间,漏水区域,漏水地址,派工时间,单位,反馈时间,管材,管道口径,处理结果,漏水原因,安全负责人,漏水量,备注,报漏形式,漏水原因 FROM JINANANLOUINFO WHERE " + condition;
            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取漏水检漏设备信息
        /// </summary>
        /// <param name="hotLineNo">热线工单号</param>
        /// <param name="anlouState">工单状态</param>
        /// <returns>检漏信息</returns>
        public static DataSet GetAnOnInfo(string hotLineNo, string anlouState)
        {
            // Uses the same filter scheme as GetAnLouInfo, but with no extra condition and no
            // ORDER BY, so rows come back in whatever order Oracle returns them.
            string condition_string = "SELECT 热线工单号,设施类型,定点编号,接单时间,接单人,工单状态,处理级别,故障类别,联系电话,处结时间 FROM JINANADDONINFO ";

            if (anlouState.Length > 0 || hotLineNo.Length > 0)
            {
                condition_string += " WHERE 1=1 AND ";
                if (anlouState.Length > 0)
                {
                    condition_string += " 工单状态 LIKE '%" + SqlText(anlouState) + "%' AND ";
                }
                if (hotLineNo.Length > 0)
                {
                    condition_string += " 热线工单号 LIKE '%" + SqlText(hotLineNo) + "%' AND ";
                }
                condition_string = condition_string.Substring(0, condition_string.Length - 4);
            }

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取漏水检漏阀门信息
        /// </summary>
        /// <param name="hotLineNo">热线工单号</param>
        /// <param name="anlouState">工单状态</param>
        /// <returns>检漏信息</returns>
        public static DataSet GetValveInfo(string hotLineNo, string anlouState)
        {
            string condition_string = "SELECT 热线工单号,设施类型,定点编号,接单时间,接单人,工单状态,处理级别,故障类别,联系电话,处结时间 FROM JINANADDONINFO ";

            // Unlike GetAnOnInfo, the WHERE is always present because the status and type filters
            // are appended after the trim. With both inputs empty the statement reads WHERE 1=1
            // AND 工单状态 = '已审核' AND 设施类型='阀门'.
            condition_string += " WHERE 1=1 AND ";
            if (anlouState.Length > 0)
            {
                // Here the anlouState argument is matched against 定点编号, not against 工单状态.
                condition_string += " 定点编号 LIKE '%" + SqlText(anlouState) + "%' AND ";
            }

            if (hotLineNo.Length > 0)
            {
                condition_string += " 热线工单号 LIKE '%" + SqlText(hotLineNo) + "%' AND ";
            }
            condition_string = condition_string.Substring(0, condition_string.Length - 4);

            condition_string += " AND 工单状态 = '已审核' AND 设施类型='阀门' ";
            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询维修信息返回记录集(条件为筛选方式)
        /// </summary>
        /// <param name="BreakAdd">漏水地址</param>
        /// <param name="HotLineNO">漏水工号</param>       
        /// <param name="condition">筛选方式(Where 后面的带and置于后方)</param>
        /// <returns>查询结果集合</returns>
        public static DataSet GetFixList(string BreakAdd, string HotLineNO, string condition)
        {
            // This overload has no 是否审核通过 base filter and does not select 是否删除标志. Its condition
            // gets its own " AND " suffix, so it can be any complete predicate.
            string str_condition = "SELECT 漏水地址,编号,派工时间,ceil((反馈时间-派工时间)*24*60) AS 工作时间,反馈时间,反馈人员,用户意见,热线工单号,处结时间,是否审核通过 FROM JINANFIXINFO ";

            str_condition += " WHERE 1=1 AND ";

            if (BreakAdd.Length > 0)
            {
                str_condition += " 漏水地址 LIKE '%" + SqlText(BreakAdd) + "%' AND ";
            }
            if (HotLineNO.Length > 0)
            {
                str_condition += " 热线工单号 LIKE '%" + SqlText(HotLineNO) + "%' AND ";
            }
            if (condition.Length > 0)
            {
                str_condition += condition + " AND ";
            }
            str_condition = str_condition.Substring(0, str_condition.Length - 4);

            str_condition += " ORDER BY 派工时间 DESC ";

            try
            {
                DataSet ds = GetQueryResult(str_condition);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 查询维修信息
        /// </summary>
        /// <param name="condition">附加查询条件</param>
        /// <returns>维修结果集合</returns>
        public static DataSet GetFixInfo(string condition)
        {
            // 工作时间 is computed as in GetFixList. 工单状态 maps 是否审核通过 codes -1, 0, 1 and 2 to labels,
            // and any other code gives null. 状态 is 超时 when the minute gap exceeds 处结时间: a gap of
            // 91 with 处结时间 60 gives 31 > 0, so 超时. A null 反馈时间 makes the expression null, and the
            // ELSE branch gives 正常.
            string str_condition = "SELECT 漏水地址,派工时间,ceil((反馈时间-派工时间)*24*60) AS 工作时间,反馈时间,反馈人员,用户意见,热线工单号,处结时间" +
            ",case when 是否审核通过 = -1 then '签证退回' when 是否审核通过 = 0 then '未填写工单' when 是否审核通过 = 1 then '已填写工单' when 是否审核通过 = 2 then '已签证'" +
            " end 工单状态" +
              ",case when ceil((反馈时间-派工时间)*24*60)-处结时间 >0 then '超时' else '正常' end 状态 FROM JINANFIXINFO ";

            // "WHERE 1=1" lets the optional condition always be joined with AND.
            str_condition += " WHERE 1=1  ";

            if (condition.Length > 0)
            {
                str_condition += " AND " + condition;
            }
            // Sorted oldest dispatch first, unlike GetFixList's descending order.
            str_condition += " ORDER BY 派工时间";

            try
            {
                DataSet ds = GetQueryResult(str_condition);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 更新维修情况(数据分析程序写入)
        /// </summary>
        /// <returns>更新状态</returns>
        public static int UpdateFixInfoFlg()
        {
            // Correlated update on 户表 repair rows. For each row it finds the JN_FINISHINFO record
            // with the same 给水号 and writes 是 when the days from 安装时间 to 派工时间 exceed 保修期限,
            // otherwise 否; for example, 400 days against a 保修期限 of 365 gives 是. Rows with a null
            // 给水号 or no match get NULL because the subquery returns no row. More than one matching
            // record makes Oracle reject the whole statement, which GetOpeResult reports as -1.
            string str_condition = "update jinanfixinfo a set a.是否超出维修期 = (select CASE WHEN((a.派工时间-b.安装时间) > b.保修期限) THEN '是' ELSE '否' END from JN_FINISHINFO b" +
                                " where a.给水号=b.给水号 and a.给水号 is not null)" +
                                                                  "where a.维修类别='户表'";

            int result = -1;
            try
            {
                result = GetOpeResult(str_condition);
                return result;
            }
            catch
            { 
            }
            return result;
        }

        /// <summary>
        /// 获取打水情况
        /// </summary>
        /// <param name="condition">附加查询条件</param>
        /// <returns>检漏信息</returns>
        public static DataSet GetAnlouInfo(string condition)
        {
            // 反馈人员 and 反馈时间 are renamed to 回复人 and 回复时间. The condition follows "WHERE 1=1 AND", so
            // it may be empty.
            string condition_string = "SELECT 工单状态,热线工单号,原始工单号,定点编号,检漏地址,检漏单位,派工人,派工时间,故障类别,接单人,接单时间,反馈人员 as 回复人,反馈时间 as 回复时间,审核时间 FROM JINANANLOUINFO ";

            condition_string += " WHERE 1=1  ";

            if (condition.Length > 0)
            {
                condition_string += " AND " + condition;
            }
            condition_string += " ORDER BY 派工时间 ";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取改造单的检漏工单信息
        /// </summary>
        /// <param name="condition">附加查询条件</param>
        /// <returns>检漏改造单工单信息</returns>
        public static DataSet GetAnlouGZDInfo(string condition)
        {
            // 填单时间 is built as text by joining the stored year, month and day fields with hyphens,
            // without padding. Only rows whose status is 已填写工单 or 已签证 appear.
            string condition_string = "SELECT 热线工单号,定点编号,派工人,派工时间,工单状态,漏水区域,管材,管道口径,处理级别 as 处理结果,报漏形式,漏水原因,故障类别,反馈时间  as 回复时间,填表日期年||'-'||填表日期月||'-'||填表日期日 填单时间,签证时间,漏水地址,漏水量,检漏地址 FROM JINANANLOUINFO ";

            condition_string += " WHERE (工单状态='已填写工单' OR 工单状态='已签证') ";
            if (condition.Length > 0)
            {
                condition_string += " AND " + condition;
            }
            condition_string += " ORDER BY 派工时间";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 获取改造单的维修工单信息
        /// </summary>
        /// <param name="condition">附加查询条件</param>
        /// <returns>维修改造单工单信息</returns>
        public static DataSet GetFixGZDInfo(string condition)
        {
            // Only rows with 是否审核通过 above 0 pass, so 工单状态 shows 已填写工单 for code 1 and 已签证 for code
            // 2. 用户意见 is exposed as 情况说明.
            string condition_string = "SELECT 热线工单号,case when 是否审核通过 = 0 then '未填写工单' when 是否审核通过 = 1 then '已填写工单' when 是否审核通过 = 2 then '已签证'" +
            " end 工单状态,管材,管道口径,报漏形式,漏水原因,派工时间,反馈人员,用户意见 as 情况说明,反馈时间,填表日期年||'-'||填表日期月||'-'||填表日期日 填单时间,签证时间,漏水地址,漏水量 FROM JINANFIXINFO ";

            condition_string += " WHERE 是否审核通过>0 ";
            if (condition.Length > 0)
            {
                condition_string += " AND " + condition;
            }
            condition_string += " ORDER BY 派工时间";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region 闸门操作

        /// <summary>
        /// 增加闸门生成工单记录
        /// </summary>
        /// <param name="worksheetNo">工单号</param>
        /// <param name="infoSource">信息来源</param>
        /// <param name="address">反映地址</param>
        /// <param name="errorType">故障类别</param>
        /// <param name="needTime">处结限时</param>
        /// <param name="sendTime">派工时间</param>
        /// <param name="getMen">接单人</param>
        /// <param name="charger">负责人</param>
        /// <param name="phoneNum">联系电话</param>
        /// <param name="note">情况说明</param>
        /// <param name="fedbackMan">回复人员</param>
        /// <param name="fedbackTime">回复时间</param>
        /// <param name="tiandanshixian">填单时限</param>
        /// <returns>工单记录增加状态信息</returns>
        public static string InsertZhaMenFixInfo(string worksheetNo, string infoSource, string address, string errorType, string needTime, string sendTime
          , string getMen, string charger, string phoneNum, string note, string fedbackMan, string fedbackTime, string tiandanshixian)
        {
            string condition = string.Empty;

            // Uses the same check-then-insert scheme as InsertFixInfo, keyed on JN_ZHAMENCZD.工单号.
            // An existing number returns a message, and a failed lookup is treated as not found.
            condition = "SELECT 工单号 FROM JN_ZHAMENCZD WHERE 工单号='" + SqlText(worksheetNo) + "'";

            DataSet _ds = new DataSet();
            try
            {
                _ds = GetQueryResult(condition);
                if (IsDataSetEmpty(_ds))
                {
                    return "该工单号对应的记录已经存在";
                }
                else
                {
                    // 处结时限 and 填单时限 are stored as quoted text. 派工时间 and 回复时间 use the same
                    // yyyy-mm-dd hh24:mi:ss pattern as InsertFixInfo, so malformed times end in
                    // 插入数据失败.
                    condition = "INSERT INTO JN_ZHAMENCZD (工单号,信息来源,反映地址,故障类别,处结时限,派工时间,回复时间,接单人,负责人,联系电话,情况说明,回复人员,填单时限) VALUES ('" + SqlText(worksheetNo) + "','" + SqlText(infoSource) + "','" + SqlText(address) + "','" + SqlText(errorType) + "','" + SqlText(needTime) + "',to_date('" + SqlText(sendTime) + "','yyyy-mm-dd hh24:mi:ss'),to_date('" + SqlText(fedbackTime) + "','yyyy-mm-dd hh24:mi:ss'),'" + SqlText(getMen) + "','" + SqlText(charger) + "','" + SqlText(phoneNum) + "','" + SqlText(note) + "','" + SqlText(fedbackMan) + "','" + SqlText(tiandanshixian) + "')";
                    if (GetOpeResult(condition) > 0)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return "插入数据失败";
                    }
                }
            }
            catch
            {
                return "数据库操作异常";
            }
        }

        /// <summary>
        /// 获取闸门操作生成的工单信息
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>工单操作信息</returns>
        public static DataSet GetZhaMenCZD(string condition)
        {
            // A non-empty condition becomes the whole WHERE clause. Rows are sorted newest
            // dispatch first.
            string condition_string = "SELECT 工单号,原始单编号,派工时间,反映地址,信息来源,故障类别,操作人员,操作时间,操作原因,添加图片,情况说明,工单状态,处结时限,填单时限,接单人,负责人,联系电话,回复人员,回复时间,操作类别,填单人,填单时间,审核人,审核时间,审核说明,备注 FROM JN_ZHAMENCZD";
            if (condition.Length > 0)
            {
                condition_string += " WHERE " + condition;
            }
            condition_string += " ORDER BY 派工时间 DESC ";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取闸门操作明细信息
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>工单操作明细信息</returns>
        public static DataSet GetZhaMenCZNR(string condition)
        {
            // Returns every column of the operation-detail table, unsorted.
            string condition_string = "SELECT * FROM jn_zhamencznr ";
            if (condition.Length > 0)
            {
                condition_string += " WHERE " + condition;
            }

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 更新闸门工单操作
        /// </summary>
        /// <param name="oldNo">原始工单号</param>
        /// <param name="oprType">操作类型</param>
        /// <param name="oprMan">操作人员</param>
        /// <param name="oprTime">操作时间</param>
        /// <param name="oprReason">操作原因</param>
        /// <param name="picAdd">图片地址</param>
        /// <param name="sheetNo">工单号</param>
        /// <param name="remark">备注</param>
        /// <returns>更新结果标志</returns>
        public static int UpdateZhaMenCZD(string oldNo, string oprType, string oprMan, string oprTime, string oprReason, string picAdd, string sheetNo, string remark)
        {
            // Overwrites the operation fields of one sheet. 操作时间 must follow yyyy-mm-dd
            // hh24:mi:ss, or the update fails and -1 is returned.
            string condition_string = "UPDATE JN_ZHAMENCZD SET 原始单编号='" + SqlText(oldNo) + "',操作原因='" + SqlText(oprReason) + "',操作人员='" + SqlText(oprMan) + "',操作类别='" + SqlText(oprType) + "',操作时间=to_date('" + SqlText(oprTime) + "','yyyy-mm-dd hh24:mi:ss'),备注='" + SqlText(remark) + "'";
            // 添加图片 changes only when picAdd is non-empty, so an empty string keeps the stored
            // picture. picAdd must not be null, because its Length is read before the try.
            if (picAdd.Length > 0)
            {
                condition_string += ",添加图片='" + SqlText(picAdd) + "'";
            }
            condition_string += " WHERE 工单号='" + SqlText(sheetNo) + "'";

            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 提交闸门操作工单(填单)
        /// </summary>
        /// <param name="sheetNo">工单号</param>
        /// <param name="fedbackMan">填单人</param>
        /// <param name="fedbackTime">填单时间</param>
        /// <returns>工单提交状态标志</returns>
        public static int CommitZhaMenCZD(string sheetNo, string fedbackMan, string fedbackTime)
        {
            //1为已填单
            string condition_string = " UPDATE JN_ZHAMENCZD SET 工单状态=1,填单人='" + SqlText(fedbackMan) + "',填单时间=to_date('" + SqlText(fedbackTime) + "','yyyy-mm-dd hh24:mi:ss') WHERE 工单号='" + SqlText(sheetNo) + "'";

            // The 工单状态 codes in this region form one sequence: UnCommitCZD sets -1, this method
            // sets 1 with the filler and fill time, and CommitCZD sets 2. GetZhaMenAssessment
            // reads these codes.
            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 根据操作记录编号获取操作内容
        /// </summary>
        /// <param name="czid">操作记录编号</param>
        /// <returns>记录集</returns>
        public static DataSet GetCZNRByID(string czid)
        {
            // Fetches the detail rows carrying one 操作编号, the key that UpdateZCDNR and DeleteCZDNR
            // also use.
            string condition_string = "SELECT * FROM jn_zhamencznr where 操作编号='" + SqlText(czid) + "'";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 根据操作工单编号获取操作内容
        /// </summary>
        /// <param name="sheetNo">操作工单编号</param>
        /// <returns>记录集</returns>
        public static DataSet GetCZNRBySheetNo(string sheetNo)
        {
            // Fetches all detail rows belonging to one sheet.
            string condition_string = "SELECT * FROM jn_zhamencznr where 工单号='" + SqlText(sheetNo) + "'";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 插入闸门操作内容
        /// </summary>
        /// <param name="zhamenNo">闸门编号</param>
        /// <param name="pipeRnd">口径</param>
        /// <param name="zhamenType">闸门类别</param>
        /// <param name="zhamenLeixing">闸门类型</param>
        /// <param name="zhamenSpeed">闸门转数</param>
        /// <param name="circleNum">本次操作转数</param>
        /// <param name="errorType">故障类别</param>
        /// <param name="oprType">操作类别</param>
        /// <param name="remark">备注</param>
        /// <param name="sheetNo">工单号</param>
        /// <param name="zhamenState">闸门状态</param>
        /// <returns>插入状态结果</returns>
        public static int InsertZCDNR(string zhamenNo, string pipeRnd, string zhamenType, string zhamenLeixing, string zhamenSpeed, string circleNum, string errorType, string oprType
     , string remark, string sheetNo, string zhamenState)
        {
            // 维护时间 takes the database server's sysdate. Every other field, including both
            // revolution counts, is stored as quoted text.
            string condition_string = " INSERT INTO jn_zhamencznr (闸门编号,口径,闸门类别,闸门类型,闸门转数,本次操作转数,故障类别,操作类别,备注,工单号,维护时间,闸门状态) values";
            condition_string += "('" + SqlText(zhamenNo) + "','" + SqlText(pipeRnd) + "','" + SqlText(zhamenType) + "','" + SqlText(zhamenLeixing) + "','"
                + SqlText(zhamenSpeed) + "','" + SqlText(circleNum) + "','" + SqlText(errorType) + "','" + SqlText(oprType) + "','" + SqlText(remark) + "','" + SqlText(sheetNo) + "',sysdate,'" + SqlText(zhamenState) + "')";

            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 更新闸门详单信息
        /// </summary>
        /// <param name="zhamenNo">闸门编号</param>
        /// <param name="pipeRnd">口径</param>
        /// <param name="zhamenType">闸门类别</param>
        /// <param name="zhamenLeixing">闸门类型</param>
        /// <param name="zhamenSpeed">闸门转数</param>
        /// <param name="circleNum">本次操作转数</param>
        /// <param name="errorType">故障类别</param>
        /// <param name="oprType">操作类别</param>
        /// <param name="remark">备注</param>
        /// <param name="oprNo">操作编号</param>
        /// <param name="zhamenState">闸门状态</param>
        /// <returns>更新标志</returns>
        public static int UpdateZCDNR(string zhamenNo, string pipeRnd, string zhamenType, string zhamenLeixing, string zhamenSpeed, string circleNum, string errorType, string oprType, string remark, string oprNo, string zhamenState)
        {
            // Rewrites every editable column of the detail rows with this 操作编号; 工单号 and 维护时间 are
            // left as they were.
            string condition_string = " UPDATE jn_zhamencznr set 闸门编号='" + SqlText(zhamenNo) + "',";
            condition_string += "口径='" + SqlText(pipeRnd) + "',";
            condition_string += "闸门类别='" + SqlText(zhamenType) + "',";
            condition_string += "闸门类型='" + SqlText(zhamenLeixing) + "',";
            condition_string += "闸门转数='" + SqlText(zhamenSpeed) + "',";
            condition_string += "本次操作转数='" + SqlText(circleNum) + "',";
            condition_string += "故障类别='" + SqlText(errorType) + "',";
            condition_string += "操作类别='" + SqlText(oprType) + "',";
            condition_string += "备注='" + SqlText(remark) + "',";
            condition_string += " 闸门状态='" + SqlText(zhamenState) + "'";
            condition_string += " WHERE 操作编号='" + SqlText(oprNo) + "'";

            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 删除闸门操作记录
        /// </summary>
        /// <param name="oprNo">闸门操作编号</param>
        /// <returns>删除结果</returns>
        public static int DeleteCZDNR(string oprNo)
        {
            // Returns the number of deleted rows, which is 0 when no row carried that 操作编号.
            string condition_string = " DELETE from jn_zhamencznr ";
            condition_string += " WHERE 操作编号='" + SqlText(oprNo) + "'";

            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 提交闸门操作工单
        /// </summary>
        /// <param name="sheetNO">工单号</param>
        /// <param name="checker">审核人</param>
        /// <param name="remark">审核说明</param>
        /// <returns>提交状态结果</returns>
        public static int CommitCZD(string sheetNO, string checker, string remark)
        {
            // Approval sets 工单状态 to 2 and stamps 审核时间 with server time. 填单是否通过 is not touched, so
            // a '否' written by an earlier rejection stays, and GetZhaMenAssessment keeps showing
            // 签证情况 as 否.
            string condition_string = " UPDATE JN_ZHAMENCZD SET 工单状态=2,审核人='" + SqlText(checker) + "',审核说明='" + SqlText(remark) + "',审核时间=sysdate WHERE 工单号='" + SqlText(sheetNO) + "'";

            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 不通过审核
        /// </summary>
        /// <param name="sheetNO">工单号</param>
        /// <param name="checker">审核人</param>
        /// <param name="remark">审核说明</param>
        /// <param name="fillMan">填单人</param>
        /// <param name="fillTime">填单时间</param>
        /// <returns>不提交状态结果</returns>
        public static int UnCommitCZD(string sheetNO, string checker, string remark, string fillMan, string fillTime)
        {
            // The rejection is sent as one anonymous PL/SQL block. The sheet returns to 工单状态 -1
            // with 填单是否通过 set to '否', and a row is appended to JN_ZHAMENSHRZ, the history that
            // GetZhamenErrorDetail reads.
            string condition_string = "BEGIN UPDATE JN_ZHAMENCZD SET 填单是否通过='否',工单状态=-1,审核人='" + SqlText(checker) + "',审核说明='" + SqlText(remark) + "',审核时间=sysdate WHERE 工单号='" + SqlText(sheetNO) + "';";
            condition_string += " INSERT INTO JN_ZHAMENSHRZ (工单号,审核时间,审核人员,填单人员,填单时间,说明) VALUES ('" + SqlText(sheetNO) + "',sysdate,'" + SqlText(checker) + "','" + SqlText(fillMan) + "',to_date('" + SqlText(fillTime) + "','yyyy-mm-dd hh24:mi:ss'),'" + SqlText(remark) + "');END;";
            // Line breaks anywhere in the block, including those inside checker and remark, become
            // spaces before execution, so a multi-line remark is stored as one line in both
            // tables.
            condition_string = condition_string.Replace("\r\n", " ").Replace("\n", " ");
            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 获取闸门操作台账信息
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <param name="condition2">内容过滤条件</param>
        /// <returns>查询结果</returns>
        public static DataSet GetBaseZhamenTaizhang(string condition, string condition2)
        {
            // The inner query counts detail rows per sheet, valve type, diameter and operation
            // type, and spells each group as text. For example, operation type X, diameter 100,
            // valve type Y and 3 rows give XDN100Y3个. condition2 filters detail rows before
            // grouping; condition filters the joined sheet rows afterwards.
            string condition_string = "select a.操作类别1||'DN'||口径||闸门类型||个数||'个' 操作内容,a.*,b.* from (";
            condition_string += "select count(操作编号) 个数,口径,闸门类型,操作类别 as 操作类别1,工单号 as 工单号1 from jn_zhamencznr t ";

            if (condition2.Length > 0)
            {
                condition_string += " WHERE " + condition2;
            }

            condition_string += "group by 闸门类型,口径,操作类别,工单号 ) a join jn_zhamenczd b on a.工单号1 = b.工单号" ;
            if (condition.Length > 0)
            {
                condition_string += " where " + condition;
            }
            // Sorting by 工单号 keeps all groups of one sheet next to each other, and the merge loop
            // below depends on that.
            condition_string += " order by 工单号";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    // Builds a new single-table DataSet with one row per sheet. Its 操作内容 joins the
                    // group texts of that sheet with commas.
                    DataSet _nds = new DataSet();
                    DataTable dt = new DataTable();
                    dt.TableName = "台账";
                    dt.Columns.Add("工单号");
                    dt.Columns.Add("原始单编号");
                    dt.Columns.Add("派工时间");
                    dt.Columns.Add("反映地址");
                    dt.Columns.Add("信息来源");
                    dt.Columns.Add("操作类别");
                    dt.Columns.Add("操作人员");
                    dt.Columns.Add("操作原因");
                    dt.Columns.Add("操作内容");
                    dt.Columns.Add("操作时间");
                    dt.Columns.Add("故障类别");
                    dt.Columns.Add("接单人");
                    dt.Columns.Add("负责人");
                    dt.Columns.Add("回复人员");
                    dt.Columns.Add("回复时间");
                    dt.Columns.Add("填单时间");
                    dt.Columns.Add("填单人");
                    dt.Columns.Add("情况说明");

                    string nr = string.Empty;
                    DataRow dr = null;
                    string last = string.Empty;
                    string next = string.Empty;
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // Each row's group text is added to the running list before the loop
                        // decides whether the sheet ends at this row.
                        nr += ds.Tables[0].Rows[i]["操作内容"].ToString() + ",";

                        // last holds the sheet being collected. It is empty only at the start and
                        // takes the first row's sheet number.
                        if (last.Length == 0)
                        {
                            last = ds.Tables[0].Rows[i]["工单号"].ToString();
                        }


                        // next is the following row's sheet. The final row has no follower, so the
                        // branch below looks back instead.
                        if (i < ds.Tables[0].Rows.Count - 1)
                        {
                            next = ds.Tables[0].Rows[i + 1]["工单号"].ToString();
                        }
                        else if (i == ds.Tables[0].Rows.Count - 1 && i > 0)
                        {
                            // On the final row the previous row's sheet is used. If it matches
                            // last, next is cleared so that last != next and the final sheet is
                            // written; if it differs, it already differs from last. Trace with
                            // sheets A, A, B: row 0 does not flush, row 1 sees B and flushes A
                            // with two texts, and row 2 sees A, which differs from B, so it
                            // flushes B. A one-row result enters neither branch, next stays empty,
                            // and the row is flushed.
                            next = ds.Tables[0].Rows[i - 1]["工单号"].ToString();
                            if (next == last)
                            {
                                next = string.Empty;
                            }
                        }

                        // A differing next marks the end of the current sheet. One output row is
                        // written from this row's columns plus the collected texts, then the list
                        // restarts and last moves on.
                        if (last != next)
                        {
                            dr = dt.NewRow();
                            dr["工单号"] = ds.Tables[0].Rows[i]["工单号"].ToString();
                            dr["原始单编号"] = ds.Tables[0].Rows[i]["原始单编号"].ToString();
                            dr["派工时间"] = ds.Tables[0].Rows[i]["派工时间"].ToString();
                            dr["反映地址"] = ds.Tables[0].Rows[i]["反映地址"].ToString();
                            dr["信息来源"] = ds.Tables[0].Rows[i]["信息来源"].ToString();
                            dr["操作类别"] = ds.Tables[0].Rows[i]["操作类别"].ToString();
                            dr["操作人员"] = ds.Tables[0].Rows[i]["操作人员"].ToString();
                            dr["操作原因"] = ds.Tables[0].Rows[i]["操作原因"].ToString();
                            // Drops the comma that followed the last collected text.
                            dr["操作内容"] = nr.Substring(0, nr.Length - 1);
                            dr["操作时间"] = ds.Tables[0].Rows[i]["操作时间"].ToString();
                            dr["故障类别"] = ds.Tables[0].Rows[i]["故障类别"].ToString();

                            dr["接单人"] = ds.Tables[0].Rows[i]["接单人"].ToString();
                            dr["负责人"] = ds.Tables[0].Rows[i]["负责人"].ToString();
                            dr["回复人员"] = ds.Tables[0].Rows[i]["回复人员"].ToString();
                            dr["回复时间"] = ds.Tables[0].Rows[i]["回复时间"].ToString();
                            dr["填单时间"] = ds.Tables[0].Rows[i]["填单时间"].ToString();
                            dr["填单人"] = ds.Tables[0].Rows[i]["填单人"].ToString();
                            dr["情况说明"] = ds.Tables[0].Rows[i]["情况说明"].ToString();

                            dt.Rows.Add(dr);


                            // last takes the sheet number of the following row, which starts the
                            // next group.
                            last = next;
                            nr = string.Empty;
                        }              
                    }
                    _nds.Tables.Add(dt);
                    return _nds;
                
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取工单信息(带闸门类型的过滤)
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>查询结果</returns>
        public static DataSet GetZhaMenCZDByCZNR(string condition)
        {
            // The inner left join exposes the detail columns 故障类别b, 闸门类型, 口径 and 闸门状态 so that
            // condition can filter sheets by their valve details. DISTINCT over sheet columns only
            // then folds the one-row-per-detail join back to one row per sheet, and sheets without
            // details still appear through the left join.
            string condition_string = "select  distinct 工单号,原始单编号,派工时间,反映地址,信息来源,故障类别,操作人员,操作时间,操作原因,添加图片,情况说明,填单是否通过,工单状态,处结时限,填单时限,接单人,负责人,联系电话,回复人员,回复时间,操作类别,审核人,审核时间,填单时间,填单人,审核说明,备注 from " +
                                      " (select a.*,b.故障类别 故障类别b,b.闸门类型,b.口径,b.闸门状态 from jn_zhamenczd a left join jn_zhamencznr b on a.工单号=b.工单号 )";
            if (condition.Length > 0)
            {
                condition_string += " WHERE " + condition;
            }
            condition_string += " ORDER BY 反映地址 ASC ,派工时间 DESC ";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取闸门操作状态统计
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>查询结果</returns>
        public static DataSet GetZhaMenCZNRStat(string condition)
        {
            // The condition is appended with AND straight after the join's ON clause. For this
            // inner join it therefore filters the joined rows, and it must not start with WHERE.
            string condition_string = "select   a.工单号,a.闸门编号,a.口径,a.闸门类型,a.闸门类别,a.闸门状态,a.闸门转数,a.本次操作转数 ,a.故障类别, b.操作类别, b.操作人员, b.操作原因  from jn_zhamencznr a join JN_ZHAMENCZD b on a.工单号 = b.工单号  ";

            if (condition.Length > 0)
            {
                condition_string += " AND " + condition;
            }

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取闸门操作考核统计
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>查询结果</returns>
        public static DataSet GetZhaMenAssessment(string condition)
        {
            // 反馈情况 measures the hours from 派工时间 to 回复时间 against a 2-hour limit. No reply after
            // more than 2 hours, or a reply after more than 2 hours, gives 超时; a reply within 2
            // hours gives 正常; no reply yet within the limit falls to '-'. For example, a reply 3
            // hours after dispatch is 0.125 days × 24 = 3 > 2, so 超时.
            string condition_string = "select 工单状态,工单号,反映地址,派工时间,回复时间 AS 反馈时间,操作时间 AS 填单时间,审核时间 AS 签证时间," +
                "CASE WHEN (回复时间 is null )  and (sysdate- 派工时间) * 24 >2 THEN '超时' " +
                "WHEN ((回复时间 - 派工时间) * 24 > 2) THEN '超时' WHEN ((回复时间 - 派工时间) * 24 <=2) THEN  '正常' ELSE '-' END AS 反馈情况,";
            // 填单情况 allows 72 hours from 回复时间 to 填单时间. It shows '-' below status 1 or when either
            // time is missing.
            condition_string += " CASE when 工单状态<1 then '-' WHEN (工单状态 >=1) and ((填单时间 - 回复时间) * 24 <=72) THEN '正常' WHEN (工单状态 >=1) and ((填单时间 - 回复时间) * 24 > 72) THEN '超时' ELSE  '-' END AS 填单情况,";
            // 签证情况 applies only to status-2 sheets that have a reply. It shows 是 when 填单是否通过 is
            // null and 否 otherwise, which includes the '否' that UnCommitCZD writes.
            condition_string += " CASE WHEN 工单状态 <> 2 or  回复时间 is null THEN  '-' WHEN(length(填单是否通过) is null ) THEN '是' ELSE '否' END AS  签证情况 from jn_zhamenczd";
            if (condition.Length > 0)
            {
                condition_string += " WHERE " + condition;
            }
            condition_string += " ORDER BY 派工时间 DESC";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取闸门操作签证不通过情况统计
        /// </summary>
        /// <param name="sheetNo">工单号</param>
        /// <returns>查询结果集</returns>
        public static DataSet GetZhamenErrorDetail(string sheetNo)
        {
            // Lists the rejection history that UnCommitCZD appends, oldest first.
            string condition_string = "select * from jn_zhamenshrz WHERE 工单号='" + SqlText(sheetNo) + "'";
            condition_string += " ORDER BY 审核时间";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region 维护操作

        /// <summary>
        /// 获取设施维修工单状态
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>工单状态</returns>
        public static DataSet GetWeiHuList(string condition)
        {
            // The left join adds three form columns from JN_WEIHUGZD, which are null for orders
            // without a form row. Since both tables have 工单号, condition has to qualify shared
            // names, for example a.工单号.
            string condition_string = "select  a.*,b.井室类型,b.设施口径,b.签证时间 from JN_WEIHUGD a left join JN_WEIHUGZD b on a.工单号=b.工单号 ";
            if (condition.Length > 0)
            {
                condition_string += " where " + condition;
            }
            condition_string += " ORDER BY a.派工时间 DESC";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 插入工单
        /// </summary>
        /// <param name="workNo">工单号</param>
        /// <param name="sheetState">工单状态</param>
        /// <param name="oldNo">原始单号</param>   
        /// <param name="errorAdd">故障地址</param>
        /// <param name="eleNo">设施编号</param>
        /// <param name="eleType">设施类别</param>
        /// <param name="fixType">维修内容</param>
        /// <param name="sendTo">派工至</param>
        /// <param name="sendTime">派工时间</param>
        /// <param name="needTime">处结时间</param>
        /// <param name="connectMan">联系人</param>
        /// <param name="connectNum">联系电话</param>
        /// <param name="sendRemark">备注</param>
        /// <param name="sendMan">派工人</param>       
        /// <returns>插入状态</returns>
        public static string InsertWeihu(string workNo, string sheetState, string oldNo, string errorAdd, string eleNo, string eleType
            , string fixType, string sendTo, string sendTime, string needTime, string connectMan, string connectNum, string sendRemark, string sendMan)
        {
            string condition = string.Empty;
            // 派工时间 takes the database server's sysdate. 工单状态 and the other fields come from the
            // caller as quoted text.
            condition = " INSERT INTO JN_WEIHUGD (工单号,工单状态,原始工单号,设施故障地址,设施编号,设施类别,维护内容,派工至,派工时间,处结时限,联系人,联系电话,备注,派工人) values";
            condition += "('" + SqlText(workNo) + "','" + SqlText(sheetState) + "','" + SqlText(oldNo) + "','" + SqlText(errorAdd) + "','" + SqlText(eleNo) + "','"
                + SqlText(eleType) + "','" + SqlText(fixType) + "','" + SqlText(sendTo) + "',sysdate,'" + SqlText(needTime) + "','" + SqlText(connectMan) + "','" + SqlText(connectNum) + "','" + SqlText(sendRemark) + "','" + SqlText(sendMan) + "')";

            try
            {
                // Success is an empty string. 插入失败 covers both a failed statement and a zero
                // count; an exception escaping GetOpeResult's own catch returns its message text.
                if (GetOpeResult(condition) > 0)
                {
                    return string.Empty;
                }
                else
                {
                    return "插入失败";
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// 获取最新工单号
        /// </summary>
        /// <returns>工单号</returns>
        public static string getnewWeiHuNo()
        {
            // The new number is the current minute as yyyymmddhh24mi followed by max(工单编号)+1. An
            // empty table counts as max 1, so the suffix starts at 2; with max 41 the suffix is
            // 42. The aggregate always yields a row, so an empty result means the query itself
            // failed.
            string condition = " SELECT to_char(sysdate,'yyyymmddhh24mi')||to_char(CASE WHEN max(工单编号) IS NULL THEN 1 ELSE max(工单编号) END+1) AS 工单号  FROM jn_weihugd";
            try
            {
                DataSet ds = GetQueryResult(condition);
                if (IsDataSetEmpty(ds))
                {
                    return ds.Tables[0].Rows[0][0].ToString();
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取某天，某类最大工单号
        /// </summary>
        /// <param name="time">日期</param>
        /// <param name="type">类型</param>
        /// <returns>返回最大工单号</returns>
        public static string getMaxWeihuNo(string time, string type)
        {
            // Takes the largest 工单号 of the given 设施类别 that contains time as a substring. MAX over
            // no rows still returns one row holding NULL, and DBNull's ToString is empty, so "no
            // match" and "failure" both return an empty string.
            string condition = "select max(工单号)  FROM jn_weihugd where 设施类别 = '" + SqlText(type) + "' AND 工单号 LIKE '%" + SqlText(time) + "%'";
            try
            {
                DataSet ds = GetQueryResult(condition);
                if (IsDataSetEmpty(ds))
                {
                    return ds.Tables[0].Rows[0][0].ToString();
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取工单信息
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>工单信息</returns>
        public static DataSet getWeihuInfo(string condition)
        {
            // A non-empty condition becomes the WHERE clause; otherwise every work order is
            // returned.
            string _condition = " SELECT * from jn_weihugd ";
            if (condition.Length > 0)
            {
                _condition += " where " + condition;
            }
            try
            {
                DataSet ds = GetQueryResult(_condition);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 接单
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <param name="getMan">接单人</param>
        /// <returns>接单状态信息</returns>
        public static int getWeihuSheet(string condition, string getMan)
        {
            // Marks the matching orders 已接单 and stamps 接单时间 with sysdate. An empty condition omits
            // the WHERE, so every row of jn_weihugd is updated. The result is the affected count
            // or -1.
            string _condition = " UPDATE  jn_weihugd SET 工单状态='已接单',接单人='" + SqlText(getMan) + "',接单时间=sysdate ";
            if (condition.Length > 0)
            {
                _condition += " where " + condition;
            }

            try
            {
                return GetOpeResult(_condition);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 回复工单
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <param name="fedbackMan">回复人</param>
        /// <param name="fedbackNum">回复联系电话</param>
        /// <param name="handleRlt">处理结果</param>
        /// <param name="sheshiweihuren">现场负责人</param>
        /// <param name="peishuduiwu">配属队伍</param>
        /// <returns>回复状态</returns>
        public static int fedbackWeihuSheet(string condition, string fedbackMan, string fedbackNum, string handleRlt, string sheshiweihuren, string peishuduiwu)
        {
            // Condition handling is the same as in getWeihuSheet: status becomes 已回复, and 回复时间
            // becomes sysdate along with the reply fields.
            string _condition = " UPDATE  jn_weihugd SET 工单状态='已回复',回复人='" + SqlText(fedbackMan) + "',回复时间=sysdate,回复联系电话='" + SqlText(fedbackNum) + "',处理结果='" + SqlText(handleRlt) + "',现场负责人='" + SqlText(sheshiweihuren) + "',配属队伍='" + SqlText(peishuduiwu) + "'";
            if (condition.Length > 0)
            {
                _condition += " where " + condition;
            }

            try
            {
                return GetOpeResult(_condition);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 维修工单审核通过
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <param name="checker">审核人</param>
        /// <param name="reason">审核结果说明</param>
        /// <returns>审核状态</returns>
        public static int checkpassWeihuSheet(string condition, string checker, string reason)
        {
            // Approval sets 已审核, the checker, sysdate and the remark on every row the condition
            // matches, which is all rows when the condition is empty.
            string _condition = " UPDATE  jn_weihugd SET 工单状态='已审核',审核人='" + SqlText(checker) + "',审核时间=sysdate,情况说明='" + SqlText(reason) + "'";
            if (condition.Length > 0)
            {
                _condition += " where " + condition;
            }

            try
            {
                return GetOpeResult(_condition);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 维修工单审核未通过
        /// </summary>
        /// <param name="workNo">工单号</param>
        /// <param name="checker">审核人</param>
        /// <param name="reason">审核结果说明</param>
        /// <returns>状态信息</returns>
        public static int checkunpassWeihuSheet(string workNo, string checker, string reason)
        {
            // One PL/SQL block marks the order 未通过审核 and appends the same checker and reason to
            // JN_WEIHUGDSHRZ, the history read by GetAFErrorDetail.
            string _condition = " BEGIN UPDATE  jn_weihugd SET 工单状态='未通过审核',审核人='" + SqlText(checker) + "',审核时间=sysdate,情况说明='" + SqlText(reason) + "' WHERE 工单号='" + SqlText(workNo) + "';";
            _condition += " INSERT INTO JN_WEIHUGDSHRZ (工单号,审核人,审核时间,情况说明) VALUES ('" + SqlText(workNo) + "','" + SqlText(checker) + "',sysdate,'" + SqlText(reason) + "');END;";
            try
            {
                return GetOpeResult(_condition);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 获取工单最大编号
        /// </summary>
        /// <returns>工单最大编号</returns>
        public static string getweihuDetailMaxNum()
        {
            // Takes MAX(工单编号)+1 over jn_weihugznr, the column insertWeihuDetail fills from maxNo.
            // An empty table yields NULL and so an empty string. There is no try here: a failed
            // query makes GetQueryResult return null, and the indexing then throws to the caller.
            return GetQueryResult("SELECT MAX(工单编号) +1 FROM jn_weihugznr").Tables[0].Rows[0][0].ToString();
        }

        /// <summary>
        /// 录入工单工作内容信息
        /// </summary>
        /// <param name="sheetNo">工单号</param>
        /// <param name="guanjian">管件</param>
        /// <param name="caizhi">材质</param>
        /// <param name="gonghuo">供货</param>
        /// <param name="guanjianshuliang">管件数量</param>
        /// <param name="jiekou">接口</param>
        /// <param name="jiekoushuliang">接口数量</param>
        /// <param name="guige">规格</param>
        /// <param name="maxNo">最大编号</param>
        /// <param name="workType">工作类别</param>
        /// <returns>录入状态</returns>
        public static int insertWeihuDetail(string sheetNo, string guanjian, string caizhi, string gonghuo, string guanjianshuliang
            , string jiekou, string jiekoushuliang, string guige, string maxNo, string workType)
        {
            // The column order differs from the parameter order: jiekou → 接口形式, jiekoushuliang →
            // 接口数量, gonghuo → 供货方式, guanjianshuliang → 管件数量, guige → 规格型号, maxNo → 工单编号. All
            // values, quantities included, are inserted as quoted text.
            string condition = " INSERT INTO jn_weihugznr (管件,材质,接口形式,接口数量,供货方式,管件数量,规格型号,工单号,工单编号,工作类别) VALUES ";
            condition += "('" + SqlText(guanjian) + "','" + SqlText(caizhi) + "','" + SqlText(jiekou) + "','" + SqlText(jiekoushuliang) + "','" + SqlText(gonghuo) + "','"
                + SqlText(guanjianshuliang) + "','" + SqlText(guige) + "','" + SqlText(sheetNo) + "','" + SqlText(maxNo) + "','" + SqlText(workType) + "')";

            try
            {
                return GetOpeResult(condition);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 获取预算信息
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>预算查询结果</returns>
        public static DataSet GetAFBudgetInfo(string condition)
        {
            // A non-empty condition becomes the WHERE clause over the budget table.
            string condition_string = "select  * from jn_weihuyussh  ";
            if (condition.Length > 0)
            {
                condition_string += " where " + condition;
            }

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 生成预算信息
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <param name="prjName">项目名称</param>
        /// <param name="constrateDepartment">施工单位</param>
        /// <param name="ele">设施类型</param>
        /// <returns>预算生成状态</returns>
        public static int CreateAFBudget(string condition, string prjName, string constrateDepartment, string ele)
        {
            // The audit number is built from "SJ-", a facility code (ZHW- for 阀门, XW- for 消防栓, JZ-
            // for 阀门井室, none for other values), the application server's date as yyyyMMdd, and the
            // next SEQ_BudgetNumber value. For example, 阀门 with sequence value 57 gives SJ-ZHW-
            // followed by the eight date digits and 57.
            string number = "SJ-";
            if (ele == "阀门")
            {
                number += "ZHW-";
            }
            else if (ele == "消防栓")
            {
                number += "XW-";
            }
            else if (ele == "阀门井室")
            {
                number += "JZ-";
            }

            string time = System.DateTime.Now.ToString("yyyyMMdd");
            // The sequence is read outside the try, so a failed query throws to the caller. A
            // value once drawn from an Oracle sequence is consumed even if the block below fails.
            string _probno = GetQueryResult("select SEQ_BudgetNumber.nextval from dual").Tables[0].Rows[0][0].ToString();

            // One PL/SQL block writes the number to every JN_WEIHUGD row matched by the raw
            // condition and inserts the matching JN_WEIHUYUSSH row. The condition must be
            // non-empty, or the block is incomplete and -1 is returned.
            string condition_string = " BEGIN UPDATE JN_WEIHUGD SET 审计编号='" + number + time + _probno + "' WHERE " + condition + ";";
            condition_string += "INSERT INTO JN_WEIHUYUSSH (审计编号,工程名称,建设单位) VALUES('" + number + time + _probno + "' ,'" + SqlText(prjName) + "','" + SqlText(constrateDepartment) + "');end;";

            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 记录审计编号
        /// </summary>
        /// <param name="afno">审计编号</param>
        /// <param name="shigongDept">施工部门</param>
        /// <param name="baoshenzaojia">报审造价</param>
        /// <param name="bianzhiren">编制人</param>
        /// <param name="bianzhiriqi">编制人日期</param>
        /// <param name="bianzhidanwei">编制单位</param>
        /// <returns>审计编号</returns>
        public static int UpdateAFBudgetShiGongInfo(string afno, string shigongDept,double baoshenzaojia,string bianzhiren,string bianzhiriqi,string bianzhidanwei)
        {
            // Records the preparation data of one budget. 报审造价 goes in as an unquoted number, and
            // 编制日期 must follow yyyy-mm-dd.
            string condition_string = " UPDATE JN_WEIHUYUSSH SET 施工单位='" + SqlText(shigongDept) + "',报审造价=" + baoshenzaojia + ",编制人='" + SqlText(bianzhiren) + "',编制日期=to_date('" + SqlText(bianzhiriqi) + "','yyyy-mm-dd'),编制单位='" + SqlText(bianzhidanwei) + "' WHERE 审计编号='" + SqlText(afno) + "'";

            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 记录审计编号
        /// </summary>
        /// <param name="afno">审计编号</param>
        /// <param name="chushenzhi">初审值</param>
        /// <param name="zhognshenzhi">终审值</param>
        /// <returns>审计编号</returns>
        public static int UpdateAFBudgetShiGongInfo(string afno, double chushenzhi, double zhognshenzhi)
        {
            // Writes 初审值 and 终审值 as unquoted numbers on the budget row with this audit number.
            string condition_string = " UPDATE JN_WEIHUYUSSH SET 初审值=" + chushenzhi + ",终审值=" + zhognshenzhi + " WHERE 审计编号='" + SqlText(afno) + "'";

            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 记录审计编号
        /// </summary>
        /// <param name="afno">审计编号</param>
        /// <returns>审计编号</returns>
        public static int UpdateAFBudgetShiGongInfo(string afno)
        {
            // Marks the budget archived by setting 是否归档 to '1'.
            string condition_string = " UPDATE JN_WEIHUYUSSH SET 是否归档='1' WHERE 审计编号='" + SqlText(afno) + "'";

            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 记录付款
        /// </summary>
        /// <param name="afno">审计编号</param>
        /// <param name="bencijine">本次付款金额</param>
        /// <param name="yifujine">已付金额</param>
        /// <returns>审计编号</returns>
        public static int UpdateAFBudgetFukuan(string afno, double bencijine, double yifujine)
        {
            // 付款金额 becomes the caller's already-paid figure plus this payment, added in C# rather
            // than read from the row; yifujine 3000 and bencijine 500 store 3500. In the same
            // block, the log row in JN_WEIHUFUKUANJILU records only the 500 with server time.
            string condition_string = " BEGIN UPDATE JN_WEIHUYUSSH SET 付款金额=" + (bencijine + yifujine) + " WHERE 审计编号='" + SqlText(afno) + "';";
            condition_string += "INSERT INTO JN_WEIHUFUKUANJILU (审计编号,付款时间,本次付款金额) VALUES('" + SqlText(afno) + "',sysdate," + bencijine + ");end;";

            try
            {
                return GetOpeResult(condition_string);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 根据查询条件获取审计编号的台账基本信息
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>查询结果</returns>
        public static DataSet GetAFTaiZhangBaseInfo(string condition)
        {
            // Returns the budget rows whose 审计编号 appears on any work order that also has a
            // JN_WEIHUGZD form. The condition filters that joined subquery, where b is the order
            // and c the form.
            string condition_string = "select * from jn_weihuyussh a where 审计编号 in ( select 审计编号 from jn_weihugd b join jn_weihugzd c on b.工单号=c.工单号 ";
            if (condition.Length > 0)
            {
                condition_string += " where " + condition;
            }
            condition_string += " )";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 根据工单编号获取某一审计台账信息
        /// </summary>
        /// <param name="afno">审计编号</param>
        /// <returns>查询结果</returns>
        public static DataSet GetAFTaiZhangInfo(string afno)
        {
            // Returns every work order of one audit number together with its form columns; orders
            // without a form are left out by the inner join.
            string condition_string = "select * from jn_weihugd a join jn_weihugzd b on a.工单号=b.工单号 where a.审计编号='" + SqlText(afno) + "'";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取工作内容记录
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>查询结果</returns>
        public static DataSet GetWeiHuGZNR(string condition)
        {
            // Groups the detail rows of each sheet by a label made of 工作类别, 规格型号, 材质 and 管件 joined
            // without separators, and sums 管件数量 per label.
            string condition_string = "select 工单号,工作类别||规格型号||材质||管件 as 类型,sum(管件数量) 管件数量 from jn_weihugznr ";
            if (condition.Length > 0)
            {
                condition_string += " WHERE " + condition;
            }
            condition_string += " group by 工单号,工作类别||规格型号||材质||管件";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取工作内容记录接口情况
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>查询结果</returns>
        public static DataSet GetWeiHuGZNRInterface(string condition)
        {
            // Sums 接口数量 per sheet and 接口形式.
            string condition_string = "select 工单号,接口形式,sum(接口数量) as 接口数量 from jn_weihugznr ";
            if (condition.Length > 0)
            {
                condition_string += " WHERE " + condition;
            }
            condition_string += " group by 工单号,接口形式";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取工单材料台账统计
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>查询结果</returns>
        public static DataSet GetWeiHuCLTZStat(string condition)
        {
            // Per-label totals and per-interface totals are joined on 工单号 alone, so each label row
            // of a sheet pairs with each interface row; 2 labels and 3 interface forms give 6 rows
            // for that sheet. The same condition goes into both subqueries, so it may only use
            // unqualified jn_weihugznr columns. 工程名称 and 故障地址 then come from jn_weihugzd.
            string condition_string = "select c.*,d.工程名称,d.故障地址 from jn_weihugzd d, (select a.工单号,类型,管件数量,接口形式,接口数量 from (select 工单号,工作类别||规格型号||材质||管件 as 类型,sum(管件数量) 管件数量 from jn_weihugznr";
            if (condition.Length > 0)
            {
                condition_string += " WHERE " + condition;
            }
            condition_string += " group by 工单号,工作类别||规格型号||材质||管件) a join(select 工单号,接口形式,sum(接口数量) as 接口数量 from jn_weihugznr";
            if (condition.Length > 0)
            {
                condition_string += " WHERE " + condition;
            }
            condition_string += " group by 工单号,接口形式) b  on a.工单号=b.工单号)c where c.工单号=d.工单号";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取工单土方台账统计
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>查询结果</returns>
        public static DataSet GetWeiHuTFTZStat(string condition)
        {
            // 路面切割 is the perimeter (长+宽)×2, so 3 by 1 gives 8. Any null factor in these computed
            // columns makes the result null, because Oracle arithmetic with NULL yields NULL.
            string condition_string = "SELECT JN_WEIHUGZD.*,(JN_WEIHUGZD.路面切割长+JN_WEIHUGZD.路面切割宽)*2 as 路面切割,";
            // Areas are 长×宽.
            condition_string += "路面刨掘长*路面刨掘宽 as 路面刨掘,";
            // Volumes from here on are 长×宽×深.
            condition_string += "柏油长*柏油宽*柏油深 as 柏油,";
            condition_string += "混凝土长*混凝土宽*混凝土深 as 混凝土,";
            condition_string += "花砖长*花砖宽*花砖深 as 花砖,";
            condition_string += "垫层长*垫层宽*垫层深 as 垫层,";
            condition_string += "素土长*素土宽*素土深 as 素土,";
            condition_string += "稀泥长*稀泥宽*稀泥深 as 稀泥,";
            condition_string += "混凝土支墩拆长*混凝土支墩拆宽*混凝土支墩拆深 as 混凝土支墩拆,";
            condition_string += "混凝土支墩砌长*混凝土支墩砌宽*混凝土支墩砌深 as 混凝土支墩砌,";
            condition_string += "其它构筑物拆长*其它构筑物拆宽*其它构筑物拆深 as 其它构筑物拆,";
            condition_string += "其它构筑物砌长*其它构筑物砌宽*其它构筑物砌深 as 其它构筑物砌,";
            condition_string += "砖砌构筑物拆长*砖砌构筑物拆宽*砖砌构筑物拆深 as 砖砌构筑物拆,";
            condition_string += "砖砌构筑物砌长*砖砌构筑物砌宽*砖砌构筑物砌深 as 砖砌构筑物砌,";
            // The manhole quantities multiply inner diameter and depth by the literal factors 3.14
            // and 0.24.
            condition_string += "3.14*人孔井拆内径*0.24*人孔井拆深 as 人孔井拆,";
            condition_string += "3.14*人孔井砌内径*0.24*人孔井砌深 as 人孔井砌,";
            // Machine items multiply units by hours, so 2 台 for 5 小时 gives 10.
            condition_string += "发电机30KW台*发电机30KW小时 as 发电机30KW,";
            condition_string += "发电机10KW台*发电机10KW小时 as 发电机10KW,";
            condition_string += "发电机50KW台*发电机50KW小时 as 发电机50KW,";
            condition_string += "发电机其它台*发电机其它小时 as 发电机其它,";
            condition_string += "抽水汽油机台*抽水汽油机小时 as 抽水汽油机,";
            condition_string += "抽水二寸泵台*抽水二寸泵小时 as 抽水二寸泵,";
            condition_string += "抽水三寸泵台*抽水三寸泵小时 as 抽水三寸泵,";
            condition_string += "抽水四寸泵台*抽水四寸泵小时 as 抽水四寸泵,";
            condition_string += "抽水其它台*抽水其它小时 as 抽水其它,";
            condition_string += "松填原土长*松填原土宽*松填原土深 as 松填原土,";
            condition_string += "夯填原土长*夯填原土宽*夯填原土深 as 夯填原土,";
            condition_string += "回填石硝长*回填石硝宽*回填石硝深 as 回填石硝,";
            // The two restoration items are areas again, 长×宽.
            condition_string += "恢复水泥路面长*恢复水泥路面宽 as 恢复水泥路面,";
            condition_string += "恢复花砖路面长*恢复花砖路面宽 as 恢复花砖路面 FROM JN_WEIHUGZD ";

            if (condition.Length > 0)
            {
                condition_string += " where " + condition;
            }
            // Ordered by 填单时间; the optional condition is applied to JN_WEIHUGZD columns.
            condition_string += " order by 填单时间 ";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取维修考核情况
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>查询结果</returns>
        public static DataSet GetAFAssessment(string condition)
        {
            // The outer select wraps the join so that condition can refer to computed columns such
            // as 回复是否超时. The inner join keeps only orders that have a JN_WEIHUGZD row. 回复是否超时 uses
            // a 2-hour limit; a null 回复时间 makes the comparison unknown, which falls to 正常.
            string condition_string = "select * from (select A.工单状态,A.工单号,A.派工时间,A.回复时间,B.填单时间,B.填单人,A.回复人,A.设施故障地址,b.故障区域,CASE WHEN((A.回复时间-A.派工时间)*24 > 2) THEN '超时' ELSE '正常' END AS 回复是否超时,";
            // 填单是否超时 is '-' for the listed statuses. Otherwise it is 超时 when the form was filed
            // more than 72 hours after the reply, so 80 hours gives 超时.
            condition_string += " CASE when  工单状态='已派单' or 工单状态='已接单' or 工单状态='已审核' or 工单状态='已回复' or 工单状态='审核未通过' or 工单状态='签证未通过'  then '-' WHEN((B.填单时间-A.回复时间)*24 > 72) THEN '超时' ELSE '正常' END AS 填单是否超时,";
            // 填单是否合格 is evaluated only for 已签证 orders and shows 是 when 填单是否合格 in JN_WEIHUGD is
            // null or has no length.
            condition_string += "CASE when  工单状态<>'已签证' then '-' WHEN(A.填单是否合格 is null or length(A.填单是否合格)=0) THEN '是' ELSE '否' END AS 填单是否合格 from JN_WEIHUGD A JOIN JN_WEIHUGZD B on A.工单号=B.工单号)";
            if (condition.Length > 0)
            {
                condition_string += " where " + condition;
            }
            condition_string += " ORDER BY 派工时间 DESC";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取维修工单签证不通过的信息统计
        /// </summary>
        /// <param name="sheetNo">工单号</param>
        /// <returns>查询结果集</returns>
        public static DataSet GetAFErrorDetail(string sheetNo)
        {
            // Returns the form rejection history of one order.
            string condition_string = "select * from jn_weihugzdshrz where 工单号='" + SqlText(sheetNo) + "'";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// 获取检漏状况
        /// </summary>
        /// <param name="condition">附加查询条件</param>
        /// <returns>检漏工单状况统计信息</returns>
        public static DataSet GetAnlouStat(string condition)
        {
            // 回复情况 takes the hours from dispatch to feedback minus 处结时间, so here the limit is in
            // hours. Feedback after 5 hours with 处结时间 4 leaves 1 > 0, so 超时. Without feedback the
            // value is null and shows '-'.
            string condition_string = "SELECT 热线工单号 as 工单号,漏水地址,派工时间,反馈时间,填表日期年||'-'||填表日期月||'-'||填表日期日 as 填单时间,签证时间," +
            "CASE WHEN ((反馈时间 - 派工时间) * 24 - 处结时间) <= 0 THEN '正常' WHEN ((反馈时间 - 派工时间) * 24 - 处结时间) > 0 THEN '超时' ELSE '-' END AS 回复情况,";
            // 填单情况 compares the hours from 审核时间 to the form date with 填单时限. The form date has no
            // time of day, so it counts from midnight of that day.
            condition_string += "CASE WHEN 工单状态='已派工' or 工单状态='已接单' or 工单状态='已审核' or 工单状态='已回复' or 工单状态='签证退回'  THEN '-' WHEN (to_date(填表日期年||'-'||填表日期月||'-'||填表日期日,'yyyy-mm-dd')-审核时间)*24 > 填单时限 THEN '超时' ELSE '正常' END AS 填单情况,";
            // 签证情况 compares the hours from 审核时间 to 签证时间 with 签证时限, only for 已签证 rows.
            condition_string += "CASE when  工单状态<>'已签证' then '-' WHEN (签证时间-审核时间)*24 > 签证时限 THEN '超时' ELSE '正常' END AS 签证情况 FROM JINANANLOUINFO ";
            if (condition.Length > 0)
            {
                condition_string += " WHERE " + condition;
            }
            condition_string += " ORDER BY 派工时间";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取维修考核情况
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <returns>查询结果</returns>
        public static DataSet GetFixStat(string condition)
        {
            // 回复情况 works in minutes. No feedback yet and still inside 处结时间 gives '-'; feedback
            // within the limit gives 正常; anything else, including no feedback past the limit,
            // gives 超时. For example, a limit of 60 with feedback after 45 minutes gives 45 − 60 =
            // −15 ≤ 0, so 正常.
            string condition_string = "SELECT 热线工单号,漏水地址,派工时间," +
                                      " 反馈时间,填表日期年||'-'||填表日期月||'-'||填表日期日 填表日期,签证时间," +
                                      " CASE WHEN (反馈时间 is null) and (((sysdate - 派工时间) * 24 * 60 - 处结时间)< 0) THEN '-' WHEN (反馈时间 is not null) and (((反馈时间 - 派工时间) * 24 * 60 - 处结时间) <= 0) THEN '正常' ELSE '超时' END AS 回复情况," +
                                      " CASE WHEN 是否审核通过 <= 0 THEN '-' WHEN (是否审核通过 >= 1) and (to_date(填表日期年 || '-' || 填表日期月 || '-' || 填表日期日,'yyyy-mm-dd') - 审核时间) * 24 <= 72 THEN  '正常' WHEN (是否审核通过 >= 1) and (to_date(填表日期年 || '-' || 填表日期月 || '-' || 填表日期日, 'yyyy-mm-dd')-审核时间)*24>72 THEN  '超时' ELSE '超时' END AS 填单情况," +
                                      " CASE WHEN 是否审核通过 < 2 THEN  '-' WHEN 是否审核通过 = 2 AND (签证时间 - 审核时间) * 24 > 72 THEN  '超时' WHEN 是否审核通过 = 2 AND (签证时间 - 审核时间) * 24 <= 72 THEN  '正常' ELSE '正常' END AS 签证情况 FROM JINANFIXINFO ";



            // 填单情况 and 签证情况 use a fixed 72 hours counted from 审核时间 rather than the stored limits
            // that GetAnlouStat uses. Codes below 1 (or below 2 for 签证情况) show '-'.
            if (condition.Length > 0)
            {
                condition_string += " WHERE " + condition;
            }
            condition_string += " ORDER BY 派工时间";

            try
            {
                DataSet ds = GetQueryResult(condition_string);
                if (IsDataSetEmpty(ds))
                {
                    return ds;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        #region 漏水检漏信息

        /// <summary>
        /// 删除漏水监测信息
        /// </summary>
        /// <param name="hotLineNo">热线工单编号</param>
        /// <param name="oprFlg">操作编号</param>
        /// <returns>受影响的记录数</returns>
        public int UpdateFixInfo(string hotLineNo, string oprFlg)
        {
            // This is the class's only instance method, so it needs a DBOper object. It writes
            // oprFlg to 是否删除标志, the column the five-argument GetFixList returns, on every row with
            // this hotline number, and returns the count or -1.
            string condition_string = "Update JINANFIXINFO set 是否删除标志='" + SqlText(oprFlg) + "' where 热线工单号='" + SqlText(hotLineNo) + "'";

            int result = -1;
            try
            {
                result = GetOpeResult(condition_string);
            }
            catch (Exception)
            { }
            return result;
        }
        #endregion

        /// <summary>
        /// 判断数据集是否有数据
        /// </summary>
        /// <param name="ds">要判断的数据集</param>
        /// <returns>true-有数据，false-无数据</returns>
        public static bool IsDataSetEmpty(DataSet ds)
        {
            // Despite its name, it returns true when there is data: ds is non-null, it has a
            // table, and its first table has at least one row. Only Tables[0] is examined.
            if (ds != null)
            {
                if ((ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>可放入单引号内的值</returns>
        private static string SqlText(string value)
        {
            // null is passed through unchanged, and string concatenation inserts nothing for it.
            if (value == null)
            {
                return null;
            }
            // Doubling each single quote keeps the value inside one SQL literal, so O'Brien
            // becomes O''Brien. Only quotes are changed; % and _ pass through as they are.
            return value.Replace("'", "''");
        }
    }
}
