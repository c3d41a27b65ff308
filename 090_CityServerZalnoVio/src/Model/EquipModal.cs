/*
 * Field-only carriers that AccountOper fills from query rows: EquipModal holds one ledger row, and
 * PatrolTaskModal holds one task and device-point row.
 */
using System.Web;

namespace CityServer.ZalnoVio.Model
{
    public class EquipModal
    {
        public string emType;
        public string emCode;
        public string emName;
        public string waterStation;
        public string address;
        public string status;
        public string modalType;
        /// <summary>
        /// Holds only the date text, cut at the first space.
        /// </summary>
        public string date;
        public string equipXH;
        public string bizName;
    }
    public class PatrolTaskModal
    {
        public string taskNo;
        public string startTime;
        public string endTime;
        public string executor;
        /// <summary>
        /// Set to "已完成" when the point has any feedback row, otherwise "未完成".
        /// </summary>
        public string taskStatus;
        public string waterStation;
        public string equipType;
        public string bizname;
        public string equipPointId;
        public string equipNo;
    }
}
