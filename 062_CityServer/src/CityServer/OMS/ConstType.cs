/*
 * Declares a callback taking IP, service name, index and message strings, plus the Target enum.
 */
namespace CityServer.OMS
{
    /// <summary>
    /// 委托
    /// </summary>
    public delegate void MyDelegate(string IP, string serviceName, string index, string message);

    public enum Target
    {
        TransPara,
        Role,
        KeyValue,
        MetaData
    }
}
