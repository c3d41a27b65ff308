/*
 * A success flag with an error message, returned by operations such as IXmlToDatabase.Operation.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public class Result
    {
        /// <summary>
        /// true表示没有错误，false表示存在错误。
        /// </summary>
        public bool Success;

        /// <summary>
        /// Success为false时，出错的具体信息。
        /// </summary>
        public string ErrMsg;

        /// <summary>
        /// A new Result reports failure with an empty message, so code must set Success to true
        /// itself when it succeeds.
        /// </summary>
        public Result()
        {
            Success = false;
            ErrMsg = "";
        }
    }
}
