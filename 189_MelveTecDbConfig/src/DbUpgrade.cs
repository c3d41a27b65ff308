/*
 * Brings a database schema up to version 20 and reports how the stored schema version compares
 * with the one this code expects. The version lives as option Version in section System, read and
 * written through an FwSetting built over the DbBaseSimple given to the constructor. Run makes
 * sure the config table exists, then calls the top step method. Every step from 2 upward returns
 * at once if the stored version already reaches its number; otherwise it first calls the step
 * below it, so the steps apply bottom-up. Each step then issues Oracle or SQL Server 2000 DDL and
 * stamps its own number.
 */
using System;
using System.Data;
using MelveTec.DBBase;


namespace MelveTec.DbConfig
{
    /// <summary>
    /// Keeps no schema version in memory. The stored version is re-read from the database on every
    /// check, so each step sees the number just written by the step below it.
    /// </summary>
    public class DbUpgrade
    {
        /// <summary>
        /// 版本号更改
        /// </summary>
        private const int currentEdtion = 20;
        /// <summary>
        /// Config-table accessor built over m_dbOper in the constructor. It supplies the stored
        /// version, the database type and table-existence tests, and through GetDbOper it gives the
        /// object that runs every SQL statement here.
        /// </summary>
        private FwSetting m_cfg = null;
        //数据库操作对象
        private DbBaseSimple m_dbOper = null;
        public DbUpgrade(DbBaseSimple _dbObj)
        {
            // Both fields are set only here and never reassigned, so one instance works against a
            // single database for its whole life.
            m_dbOper = _dbObj;
            // Built after m_dbOper is stored, because it takes that same object.
            m_cfg = new FwSetting(m_dbOper);

        }
        /// <summary>
        /// Apart from creating the config table, this changes nothing. Example with currentEdtion
        /// 20: a stored 20 gives VersionMatch, 21 gives ApplicationNeedUpgrad, and 19 or a missing
        /// value (read as 0) gives DBNeedUpgrade.
        /// </summary>
        public DbUpgradeResult CheckVerson()
        {
            // The config table must exist before GetOption can read the version from it. The
            // return value is not checked here, so the comparison goes ahead whatever this call
            // reports.
            m_cfg.CreateConfigTable();
            // GetSystemVersion queries the database on each call, so the stored value is read once
            // for this comparison and again for the next one.
            if (GetSystemVersion() == currentEdtion)
                return DbUpgradeResult.VersionMatch;
            // A database stamped above currentEdtion was upgraded by code that knows more steps
            // than this class has.
            if (GetSystemVersion() > currentEdtion)
                return DbUpgradeResult.ApplicationNeedUpgrad;
            // Reached for any stored value below currentEdtion, including 0 for a database that
            // was never stamped.
            return DbUpgradeResult.DBNeedUpgrade;

        }

        /// <summary>
        /// Returns UpgradeFailure only when creating the config table reports it. UpdateTo20From19
        /// returns true on every path shown, so a failure inside the step chain can only leave Run
        /// as an exception, for example the ApplicationException from step 2.
        /// </summary>
        public DbUpgradeResult Run()
        {
            // Done first because every step reads and writes the version through the config table.
            if (m_cfg.CreateConfigTable() == DbUpgradeResult.UpgradeFailure)
                return DbUpgradeResult.UpgradeFailure;
            // Calling only the top step is enough. It walks down to the first step that the stored
            // version has not reached, then applies every step from there upward.
            if (UpdateTo20From19())
                return DbUpgradeResult.UpgradeSuccess;
            else return DbUpgradeResult.UpgradeFailure;
        }


        /// <summary>
        /// 得到当前版本号
        /// </summary>
        /// <returns></returns>
        private int GetSystemVersion()
        {
            // Section System, key Version. SetSystemVersion writes the same pair.
            string str = m_cfg.GetOption("System", "Version");
            // No stored value is treated as version 0, so every step runs, each guarded by its own
            // existence checks.
            if (string.IsNullOrEmpty(str))
                return 0;
            else
            {
                // Stays 0 if parsing fails, because TryParse writes 0 to its out argument on
                // failure.
                int nRead = 0;
                // Examples: "19" gives 19, while "v19" or "99999999999" (outside the int range)
                // give 0. A 0 sends the chain back to step 1.
                int.TryParse(str, out nRead);
                return nRead;
            }
        }
        /// <summary>
        /// 设置数据库版本信息
        /// </summary>
        /// <param name="nVer"></param>
        private bool SetSystemVersion(int nVer)
        {
            // Stored as decimal text, which is the form GetSystemVersion parses back.
            m_cfg.SetOption("System", "Version", nVer.ToString());
            // Always true. Every caller in this class ignores the result.
            return true;
        }
        /// <summary>
        /// 向指定的数据库表中添加字段
        /// </summary>
        /// <param name="strTblName">数据库表名</param>
        /// <param name="strFldName">字段名</param>
        /// <param name="strFldDes">字段格式定义</param>
        /// <returns></returns>
        private bool AddFldToTbl(string strTblName, string strFldName, string strFldDes)
        {
            // The condition 1>2 is never true, so the query returns no rows, but the DataTable
            // still carries the table's column list.
            string strSql = "select * from " + m_dbOper.GetTblName(strTblName) + "  where 1>2";   //只取表结构
            // The query runs through m_cfg's operator, while the table name comes from m_dbOper.
            DataTable dt = m_cfg.GetDbOper().GetDataTable(strSql);

            // Skipping an existing column lets a step run again without an ALTER error, for
            // example after a step was interrupted before its version was stamped.
            if (dt.Columns.IndexOf(strFldName) == -1)  //没有此字段
            {
                // The field name is double-quoted, which lets the Chinese column names used by the
                // flow-node steps pass as identifiers. On Oracle a quoted name also keeps its
                // exact case. strFldDes supplies the type and any default, for example "int
                // default(0)".
                strSql = "alter table " + m_dbOper.GetTblName(strTblName) + " add  \"" + strFldName + "\" " + strFldDes;
                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            // Returns true whether or not a column was added.
            return true;
        }

        /// <summary>
        /// Mirrors AddFldToTbl. It reads the column list the same way and drops the column only if
        /// it is present, so dropping an absent column does nothing.
        /// </summary>
        private bool DropFldFromTbl(string strTblName, string strFldName)
        {
            string strSql = "select * from " + m_dbOper.GetTblName(strTblName) + "  where 1>2";   //只取表结构
            DataTable dt = m_cfg.GetDbOper().GetDataTable(strSql);

            // IndexOf gives -1 when the column is absent, so only a found column goes on to the
            // ALTER.
            if (dt.Columns.IndexOf(strFldName) > -1)  //有此字段
            {
                // The column name goes in unquoted here, so the database matches it by its normal
                // identifier rules.
                strSql = "alter table " + m_dbOper.GetTblName(strTblName) + " DROP COLUMN " + strFldName ;
                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            // Returns true whether or not a column was dropped.
            return true;
        }
        /// <summary>
        /// 将系统从版本0升到1(v8）
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo1From0()
        {
            // The first step has no lower step to call, so this guard alone makes it a no-op once
            // version 1 is stamped.
            if (GetSystemVersion() >= 1)
                return true;
            // 流程设置中增加时限功能：限时提醒＋最少时限
            AddFldToTbl("flownode", "限时提醒", "varchar(255)");
            AddFldToTbl("flownode", "最短时限", "varchar(255)");
            // Stamped only after both columns exist. If AddFldToTbl throws, the version stays at 0
            // and the step is retried on the next run.
            SetSystemVersion(1);
            return true;

        }

        /// <summary>
        ///  将系统从版本1升到2
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo2From1()
        {
            // This is the pattern shared by every later step: return when the stored version
            // already reaches this step's number, otherwise bring the schema to the previous
            // version first.
            if (GetSystemVersion() >= 2)
                return true;
            // Runs step 1 first, so the stored version is at least 1 before step 2 changes
            // anything.
            UpdateTo1From0();

            // Added before the type check, so this column is created even on a database type that
            // then makes the step throw.
            AddFldToTbl("Landflowglob", "DECIDEINFO", "varchar(255)");
            // 检查数据库类型
            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // The two report columns are number(10) on Oracle and int on SQL Server.
                AddFldToTbl(m_dbOper.GetTblName("landflowglob"), "决定异常", "number(10)");  // 决定异常表格报表项
                AddFldToTbl(m_dbOper.GetTblName("landflowglob"), "收费异常", "number(10)");     //收费异常表格报表项
            }
            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                AddFldToTbl("landflowglob", "决定异常", "int");  // 决定异常表格报表项
                AddFldToTbl("landflowglob", "收费异常", "int");     //收费异常表格报表项
            }
            else
                throw new ApplicationException("不支持的数据库类型");

            //更新版本完成
            SetSystemVersion(2);
            // Reached only for Oracle or SQL Server, after both report columns and version 2 are
            // in place.
            return true;
        }

        /// <summary>
        /// 将系统从版本2升到3
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo3From2()
        {
            // Returns before touching the schema once version 3 or higher is stored.
            if (GetSystemVersion() >= 3)
                return true;
            UpdateTo2From1();
            // Filled by one of the two branches below with that database's CREATE TABLE text.
            string strSql = "";

            // Only the statement text depends on the database type. The existence check and the
            // execution below are shared by both.
            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // The Oracle text uses NUMBER, NVARCHAR2 and VARCHAR2 types.
                strSql = " CREATE TABLE CASEEXCEPTIONHANDLE("  +
                           " ID0  NUMBER NOT NULL, " +
                           " EVENT NVARCHAR2(50) NOT NULL, " +
                           "METHOD VARCHAR2(128)  NOT NULL,  " +
                           "TIMES  NUMBER NOT NULL)";
            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                // The SQL Server text declares the same four NOT NULL columns with int, NVARCHAR
                // and VARCHAR.
                strSql = " CREATE TABLE CASEEXCEPTIONHANDLE(" +
                        " ID0  int NOT NULL, " +
                        "  EVENT NVARCHAR(50) NOT NULL, " +
                        " METHOD VARCHAR(128)  NOT NULL,  " +
                        " TIMES  int NOT NULL)";
            }
            // The table is created only when missing, so re-running the step after a stop between
            // creation and SetSystemVersion does not try to create it twice.
            if (!m_cfg.TestOneTableExist("CASEEXCEPTIONHANDLE"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            // Stamped whether the table was created now or already existed.
            SetSystemVersion(3);

            return true;
        }

        /// <summary>
        /// 将系统从版本3升到4
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo4From3()
        {
            if (GetSystemVersion() >= 4)
                return true;
            // Ensures version 3 first, so the tables of steps 1 to 3 are in place before these are
            // added.
            UpdateTo3From2();
            string strSql = "", strSql2 = "";

            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // Oracle declares the primary key as a table constraint on the quoted ID0, and
                // STATE defaults to 0.
                strSql = " CREATE TABLE FLOW_CASEMEETING(" + " ID0  NUMBER NOT NULL, " +
                 " CASENO VARCHAR2(250) " + //规划方案编号
                   ",ACTIVEID NUMBER  " + //流程编号
                    ",SUBMITUSERID NUMBER " +//审批责任人
                    ",STARTTIME DATE " +//审批开始时间
                 " ,STATE NUMBER  default (0) " + //会议状态
                  ",RESULTOPINION VARCHAR2(800)" + //会议结论
                  " ,CHARGEMANID NUMBER " +
                 ",ENDTIME DATE" +//审批截止时间
                 ",primary key (\"ID0\")) ";

                // The detail rows point to a meeting through MEETINGID0. OPINION defaults to 0.
                strSql2 = " CREATE TABLE FLOW_CASEMEETINGDETAIL(" + " ID0  NUMBER NOT NULL, " +
               " MEETINGID0 NUMBER, USERID NUMBER " +//委员用户
                 " ,OPINION NUMBER  default (0) " + //意见
                  ",OPINIONEX VARCHAR2(600)" + //会议结论
               ",UPDATETIME DATE" +//更新时间
               ",primary key (\"ID0\")) ";
            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                // The SQL Server text marks ID0 as the primary key inline and gives STATE the same
                // default of 0.
                strSql = " CREATE TABLE FLOW_CASEMEETING(" + " [ID0] [int] NOT NULL Primary key "
                + ",[CASENO] [varchar](250) "
                + ",[ACTIVEID] [int] NULL" //流程编号
                     + ",[SUBMITUSERID] [int] NULL"//审批责任人
                      + ",[STARTTIME] [datetime] NULL" //审批开始时间
                     + ",[STATE] [int] NULL DEFAULT 0" //会议状态
                     + ",[RESULTOPINION] [varchar](800) NULL," //会议结论
                    + "[CHARGEMANID] [int] NULL,"
                    + "[ENDTIME] [datetime] NULL" +//审批截止时间
               ")";
                strSql2 = " CREATE TABLE FLOW_CASEMEETINGDETAIL(" + " [ID0] [int] NOT NULL Primary key"
                + ",[MEETINGID0] [int] NULL" +//会议编号
               ",[USERID] [int] NULL" //委员用户
                     + ",[OPINION] [int] NULL DEFAULT 0" //意见
                     + ",[OPINIONEX] [varchar](600) NULL" //会议结论
                      + ",[UPDATETIME] [datetime] NULL" //更新时间
               + ")";
            }
            // Each table is tested and created separately, so if only FLOW_CASEMEETING survives
            // from an earlier partial run, just the detail table is created.
            if (!m_cfg.TestOneTableExist("FLOW_CASEMEETING"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            if (!m_cfg.TestOneTableExist("FLOW_CASEMEETINGDETAIL"))
            {
                m_cfg.GetDbOper().ExeSQL(strSql2);
            }
            // Version 4 is written only after both existence checks have run.
            SetSystemVersion(4);
            return true;
        }

        /// <summary>
        ///  将系统从版本4升到5
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo5From4()
        {
            if (GetSystemVersion() >= 5)
                return true;
            // Brings the schema to version 4 before the three personal-settings tables are
            // considered.
            UpdateTo4From3();
            string strSql = "", strSql2 = "", strSql3 = "";

            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // PERSONALSETTING is keyed by USERID, so it holds one row per user, unlike the
                // other two tables in this step, which are keyed by ID0.
                strSql = "CREATE TABLE PERSONALSETTING(" + "USERID NUMBER NOT NULL" +
                            ",THEME VARCHAR2(250)" +
                            ", SKIN VARCHAR2(250)" +
                            ",STYLE VARCHAR2(250)" +
                            ",LAYOUT VARCHAR2(250)" +
                            ",LOGINMODE VARCHAR2(250)" +
                            ", MENU VARCHAR2(250)" +
                            ", DESKTOP VARCHAR2(250)" +
                            ", DESKTOPBG VARCHAR2(250)" +
                            ", TASKBAR VARCHAR2(250)" +
                            ", MAXIM VARCHAR2(500)" +
                            ", SETTINGCOLLECTION CLOB" +
                            ",REMARK VARCHAR2(250)," +
                            "PRIMARY KEY (\"USERID\"))";

                // ORDERNUM defaults to 0. LINKPARENT is a plain number column with no constraint
                // declared.
                strSql2 = "CREATE TABLE PERSONALLINK(" + "ID0 NUMBER NOT NULL" +
                            ", USERID NUMBER" +
                            ", LINKTYPE VARCHAR2(50)" +
                            ", LINKNAME VARCHAR2(50)" +
                            ", LINKURL VARCHAR2(500)" +
                            ", LINKTAGET VARCHAR2(50)" +
                            ", LINKSTYLE VARCHAR2(500)" +
                            ", LINKTOOLTIP VARCHAR2(100)" +
                            ", LINKPARENT NUMBER" +
                            ", ORDERNUM NUMBER DEFAULT ((0)) " +
                            ",CREATETIME DATE" +
                            ",REMARK VARCHAR2(50)" +
                            ",PRIMARY KEY (\"ID0\"))";

                // Long note text goes in a CLOB on Oracle and a text column on SQL Server.
                strSql3 = "CREATE TABLE PERSONALNOTEPAD(" + "ID0 NUMBER NOT NULL" +
                           ",USERID NUMBER" +
                            ",TITLE VARCHAR2(500)" +
                            ", TAG VARCHAR2(250)" +
                            ", TXTCONTENT CLOB" +
                            ", CREATETIME DATE" +
                            ",FOLDER VARCHAR2(50)" +
                            ", REMARK VARCHAR2(50)" +
                            ",PRIMARY KEY (\"ID0\"))";
            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                // The SQL Server column lists are verbatim strings inserted into the CREATE TABLE
                // text by string.Format, so their line breaks become part of the SQL.
                strSql = string.Format("CREATE TABLE PERSONALSETTING({0})",
@"[USERID] [int] NOT NULL Primary key 
,[THEME] [varchar](250)  NULL
,[SKIN] [varchar](250)  NULL
,[STYLE] [varchar](250)  NULL
,[LAYOUT] [varchar](250)  NULL
,[LOGINMODE] [varchar](250) NULL
,[MENU] [varchar](250) NULL
,[DESKTOP] [varchar](250) NULL
,[DESKTOPBG] [varchar](250) NULL
,[TASKBAR] [varchar](250) NULL
,[MAXIM] [varchar](500) NULL
,[SETTINGCOLLECTION] [text] NULL
,[REMARK] [varchar](250) NULL");

                // Same column set as the Oracle PERSONALLINK, with ORDERNUM defaulting to 0.
                strSql2 = string.Format("CREATE TABLE PERSONALLINK({0})",
@"[ID0] [int] NOT NULL Primary key,
[USERID] [int] NULL,
[LINKTYPE] [varchar](50) NULL,
[LINKNAME] [varchar](50) NULL,
[LINKURL] [varchar](500) NULL,
[LINKTAGET] [varchar](50) NULL,
[LINKSTYLE] [varchar](500) NULL,
[LINKTOOLTIP] [varchar](100) NULL,
[LINKPARENT] [int] NULL,
[ORDERNUM] [int] NULL DEFAULT 0,
[CREATETIME] [datetime] NULL,
[REMARK] [varchar](50) NULL");

                strSql3 = string.Format("CREATE TABLE PERSONALNOTEPAD({0})",
@"[ID0] [int] NOT NULL Primary key,
[USERID] [int] NULL,
[TITLE] [varchar](500) NULL,
[TAG] [varchar](250) NULL,
[TXTCONTENT] [text] NULL,
[CREATETIME] [datetime] NULL,
[FOLDER] [varchar](50) NULL,
[REMARK] [varchar](50) NULL");
            }

            // Each of the three tables is created independently, only if absent.
            if (!m_cfg.TestOneTableExist("PERSONALSETTING"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            if (!m_cfg.TestOneTableExist("PERSONALLINK"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql2);
            }
            if (!m_cfg.TestOneTableExist("PERSONALNOTEPAD"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql3);
            }
            // Stamped after all three checks, whether or not any table was created.
            SetSystemVersion(5);
            return true;
        }

        /// <summary>
        /// 将系统从版本5升到6(v11)
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo6From5()
        {
            if (GetSystemVersion() >= 6)
                return true;
            // Brings the schema to version 5 first.
            UpdateTo5From4();
            string strSql = "", strSql2 = "", strSql3 = "";

            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // Large text columns are CLOB on Oracle but varchar(800) or varchar(500) on SQL
                // Server, so text that fits in Oracle can exceed the SQL Server columns.
                strSql = "CREATE TABLE SYSUCWIDGET(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",WNAME VARCHAR2(100)" +
                            ",WURL VARCHAR2(500)" +
                            ",WTYPE VARCHAR2(50) DEFAULT ((0)) " +
                            ",WDESCRIPTION CLOB" +
                            ",WPARAMETER VARCHAR2(500)" +
                            ",PRIMARY KEY (\"ID0\"))";

                // One row per desktop record. USERID is not declared unique here.
                strSql2 = "CREATE TABLE PERSONALDESKTOP(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",USERID NUMBER" +
                            ",UCWINDOW CLOB" +
                            ",MINWINDOW CLOB" +
                            ",SHORTCUT CLOB" +
                            ", QUICKLAUNCH CLOB" +
                            ",REMARK CLOB" +
                            ",PRIMARY KEY (\"ID0\"))";

                // MSHOW and MISMENU both default to 1.
                strSql3 = "CREATE TABLE PERSONALBOXMENU(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",USERID NUMBER" +
                            ", MNAME VARCHAR2(50)" +
                            ",MTOOLTIP VARCHAR2(100)" +
                            ", MFOCUSACTIVE CLOB" +
                            ",MREMARK CLOB" +
                            ",MURL VARCHAR2(250)" +
                            ", MSHOW NUMBER DEFAULT ((1)) " +
                            ",MISMENU NUMBER DEFAULT ((1)) " +
                            ",SEARCHEXPRESS CLOB" +
                            ",PRIMARY KEY (\"ID0\"))";
            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                // ID0 is bigint in this step's SQL Server tables, while the tables from steps 3 to
                // 5 use int.
                strSql = "CREATE TABLE SYSUCWIDGET(" + "[ID0] [bigint] NOT NULL Primary key " +
                            ",[WNAME] [varchar](100) NULL" +
                            ",[WURL] [varchar](500) NULL" +
                            ",[WTYPE] [varchar](50) NULL DEFAULT 0" +
                            ",[WDESCRIPTION] [varchar](500) NULL" +
                            ",[WPARAMETER] [varchar](500) NULL)";

                strSql2 = "CREATE TABLE PERSONALDESKTOP(" + "[ID0] [bigint] NOT NULL Primary key " +
                            ",[USERID] [int] NULL" +
                            ",[UCWINDOW] [varchar](800) NULL" +
                            ",[MINWINDOW] [varchar](800) NULL" +
                            ",[SHORTCUT] [varchar](800) NULL" +
                            ",[QUICKLAUNCH] [varchar](800) NULL" +
                            ",[REMARK] [varchar](800) NULL)";

                strSql3 = "CREATE TABLE PERSONALBOXMENU(" + "[ID0] [bigint] NOT NULL Primary key " +
                            ",[USERID] [int] NULL" +
                            ",[MNAME] [varchar](50) NULL" +
                            ",[MTOOLTIP] [varchar](100) NULL" +
                            ",[MFOCUSACTIVE] [varchar](800) NULL" +
                            ",[MREMARK] [varchar](800) NULL" +
                            ",[MURL] [varchar](250) NULL" +
                            ",[MSHOW] [int] NULL DEFAULT 1" +
                            ",[MISMENU] [int] NULL  DEFAULT 1" +
                            ",[SEARCHEXPRESS] [varchar](800) NULL)";
            }
            // Existence checks run in the same order as the statement variables: widget, desktop,
            // box menu.
            if (!m_cfg.TestOneTableExist("SYSUCWIDGET"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            if (!m_cfg.TestOneTableExist("PERSONALDESKTOP"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql2);
            }

            if (!m_cfg.TestOneTableExist("PERSONALBOXMENU"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql3);
            }
            // Version 6 is stamped after the three checks.
            SetSystemVersion(6);
            return true;
        }

        /// <summary>
        ///  将系统从版本6升到7
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo7From6()
        {
            if (GetSystemVersion() >= 7)
                return true;
            // Ensures version 6 before the help tables are added.
            UpdateTo6From5();
            string strSql = "", strSql2 = "";

            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // HHIT defaults to 0. HANSWER holds CLOB text.
                strSql = "CREATE TABLE FH_FAQ(" + "ID0 NUMBER NOT NULL ENABLE" +
                        ", HCODE VARCHAR2(50)" +
                        ", HQUESTION VARCHAR2(500)" +
                        ", HANSWER CLOB" +
                        ", HCLASS VARCHAR2(50)" +
                        ", HLEVEL VARCHAR2(50)" +
                        ", HHIT NUMBER DEFAULT ((0)) " +
                        ",HURL VARCHAR2(250)" +
                        ", HREFER VARCHAR2(250)" +
                        ",HCREATETIME DATE" +
                        ",PRIMARY KEY (\"ID0\"))";

                // FH_REMARK shares the HCODE and HCLASS column names with FH_FAQ, but no key links
                // the two tables here.
                strSql2 = "CREATE TABLE FH_REMARK(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",HCODE VARCHAR2(50)" +
                            ", HTEXT CLOB" +
                            ", HDESCRIPTION VARCHAR2(500)" +
                            ", HCLASS VARCHAR2(50)" +
                            ", HCREATETIME DATE" +
                            ", PRIMARY KEY (\"ID0\"))";
            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                // SQL Server keeps the same columns, with text in place of CLOB.
                strSql = "CREATE TABLE FH_FAQ(" + "[ID0] [int] NOT NULL Primary key" +
                            ",[HCODE] [varchar](50) NULL" +
                            ",[HQUESTION] [varchar](500) NULL" +
                            ",[HANSWER] [text] NULL" +
                            ",[HCLASS] [varchar](50) NULL" +
                            ",[HLEVEL] [varchar](50) NULL" +
                            ",[HHIT] [int] NULL DEFAULT 0" +
                            ",[HURL] [varchar](250) NULL" +
                            ",[HREFER] [varchar](250) NULL" +
                            ",[HCREATETIME] [datetime] NULL)";

                strSql2 = "CREATE TABLE FH_REMARK(" + "[ID0] [int] NOT NULL Primary key" +
                            ",[HCODE] [varchar](50) NULL" +
                            ",[HTEXT] [text] NULL" +
                            ",[HDESCRIPTION] [varchar](500) NULL" +
                            ",[HCLASS] [varchar](50) NULL" +
                            ",[HCREATETIME] [datetime] NULL)";
            }
            // Each help table is created only if it is missing.
            if (!m_cfg.TestOneTableExist("FH_FAQ"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            if (!m_cfg.TestOneTableExist("FH_REMARK"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql2);
            }
            // Stamped once both tables are confirmed or created.
            SetSystemVersion(7);
            return true;
        }

        /// <summary>
        /// 将系统从版本7升到8
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo8From7()
        {
            if (GetSystemVersion() >= 8)
                return true;
            // Ensures version 7 before the module tables are added.
            UpdateTo7From6();
            string strSql = "", strSql2 = "", strSql3 = "";

            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // The column name MODULEMAPPINIGID is created exactly as spelled, so any query on
                // it must use the same spelling.
                strSql = "CREATE TABLE SYSMODULEREG(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",MODULENAME VARCHAR2(250)" +
                            ", MODULEMAPPINIGID NUMBER" +
                            ", MODULEDEFAULTPATH VARCHAR2(500)" +
                            ", MODULEDEFAULTPAGE VARCHAR2(500)" +
                            ",REMARK VARCHAR2(500)" +
                            ",PRIMARY KEY (\"ID0\"))";

                // ATTTYPE defaults to the text AUTH on both databases.
                strSql2 = "CREATE TABLE SYSMODULEATT(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",MODULEID0 NUMBER" +
                            ", ATTNAME VARCHAR2(500)" +
                            ", ATTALIAS VARCHAR2(500)" +
                            ", ATTVALUE VARCHAR2(500)" +
                            ", ATTTYPE VARCHAR2(50) DEFAULT ('AUTH') " +
                            ",REMARK VARCHAR2(500)" +
                            ",PRIMARY KEY (\"ID0\"))";

                // SYSMODULEAUTH rows carry a group code and a user id alongside AUTHVALUE.
                strSql3 = "CREATE TABLE SYSMODULEAUTH(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",AUTHPARAID0 NUMBER" +
                            ",AUTHGROUPCODE VARCHAR2(50)" +
                            ", AUTHUSERID NUMBER" +
                            ", AUTHVALUE VARCHAR2(50)" +
                            ",REMARK VARCHAR2(50)" +
                            ",PRIMARY KEY (\"ID0\"))";
            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                strSql = "CREATE TABLE SYSMODULEREG(" + "[ID0] [int] NOT NULL Primary key" +
                            ",[MODULENAME] [varchar](250) NULL" +
                            ",[MODULEMAPPINIGID] [int] NULL" +
                            ",[MODULEDEFAULTPATH] [varchar](500) NULL" +
                            ",[MODULEDEFAULTPAGE] [varchar](500) NULL" +
                            ",[REMARK] [varchar](500) NULL)";

                strSql2 = "CREATE TABLE SYSMODULEATT(" + "[ID0] [int] NOT NULL Primary key" +
                            ",[MODULEID0] [int] NULL" +
                            ",[ATTNAME] [varchar](500) NULL" +
                            ",[ATTALIAS] [varchar](500) NULL" +
                            ",[ATTVALUE] [varchar](500) NULL" +
                            ",[ATTTYPE] [varchar](50)  DEFAULT ('AUTH')" +
                            ",[REMARK] [varchar](500) NULL)";

                strSql3 = "CREATE TABLE SYSMODULEAUTH(" + "[ID0] [int] NOT NULL Primary key" +
                            ",[AUTHPARAID0] [int] NULL" +
                            ",[AUTHGROUPCODE] [varchar](50) NULL" +
                            ",[AUTHUSERID] [int] NULL" +
                            ",[AUTHVALUE] [varchar](50) NULL" +
                            ",[REMARK] [varchar](50) NULL)";
            }
            // The three module tables are checked and created one by one.
            if (!m_cfg.TestOneTableExist("SYSMODULEREG"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            if (!m_cfg.TestOneTableExist("SYSMODULEATT"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql2);
            }
            if (!m_cfg.TestOneTableExist("SYSMODULEAUTH"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql3);
            }
            // Version 8 is written after all three checks.
            SetSystemVersion(8);
            return true;
        }

        /// <summary>
        /// 将系统从版本8升到9
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo9From8()
        {
            if (GetSystemVersion() >= 9)
                return true;
            // Ensures version 8 first.
            UpdateTo8From7();
            string strSql = "", strSql2 = "";

            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // The columns REMAEK and OPERATER are created exactly as spelled here, so code
                // reading this table must use the same names. FROZEN defaults to 1.
                strSql = "CREATE TABLE FLOW_USER_FROZEN(" +
                            "ID0 NUMBER NOT NULL ENABLE" +
                            ",USERID NUMBER" +
                            ", FROZEN NUMBER DEFAULT ((1)) " +
                            ", REMAEK VARCHAR2(50)" +
                            ",FROZENTIME DATE" +
                            ", OPERATER NUMBER" +
                            ",PRIMARY KEY (\"ID0\"))";

                // ADMINTYPE defaults to 1 and ADMINLEVEL to 0 on both databases.
                strSql2 = "CREATE TABLE FLOW_GROUPS_ADMIN(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",GROUPCODE VARCHAR2(50)" +
                            ", ADMINUSERID NUMBER" +
                            ", ADMINTYPE NUMBER DEFAULT ((1)) " +
                            ", ADMINLEVEL NUMBER DEFAULT ((0)) " +
                            ",ADMINTARGET VARCHAR2(500)" +
                            ", CREATETIME DATE" +
                            ",REMARK VARCHAR2(50)" +
                            ",PRIMARY KEY (\"ID0\"))";

            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                // ID0 is bigint here, while FLOW_GROUPS_ADMIN below uses int.
                strSql = "CREATE TABLE FLOW_USER_FROZEN(" +
                            "[ID0] [bigint] NOT NULL Primary key " +
                            ",[USERID] [int] NULL" +
                            ",[FROZEN] [int] NULL DEFAULT 1" +
                            ",[REMAEK] [varchar](50) NULL" +
                            ",[FROZENTIME] [datetime] NULL" +
                            ",[OPERATER] [int] NULL)";

                strSql2 = "CREATE TABLE FLOW_GROUPS_ADMIN(" +
                            "[ID0] [int] NOT NULL Primary key " +
                            ",[GROUPCODE] [varchar](50) NULL" +
                            ",[ADMINUSERID] [int] NULL" +
                            ",[ADMINTYPE] [int] NULL DEFAULT 1" +
                            ",[ADMINLEVEL] [int] NULL  DEFAULT 0" +
                            ",[ADMINTARGET] [varchar](500) NULL" +
                            ",[CREATETIME] [datetime] NULL" +
                            ",[REMARK] [varchar](50) NULL)";
            }
            // Created only if absent, like every table in this class.
            if (!m_cfg.TestOneTableExist("FLOW_USER_FROZEN"))
            {
                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            if (!m_cfg.TestOneTableExist("FLOW_GROUPS_ADMIN"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql2);
            }
            // Version 9 is stamped after both checks.
            SetSystemVersion(9);
            return true;
        }

        /// <summary>
        ///  将系统从版本9升到10
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo10From9()
        {
            if (GetSystemVersion() >= 10)
                return true;
            // Brings the schema to version 9 before altering SYSMENUTREE.
            UpdateTo9From8();
            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // AddFldToTbl skips the column if SYSMENUTREE already has EXTAUTH. The default is
                // 0 on both databases.
                AddFldToTbl("SYSMENUTREE", "EXTAUTH", "NUMBER(9,0) default(0)");
            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                AddFldToTbl("SYSMENUTREE", "EXTAUTH", "int default(0)");
            }

            // This step adds one column and creates no table.
            SetSystemVersion(10);
            return true;
        }

        /// <summary>
        /// 将系统从版本10升到11
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo11From10()
        {
            if (GetSystemVersion() >= 11)
                return true;
            // Ensures version 10 first.
            UpdateTo10From9();
            string strSql = "", strSql2 = "", strSql3 = "";

            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // Oracle column names here are upper case, and ISADMIN defaults to 0.
                strSql = "CREATE TABLE SYSMICROMODULES(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",MODULENAME VARCHAR2(500)" +
                            ", FRIENDLYNAME VARCHAR2(500)" +
                            ",DESCRIPTION VARCHAR2(1000)" +
                            ", VERSION VARCHAR2(50)" +
                            ", FOLDERNAME VARCHAR2(500)" +
                            ", ISADMIN NUMBER DEFAULT ((0))" +
                            ", BUSINESSCONTROLLERCLASS VARCHAR2(250)" +
                            ",DEPENDENCIES VARCHAR2(500)" +
                            ", PERMISSIONS VARCHAR2(50)" +
                            ",PRIMARY KEY (\"ID0\"))";

                // A control row belongs to a module through MICROMODULEID0, which is NOT NULL.
                // CONTROLTYPE defaults to 0.
                strSql2 = "CREATE TABLE SYSMODULECONTROLS(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",MICROMODULEID0 NUMBER NOT NULL ENABLE" +
                             ", CONTROLKEY VARCHAR2(500)" +
                             ",CONTROLSRC VARCHAR2(500)" +
                             ",CONTROLTYPE NUMBER DEFAULT ((0)) NOT NULL ENABLE" +
                             ", VIEWORDER NUMBER" +
                             ", HELPURL VARCHAR2(500)" +
                              ", SUPPORTSPARTIALRENDERING NUMBER DEFAULT ((0))," +
                            "PRIMARY KEY (\"ID0\"))";

                // VISIBILITY and DISPLAYTITLE both default to 1.
                strSql3 = "CREATE TABLE SYSPAGEMODULES(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",MENUID0 NUMBER NOT NULL ENABLE" +
                             ",MICROMODULEID0 NUMBER" +
                             ", TITLE VARCHAR2(150)" +
                             ",PANENAME VARCHAR2(50)" +
                             ",MODULEORDER NUMBER" +
                              ", CACHETIME NUMBER" +
                              ", ALIGNMENT VARCHAR2(50)" +
                              ",COLOR VARCHAR2(50)" +
                              ", BORDER VARCHAR2(50)" +
                              ",ICONFILE VARCHAR2(50)" +
                              ", VISIBILITY NUMBER DEFAULT ((1))" +
                              ", CONTAINERSRC VARCHAR2(500)" +
                              ",DISPLAYTITLE NUMBER DEFAULT ((1)),"
                            + "PRIMARY KEY (\"ID0\"))";
            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                // SQL Server names here are mixed case, and the flag columns IsAdmin,
                // SupportsPartialRendering and DisplayTitle use tinyint.
                strSql = "CREATE TABLE SYSMICROMODULES(" + "[ID0] [int] NOT NULL Primary key  " +
                            ",[ModuleName] [varchar](500) NULL" +
                            ",[FriendlyName] [varchar](500) NULL" +
                            ",[Description] [varchar](1000) NULL" +
                            ",[Version] [varchar](50) NULL" +
                            ",[FolderName] [varchar](500) NULL" +
                            ",[IsAdmin] [tinyint] NULL DEFAULT ((0))" +
                            ",[BusinessControllerClass] [varchar](250) NULL" +
                            ",[Dependencies] [varchar](500) NULL" +
                            ",[Permissions] [varchar](50) NULL)";

                strSql2 = "CREATE TABLE SYSMODULECONTROLS(" + "[ID0] [int] NOT NULL Primary key  " +
                            ",[MICROMODULEID0] [int] NOT NULL" +
                             ",[ControlKey] [varchar](500) NULL" +
                             ",[ControlSrc] [varchar](500) NULL" +
                             ",[ControlType] [int] NOT NULL DEFAULT ((0))" +
                             ",[ViewOrder] [int] NULL" +
                             ",[HelpUrl] [varchar](500) NULL" +
                             ",[SupportsPartialRendering] [tinyint] NULL DEFAULT ((0)) )";

                strSql3 = "CREATE TABLE SYSPAGEMODULES(" + "[ID0] [int] NOT NULL" +
                            ",[MENUID0] [int] NOT NULL" +
                             ",[MICROMODULEID0] [int] NULL" +
                             ",[Title] [varchar](150) NULL" +
                             ",[PaneName] [varchar](50) NULL" +
                             ",[ModuleOrder] [int] NULL" +
                             ",[CacheTime] [int] NULL" +
                             ",[Alignment] [varchar](50) NULL" +
                             ",[Color] [varchar](50) NULL" +
                             ",[Border] [varchar](50) NULL" +
                             ",[IconFile] [varchar](50) NULL" +
                             ",[Visibility] [int] NULL  DEFAULT ((1))" +
                             ",[ContainerSrc] [varchar](500) NULL" +
                             ",[DisplayTitle] [tinyint] NULL  DEFAULT ((1)) )";
            }
            // Each of the three tables is created only if missing.
            if (!m_cfg.TestOneTableExist("SYSMICROMODULES"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            if (!m_cfg.TestOneTableExist("SYSMODULECONTROLS"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql2);
            }
            if (!m_cfg.TestOneTableExist("SYSPAGEMODULES"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql3);
            }
            // Version 11 is stamped after the three checks.
            SetSystemVersion(11);
            return true;
        }

        /// <summary>
        /// 将系统从版本11升到12
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo12From11()
        {
            if (GetSystemVersion() >= 12)
                return true;
            // Ensures version 11 before the permission tables are set up.
            UpdateTo11From10();
            string strSql = "", strSql2 = "", strSql3 = "", strSql4 = "", strSql5 = "", strSql6 = "", strSql7 = "", strSql8 = "";

            // Seed rows for SYSPURVIEWTYPE in column order ID0, PURVIEWNAME, FRIENDLYNAME, SYSDEF,
            // REMARK, with SYSDEF 1 in each. The same text serves both databases because it uses
            // no type-specific syntax.
            strSql3 = " INSERT INTO SYSPURVIEWTYPE values(1,'MANAGE','管理权限',1,'管理权限')";
            strSql4 = " INSERT INTO SYSPURVIEWTYPE values(2,'ADD','添加权限',1,'添加权限')";
            strSql5 = " INSERT INTO SYSPURVIEWTYPE values(3,'EDIT','编辑权限',1,'编辑权限')";
            strSql6 = " INSERT INTO SYSPURVIEWTYPE values(4,'DELETE','删除权限',1,'删除权限')";
            strSql7 = " INSERT INTO SYSPURVIEWTYPE values(5,'VISIBLE ','可见权限',1,'可见权限')";
            strSql8 = " INSERT INTO SYSPURVIEWTYPE values(6,'AUDITING ','审核权限',1,'审核权限')";

            // The two branches set only the CREATE TABLE text. The seed INSERTs above are already
            // fixed.
            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // RESTYPE and ROLETYPE default to 1, and PURVIEW to 0.
                strSql = "CREATE TABLE SYSPURVIEW(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",RESID NUMBER NOT NULL ENABLE" +
                            ",RESTYPE NUMBER DEFAULT ((1))" +
                            ", ROLECODE VARCHAR2(500) NOT NULL ENABLE" +
                            ", ROLETYPE NUMBER DEFAULT ((1))" +
                            ", PURVIEW NUMBER DEFAULT ((0))," +
                            "PRIMARY KEY (\"ID0\"))";

                // SYSDEF defaults to 0, so the seeded rows with SYSDEF 1 stand apart from rows
                // added later without a value.
                strSql2 = "CREATE TABLE SYSPURVIEWTYPE(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",PURVIEWNAME VARCHAR2(500) NOT NULL ENABLE" +
                             ", FRIENDLYNAME VARCHAR2(500)" +
                             ",SYSDEF NUMBER DEFAULT ((0))" +
                             ", REMARK VARCHAR2(500)," +
                            "PRIMARY KEY (\"ID0\"))";
            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                // ID0 is bigint for SYSPURVIEW on SQL Server.
                strSql = "CREATE TABLE SYSPURVIEW(" + "[ID0] [bigint] NOT NULL Primary key" +
                            ",[RESID] [int] NOT NULL" +
                            ",[RESTYPE] [int] NULL DEFAULT ((1))" +
                            ",[ROLECODE] [varchar](500) NOT NULL" +
                            ",[ROLETYPE] [int] NULL DEFAULT ((1))" +
                            ",[PURVIEW] [int] NULL DEFAULT ((0)))";

                strSql2 = "CREATE TABLE SYSPURVIEWTYPE(" + "[ID0] [int] NOT NULL Primary key" +
                            ",[PURVIEWNAME] varchar(500) NOT NULL" +
                             ",[FRIENDLYNAME] varchar(500) NULL" +
                             ",[SYSDEF] [int] NULL DEFAULT ((0))" +
                             ",[REMARK] varchar(500) NULL)";
            }
            // SYSPURVIEW needs no seed rows, so only the CREATE runs here.
            if (!m_cfg.TestOneTableExist("SYSPURVIEW"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql);
            }

            if (!m_cfg.TestOneTableExist("SYSPURVIEWTYPE"))
            {

                // The six inserts run only in the same pass that creates SYSPURVIEWTYPE, so an
                // existing table never receives them again. Their ids 1 to 6 would otherwise
                // collide with the primary key.
                m_cfg.GetDbOper().ExeSQL(strSql2);
                m_cfg.GetDbOper().ExeSQL(strSql3);
                m_cfg.GetDbOper().ExeSQL(strSql4);
                m_cfg.GetDbOper().ExeSQL(strSql5);
                m_cfg.GetDbOper().ExeSQL(strSql6);
                m_cfg.GetDbOper().ExeSQL(strSql7);
                m_cfg.GetDbOper().ExeSQL(strSql8);
            }
            // Stamped whether the tables were created now or already existed.
            SetSystemVersion(12);
            return true;
        }
        /// <summary>
        /// 系统版本13更新办法
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo13From12()
        {
            if (GetSystemVersion() >= 13)
                return true;
            // Ensures version 12 first.
            UpdateTo12From11();
            if (m_cfg.TestOneTableExist("SYSMENUTREE"))
                Special.UpdateMenuTree.UpdateDataToSYSPurview(m_cfg.GetDbOper(), m_cfg.GetDbType());
            // Version 13 is stamped even when SYSMENUTREE is missing and nothing was handed over.
            SetSystemVersion(13);
            return true;

        }
        /// <summary>
        /// 系统版本14更新办法
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo14From13()
        {
            if (GetSystemVersion() >= 14)
                return true;
            // Ensures version 13 first.
            UpdateTo13From12();
            //更新系统菜单
            if (m_cfg.TestOneTableExist("SYSMENUTREE"))
            {
                if (m_cfg.GetDbType() == DataServerType.Oracle)
                {
                    // INDEPENDENTPURVIW defaults to 0 on both databases and is added only if
                    // absent.
                    AddFldToTbl("SYSMENUTREE", "INDEPENDENTPURVIW", "NUMBER(9,0) default(0)");
                }

                else if (m_cfg.GetDbType() == DataServerType.Sql2000)
                {
                    AddFldToTbl("SYSMENUTREE", "INDEPENDENTPURVIW", "int default(0)");
                }

                // The two reserve columns are dropped after the new column is added.
                // DropFldFromTbl skips either one if it is already gone.
                DropFldFromTbl("SYSMENUTREE", "RESERVE1");
                DropFldFromTbl("SYSMENUTREE", "RESERVE2");
            }
            // Stamped whether or not SYSMENUTREE exists.
            SetSystemVersion(14);
            return true;

        }

        /// <summary>
        /// 系统版本15更新办法,增加个人设置的部件数量控制
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo15From14()
        {
            if (GetSystemVersion() >= 15)
                return true;
            // Ensures version 14 first.
            UpdateTo14From13();
            if (m_cfg.TestOneTableExist("PERSONALSETTING"))
            {
                if (m_cfg.GetDbType() == DataServerType.Oracle)
                {
                    // The PAGESIZE default is 10 on both databases.
                    AddFldToTbl("PERSONALSETTING", "PAGESIZE", "NUMBER(9,0) default(10)");
                }

                else if (m_cfg.GetDbType() == DataServerType.Sql2000)
                {
                    AddFldToTbl("PERSONALSETTING", "PAGESIZE", "int default(10)");
                }
             
            }
            // Version 15 is stamped even if PERSONALSETTING is missing.
            SetSystemVersion(15);
            return true;
        }
        /// <summary>
        /// 系统版本16更新办法,增加个人应用中心部件
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo16From15()
        {
            if (GetSystemVersion() >= 16)
                return true;
            // Ensures version 15 first.
            UpdateTo15From14();
            if (m_cfg.TestOneTableExist("PERSONALDESKTOP"))
            {
                if (m_cfg.GetDbType() == DataServerType.Oracle)
                {
                    // Clob on Oracle and TEXT on SQL Server, with no default.
                    AddFldToTbl("PERSONALDESKTOP", "SHP_SCMENU", "Clob");
                }

                else if (m_cfg.GetDbType() == DataServerType.Sql2000)
                {
                    AddFldToTbl("PERSONALDESKTOP", "SHP_SCMENU", "TEXT ");
                }

            }
            // Stamped whether or not PERSONALDESKTOP exists.
            SetSystemVersion(16);
            return true;
        }
        /// <summary>
        /// 系统版本17更新办法,增加用户的单页面应用布局
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo17From16()
        {
            if (GetSystemVersion() >=17)
                return true;
            // Ensures version 16 first.
            UpdateTo16From15();
            //增加用户的单页面应用布局
            string strSql = "";
            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // One table keyed by ID0, with USERID NOT NULL on both databases.
                strSql = "CREATE TABLE PERSONALDESKTOPEXPAND(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",USERID NUMBER NOT NULL ENABLE" +
                             ",CONTROLSID VARCHAR2(1000)" +
                             ",CONTAINERID VARCHAR2(1000)," +
                            "PRIMARY KEY (\"ID0\"))";
            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                strSql = "CREATE TABLE PERSONALDESKTOPEXPAND(" + "[ID0] [bigint] NOT NULL Primary key" +
                            ",[USERID] [int] NOT NULL" +
                             ",[CONTROLSID] [varchar](1000) NULL" +
                             ",[CONTAINERID] [varchar](1000) NULL)";
            }
            // Created only if missing.
            if (!m_cfg.TestOneTableExist("PERSONALDESKTOPEXPAND"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            // Version 17 is stamped after the check.
            SetSystemVersion(17);
            return true;
        }
        /// <summary>
        /// 系统版本18更新办法,增加流程节点的补正、汇总及时限计算设置
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo18From17()
        {
            if (GetSystemVersion() >=18)
                return true;
            // Ensures version 17 first.
            UpdateTo17From16();
            //增加流程节点的补正、汇总及时限计算设置
            if (m_cfg.TestOneTableExist("FLOWNODE"))
            {
                if (m_cfg.GetDbType() == DataServerType.Oracle)
                {
                    // Three flow-node settings with defaults 0, 0 and 1. The same values are used
                    // in the SQL Server branch.
                    AddFldToTbl("FLOWNODE", "补正功能", "NUMBER(9,0) default(0)");
                    AddFldToTbl("FLOWNODE", "汇总节点", "NUMBER(9,0) default(0)");
                    AddFldToTbl("FLOWNODE", "计算时限", "NUMBER(9,0) default(1)");
                }

                else if (m_cfg.GetDbType() == DataServerType.Sql2000)
                {
                    AddFldToTbl("FLOWNODE", "补正功能", "int default(0)");
                    AddFldToTbl("FLOWNODE", "汇总节点", "int default(0)");
                    AddFldToTbl("FLOWNODE", "计算时限", "int default(1)");
                }
                
            }
            
            // Stamped even when FLOWNODE is missing and no column was added.
            SetSystemVersion(18);
            return true;
        }

        /// <summary>
        /// 系统版本19更新办法,增加用户会话活动记录
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo19From18()
        {
            if (GetSystemVersion() >= 19)
                return true;
            // Ensures version 18 first.
            UpdateTo18From17();
            //增加用户的活动记录
            if (m_cfg.TestOneTableExist("USERLOGINFO"))
            {
                if (m_cfg.GetDbType() == DataServerType.Oracle)
                {
                    // The two time columns are date on Oracle and datetime on SQL Server.
                    AddFldToTbl("USERLOGINFO", "LSLOADTIME", "date");
                    AddFldToTbl("USERLOGINFO", "LSOFFTIME", "date");
                    // HOURS is NUMBER on Oracle and FLOAT on SQL Server, so it can hold fractional
                    // values. LOADCOUNT is an integer on both.
                    AddFldToTbl("USERLOGINFO", "HOURS", "NUMBER");
                    AddFldToTbl("USERLOGINFO", "LOADCOUNT", "NUMBER(9,0)");
                }

                else if (m_cfg.GetDbType() == DataServerType.Sql2000)
                {
                    AddFldToTbl("USERLOGINFO", "LSLOADTIME", "datetime");
                    AddFldToTbl("USERLOGINFO", "LSOFFTIME", "datetime");
                    AddFldToTbl("USERLOGINFO", "HOURS", "FLOAT");
                    AddFldToTbl("USERLOGINFO", "LOADCOUNT", "int");
                }
             
            }
            // Version 19 is stamped even if USERLOGINFO does not exist.
            SetSystemVersion(19);
            return true;
        }

        /// <summary>
        ///  将系统从版本19升到20
        /// </summary>
        /// <returns></returns>
        private bool UpdateTo20From19()
        {
            // Compares with currentEdtion rather than a literal 20, so both this guard and the
            // final stamp follow that constant.
            if (GetSystemVersion() >= currentEdtion)
                return true;
            // Worked example with a stored 17: this step and step 19 each find 17 below their
            // number and call down. Step 18 calls step 17, which returns at once. Step 18 then
            // adds its FLOWNODE columns and stamps 18, step 19 stamps 19, and this step creates
            // the label tables and stamps 20.
            UpdateTo19From18();
            string strSql = "", strSql2 = "";

            if (m_cfg.GetDbType() == DataServerType.Oracle)
            {
                // Columns other than ID0 have Chinese names. Oracle writes them unquoted, while
                // SQL Server puts them in brackets.
                strSql = "CREATE TABLE FLOW_LABEL(" + "ID0 NUMBER NOT NULL ENABLE" +
                        ", 用户ID NUMBER " +
                        ", 类型名称 VARCHAR2(100)" +
                        ", 类型颜色 VARCHAR2(100)" +
                        ", 图片路径 VARCHAR2(200)" +
                        ", 备注 VARCHAR2(1000)" +
                        ",PRIMARY KEY (\"ID0\"))";

                // A settings row ties a label id to a case number and a user id.
                strSql2 = "CREATE TABLE FLOW_LABELSETTINGS(" + "ID0 NUMBER NOT NULL ENABLE" +
                            ",案件编号 VARCHAR2(100)" +
                            ", 标签ID NUMBER " +
                            ", 用户ID NUMBER" +
                            ",PRIMARY KEY (\"ID0\"))";
            }

            else if (m_cfg.GetDbType() == DataServerType.Sql2000)
            {
                // Same columns as the Oracle text, with int and varchar types.
                strSql = "CREATE TABLE FLOW_LABEL(" + "[ID0] [int] NOT NULL" +
                        ",[用户ID] [int] NULL " +
                        ",[类型名称] [varchar](100) NULL" +
                        ",[类型颜色] [varchar](100) NULL" +
                        ",[图片路径] [varchar](200) NULL" +
                        ",[备注] [varchar](1000) NULL)";

                strSql2 = "CREATE TABLE FLOW_LABELSETTINGS(" + "[ID0] [int] NOT NULL" +
                            ",[案件编号] [varchar](100) NULL" +
                            ",[标签ID] [int] NULL " +
                            ",[用户ID] [int] NULL" +
                            ")";
            }
            // Each label table is created only if missing.
            if (!m_cfg.TestOneTableExist("FLOW_LABEL"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql);
            }
            if (!m_cfg.TestOneTableExist("FLOW_LABELSETTINGS"))
            {

                m_cfg.GetDbOper().ExeSQL(strSql2);
            }
            // Writes currentEdtion, so after this line CheckVerson reports VersionMatch.
            SetSystemVersion(currentEdtion);
            return true;
        }
    }
}
