// The hotline's web service (ZallaToHotlineInterface) as PatrolInterface and HistoryThreeCaseOper call it:
// the contract with the operations they call, its client, and the arrival (PresentInfo) and closing
// (FinishInfo) messages with the members they set. The endpoint is web.config's client
// "ZallaToHotlineInterface.ELBEVELHotInterfaceSoap".
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CityServer.Maintenance.Zallato.ZallaToHotlineInterface
{
    /// <summary>
    /// ConfigurationName is the key that web.config's client endpoint is matched by.
    /// XmlSerializerFormat sends the messages through XmlSerializer, which writes each public
    /// read/write property as an element under its own name.
    /// </summary>
    [ServiceContract(Namespace = "http://www.CaltaVik.com/", ConfigurationName = "ZallaToHotlineInterface.ELBEVELHotInterfaceSoap")]
    [XmlSerializerFormat]
    public interface ELBEVELHotInterfaceSoap
    {
        /// <summary>
        /// Each Action must equal the SOAP action that the service's method expects. ReplyAction
        /// "*" accepts a reply carrying any action.
        /// </summary>
        [OperationContract(Action = "http://www.CaltaVik.com/GetHotlineInfo", ReplyAction = "*")]
        string GetHotlineInfo(HotlineInfo hotlineInfo);

        [OperationContract(Action = "http://www.CaltaVik.com/GetPresentInfo", ReplyAction = "*")]
        bool GetPresentInfo(PresentInfo presentInfo);

        [OperationContract(Action = "http://www.CaltaVik.com/GetZZInfo", ReplyAction = "*")]
        bool GetZZInfo(BackInfo backInfo);

        /// <summary>
        /// Unlike the other operations, the two numbers go as separate parameters rather than
        /// wrapped in a message object.
        /// </summary>
        [OperationContract(Action = "http://www.CaltaVik.com/ChangeGDCheckStatus", ReplyAction = "*")]
        bool ChangeGDCheckStatus(string SerialNumber, string TaskNumber);

        [OperationContract(Action = "http://www.CaltaVik.com/GetFinishInfo", ReplyAction = "*")]
        bool GetFinishInfo(FinishInfo finishInfo);
    }

    /// <summary>
    /// The client implements the contract itself, and each method hands its call to Channel.
    /// ClientBase opens that channel from the configured endpoint on first use. A SOAP fault or
    /// failed connection reaches the caller as an exception, since nothing here catches it.
    /// </summary>
    public class ELBEVELHotInterfaceSoapClient : ClientBase<ELBEVELHotInterfaceSoap>, ELBEVELHotInterfaceSoap
    {
        /// <summary>
        /// With no arguments, ClientBase looks up the endpoint whose contract matches
        /// ConfigurationName. It throws if it finds no such endpoint or more than one.
        /// </summary>
        public ELBEVELHotInterfaceSoapClient()
        {
        }

        public string GetHotlineInfo(HotlineInfo hotlineInfo)
        {
            return base.Channel.GetHotlineInfo(hotlineInfo);
        }

        public bool GetPresentInfo(PresentInfo presentInfo)
        {
            return base.Channel.GetPresentInfo(presentInfo);
        }

        public bool GetZZInfo(BackInfo backInfo)
        {
            return base.Channel.GetZZInfo(backInfo);
        }

        public bool ChangeGDCheckStatus(string SerialNumber, string TaskNumber)
        {
            return base.Channel.ChangeGDCheckStatus(SerialNumber, TaskNumber);
        }

        public bool GetFinishInfo(FinishInfo finishInfo)
        {
            return base.Channel.GetFinishInfo(finishInfo);
        }
    }

    /// <summary>
    /// 到场信息
    /// </summary>
    [DataContract(Name = "PresentInfo", Namespace = "http://www.CaltaVik.com/")]
    public class PresentInfo
    {
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public string TaskNumber { get; set; }
        [DataMember] public string Dcr { get; set; }
        /// <summary>
        /// A DateTime cannot be null, so one the caller never sets is sent as DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime Dcsj { get; set; }
        [DataMember] public string Hzbz { get; set; }
    }

    /// <summary>
    /// 销单信息
    /// </summary>
    [DataContract(Name = "FinishInfo", Namespace = "http://www.CaltaVik.com/")]
    public class FinishInfo
    {
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public string TaskNumber { get; set; }
        [DataMember] public string Clbm { get; set; }
        [DataMember] public string Clr { get; set; }
        [DataMember] public string Cllb { get; set; }
        [DataMember] public string Clnr { get; set; }
        [DataMember] public string Fsyy { get; set; }
        [DataMember] public string Clbz { get; set; }
        [DataMember] public string Dly { get; set; }
        [DataMember] public string Gc { get; set; }
        [DataMember] public string Kj { get; set; }
        [DataMember] public string Wxfl { get; set; }
        [DataMember] public string IsOrNotValid { get; set; }
        [DataMember] public string StrFiles { get; set; }
        /// <summary>
        /// These three times likewise go out as DateTime.MinValue when the caller leaves them
        /// unset.
        /// </summary>
        [DataMember] public DateTime Dcsj { get; set; }
        [DataMember] public DateTime Kswxsj { get; set; }
        [DataMember] public DateTime Clsj { get; set; }
    }
}
