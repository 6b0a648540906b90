// Stand-in for the player's Mono class library: System.Net.Mail's SMTP client; no mail server is reachable from here
using System.Net.Sockets;

namespace System.Net.Mail
{
	public class SmtpClient
	{
		public SmtpDeliveryMethod DeliveryMethod;
		public bool EnableSsl;
		public bool UseDefaultCredentials;
		public ICredentialsByHost Credentials;

		public SmtpClient(string host, int port)
		{
		}

		// Sending fails as it does on a device without a network: the server's host is never looked up or reached.
		public void Send(MailMessage message)
		{
			throw new SmtpException("Failure sending mail.", new SocketException((int)SocketError.HostNotFound));
		}
	}
}
