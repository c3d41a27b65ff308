// Namespaces that 077's files import but from which they use nothing; no part in the build declares them, so they
// are declared here, empty, for those using directives.
namespace CityServer.Lawer.MobileServer { }
namespace Peldavia_MapGISCitySvr_Leak_SX { }
namespace Plug.Leak_SX.Core.Cfg { }
