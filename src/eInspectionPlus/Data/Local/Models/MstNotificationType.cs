/*
 * Pairs a notification code with its type name.
 */
namespace eInspectionPlus.Data.Local.Models
{
    public class MstNotificationType
    {
        public string NotificationCode { get; set; }
        public string NotificationType { get; set; }
    }
}
