/*
 * Checks the mail helpers through a minimal SMTP server on loopback port 2526, where the hosted
 * site's mail settings point, and asserts on the raw text it captures. Sent starts the listener,
 * accepts one connection on a background task, runs the send action, then waits for the captured
 * DATA. The failure test runs without the host.
 */
namespace Core.Web.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Mail;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;
    using Xunit;

    public class MailTests
    {
        /// <summary>
        /// Sends in the hosted site through a one-mail SMTP server on this machine, where its mailSettings point, and gives what it received.
        /// </summary>
        private static string Sent(Action send)
        {
            // One listener for each call. Stopping it in finally frees the port for the next call.
            var listener = new TcpListener(IPAddress.Loopback, 2526);
            listener.Start();
            try
            {
                // Accepting on a background task lets the send on this thread connect.
                Task<string> received = Task.Run(() =>
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        var reader = new StreamReader(client.GetStream());
                        var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                        var mail = new StringBuilder();
                        // The SMTP client waits for this greeting before it sends any command.
                        writer.WriteLine("220 ready");
                        // Each command gets 250 until QUIT. DATA gets 354, and its lines are kept
                        // until a lone dot, after which one 250 accepts the message.
                        for (string line = reader.ReadLine(); !line.StartsWith("QUIT"); line = reader.ReadLine())
                        {
                            if (line.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 go on");
                                for (line = reader.ReadLine(); line != "."; line = reader.ReadLine())
                                {
                                    mail.AppendLine(line);
                                }
                            }

                            writer.WriteLine("250 ok");
                        }

                        writer.WriteLine("221 bye");
                        return mail.ToString();
                    }
                });
                send();
                // Blocks until the server task ends, which happens only after a client sends QUIT.
                return received.Result;
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void CreateAndSendMailDeliversHtmlToAll()
        {
            // Both recipients go into one To header, and the body is sent as HTML.
            string mail = Sent(() => AspNetHost.Run(http => MailMessageExt.Create("Отчёт", "<b>готов</b>", new[] { "a@mailhost.example", "b@mailhost.example" }).SendMail()));
            Assert.Contains("To: a@mailhost.example, b@mailhost.example", mail);
            Assert.Contains("text/html", mail);
        }

        [Fact]
        public void NotifyProgrammersSendsToTheirRecipients()
        {
            Assert.Contains("To: developer@mailhost.example", Sent(() => AspNetHost.Run(http => new NotifyProgrammers { Caption = "Сбой" }.Send())));
            // The constructor with addresses replaces the default recipients.
            Assert.Contains("To: a@mailhost.example, b@mailhost.example", Sent(() => AspNetHost.Run(http => new NotifyProgrammers("a@mailhost.example", "b@mailhost.example").Send())));
        }

        [Fact]
        public void SendMailWrapsFailures()
        {
            // A message with no sender or recipients fails, and SendMail throws a plain Exception
            // whose message starts with "Mail.Send: ".
            var error = Assert.Throws<Exception>(() => new MailMessage().SendMail());
            Assert.StartsWith("Mail.Send: ", error.Message);
        }
    }
}
