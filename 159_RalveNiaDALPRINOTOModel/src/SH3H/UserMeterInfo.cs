/*
 * Records one meter install or removal operation for a customer: CID, operation code, meter
 * number, barcode, result text and time.
 */
using System;

namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 用户装拆表操作记录信息
    /// </summary>
    public class UserMeterInfo
    {
        public UserMeterInfo()
        {
            CID = "";
            // OperCode starts at -1, and OperTime starts at the creation time.
            OperCode = -1;
            WaterMeterNo = "";
            OperResult = "";
            OperTime = System.DateTime.Now;
            Barcode = "";
        }

        public string CID { get; set; }

        public int OperCode { get; set; }

        public string WaterMeterNo { get; set; }

        public string OperResult { get; set; }

        public DateTime OperTime { get; set; }

        public string Barcode { get; set; }
    }
}
