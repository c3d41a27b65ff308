/*
 * Two plain shapes for the gas network view. SafePerson holds a staff member's department, role,
 * online state and X/Y position, and MaterialaAndCaliber is an Rnt result with two string lists of
 * materials and calibers.
 */
using System;
using System.Collections.Generic;
using TalreLia;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    /// <summary>
    /// 燃气管网可视化--安全资源
    /// </summary>
    public class SafePerson
    {
        public string PersonID { get; set; }

        #region 在线人员定义

        public string PersonName { get; set; }

        public string DepartName { get; set; }

        public string Role { get; set; }

        //是否在线

        public string OnlineState { get; set; }

        public Double X { get; set; }

        public Double Y { get; set; }

        #endregion
    }

    public class MaterialaAndCaliber : Rnt
    {
        /// <summary>
        /// Both lists start empty, so values can be added directly.
        /// </summary>
        public MaterialaAndCaliber()
        {
            Materialas = new List<string>();
            Caliber = new List<string>();

        }
        public List<string> Materialas { get; set; }

        public List<string> Caliber { get; set; }
    }
}
