// Replacement of the shared library's SmtpUtil.
using System.Net.Mail;

namespace IxneLia.SharedCodeCS.Util
{
  public static class SmtpUtil
  {
    /// <summary>
    /// Sends a plain text mail through smtpServer; to may list several addresses separated by
    /// commas. Throws when sending fails.
    /// </summary>
    public static void SendMail(string smtpServer, string subject, string body, string from, string to)
    {
      using (MailMessage message = new MailMessage(from, to, subject, body))
      using (SmtpClient client = new SmtpClient(smtpServer))
      {
        client.Send(message);
      }
    }
  }
}
