/*
 * Checks the mail sending paths of bllSendMail against a real SMTP server run by the TestMail
 * fixture, which xUnit creates once for the test class and disposes after it. Each test puts a
 * fresh GUID marker in the subject, so WaitFor can pick its own mail out of the shared Maildir.
 * SMTP and component sends are checked by the delivered raw text. The compose path is checked by
 * the command line a stub client writes to a log, and ValidateFileSize by the path it returns.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Net.Sockets;
using System.Threading;
using Model.Helper;
using Xunit;

namespace BusinessLogicLayer.Tests
{
    /// <summary>
    /// The SMTP server the mail goes to: Debian's aiosmtpd on the host and port of the app.config's
    /// system.net/mailSettings, started for a test class and stopped after it, storing every mail
    /// it receives in the Maildir beside the tests.
    /// </summary>
    public sealed class TestMail : IDisposable
    {
        /// <summary>
        /// Dispose kills this process if it is still running.
        /// </summary>
        private readonly Process _Server;
        public static readonly string Maildir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Maildir");

        public TestMail()
        {
            // Waits up to 300 passes of 100 ms, about thirty seconds, for nothing to answer on the
            // configured host and port.
            SmtpSection smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            // Another test run on this machine may hold the port for a while: wait until it is free.
            for (int i = 0; i < 300 && Listening(smtp); i++)
                Thread.Sleep(100);
            // The -n flag skips setuid, -l gives host:port, and the Mailbox handler writes each
            // mail into the Maildir path. UseShellExecute false starts python3 directly.
            _Server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                string.Format("-m aiosmtpd -n -l {0}:{1} -c aiosmtpd.handlers.Mailbox \"{2}\"", smtp.Network.Host, smtp.Network.Port, Maildir)) { UseShellExecute = false });
            // Polls for up to about ten seconds, stopping early if the process exits. It returns
            // once the port answers and otherwise throws.
            for (int i = 0; i < 100 && !_Server.HasExited; i++)
            {
                if (Listening(smtp)) return;
                Thread.Sleep(100);
            }
            throw new InvalidOperationException(string.Format("The SMTP server did not start on port {0} (is the port taken?).", smtp.Network.Port));
        }

        /// <summary>
        /// Probes the port by opening a TCP connection and closing it at once. A SocketException
        /// means nothing is listening.
        /// </summary>
        private static bool Listening(SmtpSection smtp)
        {
            try
            {
                using (new TcpClient(smtp.Network.Host, smtp.Network.Port)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (!_Server.HasExited)
                _Server.Kill();
            // Waiting also covers a server that exited on its own, so the process has ended before
            // Dispose returns.
            _Server.WaitForExit();
        }

        /// <summary>
        /// The raw text of the first received mail that contains the marker, waiting for it up to
        /// twenty seconds.
        /// </summary>
        public static string WaitFor(string marker)
        {
            for (int i = 0; i < 200; i++)
            {
                // Maildir delivery puts finished mails in new, and the folder may not exist before
                // the first mail arrives. Every file is reread on each of the 200 passes.
                string folder = Path.Combine(Maildir, "new");
                if (Directory.Exists(folder))
                {
                    string mail = Directory.GetFiles(folder).Select(File.ReadAllText).FirstOrDefault(m => m.Contains(marker));
                    if (mail != null) return mail;
                }
                Thread.Sleep(100);
            }
            throw new Xunit.Sdk.XunitException("No mail with " + marker + " arrived.");
        }
    }

    public class SendMailTests : IClassFixture<TestMail>
    {
        public SendMailTests()
        {
            // Sets the shared static branch flag the same way for each test.
            CYLEDOR.Global.IsBranch = "N";
        }

        private static modEmailSender Mail(string marker, string attachment = null)
        {
            return new modEmailSender { CFROM = "dp@example.com", CTO = "client@example.com", CCC = "branch@example.com", CSUBJECT = "Statement " + marker,
                CMESSAGE = "<b>Your statement</b>", CATTACHEMENT = attachment };
        }

        private static string Attachment(int size)
        {
            // Creates a unique temporary .html file of size x characters, which is size bytes
            // because each x is one byte in UTF-8. This gives ValidateFileSize a known length.
            string file = Path.Combine(Path.GetTempPath(), "stmt" + Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(file, new string('x', size));
            return file;
        }

        [Fact]
        public void SmtpSendDeliversTheMailWithItsAttachment()
        {
            string marker = Guid.NewGuid().ToString("N");
            var mail = Mail(marker, Attachment(100));
            mail.SendViaSMTP = true;

            // An empty string is the success result. The received text must name both recipients
            // and the attachment's file name. setSendMailAsync1 keeps the HTML body.
            Assert.Equal("", new bllSendMail(TestDb.User()).setSendMailAsync(mail));
            string received = TestMail.WaitFor(marker);
            Assert.Contains("client@example.com", received);
            Assert.Contains("branch@example.com", received);
            Assert.Contains(Path.GetFileName(mail.CATTACHEMENT), received);

            marker = Guid.NewGuid().ToString("N");
            Assert.Equal("", new bllSendMail(TestDb.User()).setSendMailAsync1(Mail(marker)));
            Assert.Contains("<b>Your statement</b>", TestMail.WaitFor(marker));
        }

        [Fact]
        public void ComponentSendDeliversTheMailOrReportsTheFailure()
        {
            string marker = Guid.NewGuid().ToString("N");
            var mail = Mail(marker, Attachment(100));
            mail.CBCC = "audit@example.com";

            // Without SendViaSMTP the mail still reaches the test server carrying the attachment's
            // name, and so does the mail from setSendMailold.
            Assert.Equal("", new bllSendMail(TestDb.User()).setSendMailAsync(mail));
            Assert.Contains(Path.GetFileName(mail.CATTACHEMENT), TestMail.WaitFor(marker));

            marker = Guid.NewGuid().ToString("N");
            Assert.Equal("", new bllSendMail(TestDb.User()).setSendMailold(Mail(marker, Attachment(10))));
            TestMail.WaitFor(marker);

            // When the attachment file is missing, setSendMailold returns non-empty error text
            // instead of throwing.
            var bad = Mail(Guid.NewGuid().ToString("N"), Path.Combine(Path.GetTempPath(), "missing" + Guid.NewGuid().ToString("N") + ".html"));
            Assert.NotEqual("", new bllSendMail(TestDb.User()).setSendMailold(bad));
        }

        [Fact]
        public void ComposeStartsTheRunningMailClientWithTheRequest()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Outlook");
            string log = Path.Combine(folder, "compose.log");
            File.Delete(log);
            string marker = Guid.NewGuid().ToString("N");
            var mail = Mail(marker, "/tmp/stmt 1.html");
            mail.CSUBJECT = "\"Statement\" " + marker;

            // Starts the stub client from the Outlook folder beside the tests, then waits up to
            // ten seconds for a process with that name.
            var outlook = Process.Start(new ProcessStartInfo(Path.Combine(folder, "OUTLOOK")) { UseShellExecute = false });
            try
            {
                for (int i = 0; i < 100 && Process.GetProcessesByName("OUTLOOK").Length == 0; i++) Thread.Sleep(100);
                Assert.Equal("", new bllSendMail(TestDb.User()).setSendMail(mail));
                for (int i = 0; i < 100 && !File.Exists(log); i++) Thread.Sleep(100);
                // The expected line drops the quotes from the subject, leaves bcc empty and passes
                // the attachment path with its space unquoted.
                Assert.Equal("/c ipm.note /m client@example.com&cc=branch@example.com&bcc=&subject=Statement " + marker + " /a /tmp/stmt 1.html",
                    File.ReadAllText(log).Trim());
            }
            finally
            {
                outlook.Kill();
                outlook.WaitForExit();
            }
            // With the stub killed, the same request returns non-empty error text.
            Assert.NotEqual("", new bllSendMail(TestDb.User()).setSendMail(mail));
        }

        [Fact]
        public void AttachmentsOverTheLimitAreZippedAndMissingOnesGiveNoPath()
        {
            var mail = new bllSendMail(TestDb.User());
            // A file of 1024000 bytes comes back unchanged, while one of 1024001 bytes is zipped
            // to a new .zip path. A missing file gives an empty string.
            string small = Attachment(1024000);
            Assert.Equal(small, mail.ValidateFileSize(small));

            string zipped = mail.ValidateFileSize(Attachment(1024001));
            Assert.EndsWith(".zip", zipped);
            Assert.True(File.Exists(zipped));

            Assert.Equal("", mail.ValidateFileSize(Path.Combine(Path.GetTempPath(), "missing.html")));
        }
    }
}
