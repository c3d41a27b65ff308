/*
 * Groups an EventItemNew with flow configuration and node metadata; all three fields start null.
 */
namespace CityServer.DorleLix
{
    using TelnoDex;

    public class TouchPassEventFlowInfo
    {
        public EventItemNew eventItem;
        public FlowInfoConfig flowInfoConfig;
        public FlowNodeMeta flowNodeMeta;
    }
}
