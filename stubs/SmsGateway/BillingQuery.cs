// Route of the HTTP stand-in for the billing system's query web service that 286_FenneVan reads
// (bsService/Service.asmx, SOAP ExcuteGer): the billing database itself (Oracle) can't be had, so
// the rows the user query gives are the test's data, and each request is answered from them the
// way the service would answer the SQL FenneVan sends: "select count(*) from (...)" gives their
// count, the ROWNUM window "... where r >= a and r <= b" gives rows a to b with Oracle's R column.
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        /// <summary>Answers ExcuteGer at pathPrefix from the rows of the user query.</summary>
        public SmsGateway BillingQuery(string pathPrefix, DataTable rows)
        {
            return Route(pathPrefix, (context, parameters, body) =>
            {
                var request = new XmlDocument();
                request.LoadXml(body);
                string sql = request.GetElementsByTagName("sql", "http://tempuri.org/")[0].InnerText;
                var result = new DataTable("Table");
                Match window = Regex.Match(sql, @"where r >= (\d+) and r <= (\d+)");
                if (sql.StartsWith("select count(*) from (", StringComparison.OrdinalIgnoreCase))
                {
                    result.Columns.Add("COUNT(*)", typeof(decimal));
                    result.Rows.Add((decimal)rows.Rows.Count);
                }
                else if (window.Success)
                {
                    result = rows.Clone();
                    result.TableName = "Table";
                    result.Columns.Add("R", typeof(decimal));
                    int first = int.Parse(window.Groups[1].Value), last = int.Parse(window.Groups[2].Value);
                    for (int i = first; i <= last && i <= rows.Rows.Count; i++)
                    {
                        object[] values = rows.Rows[i - 1].ItemArray;
                        Array.Resize(ref values, values.Length + 1);
                        values[values.Length - 1] = (decimal)i;
                        result.Rows.Add(values);
                    }
                }
                else
                {
                    throw new ArgumentException("ORA-00900: invalid SQL statement");
                }
                context.Response.ContentType = "text/xml; charset=utf-8";
                var text = new StringWriter();
                using (XmlWriter xml = XmlWriter.Create(text, new XmlWriterSettings { Encoding = Encoding.UTF8 }))
                {
                    xml.WriteStartElement("soap", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
                    xml.WriteStartElement("soap", "Body", "http://schemas.xmlsoap.org/soap/envelope/");
                    xml.WriteStartElement("ExcuteGerResponse", "http://tempuri.org/");
                    xml.WriteStartElement("ExcuteGerResult", "http://tempuri.org/");
                    ((IXmlSerializable)result).WriteXml(xml);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                return text.ToString();
            });
        }
    }
}
