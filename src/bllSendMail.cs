/*
 * Sends an e-mail described by a modEmailSender in one of several ways and reports failure as a
 * string, where an empty string means no error. setSendMail opens a compose window through the
 * running process named OUTLOOK, putting recipients, subject and attachment on its command line.
 * setSendMailAsync either sends through SmtpClient with a message from CreateMessage or hands the
 * fields to SendMailDirect. CreateMessage passes any attachment through ValidateFileSize, which
 * swaps a file over 1,024,000 bytes for a zipped copy.
 */
using System;
using System.Text;
using Model.Helper;
using System.IO;
namespace BusinessLogicLayer
{
    public class bllSendMail
    {
        private Model.User.modUsers _CurModUser;

        public Model.User.modUsers CurModUser
        {
            get
            {
                return _CurModUser;
            }
            set
            {
                _CurModUser = value;
            }
        }

        public bllSendMail(Model.User.modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        public string setSendMail(Model.Helper.modEmailSender vEmailSender)
        {
            ApexSendEmail.SendMail objEmail = new ApexSendEmail.SendMail();
            string ErrorMessage = string.Empty;

            try
            {
                // Takes the executable path of the first process named OUTLOOK. When none is
                // running, processarray is empty, so indexing [0] throws and the catch returns the
                // full exception text.
                System.Diagnostics.Process[] processarray = System.Diagnostics.Process.GetProcessesByName("OUTLOOK");

                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = processarray[0].Modules[0].FileName;
                // The /m argument carries To, cc, bcc and subject joined as a query-like string,
                // and /a carries the attachment path inside double quotes.
                p.StartInfo.Arguments = string.Format(" /c ipm.note /m {0}&cc={1}&bcc={2}&subject={3} /a \"{4}\""
                    , StripQuotes(vEmailSender.CTO), StripQuotes(vEmailSender.CCC), StripQuotes(vEmailSender.CBCC), StripQuotes(vEmailSender.CSUBJECT), StripQuotes(vEmailSender.CATTACHEMENT));
                p.Start();
               
                return ErrorMessage;
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// Removes every double quote, so a value cannot close the quoted /a path early or split
        /// the command line. A null value is returned unchanged, and string.Format writes it as
        /// nothing.
        /// </summary>
        private static string StripQuotes(string vValue)
        {
            return vValue == null ? vValue : vValue.Replace("\"", string.Empty);
        }

        /// <summary>
        /// Always attaches CATTACHEMENT, skips only blank CC and BCC, and sends directly, returning
        /// whatever error text SendMailDirect puts in ErrorMessage.
        /// </summary>
        public string setSendMailold(Model.Helper.modEmailSender vEmailSender)
        {
            ApexSendEmail.SendMail objEmail = new ApexSendEmail.SendMail();
            string ErrorMessage = string.Empty;
            objEmail.AddRecipientTo(vEmailSender.CTO);
            if (!string.IsNullOrWhiteSpace(vEmailSender.CCC))
                objEmail.AddRecipientCC(vEmailSender.CCC);
            if (!string.IsNullOrWhiteSpace(vEmailSender.CBCC))
                objEmail.AddRecipientBCC(vEmailSender.CBCC);
            objEmail.AddAttachment(vEmailSender.CATTACHEMENT);

            objEmail.SendMailDirect(vEmailSender.CSUBJECT, vEmailSender.CMESSAGE, ref ErrorMessage);
            return ErrorMessage;
        }

        /// <summary>
        /// Both branches send before returning. SendViaSMTP chooses SmtpClient with the
        /// application's configured mail settings; otherwise the fields go to SendMailDirect, which
        /// skips blank CC, BCC and attachment. Any exception becomes the returned Ex.Message.
        /// </summary>
        public string setSendMailAsync(Model.Helper.modEmailSender vEmailSender)
        {
            ApexSendEmail.SendMail objEmail = new ApexSendEmail.SendMail();
            System.Net.Mail.SmtpClient objSMTPClient = null;
            System.Net.Mail.MailMessage objMessage = null;
            string rETURN = string.Empty;

            try
            {
                if (vEmailSender.SendViaSMTP)
                {
                    objSMTPClient = new System.Net.Mail.SmtpClient();
                    // A parameterless SmtpClient takes its host from configuration. When no host
                    // is configured, the send is refused before any message is built.
                    if (string.IsNullOrWhiteSpace(objSMTPClient.Host))
                    {
                        CYLEDOR.BLL.NSDLException.WriteContent("Invalid Host Defined", this.CurModUser.LoginName, false);
                        return "Invalid Host Defined";
                    }

                    // Timeout is in milliseconds: 60 * 5 * 1000 = 300,000, which is five minutes.
                    objSMTPClient.Timeout = (60 * 5 * 1000);
                    // Send is synchronous; a failed send throws and the catch below records the
                    // error in rETURN.
                    objMessage = this.CreateMessage(vEmailSender);
                    // The message passed to Send is a second one built by CreateMessage,
                    // separate from objMessage.
                    objSMTPClient.Send(this.CreateMessage(vEmailSender));
                }
                else
                {

                    objEmail.AddRecipientTo(vEmailSender.CTO);
                    if (!string.IsNullOrWhiteSpace(vEmailSender.CCC))
                        objEmail.AddRecipientCC(vEmailSender.CCC);
                    if (!string.IsNullOrWhiteSpace(vEmailSender.CBCC))
                        objEmail.AddRecipientBCC(vEmailSender.CBCC);
                    if (!string.IsNullOrWhiteSpace(vEmailSender.CATTACHEMENT))
                        objEmail.AddAttachment(vEmailSender.CATTACHEMENT);
                    objEmail.SendMailDirect(vEmailSender.CSUBJECT, vEmailSender.CMESSAGE, ref rETURN);
                }
            }
            catch (Exception Ex)
            {
                rETURN = Ex.Message;
            }
            return rETURN;
        }

        /// <summary>
        /// Matches the SMTP branch of setSendMailAsync, with the same host check, five-minute
        /// timeout and error handling.
        /// </summary>
        public string setSendMailAsync1(Model.Helper.modEmailSender vEmailSender)
        {
            string ErrorMessage = string.Empty;

            try
            {
                System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();
                if (string.IsNullOrWhiteSpace(client.Host))
                {
                    CYLEDOR.BLL.NSDLException.WriteContent("Invalid Host Defined", this.CurModUser.LoginName, false);
                    // A missing host is logged and returned as the error text.
                    return "Invalid Host Defined";
                }
                client.Timeout = (60 * 5 * 1000);

                System.Net.Mail.MailMessage msg = this.CreateMessage(vEmailSender);
                client.Send(this.CreateMessage(vEmailSender));
            }
            catch (Exception Ex)
            {
                ErrorMessage = Ex.Message;
            }
            return ErrorMessage;
        }

        /// <summary>
        /// Builds a high-priority HTML message that asks for a delivery notice on failure. From is
        /// set only when CFROM has text, leaving the sender otherwise to the SMTP configuration.
        /// To, CC and BCC each accept a comma-separated address list.
        /// </summary>
        private System.Net.Mail.MailMessage CreateMessage(Model.Helper.modEmailSender vEmailSender)
        {
            System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage();
            msg.DeliveryNotificationOptions = System.Net.Mail.DeliveryNotificationOptions.OnFailure;
            if (!string.IsNullOrWhiteSpace(vEmailSender.CFROM))
                msg.From = new System.Net.Mail.MailAddress(vEmailSender.CFROM);
            msg.To.Add(vEmailSender.CTO);
            if (!string.IsNullOrWhiteSpace(vEmailSender.CCC))
                msg.CC.Add(vEmailSender.CCC);
            if (!string.IsNullOrWhiteSpace(vEmailSender.CBCC))
                msg.Bcc.Add(vEmailSender.CBCC);
            msg.Priority = System.Net.Mail.MailPriority.High;
            msg.Subject = vEmailSender.CSUBJECT;

            if (!string.IsNullOrWhiteSpace(vEmailSender.CATTACHEMENT))
            {
                // The attachment uses the path returned by ValidateFileSize, which may point to a
                // zip file rather than the original.
                var attachment = new System.Net.Mail.Attachment(ValidateFileSize(vEmailSender.CATTACHEMENT));
                msg.Attachments.Add(attachment);
            }

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            msg.Body = vEmailSender.CMESSAGE;

            msg.IsBodyHtml = true;
            return msg;
        }
        /// <summary>
        /// Returns the path to attach. A file that exists and is at most 1,024,000 bytes, such as
        /// one of 900,000 bytes, comes back unchanged. A larger one, such as 1,500,000 bytes, is
        /// zipped and the zip's path is returned. A missing file, or an exception reported through
        /// SendException, gives an empty string.
        /// </summary>
        public string ValidateFileSize(string vFile)
        {
            string ReturnFilePath = string.Empty;
            try
            {
                if (File.Exists(vFile))
                {
                    FileInfo r = new FileInfo(vFile);
                    long maxFileSize = 1024000;
                    long actualsize = r.Length;
                    string BasePath = bllBase.getDownloadPath();

                    if (actualsize > maxFileSize)
                    {
                        string vFileNm = Path.GetFileName(vFile);

                        // The zip is built from the file's name, extension and directory, with a
                        // trailing backslash added to the directory. Every "html" in the returned
                        // ZipFileName is replaced by "zip", so a name ending in .html is reported
                        // as .zip.
                        Model.Settings.modZipClass omodZipClass = bllBase.ZipContent(Path.GetFileNameWithoutExtension(vFile), Path.GetExtension(vFile), Path.GetDirectoryName(vFile) + "\\");
                        ReturnFilePath = omodZipClass.ZipFilePath + omodZipClass.ZipFileName.Replace("html", "zip");
                    }
                    else
                        ReturnFilePath = vFile;
                }
            }
            catch (Exception ex)
            {
                Model.ExceptionFormating.SendException(ex.Message);
            }
            return ReturnFilePath;
        }
    }
}
