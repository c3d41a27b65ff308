/*
 * Defines two WCF data contracts for feedback. FeedBackItem groups a plan type, description, type,
 * group, trigger settings and a required flag, and FeedItem carries a name, a type and a value.
 * Each constructor sets strings to "" and flags to false, so a newly built object serializes
 * without nulls.
 */
using System;

using System.Runtime.Serialization;

namespace VelroMex.Code.Entity.FeedBack
{
    [DataContract]
    public class FeedBackItem
    {
        public FeedBackItem()
        {
            PlanTypeID = "";
            FeedbackDesc = "";
            FeedbackType = "";
            FeedbackGroup = "";
            IsTrigger = false; ;
            TrigCondition = "";
            IsMust = false;
        }

        /// <summary>
        /// Order fixes the sequence of elements written by DataContractSerializer, so changing
        /// these numbers changes the serialized layout that clients read.
        /// </summary>
        [DataMember(Order = 1)]
        public string PlanTypeID { get; set; }
        [DataMember(Order = 2)]
        public string FeedbackDesc { get; set; }
        [DataMember(Order = 3)]
        public string FeedbackType { get; set; }
        [DataMember(Order = 4)]
        public string FeedbackGroup { get; set; }
        [DataMember(Order = 5)]
        public bool IsTrigger { get; set; }
        [DataMember(Order = 6)]
        public string TrigCondition { get; set; }
        [DataMember(Order = 7)]
        public bool IsMust { get; set; }
    }

    [DataContract]
    public class FeedItem
    {
        public FeedItem()
        {
            Name = "";
            Type = "";
            Value = "";
        }

        [DataMember(Order = 1)]
        public string Name { get; set; }
        [DataMember(Order = 2)]
        public string Type { get; set; }
        [DataMember(Order = 3)]
        public string Value { get; set; }
    }
}
