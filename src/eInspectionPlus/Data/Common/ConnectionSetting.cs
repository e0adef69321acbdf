/*
 * Builds a new Entity Framework context for a tenant's local database. TenantHelper supplies the
 * tenant's cached eInspectionPlusConnString, which is opened with the MySQL provider against
 * MariaDB 10.11. Each call returns a fresh context that the caller owns.
 */
using System;
using Microsoft.EntityFrameworkCore;

namespace eInspectionPlus.Data.Common
{
    /// <summary>
    /// Opens the local database of a tenant.
    /// </summary>
    public class ConnectionSetting
    {
        public static readonly ServerVersion MariaDb = new MariaDbServerVersion(new Version(10, 11));

        public LocalDbContext SetContext(string tenantCode)
        {
            string connString = TenantHelper.Instance.GetTenantData(tenantCode).eInspectionPlusConnString;
            DbContextOptionsBuilder<LocalDbContext> options = new DbContextOptionsBuilder<LocalDbContext>();
            options.UseMySql(connString, MariaDb);
            return new LocalDbContext(options.Options);
        }
    }
}
