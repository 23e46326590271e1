/*
 * Kinds of user account event, used to select templates and completion notifications.
 */
namespace Quariza.UAMS
{
	public enum UserAccountEventType
	{
		AccountUnlock,
		PasswordReset,
		Authenticate,
		RegisterUserAccount,
		UpdateUserAccountRegistry,
		Invalid
	}
}
