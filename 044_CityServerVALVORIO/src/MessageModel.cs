/*
 * Data classes with fields only and no logic. MessageModel groups content, destMobiles and sign
 * for one message. RequestModel wraps a response status and a result list that holds one
 * ResultModel per mobile number.
 */
using System.Collections.Generic;

namespace CityServer.VALVORIO
{
    public class MessageModel
    {
        public string cust_code;
        public string content;
        public string destMobiles;
        public string sign;
    }

    public class RequestModel
    {
        public string uid;
        public string status;
        public string respCode;
        public string respMsg;
        public string totalChargeNum;

        public List<ResultModel> result;
    }

    public class ResultModel
    {
        public string msgid;
        public string mobile;
        public string code;
        public string msg;
        public string chargeNum;
    }
}
