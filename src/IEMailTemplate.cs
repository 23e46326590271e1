/*
 * Persistable contract for an email template, with its recipient, subject, message, mail system,
 * event, event status and active flag.
 */
namespace Quariza.UAMS
{
	public interface IEMailTemplate : IPersistable
	{
		string EMailSystem { get; set; }
		string Recipient { get; set; }
		string Subject { get; set; }
		string Message { get; set; }
		string UserAccountEvent { get; set; }
		string EventStatus { get; set; }
		bool   Active { get; set; }

		void Init( 
			string recipient,
			string subject, 
			string message,
			string eMailSystem, 
			string userAccountEvent,
			string eventStatus,
			bool active );
	}
}
