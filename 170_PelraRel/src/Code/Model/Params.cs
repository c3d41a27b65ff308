/*
 * Carries a flow serial number, a status code defaulting to "1", and attached files.
 */
using System.Collections.Generic;

namespace PelraRel.Code.Model
{
    public class Params
    {
        public string flowsn;
        /// <summary>
        /// 1通过，2否决,5 超时自动审核
        /// </summary>
        public string status = "1";
        public List<FileModal> filelist;
    }
}
