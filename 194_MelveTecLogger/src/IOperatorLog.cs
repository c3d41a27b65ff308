/*
 * Contract for writing one user operation record to the system database and returning whether it
 * succeeded.
 */
namespace MelveTec.Logger
{
    /// <summary>
    /// 操作日志记录的的接口
    /// </summary>
    public interface IOperatorLog
    {
        bool AddLogToSysDB(int UserGroupCode, string Username, string LogContent, string moduleName);

    }
}
