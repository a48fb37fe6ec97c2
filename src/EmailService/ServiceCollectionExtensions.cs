/*
 * Reads the EmailSettings and EmailServiceSettings configuration sections into settings objects
 * and registers them as singletons, together with GmailService as the IEmailService and the
 * setting resolver. The EmailSettings section is bound twice, once to the base type and once to
 * GmailEmailSettings, so the two registrations are separate objects.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.EmailService.Business;
using GALREVAN.EmailService.Business.Configs;
using GALREVAN.Framework.Service.EmailSender;

namespace GALREVAN.EmailService
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterGmailEmailComponents(this IServiceCollection services, IConfiguration configuration)
        {
            // register email settings from appsetting
            var emailSettings = configuration.GetSection("EmailSettings").Get<EmailSettings>()!;
            // Registered under the exact base type, so anything asking for EmailSettings gets this
            // instance, not the GmailEmailSettings one.
            services.AddSingleton(typeof(EmailSettings), emailSettings);

            var emailServiceSettings = configuration.GetSection("EmailServiceSettings").Get<EmailServiceSettings>()!;
            services.AddSingleton(typeof(EmailServiceSettings), emailServiceSettings);

            // register email settings to specific provider
            var gmailEmailSettings = configuration.GetSection("EmailSettings").Get<GmailEmailSettings>()!;
            // This second binding of the same section also fills Host, Port, SSL and login fields.
            services.AddSingleton(typeof(GmailEmailSettings), gmailEmailSettings);

            // register Gmail services
            services.AddSingleton<IEmailService, GmailService>();
            // GmailService's constructor needs every settings singleton and the resolver
            // registered in this method.
            services.AddSingleton<IEmailSettingResolver, EmailSettingResolver>();

            return services;
        }
    }
}
