/*
 * Business statistics rows: a shared base holds a type, area, month, three counts and a finish
 * ratio. The two subclasses add only constructors that zero those numbers. AreaBizItem and
 * MonthBizItem repeat the same count fields without inheriting the base.
 */
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// No logic lives here: finishRatio is stored as given and is never derived from deal, dealed
    /// or dealing.
    /// </summary>
    public class BaseBizData
    {
        public string biztype;
        public string area;
        public string month;
        public int deal;
        public int dealed;
        public int dealing;
        public double finishRatio;
    }
    public class BizAcceptanceData : BaseBizData
    {
        /// <summary>
        /// These zero assignments repeat the C# field defaults, while biztype, area and month stay
        /// null.
        /// </summary>
        public BizAcceptanceData()
        {
            this.deal = 0;
            this.dealed = 0;
            this.dealing = 0;
            this.finishRatio = 0;
        }
    }

    public class MeterJobData : BaseBizData
    { 
          public MeterJobData()
        {
            this.deal = 0;
            this.dealed = 0;
            this.dealing = 0;
            this.finishRatio = 0;
        }
    }

    public class AreaBizItem
    {
        public string area;
        public string month;
        public int deal;
        public int dealed;
        public int dealing;
        public double finishRatio;

        public AreaBizItem()
        {
            this.deal = 0;
            this.dealed = 0;
            this.dealing = 0;
            this.finishRatio = 0;
        }
    }
    public class MonthBizItem
    {
        public string month;
        public int deal;
        public int dealed;
        public int dealing;
        public double finishRatio;
    }
}
