/*
 * Wraps a string array of names, kept by reference and null until set.
 */
namespace DORVANIA.EnterpriseLib
{
    public class CGetListName
    {
        private string[] name;

        public string[] Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
