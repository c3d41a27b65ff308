namespace MelveTec.EgovInterface.DrawPanel
{
    /// <summary>A point of the flow map, in the designer's coordinates; the drawing code moves it in place.</summary>
    public class MPoint
    {
        public int X;
        public int Y;

        public MPoint(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>A line of the flow map from one activity to another, with its end points.</summary>
    public class FlowMapRoute
    {
        public FlowMapRoute(int fromActivityId, int toActivityId, MPoint from, MPoint to)
        {
            FromActivityId = fromActivityId;
            ToActivityId = toActivityId;
            From = from;
            To = to;
        }

        public int FromActivityId { get; private set; }
        public int ToActivityId { get; private set; }
        public MPoint From { get; private set; }
        public MPoint To { get; private set; }
    }
}
