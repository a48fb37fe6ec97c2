/*
 * Sends one HTML email over SMTP with the host, port, SSL flag and login from GmailEmailSettings.
 * SendEmail checks the login and takes the sender from the per-call settings when none is given.
 * It then splits the comma-separated address lists into To, CC and BCC, adds the attachments, and
 * sends through a client that is disposed when the method ends.
 */
using System;
using System.Net.Mail;
using System.Threading.Tasks;
using GALREVAN.EmailService.Business;
using GALREVAN.EmailService.Business.Configs;

namespace GALREVAN.Framework.Service.EmailSender
{
    public class GmailService : BaseEmailSenderService, IEmailService
    {
        private readonly GmailEmailSettings _gmailEmailSettings;

        /// <summary>
        /// The shared settings and the resolver go to the base class, and the provider-specific
        /// settings are kept here for the SMTP client.
        /// </summary>
        public GmailService(GmailEmailSettings gmailEmailSettings, EmailSettings emailSetting,
            EmailServiceSettings emailServiceSettings,
            IEmailSettingResolver emailSettingResolver): base(emailSetting, emailServiceSettings, emailSettingResolver)
        {
            _gmailEmailSettings = gmailEmailSettings;
        }

        /// <summary>
        /// Sends an email.
        /// </summary>
        /// <param name="emailSetting"></param>
        /// <param name="sender">The sender.</param>
        /// <param name="recipients">The recipients.</param>
        /// <param name="ccRecipients">The cc recipients.</param>
        /// <param name="bccRecipients">The bcc recipients.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body.</param>
        /// <param name="attachments">The attachments.</param>
        /// <returns></returns>
        public override async Task<bool> SendEmail(EmailSettings? emailSetting, string? sender, string recipients, string? ccRecipients, string? bccRecipients, string subject, string body, Attachment[] attachments)
        {
            // Throws before any message is built when the username or password is blank, so no
            // connection is attempted.
            if (_gmailEmailSettings == null || string.IsNullOrWhiteSpace(_gmailEmailSettings.Username) || string.IsNullOrWhiteSpace(_gmailEmailSettings.Password))
            {
                throw new Exception("Email configuration isn't found or isn't correct.");
            }

            // Only a null or empty sender falls back to the per-call settings.
            if(string.IsNullOrEmpty(sender))
            {
                sender = emailSetting.Sender;
            }

            MailMessage message = new MailMessage();
            message.From = new MailAddress(sender);
            foreach (var recipient in recipients.Split(new string[] { "," }, StringSplitOptions.None))
            {
                message.To.Add(new MailAddress(recipient));
            }
            // CC and BCC are optional and are skipped when blank, unlike recipients.
            if (!string.IsNullOrWhiteSpace(ccRecipients))
            {
                foreach (var ccRecipient in ccRecipients.Split(new string[] { "," }, StringSplitOptions.None))
                {
                    message.CC.Add(new MailAddress(ccRecipient));
                }
            }
            if (!string.IsNullOrWhiteSpace(bccRecipients))
            {
                foreach (var bccRecipient in bccRecipients.Split(new string[] { "," }, StringSplitOptions.None))
                {
                    message.Bcc.Add(new MailAddress(bccRecipient));
                }
            }

            // A null or empty array adds nothing.
            if (attachments != null && attachments.Length > 0)
            {
                foreach (var attachment in attachments)
                {
                    message.Attachments.Add(attachment);
                }
            }

            message.Subject = subject;
            // The body is always sent as HTML.
            message.IsBodyHtml = true;
            message.Body = body;

            using SmtpClient mailClient = new SmtpClient(_gmailEmailSettings.Host, _gmailEmailSettings.Port)
            {
                EnableSsl = _gmailEmailSettings.EnableSsl,
                Credentials = new System.Net.NetworkCredential(_gmailEmailSettings.Username, _gmailEmailSettings.Password),
            };

            // Send failures surface as exceptions, so the method returns true on success and never
            // returns false.
            await mailClient.SendMailAsync(message);
            return true;
        }
    }
}
