/*
 * Implements the patrol service contract as a thin layer over ComOpr.Instance, MemberStore,
 * MemberQuery, FlowManage and GridOper, turning their counts, nulls, bools and exceptions into
 * ErrorMsg codes and out parameters. Patrol men exist twice, as a member-store account and a
 * patrol record sharing one ID, so adding creates the account first and removes it again if the
 * patrol insert fails. Department and user scope come from role codes: codes starting with "1" are
 * walked down the role tree, and the results collect in the instance field Depts. Area plans
 * convert a polygon into grid cells, pack them into a big-endian byte array and derive a boundary
 * and bounding rectangle before storage. Most getters treat an empty result as ErrorUnKnow and a
 * thrown exception as DBOperError.
 */
using System;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using MelveTec.Security;
using System.Xml.Serialization;
using System.Collections;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.BLL;
using MelveTec.EgovInterface;
using System.Configuration;
using System.Data;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    //“PatrolService”为接口实现类的名称。
    public class PatrolService : IPatrolService, IPatrolRest
    {
        /// <summary>
        /// 添加巡检员
        /// </summary>
        /// <param name="pmen"></param>
        /// <returns></returns>
        public ErrorMsg AddPatrolMen(PatrolMenMod pmen, string ploginname, string ppwd, int deptid)
        {
            int jg = 0;
            // The member-store account is created first because its returned ID becomes PTMen_ID;
            // any result of 0 or less, for example glid = 0, stops here before any patrol row is
            // written.
            int glid = MemberStore.CreateNewUserToRole(ploginname, pmen.PTMen_Name, ppwd, deptid);
            if (glid <= 0)
            {
                return ErrorMsg.DBOperError;
            }
            try
            {
                // PTMen_ID must be set before the insert so the patrol row and the member-store
                // account share one ID; the rollback calls below delete by that same glid.
                pmen.PTMen_ID = glid;
                jg = ComOpr.Instance.AddPatrolMen(pmen);
                if (jg > 0)
                {
                    return ErrorMsg.Success;
                }
                else//已添加的数据库中不包含该巡检员需将添加组织机构人员表中回滚
                {
                    MemberStore.DeleteOneUser(glid);
                    return ErrorMsg.DBOperError;
                }
            }
            catch
            {
                // An exception from the insert also deletes the account created above, so both a
                // zero count and a thrown insert try to leave no member-store account behind.
                MemberStore.DeleteOneUser(glid);
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 上传巡检员头像
        /// </summary>
        /// <param name="userlogname"></param>
        /// <param name="userguid"></param>
        /// <returns></returns>
        public ErrorMsg UploadPatrolManPhoto(string userlogname, string userguid)
        {
            int count = 0;
            try
            {
                count = ComOpr.Instance.UploadPatrolManPhoto(userlogname, userguid);
            }
            catch
            {
                // An exception is mapped to -1 so it falls into the same ErrorUnKnow result as a
                // zero count; callers cannot tell the two apart from the returned code.
                count = -1;
            }
            return count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
        }

        /// <summary>
        /// 下载巡检员头像
        /// </summary>
        /// <param name="userlogname"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public ErrorMsg DownloadPatrolManPhoto(string userlogname, out string path)
        {
            path = "";
            try
            {
                path = ComOpr.Instance.DownloadPatrolManPhoto(userlogname);
            }
            catch
            {
                // Whether ComOpr returns null or an empty string, or throws, the result is
                // ErrorUnKnow; only a non-empty path is Success.
                path = "";
            }
            return !string.IsNullOrEmpty(path) ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
        }

        /// <summary>
        /// 删除巡检员
        /// </summary>
        /// <param name="nPTMen_ID"></param>
        /// <returns></returns>
        public ErrorMsg DelPatrolMen(int nPTMen_ID)
        {
            int jg = 0;
            try
            {
                // The member-store user is removed before the patrol record; only the count from
                // ComOpr.Instance.DelPatrolMen decides the returned code, and an exception in
                // either call gives DBOperError.
                int glid = MemberStore.DeleteOneUser(nPTMen_ID);
                jg = ComOpr.Instance.DelPatrolMen(nPTMen_ID);
                if (jg > 0)
                {
                    return ErrorMsg.Success;
                }
                else
                {
                    return ErrorMsg.DBOperError;
                }
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 获取巡检员信息
        /// </summary>
        /// <param name="patrolmens"></param>
        /// <returns></returns>
        public ErrorMsg GetPatrolMen(out List<PatrolMenMod> patrolmens)
        {
            patrolmens = null;
            try
            {
                // A null list makes the foreach below throw, which the catch turns into
                // DBOperError while patrolmens stays null.
                patrolmens = ComOpr.Instance.GetPatrolMen();
                foreach (var item in patrolmens)
                {
                    // One GetPatrolState call per patrol man fills IsOnline, so a list of N men
                    // costs N extra lookups; if one lookup throws midway, patrolmens still holds
                    // the list with only the earlier items updated and DBOperError is returned.
                    item.IsOnline = ComOpr.Instance.GetPatrolState(item.PTMen_ID);
                }
                return ErrorMsg.Success;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }


        /// <summary>
        /// 根据ID查询巡检员
        /// </summary>
        /// <param name="nPTMen_ID"></param>
        /// <returns></returns>
        public ErrorMsg GetPatrolMen_BY_ID(int nPTMen_ID, out PatrolMenMod patrolmen)
        {
            patrolmen = null;
            try
            {
                // Success is returned whatever GetPatrolMen_BY_ID yields, null included; only an
                // exception gives DBOperError.
                patrolmen = ComOpr.Instance.GetPatrolMen_BY_ID(nPTMen_ID);
                return ErrorMsg.Success;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 添加电话号码
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        public ErrorMsg AddPhone(PhoneMod phone)
        {
            int jg = 0;
            try
            {
                // Adding, editing and deleting phones share one rule: a positive affected count is
                // Success, while zero, a negative count and any exception all give DBOperError.
                jg = ComOpr.Instance.AddPhone(phone);
                if (jg > 0)
                {
                    return ErrorMsg.Success;
                }
                else
                {
                    return ErrorMsg.DBOperError;
                }
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }

        }

        /// <summary>
        /// 修改电话号码
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        public ErrorMsg EditPhone(PhoneMod phone)
        {
            int jg = 0;
            try
            {
                // Same count rule as AddPhone, applied to the edited phone record.
                jg = ComOpr.Instance.EditPhone(phone);
                if (jg > 0)
                {
                    return ErrorMsg.Success;
                }
                else
                {
                    return ErrorMsg.DBOperError;
                }
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }


        /// <summary>
        ///  删除电话号码
        /// </summary>
        /// <param name="nPhoneId"></param>
        /// <returns></returns>
        public ErrorMsg DelPhone(int nPhoneId)
        {
            int jg = 0;
            try
            {
                // Same count rule as AddPhone, keyed by nPhoneId.
                jg = ComOpr.Instance.DelPhone(nPhoneId);
                if (jg > 0)
                {
                    return ErrorMsg.Success;
                }
                else
                {
                    return ErrorMsg.DBOperError;
                }
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 获取电话号码信息
        /// </summary>
        /// <param name="phones"></param>
        /// <returns></returns>
        public ErrorMsg GetPhone(out List<PhoneMod> phones)
        {
            phones = null;
            try
            {
                // No check is made on the list: a null or empty result still returns Success.
                phones = ComOpr.Instance.GetPhone();
                return ErrorMsg.Success;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 设置巡检员电话号码
        /// </summary>
        /// <param name="nPTMen_ID"></param>
        /// <param name="nPhoneId"></param>
        /// <returns></returns>
        public ErrorMsg SetPatrolPhone(int nPTMen_ID, int nPhoneId)
        {
            int jg = 0;
            try
            {
                // Same count rule as the phone writes: above zero is Success, everything else
                // DBOperError.
                jg = ComOpr.Instance.SetPatrolPhone(nPTMen_ID, nPhoneId);
                if (jg > 0)
                {
                    return ErrorMsg.Success;
                }
                else
                {
                    return ErrorMsg.DBOperError;
                }
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 获取所有一级部门信息
        /// </summary>
        /// <param name="depts"></param>
        /// <returns></returns>
        public ErrorMsg GetAllPatrolDept(out List<string> depts)
        {
            List<string> depts1 = new List<string>();
            Hashtable htDept = new Hashtable();
            depts = null;
            try
            {
                htDept = MemberQuery.GetDepartmentCollection();
                if (htDept != null && htDept.Count > 0)
                {
                    // Only the Hashtable values are kept and keys are dropped; Hashtable
                    // enumeration order is unspecified, so the list order is not stable between
                    // calls. A null value makes ToString throw, ending in DBOperError.
                    foreach (DictionaryEntry de in htDept)
                    {
                        depts1.Add(de.Value.ToString());
                    }
                    depts = depts1;
                    return ErrorMsg.Success;
                }
                else
                {
                    // An empty or null collection counts as failure and leaves depts null.
                    return ErrorMsg.DBOperError;
                }
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 取得当前用户部门下的所有巡检员信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ErrorMsg GetUsedPatrolMen(int userID, out List<PatrolMenMod> patrolmen)
        {
            patrolmen = null;
            List<MemberUserCollection> users = new List<MemberUserCollection>();
            List<PatrolMenMod> result = new List<PatrolMenMod>();
            // GetUserInfo runs before the try block, so an exception from it reaches the caller
            // instead of becoming DBOperError.
            MemberUser us = MemberQuery.GetUserInfo(userID);
            try
            {
                MemberUserCollection ul;
                // Only the first role code decides the scope; an empty RoleCodeArray throws
                // IndexOutOfRangeException here, which the catch turns into DBOperError.
                if (!string.IsNullOrEmpty(us.RoleCodeArray[0]))//判断当前登录用户是否全局
                {
                    ul = new MemberUserCollection();
                    // IndexOf('1') == 0 means the code begins with '1': for example "1203" loads
                    // that role's users, while "903" keeps the empty collection created above so
                    // no patrol man will match.
                    if (us.RoleCodeArray[0].IndexOf('1') == 0)//判断是否是系统内部人
                    {
                        ul = MemberQuery.GetAllUsersInRole(us.RoleCodeArray[0]);
                    }
                    users.Add(ul);

                }
                else//全局
                {
                    ul = new MemberUserCollection();
                    // With an empty first role code the user set is every user in role "1".
                    ul = MemberQuery.GetAllUsersInRole("1");
                    users.Add(ul);
                }

                // Only the out list is used: a null list (after a DBOperError) or an empty one
                // leads to the DBOperError branch below. This call also fills IsOnline on every
                // item that may be returned.
                GetPatrolMen(out result);

                if (result != null && result.Count > 0)//判断数据库是否有巡检数据
                {
                    // ss holds each PTMen_ID as text so Array.IndexOf can test membership by
                    // string against the user IDs.
                    string[] ss = new string[result.Count];
                    string[] name = new string[result.Count];
                    for (int i = 0; i < result.Count; i++)
                    {
                        ss[i] = result[i].PTMen_ID.ToString();
                        name[i] = result[i].PTMen_Name.ToString();
                    }
                    patrolmen = new List<PatrolMenMod>();
                    foreach (MemberUserCollection umu in users)//判断当前用户是否拥有巡检权限 并找到所有的巡检员
                    {
                        ul = umu;
                        for (int i = 0; i < ul.Count; i++)
                        {
                            // Worked example: ss = {"5","7"} and users with IDs 7 and 9 give one
                            // match; the inner loop then scans result for PTMen_ID 7 and adds
                            // every entry with that ID, so duplicate IDs in result give duplicate
                            // entries.
                            if (Array.IndexOf<string>(ss, ul[i].UserID.ToString()) >= 0)
                            {

                                for (int j = 0; j < result.Count; j++)
                                {
                                    if (ul[i].UserID == result[j].PTMen_ID)
                                    {
                                        patrolmen.Add(result[j]);
                                    }
                                }
                            }
                        }
                    }
                    // Success is returned even when no user matched, leaving patrolmen as an empty
                    // list rather than null.
                    return ErrorMsg.Success;
                }
                else
                {
                    return ErrorMsg.DBOperError;
                }
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// Shared by FindDept and FillDept across calls on this instance; nothing in the class
        /// clears it, so each GetCurrentUserDept call adds to entries left by earlier calls on the
        /// same object.
        /// </summary>
        private List<DeptMod> Depts = new List<DeptMod>();
        /// <summary>
        /// 获取当前用户的部门下新
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ErrorMsg GetCurrentUserDept(int userID, out List<DeptMod> depts)
        {
            depts = null;
            MemberUser mu = MemberQuery.GetUserInfo(userID);
            List<MemberUserCollection> users = new List<MemberUserCollection>();
            try
            {
                // Only role codes starting with "1" are walked. For each kept code the role's
                // users are loaded into ul, replaced by all users of role "1" when IsSuperAdmin is
                // true, and the code's department subtree is added to Depts through FindDept.
                for (int i = 0; i < mu.RoleCodeArray.Length; i++)
                {
                    string str = mu.RoleCodeArray[i];
                    if (str.IndexOf("1") == 0)  //判断是否系统内部人员     1开头的是系统内部人 9开头的是系统外部人
                    {
                        MemberUserCollection ul = new MemberUserCollection();
                        ul = MemberQuery.GetAllUsersInRole(str);
                        if (MemberQuery.IsSuperAdmin(userID))//超级管理员有全局权限
                        {
                            ul = MemberQuery.GetAllUsersInRole("1");
                        }
                        users.Add(ul);
                        FindDept(str);
                    }
                }
                // depts receives the Depts list itself, not a copy, so it also holds departments
                // collected by earlier calls on this instance, and later calls change what the
                // caller holds.
                depts = Depts;
                return ErrorMsg.Success;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }


        }

        protected void FindDept(string RoleCode)
        {
            // Depth-first walk of the role tree: the current code is added, then each direct child
            // from GetOneFloorRoleByRoleCode is added and walked in turn. Each child reaches
            // FillDept twice, once in the loop and once at the start of its own FindDept, so the
            // Contains check decides whether it appears once. Example: root "1" with children
            // "101" and "102" visits 1, 101, 101's subtree, then 102.
            FillDept(RoleCode);
            MemberRoleCollection roles = new MemberRoleCollection();
            roles = MemberQuery.GetOneFloorRoleByRoleCode(RoleCode);
            if (roles == null || roles.Count == 0) return;             //如果没有查到了数据库，表示已经搜素到了末尾了
            else
            {
                for (int i = 0; i < roles.Count; i++)
                {
                    FillDept(roles[i].RoleCode);
                    FindDept(roles[i].RoleCode);
                }
            }

        }

        protected void FillDept(string RoleCode)
        {
            DeptMod dm = new DeptMod();
            // Name and ID come from two separate lookups keyed by the same role code, so one
            // DeptMod is built per code visited.
            string strNAME = MemberQuery.GetRoleNameByRoleCode(RoleCode);
            int deptID = MemberQuery.GetRoleIDByRoleCode(RoleCode);

            dm.deptID = deptID;
            dm.deptCode = RoleCode;                                  //保存了在数据库中的角色代码
            dm.deptName = strNAME;

            if (!Depts.Contains(dm)) Depts.Add(dm);//阻止重复输出
        }
        #region=====我是分割线======巡检调度==============================

        /// <summary>
        /// 获取所有巡检员的实时位置
        /// </summary>
        /// <param name="curLocations"></param>
        /// <returns></returns>
        public ErrorMsg GetAllCurLocation(out List<CurLocationMod> curLocations)
        {
            curLocations = null;
            try
            {
                // A null list is DBOperError, but an empty list counts as Success.
                curLocations = ComOpr.Instance.GetAllCurLocation();
                if (curLocations != null)
                {
                    return ErrorMsg.Success;
                }
                else
                {
                    return ErrorMsg.DBOperError;
                }
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 获取某个巡检员的实时位置
        /// </summary>
        /// <param name="PTManID"></param>
        /// <returns></returns>
        public string GetCurLoction(int PTManID)
        {
            string pos = "";
            try
            {
                pos = ComOpr.Instance.GetCurLoction(PTManID);
                // Null and empty positions both become null, as does any exception, so a null
                // return stands for both no data and failure.
                if (!string.IsNullOrEmpty(pos))
                {
                    return pos;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }

        }

        /// <summary> 获取巡检的历史坐标点和关联的事件表(巡检轨迹数据)
        /// /// 获取巡检员在指定时段下的历史坐标点
        /// </summary>
        /// <param name="PTManID">巡检员ID</param>
        /// <param name="startTime">查询起始时间</param>
        /// <param name="endTime">查询结束时间</param>
        /// <param name="type">查询类型 1代表时间精度为1分钟 2代表时间精度为2分钟 3代表时间精度为5分钟</param>
        /// <returns>Dictionary的Key为坐标点记录的时间，时间Value是该点</returns>
        public Dictionary<DateTime, string> GetHisLoction(int PTManID, DateTime startTime, DateTime endTime, int type)
        {
            Dictionary<DateTime, string> pos = new Dictionary<DateTime, string>();
            try
            {
                pos = ComOpr.Instance.GetHisLoction(PTManID, startTime, endTime, type);
                // An empty dictionary is turned into null, and a null one throws at Count and also
                // returns null, so callers must treat null as both no points and error.
                if (pos.Count > 0)
                {
                    return pos;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取巡检员的巡检异常时段集合
        /// </summary>
        /// <param name="PTManID">巡检员ID</param>
        /// <param name="startTime">查询起始时间</param>
        /// <param name="endTime">查询结束时间</param>
        /// <returns>Dictionary的Key为开始异常的时间，Value为结束异常的时间</returns>
        public Dictionary<DateTime, DateTime> GetHisError(int PTManID, DateTime startTime, DateTime endTime)
        {
            Dictionary<DateTime, DateTime> err = new Dictionary<DateTime, DateTime>();
            try
            {
                err = ComOpr.Instance.GetHisError(PTManID, startTime, endTime);
                // Same null-for-empty rule as GetHisLoction: null covers no abnormal periods, a
                // null dictionary from ComOpr, and any exception.
                if (err.Keys.Count > 0)
                {
                    return err;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 给巡检员发送消息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public ErrorMsg SendPatrolMessage(PatrolMessage message)
        {
            try
            {
                // A positive count from SendPatrolMessage is Success; zero, a negative count or an
                // exception is DBOperError.
                int count = ComOpr.Instance.SendPatrolMessage(message);
                if (count > 0)
                {
                    return ErrorMsg.Success;
                }
                else
                {
                    return ErrorMsg.DBOperError;
                }
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 修改巡检员,密码,昵称..
        /// </summary>
        /// <param name="pmen"></param>
        /// <returns></returns>
        public ErrorMsg EditPatrolMen(PatrolMenMod pmen)
        {
            // No try block here: an exception from EditPatrolMen reaches the caller, and false
            // maps to ErrorUnKnow rather than DBOperError.
            return ComOpr.Instance.EditPatrolMen(pmen) ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
        }
        #endregion


        /// <summary>
        /// 获取当前配置的数据库类型
        /// </summary>
        /// <param name="DataBaseType"></param>
        /// <returns></returns>
        public ErrorMsg GetDataBaseType(out string DataBaseType)
        {
            DataBaseType = string.Empty;
            try
            {
                // A missing DataServerType key makes AppSettings return null, whose ToString
                // throws and ends in ErrorUnKnow; a value of only spaces trims to empty and also
                // gives ErrorUnKnow.
                DataBaseType = ConfigurationManager.AppSettings["DataServerType"].ToString().Trim();
                return !string.IsNullOrEmpty(DataBaseType) ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.ErrorUnKnow;
            }
        }

        /// <summary>
        /// 执行sql语句
        /// </summary>
        /// <param name="oprstr"></param>
        /// <returns></returns>
        public ErrorMsg GetOpeResult(string oprstr, out int OpeResult)
        {
            // oprstr goes to ComOpr unchanged and with no try block, so its exceptions reach the
            // caller; a result of 0 or below is ErrorUnKnow, while OpeResult still carries that
            // value.
            OpeResult = ComOpr.Instance.GetOpeResult(oprstr);
            return OpeResult > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
        }

        /// <summary>
        /// 执行outputpara语句
        /// </summary>
        /// <param name="oprstr"></param>
        /// <param name="XmlDataSet"></param>
        /// <returns></returns>
        public ErrorMsg GetXmlDataSet(string oprstr, out string XmlDataSet)
        {
            XmlDataSet = ComOpr.Instance.GetXmlDataSet(oprstr);
            // A null return throws at Length and, with no catch here, reaches the caller; an empty
            // string maps to ErrorUnKnow.
            return XmlDataSet.Length > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
        }

        #region 巡检计划的创建
        /// <summary>
        /// 执行创建新巡检计划表存储过程
        /// </summary>
        /// <param name="newTypeName"></param>
        /// <param name="baseTypeName"></param>
        /// <returns></returns>
        public ErrorMsg ExecuteCreateProcess(string newTypeName, string baseTypeName, string areaType, string equipName, int layerId, bool hasChildren, bool isFeedBack, List<EventLinkWord> linkWords, List<FeedBackRow> feedBacks, List<TableColumn> tableColumns)
        {
            // All ten arguments are forwarded unchanged; only a positive result is Success, and
            // with no try block exceptions reach the caller.
            return ComOpr.Instance.ExecuteCreateProcess(newTypeName, baseTypeName, areaType, equipName, layerId, hasChildren, isFeedBack, linkWords, feedBacks, tableColumns) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
        }
        /// <summary>
        /// 获取PTMetaType中的所有K9类别
        /// </summary>
        /// <returns></returns>
        public ErrorMsg GetPatrolMetaTypes(out List<K9PatrolMetaType> K9MetaTypes)
        {
            K9MetaTypes = null;
            try
            {
                K9MetaTypes = ComOpr.Instance.GetPatrolMetaTypes();
                // Pattern shared by the list getters below: an empty list is ErrorUnKnow with that
                // empty list still in the out parameter, while a null list throws at Count and
                // yields DBOperError.
                return K9MetaTypes.Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }
        /// <summary>
        /// 执行执行巡检计划结构执行存储过程，返回一个表的字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns>巡检表的字段名和类型</returns>
        public ErrorMsg GetTableColumns(string tableName, out List<TableColumn> Columns)
        {
            Columns = null;
            try
            {
                Columns = ComOpr.Instance.GetTableColumns(tableName);
                // Same empty-versus-null rule; tableName is passed through as given.
                return Columns.Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }
        #endregion

        #region 行巡检计划的管理

        /// <summary>
        /// 得到表中的行巡检计划列表,仅获取计划名
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public ErrorMsg GetPlanListFromTable(string tableName, out List<PatrolPieceModel> pieces)
        {
            pieces = null;
            try
            {
                pieces = ComOpr.Instance.GetPlanListFromTable(tableName);
                // Same empty-versus-null rule as GetPatrolMetaTypes.
                return pieces.Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>根据巡检员ID得到表中的行巡检计划列表,仅获取计划名(行巡检计划)
        /// 得到行计划和图元计划的巡检计划列表,仅获取计划名(图元巡检计划)
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public ErrorMsg GetPlanListFromTableByPatrolManID(string tableName, string patrolmanid, out List<PatrolPieceModel> pieces)
        {
            pieces = null;
            try
            {
                pieces = ComOpr.Instance.GetPlanListFromTableByPatrolManID(tableName, patrolmanid);
                // patrolmanid is a string here and goes to ComOpr with tableName unchanged; the
                // empty-versus-null rule is the same.
                return pieces.Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }
        /// <summary>
        /// 得到表中的某计划明细,以Dataset.Xml返回
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public ErrorMsg GetPlanListItemFromTableByID(string tableName, int id, out string ItemDetail)
        {
            ItemDetail = null;
            try
            {
                ItemDetail = ComOpr.Instance.GetPlanListItemFromTableByID(tableName, id);
                // ItemDetail is a string: null throws at Length and gives DBOperError, empty gives
                // ErrorUnKnow.
                return ItemDetail.Length > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }

        }




        /// <summary>
        /// 获取PTMetaType中的所有K9类别以及类别获得名和对应的表名
        /// </summary>
        /// <returns></returns>
        public ErrorMsg GetMetaTypePlans(out List<PTMTTBL> metaTypePlans)
        {
            metaTypePlans = null;
            try
            {
                metaTypePlans = ComOpr.Instance.GetMetaTypePlans();
                // Same empty-versus-null rule as GetPatrolMetaTypes.
                return metaTypePlans.Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 行巡检计划，行详细显示:查询指定行的巡检内容
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id">集合</param>
        /// <returns></returns>
        public ErrorMsg GetRowPlanDetail(string tableName, int id, out List<TableColumn> rowPlanDetail)
        {
            rowPlanDetail = null;
            try
            {
                rowPlanDetail = ComOpr.Instance.GetRowPlanDetail(tableName, id);
                // A null list throws at ForEach and gives DBOperError with the out value null.
                rowPlanDetail.ForEach(column =>
                {
                    if (column.Images != null && column.Images.Length > 0)
                    {
                        // Each column with image data is handed to ConvertGZipToUrls with the
                        // folder DownLoadFiles\{id}\, e.g. id 42 gives DownLoadFiles\42\; Images
                        // is then cleared so only ImageUrls travels back. Columns without images
                        // are left untouched.
                        column.ImageUrls = MediaConvertor.ConvertGZipToUrls(@"DownLoadFiles\" + id + @"\", column.Images);
                        column.Images = null;
                    }
                });
                // The count is checked after the conversion, so an empty list is ErrorUnKnow even
                // though ForEach ran without error.
                return rowPlanDetail.Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;

            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 获得行巡检计划表中的反馈结果,适用于行巡检计划表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        /// <param name="feedBackDetail">{1,姓名},{2,时间},{3,XML表示的值}...</param>
        /// <returns></returns>
        public ErrorMsg GetRowPlanFeedBack(string tableName, int id, out List<FeedBackRow> feedBackDetail)
        {
            feedBackDetail = null;
            try
            {
                feedBackDetail = ComOpr.Instance.GetRowPlanFeedBack(tableName, id);
                feedBackDetail.ForEach(feedBack =>
                {
                    // A new GUID per feedback row gives every row its own folder, e.g.
                    // DownLoadFiles\42_<guid>\, so rows of the same plan ID never share one; the
                    // GUID is created even for rows without images.
                    string folderGuid = System.Guid.NewGuid().ToString();
                    if (feedBack.Images != null && feedBack.Images.Length > 0)
                    {
                        feedBack.ImageUrls = MediaConvertor.ConvertGZipToUrls(@"DownLoadFiles\" + id + "_" + folderGuid + @"\", feedBack.Images);
                        // Clearing Images after conversion means the returned rows carry only URLs
                        // for their pictures.
                        feedBack.Images = null;
                    }
                });

                return feedBackDetail.Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 获得图元巡检计划详细中的反馈结果,适用于图元巡检计划表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id"></param>
        /// <param name="feedBackDetail">{1,姓名},{2,时间},{3,XML表示的条件}{4,XML表示的值}...</param>
        /// <returns></returns>
        public ErrorMsg GetPlanFeedBack(string tableName, int id, out List<FeedBackRow> feedBackDetail)
        {
            feedBackDetail = null;
            try
            {
                feedBackDetail = ComOpr.Instance.GetPlanFeedBack(tableName, id);
                feedBackDetail.ForEach(feedBack =>
                {
                    // Same per-row folder scheme as GetRowPlanFeedBack, applied to the plan
                    // feedback rows; a null list throws at ForEach and ends in DBOperError.
                    string folderGuid = System.Guid.NewGuid().ToString();
                    if (feedBack.Images != null && feedBack.Images.Length > 0)
                    {
                        feedBack.ImageUrls = MediaConvertor.ConvertGZipToUrls(@"DownLoadFiles\" + id + "_" + folderGuid + @"\", feedBack.Images);
                        feedBack.Images = null;
                    }

                });
                return feedBackDetail.Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 将离线的行巡检计划保存在对应的表中
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="receivedPlans"></param>
        /// <returns></returns>
        public ErrorMsg ImportRowPlanToTable(string tableName, string receivedPlans)
        {
            try
            {
                // receivedPlans goes through as one string; only a positive result from ComOpr is
                // Success.
                return ComOpr.Instance.ImportRowPlanToTable(tableName, receivedPlans) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 在行巡检计划表中删除多行
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="rowPlanIDs"></param>
        /// <returns></returns>
        public ErrorMsg DeleteRowPlanFromTable(string tableName, List<int> rowPlanIDs, string AreaType)
        {
            try
            {
                // rowPlanIDs and AreaType go to ComOpr unchanged, and only a positive count is
                // Success.
                return ComOpr.Instance.DeleteRowPlanFromTable(tableName, rowPlanIDs, AreaType) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 分配点巡检计划给指定巡检员
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="pointPlan"></param>
        /// <returns></returns>
        public ErrorMsg AssignPointRowPlan(string tableName, AssignPointPlan pointPlan, out int changedRowCount)
        {
            changedRowCount = 0;
            try
            {
                // The assignment inside the comparison stores the count in changedRowCount before
                // testing it, so the caller sees the real count even on ErrorUnKnow; an exception
                // sets -1 so it can be told apart from a zero count.
                return (changedRowCount = ComOpr.Instance.AssignPointRowPlan(tableName, pointPlan)) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                changedRowCount = -1;
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        ///  得到流程的name与流程编码
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ErrorMsg GetFlowNameCodeList(int userID, out List<FlowNameCode> flows)
        {
            // flows starts as an empty list, so the out value is never null; when nothing is added
            // the result is ErrorUnKnow.
            flows = new List<FlowNameCode>();
            try
            {
                string[] str;
                //得到所有的工作流编码
                DataView dv = FlowManage.GetFlowNameCodeCollection();
                // A null DataView skips all the work below and returns ErrorUnKnow with the empty
                // list.
                if (dv != null)
                {
                    DataTable dt = dv.ToTable();
                    //转换成string[]数组格式，为调用服务做准备
                    str = new string[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The code column of every row is gathered so GetFlowIDsByCode can turn
                        // the codes into IDs in one call; GetFlowNameIDCollection then gives rows
                        // read below as column 0 = ID and column 1 = name.
                        str[i] = dt.Rows[i]["流程编码"].ToString();
                    }
                    string[] FlowIDs = FlowManage.GetFlowIDsByCode(str);
                    DataSet dst = FlowManage.GetFlowNameIDCollection(FlowIDs);
                    if (dst != null)
                    {
                        DataTable dttbl = new DataTable();
                        // dttbl collects flattened rows, each with FLOWID, FLOWNAME and one
                        // DESCRIPTION.
                        dttbl.TableName = "BackDs";
                        dttbl.Columns.Add("FLOWID");
                        dttbl.Columns.Add("FLOWNAME");
                        dttbl.Columns.Add("DESCRIPTION");
                        DataRow dr = null;
                        for (int i = 0; i < dst.Tables[0].Rows.Count; i++)
                        {
                            //获取事件条件项
                            DataSet ds1 = new DataSet();
                            // Convert.ToInt32 parses column 0 as an integer before it is
                            // concatenated into the query text; a non-numeric value throws and the
                            // method returns DBOperError.
                            string xx = "SELECT WORDDETAIL FROM EVENTWORDS WHERE FLOWID = " + Convert.ToInt32(dst.Tables[0].Rows[i][0].ToString());
                            ds1 = BaseDBOpr.GetQueryResult(xx);
                            if (ds1 != null && ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                            {
                                // A flow gets one row per EVENTWORDS detail: with two details,
                                // flow 8 yields two rows sharing FLOWID 8 and the name but with
                                // different DESCRIPTION values.
                                for (int j = 0; j < ds1.Tables[0].Rows.Count; j++)
                                {
                                    dr = dttbl.NewRow();
                                    dr["FLOWID"] = dst.Tables[0].Rows[i][0].ToString();
                                    dr["FLOWNAME"] = dst.Tables[0].Rows[i][1].ToString();
                                    dr["DESCRIPTION"] = ds1.Tables[0].Rows[j][0].ToString();
                                    dttbl.Rows.Add(dr);
                                }
                            }
                            else
                            {
                                // A flow with no details still gets one row with an empty
                                // DESCRIPTION, so every flow from dst appears at least once.
                                dr = dttbl.NewRow();
                                dr["FLOWID"] = dst.Tables[0].Rows[i][0].ToString();
                                dr["FLOWNAME"] = dst.Tables[0].Rows[i][1].ToString();
                                dr["DESCRIPTION"] = "";
                                dttbl.Rows.Add(dr);
                            }
                        }
                        DataSet dst1 = new DataSet();
                        dst1.Tables.Add(dttbl);
                        if (dst1.Tables[0].Rows.Count > 0)
                        {
                            FlowNameCode flow;
                            foreach (DataRow dr0 in dst1.Tables[0].Rows)
                            {
                                flow = new FlowNameCode();
                                // FLOWID was stored as text above and is converted back with
                                // Convert.ToInt32; the DBNull checks fall back to 0 or an empty
                                // string.
                                flow.FlowID = dr0["FLOWID"] is DBNull ? 0 : Convert.ToInt32(dr0["FLOWID"]);
                                flow.FlowName = dr0["FLOWNAME"] is DBNull ? "" : Convert.ToString(dr0["FLOWNAME"]);
                                flow.Description = dr0["DESCRIPTION"] is DBNull ? "" : Convert.ToString(dr0["DESCRIPTION"]);
                                flows.Add(flow);
                            }
                        }
                    }
                }
                return flows.Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }


        /// <summary>
        /// 录入行巡检计划中的LINE数据
        /// </summary>
        /// <param name="linePlan"></param>
        /// <param name="LinePoints"></param>
        /// <param name="pointCount">返回成功录入的点个数,如果返回0则表示操作成功失败都有可能</param>
        /// <returns></returns>
        public ErrorMsg InsertLinePlanRow(LinePlanRow linePlan, List<LinePoint> LinePoints, out int pointCount)
        {
            pointCount = 0;
            try
            {
                // pointCount takes the count before the test; an exception leaves it at 0 and
                // returns DBOperError, so the ErrorMsg, not the count, separates failure from an
                // empty insert.
                return (pointCount = ComOpr.Instance.InsertLinePlanRow(linePlan, LinePoints)) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 根据lineID获得line节点的坐标和流程信息
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="lineID"></param>
        /// <param name="linePoints"></param>
        /// <returns></returns>
        public ErrorMsg GetLinePoints(string tableName, int lineID, out List<LinePoint> linePoints)
        {
            linePoints = new List<LinePoint>();
            try
            {
                // The initial empty list is overwritten by ComOpr's result; if that is null,
                // linePoints becomes null before Count throws, so DBOperError comes with a null
                // out value.
                return (linePoints = ComOpr.Instance.GetLinePoints(tableName, lineID)).Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 获取数据库中的所有事件
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="linkWords"></param>
        /// <returns></returns>
        public ErrorMsg GetAllEventLinkWords(string tableName, out List<EventLinkWord> linkWords)
        {
            linkWords = null;
            try
            {
                // Same assign-then-test rule: linkWords keeps ComOpr's list, empty means
                // ErrorUnKnow, null means DBOperError.
                return (linkWords = ComOpr.Instance.GetAllEventLinkWords(tableName)).Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }


        /// <summary>
        /// 获取图元巡检计划表中的点巡检项
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="planItemID"></param>
        /// <returns></returns>
        public ErrorMsg GetCaseLinks(string tableName, int planItemID, out List<EventLink> eventLinks)
        {
            eventLinks = null;
            try
            {
                // Same assign-then-test rule as GetAllEventLinkWords, keyed by planItemID.
                return (eventLinks = ComOpr.Instance.GetCaseLinks(tableName, planItemID)).Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }


        /// <summary>
        /// 获取图元巡检计划表中的点巡检项，返回字符串
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="planItemID"></param>
        /// <returns></returns>
        public ErrorMsg GetPointPlanEventLinkInfos(string tableName, int planItemID, out string linkInfos)
        {
            linkInfos = "";
            try
            {
                // linkInfos keeps what ComOpr returned; a null or empty string is ErrorUnKnow.
                return !string.IsNullOrEmpty(linkInfos = ComOpr.Instance.GetPointPlanEventLinkInfos(tableName, planItemID)) ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }





        /// <summary>
        /// 删除表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="conjunct"></param>
        /// <param name="IsDroped"></param>
        /// <returns></returns>
        public ErrorMsg DropPlanTypeByName(string tableName, bool conjunct, out bool IsDroped)
        {
            IsDroped = false;
            try
            {
                // IsDroped takes ComOpr's bool directly, so true goes with Success and false with
                // ErrorUnKnow; on an exception it stays false with DBOperError. conjunct is passed
                // through unchanged.
                return (IsDroped = ComOpr.Instance.DropPlanTypeByName(tableName, conjunct)) ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }

        }

        /// <summary>
        /// 编辑工作流描述
        /// </summary>
        /// <param name="flowNameCode"></param>
        /// <param name="operCode"></param>
        /// <returns></returns>
        public ErrorMsg ModifyFlowDescription(FlowNameCode flowNameCode, string operCode)
        {
            try
            {
                // operCode is passed unchanged; only a positive count is Success.
                return ComOpr.Instance.ModifyFlowDescription(flowNameCode, operCode) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }
        #endregion

        #region====巡检区划计划=====

        /// <summary>
        /// 创建巡检区划计划
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public ErrorMsg CreateAreaPlan(PatrolArea area)
        {
            try
            {
                string grid;
                string Linegrid;
                string Boundary = area.OriginalArea;
                // The last character of OriginalArea is cut off before the polygon goes to
                // GetAllGrid_InPoly; a null or empty OriginalArea throws here and ends as
                // DBOperError.
                Boundary = Boundary.Substring(0, Boundary.Length - 1);
                GridOper grido = new GridOper();
                // Only a return value of 1 continues; grid then holds integer pairs separated by
                // ',' and joined by '|'.
                short jg = grido.GetAllGrid_InPoly(Boundary, out grid, out Linegrid);
                if (jg != 1) return ErrorMsg.Failed;     //没有找到网格致返回失败
                string oristring1 = grid;//海分支用
                string oristring = oristring1;//该段与海分支做修改
                string[] grids = oristring.Split('|');

                // Each pair becomes two ints in array, so "3,5|4,6" gives {3, 5, 4, 6}; a piece
                // without a comma or with non-integer text throws and ends in DBOperError.
                int[] array = new int[grids.Length * 2];
                for (int i = 0; i <= grids.Length - 1; i++)
                {
                    string[] zxe = grids[i].Split(',');
                    array[i * 2] = System.Convert.ToInt32(zxe[0]);
                    array[i * 2 + 1] = System.Convert.ToInt32(zxe[1]);
                }
                byte[] buf = new byte[array.Length * 4];
                // BlockCopy copies the ints in the machine's byte order; the loop then reverses
                // every 4-byte group, so on a little-endian machine each int ends up big-endian.
                // Example: 3 copies as 03 00 00 00 and becomes 00 00 00 03.
                System.Buffer.BlockCopy(array, 0, buf, 0, buf.Length);
                for (int i = 0; i <= buf.Length - 1; i += 4)
                {
                    byte pid = buf[i];
                    byte nid = buf[i + 1];
                    buf[i] = buf[i + 3];
                    buf[i + 3] = pid;
                    buf[i + 1] = buf[i + 2];
                    buf[i + 2] = nid;
                }
                area.AreaGrid = buf;

                string ReJson = "";
                string Broud = "";
                string dd = grido.ReturnGridStrD(buf);
                // ReturnGridStrD turns the byte grid back into a string whose last character is
                // dropped before GetGrid_Broud; that call fills ReJson for AreaBoundary and Broud,
                // which must hold at least four '|'-separated numbers or an index error ends in
                // DBOperError.
                short de = grido.GetGrid_Broud(dd.Substring(0, dd.Length - 1), out ReJson, out Broud);

                area.AreaBoundary = ReJson;// 区域边界 经纬度
                string[] kl = Broud.Split('|');
                // Each of the first four values is scaled by 100 and rejoined in the same order
                // (a4 is kl[2], a3 is kl[3]), e.g. "1.5|2|3|4" becomes "150|200|300|400".
                double a1 = double.Parse(kl[0]) * 100;
                double a2 = double.Parse(kl[1]) * 100;
                double a4 = double.Parse(kl[2]) * 100;
                double a3 = double.Parse(kl[3]) * 100;
                area.CircumRectangle = a1 + "|" + a2 + "|" + a4 + "|" + a3;

                // The area is written only after AreaGrid, AreaBoundary and CircumRectangle are
                // filled; a positive count is Success.
                return ComOpr.Instance.CreateAreaPlan(area) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 获取所有的巡检区划计划
        /// </summary>
        /// <param name="areas"></param>
        /// <returns></returns>
        public ErrorMsg GetAreaPlanList(out List<PatrolArea> areas)
        {
            areas = null;
            try
            {
                // Same assign-then-test rule: an empty list is ErrorUnKnow, a null one
                // DBOperError.
                return (areas = ComOpr.Instance.GetAreaPlanList()).Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 为指定区划计划分配巡检员
        /// </summary>
        /// <param name="areas"></param>
        /// <returns></returns>
        public ErrorMsg AssignAreaPlan(List<PatrolArea> areas)
        {
            try
            {
                // The whole list goes to ComOpr in one call, and one positive count marks the
                // batch as Success.
                return ComOpr.Instance.AssignAreaPlan(areas) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 更新巡检区划计划
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public ErrorMsg UpdateAreaPlan(PatrolArea area)
        {
            try
            {
                string grid;
                string Linegrid;
                // The grid is recomputed exactly as in CreateAreaPlan: trim the last character,
                // find the cells, pack them big-endian into AreaGrid and derive the boundary.
                string Boundary = area.OriginalArea;
                Boundary = Boundary.Substring(0, Boundary.Length - 1);
                GridOper grido = new GridOper();
                short jg = grido.GetAllGrid_InPoly(Boundary, out grid, out Linegrid);
                if (jg != 1) return ErrorMsg.Failed;     //没有找到网格致返回失败
                string oristring1 = grid;
                string oristring = oristring1;//该段与海分支做修改
                string[] grids = oristring.Split('|');

                int[] array = new int[grids.Length * 2];
                for (int i = 0; i <= grids.Length - 1; i++)
                {
                    string[] zxe = grids[i].Split(',');
                    array[i * 2] = System.Convert.ToInt32(zxe[0]);
                    array[i * 2 + 1] = System.Convert.ToInt32(zxe[1]);
                }
                byte[] buf = new byte[array.Length * 4];
                System.Buffer.BlockCopy(array, 0, buf, 0, buf.Length);
                for (int i = 0; i <= buf.Length - 1; i += 4)
                {
                    byte pid = buf[i];
                    byte nid = buf[i + 1];
                    buf[i] = buf[i + 3];
                    buf[i + 3] = pid;
                    buf[i + 1] = buf[i + 2];
                    buf[i + 2] = nid;
                }
                area.AreaGrid = buf;
                string ReJson = "";
                string Broud = "";
                string dd = grido.ReturnGridStrD(buf);
                short de = grido.GetGrid_Broud(dd.Substring(0, dd.Length - 1), out ReJson, out Broud);
                area.AreaBoundary = ReJson;//经纬度轮廓线边界
                // Broud is stored as returned, without the scaling by 100 that CreateAreaPlan
                // applies, so the numbers here are 1/100 of what CreateAreaPlan stores for the
                // same boundary.
                area.CircumRectangle = Broud;
                return ComOpr.Instance.UpdateAreaPlan(area) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 删除巡检区划计划
        /// </summary>
        /// <param name="areaIDs"></param>
        /// <returns></returns>
        public ErrorMsg DeleteAreaPlan(List<int> areaIDs)
        {
            int count = 0;
            try
            {
                // The IDs go to ComOpr in one call; a positive count is Success.
                return (count = ComOpr.Instance.DeleteAreaPlan(areaIDs)) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }
        #endregion

        /// <summary>
        /// 获取巡检异常
        /// </summary>
        /// <param name="abnormities"></param>
        /// <param name="abType"></param>
        /// <returns></returns>
        public ErrorMsg GetAbnormities(out List<PatrolAbnormity> abnormities, string abType, DateTime endTime)
        {
            abnormities = null;
            try
            {
                // abType and endTime are passed to ComOpr unchanged; an empty list is ErrorUnKnow,
                // a null one DBOperError.
                return (abnormities = ComOpr.Instance.GetAbnormities(abType, endTime)).Count > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 删除巡检异常
        /// </summary>
        /// <param name="abID"></param>
        /// <returns></returns>
        public ErrorMsg DeleteAbnormity(int abID)
        {
            int count = 0;
            try
            {
                // Positive count means Success; zero is ErrorUnKnow, an exception DBOperError.
                return (count = ComOpr.Instance.DeleteAbnormity(abID)) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 处理巡检异常
        /// </summary>
        /// <param name="abnormity"></param>
        /// <returns></returns>
        public ErrorMsg ManageAbnormity(PatrolAbnormity abnormity)
        {
            int count = 0;
            try
            {
                // Same count rule as DeleteAbnormity, for the updated abnormity record.
                return (count = ComOpr.Instance.ManageAbnormity(abnormity)) > 0 ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
            }
            catch
            {
                return ErrorMsg.DBOperError;
            }
        }

        /// <summary>
        /// 指定时间段，获取所有巡检人的巡检轨迹统计
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="statistics"></param>
        /// <returns></returns>
        public ErrorMsg GetPatrolManStatistics(DateTime start, DateTime end, out List<PatrolManStatistics> statistics)
        {
            // No try block and no empty check: a null list is ErrorUnKnow, an empty list is
            // Success, and exceptions reach the caller.
            statistics = ComOpr.Instance.GetPatrolManStatistics(start, end);
            return statistics != null ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
        }

        /// <summary>
        /// 巡检员点删除后得提交处理
        /// </summary>
        /// <param name="patrolerID"></param>
        /// <param name="points"></param>
        /// <returns></returns>
        public ErrorMsg CommitTraceDelete(int patrolerID, List<TracePoint> points)
        {
            // The bool from CommitTraceDelete maps straight to Success or ErrorUnKnow; exceptions
            // are not caught here.
            return ComOpr.Instance.CommitTraceDelete(patrolerID, points) ? ErrorMsg.Success : ErrorMsg.ErrorUnKnow;
        }
    }

}
