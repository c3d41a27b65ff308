// Namespaces that 025's files import but from which they use nothing; no part in the build declares them, so they
// are declared here, empty, for those using directives.
namespace PeldaviaGlobal { }
namespace BllCaseManageDll { }
namespace TalreLiaManage { }
namespace GAgreements { }
namespace Peldavia_MapGISCitySvr_Patrol { }
namespace Peldavia.MapGISCitySvr.Patrol { }
namespace CityWorkFlow.Module.CasePublish { }
namespace CityWorkFlow.Business.Flow { }
namespace CityServer.Lawer.QueryPublicResource { }
namespace CityServer.Lawer.GetLayAppInfoFromDataBase { }
namespace CityServer.Lawer.AssistantOperation { }
namespace CityServer.DorleLix.EntityCS { }
namespace CityServer.DorleLix.Api.ApiModel { }
namespace CityServer.DorleLix.Business.EventManage { }
namespace CityServer.DorleLix.Business.YJSB { }
namespace CityServer.DorleLix.Models.YJSB { }
namespace CityServer.DorleLix.Models.FlowManage { }
