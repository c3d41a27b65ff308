/*
 * Reads and writes FLOW_GROUPMANEGE rows that pair a JiGouYongHuID with a JiGouID under a LeiXing
 * value. Lookups and additions build DAO4FLOW_GROUPMANEGE objects around the IDataBaseHandler
 * given to the constructor. Lookups fill a probe entity and collect the JiGouID of each returned
 * row. Additions ask the DAO for a matching row and save a new one only when none comes back.
 * Removals skip the DAO and run parameterized DELETE statements directly on the handler.
 */
using ZalraVia.Commons.Lang;
using ZalraVia.QuickDataBase;
using MelveTec;
using MelveTec.DataTblCtrlLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveTec.Membership
{
    public class DepartmentDirector
    {
        /// <summary>
        /// Shared by every method: each lookup and addition wraps it in a new DAO, and the removals
        /// execute their SQL on it directly.
        /// </summary>
        private IDataBaseHandler m_handler;
        public DepartmentDirector(IDataBaseHandler handler)
        {
            m_handler = handler;
        }


        //根据用户获取部门
        public List<string> GetDepartmentsByUser(string userId)
        {
            List<string> departments = new List<string>();
            FLOW_GROUPMANEGE _data = new FLOW_GROUPMANEGE();
            // Convert.ToInt32 turns a null id into 0 and throws FormatException for text that is
            // not an integer, before any database call.
            _data.JiGouYongHuID = Convert.ToInt32(userId);
            _data.LeiXing = 0;
            DAO4FLOW_GROUPMANEGE dao = new DAO4FLOW_GROUPMANEGE(_data, m_handler);
            List<FLOW_GROUPMANEGE> list = dao.GetArrayList();
            // A null or empty DAO result leaves departments empty, so callers get an empty list
            // rather than null.
            if (list != null && list.Count > 0)
            {
                foreach (FLOW_GROUPMANEGE item in list)
                {
                    departments.Add(item.JiGouID.ToString ());
                }
            }

            return departments;
        }

        //根据角色获取部门
        public List<string> GetDepartmentsByRole(string RoleId)
        {
            List<string> departments = new List<string>();
            FLOW_GROUPMANEGE _data = new FLOW_GROUPMANEGE();
            _data.JiGouYongHuID = Convert.ToInt32(RoleId);
            // Same query as GetDepartmentsByUser except that LeiXing is 1 here and 0 there.
            _data.LeiXing = 1;
            DAO4FLOW_GROUPMANEGE dao = new DAO4FLOW_GROUPMANEGE(_data, m_handler);
            List<FLOW_GROUPMANEGE> list = dao.GetArrayList();
            if (list != null && list.Count > 0)
            {
                foreach (FLOW_GROUPMANEGE item in list)
                {
                    departments.Add(item.JiGouID.ToString());
                }
            }

            return departments;
        }

        public void AddDirectorUser(string directorId, string RoleId)
        {
            FLOW_GROUPMANEGE _data = new FLOW_GROUPMANEGE();
            _data.JiGouYongHuID = Convert.ToInt32(directorId);
            _data.JiGouID = Convert.ToInt32(RoleId);
            _data.LeiXing = 0;
            DAO4FLOW_GROUPMANEGE dao = new DAO4FLOW_GROUPMANEGE(_data, m_handler);
            // GetOne serves as an existence check: the insert below runs only when it returns
            // null, so a call whose lookup finds the pairing writes nothing.
            FLOW_GROUPMANEGE _temp = dao.GetOne();
            if (_temp == null)
            {
                // A fresh entity repeats the same three values, and SetEntity hands it to the same
                // DAO before Save is chained on the result.
                _temp = new FLOW_GROUPMANEGE();
                _temp.JiGouYongHuID = Convert.ToInt32(directorId);
                _temp.JiGouID = Convert.ToInt32(RoleId);
                _temp.LeiXing = 0;
                dao.SetEntity(_temp).Save();
            }
        }

        //增加人员角色
        public void AddDirectorRole(string directorId, string RoleId)
        {
            FLOW_GROUPMANEGE _data = new FLOW_GROUPMANEGE();
            _data.JiGouYongHuID = Convert.ToInt32(directorId);
            _data.JiGouID = Convert.ToInt32(RoleId);
            // Identical to AddDirectorUser except for LeiXing 1, and AddDirector covers both cases
            // by taking the value as a parameter.
            _data.LeiXing = 1;
            DAO4FLOW_GROUPMANEGE dao = new DAO4FLOW_GROUPMANEGE(_data, m_handler);
            FLOW_GROUPMANEGE _temp = dao.GetOne();
            if (_temp == null)
            {
                _temp = new FLOW_GROUPMANEGE();
                _temp.JiGouYongHuID = Convert.ToInt32(directorId);
                _temp.JiGouID = Convert.ToInt32(RoleId);
                _temp.LeiXing = 1;
                dao.SetEntity(_temp).Save();
            }
        }
        /// <summary>
        /// 按类型增加人员部门
        /// </summary>
        /// <param name="DirectorId">用户ID</param>
        /// <param name="type">类型1角色0组织机构</param>
        /// <param name="RoleId">改变ID</param>
        public void AddDirector(string DirectorId, int type, string RoleId)
        {
            FLOW_GROUPMANEGE _data = new FLOW_GROUPMANEGE();
            _data.JiGouYongHuID = Convert.ToInt32(DirectorId);
            _data.JiGouID = Convert.ToInt32(RoleId);
            // type is stored as given, with no range check.
            _data.LeiXing = type;
            DAO4FLOW_GROUPMANEGE dao = new DAO4FLOW_GROUPMANEGE(_data, m_handler);
            FLOW_GROUPMANEGE _temp = dao.GetOne();
            if (_temp == null)
            {
                _temp = new FLOW_GROUPMANEGE();
                _temp.JiGouYongHuID = Convert.ToInt32(DirectorId);
                _temp.JiGouID = Convert.ToInt32(RoleId);
                _temp.LeiXing = type;
                dao.SetEntity(_temp).Save();
            }
        }
        
        //移除部门用户角色
        public void RemoveDirector(string directorId, int type)
        {
           // Arguments below must follow the order of the ? marks, type first and then directorId,
           // and every row for that pair is deleted whatever its 机构ID.
           string sql = "delete from FLOW_GROUPMANEGE where 类型=? and 机构用户ID=? ";
            
            ParameterizedSQL pasql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql,type,directorId);
            m_handler.ExecuteNonQuery(pasql.SQL, pasql.Parameters);
        }

        public void RemoveDirector(string directorId, int type, string roleID)
        {
            // Narrows the two-argument overload to one pairing by also matching 机构ID, bound third
            // from roleID.
            string sql = "delete from FLOW_GROUPMANEGE where 类型=? and 机构用户ID=? and 机构ID= ?  ";
            
            ParameterizedSQL pasql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql, type, directorId,roleID);
            m_handler.ExecuteNonQuery(pasql.SQL, pasql.Parameters);
        }
    }
}
