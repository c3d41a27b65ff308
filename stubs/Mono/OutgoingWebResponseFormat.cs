// Stand-in for OutgoingWebResponseContext.Format (.NET 4.5), which Mono's System.ServiceModel.Web does not
// have: an operation that sets it (SetFormat) answers in that format whatever its contract names (WebDispatchFormatter
// writes a JSON reply itself when it is set to Json).
namespace System.ServiceModel.Web
{
    public static class OutgoingWebResponseFormat
    {
        internal const string Key = "CityInterface.OutgoingWebResponseFormat";

        public static WebMessageFormat? GetFormat(this OutgoingWebResponseContext response)
        {
            object format = null;
            return OperationContext.Current != null && OperationContext.Current.OutgoingMessageProperties.TryGetValue(Key, out format) ? (WebMessageFormat?)format : null;
        }

        public static void SetFormat(this OutgoingWebResponseContext response, WebMessageFormat? format)
        {
            OperationContext.Current.OutgoingMessageProperties[Key] = format;
        }
    }
}
