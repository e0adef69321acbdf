/*
 * Groups database connection, provider and owner settings, JWT key, issuer and expiry, and the
 * product; JwtExpireHours is a string, so callers must parse it.
 */
namespace eInspectionPlus.Model.Common
{
    public class DefaultSetting
    {
        public string DefaultConnectionString { get; set; }
        public string DBProvider { get; set; }
        public string DBOwner { get; set; }
        public string JwtKey { get; set; }
        public string JwtIssuer { get; set; }
        public string JwtExpireHours { get; set; }
        public string Product { get; set; }
    }
}
