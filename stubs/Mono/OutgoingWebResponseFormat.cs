// Stand-in for OutgoingWebResponseContext.Format (.NET 4.5), which Mono's System.ServiceModel.Web does not
// have: an operation that sets it answers in that format whatever its contract names (WebDispatchFormatter
// writes a JSON reply itself when it is set to Json).
namespace System.ServiceModel.Web
{
    public static class OutgoingWebResponseFormat
    {
        internal const string Key = "CityInterface.OutgoingWebResponseFormat";

        extension(OutgoingWebResponseContext response)
        {
            public WebMessageFormat? Format
            {
                get
                {
                    object format = null;
                    return OperationContext.Current != null && OperationContext.Current.OutgoingMessageProperties.TryGetValue(Key, out format) ? (WebMessageFormat?)format : null;
                }
                set { OperationContext.Current.OutgoingMessageProperties[Key] = value; }
            }
        }
    }
}
