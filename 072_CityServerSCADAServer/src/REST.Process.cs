/*
 * Reads and edits stations, water meters, grid schemes, processes and pump stations in SQL Server
 * through ADO.NET, with the SCADA connection string for stations and pump stations and the
 * workflow one for the rest. Grid schemes and processes follow one pattern: rows carry GroupID and
 * OrderID and are read highest OrderID first. The InsertChildren overloads turn that flat table
 * into a tree. Add, modify, move and delete read form-encoded bodies and write with parameters;
 * delete only clears IsExist, so the row drops out of later reads. Station lists append optional
 * filter and sort clauses to a base query.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using CityServer.Lawer;
using CityServer.SCADAServer.supportClasses;
using System.ServiceModel.Activation;
using System.Collections.Specialized;
using System.Web;
using Peldavia.MapGISCitySvr.City;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// 服务实现
    /// </summary>
    public partial class REST : IREST
    {
        /// <summary>
        /// 获取站点列表
        /// </summary>
        /// <returns>站点列表</returns>
        public List<Station_TELBETRA> GetStationList_TELBETRA(string stationTypeID)
        {
            // "where 1=1" lets each optional filter begin with " and ", both the type filter here
            // and the 是否停用 clause that getStaitons_TELBETRA adds.
            string baseSql = "select t1.*,t2.Name as stationTypeName,t3.NAME as divisionName from station t1 left join stationType t2 on t1.StationTypeID = t2.ID left join StationDivision t3 on t1.DivisionID = t3.ID where 1=1";
            if (!string.IsNullOrEmpty(stationTypeID))
            {
                // A comma-separated list becomes a quoted IN list, so "3,5" gives in ('3','5');
                // single quotes are doubled first, so a quote in the input stays inside its
                // literal.
                baseSql += " and t1.stationTypeID in ('" + stationTypeID.Replace("'", "''").Replace(",", "','") + "') ";
            }
            return getStaitons_TELBETRA(baseSql);
        }

        /// <summary>
        ///通过查询语句查询站点列表
        /// </summary>
        /// <param name="baseSql">站点查询语句</param>
        /// <returns>站点列表</returns>
        public List<Station_TELBETRA> getStaitons_TELBETRA(string baseSql)
        {
            List<Station_TELBETRA> stationList = new List<Station_TELBETRA>();
            try
            {
                // Probes the Station table's columns, builds the final SQL from baseSql plus the
                // clauses it finds apply, and maps each row into a Station_TELBETRA.
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        string sqlAppend = "";
                        // When Station has a 是否停用 column, only rows with 0 or NULL in it are kept;
                        // when it doesn't, no clause is added, so the query still runs on tables
                        // without that column.
                        comm.CommandText = "select count(*) from syscolumns where id = OBJECT_ID('Station') and name = '是否停用'";
                        if (Convert.ToInt32(comm.ExecuteScalar()) > 0)
                            sqlAppend += " and (t1.是否停用 = 0 or t1.是否停用 is NULL) ";
                        // With an Order column, a NULL Order sorts as 99999, so Order values 2,
                        // NULL, 1 come out as 1, 2, NULL; without that column the rows sort by ID.
                        comm.CommandText = "select count(*) from syscolumns where id = OBJECT_ID('Station') and name = 'Order'";
                        if (Convert.ToInt32(comm.ExecuteScalar()) > 0)
                            sqlAppend += " order by isnull(t1.[Order],99999)";
                        else
                            sqlAppend += " order by t1.ID";

                        // sqlAppend has to follow baseSql's where clause, and its "and" filter has
                        // to come before "order by", which is why the 是否停用 check runs first.
                        comm.CommandText = baseSql + sqlAppend;

                        using (SqlDataReader sdr = comm.ExecuteReader())
                        {
                            // Decided once for the whole result set; groundElevation is read from
                            // the row only when this is true and is 0 otherwise.
                            bool hasColumn = HasColumn(sdr,"地面标高");
                            while (sdr.Read())
                            {
                                Station_TELBETRA station = new Station_TELBETRA();
                                station.stationID = sdr["ID"].ToString();
                                station.stationTypeID = sdr["StationTypeID"].ToString();
                                station.stationName = sdr["Name"].ToString();
                                station.divisionName = sdr["divisionName"].ToString();
                                // Names longer than 6 characters are cut to their first 6,
                                // trimmed, and given "...": "North Pump Station" becomes "North "
                                // and then "North...".
                                station.shortStationName = station.stationName.Length > 6 ? station.stationName.Substring(0, 6).Trim() + "..." : station.stationName;
                                station.stationNO = sdr["StationNO"].ToString();
                                station.areaName = sdr["areaName"].ToString();
                                station.stationTypeName = sdr["stationTypeName"].ToString();
                                station.address = sdr["Address"].ToString();
                                station.x = QuickConvert.ToDouble(sdr["X"], 0);
                                station.y = QuickConvert.ToDouble(sdr["Y"], 0);
                                station.minScale = QuickConvert.ToDouble(sdr["MinScale"], 0);
                                station.maxScale = QuickConvert.ToDouble(sdr["MaxScale"], 0);
                                station.gongyitu = sdr["Gongyitu"].ToString();
                                station.width = QuickConvert.ToInt32(sdr["Width"], 0);
                                station.height = QuickConvert.ToInt32(sdr["Height"], 0);
                                // Rounded to three decimals, so 12.34567 becomes 12.346.
                                station.groundElevation = hasColumn ? Math.Round(QuickConvert.ToDouble(sdr["地面标高"], 0), 3) : 0;
                                // 高程 is read with no column check, unlike 地面标高, so the query must
                                // return that column or the read fails.
                                station.高程 = QuickConvert.ToDouble(sdr["高程"], 0);
                                stationList.Add(station);                                
                            }
                        }
                    }
                }
                return stationList;
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception that carries only the message, so callers see
                // neither the inner exception's type nor its stack.
                throw new Exception(ex.Message);
            }
        }

        //************************************************** 水表资料
        public Results<WaterMeterInfo> HandleWaterMeterInfo(int id, int pageNumber, int pageSize)
        {
            string statusCode = "";
            string errMsg = "";
            Results<WaterMeterInfo> result = new Results<WaterMeterInfo>();
            // Row bounds are 1-based: pageNumber 2 and pageSize 10 give starRow 11 and endRow 21,
            // and both bounds are passed to GetPagedQuerySql2.
            int starRow = (pageNumber-1) * pageSize + 1;
            int endRow = pageNumber * pageSize + 1;
            // A nonzero id deletes that meter first, so one call both removes a record and returns
            // the page read afterwards; id 0 only reads.
            if (id != 0) {
            string sql_delete = "delete from [dbo].[WaterMeterInfo] where ID = " + id;
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        comm.CommandText = sql_delete;
                        comm.ExecuteNonQuery();
                    }
                }
            };
            // The page is taken from the whole table, ordered by ID.
            string sql = DataBaseHelper.GetPagedQuerySql2("select * from [WaterMeterInfo]", "ID", starRow, endRow, false);
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql,out errMsg);
            // Counts over the same unpaged query, so totalRcdNum describes the whole table rather
            // than this page.
            int pageTotal = DataBaseHelper.GetRecordCount("select * from [WaterMeterInfo]",out errMsg);
            List<WaterMeterInfo> lstWaterMeterInfo = new List<WaterMeterInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                // Each property is filled from the column of the same name, except Date, which
                // comes from InstallDate.
                lstWaterMeterInfo.Add(new WaterMeterInfo
                {
                    ID = DBTool.ToInt(dr["ID"]),
                    UserID = DBTool.ToInt(dr["UserID"]),
                    MeterID = DBTool.ToInt(dr["MeterID"]),
                    ParentID = DBTool.ToInt(dr["ParentID"]),
                    OID = DBTool.ToInt(dr["OID"]),
                    Geometry = DBTool.ToString(dr["Geometry"]),
                    WaterNature = DBTool.ToString(dr["WaterNature"]),
                    AreaID = DBTool.ToString(dr["AreaID"]),
                    CheckSensorID = DBTool.ToString(dr["CheckSensorID"]),
                    ChargeMode = DBTool.ToString(dr["ChargeMode"]),
                    PhoneNumber = DBTool.ToString(dr["PhoneNumber"]),
                    Address = DBTool.ToString(dr["Address"]),
                    MeterRadeMethod = DBTool.ToString(dr["MeterRadeMethod"]),
                    OpenAccountDate = DBTool.ToString(dr["OpenAccountDate"]),
                    TransferDate = DBTool.ToString(dr["TransferDate"]),
                    CancelDate = DBTool.ToString(dr["CancelDate"]),
                    MeterRadeFreq = DBTool.ToString(dr["MeterRadeFreq"]),
                    Type = DBTool.ToString(dr["Type"]),
                    Model = DBTool.ToString(dr["Model"]),
                    Caliber = DBTool.ToString(dr["Caliber"]),
                    OverloadQ = DBTool.ToString(dr["OverloadQ"]),
                    MinQ = DBTool.ToString(dr["MinQ"]),
                    StartQ = DBTool.ToString(dr["StartQ"]),
                    NormalQ = DBTool.ToString(dr["NormalQ"]),
                    BoundaryQ = DBTool.ToString(dr["BoundaryQ"]),
                    Kh = DBTool.ToString(dr["Kh"]),
                    Date = DBTool.ToString(dr["InstallDate"])
                });
            }

            // statusCode is never assigned in this method, so it is always empty here.
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = lstWaterMeterInfo;
            result.totalRcdNum = pageTotal;
            return result;
        }

        /// <summary>
        /// 获取网格方案数据
        /// </summary>
        /// <param name="groupId">组ID</param>
        public List<GridData> GetGridScheme(string groupId)
        {
            List<GridData> gridDatas = new List<GridData>();
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        // Rows with IsExist other than 1 are left out; the rest are read highest
                        // OrderID first, and MoveGridScheme gives the first ID in its list the
                        // highest OrderID.
                        comm.CommandText = string.Format("SELECT * FROM CIV_GRIDSCHEME WHERE IsExist = 1 ORDER BY OrderID DESC");
                        using (SqlDataAdapter sda = new SqlDataAdapter(comm))
                        {
                            DataTable dt = new DataTable();
                            sda.Fill(dt);
                            // An empty groupId starts the tree from rows whose GroupID is -1; a
                            // value that is not a number makes int.Parse throw FormatException.
                            InsertChildren(dt, gridDatas, string.IsNullOrEmpty(groupId) ? -1 : int.Parse(groupId));
                        }
                    }
                    return gridDatas;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取网格方案数据
        /// </summary>
        /// <param name="name">网格方案名称</param>
        public GridData GetGridSchemeByName(string name)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        comm.CommandText = "SELECT * FROM CIV_GRIDSCHEME WHERE IsExist = 1 AND Name=@name ORDER BY OrderID DESC";
                        // A null name is sent as an empty string, which matches only rows whose
                        // Name is empty.
                        comm.Parameters.AddWithValue("@name", name ?? string.Empty);
                        using (SqlDataAdapter sda = new SqlDataAdapter(comm))
                        {
                            DataTable dt = new DataTable();
                            sda.Fill(dt);
                            // Of several live rows with the same name, only the first one, with
                            // the highest OrderID, is returned; no match returns null.
                            if (dt.Rows.Count > 0)
                            {
                                DataRow dr = dt.Rows[0];
                                return new GridData
                                {
                                    id = QuickConvert.ToInt32(dr["ID"], 0),
                                    name = dr["Name"].ToString(),
                                    grid = dr["GRID"].ToString(),
                                    groupId = QuickConvert.ToInt32(dr["GroupID"], 0),
                                };
                            }
                            else
                                return null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool AddGridScheme(Stream stream) 
        {
            try
            {
                // The body is decoded with Encoding.Default, not the UTF-8 that ReadForm uses,
                // before being parsed as a form.
                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    string json = sr.ReadToEnd();
                    NameValueCollection nvc = HttpUtility.ParseQueryString(json);
                    var id = nvc["id"];
                    var name = nvc["name"];
                    var grid = nvc["grid"];
                    var groupId = nvc["groupId"];
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();

                        using (SqlCommand comm = conn.CreateCommand())
                        {
                            comm.CommandText = "INSERT INTO CIV_GRIDSCHEME (Name,GRID,GroupID,IsExist) VALUES (@name,@grid,@groupId,1)";
                            comm.Parameters.AddWithValue("@name", name ?? string.Empty);
                            comm.Parameters.AddWithValue("@grid", grid ?? string.Empty);
                            // A missing groupId is stored as NULL rather than -1, so the row is
                            // neither a root nor anyone's child when the tree is built.
                            comm.Parameters.AddWithValue("@groupId", (object)groupId ?? DBNull.Value);
                            // True only when exactly one row was inserted.
                            return comm.ExecuteNonQuery() == 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 修改网格方案
        /// </summary>
        /// <param name="id">网格方案ID</param>
        /// <param name="name">网格方案名称</param>
        /// <param name="grid">网格方案值</param>
        /// <param name="groupId">组ID</param>
        public bool ModifyGridScheme(Stream stream)
        {
            try
            {
                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    string json = sr.ReadToEnd();
                    NameValueCollection nvc = HttpUtility.ParseQueryString(json);
                    var id = nvc["id"];
                    var name = nvc["name"];
                    var grid = nvc["grid"];
                    var groupId = nvc["groupId"];
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();

                        using (SqlCommand comm = conn.CreateCommand())
                        {
                            // Name, GRID and GroupID are overwritten together, so a form that
                            // leaves out name or grid blanks that column rather than keeping the
                            // old value.
                            comm.CommandText = "UPDATE CIV_GRIDSCHEME SET Name=@name,GRID=@grid,GroupID=@groupId WHERE ID=@id";
                            comm.Parameters.AddWithValue("@name", name ?? string.Empty);
                            comm.Parameters.AddWithValue("@grid", grid ?? string.Empty);
                            comm.Parameters.AddWithValue("@groupId", (object)groupId ?? DBNull.Value);
                            comm.Parameters.AddWithValue("@id", (object)id ?? DBNull.Value);
                            // False when id matches no row.
                            return comm.ExecuteNonQuery() == 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 更改网格方案父、排序
        /// </summary>
        /// <param name="id">网格方案ID</param>
        /// <param name="groupId">组ID</param>
        /// <param name="orderIds">组ID</param>
        public bool MoveGridScheme(Stream stream)
        {
            SqlTransaction st = null;
            try
            {
                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    string json = sr.ReadToEnd();
                    NameValueCollection nvc = HttpUtility.ParseQueryString(json);
                    var id = nvc["id"];
                    var groupId = nvc["groupId"];
                    var orderIds = nvc["orderIds"];
                    // orderIds lists sibling IDs in display order; if the field is missing,
                    // orderIds is null and Split throws, which the catch turns into false.
                    string[] arr = orderIds.Split(new char[] { ',' });
                    List<string> whenThen = new List<string>();
                    int count = arr.Length;
                    foreach (var r in arr)
                    {
                        // Builds one CASE branch per ID with falling values: "7,4,9" gives WHEN
                        // @order0 THEN 3 WHEN @order1 THEN 2 WHEN @order2 THEN 1, so 7 gets the
                        // highest OrderID and is read first by the DESC queries.
                        whenThen.Add(string.Format("WHEN @order{0} THEN {1}", whenThen.Count, count--));
                    }
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();
                        // Both updates run in this transaction so the parent change and the
                        // reorder are committed together.
                        using (st = conn.BeginTransaction())
                        {
                            using (SqlCommand comm = conn.CreateCommand())
                            {
                                comm.Transaction = st;
                                comm.CommandText = "UPDATE CIV_GRIDSCHEME SET GroupID=@groupId WHERE ID=@id";
                                comm.Parameters.AddWithValue("@groupId", (object)groupId ?? DBNull.Value);
                                comm.Parameters.AddWithValue("@id", (object)id ?? DBNull.Value);
                                // The reorder runs only when the moved row exists; otherwise there
                                // is no commit, and disposing the transaction undoes it.
                                if (comm.ExecuteNonQuery() == 1)
                                {
                                    if (whenThen.Count > 0)
                                    {
                                        // The statement has no WHERE clause, so the CASE alone
                                        // picks the rows: listed IDs take their new value and ELSE
                                        // OrderID leaves every other row as it was.
                                        comm.CommandText = string.Format("UPDATE CIV_GRIDSCHEME SET OrderID = CASE ID {0} ELSE OrderID END", string.Join(" ", whenThen.ToArray()));
                                        for (int i = 0; i < arr.Length; i++)
                                        {
                                            // Parameter names match the indexes used when whenThen
                                            // was built; @groupId and @id stay on the command but
                                            // this statement does not refer to them.
                                            comm.Parameters.AddWithValue("@order" + i, arr[i]);
                                        }
                                        comm.ExecuteNonQuery();
                                        st.Commit();
                                    }
                                }
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, parsing included, attempts a rollback once a transaction exists and
                // reports false instead of throwing.
                if (st != null) st.Rollback();
                return false;
            }
        }

        /// <summary>
        /// 删除网格方案
        /// </summary>
        /// <param name="id">网格方案ID</param>
        public bool DeleteGridScheme(string id)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();

                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        // Soft delete: the row stays but leaves the reads that filter on IsExist =
                        // 1, and its children keep their GroupID, so they are no longer reached
                        // when the tree is built.
                        comm.CommandText = "UPDATE CIV_GRIDSCHEME SET IsExist = 0 WHERE ID=@id";
                        comm.Parameters.AddWithValue("@id", (object)id ?? DBNull.Value);
                        return comm.ExecuteNonQuery() == 1;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 递归添加子网格方案
        /// </summary>
        /// <param name="dt">所有网格方案</param>
        /// <param name="insertList">添加列表</param>
        /// <param name="groupId">组ID</param>
        public void InsertChildren(DataTable dt, List<GridData> insertList, int groupId = -1)
        {
            // Selects the direct children of groupId; groupId is an int, so the filter text is
            // always a plain number. Example: rows A (ID 1, GroupID -1, empty GRID), B (ID 2,
            // GroupID 1, GRID "x") and C (ID 3, GroupID -1, GRID "y") give [A with children [B],
            // C].
            DataRow[] drs = dt.Select(string.Format("GroupID = {0}", groupId));
            for (int i = 0; i < drs.Length; i++)
            {
                DataRow dr = drs[i];
                // An ID already in this list is not added again.
                GridData dataItem = insertList.Find(pd => pd.id == QuickConvert.ToInt32(dr["ID"], 0));
                if (dataItem == null)
                {
                    dataItem = new GridData
                    {
                        id = QuickConvert.ToInt32(dr["ID"], 0),
                        name = dr["Name"].ToString(),
                        grid = dr["GRID"].ToString(),
                        groupId = QuickConvert.ToInt32(dr["GroupID"], 0),
                    };
                    // An empty GRID marks a group: it gets a children list, filled by recursing
                    // with its own ID; an item with a grid value is a leaf and gets no children
                    // list here.
                    if (string.IsNullOrEmpty(dataItem.grid))
                    {
                        dataItem.children = new List<GridData>();
                        InsertChildren(dt, dataItem.children, dataItem.id);
                    }
                    insertList.Add(dataItem);
                }
                // Each handled row is removed from dt, so later Select calls at any depth never
                // return it again; the caller's table loses every row visited.
                dt.Rows.Remove(dr);
            }
        }
 
        /// <summary>
        /// 获取工作流方案数据
        /// </summary>
        /// <param name="groupId">组ID(可选)</param>
        /// <param name="stationID">站点ID(可选)</param>
        /// <returns></returns>
        public List<ProcessData> GetProcess(string groupId, string stationID)
        {
            // A non-empty stationID switches to a flat lookup of that station's process, and
            // groupId is then ignored.
            if (!string.IsNullOrEmpty(stationID))
            {
                return GetProcess2(stationID);                
            }

            List<ProcessData> processDatas = new List<ProcessData>();
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        comm.CommandText = string.Format("SELECT * FROM CIV_PROCESS WHERE IsExist = 1 ORDER BY OrderID DESC");
                        using (SqlDataAdapter sda = new SqlDataAdapter(comm))
                        {
                            DataTable dt = new DataTable();
                            sda.Fill(dt);
                            // The same tree build as for grid schemes, except that an empty URL
                            // marks a group instead of an empty GRID.
                            InsertChildren(dt, processDatas, string.IsNullOrEmpty(groupId) ? -1 : int.Parse(groupId));
                        }
                    }
                    return processDatas;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public List<ProcessData> GetProcess2(string stationID)
        {
            List<ProcessData> processDatas = new List<ProcessData>();
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        comm.CommandText = "SELECT * FROM CIV_PROCESS WHERE IsExist = 1 AND stationID = @stationID ORDER BY OrderID DESC";
                        comm.Parameters.AddWithValue("@stationID", stationID ?? string.Empty);
                        using (SqlDataAdapter sda = new SqlDataAdapter(comm))
                        {
                            DataTable dt = new DataTable();
                            sda.Fill(dt);
                            // Only the first matching row, the one with the highest OrderID, is
                            // returned as a one-item list without children; no match gives an
                            // empty list.
                            if (dt.Rows.Count > 0)
                            {
                                DataRow dr = dt.Rows[0];
                                processDatas.Add(new ProcessData
                                {
                                    id = QuickConvert.ToInt32(dr["ID"], 0),
                                    name = dr["Name"].ToString(),
                                    url = dr["URL"].ToString(),
                                    tags = dr["Tags"].ToString(),
                                    groupId = QuickConvert.ToInt32(dr["GroupID"], 0),
                                    stationID = dr["StationID"].ToString()
                                });
                            }
                        }
                    }
                    return processDatas;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool AddProcess(Stream stream)
        {
            try
            {
                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    string json = sr.ReadToEnd();
                    NameValueCollection nvc = HttpUtility.ParseQueryString(json);
                    var keys = new List<string>(nvc.AllKeys);
                    var name = nvc["name"];
                    var url = nvc["url"];
                    var tags = nvc["tags"];
                    var groupId = nvc["groupId"];
                    // An absent stationID is stored as an empty string, so the process appears
                    // only in the tree read, never in a station lookup, which needs a non-empty
                    // stationID.
                    var stationID = keys.IndexOf("stationID") >= 0 ? nvc["stationID"] : string.Empty;
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();

                        using (SqlCommand comm = conn.CreateCommand())
                        {
                            comm.CommandText = "INSERT INTO CIV_PROCESS (Name,URL,Tags,GroupID,stationID,IsExist) VALUES (@name,@url,@tags,@groupId,@stationID,1)";
                            comm.Parameters.AddWithValue("@name", name ?? string.Empty);
                            comm.Parameters.AddWithValue("@url", url ?? string.Empty);
                            comm.Parameters.AddWithValue("@tags", tags ?? string.Empty);
                            comm.Parameters.AddWithValue("@groupId", (object)groupId ?? DBNull.Value);
                            comm.Parameters.AddWithValue("@stationID", stationID ?? string.Empty);
                            // True only when exactly one row was inserted.
                            return comm.ExecuteNonQuery() == 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 修改工作流方案
        /// </summary>
        /// <param name="id">工作流方案ID</param>
        /// <param name="name">工作流方案名称</param>
        /// <param name="url">工作流方案值</param>
        /// <param name="tags">Tags列表</param>
        /// <param name="groupId">组ID</param>
        /// <param name="stationID">站点ID</param>

        public bool ModifyProcess(Stream stream)
        {
            try
            {
                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    string json = sr.ReadToEnd();
                    NameValueCollection nvc = HttpUtility.ParseQueryString(json);
                    var keys = new List<string>(nvc.AllKeys);
                    var id = nvc["id"];
                    var name = nvc["name"];
                    var url = nvc["url"];
                    var tags = nvc["tags"];
                    var groupId = nvc["groupId"];
                    // A form without stationID clears the stored one to empty.
                    var stationID = keys.IndexOf("stationID") >= 0 ? nvc["stationID"] : string.Empty;
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();

                        using (SqlCommand comm = conn.CreateCommand())
                        {
                            // All five columns are overwritten, so any of name, url, tags or
                            // stationID left out of the form is blanked rather than kept.
                            comm.CommandText = "UPDATE CIV_PROCESS SET Name=@name,URL=@url,Tags=@tags,GroupID=@groupId,stationID = @stationID WHERE ID=@id";
                            comm.Parameters.AddWithValue("@name", name ?? string.Empty);
                            comm.Parameters.AddWithValue("@url", url ?? string.Empty);
                            comm.Parameters.AddWithValue("@tags", tags ?? string.Empty);
                            comm.Parameters.AddWithValue("@groupId", (object)groupId ?? DBNull.Value);
                            comm.Parameters.AddWithValue("@stationID", stationID ?? string.Empty);
                            comm.Parameters.AddWithValue("@id", (object)id ?? DBNull.Value);
                            return comm.ExecuteNonQuery() == 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 更改工作流方案父、排序
        /// </summary>
        /// <param name="id">工作流方案ID</param>
        /// <param name="groupId">组ID</param>
        /// <param name="orderIds">组ID</param>
        public bool MoveProcess(Stream stream)
        {
            SqlTransaction st = null;
            try
            {

                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    string json = sr.ReadToEnd();
                    NameValueCollection nvc = HttpUtility.ParseQueryString(json);
                    var id = nvc["id"];
                    var groupId = nvc["groupId"];
                    var orderIds = nvc["orderIds"];
                    // Same scheme as MoveGridScheme: orderIds lists sibling IDs in display order,
                    // and a missing field makes Split throw, which ends in false.
                    string[] arr = orderIds.Split(new char[] { ',' });
                    List<string> whenThen = new List<string>();
                    int count = arr.Length;
                    foreach (var r in arr)
                    {
                        // For "7,4,9" this yields WHEN @order0 THEN 3 WHEN @order1 THEN 2 WHEN
                        // @order2 THEN 1, so the first listed process gets the highest OrderID.
                        whenThen.Add(string.Format("WHEN @order{0} THEN {1}", whenThen.Count, count--));
                    }
                    using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        conn.Open();
                        using (st = conn.BeginTransaction())
                        {
                            using (SqlCommand comm = conn.CreateCommand())
                            {
                                comm.Transaction = st;
                                comm.CommandText = "UPDATE CIV_PROCESS SET GroupID=@groupId WHERE ID=@id";
                                comm.Parameters.AddWithValue("@groupId", (object)groupId ?? DBNull.Value);
                                comm.Parameters.AddWithValue("@id", (object)id ?? DBNull.Value);
                                // The reorder runs only when the moved row exists; otherwise there
                                // is no commit and disposing the transaction undoes the attempt.
                                if (comm.ExecuteNonQuery() == 1)
                                {
                                    if (whenThen.Count > 0)
                                    {
                                        // With no WHERE clause, the CASE alone decides which rows
                                        // change, and ELSE OrderID leaves unlisted rows as they
                                        // were.
                                        comm.CommandText = string.Format("UPDATE CIV_PROCESS SET OrderID = CASE ID {0} ELSE OrderID END", string.Join(" ", whenThen.ToArray()));
                                        for (int i = 0; i < arr.Length; i++)
                                        {
                                            comm.Parameters.AddWithValue("@order" + i, arr[i]);
                                        }
                                        comm.ExecuteNonQuery();
                                        st.Commit();
                                    }
                                }
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported as false rather than thrown, after attempting a rollback
                // once a transaction exists.
                if (st != null) st.Rollback();
                return false;
            }
        }

        /// <summary>
        /// 删除工作流方案
        /// </summary>
        /// <param name="id">工作流方案ID</param>
        public bool DeleteProcess(string id)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();

                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        // Soft delete: the row stays with IsExist = 0, so GetProcess and
                        // GetProcess2 stop returning it, and its children are no longer reached
                        // from the tree.
                        comm.CommandText = "UPDATE CIV_PROCESS SET IsExist = 0 WHERE ID=@id";
                        comm.Parameters.AddWithValue("@id", (object)id ?? DBNull.Value);
                        return comm.ExecuteNonQuery() == 1;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 递归添加子工作流方案
        /// </summary>
        /// <param name="dt">所有工作流方案</param>
        /// <param name="insertList">添加列表</param>
        /// <param name="groupId">组ID</param>
        public void InsertChildren(DataTable dt, List<ProcessData> insertList, int groupId = -1)
        {
            // Selects the direct children of groupId, in the order dt.Select returns them.
            DataRow[] drs = dt.Select(string.Format("GroupID = {0}", groupId));
            for (int i = 0; i < drs.Length; i++)
            {
                DataRow dr = drs[i];
                // An ID already in this list is not added again.
                ProcessData dataItem = insertList.Find(pd => pd.id == QuickConvert.ToInt32(dr["ID"], 0));
                if (dataItem == null)
                {
                    dataItem = new ProcessData
                    {
                        id = QuickConvert.ToInt32(dr["ID"], 0),
                        name = dr["Name"].ToString(),
                        url = dr["URL"].ToString(),
                        tags = dr["Tags"].ToString(),
                        groupId = QuickConvert.ToInt32(dr["GroupID"], 0),
                        stationID = dr["stationID"].ToString()
                    };
                    // An empty URL marks a group whose children are filled by recursing with its
                    // own ID; an item with a URL is a leaf and gets no children list here.
                    if (string.IsNullOrEmpty(dataItem.url))
                    {
                        dataItem.children = new List<ProcessData>();
                        InsertChildren(dt, dataItem.children, dataItem.id);
                    }
                    insertList.Add(dataItem);
                }
                // Removing the handled row keeps any later Select, at any depth, from returning it
                // again, and empties it from the caller's table.
                dt.Rows.Remove(dr);
            }
        }



        /// <summary>
        /// 获取泵站列表
        /// </summary>
        /// <param name="userId">用户ID</param>
        public Results<BasePumpStation> GetBasePumpStationList(int userId)
        {
            Results<BasePumpStation> results = new Results<BasePumpStation>();
            try
            {
                string errMsg = "";
                // Inner join on DTU编号 = 终端登录号码, so only pump stations with a matching PandaDTU row
                // appear, each with its 是否在线 value.
                string sql = string.Format(@"select a.DTU编号,a.泵站名称,b.是否在线 from 泵站信息表 a,PandaDTU b where a.DTU编号=b.终端登录号码", userId);
                // Runs against the SCADA database rather than the workflow one used for schemes
                // and processes.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                foreach (DataRow dr in dt.Rows)
                {
                    // All three values are kept as strings, including the online flag.
                    BasePumpStation data = new BasePumpStation()
                    {
                        dtuCode = DBTool.ToString(dr["DTU编号"]),
                        pumpName = DBTool.ToString(dr["泵站名称"]),
                        isOnLine = DBTool.ToString(dr["是否在线"])
                    };
                    results.getMe.Add(data);
                }
            }
            catch (Exception e) { throw e; }
            return results;
        }

    }
}
