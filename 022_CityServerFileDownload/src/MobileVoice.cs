/*
 * Plain holder pairing a relative file name with its raw bytes.
 */
namespace CityServer.FileDownload
{
    /// <summary>
    /// 手机上传的语音（amr）：文件相对路径与内容，交给Amr2WarProcess转换为wav
    /// </summary>
    public class MobileVoice
    {
        public string name { get; set; }

        public byte[] bytes { get; set; }
    }
}
