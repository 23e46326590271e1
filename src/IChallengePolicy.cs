/*
 * Persistable contract for security-question challenge settings: how many questions there are,
 * whether the user chooses them, challenge limits, the time interval and the lockout period. The
 * last-update date is read-only and is supplied through Init.
 */
using System;

namespace Quariza.UAMS
{
	public interface IChallengePolicy : IPersistable
	{
		bool	UserChoosesQuestions		{ get; set; }
		int		NumberOfQuestions			{ get; set; }
		bool	LimitNumberOfChallenges		{ get; set; }
		int		MaxNumberOfChallenges		{ get; set; }
		int		ChallengeTimeInterval		{ get; set; }
		int		LockOutPeriod				{ get; set; }
		bool	QuestionOptionsUpdated		{ get; }
		DateTime QuestionOptionsLastUpdateDate{ get; }

		void Init(
			bool userChoosesQuestions,
			int numberOfQuestions,
			bool limitNumberOfChallenges,
			int maxNumberOfChallenges,
			int challengeTimeInterval,
			int lockOutPeriod,
			DateTime questionOptionsLastUpdateDate
		);
	}
}
