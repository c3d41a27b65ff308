/*
 * Serializable reply that holds a success flag, a message and a string array of returned values.
 */
using System.Runtime.Serialization;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
   public class FldValuesResult
    {
        /// <summary>
        /// Defaults to failure with an empty message; rtnlist stays null until set, so it
        /// serializes as null.
        /// </summary>
        public FldValuesResult() 
        {
            isSuccess = false;
        Msg = "";
         rtnlist =null;
                    }
          
        [DataMember(Order = 1)]
        public bool isSuccess{ get; set; }

        [DataMember(Order = 2)]
        public string Msg { get; set; }

          [DataMember(Order = 3)]
        public string[] rtnlist { get; set; }
     
    }
}
