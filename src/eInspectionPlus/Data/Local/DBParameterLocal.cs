/*
 * Holds the parameter names, as fixed strings, that callers use when they add parameters to stored
 * procedure commands, so each name is written once and referenced by property. Every member is a
 * static, expression-bodied property that returns the same literal on each read, and nothing here
 * is set or changed at runtime.
 */
namespace eInspectionPlus.Data.Local
{
    public class DBParameterLocal
    {
        //DBParam's using while declaring Sp object
        public static string TenantCode => "@TenantCode";
        public static string Culture => "@Culture";
        public static string RoleId => "@RoleId";
        public static string WhereClause => "@WhereClause";

        public static string Company => "@Company";
        public static string Product => "@Product";
        public static string EntityType => "@EntityType";
        /// <summary>
        /// The MDS_id names are used exactly as they stand, and each property maps one-to-one to a
        /// parameter string of the same name.
        /// </summary>
        public static string MDS_id1 => "@MDS_id1";
        public static string MDS_id2 => "@MDS_id2";
        public static string MDS_id11 => "@MDS_id11";
        public static string MDS_id17 => "@MDS_id17";
        public static string TransactionId => "@TransactionId";
        public static string Key => "@Key";
        public static string Value => "@Value";

        public static string Username => "@Username";
        public static string Operation => "@Operation";
        public static string Session => "@Session";
        public static string Module => "@Module";

        public static string SearchByFilter => "@SearchByFilter";

        public static string SourcePos => "@SourcePos";

        public static string TargetPos => "@TargetPos";

        public static string DynamicDataSourceId => "@DynamicDataSourceId";
        public static string NotificationType => "@NotificationType";

        public static string Vendor => "@Vendor";
        public static string CreatedDate => "@CreatedDate";
        public static string Subject => "@Subject";
        public static string Body => "@Body";
        public static string EmailBodyWithLink => "@EmailBodyWithLink";
        /// <summary>
        /// notificationTO and notificationCC keep a lowercase first letter in both the property
        /// name and the value, unlike their neighbours.
        /// </summary>
        public static string notificationTO => "@notificationTO";
        public static string ApplicationName => "@ApplicationName";
        public static string NotificationId => "@NotificationId";
        public static string NotificationFrom => "@NotificationFrom";
        public static string notificationCC => "@notificationCC";
        public static string Attachments => "@Attachments";
        public static string IsBodyHtml => "@IsBodyHtml";
        public static string ScheduleDateTime => "@ScheduleDateTime";
        public static string Priority => "@Priority";
        public static string OtherData => "@OtherData";
        public static string LanguageCode => "@LanguageCode";

        public static string LastSyncDate => "@LastSyncDate";
        public static string ResourceKey => "@ResourceKey";
        /// <summary>
        /// InsertedBy and the three list names below it carry no leading '@', unlike the other
        /// values, so a caller gets the bare name.
        /// </summary>
        public static string InsertedBy => "InsertedBy";
        public static string ResourceKeyList => "ResourceKeyList";
        public static string ResourceValueList => "ResourceValueList";
        public static string IsForMobileWebList => "IsForMobileWebList";
        public static string ERPLanguageCode => "@ERPLanguageCode";
        public static string GMAPLanguageCode => "@GMAPLanguageCode";
        public static string Description => "@Description";
        public static string DeleteKeyList => "@DeleteKeyList";
    }
}
