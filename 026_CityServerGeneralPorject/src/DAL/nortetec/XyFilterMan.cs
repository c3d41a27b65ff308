/*
 * Maps a department string to a director title for the event workflow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.GPServer.supportClasses;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelnoDex;
using CityServer.Lawer;
using Robot;
using System.ServiceModel;
using System.Data.OleDb;
using CityServer.Lawer.GISServerK9;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer;

namespace CityServer.GeneralPorject.DAL.nortetec
{
    public class XyFilterMan
    {
        #region 调用
        //处置
        public string GetXYDepartMentName(string name)
        {
            // The first listed office contained in name wins, giving that office plus "所长"; no
            // match gives "". A null name throws.
            List<string> departs = new List<string> { "斑竹园管网所", "新城管网所", "新繁管网所", "石木管网所"};
            for (int i = 0; i < departs.Count; i++)
            {
                if (name.Contains(departs[i]))
                {
                    return departs[i]+"所长";
                }
            }
            return "";
        }
        #endregion
    }
}
