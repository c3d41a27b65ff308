/*
 * Event record derived from EventItem that holds, as string data members, project text, pipe
 * details and two inspection rounds, one the same day and one within a week, each with a person, a
 * state and a time. The constructor replaces null with empty strings for every member except
 * projectNo and ptjczt.
 */
namespace CityServer.DorleLix
{
    using System.Runtime.Serialization;
    using TelnoDex;

    //埋石管理事件

    public class EventItemNew : EventItem
    {
        [DataMember]
        public string PtTime; //选址时间
        [DataMember]
        public string ProjectName; //项目名称
        [DataMember]
        public string ProjectPosition;//项目位置
        [DataMember]
        public string TestingPeople;//经办人        
        [DataMember]
        public string FmState; //预放样状态
        [DataMember]
        public string TyState;//同意状态
        [DataMember]
        public string SameDayTesting;//当天检查   
        [DataMember]
        public string AweekTesting;//一周内检查
        [DataMember]
        public string SGD;//施工队        
        [DataMember]
        public string YLJZ;//预留井筑 
        [DataMember]
        public string GJ;//管径
        [DataMember]
        public string CZ;//材质       

        /// <summary>
        /// DRJCR, DRJCZT and DRJCSJ belong to the same-day check, and the YZJC members mirror them
        /// for the week-long check.
        /// </summary>
        [DataMember]
        public string DRJCR;//当日检查人
        [DataMember]
        public string DRJCZT;//当日检查状态
        [DataMember]
        public string DRJCSJ;//当日检查时间
        [DataMember]
        public string YZJCR;//一周内检查人
        [DataMember]
        public string YZJCZT;//一周内检查状态
        [DataMember]
        public string YZJCSJ;//一周内检查时间
        [DataMember]
        public string BZ;//备注
        /// <summary>
        /// projectNo and ptjczt have no default, so they remain null unless a caller or a
        /// serializer assigns them.
        /// </summary>
        [DataMember]
        public string projectNo;
        [DataMember]
        public string ptjczt;

        public EventItemNew()
        {
            PtTime = "";
            ProjectName = "";
            ProjectPosition = "";
            TestingPeople = "";
            FmState = "";
            TyState = "";
            SameDayTesting = "";
            AweekTesting = "";
            SGD = "";
            YLJZ = "";
            GJ = "";
            CZ = "";        

            DRJCR = "";
            DRJCZT = "";
            DRJCSJ = "";
            YZJCR = "";
            YZJCZT = "";
            YZJCSJ = "";

            BZ = "";

        }
    }
}
