/*
 * Reads and writes district-metering (DMA) data held in SQL Server through DataBaseHelper: the
 * area tree, the stations (StationId values) attached to areas, a point-in-polygon test on area
 * geometry, and a set of subsystem configuration parameters. Each parameter group lives in
 * CIV_DMA2_SYSCONFIG as a root row with ParentId -1 plus child rows holding ConfigName/ConfigVal
 * pairs, so every query joins a child to its root by label. Writes go through a Post method that
 * parses a URL-encoded request body, then a private setter that gets or creates the root row
 * before upserting children with MERGE. Leak-evaluation parameters can also be snapshotted per
 * year into CIV_DMA2_SYSCONFIG_HIS and read back from there.
 */
using CityServer.DMA2.SupportClasses;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;

namespace CityServer.DMA2.DAL
{
    /// <summary>
    /// The static helpers need no instance, while the configuration query and set methods are
    /// instance members that share only the static connection strings.
    /// </summary>
    public class CommonOper
    {
        /// <summary>
        /// GIS关系型系统连接串
        /// </summary>
        public static string connect = ConnectionStringManager.GetConnString("dma");
        /// <summary>
        /// scada and usercharge are resolved from ConnectionStringManager the same way as connect,
        /// once when the type is first initialized; every query in this class runs against connect.
        /// </summary>
        public static string scada = ConnectionStringManager.GetConnString("scada");
        public static string usercharge = ConnectionStringManager.GetConnString("usercharge");

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. a'b
        /// becomes a''b; null stays null, and concatenating null into the query text yields an
        /// empty literal.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the IDs of all non-deleted descendants of areaID as a comma-separated string,
        /// walked depth-first with each child followed by its own descendants. With isDMA "1" only
        /// areas whose ISDMAArea is "1" are listed, but non-DMA areas are still descended into.
        /// Example: A has children B (DMA) and C (not DMA), and C has child D (DMA); with isDMA "1"
        /// the result for A is "B,D", otherwise "B,C,D". An area with no children gives "".
        /// </summary>
        public static string GetChildAreaID(string areaID, string isDMA = "")
        {
            string ret = "";
            string errMsg = "";
            // Rows with IsDel NULL count as not deleted, as do rows with any value other than 1.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select ID,ISDMAArea from CIV_DMA2_AREA where ParentId = '" + EscapeSql(areaID) + "' and (IsDel is NULL or IsDel <> 1)", connect, out errMsg);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string chileID = dr["ID"].ToString();
                    string isDMAArea = DBTool.ToString(dr["ISDMAArea"]);

                    // Any isDMA value other than "1", including the default "", disables the DMA
                    // filter.
                    if (isDMA == "1")
                    {
                        if (isDMAArea == "1")
                        {
                            ret += chileID + ",";
                        }
                    }                    
                    else
                    {
                        ret += chileID + ",";
                    }

                    // Probes for grandchildren first so the recursive call is made only when the
                    // child actually has children of its own.
                    DataTable childDT = DataBaseHelper.ExecuteDataTable("select ID,ISDMAArea from CIV_DMA2_AREA where ParentId = '" + EscapeSql(dr["ID"].ToString()) + "' and (IsDel is NULL or IsDel <> 1)", connect, out errMsg);
                    if (childDT != null && childDT.Rows.Count > 0)
                    {
                        // The recursive result is already comma-trimmed, so one separator is
                        // appended here and the final Trim removes the last one.
                        string childrenID = GetChildAreaID(chileID , isDMA);
                        if (!string.IsNullOrWhiteSpace(childrenID))
                        {
                            ret += childrenID + ",";
                        }
                    }
                }
            }
            // Trim strips the trailing comma left by the loop; an empty result stays "".
            return ret.Trim(',');
        }

        /// <summary>
        /// 根据分区名称查分区下属采集器编号
        /// </summary>
        /// <param name="areaName"></param>
        /// <returns></returns>
        public static string GetStationIdByArea(string areaName, string level = "")
        {
            // Builds a comma-separated list of StationId values for sensors linked to non-deleted
            // areas, optionally narrowed by exact area name and by area level. With both filters
            // blank it lists the stations of every non-deleted area. Rows are joined one per
            // sensor link and are not deduplicated, so a station linked to two matching areas
            // appears twice.
            string ret = "";
            string SQLStr = @"select A.StationId from CIV_DMA2_AREA_SENSOR A join CIV_DMA2_AREA B on A.AreaId = B.ID
                            where (B.IsDel is NULL or B.IsDel <> '1')";
            // Each filter is added only when non-blank, so a whitespace-only name or level does
            // not restrict the query.
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                SQLStr = SQLStr + " and B.AreaName = '" + EscapeSql(areaName) + "'";
            }

            if (!string.IsNullOrWhiteSpace(level))
            {
                SQLStr = SQLStr + " and B.AreaLevel = '" + EscapeSql(level) + "'";
            }
            string errMSg = "";
            // The error text from the helper is not checked here; a null table or no rows simply
            // produces "".
            System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(SQLStr, connect, out errMSg);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    ret += dr["StationId"].ToString() + ",";

                }
            }

            // Removes the trailing separator; when nothing matched, "" is returned as is.
            if (ret != "")
            {
                ret = ret.Trim(',');
            }
            return ret;
        }



        /// <summary>
        /// 坐标是否落在指定区域里面
        /// </summary>
        /// <param name="xy"></param>
        /// <param name="area"></param>
        /// <returns></returns>
        public static Boolean IsPolygonContainPoint(string xy, string area)
        {
            SyraTix.Code.Entity.Point pt = new SyraTix.Code.Entity.Point(Convert.ToDouble(xy.Split(',')[0]), Convert.ToDouble(xy.Split(',')[1]));

            //parse json string   
            string containerStr = area.Split(':')[1].Split('}')[0];
            // The coordinate array is cut out as the text between the first ':' and the first '}',
            // e.g. {"rings":[[[0,0],[4,0],[4,4],[0,4]]]} yields [[[0,0],[4,0],[4,4],[0,4]]], so
            // area must have that array as its first value with no earlier colon or brace.
            System.IO.MemoryStream mStream = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(containerStr));//将数据序列化到内存   
            System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<List<List<double>>>));
            // The array is read as a list of rings, each a list of [x, y] pairs, and only ring 0
            // is used; any further rings are not tested.
            List<List<double>> land = ((List<List<List<double>>>)serializer.ReadObject(mStream))[0];//取第一个面要素的点   

            List<SyraTix.Code.Entity.Point> polyPts = new List<SyraTix.Code.Entity.Point>();
            // Only the first two numbers of each vertex are used as X and Y; extra ordinates are
            // dropped.
            for (int i = 0; i < land.Count; i++)
            {
                SyraTix.Code.Entity.Point pi = new SyraTix.Code.Entity.Point(land[i][0], land[i][1]);
                polyPts.Add(pi);
            }

            //Ray-casting algorithm

            int j = 0;
            // Ray casting: count the edges crossed by a ray going from the point toward +X. Each
            // vertex i is paired with i+1, wrapping to 0 via the modulo, so the ring need not
            // repeat its first vertex.
            for (int i = 0; i < polyPts.Count; i++)
            {
                SyraTix.Code.Entity.Point pi = polyPts[i];
                // An edge counts when it is not horizontal, pt.Y lies in the half-open range [min
                // Y, max Y), and the edge's X at height pt.Y is right of pt.X. The half-open range
                // stops a vertex shared by two edges from being counted twice.
                SyraTix.Code.Entity.Point pj = polyPts[(i + 1) % polyPts.Count];
                // if y is crossing the line   
                if (((pi.Y != pj.Y) && (pt.Y >= Math.Min(pi.Y, pj.Y)) && (pt.Y < Math.Max(pi.Y, pj.Y))) && ((pt.Y - pi.Y) * (pj.X - pi.X)) / (pj.Y - pi.Y) + pi.X > pt.X)
                {
                    j++;
                }
            }

            // An odd crossing count means inside. For the square above, (2,2) crosses only the
            // edge x=4 (count 1, true), while (5,2) crosses nothing (count 0, false).
            if (j % 2 == 1)
            {
                return true;
            }
            else { return false; }

        }



        #region 子系统参数配置
        #region private
        /// <summary>
        /// Returns the ID of the root row named nodeName (ParentId -1), inserting it first if
        /// absent, so callers always have a parent to attach child parameters to. It returns 0 if
        /// the insert affects no rows without reporting an error. Any helper error text is raised
        /// as an Exception.
        /// </summary>
        private int GetRootParamIDByName(string nodeName)
        {
            int rootID = 0;
            try
            {
                string errMsg = "";

                // The root lookup requires ParentId = -1 so that a child row that happens to share
                // the name is not taken as the root.
                System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(@"select * from CIV_DMA2_SYSCONFIG " +
                                                   @"where ConfigName='" + nodeName + "' and ParentId=-1", connect, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                // When several roots share the name, the first row returned is used.
                if (dt.Rows.Count > 0)
                {
                    rootID = DBTool.ToInt(dt.Rows[0]["ID"]);
                }
                else
                {
                    // A freshly inserted root gets its ID from the database, so it must be
                    // selected again after the insert.
                    if (DataBaseHelper.ExecuteNonQuery("insert into  CIV_DMA2_SYSCONFIG (ParentId,ConfigName) " +
                                                      "values(-1,'" + nodeName + "')", connect, out errMsg) > 0)
                    {
                        // This re-read matches on ConfigName alone, without the ParentId filter,
                        // and takes the first row returned.
                        dt = DataBaseHelper.ExecuteDataTable(@"select * from CIV_DMA2_SYSCONFIG " +
                                                             @"where ConfigName='" + nodeName + "'", connect, out errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            throw new Exception(errMsg);
                        }

                        if (dt.Rows.Count > 0)
                        {
                            rootID = DBTool.ToInt(dt.Rows[0]["ID"]);
                        }
                    }
                    else if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return rootID;
        }

        #endregion

        /// <summary>
        /// 查询营业抄表检漏段
        /// </summary>
        /// <returns></returns>    
        public DayTimeRange QueryDayTimeRange()
        {
            // Reads the child rows of the DayRangeLbl root. Only rows named Cycle_BeginLbl and
            // Cycle_EndLbl are used, and a missing row leaves that field as constructed.
            DayTimeRange timeRange = new DayTimeRange();
            try
            {
                string errMsg = "";
                // The self-join selects child rows a whose ParentId is the ID of the root row b
                // carrying the group label; the values are returned as stored, with no conversion.
                System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(@"select a.* from CIV_DMA2_SYSCONFIG a,CIV_DMA2_SYSCONFIG b " +
                                                                           @"where a.ParentId=b.ID and b.ConfigName='" + BaseParam.DayRangeLbl + "'", connect, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // If two child rows share a name, the later one in the result overwrites
                        // the earlier.
                        if (DBTool.ToString(dr["ConfigName"]) == BaseParam.Cycle_BeginLbl)
                        {
                            timeRange.start = DBTool.ToString(dr["ConfigVal"]);
                        }
                        else if (DBTool.ToString(dr["ConfigName"]) == BaseParam.Cycle_EndLbl)
                        {
                            timeRange.end = DBTool.ToString(dr["ConfigVal"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return timeRange;
        }

        /// <summary>
        /// 查询夜间计量时间
        /// </summary>
        /// <returns></returns>
        public MnfTimeRange QueryMnfTimeRange()
        {
            // Same lookup as QueryDayTimeRange, but under the MNFRangeLbl root and filling a
            // MnfTimeRange.
            MnfTimeRange timeRange = new MnfTimeRange();
            try
            {
                string errMsg = "";
                System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(@"select a.* from CIV_DMA2_SYSCONFIG a,CIV_DMA2_SYSCONFIG b " +
                                                                           @"where a.ParentId=b.ID and b.ConfigName='" + BaseParam.MNFRangeLbl + "'", connect, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (DBTool.ToString(dr["ConfigName"]) == BaseParam.Cycle_BeginLbl)
                        {
                            timeRange.start = DBTool.ToString(dr["ConfigVal"]);
                        }
                        else if (DBTool.ToString(dr["ConfigName"]) == BaseParam.Cycle_EndLbl)
                        {
                            timeRange.end = DBTool.ToString(dr["ConfigVal"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return timeRange;
        }

        /// <summary>
        /// 查询供水抄表周期
        /// </summary>
        /// <returns></returns>
        public MonthSupplyCycle QueryMonthSupplyCycle()
        {
            // Same begin/end lookup under the MonthSupplyCycLbl root, filling a MonthSupplyCycle.
            MonthSupplyCycle cycle = new MonthSupplyCycle();
            try
            {
                string errMsg = "";
                System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(@"select a.* from CIV_DMA2_SYSCONFIG a,CIV_DMA2_SYSCONFIG b " +
                                                                           @"where a.ParentId=b.ID and b.ConfigName='" + BaseParam.MonthSupplyCycLbl + "'", connect, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (DBTool.ToString(dr["ConfigName"]) == BaseParam.Cycle_BeginLbl)
                        {
                            cycle.start = DBTool.ToString(dr["ConfigVal"]);
                        }
                        else if (DBTool.ToString(dr["ConfigName"]) == BaseParam.Cycle_EndLbl)
                        {
                            cycle.end = DBTool.ToString(dr["ConfigVal"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return cycle;
        }

        /// <summary>
        /// 查询售水抄表周期
        /// </summary>
        /// <returns></returns>
        public MonthSaleCycle QueryMonthSaleCycle()
        {
            // Same begin/end lookup under the MonthSaleCycLbl root, filling a MonthSaleCycle.
            MonthSaleCycle cycle = new MonthSaleCycle();
            try
            {
                string errMsg = "";
                System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(@"select a.* from CIV_DMA2_SYSCONFIG a,CIV_DMA2_SYSCONFIG b " +
                                                                           @"where a.ParentId=b.ID and b.ConfigName='" + BaseParam.MonthSaleCycLbl + "'", connect, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (DBTool.ToString(dr["ConfigName"]) == BaseParam.Cycle_BeginLbl)
                        {
                            cycle.start = DBTool.ToString(dr["ConfigVal"]);
                        }
                        else if (DBTool.ToString(dr["ConfigName"]) == BaseParam.Cycle_EndLbl)
                        {
                            cycle.end = DBTool.ToString(dr["ConfigVal"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return cycle;
        }

        /// <summary>
        /// 查询漏损评估参数
        /// </summary>
        /// <returns></returns>
        public LeakEvalParam QueryLeakEvalParam(string year = "")
        {
            LeakEvalParam leakEvalParam = new LeakEvalParam();
            try
            {
                string errMsg = "";

                string SQlStr = @"select a.* from CIV_DMA2_SYSCONFIG a,CIV_DMA2_SYSCONFIG b " +
                                @"where a.ParentId=b.ID and b.ConfigName='" + BaseParam.LeakEvalParamLbl + "'";

                // With a year, both the root and child rows are taken from CIV_DMA2_SYSCONFIG_HIS
                // for that year. The snapshot copies IDs and ParentIds unchanged, so the same
                // parent-child join still works there.
                if (!string.IsNullOrWhiteSpace(year))
                {
                    SQlStr = @"select a.* from CIV_DMA2_SYSCONFIG_HIS a,CIV_DMA2_SYSCONFIG_HIS b " +
                             @"where a.ParentId=b.ID and b.ConfigName='" + BaseParam.LeakEvalParamLbl + "' and b.year='" + EscapeSql(year) + "' and a.year='"+ EscapeSql(year) + "'";
                }

                System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(SQlStr, connect, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // ConfigName decides which field a row fills; rows with any other name are
                        // ignored.
                        if (DBTool.ToString(dr["ConfigName"]) == BaseParam.YearAvgFacPressLbl)
                        {
                            leakEvalParam.yearAvgFacPress = DBTool.ToDouble(dr["ConfigVal"]);
                        }
                        else if (DBTool.ToString(dr["ConfigName"]) == BaseParam.DN75LengthLbl)
                        {
                            leakEvalParam.dN75AboveLength = DBTool.ToDouble(dr["ConfigVal"]);
                        }
                        else if (DBTool.ToString(dr["ConfigName"]) == BaseParam.MaxFrozenDepthLbl)
                        {
                            leakEvalParam.maxFrozenDepth = DBTool.ToDouble(dr["ConfigVal"]);
                        }
                        else if (DBTool.ToString(dr["ConfigName"]) == BaseParam.NightUseQuotaLbl)
                        {
                            leakEvalParam.nightUseQuota = DBTool.ToDouble(dr["ConfigVal"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return leakEvalParam;
        }


        /// <summary>
        /// 设置检漏周期
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status DayTimeRangeSetPost(System.IO.Stream stream)
        {
            // Reads the whole request body using the system default encoding and parses it as a
            // URL-encoded form (start=...&end=...). A missing key reaches the setter as null and
            // is stored as an empty ConfigVal.
            using (System.IO.StreamReader sr = new System.IO.StreamReader(stream, Encoding.Default))
            {
                NameValueCollection param = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return DayTimeRangeSet(param["start"], param["end"]);
            }
        }

        /// <summary>
        /// 设置检漏周期
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private Status DayTimeRangeSet(string start, string end)
        {
            // Upserts the begin and end values under the DayRangeLbl root. The result is -1001
            // with the helper's message when the batch reports no affected rows, or -1002 with the
            // exception message on any failure.
            Status status = new Status();

            try
            {
                string errMsg = "";

                // The root must exist before the MERGE statements, because its ID is written into
                // both the source row and the match condition.
                int rootID = GetRootParamIDByName(BaseParam.DayRangeLbl);

                // MERGE keyed on (ParentId, ConfigName) updates ConfigVal when the child row
                // exists and inserts it otherwise, so repeated calls do not duplicate rows.
                string SQlStr = @"merge into CIV_DMA2_SYSCONFIG x " +
                                @"using (select " + rootID + " ParentId,'" + BaseParam.Cycle_BeginLbl + "' ConfigName,'" + EscapeSql(start) + "' ConfigVal) y " +
                                @"on x.ConfigName=y.ConfigName and x.ParentId=" + rootID + " " +
                                @"when matched then update set x.ConfigVal=y.ConfigVal when not matched then insert(ParentId,ConfigName,ConfigVal) "
                               + "values(y.ParentId,y.ConfigName,y.ConfigVal);";

                // Both statements are sent as one batch, separated by their trailing semicolons.
                SQlStr += @"merge into CIV_DMA2_SYSCONFIG x " +
                          @"using (select " + rootID + " ParentId,'" + BaseParam.Cycle_EndLbl + "' ConfigName,'" + EscapeSql(end) + "' ConfigVal) y " +
                          @"on x.ConfigName=y.ConfigName and x.ParentId=" + rootID + " " +
                          @"when matched then update set x.ConfigVal=y.ConfigVal when not matched then insert(ParentId,ConfigName,ConfigVal) "
                         + "values(y.ParentId,y.ConfigName,y.ConfigVal);";

                // Only the row count returned for the whole batch is tested, not each statement
                // separately.
                if (DataBaseHelper.ExecuteNonQuery(SQlStr, connect, out errMsg) <= 0)
                {
                    status.statusCode = "-1001";
                    status.errMsg = errMsg;
                }
            }
            catch (Exception ex)
            {
                // The exception is caught here, so errors from GetRootParamIDByName also come back
                // as a status rather than a thrown exception.
                status.errMsg = ex.Message;
                status.statusCode = "-1002";
            }

            return status;
        }

        /// <summary>
        /// 计量时间设置
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status MnfTimeRangeSetPost(System.IO.Stream stream)
        {
            using (System.IO.StreamReader sr = new System.IO.StreamReader(stream, Encoding.Default))
            {
                NameValueCollection param = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return MnfTimeRangeSet(param["start"], param["end"]);
            }
        }

        /// <summary>
        /// 计量时间设定
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private Status MnfTimeRangeSet(string start, string end)
        {
            // Same two-row upsert as DayTimeRangeSet, but under the MNFRangeLbl root.
            Status status = new Status();

            try
            {
                string errMsg = "";

                int rootID = GetRootParamIDByName(BaseParam.MNFRangeLbl);

                string SQlStr = @"merge into CIV_DMA2_SYSCONFIG x " +
                                @"using (select " + rootID + " ParentId,'" + BaseParam.Cycle_BeginLbl + "' ConfigName,'" + EscapeSql(start) + "' ConfigVal) y " +
                                @"on x.ConfigName=y.ConfigName and x.ParentId=" + rootID + " " +
                                @"when matched then update set x.ConfigVal=y.ConfigVal when not matched then insert(ParentId,ConfigName,ConfigVal) "
                               + "values(y.ParentId,y.ConfigName,y.ConfigVal);";

                SQlStr += @"merge into CIV_DMA2_SYSCONFIG x " +
                          @"using (select " + rootID + " ParentId,'" + BaseParam.Cycle_EndLbl + "' ConfigName,'" + EscapeSql(end) + "' ConfigVal) y " +
                          @"on x.ConfigName=y.ConfigName and x.ParentId=" + rootID + " " +
                          @"when matched then update set x.ConfigVal=y.ConfigVal when not matched then insert(ParentId,ConfigName,ConfigVal) "
                         + "values(y.ParentId,y.ConfigName,y.ConfigVal);";

                if (DataBaseHelper.ExecuteNonQuery(SQlStr, connect, out errMsg) <= 0)
                {
                    status.statusCode = "-1001";
                    status.errMsg = errMsg;
                }
            }
            catch (Exception ex)
            {
                status.errMsg = ex.Message;
                status.statusCode = "-1002";
            }

            return status;
        }

        /// <summary>
        /// 供水抄表周期设定
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status MonthSupplyCycleSetPost(System.IO.Stream stream)
        {
            using (System.IO.StreamReader sr = new System.IO.StreamReader(stream, Encoding.Default))
            {
                NameValueCollection param = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return MonthSupplyCycleSet(param["start"], param["end"]);
            }
        }

        /// <summary>
        /// 供水抄表周期设定
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private Status MonthSupplyCycleSet(string start, string end)
        {
            // Same two-row upsert under the MonthSupplyCycLbl root.
            Status status = new Status();

            try
            {
                string errMsg = "";

                int rootID = GetRootParamIDByName(BaseParam.MonthSupplyCycLbl);

                string SQlStr = @"merge into CIV_DMA2_SYSCONFIG x " +
                                @"using (select " + rootID + " ParentId,'" + BaseParam.Cycle_BeginLbl + "' ConfigName,'" + EscapeSql(start) + "' ConfigVal) y " +
                                @"on x.ConfigName=y.ConfigName and x.ParentId=" + rootID + " " +
                                @"when matched then update set x.ConfigVal=y.ConfigVal when not matched then insert(ParentId,ConfigName,ConfigVal) "
                               + "values(y.ParentId,y.ConfigName,y.ConfigVal);";

                SQlStr += @"merge into CIV_DMA2_SYSCONFIG x " +
                          @"using (select " + rootID + " ParentId,'" + BaseParam.Cycle_EndLbl + "' ConfigName,'" + EscapeSql(end) + "' ConfigVal) y " +
                          @"on x.ConfigName=y.ConfigName and x.ParentId=" + rootID + " " +
                          @"when matched then update set x.ConfigVal=y.ConfigVal when not matched then insert(ParentId,ConfigName,ConfigVal) "
                         + "values(y.ParentId,y.ConfigName,y.ConfigVal);";

                if (DataBaseHelper.ExecuteNonQuery(SQlStr, connect, out errMsg) <= 0)
                {
                    status.statusCode = "-1001";
                    status.errMsg = errMsg;
                }
            }
            catch (Exception ex)
            {
                status.errMsg = ex.Message;
                status.statusCode = "-1002";
            }

            return status;
        }

        /// <summary>
        /// 设置售水抄表周期
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status MonthSaleCycleSetPost(System.IO.Stream stream)
        {
            using (System.IO.StreamReader sr = new System.IO.StreamReader(stream, Encoding.Default))
            {
                NameValueCollection param = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return MonthSaleCycleSet(param["start"], param["end"]);
            }
        }

        /// <summary>
        /// 售水抄表周期设置
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        private Status MonthSaleCycleSet(string start, string end)
        {
            // Same two-row upsert under the MonthSaleCycLbl root.
            Status status = new Status();

            try
            {
                string errMsg = "";

                int rootID = GetRootParamIDByName(BaseParam.MonthSaleCycLbl);

                string SQlStr = @"merge into CIV_DMA2_SYSCONFIG x " +
                                @"using (select " + rootID + " ParentId,'" + BaseParam.Cycle_BeginLbl + "' ConfigName,'" + EscapeSql(start) + "' ConfigVal) y " +
                                @"on x.ConfigName=y.ConfigName and x.ParentId=" + rootID + " " +
                                @"when matched then update set x.ConfigVal=y.ConfigVal when not matched then insert(ParentId,ConfigName,ConfigVal) "
                               + "values(y.ParentId,y.ConfigName,y.ConfigVal);";

                SQlStr += @"merge into CIV_DMA2_SYSCONFIG x " +
                          @"using (select " + rootID + " ParentId,'" + BaseParam.Cycle_EndLbl + "' ConfigName,'" + EscapeSql(end) + "' ConfigVal) y " +
                          @"on x.ConfigName=y.ConfigName and x.ParentId=" + rootID + " " +
                          @"when matched then update set x.ConfigVal=y.ConfigVal when not matched then insert(ParentId,ConfigName,ConfigVal) "
                         + "values(y.ParentId,y.ConfigName,y.ConfigVal);";

                if (DataBaseHelper.ExecuteNonQuery(SQlStr, connect, out errMsg) <= 0)
                {
                    status.statusCode = "-1001";
                    status.errMsg = errMsg;
                }
            }
            catch (Exception ex)
            {
                status.errMsg = ex.Message;
                status.statusCode = "-1002";
            }

            return status;
        }

        /// <summary>
        /// 设置漏损评估参数
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Status LeakEvalParamSetPost(System.IO.Stream stream)
        {
            using (System.IO.StreamReader sr = new System.IO.StreamReader(stream, Encoding.Default))
            {
                NameValueCollection param = HttpUtility.ParseQueryString(sr.ReadToEnd());
                // Form keys are matched exactly as spelled here; year is optional and absent means
                // null.
                return LeakEvalParamSet(param["yearAvgFacPress"], param["dN75AboveLength"], param["maxFrozenDepth"], param["nightUseQuota"], param["year"]);
            }
        }

        /// <summary>
        /// 设置漏损评估参数
        /// </summary>
        /// <param name="yearAvgFacPress"></param>
        /// <param name="dN75AboveLength"></param>
        /// <param name="maxFrozenDepth"></param>
        /// <param name="nightUseQuota"></param>
        /// <returns></returns>
        private Status LeakEvalParamSet(string yearAvgFacPress, string dN75AboveLength, string maxFrozenDepth, string nightUseQuota, string year = "")
        {
            // Updates the live leak-evaluation rows when year is blank or the current year, then
            // copies the whole live config table into the history table under that year. The
            // status code is -1001 if the live upsert affects nothing, 0001 if creating or filling
            // the history table reports an error, and -1002 on an exception.
            Status status = new Status();

            try
            {
                string errMsg = "";

                string SQlStr = "";

                int rootID = GetRootParamIDByName(BaseParam.LeakEvalParamLbl);

                // Only the current year, or no year, touches the live table; a past year just
                // refreshes that year's snapshot from the live values as they stand.
                if (string.IsNullOrWhiteSpace(year) || year == System.DateTime.Now.Year.ToString())
                {
                    SQlStr = @"merge into CIV_DMA2_SYSCONFIG x " +
                                @"using (select " + rootID + " ParentId,'" + BaseParam.YearAvgFacPressLbl + "' ConfigName,'" + EscapeSql(yearAvgFacPress) + "' ConfigVal) y " +
                                @"on x.ConfigName=y.ConfigName and x.ParentId=" + rootID + " " +
                                @"when matched then update set x.ConfigVal=y.ConfigVal when not matched then insert (ParentId,ConfigName,ConfigVal) "
                               + "values(y.ParentId,y.ConfigName,y.ConfigVal);";

                    SQlStr += @"merge into CIV_DMA2_SYSCONFIG x " +
                      @"using (select " + rootID + " ParentId,'" + BaseParam.MaxFrozenDepthLbl + "' ConfigName,'" + EscapeSql(maxFrozenDepth) + "' ConfigVal) y " +
                      @"on x.ConfigName=y.ConfigName and x.ParentId=" + rootID + " " +
                      @"when matched then update set x.ConfigVal=y.ConfigVal when not matched then insert (ParentId,ConfigName,ConfigVal) "
                     + "values(y.ParentId,y.ConfigName,y.ConfigVal);";

                    // Returning here skips the snapshot, so a failed live write is not copied into
                    // history.
                    if (DataBaseHelper.ExecuteNonQuery(SQlStr, connect, out errMsg) <= 0)
                    {
                        status.statusCode = "-1001";
                        status.errMsg = errMsg;
                        return status;
                    }
                }

                // The history table is created on first use with a Year column and no key, which
                // is why the snapshot MERGE matches rows by ID and Year itself.
                if (!DataBaseHelper.ExistTable("CIV_DMA2_SYSCONFIG_HIS", connect, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery(@"CREATE TABLE [dbo].[CIV_DMA2_SYSCONFIG_HIS](
	                                        [ID] [int] NULL,
	                                        [ParentId] [int] NULL,
	                                        [ConfigName] [varchar](50) NULL,
	                                        [ConfigDes] [varchar](200) NULL,
	                                        [ConfigVal] [varchar](50) NULL,
	                                        [Year] [int] NULL
                                        ) ON [PRIMARY]", connect, out errMsg);

                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.statusCode = "0001";
                        status.errMsg = errMsg;
                        return status;
                    }
                }

                // Every row of CIV_DMA2_SYSCONFIG, not just the leak parameters, is merged into
                // the snapshot for this year: rows with an existing (ID, Year) pair are updated
                // and the rest are inserted tagged with year.
                SQlStr = @"merge into CIV_DMA2_SYSCONFIG_HIS t
                      using CIV_DMA2_SYSCONFIG s
                      on t.ID=s.ID and t.Year='" + EscapeSql(year) + @"'
                      when matched then update set t.ParentId=s.ParentId,t.ConfigName=s.ConfigName,t.ConfigDes=s.ConfigDes,t.ConfigVal=s.ConfigVal
                      when not matched then insert (ID,ParentId,ConfigName,ConfigDes,ConfigVal,Year) values(s.ID,s.ParentId,s.ConfigName,s.ConfigDes,s.ConfigVal,'" + EscapeSql(year) + "');";
                // The affected-row count is ignored here; only the error text decides the outcome.
                DataBaseHelper.ExecuteNonQuery(SQlStr, connect, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.statusCode = "0001";
                    status.errMsg = errMsg;
                    return status;
                }
            }
            catch (Exception ex)
            {
                status.errMsg = ex.Message;
                status.statusCode = "-1002";
            }

            return status;
        }

        #endregion
    }
}
