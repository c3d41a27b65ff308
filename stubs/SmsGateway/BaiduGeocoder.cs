// Stand-in route for the Baidu map web API's address geocoder (geocoder/v2/?ak=&city=&address=&output=json),
// which 083's KFEventXYFix reaches through the server proxy (setting GeocoderAddressUrl in
// ConfCenter/<solution>/BaiduAPIConfig.xml). It answers status 0 with the BD-09 location of an
// address the test gives it, and status 1 (no result) for any other address.
using System.Collections.Generic;
using System.Globalization;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        /// <summary>Answers geocoder requests from the places given: address → (longitude, latitude), BD-09.</summary>
        public SmsGateway BaiduGeocoder(IDictionary<string, KeyValuePair<double, double>> places)
        {
            return Route("/geocoder", (context, parameters, body) =>
            {
                KeyValuePair<double, double> place;
                if (parameters["ak"] == null || !places.TryGetValue(parameters["address"] ?? "", out place))
                    return "{\"status\":1,\"msg\":\"无相关结果\"}";
                return string.Format(CultureInfo.InvariantCulture,
                    "{{\"status\":0,\"result\":{{\"location\":{{\"lng\":{0},\"lat\":{1}}},\"precise\":1,\"confidence\":80,\"level\":\"门址\"}}}}", place.Key, place.Value);
            });
        }
    }
}
