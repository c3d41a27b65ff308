/*
 * Holds one patrol type row as thirteen private fields behind get/set properties that store and
 * return values unchanged, with no validation and no derived state. Its fields match
 * K9PatrolMetaType one for one in type and order: ID, table name, alias, parent name, children
 * flag, equipment, layer ID, a type string, feedback flag, database, owner, user and group flag.
 * Here the eighth field is described as an area type. The empty constructor leaves ints at 0,
 * strings null and flags false.
 */
using System;
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 巡检类型表
    /// </summary>
    public class PTMTTBL
    {
        public PTMTTBL()
        {
        }

        private int nMTID;
        private string strPlanTableName;
        private string strPlanTypeAlias;
        private string strParentTabelName;
        private Boolean bHasChildren;
        private string strEquipmentName;
        private int nLayerID;
        private string strAreaType;
        private Boolean bNeedFeedBack;
        private string strDataBase;
        private string strOwner;
        private string strUser;
        private Boolean bIsSupportGroup;
        /// <summary>
        /// MetaID
        /// </summary>
        public int NMTID
        {
            // Any int is accepted, including 0 and negative numbers. Because 0 is also the value
            // before assignment, an unset ID and a real ID of 0 look the same.
            get { return nMTID; }
            set { nMTID = value; }

        }
        /// <summary>
        /// 方案表名
        /// </summary>
        public string StrPlanTableName
        {
            get { return strPlanTableName; }
            set { strPlanTableName = value; }
        }
        /// <summary>
        /// 方案别名
        /// </summary>
        public string StrPlanTypeAlias
        {
            get { return strPlanTypeAlias; }
            set { strPlanTypeAlias = value; }
        }
        /// <summary>
        /// 方案父级名
        /// </summary>
        public string StrParentTabelName
        {
            get { return strParentTabelName; }
            set { strParentTabelName = value; }
        }
        /// <summary>
        ///判断是否有子级
        /// </summary>
        public Boolean BHasChildren
        {
            get { return bHasChildren; }
            set { bHasChildren = value; }
        }
        /// <summary>
        /// 巡检设备名称
        /// </summary>
        public string StrEquipmentName
        {
            get { return strEquipmentName; }
            set { strEquipmentName = value; }
        }
        /// <summary>
        /// 用于这种巡检方案的图层ID
        /// </summary>
        public int NLayerID
        {
            // Also defaults to 0. Nothing here ties it to StrAreaType or checks that the layer
            // exists.
            get { return nLayerID; }
            set { nLayerID = value; }
        }
        /// <summary>
        /// 区域的类型
        /// </summary>
        public string StrAreaType
        {
            get { return strAreaType; }
            set { strAreaType = value; }
        }
        /// <summary>
        /// 是否需要反馈
        /// </summary>
        public Boolean BNeedFeedBack
        {
            get { return bNeedFeedBack; }
            set { bNeedFeedBack = value; }
        }
        /// <summary>
        /// 数据库
        /// </summary>
        public string StrDataBase
        {
            get { return strDataBase; }
            set { strDataBase = value; }
        }
        /// <summary>
        /// 数据库Owner
        /// </summary>
        public string StrOwner
        {
            get { return strOwner; }
            set { strOwner = value; }
        }
        /// <summary>
        /// 数据库链接的用户名
        /// </summary>
        public string StrUser
        {
            get { return strUser; }
            set { strUser = value; }
        }
         /// <summary>
        /// //是否支持组   该字段表示用这个巡检方案表的巡更人员，是否需要按组来巡线，这个需求主要是为城市安全运行的地下监护宝做的
        /// </summary>
        public Boolean BIsSupportGroup
        {
              // Only a stored flag; this class does not use it to group anything itself.
              get { return bIsSupportGroup; }
            set { bIsSupportGroup = value; }
        }
    }
}
