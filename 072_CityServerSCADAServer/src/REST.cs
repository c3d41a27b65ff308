/*
 * Serves water-network (GIS) statistics and DMA district-metering queries over SQL Server for the
 * REST service. Each public method checks its string inputs, builds one or more SQL statements,
 * runs them through DataBaseHelper and copies the columns into DTOs inside a Results<T> or Status
 * envelope. Errors come back as status codes rather than exceptions. The GIS-side methods use
 * "0001" and "0010", the DMA tree methods "1001" and "0000", and the DMA report methods "400",
 * with an empty code on success. The methods keep no shared state between calls, and only
 * DeleteDMATree calls back into the class, recursively.
 */
namespace CityServer.SCADAServer
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using CityServer.Lawer;
    using CityServer.SCADAServer.supportClasses;
    /// <summary>
    /// REST服务端，实现接口IREST
    /// </summary>
    public partial class REST : IREST
    {
        /// <summary>
        /// 获取指定时间内某个用户对某个管网的编辑情况
        /// </summary>
        /// <param name="strNetName">管线名称</param>
        /// <param name="strUserName">用户名称</param>
        /// <param name="strFromTime">开始时间</param>
        /// <param name="strToTime">结束时间</param>
        /// <returns>返回管线编辑情况</returns>
        public Results<GISStaffWorkload> GetStaffWorkload(string strNetName, string strUserName, string strFromTime, string strToTime)
        {
            // The envelope is created first so that every exit path, including the catch block,
            // fills and returns the same object.
            Results<GISStaffWorkload> rs = new Results<GISStaffWorkload>();
            // Only the network name is required; a null user name is turned into an empty string
            // further down, so it matches rows whose user is an empty string.
            if (string.IsNullOrEmpty(strNetName))
            {
                rs.say.errMsg = "传入参数异常";
                rs.say.statusCode = "0001";
                return rs;
            }
            // The suffixes turn day-only inputs into an inclusive whole-day range, from the first
            // second of the start day to the last second of the end day.
            strFromTime += " 00:00:00";
            strToTime += " 23:59:59";
            try
            {
                #region 1.获取管网对应的FClsID
                // The first step finds the network class ID in the GDB catalog, derives the edge
                // and node table names from it, and lists the feature classes stored in those
                // tables.
                string strConnection = ConnectionStringManager.GDBConnectionString;
                int nindex = strConnection.IndexOf("database");
                // Offset 9 skips the eight letters of "database" plus the '='. For
                // "...;database='gis';..." this yields "'gis'", and the quotes are trimmed next. A
                // missing ';' after the name makes the length negative, and the resulting
                // exception reaches the catch block as "0010".
                string strGDBName = strConnection.Substring(nindex + 9, strConnection.IndexOf(";", nindex + 9) - (nindex + 9));
                strGDBName = strGDBName.Trim('\'');
                string strSqlCmd = string.Format("select NClsID from [{0}].[MPDB_NCLS] where Name = '{1}'", strGDBName, strNetName.Replace("'", "''"));
                string strInfo;
                DataTable dt = DataBaseHelper.ExecuteDataTable(strSqlCmd, strConnection, out strInfo);
                // An unknown network name gives an empty table, so Rows[0] throws and the caller
                // gets "0010" with the exception message. With an NClsID of 5, the tables would be
                // dbo.MNE5 and dbo.MNN5.
                string strTableNameEdge = "dbo.MNE" + dt.Rows[0]["NClsID"].ToString();
                string strTableNamePoint = "dbo.MNN" + dt.Rows[0]["NClsID"].ToString();
                // Class IDs from the edge and node tables are merged and made distinct before the
                // lookup. Classes whose Name matches '%_TopoNod%' are excluded.
                strSqlCmd = string.Format(@"select a.FCLSID,a.Name from [{0}].[MPDB_FCLS] a where a.FCLSID in(
                                                         select distinct FClsID from(
                                                         select FClsID from {1}
                                                         union all
                                                         select  FClsID from {2})FCLSIDS where Name NOT LIKE '%_TopoNod%')", strGDBName, strTableNameEdge, strTableNamePoint);
                DataTable dtFClsID = DataBaseHelper.ExecuteDataTable(strSqlCmd, strConnection, out strInfo);
                #endregion

                #region 2.统计各类型数据的操作情况
                // The second step builds one UNION ALL over each feature class's attribute table
                // dbo.MA<FCLSID>, tagging every row with its class name so the rows can be counted
                // per class.
                string strUnionSql = @"select COUNT(ClsName) Num, ClsName from(";
                int i = 1;
                foreach (DataRow drClsInfo in dtFClsID.Rows)
                {
                    string strClsName = DBTool.ToString(drClsInfo["Name"]);
                    string strTable = "dbo.MA" + DBTool.ToString(drClsInfo["FCLSID"]);
                    // The closing parenthesis is appended only with the last class, so the derived
                    // table is closed exactly once and the WHERE text can follow it directly.
                    if (i == dtFClsID.Rows.Count)
                        strUnionSql += string.Format(@"select '{0}' ClsName, {1}.CREATETIME, {1}.CREATEUSER,{1}.LASTMODIFYTIME, {1}.LASTMODIFYUSER from {1} with(readpast)) ", strClsName, strTable);
                    else
                        strUnionSql += string.Format(@"select '{0}' ClsName, {1}.CREATETIME, {1}.CREATEUSER,{1}.LASTMODIFYTIME, {1}.LASTMODIFYUSER  from {1} with(readpast) union all ", strClsName, strTable);
                    i++;
                }
                // The same union is used twice, once filtered on creation time and creator and
                // once on last-modify time and modifier. Each gives one row per class with the
                // count in Num.
                string strWhere = string.Format(@"d where (d.CREATETIME BETWEEN '{0}' AND '{1}') AND d.CREATEUSER = '{2}'  group by ClsName", strFromTime.Replace("'", "''"), strToTime.Replace("'", "''"), (strUserName ?? "").Replace("'", "''"));
                string strWhere1 = string.Format(@"d where (d.LASTMODIFYTIME BETWEEN '{0}' AND '{1}')  AND d.LASTMODIFYUSER = '{2}' group by ClsName", strFromTime.Replace("'", "''"), strToTime.Replace("'", "''"), (strUserName ?? "").Replace("'", "''"));
                string strFullSql = strUnionSql + strWhere;
                string strFullSql1 = strUnionSql + strWhere1;
                // The query messages in strInfo are not examined, so a failure surfaces only if
                // ExecuteDataTable throws.
                DataTable dtNew = DataBaseHelper.ExecuteDataTable(strFullSql, strConnection, out strInfo);
                DataTable dtEdit = DataBaseHelper.ExecuteDataTable(strFullSql1, strConnection, out strInfo);
                #endregion

                #region 3.返回结果
                GISStaffWorkload workInfoNew = new GISStaffWorkload();
                // nSign 0 marks the created-feature counts and nSign 1 the modified-feature
                // counts. Each listInfo entry is a pair of class name and count, both as strings.
                workInfoNew.nSign = 0;
                foreach (DataRow dr in dtNew.Rows)
                {
                    List<string> clsInfo = new List<string>();
                    clsInfo.Add(DBTool.ToString(dr["ClsName"]));
                    clsInfo.Add(DBTool.ToString(dr["Num"]));
                    workInfoNew.listInfo.Add(clsInfo);
                }
                GISStaffWorkload workInfoEidt = new GISStaffWorkload();
                workInfoEidt.nSign = 1;
                foreach (DataRow dr in dtEdit.Rows)
                {
                    List<string> clsInfo = new List<string>();
                    clsInfo.Add(DBTool.ToString(dr["ClsName"]));
                    clsInfo.Add(DBTool.ToString(dr["Num"]));
                    workInfoEidt.listInfo.Add(clsInfo);
                }

                // The result always holds exactly two entries in the order created, then modified,
                // even when both lists are empty.
                List<GISStaffWorkload> listInfo = new List<GISStaffWorkload>();
                listInfo.Add(workInfoNew);
                listInfo.Add(workInfoEidt);
                rs.getMe = listInfo;
                return rs;
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception from parsing the connection string, indexing rows or running SQL
                // ends up here with code "0010".
                rs.say.errMsg = ex.Message;
                rs.say.statusCode = "0010";
                return rs;
            }
        }
        /// <summary>
        /// 获取MapGIS中菜单表中用户列表信息
        /// </summary>
        /// <returns>返回用户列表名称</returns>
        public Results<string> GetUserList()
        {
            Results<string> rs = new Results<string>();
            try
            {
                // This reads the 名称 column of flow_users through the helper's default connection,
                // since no connection string is passed.
                string strSqlCmd = string.Format(@"select 名称 from flow_users");
                string info;
                DataTable dt = null;
                // The list is pre-sized to the row count. An exception, for example a missing
                // column, is returned as "0010" with the message.
                dt = DataBaseHelper.ExecuteDataTable(strSqlCmd, out info);
                List<string> listInfo = new List<string>(dt.Rows.Count);
                foreach (DataRow dr in dt.Rows)
                {
                    listInfo.Add(DBTool.ToString(dr["名称"]));
                }
                rs.getMe = listInfo;
                return rs;
            }
            catch (Exception ex)
            {
                rs.say.errMsg = ex.Message;
                rs.say.statusCode = "0010";
                return rs;
            }
        }
        /// <summary>
        /// 查询管网点表并生成测试XML文件
        /// </summary>
        /// <returns>操作过程信息</returns>
        public Results<string> WriteXML()
        {
            string statusCode = "";
            string errMessage = "";
            Results<string> rs = new Results<string>();
            List<string> ls = new List<string>();
            // The server comes from the GssfDBServer app setting, with a built-in fallback when
            // the key is absent. The database name gssf is fixed.
            String virconn = "server=" + (System.Configuration.ConfigurationManager.AppSettings["GssfDBServer"] ?? "192.168.12.6") + ";database='gssf';User id=sa;password=<password>;Integrated Security=false";
            // ROW_NUMBER numbers the points by elemid. The rows only decide whether the file is
            // written, because the XML below does not use their values.
            string selPointByNet = "SELECT ROW_NUMBER() OVER(ORDER BY [elemid] asc) as xuhao,[elemid] as id\r\n                            ,[设备类型] as label\r\n                                  ,[x]\r\n                                  ,[y]\r\n                                  ,[设备类型]\r\n                              FROM [gssf].[dbo].[管网点表]";
            DataTable dt = DataBaseHelper.ExecuteDataTable(selPointByNet, virconn, out errMessage);
            // Path.Combine returns the second argument unchanged when it is rooted, so the default
            // absolute path ignores AppHome.BaseDirectory.
            String path = Path.Combine(AppHome.BaseDirectory, System.Configuration.ConfigurationManager.AppSettings["GssfXmlPath"] ?? "D:\\gssf.xml");
            // With no rows, nothing is written, and the caller gets only the query's message with
            // an empty status code.
            if (dt.Rows.Count > 0)
            {
                ls.Add("查询成功了");
                if (File.Exists(path))
                {
                    File.Delete(path);
                    // Disposing the stream from File.Create closes the handle at once, so that
                    // XmlWriter.Create below can open the same path.
                    using ( File.Create(path))
                    {
                        ls.Add("创建" + path + "文件成功");
                    }
                    ls.Add("删除并创建" + path + "文件成功");
                }
                else
                {
                    using (File.Create(path))
                    {
                        ls.Add("创建" + path + "文件成功");
                    }
                }
                // The content is a fixed sample tree under a root element named gexf, stamped with
                // the current date in yyyy-MM-dd form.
                XElement root = new XElement("gexf",
                                new XElement("Book",
                                new XElement("Name", new XAttribute("BookName", "C#")),
                                new XElement("Author", new XAttribute("Name", "SampleAuthor")),
                                new XElement("Adress"),
                                new XElement("Date", DateTime.Now.ToString("yyyy-MM-dd"))));

                XmlWriterSettings xs = new XmlWriterSettings();
                xs.Encoding = new UTF8Encoding(false);   //设置不写入文件头部的 BOM
                xs.Indent = true;
                // XmlWriter.Create overwrites the empty file created above.
                XmlWriter xml = XmlWriter.Create(path, xs);
                root.Save(xml);
                xml.Flush();    //刷新缓冲到XmlWriter
                xml.Close();    //关闭资源

                // The file is reloaded, and the root gains a BookName attribute before being saved
                // again. The root is known to be named gexf, so Element does not return null here.
                XDocument xdoc = XDocument.Load(path);
                XElement root1 = xdoc.Element("gexf");
                root1.SetAttributeValue("BookName", "SampleTest");
                xdoc.Save(path);
            }

            // statusCode stays empty on every path, and errMessage holds only the point query's
            // message.
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMessage;
            rs.getMe = ls;
            return rs;
        }
        /// <summary>
        /// 判断表名是否只包含合法字符
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns>合法返回true</returns>
        private static bool IsValidTableName(string tableName)
        {
            // Null or empty names are rejected before the character scan.
            if (string.IsNullOrEmpty(tableName))
                return false;
            foreach (char c in tableName)
            {
                // Only letters and digits (Unicode letters included, so Chinese table names pass),
                // underscore, dot and square brackets are allowed. So "dbo.[CIV_DMA_AREA]" passes,
                // while any space, quote, semicolon or dash fails.
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != '[' && c != ']')
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 删除DMA分区tree中指定id以及id下面的所以数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">需要删除的数据</param>
        /// <returns>操作状态(0000 成功 1001 失败)</returns>
        public Status DeleteDMATree(string tableName, int id)
        {
            string statusCode = "0000";
            string errMessage = "";
            Status rs = new Status();
            // The name is checked before any SQL is built, because it is inserted into the
            // statement text as is; id is an int and needs no check.
            if (!IsValidTableName(tableName))
            {
                rs.errMsg = "表名无效";
                rs.statusCode = "1001";
                return rs;
            }
            // Deletion is soft: the node is flagged with 是否删除 = 1 instead of being removed.
            string strSql = string.Format(@"update {0} set 是否删除 = 1 where id = {1}", tableName, id);
            string strSql_nParentID = string.Format(@"select id from {0} where ParentID = {1} and 是否删除 = 0", tableName, id);
            // The node is flagged before its children are queried. A node already visited
            // therefore no longer matches 是否删除 = 0, and a ParentID cycle cannot recurse forever.
            int iRead = DataBaseHelper.ExecuteNonQuery(strSql, out errMessage);

            // Only children that are not yet deleted are fetched. Each child is then deleted
            // recursively, depth first.
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql_nParentID, out errMessage);
            foreach (DataRow dr in dt.Rows)
            {
                // Rows whose id converts to -1 or is blank are skipped. The Status returned by
                // each child call is discarded, so a child's failure does not change this node's
                // result.
                if (DBTool.ToInt(dr["id"]) != -1 && !string.IsNullOrWhiteSpace(DBTool.ToString(dr["id"])))
                {
                    DeleteDMATree(tableName, DBTool.ToInt(dr["id"]));
                }
            }
            // Failure needs both zero updated rows and a non-blank message. errMessage was last
            // set by the child query, not by the update.
            if (iRead == 0 && !string.IsNullOrWhiteSpace(errMessage))
            {
                rs.errMsg = errMessage;
                rs.statusCode = "1001";
                return rs;
            }
            rs.errMsg = errMessage;
            rs.statusCode = statusCode;
            return rs;
        }
        /// <summary>
        /// 将一个区域向移动到另外一个区域下
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">待移动的id</param>
        /// <param name="parentId">需要移动到parentid的下面</param>
        /// <returns>成功返回状态码0000,错误返回1001并返回错误详情</returns>
        public Status MoveAreaToNewArea(string tableName, int id, int parentId)
        {
            string statusCode = "0000";
            string errMessage = "";
            Status rs = new Status();
            string strSql;
            DataTable dt;
            // The table name is checked first because it is inserted into each of the three
            // statements.
            if (!IsValidTableName(tableName))
            {
                rs.errMsg = "表名无效";
                rs.statusCode = "1001";
                return rs;
            }
            //判断需要移动的区域和目标区域是否存在
            strSql = string.Format(@"select * from {0} where ID = {1}", tableName, id);
            // Exactly one row must exist for the moving area; zero or duplicate IDs, or any query
            // message, return "1001".
            dt = DataBaseHelper.ExecuteDataTable(strSql, out errMessage);
            // A non-empty errMessage is treated as failure even when a row came back.
            if (errMessage != "" || dt.Rows.Count != 1)
            {
                rs.errMsg = "该区域不存在," + errMessage;
                rs.statusCode = "1001";
                return rs;
            }
            // The target parent is checked the same way, so ParentID never points at a missing or
            // duplicated ID.
            strSql = string.Format(@"select * from {0} where ID = {1}", tableName, parentId);
            dt = DataBaseHelper.ExecuteDataTable(strSql, out errMessage);
            // The message is prefixed so the caller can tell which of the two areas failed.
            if (errMessage != "" || dt.Rows.Count != 1)
            {
                rs.errMsg = "目的区域不存在," + errMessage;
                rs.statusCode = "1001";
                return rs;
            }
            // Only the single ParentID column changes, so the whole subtree moves with the area.
            strSql = string.Format(@"update {0} set ParentID = {1} where ID = {2}", tableName, parentId, id);
            int iWrite = DataBaseHelper.ExecuteNonQuery(strSql, out errMessage);
            // Zero affected rows is the only failure test, and the helper's message is passed
            // through.
            if (iWrite == 0)
            {
                rs.errMsg = errMessage;
                rs.statusCode = "1001";
                return rs;
            }
            rs.errMsg = errMessage;
            rs.statusCode = statusCode;
            return rs;
        }
        /// <summary>
        /// 获取DMA分区运行概况
        /// </summary>
        /// <param name="stmonth">开始月份</param>
        /// <param name="endmonth">结束月份</param>
        /// <param name="areaId">区域ID</param>
        /// <returns>漏损率，给水量、注册量、计费水量、供水量差等</returns>
        public Results<DMAOperOverview> GetDMAOperOverView(string stmonth, string endmonth,string areaId)
        {
            Results<DMAOperOverview> rs = new Results<DMAOperOverview>();
            List<DMAOperOverview> dmaOperOverview = new List<DMAOperOverview>();
            string statusCode = "";
            string errMessage = "";
            int nAreaIdCheck;
            // areaId may be empty, meaning all areas; otherwise it must parse as an int, because
            // it is inserted into the SQL unquoted.
            if (!string.IsNullOrEmpty(areaId) && !int.TryParse(areaId, out nAreaIdCheck))
            {
                rs.say.errMsg = "区域参数无效";
                rs.say.statusCode = "400";
                return rs;
            }
            //设置默认时间为本月
            DateTime dtNow = DateTime.Now;
            // The default range is the current month as a half-open span [first of this month,
            // first of next month).
            DateTime st = new DateTime(dtNow.Year, dtNow.Month, 1);
            DateTime end = st.AddMonths(1);
            // Both bounds must be given to override the defaults. endmonth gets one month added,
            // so a start of month 3 and an end of month 5 give an end at month 6, and the loop
            // covers months 3, 4 and 5.
            if(!string.IsNullOrEmpty(stmonth) && !string.IsNullOrEmpty(endmonth))
            {
                // DateTime.Parse throws on bad input, and nothing in this method catches it.
                st = DateTime.Parse(stmonth);
                end = DateTime.Parse(endmonth).AddMonths(1);
            }
            string area1 = "";
            // For a single area, this selects that row of CIV_DMA_AREA by ID.
            string sqlArea = "select * from [CIV_DMA_AREA] where ID=" + areaId;
            //如果是查询所有
            if (string.IsNullOrEmpty(areaId))
            {
                // The CTE keeps areas that are not deleted, marked 完成, have a non-empty Code and
                // are not top-level (ParentID != 0).
                area1= @"with tt as (select t1.* from[CIV_DMA_AREA] t1 where t1.是否删除 = 0 and t1.完成状态='完成' and len(t1.Code)>0 and t1.ParentID!=0)";
                // Only leaf areas are kept: the NOT EXISTS drops any area that is the ParentID of
                // another area in tt.
                sqlArea = string.Format(@"select tt.* from tt where not exists(select 1 from (select tt.ParentID from tt)t2 where 
                                t2.ParentID = tt.ID)");
            }
            // Balance rows are limited to the same half-open month range used by the loop below.
            string sql2 = string.Format(@"select * from CIV_DMA_WATER_BALANCE where 年月>='{0}' and 年月<'{1}'",st,end);
            // The left join keeps areas that have no balance rows. convert with style 23 and
            // varchar(7) turns 年月 into "yyyy-MM", the form that the Date filter below compares
            // against.
            string fullSql = string.Format(@"{0} select x1.区域名称,x1.ID AID,convert(varchar(7) ,x2.年月,23)Date,x2.* from ({1})x1 left join ({2})x2 on x1.ID=x2.AreaID",area1, sqlArea, sql2);
            DataTable dt = DataBaseHelper.ExecuteDataTable(fullSql,out errMessage);
            if (!string.IsNullOrEmpty(errMessage))
            {
                rs.say.errMsg = "服务调用失败";
                rs.say.statusCode = "400";
                return rs;
            }
            // Each area appears in several joined rows, one per month of data.
            foreach (DataRow dr in dt.Rows)
            {
                int nAreaID = DBTool.ToInt(dr["AID"]);
                string strAreaName = DBTool.ToString(dr["区域名称"]);
                // An area is expanded only at its first row, and later rows of the same area are
                // skipped, so each area gets exactly one entry per month.
                DMAOperOverview watODMADW = dmaOperOverview.Find(d => d.areaId == nAreaID);
                if (watODMADW != null)
                {
                    continue;
                }
                // Every month in [st, end) gets an entry. Months without a balance row keep all
                // values at zero.
                for (DateTime dtTmp = st; dtTmp < end; dtTmp = dtTmp.AddMonths(1))
                {
                    double nSupply = 0;//供水量
                    double nRegister = 0;//注册量
                    double nSupplyDiff = 0;//供水量差
                    double nSupplyDiffRatio = 0;//供水量差比
                    double nLeak = 0;//漏失水量
                    double nLeakRatio = 0;//漏失比例
                    double nLeakAlarm = 0;//可减漏空间警戒值
                    double nSupplyDiffAlarm = 0;//产销差警戒值
                    string dtString = DBTool.ToDateString(dtTmp, "yyyy-MM");
                    // The in-memory filter picks this area's row for the month out of the joined
                    // table, and only the first match is used.
                    DataRow[] drTmp = dt.Select(string.Format("AID={0}and Date='{1}'", nAreaID, dtString));
                    if (drTmp.Length!=0)
                    {
                        nSupply = DBTool.ToDouble(drTmp[0]["供水总量"]);
                        nRegister = DBTool.ToDouble(drTmp[0]["计费用水量"]);
                        nSupplyDiff = nSupply-nRegister;
                        // The difference between supply and billed volume becomes a ratio of
                        // supply, guarded to 0 when supply is zero. Supply 1000 and billed 800
                        // give 200 and 0.2.
                        nSupplyDiffRatio = nSupply == 0 ? 0 : nSupplyDiff / nSupply;
                        nSupplyDiffAlarm = DBTool.ToDouble(drTmp[0]["产销差警戒值"]);
                        nLeakAlarm = DBTool.ToDouble(drTmp[0]["可降漏空间警戒值"]);
                        // Leakage is hidden leak plus visible leak, and its ratio to supply is
                        // taken while it is still a monthly total.
                        nLeak = DBTool.ToDouble(drTmp[0]["暗漏水量"]) + DBTool.ToDouble(drTmp[0]["明漏水量"]);
                        nLeakRatio = nSupply == 0 ? 0 : nLeak / nSupply;
                        // The actual day count of the month is used so that the hourly figure
                        // reflects that month's length.
                        int days = DateTime.DaysInMonth(dtTmp.Year, dtTmp.Month);
                        // Monthly leakage becomes an average per hour. 7200 in a 30-day month
                        // gives 7200 / (24 × 30) = 10.
                        nLeak = nLeak / (24 * days);
                    }
                    // One record is added per area and month, with date in yyyy-MM form.
                    dmaOperOverview.Add(new DMAOperOverview()
                    {
                        areaId = nAreaID,
                        areaName = strAreaName,
                        supply = nSupply,
                        register = nRegister,
                        supplyDiff = nSupplyDiff,
                        supplyDiffRatio = nSupplyDiffRatio,
                        supplyDiffAlarm = nSupplyDiffAlarm,
                        leakAlarm = nLeakAlarm,
                        leak = nLeak,
                        leakRatio = nLeakRatio,
                        date= dtString
                    });
                }
            }
            rs.getMe = dmaOperOverview;
            rs.say.errMsg = errMessage;
            rs.say.statusCode = statusCode;
            return rs;
        }
        /// <summary>
        /// 获取DMA服务压力图
        /// </summary>
        /// <param name="areaId">DMA分区ID</param>
        /// <param name="sttime">开始时间(精确到天)</param>
        /// <param name="endtime">结束时间</param>
        /// <returns>返回分区压力信息</returns>
        public Results<PressureMap> GetDMAOperPressureMap(string areaId, string sttime, string endtime)
        {
            string statusCode = "";
            string errMessage = "";
            Results<PressureMap> rs = new Results<PressureMap>();
            // An area is required here, and it must be an int because it is inserted into the SQL
            // unquoted.
            if(string.IsNullOrEmpty(areaId))
            {
                rs.say.statusCode = "400";
                rs.say.errMsg = "区域不能为空";
                return rs;
            }
            int nAreaIdCheck;
            if (!int.TryParse(areaId, out nAreaIdCheck))
            {
                rs.say.statusCode = "400";
                rs.say.errMsg = "区域参数无效";
                return rs;
            }
            string nowDate = DateTime.Now.Date.ToString("yyyy-MM-dd");
            // If either bound is missing, both are replaced by the whole current day.
            if(string.IsNullOrEmpty(sttime)||string.IsNullOrEmpty(endtime))
            {
                sttime = nowDate + " 00:00:00";
                endtime = nowDate + " 23:59:59";
            }
            //计量方位为最不利点和入口
            string sql = string.Format(@"select tt.*, (select 最小服务压力 from CIV_DMA_AREA where ID={0}) MinPressure from 
                                    (select t1.计量方位,sum(t2.PV)PV,t2.PT from [CIV_DMA_SENSOR] t1 
                                        left join [SensorHistory] t2 on t1.SensorID=t2.SensorID
                                        where t1.区域ID={0} and t1.SensorType='压力计' and t1.计量方位 in('入口','最不利点') 
                                        and t2.pt between '{1}' and '{2}' group by t1.计量方位,t2.PT)tt order by tt.pt",areaId,sttime.Replace("'", "''"),endtime.Replace("'", "''"));
            // The query sums PV per measuring position (入口 or 最不利点) and timestamp for the area's
            // pressure gauges, in time order. It also repeats the area's 最小服务压力 on every row as
            // MinPressure.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql,out errMessage);
            if (!string.IsNullOrEmpty(errMessage))
            {
                rs.say.errMsg = "服务调用失败";
                rs.say.statusCode = "400";
                return rs;
            }
            // A single PressureMap collects both series.
            PressureMap pressureMap = new PressureMap();
            foreach (DataRow dr in dt.Rows)
            {
                string measurement = DBTool.ToString(dr["计量方位"]);
                double pv = DBTool.ToDouble(dr["PV"]);
                string time = DBTool.ToString(dr["PT"]);
                double minpressure = DBTool.ToDouble(dr["MinPressure"]);
                // Rows at 入口 go to the entry series. The only other position the query returns is
                // 最不利点, which goes to the weak-point series.
                if (measurement == "入口")
                {
                    pressureMap.entryPressure.Add(new SensorValue() { time=time,value=pv });
                }
                else
                {
                    pressureMap.weakPressure.Add(new SensorValue() { time = time, value = pv });
                }
                // Every row carries the same area value, so overwriting on each row leaves that
                // value. With no rows it stays at the PressureMap default.
                pressureMap.minPressure = minpressure;
            }
            // The result always contains one PressureMap, possibly with empty series.
            rs.getMe.Add(pressureMap);
            rs.say.errMsg = errMessage;
            rs.say.statusCode = statusCode;
            return rs;
        }
        /// <summary>
        /// 获取DMA分区历史流量
        /// </summary>
        /// <param name="areaId">DMA分区ID</param>
        /// <param name="stdate">开始时间(精确到天)</param>
        /// <param name="enddate">结束时间</param>
        /// <returns>返回分区流量信息</returns>
        public Results<SensorValue> GetDMAHistoryFlow(string areaId, string stdate, string enddate)
        {
            Results<SensorValue> rs = new Results<SensorValue>();
            string errMessage = "";
            // The area is required and must parse as an int before it is inserted into the SQL.
            if (string.IsNullOrEmpty(areaId))
            {
                rs.say.statusCode = "400";
                rs.say.errMsg = "区域不能为空";
                return rs;
            }
            int nAreaIdCheck;
            if (!int.TryParse(areaId, out nAreaIdCheck))
            {
                rs.say.statusCode = "400";
                rs.say.errMsg = "区域参数无效";
                return rs;
            }
            DateTime ToDay = DateTime.Now;
            //默认是当天所在周
            DateTime st = DBTool.GetFirstDayOfWeek(ToDay);
            DateTime end = st.AddDays(6);
            // Both dates must be given for either one to override the defaults.
            if (!string.IsNullOrEmpty(stdate) && !string.IsNullOrEmpty(enddate))
            {
                DateTime NowEndDay = DateTime.Parse(enddate);
                NowEndDay = NowEndDay.AddDays(1);
                // This is the last second of the end day, so a day-only enddate covers the whole
                // day.
                DateTime end1 = NowEndDay.AddSeconds(-1);
                // A start after the current moment falls back to the default week start.
                st = DateTime.Parse(stdate) > ToDay ? st : DateTime.Parse(stdate);
                // An end after the current moment falls back to the default end instead of end1.
                end = DateTime.Parse(enddate) > ToDay ? end : end1;
            }
            //计量方位为入口
            string sql = string.Format(@"select PT Date,SUM(case t1.计量方位 when '入口' then t2.PV else -t2.PV end) Total 
from CIV_DMA_SENSOR t1 left join SensorHistory t2 on t1.SensorID = t2.SensorID where t1.区域ID = {0} and t1.SensorType = '流量计' and t1.flowtype='瞬时'
and t1.计量方位 in('入口') and PT >= '{1}'and PT<='{2}' group by PT order by PT", areaId, st, end);
            // This sums instantaneous flow from the area's 入口 meters per timestamp. The CASE would
            // subtract flows at other positions, but the IN list only admits 入口, so every value is
            // added.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMessage);
            if (!string.IsNullOrEmpty(errMessage))
            {
                rs.say.errMsg = "服务调用失败";
                rs.say.statusCode = "400";
                return rs;
            }
            List<SensorValue> sv = new List<SensorValue>();
            // There is one point per timestamp, with its time as text.
            foreach (DataRow dr in dt.Rows)
            {
                string sDate = DBTool.ToString(dr["Date"]);
                double total= DBTool.ToDouble(dr["Total"]);
                sv.Add(new SensorValue() { time = sDate, value = total });
            }
            rs.getMe = sv;
            return rs;
        }
        /// <summary>
        /// 获取异常水表信息
        /// </summary>
        /// <param name="areaId">DMA分区ID</param>
        /// <param name="stdate">开始时间(精确到天)</param>
        /// <param name="enddate">结束时间</param>
        /// <returns>返回异常水表</returns>
        public Results<WaterMeter> GetAbnormalMeters(string areaId, string stdate, string enddate)
        {
            Results<WaterMeter> rs = new Results<WaterMeter>();
            string errMessage = "";
            // The area is required and must parse as an int before it is inserted into the SQL.
            if (string.IsNullOrEmpty(areaId))
            {
                rs.say.statusCode = "400";
                rs.say.errMsg = "区域不能为空";
                return rs;
            }
            int nAreaIdCheck;
            if (!int.TryParse(areaId, out nAreaIdCheck))
            {
                rs.say.statusCode = "400";
                rs.say.errMsg = "区域参数无效";
                return rs;
            }
            DateTime Today = DateTime.Now;
            //默认本月
            DateTime st = DBTool.GetFirstDayOfMonth(Today);
            DateTime end = DBTool.GetLastDayOfMonth(Today);
            if (!string.IsNullOrEmpty(stdate) && !string.IsNullOrEmpty(enddate))
            {
                // An enddate longer than 7 characters is read as a day and advanced one day, while
                // a shorter one such as "yyyy-MM" is advanced one month. In both cases the result
                // is the exclusive end of the period.
                DateTime NowEndDay = enddate.Length>7?DateTime.Parse(enddate).AddDays(1):DateTime.Parse(enddate).AddMonths(1);
                // A start after the current moment falls back to the default month start.
                st = DateTime.Parse(stdate) > Today ? st : DateTime.Parse(stdate);
                // If the exclusive end lies after the current moment, the default end is kept;
                // otherwise one second is taken off to give an inclusive bound.
                end = NowEndDay > Today ? end : NowEndDay.AddSeconds(-1);
            }
            // Abnormal-meter records in the range are joined to meter info for the area. Water use
            // is left-joined from usage periods lying wholly inside the range, so a meter with
            // several such periods produces several rows.
            string sql = string.Format(@"select t1.State,t1.Suggest,t2.*,t3.watervolume from AbnormalMeterHistory t1 join watermeterinfo t2
                            on t1.meterID=t2.meterID left join (select * from waterusehistory where StartDate>='{1}' and 
            EndDate<='{2}') t3 on t2.userid=t3.userid where t2.areaid={0} and t1.Date between '{1}' and '{2}'", areaId , st,end);
            // Any message from the helper is reported as "400" and no rows are returned.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMessage);
            if (!string.IsNullOrEmpty(errMessage))
            {
                rs.say.errMsg = "服务调用失败";
                rs.say.statusCode = "400";
                return rs;
            }
            List<WaterMeter> sv = new List<WaterMeter>();
            // One WaterMeter is produced per joined row. usage comes from watervolume and stays
            // whatever DBTool gives for a null when no usage row matched.
            foreach (DataRow dr in dt.Rows)
            {
                sv.Add(new WaterMeter() 
                {
                    userid = DBTool.ToString(dr["UserID"]), 
                    meterid = DBTool.ToString(dr["MeterID"]), 
                    model = DBTool.ToString(dr["Model"]), 
                    type = DBTool.ToString(dr["Type"]),
                    caliber = DBTool.ToString(dr["Caliber"]),
                    readmode = DBTool.ToString(dr["MeterReadMethod"]),
                    wnature = DBTool.ToString(dr["WaterNature"]),
                    usage = DBTool.ToDouble(dr["WaterVolume"]),
                    installdate = DBTool.ToString(dr["InstallDate"]),
                    state= DBTool.ToString(dr["State"]),
                    suggestion= DBTool.ToString(dr["Suggest"])     
                });
            }
            rs.getMe = sv;
            return rs;
        }
        /// <summary>
        /// 获取WaterBalance信息
        /// </summary>
        /// <param name="areaId">DMA分区ID</param>
        /// <param name="stdate">开始时间</param>
        /// <param name="enddate">结束时间</param>
        /// <returns>水平衡信息</returns>
        public Results<WATERSTATISTIC> GetDMAWaterBalance(string areaId,string stdate, string enddate)
        {
            string statusCode = "";
            string errMessage = "";
            Results<WATERSTATISTIC> rs = new Results<WATERSTATISTIC>();
            List<WATERSTATISTIC> statistic = new List<WATERSTATISTIC>();
            string strWhere = "";
            // The area filter is optional. When present it must parse as an int, because it is
            // appended to the WHERE clause unquoted.
            if (!string.IsNullOrEmpty(areaId))
            {
                int nAreaIdCheck;
                if (!int.TryParse(areaId, out nAreaIdCheck))
                {
                    rs.say.statusCode = "400";
                    rs.say.errMsg = "区域参数无效";
                    return rs;
                }
                strWhere += "and AreaID="+areaId;
            }
            DateTime  dtNow= DateTime.Now;
            DateTime dtStTmp = dtNow;
            DateTime dtEndTmp = dtNow;
            // Both dates must be given for either to apply; otherwise both default to the current
            // month.
            if(!string.IsNullOrEmpty(stdate)&&!string.IsNullOrEmpty(enddate))
            {
                // An end date after the current moment returns the empty envelope with no status
                // code or message set.
                if (DateTime.Parse(enddate) > dtNow)
                {
                    return rs;
                }
                dtStTmp = DateTime.Parse(stdate);
                dtEndTmp = DateTime.Parse(enddate);
            }
            //取月初日期也就是月份生成的日期
            dtStTmp = DBTool.GetFirstDayOfMonth(dtStTmp);
            // Both bounds are moved to the first of their month, because balance rows are keyed by
            // month start. The inclusive <= then includes the end month.
            dtEndTmp = DBTool.GetFirstDayOfMonth(dtEndTmp);
            // Rows whose deletion flag is 0 or null both count as live.
            string strSql = string.Format(@"select * from CIV_DMA_WATER_BALANCE where (是否删除=0 or 是否删除 is null) and 
                                    年月>= '{0}' and 年月<='{1}' {2} ", dtStTmp, dtEndTmp, strWhere);
            // errMessage is not checked before the loop; it is only copied into the envelope at
            // the end.
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql,out errMessage);
            foreach (DataRow dr in dt.Rows)
            {
                WATERSTATISTIC watODMADW = new WATERSTATISTIC();
                //供水量
                watODMADW.selfSupportWater = DBTool.ToFloat(dr["自供产水量"]);
                // Each balance column is copied one-to-one into its WATERSTATISTIC field through
                // DBTool.ToFloat.
                watODMADW.otherSupportWater = DBTool.ToFloat(dr["外购供水量"]);
                watODMADW.allSupportWater = DBTool.ToFloat(dr["供水总量"]);
                watODMADW.registerWater = DBTool.ToFloat(dr["注册总量"]);
                watODMADW.leakageWater = DBTool.ToFloat(dr["实际漏损"]);
                watODMADW.allLeakWater = DBTool.ToFloat(dr["漏损总量"]);
                watODMADW.billingWater = DBTool.ToFloat(dr["计费用水量"]);
                watODMADW.unBillingWater = DBTool.ToFloat(dr["免费用水量"]);
                watODMADW.lossWater = DBTool.ToFloat(dr["漏失水量"]);
                watODMADW.meteringLossWater = DBTool.ToFloat(dr["计量损失水量"]);
                watODMADW.otherLossWater = DBTool.ToFloat(dr["其他损失水量"]);
                watODMADW.meteringBillingWater = DBTool.ToFloat(dr["计费计量用水量"]);
                watODMADW.unMeteringBillingWater = DBTool.ToFloat(dr["计费未计量用水量"]);
                watODMADW.meteringUnBillingWater = DBTool.ToFloat(dr["免费计量用水量"]);
                watODMADW.unMeteringUnBillingWater = DBTool.ToFloat(dr["免费未计量用水量"]);
                watODMADW.exposedLossWater = DBTool.ToFloat(dr["明漏水量"]);
                watODMADW.unExposedLossWater = DBTool.ToFloat(dr["暗漏水量"]);
                watODMADW.backgroundLossWater = DBTool.ToFloat(dr["背景漏失"]);
                watODMADW.containerLossWater = DBTool.ToFloat(dr["水箱水池渗漏水量"]);
                watODMADW.residentWatchError = DBTool.ToFloat(dr["居民用户总分表差损失水量"]);
                watODMADW.unResidentWatchError = DBTool.ToFloat(dr["非居民用户表具误差损失水量"]);
                watODMADW.xFactorLossWater = DBTool.ToFloat(dr["未知因素损失水量"]);
                watODMADW.creator = DBTool.ToString(dr["创建人"]);
                watODMADW.createDate = DBTool.ToString(dr["创建日期"]);
                watODMADW.modifier = DBTool.ToString(dr["最近修改人"]);
                watODMADW.modifyDate = DBTool.ToString(dr["最近修改日期"]);
                watODMADW.diffSupplyAlarm = DBTool.ToFloat(dr["产销差警戒值"]);
                watODMADW.leakdownAlarm = DBTool.ToFloat(dr["可降漏空间警戒值"]);
                statistic.Add(watODMADW);
            }
            // statusCode stays empty, so callers must look at errMsg to detect a failed query.
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMessage;
            rs.getMe = statistic;
            return rs;
        }

    }
}
