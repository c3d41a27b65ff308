using System;
using System.Collections.Generic;
using System.Data;
using CityInterface.Stubs;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>286_FenneVan through its class (no part calls it yet), on the billing query service's stand-in route.</summary>
    [TestFixture]
    public class FenneVanTests
    {
        /// <summary>The stand-in and the client run in an application domain of their own: under Mono, System.Web's
        /// HttpUtility (which the stand-in parses requests with) puts System.Web's configuration in place of the
        /// tests' app.config for the rest of the domain it runs in.</summary>
        private class Client : MarshalByRefObject
        {
            public List<DataTable> UserInfo(DataTable users)
            {
                using (new SmsGateway("http://127.0.0.1:8120/").BillingQuery("/bsService/Service.asmx", users))
                    return new FenneVan.FenneVan("http://127.0.0.1:8120/bsService/Service.asmx").getUserInfo();
            }
        }

        [Test]
        public void UserInfoComesBackInPagesOfTenThousandRowsWithoutTheRowNumber()
        {
            var users = new DataTable("Table");
            users.Columns.Add("用户编号");
            users.Columns.Add("用户名称");
            for (int i = 1; i <= 10001; i++)
                users.Rows.Add("U" + i, "用户" + i);
            AppDomain domain = AppDomain.CreateDomain("FenneVan", null, AppDomain.CurrentDomain.SetupInformation);
            List<DataTable> pages;
            try
            {
                pages = ((Client)domain.CreateInstanceAndUnwrap(typeof(Client).Assembly.FullName, typeof(Client).FullName)).UserInfo(users);
            }
            finally
            {
                AppDomain.Unload(domain);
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
