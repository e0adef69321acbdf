namespace eInspectionPlus.Data.Common
{
    /// <summary>
    /// The class KeyVaultConfigManager imports statically; it has no members, the configuration helpers (KeyVaultSetup) stand beside it.
    /// </summary>
    public static class ConfigurationManager
    {
    }
}
