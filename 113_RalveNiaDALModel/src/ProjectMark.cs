/*
 * Carries one section record, keyed by ID and ITEMID, in a plain property bag. Names, types and
 * units are strings, the two prices are floats, and the dates are all kept as strings.
 */
namespace RalveNia.DAL.Model
{
    public class ProjectMark
    {
        public int ID { get; set; }
        public string SECTIONNAME { get; set; }
        public int ITEMID { get; set; }
        public string SECTIONTYPE { get; set; }
        public string SECTIONWAY { get; set; }
        public string SECTIONAGENCY { get; set; }
        public string STARTMONAD { get; set; }
        /// <summary>
        /// SECTIONPRICE and AFFIRMPRICE are floats, but COSTRATE is a string, so any rate
        /// calculation needs parsing first.
        /// </summary>
        public float SECTIONPRICE { get; set; }
        public string PUBLICTIME { get; set; }
        public string STARTTIME { get; set; }
        public float AFFIRMPRICE { get; set; }
        public string AFFIRMMONAD { get; set; }
        public string REMARK { get; set; }
        /// <summary>
        /// PROJECTIDLIST is one string, and nothing here defines how ids are separated inside it.
        /// </summary>
        public string PROJECTIDLIST { get; set; }
        public string COSTRATE { get; set; }
        public string HANDLE { get; set; }
        public string SENDER { get; set; }
        public string MARKNOTIFYOUTTIME { get; set; }
        public string CONTRACTSIGNTIME { get; set; }
        public string CONTRACTRECORDTIME { get; set; }
    }
}
