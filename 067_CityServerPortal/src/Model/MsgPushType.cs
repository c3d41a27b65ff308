/*
 * Fixed integer codes 0 to 6, one for each kind of pushed notification message.
 */
namespace CityServer.Portal.Model
{
    /// <summary>
    /// 消息推送类型
    /// </summary>
    public enum MsgPushType
    {
        用户申请加入企业通知 = 0,
        企业管理员审核注册结果通知 = 1,
        企业站点试用期到期提醒 = 2,
        企业权限变更通知 = 3,
        企业站点彻底回收警告 = 4,
        企业认证申请通知 = 5,
        企业认证审核结果通知 = 6
    }
}
