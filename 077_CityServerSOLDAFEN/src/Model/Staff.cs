using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.SOLDAFEN.Model
{
    /// <summary>
    /// 轨迹查询需要的实体
    /// </summary>
    [DataContract]
    public class PatrolerInfobase
    {
        public PatrolerInfobase()
        {
            USERID = "";
            name = "";
            partment = "";
            IsOline = "";
            PHONE_NUMBER = "";
            Distance = "";
            Ptime = "";
            UserImg = "default_user.png";
            LeaveState = "正常";
            LeaveTypeID = "0";
            Role = "";
            KeyPointTotalNum = 0;
            KeyPointArriveNum = 0;
            FeedNum = 0;
            FeedTotalNum = 0;
            KeyPointRate = "";
            FeedRate = "";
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
        [DataMember(Order = 11)]
        public string Role { get; set; }
        [DataMember(Order = 12)]
        public int KeyPointTotalNum { get; set; }
        [DataMember(Order = 13)]
        public int KeyPointArriveNum { get; set; }
        [DataMember(Order = 14)]
        public int FeedNum { get; set; }
        [DataMember(Order = 15)]
        public int FeedTotalNum { get; set; }
        [DataMember(Order = 16)]
        public string KeyPointRate { get; set; }
        [DataMember(Order = 17)]
        public string FeedRate { get; set; }
    }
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
    public class point
    {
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
    public class Rnt
    {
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
}
