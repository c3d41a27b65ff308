/*
 * Declares a class that adds no members to CaseManagerInjection.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using System.Runtime.Serialization.Json;
using TelnoDex;

namespace CityServer.DMA2
{
    public class PatrolInterface : CaseManagerInjection
    {
        
    }
}
