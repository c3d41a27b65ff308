using System;
using System.Collections.Generic;
using CityInterface.Stubs;
using MELRIMEX;
using NUnit.Framework;
using Seldenor;

namespace CityInterface.Tests
{
    /// <summary>156_MELRIMEX's broker client on 282_Seldenor's TCP client and server: Seldenor messages over a socket on
    /// 127.0.0.1 to the SCADA broker stand-in. Its caller, 072's SCADA service (GetKingScadaTags...), is not yet in the build.</summary>
    [TestFixture]
    public class MelrimexTests
    {
        /// <summary>
        /// Shared by all tests. The proxy failure test relies on nothing listening here, which
        /// holds because the other tests dispose their ScadaBroker when their using block ends.
        /// </summary>
        private const int Port = 8121;

        private static BrkTagBasicInfo Tag(int id, string name, string comment)
        {
            // Every tag gets the same TagDataType.
            return new BrkTagBasicInfo { TagID = id, TagName = name, TagComment = comment, TagDataType = 5 };
        }

        [Test]
        public void ClientReadsTheBrokersTagsAndValuesOverTcp()
        {
            var tags = new List<BrkTagBasicInfo>();
            for (int i = 1; i <= 40; i++)
                tags.Add(Tag(i, "PUMP" + i + ".PRESSURE", "泵站" + i + "出口压力"));
            var value = new BrkTagData { QualityStamp = 192, TimeStamp = ConvertHelper.BrkFileTimeFromDateTime(new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc)) };
            value.FieldValue.r8Val = 0.42;
            var values = new Dictionary<int, BrkTagData> { { 17, value } };

            // Disposing the broker at the end of the block frees Port for the next test.
            using (new ScadaBroker(Port, "scada", "secret", tags, values))
            {
                ICommunicator communicator = Util.Initialize(false);
                try
                {
                    // The proxy string has the form identity:tcp -h host -p port. UncheckedCast
                    // does no remote type check, so the null check covers CreateProxy's own check.
                    QUARALIABroker broker = QUARALIABrokerHelper.UncheckedCast(communicator.CreateProxy("QUARALIABroker:tcp -h 127.0.0.1 -p " + Port));
                    Assert.That(broker, Is.Not.Null);

                    // A wrong password returns ERR_VALIDATE_FAIL as the call's result. The session
                    // id comes only through the out parameter.
                    Assert.That(broker.BrkServerConnect(new BrkConnectionOption { UserName = "scada", Password = "wrong" }, out int userId),
                        Is.EqualTo(SeldenorErrorCode.ERR_VALIDATE_FAIL));
                    Assert.That(broker.BrkServerConnect(new BrkConnectionOption { UserName = "scada", Password = "secret" }, out userId), Is.EqualTo(0));
                    // The first successful connection to a fresh broker gets user id 1.
                    Assert.That(userId, Is.EqualTo(1));

                    Assert.That(broker.BrkTagGetAllTagBasicInfo(out List<BrkTagBasicInfo> all), Is.EqualTo(0));
                    Assert.That(all.Count, Is.EqualTo(40));
                    Assert.That(all[39].TagComment, Is.EqualTo("泵站40出口压力"));

                    // The call succeeds overall while the per-name errors list, aligned with the
                    // input, marks the unknown second name.
                    Assert.That(broker.BrkTagGetTagIDbyName(new List<string> { "PUMP17.PRESSURE", "NOSUCH" }, out List<int> ids, out List<int> errors), Is.EqualTo(0));
                    Assert.That(ids[0], Is.EqualTo(17));
                    Assert.That(errors[1], Is.EqualTo(SeldenorErrorCode.ERR_OBJECT_NOT_FIND));

                    Assert.That(broker.BrkTagGetTagValues(new List<int> { 17 }, out List<BrkTagData> read, out errors), Is.EqualTo(0));
                    Assert.That(ConvertHelper.BrkValueToObject(read[0].FieldValue), Is.EqualTo(0.42));
                    Assert.That(ConvertHelper.BrkFileTimeToDateTime(read[0].TimeStamp), Is.EqualTo(new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc)));
                    Assert.That(read[0].QualityStamp, Is.EqualTo(192));
                }
                finally
                {
                    communicator.Shutdown();
                    communicator.Destroy();
                }
            }
        }

        [Test]
        public void NoProxyIsMadeForABrokerThatDoesNotListenOrABadPassport()
        {
            ICommunicator communicator = Util.Initialize(false);
            try
            {
                // No broker is started in this test, so nothing listens on Port.
                Assert.That(communicator.CreateProxy("QUARALIABroker:tcp -h 127.0.0.1 -p " + Port), Is.Null);
                // 70000 is above the highest TCP port, 65535.
                Assert.That(communicator.CreateProxy("QUARALIABroker:tcp -h 127.0.0.1 -p 70000"), Is.Null);
                // Only the tcp transport gets a proxy here.
                Assert.That(communicator.CreateProxy("QUARALIABroker:udp -h 127.0.0.1 -p " + Port), Is.Null);
            }
            finally
            {
                communicator.Shutdown();
                communicator.Destroy();
            }
        }

        /// <summary>
        /// The 30-second timeout bounds the test in case the proxy check hangs against a live
        /// broker.
        /// </summary>
        [Test, Timeout(30000)]
        public void NoProxyIsMadeForAnObjectTheBrokerDoesNotServe()
        {
            using (new ScadaBroker(Port, "scada", "secret", new List<BrkTagBasicInfo>(), new Dictionary<int, BrkTagData>()))
            {
                ICommunicator communicator = Util.Initialize(false);
                try
                {
                    Assert.That(communicator.CreateProxy("NoSuchBroker:tcp -h 127.0.0.1 -p " + Port), Is.Null);
                }
                finally
                {
                    communicator.Shutdown();
                    communicator.Destroy();
                }
            }
        }

        [Test]
        public void ValuesConvertToTheirBrokerTypesAndBack()
        {
            var time = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // An int is given broker type code 0x6.
            Assert.That(ConvertHelper.BrkValueFromObject(17).Type, Is.EqualTo(0x6));
            // uint.MaxValue comes back unchanged, with no sign loss through the broker value.
            Assert.That(ConvertHelper.BrkValueToObject(ConvertHelper.BrkValueFromObject(uint.MaxValue)), Is.EqualTo(uint.MaxValue));
            Assert.That(ConvertHelper.BrkValueToObject(ConvertHelper.BrkValueFromObject("水位")), Is.EqualTo("水位"));
            Assert.That(ConvertHelper.BrkValueToObject(ConvertHelper.BrkValueFromObject(time)), Is.EqualTo(time));
            Assert.That(ConvertHelper.BrkValueToObject(ConvertHelper.BrkValueFromObject(new byte[] { 1, 2 })), Is.EqualTo(new byte[] { 1, 2 }));
            Assert.That(ConvertHelper.BrkValueToObject(ConvertHelper.BrkValueFromObject(null)), Is.Null);
            // Decimal has its type code, but no value field carries it.
            Assert.That(() => ConvertHelper.BrkValueFromObject(1.5m), Throws.InstanceOf<InvalidCastException>());
        }
    }
}
