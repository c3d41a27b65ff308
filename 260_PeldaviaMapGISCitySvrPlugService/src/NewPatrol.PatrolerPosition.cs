/*
 * Answers NewPatrol queries about patrollers: a roster with today's distance and time, and their
 * latest positions with an online state. Each public method builds a SQL string, runs it through
 * DatabaseHelper.PatrolDBInstance, maps each row into a result object and reports failure through
 * its rntinfo instead of throwing. Every non-blank IDList goes through SafeIdList before it is
 * placed in an IN clause. GetPatrolerPosition hands off to GetPatrolerPosition2 when the
 * USERSTATETYPE and USERLEAVELOG tables both exist. Otherwise it and GetPatrolerPositionV2 read
 * PatrolConfig.xml to decide whether the online state comes from PATROLMAN.STATE or from
 * USERLOGINFO.LINE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.NewPatrol;
using DatabaseDAL;
using System.Data;
using System.Configuration;
using System.Xml;
using Peldavia.MapGISCitySvr.Plug.ServiceManage;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr;


namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class NewPatrol : Peldavia.MapGISCitySvr.NewPatrol.INewPatrolFactory, Peldavia.MapGISCitySvr.Lawer.Base.IServiceFactory, ICloneable
    {
      


        /// <summary>
        /// 获取巡线员信息，IDList为需查询的ID列表，若为空，则查询全部
        /// </summary>
        /// <param name="ConnMsg"></param>
        /// <param name="IDList"></param>
        /// <returns></returns>
        public PatrolerInfos GetPatrolerInfo(string ConnMsg, string IDList)
        {
            // Every exit path returns this object, so callers must check rntinfo.IsSuccess and Msg
            // rather than catch exceptions.
            PatrolerInfos Rnt = new PatrolerInfos();
            string SqlStr = "";
            try
            {

                // The comparisons below are exact and case-sensitive, so a missing key (null) or
                // any other spelling falls through to the unsupported-database branch.
                string DataType = ConfigurationManager.AppSettings["DataServerType"];
                if (DataType == "SQLSERVER")
                {
                    // A null, empty or whitespace-only IDList selects every patroller in a group
                    // whose 类型 is 1.
                    if (string.IsNullOrWhiteSpace(IDList))
                    {
                        // The left outer join to PATROLMIL matches only records whose PATROLTIME
                        // falls on the database server's current day, so a patroller with no
                        // record today still appears, with distance and TIMELEN both 0 from
                        // isnull.
                        SqlStr = @"with temp as (select t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t1.STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment from PATROLMAN t1,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5   where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 )  select t.*,isnull(t6.REALDISTANCE,0) as distance,isnull(t6.TIMELEN,0) as TIMELEN from temp t left outer join PATROLMIL t6 on t.USERID = t6.PATROLERID  and YEAR(t6.[PATROLTIME])=YEAR(GETDATE()) AND MONTH(t6.[PATROLTIME]) = MONTH(GETDATE()) AND DAY(t6.[PATROLTIME]) = DAY(GETDATE()) order by t.STATE desc,t.名称 asc ";
                    }
                    else
                    {
                        // Only numeric IDs reach the IN clause, because SafeIdList drops every
                        // part that does not parse as a long.
                        SqlStr = @"with temp as (select t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t1.STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment from PATROLMAN t1,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5   where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 and t1.USERID in (" + SafeIdList(IDList) + @")) select t.*,isnull(t6.REALDISTANCE,0) as distance,isnull(t6.TIMELEN,0) as TIMELEN from temp t left outer join PATROLMIL t6 on t.USERID = t6.PATROLERID  and YEAR(t6.[PATROLTIME])=YEAR(GETDATE()) AND MONTH(t6.[PATROLTIME]) = MONTH(GETDATE()) AND DAY(t6.[PATROLTIME]) = DAY(GETDATE()) order by t.STATE desc,t.名称 asc ";
                    }
                }
                else if (DataType == "ORACLE")
                {
                    if (string.IsNullOrWhiteSpace(IDList))
                    {
                        // The Oracle form uses nvl in place of isnull and matches the same day by
                        // comparing yyyy-mm-dd strings. It orders by STATE only, so rows with
                        // equal STATE come back in no set name order.
                        SqlStr = @"with temp as (
                            select t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t1.STATE,t1.EXIST,t2.PHONE_NUMBER
                            ,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment 
                            from PATROLMAN t1,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5 
                            where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID 
                            and t4.机构ID =t5.机构ID and t5.类型= 1 
                            )  
                            select t.*,nvl(t6.REALDISTANCE,0) as distance,nvl(t6.TIMELEN,0) as TIMELEN 
                            from temp t left outer join PATROLMIL t6 on t.USERID = t6.PATROLERID 
                            and to_char(t6.PATROLTIME,'yyyy-mm-dd')=to_char(sysdate,'yyyy-mm-dd') 
                            order by t.STATE desc ";
                    }
                    else
                    {
                        SqlStr = @"with temp as (
                            select t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t1.STATE,t1.EXIST,t2.PHONE_NUMBER
                            ,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment 
                            from PATROLMAN t1,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5 
                            where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID 
                            and t4.机构ID =t5.机构ID and t5.类型= 1 and t1.USERID in (" + SafeIdList(IDList) + @")
                            )  
                            select t.*,nvl(t6.REALDISTANCE,0) as distance,nvl(t6.TIMELEN,0) as TIMELEN 
                            from temp t left outer join PATROLMIL t6 on t.USERID = t6.PATROLERID 
                            and to_char(t6.PATROLTIME,'yyyy-mm-dd')=to_char(sysdate,'yyyy-mm-dd') 
                            order by t.STATE desc ";
                    }
                }
                else
                {
                    // Returns before any database call; Patrolerbase stays empty.
                    Rnt.rntinfo.IsSuccess = false;
                    Rnt.rntinfo.Msg = "仅支持SQLSERVER和ORACLE数据库";
                    return Rnt;
                }
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SqlStr);
                // An empty result counts as failure, so a filter that matches nobody gets the same
                // message as a query that found nothing.
                if (dt == null || dt.Rows.Count == 0)
                {
                    Rnt.rntinfo.IsSuccess = false;
                    Rnt.rntinfo.Msg = "查询巡线员信息失败！";
                }
                else
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PatrolerInfobase pib = new PatrolerInfobase();
                        pib.USERID = dt.Rows[i]["USERID"].ToString();
                        pib.name = dt.Rows[i]["名称"].ToString();
                        pib.partment = dt.Rows[i]["partment"].ToString();
                        // STATE is compared as text: only "0" maps to offline, and any other
                        // value, including a null column whose ToString is empty, maps to online.
                        if (dt.Rows[i]["STATE"].ToString() == "0")
                        {
                            pib.IsOline = "不在线";
                        }
                        else
                        {
                            pib.IsOline = "在线";
                        }
                        pib.PHONE_NUMBER = dt.Rows[i]["PHONE_NUMBER"].ToString();
                        pib.Distance = dt.Rows[i]["distance"].ToString();
                        // TIMELEN is divided by 60 and stored as text. For example, a TIMELEN of
                        // 90 gives "1.5", and a TIMELEN of 0 from isnull gives "0".
                        pib.Ptime = (Convert.ToDouble(dt.Rows[i]["TIMELEN"]) / 60).ToString();
                        Rnt.Patrolerbase.Add(pib);

                    }
                    Rnt.rntinfo.IsSuccess = true;
                }

            }
            catch (Exception ex)
            {
                // Rows already added to Patrolerbase before the exception stay in the result, even
                // though IsSuccess is false.
                Rnt.rntinfo.IsSuccess = false;
                Rnt.rntinfo.Msg = ex.Message;
            }
            return Rnt;

        }
        /// <summary>
        /// 根据USERID获取所有状态良好的巡线员位置信息
        /// </summary>
        /// <param name="ConnMsg"></param>
        /// <param name="IDList">为需查询的ID列表，若为空，则查询全部</param>
        public PatrolerPosition GetPatrolerPosition(string ConnMsg, string IDList)
        {
            string tableName;
            // Both tables must exist; && skips the second ExistTable call when the first is false,
            // and tableName is overwritten and not used afterwards.
            bool flg = DatabaseHelper.PatrolDBInstance.ExistTable("USERSTATETYPE", out tableName);
            flg = flg && DatabaseHelper.PatrolDBInstance.ExistTable("USERLEAVELOG", out tableName);

            //移动办公 新方式
            if (flg)
            {
                // Only IDList is passed on.
                return GetPatrolerPosition2(IDList);
            }
            else
            {
                PatrolerPosition position = new PatrolerPosition();
                string SqlStr = "";
                // Keeping the default of 1 leaves the online state taken from PATROLMAN.STATE.
                int judgeState = 1; //方式1为无GPS但每隔10分钟发送GPS心跳包，自动化更新
                //方式2为使用GPS，省略心跳包方式

                try
                {
                    if (string.IsNullOrWhiteSpace(IDList))
                    {
                        // The inner join to PATROLPOSITON leaves out patrollers with no position
                        // row. STATE -1 and any EXIST other than 1 are also excluded. WITH
                        // (NOLOCK) is SQL Server syntax, so this branch runs only against SQL
                        // Server.
                        SqlStr = @"select t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t1.STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment,t5.机构ID partmentId,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE  from PATROLMAN t1 WITH (NOLOCK) ,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5,PATROLPOSITON t6 WITH (NOLOCK)   where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 and t1.STATE != -1 and t1.EXIST=1 and t1.USERID = t6.PATROLERID order by t1.STATE desc ,t3.名称 asc";
                    }
                    else
                    {
                        SqlStr = @"select t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t1.STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment,t5.机构ID partmentId,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE  from PATROLMAN t1 WITH (NOLOCK) ,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5,PATROLPOSITON t6 WITH (NOLOCK)  where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 and t1.STATE != -1 and t1.EXIST=1 and t1.USERID = t6.PATROLERID and  t1.USERID in (" + SafeIdList(IDList) + @") order by t1.STATE desc ,t3.名称 asc";
                    }
                    #region 读取心跳包配置信息

                    // The configuration read has its own try block, so a missing file, missing
                    // node or non-integer value falls back to judgeState 1 and does not fail the
                    // whole call.
                    try
                    {
                        string str = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_NewPatrol\\Conf\\PatrolConfig.xml";
                        XmlDocument doc = new XmlDocument();
                        doc.Load(str);
                        XmlNodeList nodelist = doc.SelectNodes("//Parameter");
                        foreach (XmlNode node in nodelist)
                        {
                            // A Parameter matches when its first child's text is OnlineByGPS. Its
                            // value is the text node under its last child, and if several
                            // Parameters match, the last one wins.
                            if (node.FirstChild.InnerText == "OnlineByGPS")
                            {
                                judgeState = Convert.ToInt32(node.LastChild.LastChild.Value);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        judgeState = 1;
                    }
                    #endregion
                    // With 0, the query is rebuilt to take the online state from USERLOGINFO.LINE,
                    // aliased as STATE so the mapping below is unchanged. The inner join drops
                    // patrollers without a USERLOGINFO row.
                    if (judgeState == 0)
                    {
                        if (string.IsNullOrWhiteSpace(IDList))
                        {
                            SqlStr = @"select t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t7.LINE as STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment,t5.机构ID partmentId,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE  from PATROLMAN t1 WITH (NOLOCK) ,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5,PATROLPOSITON t6 WITH (NOLOCK) ,USERLOGINFO t7  where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 and t1.STATE != -1 and t1.EXIST=1 and t1.USERID = t6.PATROLERID and t3.用户ID = t7.USERID order by t7.LINE desc ";
                        }
                        else
                        {
                            SqlStr = @"select t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t7.LINE as STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment,t5.机构ID partmentId,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE  from PATROLMAN t1 WITH (NOLOCK) ,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5,PATROLPOSITON t6 WITH (NOLOCK) ,USERLOGINFO t7  where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 and t1.STATE != -1 and t1.EXIST=1 and t1.USERID = t6.PATROLERID and t3.用户ID = t7.USERID and  t1.USERID in (" + SafeIdList(IDList) + @") order by t7.LINE desc ";
                        }
                    }
                    // Runs whichever of the two queries was chosen last.
                    DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SqlStr);
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        position.rntinfo.IsSuccess = false;
                        position.rntinfo.Msg = "查询巡线员信息失败！";
                    }
                    else
                    {

                        string tableName2 = "";
                        DataTable dt2 = null;
                        // The status check runs only when FLOW_USERS has a 状态 column. Otherwise
                        // dt2 stays null and no patroller is skipped.
                        if (DatabaseHelper.PatrolDBInstance.ExistColumn("FLOW_USERS", "状态", out tableName2))
                        {
                            string tmpSql = "select 用户ID from [FLOW_USERS] where 状态<>'正常'";
                            dt2 = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(tmpSql, out tableName2);
                        }
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string uuid = dt.Rows[i]["USERID"].ToString();
                            // The DataTable.Select filter is built from the unquoted USERID.
                            // Because rows are skipped after the emptiness check, a result in
                            // which every patroller is skipped still reports success with an empty
                            // Ppoint.
                            if (dt2 != null && dt2.Select("用户ID=" + uuid).Length > 0)
                                continue;//停用人员，不显示
                            PerPoint per = new PerPoint();
                            per.Perinfo.USERID = dt.Rows[i]["USERID"].ToString();
                            per.Perinfo.name = dt.Rows[i]["名称"].ToString();
                            per.Perinfo.partment = dt.Rows[i]["partment"].ToString();
                            if (dt.Rows[i]["STATE"].ToString() == "0")
                            {
                                per.Perinfo.IsOline = "不在线";
                            }
                            else if (dt.Rows[i]["STATE"].ToString() == "1")
                            {
                                per.Perinfo.IsOline = "在线";
                            }
                            // A blank USERIMGE leaves UserImg at whatever PerPoint sets by
                            // default.
                            if (!string.IsNullOrWhiteSpace(dt.Rows[i]["USERIMGE"].ToString()))
                            {
                                per.Perinfo.UserImg = dt.Rows[i]["USERIMGE"].ToString();
                            }
                            // This assignment replaces the text set just above, so callers receive
                            // the raw STATE value, such as "0" or "1".
                            per.Perinfo.IsOline = dt.Rows[i]["STATE"].ToString();
                            per.Perinfo.PHONE_NUMBER = dt.Rows[i]["PHONE_NUMBER"].ToString();
                            per.point.time = dt.Rows[i]["PATROLTIME"].ToString();
                            per.point.Position = dt.Rows[i]["PATROLPOSITION"].ToString();
                            // partmentId is the group's 机构ID, selected under that alias in both
                            // queries.
                            per.Perinfo.partmentId = dt.Rows[i]["partmentId"].ToString();
                            position.Ppoint.Add(per);

                        }
                        position.rntinfo.IsSuccess = true;
                    }
                }
                catch (Exception ex)
                {
                    // Any PerPoint added before the failure stays in Ppoint.
                    position.rntinfo.IsSuccess = false;
                    position.rntinfo.Msg = ex.Message;
                }
                return position;
            }
        }

        /// <summary>
        /// 20170902接口增加在线离线异常类型
        /// </summary>
        /// <param name="ConnMsg"></param>
        /// <param name="IDList"></param>
        /// <returns></returns>
        public PatrolerPosition GetPatrolerPositionV2(string ConnMsg, string IDList)
        {
            PatrolerPosition position = new PatrolerPosition();
            string SqlStr = "";
            // The value read from the configuration below does not decide the query in this
            // method, as the line after that section shows.
            int judgeState = 1; //方式1为无GPS但每隔10分钟发送GPS心跳包，自动化更新
            //方式2为使用GPS，省略心跳包方式

            try
            {

                if (string.IsNullOrWhiteSpace(IDList))
                {
                    SqlStr = @"select t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t1.STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE  from PATROLMAN t1,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5,PATROLPOSITON t6  
                                where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 
                                and t1.STATE != -1 and t1.EXIST=1 and t1.USERID = t6.PATROLERID ";
                }
                else
                {
                    SqlStr = @"select t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t1.STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE  from PATROLMAN t1,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5,PATROLPOSITON t6  
                                where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 
                                and t1.STATE != -1 and t1.EXIST=1 and t1.USERID = t6.PATROLERID and  t1.USERID in (" + SafeIdList(IDList) + @") ";
                }

                #region 读取心跳包配置信息

                // Same configuration read as in GetPatrolerPosition, with the same fallback to 1
                // on any error.
                try
                {
                    string str = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_NewPatrol\\Conf\\PatrolConfig.xml";
                    XmlDocument doc = new XmlDocument();
                    doc.Load(str);
                    XmlNodeList nodelist = doc.SelectNodes("//Parameter");
                    foreach (XmlNode node in nodelist)
                    {
                        if (node.FirstChild.InnerText == "OnlineByGPS")
                        {
                            judgeState = Convert.ToInt32(node.LastChild.LastChild.Value);
                        }
                    }
                }
                catch (Exception)
                {
                    judgeState = 1;
                }
                #endregion
                // Whatever the file held, judgeState becomes 0 here, so the USERLOGINFO query
                // below always replaces the one built above.
                judgeState = 0;
                if (judgeState == 0)
                {
                    if (string.IsNullOrWhiteSpace(IDList))
                    {
                        // No ORDER BY here, because this text becomes a subquery of the final
                        // statement, which does the ordering.
                        SqlStr = @"select t1.PATROLMANID,t1.USERID


                                ,t1.PHONE_ID,t7.LINE as STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE  from PATROLMAN t1,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5,PATROLPOSITON t6,USERLOGINFO t7  
                                where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 
                                and t1.STATE != -1 and t1.EXIST=1 and t1.USERID = t6.PATROLERID and t3.用户ID = t7.USERID ";
                    }
                    else
                    {
                        SqlStr = @"select t1.PATROLMANID,t1.USERID
                                ,t1.PHONE_ID,t7.LINE as STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK,t3.名称,t3.备注,t5.名称 partment,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE  from PATROLMAN t1,PATROL_PHONE t2,FLOW_USERS t3,FLOW_USER_ROLE t4,FLOW_GROUPS t5,PATROLPOSITON t6,USERLOGINFO t7  
                                where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID and t5.类型= 1 
                                and t1.STATE != -1 and t1.EXIST=1 and t1.USERID = t6.PATROLERID and t3.用户ID = t7.USERID and  t1.USERID in (" + SafeIdList(IDList) + @") ";
                    }
                }

                // time is today's midnight and time1 is the next midnight. Together they bound the
                // current local day, with the end excluded.
                DateTime dt5 = DateTime.Now;
                string time = dt5.ToString("yyyy-MM-dd") + " 00:00:00";
                dt5 = DateTime.Now;
                dt5 = dt5.AddDays(1);
                string time1 = dt5.ToString("yyyy-MM-dd") + " 00:00:00";

                // Keeps only history rows with a non-zero ERRORTYPE inside that day. The {0} and
                // {1} placeholders receive the two dates after each passes through
                // Oper.ConvertDate.
                string queryErrorType = @"select PATROLERID,PATROLTIME,ERRORTYPE from PATROLHISTORY where ERRORTYPE<>0 and PATROLTIME>={0} and PATROLTIME<{1}";
                queryErrorType = string.Format(queryErrorType,
                                 DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(Convert.ToDateTime(time)),
                                 DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(Convert.ToDateTime(time1)));

                // Left join: a patroller with no error today still appears, with a null ERRORTYPE.
                // A patroller with several error rows today appears once per row, so Ppoint can
                // hold the same USERID more than once.
                string final = string.Format(@"select * from ({0}) x1 left join ({1}) x2 on x1.USERID=x2.PATROLERID  order by x1. STATE desc", SqlStr, queryErrorType);

                // Unlike GetPatrolerPosition, this path neither filters out users whose 状态 is not
                // 正常 nor fills partmentId.
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(final);
                if (dt == null || dt.Rows.Count == 0)
                {
                    position.rntinfo.IsSuccess = false;
                    position.rntinfo.Msg = "查询巡线员信息失败！";
                }
                else
                {

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PerPoint per = new PerPoint();
                        per.Perinfo.USERID = dt.Rows[i]["USERID"].ToString();
                        per.Perinfo.name = dt.Rows[i]["名称"].ToString();
                        per.Perinfo.partment = dt.Rows[i]["partment"].ToString();
                        if (dt.Rows[i]["STATE"].ToString() == "0")
                        {
                            per.Perinfo.IsOline = "不在线";
                        }
                        else if (dt.Rows[i]["STATE"].ToString() == "1")
                        {
                            per.Perinfo.IsOline = "在线";
                        }
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["USERIMGE"].ToString()))
                        {
                            per.Perinfo.UserImg = dt.Rows[i]["USERIMGE"].ToString();
                        }
                        // As in GetPatrolerPosition, the raw STATE value replaces the text
                        // assigned above.
                        per.Perinfo.IsOline = dt.Rows[i]["STATE"].ToString();

                        // Only online rows can take an error code. For example, STATE 1 with
                        // ERRORTYPE -20 yields IsOline "-20", while STATE 0 stays "0" whatever
                        // ERRORTYPE holds. A null ERRORTYPE turns into an empty string through
                        // ToString, so it matches neither code.
                        if (per.Perinfo.IsOline == "1")
                        {
                            if (dt.Rows[i]["ERRORTYPE"].ToString() == "-10" || dt.Rows[i]["ERRORTYPE"].ToString() == "-20")
                            {
                                per.Perinfo.IsOline = dt.Rows[i]["ERRORTYPE"].ToString();
                            }
                        }
                        per.Perinfo.PHONE_NUMBER = dt.Rows[i]["PHONE_NUMBER"].ToString();
                        // Time and position come from PATROLPOSITON; ERRORTYPE rows only affect
                        // IsOline.
                        per.point.time = dt.Rows[i]["PATROLTIME"].ToString();
                        per.point.Position = dt.Rows[i]["PATROLPOSITION"].ToString();
                        position.Ppoint.Add(per);
                    }
                    position.rntinfo.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from date conversion or the combined query, is
                // reported through Msg.
                position.rntinfo.IsSuccess = false;
                position.rntinfo.Msg = ex.Message;
            }
            return position;
        }

        /// <summary>
        /// 只保留ID列表中的数字ID，重新以逗号连接
        /// </summary>
        private static string SafeIdList(string idList)
        {
            // Callers invoke this only after IsNullOrWhiteSpace has rejected null, so Split always
            // has a string to work on.
            List<string> ids = new List<string>();
            foreach (string part in idList.Split(','))
            {
                long id;
                // Each part loses surrounding whitespace, then single quotes, then whitespace
                // again. For example, " '12', 7 ,abc,'0034'" yields 12, 7 and 34, and "abc" is
                // dropped. Negative numbers such as -5 also parse and are kept.
                if (long.TryParse(part.Trim().Trim('\'').Trim(), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            // Canonical long text rejoined with commas, without quotes. For the example above the
            // result is "12,7,34"; if no part parses, the result is an empty string.
            return string.Join(",", ids);
        }
    }
}
