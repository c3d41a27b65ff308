namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// The reply formats a service's f parameter names (237's SmallProjectBox passes json to its filter).
    /// </summary>
    public enum ReturnType
    {
        json
    }
}
