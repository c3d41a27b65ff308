namespace CityServer.DorleLix
{
    using System.Runtime.Serialization;
    using TelnoDex;

    //省高速水务事件

    // Serialized by its public fields, as 302's EventItem it extends (a data contract cannot extend it).
    public class EventItemGH : EventItem
    {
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
