/*
 * Checks a request's HttpContext against URL privileges, returning a yes-or-no result.
 */
using System.Web;

namespace ZalraVia.WebFx.Urls
{
    /// <summary>
    /// URL权限过滤器
    /// </summary>
    public interface IURLPrivilegeFilter
    {
        bool Filte(HttpContext context);
    }
}
