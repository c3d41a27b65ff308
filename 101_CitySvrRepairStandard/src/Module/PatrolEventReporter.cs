/*
 * Declares the class PatrolEventReporter with no members or behaviour.
 */
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using CitySvr_Repair_Standard.Util;
using MapgisCity_BRITENIX_Product;
using CitySvr_Repair_Standard.Common;
namespace CitySvr_Repair_Standard.Module
{
    class PatrolEventReporter
    {
        
    }
}
