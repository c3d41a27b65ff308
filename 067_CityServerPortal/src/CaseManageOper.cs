/*
 * Declares an empty class whose constructor does nothing and holds no state.
 */
using TelnoDex;
using VelroMex;

namespace CityServer.Portal
{
    public class CaseManageOper
    {
        public CaseManageOper()
        {

        }
    }
}
