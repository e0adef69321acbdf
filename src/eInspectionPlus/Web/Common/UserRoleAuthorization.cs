/*
 * Action filter that gates an action on one named right of the user's role for one menu. It asks
 * UserCacheManager on every request and sets a 403 result before the action runs.
 */
using System.Linq;
using eInspectionPlus.Model.Master;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Caching.Distributed;

namespace eInspectionPlus.Web.Common
{
    /// <summary>
    /// Lets a request through only when the signed-in user's role has the right (View, New, Edit, Delete, Authorize)
    /// on the menu; otherwise answers 403.
    /// </summary>
    public class UserRoleAuthorization : IActionFilter
    {
        private readonly string _menuCode;
        private readonly string _action;
        private readonly UserCacheManager _userCacheManager;

        public UserRoleAuthorization(string menuCode, string action, IHttpContextAccessor httpContextAccessor, IDistributedCache distributedCache)
        {
            _menuCode = menuCode;
            _action = action;
            _userCacheManager = new UserCacheManager(httpContextAccessor, distributedCache);
        }

        public void OnActionExecuting(ActionExecutingContext context)
        {
            // SingleOrDefault throws when the role has more than one row for the menu, so at most
            // one row per role and menu is expected.
            RoleAuthorization access = _userCacheManager.GetUserAccessDetails(_menuCode).SingleOrDefault();
            // _action must exactly name a bool property of RoleAuthorization, e.g. "Edit". The
            // property is read by reflection, so a misspelt name fails at run time, not at build.
            if (access == null || !(bool)typeof(RoleAuthorization).GetProperty(_action).GetValue(access))
            {
                context.Result = new StatusCodeResult(StatusCodes.Status403Forbidden);
            }
        }

        public void OnActionExecuted(ActionExecutedContext context)
        {
        }
    }
}
