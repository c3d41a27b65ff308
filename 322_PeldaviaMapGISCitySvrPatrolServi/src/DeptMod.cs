/*
 * Holds one department's ID, code and name as a serializable object, and each lowercase property
 * reads and writes its private field without checks.
 */
using System;
using System.Web;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    /// <summary>
    /// 查询部门
    /// </summary>
    [Serializable]
    public class DeptMod
    {
        /// <summary>
        /// 部门ID
        /// </summary>
        private int _DeptID;

        /// <summary>
        /// Unset, the ID reads 0 and the code and name read null.
        /// </summary>
        public int deptID
        {
            get { return _DeptID; }
            set { _DeptID = value; }
        }

        /// <summary>
        /// 部门Code
        /// </summary>
        private string _DeptCode;

        public string deptCode
        {
            get { return _DeptCode; }
            set { _DeptCode = value; }
        }

        /// <summary>
        /// 部门名称
        /// </summary>
        private string _DeptName;

        public string deptName
        {
            get { return _DeptName; }
            set { _DeptName = value; }
        }
    }
}
