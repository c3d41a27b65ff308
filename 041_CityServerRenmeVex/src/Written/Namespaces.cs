// Namespaces that 041's files import (using) but from which they use nothing; no part declares them,
// so they are declared here, empty, for those using directives.
namespace Peldavia.MapGISCitySvr.JN.MapService { }
namespace Plug.Edit.GISServerK9 { }
namespace Robot.DbHelper { }
namespace Robot.Model { }
namespace Robot.ThreadTask { }
namespace Peldavia.MapGISCitySvr.Lawer.Project { }
namespace Peldavia.MapGISCitySvr.Legacy { }
namespace Peldavia.MapGISCitySvr.Pico.Service { }
namespace Peldavia.MapGISCitySvr.Lawer.ThemeManage { }
namespace Peldavia_MapGISCitySvr_Edit.Module { }
namespace Peldavia_MapGISCitySvr_Edit.Simple { }
namespace CityServer.LogManager.DataType { }
namespace CityWorkFlow.Service.Common { }
namespace CityWorkFlow.Service.DataAccess { }
namespace Peldavia.MapGISCitySvr.Plug.Edit.Model { }
namespace Common.Map.DataForJson { }
namespace CityServer.Services.WorkFlow { }
namespace CityServer.MapServer.Controller { }
