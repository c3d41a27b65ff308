using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;
using CityInterface.Stubs;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>286_FenneVan through its class (no part calls it yet), on the billing query service's stand-in route.</summary>
    [TestFixture]
    public class FenneVanTests
    {
        [Test]
        public void UserInfoComesBackInPagesOfTenThousandRowsWithoutTheRowNumber()
        {
            var users = new DataTable("Table");
            users.Columns.Add("用户编号");
            users.Columns.Add("用户名称");
            for (int i = 1; i <= 10001; i++)
                users.Rows.Add("U" + i, "用户" + i);
            using (new SmsGateway("http://127.0.0.1:8120/").BillingQuery("/bsService/Service.asmx", users))
            {
                // Under Mono a SOAP client's first call puts System.Web's configuration in this process's
                // place, where the settings the other tests read are not: it is put back after the call.
                FieldInfo system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
                object clientSystem = system.GetValue(null);
                List<DataTable> pages;
                try
                {
                    pages = new FenneVan.FenneVan("http://127.0.0.1:8120/bsService/Service.asmx").getUserInfo();
                }
                finally
                {
                    system.SetValue(null, clientSystem);
                }

                Assert.That(pages.Count, Is.EqualTo(2));
                Assert.That(pages[0].Rows.Count, Is.EqualTo(10000));
                Assert.That(pages[0].Columns.Contains("R"), Is.False);
                Assert.That(pages[0].Rows[9999]["用户编号"], Is.EqualTo("U10000"));
                Assert.That(pages[1].Rows.Count, Is.EqualTo(1));
                Assert.That(pages[1].Rows[0]["用户名称"], Is.EqualTo("用户10001"));
            }
        }
    }
}
