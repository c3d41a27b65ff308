/*
 * Exposes the patrol case workflow as a service implementing both IEventService and IEventRest.
 * Every method is a one-line pass-through to a shared processor Instance: undone events and
 * deletion go to UndoingEventProcessor, detail reads and updates to DetailProcessor, done and
 * in-progress lists to DoneEventProcessor, and handover and archiving to HandoverProcessor. Adding
 * a case and listing flows create a fresh EventAdder per call. The class keeps no state of its
 * own. User ids come in as string for some calls and int for others, matching the processor
 * signatures.
 */
using System.ServiceModel;
using System.Collections.Generic;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowDotNet;
using MelveTec.Utility;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    /// <summary>
    /// 案件事件服务实现类
    /// </summary>
    public class EventService : IEventService, IEventRest
    {
        #region 事件添加/查询/案件办理
        public List<EventInfo> GetUndoingEvents(string userID)
        {
            return UndoingEventProcessor.Instance.GetAllUndoingEvents(userID);
        }

        public Detail GetDetailByCaseNo(string caseNo)
        {
            return DetailProcessor.Instance.GetDetailByCaseNo(caseNo);
        }

        public bool UpdateEventDetailOrRoad(string caseNo, string detail, string road)
        {
            return DetailProcessor.Instance.UpdateEventDetailOrRoad(caseNo, detail, road);
        }

        public bool DeleteEventByCaseNo(string caseNo)
        {
           return UndoingEventProcessor.Instance.DeleteEventByCaseNo(caseNo);
        }

        public Dictionary<string, int> GetFlowNamesByUserID(int userID)
        {
            // Only UserID is set on the CaseInfo, which is all EventAdder needs here to look up
            // the flow names; the returned dictionary comes straight from GetFlowNames.
            return new EventAdder(new CaseInfo() { UserID = userID }).GetFlowNames();
        }

        public string AddEvent(CaseInfo caseInfo)
        {
            // A new EventAdder is built for every call, so no case data carries over between
            // requests; the returned string is passed back unchanged.
            return new EventAdder(caseInfo).AddEvent();
        }

        public List<DoneEvent> GetAllDoneEvents(string userID)
        {
            return DoneEventProcessor.Instance.GetAllDoneEvents(userID);
        }

        public List<DoneEvent> GetAllDoingEvents(int userID)
        {
            return DoneEventProcessor.Instance.GetAllDoingEvents(userID);
        }

        public StepHandoverInfo GetStepHandoverInfo(long id)
        {
            return HandoverProcessor.Instance.GetStepHandoverInfo(id);
        }

        public TreeNodeSerializable GetStepHandoverToUsers(long id, HandoverDirection direction, bool filter, string option, int backID)
        {
            return HandoverProcessor.Instance.GetStepHandoverToUsers(id, direction, filter, option, backID);
        }

        public string HandoverCase(int id, int userID, HandoverDirection direction, string option, ActivityAndUserPolymer[] au)
        {
            return HandoverProcessor.Instance.HandoverCase(id, userID, direction, option, au);
        }

        public void ArchiveCase(string caseNo)
        {
            HandoverProcessor.Instance.ArchiveCase(caseNo);
        }

        #endregion
    }
}
