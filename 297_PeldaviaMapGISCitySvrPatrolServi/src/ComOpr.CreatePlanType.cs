/*
 * Creates a new patrol plan type in SQL Server. ExecuteCreateProcess assembles one long T-SQL
 * batch and runs it with a single GetOpeResult call. The batch recreates the plan table from a
 * base table plus extra columns and writes its metadata row into PTMTTBL. When feedback rows
 * exist, it also writes feedback words and a <name>_反馈 table, and it adds link words to
 * EVENTLINKWORDS. For a type without children, it adds a stored procedure and a daily SQL Server
 * Agent job that copies its regular plans. GetColumnDBProperty and GetFeedBackColumnDBProperty
 * supply column definitions for that batch. GetPatrolMetaTypes and GetTableColumns read metadata
 * and base-table columns back through stored procedures, and GetOracleDBType rewrites a column's
 * type names in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.SqlServerDAL
{
    public partial class ComOpr : IDAL.IComOpr
    {
        /// <summary>
        /// 执行创建计划类型的SQL
        /// </summary>
        /// <param name="newTypeName">新类型表名</param>
        /// <param name="baseTypeName">基类型表名</param>
        /// <param name="areaType">区域类型</param>
        /// <param name="equipName">设备类型</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="hasChildren">是否有下级任务</param>
        /// <param name="isFeedBack">是否需要反馈</param>
        /// <param name="linkWords">连结词列表</param>
        /// <param name="feedBacks">反馈行列表</param>
        /// <param name="tableColumns">附加列列表</param>
        /// <returns>执行结果</returns>
        public int ExecuteCreateProcess(string newTypeName, string baseTypeName, string areaType, string equipName, int layerId, bool hasChildren, bool isFeedBack, List<EventLinkWord> linkWords, List<FeedBackRow> feedBacks, List<TableColumn> tableColumns)
        {
            // Every statement below is only appended to sql, and nothing reaches the database
            // until GetOpeResult at the end. A drop-if-exists or delete-then-insert step precedes
            // each create or insert, so running again for the same name replaces the earlier type
            // instead of failing or duplicating rows.
            int i = 0;
            ////1 删除表(如果存在的话)
            string sql = "IF  EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'[dbo].[" + newTypeName + "]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) \n DROP TABLE [dbo].[" + newTypeName + "];\n";

            ////2 创建表
            sql = sql + "SELECT * INTO " + newTypeName + " FROM " + baseTypeName + ";\n";
            // SELECT * INTO copies the base table's columns, and its rows, into the new table.
            // Each extra column then gets its own ALTER TABLE ... ADD, whose text from
            // GetColumnDBProperty already ends with a semicolon and newline.
            if (tableColumns != null && tableColumns.Count > 0)
            {
                System.Text.StringBuilder tempBiulder = new System.Text.StringBuilder();
                tableColumns.ForEach(th => { tempBiulder.Append("ALTER TABLE " + newTypeName + " ADD " + GetColumnDBProperty(th)); });
                sql = sql + tempBiulder.ToString();
            }
            ////3 添加元数据
            string childCode = "0";
            // 有无子类 is written unquoted as 1 or 0.
            if (hasChildren)
                childCode = "1";
            // Grouping support is judged from the first feedback row only: a non-empty GroupName
            // there sets 是否分组 to 1, whatever the other rows hold.
            bool supportGroup = false;
            if (feedBacks != null && feedBacks.Count > 0)
                if (!string.IsNullOrEmpty(feedBacks[0].GroupName))
                    supportGroup = true;
            // Deleting any earlier row with the same 计划表名 keeps exactly one PTMTTBL row per type.
            sql = sql + "DELETE FROM PTMTTBL WHERE 计划表名='" + newTypeName + "';\n";
            // 计划别名 also gets the table name, and db, owner and DATABASEUSER are left empty. When
            // the base is PatrolPieceModel, the area type is stored as the parent name instead of
            // the base table name; for example, base PatrolPieceModel with area 线范围 stores 线范围.
            sql = sql + "INSERT INTO PTMTTBL (计划表名,计划别名,父类表名,有无子类,设备类型,设备图层,区域类型,是否需反馈,db,owner,DATABASEUSER,是否分组) VALUES('" + newTypeName + "','" + newTypeName + "','" + (baseTypeName == "PatrolPieceModel" ? areaType : baseTypeName) + "'," + childCode + ",'" + equipName + "'," + layerId + ",'" + areaType + "'," + (isFeedBack ? 1 : 0) + ",'','',''," + (supportGroup ? 1 : 0) + ");\n";
            ////4 添加反馈词
            if (feedBacks != null && feedBacks.Count > 0)
            {
                System.Text.StringBuilder tempBiulder = new System.Text.StringBuilder();
                // Each feedback row becomes one PatrolFeedBackWords entry: Word is the property
                // name, Name its title, CanBeNull is stored as 1 or 0, and the description is
                // empty.
                tempBiulder.Append("DELETE FROM PatrolFeedBackWords WHERE 计划表名称='" + newTypeName + "';\n");
                feedBacks.ForEach(th => { tempBiulder.Append("INSERT INTO [PatrolFeedBackWords](计划表名称, 反馈属性名称, 反馈属性标题, 反馈属性数据类型, 反馈属性可否为空, 反馈属性默认值, 反馈属性描述 ) VALUES('" + newTypeName + "','" + th.Word + "','" + th.Name + "','" + th.DataType + "'," + (th.CanBeNull ? 1 : 0) + ",'" + th.DefaultValue + "','');\n"); });
                sql = sql + tempBiulder.ToString();
            }
            ////5 创建新的反馈信息表(如果存在的话先drop)
            if (feedBacks != null && feedBacks.Count > 0)
            {
                // The feedback table always has ID (identity), 计划ID and 反馈时间, followed by one
                // nullable column per feedback row. For a type T and a row Word=Pressure,
                // DataType=double, the statement ends in ",Pressure decimal(18,3) NULL)ON
                // [PRIMARY]".
                sql = sql + "IF  EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'[dbo].[" + newTypeName + "_反馈]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) \n DROP TABLE [dbo].[" + newTypeName + "_反馈];\n";
                string sqlText = "CREATE TABLE " + newTypeName + "_反馈(";
                System.Text.StringBuilder tempBiulder = new System.Text.StringBuilder();
                tempBiulder.Append("[ID] [int] IDENTITY (1, 1) NOT NULL ,");
                tempBiulder.Append("[计划ID] [int] NOT NULL ,");
                tempBiulder.Append("[反馈时间] [datetime] NOT NULL ,");
                foreach (FeedBackRow row in feedBacks)
                {
                    tempBiulder.Append(GetFeedBackColumnDBProperty(row) + ",");
                }
                // Every piece appended above ends in a comma and the three fixed columns are
                // always present, so this check always passes and drops exactly the final comma.
                if (!string.IsNullOrEmpty(tempBiulder.ToString()))
                    tempBiulder.Remove(tempBiulder.Length - 1, 1);//移除多增加的逗号
                tempBiulder.Append(")ON [PRIMARY]\n");
                ////添加表
                sql = sql + sqlText + tempBiulder.ToString();
            }
            ////6 添加连接词
            if (linkWords != null && linkWords.Count > 0)
            {
                System.Text.StringBuilder tempBiulder = new System.Text.StringBuilder();
                tempBiulder.Append("DELETE FROM EVENTLINKWORDS WHERE 计划表名='" + newTypeName + "';\n");
                // INSERT without INTO is valid T-SQL. Each link word adds one row for this type
                // after the rows deleted just above.
                linkWords.ForEach(th => { tempBiulder.Append("INSERT EVENTLINKWORDS (计划表名,存储字段名,显示字段名,源表名,事件ID类型) VALUES('" + newTypeName + "','" + th.WordName + "','" + th.WordTitleName + "','" + th.DataSource + "','" + th.IDType + "');\n"); });
                sql = sql + tempBiulder.ToString();
            }
            // Only leaf types (hasChildren false) get the generated procedure and Agent job; types
            // with children stop after the metadata.
            if (!hasChildren)
            {
                // Exactly 线范围 selects the line branch (1) of the script below; any other area
                // type, including null, uses the plain copy (0).
                int bareatype = areaType == "线范围" ? 1 : 0;
                // The script gathers the new table's columns except ID, in column order, into
                // @bsql and trims the last comma: for 'A,B,' len is 4, and substring from 0 for 4
                // characters gives 'A,B'. @rsql is that list with known columns swapped for
                // values, so each copy starts now, ends a day later, has its status flags at 0 and
                // times at NULL, is enabled, and has 是否常规=0. Because the procedure copies only
                // rows with 是否常规=1, copies are never copied again. In the line branch, each plan
                // is copied singly and its linepoints rows are duplicated under the new ID from
                // @@identity.
                string sqltemp = @"DECLARE @PatrolPlanName varchar(128) /**/
                            set @PatrolPlanName = '" + newTypeName + @"' /**/

                            DECLARE columns_cursor CURSOR FOR /**/
	                            SELECT A.NAME AS 列名 FROM SYSCOLUMNS A JOIN SYSOBJECTS B ON A.ID = B.ID JOIN SYSTYPES C ON A.XTYPE=C.XTYPE WHERE B.NAME = @PatrolPlanName ORDER BY COLORDER ASC/**/
                            OPEN columns_cursor /**/

                            DECLARE @columnName varchar(128) /**/
                            DECLARE @bsql varchar(4000)  /**/
                            DECLARE @rsql varchar(4000) /**/
                            DECLARE @dropstr varchar(1000) /**/
                            DECLARE @execstr varchar(4000) /**/
                            DECLARE @areaType integer
                            SET @areaType=" + bareatype + @"

                            FETCH NEXT FROM columns_cursor INTO @columnName /**/

                            set @bsql = '' /**/
                            WHILE(@@FETCH_STATUS <> -1) /**/
                            BEGIN /**/
	                            IF(@@FETCH_STATUS <> -2) /**/
		                            BEGIN /**/
			                            IF(@columnName <> 'ID') /**/
				                            BEGIN /**/
					                            SET @bsql = @bsql + @columnName /**/
					                            SET @bsql = @bsql + ',' /**/
				                            END /**/
		                            END /**/
	                            FETCH NEXT FROM columns_cursor INTO @columnName /**/
                            END /**/

                            SET @bsql = substring(@bsql,0,len(@bsql)) /**/
                            SET @rsql=REPLACE (@bsql,'计划开始时间','getdate()')  /**/
                            SET @rsql=REPLACE (@rsql,'计划结束时间','getdate()+1') /**/
                            SET @rsql=REPLACE (@rsql,'分配时间','getdate()') /**/
                            SET @rsql=REPLACE (@rsql,'分配类型','''常规分配''') /**/
                            SET @rsql=REPLACE (@rsql,'是否已获取','0') /**/
                            SET @rsql=REPLACE (@rsql,'获取时间','NULL') /**/
                            SET @rsql=REPLACE (@rsql,'是否已到位','0') /**/
                            SET @rsql=REPLACE (@rsql,'到位时间','NULL') /**/
                            SET @rsql=REPLACE (@rsql,'是否已反馈','0') /**/
                            SET @rsql=REPLACE (@rsql,'反馈时间','NULL') /**/
                            SET @rsql=REPLACE (@rsql,'是否已超时','0') /**/
                            SET @rsql=REPLACE (@rsql,'计划录入时间','getdate()') /**/
                            SET @rsql=REPLACE (@rsql,'是否常规','0') /**/
                            SET @rsql=REPLACE (@rsql,'是否启用','1') /**/

                            SET @dropstr = 'IF EXISTS (SELECT * FROM SYSOBJECTS WHERE NAME = ''PK9_' + @PatrolPlanName + '_NormalTask' + ''') DROP PROCEDURE  PK9_' + @PatrolPlanName + '_NormalTask' + CHAR(10) + CHAR(13)  /**/
                            exec(@dropstr) /**/

                            SET @execstr = '' /**/
                            SET @execstr = @execstr + 'CREATE PROCEDURE PK9_'+@PatrolPlanName + '_NormalTask '  + CHAR(10) + CHAR(13)  /**/
                            SET @execstr = @execstr + 'AS ' + CHAR(10) + CHAR(13)  /**/
                            SET @execstr = @execstr + ' BEGIN ' + CHAR(10) + CHAR(13) /**/
                            IF(@areaType = 0)
	                            BEGIN
		                            SET @execstr = @execstr + ' insert into ' + @PatrolPlanName + '(' + @bsql + ')' + 'select ' + @rsql + ' from ' + @PatrolPlanName + ' where 是否启用=1 and 是否常规=1 and 计划开始时间<=getdate()' + CHAR(10) + CHAR(13) /**/
	                            END
                            ELSE
	                            BEGIN
		                            SET @rsql = REPLACE(@rsql,'常规分配','''常规分配''')
		                            SET @execstr = @execstr + 'DECLARE @LINEPLANID integer' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + 'DECLARE LINEPLAN_cursor CURSOR FOR' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + 'SELECT ID from  ' + @PatrolPlanName + '  where 是否常规=1 and 是否启用=1 and 计划开始时间<=getdate()' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + 'OPEN LINEPLAN_cursor'  + CHAR(10) + CHAR(13)
		
		                            SET @execstr = @execstr + 'FETCH NEXT FROM LINEPLAN_cursor INTO @LINEPLANID' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + 'WHILE(@@FETCH_STATUS <> -1) ' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + 'BEGIN' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	DECLARE @LINPEPLANNEWID integer' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + 'exec('' insert into '+@PatrolPlanName+'(' + @bsql + ')' + 'select ' + @rsql + ' from ' + @PatrolPlanName + ' where ID=''+@LINEPLANID+'''')' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + 'SELECT @LINPEPLANNEWID=@@identity'+ CHAR(10) + CHAR(13)
			
		                            SET @execstr = @execstr + '	DECLARE @csql  varchar(4000)' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	DECLARE @dsql varchar(4000)' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	DECLARE @cn varchar(128)' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	DECLARE cns_cursor CURSOR FOR' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '		SELECT A.NAME AS 列名 FROM SYSCOLUMNS A JOIN SYSOBJECTS B ON A.ID = B.ID JOIN SYSTYPES C ON A.XTYPE=C.XTYPE WHERE B.NAME = ''LINEPOINTS'' ORDER BY COLORDER ASC' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	OPEN cns_cursor' + CHAR(10) + CHAR(13)
			
		                            SET @execstr = @execstr + '	FETCH NEXT FROM cns_cursor INTO @cn' + CHAR(10) + CHAR(13)
			
		                            SET @execstr = @execstr + '	SET @csql = ''''' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	SET @dsql = ''''' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	WHILE(@@FETCH_STATUS <> -1) ' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	BEGIN' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '		IF(@@FETCH_STATUS <> -2)' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '		BEGIN ' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '			IF(@cn <> ''ID'') ' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '				BEGIN ' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '					SET @dsql = @dsql + @cn ' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '					SET @dsql = @dsql + '','' ' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '				END ' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '		END ' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	FETCH NEXT FROM cns_cursor INTO @cn' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	END' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + ' CLOSE cns_cursor '+ CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + ' DEALLOCATE cns_cursor'+ CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	SET @dsql = substring(@dsql,0,len(@dsql))' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	SET @csql = REPLACE(@dsql,''计划ID'',@LINPEPLANNEWID)' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	SET @csql = REPLACE(@csql,''是否已到位'',0)' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	SET @csql = REPLACE(@csql,''到位时间'',''NULL'')' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	SET @csql = REPLACE(@csql,''是否已超时'',0)	'		 + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + ' DECLARE @sqlstr varchar(4000)'+ CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	SET @sqlstr=''insert into linepoints('' + @dsql + '') select '' + @csql + '' from linepoints where 计划ID='' + CONVERT(VARCHAR,@LINEPLANID)' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + ' EXEC(@sqlstr)'+ CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + '	FETCH NEXT FROM LINEPLAN_cursor INTO @LINEPLANID' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + 'END' + CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + ' CLOSE LINEPLAN_cursor '+ CHAR(10) + CHAR(13)
		                            SET @execstr = @execstr + ' DEALLOCATE LINEPLAN_cursor'+ CHAR(10) + CHAR(13)
	                            END

                            SET @execstr = @execstr + ' end' /**/ + CHAR(10) + CHAR(13)
                            exec(@execstr) /**/
                            DECLARE @jobid uniqueidentifier, @jobname sysname /**/
                            SET @jobname = N'ADD_PATROL_PLAN_'+@PatrolPlanName + '_NormalTask' /**/

                            IF EXISTS(SELECT * FROM msdb.dbo.sysjobs WHERE name=@jobname) /**/
                            EXEC msdb.dbo.sp_delete_job @job_name=@jobname /**/

                            EXEC msdb.dbo.sp_add_job /**/
                            @job_name = @jobname, /**/
                            @job_id = @jobid OUTPUT /**/

                            /*定义作业步骤 */
                            DECLARE @sql varchar(4000),@dbname sysname 
                            /*拼接操作字符串 */

                            SELECT @dbname=DB_NAME(),  /*作业步骤在当前数据库中执行 */
                            @sql='EXEC PK9_' +@PatrolPlanName+'_NormalTask'   /*一般定义的是使用TSQL处理的作业,这里定义要执行的Transact-SQL语句 */
                            EXEC msdb.dbo.sp_add_jobstep 
                            @job_id = @jobid, 
                            @step_name = N'生成每日巡检计划', 
                            @subsystem = 'TSQL', /*步骤的类型,一般为TSQL */
                            @database_name=@dbname, 
                            @command = @sql 

                            /*创建调度(使用后面专门定义的几种作业调度模板) */
                            EXEC msdb.dbo.sp_add_jobschedule 
                            @job_id = @jobid, 
                            @name = N'生成计划', 
                            @freq_type=4,                /*每天 */
                            @freq_interval=1,            /*指定每多少天发生一次,这里是1天.*/ 
                            @freq_subday_type=0x1,       /*重复方式,0x1=在指定的时间,0x4=多少分钟,0x8=多少小时执行一次 */
                            @freq_subday_interval=1,     /*重复周期数,这里每小时执行一次 */
                            @active_start_date = NULL,   /*作业执行的开始日期,为NULL时表示当前日期,格式为YYYYMMDD */
                            @active_end_date = 99991231, /*作业执行的停止日期,默认为99991231,格式为YYYYMMDD */
                            @active_start_time = 000100, /*作业执行的开始时间,格式为HHMMSS */
                            @active_end_time = 235959    /*作业执行的停止时间,格式为HHMMSS */

                            CLOSE columns_cursor 
                            DEALLOCATE columns_cursor;";

                // After recreating PK9_<name>_NormalTask, the script deletes any job named
                // ADD_PATROL_PLAN_<name>_NormalTask and creates it again with one T-SQL step that
                // runs the procedure in the current database. The job is scheduled daily from
                // 00:01:00. The script ends by closing and deallocating columns_cursor, which
                // stays open until then.
                sql = sql + sqltemp;

                // This job name must match the @jobname built in the script above.
                // sp_add_jobserver targets the job at the local server (@@servername), and SQL
                // Server Agent runs only jobs that have a target server.
                string sqltempend = "declare @svrnm varchar(30);select @svrnm = @@servername ;EXEC msdb.dbo.sp_add_jobserver @job_name = 'ADD_PATROL_PLAN_" + newTypeName + "_NormalTask', @server_name = @svrnm";
                sql = sql + sqltempend;
            }
            // The whole batch goes to the database in one GetOpeResult call, and its return value
            // is passed back unchanged.
            i = GetOpeResult(sql);
            return i;
        }

        /// <summary>
        /// 生成反馈字段的数据库类型描述
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetFeedBackColumnDBProperty(FeedBackRow row)
        {
            string sResult = string.Empty;
            try
            {
                string sDataType = "";
                // bool is stored as int. An unlisted type leaves the type empty, so {Word=Note,
                // DataType=date} yields "Note  NULL". These columns are always nullable, whatever
                // CanBeNull holds.
                switch (row.DataType)
                {
                    case "string": sDataType = "varchar(256)"; break;
                    case "int": sDataType = "int"; break;
                    case "double": sDataType = "decimal(18,3)"; break;
                    case "bool": sDataType = "int"; break;
                    case "image": sDataType = "image"; break;
                }
                return sResult + row.Word + " " + sDataType + " NULL";
            }
            catch
            {
                // A null row makes the member access throw, which ends up here as an empty
                // definition.
                return "";
            }
        }

        /// <summary>
        /// 生成附加字段列的数据库类型描述
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        private string GetColumnDBProperty(TableColumn column)
        {
            string sResult = string.Empty;
            // Builds Name, DataType, Length (blank when null), NULL or NOT NULL, and an optional
            // DEFAULT clause, ending in a semicolon and newline. For Grade, int, no length, not
            // nullable, default 0, the result is "Grade int   NOT NULL DEFAULT ((0));" plus a
            // newline. Only a DataType of exactly varchar gets its default quoted; every other
            // default is inserted as written.
            try
            {
                ////SQLSERVER使用下面的SQL
                sResult = sResult + column.Name + " " + column.DataType + " " + (column.Length == null ? "" : column.Length) + " " + (column.CanBeNull ? " NULL " : " NOT NULL ") + (string.IsNullOrEmpty(column.DefaultValue) ? ";\n" : (column.DataType == "varchar" ? "DEFAULT (('" + column.DefaultValue + "'));\n" : "DEFAULT ((" + column.DefaultValue + "));\n"));
            }
            catch
            {
                sResult = "";
            }
            return sResult;
        }
        /// <summary>
        /// 生成ORACLE的数据类型
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        private void GetOracleDBType(TableColumn column)
        {
            // Rewrites DataType in place, matching case-insensitively. decimal becomes number and
            // also has its Length cleared, and unlisted types stay as they are. DataType must not
            // be null, or ToLower throws.
            switch (column.DataType.ToLower())
            {
                case "varchar": column.DataType = "varchar2"; break;
                case "int": column.DataType = "integer"; break;
                case "decimal":
                    column.DataType = "number";
                    column.Length = null;
                    break;
                case "smallint": column.DataType = "integer"; break;
                case "text": column.DataType = "clob"; break;
                case "image": column.DataType = "blob"; break;
                case "datetime": column.DataType = "date"; break;
            }
        }

        /// <summary>
        /// 获取计划表的元数据列表 - PK9_GetMetaType
        /// </summary>
        /// <returns>计划表元数据列表</returns>
        public List<K9PatrolMetaType> GetPatrolMetaTypes()
        {
            // The list is filled row by row and returned even when the procedure yields no table
            // or no rows.
            List<K9PatrolMetaType> list = new List<K9PatrolMetaType>();
            try
            {
                // Each row of the first result table from PK9_GetMetaType becomes one
                // K9PatrolMetaType, so the column names read below must match what that procedure
                // returns.
                DataSet ds = DBUtility.SqlHelper.ExecuteDataSet(DBUtility.SqlHelper.ConnectionStringLocalTransaction, System.Data.CommandType.StoredProcedure, "PK9_GetMetaType", null);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (System.Data.DataRow row in ds.Tables[0].Rows)
                    {
                        K9PatrolMetaType meta = new K9PatrolMetaType();
                        meta.MtID = Convert.ToInt32(row["ID"]);
                        meta.MetaTypeName = Convert.ToString(row["计划表名"]);
                        meta.MetaTypeAlias = Convert.ToString(row["计划别名"]);
                        meta.MtParentTypeName = Convert.ToString(row["父类表名"]);
                        meta.HasChildren = Convert.ToBoolean(row["有无子类"]);
                        meta.Equipment = Convert.ToString(row["设备类型"]);
                        meta.LayerID = Convert.ToInt32(row["设备图层"]);
                        meta.MetaDataBaseType = Convert.ToString(row["区域类型"]);
                        meta.NeedFeedBack = Convert.ToBoolean(row["是否需反馈"]);
                        meta.DataBase = Convert.ToString(row["db"]);
                        meta.DBOwner = Convert.ToString(row["owner"]);
                        meta.DBUser = Convert.ToString(row["DATABASEUSER"]);

                        //是否分组是可选的，列存储中可以为空
                        meta.SupportGroup = Convert.ToBoolean(row["是否分组"] is DBNull ? false : row["是否分组"]);

                        list.Add(meta);
                    }
                }
            }
            catch
            {
                // Any failure, such as a database error or a missing or unconvertible column, is
                // swallowed. The caller gets the types mapped before the failing row, possibly
                // none, with no sign of the error.
                ;
            }
            return list;
        }

        /// <summary>
        /// 获取表格列列表 - PK9_GetBaseTableColumn
        /// </summary>
        /// <returns>表格列类型列表</returns>
        public List<TableColumn> GetTableColumns(string tableName)
        {
            List<TableColumn> list = new List<TableColumn>();
            try
            {
                SqlParameter[] sParms = new SqlParameter[]{
                    new SqlParameter("@tableName",System.Data.SqlDbType.VarChar,50)
                };
                // The parameter is declared VarChar(50), so a longer table name is sent truncated
                // to 50 characters.
                sParms[0].Value = tableName;
                DataSet ds = DBUtility.SqlHelper.ExecuteDataSet(DBUtility.SqlHelper.ConnectionStringLocalTransaction, System.Data.CommandType.StoredProcedure, "PK9_GetBaseTableColumn", sParms);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (System.Data.DataRow row in ds.Tables[0].Rows)
                    {
                        // ID is left out, just as the generated copy script skips ID. Only Name,
                        // DataType and CanBeNull are filled, so Length and DefaultValue keep their
                        // defaults.
                        if (Convert.ToString(row["列名"]) == "ID") continue;
                        TableColumn column = new TableColumn();
                        column.Name = Convert.ToString(row["列名"]);
                        column.DataType = Convert.ToString(row["类型"]);
                        column.CanBeNull = Convert.ToBoolean(row["可为空"]);
                        list.Add(column);
                    }
                }
            }
            catch
            {
                // Errors are swallowed as in GetPatrolMetaTypes, leaving a partial or empty list.
                ;
            }
            return list;
        }
    }
}
