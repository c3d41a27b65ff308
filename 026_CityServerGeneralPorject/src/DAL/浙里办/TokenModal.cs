/*
 * Plain field-only data shapes for a token reply, an inspection record with begin and finish times
 * and planned and actual trails, two reply forms and a located item; none of them holds any logic.
 */
using System.Collections.Generic;

namespace CityServer.GeneralPorject.DAL.浙里办
{
    public class TokenModal
    {
        public string message;
        public int code;
        public string token;
    }

    public class SendDataModal
    {
        public string code;
        public string entCode;
        public string inspectBeginTime;
        public string inspectFinishTime;
        public string type;
        public PlanTrailModal planTrailId;
        public RealTrailModal realTrailId;
    }

    public class PlanTrailModal
    {
        public string type;
        public List<List<List<double>>> coordinates;
    }

    public class RealTrailModal
    {
        public string type;
        public List<List<List<double>>> coordinates;
    }

    public class ResModal
    {
        public int code;
        public string message;
    }

    public class ResModal2
    {
        public string msg;
    }

    public class ItemModal
    {
        public string itemCode;
        public double lat;
        public double lon;
        public string taskCode;
        /// <summary>
        /// This is the only default here: every new ItemModal starts with itemType "2" until it is
        /// set otherwise.
        /// </summary>
        public string itemType = "2";
    }
}
