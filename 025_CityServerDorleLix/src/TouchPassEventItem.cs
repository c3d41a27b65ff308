namespace CityServer.DorleLix
{
    using TelnoDex;

    //碰口接口传递的事件实体
    public class TouchPassEventItem
    {
        /// <summary>
        /// 事件编号
        /// </summary>
        public string no; 
        /// <summary>
        /// 事件编码
        /// </summary>
        public string eventCode;
        /// <summary>
        /// 事件主表名
        /// </summary>
        public string eventMainTable;
        /// <summary>
        /// 事件名称
        /// </summary>
        public string eventName;
        /// <summary>
        /// 业务类型
        /// </summary>
        public string businessType;
        /// <summary>
        /// 分组
        /// </summary>
        public string fieldGroup;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string projectName;
        /// <summary>
        /// 项目地址
        /// </summary>
        public string projectAddress;
        /// <summary>
        /// 项目单位
        /// </summary>
        public string projectUnit;
        /// <summary>
        /// 碰口时间
        /// </summary>
        public string touchPassTime;
        /// <summary>
        /// 碰口竣工时间
        /// </summary>
        public string endTime;
        /// <summary>
        /// 管线压力等级
        /// </summary>
        public string pipePressureLevel;

        /// <summary>
        /// 管线管径
        /// </summary>
        public string pipeDiameter;
        /// <summary>
        /// 管线材质
        /// </summary>
        public string pipeMaterial;
        /// <summary>
        /// 坐标
        /// </summary>

        public string coordinate;
        /// <summary>
        /// 事件描述
        /// </summary>
        public string eventNote;
        /// <summary>
        /// 是否巡查过
        /// </summary>
        public int checkFlag;
        /// <summary>
        /// 与之关联的阀门
        /// </summary>
        public int relatedSwitchValve;
        /// <summary>
        /// 与之关联的同意水阀
        /// </summary>
        public int relatedSwitchTYQ;
        /// <summary>
        /// 新增同意确
        /// </summary>
        public int newAddedTYQ;
        /// <summary>
        /// 与之关联的阀门的反馈状态
        /// </summary>
        public string relatedValveFeedbackState;
        /// <summary>
        /// 与之关联的同意确的反馈状态
        /// </summary>
        public string relatedTYQFeedbackState;
        /// <summary>
        /// 新增的同意确的反馈状态
        /// </summary>
        public string newAddedTYQFeedbackState;
        /// <summary>
        /// 碰口巡查人
        /// </summary>
        public string touchTouchCheckPerson;
        /// <summary>
        /// 碰口开启阀门人
        /// </summary>
        public string touchPassValvePerson;
        /// <summary>
        /// 碰口开启同意确人
        /// </summary>
        public string touchPassTYQPerson;
    }
}
