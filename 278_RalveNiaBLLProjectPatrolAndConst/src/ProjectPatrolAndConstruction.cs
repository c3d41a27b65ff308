/*
 * Acts as a static business-logic layer that forwards almost every call to one data-access object,
 * which the factory creates once when the class is first used. Most methods return that object's
 * result unchanged. GetDepartWithUsers is the one that combines steps. It takes code-to-name pairs
 * from GetAllDepartmentList, which reads FLOW_GROUPS directly through the business database
 * helper. For each code it then asks the data-access object for users of the given type and keeps
 * only the groups that have users.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.DALFactory;
using RalveNia.DAL.Model;
using System.Collections;

namespace RalveNia.BLL.ProjectPatrolAndConstruction
{
    /// <summary>
    /// 项目巡查施工情况 业务逻辑层
    /// </summary>
    public static class ProjectPatrolAndConstruction
    {
         //得到数据访问类的一个实例
        private readonly static RalveNia.DAL.IDAL.IProjectPatrolAndConstruction dal = RalveNia.DAL.DALFactory.DataAccess.CreateProjectPatrolAndConstruction();
        /// <summary>
        /// 根据人员Id查询 该人员应查看的 工程列表。
        /// 先查看人员Id是否为质量监督对象，若是，则查询该监督人员所属的工程；
        /// 若不是，则查询该人员所属的工程。
        /// dal.QueryProjectNameList(userId) 这里返回的projectFolderName为工程编码。工程列表中，displayee应为工程名称，value为工程编码。
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static List<ProjectDictionary> QueryProjectNameList(string userId)
        {
            // No branching happens here; userId goes through unchanged and the caller gets exactly
            // the list the data-access object returns.
            return dal.QueryProjectNameList(userId);
        }

        /// <summary>
        /// Each of the three insert methods passes its model object straight through and returns
        /// the Rnt result without inspecting it or checking the input first.
        /// </summary>
        public static Rnt InsertProjectPatrolInfo(ProjectPatrolByMobile pp)
        {
            return dal.InsertProjectPatrolInfo(pp);
        }
        public static Rnt InsertConstructionInfo(ConstructLog cl)
        {
            return dal.InsertConstructionInfo(cl);
        }
        public static Rnt InsertSuperviseInfo(SuperviseLog sl)
        {
            return dal.InsertSuperviseInfo(sl);
        }

        /// <summary>
        /// 该方法主要返回角色信息列表，这个列表目前要求包含两类信息，一个是 施工单位，一个是质量监督对象
        /// </summary>
        /// <returns></returns>
        public static List<Role> GetRoleList()
        {
            return dal.GetRoleList();

        }

        /// <summary>
        /// 该方法主要根据角色Code返回该角色下所有用户信息列表。该列表中的ouID应为 市局按部门形式存在，区局深一层按施工单位存在，这样区分开比较方便。然后信息中应包含
        /// coding对应项目文件夹名称，这样一来，在ProjectPatrolByMobile对象中需要增加coding对象
        /// </summary>
        /// <param name="roleCode"></param>
        /// <returns></returns>
        public static List<ConstructionUser> GetUserList(string roleCode)
        {
            return dal.GetUserList(roleCode);
        }

        /// <summary>
        /// 这个方法是添加施工单位，这里面需要传入的参数有用户Id，施工单位Code（对应项目的Coding即文件夹名称），以及该用户的类型。
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="coding"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Rnt AddConstructionMan(string userId, string coding, string type)
        {
            return dal.AddConstructionMan(userId, coding, type);
        }

        /// <summary>
        /// All five arguments, including the login password, are forwarded exactly as received;
        /// nothing is checked or transformed at this layer.
        /// </summary>
        public static Rnt AddSupOrConsMan(string ouID, string name, string loginName, string loginPwd, string type)
        {
            return dal.AddSupOrConsMan(ouID, name, loginName, loginPwd, type);
        }

        /// <summary>
        /// 这个方法是删除施工单位，传入的参数有用户Id
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static Rnt DelConstructionMan(string userId)
        {
            return dal.DelConstructionMan(userId);
        }

        /// <summary>
        /// 这个方法是查询施工单位列表。传入的参数为查询条件。用户名里包含传入参数的用户名都查询出来，然后包括分页条件
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static QueryContructionManListResult GetConstructionManList(string loginName, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // Paging and sort arguments are not range-checked here, so what pageIndex, pageSize
            // and direction mean is set by the data-access call.
            return dal.GetConstructionManList(loginName, pageIndex, pageSize, sortFields, direction);
        }

        /// <summary>
        /// 这个方法实现废弃施工单位，直接更改用户表的exist字段为false，传入参数为用户Id.这个和删除的区别在与，该项目要求是伪删除，即不在该列表中显示，保留该用户Id不变，
        /// 这样原提交过巡查和监督记录的用户Id还能在列表中显示出来。
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static Rnt SetContructionExist(string userId)
        {
            return dal.SetContructionExist(userId);
        }



        /// <summary>
        /// 根据部门获得各个部门下的施工对象集合
        /// type 1代表施工单位、2代表质量监督对象
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<ConstructionUsers> GetDepartWithUsers(string type)
        {
            List<ConstructionUsers> csUsersList = new List<ConstructionUsers>();

            // Keys are group codes and values are group names. The table is rebuilt on every call,
            // so one call runs the SQL once plus one user query per group.
            Hashtable table = GetAllDepartmentList();

            // Hashtable enumeration order is not defined, so the returned list does not
            // necessarily follow the database row order.
            foreach (string key in table.Keys)
            {
                ConstructionUsers csUser = new ConstructionUsers();
                csUser.departmentCode = key;
                csUser.departmentName = table[key].ToString();
                // The same type value is sent for every group; for example, three groups mean
                // three separate user queries.
                csUser.constructionUserList = dal.QueryConstrctionUser(key,type);
                
                // Groups with no matching users are left out, so if every group is empty the
                // method returns an empty list rather than null. Count would throw if the query
                // returned null.
                if (csUser.constructionUserList.Count > 0)
                    csUsersList.Add(csUser);
            }
            return csUsersList;
        }

        /// <summary>
        /// 获得项目管理单位
        /// </summary>
        /// <returns></returns>
        public static List<ConstructionUser> GetManagerUsers()
        {
            return dal.GetManagerUsers();
        }

        /// <summary>
        /// 获取通知的巡查信息对应的项目
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public static List<ProjectInfo> GetNotifiedPatrolInfoProjectList(string userid)
        {
            return dal.GetNotifiedPatrolInfoProjectList(userid);
        }
        public static List<DepartmentInfo> GetSupOrConDepartmentList(string type)
        {
            return dal.GetSupOrConDepartmentList(type);
            
        }

        //获得所有施工单位
        public static Hashtable GetAllDepartmentList()
        {
            Hashtable table = new Hashtable();
            // Fixed query text with no parameters; it selects only rows whose 类型 column equals 1.
            string sql = "select * from dbo.FLOW_GROUPS t1 where t1.类型 =1 ";

            // Unlike every other method in this class, this one goes to the database helper
            // directly instead of through the data-access object.
            DataTable result = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            foreach (DataRow row in result.Rows)
            {
                // Hashtable.Add throws ArgumentException on a duplicate key, so two rows with the
                // same 编码 value make the whole method fail.
                table.Add(row["编码"].ToString(), row["名称"].ToString());
            }

            // If the query finds no rows, an empty table is returned, and GetDepartWithUsers then
            // returns an empty list.
            return table;


        }
    }
}
