using System;
using Robot;

namespace CityServer.Leak
{
    /// <summary>
    /// The leak detection tasks (CIV_LEAK_TASK) as 181's PatrolOper keeps the patrol tasks: written from
    /// CaseManageOper.DeleteTask's call, on PatrolOper.DeleteTask's form.
    /// </summary>
    public class LeakOper
    {
        /// <summary>
        /// The tasks the condition (an SQL condition the caller builds) selects: deleted when bDelete, else hidden
        /// (IsExist 0). False when none is, or on an error.
        /// </summary>
        public bool DeleteTask(string strCon, bool bDelete = false)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(strCon))
                {
                    return false;
                }
                string strSql = bDelete ? string.Format("delete from CIV_LEAK_TASK where {0}", strCon)
                    : string.Format("update CIV_LEAK_TASK set IsExist = 0 where {0}", strCon);
                return DatabaseHelper.Instance.ExecuteNonQuery(strSql) > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
