/*
 * Event record derived from EventItem whose data members describe a project, its parties and their
 * phone numbers, dates, and a follow-up count.
 */
namespace CityServer.DorleLix
{
    using System.Runtime.Serialization;
    using TelnoDex;

    //埋石管理事件

    public class ConstItem : EventItem
    {
        [DataMember]
        public string ProjectName;//工程名称
        [DataMember]
        public string ProjectPosition;//工程位置
        [DataMember]
        public string EventLevel;//事件级别  
        /// <summary>
        /// ExpectedComDate and the three telephone members get empty strings from their
        /// initializers, which run before the constructor body.
        /// </summary>
        [DataMember]
        public string ExpectedComDate = "";//预计完成日期    
        [DataMember]
        public string ProjectState;//工程状态        
        [DataMember]
        public string Reporter;//上报人       
        [DataMember]
        public string JFDBTel = "";
        [DataMember]
        public string SGDBTel = "";
        [DataMember]
        public string ReporterTel = "";
        [DataMember]
        public string KGRQ;
        [DataMember]
        public string WGRQ;
        [DataMember]
        public string BZ;
        [DataMember]
        public int FollowCount;//跟进次数
        [DataMember]
        public string GKJB;
       [DataMember]
        public string JSF;
       [DataMember]
        public string SGF;
       [DataMember]
        public string JFDB;
       [DataMember]
        public string SGDB;
       [DataMember]
        public string SGFS;
       [DataMember]
        public string LastGJSJ;


        /// <summary>
        /// Only six members are set here, so KGRQ, WGRQ, BZ, GKJB, JSF, SGF, JFDB, SGDB, SGFS and
        /// LastGJSJ stay null until assigned.
        /// </summary>
        public ConstItem()
        {
            ProjectName = "";
            ProjectPosition = "";
            EventLevel = "";
            ProjectState = "";
            Reporter = "";
            FollowCount = 0;
        }
    }

}
