/*
 * A request to fetch features by ID: one layer, a comma-separated OID list, and two int flags for
 * attributes and geometry.
 */
using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [Serializable]
    public class PwSFeatureOpr:BaseSerialOper
    {
        //根据ID获取要素
        
        public int nLayerID;                    //图层ID
        /// <summary>
        /// For example, "4,9" names two features.
        /// </summary>
        public string strOIDs;                  //要素集合,用逗号隔开
        public int bRcdFlg;                     //是否获取属性
        /// <summary>
        /// 是否获取空间数据
        /// </summary>
        public int bSpaceFlg;                   
    }
}
