/*
 * Row shapes for report forms: alarm entries, construction-progress items and area water-use
 * analysis rows, plus an empty internal class.
 */
namespace CityServer.DMA2.Model
{
    /// <summary>
    /// Has no members and no access modifier, so it is internal to this assembly.
    /// </summary>
    class FormModal
    {
    }
    public class AlarmForm
    {
        public string areaName;
        public string alarmTime;
        public string threshold;
        public string alarmValue;
        public string alarmType;
    }
    /// <summary>
    /// 建设进度
    /// </summary>
    public class ConstructItem
    {
        public string id;
        public string areaName;
        public string completionStatus;
        public int userNum;
        public double dutyPerson;
        public double pipeLength;
        public string linkFlowDes;
        public string linkPressDes;
        public int childNum;
    }

    /// <summary>
    /// 分区用水分析
    /// </summary>
    public class AreaWaterAnalysisForm
    {
        /// <summary>
        /// These Chinese identifiers are the member names, so renaming them changes any name-based
        /// output or mapping.
        /// </summary>
        public string 时间;
        public string 分区供水量;
        public string 供进水比;
        public string 进水合计;
        public string 出水合计;
    }
}
