/*
 * Serializable carrier of seven public string fields, each null until whoever builds the object
 * assigns it.
 */
using System;

namespace CityServer.OMS
{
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
}
