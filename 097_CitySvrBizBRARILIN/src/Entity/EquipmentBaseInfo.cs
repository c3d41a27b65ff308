/*
 * Holds equipment base details as string properties, and EquipBaseInfoResult carries one such
 * object inside a ResultWithoutData response.
 */
using Robot;
using CityServer.Lawer;

namespace CitySvr_Biz_BRARILIN.Entity
{
    public  class EquipmentBaseInfo
    {
        public string date { get; set; }
        public string projName { get; set; }
        public string operater { get; set; }
        public string principal { get; set; }
        public string isViewCadOrGis { get; set; }
        public string isCloseEquip { get; set; }
    }

    public class EquipBaseInfoResult:ResultWithoutData
    {
        public EquipmentBaseInfo info;
        /// <summary>
        /// 构造函数
        /// </summary>
        public EquipBaseInfoResult()
        {
            // Created here so a new result's info is never null, and callers can set its
            // properties directly.
            this.info = new EquipmentBaseInfo();
        }
        
    }
}
