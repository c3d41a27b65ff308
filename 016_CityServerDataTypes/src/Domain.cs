/*
 * Base type for field domains, with the type names for range, coded-value and inherited domains.
 */
namespace CityServer.DataTypes
{
    public class Domain
    {
        public const string RANGE = "range";
        public const string CODED = "codedValue";
        public const string INHERITED = "inherited";

        /// <summary>
        /// Builds a new base Domain, which holds no state of its own.
        /// </summary>
        public Domain Clone()
        {
            return new Domain();
        }
    }
}
