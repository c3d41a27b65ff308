using System.Collections.Generic;


namespace MelveTec.BaseConfig
{ /// <summary>
  /// 数据字典
  /// </summary>
    public class Dictionary
    {
        #region 变量
        /// <summary>
        /// 交办条件字典分类标识
        /// </summary>
        public static string Catalog_HandOverCondition = "HandOverCondition";
        /// <summary>
        /// 插件物料类型字典分类标识
        /// </summary>
        public static string Catalog_Plugin = "PluginItem";
        /// <summary>
        /// 正向核对需准备材料字典标识
        /// </summary>
        public static string Name_ForWardCheckMaterial = "ForWardCheckMaterial";

        /// <summary>
        /// 交办插件项字典标识
        /// </summary>
        public static string Name_HandOverPlugIn = "HandOverPlugInItem";
        #endregion

    }
}
