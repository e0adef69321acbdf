namespace eInspectionPlus.Common
{
    /// <summary>
    /// Localization helpers of the notifications (the class has no members; NotificationManager only creates one).
    /// </summary>
    public class LocalizationCommonManager
    {
    }
}
