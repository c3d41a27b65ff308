/*
 * Carries a success flag and a message for a database call; a new instance starts as failed with
 * an empty message until set.
 */
namespace Peldavia.MapGISCitySvr.CityServer_FundManage
{
    /// <summary>
    /// 数据库返还值类
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class Rnt
    {
        public Rnt()
        {
            success = false;
            msg = "";
        }

        [System.Runtime.Serialization.DataMember(Order = 1)]
        public bool success { set; get; }

        [System.Runtime.Serialization.DataMember(Order = 2)]
        public string msg { set; get; }

    }
}
