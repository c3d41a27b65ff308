/*
 * Generic reply wrapper. The constructor sets code 0, an empty message and an empty array, so
 * resultContent is never null unless it is assigned null.
 */
namespace CityServer.FileDownload
{
    /// <summary>
    /// 文件管理接口的统一返回：ResultCode 1成功、-1失败，resultContent统一为数组
    /// </summary>
    public class Result<T>
    {
        public Result()
        {
            ResultCode = 0;
            ResultMessage = "";
            resultContent = new T[0];
        }

        public int ResultCode { get; set; }

        public string ResultMessage { get; set; }

        public T[] resultContent { get; set; }
    }
}
