/*
 * Serves operations that read and write SQL Server tables and call a GIS server. They bind address
 * IDs to equipment codes in MA271, query those addresses, and manage project, emergency-job,
 * service-place and meter-book records. They also produce statistics, an SMS text file and an
 * Excel export. Every operation reads its connection strings and linked-server names from
 * rentelin.xml through GetInfoItem on each call. Most operations report failure through IsSuccess
 * and Msg rather than by throwing. List queries fetch all matching rows, and GetPaging with
 * GetRecord then cuts the requested page out in memory. QueryEffectUserIds must run before
 * QueryEffectUserInfo and CreatMailFile, because it fills the shared temp table that they read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Text;
using CitySupport;
using System.Xml.Linq;
using System.Collections.Specialized;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.RENTELINProjectBox
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets requests run on one instance at the same time. The class keeps
    /// no fields, so each call opens its own connections. The only state shared between calls lives
    /// in the database, such as MA271 and the configured temp table, and in the configuration file.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed), ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RENTELINProjectBoxREST : IHFRQProjectBoxREST
    {
        #region 用户的分页查询以及用户挂接解除和查询

        /// <summary>
        /// 将一组用户挂接到一个管理编号上
        /// </summary>
        /// <param name="UserIDs">用气地址ID组成的字符串,用‘，’隔开</param>
        /// <param name="EquipID">角色编号</param>
        /// <returns></returns>
        public Rnt BindUserToEquip(string UserIDs, string EquipID, string loginName)
        {
            // Inserts one MA271 row per comma-separated ID, each tagged with the same EquipID,
            // loginName and current time, and reports how many inserts changed a row. All three
            // inputs are required, and a blank one returns a failure before any database work.
            Rnt result = new Rnt();
            if (string.IsNullOrWhiteSpace(UserIDs) || string.IsNullOrWhiteSpace(loginName) || string.IsNullOrWhiteSpace(EquipID))
            {
                result.IsSuccess = false;
                result.Msg = "几个参数都不能为空，请检查传入参数";
                return result;
            }

            // Splits only on the ASCII comma, so a full-width comma stays inside an ID. Empty
            // entries, such as the middle of "a,,b", are inserted as empty IDs. This code does not
            // check whether an ID already has a row in MA271.
            string[] userIDArr = UserIDs.Split(new char[] { ',' });

            string connString = GetInfoItem("rentelin.xml", "ConnString");
            int rcd = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();

                    // All inserts share one open connection but no transaction. If the third of
                    // five inserts raises a SqlException, the first two stay in MA271 while the
                    // method returns a failure carrying the server message.
                    foreach (string userID in userIDArr)
                    {
                        string sql = "insert into MA271(yqdz_id,所属立管,LoginName,Time)values(@yqdz_id,@EquipID,@LoginName,@Time)";

                        SqlCommand cmd = new SqlCommand(sql, conn);
                        cmd.Parameters.AddWithValue("@yqdz_id", userID);
                        cmd.Parameters.AddWithValue("@EquipID", EquipID);
                        cmd.Parameters.AddWithValue("@LoginName", loginName);
                        // DateTime.Now.ToString() formats with the server's current culture, so
                        // the stored Time text can differ in layout from the getdate() value that
                        // BindAllUserToEquip writes.
                        cmd.Parameters.AddWithValue("@Time", DateTime.Now.ToString());
                        if (cmd.ExecuteNonQuery() > 0)
                        {
                            rcd++;
                        }
                    }
                }

            }
            catch (SqlException ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }
            result.IsSuccess = true;
            // rcd counts only the inserts that affected at least one row. Example: UserIDs
            // "101,102,103" with all three inserts succeeding gives a message reporting 3 executed
            // and 3 succeeded.
            result.Msg = string.Format("本次执行挂接{0}条，成功{1}条", userIDArr.Length, rcd);
            return result;
        }

        /// <summary>
        /// Binds, in one INSERT ... SELECT run on the server, every address row from the linked
        /// business database that matches the optional filters and is not yet in MA271. EquipID and
        /// loginName are required. cbcNum, cbcAddress and yqAddress each narrow the set only when
        /// non-blank.
        /// </summary>
        public Rnt BindAllUserToEquip(string EquipID, string loginName, string cbcNum, string cbcAddress, string yqAddress)
        {
            Rnt result = new Rnt();
            //参数验证
            if (string.IsNullOrWhiteSpace(EquipID) || string.IsNullOrWhiteSpace(loginName))
            {
                result.IsSuccess = false;
                result.Msg = "几个参数都不能为空，请检查传入参数";
                return result;
            }

            //登录挂接数据库
            string connString = GetInfoItem("rentelin.xml", "ConnString");

            //1.提取业务版的表信息
            string linkServename = GetInfoItem("rentelin.xml", "linkServer");
            // The linked-server and database names are formatted straight into the four-part table
            // names, and here they come only from the configuration file.
            string bus_database = GetInfoItem("rentelin.xml", "busdb");

            //2.生成完整的SQL语句
            string sqlStr = string.Format(
                  @"insert into MA271 select yqdz_id,(select 所属立管=@EquipID)as 所属立管,(select LoginName=@LoginName) as LoginName,getdate() as Time
                                                                  from {0}.{1}.dbo.yongqidizhi t1,{0}.{1}.dbo.ruhujihua t2,{0}.{1}.dbo.bumen t3 
                                                                  where t1.yqdz_cbc_id=t2.rh_id and t1.yqdz_fwz_id= t3.bm_id and t1.yqdz_id not in ( select yqdz_id from MA271) ",
                                linkServename, bus_database);

            // Each filter is appended only when its argument is non-blank, after the NOT IN
            // clause, so the filters combine with AND. yqAddress and cbcAddress are substring
            // matches on yqdz_sm and rh_jhsm, while cbcNum must equal yqdz_cbc_id. Example: with
            // only cbcNum "A01" given, the query is the base text plus ' and
            // t1.yqdz_cbc_id=@cbcNum '.
            sqlStr += string.IsNullOrWhiteSpace(yqAddress) ? "" : " and yqdz_sm like '%' + @yqAddress + '%' ";
            sqlStr += string.IsNullOrWhiteSpace(cbcAddress) ? "" : " and rh_jhsm like '%' + @cbcAddress + '%' ";
            sqlStr += string.IsNullOrWhiteSpace(cbcNum) ? "" : " and t1.yqdz_cbc_id=@cbcNum ";

            //3.执行插入语句+结果收集
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand(sqlStr, conn);
                    // All five parameters are always added, even when their filter text was not
                    // appended, because SQL Server accepts parameters the statement does not use.
                    // The two address values are trimmed, while cbcNum is passed as given.
                    cmd.Parameters.AddWithValue("@EquipID", EquipID);
                    cmd.Parameters.AddWithValue("@LoginName", loginName);
                    cmd.Parameters.AddWithValue("@yqAddress", (yqAddress ?? "").Trim());
                    cmd.Parameters.AddWithValue("@cbcAddress", (cbcAddress ?? "").Trim());
                    cmd.Parameters.AddWithValue("@cbcNum", cbcNum ?? "");
                    conn.Open();
                    // num is the number of rows the INSERT ... SELECT added. Already bound IDs are
                    // excluded, so repeating the call with the same filters adds only newly
                    // eligible addresses. For example, 100 matches with 30 already bound inserts
                    // 70.
                    int num = cmd.ExecuteNonQuery();
                    cmd.Dispose();
                    conn.Close();

                    result.IsSuccess = true;
                    result.Msg = string.Format("本次成功挂接{0}条", num);
                    return result;
                }
            }
            catch (SqlException ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 解除挂接用户
        /// </summary>
        /// <param name="UserIDs">用气地址ID组成的字符串,用‘，’隔开</param>
        /// <returns></returns>
        public Rnt UnbindUserToEquip(string UserIDs)
        {
            // Deletes, in a single DELETE, every MA271 row whose yqdz_id is in the comma-separated
            // list. The message compares the number of IDs supplied with the number of rows
            // removed.
            Rnt result = new Rnt();

            if (string.IsNullOrWhiteSpace(UserIDs))
            {
                result.IsSuccess = false;
                result.Msg = "参数userids不能为空值，请检查传入参数";
                return result;
            }

            string[] userIDArr = UserIDs.Split(new char[] { ',' });

            string userids = "";

            // Builds a quoted IN list and doubles embedded single quotes, so each ID stays one
            // string literal. Example: "12,O'Neil" becomes '12','O''Neil'.
            for (int i = 0; i < userIDArr.Length; i++)
            {
                if (i != 0)
                {
                    userids += ",";
                }
                userids += "'" + userIDArr[i].Replace("'", "''") + "'";
            }

            int rcd = 0;
            //sql语句执行
            string connString = GetInfoItem("rentelin.xml", "ConnString");
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(string.Format("delete from MA271 where yqdz_id in ({0})", userids), conn) { CommandType = CommandType.Text };
                    // rcd counts deleted rows, not IDs. An ID bound twice removes two rows and an
                    // unbound ID removes none, so "1,2" can report 2 executed with 3 or with 0
                    // succeeded.
                    rcd = cmd.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }

            result.IsSuccess = true;
            result.Msg = string.Format("本次执行解除挂接{0}条，成功{1}条", userIDArr.Length, rcd);

            return result;
        }

        /// <summary>
        /// 解除挂接的post服务
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Rnt UnbindUserToEquipPost(Stream stream)
        {
            // Reads the whole request body as UTF-8, parses it into form fields with
            // Tools.FillFromString, and URL-unescapes UserIDs. A missing UserIDs field becomes an
            // empty string, which UnbindUserToEquip rejects before touching the database.
            NameValueCollection formNameValue = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            var userids = formNameValue["UserIDs"] != null ? Uri.UnescapeDataString(formNameValue["UserIDs"].ToString()) : "";
            return UnbindUserToEquip(userids);
        }

        /// <summary>
        /// 查询抄表册下的用户
        /// </summary>
        /// <param name="isBinded">true:表示已挂接，false:表示未挂接</param>
        /// <param name="paging">分页参数：top:[起始位置],[结束位置] 或 无分页参数 或 mid:[起始位置],[结束位置]</param>
        /// <param name="cbcNum">抄表册号，多个用，隔开</param>
        /// <returns></returns>
        public QueryUserResult QueryUserInfo(string isBinded, string paging, string cbcNum, string cbcAddress, string yqAddress, string whereStr)
        {
            //参数检查
            QueryUserResult result = new QueryUserResult();
            // The query needs at least one of these five filters, and paging alone is not enough.
            // If isBinded is null but another argument is set, the ToUpper call below throws
            // NullReferenceException, and the outer catch returns that message as Msg.
            if (string.IsNullOrWhiteSpace(cbcNum) && string.IsNullOrWhiteSpace(cbcAddress)
                && string.IsNullOrWhiteSpace(yqAddress) && string.IsNullOrWhiteSpace(isBinded) && string.IsNullOrWhiteSpace(whereStr))
            {
                result.IsSuccess = false;
                result.Msg = "没有可以供查询的有效参数";
                return result;
            }

            try
            {
                #region 分页处理

                int startRcd = 0;
                int endRcd = 0;
                // GetPaging returns pageFlag 0 for no paging, 1 for a malformed string and 2 for a
                // page, with startRcd and endRcd already zero-based. The malformed case is acted
                // on only after the SQL text is built, but still before any database call.
                int pageFlag = GetPaging(paging, out startRcd, out endRcd);

                #endregion 分页处理

                #region 结果收集

                DataSet dsQuery = new DataSet();

                //提取数据库信息
                string connString = GetInfoItem("rentelin.xml", "ConnString");
                //提取机关版库信息
                string linkServename = GetInfoItem("rentelin.xml", "linkServer");
                string bus_database = GetInfoItem("rentelin.xml", "busdb");
                //查询sql语句的生成
                string sqlQuery;
                //1.按条件查询
                if (!string.IsNullOrWhiteSpace(whereStr))
                {
                    // A non-blank whereStr replaces the three named filters. It is inserted as SQL
                    // text after the join conditions, so it must use the aliases t1 to t4 of this
                    // statement, where t3 is MA271 joined on yqdz_id.
                    sqlQuery = string.Format(@"select * from {0}.{1}.dbo.yongqidizhi t1,{0}.{1}.dbo.ruhujihua t2,MA271 t3,{0}.{1}.dbo.bumen t4 where t1.yqdz_cbc_id=t2.rh_id and t3.yqdz_id=t1.yqdz_id and t1.yqdz_fwz_id= t4.bm_id and {2} ",
                    linkServename, bus_database, whereStr);
                }
                else
                {
                    //2.按传入的参数查询
                    //a.提取燃气机关版信息
                    sqlQuery = string.Format(@"select * from {0}.{1}.dbo.yongqidizhi t1,{0}.{1}.dbo.ruhujihua t2,{0}.{1}.dbo.bumen t3 where t1.yqdz_cbc_id=t2.rh_id and t1.yqdz_fwz_id= t3.bm_id",
                                linkServename, bus_database);

                    // When isBinded is not TRUE, this branch selects exactly the rows that
                    // BindAllUserToEquip would insert for the same three filters, because the
                    // joins, filters and NOT IN test are identical.
                    sqlQuery += string.IsNullOrWhiteSpace(yqAddress) ? "" : " and yqdz_sm like '%' + @yqAddress + '%' ";
                    sqlQuery += string.IsNullOrWhiteSpace(cbcAddress) ? "" : " and rh_jhsm like '%' + @cbcAddress + '%' ";
                    sqlQuery += string.IsNullOrWhiteSpace(cbcNum) ? "" : " and t1.yqdz_cbc_id=@cbcNum ";
                }

                //是否对隶属关系进行过滤
                //b.挂接服务所的信息
                if (isBinded.ToUpper() == "TRUE")
                {
                    sqlQuery += " and t1.yqdz_id in ( select yqdz_id from MA271)";
                }
                else
                {
                    // Any isBinded value other than TRUE in some letter case, for example "yes" or
                    // "1", selects unbound addresses.
                    sqlQuery += " and t1.yqdz_id not in ( select yqdz_id from MA271)";
                }

                //3.分页处理
                //参数不正确
                if (pageFlag == 1)
                {
                    result.IsSuccess = false;
                    result.Msg = "分页参数不正确，正确的格式为：'mid:[起始位置],[结束位置]'或'top:[起始位置],[结束位置]'";
                    return result;
                }

                try
                {
                    // The whole result set is loaded into memory with a 60-second command timeout.
                    // The paging below only slices this DataSet, so RcdNum is the total number of
                    // matches, not the page size.
                    using (SqlConnection conn = new SqlConnection(connString))
                    {
                        SqlCommand cmd = new SqlCommand(sqlQuery, conn) { CommandType = CommandType.Text, CommandTimeout = 60 };
                        cmd.Parameters.AddWithValue("@yqAddress", (yqAddress ?? "").Trim());
                        cmd.Parameters.AddWithValue("@cbcAddress", (cbcAddress ?? "").Trim());
                        cmd.Parameters.AddWithValue("@cbcNum", cbcNum ?? "");
                        new SqlDataAdapter(cmd).Fill(dsQuery);
                    }
                }
                //捕获sql连接异常
                catch (SqlException ex)
                {
                    result.IsSuccess = false;
                    result.Msg = ex.Message;
                    return result;
                }

                //查询结果为空值
                if (dsQuery.Tables.Count == 0 || dsQuery.Tables[0].Rows.Count == 0)
                {
                    result.IsSuccess = false;
                    result.Msg = "查询结果为0";
                    return result;
                }

                #endregion 结果收集

                #region 结果返回

                //查询全部结果
                if (pageFlag == 0)
                {
                    result.IsSuccess = true;
                    result.RcdNum = dsQuery.Tables[0].Rows.Count;
                    // The four-argument GetRecord also converts the yqdz_ic and yqdz_kh_lx codes
                    // to display text. It stamps each record with the caller's isBinded string,
                    // keeping its original letter case.
                    result.UserList = GetRecord(0, dsQuery.Tables[0].Rows.Count - 1, dsQuery, isBinded);
                    return result;
                }

                //分页查询
                if (pageFlag == 2)
                {
                    result.IsSuccess = true;
                    result.RcdNum = dsQuery.Tables[0].Rows.Count;
                    // Clamps the page end to the last row. Example: with 7 matches, "mid:6,10"
                    // gives startRcd 5 and endRcd 9, which is clamped to 6, so rows 5 and 6 are
                    // returned. "mid:9,10" clamps endRcd to 6, below startRcd 8, and returns an
                    // empty list with IsSuccess true.
                    endRcd = endRcd + 1 > result.RcdNum ? result.RcdNum - 1 : endRcd;
                    result.UserList = GetRecord(startRcd, endRcd, dsQuery, isBinded);
                    return result;
                }

                #endregion 结果返回
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }

            return result;
        }
        #endregion 用户的分页查询以及用户挂接解除和查询

        #region 查询表中的字段
        /// <summary>
        /// 查询表中的字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public GetTableFieldInfoResult GetTableFieldInfo(string tableName)
        {
            // Lists the column names and type names of a table in the ConnString database. It
            // reads the syscolumns and systypes catalog views and matches them on xusertype.
            GetTableFieldInfoResult result = new GetTableFieldInfoResult();
            if (string.IsNullOrWhiteSpace(tableName))
            {
                result.isSuccess = false;
                result.Msg = "参数不能为空";
                return result;
            }

            //sql语句执行
            string connString = GetInfoItem("rentelin.xml", "ConnString");
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // object_id returns NULL for an unknown name. A misspelled table therefore
                    // yields no rows, nothing is added to InfoList, and the method still reports
                    // success.
                    SqlCommand cmd = new SqlCommand(@"SELECT  syscolumns.name,systypes.name FROM  syscolumns, systypes WHERE  syscolumns.xusertype  =  systypes.xusertype AND  syscolumns.id  =   object_id ( @tableName )", conn);
                    cmd.Parameters.AddWithValue("@tableName", tableName);
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    sda.Fill(ds);
                }
            }
            catch (SqlException ex)
            {
                result.isSuccess = false;
                result.Msg = ex.Message;
                return result;
            }

            if (ds.Tables.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    TableFieldInfo info = new TableFieldInfo();
                    // Both selected columns are named name, so values are read by position. Index
                    // 0 is the column name and index 1 is the type name.
                    info.FieldName = ds.Tables[0].Rows[i][0].ToString();
                    info.FieldType = ds.Tables[0].Rows[i][1].ToString();
                    result.InfoList.Add(info);
                }
            }

            result.isSuccess = true;
            return result;
        }
        #endregion 查询表中的字段

        #region 分配任务管理

        /// <summary>
        /// 获取工程管理
        /// </summary>
        /// <param name="Paging">分页参数</param>
        /// <param name="Type">类型</param>
        /// <returns></returns>
        public GetProjectResult GetProjectData(string Paging, string Type, string Where)
        {
            // Returns ZD_ProjectManager rows, newest AssBeginTime first, filtered by
            // caller-supplied WHERE text and by a state chosen through Type. The rows are paged in
            // memory like QueryUserInfo. Type is copied into the result before validation, so even
            // a rejected call reports it.
            GetProjectResult result = new GetProjectResult();
            result.Type = Type;
            if (string.IsNullOrWhiteSpace(Type))
            {
                result.IsSuccess = false;
                result.Msg = "参数不能为空";
                return result;
            }

            #region 分页处理

            int startRcd = 0;
            int endRcd = 0;
            // If the paging string has a non-numeric number, int.Parse in GetPaging throws. This
            // method has no catch around that call, so the exception reaches the service host.
            int pageFlag = GetPaging(Paging, out startRcd, out endRcd);
            DataSet ds = new DataSet();
            if (pageFlag == 1)
            {
                result.IsSuccess = false;
                result.Msg = "分页参数不正确，正确的格式为：'mid:[起始位置],[结束位置]'或'top:[起始位置],[结束位置]'";
                return result;
            }

            #endregion

            //链接数据库
            string connString = GetInfoItem("rentelin.xml", "ConnString");
            //查询
            string sqlstr = "select * from ZD_ProjectManager where ";

            if (string.IsNullOrWhiteSpace(Where))
            {
                // Where is SQL text inserted after WHERE. The default 1=1 keeps the appended ' and
                // ...' state filter valid when the caller gives no condition.
                Where = "1=1 ";
            }
            sqlstr = sqlstr + Where + " ";
            // The state is held in two flag columns. new is PublicRemark 0 and FinishRemark 0,
            // completed is 0 and 1, and published is 1 and 1. Any other Type adds no state filter.
            // Because publish in ProjectOperation sets only PublicRemark, a project appears under
            // published only once FinishRemark is also 1.
            switch (Type)
            {
                case "new":
                    sqlstr += "and PublicRemark=0 and FinishRemark=0";
                    break;
                case "completed":
                    sqlstr += "and PublicRemark=0 and FinishRemark=1";
                    break;
                case "published":
                    sqlstr += "and PublicRemark=1 and FinishRemark=1";
                    break;
                default:
                    break;
            }
            sqlstr += " order by AssBeginTime DESC";

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // SqlDataAdapter.Fill opens and closes the connection itself when it is not
                    // already open, so no Open call is needed here.
                    new SqlDataAdapter(new SqlCommand(sqlstr, conn) { CommandType = CommandType.Text }).Fill(ds);
                }
            }
            catch (SqlException ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }

            //查询结果为空值
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                result.IsSuccess = false;
                result.Msg = "查询结果为0";
                return result;
            }

            #region 结果返回

            //查询全部结果
            if (pageFlag == 0)
            {
                result.IsSuccess = true;
                result.RcdNum = ds.Tables[0].Rows.Count;
                // The three-argument GetRecord copies every column as text without translating any
                // codes.
                result.listInfo = GetRecord(0, ds.Tables[0].Rows.Count - 1, ds);
                return result;
            }

            //分页查询
            if (pageFlag == 2)
            {
                result.IsSuccess = true;
                result.RcdNum = ds.Tables[0].Rows.Count;
                endRcd = endRcd + 1 > result.RcdNum ? result.RcdNum - 1 : endRcd;
                result.listInfo = GetRecord(startRcd, endRcd, ds);
                return result;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// 操作类型：创建 修改 删除 发布
        /// </summary>
        /// <param name="Construction">施工方</param>
        /// <param name="AssBeginTime">派工时间</param>
        /// <param name="AssignmentID">编码</param>
        /// <param name="AssignmentPrjMan">派工人</param>
        /// <param name="AssignmentContent">派发的任务内容</param>
        /// <param name="ProjectName">工程名称</param>
        /// <param name="ProjectContent"></param>
        /// <param name="Remark">备注</param>
        /// <returns></returns>
        public Rnt ProjectOperation(string Type, string AssignmentID, string AssignmentContent,
            string ProjectName, string AssBeginTime, string Construction, string ProjectManager, string Linkman, string LinkmanNum,
            string AssignmentPrjMan, string ProjectContent, string Remark,string mapServerName)
        {
            // Creates, updates, deletes or publishes a ZD_ProjectManager row keyed by
            // AssignmentID, with Type selecting the statement. Success is reported whenever the
            // statement runs without a SqlException, even if no row was affected, for example when
            // deleting an unknown AssignmentID.
            Rnt result = new Rnt();

            //参数检查
            if (string.IsNullOrWhiteSpace(Type))
            {
                result.IsSuccess = false;
                result.Msg = "参数不能为空";
                return result;
            }

            //链接数据库
            string connString = GetInfoItem("rentelin.xml", "ConnString");

            string sqlstr = "";
            switch (Type)
            {
                //创建工程
                case "insert":
                    // New projects start with PublicRemark 0 and FinishRemark 0, which is the
                    // state GetProjectData lists under Type new. AssBeginTime is stored as the
                    // text the caller sent.
                    sqlstr = @"insert into ZD_ProjectManager(AssignmentID,AssignmentContent,
                                                                    ProjectName,AssBeginTime,Construction,ProjectManager,Linkman,LinkmanNum,AssignmentPrjMan,ProjectContent,Remark,PublicRemark,FinishRemark) 
                                                                    values(@AssignmentID,@AssignmentContent,@ProjectName,@AssBeginTime,@Construction,@ProjectManager,@Linkman,@LinkmanNum,@AssignmentPrjMan,@ProjectContent,@Remark,0,0)";
                    break;
                //修改工程
                case "update":
                    // update leaves AssBeginTime, AssignmentPrjMan and both state flags unchanged,
                    // even though their parameters are still bound.
                    sqlstr = @"update ZD_ProjectManager set AssignmentContent=@AssignmentContent,ProjectName=@ProjectName,Construction=@Construction,
                                                                    ProjectManager=@ProjectManager,Linkman=@Linkman,LinkmanNum=@LinkmanNum,ProjectContent=@ProjectContent,Remark=@Remark where AssignmentID=@AssignmentID";
                    break;
                //删除工程
                case "delete":
                    sqlstr = "delete from ZD_ProjectManager where AssignmentID=@AssignmentID";
                    break;
                //发布任务 更改T_Linpara表中的项目编号
                case "publish":
                    // Publishing first asks the GIS server to update line parameters for this
                    // AssignmentID. If that fails, nothing in the database changes. If it succeeds
                    // and the flag update below then fails, the GIS change stays in place.
                    Rnt linParaRnt = UpdateLinParaByTaskNo(mapServerName, AssignmentID);
                    if (!linParaRnt.IsSuccess)
                    {
                        result.IsSuccess = false;
                        result.Msg = "任务发布失败,原因：" + linParaRnt.Msg;
                        return result;
                    }
                    sqlstr = "update ZD_ProjectManager set PublicRemark=1 where AssignmentID=@AssignmentID";
                    break;
                default:
                    result.IsSuccess = false;
                    result.Msg = "参数错误,请检查参数";
                    return result;
            }

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(sqlstr, conn) { CommandType = CommandType.Text };
                    // The same eleven parameters are bound for every Type, and null arguments
                    // become empty strings, so a missing value is stored as '' rather than NULL.
                    // publish and delete use only @AssignmentID.
                    cmd.Parameters.AddWithValue("@AssignmentID", AssignmentID ?? "");
                    cmd.Parameters.AddWithValue("@AssignmentContent", AssignmentContent ?? "");
                    cmd.Parameters.AddWithValue("@ProjectName", ProjectName ?? "");
                    cmd.Parameters.AddWithValue("@AssBeginTime", AssBeginTime ?? "");
                    cmd.Parameters.AddWithValue("@Construction", Construction ?? "");
                    cmd.Parameters.AddWithValue("@ProjectManager", ProjectManager ?? "");
                    cmd.Parameters.AddWithValue("@Linkman", Linkman ?? "");
                    cmd.Parameters.AddWithValue("@LinkmanNum", LinkmanNum ?? "");
                    cmd.Parameters.AddWithValue("@AssignmentPrjMan", AssignmentPrjMan ?? "");
                    cmd.Parameters.AddWithValue("@ProjectContent", ProjectContent ?? "");
                    cmd.Parameters.AddWithValue("@Remark", Remark ?? "");
                    cmd.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                // A duplicate AssignmentID on insert is recognised from the wording of the
                // server's message, which depends on the language SQL Server reports errors in.
                // Any other wording passes the raw message through.
                if (ex.Message.Contains("违反了 PRIMARY KEY 约束"))
                {
                    result.Msg = "该任务编号已存在，请更换";
                }
                else
                {
                    result.Msg = ex.Message;
                }
                result.IsSuccess = false;
                return result;
            }

            result.IsSuccess = true;
            result.Msg = string.Format("操作成功");
            return result;
        }

        #endregion

        #region 用户管理

        /// <summary>
        /// 查询当前与选择立管信息有关系的所有用户
        /// </summary>
        /// <param name="stream">选择立管信息</param>
        public Rnt QueryEffectUserIdsPost(Stream stream)
        {
            // Parses the form body the same way as UnbindUserToEquipPost and passes StandpipeNos
            // on. A missing field becomes an empty string, which QueryEffectUserIds turns into the
            // single value ''.
            NameValueCollection formNameValue = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            var standpipeNos = formNameValue["StandpipeNos"] != null ? Uri.UnescapeDataString(formNameValue["StandpipeNos"].ToString()) : "";
            return QueryEffectUserIds(standpipeNos);
        }

        /// <summary>
        /// 查询当前与选择立管信息有关系的所有用户
        /// </summary>
        /// <param name="StandpipeNos">选择立管信息</param>
        public Rnt QueryEffectUserIds(string StandpipeNos)
        {
            // Replaces the contents of the temp table named in rentelin.xml with the yqdz_id of
            // every MA271 row whose 所属立管 is in the given list. The table is one store shared by
            // all callers, so a later call replaces what an earlier one left for
            // QueryEffectUserInfo and CreatMailFile.
            Rnt rnt = new Rnt();

            string connString = GetInfoItem("rentelin.xml", "ConnString");
            string linkServeName = GetInfoItem("rentelin.xml", "linkServer");
            string bus_database = GetInfoItem("rentelin.xml", "busdb");

            //立管编号临时表名
            string tempTable = GetInfoItem("rentelin.xml", "temp");

            //将储存有选择立管信息的字符串，转化为sql识别的格式
            string[] nosArr = StandpipeNos.Split(new char[] { ',' });
            StandpipeNos = "";
            // Rebuilds the argument as a quoted IN list with single quotes doubled, e.g. "L1,L2"
            // becomes 'L1','L2'. A null StandpipeNos has already thrown NullReferenceException at
            // the Split, and the SqlException handler below does not catch it.
            for (int i = 0; i < nosArr.Length; i++)
            {
                if (i != 0)
                {
                    StandpipeNos += ",";
                }
                StandpipeNos += string.Format("'{0}'", nosArr[i].Replace("'", "''"));
            }

            //生成立管对应的用户临时表
            try
            {
                string sqlStr = string.Format("delete from {0}", tempTable);

                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    // The delete runs before the insert on the same connection, without a
                    // transaction. A failing insert therefore leaves the temp table empty rather
                    // than holding the previous selection.
                    new SqlCommand(sqlStr, conn) { CommandType = CommandType.Text }.ExecuteNonQuery();

                    // The insert fills the temp table's columns by position with yqdz_id.
                    // QueryEffectUserInfo and CreatMailFile read that value back through the
                    // column id. The statement text is also returned in rnt.sql.
                    sqlStr = string.Format(@"insert into {1} select yqdz_id from MA271 where 所属立管 in ({0})", StandpipeNos, tempTable);
                    rnt.sql = sqlStr;
                    int result = new SqlCommand(sqlStr, conn).ExecuteNonQuery();
                    conn.Close();

                    //结果为空值
                    if (result <= 0)
                    {
                        // Zero inserted rows is reported as a failure. The temp table has already
                        // been cleared by then, so later reads find nothing.
                        rnt.IsSuccess = false;
                        rnt.Msg = "查询结果为0";
                        return rnt;
                    }

                    // IdRcdNum is the number of rows now staged in the temp table, which is the
                    // total a caller can page through with QueryEffectUserInfo.
                    rnt.IdRcdNum = result;
                    rnt.IsSuccess = true;
                    return rnt;
                }
            }
            catch (SqlException ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
                return rnt;
            }
        }

        /// <summary>
        /// 分页提取临时表中受影响的用户信息
        /// </summary>
        /// <param name="StartRcd"></param>
        /// <param name="EndRcd"></param>
        /// <returns></returns>
        public QueryUserResult QueryEffectUserInfo(int StartRcd, int EndRcd)
        {
            // Returns one range of the addresses staged in the temp table, joined with yongqidizhi
            // for details and with MA271 for 所属立管. StartRcd and EndRcd are 1-based and inclusive
            // here, unlike the zero-based values GetPaging produces.
            QueryUserResult result = new QueryUserResult();

            //参数检查
            if (((StartRcd < 0) && (EndRcd < 0)) || EndRcd < StartRcd)
            {
                // A range is rejected only when both bounds are negative or the end precedes the
                // start. For example, (5, 3) fails and (1, 10) passes.
                result.IsSuccess = false;
                result.Msg = "没有可以供查询的有效参数";
                return result;
            }

            //链接数据库，提取用户信息
            string connString = GetInfoItem("rentelin.xml", "ConnString");

            //提取机关版库信息
            string linkServeName = GetInfoItem("rentelin.xml", "linkServer");
            string bus_database = GetInfoItem("rentelin.xml", "busdb");

            //立管编号临时表名
            string tempTable = GetInfoItem("rentelin.xml", "temp");

            //从临时表中提取用户信息
            string sqlQuery = string.Format(
                "select t1.*,t2.所属立管 from {0}.{1}.dbo.yongqidizhi t1,MA271 t2 where t1.yqdz_id=t2.yqdz_id and t1.yqdz_id in (select top ({3}-{2}+1) id from {4} where id not in (select top ({2}-1) id from {4}))",
                linkServeName, bus_database, StartRcd, EndRcd, tempTable);

            // The range skips the first StartRcd-1 IDs of the temp table and takes the next
            // EndRcd-StartRcd+1. Example: StartRcd 11 and EndRcd 20 skip 10 IDs and take 10. The
            // IDs are then joined to MA271, so an ID bound to several standpipes yields several
            // rows.
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    SqlDataAdapter myCommand = new SqlDataAdapter(new SqlCommand(sqlQuery, conn) { CommandType = CommandType.Text });
                    DataSet dsQuery = new DataSet();
                    myCommand.Fill(dsQuery);

                    //查询结果为空值
                    if (dsQuery.Tables.Count == 0 || dsQuery.Tables[0].Rows.Count == 0)
                    {
                        result.IsSuccess = false;
                        result.Msg = "查询结果为0";
                        return result;
                    }

                    result.IsSuccess = true;
                    result.RcdNum = dsQuery.Tables[0].Rows.Count;
                    // All fetched rows are returned because the database already applied the
                    // range. RcdNum is the row count of this slice, while the staged total came
                    // from QueryEffectUserIds as IdRcdNum.
                    result.UserList = GetRecord(0, dsQuery.Tables[0].Rows.Count - 1, dsQuery);
                    return result;
                }
            }
            catch (SqlException ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 生成通知短信的文件
        /// </summary>
        /// <param name="Mail"></param>
        /// <returns></returns>
        public Rnt CreatMailFile(string Mail)
        {
            // Writes a text file with one line per distinct mobile number of the customers whose
            // addresses are staged in the temp table. Each line is the number, a space and the
            // Mail text. The method returns a relative URL to the file and depends on
            // QueryEffectUserIds having filled the table.
            Rnt rnt = new Rnt();

            //链接数据
            string connString = GetInfoItem("rentelin.xml", "ConnString");

            //提取机关版库信息
            string linkServeName = GetInfoItem("rentelin.xml", "linkServer");
            string bus_database = GetInfoItem("rentelin.xml", "busdb");

            //立管编号临时表名
            string tempTable = GetInfoItem("rentelin.xml", "temp");

            //查询语句
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    string sqlQuery = string.Format(
                        @"select distinct gr_sj_for_sms as 手机号码   
                                                                          from {0}.{1}.dbo.gerenkehu t1,{0}.{1}.dbo.yongqidizhi t2,{2} t3
                                                                          where t2.yqdz_kh_id=t1.gr_id and t2.yqdz_id =t3.id and gr_sj_for_sms is not null
                                                                          union
                                                                          select distinct kh_sj_for_sms as 手机号码
                                                                          from {0}.{1}.dbo.danweikehu t1,{0}.{1}.dbo.yongqidizhi t2,{2} t3
                                                                          where t1.kh_id=t2.yqdz_kh_id and t2.yqdz_id =t3.id and kh_sj_for_sms is not null",
                        linkServeName, bus_database, tempTable);

                    // The UNION merges numbers from gerenkehu and danweikehu and removes
                    // duplicates across both, so a number held by two customers appears once.
                    // CommandTimeout 0 lets the query run without a time limit.
                    SqlDataAdapter myCommand = new SqlDataAdapter(new SqlCommand(sqlQuery, conn)
                    {
                        CommandType = CommandType.Text,
                        CommandTimeout = 0
                    });

                    DataSet dsQuery = new DataSet();
                    myCommand.Fill(dsQuery);

                    //生成文件
                    StreamWriter dout;
                    //存储文件路径
                    string filePath = EnvironmentTool.BufFilePath + @"OutFiles\DownLoadFiles\";

                    // The file name is fixed text plus a timestamp to the second, and the file is
                    // opened with append false. Two calls in the same second write the same file,
                    // as do calls exactly 12 hours apart, because GetTempFileName uses the 12-hour
                    // hour. The later call replaces the file's contents.
                    string time = GetTempFileName();
                    string str = "短信模板 " + time;

                    try
                    {
                        // Encoding.Default is the system ANSI code page on .NET Framework, so the
                        // bytes written depend on the server's regional settings.
                        dout = new StreamWriter(filePath + str + ".txt", false, Encoding.Default);

                    }
                    catch (Exception ex)
                    {
                        rnt.IsSuccess = false;
                        rnt.Msg = ex.Message;
                        return rnt;
                    }

                    // Lines are separated by CRLF, with none after the last. Example: numbers A
                    // and B with Mail "M" give A M, CRLF, B M. With no numbers, an empty file is
                    // still written and the message reports 0.
                    if (dsQuery.Tables.Count != 0 || dsQuery.Tables[0].Rows.Count != 0)
                    {
                        for (int i = 0; i < dsQuery.Tables[0].Rows.Count; i++)
                        {
                            if (i == dsQuery.Tables[0].Rows.Count - 1)
                            {
                                DataRow row = dsQuery.Tables[0].Rows[i];
                                dout.Write(row[0].ToString() + " " + Mail);
                            }
                            else
                            {
                                DataRow row = dsQuery.Tables[0].Rows[i];
                                dout.Write(row[0].ToString() + " " + Mail + "\r\n");
                            }
                        }
                    }

                    dout.Close();

                    rnt.IsSuccess = true;
                    // The returned URL is assembled independently of filePath. The two share only
                    // the OutFiles/DownLoadFiles part and the file name.
                    rnt.url = "/BufFile/OutFiles/DownLoadFiles/" + str + ".txt";
                    rnt.Msg = "共生成短信" + dsQuery.Tables[0].Rows.Count + "条短信";
                    return rnt;
                }
            }
            catch (SqlException ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
                return rnt;
            }
        }

        /// <summary>
        /// 以当前时间生成临时文件名
        /// </summary>
        /// <returns></returns>
        public string GetTempFileName()
        {
            // hh is the 12-hour hour with no AM/PM marker, and hyphens keep the text usable in
            // file names. For example, 2:30:15 in the afternoon gives yyyy-MM-dd-02-30-15 with the
            // date filled in.
            return DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
        }
        #endregion 用户管理

        #region 抢险工单管理

        /// <summary>
        /// 某个时间段内的抢险工单
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="Parolman"></param>
        /// <param name="Type"></param>
        /// <param name="Paging"></param>
        /// <returns></returns>
        public JobListResult GetJobList(string StartTime, string EndTime, string Parolman, string Type, string Paging)
        {
            // Lists EmergencyJob rows from the ConnectionStringForXJ database, filtered by
            // optional time bounds, 出险类型 and 抢险车, and pages them in memory with GetPaging.
            // ExportToXls builds the same filter, so a change here should be mirrored there.
            JobListResult result = new JobListResult();

            string connString = GetInfoItem("rentelin.xml", "ConnectionStringForXJ");

            //安全分表中的抢修时间日期所在字段命名
            string timeField = GetInfoItem("rentelin.xml", "TimeField");

            //分页查询参数
            int startRcd = 0;
            int endRcd = 0;
            int pageFlag = GetPaging(Paging, out startRcd, out endRcd);
            if (pageFlag == 1)
            {
                result.IsSuccess = false;
                result.Msg = "分页参数不正确，正确的格式为：'mid:[起始位置],[结束位置]'或'top:[起始位置],[结束位置]'";
                return result;
            }

            //1.sql语句的生成
            string sqlQuery = " 1=1 ";

            // TimeField from the configuration names the column used for both bounds and is
            // inserted as SQL text. Both bounds are strict, so a job exactly at StartTime or
            // EndTime is excluded. The bounds are passed as strings for SQL Server to convert when
            // comparing.
            sqlQuery += string.IsNullOrWhiteSpace(StartTime) ? "" : " and " + timeField + " >@StartTime";
            sqlQuery += string.IsNullOrWhiteSpace(EndTime) ? "" : " and " + timeField + "<@EndTime";
            sqlQuery += string.IsNullOrWhiteSpace(Type) ? "" : " and 出险类型=@Type";
            sqlQuery += string.IsNullOrWhiteSpace(Parolman) ? "" : " and 抢险车=@Parolman";
            sqlQuery = string.Format(@"select * from EmergencyJob  where {0}", sqlQuery);

            DataSet ds = new DataSet();

            //2.启动sql查询
            SqlDataAdapter sda = new SqlDataAdapter(sqlQuery, connString);
            // All four parameters are bound even when their condition was skipped, and nulls
            // become empty strings.
            sda.SelectCommand.Parameters.AddWithValue("@StartTime", StartTime ?? "");
            sda.SelectCommand.Parameters.AddWithValue("@EndTime", EndTime ?? "");
            sda.SelectCommand.Parameters.AddWithValue("@Type", Type ?? "");
            sda.SelectCommand.Parameters.AddWithValue("@Parolman", Parolman ?? "");

            //捕获sql语句异常  
            try
            {
                // Fill opens and closes a connection built from the connection string. Only a
                // SqlException is turned into a failed result here.
                sda.Fill(ds);
            }
            catch (SqlException ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }

            //查询结果为空值
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                result.IsSuccess = false;
                result.Msg = "未查询到工单任务";
                return result;
            }

            //3.返回结果
            if (pageFlag == 0)
            {
                result.IsSuccess = true;
                result.RcdNum = ds.Tables[0].Rows.Count;
                result.JobList = GetRecord(0, ds.Tables[0].Rows.Count - 1, ds);
                return result;
            }

            //分页查询
            if (pageFlag == 2)
            {
                result.IsSuccess = true;
                result.RcdNum = ds.Tables[0].Rows.Count;
                // Uses the same end clamping as QueryUserInfo. RcdNum is the full match count
                // taken before slicing.
                endRcd = endRcd + 1 > result.RcdNum ? result.RcdNum - 1 : endRcd;
                result.JobList = GetRecord(startRcd, endRcd, ds);
                return result;
            }

            return result;
        }

        /// <summary>
        /// 导出某个时间段内符合筛选条件的抢险工单excel文档
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="Parolman"></param>
        /// <param name="Type"></param>
        /// <param name="Paging"></param>
        /// <returns></returns>
        public Rnt ExportToXls(string StartTime, string EndTime, string Parolman, string Type, string Paging)
        {
            // Runs the GetJobList query without paging and hands the whole table to
            // ExportOper.Export2Excel. The Paging argument is not used, so every matching job is
            // exported.
            Rnt rnt=new Rnt();

            string connString = GetInfoItem("rentelin.xml", "ConnectionStringForXJ");

            //安全分表中的抢修时间日期所在字段命名
            string timeField = GetInfoItem("rentelin.xml", "TimeField");

            //1.sql语句的生成
            string sqlQuery = " 1=1 ";

            sqlQuery += string.IsNullOrWhiteSpace(StartTime) ? "" : " and " + timeField + " >@StartTime";
            sqlQuery += string.IsNullOrWhiteSpace(EndTime) ? "" : " and " + timeField + "<@EndTime";
            sqlQuery += string.IsNullOrWhiteSpace(Type) ? "" : " and 出险类型=@Type";
            sqlQuery += string.IsNullOrWhiteSpace(Parolman) ? "" : " and 抢险车=@Parolman";
            sqlQuery = string.Format(@"select * from EmergencyJob  where {0}", sqlQuery);

            DataSet ds = new DataSet();

            //2.启动sql查询
            SqlDataAdapter sda = new SqlDataAdapter(sqlQuery, connString);
            sda.SelectCommand.Parameters.AddWithValue("@StartTime", StartTime ?? "");
            sda.SelectCommand.Parameters.AddWithValue("@EndTime", EndTime ?? "");
            sda.SelectCommand.Parameters.AddWithValue("@Type", Type ?? "");
            sda.SelectCommand.Parameters.AddWithValue("@Parolman", Parolman ?? "");

            //捕获sql语句异常  
            try
            {
                sda.Fill(ds);
            }
            catch (SqlException ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
                return rnt;
            }

            //导出excel文档

            //datatable转excel
            var dt = ds.Tables[0];
            //文件名称
            string name = "抢险工单 - " + GetTempFileName();
            //文件设计
            var dtDes = dt.Clone(); 
            // dtDes has the same columns as the data plus two empty rows, and is passed to
            // Export2Excel as its second table argument.
            dtDes.Rows.Add(dtDes.NewRow());
            dtDes.Rows.Add(dtDes.NewRow());

            string name2, eMsg;

            var url = ExportOper.Export2Excel(dt, dtDes, "", "", false, "", name, out name2, out eMsg);
            // Success depends only on eMsg being blank, and url is copied into the result in both
            // cases.
            if (string.IsNullOrWhiteSpace(eMsg))
            {
                rnt.IsSuccess = true;
            }
            else 
            {
                rnt.IsSuccess = false;
                rnt.Msg = eMsg;
            }

            rnt.url = url;

            return rnt;
        }

        /// <summary>
        /// 操作类型：creat，modify，delete
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="Parolman"></param>
        /// <param name="Type"></param>
        /// <param name="Remark"></param>
        /// <param name="OperType"></param>
        /// <returns></returns>
        public Rnt JobOperation(int ID, string StartTime, string EndTime, string Parolman, string Type,
            string Remark, string OperType)
        {
            // Inserts, updates or deletes one EmergencyJob row according to OperType, storing the
            // minutes between StartTime and EndTime in 抢险花费时间. IsSuccess is set true only when at
            // least one row is affected. Otherwise rnt comes back as constructed, with no Msg.
            Rnt rnt = new Rnt();

            //链接数据
            string connString = GetInfoItem("rentelin.xml", "ConnectionStringForXJ");

            //计算时间差
            double timespan = 0.0;
            // The elapsed time is in whole minutes, since Seconds is 0 to 59 and Seconds/60 is
            // integer division that adds 0. Example: 1 day 2:30:45 gives 1440+120+30 = 1590. An
            // EndTime before StartTime gives a negative value, and a blank time keeps 0.
            // Convert.ToDateTime throws FormatException on unparsable text, outside any try.
            if (!string.IsNullOrWhiteSpace(StartTime) && !string.IsNullOrWhiteSpace(EndTime))
            {
                DateTime Start=Convert.ToDateTime(StartTime);
                TimeSpan span = (Convert.ToDateTime(EndTime) - Start);
                timespan = span.Days*1440 + span.Hours*60 + span.Minutes + span.Seconds/60;
            }
            
            //生成sql语句
            string sqlstr = "";

            // An unknown OperType leaves the command text empty. ExecuteNonQuery then throws
            // InvalidOperationException, which the SqlException handler does not catch, although
            // finally still disposes the command and connection.
            switch (OperType)
            {
                case "creat":
                    sqlstr = string.Format(@"insert into EmergencyJob(抢险车,出发时间,到达时间,抢险花费时间,出险类型,说明) values(@Parolman,@StartTime,@EndTime,{0},@Type,@Remark)",
                        timespan);
                    break;
                case "modify":
                    // ID and the minute count are formatted directly into the text. Both are whole
                    // numbers, so no decimal separator appears.
                    sqlstr = string.Format(@"update EmergencyJob set 抢险车=@Parolman , 出发时间=@StartTime , 到达时间=@EndTime , 抢险花费时间={0} , 出险类型=@Type , 说明=@Remark where ID={1}",
                        timespan, ID);
                    break;
                case "delete":
                    sqlstr = string.Format(@"delete from EmergencyJob where ID={0}", ID);
                    break;
                default:
                    break;
            }

            //执行sql语句
            SqlConnection conn = new SqlConnection(connString);
            SqlCommand myCommand = new SqlCommand(sqlstr, conn);
            myCommand.Parameters.AddWithValue("@Parolman", Parolman ?? "");
            myCommand.Parameters.AddWithValue("@StartTime", StartTime ?? "");
            myCommand.Parameters.AddWithValue("@EndTime", EndTime ?? "");
            myCommand.Parameters.AddWithValue("@Type", Type ?? "");
            myCommand.Parameters.AddWithValue("@Remark", Remark ?? "");

            try
            {
                conn.Open();
                if (myCommand.ExecuteNonQuery() > 0)
                {
                    rnt.IsSuccess = true;
                    return rnt;
                }
            }
            catch (SqlException ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
                return rnt;
            }
            finally
            {
                myCommand.Dispose();
                conn.Dispose();
            }

            return rnt;
        }

        #endregion 抢险工单管理

        #region 提供服务所增删改查服务

        /// <summary>
        /// 查询服务所信息
        /// </summary>
        /// <returns></returns>
        public ServicePlaceInfoResult GetServicePlaceInfos()
        {
            // Reads every ServicePlaceInfo row into a ServicePlaceInfo with ID, 名称, 状态 and 坐标,
            // leaving 来源 out. On a SqlException or an empty table, only Msg is set and IsSuccess
            // keeps the value the result type starts with.
            ServicePlaceInfoResult rnt = new ServicePlaceInfoResult();

            //参入服务器路径
            string connString = GetInfoItem("rentelin.xml", "ConnString");

            //生成查询字符串
            string sqlQuery = string.Format(@"select * from ServicePlaceInfo");

            //查询
            DataSet ds = new DataSet();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    new SqlDataAdapter(sqlQuery, conn).Fill(ds);
                }
            }
            catch (SqlException ex)
            {
                rnt.Msg = ex.Message;
                return rnt;
            }

            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                rnt.Msg = "没有查询到服务所信息";
                return rnt;
            }

            //请求数据
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                ServicePlaceInfo onePlace = new ServicePlaceInfo();

                // Convert.ToInt32 needs a non-null ID. The text columns go through ToString, so
                // NULL values become empty strings.
                onePlace.ID = Convert.ToInt32(row["ID"]);
                onePlace.Name = row["名称"].ToString();
                onePlace.State = row["状态"].ToString();
                onePlace.Geometry = row["坐标"].ToString();

                rnt.list.Add(onePlace);
            }

            rnt.IsSuccess = true;
            return rnt;
        }

        /// <summary>
        /// 新增or更新or删除服务所的post服务
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Rnt ServicePlaceOperPost(Stream stream)
        {
            // Parses the form body and unescapes each field. A missing ID becomes -1 and missing
            // text fields become empty strings. A non-numeric ID makes Convert.ToInt32 throw
            // FormatException here, before ServicePlaceOper runs.
            NameValueCollection formNameValue = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            var ID = formNameValue["ID"] != null ? Convert.ToInt32(Uri.UnescapeDataString(formNameValue["ID"].ToString())) : -1;
            var Name = formNameValue["Name"] != null ? Uri.UnescapeDataString(formNameValue["Name"].ToString()) : "";
            var Geometry = formNameValue["Geometry"] != null ? Uri.UnescapeDataString(formNameValue["Geometry"].ToString()) : "";
            var State = formNameValue["State"] != null ? Uri.UnescapeDataString(formNameValue["State"].ToString()) : "";
            var oper = formNameValue["oper"] != null ? Uri.UnescapeDataString(formNameValue["oper"].ToString()) : "";

            return ServicePlaceOper(ID, Name, Geometry, State, oper);
        }

        /// <summary>
        /// 新增or更新or删除服务所
        /// </summary>
        /// <param name="ID">服务所ID</param>
        /// <param name="Name">服务所名称</param>
        /// <param name="Geometry">需要更改的坐标</param>
        /// <param name="State">须改变的状态</param>
        /// <param name="oper">操作符</param>
        /// <returns></returns>
        public Rnt ServicePlaceOper(int ID, string Name, string Geometry, string State, string oper)
        {
            // Creates, relocates or deletes a ServicePlaceInfo row. creat requires Name, Geometry
            // and State and stores 来源 as 1, modify changes only 坐标, and delete removes the row by
            // ID. Validation failures and an unknown oper set only Msg, and IsSuccess becomes true
            // only when a row was affected.
            Rnt rnt = new Rnt();

            //参入服务器路径
            string connString = GetInfoItem("rentelin.xml", "ConnString");

            string sqlQuery = "";
            switch (oper)
            {
                //新增
                case "creat":
                    if (string.IsNullOrWhiteSpace(Name) || string.IsNullOrWhiteSpace(Geometry) || string.IsNullOrWhiteSpace(State))
                    {
                        rnt.Msg = "参入参数有误,添加服务所失败,请检查;";
                        return rnt;
                    }
                    sqlQuery = @"insert into ServicePlaceInfo(名称,来源,状态,坐标) values(@Name,1,@State,@Geometry)";
                    break;
                //更改
                case "modify":
                    if (string.IsNullOrWhiteSpace(ID.ToString()) || string.IsNullOrWhiteSpace(Geometry))
                    {
                        rnt.Msg = "参入参数有误,修改服务所失败,请检查;";
                        return rnt;
                    }
                    // The integer ID is formatted into the text, while the strings go through
                    // parameters. All three string parameters are bound for every operation, even
                    // where unused.
                    sqlQuery = string.Format(@"update ServicePlaceInfo set 坐标 = @Geometry where ID = {0}", ID);
                    break;
                //删除
                case "delete":
                    if (string.IsNullOrWhiteSpace(ID.ToString()))
                    {
                        rnt.Msg = "参入参数有误,删除服务所失败,请检查;";
                        return rnt;
                    }
                    sqlQuery = string.Format(@"delete from ServicePlaceInfo where ID={0}", ID);
                    break;
                default:
                    rnt.Msg = "操作错误";
                    return rnt;
            }

            //执行语句
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand myCommand = new SqlCommand(sqlQuery, conn);
                    myCommand.Parameters.AddWithValue("@Name", Name ?? "");
                    myCommand.Parameters.AddWithValue("@State", State ?? "");
                    myCommand.Parameters.AddWithValue("@Geometry", Geometry ?? "");

                    conn.Open();
                    int result = myCommand.ExecuteNonQuery();
                    conn.Close();
                    // Zero affected rows, such as a modify of an ID with no row, returns without
                    // IsSuccess being set and without a Msg.
                    if (result > 0)
                    {
                        rnt.IsSuccess = true;
                    }
                }
            }
            catch (SqlException ex)
            {
                rnt.Msg = ex.Message;
                return rnt;
            }

            return rnt;
        }
        #endregion 提供服务所增删改查服务

        #region 地图服务的查询统计

        /// <summary>
        /// 用区域查询地图上的瓦斯表数量
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public CollectionResult CollectionEquipmentByServicePlacePost(Stream stream)
        {
            // Parses ID, LayerIds, Geometry and MapServerName from the form body. ID defaults to
            // -1, and a non-numeric ID throws FormatException before the query runs.
            NameValueCollection formNameValue = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            var ID = formNameValue["ID"] != null ? Convert.ToInt32(Uri.UnescapeDataString(formNameValue["ID"].ToString())) : -1;
            var LayerIds = formNameValue["LayerIds"] != null ? Uri.UnescapeDataString(formNameValue["LayerIds"].ToString()) : "";
            var Geometry = formNameValue["Geometry"] != null ? Uri.UnescapeDataString(formNameValue["Geometry"].ToString()) : "";
            var MapServerName = formNameValue["MapServerName"] != null ? Uri.UnescapeDataString(formNameValue["MapServerName"].ToString()) : "";

            return CollectionEquipmentByServicePlace(ID, Geometry, LayerIds, MapServerName);
        }

        /// <summary>
        /// 用区域查询地图上的瓦斯表数量
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="LayerIds"></param>
        /// <param name="Geometry"></param>
        /// <returns></returns>
        public CollectionResult CollectionEquipmentByServicePlace(int ID, string Geometry, string LayerIds, string MapServerName)
        {
            // Sends a DevCollect request for the given layers inside a polygon to the GIS server
            // of the named map service. The rows of its XML reply come back as dictionaries,
            // tagged with the caller's ID. Only LayerIds is validated, and Geometry and
            // MapServerName are used as given.
            CollectionResult rnt = new CollectionResult();

            //参数检查
            if (string.IsNullOrWhiteSpace(LayerIds))
            {
                rnt.IsSuccess = false;
                rnt.Msg = "没有有效的查询参数";
                return rnt;
            }

            //根据服务名称获取服务信息
            MapInfo mapInfo = SvrTool.GetMapInfo(MapServerName);
            if (mapInfo == null)
            {
                rnt.IsSuccess = false;
                rnt.Msg = "地图服务不存在";
                return rnt;
            }

            //开启GIS连接
            GisSeverClient GisClient = new GisSeverClient();
            // The map's data source supplies the connection: DSN as given, and Aux1 through
            // Int32.Parse, which throws on non-numeric text outside any try. Aux2 becomes the map
            // name of the request.
            GisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwEquipmentCollectOpr pwCLowerwayOpr = new PwEquipmentCollectOpr();
            pwCLowerwayOpr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            pwCLowerwayOpr.opName = "GVP_QueryOper.DevCollect";
            pwCLowerwayOpr.strCollectLayers = LayerIds;
            pwCLowerwayOpr.nGeomType = Convert.ToInt16(4);

            //解析区域点
            List<D_Dot> DotList = new List<D_Dot>();
            string[] arrStr = Geometry.Split(new char[] { ',' });
            List<MapPoint> points = new List<MapPoint>();

            for (int i = 0; i < arrStr.Length; i += 2)
            {
                points.Add(new MapPoint(Convert.ToDouble(arrStr[i]), Convert.ToDouble(arrStr[i + 1])));
            }
            var temp = points.ToArray();

            //形成多变形点D_Dot数组
            for (int i = 0; i < temp.Length; i++)
            {
                D_Dot oneDot = new D_Dot();
                oneDot.x = temp[i].X;
                oneDot.y = temp[i].Y;
                DotList.Add(oneDot);
            }
            // nPolyLen is taken from the same list as pPolyXY, so the count always matches the
            // array.
            pwCLowerwayOpr.pPolyXY = DotList.ToArray();
            pwCLowerwayOpr.nPolyLen = DotList.Count;

            //得到查询结果
            BaseResultInfo rs;

            try
            {
                rs = GisClient.SendRequest(pwCLowerwayOpr);

            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
                return rnt;
            }


            // Only ErrFlag 1 counts as success. Any other value returns the server's RtnCode as
            // Msg.
            if (rs.ErrFlag != 1)
            {
                rnt.IsSuccess = false;
                rnt.Msg = rs.RtnCode;
                return rnt;
            }

            // The reply bytes are decoded with the system default encoding and parsed into a
            // DataSet by Tools.GetDSFromXML. GetRecord then converts every row of its first table.
            var xmlValue = System.Text.Encoding.Default.GetString(rs.rtnData, 0, rs.rtnData.Length);
            DataSet ds=new DataSet();
            Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(xmlValue, out ds);

            rnt.ID = ID;
            rnt.resultList = GetRecord(0, ds.Tables[0].Rows.Count - 1, ds);
            rnt.IsSuccess = true;
            return rnt;
        }

        /// <summary>
        /// 统计服务区域内指定图层的相关量的值
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public CollectionResult CollectionUserNumByServicePlacePost(Stream stream)
        {
            // Parses ID, LayerId, Field, Geometry and MapServerName from the form body. ID
            // defaults to -1, and a non-numeric ID throws FormatException here.
            NameValueCollection formNameValue = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            var ID = formNameValue["ID"] != null ? Convert.ToInt32(Uri.UnescapeDataString(formNameValue["ID"].ToString())) : -1;
            var LayerId = formNameValue["LayerId"] != null ? Uri.UnescapeDataString(formNameValue["LayerId"].ToString()) : "";
            var Field = formNameValue["Field"] != null ? Uri.UnescapeDataString(formNameValue["Field"].ToString()) : "";
            var Geometry = formNameValue["Geometry"] != null ? Uri.UnescapeDataString(formNameValue["Geometry"].ToString()) : "";
            var MapServerName = formNameValue["MapServerName"] != null ? Uri.UnescapeDataString(formNameValue["MapServerName"].ToString()) : "";
            return CollectionUserNumByServicePlace(ID, Geometry, LayerId, Field, MapServerName);
        }

        /// <summary>
        /// 统计服务区域内指定图层的相关量的值
        /// </summary>
        /// <param name="ID">编号</param>
        /// <param name="LayerId">进行统计的图层编码</param>
        /// <param name="Field">进行统计的字段</param>
        /// <param name="Geometry">服务的区域范围</param>
        /// <param name="MapServerName">地图服务名称</param>
        /// <returns></returns>
        public CollectionResult CollectionUserNumByServicePlace(int ID, string Geometry, string LayerId,
            string Field, string MapServerName)
        {
            // Asks the GIS server for a statistic of Field over the features of one layer inside a
            // polygon. It returns a single dictionary mapping Field to the SUM value, with
            // trailing decimal zeros removed.
            CollectionResult rnt = new CollectionResult();

            //参数检查
            if (string.IsNullOrWhiteSpace(LayerId))
            {
                rnt.IsSuccess = false;
                rnt.Msg = "没有有效的查询参数";
                return rnt;
            }

            //根据服务名称获取服务信息
            MapInfo mapInfo = SvrTool.GetMapInfo(MapServerName);
            if (mapInfo == null)
            {
                rnt.IsSuccess = false;
                rnt.Msg = "地图服务不存在";
                return rnt;
            }
         

            #region 配置client客户端分析提供的服务情况

            //开启GIS连接
            GisSeverClient GisClient = new GisSeverClient();
            GisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);

            //4.1生成空间查询条件
            //查询图层信息
            PwQueryLayer pwQueryLayer = new PwQueryLayer();
            // LayerId must be numeric, because Convert.ToInt64 otherwise throws FormatException
            // outside any try.
            pwQueryLayer.layerid = Convert.ToInt64(LayerId);
            pwQueryLayer.dataType = 3;
            pwQueryLayer.subLayer = -1;
            pwQueryLayer.bRtnAll = 1;
            pwQueryLayer.nRcdNum = 10000;
            pwQueryLayer.nSIndex = 1;

            //生成查询的指令字
            PwQueryOpr pwQueryOpr = new PwQueryOpr();
            pwQueryOpr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            pwQueryOpr.opName = "GVP_StatOper.GetStatFieldInfo";
            pwQueryOpr.DataLst = new PwQueryLayer[1];
            pwQueryOpr.DataLst[0] = pwQueryLayer;
            pwQueryOpr.nCount = 1;
            pwQueryOpr.bMediaFlg = 0;
            pwQueryOpr.bAuxFlg = 0;
            pwQueryOpr.nExtPara = 3;
            pwQueryOpr.nGeomType = Convert.ToInt16(4);

            //5.1解析区域点
            List<D_Dot> DotList = new List<D_Dot>();
            // The polygon is parsed exactly as in CollectionEquipmentByServicePlace:
            // comma-separated number pairs, with the same exceptions on an odd count or null text.
            string[] arrStr = Geometry.Split(new char[] { ',' });
            List<MapPoint> points = new List<MapPoint>();

            for (int i = 0; i < arrStr.Length; i += 2)
            {
                points.Add(new MapPoint(Convert.ToDouble(arrStr[i]), Convert.ToDouble(arrStr[i + 1])));
            }
            var temp = points.ToArray();

            //5.2形成多变形点D_Dot数组
            for (int i = 0; i < temp.Length; i++)
            {
                D_Dot oneDot = new D_Dot();
                oneDot.x = temp[i].X;
                oneDot.y = temp[i].Y;
                DotList.Add(oneDot);
            }
            pwQueryOpr.pPolyXY = DotList.ToArray();
            pwQueryOpr.nPolyLen = DotList.Count;

            //6.1设置查询条件
            pwQueryOpr.nQueryType = Convert.ToInt16(0);
            pwQueryOpr.bSpaceFlg = 0;

            //6.2表达式的处理
            pwQueryOpr.strExtPara = Field; 
            #endregion


            DataSet ds = new DataSet();
            //得到查询结果
            BaseResultInfo rs;

            try
            {
                rs = GisClient.SendRequest(pwQueryOpr);

            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
                return rnt;
            }


            if (rs.ErrFlag != 1)
            {
                rnt.IsSuccess = false;
                rnt.Msg = rs.RtnCode;
                return rnt;
            }

            var xmlValue = System.Text.Encoding.Default.GetString(rs.rtnData, 0, rs.rtnData.Length);
            rnt.ID = Convert.ToInt32(ID);
            Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(xmlValue, out ds);

            Dictionary<string, string> oneResult = new Dictionary<string, string>();
            // Reads only the SUM column of the first row of the first table. Example: a SUM of
            // "1234.500" is returned as "1234.5" under the key Field.
            oneResult.Add(Field, CutZero(ds.Tables[0].Rows[0]["SUM"].ToString()));
            rnt.resultList.Add(oneResult);
            rnt.IsSuccess = true;
            return rnt;
        }

        //去除末尾的0
        private string CutZero(string str)
        {
            // Trims trailing zeros and then a trailing point, but only when the text contains a
            // point, so integers keep their zeros. Examples: "12.500" gives "12.5", "12.000" gives
            // "12", and "100" stays "100".
            if (str.Contains("."))
            {
                return str.TrimEnd(new char[] { '0' }).TrimEnd(new char[] { '.' });
            }
            return str;
        }

        #endregion 地图服务查询统计

        #region 抄表册管理相关

        /// <summary>
        /// 模糊查询抄表名称相关信息
        /// </summary>
        /// <param name="MeterBook"></param>
        /// <returns></returns>
        public ListResult QueryList(string MeterBook)
        {
            // Searches 抄表册信息表 for meter-book numbers containing MeterBook and returns each row's
            // number, reporter, entry time, centre point and area points. A null or empty
            // MeterBook matches every row with a non-null 抄表册号, and % or _ inside it act as LIKE
            // wildcards.
            ListResult result = new ListResult();

            //链接数据库
            string connString = GetInfoItem("rentelin.xml", "ConnString");

            //查询
            string sqlQuery = @"select * from 抄表册信息表 where 抄表册号 like '%' + @MeterBook + '%'";

            //数据填充
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlDataAdapter sda = new SqlDataAdapter(sqlQuery, conn);
                    sda.SelectCommand.Parameters.AddWithValue("@MeterBook", MeterBook ?? "");
                    sda.Fill(ds);
                }
            }
            catch (SqlException ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }

            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                result.IsSuccess = false;
                result.Msg = "没有查询到相应的抄表册,请更换查询条件,然后重试";
            }
            else
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    OneListResult oneResult = new OneListResult();
                    oneResult.抄表册号 = row["抄表册号"].ToString();
                    oneResult.录入人 = row["录入人"].ToString();
                    oneResult.录入时间 = row["录入时间"].ToString();
                    oneResult.区域中心坐标 = row["区域中心坐标"].ToString();
                    oneResult.区域点 = row["区域点"].ToString();
                    result.List.Add(oneResult);
                }
                result.RcdNum = ds.Tables[0].Rows.Count;
                // DisplayFieldList names four of the five fields filled above and leaves out 区域点.
                result.DisplayFieldList = "抄表册号,录入人,录入时间,区域中心坐标";
                result.IsSuccess = true;
            }

            return result;
        }

        /// <summary>
        /// 抄表册相关属性的增删改
        /// </summary>
        /// <param name="type">增删改的类型:creat，modify，delete</param>
        /// <param name="bookNumber">抄表册号</param>
        /// <param name="reporter">录入人</param>
        /// <param name="centerPoint">中心点</param>
        /// <param name="geometry">区域范围</param>
        /// <returns></returns>
        public MeterBookOperResult OperateMeterBook(string type, string bookNumber, string reporter, string centerPoint,
string geometry, string area)
        {
            // Creates, updates or deletes a 抄表册信息表 row keyed by bookNumber, and creat and modify
            // stamp 录入时间 with the server's current time. type and bookNumber are both required and
            // are copied into the result before validation.
            MeterBookOperResult rnt = new MeterBookOperResult();
            rnt.type = type;
            rnt.bookNumber = bookNumber;

            //检查参数
            if (string.IsNullOrWhiteSpace(type) || string.IsNullOrWhiteSpace(bookNumber))
            {
                rnt.IsSuccess = false;
                rnt.Msg = "输入的参数不正确,请确认操作类型和抄表册号是否正确输入";
                return rnt;
            }

            //链接数据库
            string connString = GetInfoItem("rentelin.xml", "ConnString");

            //生成相关的sql语句
            string sqlQuery = "";
            // An unrecognised type leaves the command text empty. ExecuteNonQuery then throws
            // InvalidOperationException, which the SqlException handler does not catch.
            switch (type)
            {
                //增加
                case "creat":
                    sqlQuery = @"insert into 抄表册信息表(抄表册号,录入人,录入时间,区域中心坐标,区域点,面积) values(@bookNumber,@reporter,@reportTime,@centerPoint,@geometry,@area)";
                    break;
                //修改
                case "modify":
                    sqlQuery = @"update 抄表册信息表 set 录入人=@reporter,录入时间=@reportTime,区域中心坐标=@centerPoint,区域点=@geometry,面积=@area where 抄表册号=@bookNumber";
                    break;
                //删除
                case "delete":
                    sqlQuery = @"delete from 抄表册信息表 where 抄表册号=@bookNumber";
                    break;
                default:
                    break;
            }

            //执行sql语句
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand myCommand = new SqlCommand(sqlQuery, conn);
                    myCommand.Parameters.AddWithValue("@bookNumber", bookNumber);
                    myCommand.Parameters.AddWithValue("@reporter", reporter ?? "");
                    // HH is the 24-hour hour and the format is fixed-width, so these timestamps
                    // order correctly as text.
                    myCommand.Parameters.AddWithValue("@reportTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    myCommand.Parameters.AddWithValue("@centerPoint", centerPoint ?? "");
                    myCommand.Parameters.AddWithValue("@geometry", geometry ?? "");
                    myCommand.Parameters.AddWithValue("@area", area ?? "");

                    conn.Open();
                    result = myCommand.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            // After a SqlException, result is still 0, so this branch replaces the server message
            // with the generic text. The same text is returned when the statement affected no row,
            // for example a modify of an unknown book number.
            if (result > 0)
            {
                rnt.IsSuccess = true;
            }
            else
            {
                rnt.IsSuccess = false;
                rnt.Msg = "sql语句执行有误,请检查参数传递是否正确";
            }

            return rnt;
        }
        /// <summary>
        /// 在事件发展轴上统计抄表班组的相关工作量
        /// </summary>
        /// <param name="ClassName"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public WorkloadResult StatWorkload(string ClassName, string startDate, string endDate)
        {
            // Calls StatStaffWorkload when ClassName is given and StatClassWorkload otherwise,
            // passing the linked-server name, database name and date range. Each returned row
            // becomes a OneWorkloadResult with area, total and average consumption and household
            // count. IsSuccess is true even when no rows come back.
            WorkloadResult rnt = new WorkloadResult();

            //开启数据服务，链接数据信息
            string connString = GetInfoItem("rentelin.xml", "ConnString");

            string linkServeName = GetInfoItem("rentelin.xml", "linkServer");
            string bus_database = GetInfoItem("rentelin.xml", "busdb");

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    //启动相关的存储过程
                    SqlCommand cmd;

                    if (!string.IsNullOrWhiteSpace(ClassName))
                    {
                        cmd = new SqlCommand("StatStaffWorkload", conn);
                        cmd.CommandType = CommandType.StoredProcedure;

                        // The NVarChar parameters have no explicit size, so ADO.NET sizes them
                        // from the value. A null startDate or endDate is C# null rather than
                        // DBNull.Value, which ADO.NET treats as a parameter that was not supplied.
                        SqlParameter srv_lnk = new SqlParameter("@srv_lnk", SqlDbType.NVarChar);
                        srv_lnk.Value = linkServeName;
                        cmd.Parameters.Add(srv_lnk);

                        SqlParameter database = new SqlParameter("@database", SqlDbType.NVarChar);
                        database.Value = bus_database;
                        cmd.Parameters.Add(database);

                        SqlParameter className = new SqlParameter("@className", SqlDbType.NVarChar);
                        className.Value = ClassName;
                        cmd.Parameters.Add(className);

                        SqlParameter _startDate = new SqlParameter("@startDate", SqlDbType.NVarChar);
                        _startDate.Value = startDate;
                        cmd.Parameters.Add(_startDate);

                        SqlParameter _endDate = new SqlParameter("@endDate", SqlDbType.NVarChar);
                        _endDate.Value = endDate;
                        cmd.Parameters.Add(_endDate);
                    }
                    else
                    {
                        cmd = new SqlCommand("StatClassWorkload", conn);
                        cmd.CommandType = CommandType.StoredProcedure;

                        SqlParameter srv_lnk = new SqlParameter("@srv_lnk", SqlDbType.NVarChar);
                        srv_lnk.Value = linkServeName;
                        cmd.Parameters.Add(srv_lnk);

                        SqlParameter database = new SqlParameter("@database", SqlDbType.NVarChar);
                        database.Value = bus_database;
                        cmd.Parameters.Add(database);

                        SqlParameter _startDate = new SqlParameter("@startDate", SqlDbType.NVarChar);
                        _startDate.Value = startDate;
                        cmd.Parameters.Add(_startDate);

                        SqlParameter _endDate = new SqlParameter("@endDate", SqlDbType.NVarChar);
                        _endDate.Value = endDate;
                        cmd.Parameters.Add(_endDate);
                    }
                    conn.Open();

                    //启动语句，返回结果
                    SqlDataReader myReader = cmd.ExecuteReader();
                    while (myReader.Read())
                    {
                        OneWorkloadResult result = new OneWorkloadResult();
                        result.名称 = myReader["名称"].ToString();
                        result.ID = myReader["ID"].ToString();
                        // A NULL column reads as an empty string through ToString, and these
                        // checks map that to 0 so Convert never sees DBNull. The source column
                        // 抄表面积 fills the field 抄表区域面积.
                        result.抄表区域面积 = myReader["抄表面积"].ToString() == "" ? 0 : Convert.ToDouble(myReader["抄表面积"]);
                        result.总用气量 = myReader["总用气量"].ToString() == "" ? 0 : Convert.ToDouble(myReader["总用气量"]);
                        result.抄表户数 = myReader["抄表户数"].ToString() == "" ? 0 : Convert.ToInt32(myReader["抄表户数"]);
                        result.平均用气量 = myReader["平均用气量"].ToString() == "" ? 0 : Convert.ToDouble(myReader["平均用气量"]);
                        rnt.list.Add(result);
                    }
                    conn.Close();
                }
            }
            catch (SqlException ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
                return rnt;
            }

            // Reached after every row has been read, including when there were none, in which case
            // list stays empty.
            rnt.IsSuccess = true;
            return rnt;
        }

        /// <summary>
        /// 提取所辖范围的服务情况
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="servicePlace"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public StatOrderResult StatOrderPosition(string startTime, string endTime, string servicePlace, string type)
        {
            // Counts the work orders created within the date range, grouped by service area and
            // order type. For each group it also returns a ';'-separated list of the x,y positions
            // of the standpipes the orders belong to. The optional servicePlace and type filters
            // apply to both.
            StatOrderResult rnt = new StatOrderResult();

            //开启数据服务，查询工单信息
            string connString = GetInfoItem("rentelin.xml", "ConnString");
            string gisDatabase = GetInfoItem("rentelin.xml", "gisdb");

            DataSet ds = new DataSet();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // value holds the optional filters and is inserted into both the outer query
                    // and the correlated subquery. Counts and coordinate lists therefore always
                    // come from the same rows.
                    string value = "";
                    if (!string.IsNullOrWhiteSpace(servicePlace))
                    {
                        value += " and 所属服务区=@servicePlace";
                    }
                    if (!string.IsNullOrWhiteSpace(type))
                    {
                        value += " and 工单类型=@type";
                    }
                    // Orders reach positions through a chain of joins. 用气地址ID links to
                    // MA271.yqdz_id, 所属立管 links to 立管编号 in MA922 of the gisdb database, and oID
                    // links to FID in rentelin.dbo.MF922, whose xmin and ymin form the coordinate.
                    // FOR XML PATH concatenates ';x,y' pieces and STUFF removes the leading ';'.
                    // Example: two orders give "10,20;11,21" and 数量 2.
                    SqlDataAdapter sda = new SqlDataAdapter(string.Format(@"select 所属服务区,工单类型,(
                                                                                                            select stuff((select ';'+坐标 from (
						                                                                                                                                        select 所属服务区,工单类型,(convert(varchar,xmin)+','+convert(varchar,ymin)) 坐标 
                                                                                                                                                                from OrderDetailInfo a,MA271 b,{0}.dbo.MA922 c,rentelin.dbo.MF922 d
						                                                                                                                                        where a.用气地址ID=b.yqdz_id and b.所属立管=c.立管编号 and c.oID=d.FID and 工单创建日期>@startTime and 工单创建日期<@endTime and 所属服务区 is not null {1}
                                                                                                                                                            ) t
						                                                                                                             where 所属服务区=t1.所属服务区 and 工单类型=t1.工单类型 for xml path('')),1,1,'')
                                                                                                         ) as 坐标,count(坐标) 数量
                                                                from (select 所属服务区,工单类型,(convert(varchar,xmin)+','+convert(varchar,ymin)) 坐标 
                                                                          from OrderDetailInfo a,MA271 b,{0}.dbo.MA922 c,rentelin.dbo.MF922 d
                                                                          where a.用气地址ID=b.yqdz_id and b.所属立管=c.立管编号 and c.oID=d.FID and 工单创建日期>@startTime and 工单创建日期<@endTime and 所属服务区 is not null {1}) t1
                                                                group by 所属服务区,工单类型 order by 所属服务区", gisDatabase, value), conn);
                    sda.SelectCommand.Parameters.AddWithValue("@startTime", startTime ?? "");
                    sda.SelectCommand.Parameters.AddWithValue("@endTime", endTime ?? "");
                    sda.SelectCommand.Parameters.AddWithValue("@servicePlace", servicePlace ?? "");
                    sda.SelectCommand.Parameters.AddWithValue("@type", type ?? "");
                    sda.Fill(ds);
                }
            }
            catch (SqlException ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
                return rnt;
            }

            //结果填充
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                rnt.IsSuccess = false;
                rnt.Msg = "所选日期内没有工单信息,请更改条件后重试";
                return rnt;
            }

            foreach (DataRow row in ds.Tables[0].Rows)
            {
                OrderResult result = new OrderResult();
                // Columns are read by position in SELECT order: service area, order type,
                // coordinates, then count.
                result.服务所 = row[0].ToString();
                result.工单类型 = row[1].ToString();
                result.坐标 = row[2].ToString();
                result.数量 = Convert.ToInt32(row[3]);
                rnt.resultList.Add(result);
            }

            rnt.IsSuccess = true;
            return rnt;
        }

        /// <summary>
        /// 查询抄表班组
        /// </summary>
        public ClassInfoResult QueryClassName()
        {
            // Returns ID and name of every bumen row in the linked business database whose
            // bm_sfhqz is '1', the same filter QueryOverviewInfo uses.
            ClassInfoResult result = new ClassInfoResult();

            //开启数据服务，链接数据信息
            string connString = GetInfoItem("rentelin.xml", "ConnString");

            string linkServeName = GetInfoItem("rentelin.xml", "linkServer");
            string bus_database = GetInfoItem("rentelin.xml", "busdb");

            //构建sql语句
            string sqlQuery = string.Format(@"select bm_id as ID,bm_mc as 名称 from {0}.{1}.dbo.bumen where bm_sfhqz='1'", linkServeName, bus_database);

            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    new SqlDataAdapter(sqlQuery, conn).Fill(ds);
                }
            }
            catch (SqlException ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }

            //没有记录
            if (ds.Tables.Count == 0 | ds.Tables[0].Rows.Count == 0)
            {
                result.IsSuccess = false;
                result.Msg = "没有查询到抄表班组,请检查数据库数据正确性";
                return result;
            }

            //进行结果填充
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                ClassInfo oneResult = new ClassInfo();
                oneResult.ID = row["ID"].ToString();
                oneResult.Name = row["名称"].ToString();
                result.list.Add(oneResult);
            }
            result.IsSuccess = true;
            return result;
        }


        /// <summary>
        /// 在管理图中概览各个抄表班组相关的抄表册
        /// </summary>
        public OverviewInfoResult QueryOverviewInfo()
        {
            // Groups the meter books of ruhujihua by the name of their owning bumen row, matching
            // rh_yys_id to bm_id where bm_sfhqz is '1'. Each name is returned with its book
            // numbers and their count.
            OverviewInfoResult result = new OverviewInfoResult();

            //开启数据服务，链接数据信息
            string connString = GetInfoItem("rentelin.xml", "ConnString");

            string linkServeName = GetInfoItem("rentelin.xml", "linkServer");
            string bus_database = GetInfoItem("rentelin.xml", "busdb");

            //按班组汇总抄表册号
            string sqlQuery = string.Format(@"select 名称,stuff(抄表册号,1,1,'') as 抄表册号  from (select 名称,
                (
                    select ','+抄表册号 from (select bm_mc as 名称,rh_id as 抄表册号 
                                              from {0}.{1}.dbo.bumen t1,{0}.{1}.dbo.ruhujihua t2 
                                              where t1.bm_id=t2.rh_yys_id and bm_sfhqz='1') A
                    where A.名称=B.名称
                    for xml path('')
                ) as 抄表册号 from (
                    select bm_mc as 名称,rh_id as 抄表册号 
                    from {0}.{1}.dbo.bumen t1,{0}.{1}.dbo.ruhujihua t2 
                    where t1.bm_id=t2.rh_yys_id and bm_sfhqz='1'
                ) B
                GROUP BY 名称) C", linkServeName, bus_database);

            // The SQL concatenates ',book' pieces per name with FOR XML PATH, and STUFF removes
            // the first comma. Grouping is by name, so two departments sharing a bm_mc are merged
            // into one entry.
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    new SqlDataAdapter(sqlQuery, conn).Fill(ds);
                }
            }
            catch (SqlException ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }

            //没有记录
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                result.IsSuccess = false;
                result.Msg = "没有查询到抄表班组以及其关联的抄表册,请检查数据库数据正确性";
                return result;
            }

            //进行结果填充
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                OverviewInfo oneResult = new OverviewInfo();
                oneResult.className = row["名称"].ToString();
                // The comma list is split back into an array, and sum is its length. Example:
                // "R01,R02,R03" gives three numbers and sum 3.
                oneResult.bookNumber = row["抄表册号"].ToString().Split(new char[] { ',' });
                oneResult.sum = oneResult.bookNumber.Length;
                result.list.Add(oneResult);
            }
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 查询指定抄表册的详细信息
        /// </summary>
        /// <param name="IDs">抄表册号，多个用，隔开</param>
        /// <returns></returns>
        public DetailInfoResult QueryDetailInfo(string IDs)
        {
            // Returns stored details for each requested meter-book number, including numbers with
            // no row in 抄表册信息表. Each entry is marked 已绘制 or 未绘制 depending on whether 区域点 is blank.
            DetailInfoResult result = new DetailInfoResult();

            //参数检查
            if (string.IsNullOrWhiteSpace(IDs))
            {
                result.IsSuccess = false;
                result.Msg = "没有抄表册,请检查";
                return result;
            }

            string connString = GetInfoItem("rentelin.xml", "ConnString");

            //构建sql语句
            string sqlQuery = @"select id as 抄表册号,录入人,录入时间,区域点,区域中心坐标 from 抄表册信息表 a1 right join (select * from func_splitid(@IDs,',')) a2 on a1.抄表册号=a2.id";

            // The database function func_splitid turns IDs into rows with a column id, and the
            // RIGHT JOIN keeps every one of them. Example: "B1,B2" with only B1 stored returns two
            // rows, and B2 has empty details and 未绘制.
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlDataAdapter sda = new SqlDataAdapter(sqlQuery, conn);
                    sda.SelectCommand.Parameters.AddWithValue("@IDs", IDs);
                    sda.Fill(ds);
                }
            }
            catch (SqlException ex)
            {
                result.IsSuccess = false;
                result.Msg = ex.Message;
                return result;
            }

            //没有记录
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                result.IsSuccess = false;
                result.Msg = "没有查询相关抄表册,请检查数据库数据正确性";
                return result;
            }

            //进行结果填充
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                DetailInfo oneResult = new DetailInfo();
                oneResult.bookNumber = row["抄表册号"].ToString();
                oneResult.reporter = row["录入人"].ToString();
                oneResult.reportTime = row["录入时间"].ToString();
                oneResult.points = row["区域点"].ToString();
                oneResult.centerPoint = row["区域中心坐标"].ToString();
                oneResult.state = string.IsNullOrWhiteSpace(oneResult.points) ? "未绘制" : "已绘制";
                result.list.Add(oneResult);
            }
            result.IsSuccess = true;
            return result;
        }

        #endregion 抄表册管理相关

        #region 公共方法

        /// <summary>
        /// 解析分页参数
        /// </summary>
        /// <param name="paging">top:[条数] 或 mid:[起始位置],[结束位置] 或 空</param>
        /// <param name="startRcd">起始记录（从0开始）</param>
        /// <param name="endRcd">结束记录（从0开始）</param>
        /// <returns>0：不分页，1：参数不正确，2：分页</returns>
        public int GetPaging(string paging, out int startRcd, out int endRcd)
        {
            // Both outputs are reset first, so callers get 0 and 0 whenever the result is 0 or 1.
            startRcd = 0;
            endRcd = 0;

            //无分页参数
            if (string.IsNullOrWhiteSpace(paging))
            {
                return 0;
            }

            // The mode is the text before the first colon, and only the piece after it is read.
            // Anything after a second colon is ignored, and the mode is lower-cased, so "TOP:5"
            // also works.
            string[] pagingArr = paging.Split(new char[] { ':' });
            if (pagingArr.Length < 2)
            {
                return 1;
            }

            string mode = pagingArr[0].ToLower();

            //取前若干条
            if (mode == "top" && !string.IsNullOrEmpty(pagingArr[1]))
            {
                // top:N asks for the first N records, so "top:10" gives startRcd 0 and endRcd 9. A
                // non-numeric N makes int.Parse throw FormatException, which propagates to the
                // caller.
                startRcd = 0;
                endRcd = int.Parse(pagingArr[1]) - 1;
                return 2;
            }

            //取中间的记录
            if (mode == "mid" && !string.IsNullOrEmpty(pagingArr[1]))
            {
                // mid:a,b takes 1-based positions a to b inclusive and converts them to zero-based
                // indexes, so "mid:11,20" gives 10 and 19. Values after a second comma are
                // ignored, and fewer than two values counts as malformed.
                string[] rangeArr = pagingArr[1].Split(new char[] { ',' });
                if (rangeArr.Length < 2)
                {
                    return 1;
                }
                startRcd = int.Parse(rangeArr[0]) - 1;
                endRcd = int.Parse(rangeArr[1]) - 1;
                return 2;
            }

            // Any other mode, or a known mode with nothing after the colon, is malformed.
            return 1;
        }

        /// <summary>
        /// 读取配置文件中的配置项
        /// </summary>
        /// <param name="configName">配置文件名</param>
        /// <param name="key">配置项名称</param>
        /// <returns></returns>
        public string GetInfoItem(string configName, string key)
        {
            // Reads a configuration file from the conf\ZalroRio folder under
            // EnvironmentTool.ConfCenterCityInterface. It returns the text of the first child of
            // the root element named key. It returns an empty string when no such child exists or
            // when either argument is empty.
            if (string.IsNullOrEmpty(configName) || string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            string configPath = EnvironmentTool.ConfCenterCityInterface + "\\conf\\ZalroRio\\" + configName;
            // The file is loaded from disk on every call, so edits take effect on the next
            // request. A missing or malformed file makes XDocument.Load throw. Most callers here
            // make this call outside their try blocks, so the exception reaches the service host.
            XDocument doc = XDocument.Load(configPath);

            string value = "";
            foreach (XElement element in doc.Root.Elements(key))
            {
                if (element.Name.LocalName == key)
                {
                    value = element.Value;
                    break;
                }
            }
            return value;
        }

        /// <summary>
        /// 提取指定范围的记录，并转换表类型与用户类型的显示值
        /// </summary>
        private List<Dictionary<string, string>> GetRecord(int startRcd, int endRcd, DataSet dataSet, string isBinded)
        {
            // Turns rows startRcd to endRcd of the first table into dictionaries keyed by column
            // name, clamping endRcd to the last row. yqdz_ic codes 0, 1 and 2 become meter-type
            // labels, and any other value, including empty, becomes an empty string. yqdz_kh_lx 1
            // becomes 工商用户 and every other value becomes 民用户.
            List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();
            if (dataSet.Tables.Count > 0)
            {
                DataTable table = dataSet.Tables[0];
                if (endRcd + 1 > table.Rows.Count)
                {
                    endRcd = table.Rows.Count - 1;
                }

                // A startRcd greater than the clamped endRcd skips the loop and yields an empty
                // list.
                for (int i = startRcd; i <= endRcd; i++)
                {
                    Dictionary<string, string> record = new Dictionary<string, string>();
                    DataRow row = table.Rows[i];
                    for (int j = 0; j < table.Columns.Count; j++)
                    {
                        string columnName = table.Columns[j].ToString();
                        string cellValue = row[j].ToString();
                        string text = "";
                        switch (columnName)
                        {
                            //表类型
                            case "yqdz_ic":
                                if (cellValue == "0")
                                {
                                    text = "普表";
                                }
                                else if (cellValue == "1")
                                {
                                    text = "IC卡表";
                                }
                                else if (cellValue == "2")
                                {
                                    text = "标准IC卡表";
                                }
                                break;
                            //用户类型
                            case "yqdz_kh_lx":
                                text = cellValue == "1" ? "工商用户" : "民用户";
                                break;
                            default:
                                text = cellValue;
                                break;
                        }
                        record.Add(columnName, text);
                    }
                    // Each record gets an extra IsBinded entry holding the caller's string as
                    // given, e.g. "true" or "TRUE".
                    record.Add("IsBinded", isBinded);
                    records.Add(record);
                }
            }
            return records;
        }

        /// <summary>
        /// 提取指定范围的记录
        /// </summary>
        private List<Dictionary<string, string>> GetRecord(int startRcd, int endRcd, DataSet dataSet)
        {
            // Uses the same slicing and clamping as the four-argument overload, but copies every
            // value as its ToString text, so NULL becomes an empty string and no codes are
            // translated.
            List<Dictionary<string, string>> records = new List<Dictionary<string, string>>();
            if (dataSet.Tables.Count > 0)
            {
                DataTable table = dataSet.Tables[0];
                if (endRcd + 1 > table.Rows.Count)
                {
                    endRcd = table.Rows.Count - 1;
                }

                for (int i = startRcd; i <= endRcd; i++)
                {
                    Dictionary<string, string> record = new Dictionary<string, string>();
                    DataRow row = table.Rows[i];
                    for (int j = 0; j < table.Columns.Count; j++)
                    {
                        record.Add(table.Columns[j].ToString(), row[j].ToString());
                    }
                    records.Add(record);
                }
            }
            return records;
        }

        /// <summary>
        /// 按任务编号更新地图服务中的线参数
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="taskNo">任务编号</param>
        /// <returns></returns>
        private Rnt UpdateLinParaByTaskNo(string mapServerName, string taskNo)
        {
            // Asks the GIS server of the named map service to run the G_UpdateLinParaByTaskNo edit
            // with taskNo as its field value. It sets up the connection the same way as the
            // collection queries. Success requires ErrFlag 1; otherwise RtnCode or the exception
            // message is returned for ProjectOperation to prefix.
            Rnt rnt = new Rnt();

            //根据服务名称获取服务信息
            MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
            if (mapInfo == null)
            {
                rnt.IsSuccess = false;
                rnt.Msg = "地图服务不存在";
                return rnt;
            }

            //开启GIS连接
            GisSeverClient GisClient = new GisSeverClient();
            GisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);

            PwFieldValueOper fieldValueOper = new PwFieldValueOper();
            fieldValueOper.opName = "GVP_EditOper.G_UpdateLinParaByTaskNo";
            fieldValueOper.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            fieldValueOper.strFieldValue = taskNo;

            BaseResultInfo rs;
            try
            {
                rs = GisClient.SendRequest(fieldValueOper);
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
                return rnt;
            }

            if (rs.ErrFlag != 1)
            {
                rnt.IsSuccess = false;
                rnt.Msg = rs.RtnCode;
                return rnt;
            }

            rnt.IsSuccess = true;
            return rnt;
        }

        #endregion 公共方法
    }
}
