/*
 * Lists patrol staff with their phone, department, role groups, online state, current leave type
 * and last reported position, all built from a single SQL Server query. GetPatrolerPosition takes
 * optional station and role filters, falling back to an XML widget configuration when
 * isShowAllDept is blank. It turns the filters into a user-role subquery spliced into the main
 * query, then copies each row into a PerPoint, skipping users that GetResignedUserIds returns.
 * GetConfigInfo reads single values from that configuration. Errors are reported through
 * rntinfo.IsSuccess and Msg instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.NewPatrol;
using System.Data;
using Robot;
using System.Xml;
using System.IO;
using DBTool = CityServer.Lawer.DBTool;

//* [input]  userId--String--用户名
//* [input]  isShowAllDept,isShowSelfStation,roleFilter -- String -- 上层传递的机构筛选条件
//* [output] PatrolerPosition--返回结果集

namespace MapGISCitySvr_Patrol_Standard.SvrForModule
{
    class PatrolPoiPath
    {
        // 获取巡线员信息和巡线员最后的坐标点
        public PatrolerPosition GetPatrolerPosition(string userId, string isShowAllDept, string isShowSelfStation, string roleFilter)
        {
            PatrolerPosition rtnInfo = new PatrolerPosition();
            try
            {
                // The configuration file is read only when isShowAllDept arrives blank. All three
                // filter arguments are then replaced by its values, including any the caller
                // passed, and tags missing from the file come back as empty strings.
                if (string.IsNullOrWhiteSpace(isShowAllDept))
                {
                    //通过配置文件获取
                    string filepath = AppDomain.CurrentDomain.BaseDirectory.Replace("CityInterface\\", "CityWebFw\\") + "Product\\Patrol\\cityfw\\Webgis\\widgetconfigs\\PatrolerWidget.xml";
                    if (File.Exists(filepath))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(filepath);
                        XmlElement rootElement = doc.DocumentElement;
                        roleFilter = GetConfigInfo(rootElement, "roles");
                        isShowSelfStation = GetConfigInfo(rootElement, "stationFilter");
                        isShowAllDept = GetConfigInfo(rootElement, "isShowAllDept");
                    }
                }

                // Blank filters default to the station filter on and no role filter, so a call
                // with only userId is limited to users sharing the caller's stations.
                if (string.IsNullOrWhiteSpace(isShowAllDept))
                {
                    isShowAllDept = "1";
                }
                if (string.IsNullOrWhiteSpace(roleFilter))
                {
                    roleFilter = "";
                }
                if (string.IsNullOrWhiteSpace(isShowSelfStation))
                {
                    isShowSelfStation = "1";
                }

                string strMatch;

                #region sql
                // {0} receives the user-role source aliased T4. A row needs a matching phone, a
                // type 1 group supplying PARTMENT, a STATE other than -1 and at least one type 2
                // group; RESULT joins those group names with commas through FOR XML PATH and trims
                // the last comma. The position and any leave record covering the current time are
                // outer joins, so their columns may be empty.
                strMatch = @"SELECT DISTINCT T1.PATROLMANID,T1.USERID,T1.PHONE_ID,T1.STATE,T1.EXIST,T2.PHONE_NUMBER,T2.PHONE_FACTORY,T2.PHONE_MODEL,T2.REMARK
                                ,T3.名称,T3.备注,T5.名称 PARTMENT,T6.PATROLTIME,T6.PATROLPOSITION,T3.USERIMGE,T8.LEAVETYPEID,T9.TYPENAME,RESULT.GROUPS
                                FROM PATROLMAN T1 WITH (NOLOCK)  
                                LEFT JOIN PATROLPOSITON T6 WITH (NOLOCK) ON T1.USERID = T6.PATROLERID, PATROL_PHONE T2,FLOW_USERS T3 
                                LEFT JOIN USERLEAVELOG T8 ON T3.用户ID = T8.USERID
                                    AND T8.DATESTART <= (SELECT CONVERT(VARCHAR(100), GETDATE(), 120))
                                    AND T8.DATEEND >= (SELECT CONVERT(VARCHAR(100), GETDATE(), 120))
                                LEFT JOIN USERSTATETYPE T9 ON T8.LEAVETYPEID = T9.TYPEID
                                ,{0} T4,FLOW_GROUPS T5,
                                (SELECT 用户ID,LEFT (GROUPS, LEN(GROUPS) - 1) AS GROUPS
                                    FROM
                                        (
                                            SELECT
                                                用户ID,
                                                (
                                                    SELECT
                                                        名称 + ','
                                                    FROM
                                                        (
                                                            SELECT DISTINCT
	                                                            A.用户ID,
	                                                            C.名称
                                                            FROM
	                                                            FLOW_USERS A
                                                            JOIN FLOW_USER_ROLE B ON A.用户ID = B.用户ID
                                                            JOIN FLOW_GROUPS C ON B.机构ID = C.机构ID
                                                            AND C.类型 = 2
                                                        ) T1
                                                    WHERE
                                                        T1.用户ID = T2.用户ID FOR XML PATH ('')
                                                ) AS GROUPS
                                            FROM
                                                (
                                                    SELECT
                                                        A.用户ID,
                                                        C.名称
                                                    FROM
                                                        FLOW_USERS A
                                                    JOIN FLOW_USER_ROLE B ON A.用户ID = B.用户ID
                                                    JOIN FLOW_GROUPS C ON B.机构ID = C.机构ID
                                                    AND C.类型 = 2
                                                ) T2
                                            GROUP BY
                                                用户ID
                                             ) TEMP
                                        ) RESULT
                                WHERE T1.USERID= T3.用户ID AND T1.PHONE_ID=T2.PHONE_ID  AND T3.用户ID= T4.用户ID AND T4.机构ID =T5.机构ID
                                AND T5.类型= 1 AND T1.STATE != -1 AND RESULT.用户ID=T1.USERID ORDER BY T1.STATE DESC,T3.名称 ASC ";

                // This template is the filtered source: role rows of users in the station set, the
                // role set, or both combined by INTERSECT.
                string strPath = "(SELECT DISTINCT * FROM FLOW_USER_ROLE WHERE FLOW_USER_ROLE.用户ID IN ({0} {1} {2}))";

                // Finds users holding any type 2 group whose name starts with 站点_ that the given
                // user also holds; the brackets make the underscore a literal character in LIKE.
                string subStationSql = @"(SELECT T.用户ID FROM FLOW_USER_ROLE T
	                                JOIN 
			                                (SELECT DISTINCT FLOW_USER_ROLE.机构ID,FLOW_GROUPS.名称 FROM 
			                                FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
			                                WHERE FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
			                                AND FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
			                                AND FLOW_GROUPS.类型 = 2
			                                AND FLOW_USERS.用户ID = '{0}'
			                                AND FLOW_GROUPS.名称 LIKE '站点[_]%') STATIONFILTER
	                                ON T.机构ID = STATIONFILTER.机构ID)";

                string rolePath = @"(SELECT DISTINCT FLOW_USER_ROLE.用户ID
		                                FROM FLOW_USER_ROLE
		                                JOIN FLOW_GROUPS
		                                ON FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
		                                AND ({0}))";
                #endregion

                // With the station filter off ("0" or blank) and no role filter, the whole
                // FLOW_USER_ROLE table is the source.
                if ((string.IsNullOrWhiteSpace(isShowSelfStation) || "0".Equals(isShowSelfStation)) && string.IsNullOrWhiteSpace(roleFilter))
                {
                    //如果“所属站点”不进行过滤，且不设置角色过滤
                    strPath = "FLOW_USER_ROLE";
                }
                else
                {
                    //“所属站点
                    string path1 = "";
                    if (!string.IsNullOrWhiteSpace(isShowSelfStation) && !"0".Equals(isShowSelfStation))
                    {
                        if (string.IsNullOrWhiteSpace(userId))
                        {
                            throw new Exception("用户ID不能为空！");
                        }
                        // Single quotes in userId are doubled before it is placed inside the SQL
                        // string literal.
                        path1 = string.Format(subStationSql, userId.Replace("'", "''"));
                    }

                    //角色过滤
                    string path2 = "";
                    if (!string.IsNullOrWhiteSpace(roleFilter))
                    {
                        // Each role is matched as a substring of the group name, and the
                        // conditions are joined with OR; "巡线,班长" becomes two LIKE clauses. If the
                        // first entry is blank, no role condition is built.
                        string apath = "FLOW_GROUPS.名称 LIKE '%{0}%' ";
                        string[] roles = roleFilter.Split(new char[] { ',' });
                        string path22 = "";
                        if (roles != null && roles.Length > 0 && !string.IsNullOrWhiteSpace(roles[0]))
                        {
                            for (int i = 0; i < roles.Length; i++)
                            {
                                if (i == 0)
                                {
                                    path22 = string.Format(apath, roles[i].Replace("'", "''"));
                                }
                                else
                                {
                                    path22 += string.Format(" OR " + apath, roles[i].Replace("'", "''"));
                                }
                            }
                            path2 = string.Format(rolePath, path22);
                        }
                    }
                    // The two sets are intersected only when both exist; otherwise the empty one
                    // formats to nothing, leaving the other alone inside IN (...).
                    if (!string.IsNullOrWhiteSpace(path1) && !string.IsNullOrWhiteSpace(path2))
                        strPath = string.Format(strPath, path1, "INTERSECT", path2);
                    else
                        strPath = string.Format(strPath, path1, "", path2); ;
                }

                strMatch = string.Format(strMatch, strPath);

                string strErrMsg = "";

                DataTable AresultTable = DatabaseHelper.Instance.ExecuteDataTable(strMatch, out strErrMsg);
                // An empty result is reported as a failure with the database message, which is
                // blank when the query ran but matched nobody.
                if (AresultTable == null || AresultTable.Rows.Count == 0)
                {
                    rtnInfo.rntinfo.IsSuccess = false;
                    rtnInfo.rntinfo.Msg = "查询失败：" + strErrMsg;
                }
                else
                {
                    // Resigned users are fetched once per call and then skipped row by row.
                    HashSet<string> resignedUserIds = GetResignedUserIds();
                    for (int i = 0; i < AresultTable.Rows.Count; i++)
                    {
                        // 跳过离职人员
                        string uid = AresultTable.Rows[i]["USERID"].ToString();
                        if (resignedUserIds.Contains(uid)) continue;
                        PerPoint p = new PerPoint();
                        p.Perinfo.USERID = uid;
						p.Perinfo.Role = AresultTable.Rows[i]["groups"].ToString();
                        p.Perinfo.name = AresultTable.Rows[i]["名称"].ToString();
                        p.Perinfo.partment = AresultTable.Rows[i]["partment"].ToString();
                        if (AresultTable.Rows[i]["STATE"].ToString() == "0")
                        {
                            p.Perinfo.IsOline = "不在线";
                        }
                        else if (AresultTable.Rows[i]["STATE"].ToString() == "1")
                        {
                            p.Perinfo.IsOline = "在线";
                        }
                        if (!string.IsNullOrWhiteSpace(AresultTable.Rows[i]["USERIMGE"].ToString()))
                        {
                            p.Perinfo.UserImg = AresultTable.Rows[i]["USERIMGE"].ToString();
                        }

                        p.Perinfo.IsOline = AresultTable.Rows[i]["STATE"].ToString();
                        p.Perinfo.PHONE_NUMBER = AresultTable.Rows[i]["PHONE_NUMBER"].ToString();
                        // PATROLTIME and PATROLPOSITION come from an outer join, so a patroller
                        // with no reported position gets empty strings.
                        p.point.time = AresultTable.Rows[i]["PATROLTIME"].ToString();
                        p.point.Position = AresultTable.Rows[i]["PATROLPOSITION"].ToString();
                        if (!string.IsNullOrWhiteSpace(AresultTable.Rows[i]["TYPENAME"].ToString()))
                        {
                            p.Perinfo.LeaveState = AresultTable.Rows[i]["TYPENAME"].ToString();
                        }

                        if (!string.IsNullOrWhiteSpace(AresultTable.Rows[i]["LEAVETYPEID"].ToString()))
                        {
                            p.Perinfo.LeaveTypeID = AresultTable.Rows[i]["LEAVETYPEID"].ToString();
                        }
                        rtnInfo.Ppoint.Add(p);
                    }
                    rtnInfo.rntinfo.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                rtnInfo.rntinfo.IsSuccess = false;
                rtnInfo.rntinfo.Msg = ex.Message;
            }
            return rtnInfo;
        }

        /// <summary>
        /// 获取离职用户ID集合
        /// </summary>
        private HashSet<string> GetResignedUserIds()
        {
            HashSet<string> result = new HashSet<string>();
            // The 状态 column is looked up in sys.columns first, so a database without it yields an
            // empty set instead of a failing query. Only users whose 状态 is 离职 are collected.
            object colCount = DatabaseHelper.Instance.ExecuteScalar("SELECT COUNT(*) FROM sys.columns WHERE object_id = OBJECT_ID(N'[dbo].[flow_users]') AND name = '状态'");
            if (colCount != null && DBTool.ToInt(colCount) > 0)
            {
                DataTable dtResigned = DatabaseHelper.Instance.ExecuteDataTable("SELECT 用户ID FROM flow_users WHERE 状态 = '离职'");
                if (dtResigned != null && dtResigned.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtResigned.Rows)
                    {
                        result.Add(DBTool.ToString(dr["用户ID"]));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取配置文件内容
        /// </summary>
        public string GetConfigInfo(XmlElement rootElement, string tagName)
        {
            string rtn = "";
            try
            {
                // Returns the text of the first child node of the first matching element anywhere
                // under rootElement. An element with no child makes FirstChild null, and the
                // resulting exception becomes an empty string, the same as a missing tag.
                XmlNodeList nodeList = rootElement.GetElementsByTagName(tagName);
                if (nodeList != null && nodeList.Count != 0)
                {
                    rtn = nodeList.Item(0).FirstChild.InnerText;
                }
            }
            catch (Exception)
            {
                rtn = ""; ;
            }
            return rtn;
        }
    }
}
