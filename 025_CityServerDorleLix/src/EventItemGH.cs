namespace CityServer.DorleLix
{
    using System.Runtime.Serialization;
    using TelnoDex;

    //省高速水务事件

    [DataContract]
    public class EventItemGH : EventItem
    {
        [DataMember]
        public string XZDW;//现制单位

        /// <summary>
        /// XZDW starts empty, not null.
        /// </summary>
        public EventItemGH()
        {         
            XZDW = "";           
        }
    }
}
