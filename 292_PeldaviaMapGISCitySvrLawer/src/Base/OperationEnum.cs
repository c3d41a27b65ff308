namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public enum OperationEnum
    {
        PUT,
        GET,
        POST,
        DELETE    
    }
}
