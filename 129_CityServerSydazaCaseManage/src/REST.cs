/*
 * Declares an internal class that implements the IREST interface from CityServer.Lawer.OASIS.
 */
using CityServer.Lawer.OASIS;

namespace CityServer.Sydaza.CaseManage
{
    internal class REST : IREST
    {
  

    }
}
