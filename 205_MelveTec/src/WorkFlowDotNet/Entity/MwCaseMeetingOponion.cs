/*
 * Carries one meeting opinion: a numeric option, free opinion text, and the ID and name of the
 * user who gave it. All four are readable and settable through properties.
 */
using System;

namespace MelveTec.WorkFlowDotNet.Entity
{
    [Serializable]
    public class MwCaseMeetingOponion : MwEntityBase
    {
        private int m_nOption;
        private string m_strOpinionEx;
        private int m_UserID;
        private string m_UserName;

        public MwCaseMeetingOponion()
        {
            // The default instance starts with option 0 and empty text, while UserID stays 0 and
            // UserName null until set.
            m_nOption = 0;
            m_strOpinionEx = "";
        }

        public MwCaseMeetingOponion(int Option, string OpinionEx)
        {
            // Both values are stored as given, so OpinionEx can be null here, unlike the default
            // constructor's empty string.
            m_nOption = Option;
            m_strOpinionEx = OpinionEx;
        }

        public string OpinionEx
        {
            get { return m_strOpinionEx; }
            set { m_strOpinionEx = value; }
        }

        public int Option
        {
            get { return m_nOption; }
            set { m_nOption = value; }
        }

        public int UserID
        {
            get { return m_UserID; }
            set { m_UserID = value; }
        }

        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }
    }
}
