/*
 * A reduced hazard report with only the identity, type, content, reporter, time and attachment,
 * all stored as strings, including the ID.
 */
using System.Web;

namespace TelnoDex
{
    /// <summary>
    /// HiddenDangerEventModel 的摘要说明
    /// </summary>
    public class HiddenDangerEventModel
    {
        public string ID;//数据库主键

        public string EventCode;//隐患事件编号

        public string EventType;//隐患事件分类 杂物/树木|管道漏气/易燃气体异常|施工违章 
        public string EventContent;//隐患事件描述

        public string Reporter;//上报人员
        public string ReportTime;//上报时间
        public string Pic;//上报附件

        /// <summary>
        /// Every field starts as "", so a new model has no null members.
        /// </summary>
        public HiddenDangerEventModel()
        {
            ID = "";
            EventCode = "";
            EventType = "";
            EventContent = "";
            Reporter = "";
            ReportTime = "";
            Pic = "";
        }

    }

}
