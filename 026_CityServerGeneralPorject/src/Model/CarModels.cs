using System.Collections.Generic;

namespace CityServer.GeneralPorject.DAL.诸暨
{
    // The answers of the vehicle positioning platform and the SMS gateway that CarPatrolOper reads (their fields as
    // it reads them), and the SMS it posts.

    /// <summary>登录返回</summary>
    public class LoginModal
    {
        public int rspCode;
        public string rspDesc;
        public string sessionId;
    }

    /// <summary>车辆实时位置列表返回</summary>
    public class CarResModal
    {
        public int rspCode;
        public string rspDesc;
        public List<CarModal> list;
    }

    /// <summary>车辆实时位置</summary>
    public class CarModal
    {
        public string carId;
        public string carName;
        public string carPlate;
        public int teamId;
        public string teamName;
        public string time;
        public string speed;
        public string state;
        public double lat;
        public double lng;
    }

    /// <summary>车辆轨迹返回</summary>
    public class CarTraceResModal
    {
        public int rspCode;
        public string rspDesc;
        public List<CarTraceModal> list;
    }

    /// <summary>轨迹点</summary>
    public class CarTraceModal
    {
        public double lat;
        public double lng;
        public string time;
    }

    /// <summary>短信</summary>
    public class MessageModel
    {
        public int sms_cid;
        public string sms_content;
        public string sms_class;
        public string sms_mobile;
    }

    /// <summary>短信网关返回</summary>
    public class messageModle
    {
        public string code;
        public string respMsg;
    }
}
