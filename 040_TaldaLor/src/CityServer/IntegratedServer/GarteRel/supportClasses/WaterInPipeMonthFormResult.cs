/*
 * Describes a monthly report in which each row holds No, 项目, 单位 and 标准限值 plus twenty numbered 取样地点
 * columns. The result collects such rows along with a note, sampling-date and sampling-point
 * lists, and two type fields. Rows are fixed-width, so a twenty-first sampling point has no column
 * to go in.
 */
namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    using CityServer.Lawer;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// 管网水月报表
    /// </summary>
    [DataContract]
    public class WaterInPipeMonthForm
    {
        [DataMember]
        public string No;
        [DataMember]
        public string 项目;
        [DataMember]
        public string 单位;
        [DataMember]
        public string 标准限值;
        [DataMember]
        public string 取样地点1;
        [DataMember]
        public string 取样地点2;
        [DataMember]
        public string 取样地点3;
        [DataMember]
        public string 取样地点4;
        [DataMember]
        public string 取样地点5;
        [DataMember]
        public string 取样地点6;
        [DataMember]
        public string 取样地点7;
        [DataMember]
        public string 取样地点8;
        [DataMember]
        public string 取样地点9;
        [DataMember]
        public string 取样地点10;
        [DataMember]
        public string 取样地点11;
        [DataMember]
        public string 取样地点12;
        [DataMember]
        public string 取样地点13;
        [DataMember]
        public string 取样地点14;
        [DataMember]
        public string 取样地点15;
        [DataMember]
        public string 取样地点16;
        [DataMember]
        public string 取样地点17;
        [DataMember]
        public string 取样地点18;
        [DataMember]
        public string 取样地点19;
        [DataMember]
        public string 取样地点20;

        /// <summary>
        /// Sets all 24 string fields to empty strings, the twenty numbered columns first, so unused
        /// columns read as empty rather than null.
        /// </summary>
        public WaterInPipeMonthForm()
        {
            this.取样地点1 = "";
            this.取样地点2 = "";
            this.取样地点3 = "";
            this.取样地点4 = "";
            this.取样地点5 = "";
            this.取样地点6 = "";
            this.取样地点7 = "";
            this.取样地点8 = "";
            this.取样地点9 = "";
            this.取样地点10 = "";
            this.取样地点11 = "";
            this.取样地点12 = "";
            this.取样地点13 = "";
            this.取样地点14 = "";
            this.取样地点15 = "";
            this.取样地点16 = "";
            this.取样地点17 = "";
            this.取样地点18 = "";
            this.取样地点19 = "";
            this.取样地点20 = "";
            this.No = "";
            this.项目 = "";
            this.单位 = "";
            this.标准限值 = "";
        }


    }

    /// <summary>
    /// 管网水月报表查询结果
    /// </summary>
    public class WaterInPipeMonthFormResult
    {
        [DataMember]
        public string 备注;
        [DataMember]
        public List<string> 取样日期;
        [DataMember]
        public List<string> 取样地点;
        /// <summary>
        /// The constructor does not set Type or FormType, so a new result has Type 0 and FormType
        /// null.
        /// </summary>
        [DataMember]
        public int Type;
        [DataMember]
        public string FormType;

        [DataMember]
        public List<WaterInPipeMonthForm> List;

        /// <summary>
        /// Only the note and the three lists are initialized, each empty; 取样日期 and 取样地点 are
        /// growable lists here, not a fixed-size array.
        /// </summary>
        public WaterInPipeMonthFormResult()
        {
            this.备注 = "";
            this.取样日期 = new List<string>();
            this.取样地点 = new List<string>();
            this.List = new List<supportClasses.WaterInPipeMonthForm>();
        }
    }
}
