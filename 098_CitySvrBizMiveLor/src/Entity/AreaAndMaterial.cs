/*
 * Plain holder that pairs a case number with an area and a material, all as text.
 */
namespace CitySvr_Biz_MiveLor.Entity
{
    public class AreaAndMaterial
    {
        public string caseNO;
        public string propertyOrArea;
        public string material;
    }
}
