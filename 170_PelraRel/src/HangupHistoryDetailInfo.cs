/*
 * Holds one hookup history entry as auto-properties: an Int32 ID, the person, the operation type
 * and time, and the user number, layer and device number involved, all as strings. No constructor
 * is defined, so the strings start null and ID starts at zero until set.
 */
using System;

namespace PelraRel
{
    public class HangupHistoryDetailInfo
    {
        public Int32 ID
        {
            get;
            set;
        }
        
        public string 挂接人
        {
            get;
            set;
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        public string 操作类型
        {
            get;
            set;
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string 操作时间
        {
            get;
            set;
        }
        /// <summary>
        /// 挂接用户号
        /// </summary>
        public string 挂接用户号
        {
            get;
            set;
        }
        /// <summary>
        /// 挂接图层
        /// </summary>
        public string 挂接图层
        {
            get;
            set;
        }
        /// <summary>
        /// 挂接设备编号
        /// </summary>
        public string 挂接设备编号
        {
            get;
            set;
        }
    }
}
