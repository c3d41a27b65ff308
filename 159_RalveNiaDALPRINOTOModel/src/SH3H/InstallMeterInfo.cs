/*
 * Records one meter installation: acceptance number, customer, barcode, meter-group and meter
 * numbers, coordinates, builders, surveyor and survey time.
 */
using System;

namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 装表信息对象
    /// </summary>
    public class InstallMeterInfo
    {
        public InstallMeterInfo()
        {
            AcceptNo = "";
            S_CID = "";
            BarCode = "";
            MeterGroupNo = "";
            WaterMeterNo = "";
            // The coordinates are strings here, unlike the double GISX/GISY in
            // MeterGroupUpdateInfo and MapInfo, so callers must convert them when moving values
            // between those types.
            GISX = "";
            GISY = "";
            GPSX = "";
            GPSY = "";
            Builders = "";
            Surveyor = "";
            // SurveyTime defaults to the creation time.
            SurveyTime = DateTime.Now;
        }

        public string AcceptNo { get; set; }

        public string S_CID { get; set; }

        public string BarCode { get; set; }

        public string MeterGroupNo { get; set; }

        public string WaterMeterNo { get; set; }

        public string GISX { get; set; }

        public string GISY { get; set; }

        public string GPSX { get; set; }

        public string GPSY { get; set; }

        public string Builders { get; set; }

        public string Surveyor { get; set; }

        public DateTime SurveyTime { get; set; }
    }
}
