// Namespaces that 310's files import and no part in the build declares.
namespace TelnoDex.DAL.EventTodo { }
namespace TelnoDex.DAL.DarkLeakAndGate { }
namespace TelnoDex.DAL.PipelineGDSliteRepair { }
namespace TelnoDex.DAL.WorkScheduling { }
namespace VelmeTec.DAL { }
namespace Peldavia.MapGISCitySvr.Standard { }
namespace MapGISCitySvr_Patrol_Standard { }
namespace Peldavia_MapGISCitySvr_Edit { }
namespace supportcs { }
