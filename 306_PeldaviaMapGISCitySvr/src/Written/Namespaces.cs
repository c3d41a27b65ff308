// Namespaces that 306's files import and no part declares (the SOLDANIA entity model and MIS libraries).
namespace Peldavia.MapGISCitySvr.EFModel { }
namespace Peldavia.MapGISCitySvr.EFModel.FlowOperate { }
namespace Peldavia.MapGISCitySvr.MIS { }
namespace Peldavia.MapGISCitySvr.MIS.Enum { }
namespace Peldavia.MapGISCitySvr.PartDepartment { }
namespace Peldavia.MapGISCitySvr.SOLDANIA { }
namespace Peldavia.MapGISCitySvr.SOLDANIAEntity { }
