/*
 * Gathers the fields of one reported event, all as strings apart from the uploaded bytes, and the
 * constructor gives each text field a starting value so a fresh instance has no null strings. The
 * class is internal, so only code in the same assembly can create it.
 */
using System;






namespace SyraTix.Entity

{
    /// <summary>

    /// 事件信息结构

    /// </summary>

    internal class EventDetail

    {
        /// <summary>
        /// EventType starts as "0" and Position as "0,0" rather than empty; ReportTime takes the
        /// clock at construction, formatted by DateTime.ToString in the current culture; files
        /// stays null until bytes are attached.
        /// </summary>
        public EventDetail()
        {
            EventSource = "";
            EventType = "0";
            Desc = "";
            Addr = "";
            UserID = "";
            CaseNO = "";
            this.Position = "0,0";
            this.ReportTime = DateTime.Now.ToString();
            this.EquipEntity = "";
            this.EquipType = "";
            files = null;

        }
        /// <summary>

        /// 事件来源

        /// </summary>

        public string EventSource { set; get; }

        /// <summary>

        /// 事件类型

        /// </summary>

        public string EventType { set; get; }

        /// <summary>

        /// 事件描述

        /// </summary>

        public string Desc { set; get; }

        /// <summary>

        /// 事件地点

        /// </summary>

        public string Addr { set; get; }

        /// <summary>

        /// 用户标识

        /// </summary>

        public string UserID { set; get; }

        /// <summary>

        /// 数值表示的事件位置  格式:x,y

        /// </summary>

        public string Position { set; get; }

        /// <summary>

        /// 上报时间

        /// </summary>

        public string ReportTime { set; get; }

        /// <summary>

        /// 实体标识号

        /// </summary>

        public string EquipEntity { set; get; }

        /// <summary>

        /// 上传的流对象

        /// </summary>

        public byte[] files { get; set; }
        /// <summary>
        /// 上传类型
        /// </summary>
        public string EquipType { get; set; }

        public string CaseNO { get; set; }

    }

}
