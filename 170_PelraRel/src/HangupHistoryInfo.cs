/*
 * Holds one person's hookup counts in twelve numbered columns, 挂接量1 to 挂接量12, plus 挂接量 as a
 * separate column. Nothing here ties 挂接量 to the sum of the twelve.
 */
using System;

namespace PelraRel
{
    public class HangupHistoryInfo
    {
        public string 挂接人 { get; set; }
        public Int32 挂接量1 { get; set; }
        public Int32 挂接量2 { get; set; }
        public Int32 挂接量3 { get; set; }
        public Int32 挂接量4 { get; set; }
        public Int32 挂接量5 { get; set; }
        public Int32 挂接量6 { get; set; }
        public Int32 挂接量7 { get; set; }
        public Int32 挂接量8 { get; set; }
        public Int32 挂接量9 { get; set; }
        public Int32 挂接量10 { get; set; }
        public Int32 挂接量11 { get; set; }
        public Int32 挂接量12 { get; set; }
        public int 挂接量 { get; set; }
    }
}
