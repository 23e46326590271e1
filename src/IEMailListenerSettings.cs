/*
 * Persistable contract for mail listener settings: the server and its credentials, the mailbox and
 * its password, the sender's name and address, the mail system and an active flag.
 */
namespace Quariza.UAMS
{
	public interface IEMailListenerSettings : IPersistable
	{
		string EMailSystem { get; set; }
		string Server { get; set; }
		string ServerUserName { get; set; }
		string ServerUserPassword { get; set; }
		string Mailbox { get; set; }
		string Password { get; set; }
		string FromName { get; set; }
		string FromAddress { get; set; }
		bool   Active { get; set; }

		void Init( 
			string Server, 
			string ServerUserName,
			string ServerUserPassword,
			string Mailbox, 
			string Password, 
			string FromName, 
			string FromAddress, 
			string EMailSystem, 
			bool Active );
	}
}
