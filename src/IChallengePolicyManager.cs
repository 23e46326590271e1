/*
 * Contract for loading and writing back the challenge policy.
 */
namespace Quariza.UAMS
{
	public interface IChallengePolicyManager :
		IBusinessEntityFactory
	{

		void Update( IChallengePolicy challengePolicy );
		IChallengePolicy GetChallengePolicy();
	}
}
