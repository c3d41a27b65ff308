/*
 * Holds one patrol type record as a plain mutable object: thirteen private fields, each exposed
 * through a get/set property that stores and returns the value unchanged. Nothing checks or links
 * the values, so the name, parent name, layer ID and database settings can be set in any order and
 * in any combination. The parameterless constructor assigns nothing, which leaves ints at 0,
 * strings null and flags false until a caller fills them.
 */
using System;
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 巡检类型表
    /// </summary>
    public class K9PatrolMetaType
    {
        public K9PatrolMetaType()
        {
        }
        /// <summary>
        /// These fields carry no access modifier, so they are private and can be reached only
        /// through the properties below.
        /// </summary>
        int mtID;
        string strMetaTypeName;
        string strMetaTypeAlias;
        string strMtParentTypeName;
        Boolean bHasChildren;
        string strEquipment;
        int nLayerID;
        string strMetaDataType;
        Boolean bNeedFeedBack;
        string dataBase;
        string dbOwner;
        string dbUser;
        Boolean bSupportGroup;
        /// <summary>
        /// Id
        /// </summary>
        public int MtID
        {
            get { return mtID; }
            set { mtID = value; }

        }
        /// <summary>
        /// 分类名(巡检方案的表名)
        /// </summary>
        public string MetaTypeName
        {
            get { return strMetaTypeName; }
            set { strMetaTypeName = value; }
        }
        /// <summary>
        /// 分类别名（显示名）
        /// </summary>
        public string MetaTypeAlias
        {
            get { return strMetaTypeAlias; }
            set { strMetaTypeAlias = value; }
        }
        /// <summary>
        /// 分类父级名
        /// </summary>
        public string MtParentTypeName
        {
            get { return strMtParentTypeName; }
            set { strMtParentTypeName = value; }
        }
        /// <summary>
        /// 判断是否有子级
        /// </summary>
        public Boolean HasChildren
        {
            // Stored as given; nothing here works it out from the MtParentTypeName values of other
            // records.
            get { return bHasChildren; }
            set { bHasChildren = value; }
        }
        /// <summary>
        /// 巡检设备名称
        /// </summary>
        public string Equipment
        {
            get { return strEquipment; }
            set { strEquipment = value; }
        }
        /// <summary>
        /// 用于这种巡检类型的图层ID
        /// </summary>
        public int LayerID
        {
            get { return nLayerID; }
            set { nLayerID = value; }
        }
        /// <summary>
        /// 巡检数据库类型，是图层还是其他（数据表）
        /// </summary>
        public string MetaDataBaseType
        {
            // Backed by strMetaDataType despite the property name. Any string is accepted, and no
            // value is checked against a set of allowed types.
            get { return strMetaDataType; }
            set { strMetaDataType = value; }
        }
        /// <summary>
        /// 是否需要反馈，查该巡检类型的数据表是否需要反馈
        /// </summary>
        public Boolean NeedFeedBack
        {
            get { return bNeedFeedBack; }
            set { bNeedFeedBack = value; }
        }
        public string DataBase
        {
            // DataBase, DBOwner and DBUser are plain strings stored as given, and each stays null
            // until it is set.
            get { return dataBase;}
            set { dataBase = value;}
        }
        public string DBOwner
        {
            get { return dbOwner; }
            set { dbOwner = value; }
        }
        public string DBUser
        {
            get { return dbUser;}
            set { dbUser = value; }
        }
        public Boolean SupportGroup
        {
            get { return bSupportGroup; }
            set { bSupportGroup = value; }
        }
    }
}
