/*
 * Pairs a customer ID with a meter-group number for an update; both start as empty strings rather
 * than null.
 */
namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 抄表册更新信息实体
    /// </summary>
    public class MeterGroupFormUpdateInfo
    {
        public MeterGroupFormUpdateInfo()
        {
            CustomerID = "";
            MeterGroupNo = "";
        }

        public string CustomerID { get; set; }
        public string MeterGroupNo { get; set; }
    }
}
