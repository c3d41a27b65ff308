/*
 * Three independent flags for whether others may delete, query or update features.
 */
namespace CityServer.DataTypes
{
    public class OwnershipBasedAccessControlForFeatures
    {
        public bool allowOthersToDelete { get; set; }

        public bool allowOthersToQuery { get; set; }

        public bool allowOthersToUpdate { get; set; }
    }
}
