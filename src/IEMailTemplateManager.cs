/*
 * Contract for fetching an email template by mail system, event type and status, and for updating
 * it.
 */
namespace Quariza.UAMS
{
	public interface IEMailTemplateManager : 
		IBusinessEntityFactory
	{
		void Update( IEMailTemplate emailTemplate );
		IEMailTemplate GetEMailTemplate( EMailSystemType eMailSystem, UserAccountEventType eventType, string eventStatus );
	}
}
