/*
 * Describes an accepted application as a data contract, so only members marked DataMember are
 * serialized; the constructor gives each string an empty value and both timestamps the local time
 * of creation.
 */
using System;
using System.Runtime.Serialization;
namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// With DataContract on the class, a property added without DataMember is left out of
    /// serialization.
    /// </summary>
    [DataContract]
    public class AcceptedInfo
    {
        public AcceptedInfo()
        {
            this.ApplyNo = "";
            this.CustomerName = "";
            this.Address = "";
            this.ContactPhone = "";
            this.LinkMan = "";
            this.IDCard = "";
            // ApplyTime and ExploreOrderTime default to DateTime.Now, so an instance that is never
            // filled in still shows a plausible time rather than DateTime.MinValue.
            this.ApplyTime = DateTime.Now;
            this.ExplorePerson = "";
            this.ExploreOrderTime = DateTime.Now;
            this.SuggestType = "";
            this.HasLargeDiameter = 0;
            this.ST = "";
            this.ST2 = "";
            this.C_ID = "";
            this.S_EMAIL = "";
            this.Remark = "";
            this.ApplyMan = "";
            this.Caliber = "";
        }
        [DataMember]
        public string ApplyNo { get; set; }
        [DataMember]
        public string CustomerName { get; set; }
        [DataMember]
        public string LinkMan { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public string ContactPhone { get; set; }
        [DataMember]
        public string IDCard { get; set; }
        [DataMember]
        public DateTime ApplyTime { get; set; }
        [DataMember]
        public string ExplorePerson { get; set; }
        [DataMember]
        public DateTime ExploreOrderTime { get; set; }
        [DataMember]
        public string SuggestType { get; set; }
        /// <summary>
        /// HasLargeDiameter is kept as an int rather than a bool, and the constructor starts it at
        /// 0.
        /// </summary>
        [DataMember]
        public int HasLargeDiameter { get; set; }
        [DataMember]
        public string ST { get; set; }
        [DataMember]
        public string ST2 { get; set; }
        [DataMember]
        public string C_ID { get; set; }
        [DataMember]
        public string S_EMAIL { get; set; }
        [DataMember]
        public string Remark { get; set; }
        [DataMember]
        public string ApplyMan { get; set; }

        [DataMember]
        public string Caliber { get; set; }
    }
}
