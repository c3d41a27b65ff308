using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;

namespace MapgisCity_BRITENIX_GL.Code.DAL
{
    /// <summary>
    /// The hotline system's business dictionary (the feedback choices, a group's words, a person's
    /// hotline user) and the feedback sent to it, which no file holds: no file names the hotline
    /// system's dictionary, user or feedback addresses (176 names only its task, resource and sign-in
    /// addresses), so these answer 501 (README.md, 176's row).
    /// </summary>
    public static class FeedbackDicManager
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);

        public static ResultData<LevelItem> FetchFeedbackDic() => throw Pending();
        public static ResultWithoutData CaseFeedback(FeedbackInfo info) => throw Pending();
        public static string FetchDicFromServer(string group, int count) => throw Pending();
        public static string Get3HUserIDByName(string name) => throw Pending();
    }
}
