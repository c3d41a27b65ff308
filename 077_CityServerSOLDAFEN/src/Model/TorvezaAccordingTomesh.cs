using CityServer.Lawer;
using System.Collections.Generic;

namespace CityServer.SOLDAFEN.Model
{
    public class YHReportFormModal
    {
        public string date;
        public string man;
        public string area;

        /// <summary>
        /// 一个人到达时间
        /// </summary>
        public string arriveTime;

        /// <summary>
        /// 一个人离开时间
        /// </summary>
        public string leaveTime;

        /// <summary>
        ///一个人到达点 
        /// </summary>
        public List<dfModal> df;
        /// <summary>
        /// 统计的数量
        /// </summary>
        public string fdfPostion;

        /// <summary>
        /// 滞留时间
        /// </summary>
        public int stayTime = 0;

        /// <summary>
        /// 半径
        /// </summary>
        public int radius = 0;

    }
    public class dfModal
    {

        /// <summary>
        ///一个人到达点 
        /// </summary>
        public string position;
        /// <summary>
        /// 到达巡检点时间
        /// </summary>
        public string dfArriveTime;

        /// <summary>
        /// 从巡检点离开时间
        /// </summary>
        public string dfLeaveTime;

        /// <summary>
        ///从xx时刻开始停留几分
        /// </summary>
        public int stayTimes;

        //是否有离开时间  
        public bool isFlag = false;

        //最后一次停留时间到现在的时间
        public string eTime = "";
    }
    public class dfResult
    {
        public List<YHReportFormModal> data;

        public string errMsg = "";
    }
    public class dfInfoModal
    {
        public List<dfModal> dfInfo;
    }
}
