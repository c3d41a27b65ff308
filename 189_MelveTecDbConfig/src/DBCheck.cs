using System;
using MelveTec.DBBase;

namespace MelveTec.DbConfig
{
    /// <summary>
    /// Holds no state or behaviour; the constructor takes no arguments and does nothing, so
    /// creating an instance has no effect.
    /// </summary>
    public class DBCheck
    {
        public DBCheck()
        {
        }


    }

    /// <summary>
    /// 数据库升级信息
    /// </summary>
    [Serializable]
    public enum DbUpgradeResult
    {
        /// <summary>
        /// 版本匹配
        /// </summary>
        VersionMatch,

        /// <summary>
        /// 数据库版本落后于当前软件版本
        /// </summary>
        DBNeedUpgrade,

        /// <summary>
        /// 应用程序落后于数据库模版版本
        /// </summary>
        ApplicationNeedUpgrad,

        /// <summary>
        /// 升级成功
        /// </summary>
        UpgradeSuccess,

        /// <summary>
        /// 升级失败
        /// </summary>
        UpgradeFailure
    }

}
