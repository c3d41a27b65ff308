/*
 * Serves menu reminder counts over WCF REST. For a user and a subsystem it builds the user's menu
 * tree and matches each leaf against a notification module table read from
 * NotificationModules.xml, returning one TipMessage per matched leaf. The subsystem selects both
 * the XML table and the 所属系统 value used in the 工单用户工单数量缓存表 cache table. A leaf's count comes from
 * the cache rows preloaded into menuTB when its configured class also implements the write-cache
 * interface; otherwise the count is queried live through an INewTaskNotification created by
 * reflection from the DLL and Class columns. WriteCacheNotification drives the same configured
 * classes to fill the cache, ReadCacheNotification returns cached rows directly, and
 * UpdateMenuTipData resets one menu's count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ComponentModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using RalveNia.DAL.Common_Model.Security;
using RalveNia.DAL.Common_DatabaseDAL;
using System.Data;
using Robot;
using CityServer.Lawer;
using System.IO;
using System.Reflection;
using CityServer.LogManager;

namespace AldeLia
{
    /// <summary>
    /// 新任务提示接口REST 
    /// </summary>
    [ServiceContract]
    public class NewNotificationREST
    {
        /// <summary>
        /// Subsystem table name chosen by GetMyNotifications. [ThreadStatic] gives each thread its
        /// own copy, so requests running on different threads do not overwrite each other's choice.
        /// </summary>
        [ThreadStatic]
        private static string table = "";
        //菜单数量缓存表
        [ThreadStatic]
        private static DataTable menuTB = new DataTable();

        /// <summary>
        /// 获取新任务提示信息
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="subSystem">产品类型</param>
        /// <param name="tag">固拉模式使用的过程名</param>
        /// <returns>菜单信息</returns>
        [OperationContract]
        [Description("产品菜单提醒 1.0版本")]
        [WebGet]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.CheckSoftToken)]
        public ResultData<TipMessage> GetMyNotifications(int userID, string subSystem, string tag = "")
        {
            ResultData<TipMessage> data = new ResultData<TipMessage>();
            string err = "";
            //更新数据库中用户的信息，离线再登陆时，需要重新getalldata
            updateLastGetMyNotificationsTime(userID);
            try
            {
                // Only UserID is filled in. The object and subsystem are handed to
                // GetUserMenuList, and userObj.menuList is read back afterwards.
                UserObject userObj = new UserObject() { userInfo = new UserInfo() { UserID = userID.ToString()} };
                new Security().GetUserMenuList(userObj, subSystem);
                // Duplicates by menuID are removed at every level before the tree is walked, so a
                // menu listed twice yields only one TipMessage.
                userObj.menuList = GetUniqueMenuList(userObj.menuList);

                //通过缓存表返回通知数
                switch (subSystem)
                {
                    // Maps the client's subsystem to a module table name. For example, "webgis4"
                    // gives WebGISModule, and any unlisted value falls to WebBizModule just like
                    // the three named business systems. The chosen name picks the XML table and
                    // also filters 所属系统 in the cache query.
                    case "手持系统":
                        table = "MobileModule";
                        break;
                    case "webgis":
                    case "webgis4":
                        table = "WebGISModule";
                        break;
                    case "webgis5":
                        table = "WebGIS5Module";
                        break;
                    case "dispatch":
                        table = "DispatchModule";
                        break;
                    case "drainage":
                        table = "DrainageModule";
                        break;
                    case "工程管理":
                    case "业务系统":
                    case "巡检系统":
                        table = "WebBizModule";
                        break;
                    default:
                        table = "WebBizModule";
                        break;
                }

                DataSet ds = new DataSet();
                // Default project folder name, used when the 项目名称 dictionary lookup throws or
                // returns a blank value.
                string projectName = "市政产品";
                try
                {
                    projectName = DBTool.ToString(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("项目名称"));
                }
                catch
                {
                    projectName = "市政产品";
                }
                if (string.IsNullOrWhiteSpace(projectName))
                {
                    projectName = "市政产品";
                }
                // A project-specific NotificationModules.xml wins; if it is absent, the shared
                // copy under ConfCenterCityInterface is read. ReadXml throws when that file is
                // missing too, which lands in the outer catch with code -400.
                string filePath = EnvironmentTool.RootPath + "\\ConfCenter\\Projects\\" + projectName + "\\通知配置\\NotificationModules.xml";
                if (!File.Exists(filePath))
                {
                    filePath = EnvironmentTool.ConfCenterCityInterface + "Conf\\AldeLia\\NotificationModules.xml";
                }
                ds.ReadXml(filePath);
                //读取用户的菜单数量缓存
                menuTB = new DataTable();
                // menuTB is reset just above, so a call never sees rows left on this thread by an
                // earlier request. When the cache table does not exist, menuTB stays empty and
                // every leaf falls through to the live query in AddTipMessage.
                if (DatabaseHelper.Instance.ExistTable("工单用户工单数量缓存表", ref err))
                {
                    // Loads this user's cached rows plus shared rows whose 用户ID is '0', empty or
                    // null. For example, table WebBizModule and user 12 select rows with 所属系统 =
                    // 'WebBizModule' for user '12' together with the shared ones.
                    string sql = "\r\n                                select * from 工单用户工单数量缓存表 where 所属系统 = '{0}' and 用户ID = '{1}'\r\n                                union all\r\n                                select * from 工单用户工单数量缓存表 where 所属系统 = '{0}' and (用户ID = '0' or 用户ID = '' or 用户ID is null)";
                    sql = string.Format(sql, table, userID);
                    menuTB = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
                }
                //1.0版本只提示工单数量
                DataTable dt = ds.Tables[table];
                
                    // dt is null when the XML has no table of that name. This only throws here
                    // when the menu list is empty, and the catch below turns that into -401
                    // carrying the exception message.
                    try
                    {
                        if (userObj.menuList == null)
                            userObj.menuList = new List<MenuNode>();
                        // With no permitted menus, the XML rows themselves become the tree: each
                        // row's Parent becomes a top node and its Name a child under it. For
                        // example, rows (P1,N1), (P1,N2), (P2,N3) give P1[N1,N2] and P2[N3].
                        if (userObj.menuList.Count == 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                bool isok = false;
                                for (int j = 0; j < userObj.menuList.Count; j++)
                                {
                                    if (userObj.menuList[j].menuName == dt.Rows[i]["Parent"].ToString())
                                    {
                                        isok = true;
                                        if (userObj.menuList[j].children == null)
                                            userObj.menuList[j].children = new List<MenuNode>();
                                        MenuNode my = new MenuNode();
                                        my.menuName = dt.Rows[i]["Name"].ToString();
                                        userObj.menuList[j].children.Add(my);
                                    }
                                }
                                if (!isok)//作为父节点添加
                                {
                                    MenuNode addnode = new MenuNode();
                                    addnode.menuName = dt.Rows[i]["Parent"].ToString();
                                    addnode.children = new List<MenuNode>();
                                    MenuNode my = new MenuNode();
                                    my.menuName = dt.Rows[i]["Name"].ToString();
                                    addnode.children.Add(my);
                                    userObj.menuList.Add(addnode);
                                }
                            }

                            // Reached only when the XML table has no rows either, so there is
                            // nothing to report.
                            if (userObj.menuList.Count <= 0)
                            {
                                data.ResultCode = -401;
                                data.ResultMessage = "获取用户权限菜单失败";
                                return data;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        data.ResultCode = -401;
                        data.ResultMessage = ex.Message;
                        return data;
                    }

                // A nameless root wraps the top-level menus. AddTipMessage receives pNode null for
                // this root and simply descends into its children.
                MenuNode node = new MenuNode() { children = userObj.menuList };
                //处理菜单
                AddTipMessage(userID, tag, data, null, node, dt);

                // Success is reported even when no leaf matched; DataList is then empty.
                data.ResultCode = 200;
                data.ResultMessage = "获取新任务通知成功";
            }
            catch (Exception)
            {
                // Any other failure, such as a missing or unreadable XML file, ends with code
                // -400.
                data.ResultCode = -400;
                data.ResultMessage = "获取新任务通知异常";
            }
            return data;
        }

        /// <summary>
        /// 获取唯一的菜单
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns> 
        public List<MenuNode> GetUniqueMenuList(List<MenuNode> nodes)
        {
            List<MenuNode> lst = new List<MenuNode>();
            // A null list yields an empty list rather than null.
            if (nodes == null) return lst;
            // Keeps the first node for each menuID at this level and drops later ones; for
            // example, [A(1), B(2), A2(1)] becomes [A, B]. Children of kept nodes are deduplicated
            // recursively and written back into those same nodes, so the input tree is changed in
            // place. Children of dropped duplicates are discarded.
            foreach (MenuNode mn in nodes)
            {
                bool exist = lst.Exists((MenuNode item) => item.menuID == mn.menuID);
                //判断当前菜单是否已经存在
                if (exist == false)
                {
                    lst.Add(mn);
                    if (mn.children != null)
                        mn.children = GetUniqueMenuList(mn.children);
                }
            }
            return lst;
        }

        /// <summary>
        /// 临时接口：新消息提醒专用写缓存表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [Description("产品菜单提醒 2.0版本 写缓存表接口 WriteCache")]
        [WebGet]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.CheckSoftToken)]
        public StatusEx WriteCacheNotification()
        {
            // errmsg and statusCode are never changed below, so the call always reports "0000"
            // with an empty message, whatever happened to individual rows.
            string errmsg = "";
            string statusCode = "0000";
            StatusEx sx = new StatusEx();

            //获取 菜单通知枚举表
            DataSet ds = new DataSet();
            string projectName = "市政产品";
            try
            {
                projectName = DBTool.ToString(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("项目名称"));
            }
            catch
            {
                projectName = "市政产品";
            }
            if (string.IsNullOrWhiteSpace(projectName))
            {
                projectName = "市政产品";
            }
            string filePath = EnvironmentTool.RootPath + "\\ConfCenter\\Projects\\" + projectName + "\\通知配置\\NotificationModules.xml";
            if (!File.Exists(filePath))
            {
                filePath =  EnvironmentTool.ConfCenterCityInterface + "Conf\\AldeLia\\NotificationModules.xml";
            }
            ds.ReadXml(filePath);
            // Only these three module tables are written. Entries in WebGIS5Module, DispatchModule
            // and DrainageModule are read by GetMyNotifications but are not cached here.
            string[] arrSysname = { "MobileModule", "WebBizModule", "WebGISModule" };


            //循环读取表格
            foreach (string sysname in arrSysname)
            {
                DataTable dt = ds.Tables[sysname];

                //如果为空或行数小于1 则跳过
                if (dt == null || dt.Rows.Count < 1)
                    continue;

                //开始获取程序集（ 看是否为缓存节点 ）
                foreach (DataRow drDrls in dt.Rows)
                {
                    // Each row is handled on its own. A missing assembly, a class that cannot be
                    // created, or a failing write only skips that row.
                    try
                    {
                        //1.未获取到程序集则无法继续执行 if not to excute
                        INewTaskWriteCacheNotification newnotify = Assembly.Load(drDrls["DLL"].ToString()).CreateInstance(drDrls["Class"].ToString()) as INewTaskWriteCacheNotification;
                        //2.获取菜单ID
                        int menuID = GetMenuID(drDrls["Name"].ToString());
                        // Rows without a positive menu ID are skipped; the assembly has already
                        // been loaded by this point.
                        if (menuID <= 0)
                            continue;
                        // The cast yields null when the configured class does not implement
                        // INewTaskWriteCacheNotification, so read-only classes are passed over
                        // without error.
                        if (newnotify != null)
                        {
                            //所属系统：      sysTag -> sysname
                            //菜单ID：        menuID
                            //菜单的父名称：  parentName
                            //菜单名称：      name ->drDrls["Name"]
                            //描述：          desc -> drDrls["Desc"] 
                            //过程名：        tag ->Tag
                            newnotify.WriteCacheNotification(sysname, menuID, drDrls["Parent"].ToString(), drDrls["Name"].ToString(), drDrls["Desc"].ToString(), drDrls["Tag"].ToString());
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }
            sx.errMsg = errmsg;
            sx.statusCode = statusCode;
            return sx;
        }

        /// <summary>
        /// 临时接口：新消息提醒专用读缓存表
        /// </summary>
        /// <param name="userID">用户ipa</param>
        /// <param name="subSystem">产品名称</param>
        /// <returns>菜单信息</returns>
        [OperationContract]
        [Description("产品菜单提醒 2.0版本 读缓存表接口 ReadCache")]
        [WebGet]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.CheckSoftToken)]
        public ResultData<TipMessage> ReadCacheNotification(int userID, string subSystem)
        {
            ResultData<TipMessage> data = new ResultData<TipMessage>();
            int code = 100;
            string desc = "";

            // This local shadows the thread-static field, so this call leaves the field untouched.
            // The mapping is the same as in GetMyNotifications.
            string table = "";
            switch (subSystem)
            {
                case "手持系统":
                    table = "MobileModule";
                    break;
                case "webgis":
                case "webgis4":
                    table = "WebGISModule";
                    break;
                case "webgis5":
                    table = "WebGIS5Module";
                    break;
                case "dispatch":
                    table = "DispatchModule";
                    break;
                case "drainage":
                    table = "DrainageModule";
                    break;
                case "工程管理":
                case "业务系统":
                case "巡检系统":
                    table = "WebBizModule";
                    break;
                default:
                    table = "WebBizModule";
                    break;
            }

            // Unlike the query in GetMyNotifications, shared rows here match only 用户ID '0' or
            // null, not an empty string.
            string sql = "select * from 工单用户工单数量缓存表 where 所属系统 = '{0}' and 用户ID = '{1}'\r\n                              union all\r\n                              select * from 工单用户工单数量缓存表 where 所属系统 = '{0}' and (用户ID = '0' or 用户ID is null)";
            sql = string.Format(sql, table, userID);

            DataTable dt = new DataTable();
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // A null or empty result gives -100. Otherwise code stays 100, and every cached row
            // becomes a TipMessage with no filtering by menu permissions.
            if (dt == null || dt.Rows.Count < 1)
            {
                code = -100;
                desc = "EX3001：无法查询到该用户的菜单提醒信息";
                data.ResultCode = code;
                data.ResultMessage = desc;
                return data;
            }
            foreach (DataRow dr in dt.Rows)
            {
                TipMessage msg = new TipMessage();
                msg.Count = DBTool.ToInt(dr["当前数量"]);
                msg.ModuleName = DBTool.ToString(dr["菜单名称"]);
                msg.ParentName = DBTool.ToString(dr["父菜单名称"]);
                msg.Desc = DBTool.ToString(dr["消息描述"]);
                data.DataList.Add(msg);
            }
            data.ResultCode = code;
            data.ResultMessage = desc;
            return data;
        }

        /// <summary>
        /// 获取菜单ID
        /// </summary>
        /// <param name="name">菜单名称</param>
        /// <returns>菜单ID</returns>
        private static int GetMenuID(string name)
        {
            // Looks up the NodeID whose NODENAME equals the quote-escaped menu name. DBTool.ToInt
            // converts the scalar, and the caller treats values of 0 or below as not found.
            string sql = "select NodeID from dbo.SYSMENUTREE\r\n                            where NODENAME = '{0}'";

            sql = string.Format(sql, EscapeSql(name));

            int menuID = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
            return menuID;
        }
        //工单数量缓存表清零
        public static int UpdateMenuTipData(string sys, string pName, string name)
        {
            // Sets 当前数量 to 0 on every cache row with that system, parent and menu name, for all
            // users at once, and returns the affected row count. For example, if two users hold
            // rows for parent P and menu M, both become 0 and 2 is returned.
            string sql = "update 工单用户工单数量缓存表 set 当前数量 = 0 where 所属系统 = '{0}' and 父菜单名称 = '{1}' and 菜单名称 = '{2}'";
            sql = string.Format(sql, EscapeSql(sys), EscapeSql(pName), EscapeSql(name));
            int r = DatabaseHelper.Instance.ExecuteNonQuery(sql);
            return r;
        }

        /// <summary>
        /// 获取菜单内容
        /// </summary>
        /// <param name="data">菜单数据</param>
        /// <param name="pNode">父菜单</param>
        /// <param name="node">子菜单</param>
        /// <param name="dt">菜单枚举数据</param>
        private static void AddTipMessage(int userID, string tag, ResultData<TipMessage> data, MenuNode pNode, MenuNode node, DataTable dt)
        {
            // Each recursive call has its own try, so a failing leaf loses only its own tip and
            // its siblings are still visited. Only SystemException is caught.
            try
            {
                #region 循环获取
                // Inner nodes only recurse, passing themselves as the parent; only leaves go on to
                // produce a TipMessage.
                if (node.children != null && node.children.Count > 0)
                {
                    foreach (MenuNode mn in node.children)
                        AddTipMessage(userID, tag, data, node, mn, dt);
                    return;
                }
                #endregion

                #region 查找当前表当前行
                //查找当前表当前行
                DataRow dr = null;
                bool isroot = false;
                // Without a module table no leaf can match, so nothing is added.
                if (dt == null)
                {
                    return;
                }
                // A leaf matches the first row whose Name equals its own name and whose Parent
                // equals its parent's name. A non-blank Root cell makes RootName come from
                // pNode.GetRootNode().
                foreach (DataRow row in dt.Rows)
                {
                    string nName = DBTool.ToString(row["Name"]);
                    string pName = DBTool.ToString(row["Parent"]);
                    string rName = "";
                    if (dt.Columns.Contains("Root"))
                        rName = DBTool.ToString(row["Root"]);
                    if (nName == node.menuName && pName == pNode.menuName)
                    {
                        dr = row;
                        isroot = string.IsNullOrWhiteSpace(rName) ? false : true;
                        break;
                    }
                }
                // Leaves not listed in the module table produce no tip. From here on, the optional
                // columns Desc, VoiceRule, AudioTipFileName and CallBackMsg default to empty
                // strings when the table lacks them.
                if (dr == null)
                    return;
                #endregion

                #region 获取请求菜单
                //新增菜单服务信息
                string menuParam = "";
                // The segment after the first '?' (or, when there is no '?', after the first '|')
                // becomes the menu parameters. For example, url "page.aspx?a=1&b=2" gives
                // MenuParamArr ["a=1","b=2"]. A null url throws, and since that is a
                // SystemException, this leaf's tip is dropped.
                if (node.url.Contains("?"))
                {
                    menuParam = node.url.Split(new char[] { '?' })[1];
                }
                else if (node.url.Contains("|"))
                {
                    menuParam = node.url.Split(new char[] { '|' })[1];
                }

                #endregion

                #region 获取新消息内容
                //获取新消息内容
                TipMessage ti = new TipMessage()
                {
                    ParentName = pNode.menuName,
                    ModuleName = node.menuName,
                    RootName = isroot ? pNode.GetRootNode().menuName : "",
                    Desc = dt.Columns.Contains("Desc") ? System.Convert.ToString(dr["Desc"]) : "",
                    VoiceRule = dt.Columns.Contains("VoiceRule") ? System.Convert.ToString(dr["VoiceRule"]) : "",
                    AudioTipFileName = dt.Columns.Contains("AudioTipFileName") ? System.Convert.ToString(dr["AudioTipFileName"]) : "",
                    CallBackMsg = dt.Columns.Contains("CallBackMsg") ? System.Convert.ToString(dr["CallBackMsg"]) : "",

                    MenuParamArr = !string.IsNullOrWhiteSpace(menuParam) ? menuParam.Split(new char[] { '&' }) : new string[] { } //菜单参数

                };

                #endregion

                #region 获取消息执行过程
                // A non-blank Tag cell replaces the tag passed by the caller and is marked as
                // configured; otherwise the request's tag is kept.
                bool isConfigTag = false;
                if (dt.Columns.Contains("Tag"))//xml已被修改为从工单属性拿过程
                {
                    string processName = System.Convert.ToString(dr["Tag"]);
                    if (!string.IsNullOrWhiteSpace(processName))
                    {
                        tag = processName;
                        isConfigTag = true;
                    }
                }
                #endregion

                #region 读缓存表
                // The same DLL/Class pair is created twice, once for each interface, and either
                // cast is null when the class lacks that interface. A failing Assembly.Load or
                // CreateInstance throws and skips this leaf.
                INewTaskWriteCacheNotification newnotifyWrite = Assembly.Load(dr["DLL"].ToString()).CreateInstance(dr["Class"].ToString()) as INewTaskWriteCacheNotification;
                INewTaskNotification newnotifyRead = Assembly.Load(dr["DLL"].ToString()).CreateInstance(dr["Class"].ToString()) as INewTaskNotification;
                bool isCacheSuccess = false;
                // The cache is used only for classes that also implement the write interface, and
                // only when menuTB has rows. The first row in menuTB with the same parent and menu
                // name supplies Count and sets Mode to ReadCache.
                if (newnotifyWrite != null && menuTB.Rows.Count > 0)
                {
                    //ReadCache：从缓存表中读消息提醒
                    foreach (DataRow drTB in menuTB.Rows)
                    {
                        if (ti.ParentName == drTB["父菜单名称"].ToString() && ti.ModuleName == drTB["菜单名称"].ToString())
                        {
                            ti.Count = DBTool.ToInt(drTB["当前数量"]);
                            ti.Mode = "ReadCache";
                            isCacheSuccess = true;//不需要到下面直接取实时的查询方法
                            break;
                        }
                    }
                }
                #endregion
                // Falls back to a live query when no cache row matched. An SQLNotification gets an
                // empty tag unless the XML Tag supplied one, so a tag taken from the request is
                // never run as SQL text; other readers get whichever tag is in effect.
                if (!isCacheSuccess && newnotifyRead != null)
                {
                    //工单在线查询统计时，加入时间监控
                    DateTime time = DateTime.Now;
                    //SQL语句只取自菜单通知配置
                    string readTag = (newnotifyRead is SQLNotification && !isConfigTag) ? "" : tag;
                    newnotifyRead.GetMyNotification(userID, readTag, ti);
                    ti.Mode = "OnlineGet";
                    ti.Client = node.visible;   //读缓存表不成功时提供的客户端提醒值
                    // second holds milliseconds, so lookups slower than three seconds are logged
                    // under the module name.
                    double second = (DateTime.Now - time).TotalMilliseconds;
                    if (second > 3000)
                    {
                        //第一个参数表示统计日期，不是执行的时间；type只统计"提醒"时间
                        Logger.Append(DateTime.Now, ti.ModuleName, "GetMyNotification", second, "提醒", "", DBTool.GetClientIP());
                    }
                }

                // Every matched leaf is added, even if neither the cache nor a reader set its
                // Count.
                data.DataList.Add(ti);
            }
            catch (SystemException)
            {
                //继续执行吧
            }

        }

        /// <summary>
        /// 数据库获取
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="tip">用户提示消息</param>
        /// <returns>存在Tip信息则返回Tip信息，否则返回false</returns>
        private static bool SetMenuTipCount(int userId, TipMessage tip)
        {
            string err = "";

            //使用缓存后需通过缓存查询：格式表结构未变
            string sql = "select * from 工单用户工单数量缓存表 where 所属系统 = '{0}' and 父菜单名称 = '{1}' and 菜单名称 = '{2}' and 用户ID = '{3}'\r\n                              union all\r\n                              select * from 工单用户工单数量缓存表 where 所属系统 = '{0}' and 父菜单名称 = '{1}' and 菜单名称 = '{2}' and (用户ID = '0' or 用户ID is null)";
            sql = string.Format(sql, new object[] { table, EscapeSql(tip.ParentName), EscapeSql(tip.ModuleName), userId });
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);

            if (dt == null || dt.Rows.Count < 1 || err != "")
                return false;

            tip.Count = DBTool.ToInt(dt.Rows[0]["当前数量"]);
            return true;
        }

        /// <summary>
        /// Records the poll time and marks the user online in CIV_MOBILE_SINGLE_LOGIN, but only
        /// when the IsSingleLogin mobile dictionary value is exactly "1". Every error is swallowed.
        /// </summary>
        private void updateLastGetMyNotificationsTime(int userID)
        {
            try
            {
                //是否开启单点登录策略开关
                string strIsSingleLogin = VelmeTec.Module.MobileDictCacheManeger.INSTANCE.GetMobileDictValueByName("IsSingleLogin");
                if (!"1".Equals(strIsSingleLogin)) return;
                
                // DateTime.Now.ToString() writes the time in the server's current culture format.
                string sql = string.Format("update CIV_MOBILE_SINGLE_LOGIN set LastGetNotificationTime = '{0}',isOnline = 1 WHERE UserID= '{1}'", 
                                           DateTime.Now.ToString(),        //0
                                           userID);                        //1
                DatabaseHelper.Instance.ExecuteDataTable(sql);

            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 获取手持相关的字典表的值
        /// </summary>
        /// <param name="dictName">字典名称</param>
        /// <returns>字典的值</returns>
        private static string GetMobileDictValueByName(string dictName)
        {
            string sqlFormat = "SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE NODENAME = '{0}' AND PARENTID IN(SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '手持参数配置') ORDER BY NODEID";
            object ret = DatabaseHelper.Instance.ExecuteScalar(string.Format(sqlFormat, EscapeSql(dictName)));
            return ret == null ? string.Empty : Convert.ToString(ret).Trim();
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so a value stays inside its quoted SQL literal; for example,
            // a'b becomes a''b. Null passes through as null, which string.Format renders as empty.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
