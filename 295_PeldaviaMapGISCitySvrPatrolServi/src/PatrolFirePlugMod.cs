/*
 * Describes one fire hydrant record for patrol: identity, location, descriptive attributes, and
 * the add, pick-up and send-back state. Each value is a private field behind a plain get/set
 * property. The class is marked Serializable, so the runtime serializers write the private fields
 * rather than the properties. Objects come either from the empty constructor, where every field
 * keeps its default, or from the 24-argument constructor, which copies each argument into the
 * matching field unchanged. No property checks its value or updates any other field.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    [Serializable]
    public class PatrolFirePlugMod
    {
        /// <summary>
        /// Nullable, so a record can carry no checker at all, and that null is distinct from an id
        /// of 0. The non-nullable nFirePlugId, by contrast, reads 0 when unset.
        /// </summary>
        private int? nCheckUserId;
        /// <summary>
        /// 巡检人ID
        /// </summary>
        public int? NCheckUserId
        {
            get { return nCheckUserId; }
            set { nCheckUserId = value; }
        }

        private string strPatrolManName;
        /// <summary>
        /// 巡检人
        /// </summary>
        public string StrPatrolManName
        {
            get { return strPatrolManName; }
            set { strPatrolManName = value; }
        }

        private int nFirePlugId;
        /// <summary>
        /// 消火栓ID
        /// </summary>
        public int NFirePlugId
        {
            get { return nFirePlugId; }
            set { nFirePlugId = value; }
        }

        /// <summary>
        /// The coordinates are non-nullable decimals, so an unset point reads 0m for both X and Y
        /// and cannot be told apart from a real zero coordinate.
        /// </summary>
        private decimal dbPointX;
        /// <summary>
        /// 坐标X
        /// </summary>
        public decimal DbPointX
        {
            get { return dbPointX; }
            set { dbPointX = value; }
        }

        private decimal dbPointY;
        /// <summary>
        /// 坐标Y
        /// </summary>
        public decimal DbPointY
        {
            get { return dbPointY; }
            set { dbPointY = value; }
        }

        private string strPatrolPointPosition;
        /// <summary>
        /// 地址
        /// </summary>
        public string StrPatrolPointPosition
        {
            get { return strPatrolPointPosition; }
            set { strPatrolPointPosition = value; }
        }

        private string strMapNO;
        /// <summary>
        /// 图号
        /// </summary>
        public string StrMapNO
        {
            get { return strMapNO; }
            set { strMapNO = value; }
        }

        private string strUserNO;
        /// <summary>
        /// 设备唯一编码
        /// </summary>
        public string StrUserNO
        {
            get { return strUserNO; }
            set { strUserNO = value; }
        }

        private string strPointNO;
        /// <summary>
        /// 门牌号
        /// </summary>
        public string StrPointNO
        {
            get { return strPointNO; }
            set { strPointNO = value; }
        }

        /// <summary>
        /// Kept as a string, so no unit or numeric range is enforced, and any text, empty or null
        /// included, is accepted.
        /// </summary>
        private string strPipeRound;
        /// <summary>
        /// 管径
        /// </summary>
        public string StrPipeRound
        {
            get { return strPipeRound; }
            set { strPipeRound = value; }
        }

        private string strPropertyRightDept;
        /// <summary>
        /// 权属单位
        /// </summary>
        public string StrPropertyRightDept
        {
            get { return strPropertyRightDept; }
            set { strPropertyRightDept = value; }
        }

        private string strSettingAddr;
        /// <summary>
        /// 安装地点
        /// </summary>
        public string StrSettingAddr
        {
            get { return strSettingAddr; }
            set { strSettingAddr = value; }
        }

        private string strWaterType;
        /// <summary>
        /// 水质
        /// </summary>
        public string StrWaterType
        {
            get { return strWaterType; }
            set { strWaterType = value; }
        }

        private string strMeterNO;
        /// <summary>
        /// 消火栓编号
        /// </summary>
        public string StrMeterNO
        {
            get { return strMeterNO; }
            set { strMeterNO = value; }
        }

        private string strPatrolDept;
        /// <summary>
        /// 巡查点所属区
        /// </summary>
        public string StrPatrolDept
        {
            get { return strPatrolDept; }
            set { strPatrolDept = value; }
        }

        /// <summary>
        /// Nullable, unlike the bool flags below, so "no time recorded" is null rather than
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? dtmAddtime;
        /// <summary>
        /// 布置时间
        /// </summary>
        public DateTime? DtmAddtime
        {
            get { return dtmAddtime; }
            set { dtmAddtime = value; }
        }

        /// <summary>
        /// bIsPostback and dtmPostbackTime are independent. Setting the flag true does not stamp a
        /// time, and a time can be present while the flag is false.
        /// </summary>
        private bool bIsPostback;
        /// <summary>
        /// 是否回传
        /// </summary>
        public bool BIsPostback
        {
            get { return bIsPostback; }
            set { bIsPostback = value; }
        }

        private DateTime? dtmPostbackTime;
        /// <summary>
        /// 回传时间
        /// </summary>
        public DateTime? DtmPostbackTime
        {
            get { return dtmPostbackTime; }
            set { dtmPostbackTime = value; }
        }

        private string strRemark;
        /// <summary>
        /// 备注
        /// </summary>
        public string StrRemark
        {
            get { return strRemark; }
            set { strRemark = value; }
        }
        /// <summary>
        /// Nullable, and this class has no matching start time, so a hydrant record holds only the
        /// end of its planned window.
        /// </summary>
        private DateTime? dtmPlantimeEnd;
        /// <summary>
        /// 计划结束巡查时间
        /// </summary>
        public DateTime? DtmPlantimeEnd
        {
            get { return dtmPlantimeEnd; }
            set { dtmPlantimeEnd = value; }
        }

        /// <summary>
        /// This flag has no time field of its own and is not tied to dtmPlantimeEnd, so either can
        /// change without the other.
        /// </summary>
        private bool bIsGet;
        /// <summary>
        /// 是否领取
        /// </summary>
        public bool BIsGet
        {
            get { return bIsGet; }
            set { bIsGet = value; }
        }

        private string strAddby;
        /// <summary>
        /// 添加人
        /// </summary>
        public string StrAddby
        {
            get { return strAddby; }
            set { strAddby = value; }
        }

        /// <summary>
        /// Int16 limits the value to -32768..32767. Assigning from an int needs an explicit cast,
        /// and 40000 cast unchecked wraps to -25536.
        /// </summary>
        private Int16 sPatroltypeId;
        /// <summary>
        /// 巡查类型
        /// </summary>
        public Int16 SPatroltypeId
        {
            get { return sPatroltypeId; }
            set { sPatroltypeId = value; }
        }

        /// <summary>
        /// Free text; no set of allowed assignment types is checked here.
        /// </summary>
        private string strAssignType;
        /// <summary>
        /// 指派类型
        /// </summary>
        public string StrAssignType
        {
            get { return strAssignType; }
            set { strAssignType = value; }
        }

        /// <summary>
        /// 消火栓
        /// </summary>
        public PatrolFirePlugMod()
        {

        }

        /// <summary>
        /// 消火栓
        /// </summary>
        /// <param name="nCheckUserId">巡检人ID</param>
        /// <param name="strPatrolManName">巡检人</param>
        /// <param name="nFirePlugId">消火栓ID</param>
        /// <param name="dbPointX">坐标X</param>
        /// <param name="dbPointY">坐标Y</param>
        /// <param name="strPatrolPointPosition">地址</param>
        /// <param name="strMapNO">图号</param>
        /// <param name="strUserNO">设备唯一编码</param>
        /// <param name="strPointNO">门牌号</param>
        /// <param name="strPipeRound">管径</param>
        /// <param name="strPropertyRightDept">权属单位</param>
        /// <param name="strSettingAddr">安装地点</param>
        /// <param name="strWaterType">水质</param>
        /// <param name="strMeterNO">消火栓编号</param>
        /// <param name="strPatrolDept">巡查点所属区</param>
        /// <param name="dtmAddtime">布置时间</param>
        /// <param name="bIsPostback">是否回传</param>
        /// <param name="dtmPostbackTime">回传时间</param>
        /// <param name="strRemark">备注</param>
        /// <param name="dtmPlantimeEnd">计划结束巡查时间</param>
        /// <param name="bIsGet">是否领取</param>
        /// <param name="strAddby">添加人</param>
        /// <param name="sPatroltypeId">巡查类型</param>
        /// <param name="strAssignType">指派类型</param>
        public PatrolFirePlugMod(int? nCheckUserId, string strPatrolManName, int nFirePlugId, decimal dbPointX, decimal dbPointY, string strPatrolPointPosition, string strMapNO, string strUserNO, string strPointNO, string strPipeRound, string strPropertyRightDept, string strSettingAddr, string strWaterType, string strMeterNO, string strPatrolDept, DateTime? dtmAddtime, bool bIsPostback, DateTime? dtmPostbackTime, string strRemark, DateTime? dtmPlantimeEnd, bool bIsGet, string strAddby, Int16 sPatroltypeId, string strAssignType)
        {
            // Each argument goes straight into its field with no validation or copying. Many
            // neighbouring parameters share a type: strMapNO, strUserNO and strPointNO, for
            // example, are all strings. Passing two of them in the wrong order therefore compiles
            // and silently stores them in each other's fields.
            this.nCheckUserId = nCheckUserId;
            this.strPatrolManName = strPatrolManName;
            this.nFirePlugId = nFirePlugId;
            this.dbPointX = dbPointX;
            this.dbPointY = dbPointY;
            this.strPatrolPointPosition = strPatrolPointPosition;
            this.strMapNO = strMapNO;
            this.strUserNO = strUserNO;
            this.strPointNO = strPointNO;
            this.strPipeRound = strPipeRound;
            this.strPropertyRightDept = strPropertyRightDept;
            this.strSettingAddr = strSettingAddr;
            this.strWaterType = strWaterType;
            this.strMeterNO = strMeterNO;
            this.strPatrolDept = strPatrolDept;
            this.dtmAddtime = dtmAddtime;
            this.bIsPostback = bIsPostback;
            this.dtmPostbackTime = dtmPostbackTime;
            this.strRemark = strRemark;
            this.dtmPlantimeEnd = dtmPlantimeEnd;
            this.bIsGet = bIsGet;
            this.strAddby = strAddby;
            this.sPatroltypeId = sPatroltypeId;
            this.strAssignType = strAssignType;
        }
    }
}
