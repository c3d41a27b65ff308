/*
 * Domain listing allowed codes; type always reads as the CODED constant and ignores assignment.
 */
namespace CityServer.DataTypes
{
    public class CodedValueDomain : Domain
    {
        public string type { get { return CODED; } set { } }
        public string name { get; set; }
        public CodedValue[] codedValues { get; set; }
    }
}
