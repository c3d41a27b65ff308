/*
 * A low-pressure analysis request: a point, one feature given by layer and OID, an export flag and
 * an invalid-valves string.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.VeldaNiaOper
{
    [System.Serializable]
    /// <summary>
    /// 低压阀门停输分析
    /// </summary>
    public class PwLowPressAnlyOpr : BaseSerialOper
    {
        public D_Dot pntDot;
        public int nLayerID;
        public int nOID;
        public int bIsExport;
        public string strInvalidValves;
    }
}
