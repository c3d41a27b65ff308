/*
 * Adds feature-editing settings to table details: edit-tracking field names, the global id field,
 * ownership-based access control, rollback and sync flags, and feature templates.
 */
namespace CityServer.DataTypes
{
    public class FeatureTableDetails : TableDetails
    {
        public EditFieldsInfo editFieldsInfo { get; set; }
        public string globalIdField { get; set; }
        public OwnershipBasedAccessControlForFeatures ownershipBasedAccessControlForFeatures { get; set; }
        public bool supportsRollbackOnFailure { get; set; }
        public bool syncCanReturnChanges { get; set; }
        public FeatureTemplate[] templates { get; set; }
    }
}
