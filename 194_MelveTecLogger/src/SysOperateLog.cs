/*
 * Writes user operation records as rows of the SYSOPERATIONLOG table. Before each insert it makes
 * sure the ModuleName column is present. It then takes an ID from a MySQL or Oracle sequence
 * helper, escapes the text values, and runs a formatted INSERT through BaseDataHelper. Success
 * means at least one row was affected.
 */
using System;
using MelveTec.DBBase;
using MelveTec.WebSysModule;

namespace MelveTec.Logger
{
    public class SysOperateLog :IOperatorLog
    {
        public  SysOperateLog()
		{ 
        }
        /// <summary>
        /// Static, so all instances share the column check, and it stops being attempted after its
        /// first success.
        /// </summary>
        private static bool bready = false;
        static void CheckReady()
        {
            if (!bready)
            {
                try
                {
                    BaseDataHelper.AddFldToTbl("SYSOPERATIONLOG", "ModuleName", "nvarchar(255)", ConfigInfo.CONNECTION_STRING, ConfigInfo.DATASERVER_TYPE);
                    bready = true;
                }
                catch (Exception ex)
                {
                    CommonLog log = new CommonLog();
                    // The failure is only logged, so bready stays false and the next insert
                    // retries the check, while the insert itself still goes ahead.
                    log.Error("SYSOPERATIONLOG添加新字段出错",ex);
                }
            }
          
        }

        private static string EscapeSql(string value)
        {
            if (value == null)
                return null;
            if (ConfigInfo.DATASERVER_TYPE == DataServerType.MYSQL)
                value = value.Replace("\\", "\\\\");
            // Example: it's becomes it''s, and on MySQL a\b first becomes a\\b so that the
            // backslash is not read as an escape character.
            return value.Replace("'", "''");
        }

        /// <summary>
        /// 把操作记录插到系统数据库
        /// </summary>
        /// <param name="UserID">操作用户的编号</param>
        /// <param name="Username">操作用户的名称</param>
        /// <param name="LogContent">日志内容</param>
        /// <param name="moduleName">模块名称</param>
        /// <returns>操作结果</returns>
        public bool AddLogToSysDB(int UserID, string Username, string LogContent,string moduleName)
        {
            CheckReady();

            //添加操作日志
            long id0 = 0;
            // For any server type other than MySQL or Oracle the ID stays 0.
            if (ConfigInfo.DATASERVER_TYPE == DataServerType.MYSQL)
                id0 = BaseMySequence.GetMySequenceSql("SYSOPERATIONLOG", "ID0", ConfigInfo.CONNECTION_STRING);
            else if (ConfigInfo.DATASERVER_TYPE == DataServerType.ORACLE)
                id0 = BaseMySequence.GetMySequenceOra("SYSOPERATIONLOG", "ID0", "", ConfigInfo.CONNECTION_STRING);

            string strSysLog = " INSERT INTO SYSOPERATIONLOG (ID0,OPTDATE,OPTMANNAME,OPTMANCODE,OPTDESCRIBE,ModuleName) values";
            strSysLog += "({0},'{1}','{2}','{3}','{4}','{5}')";
            string sqlSysLog = string.Format(strSysLog, id0.ToString(), System.DateTime.Now.ToString(), EscapeSql(Username), UserID.ToString(), EscapeSql(LogContent), EscapeSql(moduleName));


            int upOperateLogRows = BaseDataHelper.ExecuteNonQuery(ConfigInfo.DATASERVER_TYPE, sqlSysLog, ConfigInfo.CONNECTION_STRING);
            return (upOperateLogRows > 0);
        }
    }
}
