/*
 * Factory methods that each return a new model object over the given handler. Nothing is shared or
 * cached, so two calls with the same handler give two separate objects. WorkflowModel calls one of
 * these for every method it forwards.
 */
using ZalraVia.QuickDataBase;

namespace MelveTec.WorkFlowModel
{
    /// <summary>Makes the workflow model's objects, each over the given database handler.</summary>
    public static class WorkflowModelObjects
    {
        public static FlowActivity CreateFlowActivity(IDataBaseHandler handler) { return new FlowActivity(handler); }
        public static FlowActivityEx CreateFlowActivityEx(IDataBaseHandler handler) { return new FlowActivityEx(handler); }
        public static FlowActivityPermission CreateFlowActivityPermission(IDataBaseHandler handler) { return new FlowActivityPermission(handler); }
        public static FlowActivityTask CreateFlowActivityTask(IDataBaseHandler handler) { return new FlowActivityTask(handler); }
        public static FlowDefinition CreateFlowDefinition(IDataBaseHandler handler) { return new FlowDefinition(handler); }
        public static FlowRoute CreateFlowRoute(IDataBaseHandler handler) { return new FlowRoute(handler); }
        public static WorkDay CreateWorkDay(IDataBaseHandler handler) { return new WorkDay(handler); }
    }
}
