/*
 * Drives the install and configuration pages over HTTP with Site.Get and Site.Post and checks the
 * text they render. The dictionary test edits a value through the page's grid: PostBack rebuilds
 * the hidden fields and posts an event target scraped from a __doPostBack link, so each step must
 * use the HTML the previous step returned. Saving writes to SysDictionary.Config, so the test
 * keeps the file's bytes and, in finally, restores both the value and the file. The IIS test calls
 * the install module's methods directly and expects each one to throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 196's install and configuration pages (Install/*.aspx): the checks of Install/Validate/ValidateList.xml (the wizard's
    /// step and the validation tool), the system dictionary's editor (conf/SysDictionary.Config) and the menu; the IIS
    /// virtual folders, which need IIS's metabase.
    /// </summary>
    [TestFixture]
    public class MelveTecInstallTests
    {
        /// <summary>
        /// Points at the dictionary file two folders above the test output directory, then down
        /// into web.
        /// </summary>
        private static readonly string Dictionary = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "web", "fx_apps", "CityInterface", "conf", "SysDictionary.Config");

        /// <summary>Posts the page's form back with its hidden fields, as its link or button with the given name would.</summary>
        private static string PostBack(string page, string html, string target, IDictionary<string, string> fields = null)
        {
            // Collects every hidden field whose name starts with two underscores, with its
            // HTML-decoded value; ToDictionary throws if the page repeats a name.
            var form = Regex.Matches(html, "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // __EVENTTARGET names the control whose postback is simulated; the event argument is
            // always blank.
            form["__EVENTTARGET"] = target;
            form["__EVENTARGUMENT"] = "";
            // Extra fields add to or override the hidden ones; a null set adds nothing.
            foreach (var f in fields ?? new Dictionary<string, string>()) form[f.Key] = f.Value;
            // Only the values are escaped with EscapeDataString; the keys are sent as they are.
            return Site.Post(page, string.Join("&", form.Select(f => f.Key + "=" + Uri.EscapeDataString(f.Value))), "application/x-www-form-urlencoded");
        }

        [Test]
        public void TheInstallChecksPassAndAnUnregisteredComponentIsReported()
        {
            // With set=1 the step page runs the checks, and its markup ends with the script call
            // that reports success.
            string step = Site.Get("/Install/Step2.aspx?set=1");
            StringAssert.Contains("Dll文件验证成功！", step);
            StringAssert.Contains("目录读写权限验证成功！", step);
            StringAssert.EndsWith("CheckFinish(true)</script>", step);
            // Without set the page still contains the result element.
            StringAssert.Contains("id=\"CheckResult\"", Site.Get("/Install/Step2.aspx"));

            string tool = Site.Get("/Install/CfgFileValidate.aspx");
            StringAssert.Contains("Dll文件验证成功", tool);
            StringAssert.Contains("文件夹权限验证成功!", tool);
            // Asking about a ProgID returns a bare HTML fragment, here reporting that the
            // component is not registered.
            Assert.That(Site.Get("/Install/CfgFileValidate.aspx?OP=CheckCom&ProgID=Scripting.FileSystemObject"),
                Is.EqualTo("组件[Scripting.FileSystemObject]<span style=\"color:red\">未注册！</span>"));
            // Without a ProgID the tool answers with its missing-parameter message.
            Assert.That(Site.Get("/Install/CfgFileValidate.aspx?OP=CheckCom"), Is.EqualTo("ProgID参数丢失！"));
        }

        [Test]
        public void ADictionaryValueIsEditedAndSaved()
        {
            // The file's bytes are kept so that finally can restore the file exactly.
            byte[] original = File.ReadAllBytes(Dictionary);
            const string page = "/Install/CfgTransfer.aspx";
            try
            {
                string grid = Site.Get(page);
                StringAssert.Contains(">Workflow.CaseNoTailMinLength</span></td><td>7</td>", grid);
                // Takes the target of the first postback link after the key; Singleline and the
                // lazy match let the search cross lines.
                string row = Regex.Match(grid, "Workflow.CaseNoTailMinLength</span>.*?__doPostBack\\(&#39;([^&]+)&#39;", RegexOptions.Singleline).Groups[1].Value;
                string editing = PostBack(page, grid, row);
                var boxes = Regex.Matches(editing, "<input type=\"text\" value=\"([^\"]*)\" name=\"([^\"]+)\"").Cast<Match>().ToList();
                // Edit mode shows two text boxes: the value and its description.
                Assert.That(boxes.Select(b => b.Groups[1].Value), Is.EqualTo(new[] { "7", "案件编号流水部分的最小长度" }));
                string update = Regex.Match(editing, "__doPostBack\\(&#39;([^&]+)&#39;[^>]*>保存", RegexOptions.Singleline).Groups[1].Value;
                // Sets the value box to 9 and the description box to x; the saved row still shows
                // the former description, not x.
                string saved = PostBack(page, editing, update, new Dictionary<string, string> { { boxes[0].Groups[2].Value, "9" }, { boxes[1].Groups[2].Value, "x" } });
                StringAssert.Contains(">Workflow.CaseNoTailMinLength</span></td><td>9</td><td>案件编号流水部分的最小长度</td>", saved);
                // The saved value reaches the file on disk.
                StringAssert.Contains("<value>9</value>", File.ReadAllText(Dictionary));

                // The row's target is scraped again from the saved page, because the links come
                // from the newly returned markup.
                row = Regex.Match(saved, "Workflow.CaseNoTailMinLength</span>.*?__doPostBack\\(&#39;([^&]+)&#39;", RegexOptions.Singleline).Groups[1].Value;
                editing = PostBack(page, saved, row);
                string cancel = Regex.Match(editing, "__doPostBack\\(&#39;([^&]+)&#39;[^>]*>取消", RegexOptions.Singleline).Groups[1].Value;
                // Cancelling a second edit keeps the saved 9.
                StringAssert.Contains("</span></td><td>9</td>", PostBack(page, editing, cancel));
            }
            finally
            {
                // Back to 7 in the program, then the file as it shipped.
                string grid = Site.Get(page);
                string row = Regex.Match(grid, "Workflow.CaseNoTailMinLength</span>.*?__doPostBack\\(&#39;([^&]+)&#39;", RegexOptions.Singleline).Groups[1].Value;
                string editing = PostBack(page, grid, row);
                // This pattern captures only the name, so group 1 here is the box's name, whereas
                // at the first edit group 2 was the name.
                var boxes = Regex.Matches(editing, "<input type=\"text\" value=\"[^\"]*\" name=\"([^\"]+)\"").Cast<Match>().ToList();
                string update = Regex.Match(editing, "__doPostBack\\(&#39;([^&]+)&#39;[^>]*>保存", RegexOptions.Singleline).Groups[1].Value;
                // The revert is skipped if the edit form did not render both boxes, so the file
                // restore below still runs.
                if (boxes.Count == 2)
                    PostBack(page, editing, update, new Dictionary<string, string> { { boxes[0].Groups[1].Value, "7" }, { boxes[1].Groups[1].Value, "" } });
                // The original bytes are written back whether or not the revert through the page
                // worked.
                File.WriteAllBytes(Dictionary, original);
            }
            // The menu page links to the dictionary editor.
            StringAssert.Contains("href=\"CfgTransfer.aspx\"", Site.Get("/Install/CfgMenu.aspx"));
        }

        [Test]
        public void AnIisVirtualFolderIsRefusedWithoutIisMetabase()
        {
            // Both calls throw on a machine without IIS's metabase.
            Assert.That(() => MelveTec.Modules.Install.IISManage.CreateWebVirtual("localhost", "CityInterface", "/tmp"), Throws.Exception);
            Assert.That(() => MelveTec.Modules.Install.IISManage.DeleteWebVirtual("localhost", "CityInterface"), Throws.Exception);
        }
    }
}
