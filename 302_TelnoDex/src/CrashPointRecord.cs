/*
 * Holds one pipe tie-in record as plain text fields with an integer key. The constructor gives
 * every value a non-null start, so callers can read or concatenate any field without a null check.
 */
using System.Web;

namespace TelnoDex
{
    /// <summary>
    /// 碰头记录
    /// </summary>
    public class CrashPointRecord
    {
        /// <summary>
        /// Sets ID to 0 and all seventeen string properties to the empty string, so an empty string
        /// means the field is not filled yet, not a "no" answer.
        /// </summary>
        public CrashPointRecord()
        {
            ID = 0;
            CaseNO = "";//案卷编号

            CrashSafeMethod = "";//碰口方法与防护措施
            EnvironemntProspect = ""; //地下管线及环境勘查情况
            ErrorRecord = "";//偏差记录

            // Yes/no checks are stored as free text, so nothing here limits them to two values,
            // and each paired report or record is a separate string.
            CrackDetection = "";//裂纹检测  是/否
            CrackDetectionReport = "";//焊口检测报告

            AirTightTest = "";//气密性试验是/否
            FiniteSpaceOxygenTest = "";//受限空间氧浓度检测记录
            DeepPitOxygenTest = "";//深坑爆炸下限检测记录

            GasDetect = "";//燃气泄漏检测   是/否
            DetectRecord = "";//燃气泄漏检测记录

            PressureTest = "";//是否压降测试   是/否
            TestRecord = "";//压降测试记录
            Photos = "";//施工点照片

            CrashPointPosition = "";//碰口位置
            Remark = "";//备注
            RemarkFile = "";//备注文档
        }

        public int ID { get; set; }
        public string CaseNO { get; set; }

        public string CrashSafeMethod { get; set; }
        public string EnvironemntProspect { get; set; }
        public string ErrorRecord { get; set; }

        public string CrackDetection { get; set; }
        public string CrackDetectionReport { get; set; }

        public string AirTightTest { get; set; }
        public string FiniteSpaceOxygenTest { get; set; }
        public string DeepPitOxygenTest { get; set; }

        public string GasDetect { get; set; }
        public string DetectRecord { get; set; }

        public string PressureTest { get; set; }
        public string TestRecord { get; set; }

        public string Photos { get; set; }

        public string CrashPointPosition { get; set; }//碰口位置
        public string Remark { get; set; }
        public string RemarkFile { get; set; }
    }
}
