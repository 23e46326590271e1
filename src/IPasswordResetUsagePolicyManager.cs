/*
 * Contract for loading and writing back the password reset usage policy.
 */
namespace Quariza.UAMS
{
	public interface IPasswordResetUsagePolicyManager :
		IBusinessEntityFactory
	{

		void Update( IPasswordResetUsagePolicy passwordResetUsagePolicy );
		IPasswordResetUsagePolicy GetPasswordResetUsagePolicy();
	}
}
