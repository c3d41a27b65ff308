namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
}
