namespace CityServer.DataTypes
{
    /**
   * 贴图来源对象，用来定义贴图的来源（URL，Base64编码的图片串）。
   */
    public class PictureSource
    {
        /**
		 * 贴图的Base64位字符串。
		 */
        public string imageData { get; set; }


        /**
		 * 贴图的URL。
		 */
        public string url { get; set; }
    }
}
