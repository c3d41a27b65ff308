/*
 * Plain holder for an uploaded image: base64 text plus a target path.
 */
namespace CityServer.FileDownload
{
    /// <summary>
    /// WebApp上传的图片：base64内容与存储路径（为空时由FileCenter.WebAppUploadImg按时间生成）
    /// </summary>
    public class WebAppImg
    {
        public string base64Str { get; set; }

        public string path { get; set; }
    }
}
