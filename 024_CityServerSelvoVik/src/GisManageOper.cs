/*
 * Moves data between the local SQL Server and the linked server OAORCL. SyncUserData makes sure
 * the meter archive table and the current year's usage table exist, then pulls the current month's
 * billing rows through OPENQUERY. It bulk-loads those rows into the work table relationshipTmp,
 * merges them into both tables and drops the work table. SendMessageByAuxData stages text messages
 * in SMSDATA under a per-call batch id, copies that batch into the remote send table and then
 * deletes it. Errors that DataBaseHelper reports through its error text end either method early,
 * with a status code or a JSON reply.
 */
using CityServer.Lawer;
using System;
using System.ServiceModel.Web;
using Newtonsoft.Json;
using TelnoDex;
using CityWorkFlow;
using CityServer.LogManager;
using System.IO.Compression;
using System.Data;
using System.Data.SqlClient;

namespace CityServer.SelvoVik
{
    public class GisManageOper
    {
        /// <summary>同步客水数据至第三方数据库
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void SyncUserData(out string statusCode, out string errMsg)
        {
            // 0000 means success; each failure path below sets EX1001 and a message naming the
            // step that failed.
            statusCode = "0000";
            errMsg = "";

            //数据库连接
            string conn = ConnectionStringManager.GetConnString("user");
            string conn1 = ConnectionStringManager.GetConnString("oracleConn");

            //操作表
            DataTable dt = null;

            #region 目标库表创建

            // year and month form the first day of the current billing month for the source
            // filter. The month is zero-padded, so March gives 03 and the filter reads year-03-01.
            string year = DBTool.ToString( DateTime.Now.Year);
            string month = DateTime.Now.Month < 10 ? "0" + DateTime.Now.Month : DBTool.ToString(DateTime.Now.Month);

            #region 购水表

            // The meter archive table is created once and then kept; the merge below only adds or
            // updates its rows and deletes none.
            if (!DataBaseHelper.ExistTable("WaterMeterInfo", conn, out errMsg))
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
	                                [X] [float] NULL,
	                                [Y] [float] NULL,
	                                [Lon] [float] NULL,
	                                [Lat] [float] NULL,
                                 CONSTRAINT [PK_WaterMeterInfo] PRIMARY KEY CLUSTERED 
                                (
	                                [OID] ASC
                                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                ) ON [PRIMARY]", conn, out errMsg);

                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建 WaterMeterInfo 表失败:" + errMsg;
                    return;
                }
            }
            #endregion

            #region 营销收费
            // Usage is kept in one table per calendar year, chosen by the current year at run
            // time; the merge below writes to the same name.
            if (!DataBaseHelper.ExistTable("WaterUseInfo"+DateTime.Now.Year, conn, out errMsg))
            {
                // Each yearly table gets its own primary key constraint name, for example PK_WaterUseInfo2024.
                DataBaseHelper.ExecuteNonQuery(string.Format(@"CREATE TABLE [dbo].[WaterUseInfo{0}](
	                                [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [用户号] [varchar](50) NULL,
	                                [抄表日期] [datetime] NULL,
	                                [水费月份] [datetime] NULL,
	                                [抄表员] [varchar](50) NULL,
	                                [抄表员ID] [int] NULL,
	                                [水表起度] [float] NULL,
	                                [水表止度] [float] NULL,
	                                [用水量] [float] NULL,
	                                [应收水费] [bigint] NULL,
	                                [实收水费] [bigint] NULL,
	                                [收费方式] [varchar](50) NULL,
	                                [收费方式ID] [int] NULL,
                                 CONSTRAINT [PK_WaterUseInfo{0}] PRIMARY KEY CLUSTERED 
                                (
	                                [ID] ASC
                                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                ) ON [PRIMARY]", DateTime.Now.Year), conn, out errMsg);

                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建 WaterUseInfo" + DateTime.Now.Year + " 表失败:" + errMsg;
                    return;
                }
            }
            #endregion

            //数据中转表删除
            if (DataBaseHelper.ExistTable("relationshipTmp", conn, out errMsg))
            {
                // relationshipTmp is an ordinary table, so one left behind by a run that failed
                // before its final drop would make the CREATE TABLE below fail. It is removed here
                // first for that reason.
                DataBaseHelper.ExecuteNonQuery("drop table relationshipTmp", conn, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "删除临时表失败：" + errMsg;
                    return;
                }
            }
            #endregion

            #region 读取数据
            //从原数据库格式读取
            dt = DataBaseHelper.ExecuteDataTable(@"SELECT HH 用户号,
                                                               BZMC 用户姓名,
                                                               LXMC 用户类型,
                                                               ZTMS 用户状态,
                                                               ZBWZ 用户地址,
                                                               LXR 联系人,
                                                               LXDH 联系电话,
                                                               SBID 水表号,
                                                               CJ 水表厂家,
                                                               YSZTMS 水表状态,
                                                               BQCBR 本期抄表日,
                                                               SQXZ 水表起度,
                                                               BQXZ 水表止度,
                                                               SCSL 用水量,
                                                               SFYF 水费月份,
                                                               CBY 抄表员
                                                       FROM OPENQUERY(OAORCL, 'SELECT * FROM FSZJK.V_FS_YHYSXXB where SFYF = ''"+year+"-"+month+"-01''')", conn, out errMsg);
            // The aliases in this query must match relationshipTmp's column names exactly, because
            // the bulk copy maps columns by name. An empty month still goes on: the work table is
            // created and both merges run with nothing to apply.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取营收数据失败："+errMsg;
                return;
            }
            #endregion

            try
            {
                // The work table, bulk load, both merges and the drop all run on this one
                // connection without a transaction, so a failure partway through leaves earlier
                // merges applied.
                using (SqlConnection sqlConn = new SqlConnection(conn))
                {
                    sqlConn.Open();

                    using (SqlCommand sqlComm = sqlConn.CreateCommand())
                    {
                        //创建中转表
                        sqlComm.CommandText = @"create table relationshipTmp(
                                                            [用户号] [int] NULL,
	                                                        [用户姓名] [varchar] (120) NULL,
	                                                        [用户类型] [varchar] (20) NULL,
	                                                        [用户状态] [varchar] (10) NULL,
	                                                        [用户地址] [varchar] (120) NULL,
	                                                        [联系人] [varchar] (64) NULL,
	                                                        [联系电话] [varchar] (64) NULL,
	                                                        [水表号] [int] NULL,
	                                                        [水表厂家] [varchar] (64) NULL,
	                                                        [水表状态] [varchar] (30) NULL,
	                                                        [本期抄表日] [date] NULL,
	                                                        [用水量] [int] NULL,
	                                                        [水费月份] [date] NULL,
	                                                        [水表起度] [int] NULL,
	                                                        [水表止度] [int] NULL,
	                                                        [抄表员] [varchar] (20) NULL
                                                        )";
                        // 用户号 and 水表号 are int here but varchar in WaterMeterInfo, which is why the
                        // merges convert them back to text before matching.
                        sqlComm.ExecuteNonQuery();

                        //键值对
                        SqlBulkCopy bulk = new SqlBulkCopy(sqlConn);
                        bulk.DestinationTableName = string.Format("[{0}].[{1}]", "dbo", "relationshipTmp");

                        foreach (DataColumn col in dt.Columns)
                        {
                            // Each source column maps to the work-table column of the same name; a
                            // column missing on either side makes WriteToServer fail.
                            bulk.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                        }
                        // The whole month goes in one batch. With no rows this is 0, which
                        // SqlBulkCopy treats as a single batch.
                        bulk.BatchSize = dt.Rows.Count;
                        // Timeout in seconds for the whole copy.
                        bulk.BulkCopyTimeout = 600;
                        //数据写入至数据库表
                        bulk.WriteToServer(dt);

                        //更新本地库数据
                        //用户档案表
                        sqlComm.CommandText =
                            @"merge into WaterMeterInfo l
                                                    USING 
                                                        (SELECT 
                                                            convert(varchar(100),用户号) 用户编号,
                                                            用户姓名,
                                                            用户类型,
                                                            用户状态,
                                                            用户地址,
                                                            联系人,
                                                            联系电话,
                                                            convert(varchar(100),水表号) 水表编号,
                                                            水表厂家,
                                                            水表状态
                                                        FROM relationshipTmp) r
                                                        ON l.用户号 = r.用户编号
                                                            AND l.水表号 = r.水表编号
                                                        WHEN matched THEN
                                                    UPDATE SET 用户名 = r.用户姓名,
                                                             用户类型 = r.用户类型,
                                                             用户状态 = r.用户状态,
                                                             用户地址 = r.用户地址,
                                                             联系人 = r.联系人,
                                                             主要联系电话 = r.联系电话,
                                                             水表厂家 = r.水表厂家,
                                                             水表状态 = r.水表状态
                                                        WHEN NOT matched THEN
                                                        insert(用户号,用户名,用户类型,用户状态,用户地址,联系人,主要联系电话,水表号,水表厂家,水表状态) 
                                                        values(r.用户编号,r.用户姓名,r.用户类型,r.用户状态,r.用户地址,r.联系人,r.联系电话,r.水表编号,r.水表厂家,r.水表状态);";
                        // Meter archive rows are keyed by customer number plus meter number. A
                        // customer with two meters gets two rows, and a changed meter number
                        // inserts a new row instead of updating the old one.
                        sqlComm.ExecuteNonQuery();

                        //营收信息表
                        sqlComm.CommandText =
                            @"merge into  WaterUseInfo"+DateTime.Now.Year+@" l
                                                    USING 
                                                        (SELECT 
                                                            convert(varchar(50),用户号) 用户号,
                                                            本期抄表日 抄表日期,
                                                            用水量,
                                                            抄表员,
                                                            水表起度,
                                                            水表止度,
                                                            水费月份
                                                        FROM relationshipTmp) r
                                                        ON l.用户号 = r.用户号
                                                            AND l.水费月份 = r.水费月份
                                                        WHEN matched THEN
                                                    UPDATE SET 用水量 = r.用水量,
                                                             抄表员 = r.抄表员,
                                                             水表起度 = r.水表起度,
                                                             水表止度 = r.水表止度,
                                                             水费月份 = r.水费月份
                                                        WHEN NOT matched THEN
                                                        insert(用户号, 抄表日期,用水量,抄表员,水表起度,水表止度,水费月份) 
                                                        values(用户号, 抄表日期,用水量,抄表员,水表起度,水表止度,水费月份);";
                        // Usage rows are keyed by customer number plus billing month, so rerunning
                        // the same month updates its readings instead of duplicating them. 抄表日期 is
                        // set only on insert.
                        sqlComm.ExecuteNonQuery();

                        //删除中转表
                        sqlComm.CommandText = "drop table relationshipTmp";
                        // Dropped only on success; after an exception the table stays until the
                        // next run removes it at the start.
                        sqlComm.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the work-table and merge stage is caught here, and the message carries the
                // exception text.
                statusCode = "EX1001";
                errMsg = "同步营收数据失败："+ex.Message;
            }
        }

        /// <summary>
        /// 根据业务表批量发送短信
        /// </summary>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message SendMessageByAuxData(string mapServerName,string layerId, string phones, string objectIds, string relationshipTableName, string userNo, string sender, string content)
        {
            string strSql = "";
            string err = "";
            string conn = ConnectionStringManager.GetConnString("user");

            // phones and userNo are paired by position, so userNo needs at least as many entries
            // as phones or the loop throws. A null list throws at Split. These exceptions reach
            // the caller.
            string[] aryPhones = phones.Split(',');
            string[] aryUserNo = userNo.Split(',');

            // SMSDATA is a staging table, created whenever it is missing; each call removes its
            // own rows at the end.
            if (!DataBaseHelper.ExistTable("SMSDATA", conn, out err))
            {
                // SUBMITTIME is varchar because it holds this call's batch id rather than a time.
                strSql = @"CREATE TABLE [dbo].[SMSDATA](
	                                [MOBILE] [varchar](200) NOT NULL,
	                                [CONTENT] [varchar](2000) NULL,
	                                [SENDTIME] [datetime] NULL,
	                                [SUBMITTIME] [varchar](50) NULL,
	                                [STATUS] [int] NULL,
	                                [HH] [bigint] NULL);";
                DataBaseHelper.ExecuteNonQuery(strSql, conn, out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"success\":false, \"msg\":\"创建临时表失败，" + err + "\"}", "application/json; charset=utf-8");
                }
            }
            // Quotes are doubled for the T-SQL literal, so it's becomes it''s; the same content
            // goes on every row.
            string safeContent = (content ?? "").Replace("'", "''");
            // A new GUID per call tags this call's rows, so concurrent calls that share SMSDATA
            // transfer and delete only their own batch.
            string batchId = Guid.NewGuid().ToString();
            strSql = @"INSERT INTO SMSDATA(MOBILE,CONTENT,SENDTIME,STATUS,HH,SUBMITTIME) VALUES";
            for (int i = 0; i < aryPhones.Length; i++)
            {
                // Each row ends with a comma, so two phones give VALUES(...),(...), and the Trim
                // below removes the last comma. An empty phones string still splits into one
                // element, which gives one row with an empty MOBILE.
                strSql += string.Format("('{0}','{1}','{2}','{3}','{4}','{5}'),", aryPhones[i].Replace("'", "''"), safeContent, DateTime.Now, 0, aryUserNo[i].Replace("'", "''"), batchId);
            }
            strSql = strSql.Trim(',') + ";";
            // All rows are inserted by this one statement.
            DataBaseHelper.ExecuteNonQuery(strSql, conn, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"success\":false, \"msg\":\"数据导入临时表失败：，" + err + "\"}", "application/json; charset=utf-8");
            }
            // The INSERT sends only the rows tagged with this call's SUBMITTIME value.
            strSql = @"INSERT OPENQUERY (OAORCL, 'SELECT MOBILE,CONTENT,SENDTIME,STATUS,HH FROM FSZJK.GIS_TOSEND') SELECT MOBILE,CONTENT,SENDTIME,STATUS,HH FROM SMSDATA WHERE SUBMITTIME = '" + batchId + "'";
            // Used as an INSERT target, OPENQUERY writes the selected columns into
            // FSZJK.GIS_TOSEND on OAORCL; SUBMITTIME stays local.
            DataBaseHelper.ExecuteNonQuery(strSql, conn, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"success\":false, \"msg\":\"数据添加至第三方数据库失败：，" + err + "\"}", "application/json; charset=utf-8");
            }
            strSql = @"DELETE FROM SMSDATA WHERE SUBMITTIME = '" + batchId + "'";
            // Runs only after the remote insert succeeded, and removes this batch from the staging
            // table.
            DataBaseHelper.ExecuteNonQuery(strSql, conn, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"success\":false, \"msg\":\"临时表删除失败：：，" + err + "\"}", "application/json; charset=utf-8");
            }
            // Every reply is a JSON text response with success and msg fields, built on the
            // current WebOperationContext.
            return System.ServiceModel.Web.WebOperationContext.Current.CreateTextResponse("{\"success\":true, \"msg\":\"\"}", "application/json; charset=utf-8");

        }
    }
}
