/*
 * One point of a historical track: its time and a comma-joined coordinate pair.
 */
using System.Runtime.Serialization;

namespace PatrolInterface.Model
{
    [DataContract]
    public class PatrolLocation
    {
        //时间
        [DataMember]
        public string time { get; set; }

        //坐标
        [DataMember]
        public string pos { get; set; }
    }
}
