/*
 * Carries one message record with an ID, a creation time, a get time, an Msg_PTMen_Id reference,
 * detail text and an Msg_IfGet value, all as mutable properties over private fields. It is marked
 * [Serializable], so .NET formatters that require that attribute accept it with all six fields.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    [Serializable]
    public class MessageMod
    {
        public MessageMod()
        {
        }

        /// <summary>
        /// Sets all six fields. strDetail goes through the Msg_Detail setter, which stores it
        /// unchanged, so the result is the same as a direct field write.
        /// </summary>
        public MessageMod(int nID, DateTime dtmCreateTime, DateTime dtmGetTime, int nPTMenId, String strDetail, int nIfGet)
        {
            nMsg_Id = nID;
            dtmMsg_CreateTime = dtmCreateTime;
            dtmMsg_GetTime = dtmGetTime;
            nMsg_PTMen_Id = nPTMenId;
            Msg_Detail = strDetail;
            nMsg_IfGet = nIfGet;
        }

        private int nMsg_Id;
        private DateTime dtmMsg_CreateTime;
        private DateTime dtmMsg_GetTime;
        private int nMsg_PTMen_Id;
        private String strMsg_Detail;
        private int nMsg_IfGet;

        public int Msg_Id
        {
            get { return nMsg_Id; }
            set { nMsg_Id = value; }
        }

        public DateTime Msg_CreateTime
        {
            get { return dtmMsg_CreateTime; }
            set { dtmMsg_CreateTime = value; }
        }

        /// <summary>
        /// DateTime is a value type, so a get time that was never set reads as DateTime.MinValue,
        /// not null.
        /// </summary>
        public DateTime Msg_GetTime
        {
            get { return dtmMsg_GetTime; }
            set { dtmMsg_GetTime = value; }
        }

        public int Msg_PTMen_Id
        {
            get { return nMsg_PTMen_Id; }
            set { nMsg_PTMen_Id = value; }
        }

        public String Msg_Detail
        {
            get { return strMsg_Detail; }
            set { strMsg_Detail = value; }
        }

        public int Msg_IfGet
        {
            get { return nMsg_IfGet; }
            set { nMsg_IfGet = value; }
        }
    }
}
