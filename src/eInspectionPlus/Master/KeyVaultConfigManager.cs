/*
 * Wraps the key vault settings operations of KeyVaultSetup for one tenant and user. Each method
 * opens an NLogger scope with its arguments, creates a new KeyVaultSetup, and returns that
 * object's result directly. No state is kept between calls, so the methods can be called in any
 * order. The read methods pass exceptions to logError before rethrowing them. The update and save
 * methods rethrow without logging.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Model.Master;
using System.Collections.Generic;
using static eInspectionPlus.Data.Common.ConfigurationManager;

namespace eInspectionPlus.Master
{
    public class KeyVaultConfigManager
    {
        /// <summary>
        /// Returns the flag from KeyVaultSetup.EnableKeyVault unchanged. The NLogger
        /// using-declaration is disposed when the method exits, whether it returns or throws.
        /// </summary>
        public bool IsKeyVaultEnabled(string tenantCode, string currentUser)
        {
            using NLogger nlog = new NLogger(currentUser, tenantCode, System.Reflection.MethodBase.GetCurrentMethod(), new object[]
            {
                tenantCode,
                currentUser
            });
            try
            {
                KeyVaultSetup keyVaultEf = new KeyVaultSetup();
                return keyVaultEf.EnableKeyVault(tenantCode, currentUser);
            }
            catch (System.Exception ex)
            {
                nlog.logError(ex);
                // A bare throw keeps the original stack trace, so callers see the KeyVaultSetup
                // exception rather than one raised here.
                throw;
            }
        }

        /// <summary>
        /// Returns KeyVaultSetup's KeyVaultInfo as-is. This layer adds no null check or defaulting.
        /// </summary>
        public KeyVaultInfo GetKeyVaultConfig(string tenantCode, string currentUser)
        {
            using NLogger nlog = new NLogger(currentUser, tenantCode, System.Reflection.MethodBase.GetCurrentMethod(), new object[]
            {
                tenantCode,
                currentUser
            });
            try
            {
                KeyVaultSetup keyVaultEf = new KeyVaultSetup();
                return keyVaultEf.GetKeyVaultConfig(tenantCode, currentUser);
            }
            catch (System.Exception ex)
            {
                nlog.logError(ex);
                throw;
            }
        }

        /// <summary>
        /// Passes the dictionary straight through and returns KeyVaultSetup's integer result. The
        /// dictionary is also handed to NLogger along with the tenant and user.
        /// </summary>
        public int UpdateKeyVaultConfig(Dictionary<string, string> keyVaultConfig, string tenantCode, string currentUser)
        {
            using NLogger nlog = new NLogger(currentUser, tenantCode, System.Reflection.MethodBase.GetCurrentMethod(), new object[]
            {
                tenantCode,
                currentUser,
                keyVaultConfig
            });
            try
            {
                KeyVaultSetup keyVaultEf = new KeyVaultSetup();
                return keyVaultEf.UpdateKeyVaultConfig(keyVaultConfig, tenantCode, currentUser);
            }
            catch (System.Exception)
            {
                // The exception is rethrown without calling logError, unlike in the two read
                // methods.
                throw;
            }
        }
        /// <summary>
        /// Follows the same pass-through pattern as UpdateKeyVaultConfig but calls
        /// SaveKeyVaultConfig. Only the order of the arguments given to NLogger differs.
        /// </summary>
        public int SaveKeyVaultConfig(Dictionary<string, string> keyVaultConfig, string tenantCode, string currentUser)
        {
            using NLogger nlog = new NLogger(currentUser, tenantCode, System.Reflection.MethodBase.GetCurrentMethod(), new object[]
            {
                keyVaultConfig,
                tenantCode,
                currentUser
            });
            try
            {
                KeyVaultSetup keyVaultEf = new KeyVaultSetup();
                return keyVaultEf.SaveKeyVaultConfig(keyVaultConfig, tenantCode, currentUser);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

    }
}
