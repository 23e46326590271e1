/*
 * Contract for raising user account events. Subscribers register with a priority through either of
 * two registration methods, and each Fire method raises one event.
 */
namespace Quariza.UAMS
{
	public interface IUserAccountPublisher
	{
        void RegisterSubscriber(IUserAccountSubscriber subscriber, int priority);
        void RegisterClassSubscriber(IUserAccountSubscriber subscriber, int priority);
        void FireOnPasswordReset();
		void FireOnAccountUnlock();
		void FireOnAuthenticate();
        void FireOnRegisterUserAccount();
        void FireOnUpdateUserAccountRegistry();
        void FireOnEventNotificationComplete(UserAccountEventType eventType);
    }
}
