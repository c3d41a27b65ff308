/*
 * Pulls customer records and one month of meter readings from the linked server ORCLDBK through
 * SQL Server OPENQUERY, then merges them into the local WaterMeterInfo table and a per-year
 * WaterUseInfo table. SyncUserData first makes sure both target tables exist and drops any
 * leftover staging tables. It then fetches both remote result sets into DataTables. On a single
 * SqlConnection it creates the two staging tables, bulk-copies the DataTables into them, runs one
 * MERGE per target table and drops the staging tables. Results come back through statusCode and
 * errMsg: "0000" on success, or "EX1001" with a prefixed message on any failure it catches or is
 * told about.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using CityServer.Lawer;

namespace CityServer.BRAVIRO
{
    /// <summary>
    /// 基础系统管理操作
    /// </summary>
    public class GisManageOper
    {
        /// <summary>
        /// date may be null or blank, in which case today's date is used. Only its year and month
        /// affect the result: they set the reading window and pick which yearly table is used.
        /// </summary>
        public void SyncUserData(string date, out string statusCode, out string errMsg)
        {
            // Success code; every failure path below replaces it with EX1001 before returning.
            statusCode = "0000";
            errMsg = "";
            // The same connection string serves the existence checks, the OPENQUERY fetches and
            // the staging connection, so every table touched here lives in that one database.
            var connString = ConnectionStringManager.GetConnString("user");

            DateTime dateTimeDate;
            if (string.IsNullOrWhiteSpace(date))
            {
                date = DateTime.Now.ToString("yyyy-MM-dd");
            }
            // Parsing happens outside the try block, so text that DateTime.Parse cannot read
            // throws to the caller instead of producing EX1001.
            dateTimeDate = DateTime.Parse(date);

            string year = DBTool.ToString(dateTimeDate.Year);
            string month;
            if (dateTimeDate.Month < 10)
                month = string.Concat("0", dateTimeDate.Month);
            else
                month = DBTool.ToString(dateTimeDate.Month);
            // Start of the reading window. Stepping back Day minus 1 days lands on day 1, and
            // .Date drops the time: day 17 goes back 16 days to day 1 at 00:00. The result is
            // turned into text in the current culture's format and placed inside the remote query
            // below.
            string startTime = dateTimeDate.AddDays(1 - dateTimeDate.Day).Date.ToString();
            // End of the window is the last second of the same month, found as day 1 plus one
            // month minus one second. For a 30-day month that is day 30 at 23:59:59, so both
            // bounds can be used inclusively in the query.
            string endTime = dateTimeDate.AddDays(1 - dateTimeDate.Day).Date.AddMonths(1).AddSeconds(-1).ToString();
            // WaterMeterInfo is created only when it is missing. OID is an identity clustered key,
            // while the MERGE below matches rows on 用户号 together with 水表号.
            if (!DataBaseHelper.ExistTable("WaterMeterInfo", connString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery(@"CREATE TABLE [dbo].[WaterMeterInfo](
	                                [OID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [用户号] [varchar](50) NOT NULL,
	                                [编号] [varchar](50) NULL,
	                                [用户名] [varchar](200) NULL,
	                                [联系人] [varchar](50) NULL,
	                                [主要联系电话] [varchar](50) NULL,
	                                [备用联系电话] [varchar](50) NULL,
	                                [用户状态] [varchar](50) NULL,
	                                [用户类型] [varchar](50) NULL,
	                                [用户类型ID] [int] NULL,
	                                [水表厂家] [varchar](50) NULL,
	                                [水表类型] [varchar](50) NULL,
	                                [水表口径] [varchar](50) NULL,
	                                [用户地址] [varchar](500) NULL,
	                                [水表号] [varchar](50) NULL,
	                                [水表地址] [varchar](200) NULL,
	                                [水表条形码] [varchar](200) NULL,
	                                [水表钢印号] [varchar](200) NULL,
	                                [水表状态] [varchar](200) NULL,
	                                [抄表方式] [varchar](50) NULL,
	                                [抄表方式ID] [int] NULL,
	                                [抄表周期] [varchar](50) NULL,
	                                [装表日期] [datetime] NULL,
	                                [通水日期] [datetime] NULL,
	                                [停用日期] [datetime] NULL,
	                                [所属营业所] [varchar](50) NULL,
                                    [sys_GISLinkKey] [varchar](200) NULL,
                                 CONSTRAINT [PK_WaterMeterInfo] PRIMARY KEY CLUSTERED 
                                (
	                                [OID] ASC
                                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                ) ON [PRIMARY]", connString, out errMsg);
                // Only the CREATE statement's errMsg is tested here; a blank message counts as
                // success.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建 WaterMeterInfo 表失败:" + errMsg;
                    return;
                }
            }
            // Readings are stored per calendar year, so the table name carries the four-digit year
            // of date. The first run that falls in a new year creates that year's table.
            if (!DataBaseHelper.ExistTable("WaterUseInfo" + dateTimeDate.Year, connString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery(string.Format(@"CREATE TABLE [dbo].[WaterUseInfo{0}](
	                                [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [UserNo] [varchar](50) NULL,
	                                [WMBookNo] [varchar](50) NULL,
	                                [ReadTime] [datetime] NULL,
	                                [Reader] [varchar](50) NULL,
	                                [ReaderID] [int] NULL,
	                                [StartMark] [float] NULL,
	                                [EndMark] [float] NULL,
	                                [WaterVolume] [float] NULL,
	                                [ShouldCharge] [bigint] NULL,
	                                [ActualCharge] [bigint] NULL,
	                                [ChargeMode] [varchar](50) NULL,
	                                [ChargeModeID] [int] NULL)", dateTimeDate.Year), connString, out errMsg);
                // Same blank-message test, applied to the yearly table's CREATE.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建 WaterUseInfo" + dateTimeDate.Year + " 表失败:" + errMsg;
                    return;
                }
            }
            // Staging tables can be left behind when an earlier run failed after creating them.
            // Dropping them here keeps the CREATE TABLE statements inside the try from failing on
            // an existing name.
            if (DataBaseHelper.ExistTable("userTemporary", connString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("drop table userTemporary", connString, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "删除用户临时表失败：" + errMsg;
                    return;
                }
            }
            if (DataBaseHelper.ExistTable("waterTemporary", connString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("drop table waterTemporary", connString, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "删除用水量临时表失败：" + errMsg;
                    return;
                }
            }
            DataTable userDt, waterDt;
            // Every row of the remote VIEW_CUST is fetched, not only rows for the month. The
            // column aliases must equal the staging column names, because the bulk copy maps
            // columns by name. YH_NAME feeds both 用户名 and 联系人.
            userDt = DataBaseHelper.ExecuteDataTable(@"SELECT YH_ID 用户号,
                            YH_NAME 用户名,
                            YH_TYPE 用户类型,
                            YH_STATUS 用户状态,
                            YH_ADR 用户地址,
                            YH_NAME 联系人,
                            YH_PHONE 联系电话,
                            SB_ID 水表号,
                            BUILD_NAME 水表地址,
                            SB_BRAND 水表厂家,
                            SB_STATUS 水表状态
                    FROM OPENQUERY(ORCLDBK, 'select * from ACOLD.VIEW_CUST')", connString, out errMsg);
            // Readings are filtered remotely to the month window. row_number partitioned by SB_ID
            // and ordered by CBRQ descending then keeps only the latest reading of each meter in
            // that month: a meter read twice keeps its later read. The doubled quotes are escapes
            // inside the OPENQUERY string literal.
            waterDt = DataBaseHelper.ExecuteDataTable(@"SELECT YH_ID 用户号,
                            SB_ID 水表号,
                            CB_DATE 本期抄表日,
                            SB_SCODE 水表起度,
                            SB_ECODE 水表止度,
                            CBY 抄表员 
                        FROM 
                          (
                            SELECT 
                              *, 
                              row_number() over(
                                partition by SB_ID 
                                order by 
                                  CBRQ desc
                              ) rn 
                            FROM 
                              OPENQUERY(
                                ORCLDBK, 'select * from ACOLD.VIEW_METERREAGIS where CBRQ >= ''" + startTime + @"'' and CBRQ <= ''" + endTime + @"'''
                              )
                          ) t 
                        where 
                          t.rn = 1", connString, out errMsg);
            // If the readings fetch reports an error, the run stops before any staging table is
            // created, so the target tables stay untouched.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取营收数据失败：" + errMsg;
                return;
            }
            // From here on, any exception from the DDL, the bulk copies or the merges becomes
            // EX1001. Staging tables left behind by such a failure are dropped at the start of the
            // next run.
            try
            {
                // using导入数据创建sqlconnection
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    // One command object is reused for every statement. All of them run on this
                    // single open connection, in the order shown.
                    using (SqlCommand tempCmd = conn.CreateCommand())
                    {
                        // 用户临时表
                        tempCmd.CommandText = @"create table userTemporary(
                                                            [用户号] [int] NULL,
	                                                        [用户名] [varchar] (120) NULL,
	                                                        [用户类型] [varchar] (20) NULL,
	                                                        [用户状态] [varchar] (10) NULL,
	                                                        [用户地址] [varchar] (120) NULL,
	                                                        [联系人] [varchar] (64) NULL,
	                                                        [联系电话] [varchar] (64) NULL,
	                                                        [水表号] [int] NULL,
	                                                        [水表厂家] [varchar] (64) NULL,
	                                                        [水表状态] [varchar] (30) NULL,
                                                            [水表地址] [varchar] (200) NULL
                                                        )";
                        tempCmd.ExecuteNonQuery();
                        // 用水量临时表
                        tempCmd.CommandText = @"create table waterTemporary(
                                                            [用户号] [int] NULL,
	                                                        [水表号] [int] NULL,
	                                                        [本期抄表日] [date] NULL,
	                                                        [水表起度] [int] NULL,
	                                                        [水表止度] [int] NULL,
	                                                        [抄表员] [varchar] (20) NULL
                                                        )";
                        tempCmd.ExecuteNonQuery();
                        // 批量插入用户临时表
                        SqlBulkCopy bcpUser = new SqlBulkCopy(conn);
                        // A mapping is added name-to-name for every fetched column, so any alias
                        // that has no matching column in userTemporary makes WriteToServer fail.
                        bcpUser.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", "userTemporary");
                        foreach (DataColumn col in userDt.Columns)
                        {
                            bcpUser.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                        }
                        // A BatchSize equal to the row count sends everything as one batch. For an
                        // empty result it is 0, which SqlBulkCopy also treats as a single batch.
                        // BulkCopyTimeout is given in seconds.
                        bcpUser.BatchSize = userDt.Rows.Count;
                        bcpUser.BulkCopyTimeout = 600;
                        bcpUser.WriteToServer(userDt);
                        // 批量插入用水量临时表
                        SqlBulkCopy bcpWater = new SqlBulkCopy(conn);
                        bcpWater.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", "waterTemporary");
                        foreach (DataColumn col in waterDt.Columns)
                        {
                            bcpWater.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                        }
                        // Same single-batch and 600-second settings as the customer copy.
                        bcpWater.BatchSize = waterDt.Rows.Count;
                        bcpWater.BulkCopyTimeout = 600;
                        bcpWater.WriteToServer(waterDt);
                        // 用户临时表数据合并到用户表
                        tempCmd.CommandText = @"merge into WaterMeterInfo l
                                                    USING 
                                                        (SELECT 
                                                            用户号,
                                                            用户名,
                                                            用户类型,
                                                            用户状态,
                                                            用户地址,
                                                            联系人,
                                                            联系电话,
                                                            水表号,
                                                            水表厂家,
                                                            水表状态,
                                                            水表地址
                                                        FROM userTemporary) r
                                                        ON l.用户号 = r.用户号
                                                            AND l.水表号 = r.水表号
                                                        WHEN matched THEN
                                                    UPDATE SET 用户名 = r.用户名,
                                                             用户类型 = r.用户类型,
                                                             用户状态 = r.用户状态,
                                                             用户地址 = r.用户地址,
                                                             联系人 = r.联系人,
                                                             主要联系电话 = r.联系电话,
                                                             水表厂家 = r.水表厂家,
                                                             水表状态 = r.水表状态,
                                                             水表地址 = r.水表地址,
                                                             sys_GISLinkKey = r.水表地址
                                                        WHEN NOT matched THEN
                                                        insert(用户号,用户名,用户类型,用户状态,用户地址,联系人,主要联系电话,水表号,水表厂家,水表状态,水表地址,sys_GISLinkKey) 
                                                        values(r.用户号,r.用户名,r.用户类型,r.用户状态,r.用户地址,r.联系人,r.联系电话,r.水表号,r.水表厂家,r.水表状态,r.水表地址,r.水表地址);";
                        tempCmd.ExecuteNonQuery();
                        // 用水量临时表合并到用户用水量表。
                        tempCmd.CommandText = @"merge into " + "WaterUseInfo" + dateTimeDate.Year + " l" + @"
                                                    USING 
                                                        (SELECT 
                                                            用户号,
                                                            水表号,
                                                            本期抄表日 抄表日期,
                                                            抄表员,
                                                            水表起度,
                                                            水表止度,
                                                            (水表止度 - (isnull(水表起度,0))) 用水量
                                                        FROM waterTemporary) r
                                                        ON l.UserNo = r.用户号
                                                            AND l.WMBookNo = r.水表号
                                                            AND l.ReadTime = r.抄表日期
                                                        WHEN matched THEN
                                                    UPDATE SET Reader = r.抄表员,
                                                             StartMark = r.水表起度,
                                                             EndMark = r.水表止度,
                                                             WaterVolume = r.用水量
                                                        WHEN NOT matched THEN
                                                        insert(UserNo,WMBookNo,ReadTime,Reader,StartMark,EndMark,WaterVolume) 
                                                        values(r.用户号,r.水表号, r.抄表日期,r.抄表员,r.水表起度,r.水表止度,r.用水量);";
                        tempCmd.ExecuteNonQuery();
                        // 删除用户临时表
                        tempCmd.CommandText = "drop table userTemporary";
                        tempCmd.ExecuteNonQuery();
                        // 删除用水量临时表
                        tempCmd.CommandText = "drop table waterTemporary";
                        tempCmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // ex.Message replaces whatever errMsg held from the earlier steps.
                statusCode = "EX1001";
                errMsg = "同步营收数据失败：" + ex.Message;
            }
        }
    }
}
