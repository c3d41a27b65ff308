/*
 * Names the fields that record who created and last edited a feature and when, plus a realm
 * string.
 */
namespace CityServer.DataTypes
{
    public class EditFieldsInfo
    {
        public string creationDateField { get; set; }
        public string creatorField { get; set; }
        public string editDateField { get; set; }
        public string editorField { get; set; }
        public string realm { get; set; }
    }
}
