/*
 * Sends one plain-text SMTP message built from the properties set beforehand: sender address and
 * display name, one recipient, subject and body.
 */
using System.Net;
using System.Net.Mail;

namespace Quariza.Utils
{
    /// <summary>
    /// Sends one plain-text message through the SMTP server, from SenderAddress shown as UserName.
    /// </summary>
    public class MailSender
    {
        public string SMTPServer { get; set; }
        public string ExchangeServer { get; set; }
        public string MailBox { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
        public string SenderAddress { get; set; }
        public string Subject { get; set; }
        public string Recipient { get; set; }
        public string MessageText { get; set; }

        public void send()
        {
            // MailAddress throws on a null or malformed address before anything is sent. The using
            // block disposes the message after Send.
            using (MailMessage message = new MailMessage(new MailAddress(SenderAddress, UserName), new MailAddress(Recipient)))
            {
                message.Subject = Subject;
                message.Body = MessageText;
                message.IsBodyHtml = false;
                SmtpClient client = new SmtpClient(SMTPServer);
                // With a null or empty MailBox no credentials are set. Otherwise MailBox and
                // Password are used to log in to the server.
                if (!string.IsNullOrEmpty(MailBox))
                    client.Credentials = new NetworkCredential(MailBox, Password);
                client.Send(message);
            }
        }
    }
}
