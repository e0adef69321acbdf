/*
 * Builds a MIME message with an HTML body, optional copies and file attachments. It then connects,
 * authenticates and sends the message with MailKit in a single call. Settings arrive as text and
 * are converted here. A failure at any step throws, so the method returns only true.
 */
using System;
using System.Collections.Generic;
using Azure.Core;
using Azure.Identity;
using eInspectionPlus.Model.Email;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace eInspectionPlus.Common
{
    /// <summary>
    /// Sends one mail through the tenant's SMTP server: with its user and password, or with an Azure AD token (modern auth).
    /// </summary>
    public class EmailManager
    {
        public bool SendEmail(string host, string isSsl, string port, string userName, string password, List<string> to, List<string> cc,
            string subject, string body, string from, List<FileAttachment> attachments, string isModernAuth, string clientId, string tenantId, string clientSecret)
        {
            MimeMessage message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse(from));
            // The to list must not be null, while cc and attachments may be. An address
            // MailboxAddress cannot parse throws before any connection is made.
            to.ForEach(address => message.To.Add(MailboxAddress.Parse(address)));
            cc?.ForEach(address => message.Cc.Add(MailboxAddress.Parse(address)));
            message.Subject = subject;
            BodyBuilder builder = new BodyBuilder { HtmlBody = body };
            // Each attachment is read from disk by its file path.
            attachments?.ForEach(attachment => builder.Attachments.Add(attachment.filepath));
            message.Body = builder.ToMessageBody();

            using SmtpClient client = new SmtpClient();
            // Convert.ToBoolean accepts only "true" or "false" in any case, so other text throws.
            // True selects STARTTLS, not TLS on connect.
            client.Connect(host, Convert.ToInt32(port), Convert.ToBoolean(isSsl) ? SecureSocketOptions.StartTls : SecureSocketOptions.None);
            // Any value other than "true", including null, falls back to password or anonymous
            // sending.
            if (string.Equals(isModernAuth, "true", StringComparison.OrdinalIgnoreCase))
            {
                // The authority host is Azure.Identity's own setting (AZURE_AUTHORITY_HOST, else the public cloud).
                AccessToken token = new ClientSecretCredential(tenantId, clientId, clientSecret, new ClientSecretCredentialOptions { DisableInstanceDiscovery = true })
                    .GetToken(new TokenRequestContext(new[] { "https://outlook.office365.com/.default" }), default);
                // The token is presented through XOAUTH2 on behalf of userName, so no password is
                // sent on this path.
                client.Authenticate(new SaslMechanismOAuth2(userName, token.Token));
            }
            else if (!string.IsNullOrEmpty(userName))
            {
                client.Authenticate(userName, password);
            }
            client.Send(message);
            client.Disconnect(true);
            return true;
        }
    }
}
