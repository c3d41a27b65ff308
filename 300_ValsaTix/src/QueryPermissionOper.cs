/*
 * Works out a user's data scope and turns it into SQL that selects the project IDs the user may
 * see. GetPermissionConfig reads the Permission section of a config XML into a name-to-text map.
 * JudgePermissionLevel treats its Global, Unit and Personal entries as comma-separated role-group
 * names, checks them in that order, and returns 1, 2 or 3. ProjectIDPermissionControl maps that
 * level to a select statement. Each method catches its own exceptions, so a failure shows up as an
 * empty map, level 3 or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Data;
using Robot;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;

namespace ValsaTix
{
    public class QueryPermissionOper
    {
        /// <summary>
        /// 获取权限配置，返回一个字典
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string,string> GetPermissionConfig()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                string xmlPath = EnvironmentTool.ConfCenterCityInterface + "Conf\\ValsaTix\\config.xml";
                XmlDocument xmlDoc = new XmlDocument();
                XmlReaderSettings set = new XmlReaderSettings();
                // Without this setting, a comment inside Permission would be added under the key
                // "#comment".
                set.IgnoreComments = true;//忽略注释
                XmlReader reader = XmlReader.Create(xmlPath, set);
                xmlDoc.Load(reader);
                foreach (XmlNode nodePer in xmlDoc.DocumentElement.SelectSingleNode("Permission").ChildNodes)
                {
                    // Keys are element names, so <Global>A,B</Global> gives Global → "A,B". A
                    // repeated name makes Add throw, which returns the entries added so far; a
                    // missing Permission element returns an empty map.
                    dic.Add(nodePer.Name, nodePer.InnerText);
                }
            }
            catch
            { }
            return dic;
        }
        /// <summary>
        /// 判断用户的权限等级  
        /// </summary>
        /// <param name="userID"></param>
        /// <returns>1全局，2单位，3个人</returns>
        public static int JudgePermissionLevel(int userID)
        {
            // 3 is returned when no non-blank list matches, or when a key is missing from the map,
            // because the indexer then throws into the catch.
            int result = 3;
            try
            {
                string commaStr = "";
                string sqlStr = "";
                Dictionary<string, string> dicPer = GetPermissionConfig();
                // The first match returns, so a user who is in both a Global group and a Unit
                // group gets 1.
                if (!(string.IsNullOrWhiteSpace(dicPer["Global"])))
                {
                    commaStr = "";
                    // Each name is quoted for the IN list, so "A,B" becomes "'A','B'". Split does
                    // not trim, so "A, B" yields "' B'" with the space kept.
                    string[] strArrGlobal = dicPer["Global"].Split(',');
                    for (int i = 0; i < strArrGlobal.Length; i++)
                    {
                        if (i == 0)
                        {
                            commaStr = commaStr + "'" + strArrGlobal[i] + "'";
                        }
                        else
                        {
                            commaStr = commaStr + ",'" + strArrGlobal[i] + "'";
                        }
                    }
                    // Matches when the user holds a role in a group of type 2 whose name is in the
                    // list.
                    sqlStr = @"select * from FLOW_USERS x1,FLOW_USER_ROLE x2,
                        FLOW_GROUPS x3 where x1.用户ID=x2.用户ID and x2.机构ID=x3.机构ID 
                        and x3.类型=2 and x1.用户ID={0} and x3.名称 in ({1})";
                    sqlStr = string.Format(sqlStr, userID, commaStr);
                    DataTable dtUsr = DatabaseHelper.Instance.ExecuteDataTable(sqlStr);
                    if (dtUsr != null && dtUsr.Rows.Count > 0)
                    {
                        result = 1;
                        return result;
                    }
                }
                if (!(string.IsNullOrWhiteSpace(dicPer["Unit"])))
                {
                    commaStr = "";
                    string[] strArrGlobal = dicPer["Unit"].Split(',');
                    for (int i = 0; i < strArrGlobal.Length; i++)
                    {
                        if (i == 0)
                        {
                            commaStr = commaStr + "'" + strArrGlobal[i] + "'";
                        }
                        else
                        {
                            commaStr = commaStr + ",'" + strArrGlobal[i] + "'";
                        }
                    }
                    sqlStr = @"select * from FLOW_USERS x1,FLOW_USER_ROLE x2,
                        FLOW_GROUPS x3 where x1.用户ID=x2.用户ID and x2.机构ID=x3.机构ID 
                        and x3.类型=2 and x1.用户ID={0} and x3.名称 in ({1})";
                    sqlStr = string.Format(sqlStr, userID, commaStr);
                    DataTable dtUsr = DatabaseHelper.Instance.ExecuteDataTable(sqlStr);
                    if (dtUsr != null && dtUsr.Rows.Count > 0)
                    {
                        result = 2;
                        return result;
                    }
                }
                if (!(string.IsNullOrWhiteSpace(dicPer["Personal"])))
                {
                    commaStr = "";
                    string[] strArrGlobal = dicPer["Personal"].Split(',');
                    for (int i = 0; i < strArrGlobal.Length; i++)
                    {
                        if (i == 0)
                        {
                            commaStr = commaStr + "'" + strArrGlobal[i] + "'";
                        }
                        else
                        {
                            commaStr = commaStr + ",'" + strArrGlobal[i] + "'";
                        }
                    }
                    sqlStr = @"select * from FLOW_USERS x1,FLOW_USER_ROLE x2,
                        FLOW_GROUPS x3 where x1.用户ID=x2.用户ID and x2.机构ID=x3.机构ID 
                        and x3.类型=2 and x1.用户ID={0} and x3.名称 in ({1})";
                    sqlStr = string.Format(sqlStr, userID, commaStr);
                    DataTable dtUsr = DatabaseHelper.Instance.ExecuteDataTable(sqlStr);
                    if (dtUsr != null && dtUsr.Rows.Count > 0)
                    {
                        // A match here gives 3, the same value as no match at all.
                        result = 3;
                        return result;
                    }
                }
            }
            catch
            { }
            return result;
        }
        /// <summary>
        /// 项目ID权限控制
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static string ProjectIDPermissionControl(int userID)
        {
            string strWhere = "";
            try
            {
                int intLevel = JudgePermissionLevel(userID);
                if (intLevel == 1)//全局
                {
                    // Level 1 selects ID from the main project table, while levels 2 and 3 select
                    // PROJECTID from the crew table; every level filters on EXIST=1.
                    strWhere = @"select ID from CIV_RENTELIN_PROJECT_MAIN where EXIST=1";
                }
                else if (intLevel == 2)//单位
                {
                    //用户所在单位下所有用户参与的工程
                    strWhere = @"select  distinct PROJECTID from CIV_RENTELIN_PROJECT_CREW where 
                            EXIST=1 and USERID in (select FLOW_USERS.用户ID from FLOW_USERS,
                            FLOW_USER_ROLE,FLOW_GROUPS where charindex((select top(1) FLOW_GROUPS.编码+'-' from FLOW_USERS,
                            FLOW_USER_ROLE,FLOW_GROUPS where FLOW_USERS.用户ID=FLOW_USER_ROLE.用户ID and FLOW_USER_ROLE.机构ID=
                            FLOW_GROUPS.机构ID and FLOW_GROUPS.类型=1 and FLOW_USERS.用户ID={0}),编码+'-')>0 and FLOW_USERS.用户ID=
                            FLOW_USER_ROLE.用户ID and FLOW_USER_ROLE.机构ID=FLOW_GROUPS.机构ID)";
                    // The inner query takes the code of one of the user's type-1 groups, with "-"
                    // appended. It keeps users of any group whose code plus "-" contains that
                    // text, so code 01 gives "01-", which matches groups 01 and 01-03. TOP(1) has
                    // no ORDER BY, so when the user has several type-1 groups, which one is used
                    // is not fixed.
                    strWhere = string.Format(strWhere, userID);
                }
                else if (intLevel == 3)//个人
                {
                    //用户参与的工程
                    strWhere = string.Format(@"select distinct PROJECTID from CIV_RENTELIN_PROJECT_CREW where USERID={0} and EXIST=1",userID);
                }
            }
            catch
            { }
            // Despite its name, strWhere holds a complete select statement returning one column of
            // project IDs, or stays empty only if the catch ran.
            return strWhere;
        }
    }
}
