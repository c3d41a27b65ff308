using System;

namespace PelraRel
{
    /// <summary>
    /// Installed meter counts per caliber, broken down by team or station.
    /// </summary>
    public class InstallMaterNumberModel
    {
        /// <summary>
        /// 水表口径
        /// </summary>
        public string 水表口径;
        /// <summary>
        /// 地角队数量
        /// </summary>
        public Int32 地角队;
        /// <summary>
        /// 散户队数量
        /// </summary>
        public Int32 散户队;
        /// <summary>
        /// 一队数量
        /// </summary>
        public Int32 一队;
        /// <summary>
        /// 二队数量
        /// </summary>
        public Int32 二队;
        /// <summary>
        /// 三队数量
        /// </summary>
        public Int32 三队;
        /// <summary>
        /// 管网所南所数量
        /// </summary>
        public Int32 管网所南所;
        /// <summary>
        /// 管网所东所数量
        /// </summary>
        public Int32 管网所东所;
        /// <summary>
        /// 管网所西所数量
        /// </summary>
        public Int32 管网所西所;
        /// <summary>
        /// 其他数量
        /// </summary>
        public Int32 其他;
        /// <summary>
        /// 合计
        /// </summary>
        public Int32 合计;

        /// <summary>
        /// Caliber starts empty and every count starts at 0.
        /// </summary>
        public InstallMaterNumberModel()
        {
            水表口径 = "";
            地角队 = 0;
            散户队 = 0;
            一队 = 0;
            二队 = 0;
            三队 = 0;
            管网所南所 = 0;
            管网所东所 = 0;
            管网所西所 = 0;
            其他 = 0;
            合计 = 0;
        }
    }
}
