/*
 * Contract for loading and writing back the logging policy.
 */
namespace Quariza.UAMS
{
	public interface ILoggingPolicyManager :
		IBusinessEntityFactory
	{

		void Update( ILoggingPolicy loggingPolicy );
		ILoggingPolicy GetLoggingPolicy();
	}
}
