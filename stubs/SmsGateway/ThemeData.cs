// Route of the HTTP stand-in: the thematic map data that 012's GetXmlData reads
// (ConfCenter/<solution>/DataSync/xmldata.json, /xmldata/values): an XML document with a row element
// (sensorID, value, time) for each reading the test gives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway ThemeData(IList<Tuple<string, double, DateTime>> readings)
        {
            return Route("/xmldata/", (context, p, body) =>
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                return new XDocument(new XElement("root", readings.Select(r => new XElement("row", new XAttribute("sensorID", r.Item1),
                    new XAttribute("value", r.Item2.ToString(System.Globalization.CultureInfo.InvariantCulture)), new XAttribute("time", r.Item3.ToString("yyyy-MM-dd HH:mm:ss")))))).ToString();
            });
        }
    }
}
