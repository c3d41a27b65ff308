/*
 * Per-diameter material totals: fitting counts as Int32 and five numbered replaced-pipe length
 * columns as double.
 */
using System;

namespace PelraRel
{
    public class PipeMaintenanceMaterialInfo
    {
        public string 口径;
        public Int32 换哈夫节个数;
        public Int32 换快速接头个数;
        public double 换管长度1;
        public double 换管长度2;
        public double 换管长度3;
        public double 换管长度4;
        public double 换管长度5;
    }
}
