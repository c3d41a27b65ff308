/*
 * Synchronises one month of user and meter-reading data from the revenue system, reached through a
 * linked server, into local tables. SyncUserData works out the month window, makes sure the
 * WaterMeterInfo and yearly WaterUseInfo tables exist, and rebuilds the relationshipTmp staging
 * table. It then bulk-loads the fetched rows into that table, merges user data into
 * WaterMeterInfo, and replaces the month's readings in the yearly table. Each step needs the
 * previous one, because the merge and the insert both read relationshipTmp. HandChangeWaterMeter
 * runs last and removes ledger rows by OID under a duplicate-meter check. Both methods share the
 * "usercharge" connection string held in a field.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using CityServer.Lawer;

namespace CityServer.SOLVEVEX
{
    public class GisManageOper
    {
        /// <summary>
        /// Read once per instance when it is constructed; every query in both methods uses this
        /// connection.
        /// </summary>
        string userConn = ConnectionStringManager.GetConnString("usercharge");
        /// <summary>
        /// Returns the month's start and end bounds concatenated as text, and reports the outcome
        /// through statusCode ("0000" on success, "EX1001" on failure) and errMsg.
        /// </summary>
        public string SyncUserData(string date, string preMonth, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // With no date given, a non-blank preMonth selects the current month, while a blank
            // one selects the previous month.
            if (string.IsNullOrWhiteSpace(date))
            {
                if (!string.IsNullOrWhiteSpace(preMonth))
                {
                    date = DateTime.Now.ToString("yyyy-MM-dd");
                }
                else
                {
                    date = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                }
            }
            // DateTime.Parse throws on an unparseable date; nothing here catches it, so the
            // exception leaves the method.
            DateTime dt = DateTime.Parse(date);
            string startTime = "";
            string endTime = "";
            // AddDays(1 - Day) moves to day 1 of the same month, for example day 15 uses
            // AddDays(-14). The end adds one month and subtracts one second, giving 23:59:59 on
            // the month's last day. Both bounds are formatted with the current culture.
            startTime = dt.AddDays(1 - dt.Day).Date.ToString();
            endTime = dt.AddDays(1 - dt.Day).Date.AddMonths(1).AddSeconds(-1).ToString();
            //新建水表信息表
            if (!DataBaseHelper.ExistTable("WaterMeterInfo", userConn,out errMsg))
            {
                // WaterMeterInfo is created only when it is missing; its OID identity column is
                // the key that HandChangeWaterMeter deletes by.
                string sqlStatement = @"CREATE TABLE [dbo].[WaterMeterInfo](
	                                [OID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [用户号] [varchar](50) NOT NULL,
	                                [编号] [varchar](50) NULL,
	                                [用户名] [varchar](200) NULL,
	                                [联系人] [varchar](100) NULL,
	                                [主要联系电话] [varchar](200) NULL,
	                                [备用联系电话] [varchar](50) NULL,
	                                [用户状态] [varchar](50) NULL,
	                                [用户类型] [varchar](50) NULL,
	                                [用户类型ID] [int] NULL,
	                                [水表厂家] [varchar](100) NULL,
	                                [水表类型] [varchar](50) NULL,
	                                [水表口径] [varchar](50) NULL,
	                                [用户地址] [varchar](500) NULL,
	                                [水表号] [varchar](200) NULL,
	                                [水表条形码] [varchar](200) NULL,
	                                [水表钢印号] [varchar](200) NULL,
	                                [水表状态] [varchar](200) NULL,
	                                [抄表方式] [varchar](50) NULL,
	                                [抄表方式ID] [int] NULL,
	                                [抄表周期] [varchar](50) NULL,
	                                [装表日期] [datetime] NULL,
	                                [通水日期] [datetime] NULL,
	                                [停用日期] [datetime] NULL,
                                    [所属公司] [varchar](100) NULL,
	                                [所属营业所] [varchar](100) NULL,
                                    [表册号] [varchar](100) NULL,
                                    [抄表员] [varchar](50) NULL,
                                    [X] [varchar](50) NULL,
                                    [Y] [varchar](50) NULL)";
                DataBaseHelper.ExecuteNonQuery(sqlStatement, userConn, out errMsg);
                // Failure is detected through a non-empty errMsg rather than an exception, so
                // errMsg must have been reset by the ExistTable call just above.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建 WaterMeterInfo 表失败:" + errMsg;
                    // Each early return still hands back the concatenated window, so callers
                    // receive the bounds even when the sync stops.
                    return startTime +endTime;
                }
            }
            // Readings are split into one table per year, named from the target month's year, for
            // example WaterUseInfo2024.
            if (!DataBaseHelper.ExistTable("WaterUseInfo" + dt.Year, userConn, out errMsg))
            {
                string sqlStatement = string.Format(@"CREATE TABLE [dbo].[WaterUseInfo{0}](
	                               [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [UserNo] [varchar](50) NULL,
	                                [ReadTime] [datetime] NULL,
	                                [Reader] [varchar](50) NULL,
	                                [ReaderID] [int] NULL,
	                                [StartMark] [float] NULL,
	                                [EndMark] [float] NULL,
	                                [WaterVolume] [float] NULL,
	                                [ShouldCharge] [bigint] NULL,
	                                [ActualCharge] [bigint] NULL,
	                                [ChargeMode] [varchar](50) NULL,
	                                [ChargeModeID] [int] NULL,
	                                [所属公司] [varchar](100) NULL,
                                    [抄表周期] [varchar](100) NULL)", dt.Year);
                DataBaseHelper.ExecuteNonQuery(sqlStatement, userConn, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建 WaterUseInfo" + dt.Year+" 表失败:" + errMsg;
                    return startTime + endTime;
                }
            }
            //更新临时表
            if (DataBaseHelper.ExistTable("relationshipTmp", userConn,out errMsg))
            {
                // The staging table is dropped so that the CREATE TABLE below does not fail on an
                // existing one; it is left in place after the sync finishes.
                DataBaseHelper.ExecuteNonQuery("drop table relationshipTmp", userConn, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "删除临时表失败：" + errMsg;
                    return startTime + endTime;
                }
            }

            // The inner query renames the reading record's reader and period to 抄表员2 and 抄表周期2, so
            // 抄表员 and 抄表周期 come from the user record. The left join keeps users who have no
            // reading in the month, with null reading columns.
            string strOracle =
               @"SELECT cast(户号 as varchar(50)) as  用户号,
                            户名 用户名,
                            用户类型,
                            用户状态,
                            用户地址,
                            联系人,
                            联系电话,
                            cast(表身号 as varchar(50)) as  水表号,
                            水表厂家,
                            水表状态,
                            cast(所属公司 as varchar(50)) as  所属公司,
                            所属营业所,
                            表册号,
                            本期抄表日 as 抄表日期,
                            上期行至 as 水表起度,
                            本期行至 as 水表止度,
                            实用水量,
                            抄表员,
                            抄表周期,
                            抄表周期2
                    FROM OPENQUERY(SQL_ORACLE ,'SELECT y.*,
                             s.本期抄表日,s.上期行至,
                             s.本期行至,s.实用水量,s.抄表员 as 抄表员2,s.抄表周期 as 抄表周期2  FROM zd_yhxx y left join zd_cbxx s on y.户号 = s.户号 and y.所属公司 = s.所属公司 and s.本期抄表日 >= ''" + startTime + "'' and s.本期抄表日 <= ''" + endTime + "''')";
            DataTable dt_userData = DataBaseHelper.ExecuteDataTable(strOracle, userConn, out errMsg);

            // A failed fetch stops the sync before the staging table is built, so existing local
            // data is left untouched.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取营收数据失败：" + errMsg;
                return startTime + endTime;
            }
            try
            {
                // The first block loads and merges the user data; if it throws, the second block
                // still runs against whatever the staging table then holds.
                using (SqlConnection conn = new SqlConnection(userConn))
                {
                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        // These columns match the 20 aliases of the revenue query one for one,
                        // which the name-based mapping below depends on.
                        comm.CommandText = @"create table relationshipTmp(
                                                            [用户号]  [varchar] (50) NULL,
	                                                        [用户名] [varchar] (200) NULL,
	                                                        [用户类型] [varchar] (50) NULL,
	                                                        [用户状态] [varchar] (50) NULL,
	                                                        [用户地址] [varchar] (500) NULL,
	                                                        [联系人] [varchar] (100) NULL,
	                                                        [联系电话] [varchar] (200) NULL,
	                                                        [水表号]  [varchar] (200) NULL,
	                                                        [水表厂家] [varchar] (100) NULL,
	                                                        [水表状态] [varchar] (200) NULL,
	                                                        [所属公司] [varchar] (100) NULL,
	                                                        [所属营业所] [varchar] (100) NULL,
                                                            [表册号] [varchar] (100) NULL,
	                                                        [抄表日期] [datetime] NULL,
	                                                        [水表起度] [int] NULL,
	                                                        [水表止度] [int] NULL,
                                                            [实用水量] [int] NULL,
	                                                        [抄表员] [varchar] (50) NULL,
                                                            [抄表周期] [varchar] (100) NULL,
                                                            [抄表周期2] [varchar] (100) NULL
                                                        )";
                        
                        comm.ExecuteNonQuery();
                        //更新数据
                        SqlBulkCopy bulkCopy = new SqlBulkCopy(conn);
                        bulkCopy.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", "relationshipTmp"); //要插入的表的表名

                        foreach (System.Data.DataColumn col in dt_userData.Columns)
                        {
                            // Every column is mapped by its own name, so a query alias missing
                            // from relationshipTmp makes WriteToServer fail.
                            bulkCopy.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                        }
                        // A batch size equal to the row count sends all rows in one batch; with
                        // zero rows the value is 0, which SqlBulkCopy also treats as a single
                        // batch.
                        bulkCopy.BatchSize = dt_userData.Rows.Count;
                        bulkCopy.BulkCopyTimeout = 600;
                        bulkCopy.WriteToServer(dt_userData);


                        // Matches ledger rows on user number, meter number and company, updating
                        // contact and meter details or inserting new rows. DISTINCT drops the
                        // reading columns, so a user with several readings in the month yields one
                        // source row, since MERGE fails when two source rows hit the same target
                        // row.
                        comm.CommandText = "merge into WaterMeterInfo l\r\n                                                    USING \r\n                                                        (SELECT distinct\r\n                                                            用户号,\r\n                                                            用户名,\r\n                                                            用户类型,\r\n                                                            用户状态,\r\n                                                            用户地址,\r\n                                                            联系人,\r\n                                                            联系电话,\r\n                                                            水表号,\r\n                                                            水表厂家,\r\n                                                            水表状态,\r\n                                                            所属公司,\r\n                                                            所属营业所,\r\n                                                            表册号,\r\n                                                            抄表员,\r\n                                                            抄表周期\r\n                                                        FROM relationshipTmp) r\r\n                                                        ON l.用户号 = r.用户号\r\n                                                            AND l.水表号 = r.水表号\r\n                                                            AND l.所属公司 = r.所属公司\r\n                                                        WHEN matched THEN\r\n                                                    UPDATE SET 用户名 = r.用户名,\r\n                                                             用户类型 = r.用户类型,\r\n                                                             用户状态 = r.用户状态,\r\n                                                             用户地址 = r.用户地址,\r\n                                                             联系人 = r.联系人,\r\n                                                             主要联系电话 = r.联系电话,\r\n                                                             水表厂家 = r.水表厂家,\r\n                                                             所属营业所 = r.所属营业所,\r\n                                                             表册号 = r.表册号,\r\n                                                             抄表员 = r.抄表员,\r\n                                                             抄表周期 = r.抄表周期\r\n                                                        WHEN NOT matched THEN\r\n                                                        insert(用户号,用户名,用户类型,用户状态,用户地址,联系人,主要联系电话,水表号,水表厂家,所属公司,所属营业所,表册号,抄表员,抄表周期) \r\n                                                        values(r.用户号,r.用户名,r.用户类型,r.用户状态,r.用户地址,r.联系人,r.联系电话,r.水表号,r.水表厂家,r.所属公司,r.所属营业所,r.表册号,r.抄表员,r.抄表周期);";
                        comm.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the failure is recorded; the reading sync below still runs, and an error
                // there replaces this message.
                statusCode = "EX1001";
                errMsg = "同步营收用户数据失败：" + ex.Message;
            }
            try
            {
                using (SqlConnection conn = new SqlConnection(userConn))
                {
                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        // Deleting the month's readings before reinserting them lets the same
                        // month be synced again without creating duplicate rows.
                        comm.CommandText = "delete WaterUseInfo" + dt.Year +
                            " where ReadTime>='"+ startTime + "' and ReadTime<'"+ endTime+ "'";
                        comm.ExecuteNonQuery();

                        // Only staging rows with a reading date are inserted, which leaves out
                        // users the left join kept without a reading; the period comes from the
                        // reading record (抄表周期2).
                        comm.CommandText = @"insert into  WaterUseInfo"
                                                    + dt.Year
                                                    + @" (UserNo, ReadTime,Reader,StartMark,EndMark,WaterVolume,所属公司,抄表周期) SELECT
                                                            用户号,
                                                            抄表日期,
                                                            抄表员,
                                                            水表起度,
                                                            水表止度,
                                                            实用水量 用水量,
                                                            所属公司,
                                                            抄表周期2 as 抄表周期
                                                        FROM relationshipTmp where 抄表日期 is not null 
                                                  ";
                        comm.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // This message overwrites any error recorded by the merge step.
                statusCode = "EX1001";
                errMsg = "同步营收抄表数据失败：" + ex.Message;
            }
            // Runs after both steps whether or not they failed; its own errors are not reported
            // through statusCode.
            HandChangeWaterMeter();
            return startTime +endTime;
        }
        /// <summary>
        /// 水平台用户台帐数据更新时单独处理存有重复水表号的情况
        /// </summary>
        public void HandChangeWaterMeter()
        {
            // The subquery finds meter numbers that occur more than once within a company, but the
            // outer filter matches on meter number alone, so rows from every company with such a
            // number are returned, ordered by meter number.
            string sql = @"
                           select * from WaterMeterInfo where 水表号 in ( select 水表号 from (
                             select 所属公司, [水表号],count([水表号]) as countT from [WaterMeterInfo] group by 所属公司, [水表号]
                           ) t where t.countT>1 ) order by 水表号
                          ";
            string errMsg = "";
            DataTable dt_waterMeterInfo = DataBaseHelper.ExecuteDataTable(sql, userConn, out errMsg);
            // A failed query returns nothing to process, so the method ends quietly.
            if (dt_waterMeterInfo == null)
            {
                return;
            }
            // The same query is run a second time, and its rows serve as the reference set that
            // each row is checked against.
            DataTable dt_waterMeterInfoOld = DataBaseHelper.ExecuteDataTable(sql, userConn, out errMsg);//WaterMeterInfo暂存表
            foreach (DataRow row in dt_waterMeterInfo.Rows)
            {
                int oid = DBTool.ToInt(row["OID"]);
                string 所属公司 = DBTool.ToString(row["所属公司"]);
                string 用户号 = DBTool.ToString(row["用户号"]);
                string 水表号 = DBTool.ToString(row["水表号"]);
                // Quotes are doubled and nulls become empty strings so that the values fit the
                // DataTable filter syntax.
                DataRow[] rows = dt_waterMeterInfoOld.Select("所属公司='" + (所属公司 ?? "").Replace("'", "''") + "' and 水表号='" + (水表号 ?? "").Replace("'", "''") + "' and 用户号='" + (用户号 ?? "").Replace("'", "''") + "'");
                if (rows == null || rows.Length==0)
                {
                    // A row is deleted only when the reference set has no row with the same
                    // company, meter number and user number.
                    DataBaseHelper.ExecuteNonQuery(string.Format("delete WaterMeterInfo where OID={0}", oid), userConn);
                }
            }
        }
    }
}
