using Robot;
using Robot.Config;
using System.Web.Script.Serialization;
using System.Runtime;
using LS.WebAppBuilderForSL.Utility;
using TelnoDex.TelneniaDatabase;

/// <summary>
/// 节假日数据类
/// </summary>

namespace TelnoDex
{
    public class Holiday
    {
        /// <summary>
        /// Both fields are plain strings and start empty. How date is formatted, and which values
        /// of holiday mean a holiday, is decided by the code that reads them.
        /// </summary>
        public Holiday()
        {
            date = "";
            holiday = "";
        }
        /// <summary>
        /// 日期
        /// </summary>
        public string date { get; set; }

        /// <summary>
        /// 是否节假日
        /// </summary>
        public string holiday { get; set; }
    }
}


namespace TelnoDex
{
    /// <summary>
    /// 循环相关数据结构
    /// </summary>
    public class CycleDetailInfo
    {
        /// <summary>
        /// The period, unit and frequency are strings, so callers parse them themselves. isExist is
        /// the only int status here.
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 循环名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 循环期限
        /// </summary>
        public string CycleLen { get; set; }
        /// <summary>
        /// 循环单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 循环频率
        /// </summary>
        public string Frequency { get; set; }
        /// <summary>
        /// 是否存在
        /// </summary>
        public int isExist { get; set; }
        /// <summary>
        /// 巡查时间
        /// </summary>
        public string Patrol { get; set; }
        /// <summary>
        /// 养护周期
        /// </summary>
        public string Maintenance { get; set; }


    }
}
