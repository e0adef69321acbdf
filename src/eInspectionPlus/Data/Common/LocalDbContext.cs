/*
 * Entity Framework Core context for a tenant's local eInspectionPlus database, built by
 * ConnectionSetting.SetContext with the MySQL provider. Each DbSet exposes one table, named by EF
 * convention after its property, and OnModelCreating declares the primary key of every entity
 * explicitly. KeyVaultSetup queries and saves through these properties, while LocalRepository
 * reaches the same entity types through Set<T>().
 */
using eInspectionPlus.Data.Local.Models;
using Microsoft.EntityFrameworkCore;

namespace eInspectionPlus.Data.Common
{
    /// <summary>
    /// The tenant's local eInspectionPlus database.
    /// </summary>
    public class LocalDbContext : DbContext
    {
        /// <summary>
        /// The options carry the provider and the connection string; the context has no connection
        /// setup of its own, so it must be built from options such as those SetContext makes.
        /// </summary>
        public LocalDbContext(DbContextOptions<LocalDbContext> options) : base(options)
        {
        }

        /// <summary>
        /// LocalRepository's getFunctionsByActivity reads this set, and
        /// getActivityLineStatusMapping reads the next one, both through Set&lt;T&gt;().
        /// </summary>
        public virtual DbSet<MstActivityFunction> MstActivityFunction { get; set; }
        public virtual DbSet<MstActivityLineStatusMapping> MstActivityLineStatusMapping { get; set; }
        public virtual DbSet<MstAppMenu> MstAppMenu { get; set; }
        public virtual DbSet<MstAppVersions> MstAppVersions { get; set; }
        /// <summary>
        /// KeyVaultSetup.ReadSecrets reads the AzureADInstance value from this set by its Key
        /// column.
        /// </summary>
        public virtual DbSet<MstApplicationConfiguration> MstApplicationConfiguration { get; set; }
        public virtual DbSet<MstApplicationImages> MstApplicationImages { get; set; }
        /// <summary>
        /// The property name differs from the entity type: MstAzureConfiguration rows are reached
        /// as MstAzureAdconfiguration, and by convention that name is also their table name.
        /// </summary>
        public virtual DbSet<MstAzureConfiguration> MstAzureAdconfiguration { get; set; }
        public virtual DbSet<MstAuthorizedApps> MstAuthorizedApps { get; set; }
        public virtual DbSet<MstAzureServiceConfiguration> MstAzureServiceConfiguration { get; set; }
        /// <summary>
        /// LocalRepository's getBDEUrl reads this set, and getBHLPathByComp and getBHLPaths read
        /// the next one.
        /// </summary>
        public virtual DbSet<MstBDEUrl> MstBDEUrl { get; set; }
        public virtual DbSet<MstBHLPath> MstBHLPath { get; set; }
        public virtual DbSet<MstCompanyAndServiceCenterDetail> MstCompanyAndServiceCenterDetail { get; set; }
        public virtual DbSet<MstCountry> MstCountry { get; set; }
        public virtual DbSet<MstCulture> MstCulture { get; set; }
        public virtual DbSet<MstCustomError> MstCustomError { get; set; }
        public virtual DbSet<MstDeviceType> MstDeviceType { get; set; }
        public virtual DbSet<MstEditions> MstEditions { get; set; }
        public virtual DbSet<MstEmployeeImage> MstEmployeeImage { get; set; }
        public virtual DbSet<MstEnumData> MstEnumData { get; set; }
        public virtual DbSet<MstFunctionalPointSendToMapping> MstFunctionalPointSendToMapping { get; set; }
        public virtual DbSet<MstIntroduction> MstIntroduction { get; set; }
        public virtual DbSet<MstIxberiaDistributor> MstIxberiaDistributor { get; set; }
        /// <summary>
        /// KeyVaultSetup always uses the row with the highest KeyVaultConfigurationId.
        /// </summary>
        public virtual DbSet<MstKeyVaultConfiguration> MstKeyVaultConfiguration { get; set; }
        public virtual DbSet<MstModule> MstModule { get; set; }
        public virtual DbSet<MstNotifFunctionalPoint> MstNotifFunctionalPoint { get; set; }
        public virtual DbSet<MstNotifSendTo> MstNotifSendTo { get; set; }
        public virtual DbSet<MstNotifTemplateAttribute> MstNotifTemplateAttribute { get; set; }
        public virtual DbSet<MstNotificationType> MstNotificationType { get; set; }
        public virtual DbSet<MstOTPUserDetails> MstOTPUserDetails { get; set; }
        public virtual DbSet<MstRole> MstRole { get; set; }
        public virtual DbSet<MstRoleAuthorization> MstRoleAuthorization { get; set; }
        public virtual DbSet<MstRoleMenu> MstRoleMenu { get; set; }
        public virtual DbSet<MstUser> MstUser { get; set; }
        public virtual DbSet<MstVendorMapping> MstVendorMapping { get; set; }
        public virtual DbSet<TrnExceptionHandling> TrnExceptionHandling { get; set; }
        /// <summary>
        /// GetQuesAns orders these rows by eInspectionId to find the previous activity on the same
        /// rental line.
        /// </summary>
        public virtual DbSet<TrnFormsTransaction> TrnFormsTransaction { get; set; }
        public virtual DbSet<TrnNotifSetup> TrnNotifSetup { get; set; }
        public virtual DbSet<TrnNotifSetupAdvanced> TrnNotifSetupAdvanced { get; set; }
        public virtual DbSet<TrnNotifTemplateSetup> TrnNotifTemplateSetup { get; set; }
        public virtual DbSet<TrnOTPHistory> TrnOTPHistory { get; set; }
        /// <summary>
        /// SaveQuestionAnswerData updates the first row for a transaction id, or adds one when none
        /// exists.
        /// </summary>
        public virtual DbSet<TrnRentalQuestionAnswer> TrnRentalQuestionAnswer { get; set; }
        public virtual DbSet<TrnServiceOrderHistory> TrnServiceOrderHistory { get; set; }
        public virtual DbSet<TrnSessionLog> TrnSessionLog { get; set; }
        public virtual DbSet<TrnUserToken> TrnUserToken { get; set; }

        /// <summary>
        /// Keys are declared here because EF Core's convention only finds a property named Id or
        /// &lt;type name&gt;Id. MstActivityFunction, for example, would be searched for Id or
        /// MstActivityFunctionId, so its ActivityFunctionId would not be found, and an entity with
        /// no key makes model building fail.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<MstActivityFunction>().HasKey(e => e.ActivityFunctionId);
            modelBuilder.Entity<MstActivityLineStatusMapping>().HasKey(e => e.MappingId);
            modelBuilder.Entity<MstAppMenu>().HasKey(e => e.MenuId);
            modelBuilder.Entity<MstAppVersions>().HasKey(e => e.AppVersionId);
            modelBuilder.Entity<MstApplicationConfiguration>().HasKey(e => e.ConfigurationId);
            modelBuilder.Entity<MstApplicationImages>().HasKey(e => e.AppImageId);
            modelBuilder.Entity<MstAzureConfiguration>().HasKey(e => e.AzureId);
            // Id would also match the convention, so this line agrees with what EF would choose
            // anyway.
            modelBuilder.Entity<MstAuthorizedApps>().HasKey(e => e.Id);
            modelBuilder.Entity<MstAzureServiceConfiguration>().HasKey(e => e.ServiceId);
            modelBuilder.Entity<MstBDEUrl>().HasKey(e => e.BDEUrlId);
            modelBuilder.Entity<MstBHLPath>().HasKey(e => e.BHLPathId);
            modelBuilder.Entity<MstCompanyAndServiceCenterDetail>().HasKey(e => e.CompanyServiceCenterId);
            modelBuilder.Entity<MstCountry>().HasKey(e => e.CountryId);
            // CultureCode here, and NotificationCode below, make the code column itself the key,
            // so Find and change tracking identify these rows by their code.
            modelBuilder.Entity<MstCulture>().HasKey(e => e.CultureCode);
            modelBuilder.Entity<MstCustomError>().HasKey(e => e.ErrorId);
            modelBuilder.Entity<MstDeviceType>().HasKey(e => e.DeviceId);
            modelBuilder.Entity<MstEditions>().HasKey(e => e.EditionID);
            modelBuilder.Entity<MstEmployeeImage>().HasKey(e => e.EmpImageId);
            modelBuilder.Entity<MstEnumData>().HasKey(e => e.EnumDataId);
            modelBuilder.Entity<MstFunctionalPointSendToMapping>().HasKey(e => e.MappingId);
            modelBuilder.Entity<MstIntroduction>().HasKey(e => e.IntroductionId);
            modelBuilder.Entity<MstIxberiaDistributor>().HasKey(e => e.IxberiaDistributorId);
            modelBuilder.Entity<MstKeyVaultConfiguration>().HasKey(e => e.KeyVaultConfigurationId);
            modelBuilder.Entity<MstModule>().HasKey(e => e.ModuleId);
            modelBuilder.Entity<MstNotifFunctionalPoint>().HasKey(e => e.FunctionalPointId);
            modelBuilder.Entity<MstNotifSendTo>().HasKey(e => e.SendToId);
            modelBuilder.Entity<MstNotifTemplateAttribute>().HasKey(e => e.TemplateAttributeId);
            modelBuilder.Entity<MstNotificationType>().HasKey(e => e.NotificationCode);
            modelBuilder.Entity<MstOTPUserDetails>().HasKey(e => e.OTPUserDetailId);
            modelBuilder.Entity<MstRole>().HasKey(e => e.RoleId);
            modelBuilder.Entity<MstRoleAuthorization>().HasKey(e => e.RoleAuthorizationId);
            modelBuilder.Entity<MstRoleMenu>().HasKey(e => e.RoleMenuId);
            modelBuilder.Entity<MstUser>().HasKey(e => e.UserId);
            modelBuilder.Entity<MstVendorMapping>().HasKey(e => e.VendorMappingID);
            modelBuilder.Entity<TrnExceptionHandling>().HasKey(e => e.ExceptionHandlingId);
            // eInspectionId is the key of form transactions; eFormsTransactionId, which GetQuesAns
            // converts and matches against TransactionId, is an ordinary column.
            modelBuilder.Entity<TrnFormsTransaction>().HasKey(e => e.eInspectionId);
            modelBuilder.Entity<TrnNotifSetup>().HasKey(e => e.NotifSetupId);
            modelBuilder.Entity<TrnNotifSetupAdvanced>().HasKey(e => e.NotifSetupAdvId);
            modelBuilder.Entity<TrnNotifTemplateSetup>().HasKey(e => e.TemplateSetupId);
            modelBuilder.Entity<TrnOTPHistory>().HasKey(e => e.TrnOTPHistoryId);
            modelBuilder.Entity<TrnRentalQuestionAnswer>().HasKey(e => e.QuestionAnswerId);
            modelBuilder.Entity<TrnServiceOrderHistory>().HasKey(e => e.ServiceOrderHistoryID);
            modelBuilder.Entity<TrnSessionLog>().HasKey(e => e.LogId);
            modelBuilder.Entity<TrnUserToken>().HasKey(e => e.UserTokenId);
        }
    }
}
