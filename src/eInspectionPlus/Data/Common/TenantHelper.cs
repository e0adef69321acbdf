/*
 * Resolves a tenant code to its TenantData by calling the master database's tenant procedure once
 * per code and caching the result in a static dictionary shared through Instance. Master access
 * uses a DBHelper of type MASTER over the default connection string, so that helper reads
 * eInspectionPlusConnString. ClearUpdateTenant removes one code, so that code's next lookup reads
 * the database again.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Model.Common;

namespace eInspectionPlus.Data.Common
{
    /// <summary>
    /// Turns a tenant code into its TenantData (connection strings, database owners), read from the master database
    /// through eService_GetTenantData and kept until ClearUpdateTenant.
    /// </summary>
    public class TenantHelper
    {
        private static readonly ConcurrentDictionary<string, TenantData> Tenants = new ConcurrentDictionary<string, TenantData>();

        public static TenantHelper Instance { get; } = new TenantHelper();

        public TenantData GetTenantData(string tenantCode)
        {
            // A null or empty code returns null without a database call.
            if (string.IsNullOrEmpty(tenantCode))
            {
                return null;
            }
            if (Tenants.TryGetValue(tenantCode, out TenantData cached))
            {
                return cached;
            }
            TenantData master = new TenantData { eInspectionPlusConnString = DefaultConfig.Setting.DefaultConnectionString };
            DBHelper helper = new DBHelper(master, DBHelper.DatabaseType.MASTER);
            List<DbParameter> parameters = new List<DbParameter> { helper.GetParameter(DBParameterLocal.TenantCode, tenantCode) };
            using (DbDataReader reader = helper.GetDataReader(DBPropertyLocal.GetTenantData, parameters, CommandType.StoredProcedure))
            {
                // An unknown code returns null and is not cached, so each later lookup queries
                // again.
                if (!reader.Read())
                {
                    return null;
                }
                TenantData tenantData = new TenantData();
                // Only the first row is read. Each public TenantData property takes the column of
                // the same name, matched ignoring case; a missing or NULL column leaves the
                // property unset, and values are stored as their ToString text.
                foreach (var property in typeof(TenantData).GetProperties())
                {
                    int ordinal = FindColumn(reader, property.Name);
                    if (ordinal >= 0 && !reader.IsDBNull(ordinal))
                    {
                        property.SetValue(tenantData, reader.GetValue(ordinal).ToString());
                    }
                }
                // If another thread cached this code first, its object is returned and this one is
                // dropped.
                return Tenants.GetOrAdd(tenantCode, tenantData);
            }
        }

        public void ClearUpdateTenant(string tenantCode)
        {
            Tenants.TryRemove(tenantCode, out _);
        }

        private static int FindColumn(DbDataReader reader, string name)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (string.Equals(reader.GetName(i), name, System.StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
