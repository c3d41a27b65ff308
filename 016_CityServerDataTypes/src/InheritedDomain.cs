/*
 * Domain whose type always reads as the INHERITED constant; assigning type has no effect.
 */
namespace CityServer.DataTypes
{
    public class InheritedDomain : Domain
    {
        public string type { get { return INHERITED; } set { } }
    }
}
