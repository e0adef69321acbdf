namespace eInspectionPlus.Data.Common
{
    /// <summary>
    /// Holder of the configuration helpers of the data layer (KeyVaultSetup).
    /// </summary>
    public static class ConfigurationManager
    {
    }
}
