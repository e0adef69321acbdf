/*
 * Holds mail server settings; SMTPPort and SMTPSSLEnabled are strings, so callers must parse them.
 */
namespace eInspectionPlus.Model.Email
{
    public class MailCredentials
    {
        public string Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string SMTPPort { get; set; }
        public string SMTPSSLEnabled { get; set; }
    }
}
