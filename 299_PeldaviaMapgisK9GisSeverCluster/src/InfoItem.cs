/*
 * Holds one named reading parsed from a server's status reply.
 */
namespace Peldavia.MapgisK9.GisSever.Cluster
{
	public class InfoItem
    {
        public string name;
        public string brief;
        public string value;
        public string unit;
	}
}
