// The CIVClient library's zip helper (the GIS vendor's client library, not served by any registry), as 259's
// and 260's plug-ins name it: the project's own Robot.ZipOper (lib/Robot), under this name.
namespace CIVClient
{
    public class ZipOper : Robot.ZipOper
    {
    }
}
