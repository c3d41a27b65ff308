/*
 * Holds the code from the authorize reply, which the token request sends.
 */
namespace CityServer.CalriTra.Model
{
    public class ResultModal
    {
       public string code;
    }
}
