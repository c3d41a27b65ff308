using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using NPOI.HSSF.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 331's water meter copy-out: a workbook of meters uploaded through its handler
    /// (Services/Peldavia_MapGISCitySvr_WatermeterCopyoutService/Handler.ashx) and read back by its SOAP service's
    /// ImportExcelWaterMeters (WatermeterCopyoutService.svc; the Koogra reader's stand-in on NPOI).
    /// </summary>
    [TestFixture]
    public class WatermeterCopyoutTests
    {
        private const string Folder = "/Services/Peldavia_MapGISCitySvr_WatermeterCopyoutService/";
        private const string Tempuri = "http://tempuri.org/";

        private static HttpStatusCode Upload(string uploader, byte[] workbook)
        {
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + Folder + "Handler.ashx?Uploader=" + uploader);
            request.Method = "POST";
            request.ContentType = "application/octet-stream";
            using (var stream = request.GetRequestStream())
                stream.Write(workbook, 0, workbook.Length);
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                    return response.StatusCode;
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var response = (HttpWebResponse)ex.Response)
                    return response.StatusCode;
            }
        }

        private static XElement Import(string userName)
        {
            string body = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><ImportExcelWaterMeters xmlns=\"" + Tempuri +
                          "\"><userName>" + userName + "</userName><planID>1</planID></ImportExcelWaterMeters></s:Body></s:Envelope>";
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + Folder + "WatermeterCopyoutService.svc");
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"" + Tempuri + "IWatermeterCopyoutService/ImportExcelWaterMeters\"");
            byte[] data = Encoding.UTF8.GetBytes(body);
            using (var stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            using (var response = (HttpWebResponse)request.GetResponse())
                return XElement.Parse(Site.Read(response)).Descendants().Single(e => e.Name.LocalName == "ImportExcelWaterMetersResponse");
        }

        private static byte[] Workbook()
        {
            var book = new HSSFWorkbook();
            var sheet = book.CreateSheet("水表");
            string[][] rows =
            {
                new[] { "表号", "X", "Y", "原表号", "供水编号", "口径", "位置", "用户", "表标识", "单价" },
                new[] { "WM331-1", "114.5", "30.25", "O-1", "S-1", "20", "一楼", "张三", "M-1", "2.5" },
                new[] { "WM331-2", "", "", "O-2", "S-2", "25", "二楼", "李四", "M-2", "3" },
            };
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                    row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            using (var memory = new MemoryStream())
            {
                book.Write(memory);
                return memory.ToArray();
            }
        }

        [Test]
        public void UploadedWorkbookIsImportedAsMeters()
        {
            Assert.That(Upload("meter331", Workbook()), Is.EqualTo(HttpStatusCode.OK));
            XElement answer = Import("meter331");
            Assert.That(answer.Elements().First(e => e.Name.LocalName == "ImportExcelWaterMetersResult").Value, Is.EqualTo("2"));
            var meters = answer.Descendants().Where(e => e.Name.LocalName == "WaterMeter").ToList();
            Assert.That(meters.Select(m => m.Elements().Single(e => e.Name.LocalName == "SerialNO").Value), Is.EqualTo(new[] { "WM331-1", "WM331-2" }));
            Assert.That(meters[0].Elements().Single(e => e.Name.LocalName == "XPos").Value, Is.EqualTo("114.5"));
            Assert.That(meters[1].Elements().Single(e => e.Name.LocalName == "XPos").Value, Is.EqualTo("0"), "no place given");
            Assert.That(meters[1].Elements().Single(e => e.Name.LocalName == "WaterUsername").Value, Is.EqualTo("李四"));

            Assert.That(Import("nobody331").Elements().First(e => e.Name.LocalName == "ImportExcelWaterMetersResult").Value, Is.EqualTo("0"));
            Assert.That(Upload("..%2F..%2Fmeter331", Workbook()), Is.Not.EqualTo(HttpStatusCode.OK), "a name outside the upload folder");
        }
    }
}
