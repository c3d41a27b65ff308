/*
 * Calls the user provider's SOAP operations through the Soap helpers and checks either the result
 * text or the fault: HelloWorld, GetUserByID refused by the configured provider, and ValidateUser
 * on users seeded for it, the one test that needs SQL Server.
 */
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>185_ZalraViaUAMServices: the user provider web service at ZalraVia/UAMServices/Services/UserProviderSVC.asmx.</summary>
    [TestFixture]
    public class ZalraViaUAMServicesTests
    {
        private const string Service = "/ZalraVia/UAMServices/Services/UserProviderSVC.asmx";
        private const string Ns = "http://uam-services.example/";

        [Test]
        public void HelloWorldAnswers()
        {
            Assert.That(Soap.Result(Soap.Call(Service, Ns, "HelloWorld"), Ns, "HelloWorld"), Is.EqualTo("Hello World"));
        }

        [Test]
        public void UserByIdIsRefusedByTheLocalProviderTheConfigurationNames()
        {
            // conf/UAMServices.config names the local provider over FLOW_USERS, which looks users up
            // only to validate them.
            string fault = Soap.Fault(Soap.Call(Service, Ns, "GetUserByID", "<userId>1</userId>"));
            Assert.That(fault, Does.Contain("NotSupportedException"));
        }

        [Test, Category("SqlServer")]
        public void ValidateUserAcceptsTheRightPasswordAndRefusesAWrongOne()
        {
            // Seeds the workflow test users that the name and password below must match.
            WorkflowData.EnsureUsers();
            string ok = Soap.Result(Soap.Call(Service, Ns, "ValidateUser", "<name>wftest.b</name><password>pass-b</password>"), Ns, "ValidateUser");
            string bad = Soap.Result(Soap.Call(Service, Ns, "ValidateUser", "<name>wftest.b</name><password>wrong</password>"), Ns, "ValidateUser");
            // Either result name is accepted for each outcome, so the check holds whichever of the
            // two the provider reports.
            Assert.That(ok, Is.EqualTo("Success").Or.EqualTo("Valid"));
            Assert.That(bad, Is.EqualTo("InvalidPassword").Or.EqualTo("InvalidOrNoPassword"));
        }
    }
}
