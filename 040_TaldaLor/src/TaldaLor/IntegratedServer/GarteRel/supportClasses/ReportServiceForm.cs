/*
 * Data contracts for report output. FormRowData holds one time-stamped row of keyed string values,
 * and FormCellData holds one station/parameter cell with its threshold and unit.
 * OutFactoryWaterMonthForm rows are collected into OutFactoryWaterMonthFormResult together with
 * header, note and sample-date strings. The constructors start strings at "", so unset fields read
 * as empty text rather than null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    [DataContract]
    public class FormRowData
    {
        [DataMember]
        public Dictionary<String, String> Row;

        [DataMember]
        public String Time;

        public FormRowData()
        {
            // Starts empty. Adding a key twice with Add throws ArgumentException, while assigning
            // through the indexer replaces the value.
            this.Row = new Dictionary<string, string>();
            this.Time = "";
        }
    }

    [DataContract]
    public class FormCellData
    {
        [DataMember]
        public String StationName;

        [DataMember]
        public String ParamName;

        [DataMember]
        public String Time;

        [DataMember]
        public String Value;

        [DataMember]
        public String ThresholdValue;

        [DataMember]
        public String Unit;
    }

    /// <summary>
    /// Carries no DataContract attribute, unlike the class that holds it in a list. Every column is
    /// a string.
    /// </summary>
    public class OutFactoryWaterMonthForm
    {
        public String No;
        public String 项目;
        public String 单位;
        public String 第二水厂;
        public String 第三水厂;
        public String 标准限值;

        public OutFactoryWaterMonthForm()
        {
            this.No = "";
            this.项目 = "";
            this.单位 = "";
            this.第二水厂 = "";
            this.第三水厂 = "";
            this.标准限值 = "";
        }
    }

    [DataContract]
    public class OutFactoryWaterMonthFormResult
    {
        [DataMember]
        public List<OutFactoryWaterMonthForm> List;

        [DataMember]
        public String[] 采样日期;

        [DataMember]
        public String 表头1;

        [DataMember]
        public String 表头2;

        [DataMember]
        public String 备注;

        public OutFactoryWaterMonthFormResult()
        {
            this.List = new List<OutFactoryWaterMonthForm>();
            this.备注 = "";
            // Starts with three empty strings, so indexes 0 to 2 are valid before any sample date
            // is set.
            this.采样日期 = new String[] { "", "", "" };
            this.表头1 = "";
            this.表头2 = "";
        }
    }
}
