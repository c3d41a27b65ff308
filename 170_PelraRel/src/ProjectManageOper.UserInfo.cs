/*
 * Reads and writes household water-meter installation rows (户表报装用户水表表) keyed by work order number,
 * and lists warranty deposits for pipeline projects. Lookups and exports query that table through
 * DatabaseHelper.Instance and either map rows to models or pass the DataTable to
 * ExportOper.Export2Excel. Imports go the other way: an uploaded Excel sheet becomes batches of
 * UPDATE and INSERT statements that run in one transaction. The two deposit queries build one SQL
 * string step by step from optional filters, count it, page it, then derive an expiry state for
 * each row. Every method reports through out statusCode ("0000" on success) and errMsg, and every
 * user value is passed through EscapeSqlValue before it is spliced into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using MelveTec.EgovInterface;
using System.Data;
using System.Data.Common;
using System.IO;
using CityServer.LogManager;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using System.Security.Cryptography;
using MelveTec.WorkFlowDotNet;
using CityWorkFlow.Entity;
using TelnoDex;
using CityWorkFlow.Module;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Xml.Serialization;

namespace PelraRel
{
    public partial class ProjectManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubling each single quote keeps the value inside the '...' literal it is spliced
            // into: O'Brien becomes O''Brien, which SQL reads back as O'Brien. Null comes back as
            // null, and string.Format then renders it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 用户信息与抄表信息导入
        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="fileCode"></param>
        /// <returns></returns>
        public List<UserInfoModel> GetUserInfoByFileCode(string fileCode, out string statusCode, out string errMsg)
        {
            // These success defaults are changed only on the not-found branch below.
            statusCode = "0000";
            errMsg = "";

            string sql = string.Format("select * from dbo.户表报装用户水表表 where 档案编号 = '{0}'",
                                        EscapeSqlValue(fileCode));

            List<UserInfoModel> outList = new List<UserInfoModel>();
            // A null table and an empty result are treated the same way. Both return null with
            // 4001, and the message replaces whatever ExecuteDataTable wrote to errMsg.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || dt.Rows.Count < 1)
            {
                statusCode = "4001";
                errMsg = "无法查询到对应用户";
                return null;
            }

            // Each matching row becomes one model holding four columns. Several rows can share one
            // 档案编号, so the list can hold more than one entry.
            foreach (DataRow dr in dt.Rows)
            {
                UserInfoModel item = new UserInfoModel();
                item.UserName = DBTool.ToString(dr["用户名称"]);
                item.FileCode = DBTool.ToString(dr["档案编号"]);
                item.watermeterNo = DBTool.ToString(dr["表身号"]);
                item.CaseNO = DBTool.ToString(dr["工单编号"]);
                outList.Add(item);
            }

            return outList;
        }
        #endregion
        #region 户表报装用户信息详单导出
        /// <summary>
        /// 户表报装用户信息详单导出
        /// </summary>
        /// <param name="id"></param>
        /// <param name="caseno"></param>
        /// <returns></returns>
        public List<string> ExportUserInfo(string id, string caseno, out string statusCode,out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> outResult = new List<string>();
            string sql = string.Format(@"select ID,档案编号,用户名称,用户身份证号,用户地址,用户固定电话,用户移动电话,供用水合同号,供用水合同签字日期,抄表类型,水表类型,用水性质,安装水表口径,申请用水量,开户行编号,银行账号,银行开户名
                                        from 户表报装用户水表表 t1 where 1=1 and 工单编号 = '{0}'", EscapeSqlValue(caseno));
            DataTable dtResult = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Only a null table or a non-empty errMsg counts as failure here. A work order with
            // zero rows still goes on to export an empty sheet. On failure the caller gets an
            // empty list, not null.
            if(dtResult == null || errMsg != "")
            {
                statusCode = "1004";
                return outResult;
            }

            // The project name from the application table titles the file. For example, name "A"
            // and caseno "X" give "A(X)".
            sql = string.Format(@"select 工程名称 from [dbo].[户表报装申请] where 工单编号 = '{0}'",EscapeSqlValue(caseno));
            string name = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql,ref errMsg));
            // Export2Excel writes its own statusCode and errMsg, so the caller sees the export
            // outcome, and any message left by ExecuteScalar is replaced.
            string file = ExportOper.Export2Excel(dtResult, name + "(" + caseno + ")", out statusCode, out errMsg);

            // The list always holds exactly one element on this path: whatever Export2Excel
            // returned.
            outResult.Add(file);
            return outResult;
        }
        #endregion

        #region  户表报装用户信息详单,抄表信息表-乡镇导出
        /// <summary>
        /// caseno must not be null, because Contains is called on it before any query runs.
        /// </summary>
        public List<string> ExportUserMeterInfo(string caseno, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> outResult = new List<string>();

            string fileCodeStr = "工单编号";
            // "FG" is tested first, so a number containing both FG and BFZB filters on 施工返工工单编号.
            // The column name only ever comes from these three literals, so it is spliced
            // unquoted, while caseno itself is escaped and quoted.
            if (caseno.Contains("FG"))
            {
                fileCodeStr = "施工返工工单编号";
            }
            else if (caseno.Contains("BFZB"))
            {
                fileCodeStr = "部分审核工单编号";
            }

            string sql = string.Format(@"select 档案编号,用户名称,用户身份证号,用户固定电话,用户移动电话,用户地址,用水性质,安装水表口径,抄表类型,水表类型,申请用水量,开户行编号,银行账号,银行开户名,横坐标,纵坐标,表身号,新水表行度,水表产地,装表负责人,装表日期,是否立即供水,领表时间 from 户表报装用户水表表 t1 where 1=1 and {0}='{1}'", fileCodeStr, EscapeSqlValue(caseno));
            DataTable dtResult = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Unlike ExportUserInfo, zero rows counts as failure here and returns 1004 with an
            // empty list, so no empty file is produced.
            if (dtResult == null || dtResult.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "1004";
                return outResult;
            }

            // The file title is fixed and does not include caseno.
            string file = ExportOper.Export2Excel(dtResult, "户表报装用户水表信息", out statusCode, out errMsg);

            outResult.Add(file);
            return outResult;
        }
        #endregion

        #region 户表报装用户信息打印默认模型
        /// <summary>
        /// Selects the same columns as the meter export, minus 水表类型, but returns them as objects
        /// for printing. It gives null on query failure and an empty list when the work order has
        /// no rows.
        /// </summary>
        public List<UserMeterInfoModel> ExportUserMeterPrint(string caseno, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<UserMeterInfoModel> outResult = new List<UserMeterInfoModel>();

            string sql = string.Format(@"select 档案编号,用户名称,用户身份证号,用户固定电话,用户移动电话,用户地址,用水性质,安装水表口径,抄表类型,申请用水量,开户行编号,银行账号,银行开户名,横坐标,纵坐标,表身号,新水表行度,水表产地,装表负责人,装表日期,领表时间,是否立即供水
                                        from 户表报装用户水表表 t1 where 1=1 and 工单编号='{0}'", EscapeSqlValue(caseno));
            DataTable dtResult = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if(dtResult == null || errMsg != "")
            {
                statusCode = "1004";
                return null;
            }

            foreach(DataRow dr in dtResult.Rows)
            {
                UserMeterInfoModel item = new UserMeterInfoModel();
                item.FileCode = DBTool.ToString(dr["档案编号"]);
                item.UserName = DBTool.ToString(dr["用户名称"]);
                item.IdentityCode = DBTool.ToString(dr["用户身份证号"]);
                item.Tel = DBTool.ToString(dr["用户固定电话"]);
                item.Phone = DBTool.ToString(dr["用户移动电话"]);
                item.Addr = DBTool.ToString(dr["用户地址"]);
                item.UseWaterType = DBTool.ToString(dr["用水性质"]);
                item.MeterDN = DBTool.ToString(dr["安装水表口径"]);
                item.MeterReadType = DBTool.ToString(dr["抄表类型"]);
                item.ApplyUseWater = DBTool.ToString(dr["申请用水量"]);
                item.BankCode = DBTool.ToString(dr["开户行编号"]);
                item.BankAccount = DBTool.ToString(dr["银行账号"]);
                item.AccountName = DBTool.ToString(dr["银行开户名"]);
                item.Abscissa = DBTool.ToString(dr["横坐标"]);
                item.Ordinate = DBTool.ToString(dr["纵坐标"]);
                item.MeterNumber = DBTool.ToString(dr["表身号"]);
                item.NewMeterLine = DBTool.ToString(dr["新水表行度"]);
                item.MeterArea = DBTool.ToString(dr["水表产地"]);
                item.InstallBoy = DBTool.ToString(dr["装表负责人"]);
                // Only the two date columns go through ToDateString. Every other field is passed
                // as plain text.
                item.InstallDate = DBTool.ToDateString(dr["装表日期"]);
                item.GetMeterDate = DBTool.ToDateString(dr["领表时间"]);
                item.NowWater = DBTool.ToString(dr["是否立即供水"]);

                outResult.Add(item);
            }

            statusCode = "0000";
            errMsg = "";
            return outResult;

        }
        #endregion

        #region 用户信息与抄表信息导入
        /// <summary>
        /// 对比差异，有excel中没有的id则认定为应删除项
        /// </summary>
        /// <param name="excelData"></param>
        public void deleteDiffInfo(DataTable excelData, string tablename, string caseNo)
        {
            // ids holds the positive IDs found in the sheet, sqlids holds every ID in the table,
            // and delids holds those in the table but absent from the sheet.
            List<int> ids = new List<int>();
            List<int> delids = new List<int>();
            List<int> sqlids = new List<int>();

            foreach (DataRow excelDr in excelData.Rows)
            {
                // The sheet must have an ID column, because the DataRow indexer throws
                // ArgumentException otherwise. Rows whose ID does not convert to a positive number
                // are left out of ids.
                if (excelDr["ID"] != null && DBTool.ToInt(excelDr["ID"]) > 0)
                {
                    ids.Add(DBTool.ToInt(excelDr["ID"]));
                }
            }

            // tablename is spliced as-is, so it must be a real table name. This select has no
            // work-order filter and reads the IDs of every work order.
            string sqlByQuestOptions = string.Format("select ID from {0} where 1=1 ", tablename);
            DataTable sqlResOptions = DatabaseHelper.Instance.ExecuteDataTable(sqlByQuestOptions);
            foreach (DataRow dr in sqlResOptions.Rows)
            {
                sqlids.Add(DBTool.ToInt(dr["ID"]));
            }

            string deleteString = string.Empty;
            // ids.Contains is a linear scan, so the comparison costs sheet rows times table rows.
            for (int i = 0; i < sqlids.Count; i++)
            {
                if (!ids.Contains(sqlids[i]))
                {
                    //此时需要将sql的delete语句发出
                    delids.Add(sqlids[i]);
                }
            }

            if (delids.Count > 0)
            {
                // The work-order condition limits what is actually removed. For example, with
                // sheet IDs {3,5} and table IDs {3,4,5,9}, delids is {4,9}, but if 9 belongs to
                // another work order only row 4 is deleted.
                deleteString = string.Format("delete from {0} where ID in({1}) and 工单编号='{2}'",tablename, string.Join(",", delids),EscapeSqlValue(caseNo));
            }

            if (deleteString != "")
            {
                // This runs on its own, outside any transaction, and separately from
                // ImportUserInfo's batch.
                DatabaseHelper.Instance.ExecuteNonQuery(deleteString);
            }
        }

        /// <summary>
        /// Each non-blank sheet row becomes an UPDATE when its ID already exists under this work
        /// order, and an INSERT otherwise. All statements then run in one transaction. Value
        /// mismatches are written to errMsg but do not stop the import.
        /// </summary>
        public List<string> ImportUserInfo(string caseno, string filePath, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            List<string> outResult = new List<string>();

            //获取导出文件夹
            string targetPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\";
            // targetPath sits two directory levels above the application base folder.
            // Path.GetFullPath resolves "..", so a name such as "..\\x.xlsx" ends up outside
            // basePath and fails the StartsWith test with 1007.
            string basePath = Path.GetFullPath(targetPath);
            filePath = Path.GetFullPath(targetPath + filePath);
            if (!filePath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                statusCode = "1007";
                errMsg = "文件路径无效,获取excel数据失败";
                return outResult;
            }
            // A null table or any reader message stops the import before the database is touched.
            DataTable excelData = CitySupport.ImportOper.ExcelToDataTableNPOI(filePath, out errMsg);
            if (excelData == null || errMsg != "")
            {
                statusCode = "1007";
                errMsg += errMsg + ",获取excel数据失败";
                return outResult;
            }

            List<int> idList = new List<int>();
            // Only IDs that already belong to this work order are updated. A sheet ID outside this
            // set leads to an insert, and that ID value is not written.
            sql = string.Format(@"select ID from 户表报装用户水表表 where 1=1 and 工单编号='{0}'", EscapeSqlValue(caseno));
            DataTable dtID = DatabaseHelper.Instance.ExecuteDataTable(sql);
            foreach (DataRow dr in dtID.Rows)
            {
                idList.Add(DBTool.ToInt(dr["ID"]));
            }



            // Each string collects semicolon-terminated statements, and each is later sent as one
            // command, so a batch holds every row of its kind.
            string udSql = "";
            string idSql = "";
            //整合数据（主要是别名相关修改）
            foreach (DataRow dr in excelData.Rows)
            {
                //空的用户名称则默认为空行
                if(string.IsNullOrWhiteSpace(DBTool.ToString(dr["用户名称"])))
                {
                    // A blank 用户名称 marks a blank line. The sheet must have this column, because
                    // the indexer above is read before any Columns.Contains check.
                    continue;
                }


                // Both templates are declared again for every row, because string.Format assigns
                // its result back to the same variable and the placeholders are gone after one
                // use.
                string primarySql = @"insert into 户表报装用户水表表 ({0}) 
                        values ({1});";
                string updateSql = @"update 户表报装用户水表表 set {0} where ID ={1};";

                // The three strings grow in step. updStr collects col='v', pairs, colstr the
                // column names, and valueStr the values in the same order, so the insert depends
                // on colstr and valueStr staying aligned.
                string valueStr = "";
                string updStr = "";
                string colstr = "";


                //工单编号一般不传入，统一使用传入的caseno
                if (excelData.Columns.Contains("工程编号"))
                {
                    // When the sheet has a 工程编号 column, its cell supplies 工单编号 for that row
                    // instead of caseno. Both branches begin valueStr without a leading comma, and
                    // every later value adds one in front.
                    updStr = updStr + "工单编号='" + EscapeSqlValue(dr["工程编号"].ToString()) + "',";
                    valueStr = valueStr + "'" + EscapeSqlValue(dr["工程编号"].ToString()) + "'";
                    colstr += "工单编号,";
                }
                else
                {
                    updStr = updStr + "工单编号='" + EscapeSqlValue(caseno) + "',";
                    valueStr = "'" + EscapeSqlValue(caseno) + "'";
                    colstr += "工单编号,";
                }

                //检查excel中的列，其中用到的有
                //档案编号,用户名称,用户身份证号,用户地址,用户固定电话,用户移动电话,供用水合同号,供用水合同签字日期,抄表类型,水表类型,用水性质,安装水表口径,申请用水量,开户行编号,银行账号,银行开户名
                if (excelData.Columns.Contains("用户名称"))
                {
                    updStr = updStr + "用户名称='" + EscapeSqlValue(dr["用户名称"].ToString()) + "',";
                    valueStr = valueStr + ",'" + EscapeSqlValue(dr["用户名称"].ToString()) + "'";
                    colstr += "用户名称,";
                }

                if (excelData.Columns.Contains("用户身份证号"))
                {
                    updStr = updStr + "用户身份证号='" + EscapeSqlValue(dr["用户身份证号"].ToString()) + "',";
                    valueStr = valueStr + ",'" + EscapeSqlValue(dr["用户身份证号"].ToString()) + "'";
                    colstr += "用户身份证号,";
                }

                if (excelData.Columns.Contains("用户地址"))
                {
                    updStr = updStr + "用户地址='" + EscapeSqlValue(dr["用户地址"].ToString()) + "',";
                    valueStr = valueStr + ",'" + EscapeSqlValue(dr["用户地址"].ToString()) + "'";
                    colstr += "用户地址,";
                }

                if (excelData.Columns.Contains("用户固定电话"))
                {
                    updStr = updStr + "用户固定电话='" + EscapeSqlValue(dr["用户固定电话"].ToString()) + "',";
                    valueStr = valueStr + ",'" + EscapeSqlValue(dr["用户固定电话"].ToString()) + "'";
                    colstr += "用户固定电话,";
                }

                if (excelData.Columns.Contains("供用水合同号"))
                {
                    updStr = updStr + "供用水合同号='" + EscapeSqlValue(dr["供用水合同号"].ToString()) + "',";
                    valueStr = valueStr + ",'" + EscapeSqlValue(dr["供用水合同号"].ToString()) + "'";
                    colstr += "供用水合同号,";
                }

                if (excelData.Columns.Contains("供用水合同签字日期"))
                {
                    // Dates are converted by ToDateString and spliced without EscapeSqlValue.
                    updStr = updStr + "供用水合同签字日期='" + DBTool.ToDateString(dr["供用水合同签字日期"]) + "',";
                    valueStr = valueStr + ",'" + DBTool.ToDateString(dr["供用水合同签字日期"]) + "'";
                    colstr += "供用水合同签字日期,";
                }

                if (excelData.Columns.Contains("用户移动电话"))
                {
                    updStr = updStr + "用户移动电话='" + EscapeSqlValue(dr["用户移动电话"].ToString()) + "',";
                    valueStr = valueStr + ",'" + EscapeSqlValue(dr["用户移动电话"].ToString()) + "'";
                    colstr += "用户移动电话,";
                }

                if (excelData.Columns.Contains("抄表类型"))
                {
                    string materPro = dr["抄表类型"].ToString();
                    // The dictionary is fetched again for every row. The cell value is stored even
                    // when no entry matches; a miss only sets errMsg.
                    List<DataDict> Pros = WorkFlowSupport.getDataDict("抄表类型");
                    updStr = updStr + "抄表类型='" + EscapeSqlValue(materPro) + "',";
                    valueStr = valueStr + ",'" + EscapeSqlValue(materPro) + "'";
                    colstr += "抄表类型,";
                    if (Pros.Find(item => item.NODEVALUE == materPro) == null)
                    {
                        errMsg = "存在抄表类型不匹配";
                    }
                }

                if (excelData.Columns.Contains("水表类型"))
                {
                    string materPro = dr["水表类型"].ToString();
                    List<string> streArr = new List<string> { "常规机械", "智能远传" };
                    // An unlisted 水表类型 is stored as an empty string. For example, "智能" becomes ''.
                    // Each mismatch assignment overwrites errMsg, so only the last mismatch
                    // message survives.
                    materPro = streArr.Contains(materPro) ? materPro : "";

                    updStr = updStr + "水表类型='" + materPro + "',";
                    valueStr = valueStr + ",'" + materPro + "'";
                    colstr += "水表类型,";
                    if (string.IsNullOrWhiteSpace(materPro))
                    {
                        errMsg = "存在水表类型不匹配";
                    }
                }

                if (excelData.Columns.Contains("用水性质"))
                {
                    string materPro = dr["用水性质"].ToString();
                    List<string> streArr = new List<string> { "居民用水", "非居民用水", "特种用水", "消防用水", "其他" };
                    // Works like the meter type check: a value outside these five becomes '' and
                    // sets the mismatch message.
                    materPro = streArr.Contains(materPro) ? materPro : "";

                    updStr = updStr + "用水性质='" + materPro + "',";
                    valueStr = valueStr + ",'" + materPro + "'";
                    colstr += "用水性质,";
                    if (string.IsNullOrWhiteSpace(materPro))
                    {
                        errMsg = "存在用水性质不匹配";
                    }
                }

                if (excelData.Columns.Contains("安装水表口径"))
                {
                    string materPro = dr["安装水表口径"].ToString();
                    List<string> streArr = new List<string> { "DN15", "DN20", "DN25", "DN40", "DN50", "DN80", "DN100", "DN150", "DN200", "DN250", "DN300", "DN600" };
                    // Only these exact spellings pass. For example, "dn20" or "DN32" is stored as
                    // '' and sets the 口径 message.
                    materPro = streArr.Contains(materPro) ? materPro : "";

                    updStr = updStr + "安装水表口径='" + materPro + "',";
                    valueStr = valueStr + ",'" + materPro + "'";
                    colstr += "安装水表口径,";
                    if (string.IsNullOrWhiteSpace(materPro))
                    {
                        errMsg = "存在安装水表口径不匹配";
                    }
                }

                if (excelData.Columns.Contains("申请用水量"))
                {
                    updStr = updStr + "申请用水量='" + EscapeSqlValue(dr["申请用水量"].ToString()) + "',";
                    valueStr = valueStr + ",'" + EscapeSqlValue(dr["申请用水量"].ToString()) + "'";
                    colstr += "申请用水量,";
                }

                if (excelData.Columns.Contains("开户行编号"))
                {
                    updStr = updStr + "开户行编号='" + EscapeSqlValue(dr["开户行编号"].ToString()) + "',";
                    valueStr = valueStr + ",'" + EscapeSqlValue(dr["开户行编号"].ToString()) + "'";
                    colstr += "开户行编号,";
                }

                if (excelData.Columns.Contains("银行账号"))
                {
                    updStr = updStr + "银行账号='" + EscapeSqlValue(dr["银行账号"].ToString()) + "',";
                    valueStr = valueStr + ",'" + EscapeSqlValue(dr["银行账号"].ToString()) + "'";
                    colstr += "银行账号,";

                }

                if (excelData.Columns.Contains("银行开户名"))
                {
                    updStr = updStr + "银行开户名='" + EscapeSqlValue(dr["银行开户名"].ToString()) + "',";
                    valueStr = valueStr + ",'" + EscapeSqlValue(dr["银行开户名"].ToString()) + "'";
                    colstr += "银行开户名,";
                }

                // A row goes to UPDATE only when the sheet has an ID column, the ID converts to a
                // positive number, and that ID is in idList. Every other row is inserted.
                if (excelData.Columns.Contains("ID") && dr["ID"] != null && DBTool.ToInt(dr["ID"]) > 0)
                {
                    int idnum = DBTool.ToInt(dr["ID"]);

                    if (idList.Contains(idnum))
                    {
                        // TrimEnd removes the final comma. For example, "工单编号='X',用户名称='A',"
                        // becomes "update ... set 工单编号='X',用户名称='A' where ID =12;".
                        updateSql = string.Format(updateSql, updStr.TrimEnd(','), idnum);
                        udSql += updateSql;
                    }
                    else
                    {
                        // Trim(',') strips colstr's trailing comma. valueStr never ends with one,
                        // because each value puts its comma in front.
                        primarySql = string.Format(primarySql, colstr.Trim(','), valueStr.Trim(','));
                        idSql += primarySql;
                    }
                }
                else
                {
                    primarySql = string.Format(primarySql, colstr.Trim(','), valueStr.Trim(','));
                    idSql += primarySql;
                }



            }


            // The connection is opened here and closed in finally, so each import holds it only
            // for the length of the two batches.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand conm = conn.CreateCommand();
            DbTransaction tran = conn.BeginTransaction();
            conm.Transaction = tran;
            try
            {
                // Updates run before inserts in the same transaction, so neither batch is kept
                // unless both succeed.
                if (udSql != "")
                {
                    conm.CommandText = udSql;
                    conm.ExecuteNonQuery();
                }
                if (idSql != "")
                {
                    conm.CommandText = idSql;
                    conm.ExecuteNonQuery();
                }
                tran.Commit();
                outResult.Add("导入成功");
            }
            catch (Exception ex)
            {
                // After rollback nothing from the sheet remains. The exception text is appended to
                // any mismatch message already in errMsg, and the result holds the single string
                // "导入失败".
                tran.Rollback();
                conn.Close();
                statusCode = "11001";
                errMsg = errMsg + ex.Message;
                outResult.Add("导入失败"); 
            }
            finally
            {
                // Runs on both paths, so the transaction, command and connection are released even
                // after a commit.
                tran.Dispose();
                conm.Dispose();
                conn.Close();
            }

            return outResult;
        }
        #endregion

        #region 质保金统计
        /// <summary>
        /// 分页查询质保金统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="quickIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<QualityGuaranteeDepositModel> GetQualityGuaranteeDepositWithPaging(int pageSize, int pageNum, string sortFields, string direction, string quickIndex, string dateFrom, string dateTo, string confirmCondition,string expireType,out int totalNum, out string statusCode, out string errMsg,out int expireTotalNum)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            expireTotalNum = 0;

            List<QualityGuaranteeDepositModel> dataList = new List<QualityGuaranteeDepositModel>();

            // Combines tendered and self-built projects, each joined to its pre-construction table
            // on 工单编号. UNION also merges identical rows from the two sources, and later filters
            // wrap this as derived table T.
            string sql = @"select * from (select t1.工程地址,t1.工程来源,t1.工程名称,t1.工单编号,t1.立项日期,t2.道路修复质量保证金,t2.道路修复质量保证金到期日期,t2.道路修复质量保证金退回确认 from  [管道招标立项事件] t1
                ,管道招标施工前准备 t2
                where t1.工单编号 = t2.工单编号
                union
                select t3.工程地址,t3.工程来源,t3.工程名称,t4.工单编号,t3.立项日期,t4.道路修复质量保证金,t4.道路修复质量保证金到期日期,t4.道路修复质量保证金退回确认 from  [管道自建立项事件] t3
                ,管道自建施工前准备 t4
                where t3.工单编号 = t4.工单编号) T where 1=1  and  T.工单编号 is not null";

            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // The date text is compared by the server against 立项日期. Either bound can be left
                // out.
                sql += string.Format(" and T.立项日期>='{0}'", EscapeSqlValue(dateFrom));
            }

            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and T.立项日期<='{0}'", EscapeSqlValue(dateTo));
            }

            if (!string.IsNullOrWhiteSpace(quickIndex))
            {
                // quickIndex matches as a substring in any of the three columns. Only quotes are
                // escaped, so % and _ typed by the user still act as wildcards.
                sql += string.Format(" and (T.工程来源 like '%{0}%' or T.工单编号 like '%{0}%' or T.工程名称 like '%{0}%')", EscapeSqlValue(quickIndex));
            }


            //未确认，确认，全部
            switch(confirmCondition)
            {
                // Any value other than the three listed adds no filter, exactly as 全部 does.
                case "全部":
                    break;
                case "未确认":
                    // Unconfirmed covers null, empty string and the literal 未确认.
                    sql += string.Format(@" and (T.道路修复质量保证金退回确认 is null or T.道路修复质量保证金退回确认='' or T.道路修复质量保证金退回确认='未确认') ");
                    break;
                case "确认":
                    sql += string.Format(@" and T.道路修复质量保证金退回确认='确认'");
                    break;
            }

            switch (expireType)
            {
                case "全部":
                     break;
                case "已到期":
                     // GETDATE() is the database server's clock. 未到期 also takes rows with a null
                     // or empty due date, and a due date exactly equal to GETDATE() matches
                     // neither case.
                     sql += string.Format(@" and T.道路修复质量保证金到期日期< GETDATE()");
                     break;
                case "未到期":
                     sql += string.Format(@" and (T.道路修复质量保证金到期日期> GETDATE() or T.道路修复质量保证金到期日期 is null or T.道路修复质量保证金到期日期='' )");
                     break;
            }
 
            //查询总条目数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            //按分页查询数据
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // totalNum was counted on the filtered query before paging, so it stays the full
                // match count. Paging applies only when all three conditions hold; otherwise every
                // filtered row is returned. For example, pageSize 20 and pageNum 3 pass startIndex
                // 41 and endIndex 61.
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * pageNum + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }

            // errMsg is replaced here, so a message from GetRecordCount survives only if this call
            // also fails, and even then the fixed EX1004 text replaces it.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取工程道路修复质保金列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            // Taken once so every row is compared against the same instant. This is the
            // application's clock, while the SQL filter above uses the server's.
            DateTime nowDatetime = DateTime.Now;

            foreach (DataRow dr in dt.Rows)
            {
                QualityGuaranteeDepositModel item = new QualityGuaranteeDepositModel();
                item.工程地址 = dr["工程地址"].ToString();
                item.工程来源 = dr["工程来源"].ToString();
                item.工程名称 = dr["工程名称"].ToString();
                item.工程编号 = dr["工单编号"].ToString();
                item.立项日期 = DBTool.ToDateString(dr["立项日期"], "yyyy-MM-dd");
                item.质保金到期日期 = DBTool.ToDateString(dr["道路修复质量保证金到期日期"], "yyyy-MM-dd");
                // DBNull becomes 未确认, but an empty string stays empty.
                item.保质金到期确认 = dr["道路修复质量保证金退回确认"] == DBNull.Value ? "未确认" : dr["道路修复质量保证金退回确认"].ToString();
                // Rounded to two places, so 1234.567 becomes 1234.57. A null amount becomes 0.
                item.质保金金额 = dr["道路修复质量保证金"] == DBNull.Value ? 0 : Math.Round(Convert.ToDouble(dr["道路修复质量保证金"]), 2);

                // A missing due date is replaced by 2200-12-31, so the row is classed 未到期. When
                // the due date equals now exactly, CompareTo returns 0 and 到期类型 is left unset.
                DateTime temp = dr["道路修复质量保证金到期日期"] == DBNull.Value ? new DateTime(2200, 12, 31) : Convert.ToDateTime(dr["道路修复质量保证金到期日期"]);
                if (nowDatetime.CompareTo(temp) == -1)
                {
                    item.到期类型 = "未到期";
                }
                else if(nowDatetime.CompareTo(temp) == 1)
                {
                    item.到期类型 = "已到期";
                }
                dataList.Add(item);
            }

            //默认没筛选未确认的，返回状态下我们再计算一次
            for (int i = 0; i < dataList.Count;i++ )
            {

                // Counts only rows in dataList, which with paging is the current page. A row whose
                // confirmation is an empty string is not counted.
                if (dataList[i].到期类型 == "已到期" && dataList[i].保质金到期确认 == "未确认")
                {
                    expireTotalNum = expireTotalNum + 1;
                }
            }

            return dataList;
        }

        /// <summary>
        /// 分页查询质保金统计
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="quickIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<QualityGuaranteeDepositModel> GetSGQualityGuaranteeDepositWithPaging(int pageSize, int pageNum, string sortFields, string direction, string quickIndex, string dateFrom, string dateTo, string confirmCondition, string expireType, out int totalNum, out string statusCode, out string errMsg, out int expireTotalNum)
        {
            // Same flow as the road-repair query, but it reads the 施工质量保证金 columns and reports the
            // same EX1004 text on failure.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            expireTotalNum = 0;

            List<QualityGuaranteeDepositModel> dataList = new List<QualityGuaranteeDepositModel>();

            // Same union and join as the road-repair query, selecting the construction deposit
            // amount, due date and return confirmation.
            string sql = @"select * from (select t1.工程地址,t1.工程来源,t1.工程名称,t1.工单编号,t1.立项日期,t2.施工质量保证金,t2.施工质量保证金到期日期,t2.施工质量保证金退回确认 from  [管道招标立项事件] t1
            ,管道招标施工前准备 t2
            where t1.工单编号 = t2.工单编号
            union
            select t3.工程地址,t3.工程来源,t3.工程名称,t4.工单编号,t3.立项日期,t4.施工质量保证金,t4.施工质量保证金到期日期,t4.施工质量保证金退回确认 from  [管道自建立项事件] t3
            ,管道自建施工前准备 t4
            where t3.工单编号 = t4.工单编号) T where 1=1  and  T.工单编号 is not null";

            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and T.立项日期>='{0}'", EscapeSqlValue(dateFrom));
            }

            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and T.立项日期<='{0}'", EscapeSqlValue(dateTo));
            }

            if (!string.IsNullOrWhiteSpace(quickIndex))
            {
                sql += string.Format(" and (T.工程来源 like '%{0}%' or T.工单编号 like '%{0}%' or T.工程名称 like '%{0}%')", EscapeSqlValue(quickIndex));
            }


            //未确认，确认，全部
            switch (confirmCondition)
            {
                case "全部":
                    break;
                case "未确认":
                    sql += string.Format(@" and (T.施工质量保证金退回确认 is null or T.施工质量保证金退回确认='' or T.施工质量保证金退回确认='未确认') ");
                    break;
                case "确认":
                    sql += string.Format(@" and T.施工质量保证金退回确认='确认'");
                    break;
            }

            switch (expireType)
            {
                case "全部":
                    break;
                case "已到期":
                    sql += string.Format(@" and T.施工质量保证金到期日期< GETDATE()");
                    break;
                case "未到期":
                    sql += string.Format(@" and (T.施工质量保证金到期日期> GETDATE() or T.施工质量保证金到期日期 is null or T.施工质量保证金到期日期='' )");
                    break;
            }

            //查询总条目数
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            //按分页查询数据
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // With pageSize 10 and pageNum 2 the bounds are 11 and 21, and totalNum still
                // counts every filtered row.
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * pageNum + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取工程道路修复质保金列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            DateTime nowDatetime = DateTime.Now;

            foreach (DataRow dr in dt.Rows)
            {
                QualityGuaranteeDepositModel item = new QualityGuaranteeDepositModel();
                item.工程地址 = dr["工程地址"].ToString();
                item.工程来源 = dr["工程来源"].ToString();
                item.工程名称 = dr["工程名称"].ToString();
                item.工程编号 = dr["工单编号"].ToString();
                item.立项日期 = DBTool.ToDateString(dr["立项日期"], "yyyy-MM-dd");
                item.质保金到期日期 = DBTool.ToDateString(dr["施工质量保证金到期日期"], "yyyy-MM-dd");
                item.保质金到期确认 = dr["施工质量保证金退回确认"] == DBNull.Value ? "未确认" : dr["施工质量保证金退回确认"].ToString();
                item.质保金金额 = dr["施工质量保证金"] == DBNull.Value ? 0 : Math.Round(Convert.ToDouble(dr["施工质量保证金"]), 2);

                // A null construction due date becomes 2200-12-31, so the row is 未到期; an exact
                // match with now leaves 到期类型 unset.
                DateTime temp = dr["施工质量保证金到期日期"] == DBNull.Value ? new DateTime(2200, 12, 31) : Convert.ToDateTime(dr["施工质量保证金到期日期"]);
                if (nowDatetime.CompareTo(temp) == -1)
                {
                    item.到期类型 = "未到期";
                }
                else if (nowDatetime.CompareTo(temp) == 1)
                {
                    item.到期类型 = "已到期";
                }
                dataList.Add(item);
            }

            //默认没筛选未确认的，返回状态下我们再计算一次
            for (int i = 0; i < dataList.Count; i++)
            {

                // Counted over the returned rows only. Rows whose confirmation was DBNull read as
                // 未确认 and are included.
                if (dataList[i].到期类型 == "已到期" && dataList[i].保质金到期确认 == "未确认")
                {
                    expireTotalNum = expireTotalNum + 1;
                }
            }

            return dataList;
        }
        #endregion
    }
}
