/*
 * Reads and maintains the per-layer rows of [工单设备编辑配置表], each holding a station, layer name,
 * feedback table, field set, GIS layer, layer type and legend. It also runs a paged ledger query
 * and two updates that stamp a user and time onto project events. Every method builds its SQL as
 * text, passes string values through Tools.SqlText to double single quotes, and runs the text
 * through DataBaseHelper. GetStationsCon turns the user's managed stations into an OR'ed
 * condition. GetLayerConfigs and GetFourParamsPageList both AND that condition in unless it comes
 * back empty. GetLayerLegends supplies the relative image paths that are stored as 图例, and
 * GetLayerConfigs later reads those images back as Base64.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CityServer.Lawer.SQLServerTools;
using TelnoDex;
using Peldavia_MapGISCitySvr_Edit;
using Peldavia_MapGISCitySvr_Media;
using Newtonsoft.Json;
using LayerCfgTool;
using CityServer.CaseCenter;
using Robot;
using System.IO;

namespace CityServer.GISProject
{
    /// <summary>
    /// 设置工作类
    /// </summary>
    public class ProjectSettingOper
    {
        /// <summary>
        /// 调整图层顺序
        /// </summary>
        /// <param name="orders"></param>
        /// <returns></returns>
        internal static Status UpdateLayerConfigOrder(List<LayerOrder> orders)
        {
            Status result = new Status();
            // Issues one UPDATE per entry, setting 序号 to item.order on the row with the matching
            // ID. An empty list issues nothing and still returns the new Status. Both values are
            // formatted unquoted, so they are expected to be numeric.
            foreach (LayerOrder item in orders)
            {
                string sql = string.Format(@"update [工单设备编辑配置表] 
                                set 序号={0} 
                                where ID={1}", item.order, item.ID);
                DataBaseHelper.ExecuteNonQuery(sql);
            }
            return result;
        }
        /// <summary>
        /// 添加图层配置信息
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        internal static Status AddLayerConfig(LayerConfig config)
        {
            Status result = new Status();
            string sql_max = @"select max(序号) from 工单设备编辑配置表";
            // New rows are appended at the end of the ordering: the current maximum 序号 plus one.
            // For example, a maximum of 7 gives the new row 8.
            int order = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql_max)) + 1;
            // Only 序号 is written unquoted; the seven text columns are quoted and escaped. GIS过滤条件
            // and the 附属数据 columns are not in the column list, so they take whatever the table
            // gives them.
            string sql = string.Format(@"insert into [工单设备编辑配置表]
                           (所属站点,图层名称,反馈表名,字段集,GIS图层,图层类型,图例,序号) values(
                             '{0}'
                            ,'{1}'
                            ,'{2}'
                            ,'{3}'
                            ,'{4}'
                            ,'{5}'
                            ,'{6}'
                            ,{7}
                            )", Tools.SqlText(config.所属站点), Tools.SqlText(config.图层名称), Tools.SqlText(config.反馈表名), Tools.SqlText(config.字段集), Tools.SqlText(config.GIS图层), Tools.SqlText(config.图层类型), Tools.SqlText(config.图例), order);
            DataBaseHelper.ExecuteNonQuery(sql);
            return result;
        }

        /// <summary>
        /// Returns a WHERE fragment limiting field to the user's stations. An empty string means no
        /// limit, and callers skip the condition in that case.
        /// </summary>
        private static string GetStationsCon(string field, string userId)
        {
            var accountArea = WorkFlowManageOper.GetStation(userId).getMe;
            if (accountArea == null)
            {
                return "";
            }
            // 站点_全部 marks full scope. Both it and a null station list produce an empty string, so
            // the query returns every station.
            if (accountArea.Contains("站点_全部"))
            {
                return ""; //管理范围是全部，就查所有
            }

            List<string> _tempArea = new List<string>();
            foreach (var item in accountArea)
            {
                // Each station matches either exactly or as a comma-wrapped member of a stored
                // list. For example, station A gives (所属站点 like '%,A,%' or 所属站点='A'). A stored
                // ',A,B,' matches, but 'A,B' matches neither branch.
                _tempArea.Add(string.Format(" ({0} like '%,{1},%' or {0}='{1}') ", field, Tools.SqlText(item)));
            }
            // The conditions are OR'ed together, and an empty station list also yields an empty
            // string. Callers wrap the result in parentheses before ANDing it.
            string exarea = string.Join(" or ", _tempArea);
            return exarea;
        }

        /// <summary>
        /// 查询图层配置信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        internal static Results<LayerConfig> GetLayerConfigs(string userId)
        {
            Results<LayerConfig> result = new Results<LayerConfig>();
            result.say.statusCode = "0000";
            result.say.errMsg = "";
            // where 1=1 lets every later filter start with ' and'. The bare text is kept in sql so
            // the fallback query below can reuse it without the station filter.
            string sql = "select * from [工单设备编辑配置表] where 1=1 ";
            string ord = "序号";
            string _errMsg;
            var cname = DataBaseHelper.GetTableColumnNames("工单设备编辑配置表", out _errMsg);
            // Sorts by 序号 when the table has that column and by ID otherwise. The same column list
            // later decides whether the 附属数据 columns can be read.
            if (!cname.Contains(ord))
            {
                ord = "ID";
            }
            string _sql = sql;
            // An empty userId skips station scoping entirely, and the Tools caches call this
            // method with "" to load every row.
            if (!string.IsNullOrWhiteSpace(userId))
            {
                string ex2 = GetStationsCon("所属站点", userId);

                if (!string.IsNullOrWhiteSpace(ex2))
                {
                    _sql += " and (" + ex2 + ")";
                }
            }
            _sql += " order by " + ord + " asc ";
            DataTable dt = DataBaseHelper.ExecuteDataTable(_sql);
            // A null table is returned as an empty result that still carries status 0000.
            if (dt == null)
            {
                return result;
            }
            // When the user's scope matches no rows, the rows with an empty or null 所属站点 are used
            // as the default configuration. This fallback drops the station filter.
            if (dt.Rows.Count == 0)
            {
                //如果没有找到，就查询站点为null的配置作为默认的配置
                string _sql2 = sql + " and (所属站点 is null or 所属站点='')";
                _sql2 += " order by " + ord + " asc ";
                dt = DataBaseHelper.ExecuteDataTable(_sql2);
                if (dt == null)
                {
                    return result;
                }
            }

            bool hasAssoCols = cname.Contains("附属数据表");
            foreach (DataRow row in dt.Rows)
            {
                LayerConfig obj = new LayerConfig();
                obj.ID = DBTool.ToInt(row["ID"]);
                obj.图层名称 = DBTool.ToString(row["图层名称"]);
                obj.反馈表名 = DBTool.ToString(row["反馈表名"]);
                // Normalizes the field set so it is wrapped in single commas: 'a,b,' becomes
                // ',a,b,' and an empty value becomes ',,'.
                obj.字段集 = "," + DBTool.ToString(row["字段集"]).Trim(',') + ",";
                obj.GIS图层 = DBTool.ToString(row["GIS图层"]);
                obj.GIS过滤条件 = DBTool.ToString(row["GIS过滤条件"]);
                obj.图层类型 = DBTool.ToString(row["图层类型"]);
                obj.所属站点 = DBTool.ToString(row["所属站点"]);
                obj.图例 = DBTool.ToString(row["图例"]);
                obj.icoBase64 = "";
                if (hasAssoCols)
                {
                    obj.associatedDataTable = DBTool.ToString(row["附属数据表"]);
                    obj.associatedDataName = DBTool.ToString(row["附属数据名称"]);
                    obj.associatedDataView = DBTool.ToString(row["附属数据视图"]);
                }
                if (!String.IsNullOrWhiteSpace(obj.图例))
                {
                    try
                    {
                        // The legend is read from AppHome.BaseDirectory\Web4 plus the stored
                        // relative path. A missing or unreadable file is swallowed and leaves
                        // icoBase64 as "".
                        string paths = AppHome.BaseDirectory + "\\Web4\\" + obj.图例;
                        obj.icoBase64 = System.Convert.ToBase64String(File.ReadAllBytes(paths));
                    }
                    catch { }
                }

                // A field set that trims to empty is filled from [工单表字段配置表] when a feedback table
                // is named. FOR XML PATH('') joins every 字段名 of that table into one string such as
                // 'a,b,', which is then comma-wrapped the same way.
                if (string.IsNullOrWhiteSpace(obj.字段集.Trim(',')) && !string.IsNullOrWhiteSpace(obj.反馈表名))
                {

                    string sql2 = @"select 字段名+',' from[工单表字段配置表]
                                        where 表名 = '" + Tools.SqlText(obj.反馈表名) + @"'
                                        for XML PATH('')";
                    obj.字段集 = "," + DBTool.ToString(DataBaseHelper.ExecuteScalar(sql2)).Trim(',') + ",";
                }
                result.getMe.Add(obj);
            }
            return result;
        }
        /// <summary>
        /// 修改图层配置信息
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        internal static Status UpdateLayerConfig(LayerConfig config)
        {
            Status result = new Status();
            // Overwrites the same seven text columns that AddLayerConfig writes and leaves 序号
            // untouched. An ID with no row updates nothing.
            string sql = string.Format(@"update [工单设备编辑配置表]
                            set 所属站点='{0}'
                            ,图层名称='{1}'
                            ,反馈表名='{2}'
                            ,字段集='{3}'
                            ,GIS图层='{4}'
                            ,图层类型='{5}'
                            ,图例='{6}'
                            where ID={7}", Tools.SqlText(config.所属站点), Tools.SqlText(config.图层名称), Tools.SqlText(config.反馈表名), Tools.SqlText(config.字段集), Tools.SqlText(config.GIS图层), Tools.SqlText(config.图层类型), Tools.SqlText(config.图例), config.ID);
            DataBaseHelper.ExecuteNonQuery(sql);
            return result;
        }
        /// <summary>
        /// 分页查询台账数据
        /// </summary>
        /// <returns></returns>
        internal static List<AccountModel> GetFourParamsPageList(string dateFrom, string dateTo, int nPageSize, int nPageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<AccountModel> result = new List<AccountModel>();
            // The named ledger's configuration supplies the table name, the search fields and the
            // display fields. This call overwrites statusCode and errMsg.
            List<AccountConfig> configs = new FlowConfigOper().GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (configs == null)
            {
                return result;
            }
            // Only the first configuration is used.
            AccountConfig config = configs[0];
            // Soft-deleted rows are excluded, and a NULL 是否删除 counts as not deleted.
            string sql = string.Format("select * from {0} where (是否删除 <>1 or 是否删除 is null) ", config.TableName);
            // 录入时间 and 所属站点 are added to the table when absent, because the date and station
            // filters below reference them. Failures while adding are swallowed.
            if (!DatabaseHelper.Instance.ExistColumn(config.TableName, "录入时间", ref errMsg))
            {
                try
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { config.TableName }, new string[] { "录入时间" }, new string[] { "datetime" }, ref errMsg);
                }
                catch (Exception) { }
            }
            if (!DatabaseHelper.Instance.ExistColumn(config.TableName, "所属站点", ref errMsg))
            {
                try
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { config.TableName }, new string[] { "所属站点" }, new string[] { "varchar(1000)" }, ref errMsg);
                }
                catch (Exception) { }
            }
            // The date filter applies only when both ends are given. The start is inclusive and
            // the end is exclusive.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += string.Format(" and 录入时间 >= '{0}' and 录入时间 < '{1}'", Tools.SqlText(dateFrom), Tools.SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(config.SearchFieldGroup))
            {
                // Every configured search field gets a contains-LIKE against info, and the LIKEs
                // are OR'ed. Fields 'a,b' give and (a like '%x%' or b like '%x%'). A null or empty
                // info gives like '%%', which matches every non-null value.
                string[] searchFields = config.SearchFieldGroup.Trim(',').Split(',');
                if (searchFields.Length != 0)
                {
                    sql += " and (";
                    for (int k = 0; k < searchFields.Length; k++)
                    {
                        sql += string.Format("{0} like '%{1}%'", searchFields[k], Tools.SqlText(info));
                        sql += k == searchFields.Length - 1 ? ")" : " or ";
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sqlWhere = sqlWhere.TrimStart(' ');
                // A caller-supplied condition is appended as given. A leading 'and' is kept;
                // otherwise one is inserted.
                if (sqlWhere.StartsWith("and"))
                {
                    sql += " " + sqlWhere + " ";
                }
                else
                {
                    sql += " and " + sqlWhere + " ";
                }
            }
            if (!string.IsNullOrWhiteSpace(userId))
            {
                string stationCon = GetStationsCon("所属站点", userId);
                if (!string.IsNullOrWhiteSpace(stationCon))
                {
                    sql += " and (" + stationCon + ")";
                }
            }
            // The count is taken before paging, so totalNum covers every matching row.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            // Paging applies only when the page size, the 1-based page index and the sort fields
            // are all present; otherwise every row is returned. For example, size 20 and page 3
            // give startIndex 41 and endIndex 61. GetPagedQuerySql2 decides how those bounds
            // apply. Only the exact text "desc" selects descending order.
            if (nPageSize > 0 && nPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = nPageSize * (nPageIndex - 1) + 1;
                int endIndex = nPageSize * nPageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // Any non-empty error text counts as failure and sets 3001, even when a table came
            // back.
            if (dt == null || errMsg != "")
            {
                statusCode = "3001";
                errMsg = errMsg + errMsg;
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                AccountModel model = new AccountModel();
                model.ID = DBTool.ToInt(row["ID"]);
                // Columns follow the order of WebShowFieldGroup, and each listed field must exist
                // in the result row. Names containing 时间 are formatted as dates.
                foreach (string fieldName in config.WebShowFieldGroup.Trim(',').Split(','))
                {
                    TableColumn column = new TableColumn();
                    column.FieldName = fieldName;
                    if (fieldName.Contains("时间"))
                    {
                        column.FieldValue = DBTool.ToDateString(row[fieldName]);
                    }
                    else
                    {
                        column.FieldValue = DBTool.ToString(row[fieldName]);
                    }
                    model.WebRow.Add(column);
                }
                result.Add(model);
            }
            return result;
        }
        /// <summary>
        /// 删除图层配置信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static Status DelLayerConfigs(string id)
        {
            Status result = new Status();
            // The id goes through DBTool.ToInt, so only a number reaches the statement.
            string sql = @"delete [工单设备编辑配置表]
                            where ID=" + DBTool.ToInt(id);
            DataBaseHelper.ExecuteNonQuery(sql);
            return result;
        }
        /// <summary>
        /// 查询可用图例列表
        /// </summary>
        /// <returns></returns>
        internal static Results<LayerLegend> GetLayerLegends()
        {
            Results<LayerLegend> result = new Results<LayerLegend>();

            // Applies GetParent twice to the base directory. If the base directory ends in a
            // separator, the first call only strips it. A missing folder makes Directory.GetFiles
            // throw.
            string baseDir = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\";
            string path = baseDir + "Web4\\assets\\images\\gisgather";
            List<FileInfo> fileDormats = new List<FileInfo>();
            string[] strFilePaths = Directory.GetFiles(path);
            for (int i = 0; i < strFilePaths.Length; i++)
            {
                // The extension is the text after the last dot, lower-cased, so 'A.PNG' is
                // accepted.
                string suffix = strFilePaths[i].Split('.').Last().ToLower();
                if (suffix == "png" || suffix == "jpg" || suffix == "jpeg" || suffix == "gif" || suffix == "bmp" || suffix == "ico")
                {
                    LayerLegend l = new LayerLegend();
                    FileInfo f = new FileInfo(strFilePaths[i]);
                    l.text = f.Name;
                    // The value is relative to Web4. When it is stored as 图例, GetLayerConfigs
                    // prefixes it with the Web4 folder to read the image.
                    l.value = "assets/images/gisgather/" + f.Name;
                    result.getMe.Add(l);
                }
            }
            return result;
        }

        public void ConnectHandle(string username, string eventCode,out string errMsg,out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string sql = "";
            string connectTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            try
            {
                // Stamps 连接人 and 连接时间 on every CIV_PATROL_ATT_PROJECT row with this 事件编号. No
                // matching row is not reported as an error.
                sql = "update CIV_PATROL_ATT_PROJECT set 连接人='" + Tools.SqlText(username) + "',连接时间='" + connectTime + "' where 事件编号='" + Tools.SqlText(eventCode) + "'";

                int x = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                // A helper failure shows up as error text and gives GX1001; an exception gives
                // EX1001.
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "更新失败:" + errMsg;
                    statusCode = "GX1001";
                }
            }
            catch (Exception ex)
            {
                errMsg = "异常错误" + ex.Message;
                statusCode = "EX1001";
            }
        }

        public void HandUpHandle(string username, string eventCode, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            string sql = "";
            string handUpTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            try
            {
                // Same pattern as ConnectHandle, but this writes 挂接人 and 挂接时间.
                sql = "update CIV_PATROL_ATT_PROJECT set 挂接人='" + Tools.SqlText(username) + "',挂接时间='" + handUpTime + "' where 事件编号='" + Tools.SqlText(eventCode) + "'";
                int x = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                if (!String.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "更新失败:" + errMsg;
                    statusCode = "GX1001";
                }
            }
            catch (Exception ex)
            {
                errMsg = "异常错误" + ex.Message;
                statusCode = "EX1001";
            }
        }
    }
}
