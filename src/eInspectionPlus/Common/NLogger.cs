/*
 * Binds an NLog logger and a prefix of tenant, employee and method name when constructed. Each
 * later log call reuses that prefix. Data objects are written as JSON.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using NLog;

namespace eInspectionPlus.Common
{
    /// <summary>
    /// Writes the log lines of one method call through NLog: who called it, for which tenant and with which data.
    /// </summary>
    public class NLogger : IDisposable
    {
        private readonly Logger _logger;
        private readonly string _context;

        public NLogger(string employeeCode, string tenantCode, MethodBase method) : this(employeeCode, tenantCode, method, null)
        {
        }

        public NLogger(string employeeCode, string tenantCode, MethodBase method, object data)
        {
            // Lines are filed under the declaring type's full name, or under "eInspectionPlus"
            // when no method is given.
            _logger = LogManager.GetLogger(method?.DeclaringType?.FullName ?? "eInspectionPlus");
            _context = "[" + tenantCode + "][" + employeeCode + "] " + method?.Name;
            // The data is serialized only when debug logging is on, which avoids the JSON cost
            // otherwise.
            if (data != null && _logger.IsDebugEnabled)
            {
                _logger.Debug(_context + " " + Serialize(data));
            }
        }

        public void logError(Exception ex)
        {
            _logger.Error(ex, _context + " " + ex.Message);
        }

        public void logThis(object message)
        {
            // Strings are logged as they are, and other objects as JSON.
            _logger.Info(_context + " " + (message as string ?? Serialize(message)));
        }

        private static string Serialize(object data)
        {
            try
            {
                return JsonConvert.SerializeObject(data);
            }
            catch (Exception)
            {
                // An object Json.NET cannot serialize falls back to its ToString text.
                return data.ToString();
            }
        }

        /// <summary>
        /// Dispose holds nothing to release. It exists so callers can wrap the logger in a using
        /// block.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
