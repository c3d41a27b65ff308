// Stand-in for Microsoft SQL Server, which no package registry serves: a TDS listener on 127.0.0.1
// that System.Data.SqlClient talks to unchanged, keeping the data in one SQLite file.
//   SqlServer [--port 1433] [--db CityInterface.db] [--schema DIR]
// --schema runs every DIR/*.sql (T-SQL, batches split at GO lines, in name order) before listening.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>
/// Next to SQL Server's catalogs, these views differ in several ways. Indexes show in sysobjects
/// with xtype K, a letter SQL Server keeps for primary key and unique constraints. sys.columns
/// gives precision 0 for decimal, numeric and datetime, where SQL Server gives the declared
/// precision and 23. INFORMATION_SCHEMA.COLUMNS gives real a NUMERIC_PRECISION of 53 rather than
/// SQL Server's 24. sys.indexes calls every index NONCLUSTERED. sys.databases and sysdatabases lack
/// the master, tempdb, model and msdb rows that SQL Server always lists.
/// </summary>
static class Program
{
    /// <summary>The catalog views the code asks whether a table or column exists: sysobjects, syscolumns,
    /// INFORMATION_SCHEMA.TABLES/COLUMNS, sys.tables/objects/columns/indexes, sys.schemas (object ids are the names; every table is in
    /// the one schema dbo, schema_id 1); sys.databases names the stand-in's own database; sysindexes gives each table's
    /// row count (its heap row, indid 0). A bigint
    /// IDENTITY column is SQLite's INTEGER PRIMARY KEY: tsql_bigint_identity (filled by TSql) names them, so that
    /// their type reads bigint; the (max) that TSql drops reads as length -1, as SQL Server reports it.
    /// tsql_spt_values stands in master..spt_values. systypes, sys.types and the columns' types, lengths and nullability in syscolumns and sys.columns (tsql_columns:
    /// also precision, scale and identity, as COLUMNPROPERTY reads them); sysdatabases holds the stand-in's one database.</summary>
    internal const string CatalogViews = @"
CREATE TABLE IF NOT EXISTS tsql_bigint_identity (tbl TEXT COLLATE NOCASE, col TEXT COLLATE NOCASE);
CREATE TABLE IF NOT EXISTS tsql_procedure (name TEXT PRIMARY KEY COLLATE NOCASE, body TEXT, params TEXT);
CREATE VIEW IF NOT EXISTS sysobjects AS SELECT name COLLATE NOCASE AS name, name COLLATE NOCASE AS id,
  CASE type WHEN 'table' THEN 'U' WHEN 'view' THEN 'V' WHEN 'trigger' THEN 'TR' ELSE 'K' END COLLATE NOCASE AS xtype,
  CASE type WHEN 'table' THEN 'U' WHEN 'view' THEN 'V' WHEN 'trigger' THEN 'TR' ELSE 'K' END AS type
  FROM sqlite_master WHERE name NOT LIKE 'sqlite%' AND name NOT LIKE 'tsql\_%' ESCAPE '\' AND NOT (type = 'view' AND (name LIKE 'sys%' OR name LIKE 'INFORMATION_SCHEMA%'))
  UNION ALL SELECT name COLLATE NOCASE, name COLLATE NOCASE, 'P' COLLATE NOCASE, 'P' FROM tsql_procedure;
-- msdb's SQL Server Agent jobs (sysjobs, their steps, schedules and servers), as its procedures (Agent) keep them; nothing runs them.
CREATE TABLE IF NOT EXISTS tsql_msdb_sysjobs (job_id TEXT PRIMARY KEY COLLATE NOCASE, name TEXT NOT NULL UNIQUE COLLATE NOCASE, enabled INTEGER, description TEXT, date_created datetime);
CREATE TABLE IF NOT EXISTS tsql_msdb_sysjobsteps (job_id TEXT NOT NULL COLLATE NOCASE, step_id INTEGER, step_name TEXT, subsystem TEXT, command TEXT, database_name TEXT);
CREATE TABLE IF NOT EXISTS tsql_msdb_sysschedules (schedule_id INTEGER PRIMARY KEY, name TEXT, enabled INTEGER, freq_type INTEGER, freq_interval INTEGER, freq_subday_type INTEGER,
  freq_subday_interval INTEGER, freq_relative_interval INTEGER, freq_recurrence_factor INTEGER, active_start_date INTEGER, active_end_date INTEGER, active_start_time INTEGER, active_end_time INTEGER);
CREATE TABLE IF NOT EXISTS tsql_msdb_sysjobschedules (schedule_id INTEGER, job_id TEXT NOT NULL COLLATE NOCASE);
CREATE TABLE IF NOT EXISTS tsql_msdb_sysjobservers (job_id TEXT NOT NULL COLLATE NOCASE, server_id INTEGER);
CREATE VIEW IF NOT EXISTS syscolumns AS SELECT m.name COLLATE NOCASE AS id, p.name COLLATE NOCASE AS name, p.cid + 1 AS colid, p.cid + 1 AS colorder, p.type AS type,
  (SELECT c.xusertype FROM tsql_columns c WHERE c.id = m.name AND c.name = p.name) AS xusertype, (SELECT c.xusertype FROM tsql_columns c WHERE c.id = m.name AND c.name = p.name) AS xtype, (SELECT c.prec FROM tsql_columns c WHERE c.id = m.name AND c.name = p.name) AS length,
  CASE WHEN p.""notnull"" THEN 0 ELSE 1 END AS isnullable
  FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type IN ('table', 'view');
CREATE VIEW IF NOT EXISTS sys_objects AS SELECT name, id AS object_id, type COLLATE NOCASE AS type, 1 AS schema_id FROM sysobjects;
CREATE VIEW IF NOT EXISTS sys_schemas AS SELECT 1 AS schema_id, 'dbo' AS name;
CREATE VIEW IF NOT EXISTS sys_tables AS SELECT name, id AS object_id, 1 AS schema_id FROM sysobjects WHERE type = 'U';
-- sys.columns with the type (system_type_id, as sys.types names them), length in bytes (-1 for max) and
-- precision of each column, which 062's database check reads (user_type_id is the same number), and whether it takes nulls.
CREATE VIEW IF NOT EXISTS sys_columns AS SELECT id AS object_id, name, colid AS column_id, isnullable AS is_nullable,
  CASE base WHEN 'int' THEN 56 WHEN 'integer' THEN 56 WHEN 'bigint' THEN 127 WHEN 'smallint' THEN 52 WHEN 'tinyint' THEN 48 WHEN 'bit' THEN 104
    WHEN 'float' THEN 62 WHEN 'real' THEN 59 WHEN 'decimal' THEN 106 WHEN 'numeric' THEN 108 WHEN 'money' THEN 60 WHEN 'datetime' THEN 61
    WHEN 'date' THEN 40 WHEN 'nvarchar' THEN 231 WHEN 'char' THEN 175 WHEN 'nchar' THEN 239 WHEN 'text' THEN 35 WHEN 'ntext' THEN 99
    WHEN 'image' THEN 34 WHEN 'varbinary' THEN 165 WHEN 'uniqueidentifier' THEN 36 ELSE 167 END AS system_type_id,
  CASE base WHEN 'int' THEN 56 WHEN 'integer' THEN 56 WHEN 'bigint' THEN 127 WHEN 'smallint' THEN 52 WHEN 'tinyint' THEN 48 WHEN 'bit' THEN 104
    WHEN 'float' THEN 62 WHEN 'real' THEN 59 WHEN 'decimal' THEN 106 WHEN 'numeric' THEN 108 WHEN 'money' THEN 60 WHEN 'datetime' THEN 61
    WHEN 'date' THEN 40 WHEN 'nvarchar' THEN 231 WHEN 'char' THEN 175 WHEN 'nchar' THEN 239 WHEN 'text' THEN 35 WHEN 'ntext' THEN 99
    WHEN 'image' THEN 34 WHEN 'varbinary' THEN 165 WHEN 'uniqueidentifier' THEN 36 ELSE 167 END AS user_type_id,
  CASE WHEN size IS NOT NULL THEN size * (CASE WHEN base IN ('nvarchar', 'nchar') THEN 2 ELSE 1 END) WHEN base LIKE '%char' OR base LIKE '%binary' THEN -1
    WHEN base IN ('bigint', 'float', 'datetime', 'money') THEN 8 WHEN base IN ('int', 'integer', 'real') THEN 4 WHEN base = 'smallint' THEN 2 WHEN base IN ('tinyint', 'bit') THEN 1
    WHEN base = 'date' THEN 3 ELSE 16 END AS max_length,
  CASE base WHEN 'int' THEN 10 WHEN 'integer' THEN 10 WHEN 'bigint' THEN 19 WHEN 'smallint' THEN 5 WHEN 'tinyint' THEN 3 WHEN 'float' THEN 53 WHEN 'real' THEN 24 ELSE 0 END AS precision
  FROM (SELECT id, name, colid, isnullable, lower(trim(CASE WHEN instr(type, '(') > 0 THEN substr(type, 1, instr(type, '(') - 1) ELSE type END)) AS base,
    CASE WHEN instr(type, '(') > 0 AND lower(substr(type, instr(type, '(') + 1, 3)) <> 'max' THEN CAST(substr(type, instr(type, '(') + 1) AS INTEGER) END AS size FROM syscolumns);
CREATE VIEW IF NOT EXISTS sys_types AS SELECT system_type_id, system_type_id AS user_type_id, name FROM (SELECT 56 AS system_type_id, 'int' AS name UNION ALL SELECT 127, 'bigint' UNION ALL SELECT 52, 'smallint'
  UNION ALL SELECT 48, 'tinyint' UNION ALL SELECT 104, 'bit' UNION ALL SELECT 62, 'float' UNION ALL SELECT 59, 'real' UNION ALL SELECT 106, 'decimal'
  UNION ALL SELECT 108, 'numeric' UNION ALL SELECT 60, 'money' UNION ALL SELECT 61, 'datetime' UNION ALL SELECT 40, 'date' UNION ALL SELECT 167, 'varchar'
  UNION ALL SELECT 231, 'nvarchar' UNION ALL SELECT 175, 'char' UNION ALL SELECT 239, 'nchar' UNION ALL SELECT 35, 'text' UNION ALL SELECT 99, 'ntext'
  UNION ALL SELECT 34, 'image' UNION ALL SELECT 165, 'varbinary' UNION ALL SELECT 36, 'uniqueidentifier');
-- sys.all_objects (062 asks it whether its mobile tables exist) as sys.objects.
CREATE VIEW IF NOT EXISTS sys_all_objects AS SELECT name, id AS object_id, type FROM sysobjects;
CREATE VIEW IF NOT EXISTS INFORMATION_SCHEMA_TABLES AS SELECT 'CityInterface' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME,
  CASE type WHEN 'V' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE FROM sysobjects WHERE type IN ('U', 'V');
CREATE VIEW IF NOT EXISTS INFORMATION_SCHEMA_COLUMNS AS SELECT 'CityInterface' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name COLLATE NOCASE AS TABLE_NAME,
  p.name COLLATE NOCASE AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, CASE WHEN p.""notnull"" THEN 'NO' ELSE 'YES' END AS IS_NULLABLE,
  CASE WHEN EXISTS (SELECT 1 FROM tsql_bigint_identity b WHERE b.tbl = m.name AND b.col = p.name) THEN 'bigint' WHEN lower(p.type) = 'integer' THEN 'int'
  ELSE lower(CASE WHEN instr(p.type, '(') > 0 THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END) END AS DATA_TYPE,
  CASE WHEN lower(p.type) LIKE '%char%' OR lower(p.type) LIKE '%binary%' THEN
  CASE WHEN instr(p.type, '(') > 0 THEN CAST(substr(p.type, instr(p.type, '(') + 1) AS INTEGER) ELSE -1 END END AS CHARACTER_MAXIMUM_LENGTH,
  CASE WHEN lower(p.type) IN ('int', 'integer') THEN 10 WHEN lower(p.type) = 'bigint' THEN 19 WHEN lower(p.type) IN ('float', 'real') THEN 53
  WHEN instr(p.type, '(') > 0 AND (lower(p.type) LIKE 'decimal%' OR lower(p.type) LIKE 'numeric%') THEN CAST(substr(p.type, instr(p.type, '(') + 1) AS INTEGER) END AS NUMERIC_PRECISION
  FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type IN ('table', 'view') AND m.name NOT LIKE 'tsql\_%' ESCAPE '\';
CREATE VIEW IF NOT EXISTS tsql_columns AS SELECT m.name COLLATE NOCASE AS id, p.name COLLATE NOCASE AS name, CASE WHEN p.""notnull"" THEN 0 ELSE 1 END AS isnullable,
  CASE WHEN EXISTS (SELECT 1 FROM tsql_bigint_identity b WHERE b.tbl = m.name AND b.col = p.name) THEN 'bigint' WHEN lower(p.type) = 'integer' THEN 'int'
  ELSE lower(CASE WHEN instr(p.type, '(') > 0 THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END) END AS xusertype,
  CASE WHEN instr(p.type, '(') > 0 THEN CAST(substr(p.type, instr(p.type, '(') + 1) AS INTEGER) WHEN lower(p.type) LIKE '%char%' THEN -1
  WHEN lower(p.type) IN ('integer', 'int', 'bigint') THEN 19 WHEN lower(p.type) IN ('float', 'real') THEN 53 WHEN lower(p.type) = 'datetime' THEN 23 ELSE 0 END AS prec,
  CASE WHEN lower(p.type) LIKE '%char%' OR lower(p.type) LIKE '%text%' THEN NULL WHEN lower(p.type) = 'datetime' THEN 3 ELSE 0 END AS scale,
  CASE WHEN p.pk = 1 AND lower(p.type) = 'integer' THEN 1 ELSE 0 END AS isidentity
  FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type IN ('table', 'view') AND m.name NOT LIKE 'tsql\_%' ESCAPE '\';
CREATE VIEW IF NOT EXISTS systypes AS SELECT DISTINCT xusertype, xusertype AS xtype, xusertype AS name FROM tsql_columns;
-- master..spt_values' numbers (type 'P': 0 to 2047), which the SQL joins with to count 1..n or to split a list.
CREATE VIEW IF NOT EXISTS tsql_spt_values AS WITH RECURSIVE n(number) AS (SELECT 0 UNION ALL SELECT number + 1 FROM n WHERE number < 2047)
  SELECT NULL AS name, number, 'P' COLLATE NOCASE AS type, NULL AS low, NULL AS high, 0 AS status FROM n;
CREATE VIEW IF NOT EXISTS sysdatabases AS SELECT 'CityInterface' AS name, 1 AS dbid;
CREATE VIEW IF NOT EXISTS sys_indexes AS SELECT tbl_name COLLATE NOCASE AS object_id, name COLLATE NOCASE AS name, rowid AS index_id,
  'NONCLUSTERED' AS type_desc FROM sqlite_master WHERE type = 'index' AND name NOT LIKE 'sqlite%';
CREATE VIEW IF NOT EXISTS sys_databases AS SELECT 'CityInterface' AS name, 1 AS database_id;
CREATE VIEW IF NOT EXISTS sysindexes AS SELECT name COLLATE NOCASE AS id, name COLLATE NOCASE AS name, 0 AS indid, tsql_rows(name) AS rows
  FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name NOT LIKE 'tsql\_%' ESCAPE '\';
-- INFORMATION_SCHEMA.KEY_COLUMN_USAGE (the primary keys' columns) and sys.index_columns (each index's columns, by sys.columns'
-- column_id), which 062's case manager reads to check its patrol tables' key and index.
CREATE VIEW IF NOT EXISTS INFORMATION_SCHEMA_KEY_COLUMN_USAGE AS SELECT 'CityInterface' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name COLLATE NOCASE AS TABLE_NAME,
  p.name COLLATE NOCASE AS COLUMN_NAME, 'PK_' || m.name AS CONSTRAINT_NAME, p.pk AS ORDINAL_POSITION
  FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND p.pk > 0 AND m.name NOT LIKE 'tsql\_%' ESCAPE '\';
CREATE VIEW IF NOT EXISTS sys_index_columns AS SELECT i.object_id, i.index_id, p.cid + 1 AS column_id, p.seqno + 1 AS key_ordinal
  FROM sys_indexes i JOIN pragma_index_info(i.name) p;";

    /// <summary>The SQL Server Agent's procedures in msdb that make and drop jobs, keeping them in msdb's tables (CatalogViews); the stand-in
    /// schedules and runs none (the Agent is a scheduler host of its own).</summary>
    const string Agent = @"
CREATE PROCEDURE sp_add_job @job_name sysname, @enabled tinyint = 1, @description nvarchar(512) = NULL, @job_id uniqueidentifier = NULL OUTPUT AS
SET @job_id = NEWID();
INSERT INTO msdb.dbo.sysjobs (job_id, name, enabled, description, date_created) VALUES (@job_id, @job_name, @enabled, @description, GETDATE());
GO
CREATE PROCEDURE sp_add_jobstep @job_id uniqueidentifier = NULL, @job_name sysname = NULL, @step_id int = NULL, @step_name sysname, @subsystem nvarchar(40) = 'TSQL',
  @command nvarchar(max) = NULL, @database_name sysname = NULL AS
IF @job_id IS NULL SELECT @job_id = job_id FROM msdb.dbo.sysjobs WHERE name = @job_name;
INSERT INTO msdb.dbo.sysjobsteps (job_id, step_id, step_name, subsystem, command, database_name)
  SELECT @job_id, ISNULL(@step_id, COUNT(*) + 1), @step_name, @subsystem, @command, @database_name FROM msdb.dbo.sysjobsteps WHERE job_id = @job_id;
GO
CREATE PROCEDURE sp_add_jobschedule @job_id uniqueidentifier = NULL, @job_name sysname = NULL, @name sysname, @enabled tinyint = 1, @freq_type int = 1, @freq_interval int = 0,
  @freq_subday_type int = 0, @freq_subday_interval int = 0, @freq_relative_interval int = 0, @freq_recurrence_factor int = 0, @active_start_date int = NULL,
  @active_end_date int = 99991231, @active_start_time int = 0, @active_end_time int = 235959, @schedule_id int = NULL OUTPUT AS
IF @job_id IS NULL SELECT @job_id = job_id FROM msdb.dbo.sysjobs WHERE name = @job_name;
SELECT @schedule_id = ISNULL(MAX(schedule_id), 0) + 1 FROM msdb.dbo.sysschedules;
INSERT INTO msdb.dbo.sysjobschedules (schedule_id, job_id) VALUES (@schedule_id, @job_id);
INSERT INTO msdb.dbo.sysschedules (schedule_id, name, enabled, freq_type, freq_interval, freq_subday_type, freq_subday_interval, freq_relative_interval, freq_recurrence_factor,
  active_start_date, active_end_date, active_start_time, active_end_time) VALUES (@schedule_id, @name, @enabled, @freq_type, @freq_interval, @freq_subday_type, @freq_subday_interval,
  @freq_relative_interval, @freq_recurrence_factor, ISNULL(@active_start_date, YEAR(GETDATE()) * 10000 + MONTH(GETDATE()) * 100 + DAY(GETDATE())), @active_end_date, @active_start_time, @active_end_time);
GO
CREATE PROCEDURE sp_add_jobserver @job_id uniqueidentifier = NULL, @job_name sysname = NULL, @server_name sysname = NULL AS
IF @job_id IS NULL SELECT @job_id = job_id FROM msdb.dbo.sysjobs WHERE name = @job_name;
INSERT INTO msdb.dbo.sysjobservers (job_id, server_id) VALUES (@job_id, 0);
GO
CREATE PROCEDURE sp_delete_job @job_id uniqueidentifier = NULL, @job_name sysname = NULL AS
IF @job_id IS NULL SELECT @job_id = job_id FROM msdb.dbo.sysjobs WHERE name = @job_name;
DELETE FROM msdb.dbo.sysschedules WHERE schedule_id IN (SELECT schedule_id FROM msdb.dbo.sysjobschedules WHERE job_id = @job_id);
DELETE FROM msdb.dbo.sysjobschedules WHERE job_id = @job_id;
DELETE FROM msdb.dbo.sysjobsteps WHERE job_id = @job_id;
DELETE FROM msdb.dbo.sysjobservers WHERE job_id = @job_id;
DELETE FROM msdb.dbo.sysjobs WHERE job_id = @job_id;";

    static int Main(string[] args)
    {
        int port = 1433;
        string database = "CityInterface.db", schema = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--db") database = args[i + 1];
            else if (args[i] == "--schema") schema = args[i + 1];
        }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        using (var db = new SqliteConnection("Data Source=" + database + ";Pooling=False"))
        {
            db.Open();
            TSql.AddFunctions(db);
            Run(db, "PRAGMA journal_mode=WAL;" + CatalogViews);
            foreach (var batch in Regex.Split(Agent, @"^\s*GO\s*$", RegexOptions.Multiline))
                foreach (var s in TSql.Translate(batch).Where(s => s.Sql != null)) Run(db, s.Sql);
            if (schema != null)
                foreach (var file in Directory.GetFiles(schema, "*.sql").OrderBy(f => f, StringComparer.Ordinal))
                    foreach (var batch in Regex.Split(File.ReadAllText(file), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                        foreach (var s in TSql.Translate(batch).Where(s => s.Sql != null))
                        {
                            try { Run(db, s.Sql); }
                            catch (SqliteException e) { Console.Error.WriteLine(Path.GetFileName(file) + ": " + e.Message + "\n  " + s.Sql); return 1; }
                        }
        }

        string own = Path.GetFullPath(database);
        TSql.OtherDatabase = name => !name.Equals("CityInterface", StringComparison.OrdinalIgnoreCase) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
            && Path.Combine(Path.GetDirectoryName(own), name + ".db") is string f && f != own && File.Exists(f);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Session.Log("listening on 127.0.0.1:" + port + ", database " + Path.GetFullPath(database));
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() =>
            {
                using (client)
                {
                    try { new Session(client.GetStream(), database).Run(); }
                    catch (Exception e) { Session.Log("session ended: " + e); }
                }
            }) { IsBackground = true }.Start();
        }
    }

    static void Run(SqliteConnection db, string sql)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();
    }
}
