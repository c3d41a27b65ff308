/*
 * Smoke tests for the OMS service and the VelmeTec mobile service: login echo, solution name,
 * liveness, device registration and push messages. Registration results are checked directly in
 * RE_USER_NOTIFICATION. The push test runs a local stub gateway on port 8120 that records the
 * pushes it receives, and polls for them because a push may arrive after the service answers.
 */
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
            // The _version value 124 comes back as the message.
            Assert.That(Site.Get("/rest/services/OMS.svc/Login/LoginTest?_version=124"),
                Is.EqualTo("{\"success\":true,\"source\":0,\"message\":\"124\",\"messageEx\":\"\",\"token\":\"\"}"));
        }

        [Test]
        public void OmsSolutionNameIsTheConfigurationCentresSolution()
        {
            // The answer names the same default solution the configuration center uses.
            Assert.That(Site.Get("/rest/services/OMS.svc/L_GetSolutionName"), Does.Contain("\"message\":\"default\""));
        }

        [Test]
        public void VelmeTecUpdateInfoKeepsOneDeviceRowPerUser()
        {
            // registrationId is last so each call can append a different device id.
            const string path = "/VelmeTec/Rest.svc/updateInfo?userId=7301&loginName=zs&userName=%E5%BC%A0%E4%B8%89&registrationId=";
            Assert.That(Site.Get(path + "dev-a"), Does.Contain("<ResultCode>200</ResultCode>"));
            Assert.That(Site.Get(path + "dev-b"), Does.Contain("<ResultCode>200</ResultCode>"));
            // Registering dev-b after dev-a leaves one row holding dev-b, so a later registration
            // replaces the earlier one.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM RE_USER_NOTIFICATION WHERE user_id = @p0", "7301"), Is.EqualTo(1));
            Assert.That(WorkflowData.Scalar("SELECT registration_id FROM RE_USER_NOTIFICATION WHERE user_id = @p0", "7301"), Is.EqualTo("dev-b"));
        }

        [Test]
        public void VelmeTecTestAnswersThatTheServiceRuns()
        {
            Assert.That(Site.Get("/VelmeTec/Rest.svc/test"), Is.EqualTo("\"DoWork\""));
        }

        [Test]
        public void VelmeTecPushMsgSendsTheMessageToTheUsersDevices()
        {
            // Settings are ensured first so the stub expects the same AppKey and MasterSecret the
            // service sends.
            MobileSettings.Ensure();
            Site.Get("/VelmeTec/Rest.svc/updateInfo?userId=7302&loginName=ls&userName=lisi&registrationId=dev-7302");
            var pushes = new System.Collections.Generic.List<CityInterface.Stubs.SmsGateway.Push>();
            // The stub records pushes into the list until disposed at the end of the using block.
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").JPush("/jpush/v3/push", MobileSettings.AppKey, MobileSettings.MasterSecret, pushes))
            {
                Assert.That(Site.Get("/VelmeTec/Rest.svc/pushMsg?userIds=7302&userNames=&loginNames=&title=" + System.Uri.EscapeDataString("通知") + "&msg=" + System.Uri.EscapeDataString("请到3号阀门")),
                    Does.Contain("\"ResultCode\":200"));
                // Polls up to 50 × 100 ms = 5 s; the list is locked because the stub may add to it
                // from another thread.
                for (int i = 0; i < 50; i++)
                {
                    lock (pushes) if (pushes.Count > 0) break;
                    System.Threading.Thread.Sleep(100);
                }
                lock (pushes)
                {
                    Assert.That(pushes.Count, Is.EqualTo(1));
                    Assert.That(pushes[0].RegistrationIds, Is.EqualTo(new[] { "dev-7302" }));
                    Assert.That(pushes[0].Title + "/" + pushes[0].Content, Is.EqualTo("通知/请到3号阀门"));
                }
            }
        }

        [Test]
        public void VelmeTecPushMsgRefusesAnEmptyMessage()
        {
            // An empty msg is refused with ResultCode -100 and an empty-content message.
            string answer = Site.Get("/VelmeTec/Rest.svc/pushMsg?userIds=7301&userNames=&loginNames=&title=t&msg=");
            Assert.That(answer, Does.Contain("\"ResultCode\":-100"));
            Assert.That(answer, Does.Contain("信息内容不能为空"));
        }
    }
}
