/*
 * Result enums for password reset, registry update, account unlock and authentication, plus the
 * contract for a user account. An account is an identified, persistable entity that also publishes
 * events to subscribers. It exposes identity and email, its question-answers and question groups,
 * the last status of each operation, and enablement state, including a disabled-until time. Init
 * loads the stored fields. The methods reset the password, unlock the account, authenticate by a
 * chosen type with supplied information, check answers, update registration and send email.
 */
using System;

namespace Quariza.UAMS
{
	public enum PasswordResetStatus
	{
		Successful,
		Failed,
		AccountLocked
	}

    public enum UpdateUserAccountRegistryStatus
    {
        Successful,
        Failed
    }

	public enum AccountUnlockStatus
	{
		Successful,
		Failed
	}

	public enum AuthenticationType
	{
		QuestionAnswer,
		AccountManagementService,
        Custom
	}

	public enum AuthenticateStatus
	{
		Successful,
		Failed
	}

	public interface IUserAccount : 
		IBusinessEntity,
		IUserAccountPublisher,
		IPersistable
	{
        string              DomainName              { get; set; }
        string              UserName                { get; set; }
        string              EmailAddress            { get; set; }
        string              SID                     { get; }
        string              FullName                { get; }
        IQuestionAnswers    QuestionAnswers         { get; }
        IQuestionGroups     QuestionGroups          { get; }
        PasswordResetStatus LastPasswordResetStatus { get; }
        AuthenticateStatus  LastAuthenticateStatus  { get; }
        AccountUnlockStatus LastAccountUnlockStatus { get; }
        bool                IsEnabled               { get; }
        bool                IsActive                { get; set; }
        bool                IsChallengePolicyValid  { get; }
        DateTime            DisabledUntil           { get; }

        void Init(int id, string domainName, string userName, string emailAddress,
            bool IsActive, bool IsEnabled, DateTime DisabledUntil);
        void ResetPassword( string newPassword );
		void Unlock();
		bool IsLocked();
		bool Authenticate( AuthenticationType type, string information );
		bool CheckAnswers();
        void UpdateRegistrationStatus();
        void SendEMailNotification(string Recipient, string Subject, string Body);
    }
}
