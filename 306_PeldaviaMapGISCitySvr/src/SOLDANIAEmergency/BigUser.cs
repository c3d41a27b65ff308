/*
 * Plain data shapes for paged map results. BigUser holds a large user's number, name, address, gas
 * state and X/Y position. IBMCustomerRealTimeData holds one site with its position and a list of
 * sensor readings. The two result classes extend ResultFlowData with a Total count and the
 * CurrentPage.
 */
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.EFModel;
using Peldavia.MapGISCitySvr.EFModel.FlowOperate;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    /// <summary>
    /// 大用户
    /// </summary>
    public class BigUser
    {
        public string UserNumber { get; set; }

        public string UserName { get; set; }

        public string UserAddress { get; set; }

        public string GasState { get; set; }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public class ResultBigUser : ResultFlowData<BigUser>
    {
        public int Total;

        public int CurrentPage { get; set; }
    }

    /// <summary>
    /// IBM客户传感器数据
    /// </summary>
    public class IBMCustomerSensorData
    {
        public string UserID { get; set; }

        public string StartAddr { get; set; }

        public string DeviceID { get; set; }

        public string Sname { get; set; }

        public double Value { get; set; }

        /// <summary>
        /// Time is kept as text, and nothing here parses or checks its format.
        /// </summary>
        public string Time { get; set; }
    }

    /// <summary>
    /// IBM客户实时数据
    /// </summary>
    public class IBMCustomerRealTimeData
    {
        /// <summary>
        /// MonitorList starts empty, so readings can be added without a null check, unless a caller
        /// sets the property to null.
        /// </summary>
        public IBMCustomerRealTimeData()
        {
            MonitorList = new List<IBMCustomerSensorData>();
        }

        public string SiteID { get; set; }

        public string SiteName { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public List<IBMCustomerSensorData> MonitorList { get; set; }
    }

    public class ReasultIBMCustomerRealTimeData : ResultFlowData<IBMCustomerRealTimeData>
    {
        public int Total;

        public int CurrentPage { get; set; }
    }
}
