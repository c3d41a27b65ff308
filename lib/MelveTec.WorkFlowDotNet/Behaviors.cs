namespace MelveTec.WorkFlowDotNet
{
    /// <summary>The check made when a step with opinions sent for reading is handled (送交意见标阅).</summary>
    public interface IHandCheckBehavior
    {
        bool execute(MelveTec.WorkFlowDotNet.Parameter.HandCheckInfo info);
    }

    /// <summary>The draw-back (撤回) behaviour a workflow context can be given.</summary>
    public interface IDrawBackBehavior
    {
    }

    /// <summary>The suspend (挂起) behaviour a workflow context can be given.</summary>
    public interface ISuspendBehavior
    {
    }

    /// <summary>The archive (归档) behaviour a workflow context can be given.</summary>
    public interface IArchiveBehavior
    {
    }

    /// <summary>The working-time service a workflow context can be given.</summary>
    public interface IWorkTimeService
    {
    }
}

namespace MelveTec.WorkFlowDotNet.Parameter
{
    /// <summary>What a hand-check is made on: the step and the user.</summary>
    public class HandCheckInfo
    {
        public string stepRouteId;
        public string userId;
    }
}
