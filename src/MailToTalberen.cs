using System.IO;
using System.Net.Mail;
using System.Net;
using UnityEngine;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class MailToTalberen
{
    public static void SendMail()
    {
#if !UNITY_WP8_1
        try
        {
            string fileName = UnityEngine.SystemInfo.deviceName + "_gameplayData.csv";
            string strPath = Application.persistentDataPath + "/" + fileName;

            if (!File.Exists(strPath))
            {
                NPCManager.ShowPlayerSupportCharacter("No file to send", "Please Play some levels on games, and then send files.", InfoBubble.eCallOfAction.None, () =>
                {
                    return;
                });
                return;
            }

            
            using (MailMessage mail = new MailMessage())
            {
                mail.From = new MailAddress("sender@mail.example");
                mail.To.Add("recipient@mail.example");
                mail.CC.Add("copy@mail.example");
                mail.Subject = "GamePlayData";
                mail.Body = "Hi, \n\n please Download the Attachment. \n\n\nThanks.";

                System.Net.Mail.Attachment attachment = new System.Net.Mail.Attachment(strPath);

                mail.Attachments.Add(attachment);


                SmtpClient smtpServer = new SmtpClient("smtp.gmail.com", 587);
                smtpServer.DeliveryMethod = SmtpDeliveryMethod.Network;
                smtpServer.EnableSsl = true;
                smtpServer.UseDefaultCredentials = false;
                smtpServer.Credentials = new NetworkCredential("sender@mail.example", "<SMTP_PASSWORD>");


                ServicePointManager.ServerCertificateValidationCallback = delegate (object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
                { return sslPolicyErrors == SslPolicyErrors.None; };

                smtpServer.Send(mail);
            }

            NPCManager.ShowPlayerSupportCharacter("Your Email Sent.", "Please remind Robin to check his SPAM Folder Also.", InfoBubble.eCallOfAction.None, () =>
            {
                return;
            });

        }
        catch (System.Exception e)
        {
            NPCManager.ShowPlayerSupportCharacter("Not able to send Mail.", e.ToString(), InfoBubble.eCallOfAction.None, () =>
            {
                return;
            });
        }
#endif

    }

    
}
