/*
 * Holds one mobile report row; FetchMobileReportInfos fills it from a CIV_GC_EFFECTEDUSER_SX row
 * through Mapper.CopyToEntity and then sets SN.
 */
namespace IxroTia.Code.Module
{
    public class MobileReportInfo
    {
        /// <summary>
        /// FetchMobileReportInfos overwrites this after the copy with the 1-based position of the
        /// row in the ReportTime-descending result.
        /// </summary>
        public int SN
        {
            get;
            set;
        }

        public int ID
        {
            get;
            set;
        }

        public int UserID
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public string Position
        {
            get;
            set;
        }

        public string ReportTime
        {
            get;
            set;
        }

        public string MeterNo
        {
            get;
            set;
        }

        public int ValveNum
        {
            get;
            set;
        }

        public string ValveList
        {
            get;
            set;
        }
    }
}
