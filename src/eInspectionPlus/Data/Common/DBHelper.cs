/*
 * Runs stored procedures and SQL text against a tenant's MariaDB databases through MySqlConnector.
 * The constructor picks the connection string once, from the DatabaseType, and each query then
 * opens its own connection. CreateCommand builds every command: it strips brackets from the name
 * and adds NULL for each declared IN parameter the caller left out, using a per-process cache of
 * procedure signatures. GetDataReader leaves its connection open for the reader, GetDataSet drains
 * such a reader into tables, and ExecuteNonQuery opens and closes its connection within the call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using eInspectionPlus.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Model.Common;
using MySqlConnector;

namespace eInspectionPlus.Data.Common
{
    /// <summary>
    /// Runs the stored procedures of DBProperty (ERP database) and DBPropertyLocal (local database) on MariaDB.
    /// "[owner].[name]" becomes "owner.name" (in MariaDB the owner is the database), and a declared parameter that the
    /// caller leaves out is passed as NULL, since MariaDB procedures have no parameter defaults.
    /// </summary>
    public class DBHelper
    {
        /// <summary>
        /// Only Local, local, MASTER, Master and eInsPlusMaster select the tenant's
        /// eInspectionPlusConnString; every other member selects ERPConnString.
        /// </summary>
        public enum DatabaseType
        {
            ERP,
            SQL,
            SQLSERVER,
            SQLServer,
            SqlServer,
            MSSQL,
            TenantDB,
            EInspStretchApp,
            Local,
            local,
            MASTER,
            Master,
            eInsPlusMaster
        }

        /// <summary>
        /// Shared by all instances; it maps a stripped procedure name to its IN parameter names in
        /// ordinal order, is filled on first use by GetDeclaredParameters and is never cleared.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string[]> ProcedureParameters = new ConcurrentDictionary<string, string[]>();
        private readonly string _connectionString;

        public DBHelper(TenantData tenantData) : this(tenantData, DatabaseType.ERP)
        {
        }

        public DBHelper(TenantData tenantData, DatabaseType type)
        {
            if (!string.IsNullOrEmpty(tenantData.ExtendDbOwner))
            {
                new DBProperty(tenantData.ExtendDbOwner, tenantData.ExtendDbProvider, DefaultConfig.Setting.Product);
            }
            bool local = type == DatabaseType.Local || type == DatabaseType.local || type == DatabaseType.MASTER
                || type == DatabaseType.Master || type == DatabaseType.eInsPlusMaster;
            _connectionString = local ? tenantData.eInspectionPlusConnString : tenantData.ERPConnString;
        }

        public DbParameter GetParameter(string name, object value)
        {
            // A null value becomes DBNull.Value, which is sent as SQL NULL.
            return new MySqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// The caller owns the returned reader and must dispose it, because
        /// CommandBehavior.CloseConnection closes the connection only when the reader closes. If
        /// opening or executing fails, the connection is disposed here and the exception is
        /// rethrown unchanged.
        /// </summary>
        public DbDataReader GetDataReader(string spName, List<DbParameter> parameters, CommandType type)
        {
            MySqlConnection connection = new MySqlConnection(_connectionString);
            try
            {
                connection.Open();
                return CreateCommand(connection, spName, parameters, type).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                connection.Dispose();
                throw;
            }
        }

        public DataSet GetDataSet(string spName, List<DbParameter> parameters, CommandType type)
        {
            DataSet dataSet = new DataSet();
            using (DbDataReader reader = GetDataReader(spName, parameters, type))
            {
                // Builds one DataTable per result set, in order; a result set with no rows still
                // adds a table with its columns.
                do
                {
                    // Rows are copied one by one: DataTable.Load takes the key of a joined table as the table's primary key and merges rows.
                    DataTable table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // A repeated column name gets its ordinal appended, because a
                        // DataColumnCollection rejects duplicate names. For example, columns Id,
                        // Name, Id at ordinals 0, 1, 2 become Id, Name, Id2.
                        table.Columns.Add(table.Columns.Contains(reader.GetName(i)) ? reader.GetName(i) + i : reader.GetName(i), reader.GetFieldType(i));
                    }
                    // One buffer is reused for every row; GetValues fills all FieldCount slots
                    // before each Add.
                    object[] values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                    dataSet.Tables.Add(table);
                } while (reader.NextResult());
            }
            return dataSet;
        }

        /// <summary>
        /// Returns the driver's affected-row count; the using block disposes the connection when
        /// the call ends, even on failure.
        /// </summary>
        public int ExecuteNonQuery(string spName, List<DbParameter> parameters, CommandType type)
        {
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                connection.Open();
                return CreateCommand(connection, spName, parameters, type).ExecuteNonQuery();
            }
        }

        private static MySqlCommand CreateCommand(MySqlConnection connection, string spName, List<DbParameter> parameters, CommandType type)
        {
            // Brackets are removed anywhere in the text, so "[erp].[GetItems]" becomes
            // "erp.GetItems"; SQL text passed with CommandType.Text is stripped the same way.
            string name = spName.Replace("[", "").Replace("]", "");
            MySqlCommand command = new MySqlCommand(name, connection) { CommandType = type };
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters.ToArray());
            }
            // Each declared IN parameter that the caller did not supply is appended as NULL.
            // Matching ignores case and a leading '@', so a caller's "@TenantCode" satisfies a
            // declared "tenantcode". Supplied parameters that the procedure does not declare are
            // left in place.
            if (type == CommandType.StoredProcedure)
            {
                foreach (string declared in GetDeclaredParameters(connection, name))
                {
                    if (!command.Parameters.Cast<DbParameter>().Any(p => string.Equals(p.ParameterName.TrimStart('@'), declared, StringComparison.OrdinalIgnoreCase)))
                    {
                        command.Parameters.AddWithValue(declared, DBNull.Value);
                    }
                }
            }
            return command;
        }

        private static string[] GetDeclaredParameters(MySqlConnection connection, string name)
        {
            // The query runs only on the first call for a name, on the caller's already open
            // connection; later calls return the cached array. Under a race ConcurrentDictionary
            // may run the factory more than once, but it keeps only one result.
            return ProcedureParameters.GetOrAdd(name, key =>
            {
                string[] parts = key.Split('.');
                using MySqlCommand query = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = @schema AND SPECIFIC_NAME = @name AND PARAMETER_MODE = 'IN' ORDER BY ORDINAL_POSITION", connection);
                // For "erp.GetItems" the schema is erp and the name is GetItems; for plain
                // "GetItems" the schema is the connection's current database. The key is the
                // stripped name alone, so an unqualified name is resolved against the database of
                // the first connection that asks.
                query.Parameters.AddWithValue("@schema", parts.Length > 1 ? parts[0] : connection.Database);
                query.Parameters.AddWithValue("@name", parts[parts.Length - 1]);
                List<string> names = new List<string>();
                // The reader is disposed before returning, which frees the connection for the
                // procedure call that runs on it right afterwards.
                using (MySqlDataReader reader = query.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        names.Add(reader.GetString(0));
                    }
                }
                // A procedure with no IN parameters, or a name that information_schema does not
                // list, caches an empty array, so nothing is ever added for it.
                return names.ToArray();
            });
        }
    }
}
