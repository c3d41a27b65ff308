/*
 * Exercises URLUtil's query-string helpers on one small URL: reading a parameter, replacing it,
 * appending it after a question mark when the URL has none, removing it together with its
 * ampersand, and reading an absent one as an empty string.
 */
using NUnit.Framework;
using QuareRex;

namespace CityInterface.Tests
{
    /// <summary>289's helper library (no part calls it): the query string editing of URLUtil.</summary>
    [TestFixture]
    public class QuareRexTests
    {
        [Test]
        public void AQueryValueIsReadChangedAddedAndRemoved()
        {
            Assert.That(URLUtil.getURL("a.aspx?id=1&page=2", "page"), Is.EqualTo("2"));
            Assert.That(URLUtil.chgURL("a.aspx?id=1&page=2", "page", "3"), Is.EqualTo("a.aspx?id=1&page=3"));
            // With no query string at all, chgURL starts one with a question mark instead of an
            // ampersand.
            Assert.That(URLUtil.chgURL("a.aspx", "page", "3"), Is.EqualTo("a.aspx?page=3"));
            Assert.That(URLUtil.removeURL("a.aspx?id=1&page=2", "page"), Is.EqualTo("a.aspx?id=1"));
            Assert.That(URLUtil.getURL("a.aspx?id=1", "page"), Is.Empty);
        }
    }
}
