/*
 * Contract for fetching a work-order template by event type and status, and for updating it.
 */
namespace Quariza.UAMS
{
	public interface IWorkOrderTemplateManager : 
		IBusinessEntityFactory
	{
		void Update( IWorkOrderTemplate workorderTemplate );
		IWorkOrderTemplate GetWorkOrderTemplate( UserAccountEventType eventType, string eventStatus );
	}
}
