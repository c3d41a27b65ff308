/*
 * Plain record with string fields id, name, pid and pname for a DMA partition.
 */
namespace CityServer.ZalnoVio
{
    /// <summary>
    /// DMA分区实体类
    /// </summary>
    public class DMAInfo
    {
        public string id;
        public string name;
        public string pid;
        public string pname;
    }
}
