using System.Diagnostics;

namespace Quariza.UAMS.BusinessLogic
{
    /// <summary>
    /// Logs every user account event, with the account and its outcome, through System.Diagnostics
    /// tracing, and lets the other listeners go on.
    /// </summary>
    public class InteractionLogger : IUserAccountSubscriber
    {
        public IUserAccountSubscriberResult OnPasswordReset(IUserAccount userAccount)
        {
            return Log("PasswordReset", userAccount, userAccount.LastPasswordResetStatus.ToString());
        }

        public IUserAccountSubscriberResult OnAccountUnlock(IUserAccount userAccount)
        {
            return Log("AccountUnlock", userAccount, userAccount.LastAccountUnlockStatus.ToString());
        }

        public IUserAccountSubscriberResult OnAuthenticate(IUserAccount userAccount)
        {
            return Log("Authenticate", userAccount, userAccount.LastAuthenticateStatus.ToString());
        }

        public IUserAccountSubscriberResult OnRegisterUserAccount(IUserAccount userAccount)
        {
            return Log("RegisterUserAccount", userAccount, "");
        }

        public IUserAccountSubscriberResult OnUpdateUserAccountRegistry(IUserAccount userAccount)
        {
            return Log("UpdateUserAccountRegistry", userAccount, "");
        }

        public void OnEventNotificationComplete(IUserAccount userAccount, UserAccountEventType eventType)
        {
            // Log's result is dropped here, since this notice returns nothing.
            Log("EventNotificationComplete", userAccount, eventType.ToString());
        }

        private IUserAccountSubscriberResult Log(string eventName, IUserAccount userAccount, string outcome)
        {
            // For domain CORP, user ann and an empty outcome the line reads "RegisterUserAccount
            // CORP\ann " with a trailing space.
            Trace.WriteLine(eventName + " " + userAccount.DomainName + @"\" + userAccount.UserName + " " + outcome, "InteractionLogger");
            return new ListenerResult("InteractionLogger", true);
        }
    }
}
