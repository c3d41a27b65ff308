/*
 * Bundles DicItem entries with two integer codes and a message.
 */
using System.Collections.Generic;


namespace MapgisCity_BRITENIX_GL.Code.DAL
{
    public class DicResult
    {
        /// <summary>
        /// Starts empty, so it is non-null unless reassigned.
        /// </summary>
        public List<DicItem> Data = new List<DicItem>();
        public int Code;
        public int StatusCode;
        public string Message;
    }
}
