/*
 * Models a touch-pass pressure test project that links to one FM event and one TY event.
 * TouchPassDetailEntity extends it with a list of TouchPassTestEntity steps, and
 * TouchPassDetailResult carries one detail inside a ResultWithoutData response. Building a result
 * runs the whole constructor chain, so it starts with a non-null entity, fm, ty and an empty step
 * list.
 */
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;

namespace CitySvr_Biz_BRARILIN.Entity
{
    //触探试压工程基本信息
    public class TouchPassEntity
    {
        public string id;   //标识
        public string eventCode;    //触探试压编号
        public string projectName;  //所属工程
        public string touchTime;    //触探日期
        public string finishTime;   //完成日期
        public string buildTeam;    //施工队伍
        public string address;      //位置（工地名称）
        public string pressLevel;   //压力等级
        public string pipeBore;     //管径
        public string material;      //材质  
        public string testMan;      //操作人
        public string testManID;      //操作人ID
        public string coordinate;   //坐标
        public string remark;   //备注
        public string testState;    //试压状态
        public string finishState;  //工程状态
        public string invalidReason;    //操作无效原因
            
        //关联发包
        public FMEventEntity fm;
        //关联顶替
        public TYEventEntity ty;
        /// <summary>
        /// Both linked events are created up front, so their fields can be read or set without null
        /// checks even when no link has been filled in.
        /// </summary>
        public TouchPassEntity()
        {
            this.fm = new FMEventEntity();
            this.ty = new TYEventEntity();
        }
    }
    public class TouchPassTestEntity
    {        
        /// <summary>
        /// Per its comment, this holds the step number, while touchPassID holds the parent
        /// project's identifier.
        /// </summary>
        public string id;   //试压工序编号
        public string touchPassID;  //触探试压ID
        public string testType; //试压阶段
        public string testDate; //试压日期
        public string testMan;  //试压人
        public string testManID;  //试压人ID
        public string testState;//试压段状态
        public string image;//图件
        public string remark;//备注
        public string testUnit;//试压单位
        public string testDensity;//砂密度
    }
    //触探试压工程详细信息
    public class TouchPassDetailEntity:TouchPassEntity
    {
        public List<TouchPassTestEntity> testDataList;  //触探试压程序列表
        /// <summary>
        /// The base TouchPassEntity constructor runs before this body, so fm and ty already exist
        /// when the list is created.
        /// </summary>
        public TouchPassDetailEntity()
        {
            this.testDataList = new List<TouchPassTestEntity>();
        }
    }
    //触探试压详情结果集
    public class TouchPassDetailResult : ResultWithoutData
    {
        public TouchPassDetailEntity entity;
        /// <summary>
        /// 触探试压详情结果
        /// </summary>
        public TouchPassDetailResult()
        {
            // A single new here yields a full detail object, with fm, ty and testDataList all in
            // place.
            this.entity = new TouchPassDetailEntity();
        }
    }
}
