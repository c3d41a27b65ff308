using System;
using System.Collections.Generic;
using System.Web;

namespace MapgisCity_PatrolRepair_Lordazo.Code.Entity
{
    /// <summary>
    /// Code/name pair shared by every level of the ERP hierarchy and by the references a material
    /// or order holds to its company, plant and cost center.
    /// </summary>
    public class SAPBean
    {
        /// <summary>
        /// The parameterless constructor leaves Code and Name null.
        /// </summary>
        public SAPBean()
        { }

        /// <summary>
        /// Stores both values as given, with no check for null or empty.
        /// </summary>
        public SAPBean(string code, string name)
        {
            this.Code = code;
            this.Name = name;
        }
        public String Code { get; set; }
        public String Name { get; set; }
    }


    /// <summary>
    /// SAP 物料对象
    /// </summary>
    public class WuLiaoBean : SAPBean
    {
        /// <summary>
        /// 物料特征号
        /// </summary>
        public string HaoCaiID { get; set; }
        /// <summary>
        /// 物料数量
        /// </summary>
        public int Num { get; set; }
        /// <summary>
        /// 物料单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 公司
        /// </summary>
        public SAPBean GongSi { get; set; }
        /// <summary>
        /// 工厂
        /// </summary>
        public SAPBean GongChang { get; set; }
        /// <summary>
        /// 成本中心
        /// </summary>
        public SAPBean ChenBenCenter { get; set; }
        /// <summary>
        /// 物料库
        /// </summary>
        public SAPBean WuLiaoKu { get; set; }
        /// <summary>
        /// 物料组
        /// </summary>
        public SAPBean WuLiaoZu { get; set; }


        /// <summary>
        /// 预留号
        /// </summary>
        public string YuLiuHao { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperType { get; set; }
        
    }

    /// <summary>
    /// SAP 物料组对象
    /// </summary>
    public class WuLiaoZuBean : SAPBean
    {
        /// <summary>
        /// 物料
        /// </summary>
        public List<WuLiaoBean> WuLiaoList { get; set; }
    }

    /// <summary>
    /// SAP 物料库对象
    /// </summary>
    public class WuLiaoKuBean : SAPBean
    {
        /// <summary>
        ///  物料组
        /// </summary>
        public List<WuLiaoZuBean> WuLiaoZuList { get; set; }
    }

    /// <summary>
    /// SAP 工厂对象
    /// </summary>
    public class GongChangBean : SAPBean
    {
        /// <summary>
        /// 物料库
        /// </summary>
        public List<WuLiaoKuBean> WuLiaoKuList { get; set; }


        /// <summary>
        /// Unlike the other lists, this one holds plain code/name pairs rather than a bean type
        /// with child lists.
        /// </summary>
        public List<SAPBean> ChenBenCenterList { get; set; }

    }


    /// <summary>
    /// SAP 公司对象
    /// </summary>
    public class GongSiBean : SAPBean
    {
        /// <summary>
        ///  工厂
        /// </summary>
        public List<GongChangBean> GongChangList { get; set; }

        /// <summary>
        /// Like ChenBenCenterList, this holds plain code/name pairs. CaiGouOrderBean.GongYinShang
        /// has the same SAPBean type.
        /// </summary>
        public List<SAPBean> GongYinShangList { get; set; }


    }

    /// <summary>
    /// SAP企业对象
    /// </summary>
    public class QiYeBean : SAPBean
    {
        /// <summary>
        ///  公司
        /// </summary>
        public List<GongSiBean> GongSiList { get; set; }
    }
}
