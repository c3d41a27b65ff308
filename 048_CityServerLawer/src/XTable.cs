/*
 * Data holder for a starting row index and an XRow, both set at construction.
 */
namespace CityServer.Lawer
{
    public class XTable
    {
        public int rowIdFrom = 0;

        public XRow rowFrom = new XRow();

    }
}
