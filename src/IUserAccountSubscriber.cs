/*
 * Contracts for user account event listeners. Each handler receives the account and returns a
 * result that carries the listener's name, a Continue flag and a dictionary of values. The
 * completion handler also receives the event type and returns nothing.
 */
using System.Collections;

namespace Quariza.UAMS
{
	public interface IUserAccountSubscriberResult
	{
		string  ListenerName { get; }
		bool    Continue     { get; }
		IDictionary Values   { get; }
	}

	public interface IUserAccountSubscriber
	{
		IUserAccountSubscriberResult OnPasswordReset     ( IUserAccount userAccount );
		IUserAccountSubscriberResult OnAccountUnlock     ( IUserAccount userAccount );
		IUserAccountSubscriberResult OnAuthenticate      ( IUserAccount userAccount );
        IUserAccountSubscriberResult OnRegisterUserAccount(IUserAccount userAccount);
        IUserAccountSubscriberResult OnUpdateUserAccountRegistry(IUserAccount userAccount);
        void OnEventNotificationComplete(IUserAccount userAccount, UserAccountEventType eventType);
    }
}
