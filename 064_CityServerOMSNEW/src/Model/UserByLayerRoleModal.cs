/*
 * One unit node of the organisation tree: ids (parent "-1" at the root), name, child units and
 * users.
 */
using System.Collections.Generic;
using System.Web;
using CityServer.OMS;

namespace CityServer.OMSNew.Model
{
    /// <summary>
    /// 用户图层角色授权图层结构
    /// </summary>
    public class UserByLayerRoleModal
    {
        public string OUID;
        public string partentID;
        public string OUName;
        public List<UserByLayerRoleModal> children;
        public List<UserItem> userList;
    }
}
