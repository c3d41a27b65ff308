/*
 * Creates missing tables and adds missing columns in the workflow database. Each step first
 * queries SQL Server's catalog and changes the schema only when that query counts zero, so the
 * method can run at every start without repeating work. Every step runs only when
 * ConnectionStringManager.WorkflowDbType equals DataBaseType.SQLSERVER. All queries and changes go
 * through DataBaseHelper.ExecuteScalar and ExecuteNonQuery, and counts are read with DBTool.ToInt.
 * One try block wraps the whole sequence, so the first failing step ends the run and only its
 * message is logged, while changes made by earlier steps stay in place.
 */
using System;
using System.Linq;

namespace CityServer.Lawer
{
    public class DataBaseManager
    {
        /// <summary>
        /// Steps run in a fixed order: flow_users columns, the role-menu link table, the three
        /// layer-role tables, the mobile metadata table, the recovery table, the work-order
        /// integration table, the login record table, and the two CAD export tables. Because of the
        /// single catch, an exception in one step skips every step after it.
        /// </summary>
        public static void CheckWorkflowDataBaseV3()
        {
            try
            {

                #region 增加新字段
                // Each flow_users column is looked up by name in sys.columns for the table's
                // object_id, and a count of 0 means the column is missing. If flow_users itself
                // does not exist, OBJECT_ID yields NULL, the count is 0 and the ALTER throws,
                // which the outer catch logs before any later step runs.
                if (ConnectionStringManager.WorkflowDbType == DataBaseType.SQLSERVER)
                {
                    string sql = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='token'";
                    // When token already exists, the count is 1 and the ALTER is skipped. On a
                    // database without it, the count is 0 and the column is added as a nullable
                    // varchar(50), so existing rows get NULL.
                    int num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));

                    //如果不存在就新增
                    if (num == 0)
                    {
                        sql = "alter table [dbo].[flow_users] add token varchar(50)";
                        DataBaseHelper.ExecuteNonQuery(sql);
                    }

                    sql = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='tokenexpiration'";
                    num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));

                    //如果不存在就新增
                    if (num == 0)
                    {
                        sql = "alter table [dbo].[flow_users] add tokenexpiration float";
                        DataBaseHelper.ExecuteNonQuery(sql);
                    }

                    sql = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='ddid'";
                    num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));

                    //如果不存在就新增
                    if (num == 0)
                    {
                        sql = "alter table [dbo].[flow_users] add ddid varchar(50)";
                        DataBaseHelper.ExecuteNonQuery(sql);
                    }

                    sql = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='wxid'";
                    num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));

                    //如果不存在就新增
                    if (num == 0)
                    {
                        sql = "alter table [dbo].[flow_users] add wxid varchar(50)";
                        DataBaseHelper.ExecuteNonQuery(sql);
                    }

                    sql = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name='mark'";
                    num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));

                    //如果不存在就新增
                    if (num == 0)
                    {
                        sql = "alter table [dbo].[flow_users] add mark varchar(50)";
                        DataBaseHelper.ExecuteNonQuery(sql);
                    }

                    sql = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[flow_users]') and name = '状态'";
                    num = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));

                    //如果不存在就新增
                    if (num == 0)
                    {
                        // Adding a NOT NULL column to a table that may already hold rows needs the
                        // DEFAULT. SQL Server writes '正常' into every existing row; without a
                        // default, the ALTER fails on a non-empty table.
                        sql = "alter table [dbo].[flow_users] add 状态 varchar(50) default '正常' not null";
                        DataBaseHelper.ExecuteNonQuery(sql);
                    }
                }

                #endregion

                #region 角色菜单的中间表
                // num2 and num3 only carry one catalog count at a time, and each block assigns
                // them before testing them.
                int num2;
                if (ConnectionStringManager.WorkflowDbType == DataBaseType.SQLSERVER)
                {
                    // Tables are found in dbo.sysobjects with OBJECTPROPERTY IsUserTable = 1, so
                    // only a user table of that name counts as present.
                    string sql2 = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[CIVROLEMENU]') and OBJECTPROPERTY(id,N'IsUserTable')=1";

                    //如果不存在就新增
                    num2 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql2));
                    if (num2 == 0)
                    {
                        // Both int columns are nullable and the table has no key, so the same role
                        // and menu pair can be stored more than once.
                        sql2 = "create table CIVROLEMENU(角色ID int, 菜单ID int)";
                        DataBaseHelper.ExecuteNonQuery(sql2);
                    }
                }
                #endregion

                #region 图层配置表单
                int num3;
                if (ConnectionStringManager.WorkflowDbType == DataBaseType.SQLSERVER)
                {
                    string sql3 = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[LayerRole_Info]') and OBJECTPROPERTY(id,N'IsUserTable')=1";
                    num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql3));
                    if (num3 == 0)
                    {
                        // The \r\n\t sequences only lay out the statement text. Every
                        // LayerRole_Info column is nullable.
                        sql3 = "CREATE TABLE [dbo].[LayerRole_Info](\r\n\t                            [LayerRoleID] [int] NULL,\r\n\t                            [LayerRoleName] [varchar](50) NULL,\r\n\t                            [description] [varchar](500) NULL,\r\n\t                            [visible] [varchar](50) NULL\r\n                                )";
                        DataBaseHelper.ExecuteNonQuery(sql3);
                    }
                }
                if (ConnectionStringManager.WorkflowDbType == DataBaseType.SQLSERVER)
                {
                    string sql4 = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[LayerRole_Role_Layer]') and OBJECTPROPERTY(id,N'IsUserTable')=1";
                    // The three layer-role tables are tied together only by the LayerRoleID int
                    // column they share; no foreign keys are declared between them.
                    num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql4));
                    if (num3 == 0)
                    {
                        sql4 = "CREATE TABLE [dbo].[LayerRole_Role_Layer](\r\n\t                            [LayerRoleID] [int] NULL,\r\n\t                            [MapServerName] [varchar](50) NULL,\r\n\t                            [LayerName] [varchar](50) NULL\r\n                                )";
                        DataBaseHelper.ExecuteNonQuery(sql4);
                    }
                }
                if (ConnectionStringManager.WorkflowDbType == DataBaseType.SQLSERVER)
                {
                    string sql5 = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[LayerRole_User_LayerRole]') and OBJECTPROPERTY(id,N'IsUserTable')=1";
                    num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql5));
                    if (num3 == 0)
                    {
                        // Pairs a LayerRoleID with a UserID, one row per link.
                        sql5 = "CREATE TABLE [dbo].[LayerRole_User_LayerRole](\r\n\t                            [LayerRoleID] [int] NULL,\r\n\t                            [UserID] [int] NULL\r\n                                )";
                        DataBaseHelper.ExecuteNonQuery(sql5);
                    }
                }
                #endregion

                #region 手持配置表
                if (ConnectionStringManager.WorkflowDbType == DataBaseType.SQLSERVER)
                {
                    string sql6 = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[CIV_MOBILE_METADATA]') and OBJECTPROPERTY(id,N'IsUserTable')=1";
                    num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql6));
                    if (num3 == 0)
                    {
                        // ID is IDENTITY(1,1), so the server numbers rows from 1 and inserts leave
                        // that column out.
                        sql6 = "CREATE TABLE CIV_MOBILE_METADATA(ID int IDENTITY(1,1),MapName varchar(50),LayerName varchar(50),IsEquipment int,HighlightField varchar(50),FieldList varchar(2000))";
                        DataBaseHelper.ExecuteNonQuery(sql6);
                    }

                    sql6 = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[CIV_MOBILE_METADATA]') and OBJECTPROPERTY(id,N'FieldList')=1";
                    num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql6));

                    //如果不存在就新增
                    if (num3 == 0)
                    {
                        // This ALTER runs whenever the count above is 0 and sets FieldList to
                        // varchar(2000), the same width the CREATE uses, so a newly created table
                        // ends with the same definition.
                        sql6 = "alter table CIV_MOBILE_METADATA alter column FieldList varchar(2000)";
                        DataBaseHelper.ExecuteNonQuery(sql6);
                    }
                }
                #endregion

                #region 用户恢复表
                if (ConnectionStringManager.WorkflowDbType == DataBaseType.SQLSERVER)
                {
                    string sql7 = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[RecoveryUser]') and OBJECTPROPERTY(id,N'IsUserTable')=1";
                    num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql7));
                    //如果不存在就新增
                    if (num3 == 0)
                    {
                        // ID is an identity and the only NOT NULL column; every other column,
                        // including the two datetime columns, accepts NULL.
                        sql7 = "CREATE TABLE [dbo].[RECOVERYUSER](\r\n\t                            [ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t                            [用户ID] [int] NULL,\r\n\t                            [工号] [varchar](40) NULL,\r\n\t                            [名称] [varchar](64) NULL,\r\n\t                            [机构ID] [int] NULL,\r\n\t                            [机构名称] [varchar](64) NULL,\r\n\t                            [用户信息] [varchar](2000) NULL,\r\n\t                            [隐藏] [int] NULL,\r\n\t                            [插入时间] [datetime] NULL,\r\n\t                            [已恢复] [int] NULL,\r\n\t                            [恢复时间] [datetime] NULL\r\n                                )";
                        DataBaseHelper.ExecuteNonQuery(sql7);
                    }
                }
                #endregion

                #region 工单功能集成配置表
                if (ConnectionStringManager.WorkflowDbType == DataBaseType.SQLSERVER)
                {
                    string sql8 = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[工单功能集成配置表]') and OBJECTPROPERTY(id,N'IsUserTable')=1";
                    //如果不存在就新增
                    num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql8));
                    if (num3 == 0)
                    {
                        // ID here is a bigint identity, unlike the int identities of the other
                        // created tables.
                        sql8 = "CREATE TABLE [dbo].[工单功能集成配置表](\r\n\t                            [ID] [bigint] IDENTITY(1,1) NOT NULL,\r\n\t                            [组名] [varchar](50) NULL,\r\n\t                            [标签名称] [varchar](100) NULL,\r\n\t                            [视图模块] [varchar](200) NULL,\r\n\t                            [显示顺序] [int] NULL)";
                        DataBaseHelper.ExecuteNonQuery(sql8);
                    }
                }
                #endregion

                #region 用户登录记录表
                if (ConnectionStringManager.WorkflowDbType == DataBaseType.SQLSERVER)
                {
                    string sql9 = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[用户登录记录表]') and OBJECTPROPERTY(id,N'IsUserTable')=1";
                    //如果不存在就新增
                    num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql9));
                    if (num3 == 0)
                    {
                        // Verbatim string, so its line breaks and indentation are part of the SQL
                        // text, where the server reads them as whitespace.
                        sql9 = @"create table 用户登录记录表(ID int identity(1,1) not null,
                                用户登录名 varchar(50) null,
                                用户名 varchar(50) null,
                                系统类型 varchar(50) null,
                                终端 varchar(50) null,
                                IP varchar(50) null,
                                登录时间 datetime null)";

                        DataBaseHelper.ExecuteNonQuery(sql9);
                    }
                }
                #endregion

                #region 导出CAD权限
                if (ConnectionStringManager.WorkflowDbType == DataBaseType.SQLSERVER)
                {
                    string sql10 = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[导出CAD权限表]') and OBJECTPROPERTY(id,N'IsUserTable')=1";
                    //如果不存在就新增
                    num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql10));
                    if (num3 == 0)
                    {
                        // Each row holds a user ID, an IP and a float 面积; all three columns are
                        // nullable.
                        sql10 = "CREATE TABLE [dbo].[导出CAD权限表](\r\n\t                            [用户ID] [int] NULL,\r\n\t                            [IP] [varchar](50) NULL,\r\n\t                            [面积] [float] NULL\r\n                                )";
                        DataBaseHelper.ExecuteNonQuery(sql10);
                    }
                }
                #endregion
                // The CAD record table is handled in one of two ways: it is created whole when
                // missing, or, when it already exists, its columns are checked one by one in the
                // else branch.
                if (ConnectionStringManager.WorkflowDbType == DataBaseType.SQLSERVER)
                {
                    string sql11 = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[导出CAD记录表]') and OBJECTPROPERTY(id,N'IsUserTable')=1";
                    //如果不存在就新增
                    num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql11));
                    if (num3 == 0)
                    {
                        // A freshly created table already has every column the else branch adds,
                        // so no column checks follow the CREATE.
                        sql11 = "CREATE TABLE [dbo].[导出CAD记录表](\r\n\t                            [ID] [int] IDENTITY(1,1) NOT NULL,\r\n\t                            [用户ID] [int] NOT NULL,\r\n\t                            [导出时间] [datetime] NOT NULL,\r\n\t                            [地图服务名] [varchar](50) NOT NULL,\r\n                                [导出图层] [varchar](500) NOT NULL,\r\n\t                            [范围] [varchar](300) NOT NULL,\r\n\t                            [文件名] [varchar](300) NOT NULL,\r\n                                [接收人] [varchar](50) NULL,\r\n                                [接收人部门] [varchar](50) NULL,\r\n                                [接收人电话] [varchar](50) NULL,\r\n                                [用途] [varchar](300) NULL,\r\n                                [IP地址] [varchar](50) NULL\r\n                                )";
                        DataBaseHelper.ExecuteNonQuery(sql11);
   
                    }
                    else
                    {
  
                        // The columns added below are nullable, so existing rows get NULL; only
                        // 导出图层 is NOT NULL.
                        sql11 = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[导出CAD记录表]') and name='接收人'";
                        num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql11));

                        //如果不存在就新增
                        if (num3 == 0)
                        {
                            sql11 = "alter table [dbo].[导出CAD记录表] add 接收人 varchar(50)";
                            DataBaseHelper.ExecuteNonQuery(sql11);
                        }


                        sql11 = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[导出CAD记录表]') and name='接收人部门'";
                        num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql11));

                        //如果不存在就新增
                        if (num3 == 0)
                        {
                            sql11 = "alter table [dbo].[导出CAD记录表] add 接收人部门 varchar(50)";
                            DataBaseHelper.ExecuteNonQuery(sql11);
                        }

                        sql11 = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[导出CAD记录表]') and name='接收人电话'";
                        num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql11));

                        //如果不存在就新增
                        if (num3 == 0)
                        {
                            sql11 = "alter table [dbo].[导出CAD记录表] add 接收人电话 varchar(50)";
                            DataBaseHelper.ExecuteNonQuery(sql11);
                        }

                        sql11 = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[导出CAD记录表]') and name='用途'";
                        num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql11));

                        //如果不存在就新增
                        if (num3 == 0)
                        {
                            sql11 = "alter table [dbo].[导出CAD记录表] add 用途 varchar(300)";
                            DataBaseHelper.ExecuteNonQuery(sql11);
                        }

                        sql11 = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[导出CAD记录表]') and name='IP地址'";
                        num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql11));

                        //如果不存在就新增
                        if (num3 == 0)
                        {
                            sql11 = "alter table [dbo].[导出CAD记录表] add IP地址 varchar(50)";
                            DataBaseHelper.ExecuteNonQuery(sql11);
                        }

                        sql11 = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[导出CAD记录表]') and name='导出图层'";
                        num3 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql11));

                        //如果不存在就新增
                        if (num3 == 0)
                        {
                            // This column is NOT NULL, as in the CREATE above, so the default ''
                            // is needed for the ALTER to succeed on a table that has rows, and
                            // existing rows receive ''.
                            sql11 = "alter table [dbo].[导出CAD记录表] add 导出图层 [varchar](500) NOT NULL default ''";
                            DataBaseHelper.ExecuteNonQuery(sql11);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message text is logged, under "CheckDB" and "Lawer"; the method then
                // returns normally, so the call itself gives no sign of whether every step ran.
                CityServer.LogManager.Logger.Append("CheckDB", "Lawer", 1.0, "err", ex.Message, "");
            }
        }
    }
}
