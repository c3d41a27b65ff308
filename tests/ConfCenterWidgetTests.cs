/*
 * Checks that the widget configuration service reads a widget file from the shared widgetconfigs
 * folder when the solution is empty, reads it from that solution's own widgetconfigs folder when
 * one is named, and answers a failure flag with a message when the file is in neither. Files with
 * the same name but different titles go into both folders, so the returned title shows which
 * folder was read. Both folders are removed afterwards.
 */
using System.IO;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 303's widget configuration service at Services/Peldavia_MapGISCitySvr_ConfCenter/REST/ConfCenterREST.svc:
    /// a widget's file under ConfCenter/widgetconfigs/, or under a solution's ConfCenter/&lt;solution&gt;/widgetconfigs/.
    /// </summary>
    [TestFixture]
    public class ConfCenterWidgetTests
    {
        private const string Service = "/Services/Peldavia_MapGISCitySvr_ConfCenter/REST/ConfCenterREST.svc";
        /// <summary>
        /// Every element of the answer is qualified by this data-contract namespace, so a lookup
        /// without it returns null.
        /// </summary>
        private static readonly XNamespace Ns = "http://schemas.datacontract.org/2004/07/Peldavia.MapGISCitySvr.ConfCenter";
        /// <summary>
        /// Two levels above the test output directory; the folders the test writes must sit where
        /// the service reads ConfCenter.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        private static XElement Widget(string solution, string fileName)
        {
            // Solution and file name are appended unescaped, so an empty solution sends
            // "solution=&fileName=…". A body that is not XML throws here, before any assertion.
            return XElement.Parse(Site.Get(Service + "/WidgetConfig?solution=" + solution + "&fileName=" + fileName));
        }

        [Test]
        public void AWidgetFileIsReadFromTheDefaultFolderOrItsSolutionsAndAMissingOneIsRefused()
        {
            string shared = Path.Combine(Root, "ConfCenter", "widgetconfigs");
            string ofSolution = Path.Combine(Root, "ConfCenter", "default", "widgetconfigs");
            try
            {
                Directory.CreateDirectory(shared);
                Directory.CreateDirectory(ofSolution);
                // Same name in both folders with different titles, so the configXML that comes
                // back identifies the folder that served it.
                File.WriteAllText(Path.Combine(shared, "h18查询.xml"), "<widget><title>查询</title></widget>");
                File.WriteAllText(Path.Combine(ofSolution, "h18查询.xml"), "<widget><title>方案查询</title></widget>");

                // The empty solution selects the shared folder and its plain title.
                XElement common = Widget("", "h18查询.xml");
                Assert.That((string)common.Element(Ns + "isSuccess"), Is.EqualTo("true"));
                Assert.That((string)common.Element(Ns + "configXML"), Is.EqualTo("<widget><title>查询</title></widget>"));
                Assert.That((string)Widget("default", "h18查询.xml").Element(Ns + "configXML"), Is.EqualTo("<widget><title>方案查询</title></widget>"));

                // This name has no file in either folder, so the answer carries isSuccess false
                // and the service's not-found message.
                XElement missing = Widget("default", "h18无此微件.xml");
                Assert.That((string)missing.Element(Ns + "isSuccess"), Is.EqualTo("false"));
                Assert.That((string)missing.Element(Ns + "msg"), Is.EqualTo("请求的配置文件不存在"));
            }
            finally
            {
                // Recursive delete runs even after a failed assertion, and removes anything else
                // placed in these folders too.
                if (Directory.Exists(shared)) Directory.Delete(shared, true);
                if (Directory.Exists(ofSolution)) Directory.Delete(ofSolution, true);
            }
        }
    }
}
