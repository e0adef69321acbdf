/*
 * Keeps authentication and active status as two independent flags that callers check separately.
 */
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;

namespace eInspectionPlus.Model.Master
{
    public class AuthicatedUser
    {
        public bool IsAuthenticated { get; set; }
        public bool IsActive { get; set; }
    }
}
