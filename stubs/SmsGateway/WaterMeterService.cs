// Route of the HTTP stand-in: the water meter web service (SOAP 1.1, document/literal, service
// InterfaceMethodsService) that 012's WebServiceHelper reads through a proxy it makes from the
// service's WSDL (the data dictionary's 汇中Webservice接口配置/地址 points at /hzmeter/InterfaceMethods).
// "?WSDL" answers the description; getUserData(organization), getRealTimeData(organization, meters) and
// getHistoryData(meter, start, end, pageIndex, pageSize) answer JSON text from the meters the test
// gives (their user type, a reading's other values), success "false" for an organization other than the test's;
// in the service's other form (032's helper) getHistoryData takes the organization first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public class WaterMeter
        {
            public string MeterCode, UserName, UserAddress, UserType;
            public List<KeyValuePair<DateTime, double>> Readings = new List<KeyValuePair<DateTime, double>>();
            /// <summary>A reading's other values by its time (timeFlow, zCumFlow, fCumFlow, press), where the test gives them.</summary>
            public Dictionary<DateTime, JObject> Values = new Dictionary<DateTime, JObject>();
        }

        private static readonly Dictionary<string, string[]> WaterMeterOperations = new Dictionary<string, string[]>
        {
            { "getUserData", new[] { "arg0" } }, { "getRealTimeData", new[] { "arg0", "arg1" } }, { "getHistoryData", new[] { "arg0", "arg1", "arg2", "arg3", "arg4" } }
        };

        private static string WaterMeterWsdl(string location, Dictionary<string, string[]> operations)
        {
            const string ns = "http://services.interfaceThree/";
            string elements = string.Concat(operations.Select(o =>
                "<xsd:element name=\"" + o.Key + "\"><xsd:complexType><xsd:sequence>" + string.Concat(o.Value.Select(a => "<xsd:element name=\"" + a + "\" type=\"xsd:string\" minOccurs=\"0\"/>"))
                + "</xsd:sequence></xsd:complexType></xsd:element><xsd:element name=\"" + o.Key + "Response\"><xsd:complexType><xsd:sequence><xsd:element name=\"return\" type=\"xsd:string\" minOccurs=\"0\"/></xsd:sequence></xsd:complexType></xsd:element>"));
            string messages = string.Concat(operations.Keys.Select(o => "<message name=\"" + o + "\"><part name=\"parameters\" element=\"tns:" + o + "\"/></message><message name=\"" + o + "Response\"><part name=\"parameters\" element=\"tns:" + o + "Response\"/></message>"));
            string portOperations = string.Concat(operations.Keys.Select(o => "<operation name=\"" + o + "\"><input message=\"tns:" + o + "\"/><output message=\"tns:" + o + "Response\"/></operation>"));
            string bindingOperations = string.Concat(operations.Keys.Select(o => "<operation name=\"" + o + "\"><soap:operation soapAction=\"\"/><input><soap:body use=\"literal\"/></input><output><soap:body use=\"literal\"/></output></operation>"));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><definitions xmlns=\"http://schemas.xmlsoap.org/wsdl/\" xmlns:soap=\"http://schemas.xmlsoap.org/wsdl/soap/\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:tns=\"" + ns
                + "\" targetNamespace=\"" + ns + "\" name=\"InterfaceMethodsService\"><types><xsd:schema targetNamespace=\"" + ns + "\">" + elements + "</xsd:schema></types>" + messages
                + "<portType name=\"InterfaceMethods\">" + portOperations + "</portType><binding name=\"InterfaceMethodsPortBinding\" type=\"tns:InterfaceMethods\"><soap:binding transport=\"http://schemas.xmlsoap.org/soap/http\" style=\"document\"/>"
                + bindingOperations + "</binding><service name=\"InterfaceMethodsService\"><port name=\"InterfaceMethodsPort\" binding=\"tns:InterfaceMethodsPortBinding\"><soap:address location=\"" + SecurityElement.Escape(location) + "\"/></port></service></definitions>";
        }

        /// <summary>The service; historyByOrganization: its form that asks for the history with the organization first (032's helper).</summary>
        public SmsGateway WaterMeterService(string organization, IList<WaterMeter> meters, bool historyByOrganization = false)
        {
            var operations = WaterMeterOperations.ToDictionary(o => o.Key, o => historyByOrganization && o.Key == "getHistoryData" ? Enumerable.Range(0, o.Value.Length + 1).Select(k => "arg" + k).ToArray() : o.Value);
            return Route("/hzmeter/", (context, p, body) =>
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                if (context.Request.Url.Query.Equals("?wsdl", StringComparison.OrdinalIgnoreCase))
                    return WaterMeterWsdl(context.Request.Url.GetLeftPart(UriPartial.Path), operations);
                XElement call = XDocument.Parse(body).Descendants().First(e => e.Parent != null && e.Parent.Name.LocalName == "Body");
                string[] args = operations[call.Name.LocalName].Select(a => (string)call.Elements().FirstOrDefault(e => e.Name.LocalName == a)).ToArray();
                bool otherOrganization = args[0] != organization && (call.Name.LocalName != "getHistoryData" || historyByOrganization);
                if (call.Name.LocalName == "getHistoryData" && historyByOrganization) args = args.Skip(1).ToArray();
                Func<WaterMeter, JObject> info = m => new JObject { ["meterCode"] = m.MeterCode, ["userName"] = m.UserName, ["userAddress"] = m.UserAddress, ["userType"] = m.UserType };
                Func<WaterMeter, KeyValuePair<DateTime, double>, JObject> value = (m, r) =>
                {
                    JObject v = info(m);
                    v["collectTime"] = r.Key.ToString("yyyy-MM-dd HH:mm:ss");
                    v["cumFlow"] = r.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    JObject more;
                    if (m.Values.TryGetValue(r.Key, out more)) v.Merge(more);
                    return v;
                };
                JObject result;
                WaterMeter meter = meters.FirstOrDefault(m => m.MeterCode == (call.Name.LocalName == "getHistoryData" ? args[0] : args.ElementAtOrDefault(1)));
                if (otherOrganization)
                    result = new JObject { ["success"] = "false", ["message"] = "机构不存在" };
                else if (call.Name.LocalName == "getUserData")
                    result = new JObject { ["success"] = "true", ["total"] = meters.Count.ToString(), ["data"] = new JArray(meters.Select(info)) };
                else if (meter == null && !(call.Name.LocalName == "getRealTimeData" && meters.Any(m => (args[1] ?? "").Split(',').Contains(m.MeterCode))))
                    result = new JObject { ["success"] = "false", ["message"] = "水表不存在" };
                else if (call.Name.LocalName == "getRealTimeData")
                {
                    // The latest reading of each meter named (one, or several separated by commas).
                    var named = meters.Where(m => (args[1] ?? "").Split(',').Contains(m.MeterCode)).ToList();
                    result = new JObject { ["success"] = "true", ["total"] = named.Count.ToString(), ["data"] = new JArray(named.SelectMany(m => m.Readings.OrderBy(r => r.Key).Reverse().Take(1).Select(r => value(m, r)))) };
                }
                else
                {
                    var range = meter.Readings.Where(r => r.Key >= DateTime.Parse(args[1]) && r.Key <= DateTime.Parse(args[2])).OrderBy(r => r.Key).ToList();
                    int index = int.Parse(args[3]), size = int.Parse(args[4]);
                    result = new JObject { ["success"] = "true", ["total"] = range.Count.ToString(), ["data"] = new JArray(range.Skip((index - 1) * size).Take(size).Select(r => value(meter, r))) };
                }
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><ns2:" + call.Name.LocalName
                    + "Response xmlns:ns2=\"http://services.interfaceThree/\"><return>" + SecurityElement.Escape(result.ToString(Newtonsoft.Json.Formatting.None)) + "</return></ns2:" + call.Name.LocalName + "Response></soap:Body></soap:Envelope>";
            });
        }
    }
}
