/*
 * Pairs one role menu action with a dependent action on another role menu, with DependentEnable
 * and DependentSetValue; every id here is a string, unlike the int ids in RoleAuthorization.
 */
namespace eInspectionPlus.Model.Master
{
    public class RoleDependentValues
    {
        public string RoleAuthorizationId { get; set; }
        public string RoleMenuId { get; set; }
        public string ActionId { get; set; }
        public bool DependentEnable { get; set; }
        public string DependentSetValue { get; set; }
        public string ActionName { get; set; }
        public string DependentRoleMenuId { get; set; }
        public string DependentActionId { get; set; }
        public string DependentRoleActionName { get; set; }
    }
}
