using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// 水厂供水量平衡分析数据
    /// </summary>
    public class FactorySupply
    {
        /// <summary>
        /// Per-factory supply for one date. Each field starts at 0, so a factory with no data adds
        /// nothing to a sum.
        /// </summary>
        public string date;
        /// <summary>
        /// 环翠水厂
        /// </summary>
        public double hq = 0;
        /// <summary>
        /// 常备水源
        /// </summary>
        public double cb = 0;
        /// <summary>
        /// 一号泵站地表水水厂
        /// </summary>
        public double pypz = 0;
        /// <summary>
        /// 一号泵站地下水水厂
        /// </summary>
        public double pypg = 0;
        /// <summary>
        /// 自建井地下水水厂
        /// </summary>
        public double zjj = 0;
        /// <summary>
        /// 楞村地下水水厂
        /// </summary>
        public double lc = 0;
        /// <summary>
        /// 嘉通庄西地下水水厂
        /// </summary>
        public double jtzx = 0;
        /// <summary>
        /// 嘉通庄东地下水水厂
        /// </summary>
        public double jtlg = 0;
        /// <summary>
        /// 鼎宝地下水水厂
        /// </summary>
        public double db = 0;
        /// <summary>
        /// 纳洼地下水水厂
        /// </summary>
        public double nd = 0;
        /// <summary>
        /// 昭minssss地下水水厂
        /// </summary>
        public double zm = 0;
        /// <summary>
        /// 盘石寺地下水水厂
        /// </summary>
        public double pts = 0;
        /// <summary>
        /// 垛山地下水水
        /// </summary>
        public double ds = 0;
        /// <summary>
        /// 合计
        /// </summary>
        public double total = 0;
    }

    /// <summary>
    /// 按行政区统计供水量
    /// </summary>
    public class AreaSupply
    {
        /// <summary>
        /// 时段
        /// </summary>
        public string date;
        /// <summary>
        /// 环翠
        /// </summary>
        public double dh = 0;
        /// <summary>
        /// 南海新区
        /// </summary>
        public double lc = 0;
        /// <summary>
        /// 鼎宝
        /// </summary>
        public double db = 0;
        /// <summary>
        /// 草庄
        /// </summary>
        public double cg = 0;
        /// <summary>
        /// 孙家滩
        /// </summary>
        public double sjm = 0;
        /// <summary>
        /// 昭minssss
        /// </summary>
        public double zm = 0;
        /// <summary>
        /// 盘石寺
        /// </summary>
        public double pts = 0;
        /// <summary>
        /// 嘉通
        /// </summary>
        public double zjj = 0;
        /// <summary>
        /// 嘉通
        /// </summary>
        public double jt = 0;
        /// <summary>
        /// 垛山
        /// </summary>
        public double ds = 0;
        /// <summary>
        /// 汇总
        /// </summary>
        public double total = 0;
    }

    /// <summary>
    /// Supply per business area. Every value starts at 0, and total is set by the caller.
    /// </summary>
    public class BusinessAreaSupply
    {
        public string date;
        public double dh = 0;
        public double pt = 0;
        public double lc = 0;
        public double db = 0;
        public double cg = 0;
        public double jt = 0;
        public double ds = 0;
        public double zm = 0;
        public double total = 0;
    }

    /// <summary>
    /// 厂家日单量数据
    /// </summary>
    public class FactoryConsumption
    {
        public string date;
        public double hqF = 0;/// < summary>
                              ///    / 环翠水厂定额/// < / summary>
        public double hqL = 0;/// < summary>
                              ///    / 环翠水厂临时/// < / summary>
        public double hqD = 0;/// < summary>
                              ///    / 环翠水厂大客户/// < / summary>
        public double hqY = 0;/// < summary>
                              ///    / 环翠水厂远程控制/// < / summary>
        public double lcF = 0;/// < summary>
                              ///    / 楞村水厂定额/// < / summary>
        public double lcL = 0;/// < summary>
                              ///    / 楞村水厂临时/// < / summary>
        public double lcD = 0;/// < summary>
                              ///    / 楞村水厂大客户/// < / summary>
        public double lcY = 0;/// < summary>
                              ///    / 楞村水厂远程控制/// < / summary>
        public double pypF = 0;/// < summary>
                               ///    / 一号泵站水厂定额/// < / summary>
        public double pypL = 0;/// < summary>
                               ///    / 一号泵站水厂临时/// < / summary>
        public double pypD = 0;/// < summary>
                               ///    / 一号泵站水厂大客户/// < / summary>
        public double pypY = 0;/// < summary>
                               ///    / 一号泵站水厂远程控制/// < / summary>
        public double dbF = 0;/// < summary>
                              ///    / 鼎宝水厂定额/// < / summary>
        public double dbL = 0;/// < summary>
                              ///    / 鼎宝水厂临时/// < / summary>
        public double dbD = 0;/// < summary>
                              ///    / 鼎宝水厂大客户/// < / summary>
        public double dbY = 0;/// < summary>
                              ///    / 鼎宝水厂远程控制/// < / summary>
        public double cbF = 0;/// < summary>
                              ///    / 常备水厂定额/// < / summary>
        public double cbL = 0;/// < summary>
                              ///    / 常备水厂临时/// < / summary>
        public double cbD = 0;/// < summary>
                              ///    / 常备水厂大客户/// < / summary>
        public double jtzxF = 0;/// < summary>
                                ///    / 嘉通庄西定额/// < / summary>
        public double jtzxL = 0;/// < summary>
                                ///    / 嘉通庄西临时/// < / summary>
        public double jtzxD = 0;/// < summary>
                                ///    / 嘉通庄西大客户/// < / summary>
        public double jtlgF = 0;/// < summary>
                                ///    / 嘉通庄东定额/// < / summary>
        public double jtlgL = 0;/// < summary>
                                ///    / 嘉通庄东临时/// < / summary>
        public double jtlgD = 0;/// < summary>
                                ///    / 嘉通庄东大客户/// < / summary>
        public double zmF = 0;/// < summary>
                              ///    / 昭minssss水厂定额/// < / summary>
        public double zmL = 0;/// < summary>
                              ///    / 昭minssss水厂临时/// < / summary>
        public double zmD = 0;/// < summary>
                              ///    / 昭minssss水厂大客户/// < / summary>
        public double dsF = 0;/// < summary>
                              ///    / 垛山水厂定额/// < / summary>
        public double dsL = 0;/// < summary>
                              ///    / 垛山水厂临时/// < / summary>
        public double dsD = 0;/// < summary>
                              ///    / 垛山水厂大客户/// < / summary>
    }
}
