/*
 * Records the processing result of a work order from dispatch through completion and write-off,
 * covering mission, vehicle, on-site, receipt, execution and satisfaction details.
 */
using System;

namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// The constructor fills every string with "" and every DateTime with DateTime.Now, so a new
    /// instance has no null strings and its six timestamps all sit near its creation time until
    /// set.
    /// </summary>
    public class HotResultInfo
    {
        public HotResultInfo()
        {
            Customserviceid = "";
            Missionbh = "";
            Acceptstation = "";
            // Each DateTime.Now call reads the clock separately, so the default times can differ
            // by a few ticks and cannot be compared for equality to spot unset values.
            Gotime = DateTime.Now;
            Gopeople = "";
            Carinfo = "";
            Cartel = "";
            Arrivaltime = DateTime.Now;
            XCQK = "";
            Receiptlogon = "";
            Receipttime = DateTime.Now;
            Receiptpeople = "";
            Receiptremark = "";
            // Receiptintime, Isintime and Writeoffintime are strings rather than bools, so
            // whatever flag text the caller uses is stored exactly as given.
            Receiptintime = "";
            Checkremark = "";
            Executivedepartment = "";
            Executivepeople = "";
            Executivetype = "";
            Executivecontent = "";
            Occurreason = "";
            Resolvent = "";
            Executiveresult = "";
            Repairtype = "";
            Metertype = "";
            Finishpeople = "";
            Calibre = "";
            Isintime = "";
            Executiveremark = "";
            Executivelogon = "";
            Executivetime = DateTime.Now;
            Finishtime = DateTime.Now;
            Writeoffintime = "";
            Writeofftime = DateTime.Now;
            Satisfaction = "";
            // Hotcl_1 to Hotcl_3 are free string fields, empty by default, and no format is
            // enforced on them here.
            Hotcl_1 = "";
            Hotcl_2 = "";
            Hotcl_3 = "";
        }

        public string Customserviceid { get; set; }
        /// <summary>
        /// Missionbh and Customserviceid are separate string keys, and nothing in this class ties
        /// them together.
        /// </summary>
        public string Missionbh { get; set; }
        public string Acceptstation { get; set; }
        /// <summary>
        /// Gotime, Arrivaltime, Receipttime, Executivetime, Finishtime and Writeofftime are
        /// non-nullable DateTime, so a missing time cannot be null and stays at the constructor's
        /// default.
        /// </summary>
        public DateTime Gotime { get; set; }
        public string Gopeople { get; set; }
        public string Carinfo { get; set; }
        public string Cartel { get; set; }
        public DateTime Arrivaltime { get; set; }
        public string XCQK { get; set; }
        public string Receiptlogon { get; set; }
        public DateTime Receipttime { get; set; }
        public string Receiptpeople { get; set; }
        public string Receiptremark { get; set; }
        public string Receiptintime { get; set; }
        public string Checkremark { get; set; }
        public string Executivedepartment { get; set; }
        public string Executivepeople { get; set; }
        public string Executivetype { get; set; }
        public string Executivecontent { get; set; }
        public string Occurreason { get; set; }
        public string Resolvent { get; set; }
        public string Executiveresult { get; set; }
        public string Repairtype { get; set; }
        public string Metertype { get; set; }
        public string Finishpeople { get; set; }
        public string Calibre { get; set; }
        public string Isintime { get; set; }
        public string Executiveremark { get; set; }
        public string Executivelogon { get; set; }
        public DateTime Executivetime { get; set; }
        public DateTime Finishtime { get; set; }
        public string Writeoffintime { get; set; }
        public DateTime Writeofftime { get; set; }
        public string Satisfaction { get; set; }
        public string Hotcl_1 { get; set; }
        public string Hotcl_2 { get; set; }
        public string Hotcl_3 { get; set; }
    }
}
