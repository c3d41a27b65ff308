/*
 * Describes one picture by name, file length, width and height, all as public fields.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.MapServer
{
    [System.Serializable]
    public class PwEaglePicInfo:BaseSerialOper
    {
        public string picName;
        public int fLen;                    //文件长度
        public int picW;                    //图片宽度
        public int picH;                    //图片高度
    }
}
