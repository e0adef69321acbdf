/*
 * Reports a tenant code as valid when the shared TenantHelper instance returns tenant data for it,
 * and invalid when it returns null.
 */
using System;
using System.Data.SqlTypes;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Model.Common;
namespace eInspectionPlus.Master
{
    public class TenantManager
    {
        #region method
        public bool ValidateTenant(string tenantCode)
        {
            try
            {
                bool tenantValid = false;

                TenantData  tenantData = new TenantData();
                // The object built on the previous line is discarded here, so validity depends
                // only on whether this lookup returns null.
                tenantData = TenantHelper.Instance.GetTenantData(tenantCode);
                if (tenantData != null)
                {
                    tenantValid = true;
                }
                else
                {
                    tenantValid = false;
                }

                return tenantValid;
            }
            catch (Exception)
            {
                // Lookup exceptions are rethrown with their stack trace rather than reported as an
                // invalid tenant.
                throw;
            }
        }
        #endregion
    }
}
