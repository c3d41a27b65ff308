/*
 * Defines the hazard event record and a small result wrapper, and both only hold data with
 * defaults set in their constructors. Hazard state, level, type and all times are strings, so any
 * ordering or comparison of them is left to whoever reads the values.
 */
using System;
using System.Web;

namespace TelnoDex
{
    /// <summary>
    /// HiddenDangerEvent 的摘要说明
    /// </summary>
    public class HiddenDangerEvent
    {
        public int ID;//数据库主键
        public string EventCode;//隐患事件编号
        public string EventName;//隐患事件名称
        public string EventState;//隐患事件状态 1.未发现-报警, 2.已发现-上报, 3.专业受理 -审核, 4.专业受理-派单-待处理, 5. 隐患处置-未处理 ， 6 隐患处置-未处理-审核, 7.隐患处置-已处理-待审核, 8.隐患处置-已处理-审核
        public string Description;//隐患事件描述

        public string Level;//隐患事件级别 一级|二级|三级  
        public string Type;//隐患事件分类 杂物/树木|管道漏气/易燃气体异常|施工违章

        public string Address;//隐患地点xx区xx路xx号
        public string Reporter;//上报人员
        public string ReportTime;//上报时间
        public string RectifyFinishTime;//要求完成时间
        /// <summary>
        /// IsOverTime and IsOverTime1 are ints that start at 0, and nothing in this class works
        /// them out from the time fields.
        /// </summary>
        public int IsOverTime;//是否超过要求完成时间
        public string FinishTime;//完成时间
        public int IsOverTime1;// 隐患事件状态=未处理完成（6,7）并且当前时间超过要求完成时间,代表超期未处理

        public string RectifyMeasure;//整改措施
        public string RectifyRemark;//整改备注
        public string RectifyMan;//整改人
        public string RectifyDepartment;//整改部门

        public string XY;

        // 2016-08-18 办件管理2.0
        public string BizCode;
        public string BusinessType;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        public string IsCreate;
        public string IsReport;
        public int IsRelatedCase;
        public int IsStick;

        // 2016-10-10 关联案令的CASEID集合和 字段记录
        public string RelateEvents;// 关联案q令的CASEID集合
        /// <summary>
        /// Like RelateEvents above, this is one string, so a set of linked case IDs has to be
        /// packed into a single value by whoever writes it.
        /// </summary>
        public string RelateFields;//关联案令的字段记录

        /// <summary>
        /// Sets strings to "" and ints to 0. BusinessType is not assigned and stays null, and
        /// IsOverTime1 keeps the int default of 0.
        /// </summary>
        public HiddenDangerEvent()
        {
            ID = 0;
            EventCode = "";
            EventName = "";
            EventState = "";
            Level = "";
            Type = "";
            Address = "";
            ReportTime = "";
            Reporter = "";
            RectifyFinishTime = "";
            IsOverTime = 0;
            FinishTime = "";
            RectifyMan = "";
            RectifyDepartment = "";
            RectifyMeasure = "";
            RectifyRemark = "";
            XY = "";
            Description = "";
            BizCode = "";
            EventMainTable = "";
            FieldGroup = "";
            SummaryField = "";
            IsCreate = "";
            IsReport = "";
            IsRelatedCase = 0;
            IsStick = 0;
            RelateEvents = "";
            RelateFields = "";
        }

    }

    /// <summary>
    /// ResultMelvivan
    /// </summary>
    public class ResultMelvivan
    {
        /// <summary>
        /// retStatus starts at 0, and message and data start empty. Because data is a string, any
        /// structured payload must be serialized into it.
        /// </summary>
        public int retStatus;
        public string message;
        public string data;

        public ResultMelvivan()
        {
            retStatus = 0;
            message = "";
            data = "";
        }

    }
}
