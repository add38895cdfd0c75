/*
 * Builds HTML email messages and sends them through an SmtpClient that takes its settings from the
 * application configuration.
 */
namespace Core.Web
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Net.Mail;

    public static class MailMessageExt
    {
        public static MailMessage Create(
            string caption, 
            string message, 
            IEnumerable<string> mails)
        {
            return new MailMessage
            {
                Subject = caption,
                Body = message,
                IsBodyHtml = true,
                To = { string.Join(",", mails) },
            };
        }
        public static void SendMail(this MailMessage mail)
        {
            try
            {
                using (var smtpClient = new SmtpClient())
                {
                    smtpClient.Send(mail);
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception that carries only the prefixed
                // message. The inner exception is not attached.
                throw new Exception("Mail.Send: " + ex.Message);
            }
        }
    }
}
