using CityServer.Lawer.CivCoorTrans.supportClasses;

namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// CoordTrans's configuration: the Lawer's transform configuration (projections, parameters)
    /// with the kinds of the source and target coordinates.
    /// </summary>
    public class CoordTransConfig : CoorTransConfig
    {
        public CoordType sourceCoordType;
        public CoordType targetCoordType;
    }
}
