/*
 * Backs the screens for meter installation and acceptance in the 户表报装 flow. It lists, filters,
 * pages, exports and bulk-imports rows of 户表报装用户水表表, and keeps the pipe and material rows of
 * 户表报装设计图信息表. It also assigns installers and reviewers, and builds per-project summaries for the
 * mobile side. Every SQL statement is assembled as text: free-text values pass through SqlEscape,
 * comma-separated ID lists pass through SqlIdList, and uploaded file names pass through
 * UploadFilePath before anything is read. Methods report through out parameters: statusCode "0000"
 * means success, and codes such as 1004, 1007 or 3001 go with a message in errMsg.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
namespace PelraRel
{
    /// <summary>
    /// 户表报装装表验收功能
    /// </summary>
    public class InstallWaterMeterOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles every single quote so the value stays inside a '…' SQL literal, for example
            // a'b becomes a''b. A null input returns null, and string.Format turns that null into
            // an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 只保留以逗号分隔的数字ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string SqlIdList(string ids)
        {
            if (ids == null)
            {
                return null;
            }
            // The out target is needed only by TryParse; the parsed number is thrown away and the
            // original trimmed text is kept.
            int temp;
            // Splits on commas, trims each piece and keeps only pieces that parse as int. For
            // example " 12, x,7" gives "12,7". Input with no numeric piece gives an empty string,
            // which leaves an empty in-list in the caller's SQL.
            return string.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => int.TryParse(s, out temp)));
        }

        /// <summary>
        /// 组合上传目录下的文件路径，路径不在上传目录内时返回null
        /// </summary>
        /// <param name="baseDir"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string UploadFilePath(string baseDir, string fileName)
        {
            try
            {
                // Normalises the base directory to an absolute path before the two paths are
                // compared.
                string root = Path.GetFullPath(baseDir);
                // The trailing separator matters for the prefix test: without it, a sibling folder
                // whose name only begins with the base name (UpLoadFiles2 next to UpLoadFiles)
                // would pass StartsWith.
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                // A null file name becomes "", so the result is the root itself. Path.Combine
                // returns fileName unchanged when fileName is rooted, and GetFullPath resolves any
                // ".." segments.
                string full = Path.GetFullPath(Path.Combine(root, fileName ?? ""));
                // For example, with root C:\w\Up\ and file name ..\a.xls the full path is
                // C:\w\a.xls. That path does not start with the root, so null is returned. The
                // comparison ignores case.
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full : null;
            }
            catch (Exception)
            {
                // GetFullPath throws on malformed paths; every such failure is reported as null,
                // the same as a path outside the root.
                return null;
            }
        }

        /// <summary>
        /// 获取装表实体模型列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseno"></param>
        /// <param name="state"></param>
        /// <param name="keyWord"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<InstallWaterMeterModel> GetInstallWaterMeterWithPaging(int pageSize, int pageNum,
            string sortFields, string direction,string isOnFlow, string caseno, string subcaseno, string state,string installMan,string keyWord, out int totalNum,
            out string statusCode, out string errMsg)
        {
            // The out values are set first because the compiler requires them on every return
            // path; "0000" and "" stand for success until a failure replaces them.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<InstallWaterMeterModel> model = new List<InstallWaterMeterModel>();
            // The base query left-joins the application table for 受理编号 and 申报业务类型, so meter rows
            // without an application row still appear with nulls there. "where 1=1" lets each
            // optional filter below be appended with a leading "and".
            string sql = @"select t1.*,t2.受理编号,t2.申报业务类型 from 户表报装用户水表表 t1
                              left join 户表报装申请 t2 on t1.工单编号 = t2.工单编号 where 1=1 ";

            // The work-order filter applies only when no 部分审核工单编号 is given; when both are passed,
            // the sub-number alone decides.
            if (!string.IsNullOrWhiteSpace(caseno) && string.IsNullOrWhiteSpace(subcaseno))
            {
                sql += string.Format(" and t1.[工单编号] = '{0}'", SqlEscape(caseno));
            }
            if (!string.IsNullOrWhiteSpace(subcaseno))
            {
                sql += string.Format(" and t1.[部分审核工单编号] = '{0}'", SqlEscape(subcaseno));
            }
            if (!string.IsNullOrWhiteSpace(state))
            {
                // The state 未安装 also matches rows whose 装表状态 is null, so meters that never had a
                // state count as not installed.
                if (state=="未安装")
                {
                    sql += string.Format(" and (t1.[装表状态] = '{0}' or t1.[装表状态] is null)", SqlEscape(state));
                }
                else
                {
                    sql += string.Format(" and t1.[装表状态] = '{0}'", SqlEscape(state));
                }
                
            }
             if (!string.IsNullOrWhiteSpace(installMan))
            {
                // This is a substring match, so it can return rows whose 装表负责人 only contains the
                // name as part of another name. The loop below narrows the result to exact
                // entries.
                sql += string.Format(" and t1.[装表负责人] like '%{0}%'", SqlEscape(installMan));
            }
            if (!string.IsNullOrWhiteSpace(keyWord))
            {
                sql += string.Format(" and (t1.[用户名称] like '%{0}%' or t1.[档案编号] like '%{0}%')", SqlEscape(keyWord));
            }
            if (!string.IsNullOrWhiteSpace(isOnFlow))
            {
                // Any non-blank isOnFlow value adds the same filter; the value itself is never
                // read. The filter keeps only rows where 部分审核发起状态 is null.
                sql += string.Format(" and t1.部分审核发起状态 is null"); 
            }

            // The count runs on the filtered query before it is wrapped for paging, so totalNum
            // covers all matches and not just the current page. The installer check in the loop is
            // applied after this, so the count can be larger than what the list finally holds.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Row bounds are derived from the 1-based page number, for example pageSize 20 and
                // pageNum 3 give start 41 and end 61. Paging happens only when the size, the
                // number and the sort fields are all set; otherwise every matching row is read.
                int start = pageSize * (pageNum - 1) + 1;
                int end = pageSize * pageNum + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any non-empty errMsg is treated as failure even when a table came back, and the
            // specific database message is replaced by the generic EX1004 text.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            else
            {
                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // When an installer is given, a row is kept only if the name is one exact
                        // entry in the comma-separated 装表负责人 list.
                        if (!string.IsNullOrWhiteSpace(installMan))
                        {
                            // For example, 装表负责人 "A,B" with installMan "A" gives ["A","B"] and the
                            // row is kept, while installMan "AB" passes the LIKE filter only
                            // against a value such as "AB,C". The split does not trim, so "A, B"
                            // yields " B", which does not equal "B".
                            string[] a = dr["装表负责人"].ToString()?.Split(',');
                            if (a.Contains(installMan))
                            {
                                InstallWaterMeterModel m = new InstallWaterMeterModel();
                                m.ID = Convert.ToInt32(dr["ID"]);
                                m.受理编号 = dr["受理编号"].ToString();
                                m.备注 = dr["备注"].ToString();
                                m.表身号 = dr["表身号"].ToString();
                                m.档案编号 = dr["档案编号"].ToString();
                                m.横坐标 = dr["横坐标"].ToString();
                                m.领表时间 = DBTool.ToDateString(dr["领表时间"]);
                                m.是否立即供水 = dr["是否立即供水"].ToString();
                                m.水表产地 = dr["水表产地"].ToString();
                                m.抄表类型 = dr["抄表类型"].ToString();
                                m.水表类型 = dr["水表类型"].ToString();
                                m.水表口径 = dr["安装水表口径"].ToString();
                                m.新水表行度 = dr["新水表行度"].ToString();
                                m.用户地址 = dr["用户地址"].ToString();
                                m.用户名称 = dr["用户名称"].ToString();
                                m.用户确认 = dr["用户确认"].ToString();
                                m.用户移动电话 = dr["用户移动电话"].ToString();
                                m.用水性质 = dr["用水性质"].ToString();
                                m.装表人 = dr["装表负责人"].ToString();
                                m.装表日期 = DBTool.ToDateString(dr["装表日期"], "yyyy-MM-dd");
                                m.纵坐标 = dr["纵坐标"].ToString();
                                m.装表状态 = DBTool.ToString(dr["装表状态"]);
                                m.申报业务类型 = DBTool.ToString(dr["申报业务类型"]);
                                m.部分审核发起状态 = DBTool.ToString(dr["部分审核发起状态"]);
                                m.施工返工状态 = DBTool.ToString(dr["施工返工状态"]);
                                model.Add(m);
                            }
                            else
                            {
                               
                                continue;
                            }
                        }
                        else
                        {
                            
                            // Without an installer filter every returned row is mapped. The column
                            // 安装水表口径 fills 水表口径 and 装表负责人 fills 装表人; 装表日期 is formatted as
                            // yyyy-MM-dd, while 领表时间 uses DBTool's default date format.
                            InstallWaterMeterModel m = new InstallWaterMeterModel();
                            m.ID = Convert.ToInt32(dr["ID"]);
                            m.受理编号 = dr["受理编号"].ToString();
                            m.备注 = dr["备注"].ToString();
                            m.表身号 = dr["表身号"].ToString();
                            m.档案编号 = dr["档案编号"].ToString();
                            m.横坐标 = dr["横坐标"].ToString();
                            m.领表时间 = DBTool.ToDateString(dr["领表时间"]);
                            m.是否立即供水 = dr["是否立即供水"].ToString();
                            m.水表产地 = dr["水表产地"].ToString();
                            m.抄表类型 = dr["抄表类型"].ToString();
                            m.水表类型 = dr["水表类型"].ToString();
                            m.水表口径 = dr["安装水表口径"].ToString();
                            m.新水表行度 = dr["新水表行度"].ToString();
                            m.用户地址 = dr["用户地址"].ToString();
                            m.用户名称 = dr["用户名称"].ToString();
                            m.用户确认 = dr["用户确认"].ToString();
                            m.用户移动电话 = dr["用户移动电话"].ToString();
                            m.用水性质 = dr["用水性质"].ToString();
                            m.装表人 = dr["装表负责人"].ToString();
                            m.装表日期 = DBTool.ToDateString(dr["装表日期"], "yyyy-MM-dd");
                            m.纵坐标 = dr["纵坐标"].ToString();
                            m.装表状态 = DBTool.ToString(dr["装表状态"]);
                            m.申报业务类型 = DBTool.ToString(dr["申报业务类型"]);
                            m.部分审核发起状态 = DBTool.ToString(dr["部分审核发起状态"]);
                            m.施工返工状态 = DBTool.ToString(dr["施工返工状态"]);
                            model.Add(m);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                }
                statusCode = "0000";
                errMsg = "";
                return model;
            }


           


        }


        /// <summary>
        /// 设计图资料维护
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="caseno"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<DesignPaperMaintainModel> GetDesignPaperMaintainWithPaging(int pageSize, int pageNum,
            string sortFields, string direction, string caseno, out int totalNum,
            out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<DesignPaperMaintainModel> model = new List<DesignPaperMaintainModel>();
            // 设计图编号 comes from the survey-design table through a left join on 工单编号. A material row
            // with no survey record still appears, with 设计图编号 as DBNull.
            string sql = @"select t1.*,t2.设计图编号 from [dbo].[户表报装设计图信息表] t1 
                              left join 户表报装勘察设计表 t2 on  t1.工单编号 = t2.工单编号
                              where 1=1  ";


            if (!string.IsNullOrWhiteSpace(caseno))
            {
                sql += string.Format(" and t1.[工单编号] = '{0}'", SqlEscape(caseno));
            }
        

            // As in the meter list, the count is taken on the unpaged query, so it reflects every
            // row for the work order.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // The page bounds are computed the same way as in GetInstallWaterMeterWithPaging;
                // for example, pageSize 10 and pageNum 1 give start 1 and end 11.
                int start = pageSize * (pageNum - 1) + 1;
                int end = pageSize * pageNum + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            else
            {
                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // DBNull.ToString() returns "", so missing joined values become empty
                        // strings. Only ID goes through Convert.ToInt32 and would throw on DBNull.
                        DesignPaperMaintainModel m = new DesignPaperMaintainModel();
                        m.ID = Convert.ToInt32(dr["ID"]);
                        m.工单编号 = dr["工单编号"].ToString();
                        m.设计图号 = dr["设计图编号"].ToString();
                        m.管材 = dr["管材"].ToString();
                        m.管径 = dr["管径"].ToString();
                        m.管长 = dr["管长"].ToString();
                        
                        model.Add(m);
                    }
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                }
                statusCode = "0000";
                errMsg = "";
                return model;
            }




        }


        /// <summary>
        /// 删除设计图附属资料
        /// </summary>
        /// <param name="model"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public int DeleteDesignPaperMaintain(List<DesignPaperMaintainModel> model, out string errMsg, out string statusCode)
        {
            statusCode = "0000";
            errMsg = "";
            List<int> idArray = new List<int>();


            // Only the ID of each model is used; its other fields are ignored for deletion.
            for (int i = 0; i < model.Count; i++)
            {
                idArray.Add(model[i].ID);
            }





            string sql = @" delete from [dbo].[户表报装设计图信息表]  where 1=1 and ID in ({0}) ";
            // The IDs are ints, so the in-list contains only numbers and needs no escaping, for
            // example "3,8,15".
            sql = string.Format(sql, string.Join(",", idArray));
            int rt = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            // The return value is the affected-row count from ExecuteNonQuery; a negative count or
            // any error text is reported as 1004.
            if (rt < 0 || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return rt;
            }
            statusCode = "0000";
            errMsg = "";
            return rt;
        }
        /// <summary>
        /// 增加设计图附属资料
        /// </summary>
        /// <param name="model"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public int AddDesignPaperMaintain(DesignPaperMaintainModel model, out string errMsg, out string statusCode)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = string.Empty;

            List<int> idArray = new List<int>();



            // The insert writes the model's 设计图号 into the table's own 设计图号 column. The paged list
            // fills its 设计图号 field from the survey table's 设计图编号 instead, so a value added here
            // does not show up there.
            sql = string.Format(@"insert into [dbo].[户表报装设计图信息表](工单编号,管材,管径,管长,设计图号) 
 values('{0}','{1}','{2}','{3}','{4}') ", SqlEscape(model.工单编号), SqlEscape(model.管材), SqlEscape(model.管径), SqlEscape(model.管长), SqlEscape(model.设计图号));
            


            int rt = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            if (rt < 0 || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return rt;
            }
            statusCode = "0000";
            errMsg = "";
            return rt;
        }


        /// <summary>
        /// 装表验收分配装表人
        /// </summary>
        /// <param name="personName"></param>
        /// <param name="idArray"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int InstallWaterMeterDispatch(string personName, string idArray, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";


            // The whole 装表负责人 value of each listed row is replaced with personName, not appended
            // to. The paged list and the mobile query later match that value by substring.
            string sql = string.Format(
                @"update [dbo].[户表报装用户水表表] set 装表负责人 = '{0}' where ID in ({1})",
                SqlEscape(personName), SqlIdList(idArray));

            int rt = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            // Zero affected rows count as failure here, so a list whose IDs match nothing returns
            // 0 with status 3001, the same as a database error.
            if (rt < 1 || errMsg != "")
            {
                statusCode = "3001";
                errMsg = "EX3001：装表人分派失败";
                return 0;
            }
            return rt;
        }



        //户表审核分配审核人
        public int waterMeterCheck(string personName, string idArray, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";


            // This writes the 户表审核负责人 column, which GetCheckWaterMeterPojWithPaging later matches
            // by substring to build a reviewer's project list.
            string sql = string.Format(
                @"update [dbo].[户表报装用户水表表] set 户表审核负责人 = '{0}' where ID in ({1})",
                SqlEscape(personName), SqlIdList(idArray));

            int rt = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            if (rt < 1 || errMsg != "")
            {
                statusCode = "3001";
                errMsg = "EX3001：审核失败";
                return 0;
            }
            return rt;
        }

        /// <summary>
        /// 导出材料信息（导出excel）
        /// </summary>
        /// <param name="id"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportDesignPaperMaintainInfo(string id, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> path = new List<string>();




            // Each comma-separated piece of id is escaped and quoted, so "1,2" becomes '1','2'.
            // The selected columns set the column order of the exported sheet.
            string sql = string.Format(@"select t2.设计图编号,t1.管材,t1.管长,t1.管径 from [dbo].[户表报装设计图信息表] t1 
                                left join 户表报装勘察设计表 t2 on  t1.工单编号 = t2.工单编号
                                where 1=1  and t1.ID in ({0})", string.Join(",", id.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                return path;
            }

            // statusCode and errMsg are taken straight from Export2Excel, and its returned path is
            // the only entry in the list.
            string strEXCEL = ExportOper.Export2Excel(dt, "户表报装设计图信息表", out statusCode, out errMsg, null);
            path.Add(strEXCEL);
            return path;
        }







        /// <summary>
        /// 导入资料
        /// </summary>
        /// <param name="caseno"></param>
        /// <param name="filePath"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ImportDesignPaperMaintainInfo(string caseno, string filePath, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> errorList = new List<string>();
            // Uploaded spreadsheets are looked up under this fixed relative folder.
            string url = "BufFile\\OutFiles\\UpLoadFiles\\";

            // The folder is anchored at a directory reached by two GetParent calls from the
            // application base directory, not at the current working directory.
            string headUrl = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\";

            // A file name that resolves outside the upload folder, or one that cannot be resolved,
            // stops the import with 1007 before the file is opened.
            filePath = UploadFilePath(headUrl + url, filePath);
            if (filePath == null)
            {
                statusCode = "1007";
                errMsg = ",获取excel数据失败";
                return errorList;
            }
            // The first read failure ends the import with 1007 and an empty error list, and
            // nothing in the database is touched.
            DataTable dbTable = CitySupport.ImportOper.ExcelToDataTableNPOI(filePath, out errMsg);
            if (dbTable == null || errMsg != "")
            {
                statusCode = "1007";
                errMsg = errMsg + errMsg + ",获取excel数据失败";
                return errorList;
            }

            //组织SQL
            string sql = "";
            // One insert statement per spreadsheet row is appended into a single batch. The batch
            // runs later in the same transaction as the delete.
            foreach (DataRow dr in dbTable.Rows)
            {
                string subsql = @"insert into 户表报装设计图信息表 (工单编号,管材,管径,管长,设计图号) 
                        values ({0});";
                string value = "";
                // A 工程编号 column in the sheet sets the work order of each row; without it, every
                // row goes under caseno.
                if (dbTable.Columns.Contains("工程编号"))
                {
                    //工程编号
                    value += "'" + SqlEscape(dr["工程编号"].ToString()) + "'";
                }
                else
                {
                    value += "'" + SqlEscape(caseno) + "'";
                }

                if (dbTable.Columns.Contains("管材"))
                {
                    value += ",'" + SqlEscape(dr["管材"].ToString()) + "'";
                }
                else
                {
                    // A missing column is written as an empty string rather than NULL, so each
                    // insert always has five values.
                    value += ",''";
                }
                if (dbTable.Columns.Contains("管径"))
                {
                    value += ",'" + SqlEscape(dr["管径"].ToString()) + "'";
                }
                else
                {
                    value += ",''";
                }
                if (dbTable.Columns.Contains("管长"))
                {
                    value += ",'" + SqlEscape(dr["管长"].ToString()) + "'";
                }
                else
                {
                    value += ",''";
                }
                if (dbTable.Columns.Contains("设计图号"))
                {
                    value += ",'" + SqlEscape(dr["设计图号"].ToString()) + "'";
                }
                else
                {
                    value += ",''";
                }

                // The value list always starts with the quoted work order and holds a comma
                // between fields, so Trim(',') leaves it unchanged in practice.
                subsql = string.Format(subsql, value.Trim(','));

                sql += subsql;
            }



            DbConnection cnn = DatabaseHelper.Instance.DefaultConnection;
            cnn.Open();
            DbCommand cmd = cnn.CreateCommand();
            // The delete and the inserts share one transaction, so a failure in any insert leaves
            // the previous rows for caseno in place.
            DbTransaction dt = cnn.BeginTransaction();
            cmd.Transaction = dt;
            try
            {
                // All existing rows for caseno are removed first, so the import replaces that work
                // order's materials instead of adding to them. Rows whose sheet 工程编号 differs from
                // caseno are inserted under their own number, and that number's existing rows are
                // not cleared.
                cmd.CommandText = string.Format("delete from  户表报装设计图信息表 where 工单编号 = '{0}'", SqlEscape(caseno));
                cmd.ExecuteNonQuery();
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                dt.Commit();
                // On success the list holds one empty string; callers can tell success from
                // failure by this entry as well as by statusCode.
                errorList.Add("");
            }
            catch (Exception ex)
            {
                dt.Rollback();
                cnn.Close();
                statusCode = "11001";
                errMsg = errMsg + ex.Message;
                // After a rollback the single entry is 导入失败, with status 11001 and the database
                // message appended to errMsg.
                errorList.Add("导入失败");
            }
            finally
            {
                dt.Dispose();
                cmd.Dispose();
                cnn.Close();
            }

            return errorList;
        }

        /// <summary>
        /// 批量导入安装水表资料
        /// </summary>
        /// <param name="caseno"></param>
        /// <param name="filePath"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ImportInstallWaterMeterInfo(string caseno, string filePath, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> errorList = new List<string>();
            string url = "BufFile\\OutFiles\\UpLoadFiles\\";

            string headUrl = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\";

            filePath = UploadFilePath(headUrl + url, filePath);
            if (filePath == null)
            {
                statusCode = "1007";
                errMsg = ",获取excel数据失败";
                return errorList;
            }
            DataTable dbTable = CitySupport.ImportOper.ExcelToDataTableNPOI(filePath, out errMsg);
            if (dbTable == null || errMsg != "")
            {
                statusCode = "1007";
                errMsg = errMsg + errMsg + ",获取excel数据失败";
                return errorList;
            }

            List<int> draftIDarray = new List<int>();


            // The IDs that already belong to caseno are loaded so that the sheet can only update
            // rows of this work order.
            string sql1 = string.Format(@"select ID from 户表报装用户水表表 where 1=1 and 工单编号='{0}'", SqlEscape(caseno));
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1);
            foreach (DataRow dr in dt1.Rows)
            {
                draftIDarray.Add(DBTool.ToInt(dr["ID"]));
            }

            //组织SQL
            ProjectManageOper projectManageOper = new ProjectManageOper();
            string insertSql = "";
            string updateSql = "";

            // Only these headers are copied from the sheet; any other column is ignored. 工程编号 is
            // written to 工单编号, and the sheet must also carry an ID column for the row to be
            // matched.
            string[] columnsArray = new string[]{
                "工程编号" //，工程编号跟ID必须要有，根据ID更新数据库中的编号
                ,"用户身份证号"
                ,"用户固定电话"
                ,"施工队"
                ,"抄表类型"
                ,"水表类型"
                ,"安装水表口径"
                ,"申请用水量"
                ,"开户行编号"
                ,"银行账号"
                ,"银行开户名"
                ,"表身号"
                ,"新水表行度"
                ,"水表产地"
                ,"是否立即供水"
                ,"备注"
                ,"用户确认"
                ,"装表日期"
                ,"表位合理性"
                ,"表身号一致性"
                ,"表径相符性"
                ,"实际用水性质"
                ,"重复装表审核"
                ,"表后管错乱"
                ,"抄表审核意见"
                ,"横坐标"
                ,"纵坐标"
                ,"水表坐标"
                ,"装表负责人"
                ,"装表状态"
                ,"领表时间"
            };

            foreach (DataRow dr in dbTable.Rows)
            {

                // Reading a column the sheet does not have throws inside this try. The whole
                // import then stops at once with 1001, and no update is executed, not even for the
                // rows that came before.
                try
                {
                    string value = "";

                    string column = "";
                    string column2 = "";
                    string column3 = "";
                    string subsql = @"update 户表报装用户水表表 set {0} where ID ={1};";




                    //组织更新SQL
                    if (dr["工程编号"].ToString().Trim().Equals(caseno.Trim()))
                    {
                        for (int i = 0, j = columnsArray.Length; i < j; i++)
                        {
                            if (dbTable.Columns.Contains(columnsArray[i]))
                            {
                                // Builds the SET list from the known columns present in the sheet.
                                // For example, with 工程编号 "G1" and 表身号 "B9" on the row with ID 5,
                                // the statement becomes update 户表报装用户水表表 set 工单编号='G1',表身号='B9'
                                // where ID =5;
                                column3 += (columnsArray[i] == "工程编号" ? "工单编号='" + SqlEscape(dr[columnsArray[i]].ToString()) + "'," : columnsArray[i] + "='" + SqlEscape(dr[columnsArray[i]].ToString()) + "',");
                                column2 += (columnsArray[i] == "工程编号" ? "工单编号," : columnsArray[i] + ",");
                                value += "'" + dr[columnsArray[i]].ToString().Trim() + "',";
                            }
                        }


                        if (dr["ID"] != null && DBTool.ToInt(dr["ID"]) > 0)
                        {
                            int tempID = DBTool.ToInt(dr["ID"]);
                            // An ID that is positive but not among caseno's existing rows is
                            // skipped without an entry in errorList.
                            if (draftIDarray.Contains(tempID))
                            {
                                subsql = string.Format(subsql, column3.TrimEnd(','), tempID);
                                updateSql += subsql;
                            }

                        }
                        else
                        {
                            // An ID of zero or below is reported by the row's 用户名称; the other rows
                            // still go on.
                            errorList.Add("用户" + dr["用户名称"].ToString() + "：ID信息有误或者没有");
                        }

                    }
                    else
                    {
                        errorList.Add("用户" + dr["用户名称"].ToString() + "：工程编号信息有误");
                    }




                }
                catch (Exception ex)
                {
                    statusCode = "1001";
                    errMsg = "导入的表缺少工程编号或者ID,程序无法进行匹配！";
                    return errorList;
                }
            }

            DbConnection cnn = DatabaseHelper.Instance.DefaultConnection;
            cnn.Open();
            DbCommand cmd = cnn.CreateCommand();
            DbTransaction dt = cnn.BeginTransaction();
            cmd.Transaction = dt;
            try
            {
                // All collected updates run as one batch inside one transaction, so either every
                // matched row changes or none does. When nothing matched, no statement is sent and
                // the empty transaction is committed.
                if (updateSql != "")
                {
                    cmd.CommandText = updateSql;
                    cmd.ExecuteNonQuery();
                }

                if (insertSql != "")
                {
                    cmd.CommandText = insertSql;
                    cmd.ExecuteNonQuery();
                }
                dt.Commit();

            }
            catch (Exception ex)
            {
                dt.Rollback();
                cnn.Close();
                statusCode = "1002";
                errMsg = errMsg + ex.Message;
            }
            finally
            {
                dt.Dispose();
                cmd.Dispose();
                cnn.Close();
            }

            return errorList;


        }


        /// <summary>
        /// 导出装表详细资料
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportInstallWaterMeterInfo(string id, string caseNo,string isOnFlow,string subcaseno,string state, string installMan, string keyWord, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> path = new List<string>();
            // 工单编号 is exported under the name 工程编号 and ID is included. These are the two columns
            // ImportInstallWaterMeterInfo needs, so an exported sheet can be edited and imported
            // back.
            string sql = string.Format(@"select ID,工单编号 as 工程编号,
                                        档案编号,用户名称,用户地址,用户移动电话,安装水表口径,表身号,新水表行度,水表产地,抄表类型,水表类型,水表坐标,是否立即供水,装表负责人,装表日期,装表状态,领表时间,备注,用户确认
                                        from 户表报装用户水表表  where 1=1 ");
            if (!string.IsNullOrWhiteSpace(id))
            {
                // Selected IDs are added to the other filters, not used instead of them;
                // non-numeric pieces are dropped by SqlIdList.
                sql += string.Format(" and ID in ({0})", SqlIdList(id));
            }
            // The filters follow GetInstallWaterMeterWithPaging, with the same priority of
            // 部分审核工单编号 over 工单编号 and the same null handling for 未安装.
            if (!string.IsNullOrWhiteSpace(caseNo) && string.IsNullOrWhiteSpace(subcaseno))
            {
                sql += string.Format(" and 工单编号 = '{0}'", SqlEscape(caseNo));
            }
            if (!string.IsNullOrWhiteSpace(subcaseno))
            {
                sql += string.Format(" and 部分审核工单编号 = '{0}'", SqlEscape(subcaseno));
            }
            if (!string.IsNullOrWhiteSpace(state))
            {
                if (state == "未安装")
                {
                    sql += string.Format(" and (装表状态 = '{0}' or 装表状态 is null)", SqlEscape(state));
                }
                else
                {
                    sql += string.Format(" and 装表状态 = '{0}'", SqlEscape(state));
                }

            }
            // Only the substring match is applied here. The exact-entry check of the paged list is
            // absent, so the export can contain rows the list would hide.
            if (!string.IsNullOrWhiteSpace(installMan))
            {
                sql += string.Format(" and 装表负责人 like '%{0}%'", SqlEscape(installMan));
            }
            if (!string.IsNullOrWhiteSpace(keyWord))
            {
                sql += string.Format(" and (用户名称 like '%{0}%' or 档案编号 like '%{0}%')", SqlEscape(keyWord));
            }
            if (!string.IsNullOrWhiteSpace(isOnFlow))
            {
                sql += string.Format(" and 部分审核发起状态 is null");
            }


            // The export is never paged; every matching row goes to the spreadsheet.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                return path;
            }

            // The status and message of the export step overwrite the query's values, and the
            // returned path is the only entry in the list.
            string strEXCEL = ExportOper.Export2Excel(dt, "户表报装用户水表表", out statusCode, out errMsg, null);
            path.Add(strEXCEL);
            return path;
        }

        /// <summary>
        /// 移动端获取需要安装水表的工程列表（结果是构造的方法）
        /// </summary>
        /// <param name="nPageSize"></param>
        /// <param name="nPageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userName"></param>
        /// <param name="strStatusCode"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public static List<WatermeterPoj> GetInstallWaterMeterPojWithPaging(int nPageSize, int nPageIndex,
                              string sortFields,
                              string direction,
                              string userName,
                              out string strStatusCode, out string strErrMsg)
        {
            // This method is static and uses no instance state, so callers use it without creating
            // an object.
            List<WatermeterPoj> retList = new List<WatermeterPoj>();
            try
            {
                // The status is preset to failure and only set to 0000 after both queries and the
                // mapping succeed.
                strStatusCode = "0001";
                strErrMsg = "查询错误";

                // Picks projects whose flow case is at the activity 安装水表 in 户表报装流程 and whose meter
                // rows name userName in 装表负责人. DISTINCT applies to the full selected row including
                // 承办时间, so one project can still come back more than once.
                string strSql = @"   SELECT distinct MAINT.ID, MAINT.受理编号,MAINT.工单编号,MAINT.事件编号,MAINT.工程地址,MAINT.工程名称,MAINT.坐标位置
                                  , FLOWDOINGCASE.承办时间 FROM FLOWDOINGCASE LEFT JOIN [户表报装用户水表表] AS WATERMETER
                                  ON FLOWDOINGCASE.案件编号=WATERMETER.[工单编号] 
                                  LEFT JOIN 户表报装申请 AS MAINT ON FLOWDOINGCASE.案件编号=MAINT.[工单编号]
                                  WHERE FLOWDOINGCASE.流程名称='户表报装流程' AND FLOWDOINGCASE.活动名称='安装水表'
                                  AND WATERMETER.[装表负责人] LIKE '%{0}%'";

                // userName is escaped before it is placed inside the LIKE pattern; an empty name
                // matches every non-null 装表负责人.
                strSql = string.Format(strSql, SqlEscape(userName));
                //构造分页的sql语句
                if (nPageSize > 0 && nPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int start = nPageSize * (nPageIndex - 1) + 1;
                    int end = nPageSize * nPageIndex + 1;
                    // The page bounds are derived as in the other list methods, for example page
                    // size 10 and page 2 give start 11 and end 21.
                    strSql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, start, end, direction == "desc");
                }

                // A null table is turned into an exception so that the single catch below sets
                // 0001 with the database message.
                System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql, out strErrMsg);
                if (dt == null)
                {
                    throw new Exception(strErrMsg);
                }

                // A second unpaged query loads every meter row of this user. The per-project
                // counts below are taken from it in memory, not with one query per project.
                string strSql2 = @" select [工单编号], [装表状态] from  [户表报装用户水表表]
  
                               where [装表负责人] like '%{0}%' ";
                strSql2 = string.Format(strSql2, SqlEscape(userName));
                System.Data.DataTable dt2 = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql2, out strErrMsg);
                if (dt2 == null)
                {
                    throw new Exception(strErrMsg);
                }

                List<string> caseNos = new List<string>();

                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    string acceptCode = DBTool.ToString(dr["受理编号"]);
                    // Projects are kept once per 受理编号, and the first row wins. Because this
                    // happens after paging, a page can hold fewer projects than the page size.
                    if (caseNos.Contains(acceptCode))
                    {
                        continue;
                    }
                    caseNos.Add(acceptCode);
                    WatermeterPoj poj = new WatermeterPoj();
                    poj.acceptCode = acceptCode;
                    poj.pojID = DBTool.ToString(dr["ID"]);
                    poj.caseno = DBTool.ToString(dr["工单编号"]);
                    poj.eventCode = DBTool.ToString(dr["事件编号"]);
                    poj.pojAdd = DBTool.ToString(dr["工程地址"]);
                    poj.pojName = DBTool.ToString(dr["工程名称"]);
                    poj.xyStr = DBTool.ToString(dr["坐标位置"]);
                    // Hyphens in the stored 承办时间 text are replaced with spaces, and the value is
                    // returned as text.
                    poj.doingTime = DBTool.ToString(dr["承办时间"]).Replace('-', ' ');
                    // userCount is the number of this user's meter rows on the project, and
                    // hasLinkCount counts those with 装表状态 已安装. For example, 3 rows with 2
                    // installed give "3" and "2".
                    poj.userCount = DBTool.ToString(dt2.Select(string.Format("工单编号='{0}'", poj.caseno)).Length);
                    poj.hasLinkCount = DBTool.ToString(dt2.Select(string.Format("工单编号='{0}' and 装表状态='已安装'", poj.caseno)).Length);
                    retList.Add(poj);
                }

                strStatusCode = "0000";
                strErrMsg = "";
                return retList;
            }
            catch (Exception ex)
            {
                // Any failure returns the list built so far (empty if the queries failed) together
                // with 0001 and the exception message.
                strStatusCode = "0001";
                strErrMsg = ex.Message;
                return retList;
            }
        }

        /// <summary>
        /// 获取水表审核工程列表
        /// </summary>
        /// <param name="nPageSize"></param>
        /// <param name="nPageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userName"></param>
        /// <param name="strStatusCode"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public static List<CheckWatermeterPoj> GetCheckWaterMeterPojWithPaging(int nPageSize, int nPageIndex,
                             string sortFields,
                             string direction,
                             string userName,
                             out string strStatusCode, out string strErrMsg)
        {
            List<CheckWatermeterPoj> retList = new List<CheckWatermeterPoj>();
            try
            {
                strStatusCode = "0001";
                strErrMsg = "查询错误";

                // Same shape as the install query, but for the activity 立户审核 and matched on
                // 户表审核负责人, the column that waterMeterCheck sets.
                string strSql = @"   SELECT distinct MAINT.ID, MAINT.受理编号,MAINT.工单编号,MAINT.事件编号,MAINT.工程地址,MAINT.工程名称,MAINT.坐标位置
                                  , FLOWDOINGCASE.承办时间 FROM FLOWDOINGCASE LEFT JOIN [户表报装用户水表表] AS WATERMETER
                                  ON FLOWDOINGCASE.案件编号=WATERMETER.[工单编号] 
                                  LEFT JOIN 户表报装申请 AS MAINT ON FLOWDOINGCASE.案件编号=MAINT.[工单编号]
                                  WHERE FLOWDOINGCASE.流程名称='户表报装流程' AND FLOWDOINGCASE.活动名称='立户审核'
                                  AND WATERMETER.[户表审核负责人] LIKE '%{0}%'";

                strSql = string.Format(strSql, SqlEscape(userName));
                //构造分页的sql语句
                if (nPageSize > 0 && nPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int start = nPageSize * (nPageIndex - 1) + 1;
                    int end = nPageSize * nPageIndex + 1;
                    strSql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, start, end, direction == "desc");
                }

                // A null result becomes an exception, so callers always get 0001 with the message
                // rather than a null list.
                System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql, out strErrMsg);
                if (dt == null)
                {
                    throw new Exception(strErrMsg);
                }

                string strSql2 = @" select [工单编号],[装表状态], [审核状态] from  [户表报装用户水表表]
  
                               where [户表审核负责人] like '%{0}%' ";
                // userName is escaped here as well; the second unpaged query supplies the rows
                // counted per project below.
                strSql2 = string.Format(strSql2, SqlEscape(userName));
                System.Data.DataTable dt2 = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql2, out strErrMsg);
                if (dt2 == null)
                {
                    throw new Exception(strErrMsg);
                }

                // Unlike the install list, rows are not deduplicated by 受理编号, so a project
                // returned twice by the query appears twice.
                foreach (System.Data.DataRow dr in dt.Rows)
                {

                    CheckWatermeterPoj poj = new CheckWatermeterPoj();
                    poj.acceptCode = DBTool.ToString(dr["受理编号"]);
                    poj.pojID = DBTool.ToString(dr["ID"]);
                    poj.caseno = DBTool.ToString(dr["工单编号"]);
                    poj.eventCode = DBTool.ToString(dr["事件编号"]);
                    poj.pojAdd = DBTool.ToString(dr["工程地址"]);
                    poj.pojName = DBTool.ToString(dr["工程名称"]);
                    poj.xyStr = DBTool.ToString(dr["坐标位置"]);
                    poj.doingTime = DBTool.ToString(dr["承办时间"]).Replace('-', ' ');
                    // hasCheckUserCount counts this reviewer's rows with 审核状态 已审核, and
                    // hasLinkUserCount counts all of the reviewer's rows on the project. For
                    // example, 4 rows with 1 reviewed give "1" and "4".
                    poj.hasCheckUserCount = DBTool.ToString(dt2.Select(string.Format("工单编号='{0}' and 审核状态='已审核'", poj.caseno)).Length);
                    poj.hasLinkUserCount = DBTool.ToString(dt2.Select(string.Format("工单编号='{0}'", poj.caseno)).Length);
                    retList.Add(poj);
                }

                strStatusCode = "0000";
                strErrMsg = "";
                return retList;
            }
            catch (Exception ex)
            {
                strStatusCode = "0001";
                strErrMsg = ex.Message;
                return retList;
            }
        }
    }
}
