namespace CityServer.CaseCenter.Model
{
    #region 角色与人员关系

    /// <summary>
    /// role and people are plain strings; nothing here ties them to ids.
    /// </summary>
    public class RoleAndPeopleModal
    {
        /// <summary>
        /// 角色
        /// </summary>
        public string role;
        /// <summary>
        /// 人员
        /// </summary>
        public string people;

    }

    #endregion
}
