namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.SqlServerDAL
{
    /// <summary>
    /// A patrol man's stored track (patrolhistory.tracestr: points "yyyy-MM-dd HH:mm:ss,x,y|" one after another) with the
    /// points CommitTraceDelete takes out of it.
    /// </summary>
    public class ADeletTrace
    {
        public string trace;

        /// <summary>
        /// Takes the point (in the track's own form, with its "|") out of the track.
        /// </summary>
        public void s(string point)
        {
            int at = trace.IndexOf(point);
            if (at >= 0)
                trace = trace.Remove(at, point.Length);
        }
    }
}
