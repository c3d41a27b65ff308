/*
 * Data-contract record extending CaseItem with six extra string members; the constructor sets each
 * to an empty string, so a newly built instance carries no null text.
 */
using System.Runtime.Serialization;
using TelnoDex;

namespace CityServer.DorleLix
{
    [DataContract]
    public class CaseGISItem : CaseItem
    {
        [DataMember]
        public string SJMS;
        [DataMember]
        public string SJDZ;
        [DataMember]
        public string SBRDH;
        [DataMember]
        public string FXBJASJ;
        [DataMember]
        public string SGDJ;
        [DataMember]
        public string LJBM;
        public CaseGISItem()
        {
            SJMS = "";
            SJDZ = "";
            SBRDH = "";
            FXBJASJ = "";
            SGDJ = "";
            LJBM = "";
        }
    }
}
