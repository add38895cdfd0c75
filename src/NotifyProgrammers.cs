/*
 * Holds a subject, a body and a recipient list, and sends them as one HTML email through
 * MailMessageExt. The constructor chosen sets the recipients: a default address, one or two given
 * addresses, or a copy of a sequence. Set Caption and Message before calling Send.
 */
namespace Core.Web
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Net.Mail;
    using System.Web;
    using System.Web.UI;

    public class NotifyProgrammers
    {
        public string Caption = "caption";
        public string Message = "message";
        List<string> mails = new List<string>();

        public NotifyProgrammers()
        {
            mails.Add("developer@mailhost.example");
        }

        public NotifyProgrammers(string mailTo)
        {
            mails.Add(mailTo);
        }
        
        /// <summary>
        /// Both addresses go into the same To list; the second is not added as a copy recipient.
        /// </summary>
        public NotifyProgrammers(string mailTo, string mailToCopy)
        {
            mails.AddRange(new[]{ mailTo, mailToCopy });
        }

        public NotifyProgrammers(IEnumerable<string> mails)
        {
            this.mails = mails.ToList();
        }

        public void Send()
        {
            // The message is disposed after sending.
            using (var mail = MailMessageExt.Create(Caption, Message, mails))
            {
                mail.SendMail();
            }
        }
    }
}
