using System.Net;
using System.Text;
using CityServer.Baidu.v2;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace Peldavia.MapGISCitySvr.Locator
{
    /// <summary>
    /// The Baidu place search that 311's Locator_BaiduV2 calls on its service class and no part holds: the place API
    /// (BaiduAPIConfig.xml's SearchPlaceUrl, with the first place key not spent today) in the region, paged, read into
    /// its answer.
    /// </summary>
    public partial class LocatorService
    {
        public BaiduPlaceLocResult _Locator_BaiduV2(string keyWord, string region, int pageSize, int pageNum)
        {
            string url = REST.PlaceSearchParam.Create(region, keyWord, pageSize.ToString(), pageNum.ToString())
                .GetFormattedUrl(BaiduAPIConfig.ForbidPlaceApiAKAndGetNextAK(""));
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return JsonConvert.DeserializeObject<BaiduPlaceLocResult>(client.DownloadString(url));
            }
        }
    }
}
