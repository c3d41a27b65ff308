namespace MapgisCity_GCGL_GL_PipeLine_Flex.Entity
{
    /// <summary>
    /// Flex接口响应处理类
    /// </summary>
    /// <typeparam name="T">自定义的数据结构</typeparam>
    public class Result<T>
    {
        /// <summary>
        /// Defaults leave ResultCode at 0, which is neither the documented success (1) nor failure
        /// (-1), and resultContent null until a caller assigns it.
        /// </summary>
        public Result() 
        {
            ResultCode = 0;
            ResultMessage = "";
            ResultErrorDetail = "";
        }
        /// <summary>
        /// 结果代码，1表示成功，-1表示失败
        /// </summary>
        public int ResultCode { get; set; }
        /// <summary>
        /// 执行结果简要信息
        /// </summary>
        public string ResultMessage { get; set; }
        /// <summary>
        /// 执行结果详细信息
        /// </summary>
        public string ResultErrorDetail { get; set; }
        /// <summary>
        /// 返回数据
        /// </summary>
        public T[] resultContent { get; set; }
    }
}
