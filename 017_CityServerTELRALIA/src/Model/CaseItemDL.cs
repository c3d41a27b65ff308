using System.Collections.Generic;
using TelnoDex;

namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 燃气案件实例
    /// </summary>
    public class CaseItemDL : CaseItem
    {
        /// <summary>
        /// 管线材质
        /// </summary>
        public string texture;
        /// <summary>
        /// 管线口径
        /// </summary>
        public string diameter;
        /// <summary>
        /// 详细材料信息材料
        /// </summary>
        public List<MaterialMsg> material;
        /// <summary>
        /// 管线材质
        /// </summary>
        public string cailiao;
        /// <summary>
        /// 详细地址
        /// </summary>
        public string xxdz;
        /// <summary>
        /// 联系电话
        /// </summary>
        public string phone;
        /// <summary>
        /// 泄漏部位
        /// </summary>
        public string bw;
        /// <summary>
        /// 泄漏原因
        /// </summary>
        public string reason;
        /// <summary>
        /// 漏点类型
        /// </summary>
        public string ldtype;
        /// <summary>
        /// 漏损形式
        /// </summary>
        public string lsxs;
        /// <summary>
        /// 事故者(CaseManage)
        /// </summary>
        public string sgz;
        /// <summary>
        /// 竣工日期
        /// </summary>
        public string jgrq;
        /// <summary>
        /// 动迁情况
        /// </summary>
        public string djqk;
        /// <summary>
        /// 监督员
        /// </summary>
        public string name;
        /// <summary>
        /// 抢修审批结论
        /// </summary>
        public string result;
        /// <summary>
        /// 维修情况
        /// </summary>
        public string wxqk;
        /// <summary>
        /// Kept as strings, so any date format or parsing is up to whoever fills or reads these.
        /// </summary>
        public string jxtime;
        /// <summary>
        /// Paired with jxtime; ExportTimes carries the same two values for export.
        /// </summary>
        public string wxtime;
    }
    /// <summary>
    /// 材料信息，养护系统过来户
    /// </summary>
    public class MaterialMsg
    {
        /// <summary>
        /// 材料编号
        /// </summary>
        public int num;
        /// <summary>
        /// 材料名字
        /// </summary>
        public string name = "";
        /// <summary>
        /// 规格
        /// </summary>
        public string specs = "";
        /// <summary>
        /// 单位
        /// </summary>
        public string dw = "";
    }
}
