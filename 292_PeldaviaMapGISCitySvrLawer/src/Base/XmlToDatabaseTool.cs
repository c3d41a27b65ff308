/*
 * Holds one IXmlToDatabase, built on first use by Refresh through AssemblyTool.IFrameworkInstance,
 * and gives every caller a fresh Clone so none share the cached object. Refresh replaces the
 * cached object.
 */
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public sealed class XmlToDatabaseTool
    {
        private static IXmlToDatabase instance = null;

        public static IXmlToDatabase InstanceXmlToDatabase
        {
            get
            {
                if (instance == null)
                {
                    Refresh();
                }
                return (IXmlToDatabase)instance.Clone();
            }
        }

        public static void Refresh()
        {
            instance = (IXmlToDatabase)AssemblyTool.IFrameworkInstance<IXmlToDatabase>("XmlToDatabase", "").Clone();
        }
    }
}
