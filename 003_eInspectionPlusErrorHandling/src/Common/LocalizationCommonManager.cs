namespace eInspectionPlus.Common
{
    /// <summary>
    /// Localization helpers of the notification part (none of its members are used yet).
    /// </summary>
    public class LocalizationCommonManager
    {
    }
}
