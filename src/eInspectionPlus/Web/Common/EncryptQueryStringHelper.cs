namespace eInspectionPlus.Web.Common
{
    /// <summary>
    /// Service of the pages that link with an encrypted query string (read back by DecryptQueryString); the pages here
    /// only take it from DI.
    /// </summary>
    public class EncryptQueryStringHelper
    {
    }
}
