/*
 * Holds one message between users as a data contract with members in Order 1 to 10. Every field is
 * text except ID, and COMETIME keeps its time as a string.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Common_Model.Security
{
    [DataContract]
        public class UserMessage
        {
            /// <summary>
            /// ID starts at -1, and ZT, SENDHIS and RECEIVEHIS start at "0", while the other text
            /// starts empty, so no member of a new message is null.
            /// </summary>
            public UserMessage()
            {
                this.ID = -1;
                this.SEND = "";
                this.RECEIVE = "";
                this.MESSAGE = "";
                this.COMEFROM = "";
                this.COMETIME = "";
                this.ZT = "0";
                this.MSGTYPE = "";
                this.SENDHIS = "0";
                this.RECEIVEHIS = "0";
            }
            [DataMember(Order = 1)]
            public int ID { get; set; }
            [DataMember(Order = 2)]
            public string SEND { get; set; }
            [DataMember(Order = 3)]
            public string RECEIVE { get; set; }
            [DataMember(Order = 4)]
            public string MESSAGE { get; set; }
            [DataMember(Order = 5)]
            public string COMEFROM { get; set; }
            [DataMember(Order = 6)]
            public string COMETIME { get; set; }
            [DataMember(Order = 7)]
            public string ZT { get; set; }
            [DataMember(Order = 8)]
            public string MSGTYPE { get; set; }
            [DataMember(Order = 9)]
            public string SENDHIS { get; set; }
            [DataMember(Order = 10)]
            public string RECEIVEHIS { get; set; }

        }
}
