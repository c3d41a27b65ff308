/*
 * Runs the common-communication calls end to end. Meetings and reports are posted, found again by
 * receiver, sender and date, and given files linked through a GUID that also appears in each
 * file's path. Posting them leaves timely messages for the receiver, which the first test marks
 * read and deletes while it watches the unread and total counts. The second test reads a new
 * contact case's steps and a project's files as they are given for printing.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>300's 部落通讯: meetings and special reports with their files, the short messages they leave, a case's steps and a project's files for print.</summary>
    public partial class ValsaTixTests
    {
        [Test]
        public void MeetingsAndReportsAreSentWithTheirFilesAndTheirMessagesRead()
        {
            WorkflowData.EnsureUsers();
            string guid = Guid.NewGuid().ToString("N");
            // The meeting's GUID links it to the file saved next, whose path contains it.
            Status(Post("CommonManage/AddMeetingMsg", new[] { new { MeetingTitle = "周例会", Accepter = "测试乙", AccepterID = UserB, AcceptDepartment = "测试监理单位", Details = "进度", MeetingTime = "2024-06-03 09:00:00", MeetingPlace = "三楼", GUID = guid, Sender = "测试甲", SENDERID = UserA } }), "");
            Assert.That((string)Post("CommonManage/AddMeetingMsg", new object[0])["errMsg"], Is.EqualTo("错误的会议信息"));
            // Sorted by MeetingID in descending order, the first row is the newest meeting.
            JToken meeting = Me(Get("CommonManage/GetAllMeetingMsg?UserName=测试乙&Sender=测试甲&pageSize=10&pageIndex=1&sortFields=MeetingID&direction=desc&dataFrom=2024-06-01&dataTo=2024-06-30"), "0000").First();
            Assert.That((string)meeting["MeetingPlace"], Is.EqualTo("三楼"));
            // A sort field with extra text after the column name is refused, with 1004 under
            // say.statusCode.
            Assert.That(Get("CommonManage/GetAllMeetingMsg?UserName=测试乙&Sender=&pageSize=10&pageIndex=1&sortFields=MeetingID;drop&direction=desc&dataFrom=&dataTo=")["say"]["statusCode"].ToString(), Is.EqualTo("1004"));

            Status(Post("CommonManage/SaveMeetingAttachmentInfo", new[] { new { FileType = "会议附件", FileName = "纪要.doc", FileSize = "3", FilePath = "meeting/" + guid + "/纪要.doc", Uploader = "测试甲" } }), "");
            JToken file = Me(Get("CommonManage/GetMeetingAttachmentByGUID?GUID=" + guid)).Single();
            Assert.That((string)file["FileName"], Is.EqualTo("纪要.doc"));
            Assert.That(Me(Get("CommonManage/GetMeetingAttachmentByGUID?GUID="), "Ex21001"), Is.Empty);
            Assert.That((int)Me(Get("CommonManage/MeetingAttachmentDel?ID=" + file["ID"]))[0], Is.EqualTo(1));
            // A deleted file may still be listed, so the check is only that no row with EXIST 1
            // remains.
            Assert.That(Me(Get("CommonManage/GetMeetingAttachmentByGUID?GUID=" + guid)).Where(f => (string)f["EXIST"] == "1"), Is.Empty);
            Assert.That((int)Me(Get("CommonManage/MeetingAttachmentDel?ID="), "EX21001")[0], Is.EqualTo(-1));

            string report = Guid.NewGuid().ToString("N");
            Status(Post("CommonManage/AddReportMsg", new[] { new { SendTime = "2024-06-04 10:00:00", ReportTitle = "安全专报", Accepter = "测试乙", AccepterID = UserB, AcceptDepartment = "测试监理单位", Details = "隐患", GUID = report, SENDER = "测试甲", SENDERID = UserA } }), "");
            Assert.That((string)Me(Get("CommonManage/GetAllReportMsg?UserName=测试乙&Sender=测试甲&pageSize=10&pageIndex=1&sortFields=ReportID&direction=desc&dataFrom=&dataTo="), "0000").First()["ReportTitle"], Is.EqualTo("安全专报"));
            // The report's file is written straight to the file table with the report GUID in its
            // URL, and that is how the lookup by GUID finds it.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_FILEINFO (FILETYPE, FILENAME, URL, EXIST) VALUES (N'专题报告附件', N'专报.pdf', @p0, 1)", "report/" + report + "/专报.pdf");
            Assert.That(Me(Get("CommonManage/GetReportAttachmentByGUID?GUID=" + report), "0000").Select(f => (string)f["FileName"]), Is.EqualTo(new[] { "专报.pdf" }));

            JArray messages = Me(Get("CommonManage/GetAllTimelyMsg?userID=" + UserB + "&pageSize=50&pageIndex=1&sortFields=MSG_ID&direction=desc"), "0000");
            Assert.That(messages.Select(m => (string)m["MsgContent"]), Does.Contain("您有新的会议消息,请注意查收"));
            JArray unread = Me(Get("UsersUnReadMsg?userID=" + UserB + "&pageSize=50&pageIndex=1&sortFields=MSG_ID&direction=desc"));
            // At least two unread messages must exist, because the two newest are marked read and
            // deleted below.
            Assert.That(unread.Count, Is.GreaterThanOrEqualTo(2));
            string first = (string)messages[0]["TimelyMsgID"], second = (string)messages[1]["TimelyMsgID"];
            Assert.That((int)Post("CommonManage/changeReMark", new[] { new { TimelyMsgID = first } }), Is.EqualTo(1));
            // Marking the newest message read lowers the unread count by exactly one.
            Assert.That(Me(Get("UsersUnReadMsg?userID=" + UserB + "&pageSize=50&pageIndex=1&sortFields=MSG_ID&direction=desc")).Count, Is.EqualTo(unread.Count - 1));
            Assert.That((int)Get("CommonManage/DeleteTimelyMsg?TimelyMsgID=" + first), Is.EqualTo(1));
            // DeleteTimelyMsg returns the number of messages removed, so deleting the same id
            // again gives 0.
            Assert.That((int)Get("CommonManage/DeleteTimelyMsg?TimelyMsgID=" + first), Is.EqualTo(0), "gone already");
            Assert.That((int)Post("CommonManage/oneKeyDelete", new[] { new { TimelyMsgID = second } }), Is.EqualTo(1));
            // oneKeyDelete takes an array of ids. With two messages deleted, the full list is two
            // shorter than at first.
            Assert.That(Me(Get("CommonManage/GetAllTimelyMsg?userID=" + UserB + "&pageSize=50&pageIndex=1&sortFields=MSG_ID&direction=desc"), "0000").Count, Is.EqualTo(messages.Count - 2));
        }

        /// <summary>
        /// Compares statusCode with the expected code, where an expected "" means success. A given
        /// 0000 compares as "" and passes, while a given 1004 compares as 1004 against "" and fails
        /// with the whole status in the message.
        /// </summary>
        private static void Status(JToken status, string code)
        {
            string given = (string)status["statusCode"];
            Assert.That(code == "" && given == "0000" ? "" : given, Is.EqualTo(code), status.ToString());
        }

        [Test]
        public void ACasesStepsAndAProjectsFilesAreGivenForPrinting()
        {
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("工程联系单", 9611, "受理", "审核", "复核");
            ValsaTixData.Units();
            string caseNo = ContactCase(project);
            JArray steps = Me(Get("CommonManage/ProjectCaseProcedure?CaseNO=" + caseNo));
            // The new case has two steps, the first handled by UserA's name and the second by
            // UserB's. The first step's SuperDept comes from the units that Units set up.
            Assert.That(steps.Select(s => (string)s["ConductPersons"]), Is.EqualTo(new[] { "测试甲", "测试乙" }));
            Assert.That((string)steps[0]["SuperDept"], Is.EqualTo("测试燃气集团"));
            Assert.That(Me(Get("CommonManage/ProjectCaseProcedure?CaseNO=none")), Is.Empty);

            Me(Post("AttachmentIn", new[] { new { ProjectID = project.ToString(), FileType = "联系单", FileName = "联系单.pdf", FileSize = "2", FilePath = "files/联系单.pdf", Uploader = "测试甲" } }));
            Assert.That(Me(Get("CommonManage/GetFileInfoByRrojectId?ProjectID=" + project)).Select(f => (string)f["FileName"]), Is.EqualTo(new[] { "联系单.pdf" }));
            Assert.That(Me(Get("CommonManage/GetFileInfoByRrojectId?ProjectID=-1")), Is.Empty);
            // The using block disposes the response, and only its status code is read.
            using (var print = Site.Send("GET", Svc + "CommonManage/OneKeyPrint?ProjectID=" + project + "&flag=1"))
                Assert.That((int)print.StatusCode, Is.EqualTo(501), "no layout of the forms in the tree");
        }
    }
}
