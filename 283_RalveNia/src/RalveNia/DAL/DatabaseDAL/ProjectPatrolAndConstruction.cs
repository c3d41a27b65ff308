/*
 * Stores construction logs, site patrol records and supervision records submitted for projects,
 * and manages the list of construction-management staff. Each insert builds one INSERT statement,
 * escapes quoted values with SqlText, stamps the date from the server clock and returns an Rnt
 * whose success and msg report the result. The staff methods join the account tables FLOW_USERS,
 * FLOW_GROUPS and FLOW_USER_ROLE with the patrolman table. Group codes form a tree in which a
 * child extends its parent's code with "-", so prefix LIKE matches reach every descendant. Adding
 * a supervise or construct person creates the account, links the role and then inserts the
 * patrolman row, in that order.
 */
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data.Common;
using MelveTec.Security;
namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// 巡查、施工、监理信息的入库
    /// </summary>
    public class ProjectPatrolAndConstruction:IProjectPatrolAndConstruction
    {
        public List<ProjectDictionary> QueryProjectNameList(string userId)
        {
            // Only projects whose PROJECTSTART row names this user as CONSUNITMAN are returned,
            // joined on projectnum; the user id is escaped by SqlText before it is placed in
            // quotes.
            string strSql = @"select a.ID,a.PROJECTNAME from [PROJECTBASEINFO] a,[PROJECTSTART] b where a.projectnum=b.projectnum
                              and b.[CONSUNITMAN]='" + SqlText(userId) + "'"; ;
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            List<ProjectDictionary> List = new List<ProjectDictionary>();
            foreach (DataRow Row in dt.Rows)
            {
                ProjectDictionary Pd = new ProjectDictionary();
                Pd.Key = Row["ID"].ToString();
                Pd.Value = Row["PROJECTNAME"].ToString();
                List.Add(Pd);

            }
            // When nothing matches, a single entry with empty Key and Value is added, so callers
            // always get at least one item and never an empty list.
            if (List.Count==0)
            {
                ProjectDictionary Pd = new ProjectDictionary();
                Pd.Key = "";
                Pd.Value = "";
                List.Add(Pd);
            }
            return List;
        }
        /// <summary>
        /// 插入施工日志信息
        /// </summary>
        /// <param name="cl"></param>
        /// <returns></returns>
        public Rnt InsertConstructionInfo(ConstructLog cl)
        {
            // Any exception, including a database error, is caught and returned as a failed Rnt
            // whose msg holds the full exception text instead of being rethrown.
            try
            {
                // CONSDATE is not read from cl; it is filled with DateTime.Now.ToString(), so its
                // text format follows the server's current culture. A null field becomes an empty
                // string between the quotes, because SqlText returns null and string.Format writes
                // null as empty.
                string strSql = string.Format(@"insert into CONSTRUCTLOG (PROJECTNAME
                                    ,PROJECTNUM,CONSDATE
                                    ,CONSPROGRESS,CONSPROBLEM,SCENEPHOTOS
                                    ,COOR,TOPLAN,REMARK
                                    ,GISNUM,CONSDETAIL,WEATHER,CHANGECONTENT) values('{0}','{1}'
                                    ,'{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}');select MAX(ID) from CONSTRUCTLOG", SqlText(cl.PROJECTNAME), SqlText(cl.PROJECTNUM), DateTime.Now.ToString()
                                    , SqlText(cl.CONSPROGRESS), SqlText(cl.CONSPROBLEM), SqlText(cl.SCENEPHOTOS), SqlText(cl.COOR), SqlText(cl.TOPLAN), SqlText(cl.REMARK),
                                    SqlText(cl.GISNUM), SqlText(cl.CONSDETAIL), SqlText(cl.WEATHER), SqlText(cl.CHANGECONTENT));
                // Success is judged only by the count ExecuteNonQuery returns: any positive value
                // counts as an inserted row, and zero or less gives the failure message.
                int Rnt = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql);
                Model.Rnt Rnt_model = new Rnt();
                if (Rnt > 0)
                {
                    Rnt_model.success = true;
                    Rnt_model.msg = "施工日志信息插入成功";

                }
                else
                {
                    Rnt_model.success = false;
                    Rnt_model.msg = "施工日志信息插入失败";
                }
                return Rnt_model;
            }
            catch (Exception e)
            {
                Model.Rnt Rnt = new Rnt();
                Rnt.success = false;
                Rnt.msg = e.ToString();
                return Rnt;
            }
        }
        /// <summary>
        /// 插入工程巡查信息
        /// </summary>
        /// <param name="pp"></param>
        /// <returns></returns>
        public Rnt InsertProjectPatrolInfo(ProjectPatrolByMobile pp)
        {
            try
            {
                // CHECKNAME from the client is replaced by the name looked up from CHECKID, which
                // must convert to an int; a conversion error is thrown here and comes back through
                // the catch block as a failed Rnt.
                pp.CHECKNAME = MemberQuery.GetUserNameByUserID(Convert.ToInt32(pp.CHECKID));//根据userid得到name
                // Thirteen placeholders map in column order; {2} is CHECKDATE and is filled with
                // the server's DateTime.Now text. ISNOTIFY is stored as sent, and
                // GetNotifiedPatrolInfoProjectList later selects patrols whose ISNOTIFY equals 1.
                string strSql = string.Format(@"insert into PROJECTPATROL (PROJECTNAME
                                    ,PROJECTNUM,CHECKDATE
                                    ,SCENEDETAIL,WEATHER
                                    ,SCENEPHOTOS,CONTROLMAN
                                    ,PROJECTPRINCIPAL,CHECKID
                                    ,CHECKNAME,REMARK,ISNOTIFY,COOR) values('{0}','{1}'
                                    ,'{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}');select MAX(ID) from PROJECTPATROL", SqlText(pp.PROJECTNAME), SqlText(pp.PROJECTNUM), DateTime.Now.ToString()
                                   , SqlText(pp.SCENEDETAIL), SqlText(pp.WEATHER), SqlText(pp.SCENEPHOTOS), SqlText(pp.CONTROLMAN), SqlText(pp.PROJECTPRINCIPAL), SqlText(pp.CHECKID), SqlText(pp.CHECKNAME), SqlText(pp.REMARK), SqlText(pp.ISNOTIFY), SqlText(pp.COOR));
                int Rnt = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql);
                Model.Rnt Rnt_model = new Rnt();
                if (Rnt > 0)
                {
                    Rnt_model.success = true;
                    Rnt_model.msg = "工程巡查信息插入成功";

                }
                else
                {
                    Rnt_model.success = false;
                    Rnt_model.msg = "工程巡查信息插入失败";
                }
                return Rnt_model;
            }
            catch (Exception e)
            {
                Model.Rnt Rnt = new Rnt();
                Rnt.success = false;
                Rnt.msg = e.ToString();
                return Rnt;
            }
        }
        /// <summary>
        /// 插入监理信息
        /// </summary>
        /// <param name="sl"></param>
        /// <returns></returns>
        public Rnt InsertSuperviseInfo(SuperviseLog sl)
        {
            try
            {
                // The placeholders follow the column list, so {6} is SUPERVISEDATE and takes the
                // server time, while {2} through {5} carry CONSTRUCTINFO, FINISHINFO, SCENEPHOTOS
                // and TOPLAN from sl.
                string strSql = string.Format(@"insert into SUPERVISELOG (PROJECTNAME
                                    ,PROJECTNUM,CONSTRUCTINFO
                                    ,FINISHINFO
                                    ,SCENEPHOTOS,TOPLAN
                                    ,SUPERVISEDATE
                                    ,COOR,REMARK,CHANGECONTENT) values('{0}','{1}'
                                    ,'{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}');select MAX(ID) from SUPERVISELOG", SqlText(sl.PROJECTNAME), SqlText(sl.PROJECTNUM), SqlText(sl.CONSTRUCTINFO), SqlText(sl.FINISHINFO), SqlText(sl.SCENEPHOTOS), SqlText(sl.TOPLAN), DateTime.Now.ToString()
                                   , SqlText(sl.COOR), SqlText(sl.REMARK), SqlText(sl.CHANGECONTENT));
                int Rnt = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql);
                Model.Rnt Rnt_model = new Rnt();
                if (Rnt > 0)
                {
                    Rnt_model.success = true;
                    Rnt_model.msg = "工程监理信息插入成功";

                }
                else
                {
                    Rnt_model.success = false;
                    Rnt_model.msg = "工程监理信息插入失败";
                }
                return Rnt_model;
            }
            catch (Exception e)
            {
                Model.Rnt Rnt = new Rnt();
                Rnt.success = false;
                Rnt.msg = e.ToString();
                return Rnt;
            }
        }

        #region 工程施工人员管理部分

        /// <summary>
        /// 获取监理或施工的所有部门列表
        /// </summary>
        /// <returns>部门信息列表</returns>
        public List<DepartmentInfo> GetSupOrConDepartmentList(string type)
        {
            try
            {
                // Finds the code of the top-level unit group (类型 1, 级别 1) named either 监理单位 or
                // 施工单位, depending on type.
                string sqlStr = "select 编码 from flow_groups where 名称 = '{0}' and 类型 = 1 and 级别 = 1";
                // Only "Supervise" and "Construct" fill the placeholder. If the scalar lookup
                // gives null, the ToString call below throws and the catch returns null, so
                // callers must handle null as well as an empty list.
                if (type == "Supervise")
                {
                    sqlStr = string.Format(sqlStr, "监理单位");
                }
                else if (type == "Construct")
                {
                    sqlStr = string.Format(sqlStr, "施工单位");
                }
                object supCode = DatabaseHelper.BusinessDBInstance.ExecuteScalar(sqlStr);
                // Prefix matching on "code-" returns every descendant, not just direct children:
                // with parent code 01, both 01-02 and 01-02-03 match, but 01 itself and 010 do
                // not.
                sqlStr = string.Format("select * from flow_groups where 类型 = 1 and 编码 like '{0}-%'", supCode.ToString());
                DataTable dataTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlStr);
                List<DepartmentInfo> departmentInfoList = new List<DepartmentInfo>();
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        DepartmentInfo depTemp = new DepartmentInfo();
                        depTemp.ID = dataRow["机构ID"].ToString();
                        depTemp.name = dataRow["名称"].ToString();
                        depTemp.code = dataRow["编码"].ToString();
                        departmentInfoList.Add(depTemp);
                    }
                }
                return departmentInfoList;
            }
            catch (Exception)
            {
                // Every failure, whether in a query or in reading a column, is swallowed and
                // reported only as a null return.
                return null;
            }
        }

        /// <summary>
        /// 增加监理或施工管理人员
        /// </summary>
        /// <param name="ouID">机构ID</param>
        /// <param name="name">用户昵称</param>
        /// <param name="loginName">用户登录名 - 用户的工号</param>
        /// <param name="loginPwd">用户登陆密码</param>
        /// <param name="type">监理或施工人员["Supervise"、"Construct"]</param>
        /// <returns>操作结果</returns>
        public Rnt AddSupOrConsMan(string ouID, string name, string loginName, string loginPwd, string type)
        {
            // The account is built in three steps that must run in this order: create the user,
            // link the role, then register the patrolman row. Each step returns on its own failure
            // without undoing steps already done.
            Rnt value = new Rnt();
            string err = "";
            string sqlStr = "";
            List<DbParameter> addParameterList = new List<DbParameter>();
            // The parameter names must match those the INSERTUSERINFO stored procedure declares;
            // string lengths are 50, apart from 500 for the image path, phone and email.
            DbParameter orgPara = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("iouid", 50);
            orgPara.Value = ouID;
            addParameterList.Add(orgPara);
            DbParameter namePara = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("iuname", 50);
            namePara.Value = name;
            addParameterList.Add(namePara);
            DbParameter loginNamePara = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("iloginname", 50);
            loginNamePara.Value = loginName;
            addParameterList.Add(loginNamePara);
            DbParameter loginPara = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("iupassword", 50);
            // Only the SHA hash from EncryptHelper is sent, never the plain password.
            loginPara.Value = EncryptHelper.SHA_EncryptHash(loginPwd);
            addParameterList.Add(loginPara);
            DbParameter coorPara = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("icoordinate", 50);
            coorPara.Value = "true";
            addParameterList.Add(coorPara);
            DbParameter urlPara = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("iuimagepath", 500);
            urlPara.Value = "default_user.png";
            addParameterList.Add(urlPara);
            DbParameter phonePara = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("phone", 500);
            phonePara.Value = "";
            addParameterList.Add(phonePara);
            DbParameter emailPara = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("email", 500);
            emailPara.Value = "";
            addParameterList.Add(emailPara);
            // oRtn is added as an int parameter with an initial value before the call, and the
            // procedure's result is judged from the returned count below.
            DbParameter outPara = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn");
            outPara.Value = 4;
            addParameterList.Add(outPara);

            int Rnt = Robot.DatabaseHelper.Instance.ParameterExecuteNoQuery("INSERTUSERINFO", addParameterList, CommandType.StoredProcedure, out err);
            // Only a negative result is treated as failure. The message presumes the cause is an
            // existing user, although any negative return gives the same text.
            if (Rnt < 0)
            {
                value.success = false;
                value.msg = "添加用户失败，该用户可能已经存在";
                return value;
            }

            // The role to link is looked up by its fixed name among groups of 类型 2. If it is
            // missing, the account already created in the step above stays in place.
            sqlStr = "select 机构ID from FLOW_GROUPS where 名称 = '工程施工管理角色' and 类型 = 2";
            object roleID = Robot.DatabaseHelper.Instance.ExecuteScalar(sqlStr);
            if (roleID == null)
            {
                value.success = false;
                value.msg = "系统中还未添加【工程施工管理角色】";
                return value;
            }
            List<DbParameter> inlinkParameterList = new List<DbParameter>();
            DbParameter userRolePara = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("iLoginName", 200);
            userRolePara.Value = loginName;
            inlinkParameterList.Add(userRolePara);
            DbParameter rolePara = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("iRoleCode", 200);
            rolePara.Value = roleID.ToString();
            inlinkParameterList.Add(rolePara);
            DbParameter outPara1 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn");
            outPara1.Value = 4;
            inlinkParameterList.Add(outPara1);

            // CHOOSEROLEINFO links the new login name to the role's 机构ID. It runs only after
            // INSERTUSERINFO, since the login must already exist.
            Rnt = Robot.DatabaseHelper.Instance.ParameterExecuteNoQuery("CHOOSEROLEINFO", inlinkParameterList, CommandType.StoredProcedure, out err);
            if (Rnt < 0)
            {
                value.success = false;
                value.msg = "用户关联工程施工角色失败";
                return value;
            }

            // The patrolman row needs the unit's group code and the numeric user id. Both are read
            // back by ouID and by login name (工号), which is why the account must already exist at
            // this point.
            sqlStr = string.Format("select 编码 from FLOW_GROUPS where 机构ID = '{0}'", SqlText(ouID));
            object codeObj = Robot.DatabaseHelper.Instance.ExecuteScalar(sqlStr);
            sqlStr = string.Format("select 用户ID from FLOW_USERS where 工号 = '{0}'", SqlText(loginName));
            object userIdObj = Robot.DatabaseHelper.Instance.ExecuteScalar(sqlStr);
            // The final result, including a duplicate-user failure, comes from AddConstructionMan.
            value = AddConstructionMan(userIdObj.ToString(), codeObj.ToString(), type);
            return value;
        }

        /// <summary>
        /// 获取工程施工管理角色列表
        /// </summary>
        /// <returns>返回工程施工管理角色的列表</returns>
        public List<Model.Role> GetRoleList()
        {
            // Reads the codes of the top-level construction and supervision units, whose
            // descendant groups are excluded from the role list further down.
            string sqlstr = "select 编码 from dbo.FLOW_GROUPS where 名称 = '施工单位' or 名称 = '监理单位' and 类型 = 1";
            DataTable supOrConDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlstr);   //查询 监理、施工单位所有的子单位的编码
            // Subquery t3 collects users holding any role whose name contains 工程施工管理角色. The outer
            // query then lists the 类型 1 groups those users belong to.
            sqlstr = "select t2.编码,t2.名称 from dbo.FLOW_USER_ROLE t1,dbo.FLOW_GROUPS t2," +
                                "(select t1.用户ID from dbo.FLOW_USER_ROLE t1,dbo.FLOW_GROUPS t2 " +
                                "where t1.机构ID=t2.机构ID and t2.名称 like '%工程施工管理角色%') t3 " +
                                "where t1.机构ID = t2.机构ID and t2.类型 = 1 " +
                                "and t1.用户ID = t3.用户ID";
            if (supOrConDt != null && supOrConDt.Rows.Count > 0)
            {
                foreach (DataRow drCode in supOrConDt.Rows)
                {
                    // One NOT LIKE clause is appended per unit code, so the SQL grows with the
                    // number of rows the first query returns.
                    sqlstr += string.Format(" and t2.编码 not like '{0}-%'", drCode["编码"].ToString());
                }//过滤掉监理、施工单位的所有子单位
            }
            // Grouping by code and name removes the duplicates that appear when several users
            // share a group.
            sqlstr += " group by t2.编码,t2.名称";
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            List<Model.Role> roleList = new List<Role>();

            foreach (DataRow dr in dt.Rows)
            {
                Model.Role roletmp = new Role();
                roletmp.RoleName = dr["名称"].ToString();
                roletmp.RoleCode = dr["编码"].ToString();
                roleList.Add(roletmp);
            }
            return roleList;
        }

        /// <summary>
        /// 根据角色查询用户列表
        /// </summary>
        /// <param name="roleCode">该角色的编码</param>
        /// <returns>返回该角色下的所有用户列表</returns>
        public List<ConstructionUser> GetUserList(string roleCode)
        {
            // A user is included if the role matches roleCode exactly or is any descendant of it:
            // roleCode 03 matches 03 and 03-01, but not 030.
            string sqlstr = "select t1.用户ID,t1.名称 as username,t3.机构ID,t3.名称,t3.编码 " +
                                "from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3 " +
                                "where t1.用户ID=t2.用户ID and t2.机构ID=t3.机构ID and (t3.编码='" + SqlText(roleCode) + "' or t3.编码 like '" + SqlText(roleCode) + "-%')";
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            List<ConstructionUser> userList = new List<ConstructionUser>();
            foreach (DataRow dr in dt.Rows)
            {
                ConstructionUser curUser = new ConstructionUser();
                curUser.UserId = dr["用户ID"].ToString();
                curUser.UserName = dr["username"].ToString();
                userList.Add(curUser);
            }
            return userList;
        }

        /// <summary>
        /// 添加工程施工管理人员
        /// </summary>
        /// <param name="userId">添加人员的ID</param>
        /// <param name="coding">添加人员的部门的编码</param>
        /// <param name="type">人员类型 [“建设方“、”施工方“、”监理方“、”水司项目经理” ]</param>
        /// <returns>返回操作结果</returns>
        public Rnt AddConstructionMan(string userId, string coding, string type)
        {
            Rnt value = new Rnt();
            // Duplicate guard: a userId already in patrolman is rejected before the insert. The
            // count is read from the first cell of the result table.
            string sqlStr = "select count(1) from patrolman where userId='" + SqlText(userId) + "'";
            int num = Convert.ToInt32(DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlStr).Rows[0][0]);
            if (num != 0)
            {
                value.msg = "已添加该人员";
                value.success = false;
                return value;
            }
            // type is stored unchanged, and DelConstructionMan later compares it against 施工方 and
            // 监理方 to decide whether to remove the account too.
            string sqlstr = string.Format("insert into patrolman (userid,coding,type) values ('{0}','{1}','{2}')", SqlText(userId), SqlText(coding), SqlText(type));
            int Rnt = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlstr);
            if (Rnt > 0)
            {
                value.msg = "添加成功";
                value.success = true;
                return value;
            }
            else
            {
                value.msg = "添加失败";
                value.success = false;
                return value;
            }
        }

        /// <summary>
        /// 删除工程施工管理人员
        /// </summary>
        /// <param name="userId">施工管理人员userId</param>
        /// <returns>返回操作结果</returns>
        public Rnt DelConstructionMan(string userId)
        {
            // userId is matched against PATROLMANID, the ID that GetConstructionManList returns,
            // not against the account's user id.
            Rnt value = new Rnt();
            string err = "";
            // TYPE and USERID are read before the delete, because the row is gone afterwards and
            // both are needed to remove the linked account.
            string sqlStr = string.Format("select TYPE from PATROLMAN where PATROLMANID = '{0}'", SqlText(userId));
            object ouTypeObj = Robot.DatabaseHelper.Instance.ExecuteScalar(sqlStr);
            sqlStr = string.Format("select USERID from PATROLMAN where PATROLMANID = '{0}'", SqlText(userId));
            object userIdObj = Robot.DatabaseHelper.Instance.ExecuteScalar(sqlStr);       //获取用户ID
            sqlStr = string.Format("Delete PATROLMAN where PATROLMANID = '{0}'", SqlText(userId));
            int Rnt = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr);
            if (Rnt > 0)
            {
                // Only 施工方 and 监理方 entries also lose their account. Other types, such as a 水司项目经理
                // entry, keep the account, and only the patrolman row is removed.
                if (ouTypeObj.ToString() == "施工方" || ouTypeObj.ToString() == "监理方")
                {
                    // The account is found by login name (工号), because DELETEUSERINFO takes the
                    // login name, not the numeric id.
                    sqlStr = string.Format("select 工号 from FLOW_USERS where 用户ID = '{0}'", userIdObj.ToString());
                    object loginNameObj = Robot.DatabaseHelper.Instance.ExecuteScalar(sqlStr);
                    List<DbParameter> inlinkParameterList = new List<DbParameter>();
                    DbParameter loginNamePara = Robot.DatabaseHelper.Instance.Oper.GetStringDbParameter("iloginname", 50);
                    loginNamePara.Value = loginNameObj.ToString();
                    inlinkParameterList.Add(loginNamePara);
                    DbParameter outPara1 = Robot.DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn");
                    outPara1.Value = 4;
                    inlinkParameterList.Add(outPara1);

                    Rnt = Robot.DatabaseHelper.Instance.ParameterExecuteNoQuery("DELETEUSERINFO", inlinkParameterList, CommandType.StoredProcedure, out err);    //删除该人的平台账号
                    if (Rnt > 0)
                    {
                        value.msg = "删除成功";
                        value.success = true;
                    }
                    else
                    {
                        // When account removal reports zero or less, msg carries the procedure's
                        // error text, but the patrolman row is already deleted.
                        value.msg = err;
                        value.success = false;
                    }
                    return value;
                }   //如果是监理或施工人员,删除该用户的系统账号
                else
                {
                    value.msg = "删除成功";
                    value.success = true;
                    return value;
                }
            }
            else
            {
                value.msg = "删除失败";
                value.success = false;
                return value;
            }
        }

        /// <summary>
        /// 查询相应角色下人员的列表
        /// </summary>
        /// <param name="roleCode">角色编码</param>
        /// <param name="type">人员类型</param>
        /// <returns></returns>
        public List<ConstructionUser> QueryConstrctionUser(string roleCode, string type)
        {
            List<ConstructionUser> conUserList = new List<ConstructionUser>();
            // Filters patrolman rows by exact type and coding. Unlike GetConstructionManList, ID
            // here is the account user id, and state and exist are turned into display words.
            string sqlstr = string.Format(@"select t4.userid as ID,t1.名称,t1.工号 as 登陆名 ,t3.名称 as 部门 ,case t4.state when '0' then '离线' when '1' then '在线' end  as 登陆状态,
                                                case t4.exist when '0' then '禁用' when '1' then '启用' end  as 激活状态 
                                                from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3 ,patrolman t4
                                                where t1.用户ID=t2.用户ID and t2.机构ID=t3.机构ID and t3.类型=1 and t1.用户ID=t4.userid and t4.TYPE='{0}' and t4.coding='{1}'", SqlText(type), SqlText(roleCode));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            foreach (DataRow dr in dt.Rows)
            {
                ConstructionUser constructiontmp = new ConstructionUser();
                constructiontmp.UserId = dr["ID"].ToString();
                constructiontmp.UserName = dr["名称"].ToString();
                conUserList.Add(constructiontmp);
            }
            return conUserList;

        }
        /// <summary>
        /// 获取工程施工管理人员列表
        /// </summary>
        /// <param name="loginName">登陆名</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页显示个数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序 降序</param>
        /// <returns></returns>
        public QueryContructionManListResult GetConstructionManList(string loginName, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // ID is patrolmanid, the key that DelConstructionMan and SetContructionExist expect.
            // Column aliases are the names sortFields can use, because paging orders the wrapped
            // query by them.
            string sqlstr = @"select t4.patrolmanid as ID,t1.名称,t1.工号 as 登陆名 ,t3.名称 as 部门 ,case t4.state when '0' then '离线' when '1' then '在线' end  as 登陆状态,
                                                case t4.exist when '0' then '禁用' when '1' then '启用' end  as 激活状态,t4.type as 人员角色 
                                                from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3 ,patrolman t4
                                                where t1.用户ID=t2.用户ID and t2.机构ID=t3.机构ID and t1.用户ID=t4.userid and t3.类型=1";
            // An empty loginName applies no filter. Any other value is a substring match on 工号,
            // and a null value becomes '%%', which matches every non-null 工号.
            if (loginName != "")
                sqlstr += " and t1.工号 like '%" + SqlText(loginName) + "%'";
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(sqlstr, pageIndex, pageSize, sortFields, direction));
            List<ConstructionMan> conManList = new List<ConstructionMan>();
            foreach (DataRow dr in dt.Rows)
            {
                ConstructionMan constructiontmp = new ConstructionMan();
                constructiontmp.ID = dr["ID"].ToString();
                constructiontmp.Name = dr["名称"].ToString();
                constructiontmp.LoginName = dr["登陆名"].ToString();
                constructiontmp.Type = dr["人员角色"].ToString();
                constructiontmp.Role = dr["部门"].ToString();
                constructiontmp.State = dr["登陆状态"].ToString();
                constructiontmp.Exist = dr["激活状态"].ToString();
                conManList.Add(constructiontmp);
            }
            QueryContructionManListResult queryResult = new QueryContructionManListResult();
            queryResult.ConstructionManList = conManList;
            queryResult.currentPageIndex = pageIndex;
            // The total is counted on the unpaged query, so totalRcdNum is the full number of
            // matches, not the number of rows on this page.
            queryResult.totalRcdNum = QueryCount(sqlstr);
            return queryResult;
        }
        /// <summary>
        /// 获取水司项目经理用户列表
        /// </summary>
        /// <returns></returns>
        public List<ConstructionUser> GetManagerUsers()
        {
            // Managers are the patrolman entries whose TYPE is exactly 水司项目经理, joined to their
            // account for the display name.
            string sqlstr = @"select t2.用户ID,t2.名称 from dbo.PATROLMAN t1,dbo.FLOW_USERS t2
                                where t1.USERID=t2.用户ID and t1.TYPE='水司项目经理'";
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            List<ConstructionUser> userList = new List<ConstructionUser>();
            if (dt.Rows.Count > 0 && dt!=null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ConstructionUser curUser = new ConstructionUser();
                    curUser.UserId = dr["用户ID"].ToString();
                    curUser.UserName = dr["名称"].ToString();
                    userList.Add(curUser);
                }
            }
            return userList;
        }

        /// <summary>
        /// 获取监理通知的工程
        /// </summary>
        /// <param name="userid">监理人员id</param>
        /// <returns></returns>
        public List<ProjectInfo> GetNotifiedPatrolInfoProjectList(string userid)
        {
            List<ProjectInfo> list = new List<ProjectInfo>();
            // A project qualifies when this user is its SUPMAN and at least one patrol record for
            // it has ISNOTIFY = 1. DISTINCT collapses multiple such patrols into one row.
            string sqlstr = string.Format(@"select distinct t1.* from dbo.PROJECTBASEINFO t1,dbo.PROJECTSTART t2,dbo.PROJECTPATROL t3
                                where t1.PROJECTNUM = t2.PROJECTNUM and t1.PROJECTNUM = t3.PROJECTNUM
                                and t3.ISNOTIFY = 1 and t2.SUPMAN = '{0}'", SqlText(userid));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                // Each row is turned into a ProjectInfo by Mapper.ToEnity, using all
                // PROJECTBASEINFO columns.
                Model.ProjectInfo model = (Model.ProjectInfo)Mapper.ToEnity(row, typeof(Model.ProjectInfo));
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 冻结状态
        /// </summary>
        /// <param name="userId">人员userId</param>
        /// <returns></returns>
        public Rnt SetContructionExist(string userId)
        {
            // Flips exist between '0' and '1' for the given patrolmanid, so each call reverses the
            // previous one. The CASE has no ELSE, so any other value becomes NULL.
            string strSql = @"
            update patrolman set exist=(case exist when '0' then '1'  when '1' then '0'end) 
            where patrolmanid='" + SqlText(userId) + "'";
            int Rnt = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql);
            Model.Rnt Rnt_model = new Rnt();
            if (Rnt > 0)
            {
                Rnt_model.msg = "成功";
                Rnt_model.success = true;
                return Rnt_model;
            }
            else
            {
                Rnt_model.msg = "失败";
                Rnt_model.success = false;
                return Rnt_model;
            }
        }
        private string paging(string queyrStr, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // sortFields is spliced straight into ORDER BY. Anything other than word characters,
            // spaces, commas, dots and brackets is replaced by ID, and null is left unchanged.
            if (sortFields != null && !Regex.IsMatch(sortFields, @"^[\w\s,\.\[\]]*$"))
                sortFields = "ID";
            // Trimmed, case-insensitive "desc" stays desc; every other value, including null,
            // becomes asc. reverse holds the opposite direction for the middle step.
            direction = string.Equals((direction ?? "").Trim(), "desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc";
            string reverse = direction == "desc" ? "asc" : "desc";
            // Take the first pageIndex*pageSize rows in direction, reverse them and keep the last
            // page's worth, then restore the order. Example: page 2 of size 10 with 25 rows gives
            // top 20, then 20-10=10 rows, which are rows 11 to 20. With 15 rows it gives 15-10=5
            // rows, rows 11 to 15, and a negative count becomes 0.
            string strSql = string.Format(@" select * from ( select top  (case when (select count(1) from (select top {2} * from ({0})f)d)-{1}<0 then 0 else (select count(1) from (select top {2} * from ({0})k)d)-{1}   end)* from ( 
                                          select top {2} * from (
                                           {0}
                                          )c order by {3} {4}
                                          )a  order by {3} {5} )b order by {3} {4}", queyrStr, (pageIndex - 1) * pageSize, pageIndex * pageSize, sortFields, direction, reverse);
            return strSql;
        }

        private int QueryCount(string queyrStr)
        {
            // Wraps the query as a derived table and returns the number of rows it would produce.
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable("select count(1) from (" + queyrStr + ") tb ");
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        private static string SqlText(object value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil inside a quoted literal.
            // Non-string values pass through ToString first, and null stays null.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        #endregion
    }
}
