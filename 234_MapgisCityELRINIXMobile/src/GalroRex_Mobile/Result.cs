/*
 * Generic reply wrapper that every case-management method returns. It carries an int status code,
 * a message and the payload as an array, so each reply has one shape.
 */
#region using
#endregion
namespace GalroRex_Mobile {
    /// <summary>
    /// 统一的返回类
    /// 方法可以传出各种类型的结果
    /// 不过都需要统一返回类型
    /// 客户端可以通用解析
    /// 防止出现结果解析出错的情况
    /// </summary>
    public class Result<T> {
        private int resultCode;
        private string resultMessage;
        private T[] result;
        /// <summary>
        /// A new result starts as code 0 with an empty message, and the methods then overwrite
        /// these values.
        /// </summary>
        public Result() {
            this.ResultCode = 0;
            this.ResultMessage = "";
        }
        /// <summary>
        /// -1 请求失败; 0 未知错误; 1 请求成功
        /// </summary>
        public int ResultCode {
            get {
                return resultCode;
            }
            set {
                resultCode = value;
            }
        }
        /// <summary>
        /// 请求返回结果的描述
        /// </summary>
        public string ResultMessage {
            get {
                return resultMessage;
            }
            set {
                resultMessage = value;
            }
        }
        /// <summary>
        /// 请求返回的结果
        /// 统一用数组形式，防止一对多或者多对一的情况
        /// 而导致解析的困扰
        /// </summary>
        public T[] resultContent {
            // Returns null until a value is assigned, which happens on every failure path and
            // every string-result call.
            get {
                return result;
            }
            set {
                result = value;
            }
        }
    }
}
