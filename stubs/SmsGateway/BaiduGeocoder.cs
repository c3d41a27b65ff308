// Stand-in route for the Baidu map web API's address geocoder (geocoder/v2/?ak=&city=&address=&output=json),
// which 083's KFEventXYFix reaches through the server proxy (setting GeocoderAddressUrl in
// ConfCenter/<solution>/BaiduAPIConfig.xml). It answers status 0 with the BD-09 location of an
// address the test gives it, and status 1 (no result) for any other address; asked for a location
// (reverse geocoding), the address of the nearest place it was given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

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
                // Reverse geocoding (location=lat,lng, which 005's GeocoderReverse asks): the address of the nearest place.
                string[] location = (parameters["location"] ?? "").Split(',');
                if (parameters["ak"] != null && location.Length == 2 && places.Count > 0)
                {
                    double lat = double.Parse(location[0], CultureInfo.InvariantCulture), lng = double.Parse(location[1], CultureInfo.InvariantCulture);
                    string nearest = places.OrderBy(p => Math.Pow(p.Value.Key - lng, 2) + Math.Pow(p.Value.Value - lat, 2)).First().Key;
                    return string.Format(CultureInfo.InvariantCulture,
                        "{{\"status\":0,\"result\":{{\"location\":{{\"lng\":{0},\"lat\":{1}}},\"formatted_address\":\"{2}\"}}}}", lng, lat, nearest);
                }
                if (parameters["ak"] == null || !places.TryGetValue(parameters["address"] ?? "", out place))
                    return "{\"status\":1,\"msg\":\"无相关结果\"}";
                return string.Format(CultureInfo.InvariantCulture,
                    "{{\"status\":0,\"result\":{{\"location\":{{\"lng\":{0},\"lat\":{1}}},\"precise\":1,\"confidence\":80,\"level\":\"门址\"}}}}", place.Key, place.Value);
            });
        }
    }
}
