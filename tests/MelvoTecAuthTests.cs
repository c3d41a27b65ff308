/*
 * Checks that, on a system without an authorization code, the validator's BeforeCall throws a
 * plain Exception with the refusal message before the named operation runs.
 */
using System;
using CityServer.MelvoTecAuth;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>211_CityServerMelvoTecAuth: the check of the system's authorization code.</summary>
    [TestFixture]
    public class MelvoTecAuthTests
    {
        [Test]
        public void AnUnlicensedSystemIsRefusedBeforeTheOperationRuns()
        {
            var check = new CivParameterValidaterAuth();
            Exception refused = Assert.Throws<Exception>(() => check.BeforeCall("GetMapInfo", new object[0]));
            Assert.That(refused.Message, Is.EqualTo("系统未授权，请联系管理员!"));
        }
    }
}
