/*
 * Declares the case-handling operations as two WCF contracts with the same twelve operations and
 * identical signatures. IEventService lists them with only OperationContract, while IEventRest
 * exposes them over HTTP and marks each one with the Authentication interceptor. On the REST side,
 * operations whose arguments are all strings, numbers, booleans or enums use WebGet and read those
 * arguments from the query string. AddEvent and HandoverCase take a CaseInfo or an array, so they
 * use POST instead.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using MelveTec.WorkFlowModel;
using MelveTec.Utility;
using MelveTec.WorkFlowDotNet;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
namespace Peldavia.MapGISCitySvr.PatrolService {
    [ServiceContract]
    public interface IEventService {

        /// <summary>
        /// userID is a string here but an int in GetFlowNamesByUserID and GetAllDoingEvents, so the
        /// same user id travels as text in one call and as a number in the others.
        /// </summary>
        [OperationContract]
        List<EventInfo> GetUndoingEvents(string userID);

        [OperationContract]
        List<DoneEvent> GetAllDoneEvents(string userID);

        [OperationContract]
        Detail GetDetailByCaseNo(string caseNo);

        [OperationContract]
        bool UpdateEventDetailOrRoad(string caseNo, string detail, string road);

        [OperationContract]
        bool DeleteEventByCaseNo(string caseNo);

        [OperationContract]
        Dictionary<string, int> GetFlowNamesByUserID(int userID);

        [OperationContract]
        string AddEvent(CaseInfo caseInfo);

        [OperationContract]
        List<DoneEvent> GetAllDoingEvents(int userID);

        [OperationContract]
        StepHandoverInfo GetStepHandoverInfo(long id);

        [OperationContract]
        TreeNodeSerializable GetStepHandoverToUsers(long id, HandoverDirection direction, bool filter, string option, int backID);

        [OperationContract]
        string HandoverCase(int id, int userID, HandoverDirection direction, string option, ActivityAndUserPolymer[] au);

        [OperationContract]
        void ArchiveCase(string caseNo);
    }
    [ServiceContract]
    public interface IEventRest
    {

        /// <summary>
        /// With WebGet and no UriTemplate, WCF reads each argument from the query-string parameter
        /// of the same name, for example ?userID=42. The Wrapped style places the returned list
        /// inside a GetUndoingEventsResult element.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        List<EventInfo> GetUndoingEvents(string userID);

        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        List<DoneEvent> GetAllDoneEvents(string userID);

        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        Detail GetDetailByCaseNo(string caseNo);

        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        [OperationContract]
        bool UpdateEventDetailOrRoad(string caseNo, string detail, string road);

        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        bool DeleteEventByCaseNo(string caseNo);

        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        Dictionary<string, int> GetFlowNamesByUserID(int userID);

        /// <summary>
        /// This uses POST because CaseInfo is a complex type that the query-string converter cannot
        /// bind. Under the Wrapped style the request body is an object whose caseInfo member holds
        /// the case.
        /// </summary>
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped)]
        string AddEvent(CaseInfo caseInfo);

        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        List<DoneEvent> GetAllDoingEvents(int userID);

        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        StepHandoverInfo GetStepHandoverInfo(long id);

        /// <summary>
        /// All five arguments are primitives or the HandoverDirection enum, so they can still come
        /// from the query string, with the enum given by its member name.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        TreeNodeSerializable GetStepHandoverToUsers(long id, HandoverDirection direction, bool filter, string option, int backID);

        /// <summary>
        /// The array au cannot be bound from a query string, so this operation goes over POST.
        /// Wrapped lets all five arguments share one body as named members, since Bare allows only
        /// a single body parameter.
        /// </summary>
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped)]
        string HandoverCase(int id, int userID, HandoverDirection direction, string option, ActivityAndUserPolymer[] au);

        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        void ArchiveCase(string caseNo);
    }
}
