/*
 * Plain data holders for per-area task statistics, patrol arrival summaries, per-user patrol
 * detail with event counts, and key points with string coordinates. Nothing here computes the
 * rates or sums; they are only carried.
 */
using System.Collections.Generic;

namespace CityServer.CaseCenter
{
   public class MaintainceTask //信息上报各区上报细分情况
    {
        public string areaName;
        public int taskTotal;
        public int doneTaskTotal;
        public double doneRate;
        public string areaRings;
        public string timeName;
        public float fsl;
        /// <summary>
        /// Counts and rates start at zero, names and rings start empty, and timeName defaults to
        /// 本月.
        /// </summary>
        public MaintainceTask()
        {
            this.areaName = "";
            this.taskTotal = 0;
            this.doneTaskTotal = 0;
            this.doneRate = 0.00;
            this.areaRings = "";
            timeName = "本月";
            fsl = 0.00F;
        }
    }

   public class PatrolArriveModel
   {
       public string userID;
       public string userName;
       public List<string> codes;
       public List<string> areas;
       public string ArriveSum;
       public string TotalSum;

       /// <summary>
       /// userID is left unset and so is null; the other strings start empty, and both lists start
       /// empty rather than null.
       /// </summary>
       public PatrolArriveModel()
       {
           userName = "";
           codes = new List<string>();
           areas = new List<string>();
           ArriveSum = "";
           TotalSum = "";
       }

   }

   public class PatrolDetailsModel
   {
       public string userName;
       public string dayArriveSum;
       public string dayTotalSum;
       public string weekArriveSum;
       public string weekTotalSum;
       public List<reportEventNub> eventInfo;

       /// <summary>
       /// All strings start empty and eventInfo starts as an empty list, so items can be added to
       /// it directly.
       /// </summary>
       public PatrolDetailsModel()
       {
           userName = "";
           dayArriveSum = "";
           dayTotalSum = "";
           weekArriveSum = "";
           weekTotalSum = "";
           eventInfo = new List<reportEventNub>();
       }
   }

   /// <summary>
   /// reportEventNub and KeyPointModal have no constructors, so their string fields start as null.
   /// </summary>
   public class reportEventNub
   {
       public string eventName;
       public string eventNub;
   }

   public class KeyPointModal
   {
       public string x;
       public string y;
       public string remark;
       public string type;

   }
}
