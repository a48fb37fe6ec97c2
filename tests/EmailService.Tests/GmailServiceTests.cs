/*
 * Integration tests that send through the registered IEmailService to a local netDumbster SMTP
 * server and inspect what that server received. Register builds the provider from in-memory
 * configuration that points at the server's port, and each test resolves IEmailService and
 * EmailSettings from it. The cases cover the settings sender with several recipients and an
 * attachment, an explicit sender with blank copy lists, and refusal to send when the username or
 * password is blank.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using netDumbster.smtp;
using Xunit;
using GALREVAN.EmailService.Business;
using GALREVAN.EmailService.Business.Configs;

namespace GALREVAN.EmailService.Tests
{
    public class GmailServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own server;
        /// Register reads the port from it rather than assuming one.
        /// </summary>
        private readonly SimpleSmtpServer _server = SimpleSmtpServer.Start();

        /// <summary>
        /// xUnit calls this after each test, stopping that test's server.
        /// </summary>
        public void Dispose()
        {
            _server.Dispose();
        }

        private ServiceProvider Register(string username, string password)
        {
            // EnableSsl is false so the client talks to the local server without TLS.
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["EmailSettings:Sender"] = "sender@example.com",
                ["EmailSettings:Host"] = "localhost",
                ["EmailSettings:Port"] = _server.Configuration.Port.ToString(),
                ["EmailSettings:EnableSsl"] = "false",
                ["EmailSettings:Username"] = username,
                ["EmailSettings:Password"] = password,
                ["EmailServiceSettings:Name"] = "test",
            }).Build();
            return new ServiceCollection().RegisterGmailEmailComponents(configuration).BuildServiceProvider();
        }

        [Fact]
        public async Task SendsFromTheSettingsSenderToAllRecipientsWithTheAttachment()
        {
            using var provider = Register("user", "secret");
            // An in-memory stream named report.txt avoids needing a file on disk.
            var attachment = new Attachment(new MemoryStream(Encoding.ASCII.GetBytes("report data")), "report.txt");

            var sent = await provider.GetRequiredService<IEmailService>().SendEmail(provider.GetRequiredService<EmailSettings>(), null,
                "a@example.com,b@example.com", "c@example.com", "d@example.com", "Monthly report", "<p>Hello</p>", new[] { attachment });

            Assert.True(sent);
            var message = Assert.Single(_server.ReceivedEmail);
            Assert.Equal("sender@example.com", message.FromAddress.Address);
            Assert.Equal(new[] { "a@example.com", "b@example.com" }, message.ToAddresses.Select(address => address.Address));
            Assert.Equal("c@example.com", Assert.Single(message.CcAddresses).Address);
            Assert.Equal("d@example.com", Assert.Single(message.BccAddresses).Address);
            Assert.Equal("Monthly report", message.Subject);
            // Part 0 is the HTML body and part 1 the attachment, whose name appears in its
            // headers.
            Assert.Contains("<p>Hello</p>", message.MessageParts[0].BodyData);
            Assert.Contains("Content-Type: text/html", message.Data);
            Assert.Equal("report data", message.MessageParts[1].BodyData);
            Assert.Contains("name=report.txt", message.MessageParts[1].HeaderData);
            // No established connection may remain on the client port the server recorded, so the
            // client must have closed its connection after sending.
            Assert.DoesNotContain(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections(),
                connection => connection.LocalEndPoint.Port == message.RemotePort && connection.State == TcpState.Established);
        }

        [Fact]
        public async Task UsesTheGivenSenderAndSkipsBlankCopyLists()
        {
            using var provider = Register("user", "secret");

            // A whitespace cc and an empty bcc must produce no copy recipients, and the given
            // sender replaces the one in the settings.
            await provider.GetRequiredService<IEmailService>().SendEmail(provider.GetRequiredService<EmailSettings>(), "other@example.com",
                "a@example.com", " ", "", "Subject", "<p>Body</p>", new Attachment[0]);

            var message = Assert.Single(_server.ReceivedEmail);
            Assert.Equal("other@example.com", message.FromAddress.Address);
            Assert.Equal("a@example.com", Assert.Single(message.ToAddresses).Address);
            Assert.Empty(message.CcAddresses);
            Assert.Empty(message.BccAddresses);
        }

        /// <summary>
        /// One case leaves the username empty, the other gives a whitespace password.
        /// </summary>
        [Theory]
        [InlineData("", "secret")]
        [InlineData("user", " ")]
        public async Task RefusesToSendWithoutALogin(string username, string password)
        {
            using var provider = Register(username, password);

            // ThrowsAsync<Exception> matches only the exact Exception type, not a subclass.
            var error = await Assert.ThrowsAsync<Exception>(() => provider.GetRequiredService<IEmailService>().SendEmail(
                provider.GetRequiredService<EmailSettings>(), null, "a@example.com", null, null, "Subject", "<p>Body</p>", new Attachment[0]));

            Assert.Equal("Email configuration isn't found or isn't correct.", error.Message);
            // Nothing reached the server, so the login check must fail before any message is sent.
            Assert.Equal(0, _server.ReceivedEmailCount);
        }
    }
}
