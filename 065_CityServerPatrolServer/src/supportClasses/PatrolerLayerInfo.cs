/*
 * Data contracts for a reply listing patrollers and their positions. PatrolerPosition wraps a Rnt
 * status (success flag and message) and a list of PerPoint entries, each pairing a
 * PatrolerInfobase personal record with a point that holds a time and a position. Every
 * constructor fills its members with non-null defaults, so a freshly built reply serializes with
 * empty strings and lists rather than nulls. Order values fix the element order within each type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CityServer.Lawer;

namespace CityServer.PatrolServer.supportClasses
{
    [DataContract]
    public class PatrolerPosition
    {
        public PatrolerPosition()
        {
            rntinfo = new Rnt();
            Ppoint = new List<PerPoint>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<PerPoint> Ppoint { get; set; }
    }
    [DataContract]
    public class Rnt
    {
        /// <summary>
        /// Defaults to failure with an empty message, so a reply never explicitly marked successful
        /// reports IsSuccess as false.
        /// </summary>
        public Rnt()
        {
            IsSuccess = false;
            Msg = "";
        }
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }
        [DataMember(Order = 2)]
        public string Msg { get; set; }
    }
    [DataContract]
    public class PerPoint
    {
        public PerPoint()
        {
            Perinfo = new PatrolerInfobase();
            point = new point();
        }
        [DataMember(Order = 1)]
        public PatrolerInfobase Perinfo { get; set; }
        [DataMember(Order = 2)]
        public point point { get; set; }
    }
    [DataContract]
    public class PatrolerInfobase
    {
        /// <summary>
        /// Every field, including Distance and Ptime, is a string, so any formatting of numbers or
        /// times is left to whoever fills the record.
        /// </summary>
        public PatrolerInfobase()
        {
            USERID = "";
            name = "";
            partment = "";
            IsOline = "";
            PHONE_NUMBER = "";
            Distance = "";
            Ptime = "";
            // Non-empty defaults: UserImg names a default image file, LeaveState is "正常" and
            // LeaveTypeID is "0", so unfilled records still carry these values.
            UserImg = "default_user.png";
            LeaveState = "正常";
            LeaveTypeID = "0";
        }
        [DataMember(Order = 1)]
        public string USERID { get; set; }
        [DataMember(Order = 2)]
        public string name { get; set; }
        [DataMember(Order = 3)]
        public string partment { get; set; }
        [DataMember(Order = 4)]
        public string IsOline { get; set; }
        [DataMember(Order = 5)]
        public string PHONE_NUMBER { get; set; }
        [DataMember(Order = 6)]
        public string Distance { get; set; }
        [DataMember(Order = 7)]
        public string Ptime { get; set; }
        [DataMember(Order = 8)]
        public string UserImg { get; set; }
        [DataMember(Order = 9)]
        public string LeaveState { get; set; }
        [DataMember(Order = 10)]
        public string LeaveTypeID { get; set; }
    }
    [DataContract]
    public class point
    {
        /// <summary>
        /// time and Position are free-form strings; no format is checked here.
        /// </summary>
        public point()
        {
            time = "";
            Position = "";
        }
        [DataMember(Order = 1)]
        public string time { get; set; }
        [DataMember(Order = 2)]
        public string Position { get; set; }
    }
}
