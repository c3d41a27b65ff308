/*
 * Returns link men grouped by OUCODE inside a result that also carries a success flag and an error
 * message. Each LinkMan_OUCODE pairs one OUCODE with its own list of LinkMan entries. Every
 * constructor creates its lists, so the lists start empty instead of null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class LinkManInfoList
    {
        /// <summary>
        /// The default result is a failure with no groups.
        /// </summary>
        public LinkManInfoList()
        {
            success = false;
            ErrMsg = "";
            data = new List<LinkMan_OUCODE>();
        }
        [DataMember(Order=1)]
        public bool success { set; get; }
        [DataMember(Order=2)]
        public string ErrMsg { set; get; }
        [DataMember(Order=3)]
        public List<LinkMan_OUCODE> data { set; get; }
    }

    [DataContract]
    public class LinkMan_OUCODE
    {
        public LinkMan_OUCODE()
        {
            OUCODE = "";
            LinkManList = new List<LinkMan>();
        }
        /// <summary>
        /// Sets the group key and starts an empty member list, ready for entries to be added.
        /// </summary>
        public LinkMan_OUCODE(string OUCODE)
        {
            this.OUCODE = OUCODE;
            LinkManList = new List<LinkMan>();
        }
        [DataMember(Order=1)]
        public string OUCODE { set; get; }
        [DataMember(Order=2)]
        public List<LinkMan> LinkManList { set; get; }
    }

    [DataContract]
    public class LinkMan
    {
        public LinkMan()
        {
            ID = 0;
            Name = "";
            Phone = "";
            Email = "";
            OUCODE = "";
        }
        /// <summary>
        /// EmitDefaultValue=false omits a member equal to its type default. Example: a new LinkMan
        /// has ID 0, which is omitted, while Name is "" rather than null, so Name is still written.
        /// </summary>
        [DataMember(Order=1,EmitDefaultValue=false)]
        public int ID { set; get; }
        [DataMember(Order = 2, EmitDefaultValue = false)]
        public string Name { set; get; }
        [DataMember(Order = 3, EmitDefaultValue = false)]
        public string Phone { set; get; }
        [DataMember(Order = 4, EmitDefaultValue = false)]
        public string Email { set; get; }
        [DataMember(Order = 5, EmitDefaultValue = false)]
        public string OUCODE { set; get; }
    }
}
