/*
 * Holds one row as twelve public string fields with no attributes, constructor or logic, so every
 * value is kept as text and starts null.
 */
namespace CityServer.IntegratedServer
{
    public class Shuizhi14Xiang
    {
        
        public string mingxibianhao;
        public string meirijiancebianhao;
        public string jianceriqi;
        public string shuiwelroniagzhi;
        public string jiancexiangmu;
        public string jiancexiangmudaima;
        public string xiangmuhibiao;
        public string jieguofuhao;
        public string shuju;
        public string danwei;
        public string pandingjieguo;
        public string beizhuj;
	} 
}
