/*
 * A public class that derives from CaseManagerInjection and adds only an empty constructor.
 */
using System.Data.OracleClient;
using System.Transactions;
using CityServer.Lawer;
using Peldavia.Interface;

using TelnoDex;

namespace CityServer.QUALEMEX
{
    public class PatrolInterface : CaseManagerInjection
    {
        public PatrolInterface()
        {
        }
    }
}
