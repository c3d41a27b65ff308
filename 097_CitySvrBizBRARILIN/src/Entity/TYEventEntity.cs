/*
 * Plain record of public string fields for one TY event, with no constructor, so every field
 * starts as null; TouchPassEntity embeds one as its ty link.
 */
using Robot;
using CityServer.Lawer;

namespace CitySvr_Biz_BRARILIN.Entity
{
    public class TYEventEntity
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
        //顶替人
        public string tyUser;
        //顶替人ID
        public string tyUserID;
        //顶替方数量
        public string new_ty;
        //被顶替方数量
        public string old_ty;
        //上报时间
        public string reportTime;
        //状态
        public string state;
    }
}
