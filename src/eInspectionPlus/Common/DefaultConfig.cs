using eInspectionPlus.Data.Local;
using eInspectionPlus.Model.Common;
using Microsoft.Extensions.Options;

namespace eInspectionPlus.Common
{
    /// <summary>
    /// Takes the program's DefaultSetting: the master connection and the owner, provider and suffix of the local procedures.
    /// </summary>
    public class DefaultConfig
    {
        /// <summary>
        /// Static, so it is null until a DefaultConfig has been built, and each construction
        /// replaces it for the whole process.
        /// </summary>
        public static DefaultSetting Setting { get; private set; }

        public DefaultConfig(IOptions<DefaultSetting> defaultSetting)
        {
            Setting = defaultSetting.Value;
            // The instance is discarded; it is created only for what its constructor does with
            // these three settings.
            new DBPropertyLocal(Setting.DBOwner, Setting.DBProvider, Setting.Product);
        }
    }
}
