/*
 * Request and reply fields carried as XML. Operations send a BaseSerialOper, and PwReturn adds the
 * server's flag, code and error message; flag 1 means success.
 */
using System;
using System.Xml.Serialization;
namespace Peldavia.MapgisK9.GisSever.Client.SerialDefine
{
    //服务器GIS业务客户端请求服务统一解析字段
    #region xml序列化类
    [Serializable]
    public class BaseSerialOper
    {
        public string opName;
        public string IP;
        public string log;
        public string psw;
        public string mapName;
        public string IOStr;
        public string url;
    }
    [Serializable]
    public class PwReturn : BaseSerialOper
    {
        public short flag;
        public string code;
        public string errmsg;
        public string fName;
    }
    #endregion
}
