/*
 * A label request: a layer ID as a string, a map rectangle, and the output image height and width.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwDispLabelInfo : BaseSerialOper
    {
        public string strLayerID;           //标注的图层ID
        public D_Rect rect;                 //标注矩形范围
        public int nHeight;                 //标注图片高度
        public int nWidth;                  //标注图片宽度
    }
}
