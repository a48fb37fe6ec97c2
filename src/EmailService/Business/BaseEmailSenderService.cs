/*
 * Abstract base for email senders: its constructor accepts the send settings, service settings and
 * resolver without storing them, and derived classes supply SendEmail with a boolean result.
 */
using System.Net.Mail;
using System.Threading.Tasks;
using GALREVAN.EmailService.Business.Configs;

namespace GALREVAN.EmailService.Business
{
    public abstract class BaseEmailSenderService
    {
        protected BaseEmailSenderService(EmailSettings emailSetting, EmailServiceSettings emailServiceSettings,
            IEmailSettingResolver emailSettingResolver)
        {
        }

        public abstract Task<bool> SendEmail(EmailSettings? emailSetting, string? sender, string recipients, string? ccRecipients, string? bccRecipients, string subject, string body, Attachment[] attachments);
    }
}
