/*
 * Holds one reported case as a WCF data contract, carrying the reporting user, the flow ID, the
 * case name, the road, the text content and attached media files. Each public property is marked
 * DataMember and reads or writes one private field with no checks, so the serializer sends and
 * rebuilds all seven values together.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    /// <summary>
    /// 案件信息
    /// </summary>
    [DataContract]
    public class CaseInfo
    {
        private int m_iUserID;
        private string m_strUserName;
        private int m_iFlowID;
        private string m_strCaseName;
        private string m_strRoadName;
        private string m_strContent;
        /// <summary>
        /// Keys are strings and each value holds one media file's raw bytes; the field stays null
        /// until a caller assigns a dictionary.
        /// </summary>
        private Dictionary<string, byte[]> m_shpMedias;

        /// <summary>
        /// 用户ID
        /// </summary>
        [DataMember]
        public int UserID
        {
            get { return m_iUserID; }
            set { m_iUserID = value; }
        }

        /// <summary>
        /// 用户名称
        /// </summary>
        [DataMember]
        public string UserName
        {
            get { return m_strUserName; }
            set { m_strUserName = value; }
        }

        /// <summary>
        /// 流程ID
        /// </summary>
        [DataMember]
        public int FlowID
        {
            get { return m_iFlowID; }
            set { m_iFlowID = value; }
        }

        /// <summary>
        /// 案件名称
        /// </summary>
        [DataMember]
        public string CaseName
        {
            get { return m_strCaseName; }
            set { m_strCaseName = value; }
        }

        /// <summary>
        /// 道路名称
        /// </summary>
        [DataMember]
        public string RoadName
        {
            get { return m_strRoadName; }
            set { m_strRoadName = value; }
        }

        /// <summary>
        /// 案件内容
        /// </summary>
        [DataMember]
        public string Content
        {
            get { return m_strContent; }
            set { m_strContent = value; }
        }

        /// <summary>
        /// 多媒体文件
        /// </summary>
        [DataMember]
        public Dictionary<string, byte[]> Medias
        {
            // The getter returns the stored dictionary instance itself, so adding or removing
            // entries through it changes this record.
            get { return m_shpMedias; }
            set { m_shpMedias = value; }
        }
    }
}
