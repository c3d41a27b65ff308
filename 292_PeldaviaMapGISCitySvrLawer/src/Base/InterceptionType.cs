namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public enum InterceptionType
    {
        None,
        LogInvoke,
        JsonXml,
        All
    }
}
