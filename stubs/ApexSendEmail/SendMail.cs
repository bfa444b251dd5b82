// Stands in for the ApexSendEmail mail component that src/bllSendMail.cs sends through (the
// vendor's assembly is not in this code): the members src/ calls, sending for real through
// System.Net.Mail with the SMTP host, port and sender of the app.config's
// system.net/mailSettings (compiled into the library).
using System;
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;

namespace ApexSendEmail
{
    public class SendMail
    {
        private readonly MailMessage _Message = new MailMessage();
        private readonly System.Collections.Generic.List<string> _Attachments = new System.Collections.Generic.List<string>();

        public void AddRecipientTo(string vAddress)
        {
            _Message.To.Add(vAddress);
        }

        public void AddRecipientCC(string vAddress)
        {
            _Message.CC.Add(vAddress);
        }

        public void AddRecipientBCC(string vAddress)
        {
            _Message.Bcc.Add(vAddress);
        }

        /// <summary>
        /// The file is read when the mail is sent; a blank path adds nothing.
        /// </summary>
        public void AddAttachment(string vFile)
        {
            if (!string.IsNullOrWhiteSpace(vFile))
                _Attachments.Add(vFile);
        }

        /// <summary>
        /// Sends the HTML mail at once; vError gets the failure text, and stays as it is on success.
        /// </summary>
        public void SendMailDirect(string vSubject, string vBody, ref string vError)
        {
            try
            {
                SmtpSection smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                if (_Message.From == null && smtp != null && !string.IsNullOrWhiteSpace(smtp.From))
                    _Message.From = new MailAddress(smtp.From);
                foreach (string file in _Attachments)
                    _Message.Attachments.Add(new Attachment(file));
                _Message.Subject = vSubject;
                _Message.Body = vBody;
                _Message.IsBodyHtml = true;
                using (SmtpClient client = new SmtpClient())
                    client.Send(_Message);
            }
            catch (Exception ex)
            {
                vError = ex.Message;
            }
        }
    }
}
