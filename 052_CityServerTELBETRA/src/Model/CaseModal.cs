/*
 * Holds event data returned by the event overview: an empty CaseModal class, and EventItemALMELIX,
 * which adds GIS number, facility type, problem type, address and description fields to EventItem.
 */
using NPOI.HSSF.Util;
using TelnoDex;

namespace CityServer.TELBETRA.Model
{
    public class CaseModal
    {
    }
    #region 事件总管表

    #region 返回实体类
    public class EventItemALMELIX : EventItem
    {
        //GIS编号
        public string gisCode;
        //设施类型
        public string almelixType;
        //问题类型
        public string questionType;
        //事发地址
        public string eventAddress;
        //描述
        public string eventMs;

    }
    #endregion
   
    #endregion
}
