/*
 * Carries one Data string, the menu permission, as a request parameter.
 */
namespace RalveNia.DAL.Common_Model.Security
{
    public class MenuCountParameter
    {
        /// <summary>
        /// 菜单权限
        /// </summary>
        public string Data { get; set; }
    }
}
