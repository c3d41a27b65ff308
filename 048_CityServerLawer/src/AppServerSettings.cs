/*
 * Holds the AppServer working folder, by default CityTemp\<solution name>\AppServer, and creates
 * it on each read if it is missing; the setter only replaces the path.
 */
namespace CityServer.Lawer
{
    public class AppServerSettings
    {

        /// <summary>
        /// Evaluated once on first use, so a later SetSolution or ReLoad does not change this
        /// default.
        /// </summary>
        private static string appServer = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\AppServer";
        public static string AppServer
        {
            get
            {
                if (!System.IO.Directory.Exists(appServer))
                {
                    System.IO.Directory.CreateDirectory(appServer);
                }
                return appServer;
            }
            set
            {
                appServer = value;
            }
        }
    }
}
