/*
 * Answers patrol-staff queries for the NewPatrol service against the database reached through
 * DatabaseDAL.DatabaseHelper.PatrolDBInstance. It covers patroler listings with phone, position
 * and leave data, department lists, patrolers per department, a user's department, and reported
 * events. Each public method builds SQL text, runs it, and copies DataTable rows into result
 * objects. Caller-supplied ID lists pass through ToNumericIdList, and other text has single quotes
 * doubled before it goes into the SQL. GetPatrolerPosition2 and GetpEventlist report problems
 * through rntinfo, while the department and patroler lookups swallow exceptions and return
 * whatever they had built.
 */
using System;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.NewPatrol;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Xml;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 新巡线员管理系统服务
    /// </summary>
    public partial class NewPatrol : INewPatrolFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 获取所有巡线员的信息，前提，巡线员必须是存在且可以使用的
        /// </summary>
        /// <returns>巡线员信息集合</returns>
        public PatrolerPosition GetPatrolerPosition2(string IDList)
        {
            string sql = "";
            PatrolerPosition prs = new PatrolerPosition();
            // The default of 1 keeps the group-joined query built below; only a value of 0 read
            // from PatrolConfig.xml switches to the USERLOGINFO variant.
            int flag = 1;
            try
            {
                //判断巡线员列表是否为空
                if (string.IsNullOrWhiteSpace(IDList))
                {
                    // The inner subquery gathers each user's 类型 = 2 group names with FOR XML PATH,
                    // giving for example "A,B,", and LEFT(..., LEN - 1) trims the trailing comma
                    // to "A,B". Because this is an inner join with result2, a patroler with no 类型
                    // = 2 group is left out of the listing.
                    sql = @"
                        select * from 
                        (SELECT 用户ID,LEFT (Groups, LEN(Groups) - 1) AS Groups
                            FROM
	                            (
		                            SELECT
			                            用户ID,
			                            (
				                            SELECT
					                            名称 + ','
				                            FROM
					                            (
						                            SELECT
							                            a.用户ID,
							                            c.名称
						                            FROM
							                            FLOW_USERS a
						                            JOIN FLOW_USER_ROLE b ON a.用户ID = b.用户ID
						                            JOIN FLOW_GROUPS c ON b.机构ID = c.机构ID
						                            AND c.类型 = 2
					                            ) t1
				                            WHERE
					                            t1.用户ID = t2.用户ID FOR xml path ('')
			                            ) AS Groups
		                            FROM
			                            (
				                            SELECT
					                            a.用户ID,
					                            c.名称
				                            FROM
					                            FLOW_USERS a
				                            JOIN FLOW_USER_ROLE b ON a.用户ID = b.用户ID
				                            JOIN FLOW_GROUPS c ON b.机构ID = c.机构ID
				                            AND c.类型 = 2
			                            ) t2
		                            GROUP BY
			                            用户ID
                                     ) temp
	                            ) result join 

                        (select distinct t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t1.STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK
                        ,t3.名称,t3.备注,t5.名称 partment,t5.机构ID partmentId,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE,t8.LEAVETYPEID,t9.TYPENAME
                        from PATROLMAN t1 WITH (NOLOCK)  left join PATROLPOSITON t6 WITH (NOLOCK)  on t1.USERID = t6.PATROLERID, PATROL_PHONE t2,FLOW_USERS t3 left join USERLEAVELOG t8 on t3.用户ID = t8.USERID
                        and t8.DATESTART <= " + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + @" and t8.DATEEND >= " + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + @" left join USERSTATETYPE t9 on t8.LEAVETYPEID = t9.TYPEID
                        ,FLOW_USER_ROLE t4,FLOW_GROUPS t5
                        where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID
                        and t5.类型= 1 and t1.STATE != -1 and t1.EXIST=1) result2 on result.用户ID=result2.USERID order by result2.STATE desc,result2.名称 asc ";
                }
                else
                {
                    // This is the same query as the empty-list branch, narrowed by an IN filter on
                    // USERID built from the numeric items of IDList.
                    sql = @"
                        select * from
                        (SELECT 用户ID,LEFT (Groups, LEN(Groups) - 1) AS Groups
                            FROM
	                            (
		                            SELECT
			                            用户ID,
			                            (
				                            SELECT
					                            名称 + ','
				                            FROM
					                            (
						                            SELECT
							                            a.用户ID,
							                            c.名称
						                            FROM
							                            FLOW_USERS a
						                            JOIN FLOW_USER_ROLE b ON a.用户ID = b.用户ID
						                            JOIN FLOW_GROUPS c ON b.机构ID = c.机构ID
						                            AND c.类型 = 2
					                            ) t1
				                            WHERE
					                            t1.用户ID = t2.用户ID FOR xml path ('')
			                            ) AS Groups
		                            FROM
			                            (
				                            SELECT
					                            a.用户ID,
					                            c.名称
				                            FROM
					                            FLOW_USERS a
				                            JOIN FLOW_USER_ROLE b ON a.用户ID = b.用户ID
				                            JOIN FLOW_GROUPS c ON b.机构ID = c.机构ID
				                            AND c.类型 = 2
			                            ) t2
		                            GROUP BY
			                            用户ID
                                    ) temp
	                            ) result
                        join
                        (select distinct t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t1.STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK
                        ,t3.名称,t3.备注,t5.名称 partment,t5.机构ID partmentId,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE,t8.LEAVETYPEID,t9.TYPENAME
                        from PATROLMAN t1 WITH (NOLOCK)  left join PATROLPOSITON t6 WITH (NOLOCK)  on t1.USERID = t6.PATROLERID,PATROL_PHONE t2,FLOW_USERS t3 left join USERLEAVELOG t8 on t3.用户ID = t8.USERID
                        and t8.DATESTART <= " + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + @" and t8.DATEEND >= " + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + @" left join USERSTATETYPE t9 on t8.LEAVETYPEID = t9.TYPEID
                        ,FLOW_USER_ROLE t4,FLOW_GROUPS t5
                        where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID
                        and t5.类型= 1 and t1.STATE != -1 and t1.EXIST=1 and  t1.USERID in (" + ToNumericIdList(IDList) + ")) result2 on result.用户ID=result2.USERID order by result2.STATE desc ,result2.名称 asc";
                }

                //获取当前巡线员查询方式
                try
                {
                    // The config file is resolved under the application's base directory, so the
                    // path depends on where the host process runs.
                    string xml = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_NewPatrol\\Conf\\PatrolConfig.xml";
                    XmlDocument xd = new XmlDocument();
                    xd.Load(xml);
                    XmlNodeList xnl = xd.SelectNodes("//Parameter");
                    foreach (XmlNode node in xnl)
                    {
                        // The Parameter node's first child holds the parameter name, and only
                        // OnlineByGPS is read; a later matching node overwrites an earlier one.
                        if (node.FirstChild.InnerText == "OnlineByGPS")
                        {
                            // The flag is taken from the text value of the last child's last
                            // child, and Convert.ToInt32 throws if that text is not an integer.
                            flag = Convert.ToInt32(node.LastChild.LastChild.Value);
                        }
                    }
                }
                catch (Exception exp)
                {
                    // A missing file, an unexpected node shape or a non-numeric value all fall
                    // back to 1, which keeps the group-joined query.
                    flag = 1;
                }
                // With flag 0 the query is rebuilt to read STATE from USERLOGINFO.LINE instead of
                // PATROLMAN.STATE, and it has no Groups column. The result is ordered only by that
                // line value.
                if (flag == 0)
                {
                    if (string.IsNullOrWhiteSpace(IDList))
                    {
                        sql = "select distinct t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t7.LINE as STATE,t1.EXIST, " +
                              "t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment,t5.机构ID partmentId,t6.PATROLTIME, " +
                              "t6.PATROLPOSITION,t3.USERIMGE,t8.LEAVETYPEID,t9.TYPENAME  " +
                              "from PATROLMAN t1 WITH (NOLOCK)  left join PATROLPOSITON t6 WITH (NOLOCK)  on t1.USERID = t6.PATROLERID,PATROL_PHONE t2,FLOW_USERS t3 " +
                              "left join USERLEAVELOG t8 on t3.用户ID = t8.USERID and t8.DATESTART <= " + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t8.DATEEND >= " + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() +
                              " left join USERSTATETYPE t9 on t8.LEAVETYPEID = t9.TYPEID,FLOW_USER_ROLE t4,FLOW_GROUPS t5,USERLOGINFO t7  where t1.USERID= t3.用户ID " +
                              "and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 and t1.STATE != -1 and t1.EXIST=1 and t3.用户ID = t7.USERID order by t7.LINE desc ";
                    }
                    else
                    {
                        sql = "select distinct t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t7.LINE as STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment,t5.机构ID partmentId,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE,t8.LEAVETYPEID,t9.TYPENAME  from PATROLMAN t1 WITH (NOLOCK)  left join PATROLPOSITON t6 WITH (NOLOCK)  on t1.USERID = t6.PATROLERID,PATROL_PHONE t2,FLOW_USERS t3 left join USERLEAVELOG t8 on t3.用户ID = t8.USERID and t8.DATESTART <= " + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " and t8.DATEEND >= " + DatabaseDAL.DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + " left join USERSTATETYPE t9 on t8.LEAVETYPEID = t9.TYPEID,FLOW_USER_ROLE t4,FLOW_GROUPS t5,USERLOGINFO t7  where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 and t1.STATE != -1 and t1.EXIST=1 and t3.用户ID = t7.USERID and  t1.USERID in (" + ToNumericIdList(IDList) + ") order by t7.LINE desc ";
                    }
                }

                // Both query shapes return the columns read below, apart from groups, which the
                // mapping loop checks for before reading.
                DataTable dt;
                dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                // No rows is reported as a failure with a message rather than as an empty success.
                if (dt == null || dt.Rows.Count == 0)
                {
                    prs.rntinfo.IsSuccess = false;
                    prs.rntinfo.Msg = "查询巡线员信息失败！";
                }
                else
                {
                    string err = "";
                    DataTable dtLeaveUser = null;
                    // The leave-user filter runs only when FLOW_USERS has a 状态 column. Otherwise
                    // dtLeaveUser stays null and no rows are skipped.
                    if (DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExistColumn("FLOW_USERS", "状态", out err))
                    {
                        // Every user whose 状态 is anything other than '正常' is collected so that the
                        // loop below can drop them.
                        string sqlLeaveUser = string.Format("select 用户ID from [FLOW_USERS] where 状态<>'正常'");
                        dtLeaveUser = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlLeaveUser, out err);
                    }
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string userIDValue = dt.Rows[i]["USERID"].ToString();
                        // DataTable.Select filters the in-memory leave-user table by this row's
                        // USERID. Any match skips the row, so such users never appear in Ppoint.
                        if (dtLeaveUser != null && dtLeaveUser.Select("用户ID=" + userIDValue).Length > 0)
                        {
                            continue;
                        }
                        PerPoint pf = new PerPoint();
                        pf.Perinfo.USERID = dt.Rows[i]["USERID"].ToString();
                        // Only the first query shape returns a Groups column, so Role is left
                        // unset when the flag-0 query was used.
                        if (dt.Columns.Contains("groups")) pf.Perinfo.Role = dt.Rows[i]["groups"].ToString();
                        pf.Perinfo.name = dt.Rows[i]["名称"].ToString();
                        pf.Perinfo.partment = dt.Rows[i]["partment"].ToString();
                        if (dt.Rows[i]["STATE"].ToString() == "0")
                        {
                            pf.Perinfo.IsOline = "不在线";
                        }
                        else if (dt.Rows[i]["STATE"].ToString() == "1")
                        {
                            pf.Perinfo.IsOline = "在线";
                        }
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["USERIMGE"].ToString()))
                        {
                            pf.Perinfo.UserImg = dt.Rows[i]["USERIMGE"].ToString();
                        }
                        pf.Perinfo.IsOline = dt.Rows[i]["STATE"].ToString();
                        pf.Perinfo.PHONE_NUMBER = dt.Rows[i]["PHONE_NUMBER"].ToString();
                        pf.point.time = dt.Rows[i]["PATROLTIME"].ToString();
                        pf.Perinfo.partmentId = dt.Rows[i]["partmentId"].ToString();
                        pf.point.Position = dt.Rows[i]["PATROLPOSITION"].ToString();
                        // TYPENAME and LEAVETYPEID come from left joins on USERLEAVELOG and
                        // USERSTATETYPE and are empty unless a leave record covers the current
                        // database date. In that case LeaveState and LeaveTypeID keep their
                        // defaults.
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["TYPENAME"].ToString()))
                        {
                            pf.Perinfo.LeaveState = dt.Rows[i]["TYPENAME"].ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["LEAVETYPEID"].ToString()))
                        {
                            pf.Perinfo.LeaveTypeID = dt.Rows[i]["LEAVETYPEID"].ToString();
                        }
                        prs.Ppoint.Add(pf);
                    }
                    // Success is set even when every row was skipped as a leave user, which leaves
                    // Ppoint empty.
                    prs.rntinfo.IsSuccess = true;
                }
            }
            catch (Exception exp)
            {
                // Any exception, including one from the config read path outside its own try or
                // from the database, is returned as the message rather than thrown.
                prs.rntinfo.IsSuccess = false;
                prs.rntinfo.Msg = exp.Message;
            }
            return prs;
        }
        /// <summary>
        /// 获取巡检部门
        /// </summary>
        public List<SimpleDeptInfo> GetDepartment(string ConnMsg, string UserID, bool IsAll)
        {
            DataTable dt = null;
            List<SimpleDeptInfo> deps = new List<SimpleDeptInfo>();
            // With IsAll set, every 类型 = 1 group is returned in INDEXORDER order, whatever UserID
            // is.
            if (IsAll)
            {
                try
                {
                    // Any exception in this branch is swallowed, and the method returns the list
                    // as built so far, possibly empty.
                    string sql = "select 机构ID,名称,编码 from FLOW_GROUPS where 类型=1 order by INDEXORDER asc";
                    DataSet ds = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sql);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        dt = ds.Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                SimpleDeptInfo sdi = new SimpleDeptInfo();
                                sdi.DeptID = dt.Rows[i]["机构ID"].ToString();
                                sdi.DeptName = dt.Rows[i]["名称"].ToString();
                                sdi.DeptCode = dt.Rows[i]["编码"].ToString();
                                deps.Add(sdi);
                            }
                        }
                    }
                }
                catch (Exception exp)
                {

                }
            }
            else
            {
                // First the user's 类型 = 1 group codes (编码) are fetched. Those codes then select
                // the groups whose codes sit under them.
                string sql = "select t2.编码 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID=t2.机构ID and t2.类型=1 and t1.用户ID=" + ToNumericIdList(UserID) + " order by t2.INDEXORDER asc";
                try
                {
                    string deptIDStr = "";
                    DataTable dtTemp = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                    if (dtTemp != null && dtTemp.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtTemp.Rows.Count; i++)
                        {
                            // Each code is followed by a comma, so codes "1-2" and "3" build
                            // "1-2,3,".
                            deptIDStr += dtTemp.Rows[i][0].ToString() + ",";
                        }
                    }
                    string[] depts = deptIDStr.Split(',');
                    sql = "";
                    string sqrAppend = "";
                    // Splitting "1-2,3," gives three items, the last one empty, so the loop stops
                    // one short to skip it.
                    for (int i = 0; i < depts.Length - 1; i++)
                    {
                        // If the user holds either of these two codes, the subtree filter is
                        // dropped and every 类型 = 1 group is listed instead.
                        if (depts[i] == "1-1000" || depts[i] == "1-1")
                        {
                            sql = "select 机构ID,名称,编码 from FLOW_GROUPS where 类型=1 order by FLOW_GROUPS.INDEXORDER";
                            break;
                        }
                        // Appending '-' to both sides matches the code itself and its descendants
                        // only. For code "1-2", "1-2" (as "1-2-") and "1-2-5" match, but "1-20"
                        // (as "1-20-") does not.
                        sqrAppend += "编码+'-' like '" + depts[i].Replace("'", "''") + "-%' or ";
                    }
                    // This removes the trailing " or " (four characters) left after the last
                    // condition.
                    if (sqrAppend != "") sqrAppend = sqrAppend.Substring(0, sqrAppend.Length - 4);
                    // This query has no 类型 filter, so any group whose code falls under one of the
                    // user's codes is returned.
                    if (sql == "")
                        sql = "select 机构ID,名称,编码 from FLOW_GROUPS where " + sqrAppend + " order by FLOW_GROUPS.INDEXORDER";
                    DataSet ds = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sql);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        dt = ds.Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                SimpleDeptInfo sdi = new SimpleDeptInfo();
                                sdi.DeptID = dt.Rows[i]["机构ID"].ToString();
                                sdi.DeptName = dt.Rows[i]["名称"].ToString();
                                sdi.DeptCode = dt.Rows[i]["编码"].ToString();

                                deps.Add(sdi);
                            }
                        }
                    }
                }
                catch (Exception exp)
                {

                }
            }
            return deps;
        }

        /// <summary>
        /// 根据机构获取巡线员
        /// </summary>
        public SimpleInfos GetPatrolmenByDept(string ConnMsg, string Departments)
        {
            DataTable dt = null;
            SimpleInfos sis = new SimpleInfos();
            // Departments is a comma list of 机构ID values turned into a quoted IN list; "3,5"
            // becomes ('3','5') after embedded quotes are doubled. The Replace calls run outside
            // the try, so a null Departments throws to the caller.
            string sql = "select distinct t1.名称,t1.用户ID,t2.机构ID from FLOW_USERS t1, FLOW_USER_ROLE t2,FLOW_GROUPS t3 where t1.用户ID=t2.用户ID and t2.机构ID = t3.机构ID and t3.类型 = 1 and t1.用户ID in"
                + "( select USERID from patrolman) and t2.机构ID in ('" + Departments.Replace("'", "''").Replace(",", "','") + "') order by t1.名称";
            try
            {
                // Only users present in patrolman and holding a 类型 = 1 group from the list are
                // returned, ordered by name. DISTINCT keeps one row per user and group pair.
                DataSet ds = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataSet(sql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            SimplePatrolerInfo spi = new SimplePatrolerInfo();
                            spi.UserID = dt.Rows[i]["用户ID"].ToString();
                            spi.DeptID = dt.Rows[i]["机构ID"].ToString();
                            spi.UserName = dt.Rows[i]["名称"].ToString();
                            sis.pinfos.Add(spi);
                        }
                    }
                }
            }
            catch (Exception exp)
            {

            }
            return sis;
        }

        /// <summary>
        /// 根据用户ID获取用户机构
        /// </summary>
        public string GetDepartmentByID(string ConnMsg, string UserID)
        {
            // UserID is reduced to its numeric items, so a non-numeric value leaves nothing after
            // the equals sign.
            string sql = "select t2.机构ID,名称 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID=t2.机构ID and t2.类型=1 and t1.用户ID=" + ToNumericIdList(UserID);
            string DepartmentInfo = "";
            try
            {
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each pass overwrites the string, so with several 类型 = 1 groups the last
                        // row's "机构ID,名称" pair is returned. With no rows or an error the result is
                        // "".
                        DepartmentInfo = dt.Rows[i][0].ToString() + "," + dt.Rows[i][1].ToString();
                    }
                }
            }
            catch (Exception exp)
            {

            }
            return DepartmentInfo;
        }
        /// <summary>
        /// 获取巡线员上报的事件信息
        /// </summary>
        public pEventlist GetpEventlist(string ConnMsg, string ID, string TIME, string unit)
        {

            pEventlist eventlist = new pEventlist();
            // The base query matches events to patrolmen through REPORTERID, and each optional
            // filter below adds an AND condition.
            string sql = "select distinct t1.EVENT_ID,t1.EVENT_SOURCE,t1.EVENTDESC,t1.EVENTADDR,t1.EVENT_TYPEID,t1.EVENT_SID,t1.REPORTER,t1.REPORT_Time,t1.PATROLPOSITION" +
                         " from Eventinfo t1,PATROLMAN t2 where  t1.REPORTERID =t2.USERID ";
            string str = "";
            try
            {

                #region
                if (!string.IsNullOrWhiteSpace(TIME))
                {
                    // The window runs from the given time to one day later. For example,
                    // "2020-01-01" covers REPORT_Time from that moment through the next day's same
                    // moment.
                    string safeTime = TIME.Replace("'", "''");
                    str += " and t1.REPORT_Time >= '" + safeTime + "' and t1.REPORT_Time <=dateadd(day,1,'" + safeTime + "') ";
                }
                if (!string.IsNullOrWhiteSpace(unit))
                {
                    // unit is taken as a count of minutes back from the database's getdate(). A
                    // value of "30" keeps events reported in the last 30 minutes.
                    str += " and t1.REPORT_Time <= getdate() and t1.REPORT_Time >=dateadd(mi,-" + ToNumericIdList(unit) + ",getdate()) ";
                }
                if (!string.IsNullOrWhiteSpace(ID))
                {
                    // The condition has no leading space of its own and relies on the preceding
                    // text ending in a space, which both the base query and the other filters do.
                    str += "and t2.USERID =" + ToNumericIdList(ID) + "";
                }
                // With no filters given, every event from any patroler is returned.
                sql += str;
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sql);
                // As in GetPatrolerPosition2, an empty result is marked as a failure with a
                // message.
                if (dt == null || dt.Rows.Count == 0)
                {
                    eventlist.rntinfo.IsSuccess = false;
                    eventlist.rntinfo.Msg = "巡线员没有上报事件信息！";
                }
                else
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EventInfo eventinfo = new EventInfo();
                        eventinfo.eventid = dt.Rows[i]["EVENT_ID"].ToString();
                        eventinfo.esource = dt.Rows[i]["EVENT_SOURCE"].ToString();
                        eventinfo.etype = dt.Rows[i]["EVENT_TYPEID"].ToString();
                        eventinfo.esid = dt.Rows[i]["EVENT_SID"].ToString();
                        eventinfo.ename = dt.Rows[i]["EVENTDESC"].ToString();
                        eventinfo.reporter = dt.Rows[i]["REPORTER"].ToString();
                        eventinfo.rtime = dt.Rows[i]["REPORT_Time"].ToString();
                        eventinfo.position = dt.Rows[i]["PATROLPOSITION"].ToString();
                        eventinfo.eventAddr = dt.Rows[i]["EVENTADDR"].ToString();
                        eventlist.eventdesc.Add(eventinfo);
                    }
                    eventlist.rntinfo.IsSuccess = true;
                }
                #endregion
            }
            catch (Exception exp)
            {
                // Query or conversion errors are returned in rntinfo instead of being thrown.
                eventlist.rntinfo.IsSuccess = false;
                eventlist.rntinfo.Msg = exp.Message;
            }
            return eventlist;
        }

        /// <summary>
        /// 只保留逗号分隔列表中的数字项
        /// </summary>
        private static string ToNumericIdList(string ids)
        {
            // Null, empty or whitespace input yields an empty string, so callers splice nothing
            // into their SQL.
            if (string.IsNullOrWhiteSpace(ids))
            {
                return "";
            }
            List<string> parts = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long value;
                // Each item is trimmed and must parse as a long; non-numeric items and values too
                // large for a long are dropped.
                if (long.TryParse(part.Trim(), out value))
                {
                    // Re-formatting the parsed value normalises it, so " 12, x,007" becomes "12,7"
                    // and leading zeros disappear.
                    parts.Add(value.ToString());
                }
            }
            return string.Join(",", parts.ToArray());
        }
    }
}
