/*
 * Carries gdbh together with acceptanceMethod as plain public fields.
 */
namespace CityServer.NormeNo.Model
{
    public class AcceptModal
    {
        public string gdbh;
        public string acceptanceMethod;
    }
}
