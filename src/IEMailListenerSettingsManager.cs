/*
 * Contract for loading listener settings per mail system and writing them back.
 */
namespace Quariza.UAMS
{
	public interface IEMailListenerSettingsManager :
		IBusinessEntityFactory
	{
		void Update( IEMailListenerSettings EMailListener );
		IEMailListenerSettings GetEMailListener( EMailSystemType eMailSystem );
	}
}
