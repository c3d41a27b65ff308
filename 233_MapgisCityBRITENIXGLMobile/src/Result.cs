/*
 * Response envelope: ResultCode starts at 0 and the message empty; resultContent stays null until
 * an array is set.
 */
namespace MapgisCity_BRITENIX_GL_Mobile
{
    public class Result<T>
    {
        public Result()
        {
            ResultCode = 0;
            ResultMessage = "";
        }

        public int ResultCode{ get; set; }

        public string ResultMessage { get; set; }

        public T[] resultContent { get; set; }
    }
}
