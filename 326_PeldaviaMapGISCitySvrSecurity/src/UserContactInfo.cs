/*
 * Holds one user's contact details: the unit and user ids, names, phone and email.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class UserContactInfo
    {
        /// <summary>
        /// Ids start at 0 and the strings start empty, so no member is null after construction.
        /// </summary>
        public UserContactInfo()
        {
            OUID = 0;
            UserID = 0;
            Name = "";
            LoginName = "";
            Phone = "";
            Email = "";
        }
        /// <summary>
        /// An int here, while other result types in this namespace keep unit ids as strings.
        /// </summary>
        [DataMember(Order = 1)]
        public int OUID { get; set; }
        [DataMember(Order = 2)]
        public int UserID { get;set; }
        [DataMember(Order = 3)]
        public string Name { set; get; }
        [DataMember(Order = 4)]
        public string LoginName { set; get; }
        [DataMember(Order = 5)]
        public string Phone { set; get; }
        [DataMember(Order = 6)]
        public string Email { set; get; }
    }
}
