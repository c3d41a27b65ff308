/*
 * Describes a project record with its review details and point/line statistics. The shorter
 * constructor forwards to the full one, passing empty strings for the three verification fields,
 * so an unreviewed project has verificationPerson, verificationTime and verificationOpinion set
 * but empty rather than null. The parameterless constructor leaves every field null, including
 * staticsInfo, for code that fills fields one by one.
 */
using CityServer.GISProject;

namespace CityServer.GeneralPorject.Model
{
     public class ProjectInfoYX
    {
        /// <summary>
        /// 项目编号
        /// </summary>
        public string pojNo;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string pojName;
        /// <summary>
        /// 项目状态
        /// </summary>
        public string pojStatus;
        /// <summary>
        /// 图片地址
        /// </summary>
        public string photo;
        /// <summary>
        /// 项目创建时间
        /// </summary>
        public string createTime;
        /// <summary>
        /// 项目更新时间
        /// </summary>
        public string updateTime;
        /// <summary>
        /// 创建人
        /// </summary>
        public string creator;
        /// <summary>
        /// 采集人
        /// </summary>
        public string gatheror;
        /// <summary>
        /// 项目关联专题视图表名
        /// </summary>
        public string pojRings;
        /// <summary>
        /// 审核人
        /// </summary>
        public string verificationPerson;
        /// <summary>
        /// 审核时间
        /// </summary>
        public string verificationTime;
        /// <summary>
        /// 审批意见
        /// </summary>
        public string verificationOpinion;
        /// <summary>
        /// 项目所属的区域，区县级或地市级名称
        /// </summary>
        public string pojArea;
        /// <summary>
        /// 燃气项目所属的管网名称
        /// </summary>
        public string pojNetName;
        /// <summary>
        /// 统计信息
        /// </summary>
        public StaticsInfoYX staticsInfo;


        public ProjectInfoYX() { }

        /// <summary>
        /// Example: new ProjectInfoYX("P1", name, status, photo, created, updated, creator,
        /// gatheror, rings, area, stats) keeps those ten values and adds three empty verification
        /// strings, because it chains to the full constructor below.
        /// </summary>
        public ProjectInfoYX(string pojNo, string pojName, string pojStatus, string photo, string createTime,
           string updateTime, string creator, string gatheror, string pojRings, string pojArea,
           StaticsInfoYX staticsInfo)
            : this(pojNo, pojName, pojStatus, photo, createTime, updateTime, creator, gatheror, pojRings,
                   "", "", "", pojArea, staticsInfo )
        { }

        /// <summary>
        /// Copies each argument straight into its field with no checks; pojNetName is not among
        /// them and stays null until assigned.
        /// </summary>
        public ProjectInfoYX(string pojNo, string pojName, string pojStatus, string photo, string createTime,
            string updateTime, string creator, string gatheror, string pojRings,
            string verificationPerson, string verificationTime, string verificationOpinion,
            string pojArea, StaticsInfoYX staticsInfo)
        {

            this.pojNo = pojNo;
            this.pojName = pojName;
            this.pojStatus = pojStatus;
            this.photo = photo;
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

    /// <summary>
    /// Counters start at zero, so a project with nothing counted reports 0, 0 and 0.0; lineLen is a
    /// double while the two counts are ints.
    /// </summary>
    public class StaticsInfoYX
    {
        public int dotNum = 0;
        public int lineNum = 0;
        public double lineLen = 0;
    }

    class GalreMexModal
    {
    }
}
