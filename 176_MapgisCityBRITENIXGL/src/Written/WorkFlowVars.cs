namespace MapgisCity_BRITENIX_GL.Code.Model
{
    /// <summary>
    /// The workflow variables type that 176's WorkFlowVars derives from. No file holds it or reads a
    /// member of it, so it holds none.
    /// </summary>
    public class WorkFlowVars
    {
    }
}
