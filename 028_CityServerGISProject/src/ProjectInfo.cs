/*
 * Data holders for a project record. ProjectInfo carries string fields for identity, status,
 * timestamps, people, area and network name, plus a StaticsInfo. StaticsInfo holds the point
 * count, line count and line length totals. Times are kept as strings exactly as passed in.
 */
namespace CityServer.GISProject
{
    public class ProjectInfo
    {
        public string pojNo; //工程编号
        public string pojName; //工程名称
        public string pojStatus; //工程状态
        public string createTime; //创建时间
        public string updateTime; //更新时间
        public string creator; //创建人
        public string gatheror; //采集人
        public string pojRings; //施测方案角色
        public string verificationPerson; //验证人
        public string verificationTime; //验证时间
        public string verificationOpinion; //验证意见
        public string pojArea; //工程区域
        public string pojNetName; //供水管网
        public StaticsInfo staticsInfo; //统计信息

        /// <summary>
        /// Leaves every field null, including staticsInfo.
        /// </summary>
        public ProjectInfo()
        { }
        /// <summary>
        /// For records with no verification data, this chains to the full constructor with
        /// verificationPerson, verificationTime and verificationOpinion set to empty strings rather
        /// than null.
        /// </summary>
        public ProjectInfo(string pojNo, string pojName, string pojStatus, string createTime, string updateTime, string creator, string gatheror,
            string pojRings, string pojArea, StaticsInfo staticsInfo)
            : this(pojNo, pojName, pojStatus, createTime, updateTime, creator, gatheror, pojRings, "", "", "", pojArea, staticsInfo)
        { }
        /// <summary>
        /// Assigns every field except pojNetName, which neither constructor sets, so it stays null
        /// until assigned afterwards.
        /// </summary>
        public ProjectInfo(string pojNo, string pojName, string pojStatus, string createTime, string updateTime, string creator, string gatheror,
            string pojRings, string verificationPerson, string verificationTime, string verificationOpinion, string pojArea, StaticsInfo staticsInfo)
        {
            this.pojNo = pojNo;
            this.pojName = pojName;
            this.pojStatus = pojStatus;
            this.createTime = createTime;
            this.updateTime = updateTime;
            this.creator = creator;
            this.gatheror = gatheror;
            this.pojRings = pojRings;
            this.verificationPerson = verificationPerson;
            this.verificationTime = verificationTime;
            this.verificationOpinion = verificationOpinion;
            this.pojArea = pojArea;
            this.staticsInfo = staticsInfo;
        }
    }

    public class StaticsInfo
    {
        /// <summary>
        /// Totals start at zero, so a new StaticsInfo reads as an empty project.
        /// </summary>
        public int dotNum = 0;
        public int lineNum = 0;
        public double lineLen = 0;
    }
}
