/*
 * Holds one row of the patrolman work report that PersonnelWorkReport fills in. The constructor
 * gives every string field an empty value and every number zero, so any field the report never
 * sets reads as empty or zero rather than null.
 */
namespace CityServer.BravaFen.Model
{
    public class PatrolFromsInfo
    {
        /// <summary>
        /// The counts kept as strings, 到位点数 and 反馈点数, start empty here, but PersonnelWorkReport
        /// always writes "0" or a number into them.
        /// </summary>
        public PatrolFromsInfo()
        {

            分公司 = "";
            巡查员 = "";
            今日上线时间 = "";
            今日下线时间 = "";
            累计在线时长 = 0;
            累计有效时长 = 0;
            累计在线里程 = 0;
            累计有效里程 = 0;
            日均在线时长 = 0;
            日均在线里程 = 0;
            上报事件数 = 0;
            到位点数 = "";
            需到位点数 = 0;
            到位率 = "";
            反馈点数 = "";
            需反馈点数 = 0;
            反馈率 = "";
            上线时间 = "";
            下线时间 = "";
            覆盖管线长度 = "";
            处理事件数 = 0;
            
        }
        /// <summary>
        /// 分公司
        /// </summary>
        public string 分公司;
        /// <summary>
        /// 巡查员
        /// </summary>
        public string 巡查员;
        /// <summary>
        /// 上线时间
        /// </summary>
        public string 今日上线时间;
        /// <summary>
        /// 下线时间
        /// </summary>
        public string 今日下线时间;
        /// <summary>
        /// 在线时长
        /// </summary>
        public double 累计在线时长;
        /// <summary>
        /// Filled from the query column 累计在线时长2, divided by 3600000 and rounded to two places, in
        /// the same way as 累计在线时长.
        /// </summary>
        public double 累计有效时长;
        /// <summary>
        /// 巡线里程
        /// </summary>
        public double 累计在线里程;
        /// <summary>
        /// Filled from 累计在线里程2, divided by 1000000 and rounded to two places.
        /// </summary>
        public double 累计有效里程;
        /// <summary>
        /// 日均时长
        /// </summary>
        public double 日均在线时长;
        /// <summary>
        /// 日均里程
        /// </summary>
        public double 日均在线里程;
        /// <summary>
        /// 上报事件数
        /// </summary>
        public int 上报事件数;
        /// <summary>
        /// 到位点数
        /// </summary>
        public string 到位点数;
        /// <summary>
        /// 需到位点数
        /// </summary>
        public int 需到位点数;
        /// <summary>
        /// 到位率
        /// </summary>
        public string 到位率;
        /// <summary>
        /// 反馈点数量
        /// </summary>
        public string 反馈点数;
        /// <summary>
        /// 需反馈点数
        /// </summary>
        public int 需反馈点数;
        /// <summary>
        /// 反馈率
        /// </summary>
        public string 反馈率;
        /// <summary>
        /// 上线时间
        /// </summary>
        public string 上线时间;
        /// <summary>
        /// 下线时间
        /// </summary>
        public string 下线时间;
        /// <summary>
        /// 覆盖管线长度
        /// </summary>
        public string 覆盖管线长度;
        /// <summary>
        /// The number of distinct cases this patrolman, matched by name, has in the history table
        /// within the range; it is 0 when he has none.
        /// </summary>
        public int 处理事件数;
    }
}
