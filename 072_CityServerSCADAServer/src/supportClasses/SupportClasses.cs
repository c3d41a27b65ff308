/*
 * Plain data holders with no behaviour of their own: a two-day sensor statistics record, an alert
 * project made of base settings plus its alert list, and three record shapes in the water
 * reporting region. Only two constructors run any code, and they create the nested objects so that
 * new instances hold no null members. Callers fill every value.
 */
using System;
using System.ServiceModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using CityServer.DataTypes;
using System.Collections.Generic;
using CityServer.LogManager;
using NetServ.Net.Json;

namespace CityServer.SCADAServer.supportClasses//***************支持类型
{
 

    public class SenorAnalysisTwoDay
    {
        public SenorAnalysisTwoDay()
        {
            // Creating the AlarmItem here means a fresh record has an alarm object ready to fill.
            // Callers can set its members without creating it first.
            alarm = new AlarmItem();
        }
        public string divisionID { get; set; }
        public string divisionName { get; set; }
        public string stationID { get; set; }
        public string stationName { get; set; }
        public string sensorID { get; set; }
        public string sensorName { get; set; }
        public string sensorShortName { get; set; }
        public double lastValue { get; set; }
        public string lastTime { get; set; }
        public string unit { get; set; }
        public string sensorTypeName { get; set; }
        public string dataKindName { get; set; }
        public AlarmItem alarm { get; set; }
        /// <summary>
        /// Today's and the previous day's max, min, average and ratio are stored side by side, and
        /// nothing here computes them. A record only holds what the caller sets.
        /// </summary>
        public double todayMaxValue { get; set; }
        public double todayMinValue { get; set; }
        public double todayAvegValue { get; set; }
        public double todayAmpRatio { get; set; }
        public double preDayMaxValue { get; set; }
        public double preDayMinValue { get; set; }
        public double preDayAvegValue { get; set; }
        public double preDayAmpRatio { get; set; }

    }

    public class AlertProject
    {
        public AlertProject()
        {
            // Both members start as empty objects, so a new project can take alerts through
            // AlertInfoList.Add without a null check.
            ProBaseInfo = new AlertProjectInfo();
            AlertInfoList = new List<ProAlertInfo>();
        }
        public AlertProjectInfo ProBaseInfo;
        public List<ProAlertInfo> AlertInfoList;

       
    }

    public class AlertProjectInfo
    {
        public int alertID { get; set; }
        public string alertName { get; set; }
        public string alertType { get; set; }
        public string dataKindID { get; set; }
        public string dataKind { get; set; }
        /// <summary>
        /// Sensors, stations and divisions are each a single string. Any list format inside them is
        /// set by whoever writes them, not by this class.
        /// </summary>
        public string sensors { get; set; }
        public string stations { get; set; }
        public string divisions { get; set; }
        public string useFlag { get; set; }
        public string person { get; set; }
        public string notify { get; set; }
    }
    #region 水司上报相关的类

    public class WaterMeterInfo
    {
        /// <summary>
        /// Only the identifiers are integers. Dates, flow values and codes are kept as raw strings,
        /// with no parsing or checking here.
        /// </summary>
        public int ID;
        public int UserID;
        public int MeterID;
        public int ParentID;
        public int OID;
        public string Geometry;
        public string WaterNature;
        public string AreaID;
        public string CheckSensorID;
        public string ChargeMode;
        public string PhoneNumber;
        public string Address;
        public string MeterRadeMethod;
        public string OpenAccountDate;
        public string TransferDate;
        public string CancelDate;
        public string MeterRadeFreq;
        public string Type;
        public string Model;
        public string Caliber;
        public string OverloadQ;
        public string MinQ;
        public string StartQ;
        public string NormalQ;
        public string BoundaryQ;
        public string Kh;
        public string Date;
    }
    //报表
    public class WaterVolume
    {
        /// <summary>
        /// Apart from id, every quantity is a string, so any arithmetic needs a conversion at the
        /// caller.
        /// </summary>
        public int id;
        public string numbering;
        public string date;
        public string sourceWater;
        public string supplyWater;
        public string copyWater;
        public string saleWater;
    }
    public class WaterWorkInfo
    {
        /// <summary>
        /// Apart from id, all fields are strings, kept as they are given.
        /// </summary>
        public int id;
        public string name;
        public string QSSQK;
        public string BFJXGSB;
        public string SCSH;
        public string SCJBXX;
    }
    #endregion
}
