using System.Collections.Generic;
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;

namespace Telnenia.Norrevan.Api.Model.ToolsModule
{
    /// <summary>
    /// Sends through the SMTP settings of system.net/mailSettings, whose from is the sender.
    /// </summary>
    public static class EMailBus
    {
        public static void SendRequestedUsersMail(string email, List<string> logins)
        {
            // Logins are listed one per line. An empty list sends the opening line alone.
            Send(email, "Norrevan - Usuários solicitados",
                "Os usuários cadastrados para o e-mail " + email + " são:\n\n" + string.Join("\n", logins));
        }

        public static void SendResetPasswordMail(string email, string login, string code)
        {
            Send(email, "Norrevan - Redefinição de senha",
                "Foi solicitada a redefinição da senha do usuário " + login + ".\n\nCódigo de redefinição: " + code);
        }

        private static void Send(string email, string subject, string body)
        {
            // Host, port and credentials are read from this same section by new SmtpClient()
            // itself. Only the delivery method and the pickup directory are copied here.
            var settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            // MailMessage throws when settings.From or email is empty or not a valid address.
            using (var message = new MailMessage(settings.From, email, subject, body))
            using (var client = new SmtpClient())
            {
                client.DeliveryMethod = settings.DeliveryMethod;
                client.PickupDirectoryLocation = settings.SpecifiedPickupDirectory.PickupDirectoryLocation;
                client.Send(message);
            }
        }
    }
}
