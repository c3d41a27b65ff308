/*
 * Declares a local WorkFlowVars that inherits everything unchanged from the model type.
 */
namespace MapgisCity_BRITENIX_GL
{
    public class WorkFlowVars:MapgisCity_BRITENIX_GL.Code.Model.WorkFlowVars
    {
    }
}
