using System.Net;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service at rest/services/OMS.svc and 317's VelmeTec service at VelmeTec/Rest.svc.
    /// </summary>
    [TestFixture]
    public class CoreServicesTests
    {
        [Test]
        public void OmsLoginTestAnswersTheClientsVersion()
        {
            Assert.That(Site.Get("/rest/services/OMS.svc/Login/LoginTest?_version=124"),
                Is.EqualTo("{\"success\":true,\"source\":0,\"message\":\"124\",\"messageEx\":\"\",\"token\":\"\"}"));
        }

        [Test]
        public void OmsSolutionNameIsTheConfigurationCentresSolution()
        {
            Assert.That(Site.Get("/rest/services/OMS.svc/L_GetSolutionName"), Does.Contain("\"message\":\"default\""));
        }

        [Test]
        public void AnOmsOperationNotYetWrittenAnswersNotImplemented()
        {
            using (var response = Site.Send("GET", "/rest/services/OMS.svc/Scada_GetStationTypeList"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotImplemented));
        }

        [Test]
        public void VelmeTecUpdateInfoKeepsOneDeviceRowPerUser()
        {
            const string path = "/VelmeTec/Rest.svc/updateInfo?userId=7301&loginName=zs&userName=%E5%BC%A0%E4%B8%89&registrationId=";
            Assert.That(Site.Get(path + "dev-a"), Does.Contain("<ResultCode>200</ResultCode>"));
            Assert.That(Site.Get(path + "dev-b"), Does.Contain("<ResultCode>200</ResultCode>"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM RE_USER_NOTIFICATION WHERE user_id = @p0", "7301"), Is.EqualTo(1));
            Assert.That(WorkflowData.Scalar("SELECT registration_id FROM RE_USER_NOTIFICATION WHERE user_id = @p0", "7301"), Is.EqualTo("dev-b"));
        }

        [Test]
        public void VelmeTecPushMsgRefusesAnEmptyMessage()
        {
            string answer = Site.Get("/VelmeTec/Rest.svc/pushMsg?userIds=7301&userNames=&loginNames=&title=t&msg=");
            Assert.That(answer, Does.Contain("\"ResultCode\":-100"));
            Assert.That(answer, Does.Contain("信息内容不能为空"));
        }
    }
}
