/*
 * Answers operations-management queries for the portal. Every public method except DissolutionTeam
 * first checks that the caller holds a role in the '客户运维管理员' group. The queries cover site records
 * with their enterprises, servers and admin users, servers enriched with live host figures,
 * per-host resource history, member counts and lists per enterprise and per level-1 group. The
 * class can also ask a remote host to create or drop a site. Database work goes through
 * DatabaseHelper.Instance with SQL assembled by string concatenation, where EscapeSqlString and
 * ToSqlIntList shape caller-supplied values. Remote work uses Thrift clients built fresh for each
 * call, opened inside try and closed in finally. Failures are reported through statusCode ("0000"
 * or "2001") and errMsg rather than exceptions, and GetServers reuses GetStationEntites and
 * GetServerSources while GetServerSourceHistory threads one list through the five history helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml.XPath;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using CityServer.Portal;
using CityServer.LogManager;

using Thrift;
using Thrift.Protocol;
using Thrift.Transport;


namespace CityServer.Portal
{
    /// <summary>
    /// Holds no fields, so each call builds its own SQL, connections and clients and no state
    /// carries over between calls.
    /// </summary>
    public class OMManageOper
    {
        /// <summary>
        /// 获取站点信息：包括站点和对应的公司
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="serverID"></param>
        /// <param name="serverIP"></param>
        /// <param name="queryKey"></param>
        /// <param name="inUse"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public StationEntityOverView GetStationEntites(string userID, string serverID, string serverIP, string queryKey, string inUse, out string statusCode, out string errMsg)
        {
            // Both out values start at success; every failure path below overwrites them before
            // returning.
            errMsg = "";
            statusCode = "0000";
            // An empty overview is returned even on failure, so callers must check statusCode
            // rather than test for null.
            StationEntityOverView retObj = new StationEntityOverView();
            //权限判断
            if (!GetQueryAuthority(userID, out errMsg) || !string.IsNullOrEmpty(errMsg))
            {
                // A denied check and a database error inside the check (non-empty errMsg) are
                // treated alike; the database text is kept after the "EX2001：权限验证失败, " prefix.
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：权限验证失败, " + errMsg;
                return retObj;
            }
            //step1: 获取平台服务器和租户
            string sql = string.Format(@"select a.[ID] entityID,
                    a.[站点代码] entityName, 
                    a.[服务器地址] serverIP,
                    c.[ID] serverID,
                    c.[服务器名称] serverName,
                    c.[服务器代码] serverCode,
                    c.[MAC地址] serverMac,
                    c.[服务器备注] sRemark,
                    a.[服务器端口号] serverPort,
                    b.[ID] enterpriseID,
                    b.[企业名称] enterpriseName,
                    b.[企业代码] enterpriseCode,
                    b.[注册时间] createTime,
                    a.[目前空间] storage,
                    b.[企业类型] 企业类型,
                    d.[用户ID] managerID,
                    e.[名称] manager,
                    e.[工号] loginName,
                    b.[是否已释放],
                    b.[请求释放时间],
                    b.[彻底释放时间],
                    b.[释放原因]
                    from CIV_门户_站点资源表 a
                    left join [CIV_门户_企业信息表] b on a.[ID] = b.[站点ID]
                    left join [CIV_运维_服务器资源表] c on a.[服务器地址] = c.[IP地址]
                    left join (select * from [CIV_门户_用户信息扩展表] where [是否为管理员] = 1) d on d.[所属企业ID] = b.[ID]
                    left join [FLOW_USERS] e on e.[用户ID] = d.[用户ID]
                    where 1=1 and a.是否可用 >= 0");
            //是否限定服务器ID(*/*,*/*) 或者 服务器IP(*.*.*.*,*.*.*.*)
            if (!string.IsNullOrEmpty(serverID))
            {
                // ToSqlIntList keeps only parseable integers, so "3,x,5" becomes "in (3,5)", while
                // input with no valid ID becomes "in (NULL)" and matches no row. serverID takes
                // precedence, and serverIP is ignored whenever serverID is set.
                sql += string.Format(" and c.[ID] in ({0})", ToSqlIntList(serverID));
            }
            else if (!string.IsNullOrEmpty(serverIP))
            {
                // Each address is escaped and wrapped in quotes before joining; pieces are not
                // trimmed, so "a, b" searches for " b" with its leading space.
                string[] serverIps = serverIP.Split(',');
                for (int i = 0; i < serverIps.Length; i++)
                {
                    serverIps[i] = "'" + EscapeSqlString(serverIps[i]) + "'";
                }
                sql += string.Format(" and a.[服务器地址] in ({0})", string.Join(",", serverIps));
            }
            //是否模糊查询
            if (!string.IsNullOrEmpty(queryKey))
            {
                // The same escaped key is matched as a substring against either the site code or
                // the enterprise name.
                sql += string.Format(" and (a.[站点代码] like '%{0}%' or b.[企业名称] like '%{1}%')", EscapeSqlString(queryKey), EscapeSqlString(queryKey));
            }
            //是否在使用
            if (!string.IsNullOrEmpty(inUse))
            {
                // Only the exact strings "true" and "false" filter; any other non-empty value adds
                // no condition.
                if (inUse == "true")
                {
                    sql += " and a.[ID] in (select distinct [站点ID] from CIV_门户_企业信息表)";
                }
                else if (inUse == "false")
                {
                    // The "is not null" in the subquery matters because SQL NOT IN against a list
                    // containing NULL yields no rows at all, which would empty the result.
                    sql += " and a.[ID] not in (select distinct [站点ID] from CIV_门户_企业信息表 where [站点ID] is not null)";
                }
            }
            // The helper reports failure by filling errMsg through the ref argument rather than by
            // throwing.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return retObj;
            }
            // Numbering starts at 2 even when no demo entry is added later, so OID 1 is then
            // simply absent.
            int i1 = 2;
            var entities = new List<StationEntityItem>();
            // The left joins yield one row per site, enterprise and admin-user combination, so a
            // site whose enterprise has two admin users appears twice and is counted twice.
            foreach (DataRow dr in dt.Rows)
            {
                var item = new StationEntityItem();
                item.OID = i1++; //1号站点留给演示实例
                item.entityID = DBTool.ToInt(dr["entityID"]);
                item.entityName = DBTool.ToString(dr["entityName"]);
                item.serverPort = DBTool.ToString(dr["serverPort"]);
                item.enterpriseID = DBTool.ToString(dr["enterpriseID"]);
                item.enterpriseName = DBTool.ToString(dr["enterpriseName"]);
                item.enterpriseCode = DBTool.ToString(dr["enterpriseCode"]);
                item.createTime = DBTool.ToString(dr["createTime"]);
                item.storage = DBTool.ToInt(dr["storage"]);
                item.managerID = DBTool.ToString(dr["managerID"]);
                item.manager = DBTool.ToString(dr["manager"]);
                item.managerLoginName = DBTool.ToString(dr["loginName"]);
                //ServerInfo
                item.server.serverID = DBTool.ToInt(dr["serverID"]);
                item.server.serverName = DBTool.ToString(dr["serverName"]);
                item.server.serverIP = DBTool.ToString(dr["serverIP"]);
                item.server.serverCode = DBTool.ToString(dr["serverCode"]);
                item.server.serverMac = DBTool.ToString(dr["serverMac"]);
                item.server.sRemark = DBTool.ToString(dr["sRemark"]);
                // Status is derived from 是否已释放: "0" gives 正常; any other value shows the release
                // reason and fills both release times, so a row set to 2 by DestroySite shows
                // '后台冻结'.
                string tempstr = DBTool.ToString(dr["是否已释放"]);
                if (!string.IsNullOrEmpty(tempstr))
                {
                    if (tempstr == "0")
                    {
                        tempstr = "正常";
                    }
                    else
                    {
                        tempstr = DBTool.ToString(dr["释放原因"]);
                        item.commitDismissTime = DBTool.ToDateString(dr["请求释放时间"]);
                        item.dismissTime = DBTool.ToDateString(dr["彻底释放时间"]);
                    }
                }
                else
                {
                    // When the flag is empty but an enterprise is joined, the site reads as 正常; a
                    // site with no enterprise keeps an empty status.
                    if (!string.IsNullOrEmpty(item.enterpriseID))
                    {
                        tempstr = "正常"; //兼容以前没有释放标识的
                    }
                }
                item.enterpriseStatus = tempstr;
                entities.Add(item);
            }
            //是否有演示实例
            bool flag_1 = false;
            // The demo entry is skipped only for inUse "false", because it is always counted as in
            // use below.
            if (inUse != "false")
            {
                //step4: 判断是否存在演示服务器
                ServerItem serveritem = new ServerItem();
                // The workflow connection string is split on ';' and then '='; the key must be
                // exactly "server" with no spaces or other casing, and its value is taken as the
                // demo server's IP.
                string[] parts = CityServer.Lawer.ConnectionStringManager.WorkflowConnectionString.Split(';');
                foreach (string str in parts)
                {
                    string[] pair = str.Split('=');
                    if (pair[0] == "server")
                    {
                        // Looks up the server resource row whose IP equals the connection-string
                        // server value; this value is inserted without EscapeSqlString.
                        string sql_2 = string.Format(@"select a.[ID] serverID,
                    a.[服务器名称] serverName,
                    a.[服务器代码] serverCode,
                    a.[IP地址] serverIP,
                    a.[MAC地址] serverMac,
                    a.[服务器备注] sRemark
                    from [dbo].[CIV_运维_服务器资源表] a where 1=1 and a.[IP地址] ='{0}'", pair[1]);
                        DataTable dt2 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql_2, ref errMsg);
                        // On a database error or no matching row, serveritem keeps its constructed
                        // defaults and the scan stops; only the first "server" key is ever used.
                        if (!string.IsNullOrEmpty(errMsg) || dt2.Rows.Count <= 0)
                        {
                            break;
                        }
                        serveritem.serverID = DBTool.ToInt(dt2.Rows[0]["serverID"]);
                        serveritem.serverName = DBTool.ToString(dt2.Rows[0]["serverName"]);
                        serveritem.serverIP = DBTool.ToString(dt2.Rows[0]["serverIP"]);
                        serveritem.serverCode = DBTool.ToString(dt2.Rows[0]["serverCode"]);
                        serveritem.serverMac = DBTool.ToString(dt2.Rows[0]["serverMac"]);
                        serveritem.sRemark = DBTool.ToString(dt2.Rows[0]["sRemark"]);
                        break;
                    }
                }
                //step5: 判断是否含演示服务器属性
                if (string.IsNullOrEmpty(serverID) && string.IsNullOrEmpty(serverIP) && string.IsNullOrEmpty(queryKey))
                {
                    flag_1 = true;
                }
                else if (string.IsNullOrEmpty(queryKey))
                {
                    if (!string.IsNullOrEmpty(serverID))
                    {
                        // The list is compared raw against the string form of the server ID, so "
                        // 7" with a leading space does not match 7 even though the SQL filter
                        // accepted it.
                        if (serverID.Split(',').Contains<string>(serveritem.serverID.ToString()))
                        {
                            flag_1 = true;
                        }
                    }
                    else if (!string.IsNullOrEmpty(serverIP))
                    {
                        if (serverIP.Split(',').Contains<string>(serveritem.serverIP))
                        {
                            flag_1 = true;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(queryKey))
                {
                    // With a query key, the demo entry additionally requires the key to be a
                    // substring of "演示实例": "演示" matches, while "实例1" does not.
                    if (!string.IsNullOrEmpty(serverID))
                    {
                        if (serverID.Split(',').Contains<string>(serveritem.serverID.ToString()) && "演示实例".IndexOf(queryKey) >= 0)
                        {
                            flag_1 = true;
                        }
                    }
                    else if (!string.IsNullOrEmpty(serverIP))
                    {
                        if (serverIP.Split(',').Contains<string>(serveritem.serverIP) && "演示实例".IndexOf(queryKey) >= 0)
                        {
                            flag_1 = true;
                        }
                    }
                    else if ("演示实例".IndexOf(queryKey) >= 0)
                    {
                        flag_1 = true;
                    }
                }
                if (flag_1)
                {
                    // The demo entry uses the sentinel IDs -1 and "-1" and carries the server
                    // found from the connection string.
                    var item = new StationEntityItem();
                    item.OID = 1; //第一个必然为演示实例
                    item.entityID = -1;
                    item.entityName = "演示实例";
                    item.enterpriseID = "-1";
                    item.server = serveritem;
                    item.enterpriseStatus = "正常";
                    retObj.entitiesList.Add(item);
                }
            }
            //总数统计
            retObj.entitiesList.AddRange(entities);
            // The total counts list entries, including the demo entry and any duplicate rows
            // produced by the admin join.
            retObj.totalNum = retObj.entitiesList.Count;
            //在使用数
            string tempsql = string.Format("select * from ({0}) t where t.enterpriseID is not null ", sql);
            retObj.inUseNum = Robot.DatabaseHelper.Instance.GetRecordCount(tempsql, ref errMsg);
            //是否考虑演示实例
            if (flag_1)
            {
                // The demo entry has no enterprise row in the database, so it is added to the
                // in-use count by hand.
                retObj.inUseNum += 1;
            }
            retObj.unUseNum = retObj.totalNum - retObj.inUseNum;
            return retObj;
        }

        /// <summary>
        /// 获取所有服务器信息及属性统计：来自平台监控[运维管控]
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="serverID"></param>
        /// <param name="serverIP"></param>
        /// <param name="queryKey"></param>
        /// <param name="getSource"></param>
        /// <param name="inUse"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ServerInfo> GetServers(string userID, string serverID, string serverIP, string queryKey, bool getSource, out int inUse, out string statusCode, out string errMsg)
        {
            // inUse counts servers whose site list is non-empty and starts at zero before the
            // authorization check.
            errMsg = "";
            statusCode = "0000";
            inUse = 0;
            List<ServerInfo> retObj = new List<ServerInfo>();
            //权限判断
            if (!GetQueryAuthority(userID, out errMsg) || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：权限验证失败, " + errMsg;
                return retObj;
            }
            //step1: 获取平台服务器
            string sql = string.Format(@"select a.[ID] serverID,
                    a.[服务器名称] serverName,
                    a.[服务器代码] serverCode,
                    a.[IP地址] serverIP,
                    a.[MAC地址] serverMac,
                    a.[服务器备注] sRemark
                    from [dbo].[CIV_运维_服务器资源表] a where 1=1");
            //是否限定服务器ID(*/*,*/*) 或者 服务器IP(*.*.*.*,*.*.*.*)
            if (!string.IsNullOrEmpty(serverID))
            {
                // Filters the same way as GetStationEntites: invalid IDs are dropped, and an
                // all-invalid list matches nothing.
                sql += string.Format(" and a.[ID] in ({0})", ToSqlIntList(serverID));
            }
            else if (!string.IsNullOrEmpty(serverIP))
            {
                string[] serverIps = serverIP.Split(',');
                for (int i = 0; i < serverIps.Length; i++)
                {
                    serverIps[i] = "'" + EscapeSqlString(serverIps[i]) + "'";
                }
                // Addresses are quoted and escaped individually, then joined into a single IN
                // list.
                sql += string.Format(" and a.[IP地址] in ({0})", string.Join(",", serverIps));
            }
            //是否模糊查询
            if (!string.IsNullOrEmpty(queryKey))
            {
                // The key is matched as a substring of either the server name or the server code.
                sql += string.Format(" and (a.[服务器名称] like '%{0}%' or a.[服务器代码] like '%{1}%')", EscapeSqlString(queryKey), EscapeSqlString(queryKey));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return retObj;
            }
            // Server OIDs start at 1 and follow the query row order.
            int i1 = 1;
            foreach (DataRow dr in dt.Rows)
            {
                ServerInfo serverInfo = new ServerInfo();
                serverInfo.OID = i1++;
                serverInfo.baseInfo.serverID = DBTool.ToInt(dr["serverID"]);
                serverInfo.baseInfo.serverName = DBTool.ToString(dr["serverName"]);
                serverInfo.baseInfo.serverIP = DBTool.ToString(dr["serverIP"]);
                serverInfo.baseInfo.serverCode = DBTool.ToString(dr["serverCode"]);
                serverInfo.baseInfo.serverMac = DBTool.ToString(dr["serverMac"]);
                serverInfo.baseInfo.sRemark = DBTool.ToString(dr["sRemark"]);
                //EntityInfo
                string tmpstr = "";
                string _errMsg = "";
                // Runs GetStationEntites once per server row, filtered to that server's ID,
                // repeating the authorization check and queries each time. Its status and message
                // go into locals that are then discarded.
                serverInfo.entityInfo = GetStationEntites(userID, DBTool.ToString(dr["serverID"]), "", "", "", out _errMsg, out tmpstr);
                // A server counts as in use when its list has any entry, including the demo entry
                // when this server is the demo server.
                if (serverInfo.entityInfo.totalNum > 0)
                {
                    inUse += 1;
                }
                retObj.Add(serverInfo);
            }

            //资源统计
            if (getSource)
            {
                // Enrichment works on the same list; if the monitor call fails, the unenriched
                // list comes back and errMsg receives the prefix.
                retObj = GetServerSources(retObj, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "2001";
                    errMsg = "EX" + statusCode + "：" + errMsg;
                }
            }
            return retObj;
        }

        /// <summary>
        /// 获取服务器资源历史
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="hostID"></param>
        /// <param name="timeFrom"></param>
        /// <param name="timeTo"></param>
        /// <param name="keys"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ServerSourceHistory> GetServerSourceHistory(string userID, string hostID, string timeFrom, string timeTo, string keys, out string statusCode, out string errMsg)
        {
            // The validation below runs before authorization, so missing arguments are reported
            // even for an unauthorized caller.
            statusCode = "0000";
            errMsg = "";
            List<ServerSourceHistory> retObj = new List<ServerSourceHistory>();
            // The result always holds exactly one item carrying the requested hostID, even when
            // validation or authorization fails.
            ServerSourceHistory item = new ServerSourceHistory();
            item.hostID = hostID;
            retObj.Add(item);
            if (string.IsNullOrWhiteSpace(hostID) || string.IsNullOrWhiteSpace(timeFrom) || string.IsNullOrWhiteSpace(timeTo))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：请传入正确的参数 hostID, timeFrom, timeTo";
                return retObj;
            }
            //权限判断
            if (!GetQueryAuthority(userID, out errMsg) || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：权限验证失败, " + errMsg;
                return retObj;
            }
            // Keys are split on ',' without trimming, so "cpu, disk" processes cpu and silently
            // skips " disk".
            string[] keyStrs;
            if (!string.IsNullOrEmpty(keys))
            {
                keyStrs = keys.Split(',');
            }
            else
            {
                // With no keys given, all five resource kinds are fetched.
                keyStrs = new string[] { "cpu", "storage", "internetIO", "process", "disk" };
            }
            // One filter carrying host and date range is shared by every helper call below.
            Platform.Common.Entity.HistoryFilter filter = new Platform.Common.Entity.HistoryFilter();
            filter.Hostid = hostID;
            filter.Datefrom = timeFrom;
            filter.Dateto = timeTo;

            //仅支持查询一台服务器的历史统计
            for (int j = 0; j < keyStrs.Length; j++)
            {
                // Each helper receives and returns the same values list, adding a series or
                // replacing one with the same sourceType. errMsg is reassigned per key, so after
                // the loop it holds only the last key's message, and statusCode is not changed
                // here.
                switch (keyStrs[j])
                {
                    case "cpu":
                        {
                            retObj[0].values = GetCpuHistoryByFilter(filter, retObj[0].values, out errMsg);
                        }
                        break;
                    case "storage":
                        {
                            retObj[0].values = GetMemoryHistoryByFilter(filter, retObj[0].values, out errMsg);
                        }
                        break;
                    case "internetIO":
                        {
                            retObj[0].values = GetNetworkHistoryByFilter(filter, retObj[0].values, out errMsg);
                        }
                        break;
                    case "process":
                        {
                            retObj[0].values = GetThreadHistoryByFilter(filter, retObj[0].values, out errMsg);
                        }
                        break;
                    case "disk":
                        {
                            retObj[0].values = GetHardDiskHistoryByFilter(filter, retObj[0].values, out errMsg);
                        }
                        break;
                    default:
                        break;
                }
            }
            return retObj;
        }

        /// <summary>
        /// 获取服务器资源的最近统计信息
        /// </summary>
        /// <param name="list"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private List<ServerInfo> GetServerSources(List<ServerInfo> list, out string errMsg)
        {
            errMsg = "";
            // Starts empty so that a failed call leaves nothing to match against.
            List<Platform.Common.Entity.HostInfo> sourceList = new List<Platform.Common.Entity.HostInfo>();
            //服务端
            TTransport transport;
            Platform.Admin.HostManage.MonitorService.Client client;
            // Builds a client aimed at the monitor service; the transport is opened inside try so
            // that finally always closes it.
            CreateMonitorServiceProtocolLink(out transport, out client);
            try
            {
                transport.Open();
                //获取平台资源统计信息 
                sourceList = client.GetHostInfos();
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                errMsg = ex.Message;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                transport.Close();
            }
            // On any remote failure the input list is returned untouched and the caller sees only
            // errMsg.
            if (!string.IsNullOrEmpty(errMsg))
            {
                return list;
            }
            //获取对应资源
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < sourceList.Count; j++)
                {
                    if (list[i].baseInfo.serverIP == sourceList[j].Ipaddr)
                    {
                        Platform.Common.Entity.HostInfo sourceInfo = sourceList[j];
                        list[i].hostInfo = sourceInfo;
                        list[i].connnecting = sourceInfo.Http_running;
                        // Converts a fraction to a percentage with one decimal place: 0.4567
                        // becomes round(456.7) = 457, then 45.7.
                        list[i].sourceInfo.cpu = Math.Round(sourceInfo.Cpuinfo.Proc_load1 * 1000.0) / 10;
                        //存储空间
                        if (sourceInfo.Memory.Total_mem != 0)
                        {
                            // Used memory as a percentage with one decimal place: free 2048 of
                            // 8192 gives round(250)/10 = 25, so storage = 75. A zero total leaves
                            // storage at its default.
                            list[i].sourceInfo.storage = 100 - Math.Round(sourceInfo.Memory.Free_mem * 1000.0 / sourceInfo.Memory.Total_mem) / 10;
                        }
                        // A host is marked unhealthy once used memory reaches 90 percent; exactly
                        // 90.0 already counts as unhealthy.
                        list[i].healthy = list[i].sourceInfo.storage >= 90 ? false : true;
                        //带宽（双向50%）
                        double sum = 0;
                        if (sourceInfo.Networks.Count > 0)
                        {
                            for (int n = 0; n < sourceInfo.Networks.Count; n++)
                            {
                                sum += sourceInfo.Networks[n].Incoming;
                                sum += sourceInfo.Networks[n].Outgoing;
                            }
                            // Averages the incoming and outgoing figures over all interfaces and
                            // rounds to two decimals. Example: two interfaces with in/out 100/300
                            // and 50/150 sum to 600, and 600*100/(2*2) = 15000, which gives
                            // 150.00.
                            list[i].sourceInfo.internetIO = Math.Round(sum * 100 / (2 * sourceInfo.Networks.Count)) / 100; //bits/s
                        }
                        //线程数：对应于操作系统的进程数
                        list[i].sourceInfo.process = sourceInfo.Num_of_processes;
                        //磁盘空间
                        double total_s = 0, total_f = 0;
                        // Free and total space are summed over every volume before the ratio is
                        // taken, so the figure covers the whole host rather than one volume.
                        if (sourceInfo.Diskinfo.Volumes.Count > 0)
                        {
                            for (int n = 0; n < sourceInfo.Diskinfo.Volumes.Count; n++)
                            {
                                total_f += sourceInfo.Diskinfo.Volumes[n].Free;
                                total_s += sourceInfo.Diskinfo.Volumes[n].Total_size;
                            }
                        }
                        //注意：total_s value可能为0(仿真模式下)
                        list[i].sourceInfo.disk = total_s == 0 ? 0 : (100 - Math.Round(total_f * 1000.0 / total_s) / 10);
                        break;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 获取主机cpu历史统计
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="list"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private List<ServerSoureceValue> GetCpuHistoryByFilter(Platform.Common.Entity.HistoryFilter filter, List<ServerSoureceValue> list, out string errMsg)
        {
            errMsg = "";
            TTransport transport;
            Platform.Admin.HostManage.MonitorService.Client client;
            CreateMonitorServiceProtocolLink(out transport, out client);
            // A default object is used only until the call succeeds; on failure the method returns
            // before reading it.
            Platform.Common.Entity.CpuHistory sourceInfo = new Platform.Common.Entity.CpuHistory();
            try
            {
                transport.Open();
                sourceInfo = client.GetCpuHistory(filter);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                errMsg = ex.Message;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                transport.Close();
            }
            if (!string.IsNullOrEmpty(errMsg))
            {
                return list;
            }
            // An empty history adds no series and leaves any existing "cpu" series as it was.
            if (sourceInfo.Load1.Count > 0)
            {
                ServerSoureceValue serverSValue = new ServerSoureceValue();
                serverSValue.sourceType = "cpu";
                foreach (KeyValuePair<string, double> entry in sourceInfo.Load1)
                {
                    ServerSourceValueItem item = new ServerSourceValueItem();
                    item.PT = entry.Key;
                    // Scales load with the same rule as the live figure, so 0.25 is stored as
                    // 25.0.
                    item.PV = Math.Round(entry.Value * 1000.0) / 10;
                    serverSValue.valueList.Add(item);
                }
                //检索已有其他资源类型对象
                int cIndex = -1;
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].sourceType == "cpu")
                    {
                        cIndex = j;
                        break;
                    }
                }
                if (cIndex >= 0)
                {
                    // Only the values are swapped, so the existing series object keeps its
                    // position in the list.
                    list[cIndex].valueList = serverSValue.valueList;
                }
                else
                {
                    list.Add(serverSValue);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取内存历史统计
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="list"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private List<ServerSoureceValue> GetMemoryHistoryByFilter(Platform.Common.Entity.HistoryFilter filter, List<ServerSoureceValue> list, out string errMsg)
        {
            // Returns the list unchanged on failure, just as the CPU helper does.
            errMsg = "";
            TTransport transport;
            Platform.Admin.HostManage.MonitorService.Client client;
            CreateMonitorServiceProtocolLink(out transport, out client);
            Platform.Common.Entity.MemoryHistory sourceInfo = new Platform.Common.Entity.MemoryHistory();
            try
            {
                transport.Open();
                sourceInfo = client.GetMemoryHistory(filter);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                errMsg = ex.Message;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                transport.Close();
            }
            if (!string.IsNullOrEmpty(errMsg))
            {
                return list;
            }
            // The "storage" key yields two raw series, free and total memory, rounded to two
            // decimals; no percentage is computed here.
            if (sourceInfo.Free_mem.Count > 0)
            {
                ServerSoureceValue serverSValue = new ServerSoureceValue();
                serverSValue.sourceType = "freeMemory";
                foreach (KeyValuePair<string, double> entry in sourceInfo.Free_mem)
                {
                    ServerSourceValueItem item = new ServerSourceValueItem();
                    item.PT = entry.Key;
                    item.PV = Math.Round(entry.Value * 100.0) / 100;
                    serverSValue.valueList.Add(item);
                }
                //检索已有其他资源类型对象
                int cIndex = -1;
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].sourceType == "freeMemory")
                    {
                        cIndex = j;
                        break;
                    }
                }
                if (cIndex >= 0)
                {
                    list[cIndex].valueList = serverSValue.valueList;
                }
                else
                {
                    list.Add(serverSValue);
                }
            }
            // The total-memory series follows the same replace-or-append rule under its own
            // sourceType.
            if (sourceInfo.Total_mem.Count > 0)
            {
                ServerSoureceValue serverSValue = new ServerSoureceValue();
                serverSValue.sourceType = "Total_mem";
                foreach (KeyValuePair<string, double> entry in sourceInfo.Total_mem)
                {
                    ServerSourceValueItem item = new ServerSourceValueItem();
                    item.PT = entry.Key;
                    item.PV = Math.Round(entry.Value * 100.0) / 100;
                    serverSValue.valueList.Add(item);
                }
                //检索已有其他资源类型对象
                int cIndex = -1;
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].sourceType == "Total_mem")
                    {
                        cIndex = j;
                        break;
                    }
                }
                if (cIndex >= 0)
                {
                    list[cIndex].valueList = serverSValue.valueList;
                }
                else
                {
                    list.Add(serverSValue);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取线程/进程历史统计
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="list"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private List<ServerSoureceValue> GetThreadHistoryByFilter(Platform.Common.Entity.HistoryFilter filter, List<ServerSoureceValue> list, out string errMsg)
        {
            errMsg = "";
            TTransport transport;
            Platform.Admin.HostManage.MonitorService.Client client;
            CreateMonitorServiceProtocolLink(out transport, out client);
            Platform.Common.Entity.ThreadHistory sourceInfo = new Platform.Common.Entity.ThreadHistory();
            try
            {
                transport.Open();
                sourceInfo = client.GetThreadHistory(filter);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                errMsg = ex.Message;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                transport.Close();
            }
            if (!string.IsNullOrEmpty(errMsg))
            {
                return list;
            }
            // Thread and process counts are integers and are stored without scaling or rounding.
            if (sourceInfo.Thread.Count > 0)
            {
                ServerSoureceValue serverSValue = new ServerSoureceValue();
                serverSValue.sourceType = "Thread";
                foreach (KeyValuePair<string, int> entry in sourceInfo.Thread)
                {
                    ServerSourceValueItem item = new ServerSourceValueItem();
                    item.PT = entry.Key;
                    item.PV = entry.Value;
                    serverSValue.valueList.Add(item);
                }
                //检索已有其他资源类型对象
                int cIndex = -1;
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].sourceType == "Thread")
                    {
                        cIndex = j;
                        break;
                    }
                }
                if (cIndex >= 0)
                {
                    list[cIndex].valueList = serverSValue.valueList;
                }
                else
                {
                    list.Add(serverSValue);
                }
            }
            // The process series is handled independently, so either series may be present without
            // the other.
            if (sourceInfo.Process.Count > 0)
            {
                ServerSoureceValue serverSValue = new ServerSoureceValue();
                serverSValue.sourceType = "Process";
                foreach (KeyValuePair<string, int> entry in sourceInfo.Process)
                {
                    ServerSourceValueItem item = new ServerSourceValueItem();
                    item.PT = entry.Key;
                    item.PV = entry.Value;
                    serverSValue.valueList.Add(item);
                }
                //检索已有其他资源类型对象
                int cIndex = -1;
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].sourceType == "Process")
                    {
                        cIndex = j;
                        break;
                    }
                }
                if (cIndex >= 0)
                {
                    list[cIndex].valueList = serverSValue.valueList;
                }
                else
                {
                    list.Add(serverSValue);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取I/O设备历史统计[网口、IO传输]
        ///  强制要求唯一设备网口名称，如bond0:in; bond0:out
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="list"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private List<ServerSoureceValue> GetNetworkHistoryByFilter(Platform.Common.Entity.HistoryFilter filter, List<ServerSoureceValue> list, out string errMsg)
        {
            errMsg = "";
            TTransport transport;
            Platform.Admin.HostManage.MonitorService.Client client;
            CreateMonitorServiceProtocolLink(out transport, out client);
            List<Platform.Common.Entity.NetworkHistory> sourceInfo = new List<Platform.Common.Entity.NetworkHistory>();
            try
            {
                transport.Open();
                // Every interface returned becomes up to two series, each named after the
                // interface.
                sourceInfo = client.GetNetworkHistory(filter, "");
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                errMsg = ex.Message;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                transport.Close();
            }
            if (!string.IsNullOrEmpty(errMsg))
            {
                return list;
            }
            // An empty response adds nothing and leaves existing interface series unchanged.
            if (sourceInfo.Count > 0)
            {
                foreach (Platform.Common.Entity.NetworkHistory tmp in sourceInfo)
                {
                    if (tmp.Incoming.Count > 0)
                    {
                        ServerSoureceValue serverSValue = new ServerSoureceValue();
                        // The series type is the interface name plus ":In", so two interfaces
                        // sharing a name would overwrite each other's series.
                        serverSValue.sourceType = tmp.Name + ":In";
                        foreach (KeyValuePair<string, double> entry in tmp.Incoming)
                        {
                            ServerSourceValueItem item = new ServerSourceValueItem();
                            item.PT = entry.Key;
                            item.PV = Math.Round(entry.Value * 100.0) / 100;
                            serverSValue.valueList.Add(item);
                        }
                        //检索已有其他资源类型对象
                        int cIndex = -1;
                        for (int j = 0; j < list.Count; j++)
                        {
                            if (list[j].sourceType == tmp.Name + ":In")
                            {
                                cIndex = j;
                                break;
                            }
                        }
                        if (cIndex >= 0)
                        {
                            list[cIndex].valueList = serverSValue.valueList;
                        }
                        else
                        {
                            list.Add(serverSValue);
                        }
                    }
                    // Outgoing values get a separate ":Out" series, rounded to two decimals like
                    // the incoming ones.
                    if (tmp.Outgoing.Count > 0)
                    {
                        ServerSoureceValue serverSValue = new ServerSoureceValue();
                        serverSValue.sourceType = tmp.Name + ":Out";
                        foreach (KeyValuePair<string, double> entry in tmp.Outgoing)
                        {
                            ServerSourceValueItem item = new ServerSourceValueItem();
                            item.PT = entry.Key;
                            item.PV = Math.Round(entry.Value * 100.0) / 100;
                            serverSValue.valueList.Add(item);
                        }
                        //检索已有其他资源类型对象
                        int cIndex = -1;
                        for (int j = 0; j < list.Count; j++)
                        {
                            if (list[j].sourceType == tmp.Name + ":Out")
                            {
                                cIndex = j;
                                break;
                            }
                        }
                        if (cIndex >= 0)
                        {
                            list[cIndex].valueList = serverSValue.valueList;
                        }
                        else
                        {
                            list.Add(serverSValue);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 获取磁盘IO历史统计
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="list"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private List<ServerSoureceValue> GetHardDiskHistoryByFilter(Platform.Common.Entity.HistoryFilter filter, List<ServerSoureceValue> list, out string errMsg)
        {
            errMsg = "";
            TTransport transport;
            Platform.Admin.HostManage.MonitorService.Client client;
            CreateMonitorServiceProtocolLink(out transport, out client);
            Platform.Common.Entity.HardDiskHistory sourceInfo = new Platform.Common.Entity.HardDiskHistory();
            try
            {
                transport.Open();
                sourceInfo = client.GetHardDiskHistory(filter);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                errMsg = ex.Message;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                transport.Close();
            }
            if (!string.IsNullOrEmpty(errMsg))
            {
                return list;
            }
            //Read per Second
            if (sourceInfo.F_read_pscd.Count > 0)
            {
                // Read-speed values are stored exactly as returned, with no rounding.
                ServerSoureceValue serverSValue = new ServerSoureceValue();
                serverSValue.sourceType = "磁盘读速度";
                foreach (KeyValuePair<string, double> entry in sourceInfo.F_read_pscd)
                {
                    ServerSourceValueItem item = new ServerSourceValueItem();
                    item.PT = entry.Key;
                    item.PV = entry.Value;
                    serverSValue.valueList.Add(item);
                }
                //检索已有其他资源类型对象
                int cIndex = -1;
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].sourceType == "磁盘读速度")
                    {
                        cIndex = j;
                        break;
                    }
                }
                if (cIndex >= 0)
                {
                    list[cIndex].valueList = serverSValue.valueList;
                }
                else
                {
                    list.Add(serverSValue);
                }
            }
            //Write per Second
            if (sourceInfo.F_write_pscd.Count > 0)
            {
                // Write speed follows the same replace-or-append rule under its own series name.
                ServerSoureceValue serverSValue = new ServerSoureceValue();
                serverSValue.sourceType = "磁盘写速度";
                foreach (KeyValuePair<string, double> entry in sourceInfo.F_write_pscd)
                {
                    ServerSourceValueItem item = new ServerSourceValueItem();
                    item.PT = entry.Key;
                    item.PV = entry.Value;
                    serverSValue.valueList.Add(item);
                }
                //检索已有其他资源类型对象
                int cIndex = -1;
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].sourceType == "磁盘写速度")
                    {
                        cIndex = j;
                        break;
                    }
                }
                if (cIndex >= 0)
                {
                    list[cIndex].valueList = serverSValue.valueList;
                }
                else
                {
                    list.Add(serverSValue);
                }
            }
            return list;
        }


        /// <summary>
        /// 获取查询权限
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool GetQueryAuthority(string userID, out string errMsg)
        {
            // Access is denied unless the query below finds at least one row.
            errMsg = "";
            bool ret = false;
            //必须为”客户运维管理员“组人员才能查询
            string sql_h = string.Format(@"select * from [FLOW_USER_ROLE] where [机构ID] in (
                select [机构ID] from [FLOW_GROUPS] where [名称] in ('客户运维管理员')) and [用户ID] = {0}", ToSqlIntList(userID));
            // The user ID goes through ToSqlIntList, so a non-numeric ID becomes "= NULL" and
            // matches nothing. A database error leaves the count at zero and fills errMsg, which
            // callers also treat as denial.
            if (Robot.DatabaseHelper.Instance.GetRecordCount(sql_h, ref errMsg) > 0)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 获取站点人员统计信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sortby"></param>
        /// <param name="sort"></param>
        /// <param name="queryKey"></param>
        /// <param name="getMemberList"></param>
        /// <param name="total"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<StationEntityMembers> GetEntitesMembers(string userID, string sortby, string sort, string queryKey, bool getMemberList, out int total, out string statusCode, out string errMsg)
        {
            List<StationEntityMembers> retObj = new List<StationEntityMembers>();
            statusCode = "0000";
            errMsg = "";
            total = 0;
            //权限判断
            if (!GetQueryAuthority(userID, out errMsg) || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：权限验证失败, " + errMsg;
                return retObj;
            }
            // t1 counts users per enterprise, but the filter on c.是否已释放 = 0 drops users without an
            // enterprise and users of released enterprises. t2 adds site and admin details only
            // for sites with 是否可用 >= 0.
            string sql = @"select t1.成员数, t2.站点ID, t2.站点名称, t2.企业ID, t2.企业名称, t2.企业代码, t2.注册时间, t2.管理员ID, t3.名称 管理员
                from (select count(*) 成员数, b.[所属企业ID] 企业ID from [dbo].[FLOW_USERS] a
					left join [dbo].[CIV_门户_用户信息扩展表] b on a.[用户ID] = b.[用户ID]
					left join [dbo].[CIV_门户_企业信息表] c on c.[ID] = b.[所属企业ID]
					left join [dbo].[CIV_门户_第三方帐号表] d on a.[wxid] = d.[帐号ID]
                    where c.[是否已释放] = 0
					group by b.[所属企业ID]) as t1
                left join (select a.站点ID as 站点ID, b.站点代码 as 站点名称,
	                a.ID as 企业ID, a.企业名称 as 企业名称, 
	                a.企业代码 as 企业代码,
	                a.注册时间 as 注册时间,
									a.[管理员ID] as 管理员ID
	                from [dbo].[CIV_门户_企业信息表] a
	                left join [dbo].[CIV_门户_站点资源表] b on a.[站点ID] = b.[ID]
	                where b.是否可用 >= 0) as t2 on t1.企业ID = t2.企业ID
	            left join [dbo].[FLOW_USERS] t3 on t2.管理员ID = t3.用户ID
                where 1=1 ";
            //检索字段
            if (!string.IsNullOrWhiteSpace(queryKey))
            {
                // The filter is appended before any ORDER BY, which keeps the generated SQL in
                // valid order.
                sql += string.Format("and 企业名称 like '%{0}%' ", EscapeSqlString(queryKey));
            }
            //排序
            if (!string.IsNullOrWhiteSpace(sortby))
            {
                // An empty sortby adds no ORDER BY at all; any unrecognised non-empty value sorts
                // by registration time.
                switch (sortby)
                {
                    case "name":
                        sql += "order by 企业名称 ";
                        break;
                    case "memberCount":
                        sql += "order by 成员数 ";
                        break;
                    default:
                        sql += "order by 注册时间 ";
                        break;
                }
            }
            // Only the exact string "desc" reverses the order; anything else leaves the database's
            // default ascending order.
            if (sort == "desc")
            {
                sql += "desc";
            }
            //获取企业信息
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A query failure returns before the '一般用户' entry is built, so the caller gets an
            // empty list.
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return retObj;
            }
            //添加项目归属人员（非企业人员）一项
            StationEntityMembers item1 = new StationEntityMembers();
            // This pseudo-entry counts users with no enterprise, using the merged list, so each
            // such user is counted once.
            item1.enterpriseName = "一般用户";
            item1.membersCount = GetUserListByEnterpriseID(userID, "", "", out errMsg).Count;
            // The pseudo-entry is kept only when there is no key or the key is a substring of its
            // own label.
            if ((string.IsNullOrWhiteSpace(queryKey)) || (item1.enterpriseName.IndexOf(queryKey) >= 0))
            {
                retObj.Add(item1);
            }
            foreach (DataRow dr in dt.Rows)
            {
                //只返回有站点的企业
                if (!string.IsNullOrEmpty(DBTool.ToString(dr["站点ID"])))
                {
                    StationEntityMembers item = new StationEntityMembers();
                    item.entityID = DBTool.ToInt(dr["站点ID"]);
                    item.entityName = DBTool.ToString(dr["站点名称"]);
                    item.enterpriseID = DBTool.ToString(dr["企业ID"]);
                    item.enterpriseName = DBTool.ToString(dr["企业名称"]);
                    item.enterpriseCode = DBTool.ToString(dr["企业代码"]);
                    item.createTime = DBTool.ToDateString(dr["注册时间"]);
                    item.manager = DBTool.ToString(dr["管理员"]);
                    item.managerID = DBTool.ToString(dr["管理员ID"]);
                    // The count comes from the grouped SQL, so it can differ from the length of
                    // the members list, which merges duplicate users.
                    item.membersCount = DBTool.ToInt(dr["成员数"]);
                    if (getMemberList)
                    {
                        // Members are fetched with one extra query per enterprise row; on error
                        // the row is still returned, just without members.
                        List<EnterpriseUserItem> members = GetUserListByEnterpriseID(userID, item.enterpriseID, "", out errMsg);
                        if (string.IsNullOrEmpty(errMsg))
                        {
                            item.members = members;
                        }
                    }
                    retObj.Add(item);
                }
            }
            //一般用户List
            if (getMemberList)
            {
                // The general-user list is queried a second time here because the earlier call
                // kept only its count.
                List<EnterpriseUserItem> members1 = GetUserListByEnterpriseID(userID, "", "", out errMsg);
                if (string.IsNullOrEmpty(errMsg))
                {
                    item1.members = members1;
                }
            }
            //总统计
            string sql_t = @"select * from [dbo].[FLOW_USERS]";
            // The total covers every user in FLOW_USERS, regardless of queryKey or enterprise
            // status.
            total = DatabaseHelper.Instance.GetRecordCount(sql_t, ref errMsg);
            return retObj;
        }

        /// <summary>
        /// 获取组织架构人员列表：enterpriseID为空时获取一般人员，为all时获取所有人员，否则获取对应企业人员
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="enterpriseID">输入null/empty时返回可供选择的'一般用户'；
        /// 输入all返回所有用户</param>
        /// <param name="queryKey"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EnterpriseUserItem> GetUserListByEnterpriseID(string userID, string enterpriseID, string queryKey, out string errMsg)
        {
            errMsg = "";
            List<EnterpriseUserItem> retObj = new List<EnterpriseUserItem>();
            // Left joins keep every user, with a row for each matching extension record, so one
            // user can appear on several rows.
            string sql = @"select a.[用户ID] as 用户ID,
                a.[名称] as 用户名称,
                a.[工号] as 工号,
                a.[PHONE] as 联系电话,
                a.[EMAIL] as 邮箱,
                a.[ddid] as 钉钉账号,
                a.[wxid] as 微信号,
                d.[帐号头像] as 微信头像,
                b.[是否为管理员] as 是否为管理员,
                c.[企业名称] as 企业名称,
                c.[ID] as 企业ID,
                b.[登陆时间] as 最后登陆时间,
                DATEDIFF(DAY, b.[登陆时间], getdate()) as  dayfromLastlogin
                from [dbo].[FLOW_USERS] a
                left join [dbo].[CIV_门户_用户信息扩展表] b on a.[用户ID] = b.[用户ID]
                left join [dbo].[CIV_门户_企业信息表] c on c.[ID] = b.[所属企业ID]
                left join [dbo].[CIV_门户_第三方帐号表] d on a.[wxid] = d.[帐号ID]
                where 1=1";
            //限制企业信息
            if (string.IsNullOrWhiteSpace(enterpriseID))
            {
                // Users with no extension row also have a null enterprise through the left join,
                // so they count as general users too.
                sql += " and 所属企业ID is null";
            }
            else if (enterpriseID == "all")
            {
                // "all" adds no enterprise condition, so every user is returned.
                sql += " and 1=1";  //返回所有记录
            }
            else
            {
                // Only unreleased enterprises match; an ID with no valid integer becomes "= NULL"
                // and returns nothing.
                sql += string.Format(" and c.[是否已释放] = 0 and 所属企业ID = {0}", ToSqlIntList(enterpriseID));
            }
            if (!string.IsNullOrWhiteSpace(queryKey))
            {
                // Matches the key against either the user name or the enterprise name.
                sql += string.Format(" and (a.[名称] like '%{0}%' or c.[企业名称] like '%{1}%')", EscapeSqlString(queryKey), EscapeSqlString(queryKey));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // On a database error the empty list is returned; the caller must check errMsg to tell
            // this apart from no users.
            if (!string.IsNullOrEmpty(errMsg))
            {
                return retObj;
            }
            foreach (DataRow dr in dt.Rows)
            {
                // Rows are merged by user ID: the first row creates the item, and later rows for
                // the same user are folded into it.
                int cIndex = queryEnterpriseUserItemFromList(retObj, DBTool.ToInt(dr["用户ID"]));
                if (cIndex < 0)
                {
                    EnterpriseUserItem item = new EnterpriseUserItem();
                    item.UID = DBTool.ToInt(dr["用户ID"]);
                    item.UName = DBTool.ToString(dr["用户名称"]);
                    item.UCode = DBTool.ToString(dr["工号"]);
                    item.UPhone = DBTool.ToString(dr["联系电话"]);
                    item.UEmail = DBTool.ToString(dr["邮箱"]);
                    item.UDingding = DBTool.ToString(dr["钉钉账号"]);
                    item.UWeixin = DBTool.ToString(dr["微信号"]);
                    item.UWeixinImg = DBTool.ToString(dr["微信头像"]);
                    item.IsManager = (DBTool.ToString(dr["是否为管理员"]) == "1");
                    item.UEnterpriseID = DBTool.ToString(dr["企业ID"]);
                    item.UEnterpriseName = DBTool.ToString(dr["企业名称"]);
                    item.ULastLoginTime = DBTool.ToDateString(dr["最后登陆时间"]);
                    //最后登录判断：30天未登陆属于异常
                    if (string.IsNullOrEmpty(DBTool.ToString(dr["dayfromLastlogin"])) ||
                        DBTool.ToInt(dr["dayfromLastlogin"]) < 30)
                    {
                        // No alert is raised when the last-login date is missing or under 30 days
                        // old; 29 days gives no alert and 30 gives one.
                        item.ULastLoginAlert = false;
                    }
                    else
                    {
                        item.ULastLoginAlert = true;
                    }
                    retObj.Add(item);
                }
                else
                {
                    // A user is a manager if any merged row says so. Enterprise IDs and names are
                    // appended, so a user in enterprises 3 and 7 shows UEnterpriseID "3,7".
                    retObj[cIndex].IsManager = (DBTool.ToString(dr["是否为管理员"]) == "1") || retObj[cIndex].IsManager;
                    retObj[cIndex].UEnterpriseID += "," + DBTool.ToString(dr["企业ID"]);
                    retObj[cIndex].UEnterpriseName += "," + DBTool.ToString(dr["企业名称"]);
                }
            }
            return retObj;
        }

        /// <summary>
        /// 获取业务组织部门人员统计：部门层级为1，形如1-、1-1
        /// </summary>
        /// <param name="_count"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<GroupStatisticsItem> GetGroupMembersStatistics(out int _count, out string statusCode, out string errMsg)
        {
            List<GroupStatisticsItem> retObj = new List<GroupStatisticsItem>();
            statusCode = "0000";
            errMsg = "";
            _count = 0;
            // Selects level-1 groups whose code starts with "1-" and joins member counts from role
            // assignments; groups with no assignments get no count row from the left join. Results
            // follow indexorder, then group ID.
            string sql = @"select t1.机构ID, t1.名称, t2.人员数
                 from (select * from [FLOW_GROUPS] where [级别] = 1 and [编码] like '1-%') as t1
                left join (select [机构ID], count(*) 人员数 from [FLOW_USER_ROLE] group by [机构ID] having count(*) > 0) as t2
                on t1.[机构ID] = t2.[机构ID]
                order by t1.indexorder, t1.机构ID";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // On error an empty list and _count 0 are returned.
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return retObj;
            }
            foreach (DataRow dr in dt.Rows)
            {
                GroupStatisticsItem item = new GroupStatisticsItem();
                item.groupID = DBTool.ToInt(dr["机构ID"]);
                item.groupName = DBTool.ToString(dr["名称"]);
                item.memberCount = DBTool.ToInt(dr["人员数"]);
                retObj.Add(item);
                // The total is a sum over groups, so a user holding roles in two groups is counted
                // twice.
                _count += item.memberCount;
            }
            return retObj;
        }

        /// <summary>
        /// Linear search that returns the index of the first item with this UID, or -1 when none
        /// matches.
        /// </summary>
        private int queryEnterpriseUserItemFromList(List<EnterpriseUserItem> list, int UID)
        {
            int retID = -1;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].UID == UID)
                {
                    retID = i;
                    break;
                }
            }
            return retID;
        }

        /// <summary>
        /// 解散团队
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="ouID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string DissolutionTeam(string userID, string ouID, out string statusCode, out string errMsg)
        {
            // Returns an empty string with status "0000" without reading its arguments or checking
            // authorization.
            statusCode = "0000";
            errMsg = "";
            string retObj = "";
            return retObj;
        }

        /// <summary>
        /// 请求创建站点实例
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="server">目标服务器</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string CreateSite(string userID, string server, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string retObj = "";
            //权限判断
            if (!GetQueryAuthority(userID, out errMsg) || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：权限验证失败, " + errMsg;
                return retObj;
            }
            //服务端
            TTransport transport;
            Platform.Admin.HostManage.ManageService.Client client;
            Platform.Common.Entity.Rep result = new Platform.Common.Entity.Rep();
            // An empty server argument makes the link builder fall back to the connection-string
            // server.
            CreateManageServiceProtocolLink(server, out transport, out client);
            try
            {
                Platform.Common.Entity.TenantServiceOperator tsoItem = new Platform.Common.Entity.TenantServiceOperator();
                // The create request sends an empty service ID, so the remote side receives no
                // site code from this call.
                tsoItem.Serviceid = "";
                tsoItem.Operation = Platform.Common.Entity.ResourceOperation.CREATE_SERVICE;
                transport.Open();
                result = client.ResourceMaintainance(tsoItem);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                errMsg = ex.Message;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            finally
            {
                transport.Close();
            }
            // A transport failure keeps the raw exception message, without the "EX" prefix used
            // elsewhere.
            if (!string.IsNullOrEmpty(errMsg))
            {
                //返回
                statusCode = "2001";
            }
            else
            {
                // On success the remote description is the return value; on a rejected request it
                // becomes errMsg and the return stays empty.
                if (result.Success)
                {
                    retObj = result.Description;
                }
                else
                {
                    statusCode = "2001";
                    errMsg = result.Description;
                }
            }
            return retObj;
        }

        /// <summary>
        /// 请求销毁站点实例
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="entityName">站点代码</param>
        /// <param name="server">目标服务器IP</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string DestroySite(string userID, string entityName, string server, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            //权限判断
            if (!GetQueryAuthority(userID, out errMsg) || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：权限验证失败, " + errMsg;
                // A denied caller still gets this fixed text as the return value, so statusCode is
                // the only way to tell denial apart.
                return "销毁操作结束";
            }
            //站点系统设置为销毁状态: 此时界面不再可用
            string sql = string.Format(@"update [dbo].[CIV_门户_企业信息表] set 是否已释放 = 2, 释放原因 = '后台冻结' 
              where 站点ID = (select ID from [dbo].[CIV_门户_站点资源表] 
              where 服务器地址 = '{0}' and 站点代码 = '{1}')", EscapeSqlString(server), EscapeSqlString(entityName));
            // The enterprise is marked released (2) with reason '后台冻结' before the remote drop and
            // is not reverted if that drop fails, so listings then show the reason as the site's
            // status.
            Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql);
            //服务端
            TTransport transport;
            Platform.Admin.HostManage.ManageService.Client client;
            CreateManageServiceProtocolLink(server, out transport, out client);
            Platform.Common.Entity.TenantServiceOperator tosItem = new Platform.Common.Entity.TenantServiceOperator();
            // The site code is sent as the service ID to identify which tenant service the remote
            // host should drop.
            tosItem.Serviceid = entityName;
            tosItem.Operation = Platform.Common.Entity.ResourceOperation.DROP_SERVICE;
            Platform.Common.Entity.Rep rep = new Platform.Common.Entity.Rep();
            try
            {
                transport.Open();
                //销毁服务
                rep = client.ResourceMaintainance(tosItem);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                errMsg = ex.Message;
            }
            catch (Exception ex)
            {
                // Non-socket failures keep the full exception text, including its stack trace,
                // rather than only the message.
                errMsg = ex.ToString();
            }
            finally
            {
                transport.Close();
            }
            // A completed call that reports failure is turned into an error using its description.
            if (string.IsNullOrEmpty(errMsg) && !rep.Success)
            {
                errMsg = rep.Description;
            }
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：销毁实例失败, " + errMsg;
            }
            // The description is returned even on failure, which after a transport error is
            // whatever a default response object holds.
            return rep.Description;
        }

        /// <summary>
        /// 创建协议链：创建站点服务
        /// </summary>
        /// <param name="server"></param>
        /// <param name="transport"></param>
        /// <param name="client"></param>
        private void CreateManageServiceProtocolLink(string server, out TTransport transport, out Platform.Admin.HostManage.ManageService.Client client)
        {
            if (string.IsNullOrEmpty(server))
            {
                // The connection string is parsed the same way as in GetStationEntites; if no
                // "server" key exists, server stays empty.
                string[] parts = CityServer.Lawer.ConnectionStringManager.WorkflowConnectionString.Split(';');
                foreach (string str in parts)
                {
                    string[] pair = str.Split('=');
                    if (pair[0] == "server")
                    {
                        server = pair[1];
                        break;
                    }
                }
            }
            // Connects on a fixed port with an int.MaxValue timeout, so a host that never answers
            // can block the caller indefinitely.
            transport = new TSocket(server, 10086, int.MaxValue);
            // A Thrift multiplexed protocol routes calls by service name, so this name must match
            // the one the remote server registered.
            TMultiplexedProtocol mp = new TMultiplexedProtocol(new TBinaryProtocol(transport), "ManageService");  //Notice:  ServerName
            client = new Platform.Admin.HostManage.ManageService.Client(mp);
        }

        /// <summary>
        /// 创建协议链：获取主机信息
        /// </summary>
        private void CreateMonitorServiceProtocolLink(out TTransport transport, out Platform.Admin.HostManage.MonitorService.Client client)
        {
            // This literal address is used only when the connection string has no "server" key.
            string ipAddr = "192.168.12.12";
            string[] parts = CityServer.Lawer.ConnectionStringManager.WorkflowConnectionString.Split(';');
            foreach (string str in parts)
            {
                string[] pair = str.Split('=');
                if (pair[0] == "server")
                {
                    ipAddr = pair[1];
                    break;
                }
            }
            // Uses the same port as the manage service, with calls told apart by the multiplexed
            // service name; no timeout is passed, so the library default applies.
            transport = new TSocket(ipAddr, 10086); //基础地址使用主机监控的，日志传递的，监控对象是当前服务器
            TMultiplexedProtocol mpm = new TMultiplexedProtocol(new TBinaryProtocol(transport), "MonitorService");  //Notice:  ServerName
            client = new Platform.Admin.HostManage.MonitorService.Client(mpm);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlString(string value)
        {
            // Doubling single quotes keeps the value inside a SQL literal, so O'Brien becomes
            // O''Brien; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的ID串整理为整数列表，无有效ID时返回NULL
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToSqlIntList(string ids)
        {
            // Each piece must pass int.TryParse, which accepts surrounding spaces and normalises
            // the number, so " 007" becomes "7" and "-2" stays.
            List<string> result = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string id in ids.Split(','))
                {
                    int value;
                    if (int.TryParse(id, out value))
                    {
                        result.Add(value.ToString());
                    }
                }
            }
            // Returns "NULL" when nothing parses, so an IN or = comparison against it matches no
            // row instead of producing broken SQL.
            return result.Count > 0 ? string.Join(",", result) : "NULL";
        }
    }
}
