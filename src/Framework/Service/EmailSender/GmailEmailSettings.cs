/*
 * Adds the SMTP host, port, SSL flag and login that GmailService reads when it opens its
 * connection to the shared email settings.
 */
using System.Net.Mail;
using GALREVAN.EmailService.Business.Configs;

namespace GALREVAN.Framework.Service.EmailSender
{
    public class GmailEmailSettings : EmailSettings
    {
        public string Host { get; set; }
        public bool EnableSsl { get; set; }
        public int Port { get; set; }
        public bool UseDefaultCredentials { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
