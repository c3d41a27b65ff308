/*
 * A request naming one template by its name string and nothing else.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.PrintMapNew
{
    [System.Serializable]
    public class PwGetTemplateFldsOpr : BaseSerialOper
    {
        public string strTemplateName;
    }
}
