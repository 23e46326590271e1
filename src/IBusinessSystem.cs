/*
 * Facade contract for the application's business operations. It covers configuration access, user
 * account lookup, counts and listings, license checks, question and answer creation and lookup,
 * and the challenge policy. It also supplies work-order templates, email templates and email
 * listener settings, chosen by event type, event status or mail system.
 */
using Quariza.Utils;

namespace Quariza.UAMS
{
	public interface IBusinessSystem
	{
		IConfiguration Configuration { get; }

		IUserAccount						FindUserAccountByDomainAndName( string domain, string userName );
		int									GetNumberOfRegisteredUserAccounts();
		int									GetNumberOfActiveRegisteredUserAccounts();
		int									GetNumberOfLicenses();
		bool								CheckLicenseFile();
		IUserAccount						CreateUserAccount();
		IQuestionAnswer						CreateQuestionAnswer();
		IQuestionGroups						GetQuestionGroups();
		IChallengePolicy					GetChallengePolicy();
		/// <summary>
		/// The event type and status are passed on together, matching the manager's lookup by event
		/// name and status.
		/// </summary>
		IWorkOrderTemplate					GetWorkOrderTemplate( UserAccountEventType eventType, string eventStatus);
		IEMailListenerSettings				GetEMailListenerSettings( EMailSystemType SystemType );
		IEMailTemplate						GetEMailTemplate( EMailSystemType SystemType, UserAccountEventType eventType, string eventStatus );
		IQuestionAnswers					GetQuestionsAndAnswersForUserAccount( int userAccountId );
		IQuestions							GetAllQuestions();
		IQuestion							CreateQuestion();
		IQuestion							FindQuestion( int questionId );
		IUserAccounts						GetAllUserAccounts();
		IUserAccounts						GetAllActiveUserAccounts();
		IUserAccounts						GetAllInactiveUserAccounts();
		string								GetDomainName();
	}
}
