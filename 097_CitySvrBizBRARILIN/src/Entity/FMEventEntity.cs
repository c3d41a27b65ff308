/*
 * Plain record of public string fields for one FM event, with no constructor, so every field
 * starts as null; TouchPassEntity embeds one as its fm link.
 */
using Robot;
using CityServer.Lawer;

namespace CitySvr_Biz_BRARILIN.Entity
{
    public class FMEventEntity
    {
        public string id;
        public string ptID;
        //所属工程
        public string projectName;
        //施工队伍
        public string buildTeam;
        //施工路段（或位置）
        public string address;
        //坐标
        public string coordinate;
        //发包人
        public string fmUser;
        //发包人ID
        public string fmUserID;
        //发包方数量
        public string new_fm;
        //被发包方数量
        public string old_fm;
        //上报时间
        public string reportTime;
        //状态
        public string state;

    }
}
