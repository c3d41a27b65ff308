/*
 * Holds two strings, the name of a role and its code.
 */
namespace RalveNia.DAL.Model
{
    public class Role
    {
        public string RoleName { get; set; }
        public string RoleCode { get; set; }
    }
}
