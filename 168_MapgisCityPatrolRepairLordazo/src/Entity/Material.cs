/*
 * Plain data holders for the material module. DataConfig carries one enterprise database's
 * connection settings, MaterialInfo carries one material row, and MaterialBean carries one
 * material group with its materials. Each constructor sets every string to "", and MaterialBean
 * starts with an empty list, so a fresh object holds no nulls.
 */
using System.Collections.Generic;

namespace MapgisCity_PatrolRepair_Lordazo.Entity
{
    /// <summary>
    /// 数据库配置信息
    /// </summary>
    public class DataConfig
    {
        public DataConfig()
        {
            ECode = "";
            EName = "";
            DataIP = "";
            DataName = "";
            LoginName = "";
            LoginPassword = "";
        }

        public string ECode { get; set; }           //企业代码
        public string EName { get; set; }           //企业名称
        public string DataIP { get; set; }          //IP地址
        public string DataName { get; set; }        //数据库名
        public string LoginName { get; set; }       //账号
        public string LoginPassword { get; set; }   //密码
    }

    /// <summary>
    /// 物料信息
    /// </summary>
    public class MaterialInfo
    {
        public MaterialInfo()
        {
            MATNR = "";
            MAKTX = "";
            MSEHT = "";
        }
        public string MATNR { get; set; } //物料编号
        public string MAKTX { get; set; }
        public string MSEHT { get; set; }
    }

    /// <summary>
    /// 物料组及物料构成
    /// </summary>
    public class MaterialBean
    {
        public MaterialBean()
        {
            WGBEZ = "";
            MaterialList = new List<MaterialInfo>();
        }
        public string WGBEZ { get; set; }    //物料组
        /// <summary>
        /// Starts as an empty list so callers can Add without a null check; GetMaterialInfoList
        /// replaces it with a list it fills itself.
        /// </summary>
        public List<MaterialInfo> MaterialList { get; set; }
    }
}
