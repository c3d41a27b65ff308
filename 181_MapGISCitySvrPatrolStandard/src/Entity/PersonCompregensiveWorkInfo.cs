namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 定义单个人员 综合情况 类
    /// </summary>
    public class PersonCompregensiveWorkInfo
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public PersonCompregensiveWorkInfo()
        {
            // Counts and sums here are real ints and doubles starting at 0, unlike most records in
            // this set; only rates, names and cycle columns are text.
            NO = 0;
            stationName = "";
            userName = "";
            // cycle1 to cycle7 are the seven patrol-cycle columns. They are text here, while
            // TmpCondition keeps int counts for the same columns.
            cycle1 = "";
            cycle2 = "";
            cycle3 = "";
            cycle4 = "";
            cycle5 = "";
            cycle6 = "";
            cycle7 = "";
            // The arrival figures come as a triple: arriveNum done, NarriveNum not done,
            // totalarriveNum the total. arriveRate is a text rate derived from them, for example 8
            // done of 10 gives a rate of 80%.
            arriveNum = 0;
            NarriveNum = 0;
            totalarriveNum = 0;
            arriveRate = "";
            // Feedback follows the same pattern as arrivals, with goodfeedbackNum added for the
            // good-feedback rate, for example 3 good of 4 gives 75%.
            feedbackNum = 0;
            NfeedbackNum = 0;
            totalfeedbackNum = 0;
            goodfeedbackNum = 0;
            feedbackRate = "";
            goodfeedbackRate = "";
            // The first two doubles are sums over the whole period; the DaySum pair holds daily
            // averages, for example 40 hours over 5 days gives 8.
            onLineTimeSum = 0.0;
            onLineRoadSum = 0.0;
            onLineTimeDaySum = 0.0;
            onLineRoadDaySum = 0.0;
            reporteventNum = 0;
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int NO { get; set; }

        /// <summary>
        /// 合计用
        /// </summary>
        public int goodfeedbackNum { get; set; }
        /// <summary>
        /// 站室名
        /// </summary>
        public string stationName { get; set; }
        /// <summary>
        /// 人员名"
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 优良率
        /// </summary>
        public string goodfeedbackRate { get; set; }
        /// <summary>
        /// 反馈率
        /// </summary>
        public string feedbackRate { get; set; }
        /// <summary>
        /// 合计
        /// </summary>
        public int totalfeedbackNum { get; set; }
        /// <summary>
        /// 反馈未完成
        /// </summary>
        public int NfeedbackNum { get; set; }
        /// <summary>
        /// 到位率
        /// </summary>
        public string arriveRate { get; set; }
        /// <summary>
        /// 合计
        /// </summary>
        public int totalarriveNum { get; set; }
        /// <summary>
        /// 到位未完成
        /// </summary>
        public int NarriveNum { get; set; }
        /// <summary>
        /// 巡线周期列
        /// </summary>
        public string cycle1 { get; set; }

        /// <summary>
        /// 巡线周期列
        /// </summary>
        public string cycle2 { get; set; }

        /// <summary>
        /// 巡线周期列
        /// </summary>
        public string cycle3 { get; set; }

        /// <summary>
        /// 巡线周期列
        /// </summary>
        public string cycle4 { get; set; }

        /// <summary>
        /// 巡线周期列
        /// </summary>
        public string cycle5 { get; set; }

        /// <summary>
        /// 巡线周期列
        /// </summary>
        public string cycle6 { get; set; }

        /// <summary>
        /// 巡线周期列
        /// </summary>
        public string cycle7 { get; set; }

        /// <summary>
        /// 到位
        /// </summary>
        public int arriveNum { get; set; }

        /// <summary>
        /// 反馈
        /// </summary>
        public int feedbackNum { get; set; }

        /// <summary>
        /// 合计
        /// </summary>
        public double onLineTimeSum { get; set; }
        /// <summary>
        /// 合计
        /// </summary>
        public double onLineRoadSum { get; set; }
        /// <summary>
        /// 日均
        /// </summary>
        public double onLineTimeDaySum { get; set; }
        /// <summary>
        /// 日均
        /// </summary>
        public double onLineRoadDaySum { get; set; }

        /// <summary>
        /// 发现案件
        /// </summary>
        public int reporteventNum { get; set; }
    }

    /// <summary>
    /// 人员综合情况 合计类
    /// </summary>
    public class TmpCondition
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public TmpCondition()
        {
            // This is the totals row: tmpuserName is preset to "合计", so the row labels itself once
            // added to a person list. Each count starts at 0 to be added to.
            tmpstationName = "";
            tmpuserName = "合计";
            tmpcycle1 = 0;
            tmpcycle2 = 0;
            tmpcycle3 = 0;
            tmpcycle4 = 0;
            tmpcycle5 = 0;
            tmpcycle6 = 0;
            tmpcycle7 = 0;
            // totaltmpcycle1 to 7 are kept apart from tmpcycle1 to 7, so that each cycle column
            // can keep both a done count and a total count.
            totaltmpcycle1 = 0;
            totaltmpcycle2 = 0;
            totaltmpcycle3 = 0;
            totaltmpcycle4 = 0;
            totaltmpcycle5 = 0;
            totaltmpcycle6 = 0;
            totaltmpcycle7 = 0;
            tmparriveNum = 0;
            tmpNarriveNum = 0;
            tmptotalarriveNum = 0;
            tmparriveRate = "";
            tmpfeedbackNum = 0;
            tmpNfeedbackNum = 0;
            tmptotalfeedbackNum = 0;
            tmpgoodfeedbackNum = 0;
            tmpfeedbackRate = "";
            tmpgoodfeedbackRate = "";
            tmponLineTimeSum = 0.0;
            tmponLineRoadSum = 0.0;
            tmponLineTimeDaySum = 0.0;
            tmponLineRoadDaySum = 0.0;
            // tmpreportIncidentNum is not set here and stays at its int default of 0, the same
            // start value as tmpreporteventNum.
            tmpreporteventNum = 0;
        }

        /// <summary>
        /// 站室名
        /// </summary>
        public string tmpstationName { get; set; }
        /// <summary>
        /// 人员名
        /// </summary>
        public string tmpuserName { get; set; }
        /// <summary>
        /// 优良率
        /// </summary>
        public string tmpgoodfeedbackRate { get; set; }
        /// <summary>
        /// 反馈率
        /// </summary>
        public string tmpfeedbackRate { get; set; }
        /// <summary>
        /// 反馈合计
        /// </summary>
        public int tmptotalfeedbackNum { get; set; }
        /// <summary>
        /// 优良反馈数
        /// </summary>
        public int tmpgoodfeedbackNum { get; set; }
        /// <summary>
        /// 反馈未完成
        /// </summary>
        public int tmpNfeedbackNum { get; set; }
        /// <summary>
        /// 到位率
        /// </summary>
        public string tmparriveRate { get; set; }
        /// <summary>
        /// 到位合计
        /// </summary>
        public int tmptotalarriveNum { get; set; }
        /// <summary>
        /// 到位未完成
        /// </summary>
        public int tmpNarriveNum { get; set; }
        /// <summary>
        /// 巡线周期列
        /// </summary>
        public int tmpcycle1 { get; set; }
        /// <summary>
        /// 巡线周期列
        /// </summary>
        public int tmpcycle2 { get; set; }
        /// <summary>
        /// 巡线周期列
        /// </summary>
        public int tmpcycle3 { get; set; }
        /// <summary>
        /// 巡线周期列
        /// </summary>
        public int tmpcycle4 { get; set; }
        /// <summary>
        /// 巡线周期列
        /// </summary>
        public int tmpcycle5 { get; set; }
        /// <summary>
        /// 巡线周期列
        /// </summary>
        public int tmpcycle6 { get; set; }
        /// <summary>
        /// 巡线周期列
        /// </summary>
        public int tmpcycle7 { get; set; }
        /// <summary>
        /// 巡线周期列 合计
        /// </summary>
        public int totaltmpcycle1 { get; set; }
        /// <summary>
        /// 巡线周期列 合计
        /// </summary>
        public int totaltmpcycle2 { get; set; }
        /// <summary>
        /// 巡线周期列 合计
        /// </summary>
        public int totaltmpcycle3 { get; set; }
        /// <summary>
        /// 巡线周期列 合计
        /// </summary>
        public int totaltmpcycle4 { get; set; }
        /// <summary>
        /// 巡线周期列 合计
        /// </summary>
        public int totaltmpcycle5 { get; set; }
        /// <summary>
        /// 巡线周期列 合计
        /// </summary>
        public int totaltmpcycle6 { get; set; }
        /// <summary>
        /// 巡线周期列 合计
        /// </summary>
        public int totaltmpcycle7 { get; set; }
        /// <summary>
        /// 案件总数量
        /// </summary>
        public int tmpreportIncidentNum { get; set; }
        /// <summary>
        /// 到位
        /// </summary>
        public int tmparriveNum { get; set; }
        /// <summary>
        /// 反馈
        /// </summary>
        public int tmpfeedbackNum { get; set; }
        /// <summary>
        /// 在线时长合计
        /// </summary>
        public double tmponLineTimeSum { get; set; }
        /// <summary>
        /// 在线里程合计
        /// </summary>
        public double tmponLineRoadSum { get; set; }
        /// <summary>
        /// 日均在线时长
        /// </summary>
        public double tmponLineTimeDaySum { get; set; }
        /// <summary>
        /// 日均在线里程
        /// </summary>
        public double tmponLineRoadDaySum { get; set; }
        /// <summary>
        /// 发现案件
        /// </summary>
        public int tmpreporteventNum { get; set; }
    }
}
