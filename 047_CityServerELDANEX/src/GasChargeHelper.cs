/*
 * Copies gas-customer records from the linked server REVENUE into local tables on the "usercharge"
 * connection, then passes them on to per-type tables on the "gas" connection. Each static Sync
 * method runs one OPENQUERY, bulk-copies the rows into a staging table, merges or
 * delete-and-inserts them into its target, and then drops the staging table. The instance methods
 * read those local tables back. One splits GasUserInfo by 用户类型, one copies each day's readings per
 * type, and one sums the copied readings per Useline and day. Each later step therefore reads what
 * an earlier one wrote.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using CityServer.Lawer;
using CityServer.LogManager;


namespace CityServer.ELDANEX
{
    /// <summary>
    /// Holds every sync step. The four OPENQUERY pulls are static and report through out parameters
    /// plus a returned string. The steps that write to the "gas" database are instance methods that
    /// return Status, and the callers in this class treat a blank errMsg on that Status as success.
    /// </summary>
    public class GasChargeHelper
    {
        /// <summary>
        /// Resolved once, when the class is first used, from the connection entry named
        /// "usercharge". Every OPENQUERY, every staging table of the static syncs and the source
        /// reads of SyncUserInfoOfType and SyncUserGasConsumption go through this database, so the
        /// REVENUE linked server has to be reachable from it.
        /// </summary>
        private static string userConn = ConnectionStringManager.GetConnString("usercharge");
        /// <summary>
        /// Resolved once from the entry named "gas". It holds Tmp_User, the per-type customer
        /// tables, the daily use tables that SyncOneDayGasData writes and
        /// SyncOneTotalGasConsumption reads, and the sum tables.
        /// </summary>
        private static string gas = ConnectionStringManager.GetConnString("gas");

        /// <summary>
        /// 同步营收用户表具信息
        /// </summary>
        /// <returns></returns>
        public static String SyncUserData_Meter(out String statusCode, out String errMsg)
        {
            // These are the success defaults: statusCode "0000" and an empty errMsg. Each failure
            // branch below sets statusCode to "EX1001" and prefixes errMsg with the failing stage.
            // Every return in this method hands back errMsg itself, so the returned string and the
            // out message carry the same text.
            statusCode = "0000";
            errMsg = "";
            //判断营收表具表是否存在
            if (!DataBaseHelper.ExistTable("GasMeterInfo", userConn, out errMsg))
            {
                // The target table is created only when ExistTable reports it absent. An existing
                // GasMeterInfo is used as it stands, so edits to this definition do not reach a
                // database that already has the table. 表册号, the contact and phone columns, 用户类型ID,
                // 表具条形码, 表具钢印号, 抄表员, 抄表方式ID, 抄表周期, 所属公司, 所属营业所, X, Y, Lon, Lat and sys_GISLinkKey
                // are not written by the merge below. They keep whatever they hold, and inserted
                // rows get no value for them from this sync.
                string createTb = @"CREATE TABLE [dbo].[GasMeterInfo](
	                                [OID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [用户号] [varchar](50) NOT NULL,
	                                [表具号] [varchar](50) NULL,
                                    [表册号] [varchar](50) NULL,
	                                [用户名] [varchar](200) NULL,
	                                [联系人] [varchar](100) NULL,
	                                [主要联系电话] [varchar](200) NULL,
	                                [备用联系电话] [varchar](50) NULL,
	                                [用户状态] [varchar](50) NULL,
	                                [用户类型] [varchar](50) NULL,
	                                [用户类型ID] [int] NULL,
	                                [表具厂家] [varchar](100) NULL,
	                                [表具类型] [varchar](50) NULL,
	                                [用户地址] [varchar](500) NULL,
                                    [安装位置] [varchar](500) NULL,
                                    [表向] [varchar](500) NULL,
	                                [表具条形码] [varchar](200) NULL,
	                                [表具钢印号] [varchar](200) NULL,
	                                [表具状态] [varchar](200) NULL,
                                    [抄表员] [varchar](50) NULL,
	                                [抄表方式] [varchar](50) NULL,
	                                [抄表方式ID] [int] NULL,
	                                [抄表周期] [varchar](50) NULL,
	                                [装表日期] [datetime] NULL,
	                                [通气日期] [datetime] NULL,
	                                [停用日期] [datetime] NULL,
                                    [所属公司] [varchar](100) NULL,
	                                [所属营业所] [varchar](100) NULL,
                                    用气分类  [varchar](100) NULL,
                                    用户分类  [varchar](100) NULL,
                                    [开户日期] [datetime] NULL,
                                    [最新安检日期] [varchar] (200) NULL,
                                    [最新安检状态] [varchar] (200) NULL,
                                    用气性质  [varchar](100) NULL,
                                    小区名称  [varchar](100) NULL,

                                    [X] [varchar](100) NULL,
                                    [Y] [varchar](100) NULL,
                                    [Lon] [varchar](100) NULL,
                                    [Lat] [varchar](100) NULL,
                                    [sys_GISLinkKey] [varchar](100) NULL
                                     )";
                // The create's outcome is read from errMsg. A non-blank value stops the sync here,
                // so the REVENUE query and the merge never run against a table that failed to be
                // created.
                DataBaseHelper.ExecuteNonQuery(createTb, userConn, out errMsg);
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    // "EX1001" is the only failure code the four static syncs set. The text
                    // prefixed to errMsg is what tells the caller which stage failed.
                    statusCode = "EX1001";
                    errMsg = "新建 GasMeterInfo 表失败:" + errMsg;
                    return errMsg;
                }
            }

            //查询营收用户表
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"SELECT distinct  USERID as 用户号
                            ,RESID as 表具号
                            ,USERNAME as 用户名
                            ,CONSUMPATTR as 用气分类
                            ,USERTYPE as 用户类型
                            ,SVCTYPE as 用户分类
                            ,FIREDATE as 点火日期
                            ,OPENDATE as 开户日期
                            ,SECURITYDATE as 最新安检日期
                            ,SECURITYSTATE as 最新安检状态
                            ,USERGASTYPE as 用气性质
                            ,USERSTATE as 用户状态
                            ,VILLAGENAME as 小区名称
                            ,FIXDATE as 安装日期
                            ,STATE as 表具状态
                            ,FACTORYID as 表具厂家
                            ,METERPOSI as 安装位置
                            ,RECORDTYPE as 抄表方式
                            ,RESTYPE as 表具类型 
                            ,METERDIRECT as 表向 
                            ,REMOVEDATE as 停用日期
                            ,LOCATION as 用户地址
                    FROM OPENQUERY([REVENUE],'SELECT t1.FIXDATE,t1.STATE,t1.FACTORYID,t1.METERPOSI,t1.RECORDTYPE, t1.RESID,t1.METERDIRECT,t1.REMOVEDATE,t1.RESTYPE
                    ,t2.ADDRCODE，t2.CONSUMPATTR，t2.FIREDATE，t2.LOCATION，t2.OPENDATE，t2.SECURITYDATE，t2.SECURITYSTATE，t2.SVCTYPE
                    ，t2.USERGASTYPE，t2.USERID，t2.USERNAME，t2.USERSTATE，t2.USERTYPE，t2.VILLAGENAME
                     FROM  BUSI_METERINFO t1 join BUSI_USERINFO t2 on t1.USERID = t2.USERID ')"
                    + " where STATE='运行'", userConn, out errMsg);
            // The query above hands its inner text to REVENUE unchanged and joins BUSI_METERINFO
            // to BUSI_USERINFO on USERID there. The local server then keeps only the returned rows
            // whose STATE is '运行'. distinct drops only rows identical in every column. The Chinese
            // aliases are what bulk copy maps by, so renaming one here means renaming it in the
            // staging DDL and in the merge as well. A read failure returns before any staging
            // table is touched.
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取营收数据失败：" + errMsg;
                return errMsg;
            }

            // Staging, merge and drop sit in one try. Any exception, whether from the bulk copy, a
            // type conversion or the merge, skips the in-line drop and lands in the catch, which
            // drops the staging table through the helper and reports the message.
            try
            {
                //批量导入到临时表，然后 merge 到目标表
                using (SqlConnection conn = new SqlConnection(userConn))
                {
                    // One connection serves the create, bulk copy, merge and drop, and no
                    // transaction is opened, so each statement commits on its own. A merge that
                    // fails after a successful bulk copy leaves GasMeterInfo as it was before that
                    // statement, and the catch discards the staged rows.
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // The staging table is looked up by name. When it already exists it is
                        // reused as is, and the bulk copy appends to any rows it still holds,
                        // which the merge then reads together with the new ones.
                        if (!DataBaseHelper.ExistTable("relationshipTmp_Meter", userConn, out errMsg))
                        {
                            //先创建临时表
                            cmd.CommandText = @"create table relationshipTmp_Meter(
                                                            [用户号]  [varchar] (100) NULL,
                                                            [表具号]  [varchar] (100) NULL,
	                                                        [用户名] [varchar] (200) NULL,
                                                            [用气分类] [varchar] (200) NULL,
                                                            [用户类型] [varchar] (200) NULL,
                                                            [用户分类] [varchar] (200) NULL,
                                                            [点火日期] [varchar] (200) NULL,
                                                            [开户日期] [varchar] (200) NULL,
                                                            [最新安检日期] [varchar] (200) NULL,
                                                            [最新安检状态] [varchar] (200) NULL,
                                                            [用气性质] [varchar] (200) NULL,
                                                            [用户状态] [varchar] (200) NULL,
                                                            [小区名称] [varchar] (200) NULL,
                                                            [安装日期] [varchar] (200) NULL,
                                                            [表具状态] [varchar] (200) NULL,
                                                            [表具厂家] [varchar] (200) NULL,
                                                            [安装位置] [varchar] (200) NULL,
                                                            [抄表方式] [varchar] (200) NULL,
                                                            [表具类型] [varchar] (200) NULL,
                                                            [表向] [varchar] (200) NULL,
                                                            [停用日期] [varchar] (200) NULL,
                                                            用户地址 [varchar] (200) NULL
                                                        )";
                            // Every staging column is varchar, dates included, so values arrive as
                            // text. They are converted only when the merge writes them into
                            // GasMeterInfo's datetime columns 通气日期, 装表日期, 开户日期 and 停用日期. Text that
                            // cannot be converted makes the merge throw into the catch.
                            cmd.ExecuteNonQuery();
                        }

                        // The bulk copy is bound to the connection already opened above, so the
                        // staged rows land through the same session that later runs the merge and
                        // the drop.
                        SqlBulkCopy bulkCopy = new SqlBulkCopy(conn);
                        bulkCopy.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", "relationshipTmp_Meter");
                        // Columns are mapped by name, one mapping per DataTable column. A name
                        // with no matching staging column makes WriteToServer fail and the catch
                        // run. Staging columns that get no mapping receive NULL.
                        foreach (DataColumn dc in dt.Columns) bulkCopy.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                        // A batch size equal to the row count sends all rows in one batch. An
                        // empty pull gives a size of 0, which SqlBulkCopy also treats as one
                        // batch, so nothing is written and the merge then finds an empty source
                        // and changes nothing.
                        bulkCopy.BatchSize = dt.Rows.Count;
                        // The copy may run for up to 600 seconds. A timeout throws into the catch,
                        // which drops the partly filled staging table.
                        bulkCopy.BulkCopyTimeout = 600;
                        bulkCopy.WriteToServer(dt);

                        // Rows match on the pair 用户号 and 表具号. Matched rows have the listed columns
                        // overwritten, and unmatched ones are inserted. Two source names are
                        // renamed on the way: 点火日期 fills 通气日期 and 安装日期 fills 装表日期. 安装位置 is written
                        // only on insert, and the update branch leaves the stored value. There is
                        // no WHEN NOT MATCHED BY SOURCE branch, so meters absent from the pull,
                        // for example ones whose STATE is no longer '运行', stay in GasMeterInfo
                        // unchanged.
                        cmd.CommandText = @"merge into GasMeterInfo l
                                                    USING 
                                                        (SELECT distinct
                                                            [用户号] ,
                                                            [表具号]  ,
	                                                        [用户名] ,
                                                            [用气分类] ,
                                                            [用户类型] ,
                                                            [用户分类],
                                                            [点火日期],
                                                            [开户日期] ,
                                                            [最新安检日期] ,
                                                            [最新安检状态] ,
                                                            [用气性质],
                                                            [用户状态] ,
                                                            [小区名称] ,
                                                            [安装日期] ,
                                                            [表具状态] ,
                                                            [表具厂家] ,
                                                            [安装位置],
                                                            [抄表方式] ,
                                                            [表具类型] ,
                                                            [表向] ,
                                                            [停用日期],
                                                            用户地址
                                                        FROM relationshipTmp_Meter) r
                                                        ON l.用户号 = r.用户号
                                                            AND l.表具号 = r.表具号
                                                        WHEN matched THEN
                                                    UPDATE SET 用户名 = r.用户名,
                                                             用气分类 = r.用气分类,
                                                             用户类型 = r.用户类型,
                                                             用户分类 = r.用户分类,
                                                             通气日期 = r.点火日期,
                                                             开户日期 = r.开户日期,
                                                             最新安检日期 = r.最新安检日期,
                                                             最新安检状态 = r.最新安检状态,
                                                             用气性质 = r.用气性质,
                                                             用户状态 = r.用户状态,
                                                             小区名称 = r.小区名称,
                                                             装表日期 = r.安装日期,
                                                             表具状态 = r.表具状态,
                                                             表具厂家 = r.表具厂家,
                                                             抄表方式 = r.抄表方式,
                                                             表具类型 = r.表具类型,
                                                             表向 = r.表向,
                                                             停用日期 = r.停用日期,
                                                             用户地址 = r.用户地址
                                                        WHEN NOT matched THEN
                                                        insert([用户号] ,
                                                            [表具号]  ,
	                                                        [用户名] ,
                                                            [用气分类] ,
                                                            [用户类型] ,
                                                            [用户分类],
                                                            [通气日期],
                                                            [开户日期] ,
                                                            [最新安检日期] ,
                                                            [最新安检状态] ,
                                                            [用气性质],
                                                            [用户状态] ,
                                                            [小区名称] ,
                                                            [装表日期] ,
                                                            [表具状态] ,
                                                            [表具厂家] ,
                                                            [安装位置],
                                                            [抄表方式] ,
                                                            [表具类型] ,
                                                            [表向] ,
                                                            [停用日期],
                                                             用户地址) 
                                                        values(r.[用户号] ,
                                                            r.[表具号]  ,
	                                                        r.[用户名] ,
                                                            r.[用气分类] ,
                                                            r.[用户类型] ,
                                                            r.[用户分类],
                                                            r.[点火日期],
                                                            r.[开户日期] ,
                                                            r.[最新安检日期] ,
                                                            r.[最新安检状态] ,
                                                            r.[用气性质],
                                                            r.[用户状态] ,
                                                            r.[小区名称] ,
                                                            r.[安装日期] ,
                                                            r.[表具状态] ,
                                                            r.[表具厂家] ,
                                                            r.[安装位置],
                                                            r.[抄表方式] ,
                                                            r.[表具类型] ,
                                                            r.[表向] ,
                                                            r.[停用日期],
                                                            r.用户地址);";
                        // distinct in the USING clause removes only exact duplicates. If two
                        // staged rows share 用户号 and 表具号 but differ elsewhere, both match one
                        // target row. SQL Server rejects a MERGE that updates the same row twice,
                        // so the statement fails and the catch reports it.
                        cmd.ExecuteNonQuery();
                        // The staging table is dropped after each successful run. On failure the
                        // catch block below drops it.
                        cmd.CommandText = "drop table relationshipTmp_Meter";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch drops the staging table so the next run's existence check creates an
                // empty one. If the failure came before the table existed, this drop fails as
                // well, and nothing here looks at its result.
                DataBaseHelper.ExecuteNonQuery("drop table relationshipTmp_Meter", userConn);
                statusCode = "EX1001";
                // The exception text replaces errMsg behind a fixed prefix. Execution then falls
                // through to the common return below instead of returning inside the catch.
                errMsg = "同步营收用户数据失败：" + ex.Message;
            }
            // On success this returns errMsg as last written by the ExistTable call in the staging
            // check. On failure it returns the message set in the catch.
            return errMsg;
        }

        /// <summary>
        /// 同步营收用户信息
        /// </summary>
        /// <returns></returns>
        public static String SyncUserData_User(out String statusCode, out String errMsg)
        {
            // Same contract as the meter sync: "0000" with an empty message until a step fails,
            // then "EX1001" with a prefixed message, which is also the return value of every
            // return in this method.
            statusCode = "0000";
            errMsg = "";
            //判断营收用户表是否存在
            if (!DataBaseHelper.ExistTable("GasUserInfo", userConn, out errMsg))
            {
                // GasUserInfo is created only when absent. OID is an identity column but no key
                // constraint is declared, so one row per 用户号 rests solely on the merge below
                // matching on that column. sys_GISLinkKey is never filled by this sync.
                string createTb = @"CREATE TABLE [dbo].[GasUserInfo](
	                                 [OID] [bigint] IDENTITY(1,1) NOT NULL
	                                ,用户号  [varchar](100) NULL
                                    ,用户名 [varchar](100) NULL
                                    ,用户状态  [varchar](100) NULL
                                    ,用气分类  [varchar](100) NULL
                                    ,用户分类  [varchar](100) NULL
                                    ,用户类型  [varchar](100) NULL
                                    ,用户地址 [varchar](1000) NULL
                                    ,点火日期  [varchar](100) NULL
                                    ,开户日期  [varchar](100) NULL
                                    ,最新安检日期  [varchar](100) NULL
                                    ,最新安检状态  [varchar](100) NULL
                                    ,用气性质 [varchar](100) NULL
                                    ,用气小区  [varchar](500) NULL
                                    ,用气区域 [varchar](100) NULL
                                    ,用气线路  [varchar](1000) NULL
                                    ,[sys_GISLinkKey] [varchar](100) NULL
                                     )";
                // A failed create ends the sync here, and the query to REVENUE is not attempted.
                DataBaseHelper.ExecuteNonQuery(createTb, userConn, out errMsg);
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建 GasMeterInfo 表失败:" + errMsg;
                    return errMsg;
                }
            }

            //查询营收用户表
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"SELECT distinct 
                             USERID as 用户号
                            ,USERNAME as 用户名
                            ,USERSTATE as 用户状态
                            ,CONSUMPATTR as 用气分类
                            ,SVCTYPE as 用户分类
                            ,USERGASPROPERTY as 用户类型
                            ,LOCATION as 用户地址
                            ,FIREDATE as 点火日期
                            ,OPENDATE as 开户日期
                            ,SECURITYDATE as 最新安检日期
                            ,SECURITYSTATE as 最新安检状态
                            ,GASTYPE as 用气性质
                            ,VILLAGENAME as 用气小区
                            ,USERAREA as 用气区域
                            ,SUPPLYLINE as 用气线路
                    FROM OPENQUERY([REVENUE],'SELECT t2.ADDRCODE，t2.CONSUMPATTR，t2.FIREDATE，t2.LOCATION，t2.OPENDATE，t2.SECURITYDATE，t2.SECURITYSTATE，t2.SVCTYPE
                    ，t2.GASTYPE，t2.USERID，t2.USERNAME，t2.USERSTATE，t2.USERGASPROPERTY，t2.VILLAGENAME,t2.USERAREA,t2.SUPPLYLINE
                     FROM BUSI_USERINFO t2 ')"
                    , userConn, out errMsg);
            // The pull takes every row of BUSI_USERINFO with no filter, so each run stages the
            // full user list. distinct collapses only rows that are equal in all fifteen selected
            // columns.
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取营收数据失败：" + errMsg;
                return errMsg;
            }

            // As in the meter sync, staging, merge and drop share one try. Any exception ends in
            // the catch, which drops relationshipTmp_User.
            try
            {
                //批量导入到临时表，然后 merge 到目标表
                using (SqlConnection conn = new SqlConnection(userConn))
                {
                    // Statements on this connection run without a transaction. A failed merge
                    // leaves GasUserInfo as it was before that statement, while the catch discards
                    // the staged rows.
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // An existing relationshipTmp_User is reused with whatever rows it holds,
                        // and the new rows are appended to them.
                        if (!DataBaseHelper.ExistTable("relationshipTmp_User", userConn, out errMsg))
                        {
                            //先创建临时表
                            cmd.CommandText = @"create table relationshipTmp_User(
                                                             用户号  [varchar](100) NULL
                                                            ,用户名 [varchar](100) NULL
                                                            ,用户状态  [varchar](100) NULL
                                                            ,用气分类  [varchar](100) NULL
                                                            ,用户分类  [varchar](100) NULL
                                                            ,用户类型  [varchar](100) NULL
                                                            ,用户地址 [varchar](1000) NULL
                                                            ,点火日期  [varchar](100) NULL
                                                            ,开户日期  [varchar](100) NULL
                                                            ,最新安检日期  [varchar](100) NULL
                                                            ,最新安检状态  [varchar](100) NULL
                                                            ,用气性质 [varchar](100) NULL
                                                            ,用气小区  [varchar](500) NULL
                                                            ,用气区域 [varchar](100) NULL
                                                            ,用气线路  [varchar](1000) NULL
                                                            ,[sys_GISLinkKey] [varchar](100) NULL
                                                        )";
                            // The staging table repeats GasUserInfo without OID, column for
                            // column, so the merge can copy each column to its namesake.
                            cmd.ExecuteNonQuery();
                        }

                        // The bulk copy writes through the same open connection that then runs the
                        // merge and the drop.
                        SqlBulkCopy bulkCopy = new SqlBulkCopy(conn);
                        bulkCopy.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", "relationshipTmp_User");
                        // The DataTable has no sys_GISLinkKey column, so that staging column gets
                        // no mapping and is NULL in every staged row. The merge does not read it.
                        foreach (DataColumn dc in dt.Columns) bulkCopy.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                        // All rows go in one batch. An empty pull gives a size of 0, still a
                        // single batch, and the merge then changes nothing.
                        bulkCopy.BatchSize = dt.Rows.Count;
                        bulkCopy.BulkCopyTimeout = 600;
                        bulkCopy.WriteToServer(dt);

                        // Users match on 用户号 alone. A matched row has all fourteen other columns
                        // overwritten from the source, and an unmatched one is inserted. There is
                        // no delete branch, so a user who disappears from BUSI_USERINFO stays in
                        // GasUserInfo. If two staged rows share a 用户号 but differ in any other
                        // column, SQL Server refuses to update one target row twice, and the
                        // statement fails into the catch.
                        cmd.CommandText = @"merge into GasUserInfo l
                                                    USING 
                                                        (SELECT distinct
                                                             用户号 
                                                            ,用户名 
                                                            ,用户状态 
                                                            ,用气分类 
                                                            ,用户分类  
                                                            ,用户类型  
                                                            ,用户地址 
                                                            ,点火日期  
                                                            ,开户日期  
                                                            ,最新安检日期  
                                                            ,最新安检状态  
                                                            ,用气性质 
                                                            ,用气小区  
                                                            ,用气区域 
                                                            ,用气线路  
                                                        FROM relationshipTmp_User) r
                                                        ON l.用户号 = r.用户号
                                                        WHEN matched THEN
                                                    UPDATE SET
                                                            用户名 =r.用户名
                                                            ,用户状态 =r.用户状态
                                                            ,用气分类 =r.用气分类
                                                            ,用户分类  =r.用户分类
                                                            ,用户类型  =r.用户类型
                                                            ,用户地址 =r.用户地址
                                                            ,点火日期  =r.点火日期
                                                            ,开户日期  =r.开户日期
                                                            ,最新安检日期  =r.最新安检日期
                                                            ,最新安检状态  =r.最新安检状态
                                                            ,用气性质 =r.用气性质
                                                            ,用气小区  =r.用气小区
                                                            ,用气区域 =r.用气区域
                                                            ,用气线路 =r.用气线路
                                                        WHEN NOT matched THEN
                                                        insert(用户号 
                                                            ,用户名 
                                                            ,用户状态 
                                                            ,用气分类 
                                                            ,用户分类  
                                                            ,用户类型  
                                                            ,用户地址 
                                                            ,点火日期  
                                                            ,开户日期  
                                                            ,最新安检日期  
                                                            ,最新安检状态  
                                                            ,用气性质 
                                                            ,用气小区  
                                                            ,用气区域 
                                                            ,用气线路  ) 
                                                        values(r.用户号 
                                                            ,r.用户名 
                                                            ,r.用户状态 
                                                            ,r.用气分类 
                                                            ,r.用户分类  
                                                            ,r.用户类型  
                                                            ,r.用户地址 
                                                            ,r.点火日期  
                                                            ,r.开户日期  
                                                            ,r.最新安检日期  
                                                            ,r.最新安检状态  
                                                            ,r.用气性质 
                                                            ,r.用气小区  
                                                            ,r.用气区域 
                                                            ,r.用气线路  );";
                        cmd.ExecuteNonQuery();
                        // The staging table is dropped only after the merge succeeds, so the next
                        // run creates it afresh.
                        cmd.CommandText = "drop table relationshipTmp_User";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the staging table is dropped here. When the failure happened
                // before it was created, this drop fails as well and its result is not checked.
                DataBaseHelper.ExecuteNonQuery("drop table relationshipTmp_User", userConn);
                statusCode = "EX1001";
                errMsg = "同步营收用户数据失败：" + ex.Message;
            }
            return errMsg;
        }

        /// <summary>
        /// 同步营收抄表数据
        /// </summary>
        /// <returns></returns>
        public static String SyncUserData_BillRecord(String date, String isAll,out String statusCode, out String errMsg)
        {
            // createTb first carries the DDL for the year table and later the REVENUE query text.
            // The same variable serves both.
            string createTb = "";
            // Early failures return errMsg. Once the staging stage is reached, the method returns
            // an empty string whether or not it failed, so callers read the outcome from
            // statusCode and errMsg.
            statusCode = "0000";
            errMsg = "";            
            // A blank date means today, formatted so that the parse below yields midnight of
            // today.
            if (String.IsNullOrWhiteSpace(date))
            {
                date = DateTime.Now.ToString("yyyy-MM-dd");
            }
            // The parse sits outside the try, so a string it cannot read throws FormatException
            // straight to the caller. dt.Year selects the GasUseInfo table that this call creates,
            // clears and fills.
            DateTime dt = DateTime.Parse(date);

            // MinValue in both bounds means no window. The query then reads all of
            // BILL_RECORDDATA, and the delete further down clears the whole year table.
            DateTime startDay = DateTime.MinValue;
            DateTime endDay = DateTime.MinValue;
            // Any isAll other than "1", null included, takes the incremental path. The window runs
            // from fifteen days before the given day through that day's last second.
            if ("1" != isAll)
            {
                DateTime dayAgo15 = dt.AddDays(-15);
                // When fifteen days back falls in the previous year, the window is split at the
                // year boundary because each year has its own table. For January 10, fifteen days
                // back is December 26 of the prior year. The recursive call handles that year's
                // tail, and this call covers January 1 through January 10.
                if (dayAgo15.Year < dt.Year)
                {
                    // The recursive call is given the last day of the previous year, so its own
                    // window is December 16 through December 31 and cannot cross a year again. It
                    // writes into the same out parameters. errMsg is overwritten by the next
                    // ExistTable call, and statusCode keeps the recursive result unless a later
                    // step in this call sets it.
                    SyncUserData_BillRecord(dayAgo15.Year + "-12-31", isAll, out statusCode, out errMsg);
                    // After the split, this call's share starts at midnight on January 1 of dt's
                    // year.
                    startDay = DateTime.Parse(dt.Year + "-01-01 00:00:00");
                }
                else
                {
                    // In the same-year case the window starts at midnight fifteen days before dt.
                    startDay = DateTime.Parse(dayAgo15.ToString("yyyy-MM-dd") + " 00:00:00");
                }
                // The end is the last second of dt's day. The incremental query turns it into an
                // exclusive bound at the next midnight.
                endDay = DateTime.Parse(dt.ToString("yyyy-MM-dd") + " 23:59:59");
            }

            //判断营收抄表表是否存在
            if (!DataBaseHelper.ExistTable("GasUseInfo" + dt.Year, userConn, out errMsg))
            {
                // Reading records go into one table per calendar year, named GasUseInfo followed
                // by the year, created on first use. BusinessOffice, Company, ReaderID,
                // ActualCharge, ChargeMode and ChargeModeID exist in the table, but the insert of
                // this sync never fills them.
                createTb = String.Format(@"CREATE TABLE [dbo].[GasUseInfo{0}](
	                                [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [UserNo] [varchar](100) NULL,
                                    [MetereNo] [varchar](100) NULL,
                                    [MeterBook] [varchar](50) NULL,
                                    [BusinessOffice] [varchar](50) NULL,
                                    [Company] [varchar](50) NULL,
	                                [ReadTime] [datetime] NULL,
	                                [Reader] [varchar](50) NULL,
	                                [ReaderID] [int] NULL,
	                                [StartMark] [float] NULL,
	                                [EndMark] [float] NULL,
	                                [GasVolume] [float] NULL,
	                                [ShouldCharge] [bigint] NULL,
	                                [ActualCharge] [bigint] NULL,
	                                [ChargeMode] [varchar](50) NULL,
	                                [ChargeModeID] [int] NULL)", dt.Year);
                // A failed create returns before anything is read from REVENUE, and the message
                // names the year whose table could not be made.
                DataBaseHelper.ExecuteNonQuery(createTb, userConn, out errMsg);
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建 GasUseInfo" + dt.Year + " 表失败:" + errMsg;
                    return errMsg;
                }
            }

            //查询营收抄表表
            createTb = @"SELECT  USERID as [UserNo] ,
                            RESID as [MetereNo] ,
                            SECTIONID as [MeterBook] ,
	                        RECORDDATE as [ReadTime] ,
	                        RECORDOPERATOR as [Reader] ,
	                        LASTREADING as [StartMark] ,
	                        CURRREADING as  [EndMark] ,
	                        RECORDAMOUNT as [GasVolume] ,
	                        CHRGSUM as [ShouldCharge]
                    FROM OPENQUERY([REVENUE],'SELECT *  from BILL_RECORDDATA')";
            //增量处理
            if (DateTime.MinValue != startDay && DateTime.MinValue != endDay)
            {
                // The incremental filter sits inside the pass-through text, so REVENUE itself
                // selects the rows. Its quotes are doubled because the text is nested in
                // OPENQUERY's own string literal, and it uses TO_DATE because it runs on REVENUE,
                // not locally. The bounds are startDay inclusive and the day after endDay
                // exclusive. For a window ending on the 10th at 23:59:59, the upper bound is
                // midnight of the 11th.
                createTb = @"SELECT  USERID as [UserNo] ,
                            RESID as [MetereNo] ,
                            SECTIONID as [MeterBook] ,
	                        RECORDDATE as [ReadTime] ,
	                        RECORDOPERATOR as [Reader] ,
	                        LASTREADING as [StartMark] ,
	                        CURRREADING as  [EndMark] ,
	                        RECORDAMOUNT as [GasVolume] ,
	                        CHRGSUM as [ShouldCharge]
                    FROM OPENQUERY([REVENUE],'SELECT *  from BILL_RECORDDATA 
                    where  RECORDDATE >= TO_DATE(''" + startDay.ToString("yyyy-MM-dd") + @"'', ''yyyy-MM-dd'') and RECORDDATE <TO_DATE(''" + endDay.AddDays(1).ToString("yyyy-MM-dd") + @"'', ''yyyy-MM-dd'')')";
            }
            // A failed read returns the prefixed message here, before any row of the year table is
            // deleted.
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(createTb, userConn, 1000, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取营收数据失败：" + errMsg;
                return errMsg;
            }

            // From here on, a failure drops the staging table and is reported only through the out
            // parameters, since the method then returns an empty string.
            try
            {
                //批量导入到临时表，然后 插入到目标表
                using (SqlConnection conn = new SqlConnection(userConn))
                {
                    // One connection and no transaction, so the delete and the insert commit
                    // separately. If the insert fails after the delete, the window stays empty in
                    // the year table until a later run succeeds.
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // An existing relationshipTmp_BillRecord is reused, and the new rows are
                        // appended to whatever it still holds.
                        if (!DataBaseHelper.ExistTable("relationshipTmp_BillRecord", userConn, out errMsg))
                        {
                            //先创建临时表
                            cmd.CommandText = @"create table relationshipTmp_BillRecord(
                                                                [UserNo] [varchar](50) NULL,
                                                                [MetereNo] [varchar](50) NULL,
                                                                [MeterBook] [varchar](50) NULL,
	                                                            [ReadTime] [datetime] NULL,
	                                                            [Reader] [varchar](50) NULL,
	                                                            [StartMark] [float] NULL,
	                                                            [EndMark] [float] NULL,
	                                                            [GasVolume] [float] NULL,
	                                                            [ShouldCharge] [bigint] NULL
	                                                            )";
                            // The staging types already match the year table (datetime, float,
                            // bigint), so conversion happens during the bulk copy. A value that
                            // cannot be converted fails WriteToServer and goes to the catch.
                            cmd.ExecuteNonQuery();
                        }

                        SqlBulkCopy bulkCopy = new SqlBulkCopy(conn);
                        bulkCopy.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", "relationshipTmp_BillRecord");
                        foreach (DataColumn dc in dt2.Columns) bulkCopy.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                        // The whole result is written in one batch, and the copy may run up to 600
                        // seconds before timing out.
                        bulkCopy.BatchSize = dt2.Rows.Count;
                        bulkCopy.BulkCopyTimeout = 600;
                        bulkCopy.WriteToServer(dt2);

                        // The window's rows are removed from the year table before the staged rows
                        // are appended, so rerunning the same window replaces it instead of
                        // duplicating it. Without a window the statement has no WHERE and empties
                        // the year table.
                        String insertbill = "delete GasUseInfo" + dt.Year;
                        if (DateTime.MinValue != startDay && DateTime.MinValue != endDay)
                        {
                            // The bounds are DateTime values formatted by the current culture.
                            // startDay is inclusive, and endDay, the last second of dt's day, is
                            // exclusive.
                            insertbill += String.Format(" where ReadTime>='{0}' and ReadTime<'{1}'", startDay, endDay);
                        }
                        cmd.CommandText = insertbill;
                        cmd.ExecuteNonQuery();

                        // A plain insert of everything staged, with no matching against existing
                        // rows. Rows left in a reused staging table are appended as well.
                        cmd.CommandText = @"insert into  GasUseInfo" + dt.Year + @" (UserNo,MetereNo,MeterBook, ReadTime,Reader,StartMark,EndMark,GasVolume,ShouldCharge) 
                                                            SELECT
                                                            [UserNo],
                                                            [MetereNo] ,
                                                            [MeterBook] ,
	                                                        [ReadTime],
	                                                        [Reader],
	                                                        [StartMark],
	                                                        [EndMark],
	                                                        [GasVolume],
	                                                        [ShouldCharge]
                                                        FROM relationshipTmp_BillRecord
                                                  ";
                        cmd.ExecuteNonQuery();
                        // The success path drops the staging table, and the next run recreates it.
                        cmd.CommandText = "drop table relationshipTmp_BillRecord";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure path drops the staging table through the helper and puts the
                // exception text into errMsg with "EX1001".
                DataBaseHelper.ExecuteNonQuery("drop table relationshipTmp_BillRecord", userConn);
                statusCode = "EX1001";
                errMsg = "同步营收抄表数据失败：" + ex.Message;
            }

            return "";
        }

        /// <summary>
        /// 同步营收缴费数据
        /// </summary>
        /// <returns></returns>
        public static String SyncUserData_PayRecord(String date, String isAll, out String statusCode, out String errMsg)
        {
            // Follows the same steps as the reading sync: a year table chosen by dt.Year, a
            // staging table, a window delete, then an append. Once staging begins it returns an
            // empty string and reports only through the out parameters.
            string createTb = "";
            statusCode = "0000";
            errMsg = "";
            // A blank date means today at midnight once parsed below.
            if (String.IsNullOrWhiteSpace(date))
            {
                date = DateTime.Now.ToString("yyyy-MM-dd");
            }
            // The parse is outside the try, so a string it cannot read throws to the caller.
            DateTime dt = DateTime.Parse(date);

            // MinValue in both bounds means no window. With isAll "1", all payments are loaded and
            // the year table is emptied first.
            DateTime startDay = DateTime.MinValue;
            DateTime endDay = DateTime.MinValue;
            if ("1" != isAll)
            {
                // The window starts fifteen days before dt at dt's time of day, which is midnight
                // for a date-only string. It ends at the current moment, not at the end of dt's
                // day. Unlike the reading sync, the window is not split at a year boundary, so
                // every row goes to the table for dt's year.
                startDay = dt.AddDays(-15);
                endDay = DateTime.Now;
            }
            //判断营收缴费表是否存在
            if (!DataBaseHelper.ExistTable("PayRecord" + dt.Year, userConn, out errMsg))
            {
                // Payment tables are per calendar year, named PayRecord followed by the year.
                // PAYDATE is varchar(50) here, so the range test in the delete below compares
                // strings against the formatted bounds.
                createTb = String.Format(@"CREATE TABLE [dbo].[PayRecord{0}](
	                                [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [BUSIHALL] [varchar](50) NULL,
                                    [BUSITYPE] [varchar](50) NULL,
                                    [CHNLTYPE] [varchar](50) NULL,
                                    [FEETYPE] [varchar](50) NULL,
                                    [PAYDATE] [varchar](50) NULL,
	                                [PAYFLAG] [varchar](50) NULL,
	                                [PAYMODE] [varchar](50) NULL,
	                                [PAYSOURCE] [varchar](50) NULL,
	                                [PAYSUM] [float] NULL,
	                                [USERID] [varchar](100) NULL,
	                                )", dt.Year);
                // A failed create returns before REVENUE is queried, and the message carries the
                // year.
                DataBaseHelper.ExecuteNonQuery(createTb, userConn, out errMsg);
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建 PAYRECORD" + dt.Year + " 表失败:" + errMsg;
                    return errMsg;
                }
            }

            //查询营收缴费
            createTb = @"SELECT  [BUSIHALL],
                            [BUSITYPE] ,
                            [CHNLTYPE] ,
                            [FEETYPE] ,
                            [PAYDATE] ,
	                        [PAYFLAG] ,
	                        [PAYMODE] ,
	                        [PAYSOURCE] ,
	                        [PAYSUM],
	                        [USERID]
                    FROM OPENQUERY([REVENUE],'SELECT *  from ACC_PAYRECORD')";
            // This filter is appended after the OPENQUERY call, so REVENUE returns every row of
            // ACC_PAYRECORD and the local server applies the window to the result. The bounds are
            // DateTime values formatted by the current culture, and both ends are inclusive here.
            if (DateTime.MinValue != startDay && DateTime.MinValue != endDay)
            {
                createTb += String.Format(" where  PAYDATE >= '{0}' and PAYDATE <= '{1}'", startDay, endDay);
            }
            // A failed read leaves the year table untouched and returns the prefixed message.
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(createTb, userConn, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取营收数据失败：" + errMsg;
                return errMsg;
            }

            // Staging, delete, insert and drop share one try, so any exception ends in the catch
            // that drops relationshipTmp_PayRecord.
            try
            {
                //批量导入到临时表，然后 插入到目标表
                using (SqlConnection conn = new SqlConnection(userConn))
                {
                    // No transaction is opened, so the delete and the insert commit separately. A
                    // failing insert leaves the deleted window empty until a later run.
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // An existing relationshipTmp_PayRecord is reused, and new rows are
                        // appended to any it still holds.
                        if (!DataBaseHelper.ExistTable("relationshipTmp_PayRecord", userConn, out errMsg))
                        {
                            //先创建临时表
                            cmd.CommandText = @"create table relationshipTmp_PayRecord(
                                                            [BUSIHALL] [varchar](50) NULL,
                                                            [BUSITYPE] [varchar](50) NULL,
                                                            [CHNLTYPE] [varchar](50) NULL,
                                                            [FEETYPE] [varchar](50) NULL,
                                                            [PAYDATE] [varchar](50) NULL,
	                                                        [PAYFLAG] [varchar](50) NULL,
	                                                        [PAYMODE] [varchar](50) NULL,
	                                                        [PAYSOURCE] [varchar](50) NULL,
	                                                        [PAYSUM] [float] NULL,
	                                                        [USERID]  [varchar](100) NULL
	                                                        )";
                            // PAYDATE is staged as varchar(50) and PAYSUM as float, the same types
                            // as the year table, so the later insert copies them without
                            // conversion.
                            cmd.ExecuteNonQuery();
                        }

                        SqlBulkCopy bulkCopy = new SqlBulkCopy(conn);
                        bulkCopy.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", "relationshipTmp_PayRecord");
                        foreach (DataColumn dc in dt2.Columns) bulkCopy.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                        // All rows go in one batch, and the copy may run up to 600 seconds.
                        bulkCopy.BatchSize = dt2.Rows.Count;
                        bulkCopy.BulkCopyTimeout = 600;
                        bulkCopy.WriteToServer(dt2);

                        // Without a window this empties the year table. With one, only rows whose
                        // PAYDATE text falls in the range are removed before the staged rows are
                        // appended, so a rerun replaces that window.
                        String insertbill = "delete PAYRECORD" + dt.Year + " ";
                        if (DateTime.MinValue != startDay && DateTime.MinValue != endDay)
                        {
                            // The lower bound is inclusive and the upper bound exclusive, while
                            // the read above kept rows up to and including endDay.
                            insertbill += String.Format(" where PAYDATE>='{0}' and PAYDATE<'{1}'", startDay, endDay);
                        }
                        cmd.CommandText = insertbill;
                        cmd.ExecuteNonQuery();

                        // Every staged row is appended to the table for dt's year, with no
                        // matching against rows already there.
                        cmd.CommandText = @"insert into  PAYRECORD" + dt.Year + @" ( [BUSIHALL],
                                                            [BUSITYPE] ,
                                                            [CHNLTYPE] ,
                                                            [FEETYPE] ,
                                                            [PAYDATE] ,
	                                                        [PAYFLAG] ,
	                                                        [PAYMODE] ,
	                                                        [PAYSOURCE] ,
	                                                        [PAYSUM],
	                                                        [USERID]) 
                                                            SELECT
                                                            [BUSIHALL],
                                                            [BUSITYPE] ,
                                                            [CHNLTYPE] ,
                                                            [FEETYPE] ,
                                                            [PAYDATE] ,
	                                                        [PAYFLAG] ,
	                                                        [PAYMODE] ,
	                                                        [PAYSOURCE] ,
	                                                        [PAYSUM],
	                                                        [USERID]
                                                        FROM relationshipTmp_PayRecord 
                                                  ";
                        cmd.ExecuteNonQuery();
                        // The staging table is dropped after a successful insert, and the next run
                        // creates a new one.
                        cmd.CommandText = "drop table relationshipTmp_PayRecord";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the staging table is dropped, and statusCode and errMsg carry the
                // error. The method still returns an empty string.
                DataBaseHelper.ExecuteNonQuery("drop table relationshipTmp_PayRecord", userConn);
                statusCode = "EX1001";
                errMsg = "同步营收缴费数据失败：" + ex.Message;
            }

            return "";
        }

        /// <summary>
        /// 按用户类型同步营管客户信息
        /// </summary>
        /// <returns></returns>
        public Status SyncUserInfoOfType()
        {
            // Status starts as constructed. Each failure path sets statusCode to "0001" together
            // with errMsg, and the success path leaves the Status as it was created.
            Status manageBackInfo = new Status();
            string err = "";
            DataTable dt;
            //查询营收用户表
            string createTb = @"select 用户号 as userNo,用户名 as username,用户类型 as usertype,用气性质 as Usetype,用户地址 as address,开户日期 as openDate,
                                用气区域 as Region,用气小区 as Xiaoqu,用气线路 as Useline from GasUserInfo";
            // Reads the whole of GasUserInfo from the "usercharge" database and renames its
            // columns to the English names used by Tmp_User, so the bulk copy can map them by
            // name.
            dt = DataBaseHelper.ExecuteDataTable(createTb, userConn, out err);
            // A failed read returns "0001" before anything in the "gas" database is touched.
            if (!String.IsNullOrWhiteSpace(err))
            {
                manageBackInfo.errMsg = err;
                manageBackInfo.statusCode = "0001";
                return manageBackInfo;
            }
             // count holds the rows affected by the latest merge and is written to the log after
             // each one.
             int count = 0;
            try
            {
                //批量导入到临时表，然后 插入到目标表
                using (SqlConnection conn = new SqlConnection(gas))
                {
                    // This connection is to the "gas" database, where Tmp_User and every per-type
                    // table live. The six merges run one after another without a transaction, so a
                    // failure in a later merge leaves the earlier tables already updated.
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // Tmp_User is created when the lookup reports it absent. Otherwise the
                        // existing table is reused and the new rows are appended to it.
                        if (!DataBaseHelper.ExistTable("Tmp_User", userConn, out err))
                        {
                            //先创建临时表
                            cmd.CommandText = @"create table Tmp_User(
                                                            [userNo] [varchar](500) NULL,
                                                            [username] [varchar](500) NULL,
                                                            [usertype] [varchar](500) NULL,
                                                            [Usetype] [varchar](500) NULL,
                                                            [address] [varchar](500) NULL,
                                                            [openDate] [date] NULL,
                                                            [Region] [varchar](500) NULL,
                                                            [Xiaoqu] [varchar](500) NULL,
                                                            [Useline] [varchar](1000) NULL,
                                                        )";
                            // openDate is typed date while the source column 开户日期 is varchar.
                            // Every value must convert during the bulk copy, or WriteToServer
                            // fails into the catch.
                            cmd.ExecuteNonQuery();
                        }

                        SqlBulkCopy bulkCopy = new SqlBulkCopy(conn);
                        bulkCopy.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", "Tmp_User");
                        // The nine aliases from the read above are the mapping names, so each must
                        // match a Tmp_User column exactly.
                        foreach (DataColumn dc in dt.Columns) bulkCopy.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                        // All users go into Tmp_User in a single batch before any merge runs.
                        bulkCopy.BatchSize = dt.Rows.Count;
                        bulkCopy.BulkCopyTimeout = 600;
                        bulkCopy.WriteToServer(dt);

                        //按用户类型分表导入
                        //居民用户
                        cmd.CommandText = @"merge into gxq_resident_customer l
                                                    USING 
                                                        (SELECT distinct
                                                             userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu
                                                            ,Useline
                                                        FROM Tmp_User where usertype='居民用户') r
                                                        ON l.userNo = r.userNo
                                                        WHEN matched THEN
                                                    UPDATE SET
                                                            userNo =r.userNo
                                                            ,username =r.username
                                                            ,usertype =r.usertype
                                                            ,Usetype  =r.Usetype
                                                            ,address  =r.address
                                                            ,openDate =r.openDate
                                                            ,Region  =r.Region
                                                            ,Xiaoqu =r.Xiaoqu
                                                            ,Useline  =r.Useline
                                                        WHEN NOT matched THEN
                                                        insert(userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu  
                                                            ,Useline) 
                                                        values(r.userNo 
                                                            ,r.username 
                                                            ,r.usertype 
                                                            ,r.Usetype 
                                                            ,r.address  
                                                            ,r.openDate  
                                                            ,r.Region
                                                            ,r.Xiaoqu  
                                                            ,r.Useline)
                                                        WHEN NOT MATCHED BY SOURCE THEN 
                                                        DELETE;";
                        // For a MERGE, ExecuteNonQuery returns the inserted, updated and deleted
                        // rows added together, and that total is what gets logged.
                        count = cmd.ExecuteNonQuery();
                        // One log entry per type records the affected-row count, so a run leaves
                        // six entries when every merge succeeds.
                        Logger.Append(DateTime.Now, "用户转存", "开始", 1, "居民用户", "影响行数：" + count, DBTool.GetClientIP());

                        //集中供热用户
                        cmd.CommandText = @"merge into gxq_centralHeat_customer l
                                                    USING 
                                                        (SELECT distinct
                                                             userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu
                                                            ,Useline
                                                        FROM Tmp_User where usertype='集中供热用户') r
                                                        ON l.userNo = r.userNo
                                                        WHEN matched THEN
                                                    UPDATE SET
                                                            userNo =r.userNo
                                                            ,username =r.username
                                                            ,usertype =r.usertype
                                                            ,Usetype  =r.Usetype
                                                            ,address  =r.address
                                                            ,openDate =r.openDate
                                                            ,Region  =r.Region
                                                            ,Xiaoqu =r.Xiaoqu
                                                            ,Useline  =r.Useline
                                                        WHEN NOT matched THEN
                                                        insert(userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu  
                                                            ,Useline) 
                                                        values(r.userNo 
                                                            ,r.username 
                                                            ,r.usertype 
                                                            ,r.Usetype 
                                                            ,r.address  
                                                            ,r.openDate  
                                                            ,r.Region
                                                            ,r.Xiaoqu  
                                                            ,r.Useline)
                                                        WHEN NOT MATCHED BY SOURCE THEN 
                                                        DELETE;";
                        count = cmd.ExecuteNonQuery();
                        Logger.Append(DateTime.Now, "用户转存", "开始", 1, "集中供热用户", "影响行数：" + count, DBTool.GetClientIP());

                        //人工交接用户
                        cmd.CommandText = @"merge into gxq_read_customer l
                                                    USING 
                                                        (SELECT distinct
                                                             userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu
                                                            ,Useline
                                                        FROM Tmp_User where usertype='人工交接用户') r
                                                        ON l.userNo = r.userNo
                                                        WHEN matched THEN
                                                    UPDATE SET
                                                            userNo =r.userNo
                                                            ,username =r.username
                                                            ,usertype =r.usertype
                                                            ,Usetype  =r.Usetype
                                                            ,address  =r.address
                                                            ,openDate =r.openDate
                                                            ,Region  =r.Region
                                                            ,Xiaoqu =r.Xiaoqu
                                                            ,Useline  =r.Useline
                                                        WHEN NOT matched THEN
                                                        insert(userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu  
                                                            ,Useline) 
                                                        values(r.userNo 
                                                            ,r.username 
                                                            ,r.usertype 
                                                            ,r.Usetype 
                                                            ,r.address  
                                                            ,r.openDate  
                                                            ,r.Region
                                                            ,r.Xiaoqu  
                                                            ,r.Useline)
                                                        WHEN NOT MATCHED BY SOURCE THEN 
                                                        DELETE;";
                        count = cmd.ExecuteNonQuery();
                        Logger.Append(DateTime.Now, "用户转存", "开始", 1, "人工交接用户", "影响行数：" + count, DBTool.GetClientIP());

                        //公共服务用户
                        cmd.CommandText = @"merge into gxq_common_customer l
                                                    USING 
                                                        (SELECT distinct
                                                             userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu
                                                            ,Useline
                                                        FROM Tmp_User where usertype='公共服务用户') r
                                                        ON l.userNo = r.userNo
                                                        WHEN matched THEN
                                                    UPDATE SET
                                                             userNo =r.userNo
                                                            ,username =r.username
                                                            ,usertype =r.usertype
                                                            ,Usetype  =r.Usetype
                                                            ,address  =r.address
                                                            ,openDate =r.openDate
                                                            ,Region  =r.Region
                                                            ,Xiaoqu =r.Xiaoqu
                                                            ,Useline  =r.Useline
                                                        WHEN NOT matched THEN
                                                        insert(userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu  
                                                            ,Useline) 
                                                        values(r.userNo 
                                                            ,r.username 
                                                            ,r.usertype 
                                                            ,r.Usetype 
                                                            ,r.address  
                                                            ,r.openDate  
                                                            ,r.Region
                                                            ,r.Xiaoqu  
                                                            ,r.Useline)
                                                        WHEN NOT MATCHED BY SOURCE THEN 
                                                        DELETE;";
                        count = cmd.ExecuteNonQuery();
                        Logger.Append(DateTime.Now, "用户转存", "开始", 1, "公共服务用户", "影响行数：" + count, DBTool.GetClientIP());

                        //加气站用户
                        cmd.CommandText = @"merge into gxq_gas_customer l
                                                    USING 
                                                        (SELECT distinct
                                                             userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu
                                                            ,Useline
                                                        FROM Tmp_User where usertype='加气站用户') r
                                                        ON l.userNo = r.userNo
                                                        WHEN matched THEN
                                                    UPDATE SET
                                                             userNo =r.userNo
                                                            ,username =r.username
                                                            ,usertype =r.usertype
                                                            ,Usetype  =r.Usetype
                                                            ,address  =r.address
                                                            ,openDate =r.openDate
                                                            ,Region  =r.Region
                                                            ,Xiaoqu =r.Xiaoqu
                                                            ,Useline  =r.Useline
                                                        WHEN NOT matched THEN
                                                        insert(userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu  
                                                            ,Useline) 
                                                        values(r.userNo 
                                                            ,r.username 
                                                            ,r.usertype 
                                                            ,r.Usetype 
                                                            ,r.address  
                                                            ,r.openDate  
                                                            ,r.Region
                                                            ,r.Xiaoqu  
                                                            ,r.Useline)
                                                        WHEN NOT MATCHED BY SOURCE THEN 
                                                        DELETE;";
                        count = cmd.ExecuteNonQuery();
                        Logger.Append(DateTime.Now, "用户转存", "开始", 1, "加气站用户", "影响行数：" + count, DBTool.GetClientIP());

                        //企业大用户
                        cmd.CommandText = @"merge into Large_customer l
                                                    USING 
                                                        (SELECT distinct
                                                             userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu
                                                            ,Useline
                                                        FROM Tmp_User where usertype='企业大用户') r
                                                        ON l.userNo = r.userNo
                                                        WHEN matched THEN
                                                    UPDATE SET
                                                             userNo =r.userNo
                                                            ,username =r.username
                                                            ,usertype =r.usertype
                                                            ,Usetype  =r.Usetype
                                                            ,address  =r.address
                                                            ,openDate =r.openDate
                                                            ,Region  =r.Region
                                                            ,Xiaoqu =r.Xiaoqu
                                                            ,Useline  =r.Useline
                                                        WHEN NOT matched THEN
                                                        insert(userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu  
                                                            ,Useline) 
                                                        values(r.userNo 
                                                            ,r.username 
                                                            ,r.usertype 
                                                            ,r.Usetype 
                                                            ,r.address  
                                                            ,r.openDate  
                                                            ,r.Region
                                                            ,r.Xiaoqu  
                                                            ,r.Useline)
                                                        WHEN NOT MATCHED BY SOURCE THEN 
                                                        DELETE;";
                        count = cmd.ExecuteNonQuery();
                        Logger.Append(DateTime.Now, "用户转存", "开始", 1, "企业大用户", "影响行数：" + count, DBTool.GetClientIP());

                        //企业一般用户
                        cmd.CommandText = @"merge into gxq_ordinary_customer l
                                                    USING 
                                                        (SELECT distinct
                                                             userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu
                                                            ,Useline
                                                        FROM Tmp_User where usertype='企业一般用户') r
                                                        ON l.userNo = r.userNo
                                                        WHEN matched THEN
                                                    UPDATE SET
                                                             userNo =r.userNo
                                                            ,username =r.username
                                                            ,usertype =r.usertype
                                                            ,Usetype  =r.Usetype
                                                            ,address  =r.address
                                                            ,openDate =r.openDate
                                                            ,Region  =r.Region
                                                            ,Xiaoqu =r.Xiaoqu
                                                            ,Useline  =r.Useline
                                                        WHEN NOT matched THEN
                                                        insert(userNo 
                                                            ,username 
                                                            ,usertype 
                                                            ,Usetype 
                                                            ,address  
                                                            ,openDate  
                                                            ,Region
                                                            ,Xiaoqu  
                                                            ,Useline) 
                                                        values(r.userNo 
                                                            ,r.username 
                                                            ,r.usertype 
                                                            ,r.Usetype 
                                                            ,r.address  
                                                            ,r.openDate  
                                                            ,r.Region
                                                            ,r.Xiaoqu  
                                                            ,r.Useline)
                                                        WHEN NOT MATCHED BY SOURCE THEN 
                                                        DELETE;";
                        count = cmd.ExecuteNonQuery();
                        Logger.Append(DateTime.Now, "用户转存", "开始", 1, "企业一般用户", "影响行数：" + count, DBTool.GetClientIP());


                        // Tmp_User is dropped only after all six merges succeed.
                        cmd.CommandText = "drop table Tmp_User";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch drops Tmp_User through the "gas" connection string and returns "0001"
                // with the exception text. count is reused only to hold the drop's result.
                count = DataBaseHelper.ExecuteNonQuery("drop table Tmp_User", gas);
                manageBackInfo.errMsg = "用户转存失败" + ex.Message;
                manageBackInfo.statusCode = "0001";
                return manageBackInfo;
            }
            
            return manageBackInfo;
        }

        /// <summary>
        /// 从营收系统同步用气记录到营管业务系统
        /// </summary>
        public Status SyncUserGasConsumption(string startTime, string endTime)
        {
            // The returned Status is replaced by each SyncOneDayGasData call, so on success it is
            // the Status of the last type on the last day.
            Status manageBackInfo = new Status();
            try
            {
                // If either bound is blank, both are replaced with yesterday, so the run covers
                // exactly one day.
                if (String.IsNullOrWhiteSpace(startTime) || String.IsNullOrWhiteSpace(endTime))//若没有传起始时间
                {
                    startTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    endTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                }
                // Both bounds are parsed and re-formatted as yyyy-MM-dd, which drops any time of
                // day. A string that cannot be parsed throws, and the catch reports it with
                // "0001".
                startTime = DateTime.Parse(startTime).ToString("yyyy-MM-dd");
                endTime = DateTime.Parse(endTime).ToString("yyyy-MM-dd");

                string err = "";
                string table = "GasUseInfo";
                // The first read uses the year table of the start date. A start date in a year
                // whose GasUseInfo table does not exist makes the read return an error.
                string tableName = table + DateTime.Parse(startTime).Year;

                // The read joins the reading table to GasUserInfo on UserNo = 用户号, so readings of
                // users absent from GasUserInfo are left out. 用户类型, 用户名 and 用气线路 come along for
                // the per-type split, and the rows are ordered by UserNo and ReadTime.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select t.*,t1.用户类型,t1.用户名,t1.用气线路 from " + tableName + " t join GasUserInfo t1 on t.UserNo=t1.用户号 where ReadTime between '" + startTime + " 00:00:00' and '" + endTime + " 23:59:59' order by UserNo,ReadTime", userConn, out err);
                if (!String.IsNullOrWhiteSpace(err))
                {
                    manageBackInfo.errMsg = err;
                    manageBackInfo.statusCode = "0001";
                    return manageBackInfo;
                }

                // Walks one day at a time from the start to the end, both included. Each day is
                // written to all seven type tables before the next day begins.
                for (DateTime date = DateTime.Parse(startTime); date <= DateTime.Parse(endTime); date = date.AddDays(1))
                {
                    string time = date.ToString("yyyy-MM-dd");
                    //跨年了
                    if (date.Year != DateTime.Parse(startTime).Year)
                    {
                        // Once the loop is past the start date's year, the rows are re-read from
                        // that year's table, from the current day through endTime. The re-read
                        // happens again for every later day, not once per year.
                        tableName = table + date.Year;
                        dt = DataBaseHelper.ExecuteDataTable("select t.*,t1.用户类型,t1.用户名,t1.用气线路 from " + tableName + " t join GasUserInfo t1 on t.UserNo=t1.用户号 where ReadTime between '" + time + " 00:00:00' and '" + endTime + " 23:59:59' order by UserNo,ReadTime", userConn, out err);
                        if (!String.IsNullOrWhiteSpace(err))
                        {
                            manageBackInfo.errMsg = err;
                            manageBackInfo.statusCode = "0001";
                            return manageBackInfo;
                        }
                    }
                    //保存居民用户
                    manageBackInfo = SyncOneDayGasData(dt, time,  "gxq_ResidentUse_Info", "居民用户");
                    // Each day goes to seven type-specific tables in a fixed order. The first call
                    // that returns an errMsg ends the whole run, leaving earlier days and earlier
                    // types of this day already written.
                    if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                    {
                        return manageBackInfo;
                    }
                    //公共服务用户
                    manageBackInfo = SyncOneDayGasData(dt, time,  "gxq_CommonUse_Info", "公共服务用户");
                    // The check is repeated after each type, so a failure in 公共服务用户 leaves 居民用户 of
                    // the same day already replaced.
                    if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                    {
                        return manageBackInfo;
                    }
                    //保存供热用户
                    manageBackInfo = SyncOneDayGasData(dt, time,  "gxq_centralHeat_Info", "集中供热用户");
                    if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                    {
                        return manageBackInfo;
                    }
                    //保存加气站用户
                    manageBackInfo = SyncOneDayGasData(dt, time,  "gxq_GasUse_Info", "加气站用户");
                    if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                    {
                        return manageBackInfo;
                    }
                    //保存企业大用户
                    manageBackInfo = SyncOneDayGasData(dt, time, "CustomerUse_Info", "企业大用户");
                    if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                    {
                        return manageBackInfo;
                    }
                    //企业一般用户
                    manageBackInfo = SyncOneDayGasData(dt, time, "gxq_OrdinaryUse_Info", "企业一般用户");
                    if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                    {
                        return manageBackInfo;
                    }
                    //人工交接用户
                    manageBackInfo = SyncOneDayGasData(dt, time,  "gxq_ReadUse_Info", "人工交接用户");
                    if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                    {
                        return manageBackInfo;
                    }
                }
            }
            catch (Exception ex)
            {
                    // Parse failures and any exception thrown while reading end here with "0001"
                    // and the exception text.
                    manageBackInfo.statusCode = "0001";
                    manageBackInfo.errMsg = "用气量转存失败:" + ex.Message;
                    return manageBackInfo;
            }

            return manageBackInfo;
        }

        /// <summary>
        /// 保存一天的用气记录
        /// </summary>
        public Status SyncOneDayGasData(DataTable dt,string time, string tableName, string userType)
        {
            string err="";
            Status back = new Status();
            // Selects from the in-memory rows those of one day and one 用户类型. The filter is a
            // DataTable expression, not SQL, so it runs without a server round trip and places the
            // type between quotes exactly as given.
            DataRow[] drs = dt.Select("ReadTime>='" + time + " 00:00:00' and ReadTime<='" + time + " 23:59:59' and 用户类型 in('" + userType + "')");
            // count numbers the rows built into the values list and triggers a send at each
            // multiple of 900.
            int count = 0;

            try
            {
                // sql starts as the insert header. Rows are appended as value tuples, and the same
                // header is restored after each send.
                string sql = "insert into " + tableName + "(UserNo,userName,meterNo,ReadTime,Reader,ReaderID,StartMark,EndMark,useGasVolume,ShouldCharge,ActualCharge,ChargeMode,ChargeModeID,Useline)values";
                //允许重复导入
                DataBaseHelper.ExecuteNonQuery("delete " + tableName + " where ReadTime between '" + time + " 00:00:00' and '" + time + " 23:59:59'", gas, out err);
                // The day's rows in the target table were deleted just above, before any insert,
                // so the same day can be imported again without duplicates. That delete runs even
                // when no row matched, which leaves that day empty in the target.
                if (!String.IsNullOrWhiteSpace(err))
                {
                    back.errMsg = err;
                    back.statusCode = "0001";
                    return back;
                }
                // Each row picked for the day and type becomes one tuple of fourteen quoted
                // values.
                foreach (DataRow dr in drs)
                {
                    count++;
                    // Every value goes through SqlText and is wrapped in quotes, numbers included,
                    // so the server converts the text to the column types. Columns are renamed on
                    // the way: MetereNo fills meterNo, GasVolume fills useGasVolume, 用户名 fills
                    // userName and 用气线路 fills Useline.
                    sql += "('" + SqlText(dr["UserNo"]) + "','" + SqlText(dr["用户名"]) + "','" + SqlText(dr["MetereNo"]) + "','" + SqlText(dr["ReadTime"]) + "','" + SqlText(dr["Reader"])
                    + "','" + SqlText(dr["ReaderID"]) + "','" + SqlText(dr["StartMark"]) + "','" + SqlText(dr["EndMark"])
                    + "','" + SqlText(dr["GasVolume"]) + "','" + SqlText(dr["ShouldCharge"]) + "','" + SqlText(dr["ActualCharge"])
                    + "','" + SqlText(dr["ChargeMode"]) + "','" + SqlText(dr["ChargeModeID"]) + "','" + SqlText(dr["用气线路"]) + "'),";
                    // Every 900 rows the statement is sent, which keeps each VALUES list under SQL
                    // Server's limit of 1000 rows. With 2000 matching rows, sends happen after
                    // rows 900 and 1800, and the remaining 200 go in the final statement below.
                    if (count % 900 == 0)
                    {
                        // The comma after the last tuple is trimmed before the statement is
                        // executed.
                        sql = sql.TrimEnd(',')+";";
                        // If a send fails, the tuples from earlier sends remain in the table. The
                        // day had already been deleted, so it is left partly filled.
                        DataBaseHelper.ExecuteNonQuery(sql, gas, out err);
                        if (!String.IsNullOrWhiteSpace(err))
                        {
                            back.errMsg = err;
                            back.statusCode = "0001";
                            return back;
                        }
                                            
                        // The header is rebuilt so the next tuples start a fresh statement.
                        sql = "insert into " + tableName + "(UserNo,userName,meterNo,ReadTime,Reader,ReaderID,StartMark,EndMark,useGasVolume,ShouldCharge,ActualCharge,ChargeMode,ChargeModeID,Useline)values";
                    }
                }
                // Comparing with the bare header shows whether any tuples are pending. With zero
                // rows, or a count that is an exact multiple of 900, nothing more is sent.
                if (sql != "insert into " + tableName + "(UserNo,userName,meterNo,ReadTime,Reader,ReaderID,StartMark,EndMark,useGasVolume,ShouldCharge,ActualCharge,ChargeMode,ChargeModeID,Useline)values")
                {
                    sql = sql.TrimEnd(',')+";";
                    DataBaseHelper.ExecuteNonQuery(sql, gas, out err);
                    if (!String.IsNullOrWhiteSpace(err))
                    {
                        back.errMsg = err;
                        back.statusCode = "0001";
                        return back;
                    }
                    // Clearing sql after the last send has no further effect, because the method
                    // returns right after.
                    sql = "";
                }
            }
            catch (Exception ex)
            {
                // An exception ends this type with "0001", and the message names the type whose
                // daily copy failed.
                back.statusCode = "0001";
                back.errMsg = "每日" + userType + "用气量数据转存失败：" + ex.Message;
                return back;
            }
            
            return back;
        }

        /// <summary>
        /// 更新各类用户的合计用气量
        /// </summary>
        public Status SyncTotalGasConsumption(string startTime, string endTime)
        {
            Status manageBackInfo = new Status();
            try
            {
                // If either bound is blank, both become yesterday, so the totals are rebuilt for
                // one day.
                if (String.IsNullOrWhiteSpace(startTime) || String.IsNullOrWhiteSpace(endTime))//若没有传起始时间，用昨日数据补采
                {
                    startTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    endTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                }
                // Both bounds are re-formatted as yyyy-MM-dd without a time. The callee adds the
                // end-of-day time itself.
                startTime = DateTime.Parse(startTime).ToString("yyyy-MM-dd");
                endTime = DateTime.Parse(endTime).ToString("yyyy-MM-dd");

                //保存各类用户总用气量
                //居民用户
                manageBackInfo = SyncOneTotalGasConsumption("gxq_ResidentUse_Info", "gxq_ResidentUse_Sum", startTime, endTime);
                // Seven source and target pairs follow, each a daily use table written by
                // SyncOneDayGasData and its sum table. The first error ends the run, with earlier
                // pairs already rebuilt.
                if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                {
                    return manageBackInfo;
                }
                //公共服务用户
                manageBackInfo = SyncOneTotalGasConsumption("gxq_CommonUse_Info", "gxq_CommonUse_Sum", startTime, endTime);
                if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                {
                    return manageBackInfo;
                }
                //保存供热用户
                manageBackInfo = SyncOneTotalGasConsumption("gxq_centralHeat_Info", "gxq_HeatUse_Sum", startTime, endTime);
                if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                {
                    return manageBackInfo;
                }
                //保存加气站用户
                manageBackInfo = SyncOneTotalGasConsumption("gxq_GasUse_Info", "gxq_GasUse_Sum", startTime, endTime);
                if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                {
                    return manageBackInfo;
                }
                //保存企业大用户
                manageBackInfo = SyncOneTotalGasConsumption("CustomerUse_Info", "CustomerUse_Sum", startTime, endTime);
                if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                {
                    return manageBackInfo;
                }
                //企业一般用户
                manageBackInfo = SyncOneTotalGasConsumption("gxq_OrdinaryUse_Info", "gxq_OrdinaryUse_Sum", startTime, endTime);
                if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                {
                    return manageBackInfo;
                }
                //人工交接用户
                manageBackInfo = SyncOneTotalGasConsumption("gxq_ReadUse_Info", "gxq_ReadUse_Sum", startTime, endTime);
                if (!string.IsNullOrWhiteSpace(manageBackInfo.errMsg))
                {
                    return manageBackInfo;
                }
            }
            catch (Exception ex)
            {
                // A parse failure of either bound lands here with "0001".
                manageBackInfo.statusCode = "0001";
                manageBackInfo.errMsg = "更新合计用气量失败:" + ex.Message;
                return manageBackInfo;
            }

            return manageBackInfo;
        }

        /// <summary>
        /// 保存按用气线路合计的每日用气量
        /// </summary>
        public Status SyncOneTotalGasConsumption(string sourceTable, string targetTable, string sTime, string eTime)
        {
            Status back = new Status();
            string err="";
            // Sums useGasVolume per Useline and calendar day over the range. The lower bound is
            // the start date as plain text, which the server reads as midnight, and the upper
            // bound is the last second of eTime. FORMAT turns the day into yyyy-MM-dd text so it
            // matches the loop's day string exactly.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select Useline,sum(useGasVolume) as total,FORMAT(ReadTime,'yyyy-MM-dd') as day from " + sourceTable + " where ReadTime between '" + sTime + "' and '" + eTime + " 23:59:59' group by Useline,FORMAT(ReadTime,'yyyy-MM-dd')", gas, out err);
            // A failed grouping query returns before any sum row is deleted.
            if (!String.IsNullOrWhiteSpace(err))
            {
                back.statusCode = "0001";
                back.errMsg = err;
                return back;
            }
            // One batch of SQL is built and run for every day in the range, including days with no
            // source rows.
            for (DateTime date = DateTime.Parse(sTime); date <= DateTime.Parse(eTime); date = date.AddDays(1))
            {
                string day = date.ToString("yyyy-MM-dd");
                // The batch first deletes that day's sum rows, so rerunning replaces them. A day
                // with no source rows ends up with no sum rows at all.
                string sql = "delete from "+targetTable+" where ReadTime='" + day + "';";
                // Every grouped row whose day text equals the current day adds one insert
                // statement to the batch.
                foreach (DataRow dr in dt.Select("day='" + day + "'"))
                {
                    // Totals are rounded to three decimals with Math.Round's default rule, which
                    // rounds exact midpoints to the even digit. A total of 12.34567 is stored as
                    // 12.346.
                    sql += string.Format("insert into {0}(ReadTime,useLine,useGasVolume)values('{1}','{2}','{3}');",
                        targetTable, day, SqlText(dr["Useline"]), Math.Round( DBTool.ToDouble(dr["total"]), 3));
                }
                // The delete and the inserts of one day go to the server as a single batch without
                // an explicit transaction. A failing day ends the loop, and earlier days stay
                // rebuilt.
                DataBaseHelper.ExecuteNonQuery(sql, gas, out err);
                if (!String.IsNullOrWhiteSpace(err))
                {
                    back.statusCode = "0001";
                    back.errMsg = err;
                    return back;
                }
            }
            return back;
        }

        /// <summary>
        /// Converts the value through DBTool.ToString and doubles each single quote so the result
        /// can sit inside a quoted SQL literal, so a'b becomes a''b. Every value concatenated into
        /// the inserts of this class passes through here.
        /// </summary>
        private static string SqlText(object value)
        {
            return DBTool.ToString(value).Replace("'", "''");
        }
    }
}
