using System.Collections.Generic;
using TelnoDex;

namespace CityServer.RenmeVex
{
    /// <summary>
    /// Monthly patrol summary: per-task rows in infos plus totals and previous-month figures.
    /// </summary>
    public class RegionPatrolMonthly
    {

        /// <summary>
        /// Sets every field so a serialized summary carries no nulls. Sums start empty, while the
        /// averages and rates start as a dash shown when they are not computed.
        /// </summary>
        public RegionPatrolMonthly()
        {
            // Starts with an empty row list so callers can add rows without a null check.
            this.infos = new List<TaskStatisticalMonthly>();
            this.cruxArriveNumSum = "";
            this.eqmentArriveNumSum = "";
            this.feedbackNumSum = "";
            this.cruxTotalNumSum = "";
            this.eqmentTotalNumSum = "";
            this.feedbackTotalNumSum = "";
            this.reportEventNumSum = "";
            // Dash rather than empty string marks an average that could not be worked out, for
            // example with no patrol days.
            this.everyDayRegionTimeNumSum = "—";
            this.everyDayregionMileageNumSum = "—";
            this.everyDayCoverLineLengthNumSum = "—";
            this.cruxRateSum = "—";
            this.feedbackRateSum = "—";
            // Totals start empty, unlike the averages above, so a blank total and a dash average
            // mean different things to the reader.
            this.stayTimeLongSum = "";
            this.regionTimeLongSum = "";
            this.coverLineLengthSum = "";
            this.totalLineLengthSum = "";
            // Coverage rate uses the dash default like the other rates.
            this.coverRateSum = "—";
            // Previous-month figures all start empty.
            this.reportEventNumAge = "";
            this.regionTimeLongAge = "";
            this.everyDayRegionTimeNumAge = "";
            this.regionMileageSumAge = "";
            this.everyDayregionMileageNumAge = "";
            this.coverLineLengthSumAge = "";
            this.totalLineLengthSumAge = "";
            this.everyDayCoverLineLengthNumAge = "";
        }



        /// <summary>
        /// One row per patrol task; never null after construction unless a caller sets it so.
        /// </summary>
        public List<TaskStatisticalMonthly> infos { get; set; }
        /// <summary>
        /// 管网关键点到位数
        /// </summary>
        public string cruxArriveNumSum { get; set; }
        /// <summary>
        /// 设备到位数
        /// </summary>
        public string eqmentArriveNumSum { get; set; }
        /// <summary>
        /// 反馈文件数
        /// </summary>
        public string feedbackNumSum { get; set; }
        /// <summary>
        /// 关键点总数
        /// </summary>
        public string cruxTotalNumSum { get; set; }
        /// <summary>
        /// 设备总数
        /// </summary>
        public string eqmentTotalNumSum { get; set; }
        /// <summary>
        /// 反馈文件总数
        /// </summary>
        public string feedbackTotalNumSum { get; set; }
        /// <summary>
        /// 上报事件总数
        /// </summary>
        public string reportEventNumSum { get; set; }
        /// <summary>
        /// 日均巡查时长
        /// </summary>
        public string everyDayRegionTimeNumSum { get; set; }
        /// <summary>
        /// 日均巡查里程
        /// </summary>
        public string everyDayregionMileageNumSum { get; set; }
        /// <summary>
        /// 日均巡查覆盖次数
        /// </summary>
        public string everyDayCoverLineLengthNumSum { get; set; }
        /// <summary>
        /// 管网关键点到位率
        /// </summary>
        public string cruxRateSum { get; set; }
        /// <summary>
        /// 设备到位率
        /// </summary>
        public string eqmentRateSum { get; set; }
        /// <summary>
        /// 反馈文件报送率
        /// </summary>
        public string feedbackRateSum { get; set; }
        /// <summary>
        /// 实物停留总时长
        /// </summary>
        public string stayTimeLongSum { get; set; }
        /// <summary>
        /// 巡查总时长
        /// </summary>
        public string regionTimeLongSum { get; set; }
        /// <summary>
        /// 巡查总里程
        /// </summary>
        public string regionMileageSum { get; set; }
        /// <summary>
        /// 管线（段）总覆盖长度
        /// </summary>
        public string coverLineLengthSum { get; set; }
        /// <summary>
        /// 管线（段）长度
        /// </summary>
        public string totalLineLengthSum { get; set; }
        /// <summary>
        /// 管线（段）出行覆盖率
        /// </summary>
        public string coverRateSum { get; set; }
        /// <summary>
        /// 上月上报事件总数
        /// </summary>
        public string reportEventNumAge { get; set; }
        /// <summary>
        /// 上月巡查总时长
        /// </summary>
        public string regionTimeLongAge { get; set; }
        /// <summary>
        /// 上月日均巡查时长
        /// </summary>
        public string everyDayRegionTimeNumAge { get; set; }
        /// <summary>
        /// 上月巡查总里程
        /// </summary>
        public string regionMileageSumAge { get; set; }
        /// <summary>
        /// 上月日均巡查里程
        /// </summary>
        public string everyDayregionMileageNumAge { get; set; }
        /// <summary>
        /// 上月管线（段）总覆盖长度
        /// </summary>
        public string coverLineLengthSumAge { get; set; }
        /// <summary>
        /// 上月管线（段）长度
        /// </summary>
        public string totalLineLengthSumAge { get; set; }
        /// <summary>
        /// 上月日均巡查覆盖次数
        /// </summary>
        public string everyDayCoverLineLengthNumAge { get; set; }
    }

    /// <summary>
    /// One patrol task row for the monthly report; every field is text and starts empty.
    /// </summary>
    public class TaskStatisticalMonthly
    {
        /// <summary>
        /// Every field starts as an empty string so a row serializes with no nulls.
        /// </summary>
        public TaskStatisticalMonthly()
        {
            id = "";
            stationName = "";
            userName = "";
            taskName = "";
            startTime = "";
            endTime = "";
            cycle = "";
            equipment = "";
            cruxNum = "";
            equipmentNum = "";
            feedbackNum = "";
            cruxTotalNum = "";
            eqmentTotalNum = "";
            feedbackTotalNum = "";
            cruxArriveRate = "";
            eqmentArriveRate = "";
            feedbackRate = "";
            stayTimeLong = "";
            regionTimeLong = "";
            regionMileage = "";
            coverLineLength = "";
            totalLineLength = "";
            coverRate = "";
            remark = "";
            reportEventNumbe = "";
            everyDayRegionTime = "";
            everyDayregionMileage = "";
            everyDayregionSpeed = "";
            everyDayCoverLineLength = "";
            // Meter-reading fields share this row with the patrol figures and also start empty.
            ZBL = "";
            ZBLPJ = "";
            GXFGLPJ = "";
            GJDDWLPJ = "";
            SSDWLPJ = "";
            ZDF = "";
            PJ = "";
            RJSCPJ = "";
            DDWL = "";
            DDWLPJ = "";
        }
        public string id { get; set; }
        /// <summary>
        /// 营业站
        /// </summary>
        public string stationName { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string taskName { get; set; }
        /// <summary>
        /// 日期开始
        /// </summary>
        public string startTime { get; set; }
        /// <summary>
        /// 日期结束
        /// </summary>
        public string endTime { get; set; }
        /// <summary>
        /// 周期
        /// </summary>
        public string cycle { get; set; }
        /// <summary>
        /// 巡查范围
        /// </summary>
        public string equipment { get; set; }
        /// <summary>
        /// 关键点巡查数
        /// </summary>
        public string cruxNum { get; set; }
        /// <summary>
        /// 设备巡查数
        /// </summary>
        public string equipmentNum { get; set; }
        /// <summary>
        /// 反馈文件数
        /// </summary>
        public string feedbackNum { get; set; }
        /// <summary>
        /// 关键点总数
        /// </summary>
        public string cruxTotalNum { get; set; }
        /// <summary>
        /// 设备总数
        /// </summary>
        public string eqmentTotalNum { get; set; }
        /// <summary>
        /// 反馈文件总数
        /// </summary>
        public string feedbackTotalNum { get; set; }
        /// <summary>
        /// 关键点到位率
        /// </summary>
        public string cruxArriveRate { get; set; }
        /// <summary>
        /// 设备到位率
        /// </summary>
        public string eqmentArriveRate { get; set; }
        /// <summary>
        /// 反馈文件报送率
        /// </summary>
        public string feedbackRate { get; set; }
        /// <summary>
        /// 实物停留时长
        /// </summary>
        public string stayTimeLong { get; set; }
        /// <summary>
        /// 实物巡查时长
        /// </summary>
        public string regionTimeLong { get; set; }
        /// <summary>
        /// 巡查里程
        /// </summary>
        public string regionMileage { get; set; }
        /// <summary>
        /// 管线覆盖长
        /// </summary>
        public string coverLineLength { get; set; }
        /// <summary>
        /// 管线总长
        /// </summary>
        public string totalLineLength { get; set; }
        /// <summary>
        /// 出行覆盖率
        /// </summary>
        public string coverRate { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 上报事件个数
        /// </summary>
        public string reportEventNumbe { get; set; }
        /// <summary>
        /// 日均巡查时长
        /// </summary>
        public string everyDayRegionTime { get; set; }
        /// <summary>
        /// 日均巡查里程
        /// </summary>
        public string everyDayregionMileage { get; set; }
        /// <summary>
        /// 日均巡查速度
        /// </summary>
        public string everyDayregionSpeed { get; set; }
        /// <summary>
        /// 日均巡查覆盖次数
        /// </summary>
        public string everyDayCoverLineLength { get; set; }

        /// <summary>  已下为抄表计算合格率 与巡查统计合并新增的字段
        /// 走表率
        /// </summary>
        public string ZBL { get; set; }
        /// <summary>
        /// 走表率平均
        /// </summary>
        public string ZBLPJ { get; set; }
        /// <summary>
        /// 表访刚完成的用户数与用户总数之比
        /// </summary>
        public string GXFGLPJ { get; set; }
        /// <summary>
        /// 刁顿戴未录入的用户数与用户总数之比
        /// </summary>
        public string GJDDWLPJ { get; set; }
        /// <summary>
        /// 算收的用户数与用户总数之比
        /// </summary>
        public string SSDWLPJ { get; set; }
        /// <summary>
        /// 正读费
        /// </summary>
        public string ZDF { get; set; }
        /// <summary>
        /// 漏读率
        /// </summary>
        public string PJ { get; set; }
        /// <summary>
        /// 人均生产率
        /// </summary>
        public string RJSCPJ { get; set; }
        /// <summary>
        /// 带读表未抄读
        /// </summary>
        public string DDWL { get; set; }
        /// <summary>
        /// 带读表未抄读率
        /// </summary>
        public string DDWLPJ { get; set; }

    }

    /// <summary>
    /// Site supervision record built on the case item base type, with fields named by
    /// abbreviations.
    /// </summary>
    public class CustodyInfo : CaseItem
    {
        /// <summary>
        /// 旁站ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 旁站案卷编号
        /// </summary>
        public string caseNO { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public string QS { get; set; }
        /// <summary>
        /// 申办时间
        /// </summary>
        public string SBSJ { get; set; }
        /// <summary>
        /// 申办人
        /// </summary>
        public string SBR { get; set; }
        /// <summary>
        /// 工程名称
        /// </summary>
        public string GCMC { get; set; }
        /// <summary>
        /// 工程类型
        /// </summary>
        public string GCLX { get; set; }
        /// <summary>
        /// 接合带类型
        /// </summary>
        public string JHLD { get; set; }
        /// <summary>
        /// 通知书上的施工单位
        /// </summary>
        public string TZSFDY { get; set; }
        /// <summary>
        /// 施工单位是否有施工资质
        /// </summary>
        public string SFGWGZ { get; set; }
        /// <summary>
        /// 是否施工交底
        /// </summary>
        public string SFSGJD { get; set; }
        /// <summary>
        /// 影响相邻区的情况
        /// </summary>
        public string BHXYQDQK { get; set; }
        /// <summary>
        /// 监护方案是否交接
        /// </summary>
        public string JHFASFSC { get; set; }
        /// <summary>
        /// 施工班长
        /// </summary>
        public string SBZGS { get; set; }
        /// <summary>
        /// 施工班员数量
        /// </summary>
        public string SBGSS { get; set; }
        /// <summary>
        /// 监护时长
        /// </summary>
        public string JHSC { get; set; }
        /// <summary>
        /// 监护里程
        /// </summary>
        public string JHLC { get; set; }
        /// <summary>
        /// 监护状态
        /// </summary>
        public string JHZT { get; set; }
    }
    /// <summary>
    /// 巡查日志统计查询
    /// </summary>
    public class Stationpeople
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userID { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 营业站
        /// </summary>
        public string stationName { get; set; }
        /// <summary>
        ///自主上报总数
        /// </summary>
        public string selfReporting { get; set; }
        /// <summary>
        ///巡查日志总时长
        /// </summary>
        public string time { get; set; }
        /// <summary>
        ///查询时间起
        /// </summary>
        public string dateFrom { get; set; }
        /// <summary>
        ///查询时间止
        /// </summary>
        public string dateTo { get; set; }
    }
}
