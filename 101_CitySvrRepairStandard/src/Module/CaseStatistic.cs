/*
 * Declares the class CaseStatistic, which has no members, fields or behaviour of its own.
 */
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using CitySvr_Repair_Standard.Entity;
using CitySvr_Repair_Standard.Entity.CaseManageEntity;
using CitySvr_Repair_Standard.Common;
using MapgisCity_BRITENIX_Product;

namespace CitySvr_Repair_Standard.Module
{
    class CaseStatistic
    {

    }
}
