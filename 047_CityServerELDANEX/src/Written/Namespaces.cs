// Namespaces that 047's files import but from which they use nothing; no part in the build declares them, so they
// are declared here, empty, for those using directives.
namespace Peldavia_MapGISCitySvr_PatrolClass { }
namespace Peldavia_MapGISCitySvr_PatrolClass.FacIns { }
namespace Peldavia_MapGISCitySvr_PatrolClass.PullData { }
namespace Peldavia_MapGISCitySvr_PatrolClass.DataMonitor { }
namespace Peldavia_MapGISCitySvr_PatrolClass.AbnormalFacility { }
namespace Peldavia_MapGISCitySvr_SearchPage { }
