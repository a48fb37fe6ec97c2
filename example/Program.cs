/*
 * Console entry point that reads appsettings.json from the executable's folder, registers the
 * email components through RegisterGmailEmailComponents and sends one message built from the
 * command-line arguments. It prints whether the send reported success.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.EmailService;
using GALREVAN.EmailService.Business;
using GALREVAN.EmailService.Business.Configs;

namespace Example
{
    public static class Program
    {
        // Arguments: recipients subject body [cc] [bcc] [attachment paths...]
        public static async Task Main(string[] args)
        {
            var configuration = new ConfigurationBuilder()
                .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))
                .Build();
            var provider = new ServiceCollection().RegisterGmailEmailComponents(configuration).BuildServiceProvider();

            // Fewer than three arguments throws here; a missing cc or bcc becomes null through
            // ElementAtOrDefault, and each argument from the sixth on is opened as a file
            // attachment. The sender is passed as null.
            var sent = await provider.GetRequiredService<IEmailService>().SendEmail(provider.GetRequiredService<EmailSettings>(), null,
                args[0], args.ElementAtOrDefault(3), args.ElementAtOrDefault(4), args[1], args[2],
                args.Skip(5).Select(path => new Attachment(path)).ToArray());
            Console.WriteLine(sent);
        }
    }
}
