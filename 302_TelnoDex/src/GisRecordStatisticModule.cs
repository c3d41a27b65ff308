/*
 * Three data classes named Commeical: CommeicalChangeInfo is a change entry tied to an event and a
 * device code, CommeicalRecord is one meter reading against a GIS entry, and
 * CommeicalStatisticalReport is a row that sets a prior period against the current one. Every
 * member is a string, and each constructor sets each member to an empty string, so readings,
 * capacities and ranges reach callers as text they must parse.
 */
using System;

namespace TelnoDex
{
    public class CommeicalChangeInfo
    {
        public string ID;
        public string EventCode;//事件编号
        public string Code;//设备编号
        public string SteelGrade;//钢级
        /// <summary>
        /// Type, ModelType, InitialValue, MeasurementIsNormal and IsInfuseOil follow no format
        /// here, and even yes/no values are kept as strings.
        /// </summary>
        public string Type;
        public string ModelType;
        public string InitialValue;
        public string MeasurementIsNormal;
        public string IsInfuseOil;
        public string Remark;

        public CommeicalChangeInfo()
        {
            ID = "";
            EventCode = "";
            Code = "";
            SteelGrade = "";
            Type = "";
            ModelType = "";
            InitialValue = "";
            MeasurementIsNormal = "";
            IsInfuseOil = "";
            Remark = "";
        }
    }

    public class CommeicalRecord
    {

        public CommeicalRecord()
        {
            ID = "";
            GISCoverage = "";
            GISNo = "";
            LastDigit = "";
            MeterTime = "";
            MeterReader = "";
            Digit = "";
            Picture = "";
            Note = "";
            WhetherNormal = "";
        }

        public string ID { get; set; }

        public string GISCoverage { get; set; }
        public string GISNo { get; set; }
        /// <summary>
        /// LastDigit and Digit are separate strings, and this class computes no difference between
        /// them.
        /// </summary>
        public string LastDigit { get; set; }
        public string MeterTime { get; set; }
        public string MeterReader { get; set; }
        public string Digit { get; set; }
        public string Picture { get; set; }
        public string Note { get; set; }
        public string WhetherNormal { get; set; }
    }

    public class CommeicalStatisticalReport
    {

        public CommeicalStatisticalReport()
        {
            ID = "";
            UserNames = "";
            Position = "";
            SteelGrade = "";
            Cycle = "";
            MeterReader = "";
            MeterTime = "";
            PriorPeriodDigit = "";
            PriorPeriodCapacity = "";
            CurrentDigit = "";
            CurrentCapacity = "";
            FluctuationRange = "";
            Note = "";
        }

        public string ID { get; set; }
        public string UserNames { get; set; }
        public string Position { get; set; }
        public string SteelGrade { get; set; }
        public string Cycle { get; set; }
        public string MeterReader { get; set; }
        public string MeterTime { get; set; }
        public string PriorPeriodDigit { get; set; }
        public string PriorPeriodCapacity { get; set; }
        public string CurrentDigit { get; set; }
        public string CurrentCapacity { get; set; }
        /// <summary>
        /// FluctuationRange is stored, not derived: nothing here computes it from the prior and
        /// current digits or capacities, so callers must keep them consistent.
        /// </summary>
        public string FluctuationRange { get; set; }
        public string Note { get; set; }
    }
}
