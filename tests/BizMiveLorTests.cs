/*
 * Drives the order-review REST service end to end over HTTP and checks its effects straight in the
 * workflow database. Each test first builds its own rows through Order, Group, User and
 * RepairFlow, keyed by fresh strings from Key. It then calls the service through Call or Site and
 * reads the resulting columns back with WorkflowData. Orders move between 工单状态 values that the
 * tests pin down: 1 for a draft, 2 once an area holds it, 4 after a delay is asked, 5 after a
 * return is asked, 7 after a crew's return and 10 when finished. Call and the raw Site calls
 * differ only in whether the XML answer is reduced to its text.
 */
using System;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 098_CitySvrBizMiveLor (Services/CitySvr_Biz_MiveLor/REST/MiveLorRest.svc, the URL 304 calls; answers XML):
    /// the first platform's review of the delay and return requests its crews make of an order (CIV_GD_WX_CASELIST,
    /// its task point's case on the second platform), the crew's return and the order drawn back.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class BizMiveLorTests
    {
        /// <summary>
        /// Every request is this base plus an operation name and its query string, so
        /// "PDADrawBack?caseNo=…" makes the whole relative URL.
        /// </summary>
        const string Svc = "/Services/CitySvr_Biz_MiveLor/REST/MiveLorRest.svc/";

        /// <summary>
        /// Reduces the XML answer to the joined text of all its elements. The tests read an empty
        /// result as success with no message, and otherwise compare the message text itself.
        /// </summary>
        static string Call(string path)
        {
            return XElement.Parse(Site.Get(Svc + path)).Value;
        }

        /// <summary>
        /// Percent-encodes a query value. The Chinese reviewer names and opinions need it, since
        /// they cannot go into the URL as they are.
        /// </summary>
        static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>An order of the test's own in the given state, its task point on a second-platform case; its ID.</summary>
        static int Order(string caseNo, int state, string secondCase)
        {
            // Only the case number, the state and 是否存在 = 1 are set; every other column keeps its
            // default.
            WorkflowData.Execute("INSERT INTO CIV_GD_WX_CASELIST (CASENO, 工单状态, 是否存在) VALUES (@p0, @p1, 1)", caseNo, state);
            // Key makes each case number fresh, so MAX(ID) for that number picks the single row
            // just inserted.
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0", caseNo));
            // A null second case leaves the order with no task point at all. An empty string still
            // makes a task point row, and the dispatch test reads that row's CaseNo back after
            // dispatching.
            if (secondCase != null)
                WorkflowData.Execute("INSERT INTO CIV_GD_TaskPoint (GDID, CaseNo) VALUES (@p0, @p1)", id, secondCase);
            return id;
        }

        static string Key()
        {
            // Returns "ML-" followed by the first eight hex digits of a new GUID, eleven
            // characters in all. Every query in these tests selects by such keys, so a fresh value
            // per call keeps the rows of different tests and runs apart.
            return "ML-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Test]
        public void ADelayIsReviewedOnceAsAgreedOrNot()
        {
            string caseNo = Key(), refused = Key();
            // Both delay requests start at review state 0. The assertions show that path segment 1
            // turns this into 1 (agreed) and segment 0 turns it into 2 (refused).
            WorkflowData.Execute("INSERT INTO CIV_GD_ApplyDelay (一级平台CASENO, 审核状态) VALUES (@p0, 0), (@p1, 0)", caseNo, refused);
            // An agreed review answers with no message text and stores the reviewer's name in
            // 审核人用户名.
            Assert.That(Call("PDAVerifyDelay/1?caseNo=" + caseNo + "&verifyMan=" + Q("张三") + "&opinion=" + Q("同意")), Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT 审核状态 FROM CIV_GD_ApplyDelay WHERE 一级平台CASENO = @p0", caseNo).ToString(), Is.EqualTo("1"));
            Assert.That(WorkflowData.Scalar("SELECT 审核人用户名 FROM CIV_GD_ApplyDelay WHERE 一级平台CASENO = @p0", caseNo), Is.EqualTo("张三"));
            // Reviewed already: a second answer changes nothing.
            Call("PDAVerifyDelay/0?caseNo=" + caseNo + "&verifyMan=x&opinion=y");
            Assert.That(WorkflowData.Scalar("SELECT 审核状态 FROM CIV_GD_ApplyDelay WHERE 一级平台CASENO = @p0", caseNo).ToString(), Is.EqualTo("1"));
            // The 0 segment on a request that is still unreviewed yields review state 2.
            Call("PDAVerifyDelay/0?caseNo=" + refused + "&verifyMan=x&opinion=" + Q("不同意"));
            Assert.That(WorkflowData.Scalar("SELECT 审核状态 FROM CIV_GD_ApplyDelay WHERE 一级平台CASENO = @p0", refused).ToString(), Is.EqualTo("2"));
        }

        [Test]
        public void AReturnIsReviewedOnlyOnceTheSecondPlatformHasReturnedTheOrder()
        {
            // Two orders are in state 5, where a return has been asked. The third is in state 4,
            // which the review must leave alone.
            string agreed = Key(), refused = Key(), notYet = Key();
            Order(agreed, 5, null);
            Order(refused, 5, null);
            Order(notYet, 4, null);
            // Each order gets a pending return request (审核状态 0), keyed by its first-platform case
            // number.
            WorkflowData.Execute("INSERT INTO CIV_GD_ApplyBack (一级平台CASENO, 审核状态) VALUES (@p0, 0), (@p1, 0), (@p2, 0)", agreed, refused, notYet);

            Assert.That(Call("PDAVerifyBack/1?caseNo=" + agreed + "&verifyMan=a&opinion=b"), Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0", agreed).ToString(), Is.EqualTo("0"), "an agreed return deletes the order");
            Assert.That(WorkflowData.Scalar("SELECT 审核状态 FROM CIV_GD_ApplyBack WHERE 一级平台CASENO = @p0", agreed).ToString(), Is.EqualTo("1"));

            Call("PDAVerifyBack/0?caseNo=" + refused + "&verifyMan=a&opinion=b");
            Assert.That(WorkflowData.Scalar("SELECT 工单状态 FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0", refused).ToString(), Is.EqualTo("1"), "a refused return is a draft again");
            Assert.That(WorkflowData.Scalar("SELECT 审核状态 FROM CIV_GD_ApplyBack WHERE 一级平台CASENO = @p0", refused).ToString(), Is.EqualTo("2"));

            // The second platform has not returned it (state 4): nothing is reviewed.
            Call("PDAVerifyBack/1?caseNo=" + notYet + "&verifyMan=a&opinion=b");
            Assert.That(WorkflowData.Scalar("SELECT 工单状态 FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0", notYet).ToString(), Is.EqualTo("4"));
            Assert.That(WorkflowData.Scalar("SELECT 审核状态 FROM CIV_GD_ApplyBack WHERE 一级平台CASENO = @p0", notYet).ToString(), Is.EqualTo("0"));
        }

        [Test]
        public void ACrewReturnsAnOrderWhoseCaseIsStillInWork()
        {
            // Only the first order's second-platform case gets a doing row, so only it counts as
            // still in work. The other order has no doing row and is answered as finished.
            string caseNo = Key(), second = Key(), ended = Key(), endedSecond = Key();
            Order(caseNo, 3, second);
            Order(ended, 3, endedSecond);
            // The insert supplies ID0 itself, so COALESCE(MAX(ID0), 0) + 1 takes the next free
            // value. On an empty table that is 0 + 1 = 1.
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号) SELECT COALESCE(MAX(ID0), 0) + 1, @p0 FROM FLOWDOINGCASE", second);
            // Other tests read FLOWDOINGCASE too, so the doing row is deleted in the finally block
            // even when an assertion fails.
            try
            {
                Assert.That(Call("SetPDA2CaseBack?caseNo=" + caseNo + "&opinion=" + Q("地址不对")), Is.Empty);
                Assert.That(WorkflowData.Scalar("SELECT 工单状态 FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0", caseNo).ToString(), Is.EqualTo("7"));
                Assert.That(WorkflowData.Scalar("SELECT PDA退单意见 FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0", caseNo), Is.EqualTo("地址不对"));
                // An order whose case has no doing row is refused with this message, and it keeps
                // state 3.
                Assert.That(Call("SetPDA2CaseBack?caseNo=" + ended + "&opinion=x"), Is.EqualTo("工单已完成，无法回退"));
                Assert.That(WorkflowData.Scalar("SELECT 工单状态 FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0", ended).ToString(), Is.EqualTo("3"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 = @p0", second);
            }
        }

        [Test]
        public void AnOrderDrawnBackTakesItsSecondPlatformCaseWithIt()
        {
            string caseNo = Key(), second = Key(), alone = Key();
            // The first order's case gets a doing row and a case-info row. Drawing the order back
            // can then be seen to remove the order, its task point and both case rows.
            Order(caseNo, 1, second);
            Order(alone, 1, null);
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号) SELECT COALESCE(MAX(ID0), 0) + 1, @p0 FROM FLOWDOINGCASE", second);
            WorkflowData.Execute("INSERT INTO FLOW_CASEINFO (案件编号) VALUES (@p0)", second);
            Assert.That(Call("PDADrawBack?caseNo=" + caseNo), Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0", caseNo).ToString(), Is.EqualTo("0"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_TaskPoint WHERE CaseNo = @p0", second).ToString(), Is.EqualTo("0"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", second).ToString(), Is.EqualTo("0"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_CASEINFO WHERE 案件编号 = @p0", second).ToString(), Is.EqualTo("0"));
            // An order with no case on the second platform: only the order goes.
            Assert.That(Call("PDADrawBack?caseNo=" + alone), Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0", alone).ToString(), Is.EqualTo("0"));
        }

        [Test]
        public void AnOrdersFeedbacksAndStepsAreReadByItsCaseNumberAndID()
        {
            string caseNo = Key(), second = Key();
            int id = Order(caseNo, 3, second);
            // A CaseID and a step of their own, far from those other fixtures give theirs.
            int caseId = new Random().Next(970000000, 980000000);
            // Feedback rows are found through the order's CASEID, so the CASEID is set once the
            // order exists.
            WorkflowData.Execute("UPDATE CIV_GD_WX_CASELIST SET CASEID = @p0 WHERE ID = @p1", caseId, id);
            WorkflowData.Execute("INSERT INTO CIV_GD_WX_FEEDBACK (CaseID, 处理状态, fbContent) VALUES (@p0, N'已到场', @p1)", caseId, caseNo + "-fb");
            // The step row is keyed only by the second-platform case number. Finding it by the
            // order's case number shows that the read goes through the task point. Random.Next
            // excludes its upper bound, so the ID0 lies between 970000000 and 979999999.
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 承办意见, 承办时间) VALUES (@p0, @p1, @p2, GETDATE())", new Random().Next(970000000, 980000000), second, caseNo + "-step");
            Assert.That(Site.Get(Svc + "PDAFetchFeedback?caseNo=" + caseNo), Does.Contain(caseNo + "-fb"));
            Assert.That(Site.Get(Svc + "PDAFetchProcedure?caseNo=" + caseNo), Does.Contain(caseNo + "-step"));
            // A case number fresh from Key belongs to no order, so both reads answer with the
            // not-found text.
            Assert.That(Site.Get(Svc + "PDAFetchFeedback?caseNo=" + Key()), Does.Contain("案件不存在"));
            Assert.That(Site.Get(Svc + "PDAFetchProcedure?caseNo=" + Key()), Does.Contain("案件不存在"));
            // The same by the order's ID; an order that is not there has none.
            Assert.That(Site.Get(Svc + "FetchSomeGDAllFeedBack?GDID=" + id), Does.Contain(caseNo + "-fb"));
            Assert.That(Site.Get(Svc + "FetchSomeGDFlows?GDID=" + id), Does.Contain(caseNo + "-step"));
            // An ID of -1 matches no order, and the answer carries ResultCode 0.
            Assert.That(Site.Get(Svc + "FetchSomeGDFlows?GDID=-1"), Does.Contain("<ResultCode>0<"));
        }
        [Test]
        public void ACrewAsksADelayAndAReturnOfAnOrderThatStands()
        {
            string delayed = Key(), back = Key();
            // Both orders start in state 3. A random uid between 100000 and 999999 ties the
            // requests listed below to this test's user.
            int d = Order(delayed, 3, null), b = Order(back, 3, null), uid = new Random().Next(100000, 999999);
            // The JSON body is built by hand, with delayTime as a date string. Matching ">200<"
            // checks for an element whose whole text is 200.
            string answer = Site.Post(Svc + "ApplyDelay", "{\"CaseNO\":\"" + delayed + "\",\"uid\":" + uid + ",\"name\":\"a\",\"GDID\":" + d + ",\"meto\":\"rain\",\"delayTime\":\"2031-01-02\"}");
            Assert.That(answer, Does.Contain(">200<"));
            // Asking a delay moves the order to state 4.
            Assert.That(WorkflowData.Scalar("SELECT 工单状态 FROM CIV_GD_WX_CASELIST WHERE ID = @p0", d).ToString(), Is.EqualTo("4"));
            Assert.That(Site.Get(Svc + "FetchAllHasApplyYQGDList?uid=" + uid + "&level=2&departCode="), Does.Contain(delayed));
            Assert.That(Site.Post(Svc + "ApplyBack", "{\"level\":1,\"CaseNO\":\"" + back + "\",\"uid\":" + uid + ",\"name\":\"a\",\"GDID\":" + b + ",\"meto\":\"wrong\"}"), Does.Contain(">200<"));
            // Asking a return moves the order to state 5.
            Assert.That(WorkflowData.Scalar("SELECT 工单状态 FROM CIV_GD_WX_CASELIST WHERE ID = @p0", b).ToString(), Is.EqualTo("5"));
            // The return list holds the returned order but not the delayed one, so the two kinds
            // of request are listed apart.
            string backs = Site.Get(Svc + "FetchAllHasApplyTDGDList?uid=" + uid + "&level=2&departCode=");
            Assert.That(backs, Does.Contain(back));
            Assert.That(backs, Does.Not.Contain(delayed));
            // No such order: nothing is asked.
            Assert.That(Site.Post(Svc + "ApplyDelay", "{\"CaseNO\":\"x\",\"uid\":" + uid + ",\"GDID\":-5,\"delayTime\":\"2031-01-02\"}"), Does.Contain("申请延期错误"));
            // GDID -5 matches no order, so no delay row is written for it.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_ApplyDelay WHERE GDID = -5").ToString(), Is.EqualTo("0"));
        }
        /// <summary>The first platform's repair flow (流程ID 4, as the dispatch names it): the duty officer's 8, the station head's 9, the crew's 10.</summary>
        static void RepairFlow(int officers, int heads, int crews)
        {
            // EnsureFlow runs first, and only then are the rows of flow 4 rebuilt.
            WorkflowData.EnsureFlow();
            // Deletes the purviews of activities 8 to 10, then the flow's lines, its nodes and the
            // flow itself, so each run rebuilds a single definition.
            WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (8, 9, 10); DELETE FROM FLOWTEMPRLA WHERE 流程ID = 4; DELETE FROM FLOWNODE WHERE 流程ID = 4; DELETE FROM FLOWCTRLTBL WHERE 流程ID = 4");
            // NEXTCASENO starts at 1, and 年份 is the current year.
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (4, N'ML抢修流程', 4, 5, 1, 'ML', N'测试', 0, 1, @p0)", DateTime.Now.Year);
            // @p1 fills both 节点ID and 序号, so the nodes are ordered by their IDs 1, 2 and 3.
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                          "VALUES (@p0, 4, @p1, @p2, @p3, 1, 1, 2, 0, 0, 0, 0, 0, @p1, 1)";
            // Only the first node gets 节点类型 1; the other two get 0.
            WorkflowData.Execute(node, 8, 1, "值班员派遣", 1);
            WorkflowData.Execute(node, 9, 2, "站长派遣", 0);
            WorkflowData.Execute(node, 10, 3, "施工队处理", 0);
            // Two lines chain node 1 to node 2 and node 2 to node 3, and neither has 退回标记 set.
            WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (4, 1, 1, 2, 0, 0, 0), (4, 2, 2, 3, 0, 0, 0)");
            // Each activity is granted to one organization: 8 to the officers' group, 9 to the
            // heads' group and 10 to the crews' group.
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (8, @p0), (9, @p1), (10, @p2)", officers, heads, crews);
        }
        [Test]
        public void AnOrderIsDispatchedToItsAreasStationHeadAndOnToACrew()
        {
            string code = Key(), caseNo = Key(), headName = Key();
            // The group codes nest: the heads' group has the area's code plus "01" and the crews'
            // group the area's code plus "02". The officer's group gets an unrelated fresh code.
            int area = Group("区" + code, code), heads = Group(code + "站长", code + "01"), crews = Group("队" + code, code + "02");
            int officer = User(Key(), Group("值班" + code, Key())), head = User(headName, heads), crew = User(Key(), crews);
            // The officer's organization ID is read from its role row, and that organization is
            // the one allowed activity 8.
            RepairFlow(Convert.ToInt32(WorkflowData.Scalar("SELECT 机构ID FROM FLOW_USER_ROLE WHERE 用户ID = @p0", officer)), heads, crews);
            // The empty second case still makes a task point row. Its CaseNo is read back after
            // the dispatch.
            int id = Order(caseNo, 1, "");
            // A level 1 item is the duty officer's dispatch to the area's group ID. It names the
            // station head's user ID as innerAreaManagerID.
            string first = "[{\"level\":\"1\",\"uid\":" + officer + ",\"GDID\":" + id + ",\"toID\":" + area + ",\"meto\":\"x\",\"innerAreaManagerID\":\"" + head + "\"}]";
            // The trailing "<" checks that the summary ends right after the success count, with no
            // further clause.
            Assert.That(Site.Post(Svc + "Assign", first), Does.Contain("共1条记录;成功1条;<"));
            string second = WorkflowData.Scalar("SELECT CaseNo FROM CIV_GD_TaskPoint WHERE GDID = @p0", id).ToString();
            Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0 AND 活动ID = 9", second).ToString(), Is.EqualTo(head.ToString()), "handed to the area's station head");
            // The three columns are joined with slashes: the area's name, the head's name and
            // state 2, for example "区ML-…/ML-…/2".
            Assert.That(WorkflowData.Scalar("SELECT 所属区域 + '/' + 内部片管名称 + '/' + CAST(工单状态 AS varchar) FROM CIV_GD_WX_CASELIST WHERE ID = @p0", id), Is.EqualTo("区" + code + "/" + headName + "/2"));
            // Dispatched already by a duty officer: counted apart.
            Assert.That(Site.Post(Svc + "Assign", first), Does.Contain("其他1条单子已被他人分派"));

            // A level 2 item is the head's dispatch straight to the crew user's ID.
            Assert.That(Site.Post(Svc + "Assign", "[{\"level\":\"2\",\"uid\":" + head + ",\"GDID\":" + id + ",\"toID\":" + crew + ",\"meto\":\"y\"}]"), Does.Contain("成功1条;<"));
            Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0 AND 活动ID = 10", second).ToString(), Is.EqualTo(crew.ToString()), "handed on to the crew");
            Assert.That(WorkflowData.Scalar("SELECT 站长派遣时间 FROM CIV_GD_WX_CASELIST WHERE ID = @p0", id), Is.Not.EqualTo(DBNull.Value));
        }
        [Test]
        public void AnOrdersEarlierDelaysAndReturnsAreReadByKind()
        {
            string delay = Key(), back = Key();
            int id = Order(Key(), 4, null), other = Order(Key(), 4, null);
            // The first order gets one refused delay, with its note, and one pending return. The
            // second order gets neither.
            WorkflowData.Execute("INSERT INTO CIV_GD_ApplyDelay (GDID, 延期原因, 审核状态, 审核备注) VALUES (@p0, @p1, 2, N'不同意')", id, delay);
            WorkflowData.Execute("INSERT INTO CIV_GD_ApplyBack (GDID, 退单原因, 审核状态) VALUES (@p0, @p1, 0)", id, back);
            string delays = Site.Get(Svc + "GetSomeGDApplyTDOrYQDetail?GDID=" + id + "&type=1");
            // Type 1 reads delays, with their review note. Type 2 reads returns.
            Assert.That(delays, Does.Contain(delay).And.Contain("不同意").And.Not.Contain(back));
            Assert.That(Site.Get(Svc + "GetSomeGDApplyTDOrYQDetail?GDID=" + id + "&type=2"), Does.Contain(back).And.Not.Contain(delay));
            Assert.That(Site.Get(Svc + "GetSomeGDApplyTDOrYQDetail?GDID=" + other + "&type=1"), Does.Not.Contain(delay), "another order's");
        }
        [Test]
        public void AnOrderDispatchedAlreadyIsCountedApart()
        {
            string taken = Key(), loose = Key();
            // The first order is in state 3. The second is in state 2 and has no task point.
            int t = Order(taken, 3, null), l = Order(loose, 2, null);
            string answer = Site.Post(Svc + "Assign", "[{\"level\":\"2\",\"uid\":5,\"GDID\":" + t + ",\"toID\":3,\"meto\":\"x\"},{\"level\":\"2\",\"uid\":5,\"GDID\":" + l + ",\"toID\":3,\"meto\":\"x\"}]");
            // The first is a crew leader's already; the second has no step on the second platform to hand on.
            Assert.That(answer, Does.Contain("共2条记录;成功0条;失败1条;其他1条单子已被他人分派"));
            // An empty array is refused as a bad parameter before any order is looked at.
            Assert.That(Site.Post(Svc + "Assign", "[]"), Does.Contain("参数不正确"));
        }
        [Test]
        public void ACasesPicturesAreUnpackedAndNamedOnItsOrder()
        {
            string caseNo = Key(), none = Key();
            Order(caseNo, 3, null);
            Order(none, 3, null);
            byte[] zip;
            // The archive must be disposed before ToArray, because disposing writes its central
            // directory. leaveOpen true keeps the MemoryStream usable after that.
            using (var memory = new System.IO.MemoryStream())
            {
                using (var archive = new System.IO.Compression.ZipArchive(memory, System.IO.Compression.ZipArchiveMode.Create, true))
                using (var entry = new System.IO.StreamWriter(archive.CreateEntry("a.jpg").Open()))
                    entry.Write("jpg");
                zip = memory.ToArray();
            }
            // 现场图片 holds the zip bytes, and exist is 1.
            WorkflowData.Execute("INSERT INTO ImageTemp (caseno, 现场图片, exist) VALUES (@p0, @p1, 1)", caseNo, zip);
            Assert.That(XElement.Parse(Site.Get(Svc + "TransImg?caseno=" + caseNo)).Value, Is.Empty);
            // The stored path is "DownPic/", then the case number, "/", and a name ending in
            // "_a.jpg", so the entry's own name is kept as the suffix.
            Assert.That(WorkflowData.Scalar("SELECT 现场图片 FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0", caseNo).ToString(), Does.StartWith("DownPic/" + caseNo + "/").And.EndWith("_a.jpg"));
            // No pictures sent: the order keeps none.
            Assert.That(XElement.Parse(Site.Get(Svc + "TransImg?caseno=" + none)).Value, Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT 现场图片 FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0", none), Is.EqualTo(DBNull.Value));
        }
        [Test]
        public void AnUploadedPictureIsAnsweredAsBase64()
        {
            string name = Key() + ".png";
            // The upload folder is two levels above the test output directory, under
            // buffile/OutFiles/UpLoadFiles. It is created if missing.
            string folder = System.IO.Path.Combine(System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "buffile", "OutFiles", "UpLoadFiles");
            System.IO.Directory.CreateDirectory(folder);
            // A real 2x2 bitmap is saved as PNG, so the answer has image bytes to encode. The file
            // is deleted in the finally block.
            using (var bitmap = new System.Drawing.Bitmap(2, 2))
                bitmap.Save(System.IO.Path.Combine(folder, name), System.Drawing.Imaging.ImageFormat.Png);
            try
            {
                XElement answer = XElement.Parse(Site.Get(Svc + "ImgToBase64String?imgUrl=" + name));
                Assert.That(answer.ToString(), Does.Contain(">200<"));
                Assert.That(answer.ToString(), Does.Contain("iVBORw0KGgo"), "a PNG's bytes");
                Assert.That(XElement.Parse(Site.Get(Svc + "ImgToBase64String?imgUrl=" + Key() + ".png")).ToString(), Does.Contain(">-400<"), "no such picture");
            }
            finally
            {
                System.IO.File.Delete(System.IO.Path.Combine(folder, name));
            }
        }
        /// <summary>
        /// Adds a group of kind 0 and returns its 机构ID as the highest one with that code. Callers
        /// pass fresh codes, so this is the new row.
        /// </summary>
        static int Group(string name, string code)
        {
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (名称, 编码, 类型) VALUES (@p0, @p1, 0)", name, code);
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(机构ID) FROM FLOW_GROUPS WHERE 编码 = @p0", code));
        }
        /// <summary>
        /// Adds a user, reads back the highest 用户ID with that name and gives the user one role in
        /// the group. Callers pass fresh names, so the ID is the new user's.
        /// </summary>
        static int User(string name, int group)
        {
            WorkflowData.Execute("INSERT INTO FLOW_USERS (名称) VALUES (@p0)", name);
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(用户ID) FROM FLOW_USERS WHERE 名称 = @p0", name));
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", id, group);
            return id;
        }
        [Test]
        public void TheRepairObjectsAreTheAreasStationsOrItsMembersButTheStationHeads()
        {
            string code = Key(), member = Key(), head = Key();
            int area = Group("区" + code, code);
            // The station's code is the area's code plus "01", which puts it under the area for
            // level 1.
            Group("站" + code, code + "01");
            User(member, area);
            // The head user holds two roles: one in a group whose name ends in 站长 and one in the
            // area itself. Level 2 must still leave this user out.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", User(head, Group(code + "站长", code + "02")), area);
            // Level 1 lists the area's stations, and level 2 lists its members.
            string stations = Site.Get(Svc + "FetchAllQXZOrQXYList?role=&level=1&departCode=" + code + "&uid=1");
            Assert.That(stations, Does.Contain("站" + code));
            Assert.That(stations, Does.Not.Contain("区" + code), "not the area itself");
            string members = Site.Get(Svc + "FetchAllQXZOrQXYList?role=&level=2&departCode=" + code + "&uid=1");
            Assert.That(members, Does.Contain(member));
            Assert.That(members, Does.Not.Contain(head), "a station head");
            Assert.That(Site.Get(Svc + "FetchAllQXZOrQXYList?role=&level=1&departCode=" + Key() + "&uid=1"), Does.Contain("没有查询到工单"));
        }
        [Test]
        public void AnOrdersTaskPointsAreThoseHandedToTheUsersDepartment()
        {
            string caseNo = Key(), second = Key(), code = Key();
            // The order is in state 2 and has a task point on a second-platform case.
            int id = Order(caseNo, 2, second);
            // The task point's own ID is what the dispatch row refers to.
            int point = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_GD_TaskPoint WHERE GDID = @p0", id));
            // The two crew groups share a name but have the codes code and code + "9". Only the
            // first receives the task.
            int crew = Group("队" + code, code), mine = User(Key(), crew), other = User(Key(), Group("队" + code, code + "9"));
            WorkflowData.Execute("INSERT INTO CIV_EVENT_TASKDISPATCH (TaskID, DisPatchToID) VALUES (@p0, @p1)", point, crew);
            Assert.That(Site.Get(Svc + "FetchSomeGDAllTask?GDID=" + id + "&level=1&departCode=&uid=" + other), Does.Contain(second));
            Assert.That(Site.Get(Svc + "FetchSomeGDAllTask?GDID=" + id + "&level=2&departCode=&uid=" + mine), Does.Contain(second));
            Assert.That(Site.Get(Svc + "FetchSomeGDAllTask?GDID=" + id + "&level=2&departCode=&uid=" + other), Does.Not.Contain(second), "not handed to his department");
        }
        [Test]
        public void APlugInsFeedbackIsWrittenToTheFirstPlatformsOrder()
        {
            // The "WX" prefix goes in front of a fresh key.
            string caseNo = "WX" + Key();
            int id = Order(caseNo, 3, null);
            // The plug-in writes into 维修养护工单表 by case number, so a row with the order's number
            // must exist first.
            WorkflowData.Execute("INSERT INTO 维修养护工单表 (工单编号) VALUES (@p0)", caseNo);
            // The order's ID goes in the query string and the feedback fields in the JSON body.
            // qxd lands in 维修队名 and kj in 管径.
            Assert.That(Site.Post(Svc + "FBInfoPlug?gdid=" + id, "{\"qxd\":\"一队\",\"kj\":\"DN100\",\"meto\":\"修好\",\"cz\":\"PE\"}"), Does.Contain(">200<"));
            Assert.That(WorkflowData.Scalar("SELECT 维修队名 FROM 维修养护工单表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("一队"));
            Assert.That(WorkflowData.Scalar("SELECT 管径 FROM 维修养护工单表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("DN100"));
            Assert.That(Site.Post(Svc + "FBInfoPlug?gdid=-7", "{\"qxd\":\"一队\"}"), Does.Contain(">-100<"), "no such order");
        }
        [Test]
        public void AnOrderAndADictionarysValuesAreReadByTheirKeys()
        {
            string caseNo = Key(), node = Key();
            int id = Order(caseNo, 1, null);
            XElement order = XElement.Parse(Site.Get(Svc + "FetchOneWaitGD?ID=" + id));
            Assert.That(order.ToString(), Does.Contain(caseNo));
            // A non-numeric ID is refused at the HTTP level rather than answered.
            Assert.That(Site.Send("GET", Svc + "FetchOneWaitGD?ID=x").StatusCode, Is.Not.EqualTo(System.Net.HttpStatusCode.OK), "an order's ID is a number");

            // The parent node has an empty value. The child takes the parent's NODEID through
            // INSERT … SELECT, and looking up the parent's name returns the child's value.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (@p0, '', 0)", node);
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) SELECT N'一', N'抢修一队', NODEID FROM SYSDATADICTIONARY WHERE NODENAME = @p0", node);
            Assert.That(XElement.Parse(Site.Get(Svc + "GetDicByName?nodeName=" + node)).ToString(), Does.Contain("抢修一队"));
            Assert.That(XElement.Parse(Site.Get(Svc + "GetDicByName?nodeName=" + Key())).ToString(), Does.Not.Contain("抢修一队"));
        }
        [Test]
        public void AnOrderIsMadeUrgentByItsID()
        {
            int id = Order(Key(), 1, null);
            Assert.That(XElement.Parse(Site.Get(Svc + "SetEmergency?gdid=" + id)).ToString(), Does.Contain(">200<"));
            Assert.That(WorkflowData.Scalar("SELECT IsEmergency FROM CIV_GD_WX_CASELIST WHERE ID = @p0", id).ToString(), Is.EqualTo("1"));
            // A non-numeric gdid is answered with -100, the same code as an order that is not
            // there.
            Assert.That(XElement.Parse(Site.Get(Svc + "SetEmergency?gdid=x")).ToString(), Does.Contain(">-100<"), "no such order");
        }
        [Test]
        public void AStationHeadsOrdersAreThoseOfHisCompanyReceivedThisYear()
        {
            // The "YJYA" prefix marks the order that the assertions expect only in the emergency
            // list.
            string mine = Key(), old = Key(), others = Key(), urgent = "YJYA" + Key();
            // Each triple holds a case number, its 当前受理人员 and an age in days.
            foreach (string[] o in new[] { new[] { mine, "萨德站", "0" }, new[] { old, "萨德站", "400" }, new[] { others, "霞辉站", "0" }, new[] { urgent, "萨德站", "0" } })
            {
                int id = Order(o[0], 1, null);
                // 接报日期 is now minus the age, so "0" is today and "400" is more than a year back.
                WorkflowData.Execute("UPDATE CIV_GD_WX_CASELIST SET 当前受理人员 = @p0, 接报日期 = @p1 WHERE ID = @p2", o[1], DateTime.Now.AddDays(-int.Parse(o[2])), id);
            }
            // The role 萨德站长 is the company name 萨德站 followed by 长. Only that company's orders come
            // back.
            string list = Site.Get(Svc + "FetchAllWaitList?role=" + Q("萨德站长") + "&level=1&departCode=&uid=5&isEmergency=0");
            Assert.That(list, Does.Contain(mine));
            Assert.That(list, Does.Not.Contain(old), "received over a year ago");
            Assert.That(list, Does.Not.Contain(others), "another company's");
            Assert.That(list, Does.Not.Contain(urgent), "an emergency order is listed apart");
            Assert.That(Site.Get(Svc + "FetchAllWaitList?role=" + Q("萨德站长") + "&level=1&departCode=&uid=5&isEmergency=1"), Does.Contain(urgent));
        }
        [Test]
        public void ACrewFinishesAnOrderByItsSecondPlatformCase()
        {
            // The second-platform case is a contact case of a project in 在建, on the 工程联系单 flow set
            // up just before.
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("工程联系单", 9813);
            string second = ValsaTixTests.ContactCase(project), caseNo = Key(), alone = Key();
            int id = Order(caseNo, 3, second), other = Order(alone, 3, null);
            // Finishing answers with no message text, ends the linked case and moves the order to
            // state 10.
            Assert.That(Call("SetPDA2CaseFinish?caseNo=" + caseNo + "&opinion=" + Q("已修复")), Is.Empty);
            Assert.That(ProjectFlowData.Step(second), Is.Null, "its case finished");
            Assert.That(WorkflowData.Scalar("SELECT 工单状态 FROM CIV_GD_WX_CASELIST WHERE ID = @p0", id).ToString(), Is.EqualTo("10"));
            // No case on the second platform: nothing to finish, the order stays as it is.
            Assert.That(Call("SetPDA2CaseFinish?caseNo=" + alone + "&opinion=x"), Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT 工单状态 FROM CIV_GD_WX_CASELIST WHERE ID = @p0", other).ToString(), Is.EqualTo("3"));
        }

        /// <summary>A batch return to the crews (BateBack2PDA) is refused without orders or without its selection, before the
        /// closing module (OffGD, which no file holds) is asked.</summary>
        [Test]
        public void ABatchReturnIsRefusedWithoutASelectionOfOrders()
        {
            // Posts a JSON body to the batch return and reduces the XML answer to its text.
            Func<string, string> post = body => XElement.Parse(Site.Post(Svc + "BateBack2PDA", body)).Value;
            // An empty idArr is refused with the ask to tick at least one order.
            Assert.That(post("{\"idArr\":[],\"opinion\":\"x\",\"uid\":1,\"level\":1}"), Does.EndWith("请至少勾选一个单子"));
            // A body without idArr at all is refused as a parameter error.
            Assert.That(post("{\"opinion\":\"x\",\"uid\":1,\"level\":1}"), Does.EndWith("参数错误"));
        }
    }
}
