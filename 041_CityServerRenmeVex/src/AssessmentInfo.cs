/*
 * Holds one department's assessment results as strings: four groups of three values that, per the
 * class summary, are completion, percentage and score, plus zdf and time. The constructor seeds
 * each of these so an unfilled record reads as zeros.
 */
namespace CityServer.RenmeVex
{
    /// <summary>
    /// 指标考核-完成情况、百分占比、绩效分
    /// </summary>
    public class AssessmentInfo
    {
        public string deptName;
        public string ywwcqk;
        public string ywqz;
        public string ywdf;

        public string fwwcqk;
        public string fwqz;
        public string fwdf;

        public string zhwcqk;
        public string zhqz;
        public string zhdf;

        // V2.0新增字段：重点工作完成情况，权重，得分
        public string zdgzwcqk;
        public string zdgzqz;
        public string zdgzdf;

        public string zdf;
        public string time;

        /// <summary>
        /// Weight fields default to "0%" with a percent sign, unlike the plain "0" elsewhere, so
        /// parsing them needs the sign removed. deptName is left null.
        /// </summary>
        public AssessmentInfo()
        {
            ywwcqk = "0";
            ywqz = "0%";
            ywdf = "0";

            fwwcqk = "0";
            fwqz = "0%";
            fwdf = "0";

            zhwcqk = "0";
            zhqz = "0%";
            zhdf = "0";

            zdgzwcqk = "0";
            zdgzqz = "0%";
            zdgzdf = "0";

            zdf = "0";
            time = "";
        }
    }
}
