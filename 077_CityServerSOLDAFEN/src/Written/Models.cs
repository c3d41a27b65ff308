using System.Collections.Generic;
using MapGISCitySvr_Patrol_Standard.Entity;

namespace CityServer.SOLDAFEN
{
    /// <summary>
    /// A patrol area as the area list answers it: 181's area with whether it is patrolled (巡检) and leak-checked (检漏).
    /// </summary>
    public class AreaInfo_SX : AreaInfo
    {
        public int isPatrol { get; set; }
        public int isLeak { get; set; }
    }

    /// <summary>
    /// A device's history of one kind (巡检反馈, 临时维修, 检漏维修...): its records.
    /// </summary>
    public class DeviceRepairHis
    {
        public string eventType;
        public List<DeviceRepairInfo> repairInfos = new List<DeviceRepairInfo>();
    }

    /// <summary>
    /// One record of a device's history: the event, its report and repair, the scene's pictures and place.
    /// </summary>
    public class DeviceRepairInfo
    {
        public string eventType;
        public string eventCode;
        public string eventDes;
        public string reportor;
        public string reportTime;
        public string repairor;
        public string repairTime;
        public string sceneImgs;
        public string scenePos;
    }

    /// <summary>A pump station's feedback record (the pump station reports' rows; no file names their fields).</summary>
    public class PumpStationFeedbackInfo { }

    /// <summary>A row of the pump units' daily run-time report.</summary>
    public class PumpStationRunDayTable { }

    /// <summary>A row of the single pump's daily report.</summary>
    public class PumpStationTargetDayTable { }

    /// <summary>A row of the pump stations' monthly report.</summary>
    public class PumpStationMonthTable { }

    /// <summary>A department's node of the user tree.</summary>
    public class UserTree { }
}

namespace CityServer.SOLDAFEN
{
    /// <summary>
    /// A push request to the message centre (the stop-water notice's SMS and WeChat message): the users by number and
    /// phone, the channels, the send time (milliseconds since 1970-01-01 08:00, 0 for now), the template and its values.
    /// </summary>
    public class MessageParams
    {
        public MessageUsers users = new MessageUsers();
        public string push;
        public long sendTime;
        public string templateId;
        public StopWaterParams @params = new StopWaterParams();
    }

    /// <summary>The users a message goes to: their numbers and phones, in the same order.</summary>
    public class MessageUsers
    {
        public List<string> userno = new List<string>();
        public List<string> phone = new List<string>();
    }

    /// <summary>The stop-water notice's values that the message template fills in.</summary>
    public class StopWaterParams
    {
        public string stopType;
        public string branch;
        public string stopPosition;
        public string stopReason;
        public string stopTime;
        public string stopRange;
        public string repairTime;
    }

    /// <summary>The message centre's answer to a push: code 0 when sent, else its message.</summary>
    public class MessageResult
    {
        public int code;
        public string msg;
    }

    /// <summary>A token request to the message centre: the client and its hashed secret.</summary>
    public class TokenParams
    {
        public string clientId;
        public string clientSecret;
    }

    /// <summary>The message centre's answer to a token request: whether it succeeded, and the token.</summary>
    public class TokenResult
    {
        public bool success;
        public TokenData data;
    }

    public class TokenData
    {
        public string token;
    }
}
